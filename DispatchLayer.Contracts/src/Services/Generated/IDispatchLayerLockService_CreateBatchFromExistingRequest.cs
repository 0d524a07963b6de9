/*
 * Asks to create a batch seeded from existing data: node events and binary infos travel with the
 * request, alongside every field of the plain create-batch request.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using CYRIRIO.Systems.Nodes.Domain.Events;
    using CYRIRIO.Systems.Binary.Domain;
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System.Collections.Generic;
    using System;
    
    public class IDispatchLayerLockService_CreateBatchFromExistingRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public System.Guid batchId { get; set; }
        
        public string batchName { get; set; }
        
        public bool locally { get; set; }
        
        /// <summary>
        /// An IEnumerable, so the request keeps whatever sequence the caller assigns, which may
        /// stay lazy until it is read.
        /// </summary>
        public IEnumerable<StoredNodeEvent> events { get; set; }
        
        public IEnumerable<BinaryInfo> binaryInfos { get; set; }
        
        public string userToken { get; set; }
        
        /// <summary>
        /// A bool that is false unless set, as in the create, lock and unlock requests.
        /// </summary>
        public bool preventPurge { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerLockService_CreateBatchFromExistingRequest;
    }
}
