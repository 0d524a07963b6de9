/*
 * Handles ReadAuthorityBatchProjection requests by passing the request's batchId to the lock
 * service and wrapping the awaited result in a matching response for the reply callback. It is one
 * of four ReadAuthority handlers, and each of them addresses data by batchId rather than by a
 * token.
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
	/// Handles requests of IDispatchLayerLockService.ReadAuthorityBatchProjection
	/// </summary>
	public class IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest>
    {
        private IDispatchLayerLockService _svc;

        /// <summary>
        /// Pins this handler to the ReadAuthorityBatchProjection request kind, the same type the
        /// base class is closed over.
        /// </summary>
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest;

        public IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest_TypedRequestHandler(IDispatchLayerLockService dispatchLayerLockService)
        {
            _svc = dispatchLayerLockService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerLockService_ReadAuthorityBatchProjectionRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // The batch id and a null last argument are passed; nothing else is read from the
            // request.
            var res = await _svc.ReadAuthorityBatchProjection(command.batchId, null);
            // send event

            var evt = new IDispatchLayerLockService_ReadAuthorityBatchProjectionResponse();

            // The result is placed in the response unchanged.
            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
