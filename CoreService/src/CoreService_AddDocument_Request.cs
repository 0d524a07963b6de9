/*
 * Holds the arguments of an add-document command: the target batch, an optional new document id
 * and index, and the user token. The constructor copies them unchanged and checks none of them.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(AddDocumentCommandRequest))]
    public class AddDocumentCommandRequest : ICommandRequest
    {
        public AddDocumentCommandRequest(Guid batchId, Guid? newDocumentId, int? documentIndex, string userToken)
        {
            BatchId = batchId;
            NewDocumentId = newDocumentId;
            DocumentIndex = documentIndex;
            UserToken = userToken;
        }

        public Guid BatchId;
        public Guid? NewDocumentId;
        public int? DocumentIndex;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        /// <summary>
        /// Initialized before the constructor body runs, so every new instance reports AddDocument
        /// until something sets Command through the interface.
        /// </summary>
        private CommandName _command = CommandName.AddDocument;
    }
}
