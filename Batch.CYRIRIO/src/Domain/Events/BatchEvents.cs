using System;
using System.Collections.Generic;
using System.Linq;
using Batch.CYRIRIO.Domain.Common;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Commands;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using Newtonsoft.Json;

namespace Batch.CYRIRIO.Domain.Events
{
    /// <summary>
    /// An event of a batch; it applies its change to the batch's node tree through the batch node operations.
    /// </summary>
    public abstract class BatchEvent : INodeCommandEvent
    {
        public Area Area { get; set; }
        /// <summary>
        /// Names the container that CurrentState and GetBinaryInfo read through Area.
        /// </summary>
        public Guid BatchId { get; set; }
        public Guid DocumentId { get; set; }
        public GroupedEventType GroupEventType { get; set; }
        public Guid IterationEventId { get; set; }
        public Guid OperationId { get; set; }

        /// <summary>
        /// The scope is shared by the commands of one builder. Its keys are "added:&lt;id&gt;",
        /// "parked:&lt;id&gt;" and "page:&lt;operation id&gt;".
        /// </summary>
        public abstract void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope);

        // the state before the commit that these events are part of
        protected NodeState CurrentState => Area.GetContainer(BatchId).NodeSystem.GetCurrentStateAsync().GetAwaiter().GetResult();

        /// <summary>
        /// Blocks on the async call. Single throws unless exactly one info exists for the
        /// identifier.
        /// </summary>
        protected BinaryInfo GetBinaryInfo(Guid identifier) =>
            Area.GetContainer(BatchId).BinarySystem.GetBinaryInfoAsync(null, identifier).GetAwaiter().GetResult().Single();

        // a node of the state, or one added by an earlier command of the same builder
        protected bool Exists(Guid nodeId, IDictionary<string, object> scope) =>
            scope.ContainsKey("added:" + nodeId) || CurrentState.Node.NodeExists(nodeId);

