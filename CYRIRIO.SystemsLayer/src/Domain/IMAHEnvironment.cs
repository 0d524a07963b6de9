/*
 * Describes the shared service bundle that containers are built from: SQLite setup, binary storage
 * strategies, codecs for strings and bytes, event handling and logging. Every member is get-only,
 * so an implementation is read and never reassigned through this contract.
 */
using CYRIRIO.Common.Contracts;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Domain.Strategies;
using CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Nodes.Services;
using Microsoft.Extensions.Logging;

namespace CYRIRIO.SystemsLayer.Domain
{
    public interface IMAHEnvironment
    {
        ISqliteInitWriteOperation[] SqliteInitOperations { get; }
        ISqliteBinaryOperationBuilder BinaryOperationBuilder { get; }
        IFetchBinaryStrategy[] FetchBinaryStrategies { get; }
        IHashBinaryStrategy[] HashStrategies { get; }
        IDataCodec<string> StringDataCodec { get; }
        IEventProcessor EventProcessor { get; }
        IDataCodec<byte[]> BinaryDataCodec { get; }
        /// <summary>
        /// In CYRIRIOEnvironment this is the single entry of HashStrategies whose id is "XXHash".
        /// </summary>
        IHashBinaryStrategy DefaultHashingStrategy { get; }
        ILogger Logger { get; }
        /// <summary>
        /// In CYRIRIOEnvironment this and BlobStorageSystem are null unless supplied to the
        /// constructor.
        /// </summary>
        IBlobConnectionStringManager BlobConnectionStringManager { get; }
        IBlobStorageSystem BlobStorageSystem { get; }
    }
}
