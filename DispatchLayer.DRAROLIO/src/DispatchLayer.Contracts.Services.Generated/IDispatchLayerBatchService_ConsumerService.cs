/*
 * Forwards operations on document batches to a remote service. Each async method copies its
 * arguments into a new request object and sends it through the injected IRequestService, tagged
 * with a literal operation name. It then awaits the matching response type and returns that
 * response's Result field unchanged. Each blocking method calls its async counterpart and waits
 * with GetAwaiter().GetResult(), so both forms send exactly the same request. The only shared
 * state is the pair of fields set by the constructor, and nothing reassigns them afterwards. Most
 * methods hand their own requestSettings argument to the sender; only the shorter overloads that
 * lack a settings parameter fall back to the settings stored at construction.
 */
namespace DispatchLayer.Contracts.Services.Generated {
    
    
    /// <summary>
    /// Holds no per-call state of its own: every operation builds a fresh request object, so
    /// concurrent calls on one instance share only the two injected fields.
    /// </summary>
    public class IDispatchLayerBatchService_ConsumerService : global::DRAROLIO.Communication.Contracts.Exchange.IConsumerService {
        
        /// <summary>
        /// Sender behind every operation. No method checks it for null, so an instance built with a
        /// null client throws NullReferenceException on the first call of any operation rather than
        /// in the constructor.
        /// </summary>
        private global::DRAROLIO.Communication.Contracts.Exchange.IRequestService _clientComm;
        /// <summary>
        /// Settings captured at construction, null when the constructor argument is omitted. Only
        /// the shorter overloads of AddDocumentFiles_ByBatchBlobAsync,
        /// AddPageFiles_ByBatchBlobAsync, AddPageFileWithMetadataBatch_ByStreamAsync,
        /// AddBatchBlobAsync and AddExternalPageFileWithMetadataBatch_ByStreamAsync read it. Every
        /// other method sends its own requestSettings parameter instead, even when that parameter
        /// is null.
        /// </summary>
        private global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings;
        
        /// <summary>
        /// Stores both references as given, with no validation. If requestSettings is left at its
        /// default of null, the shorter overloads listed on the field pass null to the sender.
        /// </summary>
        public IDispatchLayerBatchService_ConsumerService(global::DRAROLIO.Communication.Contracts.Exchange.IRequestService client, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            this._clientComm = client;
            this._requestSettings = requestSettings;
        }
        
