/*
 * Connects incoming typed requests to three service interfaces and defines the request payloads
 * for batch editing operations. Each handler class receives one service instance in its
 * constructor and reports through RequestHandled the single DispatchLayerRequest value it answers.
 * Its HandleRequestAsync copies the command's fields into the matching service call and awaits it.
 * It then stores the returned value in a new response object's Result and passes that object to
 * the caller-supplied sendResponse callback. The request classes at the end are settable property
 * bags: each carries a Guid Ticket and a Request value preset to its own DispatchLayerRequest
 * member.
 */
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Domain.AuditEventParams;
using DispatchLayer.Contracts.Domain.Blobs;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Contracts.Pipeline;
using System;
using System.Threading.Tasks;


namespace DispatchLayer.Contracts.Services.Generated
{
    /// <summary>
    /// Handles upload-from-bytes requests for the container service. The request kind it claims is
    /// fixed by an initializer, so every instance reports the same value, matching the generic
    /// argument given to the base class.
    /// </summary>
    public class IDispatchLayerContainerService_UploadBatchFromBytesRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_UploadBatchFromBytesRequest>
    {
        /// <summary>
        /// Holds the service passed to the constructor. Only the constructor assigns it, so every
        /// request handled by one instance goes to the same service object.
        /// </summary>
        private IDispatchLayerContainerService _svc;

        /// <summary>
        /// Get-only auto-property with an initializer: the value is set once per instance and
        /// cannot be changed afterwards, so it always names the upload request kind.
        /// </summary>
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_UploadBatchFromBytesRequest;

