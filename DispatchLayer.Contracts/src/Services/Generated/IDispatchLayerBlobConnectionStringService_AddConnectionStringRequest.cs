/*
 * Request to register a named blob connection string with its storage system id, container and
 * read-only flag, sent along a route; unlike the batch requests, it carries no batch token.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public string blobStorageSystemId { get; set; }
        
        public string connectionStringName { get; set; }
        
        public string connectionString { get; set; }
        
        public string containerName { get; set; }
        
        /// <summary>
        /// A bool, so it is false unless set.
        /// </summary>
        public bool isReadOnly { get; set; }
        
        /// <summary>
        /// Has no initializer, so it holds its type's default until the caller assigns a route.
        /// </summary>
        public DispatchLayerRoute route { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBlobConnectionStringService_AddConnectionStringRequest;
    }
}
