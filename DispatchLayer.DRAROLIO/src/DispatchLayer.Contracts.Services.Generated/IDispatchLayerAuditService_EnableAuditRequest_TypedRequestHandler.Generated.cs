/*
 * Serves EnableAudit requests by forwarding the request's token to the audit service and replying
 * with whatever it returns. Only the token field is read from the request. Control runs from the
 * constructor-injected service to the awaited call, the response object and the reply callback, in
 * that order.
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
	/// Handles requests of IDispatchLayerAuditService.EnableAudit
	/// </summary>
	public class IDispatchLayerAuditService_EnableAuditRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerAuditService_EnableAuditRequest>
    {
        private IDispatchLayerAuditService _svc;

        /// <summary>
        /// Ties this handler to the EnableAudit request kind, the same one the base class's generic
        /// argument names.
        /// </summary>
        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerAuditService_EnableAuditRequest;

        public IDispatchLayerAuditService_EnableAuditRequest_TypedRequestHandler(IDispatchLayerAuditService dispatchLayerAuditService)
        {
            _svc = dispatchLayerAuditService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerAuditService_EnableAuditRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // A failure here propagates to the caller of HandleRequestAsync, and sendResponse is
            // then never reached.
            var res = await _svc.EnableAudit(command.token);
            // send event

            var evt = new IDispatchLayerAuditService_EnableAuditResponse();

            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
