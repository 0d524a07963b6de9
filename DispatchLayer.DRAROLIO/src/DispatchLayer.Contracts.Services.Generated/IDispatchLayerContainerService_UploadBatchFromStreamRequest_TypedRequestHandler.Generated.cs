/*
 * Handles UploadBatchFromStream requests by passing batchId, lockId, streamId and newFileHash from
 * the request to the container service and returning its awaited result in an
 * UploadBatchFromStream response. Compared with CreateBatchFromStream, this request carries a
 * lockId and no destination connection string name.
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
	/// Handles requests of IDispatchLayerContainerService.UploadBatchFromStream
	/// </summary>
	public class IDispatchLayerContainerService_UploadBatchFromStreamRequest_TypedRequestHandler : TypedRequestHandlerBase<IDispatchLayerContainerService_UploadBatchFromStreamRequest>
    {
        /// <summary>
        /// Holds the container service passed to the constructor; it is not reassigned afterwards.
        /// </summary>
        private IDispatchLayerContainerService _svc;

        public override DispatchLayerRequest RequestHandled { get; } = DispatchLayerRequest.IDispatchLayerContainerService_UploadBatchFromStreamRequest;

        public IDispatchLayerContainerService_UploadBatchFromStreamRequest_TypedRequestHandler(IDispatchLayerContainerService dispatchLayerContainerService)
        {
            _svc = dispatchLayerContainerService;
        }

        public override async Task HandleRequestAsync(IDispatchLayerContainerService_UploadBatchFromStreamRequest command, Func<IResponse, Task> sendResponse)
        {
            
            // The order is batchId, lockId, streamId, newFileHash, then null. The lock id is
            // forwarded without being checked here.
            var res = await _svc.UploadBatchFromStream(command.batchId, command.lockId, command.streamId, command.newFileHash, null);
            // send event

            var evt = new IDispatchLayerContainerService_UploadBatchFromStreamResponse();

            // The service result is stored as is in the response.
            evt.Result = res;
            await sendResponse(evt);
        }
    }
}
