/*
 * Looks up one connection string by name, directed by a route.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        /// <summary>
        /// A string, so it may be null or empty; this class does not check either case.
        /// </summary>
        public string connectionStringName { get; set; }
        
        /// <summary>
        /// Has no initializer, so it holds its type's default until assigned.
        /// </summary>
        public DispatchLayerRoute route { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBlobConnectionStringService_GetConnectionStringRequest;
    }
}