        /// <summary>
        /// Keyed per operation so that a MetadataSet in the same operation finds the page. A later
        /// file event of that operation overwrites the page.
        /// </summary>
        protected static void SetPageOfOperation(IDictionary<string, object> scope, Command command, Guid pageId) =>
            scope["page:" + command.OperationId] = pageId;
    }

    public class DocumentAdded : BatchEvent
    {
        public string OriginalFileName { get; set; }
        public Guid OriginalDocumentFileId { get; set; }
        public int Index { get; set; }
        public string CreationMethod { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
            // Adding the same document twice is skipped, whether it exists in the state or was
            // added earlier in this builder.
            if (!Exists(DocumentId, scope))
            {
                operation.AddDocumentNodes(BatchId, DocumentId, Index);
                // Marked in the scope so later events of this builder see the document before it
                // is committed.
                scope["added:" + DocumentId] = true;
            }
            // a document file added before its document waits on the batch node
            if (scope.Remove("parked:" + OriginalDocumentFileId))
                operation.MoveNodeToParent(OriginalDocumentFileId, DocumentId);
        }
    }

    public class DocumentFileAdded : BatchEvent
    {
        public Guid Id { get; set; }
        public Guid BinaryIdentifier { get; set; }
        public string Extension { get; set; }
        public DocumentFileType Type { get; set; }
        public string OriginalFileName { get; set; }
        public int? Version { get; set; }
        public bool ExternalFile { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
            // The park key uses the binary's identifier, so DocumentAdded moves the file only when
            // its OriginalDocumentFileId equals that identifier.
            var binaryInfo = GetBinaryInfo(BinaryIdentifier);
            var parentId = DocumentId;
            // With no document yet, the file hangs on the batch node until DocumentAdded moves it.
            if (!Exists(DocumentId, scope))
            {
                parentId = BatchId;
                scope["parked:" + binaryInfo.Identifier] = true;
            }
            // Batch file nodes are upserted against the tree as it stood before this commit.
            operation.AddDocumentFileNodes(parentId, binaryInfo, Extension, Type)
                .UpsertBatchFileNodes(CurrentState.Node, binaryInfo, Extension);
        }
    }

    /// <summary>
    /// The document's original file is set: DocumentFileAdded has put it under the document already.
    /// </summary>
    public class OriginalDocumentFileSet : BatchEvent
    {
        public string FileOriginalName { get; set; }
        public Guid OriginalDocumentFileId { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
        }
    }

    public class DocumentPageAdded : BatchEvent
    {
        public Guid PageId { get; set; }
        public int Index { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
            // A page that already exists, or was added earlier in this builder, is left as it is.
            if (Exists(PageId, scope))
                return;
            operation.AddPageOperations(DocumentId, PageId, Index, string.Empty);
            scope["added:" + PageId] = true;
        }
    }

    public class PageFileAdded : BatchEvent
    {
        public Guid Id { get; set; }
        public Guid PageId { get; set; }
        public Guid BinaryIdentifier { get; set; }
        public string Extension { get; set; }
        public int Index { get; set; }
        public PageFileType Type { get; set; }
        public int? Version { get; set; }
        public bool ExternalFile { get; set; }
        public string ProxyFunction { get; set; }
        public string ClusterFolder { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
            var binaryInfo = GetBinaryInfo(BinaryIdentifier);
            // Nothing here checks that the page exists.
            operation.AddPageFileOperations(PageId, binaryInfo, Extension, Type)
                .UpsertBatchFileNodes(CurrentState.Node, binaryInfo, Extension);
            // Lets a MetadataSet of the same operation land on this page.
            SetPageOfOperation(scope, command, PageId);
        }
    }

    /// <summary>
    /// A page file kept beside a page, outside its page files: a link to its binary in the page's "ExternalMetadata" bucket.
    /// </summary>
    public class ExternalPageFileAdded : BatchEvent
    {
        public Guid Id { get; set; }
        public Guid PageId { get; set; }
        public BinaryInfo BinaryInfo { get; set; }
        public string FileRecordKey { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
            // A page not yet committed is stood in for by a bare node with only its id.
            var pageNode = CurrentState.Node.FindNode(PageId) ?? new Node { NodeId = PageId };
            operation.AddUpsertMetadataNodes(pageNode, Constants.Page.NodeType_Metadata, new[]
            {
                new BatchMetadataParameterValue { Bucket = Constants.ExternalMetadataBucket, Key = FileRecordKey, Value = JsonConvert.SerializeObject(BinaryInfo) }
            });
            // Lets a MetadataSet of the same operation land on this page.
            SetPageOfOperation(scope, command, PageId);
        }
    }

    /// <summary>
    /// The OCR text of a page changed: it is the OCR page file that PageFileAdded puts under the page.
    /// </summary>
    public class PageOcrTextChanged : BatchEvent
    {
        public Guid PageId { get; set; }
        public Guid PageFileId { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
        }
    }

    /// <summary>
    /// A document learns of the OCR page file of one of its pages: the page holds it already.
    /// </summary>
    public class DocumentPageOcrAdded : BatchEvent
    {
        public Guid PageId { get; set; }
        public Guid PageFileId { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
        }
    }

    public class MetadataParameterValue
    {
        public string Category { get; set; }
        public string ReferenceType { get; set; }
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
    }

    /// <summary>
    /// Metadata set on the page that the same operation added a file to (Category is the bucket), else on the document.
    /// </summary>
    public class MetadataSet : BatchEvent
    {
        public List<MetadataParameterValue> Parameters { get; set; }
        public Guid SessionId { get; set; }
        public string SessionType { get; set; }

        public override void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope)
        {
            // Throws if Parameters is null. Each parameter's Category becomes its bucket.
            var values = Parameters.Select(p => new BatchMetadataParameterValue { Bucket = p.Category, Key = p.ParameterName, Value = p.ParameterValue });
            // Only a file event earlier in the same operation sets this key; a MetadataSet that
            // comes before it goes to the document.
            if (scope.TryGetValue("page:" + command.OperationId, out var pageId))
                operation.AddUpsertMetadataNodes(CurrentState.Node.FindNode((Guid)pageId) ?? new Node { NodeId = (Guid)pageId }, Constants.Page.NodeType_Metadata, values);
            else
                operation.AddUpsertMetadataNodes(CurrentState.Node.FindNode(DocumentId) ?? new Node { NodeId = DocumentId }, Constants.Document.NodeType_Metadata, values);
        }
    }
}
