using DispatchLayer.Contracts.Domain;

using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Batch.CYRIRIO.Services;
using DRAROLIO.Communication.Contracts.Exchange;
using Batch.CYRIRIO.Domain.Projections;

namespace DispatchLayer.Contracts.Services
{
    /// <summary>
    ///     Defines all operations that are available over Dispatch Layer services
    /// </summary>
    public interface IDispatchLayerLockService
    {
        /// <summary>
        /// Returns a BatchToken rather than a bool, as UnlockBatch does.
        /// </summary>
        Task<BatchToken> CommitBatch(BatchToken token, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        ///     Creates a batch either locally or remotely. If locally, it will create the batch paired with a LocalBatchAgent to
        ///     manage the batch <br />
        /// </summary>
        /// <param name="batchName">The batch name to be used</param>
        /// <param name="locally">Should we create this batch locally or remotely?</param>
        /// <param name="userToken">Typically, a JWT</param>
        /// <param name="preventPurge">
        ///     If true, this batch is guaranteed to stay in the system (it will not be purged by periodic
        ///     batch purging)
        /// </param>
        /// <returns>BatchToken if the request is succesful, null otherwise</returns>
        Task<BatchToken> CreateBatch(Guid batchId, string batchName, bool locally, string userToken = "", bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        ///     Creates a batch either locally or remotely. If locally, it will create the batch paired with a LocalBatchAgent to
        ///     manage the batch <br />
        ///     This batch will be created from existing CYRIRIOEvents, which the Dispatch Layer will use rebuild it locally / push to the remote
        /// </summary>
        /// <param name="batchName">The batch name to be used</param>
        /// <param name="locally">Should we create this batch locally or remotely?</param>
        /// <param name="events">CYRIRIO Events to seed the batch with</param>
        /// <param name="userToken">Typically, a JWT</param>
        /// <param name="preventPurge">
        ///     If true, this batch is guaranteed to stay in the system (it will not be purged by periodic
        ///     batch purging)
        /// </param>
        /// <returns>BatchToken if the request is succesful, null otherwise</returns>
        Task<BatchToken> CreateBatchFromExisting(Guid batchId, string batchName, bool locally, IEnumerable<StoredNodeEvent> events, IEnumerable<BinaryInfo> binaryInfos, string userToken = "", bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        ///     Opens an existing batch either locally or remotely. If locally, it will create the batch paired with a
        ///     LocalBatchAgent to manage the batch
        /// </summary>
        /// <param name="batchId">The batch Id for the batch</param>
        /// <param name="bringLocal">
        ///     Should we request the lock on a local or remote machine? Note: this does not mean that for
        ///     remote locks that the batch will not be brought local
        /// </param>
        /// <param name="userToken">Typically, a JWT</param>
        /// <param name="preventPurge">
        ///     If true, this batch is guaranteed to stay in the system (it will not be purged by periodic
        ///     batch purging)
        /// </param>
        /// <returns>BatchToken if the request is succesful, null otherwise</returns>
        Task<BatchToken> LockBatch(Guid batchId, bool bringLocal, string userToken = "", bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// The ReadAuthority methods take a batch id instead of a BatchToken. The file readers
        /// return a StreamToken, not the file content.
        /// </summary>
        Task<BatchProjection> ReadAuthorityBatchProjection(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Selects the page file by PageFileType, whereas ReadAuthorityPageFile selects it by
        /// pageFileId.
        /// </summary>
        Task<StreamToken> ReadAuthorityPageFileByType(Guid batchId, Guid documentId, Guid pageId, PageFileType pageFileType, IConsumerServiceInstanceSettings requestSettings = null);
        Task<StreamToken> ReadAuthorityPageFile(Guid batchId, Guid documentId, Guid pageId, Guid pageFileId, IConsumerServiceInstanceSettings requestSettings = null);
        Task<StreamToken> ReadAuthorityDocumentFile(Guid batchId, Guid documentId, Guid documentFileId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// force and preventPurge both default to false, so a plain call requests neither.
        /// </summary>
        Task<BatchToken> UnlockBatch(BatchToken token, bool force = false, bool preventPurge = false, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// Checks a BatchToken together with a separate userToken; both are passed in the same
        /// call.
        /// </summary>
        Task<bool> ValidateLockToken(BatchToken token, string userToken = "", IConsumerServiceInstanceSettings requestSettings = null);
        Task<bool> ValidateBatchExists(Guid batchId, IConsumerServiceInstanceSettings requestSettings = null);
        /// <summary>
        /// The only member of this interface without requestSettings.
        /// </summary>
        Task<BatchTokenWithLocker> GetLocker(Guid batchId);
    }
}
