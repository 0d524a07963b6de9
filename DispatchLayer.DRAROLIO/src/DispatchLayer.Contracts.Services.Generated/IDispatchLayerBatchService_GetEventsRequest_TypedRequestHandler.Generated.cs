/*
 * Handles GetEvents requests by asking the batch service for events using the request's token and
 * fromUtcDate, then replying with the returned value. The handler keeps no state between requests
 * beyond the service reference set at construction.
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
	/// Handles requests of IDispatchLayerBatchService.GetEvents
	/// </summary>
	public class IDispatchLayerBatchService_GetEventsRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerBatchService_GetEventsRequest>
    {
        /// <summary>
        /// Assigned only in the constructor; the handler never replaces it.
        /// </summary>
        private IDispatchLayerBatchService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerBatchService_GetEventsRequest;

        public IDispatchLayerBatchService_GetEventsRequest_TypedRequestHandler(IDispatchLayerBatchService dispatchLayerBatchService)
        {
            _svc = dispatchLayerBatchService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerBatchService_GetEventsRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // fromUtcDate is forwarded as received, with no conversion here, and null fills the
            // trailing parameter. An exception from the service skips the response entirely, so
            // the callback is never invoked for that request.
            var res = await _svc.GetEvents(command.token, command.fromUtcDate, null);
            // send event

            var evt = new IDispatchLayerBatchService_GetEventsResponse();

            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
