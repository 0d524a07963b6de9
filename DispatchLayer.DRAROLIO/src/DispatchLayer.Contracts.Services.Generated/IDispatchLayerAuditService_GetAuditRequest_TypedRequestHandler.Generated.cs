/*
 * Handles GetAudit requests by passing the request's token to the audit service and wrapping the
 * awaited result in a GetAudit response for the reply callback. One handler instance holds one
 * service reference and uses it for every request it receives.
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
	/// Handles requests of IDispatchLayerAuditService.GetAudit
	/// </summary>
	public class IDispatchLayerAuditService_GetAuditRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerAuditService_GetAuditRequest>
    {
        private IDispatchLayerAuditService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerAuditService_GetAuditRequest;

        /// <summary>
        /// The service is stored without a null check, so a missing service only shows up as an
        /// exception when the first request arrives.
        /// </summary>
        public IDispatchLayerAuditService_GetAuditRequest_TypedRequestHandler(IDispatchLayerAuditService dispatchLayerAuditService)
        {
            _svc = dispatchLayerAuditService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerAuditService_GetAuditRequest command, Func<IResponse, Task> sendResponse)
        {
            
            var res = await _svc.GetAudit(command.token);
            // send event

            var evt = new IDispatchLayerAuditService_GetAuditResponse();

            // The response carries the service result unchanged; no mapping or filtering happens
            // here.
            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
