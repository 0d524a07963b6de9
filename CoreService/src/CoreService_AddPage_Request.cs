/*
 * Carries everything an add-page command needs: the batch and document ids, an optional page id,
 * the file extension, the target index, the page content as a byte array, and the user token.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddPageCommandRequest))]
    public class AddPageCommandRequest : ICommandRequest
    {
        public AddPageCommandRequest(Guid batchId, Guid documentId, Guid? specifiedPageId, string extension, int pageIndex, byte[] fileStream, string userToken)
        {
            BatchId = batchId;
            DocumentId = documentId;
            SpecifiedPageId = specifiedPageId;
            Extension = extension;
            PageIndex = pageIndex;
            // The array reference is stored, not copied, so changes to the caller's buffer before
            // serialization show up in the request.
            FileStream = fileStream;
            UserToken = userToken;
        }

        public Guid BatchId;
        public Guid DocumentId;
        public Guid? SpecifiedPageId;
        public string Extension;
        public int PageIndex;
        public byte[] FileStream;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.AddPage;
    }
}
