/*
 * Request for removing one document from a batch, naming the batch, the document and the user
 * token. The constructor copies them without checking that they are non-empty.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemoveDocumentCommandRequest))]
    public class RemoveDocumentCommandRequest : ICommandRequest
    {
        public RemoveDocumentCommandRequest(Guid batchId, Guid documentId, string userToken)
        {
            BatchId = batchId;
            DocumentId = documentId;
            UserToken = userToken;
        }

        public Guid BatchId;
        public Guid DocumentId;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemoveDocument;
    }
}
