/*
 * Describes the entry point for storing, describing, finding, deleting and opening binaries,
 * addressed either by hash or by a BinaryInfo record.
 */
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;
using CYRIRIO.Systems.Binary.Domain.Strategies;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace CYRIRIO.Systems.Binary.Domain.Services
{
    public interface IBinarySystem
    {
        /// <summary>
        /// Changes are batched: the caller fills an IBinaryEventOperationBuilder inside the action,
        /// and the changes are then committed in one call that reports success as a bool.
        /// </summary>
        Task<bool> CommitChangesAsync(Action<IBinaryEventOperationBuilder> actions, CancellationToken? ct = null);
        Task<IBinaryStreamWrapper> GetStreamWrapper(string hash, CancellationToken? tok = null);
        Task<bool> DeleteBinaryAsync(string hash, bool binaryOnly = false, CancellationToken? ct = null);
        Task<BinaryInfo> StoreBinaryLocalAsync(Guid identifier, Guid groupingEventId,
            string groupingEventType,
            Stream binaryStream, bool shouldCloseStream = true, string FileNameHint = null, string MimeTypeHint = null, CancellationToken? ct = null);
        Task<BinaryInfo> StoreBinaryInfoAsync(BinaryInfo binaryInfo, CancellationToken? ct = null);
        /// <summary>
        /// Every filter is optional; the interface does not say how null filters are combined.
        /// </summary>
        Task<IEnumerable<BinaryInfo>> GetBinaryInfoAsync(string hash = null, Guid? identifier = null, string strategy = null, CancellationToken? ct = null);
        Task<IBinaryStreamWrapper> GetStreamWrapper(BinaryInfo binaryInfo, CancellationToken? ct = null);
    }
}
