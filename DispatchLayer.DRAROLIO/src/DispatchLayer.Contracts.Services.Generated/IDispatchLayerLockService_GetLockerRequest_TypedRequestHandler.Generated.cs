/*
 * Handles GetLocker requests by asking the lock service for the locker of the request's batchId
 * and replying with the answer. Like the audit handlers, it passes no trailing null, because
 * GetLocker takes only the batch id.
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
	/// Handles requests of IDispatchLayerLockService.GetLocker
	/// </summary>
	public class IDispatchLayerLockService_GetLockerRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerLockService_GetLockerRequest>
    {
        /// <summary>
        /// Set in the constructor and used by each GetLocker request.
        /// </summary>
        private IDispatchLayerLockService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerLockService_GetLockerRequest;

        public IDispatchLayerLockService_GetLockerRequest_TypedRequestHandler(IDispatchLayerLockService dispatchLayerLockService)
        {
            _svc = dispatchLayerLockService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerLockService_GetLockerRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // Only batchId is read from the request. A failure here stops the method before any
            // response is built.
            var res = await _svc.GetLocker(command.batchId);
            // send event

            var evt = new IDispatchLayerLockService_GetLockerResponse();

            evt.Result = res;
            // Awaited to keep the handler's task open until the reply is handed off.
            await sendResponse(evt);
        }
    }
}
