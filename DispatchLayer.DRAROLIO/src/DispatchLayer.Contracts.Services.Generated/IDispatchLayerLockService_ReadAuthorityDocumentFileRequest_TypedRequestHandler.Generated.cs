/*
 * Serves ReadAuthorityDocumentFile requests by passing batchId, documentId and documentFileId to
 * the lock service and replying with its result. It mirrors GetDocumentFile but names the batch by
 * id, where GetDocumentFile passes a token.
 */
using System;
using System.Threading.Tasks;
using DRAROLIO.Communication.Contracts.Exchange;
using DispatchLayer.Contracts.Services;
using DispatchLayer.Contracts.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Persistance.Projections;
using Audit.CYRIRIO.Domain.Projections; using Audit.CYRIRIO.Persistance.Projections;

using Batch.CYRIRIO.Services;
using CYRIRIO.Systems.Nodes.Domain;


using DispatchLayer.Contracts.Services;
// generated file, do not modify
namespace DispatchLayer.Contracts.Services.Generated
{
	/// <summary>
	/// Handles requests of IDispatchLayerLockService.ReadAuthorityDocumentFile
	/// </summary>
	public class IDispatchLayerLockService_ReadAuthorityDocumentFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerLockService_ReadAuthorityDocumentFileRequest>
    {
        /// <summary>
        /// Lock service given to the constructor; the same reference serves every request.
        /// </summary>
        private IDispatchLayerLockService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerLockService_ReadAuthorityDocumentFileRequest;

        public IDispatchLayerLockService_ReadAuthorityDocumentFileRequest_TypedRequestHandler(IDispatchLayerLockService dispatchLayerLockService)
        {
            _svc = dispatchLayerLockService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerLockService_ReadAuthorityDocumentFileRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // The ids go in the order batch, document, document file, then null, and are passed as
            // received. An exception from the call skips the reply.
            var res = await _svc.ReadAuthorityDocumentFile(command.batchId, command.documentId, command.documentFileId, null);
            // send event

            var evt = new IDispatchLayerLockService_ReadAuthorityDocumentFileResponse();

            evt.Result = res;
            // Awaited so this method completes only after the reply has been passed on.
            await sendResponse(evt);
        }
    }
}
