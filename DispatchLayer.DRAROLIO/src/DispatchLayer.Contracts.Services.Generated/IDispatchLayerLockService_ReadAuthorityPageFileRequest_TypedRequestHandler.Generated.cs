/*
 * Serves ReadAuthorityPageFile requests by passing batchId, documentId, pageId and pageFileId to
 * the lock service and replying with what it returns. It parallels GetPageFile, using a batch id
 * where that handler uses a token. It differs from the ByType handler only in sending a page file
 * id instead of a type.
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
	/// Handles requests of IDispatchLayerLockService.ReadAuthorityPageFile
	/// </summary>
	public class IDispatchLayerLockService_ReadAuthorityPageFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerLockService_ReadAuthorityPageFileRequest>
    {
        private IDispatchLayerLockService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerLockService_ReadAuthorityPageFileRequest;

        public IDispatchLayerLockService_ReadAuthorityPageFileRequest_TypedRequestHandler(IDispatchLayerLockService dispatchLayerLockService)
        {
            _svc = dispatchLayerLockService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerLockService_ReadAuthorityPageFileRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // The four ids go in request order, then null. A failure here ends the method without
            // a reply.
            var res = await _svc.ReadAuthorityPageFile(command.batchId, command.documentId, command.pageId, command.pageFileId, null);
            // send event

            var evt = new IDispatchLayerLockService_ReadAuthorityPageFileResponse();

            evt.Result = res;
            // Awaited so a failing reply surfaces from HandleRequestAsync.
            await sendResponse(evt);
        }
    }
}
