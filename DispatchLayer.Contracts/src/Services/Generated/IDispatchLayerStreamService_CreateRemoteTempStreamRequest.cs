/*
 * Asks for a remote temporary stream, optionally tied to a batch, with a size hint.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerStreamService_CreateRemoteTempStreamRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        /// <summary>
        /// Nullable, so the request need not name a batch.
        /// </summary>
        public Nullable<System.Guid> batchId { get; set; }
        
        /// <summary>
        /// A long hint; nothing here checks that it is positive.
        /// </summary>
        public long sizeHint { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerStreamService_CreateRemoteTempStreamRequest;
    }
}
