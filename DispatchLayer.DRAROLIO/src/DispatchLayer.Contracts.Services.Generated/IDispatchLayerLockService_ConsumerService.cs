/*
 * Consumer-side proxy for batch locking and for reads from the authority store. Each async method
 * builds a request object from its arguments and sends it through the IRequestService from the
 * constructor. It returns the response's Result cast to BatchToken, BatchProjection, StreamToken,
 * bool or BatchTokenWithLocker. Most operations take an optional requestSettings parameter that is
 * sent as given, so a caller who omits it sends null rather than the settings stored at
 * construction; only the one-argument GetLockerAsync reads the stored field. The BatchToken type
 * returned by create, lock, commit and unlock is the type that CommitBatch, UnlockBatch and
 * ValidateLockToken take. Each async method has a blocking twin that forwards every argument and
 * waits.
 */
using DispatchLayer.Contracts.Domain;
using System;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Services;
using System.Collections.Generic;
using CYRIRIO.Systems.Nodes.Domain.Events;
using CYRIRIO.Systems.Binary.Domain;

namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// Implements IConsumerService. Apart from GetLocker, each operation has exactly one async
    /// method and one blocking wrapper, and both share the same optional parameters.
    /// </summary>
    public class IDispatchLayerLockService_ConsumerService : global::DRAROLIO.Communication.Contracts.Exchange.IConsumerService
    {
        /// <summary>
        /// Transport used by every method. It is not checked for null, so a null client fails only
        /// on the first send.
        /// </summary>
        private global::DRAROLIO.Communication.Contracts.Exchange.IRequestService _clientComm;

        /// <summary>
        /// Read only by GetLockerAsync(batchId). Every other method sends its own requestSettings
        /// parameter, which defaults to null, so the value set here has no effect on them.
        /// </summary>
        private global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings;

        public IDispatchLayerLockService_ConsumerService(global::DRAROLIO.Communication.Contracts.Exchange.IRequestService client, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            _clientComm = client;
            _requestSettings = requestSettings;
        }

        
        /// <summary>
        /// Sends the token and returns the BatchToken carried by the response, not the argument
        /// passed in.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchToken> CommitBatchAsync(DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_CommitBatchRequest command = new IDispatchLayerLockService_CommitBatchRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            // The string names the operation for the request service and does not follow renames
            // of the C# method.
            IDispatchLayerLockService_CommitBatchResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_CommitBatchRequest, IDispatchLayerLockService_CommitBatchResponse>(command, requestSettings, "CommitBatchAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchToken)res.Result;
        }

        /// <summary>
        /// Blocks until the commit finishes. GetAwaiter().GetResult() rethrows the original
        /// exception unwrapped instead of an AggregateException.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchToken CommitBatch(DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = CommitBatchAsync(token, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// The defaults for userToken ("") and preventPurge (false) are filled in on this side, so
        /// the request always carries both fields with explicit values.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchToken> CreateBatchAsync(System.Guid batchId, string batchName, bool locally, string userToken = "", bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_CreateBatchRequest command = new IDispatchLayerLockService_CreateBatchRequest();
            command.batchId = (System.Guid)batchId;
            command.batchName = (string)batchName;
            command.locally = (bool)locally;
            command.userToken = (string)userToken;
            command.preventPurge = (bool)preventPurge;
            // Nothing is validated before sending. An empty Guid or a null batchName is sent as it
            // is.
            IDispatchLayerLockService_CreateBatchResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_CreateBatchRequest, IDispatchLayerLockService_CreateBatchResponse>(command, requestSettings, "CreateBatchAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchToken)res.Result;
        }

        /// <summary>
        /// Forwards all six arguments in the same order, including requestSettings, so the settings
        /// sent are those of this call.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchToken CreateBatch(System.Guid batchId, string batchName, bool locally, string userToken = "", bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = CreateBatchAsync(batchId, batchName, locally, userToken, preventPurge, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Like CreateBatchAsync, but also carries existing node events and binary infos. The two
        /// sequences are stored in the request as the same references and are not enumerated in
        /// this method, so a lazy sequence runs only when the request service reads it.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchToken> CreateBatchFromExistingAsync(System.Guid batchId, string batchName, bool locally, System.Collections.Generic.IEnumerable<CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent> events, System.Collections.Generic.IEnumerable<CYRIRIO.Systems.Binary.Domain.BinaryInfo> binaryInfos, string userToken = "", bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_CreateBatchFromExistingRequest command = new IDispatchLayerLockService_CreateBatchFromExistingRequest();
            command.batchId = (System.Guid)batchId;
            command.batchName = (string)batchName;
            command.locally = (bool)locally;
            command.events = (System.Collections.Generic.IEnumerable<CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent>)events;
            command.binaryInfos = (System.Collections.Generic.IEnumerable<CYRIRIO.Systems.Binary.Domain.BinaryInfo>)binaryInfos;
            command.userToken = (string)userToken;
            command.preventPurge = (bool)preventPurge;
            IDispatchLayerLockService_CreateBatchFromExistingResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_CreateBatchFromExistingRequest, IDispatchLayerLockService_CreateBatchFromExistingResponse>(command, requestSettings, "CreateBatchFromExistingAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchToken)res.Result;
        }

        /// <summary>
        /// Forwards all eight arguments unchanged and waits for the token.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchToken CreateBatchFromExisting(System.Guid batchId, string batchName, bool locally, System.Collections.Generic.IEnumerable<CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent> events, System.Collections.Generic.IEnumerable<CYRIRIO.Systems.Binary.Domain.BinaryInfo> binaryInfos, string userToken = "", bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = CreateBatchFromExistingAsync(batchId, batchName, locally, events, binaryInfos, userToken, preventPurge, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Locks by batch id rather than by token and returns the BatchToken from the response.
        /// That token is the value the token-taking methods of this class accept.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchToken> LockBatchAsync(System.Guid batchId, bool bringLocal, string userToken = "", bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_LockBatchRequest command = new IDispatchLayerLockService_LockBatchRequest();
            command.batchId = (System.Guid)batchId;
            command.bringLocal = (bool)bringLocal;
            command.userToken = (string)userToken;
            command.preventPurge = (bool)preventPurge;
            // The bringLocal, userToken and preventPurge values are sent exactly as given. The
            // defaults are "" and false.
            IDispatchLayerLockService_LockBatchResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_LockBatchRequest, IDispatchLayerLockService_LockBatchResponse>(command, requestSettings, "LockBatchAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchToken)res.Result;
        }

        /// <summary>
        /// Blocking form; any exception from the send propagates directly to the caller.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchToken LockBatch(System.Guid batchId, bool bringLocal, string userToken = "", bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = LockBatchAsync(batchId, bringLocal, userToken, preventPurge, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Takes only a batch id and no token, and returns the BatchProjection from the response.
        /// </summary>
        public async System.Threading.Tasks.Task<Batch.CYRIRIO.Domain.Projections.BatchProjection> ReadAuthorityBatchProjectionAsync(System.Guid batchId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest command = new IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest();
            command.batchId = (System.Guid)batchId;
            IDispatchLayerLockService_ReadAuthorityBatchProjectionResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest, IDispatchLayerLockService_ReadAuthorityBatchProjectionResponse>(command, requestSettings, "ReadAuthorityBatchProjectionAsync").ConfigureAwait(false);
            return (Batch.CYRIRIO.Domain.Projections.BatchProjection)res.Result;
        }

        /// <summary>
        /// Forwards the id and settings and waits for the projection.
        /// </summary>
        public Batch.CYRIRIO.Domain.Projections.BatchProjection ReadAuthorityBatchProjection(System.Guid batchId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = ReadAuthorityBatchProjectionAsync(batchId, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Addresses a page file by batch, document and page ids plus a PageFileType. The result is
        /// a StreamToken rather than file content.
        /// </summary>
        public async System.Threading.Tasks.Task<Batch.CYRIRIO.Services.StreamToken> ReadAuthorityPageFileByTypeAsync(System.Guid batchId, System.Guid documentId, System.Guid pageId, Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_ReadAuthorityPageFileByTypeRequest command = new IDispatchLayerLockService_ReadAuthorityPageFileByTypeRequest();
            command.batchId = (System.Guid)batchId;
            command.documentId = (System.Guid)documentId;
            command.pageId = (System.Guid)pageId;
            command.pageFileType = (Batch.CYRIRIO.Domain.Projections.PageFileType)pageFileType;
            IDispatchLayerLockService_ReadAuthorityPageFileByTypeResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_ReadAuthorityPageFileByTypeRequest, IDispatchLayerLockService_ReadAuthorityPageFileByTypeResponse>(command, requestSettings, "ReadAuthorityPageFileByTypeAsync").ConfigureAwait(false);
            return (Batch.CYRIRIO.Services.StreamToken)res.Result;
        }

        /// <summary>
        /// Blocking form of the by-type read.
        /// </summary>
        public Batch.CYRIRIO.Services.StreamToken ReadAuthorityPageFileByType(System.Guid batchId, System.Guid documentId, System.Guid pageId, Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = ReadAuthorityPageFileByTypeAsync(batchId, documentId, pageId, pageFileType, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Same addressing as the by-type read, except the file is picked by its own Guid
        /// pageFileId instead of a PageFileType.
        /// </summary>
        public async System.Threading.Tasks.Task<Batch.CYRIRIO.Services.StreamToken> ReadAuthorityPageFileAsync(System.Guid batchId, System.Guid documentId, System.Guid pageId, System.Guid pageFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_ReadAuthorityPageFileRequest command = new IDispatchLayerLockService_ReadAuthorityPageFileRequest();
            command.batchId = (System.Guid)batchId;
            command.documentId = (System.Guid)documentId;
            command.pageId = (System.Guid)pageId;
            command.pageFileId = (System.Guid)pageFileId;
            IDispatchLayerLockService_ReadAuthorityPageFileResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_ReadAuthorityPageFileRequest, IDispatchLayerLockService_ReadAuthorityPageFileResponse>(command, requestSettings, "ReadAuthorityPageFileAsync").ConfigureAwait(false);
            return (Batch.CYRIRIO.Services.StreamToken)res.Result;
        }

        /// <summary>
        /// Blocking form of the by-id page file read.
        /// </summary>
        public Batch.CYRIRIO.Services.StreamToken ReadAuthorityPageFile(System.Guid batchId, System.Guid documentId, System.Guid pageId, System.Guid pageFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = ReadAuthorityPageFileAsync(batchId, documentId, pageId, pageFileId, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Document-level counterpart of the page reads. No page id is sent; the file is picked by
        /// documentFileId within the document.
        /// </summary>
        public async System.Threading.Tasks.Task<Batch.CYRIRIO.Services.StreamToken> ReadAuthorityDocumentFileAsync(System.Guid batchId, System.Guid documentId, System.Guid documentFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_ReadAuthorityDocumentFileRequest command = new IDispatchLayerLockService_ReadAuthorityDocumentFileRequest();
            command.batchId = (System.Guid)batchId;
            command.documentId = (System.Guid)documentId;
            command.documentFileId = (System.Guid)documentFileId;
            IDispatchLayerLockService_ReadAuthorityDocumentFileResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_ReadAuthorityDocumentFileRequest, IDispatchLayerLockService_ReadAuthorityDocumentFileResponse>(command, requestSettings, "ReadAuthorityDocumentFileAsync").ConfigureAwait(false);
            return (Batch.CYRIRIO.Services.StreamToken)res.Result;
        }

        /// <summary>
        /// Blocking form of the document file read.
        /// </summary>
        public Batch.CYRIRIO.Services.StreamToken ReadAuthorityDocumentFile(System.Guid batchId, System.Guid documentId, System.Guid documentFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = ReadAuthorityDocumentFileAsync(batchId, documentId, documentFileId, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Both flags default to false and are always written into the request, so the service
        /// receives explicit values. The returned BatchToken is taken from the response.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchToken> UnlockBatchAsync(DispatchLayer.Contracts.Domain.BatchToken token, bool force = false, bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_UnlockBatchRequest command = new IDispatchLayerLockService_UnlockBatchRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            command.force = (bool)force;
            command.preventPurge = (bool)preventPurge;
            IDispatchLayerLockService_UnlockBatchResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_UnlockBatchRequest, IDispatchLayerLockService_UnlockBatchResponse>(command, requestSettings, "UnlockBatchAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchToken)res.Result;
        }

        /// <summary>
        /// Forwards token, force, preventPurge and settings in order and waits.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchToken UnlockBatch(DispatchLayer.Contracts.Domain.BatchToken token, bool force = false, bool preventPurge = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = UnlockBatchAsync(token, force, preventPurge, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends the token together with userToken, which defaults to "" as in CreateBatch and
        /// LockBatch. It returns the boolean from the response.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ValidateLockTokenAsync(DispatchLayer.Contracts.Domain.BatchToken token, string userToken = "", global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_ValidateLockTokenRequest command = new IDispatchLayerLockService_ValidateLockTokenRequest();
            command.token = (DispatchLayer.Contracts.Domain.BatchToken)token;
            command.userToken = (string)userToken;
            IDispatchLayerLockService_ValidateLockTokenResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_ValidateLockTokenRequest, IDispatchLayerLockService_ValidateLockTokenResponse>(command, requestSettings, "ValidateLockTokenAsync").ConfigureAwait(false);
            return (bool)res.Result;
        }

        /// <summary>
        /// Blocking form; returns the same boolean as the async call.
        /// </summary>
        public bool ValidateLockToken(DispatchLayer.Contracts.Domain.BatchToken token, string userToken = "", global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = ValidateLockTokenAsync(token, userToken, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends only the batch id and returns the boolean from the response.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ValidateBatchExistsAsync(System.Guid batchId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            IDispatchLayerLockService_ValidateBatchExistsRequest command = new IDispatchLayerLockService_ValidateBatchExistsRequest();
            command.batchId = (System.Guid)batchId;
            IDispatchLayerLockService_ValidateBatchExistsResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_ValidateBatchExistsRequest, IDispatchLayerLockService_ValidateBatchExistsResponse>(command, requestSettings, "ValidateBatchExistsAsync").ConfigureAwait(false);
            return (bool)res.Result;
        }

        /// <summary>
        /// Blocking form of the existence check.
        /// </summary>
        public bool ValidateBatchExists(System.Guid batchId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null)
        {
            var resultTask = ValidateBatchExistsAsync(batchId, requestSettings);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// The only method that sends the stored _requestSettings field. GetLocker(batchId) binds
        /// to this overload, because C# prefers the candidate that needs no default value filled
        /// in.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchTokenWithLocker> GetLockerAsync(System.Guid batchId)
        {
            IDispatchLayerLockService_GetLockerRequest command = new IDispatchLayerLockService_GetLockerRequest();
            command.batchId = (System.Guid)batchId;
            IDispatchLayerLockService_GetLockerResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_GetLockerRequest, IDispatchLayerLockService_GetLockerResponse>(command, _requestSettings, "GetLockerAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchTokenWithLocker)res.Result;
        }
        
        /// <summary>
        /// The parameter named _requestSettings hides the field inside this body. An omitted
        /// argument therefore sends null, not the constructor's settings.
        /// </summary>
        public async System.Threading.Tasks.Task<DispatchLayer.Contracts.Domain.BatchTokenWithLocker> GetLockerAsync(System.Guid batchId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null)
        {
            IDispatchLayerLockService_GetLockerRequest command = new IDispatchLayerLockService_GetLockerRequest();
            command.batchId = (System.Guid)batchId;
            IDispatchLayerLockService_GetLockerResponse res = await _clientComm.SendRequestAsync<IDispatchLayerLockService_GetLockerRequest, IDispatchLayerLockService_GetLockerResponse>(command, _requestSettings, "GetLockerAsync").ConfigureAwait(false);
            return (DispatchLayer.Contracts.Domain.BatchTokenWithLocker)res.Result;
        }

        /// <summary>
        /// Calls the one-argument GetLockerAsync, so the stored settings apply, and blocks until
        /// the BatchTokenWithLocker arrives.
        /// </summary>
        public DispatchLayer.Contracts.Domain.BatchTokenWithLocker GetLocker(System.Guid batchId)
        {
            var resultTask = GetLockerAsync(batchId);
            return resultTask.ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
