/*
 * Each class here adapts one batch operation of IDispatchLayerBatchService to the typed request
 * pipeline. The base class unwraps the incoming request. HandleRequestAsync then copies the
 * request's fields into a call on the injected service and awaits the projection it returns. It
 * stores that projection in a freshly created response of the matching type and awaits the
 * sendResponse callback with it. Apart from the constant RequestHandled value, the injected
 * service is the only state a handler holds. The steps run strictly in sequence, so the response
 * is sent only after the service call completes, and an exception from the service leaves the
 * callback uncalled.
 */
using Audit.CYRIRIO;
using Audit.CYRIRIO.Logging;
using Audit.CYRIRIO.Logging.Events;

using Batch.CYRIRIO.Domain.Projections;

using DRAROLIO.Communication.Contracts.Exchange;

using System;
using System.Threading.Tasks;

namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// Handles add-document requests by calling AddDocument with the request's token and
    /// documentId, then replies with the BatchProjection it returns.
    /// </summary>
    public class IDispatchLayerBatchService_AddDocumentRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddDocumentRequest>
    {
        /// <summary>
        /// The constructor assigns this field once and it is only read afterwards, so one handler
        /// instance can serve many requests against the same service.
        /// </summary>
        private IDispatchLayerBatchService _svc;
        /// <summary>
        /// Initialised per instance to the enum member named after the request type; the value is
        /// fixed and never depends on an incoming request.
        /// </summary>
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddDocumentRequest;

        /// <summary>
        /// The service is stored without any check; every later request calls through this
        /// reference.
        /// </summary>
        public IDispatchLayerBatchService_AddDocumentRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddDocumentRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // The service call is awaited before the response exists. If that call faults, this
            // method throws and sendResponse is never reached for this request.
            BatchProjection res = await _svc.AddDocument(command.token, command.documentId);
            // A new response object is created on each call, so concurrent requests on the same
            // handler never share a Result.
            IDispatchLayerBatchService_AddDocumentResponse evt = new IDispatchLayerBatchService_AddDocumentResponse();
            evt.Result = res;
            // Awaiting the callback keeps the returned task incomplete until the callback's own
            // task finishes, so callers awaiting HandleWrappedRequestAsync also wait for that
            // step.
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Forwards the token, the documentFileId and the pageId to AddPage. The second argument is a
    /// document-file id rather than a document id. The reply carries the returned BatchProjection
    /// unchanged.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_AddPageRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageRequest;

        public IDispatchLayerBatchService_AddPageRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_AddPageRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.AddPage(command.token, command.documentFileId, command.pageId);
            IDispatchLayerBatchService_AddPageResponse evt = new IDispatchLayerBatchService_AddPageResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Its service call returns OptionalBatchProjection. The request's returnBatchProjection flag
    /// is passed through untouched, and the optional projection that comes back is placed in the
    /// response without inspection.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_CopyDocumentRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyDocumentRequest;

        public IDispatchLayerBatchService_CopyDocumentRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_CopyDocumentRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // Argument order follows the service signature: token, documentId, then the flag. The
            // response's Result is of type OptionalBatchProjection to match.
            OptionalBatchProjection res = await _svc.CopyDocument(command.token, command.documentId, command.returnBatchProjection);
            IDispatchLayerBatchService_CopyDocumentResponse evt = new IDispatchLayerBatchService_CopyDocumentResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Works like the copy-document handler but also forwards newIndex, between documentId and the
    /// flag. newIndex is not range-checked here, so any validation of it rests with the service.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentWithIndexRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_CopyDocumentWithIndexRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyDocumentWithIndexRequest;

        public IDispatchLayerBatchService_CopyDocumentWithIndexRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_CopyDocumentWithIndexRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            OptionalBatchProjection res = await _svc.CopyDocumentWithIndex(command.token, command.documentId, command.newIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_CopyDocumentWithIndexResponse evt = new IDispatchLayerBatchService_CopyDocumentWithIndexResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Copies a page by passing six values in a fixed order: token, source documentId,
    /// targetDocumentId, pageId, newPageId and returnBatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_CopyPageRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_CopyPageRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyPageRequest;

        public IDispatchLayerBatchService_CopyPageRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_CopyPageRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // If the two document ids or the two page ids share a type, swapping them would still
            // compile, so this order must track the service signature exactly.
            OptionalBatchProjection res = await _svc.CopyPage(command.token, command.documentId, command.targetDocumentId, command.pageId, command.newPageId, command.returnBatchProjection);
            IDispatchLayerBatchService_CopyPageResponse evt = new IDispatchLayerBatchService_CopyPageResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Works like the copy-page handler, except that the source document comes from
    /// originalDocumentId rather than documentId, and newIndex is inserted just before the flag.
    /// </summary>
    public class IDispatchLayerBatchService_CopyPageWithIndexRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_CopyPageWithIndexRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyPageWithIndexRequest;

        public IDispatchLayerBatchService_CopyPageWithIndexRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_CopyPageWithIndexRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // Seven arguments in total; newIndex sits after newPageId and before
            // returnBatchProjection, mirroring the service method's parameter order.
            OptionalBatchProjection res = await _svc.CopyPageWithIndex(command.token, command.originalDocumentId, command.targetDocumentId, command.pageId, command.newPageId, command.newIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_CopyPageWithIndexResponse evt = new IDispatchLayerBatchService_CopyPageWithIndexResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Moves a document file by its id into targetDocumentId. Unlike the page moves, it takes no
    /// return flag and replies with whatever BatchProjection the service returns.
    /// </summary>
    public class IDispatchLayerBatchService_MoveDocumentFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_MoveDocumentFileRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_MoveDocumentFileRequest;

        public IDispatchLayerBatchService_MoveDocumentFileRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_MoveDocumentFileRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.MoveDocumentFile(command.token, command.documentFileId, command.targetDocumentId);
            IDispatchLayerBatchService_MoveDocumentFileResponse evt = new IDispatchLayerBatchService_MoveDocumentFileResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Forwards token, documentId, targetDocumentId, pageId and the return flag to MovePage. No
    /// target position is sent, so the page's placement is decided entirely by the service.
    /// </summary>
    public class IDispatchLayerBatchService_MovePageRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_MovePageRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_MovePageRequest;

        public IDispatchLayerBatchService_MovePageRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_MovePageRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            OptionalBatchProjection res = await _svc.MovePage(command.token, command.documentId, command.targetDocumentId, command.pageId, command.returnBatchProjection);
            IDispatchLayerBatchService_MovePageResponse evt = new IDispatchLayerBatchService_MovePageResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Takes a pageIds collection and a targetIndex instead of a single page id.
    /// </summary>
    public class IDispatchLayerBatchService_MovePagesRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_MovePagesRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_MovePagesRequest;

        public IDispatchLayerBatchService_MovePagesRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_MovePagesRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // pageIds is passed as the request holds it, so its ordering and any repeated ids
            // reach the service unchanged; targetIndex is likewise not checked here.
            OptionalBatchProjection res = await _svc.MovePages(command.token, command.documentId, command.targetDocumentId, command.pageIds, command.targetIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_MovePagesResponse evt = new IDispatchLayerBatchService_MovePagesResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Sends documentId and newIndex with the flag. No current position is included, so the
    /// document is identified only by its id.
    /// </summary>
    public class IDispatchLayerBatchService_ReorderDocumentRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_ReorderDocumentRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_ReorderDocumentRequest;

        public IDispatchLayerBatchService_ReorderDocumentRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_ReorderDocumentRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // newIndex goes through as received; this handler applies no bounds check.
            OptionalBatchProjection res = await _svc.ReorderDocument(command.token, command.documentId, command.newIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_ReorderDocumentResponse evt = new IDispatchLayerBatchService_ReorderDocumentResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Identifies the page by documentId plus pageId, then passes newIndex and the flag, in that
    /// order.
    /// </summary>
    public class IDispatchLayerBatchService_ReorderPageRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_ReorderPageRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_ReorderPageRequest;

        public IDispatchLayerBatchService_ReorderPageRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_ReorderPageRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            OptionalBatchProjection res = await _svc.ReorderPage(command.token, command.documentId, command.pageId, command.newIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_ReorderPageResponse evt = new IDispatchLayerBatchService_ReorderPageResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// The only handler in this set that names no document or document file. It passes just the
    /// token and metadataToRemove, and replies with the BatchProjection the service returns.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveBatchMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemoveBatchMetadataRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveBatchMetadataRequest;

        public IDispatchLayerBatchService_RemoveBatchMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemoveBatchMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemoveBatchMetadata(command.token, command.metadataToRemove);
            IDispatchLayerBatchService_RemoveBatchMetadataResponse evt = new IDispatchLayerBatchService_RemoveBatchMetadataResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Removes a document by documentId alone and returns a BatchProjection. There is no return
    /// flag, so the reply carries whatever projection the service produced.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemoveDocumentRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveDocumentRequest;

        public IDispatchLayerBatchService_RemoveDocumentRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemoveDocumentRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemoveDocument(command.token, command.documentId);
            IDispatchLayerBatchService_RemoveDocumentResponse evt = new IDispatchLayerBatchService_RemoveDocumentResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Needs both documentId and documentFileId, in that order, whereas MoveDocumentFile and
    /// AddPage pass a documentFileId without its document.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemoveDocumentFileRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveDocumentFileRequest;

        public IDispatchLayerBatchService_RemoveDocumentFileRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemoveDocumentFileRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemoveDocumentFile(command.token, command.documentId, command.documentFileId);
            IDispatchLayerBatchService_RemoveDocumentFileResponse evt = new IDispatchLayerBatchService_RemoveDocumentFileResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Scopes metadataToRemove to one document through documentId; the metadata value is forwarded
    /// as received.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveDocumentMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemoveDocumentMetadataRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveDocumentMetadataRequest;

        public IDispatchLayerBatchService_RemoveDocumentMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemoveDocumentMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemoveDocumentMetadata(command.token, command.documentId, command.metadataToRemove);
            IDispatchLayerBatchService_RemoveDocumentMetadataResponse evt = new IDispatchLayerBatchService_RemoveDocumentMetadataResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Identifies the page by documentId and pageId and returns a BatchProjection with no return
    /// flag, unlike RemoveAllPages.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemovePageRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageRequest;

        public IDispatchLayerBatchService_RemovePageRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemovePageRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemovePage(command.token, command.documentId, command.pageId);
            IDispatchLayerBatchService_RemovePageResponse evt = new IDispatchLayerBatchService_RemovePageResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Names the document only by documentId and, unlike single-page removal, passes
    /// returnBatchProjection, so it replies with an OptionalBatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_RemoveAllPagesRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemoveAllPagesRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemoveAllPagesRequest;

        public IDispatchLayerBatchService_RemoveAllPagesRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemoveAllPagesRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // No page ids are sent; which pages are affected is determined by the service from
            // documentId alone.
            OptionalBatchProjection res = await _svc.RemoveAllPages(command.token, command.documentId, command.returnBatchProjection);
            IDispatchLayerBatchService_RemoveAllPagesResponse evt = new IDispatchLayerBatchService_RemoveAllPagesResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Goes three levels deep: documentId, then pageId, then pageFileId, and replies with a
    /// BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemovePageFileRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageFileRequest;

        public IDispatchLayerBatchService_RemovePageFileRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemovePageFileRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemovePageFile(command.token, command.documentId, command.pageId, command.pageFileId);
            IDispatchLayerBatchService_RemovePageFileResponse evt = new IDispatchLayerBatchService_RemovePageFileResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Has the deepest scope here: documentId, pageId and pageFileId locate the page file, and
    /// metadataToRemove follows as the fifth argument after the token.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageFileMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemovePageFileMetadataRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageFileMetadataRequest;

        public IDispatchLayerBatchService_RemovePageFileMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemovePageFileMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // All five values are forwarded in the order the service expects; nothing is defaulted
            // or validated before the call.
            BatchProjection res = await _svc.RemovePageFileMetadata(command.token, command.documentId, command.pageId, command.pageFileId, command.metadataToRemove);
            IDispatchLayerBatchService_RemovePageFileMetadataResponse evt = new IDispatchLayerBatchService_RemovePageFileMetadataResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Uses the same document and page scoping as page removal, adds metadataToRemove, and replies
    /// with a BatchProjection.
    /// </summary>
    public class IDispatchLayerBatchService_RemovePageMetadataRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_RemovePageMetadataRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_RemovePageMetadataRequest;

        public IDispatchLayerBatchService_RemovePageMetadataRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_RemovePageMetadataRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            BatchProjection res = await _svc.RemovePageMetadata(command.token, command.documentId, command.pageId, command.metadataToRemove);
            IDispatchLayerBatchService_RemovePageMetadataResponse evt = new IDispatchLayerBatchService_RemovePageMetadataResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Forwards startIndex, endIndex and newDocumentIndex together with the return flag.
    /// </summary>
    public class IDispatchLayerBatchService_SliceDocumentRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_SliceDocumentRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_SliceDocumentRequest;

        public IDispatchLayerBatchService_SliceDocumentRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_SliceDocumentRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // The indices are not compared with each other here, so an end below the start or an
            // out-of-range value reaches the service exactly as sent.
            OptionalBatchProjection res = await _svc.SliceDocument(command.token, command.documentId, command.startIndex, command.endIndex, command.newDocumentIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_SliceDocumentResponse evt = new IDispatchLayerBatchService_SliceDocumentResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Uses a single splitIndex plus newDocumentIndex instead of a start and end pair.
    /// </summary>
    public class IDispatchLayerBatchService_SplitDocumentRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_SplitDocumentRequest>
    {
        private IDispatchLayerBatchService _svc;
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_SplitDocumentRequest;

        public IDispatchLayerBatchService_SplitDocumentRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public async override System.Threading.Tasks.Task HandleRequestAsync(IDispatchLayerBatchService_SplitDocumentRequest command, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // As with slicing, neither index is checked before the call, and returnBatchProjection
            // is passed last, unchanged.
            OptionalBatchProjection res = await _svc.SplitDocument(command.token, command.documentId, command.splitIndex, command.newDocumentIndex, command.returnBatchProjection);
            IDispatchLayerBatchService_SplitDocumentResponse evt = new IDispatchLayerBatchService_SplitDocumentResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
