/*
 * Serves CommitBatch requests by passing the request's token to the lock service and replying with
 * the service's result. The handler itself makes no check on the token before the call.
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
	/// Handles requests of IDispatchLayerLockService.CommitBatch
	/// </summary>
	public class IDispatchLayerLockService_CommitBatchRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerLockService_CommitBatchRequest>
    {
        /// <summary>
        /// Lock service shared by all requests to this handler instance, set in the constructor.
        /// </summary>
        private IDispatchLayerLockService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerLockService_CommitBatchRequest;

        public IDispatchLayerLockService_CommitBatchRequest_TypedRequestHandler(IDispatchLayerLockService dispatchLayerLockService)
        {
            _svc = dispatchLayerLockService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerLockService_CommitBatchRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // The token and a null second argument are passed. An exception here means no
            // CommitBatch response is sent.
            var res = await _svc.CommitBatch(command.token, null);
            // send event

            var evt = new IDispatchLayerLockService_CommitBatchResponse();

            evt.Result = res;
            // Awaited so that a failure while replying reaches the caller.
            await sendResponse(evt);
        }
    }
}
