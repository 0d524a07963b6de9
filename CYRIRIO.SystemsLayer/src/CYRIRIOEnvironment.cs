/*
 * Bundles the services a systems layer is built from into one object: SQLite setup operations, a
 * binary operation builder, fetch and hash strategies, string and byte codecs, an event processor,
 * a logger, and optional blob services. The constructor stores each argument in a get-only
 * property, so the bundle cannot change after construction. The only value it derives itself is
 * the default hash strategy.
 */
using System;
using System.Linq;
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Domain.Strategies;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Nodes.Services;
using Microsoft.Extensions.Logging;
using CYRIRIO.SystemsLayer.Domain;

namespace CYRIRIO.SystemsLayer
{
    public class CYRIRIOEnvironment : IMAHEnvironment
    {
        public CYRIRIOEnvironment(
            ISqliteInitWriteOperation[] initOps,
            ISqliteBinaryOperationBuilder operationBuilder,
            IFetchBinaryStrategy[] fetchBinaryStrategies,
            IHashBinaryStrategy[] hashStrategies,
            IDataCodec<string> paramCodec,
            IEventProcessor eventProcessor,
            IDataCodec<byte[]> encodeCodec, 
            ILogger logger, IBlobConnectionStringManager blobConnectionStringManager = null,
            IBlobStorageSystem blobStoragesystem = null
            )
        {
            Logger = logger;
            SqliteInitOperations = initOps;
            BinaryOperationBuilder = operationBuilder;
            FetchBinaryStrategies = fetchBinaryStrategies;
            HashStrategies = hashStrategies;
            StringDataCodec = paramCodec;
            EventProcessor = eventProcessor;
            BinaryDataCodec = encodeCodec;
            // Single throws unless exactly one strategy has the id "XXHash". A null array throws
            // as well. So hashStrategies must hold that entry once, or construction fails.
            DefaultHashingStrategy = HashStrategies.Single(s => s.HashBinaryStrategyId=="XXHash");
            // Both blob services default to null, so code reading these properties must allow for
            // their absence.
            BlobConnectionStringManager = blobConnectionStringManager;
            BlobStorageSystem = blobStoragesystem;
        }

        public ISqliteInitWriteOperation[] SqliteInitOperations { get; }
        public ISqliteBinaryOperationBuilder BinaryOperationBuilder { get; }
        public IFetchBinaryStrategy[] FetchBinaryStrategies { get; }
        public IHashBinaryStrategy[] HashStrategies { get; }
        public IDataCodec<string> StringDataCodec { get; }
        public IEventProcessor EventProcessor { get; }
        public IDataCodec<byte[]> BinaryDataCodec { get; }
        public IHashBinaryStrategy DefaultHashingStrategy { get; }
        public ILogger Logger { get; }
        public IBlobConnectionStringManager BlobConnectionStringManager { get; }
        public IBlobStorageSystem BlobStorageSystem { get; }
    }
}
