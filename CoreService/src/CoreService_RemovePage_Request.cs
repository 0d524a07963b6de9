/*
 * Request for removing a single page, addressed by batch, document and page id together with the
 * user token, each stored exactly as given.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(RemovePageCommandRequest))]
    public class RemovePageCommandRequest : ICommandRequest
    {
        public RemovePageCommandRequest(Guid batchId, Guid documentId, Guid pageId, string userToken)
        {
            BatchId = batchId;
            DocumentId = documentId;
            // All three ids are required Guids here, unlike the nullable ids in the add and copy
            // requests.
            PageId = pageId;
            UserToken = userToken;
        }

        public Guid BatchId;
        public Guid DocumentId;
        public Guid PageId;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.RemovePage;
    }
}
