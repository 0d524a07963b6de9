/*
 * Asks for a stream described by a StreamToken, which is the only type this file imports from its
 * extra namespace.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using Batch.CYRIRIO.Services;
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerStreamService_GetStreamRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        /// <summary>
        /// Named streamInfo even though its type is StreamToken.
        /// </summary>
        public StreamToken streamInfo { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerStreamService_GetStreamRequest;
    }
}
