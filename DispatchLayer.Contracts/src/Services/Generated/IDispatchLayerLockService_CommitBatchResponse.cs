/*
 * Holds the reply to committing a batch, with a BatchToken in Result alongside Ticket and Errors.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DRAROLIO.Communication.Contracts.Exchange;
    using System;
    using Contracts.Services;

    public class IDispatchLayerLockService_CommitBatchResponse : IDispatchLayerResponse
    {
        public DispatchLayer.Contracts.Domain.BatchToken Result { get; set; }
        public Guid Ticket { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Errors { get; set; }
        /// <summary>
        /// This is preset to the matching DispatchLayerResponse member.
        /// </summary>
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerLockService_CommitBatchResponse;
    }
}
