/*
 * Holds the reply to removing a batch as a bool Result with Ticket and Errors.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DRAROLIO.Communication.Contracts.Exchange;
    using System;
    using Contracts.Services;

    public class IDispatchLayerBatchService_RemoveBatchResponse : IDispatchLayerResponse
    {
        /// <summary>
        /// This reads false both when it was set to false and when it was never set.
        /// </summary>
        public bool Result { get; set; }
        public Guid Ticket { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Errors { get; set; }
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerBatchService_RemoveBatchResponse;
    }
}