        /// <summary>
        /// Builds an AddDocument request from the batch token and documentId and sends it with this
        /// call's requestSettings, not the stored field. Returns the BatchProjection found in the
        /// response's Result. If the sender produced a null response object, reading res.Result
        /// would throw NullReferenceException.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddDocumentAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_AddDocumentRequest command = new IDispatchLayerBatchService_AddDocumentRequest();
            command.token = token;
            command.documentId = documentId;
            // The operation name is a string literal, not derived from the method name, so
            // renaming the method does not change what is sent. ConfigureAwait(false) lets the
            // rest of this method run without the caller's synchronization context, which the
            // blocking wrappers depend on while they hold their thread.
            IDispatchLayerBatchService_AddDocumentResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddDocumentRequest, IDispatchLayerBatchService_AddDocumentResponse>(command, requestSettings, "AddDocumentAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking form of AddDocumentAsync. GetAwaiter().GetResult() rethrows the original
        /// exception from the task directly rather than wrapping it in an AggregateException, so
        /// callers catch the same exception types as with the async form.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddDocument(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddDocumentAsync(token, documentId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends documentFileId and pageId alongside the token. The parent here is named by a
        /// document file id, whereas RemovePageAsync and the other page operations below take a
        /// documentId.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentFileId, global::System.Guid pageId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_AddPageRequest command = new IDispatchLayerBatchService_AddPageRequest();
            command.token = token;
            command.documentFileId = documentFileId;
            command.pageId = pageId;
            IDispatchLayerBatchService_AddPageResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageRequest, IDispatchLayerBatchService_AddPageResponse>(command, requestSettings, "AddPageAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Forwards its arguments in the same order to AddPageAsync. documentFileId and pageId are
        /// both Guid, so a call that swaps them still compiles; named arguments are the only
        /// compile-time guard against that.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddPage(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentFileId, global::System.Guid pageId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddPageAsync(token, documentFileId, pageId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Copies the token, documentId and the returnBatchProjection flag (true by default) into
        /// the request. In this class, every operation that takes that flag returns
        /// OptionalBatchProjection, and every operation returning that type takes the flag. The
        /// flag is sent as given and never interpreted here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> CopyDocumentAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_CopyDocumentRequest command = new IDispatchLayerBatchService_CopyDocumentRequest();
            command.token = token;
            command.documentId = documentId;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_CopyDocumentResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_CopyDocumentRequest, IDispatchLayerBatchService_CopyDocumentResponse>(command, requestSettings, "CopyDocumentAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Keeps the same default of true for returnBatchProjection as CopyDocumentAsync, so
        /// omitting the flag behaves alike in both forms.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection CopyDocument(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.CopyDocumentAsync(token, documentId, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Adds newIndex to the CopyDocument fields. The int is not range-checked here: newIndex =
        /// -1, for example, goes out as -1, and any bounds rule belongs to the receiving side.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> CopyDocumentWithIndexAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_CopyDocumentWithIndexRequest command = new IDispatchLayerBatchService_CopyDocumentWithIndexRequest();
            command.token = token;
            command.documentId = documentId;
            command.newIndex = newIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_CopyDocumentWithIndexResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_CopyDocumentWithIndexRequest, IDispatchLayerBatchService_CopyDocumentWithIndexResponse>(command, requestSettings, "CopyDocumentWithIndexAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Parameter order token, documentId, newIndex, returnBatchProjection, requestSettings
        /// mirrors the async method, so a positional call switches between the forms by name alone.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection CopyDocumentWithIndex(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.CopyDocumentWithIndexAsync(token, documentId, newIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Copies page pageId from documentId into targetDocumentId. The caller chooses newPageId
        /// and sends it in the request, so the id intended for the copy is known before the call
        /// returns. Six fields are filled, then sent under "CopyPageAsync".
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> CopyPageAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid targetDocumentId, global::System.Guid pageId, global::System.Guid newPageId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_CopyPageRequest command = new IDispatchLayerBatchService_CopyPageRequest();
            command.token = token;
            command.documentId = documentId;
            command.targetDocumentId = targetDocumentId;
            command.pageId = pageId;
            command.newPageId = newPageId;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_CopyPageResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_CopyPageRequest, IDispatchLayerBatchService_CopyPageResponse>(command, requestSettings, "CopyPageAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Takes four Guid parameters in a row (documentId, targetDocumentId, pageId, newPageId),
        /// forwarded positionally. A misordered call compiles silently, so named arguments are
        /// advisable when editing call sites.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection CopyPage(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid targetDocumentId, global::System.Guid pageId, global::System.Guid newPageId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.CopyPageAsync(token, documentId, targetDocumentId, pageId, newPageId, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Same as CopyPageAsync plus newIndex, but the source document parameter and request field
        /// are named originalDocumentId, not documentId. Code that sets request fields by name must
        /// use that spelling for this operation. newIndex sits between newPageId and the flag.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> CopyPageWithIndexAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid originalDocumentId, global::System.Guid targetDocumentId, global::System.Guid pageId, global::System.Guid newPageId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_CopyPageWithIndexRequest command = new IDispatchLayerBatchService_CopyPageWithIndexRequest();
            command.token = token;
            command.originalDocumentId = originalDocumentId;
            command.targetDocumentId = targetDocumentId;
            command.pageId = pageId;
            command.newPageId = newPageId;
            command.newIndex = newIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_CopyPageWithIndexResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_CopyPageWithIndexRequest, IDispatchLayerBatchService_CopyPageWithIndexResponse>(command, requestSettings, "CopyPageWithIndexAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Forwards all seven values plus settings one-to-one to CopyPageWithIndexAsync; the flag
        /// again defaults to true.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection CopyPageWithIndex(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid originalDocumentId, global::System.Guid targetDocumentId, global::System.Guid pageId, global::System.Guid newPageId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.CopyPageWithIndexAsync(token, originalDocumentId, targetDocumentId, pageId, newPageId, newIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Moves one document file to targetDocumentId, naming the file by documentFileId alone
        /// with no source document id. Unlike MovePageAsync it takes no returnBatchProjection flag
        /// and always yields a plain BatchProjection.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> MoveDocumentFileAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentFileId, global::System.Guid targetDocumentId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_MoveDocumentFileRequest command = new IDispatchLayerBatchService_MoveDocumentFileRequest();
            command.token = token;
            command.documentFileId = documentFileId;
            command.targetDocumentId = targetDocumentId;
            IDispatchLayerBatchService_MoveDocumentFileResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_MoveDocumentFileRequest, IDispatchLayerBatchService_MoveDocumentFileResponse>(command, requestSettings, "MoveDocumentFileAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocks the calling thread until MoveDocumentFileAsync finishes. A failure inside the
        /// sender surfaces here as the sender's own exception type.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection MoveDocumentFile(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentFileId, global::System.Guid targetDocumentId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.MoveDocumentFileAsync(token, documentFileId, targetDocumentId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Moves a single page between documents: documentId is the source and targetDocumentId the
        /// destination. No position is sent, so this request carries no placement in the target.
        /// For an explicit position, MovePagesAsync accepts targetIndex.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> MovePageAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid targetDocumentId, global::System.Guid pageId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_MovePageRequest command = new IDispatchLayerBatchService_MovePageRequest();
            command.token = token;
            command.documentId = documentId;
            command.targetDocumentId = targetDocumentId;
            command.pageId = pageId;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_MovePageResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_MovePageRequest, IDispatchLayerBatchService_MovePageResponse>(command, requestSettings, "MovePageAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous MovePage; the flag default of true matches MovePageAsync.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection MovePage(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid targetDocumentId, global::System.Guid pageId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.MovePageAsync(token, documentId, targetDocumentId, pageId, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends the pageIds array reference and a nullable targetIndex that defaults to null. A
        /// null targetIndex is sent as null; no index is substituted here. A null or empty pageIds
        /// array is also forwarded without any check, for example new Guid[0] goes out as an empty
        /// array.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> MovePagesAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid targetDocumentId, global::System.Guid[] pageIds, int? targetIndex = default, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_MovePagesRequest command = new IDispatchLayerBatchService_MovePagesRequest();
            command.token = token;
            command.documentId = documentId;
            command.targetDocumentId = targetDocumentId;
            command.pageIds = pageIds;
            command.targetIndex = targetIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_MovePagesResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_MovePagesRequest, IDispatchLayerBatchService_MovePagesResponse>(command, requestSettings, "MovePagesAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Passes the same array reference to MovePagesAsync rather than a copy, then blocks on the
        /// result.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection MovePages(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid targetDocumentId, global::System.Guid[] pageIds, int? targetIndex = default, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.MovePagesAsync(token, documentId, targetDocumentId, pageIds, targetIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends only the document's id and its newIndex; the current position is not part of the
        /// request. newIndex is forwarded unchecked, as in the other index-taking methods.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> ReorderDocumentAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_ReorderDocumentRequest command = new IDispatchLayerBatchService_ReorderDocumentRequest();
            command.token = token;
            command.documentId = documentId;
            command.newIndex = newIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_ReorderDocumentResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_ReorderDocumentRequest, IDispatchLayerBatchService_ReorderDocumentResponse>(command, requestSettings, "ReorderDocumentAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking wrapper over ReorderDocumentAsync with identical parameters and defaults.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection ReorderDocument(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.ReorderDocumentAsync(token, documentId, newIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// The page is addressed by documentId and pageId together, and newIndex is its requested
        /// position within that document. The flag defaults to true.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> ReorderPageAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_ReorderPageRequest command = new IDispatchLayerBatchService_ReorderPageRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.newIndex = newIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_ReorderPageResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_ReorderPageRequest, IDispatchLayerBatchService_ReorderPageResponse>(command, requestSettings, "ReorderPageAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Forwards documentId, pageId and newIndex in that order; all three precede the optional
        /// flag and settings.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection ReorderPage(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, int newIndex, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.ReorderPageAsync(token, documentId, pageId, newIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// The metadataToRemove sequence is stored in the request without being enumerated here, so
        /// a deferred LINQ query is not evaluated by this method; when, and how often, it is
        /// enumerated depends on the sender. The remove methods take BatchMetadataParameter items,
        /// while the upsert methods take BatchMetadataParameterValue.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemoveBatchMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemoveBatchMetadataRequest command = new IDispatchLayerBatchService_RemoveBatchMetadataRequest();
            command.token = token;
            command.metadataToRemove = metadataToRemove;
            IDispatchLayerBatchService_RemoveBatchMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemoveBatchMetadataRequest, IDispatchLayerBatchService_RemoveBatchMetadataResponse>(command, requestSettings, "RemoveBatchMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking form; the same sequence instance reaches RemoveBatchMetadataAsync unchanged.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemoveBatchMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemoveBatchMetadataAsync(token, metadataToRemove, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Removes a whole document by id and returns a plain BatchProjection. There is no
        /// returnBatchProjection flag here, unlike RemoveAllPagesAsync, which clears a document's
        /// pages.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemoveDocumentAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemoveDocumentRequest command = new IDispatchLayerBatchService_RemoveDocumentRequest();
            command.token = token;
            command.documentId = documentId;
            IDispatchLayerBatchService_RemoveDocumentResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemoveDocumentRequest, IDispatchLayerBatchService_RemoveDocumentResponse>(command, requestSettings, "RemoveDocumentAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous RemoveDocument; exceptions from the request propagate unwrapped via
        /// GetResult.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemoveDocument(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemoveDocumentAsync(token, documentId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Needs both documentId and documentFileId, whereas MoveDocumentFileAsync names the file
        /// by documentFileId alone. Both Guids are copied as given, and Guid.Empty is not rejected
        /// here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemoveDocumentFileAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid documentFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemoveDocumentFileRequest command = new IDispatchLayerBatchService_RemoveDocumentFileRequest();
            command.token = token;
            command.documentId = documentId;
            command.documentFileId = documentFileId;
            IDispatchLayerBatchService_RemoveDocumentFileResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemoveDocumentFileRequest, IDispatchLayerBatchService_RemoveDocumentFileResponse>(command, requestSettings, "RemoveDocumentFileAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking wrapper that keeps the documentId, documentFileId order of the async method.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemoveDocumentFile(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid documentFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemoveDocumentFileAsync(token, documentId, documentFileId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Scopes the metadata removal to one document via documentId. The metadataToRemove
        /// sequence is handed to the request unevaluated, as in RemoveBatchMetadataAsync.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemoveDocumentMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemoveDocumentMetadataRequest command = new IDispatchLayerBatchService_RemoveDocumentMetadataRequest();
            command.token = token;
            command.documentId = documentId;
            command.metadataToRemove = metadataToRemove;
            IDispatchLayerBatchService_RemoveDocumentMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemoveDocumentMetadataRequest, IDispatchLayerBatchService_RemoveDocumentMetadataResponse>(command, requestSettings, "RemoveDocumentMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous RemoveDocumentMetadata with identical parameters.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemoveDocumentMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemoveDocumentMetadataAsync(token, documentId, metadataToRemove, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Removes one page addressed by documentId and pageId. It returns BatchProjection and
        /// takes no flag, in contrast to RemoveAllPagesAsync on the same document.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemovePageAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemovePageRequest command = new IDispatchLayerBatchService_RemovePageRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            IDispatchLayerBatchService_RemovePageResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemovePageRequest, IDispatchLayerBatchService_RemovePageResponse>(command, requestSettings, "RemovePageAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocks until RemovePageAsync completes and returns its projection.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemovePage(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemovePageAsync(token, documentId, pageId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Clears every page of documentId in a single request instead of one RemovePageAsync call
        /// per page. The flag defaults to true and the result is an OptionalBatchProjection.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> RemoveAllPagesAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemoveAllPagesRequest command = new IDispatchLayerBatchService_RemoveAllPagesRequest();
            command.token = token;
            command.documentId = documentId;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_RemoveAllPagesResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemoveAllPagesRequest, IDispatchLayerBatchService_RemoveAllPagesResponse>(command, requestSettings, "RemoveAllPagesAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous RemoveAllPages; the flag default is carried over from the async form.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection RemoveAllPages(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, bool returnBatchProjection = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.RemoveAllPagesAsync(token, documentId, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Uses a three-level address: documentId, then pageId, then pageFileId. All three are
        /// sent, so the page file is identified together with its owning page and document.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemovePageFileAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemovePageFileRequest command = new IDispatchLayerBatchService_RemovePageFileRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.pageFileId = pageFileId;
            IDispatchLayerBatchService_RemovePageFileResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemovePageFileRequest, IDispatchLayerBatchService_RemovePageFileResponse>(command, requestSettings, "RemovePageFileAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Forwards the three identifiers positionally; they are all Guid, so their order is not
        /// checked by the compiler.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemovePageFile(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemovePageFileAsync(token, documentId, pageId, pageFileId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Removes metadata from a single page file, using the same three-level address as
        /// RemovePageFileAsync plus the metadataToRemove sequence, which is not enumerated here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemovePageFileMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemovePageFileMetadataRequest command = new IDispatchLayerBatchService_RemovePageFileMetadataRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.pageFileId = pageFileId;
            command.metadataToRemove = metadataToRemove;
            IDispatchLayerBatchService_RemovePageFileMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemovePageFileMetadataRequest, IDispatchLayerBatchService_RemovePageFileMetadataResponse>(command, requestSettings, "RemovePageFileMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking form of RemovePageFileMetadataAsync with five forwarded arguments plus
        /// settings.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemovePageFileMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemovePageFileMetadataAsync(token, documentId, pageId, pageFileId, metadataToRemove, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Removes metadata at page level, addressed by documentId and pageId. It is the page
        /// counterpart of RemoveDocumentMetadataAsync and RemovePageFileMetadataAsync.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> RemovePageMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_RemovePageMetadataRequest command = new IDispatchLayerBatchService_RemovePageMetadataRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.metadataToRemove = metadataToRemove;
            IDispatchLayerBatchService_RemovePageMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemovePageMetadataRequest, IDispatchLayerBatchService_RemovePageMetadataResponse>(command, requestSettings, "RemovePageMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous RemovePageMetadata; returns the projection from the async call.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection RemovePageMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameter> metadataToRemove, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.RemovePageMetadataAsync(token, documentId, pageId, metadataToRemove, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Here newDocumentIndex (int?) and returnBatchProjection have no defaults, so callers must
        /// pass both, using null for newDocumentIndex when no position is wanted. startIndex and
        /// endIndex are not compared here: startIndex 5 with endIndex 2 is sent exactly as given.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> SliceDocumentAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int startIndex, int endIndex, int? newDocumentIndex, bool returnBatchProjection, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_SliceDocumentRequest command = new IDispatchLayerBatchService_SliceDocumentRequest();
            command.token = token;
            command.documentId = documentId;
            command.startIndex = startIndex;
            command.endIndex = endIndex;
            command.newDocumentIndex = newDocumentIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_SliceDocumentResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_SliceDocumentRequest, IDispatchLayerBatchService_SliceDocumentResponse>(command, requestSettings, "SliceDocumentAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Mirrors SliceDocumentAsync's required parameters; only requestSettings is optional.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection SliceDocument(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int startIndex, int endIndex, int? newDocumentIndex, bool returnBatchProjection, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.SliceDocumentAsync(token, documentId, startIndex, endIndex, newDocumentIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Carries a single splitIndex instead of a start/end pair. As with SliceDocumentAsync,
        /// newDocumentIndex and returnBatchProjection must be supplied explicitly, and no index is
        /// validated here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> SplitDocumentAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int splitIndex, int? newDocumentIndex, bool returnBatchProjection, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_SplitDocumentRequest command = new IDispatchLayerBatchService_SplitDocumentRequest();
            command.token = token;
            command.documentId = documentId;
            command.splitIndex = splitIndex;
            command.newDocumentIndex = newDocumentIndex;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_SplitDocumentResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_SplitDocumentRequest, IDispatchLayerBatchService_SplitDocumentResponse>(command, requestSettings, "SplitDocumentAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking form of SplitDocumentAsync; arguments are forwarded in declaration order.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection SplitDocument(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, int splitIndex, int? newDocumentIndex, bool returnBatchProjection, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.SplitDocumentAsync(token, documentId, splitIndex, newDocumentIndex, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends batchName exactly as given; a null or empty string is not rejected by this method.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> UpdateBatchNameAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, string batchName, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_UpdateBatchNameRequest command = new IDispatchLayerBatchService_UpdateBatchNameRequest();
            command.token = token;
            command.batchName = batchName;
            IDispatchLayerBatchService_UpdateBatchNameResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_UpdateBatchNameRequest, IDispatchLayerBatchService_UpdateBatchNameResponse>(command, requestSettings, "UpdateBatchNameAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous UpdateBatchName returning the projection from the response.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection UpdateBatchName(global::DispatchLayer.Contracts.Domain.BatchToken token, string batchName, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.UpdateBatchNameAsync(token, batchName, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Takes BatchMetadataParameterValue items, which the upsert methods use, whereas the
        /// remove methods take BatchMetadataParameter. The metadataToSet sequence is stored in the
        /// request without being enumerated here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> UpsertBatchMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_UpsertBatchMetadataRequest command = new IDispatchLayerBatchService_UpsertBatchMetadataRequest();
            command.token = token;
            command.metadataToSet = metadataToSet;
            IDispatchLayerBatchService_UpsertBatchMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_UpsertBatchMetadataRequest, IDispatchLayerBatchService_UpsertBatchMetadataResponse>(command, requestSettings, "UpsertBatchMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking wrapper; the metadataToSet instance passes through unchanged.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection UpsertBatchMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.UpsertBatchMetadataAsync(token, metadataToSet, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Upserts metadata for the document named by documentId; otherwise the same as
        /// UpsertBatchMetadataAsync.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> UpsertDocumentMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_UpsertDocumentMetadataRequest command = new IDispatchLayerBatchService_UpsertDocumentMetadataRequest();
            command.token = token;
            command.documentId = documentId;
            command.metadataToSet = metadataToSet;
            IDispatchLayerBatchService_UpsertDocumentMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_UpsertDocumentMetadataRequest, IDispatchLayerBatchService_UpsertDocumentMetadataResponse>(command, requestSettings, "UpsertDocumentMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous UpsertDocumentMetadata with the same three required arguments.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection UpsertDocumentMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.UpsertDocumentMetadataAsync(token, documentId, metadataToSet, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Addresses the page file by documentId, pageId and pageFileId before the metadataToSet
        /// sequence, matching the order used by RemovePageFileMetadataAsync.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> UpsertPageFileMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_UpsertPageFileMetadataRequest command = new IDispatchLayerBatchService_UpsertPageFileMetadataRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.pageFileId = pageFileId;
            command.metadataToSet = metadataToSet;
            IDispatchLayerBatchService_UpsertPageFileMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_UpsertPageFileMetadataRequest, IDispatchLayerBatchService_UpsertPageFileMetadataResponse>(command, requestSettings, "UpsertPageFileMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocks on UpsertPageFileMetadataAsync and returns its BatchProjection.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection UpsertPageFileMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.UpsertPageFileMetadataAsync(token, documentId, pageId, pageFileId, metadataToSet, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Page-level upsert addressed by documentId and pageId. For several pages in one request,
        /// UpsertAllMetadataAsync accepts a dictionary keyed by PageIdentifier.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> UpsertPageMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_UpsertPageMetadataRequest command = new IDispatchLayerBatchService_UpsertPageMetadataRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.metadataToSet = metadataToSet;
            IDispatchLayerBatchService_UpsertPageMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_UpsertPageMetadataRequest, IDispatchLayerBatchService_UpsertPageMetadataResponse>(command, requestSettings, "UpsertPageMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous UpsertPageMetadata; forwards the four arguments and settings.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection UpsertPageMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.UpsertPageMetadataAsync(token, documentId, pageId, metadataToSet, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Shorter overload with no settings parameter: it sends this._requestSettings from the
        /// constructor. A call that passes only token and files binds here rather than to the
        /// overload below, because C# prefers a candidate that needs no default arguments filled
        /// in.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddDocumentFiles_ByBatchBlobAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.DocFileInput> files) {
            IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest command = new IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest();
            command.token = token;
            command.files = files;
            IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest, IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse>(command, this._requestSettings, "AddDocumentFiles_ByBatchBlobAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// This overload names its parameter _requestSettings, which shadows the field of the same
        /// name. Inside this body the bare name means the parameter, so omitting the argument sends
        /// null rather than the constructor's settings.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddDocumentFiles_ByBatchBlobAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.DocFileInput> files, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null) {
            IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest command = new IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest();
            command.token = token;
            command.files = files;
            // Bare _requestSettings here is the parameter; the field would have to be written
            // this._requestSettings.
            IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobRequest, IDispatchLayerBatchService_AddDocumentFiles_ByBatchBlobResponse>(command, _requestSettings, "AddDocumentFiles_ByBatchBlobAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Calls with exactly two arguments, so overload resolution picks the two-parameter
        /// AddDocumentFiles_ByBatchBlobAsync, and the request goes out with the settings stored at
        /// construction.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddDocumentFiles_ByBatchBlob(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.DocFileInput> files) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddDocumentFiles_ByBatchBlobAsync(token, files);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Shorter overload with no settings parameter: it sends the stored this._requestSettings
        /// and the documentId that the page files are added under.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageFiles_ByBatchBlobAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.PageFileInput> files) {
            IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest command = new IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest();
            command.token = token;
            command.documentId = documentId;
            command.files = files;
            IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest, IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse>(command, this._requestSettings, "AddPageFiles_ByBatchBlobAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Longer overload with a shadowing _requestSettings parameter that defaults to null. It
        /// uses only the parameter, never the stored field.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageFiles_ByBatchBlobAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.PageFileInput> files, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null) {
            IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest command = new IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest();
            command.token = token;
            command.documentId = documentId;
            command.files = files;
            IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageFiles_ByBatchBlobRequest, IDispatchLayerBatchService_AddPageFiles_ByBatchBlobResponse>(command, _requestSettings, "AddPageFiles_ByBatchBlobAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Passes three arguments, an exact match for the three-parameter overload, so the
        /// constructor's settings are used.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddPageFiles_ByBatchBlob(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.PageFileInput> files) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddPageFiles_ByBatchBlobAsync(token, documentId, files);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Takes two batch tokens, source first and destination second, plus the DocumentId to
        /// copy. Remove defaults to false and is sent as given. This request's fields use
        /// PascalCase names (FromBatchToken, ToBatchToken, DocumentId, Remove), unlike the
        /// camelCase fields elsewhere in this class.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> CopyDocumentFromBatchToBatchAsync(global::DispatchLayer.Contracts.Domain.BatchToken FromBatchToken, global::DispatchLayer.Contracts.Domain.BatchToken ToBatchToken, global::System.Guid DocumentId, bool Remove = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest command = new IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest();
            command.FromBatchToken = FromBatchToken;
            command.ToBatchToken = ToBatchToken;
            command.DocumentId = DocumentId;
            command.Remove = Remove;
            IDispatchLayerBatchService_CopyDocumentFromBatchToBatchResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_CopyDocumentFromBatchToBatchRequest, IDispatchLayerBatchService_CopyDocumentFromBatchToBatchResponse>(command, requestSettings, "CopyDocumentFromBatchToBatchAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous CopyDocumentFromBatchToBatch; keeps the Remove = false default.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection CopyDocumentFromBatchToBatch(global::DispatchLayer.Contracts.Domain.BatchToken FromBatchToken, global::DispatchLayer.Contracts.Domain.BatchToken ToBatchToken, global::System.Guid DocumentId, bool Remove = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.CopyDocumentFromBatchToBatchAsync(FromBatchToken, ToBatchToken, DocumentId, Remove, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends the token, the Guid id, deleteSource (false by default) and connectionStringName.
        /// A null connectionStringName, the default, is forwarded as null; no default name is
        /// chosen here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> MigrateLocationHashAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid id, bool deleteSource = false, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_MigrateLocationHashRequest command = new IDispatchLayerBatchService_MigrateLocationHashRequest();
            command.token = token;
            command.id = id;
            command.deleteSource = deleteSource;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_MigrateLocationHashResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_MigrateLocationHashRequest, IDispatchLayerBatchService_MigrateLocationHashResponse>(command, requestSettings, "MigrateLocationHashAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking wrapper forwarding all four values and settings to MigrateLocationHashAsync.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection MigrateLocationHash(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid id, bool deleteSource = false, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.MigrateLocationHashAsync(token, id, deleteSource, connectionStringName, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Only the Guid streamId travels in this request, not a Stream object, together with the
        /// target documentId, the caller-chosen documentFileId and its DocumentFileType.
        /// fileNameHint, mimeTypeHint and connectionStringName default to null and are sent as null
        /// when omitted.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddDocumentFile_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid streamId, global::System.Guid documentId, global::System.Guid documentFileId, global::Batch.CYRIRIO.Domain.Projections.DocumentFileType docFileType, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest command = new IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest();
            command.token = token;
            command.streamId = streamId;
            command.documentId = documentId;
            command.documentFileId = documentFileId;
            command.docFileType = docFileType;
            command.fileNameHint = fileNameHint;
            command.mimeTypeHint = mimeTypeHint;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddDocumentFile_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddDocumentFile_ByStreamRequest, IDispatchLayerBatchService_AddDocumentFile_ByStreamResponse>(command, requestSettings, "AddDocumentFile_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Forwards eight values plus settings in declaration order; streamId precedes documentId
        /// here.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddDocumentFile_ByStream(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid streamId, global::System.Guid documentId, global::System.Guid documentFileId, global::Batch.CYRIRIO.Domain.Projections.DocumentFileType docFileType, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddDocumentFile_ByStreamAsync(token, streamId, documentId, documentFileId, docFileType, fileNameHint, mimeTypeHint, connectionStringName, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Parameter order differs from AddDocumentFile_ByStreamAsync: documentId and pageId come
        /// before streamId, then pageFileId, the int version and the PageFileType. version is
        /// forwarded unchecked, and positional callers must follow this order exactly.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageFile_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid streamId, global::System.Guid pageFileId, int version, global::Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_AddPageFile_ByStreamRequest command = new IDispatchLayerBatchService_AddPageFile_ByStreamRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.streamId = streamId;
            command.pageFileId = pageFileId;
            command.version = version;
            command.pageFileType = pageFileType;
            command.fileNameHint = fileNameHint;
            command.mimeTypeHint = mimeTypeHint;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddPageFile_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageFile_ByStreamRequest, IDispatchLayerBatchService_AddPageFile_ByStreamResponse>(command, requestSettings, "AddPageFile_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking wrapper; the three Guid parameters documentId, pageId and streamId are easy to
        /// misorder in positional calls.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddPageFile_ByStream(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid streamId, global::System.Guid pageFileId, int version, global::Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddPageFile_ByStreamAsync(token, documentId, pageId, streamId, pageFileId, version, pageFileType, fileNameHint, mimeTypeHint, connectionStringName, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Same fields as AddPageFile_ByStreamAsync plus a required metadataToSet sequence, which
        /// is placed before the optional hints so that those can still default. The sequence is not
        /// enumerated here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageFileWithMetadata_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid streamId, global::System.Guid pageFileId, int version, global::Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest command = new IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.streamId = streamId;
            command.pageFileId = pageFileId;
            command.version = version;
            command.pageFileType = pageFileType;
            command.metadataToSet = metadataToSet;
            command.fileNameHint = fileNameHint;
            command.mimeTypeHint = mimeTypeHint;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamRequest, IDispatchLayerBatchService_AddPageFileWithMetadata_ByStreamResponse>(command, requestSettings, "AddPageFileWithMetadata_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous AddPageFileWithMetadata_ByStream forwarding eleven arguments plus settings.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddPageFileWithMetadata_ByStream(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid streamId, global::System.Guid pageFileId, int version, global::Batch.CYRIRIO.Domain.Projections.PageFileType pageFileType, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> metadataToSet, string fileNameHint = null, string mimeTypeHint = null, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddPageFileWithMetadata_ByStreamAsync(token, documentId, pageId, streamId, pageFileId, version, pageFileType, metadataToSet, fileNameHint, mimeTypeHint, connectionStringName, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Shorter overload that sends the stored this._requestSettings. It accepts a sequence of
        /// AddPageFileWithMetadataBatch items for one documentId, so several page files go out in
        /// one request.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageFileWithMetadataBatch_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::DispatchLayer.Contracts.Domain.AddPageFileWithMetadataBatch> batch, string connectionStringName = null) {
            IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest command = new IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest();
            command.token = token;
            command.documentId = documentId;
            command.batch = batch;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest, IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse>(command, this._requestSettings, "AddPageFileWithMetadataBatch_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Longer overload: the shadowing _requestSettings parameter, not the field, is sent, and
        /// it defaults to null.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> AddPageFileWithMetadataBatch_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::DispatchLayer.Contracts.Domain.AddPageFileWithMetadataBatch> batch, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null) {
            IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest command = new IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest();
            command.token = token;
            command.documentId = documentId;
            command.batch = batch;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamRequest, IDispatchLayerBatchService_AddPageFileWithMetadataBatch_ByStreamResponse>(command, _requestSettings, "AddPageFileWithMetadataBatch_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Calls with four arguments, which fill every parameter of the shorter overload, so C#
        /// picks that overload and the constructor's settings are used.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection AddPageFileWithMetadataBatch_ByStream(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::DispatchLayer.Contracts.Domain.AddPageFileWithMetadataBatch> batch, string connectionStringName = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.AddPageFileWithMetadataBatch_ByStreamAsync(token, documentId, batch, connectionStringName);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Combines batch-, document- and page-level metadata in one request. documentsMetadata is
        /// keyed by document Guid and pagesMetadata by PageIdentifier. All three default to null
        /// and are passed by reference, not copied. This is the only method here whose
        /// returnBatchProjection defaults to false, so omitting the flag asks for the opposite of
        /// the other flag-taking methods.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> UpsertAllMetadataAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> batchMetadata = null, global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue>> documentsMetadata = null, global::System.Collections.Generic.Dictionary<global::Batch.CYRIRIO.Domain.Services.PageIdentifier, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue>> pagesMetadata = null, bool returnBatchProjection = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_UpsertAllMetadataRequest command = new IDispatchLayerBatchService_UpsertAllMetadataRequest();
            command.token = token;
            command.batchMetadata = batchMetadata;
            command.documentsMetadata = documentsMetadata;
            command.pagesMetadata = pagesMetadata;
            command.returnBatchProjection = returnBatchProjection;
            IDispatchLayerBatchService_UpsertAllMetadataResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_UpsertAllMetadataRequest, IDispatchLayerBatchService_UpsertAllMetadataResponse>(command, requestSettings, "UpsertAllMetadataAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// The blocking form keeps the false default for returnBatchProjection.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection UpsertAllMetadata(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue> batchMetadata = null, global::System.Collections.Generic.Dictionary<global::System.Guid, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue>> documentsMetadata = null, global::System.Collections.Generic.Dictionary<global::Batch.CYRIRIO.Domain.Services.PageIdentifier, global::System.Collections.Generic.IEnumerable<global::Batch.CYRIRIO.Domain.Services.BatchMetadataParameterValue>> pagesMetadata = null, bool returnBatchProjection = false, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.OptionalBatchProjection> s = this.UpsertAllMetadataAsync(token, batchMetadata, documentsMetadata, pagesMetadata, returnBatchProjection, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Read operation whose request carries only the token; it returns the BatchProjection from
        /// the response.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> GetBatchAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_GetBatchRequest command = new IDispatchLayerBatchService_GetBatchRequest();
            command.token = token;
            IDispatchLayerBatchService_GetBatchResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_GetBatchRequest, IDispatchLayerBatchService_GetBatchResponse>(command, requestSettings, "GetBatchAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous GetBatch; blocks the calling thread for the full round trip.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.Projections.BatchProjection GetBatch(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.Projections.BatchProjection> s = this.GetBatchAsync(token, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Returns the bool from the response. requestSettings is declared before localOnlyBatch,
        /// so a positional call that sets localOnlyBatch must also pass a settings value (null is
        /// accepted by the signature) or use a named argument.
        /// </summary>
        public async global::System.Threading.Tasks.Task<bool> RemoveBatchAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null, bool localOnlyBatch = false) {
            IDispatchLayerBatchService_RemoveBatchRequest command = new IDispatchLayerBatchService_RemoveBatchRequest();
            command.token = token;
            command.localOnlyBatch = localOnlyBatch;
            IDispatchLayerBatchService_RemoveBatchResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_RemoveBatchRequest, IDispatchLayerBatchService_RemoveBatchResponse>(command, requestSettings, "RemoveBatchAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Keeps the same parameter order as RemoveBatchAsync, settings before localOnlyBatch.
        /// </summary>
        public bool RemoveBatch(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null, bool localOnlyBatch = false) {
            global::System.Threading.Tasks.Task<bool> s = this.RemoveBatchAsync(token, requestSettings, localOnlyBatch);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Sends only the token and returns the response's bool.
        /// </summary>
        public async global::System.Threading.Tasks.Task<bool> AbortBatchAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_AbortBatchRequest command = new IDispatchLayerBatchService_AbortBatchRequest();
            command.token = token;
            IDispatchLayerBatchService_AbortBatchResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AbortBatchRequest, IDispatchLayerBatchService_AbortBatchResponse>(command, requestSettings, "AbortBatchAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous AbortBatch returning the bool from the async call.
        /// </summary>
        public bool AbortBatch(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<bool> s = this.AbortBatchAsync(token, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Puts the Stream object itself into the request field s. This method does not read,
        /// rewind or dispose it; closeStream, true by default, is only sent along. The caller gets
        /// back a StreamToken.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.StreamToken> MakeStreamAvailableToBatchAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.IO.Stream s, bool closeStream = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest command = new IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest();
            command.token = token;
            command.s = s;
            command.closeStream = closeStream;
            IDispatchLayerBatchService_MakeStreamAvailableToBatchResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_MakeStreamAvailableToBatchRequest, IDispatchLayerBatchService_MakeStreamAvailableToBatchResponse>(command, requestSettings, "MakeStreamAvailableToBatchAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// The task local is named t because s is already taken by the Stream parameter.
        /// </summary>
        public global::Batch.CYRIRIO.Services.StreamToken MakeStreamAvailableToBatch(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.IO.Stream s, bool closeStream = true, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.StreamToken> t = this.MakeStreamAvailableToBatchAsync(token, s, closeStream, requestSettings);
            return t.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Shorter overload using the stored settings. Here connectionStringName is required, with
        /// no default, unlike the stream methods above where it is optional. It returns the
        /// BinaryInfoIdentifier from the response.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier> AddBatchBlobAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid identifier, global::System.Guid streamId, string connectionStringName, string fileNameHint = null, string mimeTypeHint = null) {
            IDispatchLayerBatchService_AddBatchBlobRequest command = new IDispatchLayerBatchService_AddBatchBlobRequest();
            command.token = token;
            command.identifier = identifier;
            command.streamId = streamId;
            command.connectionStringName = connectionStringName;
            command.fileNameHint = fileNameHint;
            command.mimeTypeHint = mimeTypeHint;
            IDispatchLayerBatchService_AddBatchBlobResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddBatchBlobRequest, IDispatchLayerBatchService_AddBatchBlobResponse>(command, this._requestSettings, "AddBatchBlobAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Longer overload whose shadowing _requestSettings parameter, not the field, is sent.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier> AddBatchBlobAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid identifier, global::System.Guid streamId, string connectionStringName, string fileNameHint = null, string mimeTypeHint = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null) {
            IDispatchLayerBatchService_AddBatchBlobRequest command = new IDispatchLayerBatchService_AddBatchBlobRequest();
            command.token = token;
            command.identifier = identifier;
            command.streamId = streamId;
            command.connectionStringName = connectionStringName;
            command.fileNameHint = fileNameHint;
            command.mimeTypeHint = mimeTypeHint;
            IDispatchLayerBatchService_AddBatchBlobResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddBatchBlobRequest, IDispatchLayerBatchService_AddBatchBlobResponse>(command, _requestSettings, "AddBatchBlobAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Passes six arguments, which exactly match the shorter overload, so the constructor's
        /// settings are used. The longer overload would need a default filled in and therefore
        /// loses overload resolution.
        /// </summary>
        public global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier AddBatchBlob(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid identifier, global::System.Guid streamId, string connectionStringName, string fileNameHint = null, string mimeTypeHint = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier> s = this.AddBatchBlobAsync(token, identifier, streamId, connectionStringName, fileNameHint, mimeTypeHint);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Shorter overload using the stored settings. It returns the List of BinaryInfoIdentifier
        /// from the response as is, not copied here.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier>> AddExternalPageFileWithMetadataBatch_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::DispatchLayer.Contracts.Domain.AddExternalPageFileWithMetadataBatch> batch, string connectionStringName = null) {
            IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest command = new IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest();
            command.token = token;
            command.documentId = documentId;
            command.batch = batch;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest, IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamResponse>(command, this._requestSettings, "AddExternalPageFileWithMetadataBatch_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Longer overload; sends the _requestSettings parameter, which is null when omitted.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier>> AddExternalPageFileWithMetadataBatch_ByStreamAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::DispatchLayer.Contracts.Domain.AddExternalPageFileWithMetadataBatch> batch, string connectionStringName = null, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings _requestSettings = null) {
            IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest command = new IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest();
            command.token = token;
            command.documentId = documentId;
            command.batch = batch;
            command.connectionStringName = connectionStringName;
            IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamRequest, IDispatchLayerBatchService_AddExternalPageFileWithMetadataBatch_ByStreamResponse>(command, _requestSettings, "AddExternalPageFileWithMetadataBatch_ByStreamAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Four arguments bind to the shorter overload, as with
        /// AddPageFileWithMetadataBatch_ByStream.
        /// </summary>
        public global::System.Collections.Generic.List<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier> AddExternalPageFileWithMetadataBatch_ByStream(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Collections.Generic.IEnumerable<global::DispatchLayer.Contracts.Domain.AddExternalPageFileWithMetadataBatch> batch, string connectionStringName = null) {
            global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier>> s = this.AddExternalPageFileWithMetadataBatch_ByStreamAsync(token, documentId, batch, connectionStringName);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Request carries only the token; it returns the response's bool.
        /// </summary>
        public async global::System.Threading.Tasks.Task<bool> DeleteBlobsAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_DeleteBlobsRequest command = new IDispatchLayerBatchService_DeleteBlobsRequest();
            command.token = token;
            IDispatchLayerBatchService_DeleteBlobsResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_DeleteBlobsRequest, IDispatchLayerBatchService_DeleteBlobsResponse>(command, requestSettings, "DeleteBlobsAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking wrapper around DeleteBlobsAsync.
        /// </summary>
        public bool DeleteBlobs(global::DispatchLayer.Contracts.Domain.BatchToken token, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<bool> s = this.DeleteBlobsAsync(token, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Takes a BinaryInfoIdentifier, the same type that AddBatchBlobAsync returns, and copies
        /// it into the request as the only field besides the token. The BinaryWrapper from the
        /// response is returned as is.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> GetBatchFileAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier binaryInfoIdentifier, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_GetBatchFileRequest command = new IDispatchLayerBatchService_GetBatchFileRequest();
            command.token = token;
            command.binaryInfoIdentifier = binaryInfoIdentifier;
            IDispatchLayerBatchService_GetBatchFileResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_GetBatchFileRequest, IDispatchLayerBatchService_GetBatchFileResponse>(command, requestSettings, "GetBatchFileAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous GetBatchFile; the identifier object is passed through unchanged.
        /// </summary>
        public global::Batch.CYRIRIO.Services.BinaryWrapper GetBatchFile(global::DispatchLayer.Contracts.Domain.BatchToken token, global::Batch.CYRIRIO.Domain.BinaryInfoIdentifier binaryInfoIdentifier, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> s = this.GetBatchFileAsync(token, binaryInfoIdentifier, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Fetches a document file by documentId and documentFileId, the same pair that
        /// RemoveDocumentFileAsync uses.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> GetDocumentFileAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid documentFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_GetDocumentFileRequest command = new IDispatchLayerBatchService_GetDocumentFileRequest();
            command.token = token;
            command.documentId = documentId;
            command.documentFileId = documentFileId;
            IDispatchLayerBatchService_GetDocumentFileResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_GetDocumentFileRequest, IDispatchLayerBatchService_GetDocumentFileResponse>(command, requestSettings, "GetDocumentFileAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocks on GetDocumentFileAsync and returns its BinaryWrapper.
        /// </summary>
        public global::Batch.CYRIRIO.Services.BinaryWrapper GetDocumentFile(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid documentFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> s = this.GetDocumentFileAsync(token, documentId, documentFileId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Fetches a page file by the same three-level address (documentId, pageId, pageFileId) as
        /// RemovePageFileAsync.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> GetPageFileAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_GetPageFileRequest command = new IDispatchLayerBatchService_GetPageFileRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.pageFileId = pageFileId;
            IDispatchLayerBatchService_GetPageFileResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_GetPageFileRequest, IDispatchLayerBatchService_GetPageFileResponse>(command, requestSettings, "GetPageFileAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous GetPageFile with the three Guid identifiers forwarded positionally.
        /// </summary>
        public global::Batch.CYRIRIO.Services.BinaryWrapper GetPageFile(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::System.Guid pageFileId, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> s = this.GetPageFileAsync(token, documentId, pageId, pageFileId, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// Selects the page file by its PageFileType instead of by pageFileId, so the caller needs
        /// no page file id; which file is returned when several share a type is decided by the
        /// responder.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> GetPageFileWithTypeAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::Batch.CYRIRIO.Domain.Projections.PageFileType type, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_GetPageFileWithTypeRequest command = new IDispatchLayerBatchService_GetPageFileWithTypeRequest();
            command.token = token;
            command.documentId = documentId;
            command.pageId = pageId;
            command.type = type;
            IDispatchLayerBatchService_GetPageFileWithTypeResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_GetPageFileWithTypeRequest, IDispatchLayerBatchService_GetPageFileWithTypeResponse>(command, requestSettings, "GetPageFileWithTypeAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Blocking form of GetPageFileWithTypeAsync.
        /// </summary>
        public global::Batch.CYRIRIO.Services.BinaryWrapper GetPageFileWithType(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.Guid documentId, global::System.Guid pageId, global::Batch.CYRIRIO.Domain.Projections.PageFileType type, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::Batch.CYRIRIO.Services.BinaryWrapper> s = this.GetPageFileWithTypeAsync(token, documentId, pageId, type, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
        
        /// <summary>
        /// fromUtcDate is nullable and defaults to null, which is sent as null. No conversion to
        /// UTC happens here, so a DateTime whose Kind is Local is sent unchanged.
        /// </summary>
        public async global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent>> GetEventsAsync(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.DateTime? fromUtcDate = default, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            IDispatchLayerBatchService_GetEventsRequest command = new IDispatchLayerBatchService_GetEventsRequest();
            command.token = token;
            command.fromUtcDate = fromUtcDate;
            IDispatchLayerBatchService_GetEventsResponse res = await this._clientComm.SendRequestAsync<IDispatchLayerBatchService_GetEventsRequest, IDispatchLayerBatchService_GetEventsResponse>(command, requestSettings, "GetEventsAsync").ConfigureAwait(false);
            return res.Result;
        }
        
        /// <summary>
        /// Synchronous GetEvents; the nullable date default carries over from the async form.
        /// </summary>
        public global::System.Collections.Generic.List<global::CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent> GetEvents(global::DispatchLayer.Contracts.Domain.BatchToken token, global::System.DateTime? fromUtcDate = default, global::DRAROLIO.Communication.Contracts.Exchange.IConsumerServiceInstanceSettings requestSettings = null) {
            global::System.Threading.Tasks.Task<global::System.Collections.Generic.List<global::CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent>> s = this.GetEventsAsync(token, fromUtcDate, requestSettings);
            return s.ConfigureAwait(false).GetAwaiter().GetResult();
        }
    }
}
