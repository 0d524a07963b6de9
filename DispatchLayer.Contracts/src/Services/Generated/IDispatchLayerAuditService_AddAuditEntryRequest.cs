/*
 * Carries the arguments for adding one audit entry to the batch named by a token, with no logic of
 * its own; every property is a public get/set auto-property that the caller fills in.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using CYRIRIO.Systems.Nodes.Domain.Properties;
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerAuditService_AddAuditEntryRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public BatchToken token { get; set; }
        
        public System.Guid entryId { get; set; }
        
        public string category { get; set; }
        
        public string name { get; set; }
        
        public string description { get; set; }
        
        /// <summary>
        /// Passed on as the caller supplies it; the class neither copies nor checks the list.
        /// </summary>
        public PropertyList metadata { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        /// <summary>
        /// Starts as the matching request kind, so callers need not set it; assigning another value
        /// changes which kind the object reports.
        /// </summary>
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerAuditService_AddAuditEntryRequest;
    }
}
