using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Binary.Domain.Strategies;

namespace CYRIRIO.Systems.Binary
{
    /// <summary>
    /// Fetch strategy for binaries held in blob storage. Its parameters come from the string stored
    /// in BinaryInfo.FetchBinaryStrategyParameters, decoded by the base class.
    /// </summary>
    public class BlobStorageFetchBinaryStrategy : FetchBinaryStrategyBase<BlobStorageFetchBinaryStrategy.BlobStorageFetchBinaryStrategyParameters>
    {
        private IBlobStorageSystem _bss;
        private readonly IBlobConnectionStringManager blobConnectionStringManager;

        public BlobStorageFetchBinaryStrategy(IBlobStorageSystem bss, IBlobConnectionStringManager blobConnectionStringManager)
        {
            _bss = bss;
            this.blobConnectionStringManager = blobConnectionStringManager;
        }

        /// <summary>
        /// Stored BinaryInfo records carry this value in FetchBinaryStrategyId, so changing it
        /// leaves earlier records with an id this strategy no longer reports.
        /// </summary>
        public static string StrategyId = "BLOBSTORAGE";

        public class BlobStorageFetchBinaryStrategyParameters
        {
            /// <summary>
            /// ID of the blob storage system to use for fetching a blob
            /// </summary>
            public string BlobStorageSystemId { get; set; }

            /// <summary>
            /// name of the connection string to use when fetching the blob.
            /// </summary>
            public string ConnectionStringName { get; set; }
            /// <summary>
            /// the blob container name where the blob is contained.
            /// </summary>
            public string ContainerName { get; set; }
            /// <summary>
            /// The blob ID that was stored by the blob storage system.  Usually identical with the hash, so it is not really a secret identifier but there to make it so that the blob ID in the storage and the reference are injective.
            /// </summary>
            public string BlobId { get; set; }
        }

        public override string FetchBinaryStrategyId => StrategyId;

        public override IBinaryStreamWrapper FetchStreamWrapper(BlobStorageFetchBinaryStrategyParameters parameters)
        {
            // Only stores the addressing values. Nothing is contacted until the wrapper's
            // GetStreamAsync is called.
            var wrapper = new BlobStorageBinaryStreamWrapper(parameters.ConnectionStringName, parameters.ContainerName, parameters.BlobId, _bss, blobConnectionStringManager);

            return wrapper;
        }
    }
}
