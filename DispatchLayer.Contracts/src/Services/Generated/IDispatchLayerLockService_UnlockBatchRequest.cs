/*
 * Asks to release the lock on the batch named by a token, with a force flag and a prevent-purge
 * flag.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerLockService_UnlockBatchRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public BatchToken token { get; set; }
        
        /// <summary>
        /// False unless set, so an unforced unlock is the default.
        /// </summary>
        public bool force { get; set; }
        
        public bool preventPurge { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerLockService_UnlockBatchRequest;
    }
}
