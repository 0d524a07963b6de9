/*
 * Registers a logger factory and one shared MockHost with Autofac, and subscribes a handler to
 * each component registration's Preparing event. The host is built from a worker registration
 * persistence service when one is registered, otherwise from the registered worker configs.
 */
using Autofac;
using Autofac.Core;
using EVVIVO.IPC.Contracts;
using EVVIVO.Logging.Contracts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace EVVIVO.IPC.Host.IOC
{
    public partial class IPCHostAutofacModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // PreserveExistingDefaults keeps any earlier ILoggerFactory registration as the
            // default, so this one only applies when no other is present.
            builder.RegisterType<TestLoggerFactory>().AsImplementedInterfaces().PreserveExistingDefaults();


            // SingleInstance makes every resolution within a container share the same MockHost.
            builder.Register((context) =>
            {
                var ilogger = context.Resolve<ILoggerFactory>().Create(typeof(MockHost));
                IWorkerRegistrationPersistanceService persistanceService;
                if (context.TryResolve(out persistanceService))
                {
                    return new MockHost(ilogger, persistanceService);
                }
                else
                {
                    // Autofac supplies an empty sequence here when no IWorkerConfig is registered.
                    var workerConfigs = context.Resolve<IEnumerable<IWorkerConfig>>();
                    return new MockHost(ilogger, workerConfigs);
                }
            }).AsImplementedInterfaces().SingleInstance();
            base.Load(builder);
        }

        public static string GetDirectoryPath(Assembly assembly)
        {
            // CodeBase is a URI, so LocalPath turns it into a file path before the directory part
            // is taken.
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }

        protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
        {
            // Autofac calls this once per registration, so the handler runs before each component
            // is activated.
            registration.Preparing += registration_Preparing;
        }
    }
}
