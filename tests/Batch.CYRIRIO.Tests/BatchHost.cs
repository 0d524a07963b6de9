/*
 * Builds a dependency container of the CYRIRIO systems through SystemsHost and adds the batch
 * services, with batch storage in a storage folder under the host's temporary folder. Tests
 * resolve services from it and use Files, Batches and Cache as ready entry points. Disposing it
 * disposes the systems host.
 */
using System;
using System.IO;
using Autofac;
using Batch.CYRIRIO.Domain;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Services;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.SystemsLayer.Tests;

namespace Batch.CYRIRIO.Tests
{
    /// <summary>
    /// The batch services over the CYRIRIO systems, with their storage in a temporary folder.
    /// </summary>
    public sealed class BatchHost : IDisposable
    {
        public class Settings : IConnectionStringManagerSettings
        {
            /// <summary>
            /// Key for encrypting saved connection strings; a second manager needs an equal key to
            /// read them back.
            /// </summary>
            public string ConnectionStringEncryptionKey { get; set; } = "test key";
        }

        private readonly SystemsHost _systems;

        public BatchHost(bool withBlobs = false)
        {
            _systems = new SystemsHost(null, (builder, folder) =>
            {
                // Blob storage is registered only on request; the test that asks for it runs with
                // the Azurite fixture.
                if (withBlobs)
                    builder.RegisterModule<global::CYRIRIO.Systems.Binary.Stores.Azure.AzureSystemModule>();
                builder.RegisterInstance(new FileBatchStorageService(Path.Combine(folder, "storage"))).As<IBatchStorageService>();
                builder.RegisterInstance(new Settings()).As<IConnectionStringManagerSettings>();
                builder.RegisterType<BlobConnectionStringManager>().As<IBlobConnectionStringManager>().SingleInstance();
                builder.RegisterType<BatchContainerFileService>().As<IBatchContainerFileService>().SingleInstance();
                builder.RegisterType<BatchService>().As<IBatchService>().SingleInstance();
                // The lock service has no SingleInstance, so each resolve gives a new one; the
                // lock tests show separate instances still share locks through storage.
                builder.RegisterType<BatchLockService>().As<IBatchLockService>();
            });
            Files = Resolve<IBatchContainerFileService>();
            Batches = Resolve<IBatchService>();
            // The cache location id is fetched once the container is built, and tests pass it as
            // the location of their batches.
            Cache = Files.GetCacheLocationId();
        }

        public string Folder => _systems.Folder;
        public IBatchContainerFileService Files { get; }
        public IBatchService Batches { get; }
        public Guid Cache { get; }

        public T Resolve<T>() => _systems.Container.Resolve<T>();

        public void Dispose() => _systems.Dispose();
    }
}
