/*
 * Registers the dispatch layer's services, batch migration and the named reader-writer locker with
 * Autofac. Each is exposed under every interface it implements and created once per container.
 */
using Autofac;
using DispatchLayer.Services;
using CYRIRIO.SystemsLayer;

namespace DispatchLayer.IOC
{
    public class DispatchLayerModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Because these are singletons, constructor dependencies such as the session taken by
            // DispatchLayerStreamService are resolved once and kept for the container's lifetime.
            builder.RegisterType<DispatchLayerBatchService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DispatchLayerStreamService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DispatchLayerLockService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DispatchLayerAuditService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<NamedReaderWriterLocker>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DispatchLayerContainerService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DispatchLayerBlobConnectionStringService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<BatchMigrationService>().AsImplementedInterfaces().SingleInstance();

            base.Load(builder);
        }
    }
}
