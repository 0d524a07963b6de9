/*
 * Describes a copy of one document within a batch: the source document id, the id and optional
 * index for the new document, the ids to give the new pages, and the user token.
 */
using System;
using System.Collections.Generic;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(CopyDocumentCommandRequest))]
    public class CopyDocumentCommandRequest : ICommandRequest
    {
        public CopyDocumentCommandRequest(Guid batchId, Guid documentIdFrom, Guid newDocumentId, int? newDocumentIndex, List<Guid> newPageIds, string userToken)
        {
            BatchId = batchId;
            DocumentIdFrom = documentIdFrom;
            NewDocumentId = newDocumentId;
            NewDocumentIndex = newDocumentIndex;
            // The list reference is kept as is, so it may be null or empty, and its count is not
            // checked against the source pages.
            NewPageIds = newPageIds;
            UserToken = userToken;
        }

        public Guid BatchId;
        public Guid DocumentIdFrom;
        public Guid NewDocumentId;
        public int? NewDocumentIndex;
        public List<Guid> NewPageIds;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.CopyDocument;
    }
}
