/*
 * Serves GetPageFile requests. Four identifiers from the request (token, documentId, pageId,
 * pageFileId) go to the batch service, and its awaited result is wrapped in a GetPageFile response
 * and sent through the reply callback.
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
	/// Handles requests of IDispatchLayerBatchService.GetPageFile
	/// </summary>
	public class IDispatchLayerBatchService_GetPageFileRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_GetPageFileRequest>
    {
        private IDispatchLayerBatchService _svc;

        /// <summary>
        /// Fixed per instance; names the GetPageFile request kind, the same one the base class's
        /// generic argument carries.
        /// </summary>
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_GetPageFileRequest;

        public IDispatchLayerBatchService_GetPageFileRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerBatchService_GetPageFileRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // The four ids are passed positionally in the order above, followed by null for the
            // last parameter.
            var res = await _svc.GetPageFile(command.token, command.documentId, command.pageId, command.pageFileId, null);
            // send event

            var evt = new IDispatchLayerBatchService_GetPageFileResponse();

            // Result holds the service value as returned.
            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
