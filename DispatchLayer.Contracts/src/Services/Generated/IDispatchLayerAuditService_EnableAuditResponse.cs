/*
 * Holds the reply to enabling auditing as an IDispatchLayerResponse, with the resulting
 * AuditProjection in Result alongside Ticket and Errors.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DRAROLIO.Communication.Contracts.Exchange;
    using System;
    using Contracts.Services;

    public class IDispatchLayerAuditService_EnableAuditResponse : IDispatchLayerResponse
    {
        public Audit.CYRIRIO.Domain.Projections.AuditProjection Result { get; set; }
        public Guid Ticket { get; set; }
        public System.Collections.Generic.Dictionary<string, string> Errors { get; set; }
        /// <summary>
        /// This starts as the DispatchLayerResponse member with the same name as this class, and
        /// the public setter can replace it.
        /// </summary>
        public DispatchLayerResponse Response { get; set; } = DispatchLayerResponse.IDispatchLayerAuditService_EnableAuditResponse;
    }
}
