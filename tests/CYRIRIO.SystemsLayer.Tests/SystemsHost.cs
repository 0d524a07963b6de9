/*
 * Builds an Autofac container the way a host does: the nodes, binary, SQLite and audit modules, a
 * logger, the CYRIRIO environment, and two SQLite container caches under a temporary folder that
 * belongs to this instance. The Azure module is added only when a blob connection string manager
 * is passed. The optional register callback runs last and also gets the folder. Location chooses
 * one of the caches by its location type. Dispose releases the container first and then deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Audit.CYRIRIO.IOC;
using Autofac;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.IOC;
using CYRIRIO.Systems.Binary.Stores.Azure;
using CYRIRIO.Systems.Binary.Stores.Sqlite.IOC;
using CYRIRIO.Systems.Nodes.IOC;
using CYRIRIO.Systems.Nodes.Stores.Sqlite.IOC;
using CYRIRIO.SystemsLayer;
using CYRIRIO.SystemsLayer.Domain;
using Microsoft.Extensions.Logging;

namespace CYRIRIO.SystemsLayer.Tests
{
    /// <summary>
    /// The CYRIRIO systems wired as a host wires them: the modules, a logger, the environment, and a Cache and an
    /// Authority location in a temporary folder.
    /// </summary>
    public sealed class SystemsHost : IDisposable
    {
        public SystemsHost(IBlobConnectionStringManager blobConnectionStrings = null, Action<ContainerBuilder, string> register = null)
        {
            // The GUID in "N" format is 32 hex digits with no hyphens, so each host gets its own
            // folder and hosts that run in parallel never share cache files.
            Folder = Path.Combine(Path.GetTempPath(), "cyririo-tests", Guid.NewGuid().ToString("N"));
            var builder = new ContainerBuilder();
            builder.RegisterModule<NodesSystemModule>();
            builder.RegisterModule<NodesSqliteSystemModule>();
            builder.RegisterModule<BinarySystemModule>();
            builder.RegisterModule<BinarySqliteSystemModule>();
            builder.RegisterModule<AuditCYRIRIOModule>();
            // The Azure module and the manager it uses are registered together, so a host built
            // without connection strings has no Azure store registrations.
            if (blobConnectionStrings != null)
            {
                builder.RegisterModule<AzureSystemModule>();
                builder.RegisterInstance(blobConnectionStrings).As<IBlobConnectionStringManager>();
            }
            builder.RegisterInstance(new LoggerFactory().CreateLogger("tests")).As<ILogger>();
            builder.RegisterType<CYRIRIOEnvironment>().As<IMAHEnvironment>().SingleInstance();
            // Both caches are registered under IMAHContainerCache, so resolving that service alone
            // returns just one of them. Location resolves the whole set to choose between them.
            builder.Register(c => new SqliteMAHContainerCache(Path.Combine(Folder, "cache"), "Cache", c.Resolve<IMAHEnvironment>())).As<IMAHContainerCache>().SingleInstance();
            builder.Register(c => new SqliteMAHContainerCache(Path.Combine(Folder, "authority"), "Authority", c.Resolve<IMAHEnvironment>())).As<IMAHContainerCache>().SingleInstance();
            // The callback runs after all the defaults, so an Autofac registration it makes for
            // the same service wins when a single instance is resolved. It gets Folder so that it
            // can put its own files beside the caches.
            register?.Invoke(builder, Folder);
            Container = builder.Build();
        }

        public string Folder { get; }
        public IContainer Container { get; }

        /// <summary>
        /// Scans every registered cache and returns the first one whose LocationType equals type
        /// with an ordinal, case-sensitive ==. If none matches, it throws ArgumentException with
        /// the type as the message.
        /// </summary>
        public IMAHContainerCache Location(string type)
        {
            foreach (var location in Container.Resolve<IEnumerable<IMAHContainerCache>>())
                if (location.LocationType == type)
                    return location;
            throw new ArgumentException(type);
        }

        public void Dispose()
        {
            // The container is disposed before the folder is deleted, so the components it owns
            // are released before their files are removed. An IOException during the recursive
            // delete, which includes a folder that is already gone, is swallowed and can leave the
            // folder behind.
            Container.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
