/*
 * Reopens a binary from the absolute file path recorded in its parameters, returning a file
 * wrapper that closes the file on dispose; the strategy is identified by the ID FILESYSTEM.
 */
using CYRIRIO.Common.Contracts;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Strategies;

namespace CYRIRIO.Systems.Binary.Strategies.Fetch
{
    public class FileSystemFetchBinaryStrategy : 
        FetchBinaryStrategyBase<FileSystemFetchBinaryStrategy.FileSystemFetchBinaryStrategyParameters>
    {
        public const string StrategyId = "FILESYSTEM";

        public class FileSystemFetchBinaryStrategyParameters
        {
            /// <summary>
            /// the absolute path of the file
            /// </summary>
            public string FullFilePath { get; set; }
        }



        public override IBinaryStreamWrapper FetchStreamWrapper(FileSystemFetchBinaryStrategyParameters parameters)
        {
            // Passing true makes the wrapper own the file handle.
            return new FileBinaryStreamWrapper(parameters.FullFilePath, true);
        }

        public override string FetchBinaryStrategyId { get; } = StrategyId;
    }
}
