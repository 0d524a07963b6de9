/*
 * Builds node-operation delegates that copy an existing document or page into a batch, along with
 * its metadata and stored binaries, and resolves the nodes that metadata upserts target. Each
 * method first reads projections from the supplied NodeState. It then defines a delegate that
 * takes an INodeOperationBuilder, opens one named operation and queues node adds, index shifts and
 * property updates on it. For each copied file, the delegate fetches the source BinaryInfo from
 * Azure Blob storage, gives it a fresh Identifier and stores it in a separate binary commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYRIRIO.Systems.Binary.Domain;
using CYRIRIO.Systems.Binary.Domain.Services;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using Batch.CYRIRIO.Domain.Projections;
using Batch.CYRIRIO.Domain.Services;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace Batch.CYRIRIO.Services
{
	public partial class BatchService : IBatchService
	{       
		/// <summary>
		/// Inserts a copy of documentNodes as a new document at targetIndex, or at the end when
		/// targetIndex is null. Documents from list position copyIndex - 1 onward get their
		/// Key_Index raised by one to make room. For example, with copyIndex 3 and five documents,
		/// positions 2, 3 and 4 are bumped.
		/// </summary>
		public void CreateDocumentFromSource(DocumentNodes documentNodes, NodeState state, string operationName, Guid batchId, int copyIndex, int? targetIndex = null)
		{
			var batchProj = state.GetBatchProjection(batchId);
			var sourceDocumentNode = documentNodes.DocumentNode;
			var sourcePageNodes = documentNodes.PageNodes;

			var documentFileNodes = sourceDocumentNode.GetChildrenOfNodeType(NodeTypes.DocumentFile());
			
			if (targetIndex == null)
			{
				// Defaulting to the current document count places the copy after the last
				// document.
				targetIndex = batchProj.Documents.Count;
			}

			IBinarySystem bs = new BinarySystemSelectClause(BinarySystem.AzureBlobStorage, _blobSettings.BlobConnectionString);
			var binaryInfos = new List<BinaryInfo>();

			Func<INodeOperationBuilder, Task> opSelect = async builder =>
			{
				INodeEventBuilder op = builder.CreateNewOperation(Guid.NewGuid(), operationName);

				var newDocId = Guid.NewGuid();

				for (var i = copyIndex - 1; i < batchProj.Documents.Count; i++)
				{
					op.SetupUpdateNodeProperties(batchProj.Documents[i].Id, new PropertyList().SetIntegerProperty("Key_Index", batchProj.Documents[i].Index + 1));
				}

				op.AddDocumentNodes(batchId, newDocId, targetIndex.Value);

				if (documentFileNodes.Any())
				{
					foreach (var dfNode in documentFileNodes)
					{
						var dfProj = dfNode.ToDocumentFileProjection(state);
						// Each source file must resolve to exactly one BinaryInfo; Single throws
						// if the lookup returns none or several.
						var originalDocFileBinaryInfos = await bs.GetBinaryInfoAsync(dfProj.LocationHash, dfNode.NodeId);
						var originalDocFileBinaryInfo = originalDocFileBinaryInfos.Single();
						var newDocFileBinaryInfo = originalDocFileBinaryInfo;
						// The new Identifier makes the copied binary a distinct file record, and
						// that BinaryInfo is passed to both the document-file node and the batch
						// file node.
						newDocFileBinaryInfo.Identifier = Guid.NewGuid();
						binaryInfos.Add(newDocFileBinaryInfo);

						op.AddDocumentFileNodes(newDocId, newDocFileBinaryInfo, dfProj.Extension, dfProj.Type);
						op.UpsertBatchFileNodes(state.Node, newDocFileBinaryInfo, dfProj.Extension);

					}
				}

				op.CopyChildNodes(sourceDocumentNode, newDocId, "DOCUMENT_METADATA", true);



				foreach (var pageNode in sourcePageNodes)
				{
					var newPageId = Guid.NewGuid();
					var pageFiles = pageNode.GetChildrenOfNodeType("PAGEFILE");
					// Pages keep their source Key_Index, so page order inside the copy matches the
					// source document.
					var pageIndex = pageNode.Properties.GetIntegerPropertyValue("Key_Index");

					op.AddPageOperations(newDocId, newPageId, pageIndex, string.Empty);
					op.CopyChildNodes(pageNode, newPageId, "PAGE_METADATA", true);

					foreach (var pfNode in pageFiles)
					{
						var pfProj = pfNode.ToPageFileProjection(state);
						var originalPageFileBinaryInfos = await bs.GetBinaryInfoAsync(pfProj.LocationHash, pfNode.NodeId);
						var originalPageFileBinaryInfo = originalPageFileBinaryInfos.Single();
						var newPageFileBinaryInfo = originalPageFileBinaryInfo;
						newPageFileBinaryInfo.Identifier = Guid.NewGuid();
						binaryInfos.Add(newPageFileBinaryInfo);

						op.AddPageFileOperations(newPageId, newPageFileBinaryInfo, pfProj.Extension, pfProj.Type);
						op.UpsertBatchFileNodes(state.Node, newPageFileBinaryInfo, pfProj.Extension);
					}

				}

				// Every BinaryInfo gathered for document files and page files is stored in one
				// binary operation after all node operations are queued, so binaryInfos must be
				// complete by this point.
				var binariesSaved = await bs.CommitChangesAsync(binaryBuilder =>
				{
					var storageBuilder = binaryBuilder.CreateNewOperation(Guid.NewGuid(), operationName);
					foreach (var newPageFileBinaryInfo in binaryInfos)
					{
						storageBuilder.StoreRemoteBinaryInfo(newPageFileBinaryInfo);
					}
				});

			};
		}

		/// <summary>
		/// Appends a copy of sourcePage to targetDocumentId in the batch whose id is
		/// state.Node.NodeId, including its PAGE_METADATA children and its page files with their
		/// PAGEFILE_METADATA. Single throws unless exactly one document in that batch has the
		/// target id.
		/// </summary>
		public void CreatePageFromSource(NodeState state, string operationName, Guid targetDocumentId, Node sourcePage)
		{
			var docProjection = state.GetBatchProjection(state.Node.NodeId).Documents.Single(d => d.Id == targetDocumentId);
			var docPages = docProjection.Pages;
			var metadataNodes = sourcePage.GetChildrenOfNodeType("PAGE_METADATA");
			var pageFiles = sourcePage.GetChildrenOfNodeType("PAGEFILE");

			var newPageId = Guid.NewGuid();
			// The new page goes one past the highest existing Index. For a document without pages,
			// DefaultIfEmpty(0) gives 1, and the reindex loop below then runs from 0 to 0 and does
			// nothing.
			var nextIdx = docPages.Select(q => q.Index).DefaultIfEmpty(0).Max() + 1;

			IBinarySystem bs = new BinarySystemSelectClause(BinarySystem.AzureBlobStorage, _blobSettings.BlobConnectionString);

			Func<INodeOperationBuilder, Task> opSelect = async builder =>
			{
				var sel = builder.CreateNewOperation(Guid.NewGuid(), operationName);

				sel.AddPageOperations(targetDocumentId, newPageId, nextIdx, string.Empty);

				//reindex pages
				for (int i = nextIdx - 1; i < docPages.Count; i++)
				{
					// Bumps Key_Index for pages whose list position is at or past nextIdx - 1.
					// With pages indexed 1, 2 and 3, nextIdx is 4 and i starts at 3, which equals
					// Count, so no page is changed.
					sel.SetupUpdateNodeProperties(docPages[i].Id, new PropertyList().SetIntegerProperty("Key_Index", docPages[i].Index + 1));
				}

				foreach (var metadata in metadataNodes)
				{
					var newNodeId = Guid.NewGuid();
					// Metadata is recreated as fresh nodes under the new page, with the source
					// node's properties copied over, rather than moving the original nodes.
					sel.AddNewNode("PAGE_METADATA", newPageId, newNodeId);
					sel.SetupUpdateNodeProperties(newNodeId, metadata.Properties);
				}

				if (pageFiles.Any())
				{
					var newPageFilesBinaryInfo = new List<BinaryInfo>();

					foreach (var pageFile in pageFiles)
					{
						var pfProj = pageFile.ToPageFileProjection(state);
						var pfMetadataNodes = pageFile.GetChildrenOfNodeType("PAGEFILE_METADATA");
						var originalPageFileBinaryInfos = await bs.GetBinaryInfoAsync(pfProj.LocationHash, pageFile.NodeId);
						var originalPageFileBinaryInfo = originalPageFileBinaryInfos.Single();
						var newPageFileBinaryInfo = originalPageFileBinaryInfo;
						newPageFileBinaryInfo.Identifier = Guid.NewGuid();
						newPageFilesBinaryInfo.Add(newPageFileBinaryInfo);

						sel.AddPageFileOperations(newPageId, newPageFileBinaryInfo, pfProj.Extension, pfProj.Type);
						sel.UpsertBatchFileNodes(state.Node, newPageFileBinaryInfo, pfProj.Extension);

						foreach (var metadata in pfMetadataNodes)
						{
							var newNodeId = Guid.NewGuid();
							// Page-file metadata is parented by the new BinaryInfo's Identifier,
							// not by the source page file's NodeId.
							sel.AddNewNode("PAGEFILE_METADATA", newPageFileBinaryInfo.Identifier, newNodeId);
							sel.SetupUpdateNodeProperties(newNodeId, metadata.Properties);
						}
					}

					// The binary commit happens only when the source page has files; a page
					// without files produces node operations only.
					var binarySaved = await bs.CommitChangesAsync(binaryBuilder =>
					{
						var storageBuilder = binaryBuilder.CreateNewOperation(Guid.NewGuid(), operationName);
						foreach (var binaryInfo in newPageFilesBinaryInfo)
						{
							storageBuilder.StoreRemoteBinaryInfo(binaryInfo);
						}
					});
				}

			};
		}

		/// <summary>
		/// Upserts metadata values on a batch, on documents keyed by id and on pages keyed by
		/// PageIdentifier. Node lookups run as soon as the method is called, before the delegate
		/// exists. A null dictionary skips its level, and batch metadata is skipped when null or
		/// empty.
		/// </summary>
		public void AddOrUpdateMetadata(NodeState ns, Guid batchId, string opName, IEnumerable<BatchMetadataParameterValue> batchMetadata, Dictionary<Guid, IEnumerable<BatchMetadataParameterValue>> documentMetadata, Dictionary<PageIdentifier, IEnumerable<BatchMetadataParameterValue>> pageMetadata)
		{

			var batchNode = ns.GetBatchNode(batchId);
			// The ?. leaves docNodes null when documentMetadata is null, and the delegate checks
			// for that before looping.
			var docNodes = documentMetadata?.ToDictionary(dm => ns.GetDocumentNode(batchId, dm.Key), dm => dm.Value);
			var pageNodes = pageMetadata?.ToDictionary(pn => ns.GetPageNode(batchId, pn.Key.DocumentId, pn.Key.PageId), pn => pn.Value);

			Action<INodeOperationBuilder> opSelect = builder =>
			{
				INodeEventBuilder op = builder.CreateNewOperation(Guid.NewGuid(), opName);

				if (batchMetadata != null && batchMetadata.Any())
					op.AddUpsertMetadataNodes(batchNode, "BATCH_METADATA", batchMetadata);

				if (docNodes != null)
					foreach (var d in docNodes)
					{
						op.AddUpsertMetadataNodes(d.Key, "DOCUMENT_METADATA", d.Value);
					}

				if (pageNodes != null)
					foreach (var p in pageNodes)
					{
						op.AddUpsertMetadataNodes(p.Key, "PAGE_METADATA", p.Value);
					}

			};
		}

        
	}
}
