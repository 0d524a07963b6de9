/*
 * Builds one Autofac container holding logging, the Nodes, Binary, Azure and Audit systems, the
 * SQLite container caches, the batch services, an in-memory event router and one DRAROLIO module,
 * host or client as IsBatchServiceHost chooses. Every service is then resolved from Container
 * through GetService, so the constructor must finish before any lookup. Dispose disposes the
 * container and the components it owns. Instances registered as externally owned, such as the
 * session itself, the logger provider and a passed storage service or locker, are left for the
 * caller to dispose.
 */
using Audit.CYRIRIO.IOC;
using Autofac;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.IOC;
using CYRIRIO.Systems.Binary.Stores.Azure;
using CYRIRIO.Systems.Binary.Stores.Sqlite.IOC;
using CYRIRIO.Systems.Nodes.IOC;
using CYRIRIO.Systems.Nodes.Stores.Sqlite.IOC;
using CYRIRIO.SystemsLayer;
using CYRIRIO.SystemsLayer.Domain;
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Services;
using DispatchLayer.DRAROLIO.IOC;
using DispatchLayer.IOC;
using DispatchLayer.Services;
using EVVIVO.Events;
using EVVIVO.Events.Contracts;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.IO;
using System.Linq;

namespace DispatchLayer
{
    /// <summary>
    /// One dispatch layer: the batch store of this machine (its Cache location, and on the batch service host its
    /// Authority location too) with the dispatch layer services over it, and either the client end of the
    /// connection to the batch service host or, when <see cref="IDispatchLayerSettings.IsBatchServiceHost"/>, the
    /// host end that serves the clients.
    /// </summary>
    public class DispatchLayerSession : IDispatchLayerSession, IDisposable
    {
        public DispatchLayerSession(DispatchLayerSettings setup, IBatchStorageService batchStorageService = null, ILoggerProvider loggerProvider = null, INamedReaderWriterLocker namedReaderWriterLocker = null)
        {
            Settings = setup;
            var builder = new ContainerBuilder();
            // The session is externally owned, so components can depend on it while disposing the
            // container never disposes the session.
            builder.RegisterInstance(this).AsSelf().ExternallyOwned();
            builder.RegisterInstance(setup).AsSelf().AsImplementedInterfaces();
            // With no provider passed, logs go to NullLoggerProvider and are discarded; a passed
            // provider stays the caller's to dispose.
            builder.RegisterInstance(loggerProvider ?? NullLoggerProvider.Instance).As<ILoggerProvider>().ExternallyOwned();
            // The factory is built from the single registered provider and created once per
            // container.
            builder.Register(c => new LoggerFactory(new[] { c.Resolve<ILoggerProvider>() })).As<ILoggerFactory>().SingleInstance();
            builder.RegisterModule<LoggingDependencyRegistrationModule>();

            // the CYRIRIO systems and the batch store
            builder.RegisterModule<NodesSystemModule>();
            builder.RegisterModule<NodesSqliteSystemModule>();
            builder.RegisterModule<BinarySystemModule>();
            builder.RegisterModule<BinarySqliteSystemModule>();
            builder.RegisterModule<AzureSystemModule>();
            builder.RegisterModule<AuditCYRIRIOModule>();
            builder.RegisterType<CYRIRIOEnvironment>().As<IMAHEnvironment>().SingleInstance();
            // The Cache store lives at CacheLocation, and files there are purged after
            // PurgeCacheFileAfterInactiveMinutes of inactivity; for example, 30 gives a 30-minute
            // TimeSpan.
            builder.Register(c => new SqliteMAHContainerCache(setup.CacheLocation, "Cache", c.Resolve<IMAHEnvironment>(), TimeSpan.FromMinutes(setup.PurgeCacheFileAfterInactiveMinutes)))
                .As<IMAHContainerCache>().SingleInstance();
            // On the host a second IMAHContainerCache, Authority, is registered with no purge
            // span; Autofac's last registration wins, so a plain resolve yields Authority while
            // IEnumerable<IMAHContainerCache> yields both.
            if (setup.IsBatchServiceHost)
                builder.Register(c => new SqliteMAHContainerCache(setup.AuthorityLocation, "Authority", c.Resolve<IMAHEnvironment>())).As<IMAHContainerCache>().SingleInstance();
            // With no storage service passed, files are kept under CacheLocation plus "storage",
            // e.g. C:\cache gives C:\cache\storage.
            builder.RegisterInstance(batchStorageService ?? new FileBatchStorageService(Path.Combine(setup.CacheLocation, "storage"))).As<IBatchStorageService>().ExternallyOwned();
            builder.RegisterType<BlobConnectionStringManager>().As<IBlobConnectionStringManager>().SingleInstance();
            builder.RegisterType<BatchContainerFileService>().As<IBatchContainerFileService>().SingleInstance();
            builder.RegisterType<BatchService>().As<IBatchService>().SingleInstance();
            builder.RegisterType<BatchLockService>().As<IBatchLockService>().SingleInstance();
            builder.Register(c => new StreamManagementService(TimeSpan.FromMinutes(10))).As<IStreamManagementService>().SingleInstance();

            // batch events go to an event router that keeps them in memory, one collection each
            builder.Register(c => new EventRouter(Enumerable.Empty<IEventRoutingRule>(), MemoryEventProvider.ForEveryCollection()))
                .As<IEventRouter>().SingleInstance();
            builder.RegisterType<DispatchLayerEventRouter>().As<IDispatchLayerEventRouter>().SingleInstance();

            builder.RegisterModule<DispatchLayerModule>();
            // This is registered after DispatchLayerModule, so under Autofac's last-wins rule a
            // passed locker takes precedence over one the module registers, if any.
            if (namedReaderWriterLocker != null)
                builder.RegisterInstance(namedReaderWriterLocker).As<INamedReaderWriterLocker>().ExternallyOwned();
            // Exactly one of the host or client modules is added.
            if (setup.IsBatchServiceHost)
                builder.RegisterModule<DispatchLayerDRAROLIOHostModule>();
            else
                builder.RegisterModule<DispatchLayerDRAROLIOClientModule>();

            // The container is built once, and registrations cannot change afterwards.
            Container = builder.Build();
        }

        public IContainer Container { get; set; }
        public IDispatchLayerSettings Settings { get; set; }

        /// <summary>
        /// Resolve throws when the type is not registered.
        /// </summary>
        public object GetService(Type typetoGet) => Container.Resolve(typetoGet);

        public T GetService<T>() => Container.Resolve<T>();

        /// <summary>
        /// The NamedParameter is matched by name to a constructor parameter of the resolved
        /// component.
        /// </summary>
        public T GetService<T>(string name, object parameter) => Container.Resolve<T>(new NamedParameter(name, parameter));

        public void Dispose()
        {
            // The null check lets Dispose run even if the container was never built.
            Container?.Dispose();
        }
    }
}
