/*
 * Reads a byte range from a remote stream, given the stream id, a start offset and a length.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerStreamService_GetRemoteStreamBytesRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public System.Guid streamId { get; set; }
        
        /// <summary>
        /// Both values are long, so offsets beyond the int range fit; the class does not check that
        /// either one is non-negative.
        /// </summary>
        public long start { get; set; }
        
        public long length { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerStreamService_GetRemoteStreamBytesRequest;
    }
}
