/*
 * Asks to lock a batch by id, with flags for bringing it local and for preventing purge, plus the
 * user token.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerLockService_LockBatchRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public System.Guid batchId { get; set; }
        
        /// <summary>
        /// Called bringLocal here, where the create requests say locally; both are bools that are
        /// false unless set.
        /// </summary>
        public bool bringLocal { get; set; }
        
        public string userToken { get; set; }
        
        public bool preventPurge { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerLockService_LockBatchRequest;
    }
}
