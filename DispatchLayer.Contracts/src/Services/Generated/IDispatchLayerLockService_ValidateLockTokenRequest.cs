/*
 * Asks to validate a batch token together with a user token, both supplied by the caller.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerLockService_ValidateLockTokenRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public BatchToken token { get; set; }
        
        /// <summary>
        /// A plain string that sits alongside the BatchToken; it may be null, since nothing here
        /// checks it.
        /// </summary>
        public string userToken { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerLockService_ValidateLockTokenRequest;
    }
}
