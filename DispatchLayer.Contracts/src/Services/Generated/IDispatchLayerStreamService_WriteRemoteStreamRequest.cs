/*
 * Writes a block of bytes into a remote stream, named by stream id, at a given position.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerStreamService_WriteRemoteStreamRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public System.Guid streamId { get; set; }
        
        public long position { get; set; }
        
        /// <summary>
        /// Holds the caller's array by reference, so any change to it before sending shows up in
        /// the request.
        /// </summary>
        public byte[] data { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerStreamService_WriteRemoteStreamRequest;
    }
}
