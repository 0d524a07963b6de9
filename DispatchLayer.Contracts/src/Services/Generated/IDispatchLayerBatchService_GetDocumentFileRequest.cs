/*
 * Asks for one document file within the batch named by a token, identifying the file by both the
 * document id and the file id.
 */
namespace DispatchLayer.Contracts.Services.Generated
{
    using DispatchLayer.Contracts.Domain;
    using DRAROLIO.Communication.Contracts.Exchange;
    using DRAROLIO.Communication.Contracts.Pipeline;
    using System;
    
    public class IDispatchLayerBatchService_GetDocumentFileRequest : IDispatchLayerRequest, IRequest<DispatchLayerRequest>, IRequest, ITicketedComm
    {
        public BatchToken token { get; set; }
        
        public System.Guid documentId { get; set; }
        
        /// <summary>
        /// Both ids are plain Guids, so an unset one is sent as the default Guid rather than as
        /// missing.
        /// </summary>
        public System.Guid documentFileId { get; set; }
        
        public System.Guid Ticket { get; set; }
        
        public DispatchLayerRequest Request { get; set; } = DispatchLayerRequest.IDispatchLayerBatchService_GetDocumentFileRequest;
    }
}
