/*
 * Describes copying a single page from one document to another within a batch. It carries the
 * source and target document ids, the source page id, an optional new page id and index, and the
 * user token.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(CopyPageCommandRequest))]
    public class CopyPageCommandRequest : ICommandRequest
    {
        public CopyPageCommandRequest(Guid batchId, Guid documentIdFrom, Guid documentIdTo, Guid fromPageId, Guid? specifiedNewPageId, int? newPageIndex, string userToken)
        {
            BatchId = batchId;
            DocumentIdFrom = documentIdFrom;
            DocumentIdTo = documentIdTo;
            FromPageId = fromPageId;
            SpecifiedNewPageId = specifiedNewPageId;
            NewPageIndex = newPageIndex;
            UserToken = userToken;
        }

        public Guid BatchId;
        public Guid DocumentIdFrom;
        /// <summary>
        /// May equal DocumentIdFrom; nothing here prevents copying a page within the same document.
        /// </summary>
        public Guid DocumentIdTo;
        public Guid FromPageId;
        public Guid? SpecifiedNewPageId;
        public int? NewPageIndex;
        public string UserToken;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.CopyPage;
    }
}