        public IDispatchLayerContainerService_UploadBatchFromBytesRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        /// <summary>
        /// The steps run strictly in order. The service call is awaited first, so if it throws, no
        /// response object is built, sendResponse is never called, and the exception propagates out
        /// of this method to whoever invoked it.
        /// </summary>
        public override async Task HandleRequestAsync(IDispatchLayerContainerService_UploadBatchFromBytesRequest command, Func<IResponse, Task> sendResponse)
        {
            // Passes four command fields by position as batchId, lockId, bytes, newFileHash. If
            // any two of these share a type, a reordering would still compile, so keep the order
            // aligned with the service signature.
            var res = await _svc.UploadBatchFromBytes(command.batchId, command.lockId, command.bytes, command.newFileHash);
            var evt = new IDispatchLayerContainerService_UploadBatchFromBytesResponse();
            // Result takes the service's return value unchanged; the response adds nothing of its
            // own beyond wrapping it in a response type.
            evt.Result = res;
            // The callback is awaited, so the task returned by this method completes only after
            // sending has finished, and a failure inside sendResponse surfaces here.
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Handles remove-from-authority requests; it has the same structure as the upload handler but
    /// forwards a single identifier.
    /// </summary>
    public class IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest>
    {
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest;

        public IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_RemoveBatchFromAuthorityRequest command, Func<IResponse, Task> sendResponse)
        {
            // The batchId from the command is the only argument, and the service's answer becomes
            // the response Result as-is.
            var res = await _svc.RemoveBatchFromAuthority(command.batchId);
            var evt = new IDispatchLayerContainerService_RemoveBatchFromAuthorityResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Answers last-access-time queries for the authority container of one batch.
    /// </summary>
    public class IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest>
    {
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest;

        public IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeRequest command, Func<IResponse, Task> sendResponse)
        {
            // Keyed only by batchId; the value the service returns, whatever its type, reaches the
            // caller unchanged.
            var res = await _svc.GetAuthorityContainerLastAccessTime(command.batchId);
            var evt = new IDispatchLayerContainerService_GetAuthorityContainerLastAccessTimeResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Answers the request for every authority container id; unlike the other container handlers it
    /// needs no batch key.
    /// </summary>
    public class IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest>
    {
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest;

        public IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_GetAllAuthorityContainerIdsRequest command, Func<IResponse, Task> sendResponse)
        {
            // The service method takes no arguments, so no field of the command is read. The
            // command is used only through its type, which ties it to this handler via the base
            // class's generic argument.
            var res = await _svc.GetAllAuthorityContainerIds();
            var evt = new IDispatchLayerContainerService_GetAllAuthorityContainerIdsResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Answers length queries against the cache container; the next handler answers the same
    /// question for the authority container, and each is keyed by batchId.
    /// </summary>
    public class IDispatchLayerContainerService_GetCacheContainerLengthRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_GetCacheContainerLengthRequest>
    {
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_GetCacheContainerLengthRequest;

        public IDispatchLayerContainerService_GetCacheContainerLengthRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_GetCacheContainerLengthRequest command, Func<IResponse, Task> sendResponse)
        {
            // Forwards batchId to the cache-side length query; swapping this call with the
            // authority-side one would silently return the other container's figure.
            var res = await _svc.GetCacheContainerLength(command.batchId);
            var evt = new IDispatchLayerContainerService_GetCacheContainerLengthResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Length query for the authority container, the counterpart of the cache length handler above.
    /// </summary>
    public class IDispatchLayerContainerService_GetAuthorityContainerLengthRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_GetAuthorityContainerLengthRequest>
    {
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_GetAuthorityContainerLengthRequest;

        public IDispatchLayerContainerService_GetAuthorityContainerLengthRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_GetAuthorityContainerLengthRequest command, Func<IResponse, Task> sendResponse)
        {
            var res = await _svc.GetAuthorityContainerLength(command.batchId);
            var evt = new IDispatchLayerContainerService_GetAuthorityContainerLengthResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Answers whether a batch is present in the authority container.
    /// </summary>
    public class IDispatchLayerContainerService_IsBatchInAuthorityRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_IsBatchInAuthorityRequest>
    {
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_IsBatchInAuthorityRequest;

        public IDispatchLayerContainerService_IsBatchInAuthorityRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_IsBatchInAuthorityRequest command, Func<IResponse, Task> sendResponse)
        {
            // The service's answer is wrapped in Result without any interpretation or default.
            var res = await _svc.IsBatchInAuthority(command.batchId);
            var evt = new IDispatchLayerContainerService_IsBatchInAuthorityResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// The stream handlers start here; they hold an IDispatchLayerStreamService instead of the
    /// container service but follow the same call, wrap and send sequence.
    /// </summary>
    public class IDispatchLayerStreamService_CloseRemoteStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerStreamService_CloseRemoteStreamRequest>
    {
        private IDispatchLayerStreamService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerStreamService_CloseRemoteStreamRequest;

        public IDispatchLayerStreamService_CloseRemoteStreamRequest_TypedRequestHandler(IDispatchLayerStreamService dispatchLayerStreamService)
        {
            _svc = dispatchLayerStreamService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerStreamService_CloseRemoteStreamRequest command, Func<IResponse, Task> sendResponse)
        {
            // Closes the stream named by streamId; the service's return value is reported back
            // unchanged.
            var res = await _svc.CloseRemoteStream(command.streamId);
            var evt = new IDispatchLayerStreamService_CloseRemoteStreamResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Serves ranged reads from a remote stream.
    /// </summary>
    public class IDispatchLayerStreamService_GetRemoteStreamBytesRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerStreamService_GetRemoteStreamBytesRequest>
    {
        private IDispatchLayerStreamService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerStreamService_GetRemoteStreamBytesRequest;

        public IDispatchLayerStreamService_GetRemoteStreamBytesRequest_TypedRequestHandler(IDispatchLayerStreamService dispatchLayerStreamService)
        {
            _svc = dispatchLayerStreamService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerStreamService_GetRemoteStreamBytesRequest command, Func<IResponse, Task> sendResponse)
        {
            // streamId, start and length are forwarded as given, with no range check at this
            // level. For example, start 100 and length 50 asks the service for exactly that span,
            // and any bounds handling is up to the service.
            var res = await _svc.GetRemoteStreamBytes(command.streamId, command.start, command.length);
            var evt = new IDispatchLayerStreamService_GetRemoteStreamBytesResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Creates a temporary remote stream tied to a batch.
    /// </summary>
    public class IDispatchLayerStreamService_CreateRemoteTempStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerStreamService_CreateRemoteTempStreamRequest>
    {
        private IDispatchLayerStreamService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerStreamService_CreateRemoteTempStreamRequest;

        public IDispatchLayerStreamService_CreateRemoteTempStreamRequest_TypedRequestHandler(IDispatchLayerStreamService dispatchLayerStreamService)
        {
            _svc = dispatchLayerStreamService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerStreamService_CreateRemoteTempStreamRequest command, Func<IResponse, Task> sendResponse)
        {
            // batchId and sizeHint are passed straight through; what the service does with the
            // hint is decided there, not here.
            var res = await _svc.CreateRemoteTempStream(command.batchId, command.sizeHint);
            var evt = new IDispatchLayerStreamService_CreateRemoteTempStreamResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Writes a block of data into a remote stream at a given position.
    /// </summary>
    public class IDispatchLayerStreamService_WriteRemoteStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerStreamService_WriteRemoteStreamRequest>
    {
        private IDispatchLayerStreamService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerStreamService_WriteRemoteStreamRequest;

        public IDispatchLayerStreamService_WriteRemoteStreamRequest_TypedRequestHandler(IDispatchLayerStreamService dispatchLayerStreamService)
        {
            _svc = dispatchLayerStreamService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerStreamService_WriteRemoteStreamRequest command, Func<IResponse, Task> sendResponse)
        {
            // Arguments are streamId, position and data in that order; the data reference is
            // handed over as received.
            var res = await _svc.WriteRemoteStream(command.streamId, command.position, command.data);
            var evt = new IDispatchLayerStreamService_WriteRemoteStreamResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Resolves a stream from a descriptor object rather than from an id.
    /// </summary>
    public class IDispatchLayerStreamService_GetStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerStreamService_GetStreamRequest>
    {
        private IDispatchLayerStreamService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerStreamService_GetStreamRequest;

        public IDispatchLayerStreamService_GetStreamRequest_TypedRequestHandler(IDispatchLayerStreamService dispatchLayerStreamService)
        {
            _svc = dispatchLayerStreamService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerStreamService_GetStreamRequest command, Func<IResponse, Task> sendResponse)
        {
            // The whole streamInfo object is passed to the service without being unpacked or
            // checked.
            var res = await _svc.GetStream(command.streamInfo);
            var evt = new IDispatchLayerStreamService_GetStreamResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// The connection-string handlers start here; each holds an
    /// IDispatchLayerBlobConnectionStringService, and all of them except one forward the command's
    /// route.
    /// </summary>
    public class IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest>
    {
        private IDispatchLayerBlobConnectionStringService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest;

        public IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest_TypedRequestHandler(IDispatchLayerBlobConnectionStringService dispatchLayerBlobConnectionStringService)
        {
            _svc = dispatchLayerBlobConnectionStringService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest command, Func<IResponse, Task> sendResponse)
        {
            // Looks up one connection string by its name within the given route.
            var res = await _svc.GetConnectionString(command.connectionStringName, command.route);
            var evt = new IDispatchLayerBlobConnectionStringService_GetConnectionStringResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    public class IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest>
    {
        private IDispatchLayerBlobConnectionStringService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest;

        public IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest_TypedRequestHandler(IDispatchLayerBlobConnectionStringService dispatchLayerBlobConnectionStringService)
        {
            _svc = dispatchLayerBlobConnectionStringService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerBlobConnectionStringService_ListConnectionStringsRequest command, Func<IResponse, Task> sendResponse)
        {
            // Only the route is forwarded, so the listing is scoped by route alone.
            var res = await _svc.ListConnectionStrings(command.route);
            var evt = new IDispatchLayerBlobConnectionStringService_ListConnectionStringsResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    public class IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest>
    {
        private IDispatchLayerBlobConnectionStringService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest;

        public IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest_TypedRequestHandler(IDispatchLayerBlobConnectionStringService dispatchLayerBlobConnectionStringService)
        {
            _svc = dispatchLayerBlobConnectionStringService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest command, Func<IResponse, Task> sendResponse)
        {
            // Six fields go across positionally: blobStorageSystemId, connectionStringName,
            // connectionString, containerName, isReadOnly, route. Keep this order in step with the
            // service signature.
            var res = await _svc.AddConnectionString(command.blobStorageSystemId, command.connectionStringName, command.connectionString, command.containerName, command.isReadOnly, command.route);
            var evt = new IDispatchLayerBlobConnectionStringService_AddConnectionStringResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    public class IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest>
    {
        private IDispatchLayerBlobConnectionStringService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest;

        public IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest_TypedRequestHandler(IDispatchLayerBlobConnectionStringService dispatchLayerBlobConnectionStringService)
        {
            _svc = dispatchLayerBlobConnectionStringService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerBlobConnectionStringService_RemoveConnectionStringRequest command, Func<IResponse, Task> sendResponse)
        {
            // Removal is keyed by name plus route, the same pair the lookup handler uses.
            var res = await _svc.RemoveConnectionString(command.connectionStringName, command.route);
            var evt = new IDispatchLayerBlobConnectionStringService_RemoveConnectionStringResponse();
            evt.Result = res;
            await sendResponse(evt);
        }
    }

    /// <summary>
    /// Request payload for adding a document to a batch. Its lower-case property names match the
    /// parameter names of the service methods they stand for.
    /// </summary>
    public class IDispatchLayerBatchService_AddDocumentRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        /// <summary>
        /// Each request carries a Guid Ticket alongside its operation fields; nothing in this class
        /// sets or reads it.
        /// </summary>
        public Guid Ticket { get; set; }

        /// <summary>
        /// Preset to this class's own request kind. Because the setter is public, a caller or
        /// serializer can overwrite it, so the value is only as reliable as whoever last assigned
        /// it.
        /// </summary>
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddDocumentRequest;
    }

    /// <summary>
    /// Payload for adding a page; it refers to the owning document file rather than to a document.
    /// </summary>
    public class IDispatchLayerBatchService_AddPageRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentFileId { get; set;  }

        public System.Guid pageId { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_AddPageRequest;
    }

    /// <summary>
    /// Payload for copying a document within the batch addressed by token.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        /// <summary>
        /// A flag passed along with the copy request; this class neither acts on it nor gives it a
        /// default beyond false.
        /// </summary>
        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyDocumentRequest;
    }

    /// <summary>
    /// Same as the document copy request, with an added target position for the copy.
    /// </summary>
    public class IDispatchLayerBatchService_CopyDocumentWithIndexRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        /// <summary>
        /// Plain int with no bounds applied here; whether a value such as -1 or one past the end is
        /// accepted is up to the receiving service.
        /// </summary>
        public int newIndex { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyDocumentWithIndexRequest;
    }

    /// <summary>
    /// Copies one page between documents; the sender chooses the id the copy receives.
    /// </summary>
    public class IDispatchLayerBatchService_CopyPageRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        public System.Guid targetDocumentId { get; set;  }

        public System.Guid pageId { get; set;  }

        /// <summary>
        /// Supplied by the sender, so the copy's identity is fixed before the request is processed,
        /// not generated on receipt.
        /// </summary>
        public System.Guid newPageId { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyPageRequest;
    }

    /// <summary>
    /// Page copy with a target position. Note that the source document is named originalDocumentId
    /// here but documentId in the request above.
    /// </summary>
    public class IDispatchLayerBatchService_CopyPageWithIndexRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid originalDocumentId { get; set;  }

        public System.Guid targetDocumentId { get; set;  }

        public System.Guid pageId { get; set;  }

        public System.Guid newPageId { get; set;  }

        public int newIndex { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_CopyPageWithIndexRequest;
    }

    /// <summary>
    /// Moves a document file to another document. This request has no returnBatchProjection flag,
    /// unlike most of the edit requests below.
    /// </summary>
    public class IDispatchLayerBatchService_MoveDocumentFileRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentFileId { get; set;  }

        public System.Guid targetDocumentId { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_MoveDocumentFileRequest;
    }

    /// <summary>
    /// Moves a single page from documentId to targetDocumentId.
    /// </summary>
    public class IDispatchLayerBatchService_MovePageRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        public System.Guid targetDocumentId { get; set;  }

        public System.Guid pageId { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_MovePageRequest;
    }

    /// <summary>
    /// Moves several pages at once, optionally to a chosen position.
    /// </summary>
    public class IDispatchLayerBatchService_MovePagesRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        public System.Guid targetDocumentId { get; set;  }

        /// <summary>
        /// An array reference carried as-is; a null or empty array is not rejected at this level.
        /// </summary>
        public System.Guid[] pageIds { get; set;  }

        /// <summary>
        /// Nullable, so it is null when the sender leaves it unset, which lets the request express
        /// "no position given" separately from position 0.
        /// </summary>
        public int? targetIndex { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_MovePagesRequest;
    }

    /// <summary>
    /// Changes a document's position within the batch to newIndex.
    /// </summary>
    public class IDispatchLayerBatchService_ReorderDocumentRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        public int newIndex { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_ReorderDocumentRequest;
    }

    /// <summary>
    /// Changes a page's position within its document; the page is identified by documentId plus
    /// pageId.
    /// </summary>
    public class IDispatchLayerBatchService_ReorderPageRequest : IDispatchLayerRequest
    {
        public BatchToken token { get; set;  }

        public System.Guid documentId { get; set;  }

        public System.Guid pageId { get; set;  }

        /// <summary>
        /// Target position for the page. No range is enforced in this class, so the receiving
        /// service must handle values outside the page list.
        /// </summary>
        public int newIndex { get; set;  }

        public bool returnBatchProjection { get; set;  }

        public Guid Ticket { get; set; }

        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_ReorderPageRequest;
    }
}
