/*
 * Holds the reply to reading events: Result is a List of StoredNodeEvent values, the only reply
 * here with that Result type, next to Ticket and Errors.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DRAROLIO.Communication.Contracts.Exchange;
    using System;
    using Contracts.Services;

    public class IDispatchLayerBatchService_GetEventsResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// This may be null if it was never set, which is different from an empty list.
        /// </summary>
        public System.Collections.Generic.List<CYRIRIO.Systems.Nodes.Domain.Events.StoredNodeEvent> Result { get; set; }
        public Guid Ticket { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_GetEventsResponse;
    }
}
