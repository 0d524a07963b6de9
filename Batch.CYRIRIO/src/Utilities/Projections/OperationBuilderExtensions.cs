using Batch.CYRIRIO.Domain.Projections;
using System;
using System.Collections.Generic;
using System.Linq;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Commands;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.Systems.Binary.Domain;
using Batch.CYRIRIO.Domain.Services;

namespace Batch.CYRIRIO.Utilities.Projections
{
	public static class OperationBuilderExtensions
	{
	    /// <summary>
	    /// Document nodes hang directly under the batch id. Key_Index is the caller's position and
	    /// is not checked for duplicates.
	    /// </summary>
	    public static INodeEventBuilder AddDocumentNodes(this INodeEventBuilder builder, Guid batchId, Guid documentId, int nextIdx) {
	        return builder
	            .AddNewNode("DOCUMENT", batchId, documentId)
	            .SetupUpdateNodeProperties(documentId, new PropertyList()
	                .SetIntegerProperty("Key_Index", nextIdx)
	            );
        }

	    public static INodeEventBuilder AddPageOperations(this INodeEventBuilder builder, Guid documentId, Guid pageId, int nextIdx, string originFileName) {
	        return builder
	            .AddNewNode("PAGE", documentId, pageId)
	            .SetupUpdateNodeProperties(pageId, new PropertyList()
	                .SetIntegerProperty("Key_Index", nextIdx)
                    .SetStringProperty(
	                    "Key_OriginFileName", originFileName)
	                );
	    }

	    /// <summary>
	    /// LengthHint must have a value, or .Value throws InvalidOperationException. The long is
	    /// cast to int unchecked, so lengths above int.MaxValue wrap: 3,000,000,000 is stored as
	    /// -1,294,967,296. The node id reuses binaryInfo.Identifier, which is also stored as a
	    /// string property.
	    /// </summary>
	    public static INodeEventBuilder AddPageFileOperations(this INodeEventBuilder builder, Guid pageId, BinaryInfo binaryInfo, string extension, PageFileType type) {
	        
            return builder
	            .AddNewNode("PAGEFILE", pageId, binaryInfo.Identifier)
	            .SetupUpdateNodeProperties(binaryInfo.Identifier, new PropertyList()
	                .SetStringProperty("Key_LocationHash", binaryInfo.Hash)
	                .SetIntegerProperty("Key_PageFileType", (int)type)
	                .SetStringProperty("Key_BinaryInfoIdentifier", binaryInfo.Identifier.ToString())
	                .SetIntegerProperty("Key_PageFileSize", (int)binaryInfo.LengthHint.Value)
	                .SetStringProperty("Key_Extension", extension)
	                .SetStringProperty("Key_FileName", binaryInfo.FileNameHint)
	            );
        }


	    /// <summary>
	    /// Unlike pages, no size is recorded, so a missing LengthHint is accepted here.
	    /// </summary>
	    public static INodeEventBuilder AddDocumentFileNodes(this INodeEventBuilder builder, Guid parentDocumentId, BinaryInfo binaryInfo, string extension, DocumentFileType type)
	    {
	        return builder.AddNewNode("DOCUMENTFILE", parentDocumentId, binaryInfo.Identifier)
	            .SetupUpdateNodeProperties(binaryInfo.Identifier, new PropertyList()
	                .SetStringProperty("Key_LocationHash", binaryInfo.Hash)
	                .SetIntegerProperty("Key_DocumentFileType", (int)type)
	                .SetStringProperty("Key_BinaryInfoIdentifier", binaryInfo.Identifier.ToString())
	                .SetStringProperty("Key_Extension", extension)
	                .SetStringProperty("Key_FileName", binaryInfo.FileNameHint)
	            );

	    }

        /// <summary>
        /// Will add a BATCHFILE node if it does not already exist, if it exists it will apply an Update command
        /// </summary>
        public static INodeEventBuilder UpsertBatchFileNodes(this INodeEventBuilder builder, Node rootNode, BinaryInfo binaryInfo, string extension)
	    {
	        // Throws InvalidOperationException when rootNode has no direct BATCHFILES child.
	        var batchFilesNode = rootNode.Children.First(x => x.NodeType == "BATCHFILES");
	        Node batchFileNode = null;
	        Guid batchFileNodeId;
            if (NodeProjectionExtensions.TryGetFileNode(batchFilesNode, binaryInfo.Identifier, out batchFileNode)) 
	        {
	            PropertyList updatedProperties = getPropertiesFromBinaryInfo(binaryInfo, extension);
	            // The whole list is compared, so a change in any one field queues one update
	            // carrying every field.
	            if(batchFileNode.Properties.Compare(updatedProperties))
                {
	                //Unchanged so we return builder instance unchanged
                    return builder;
                }
                else 
                {
                    return builder.SetupUpdateNodeProperties(batchFileNode.NodeId, updatedProperties);
                }

            }
            else 
            {
                // A new BATCHFILE gets a random id rather than the binary Identifier used for
                // PAGEFILE and DOCUMENTFILE nodes.
                batchFileNodeId = Guid.NewGuid();
                return builder
                    .AddNewNode("BATCHFILE", batchFilesNode.NodeId, batchFileNodeId)
                    .SetupUpdateNodeProperties(batchFileNodeId, getPropertiesFromBinaryInfo(binaryInfo, extension));
            }
        }

        /// <summary>
        /// Returns a PropertyList constructed from a passsed in BinaryInfo and format.
        /// </summary>
        /// <param name="binaryInfo"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        private static PropertyList getPropertiesFromBinaryInfo(BinaryInfo binaryInfo, string extension) 
        {   
            // A missing LengthHint is stored as -1. Longer lengths are cast unchecked and wrap
            // above int.MaxValue, as for pages.
            return new PropertyList()
            .SetStringProperty("Key_Extension", extension)
            .SetStringProperty("Key_BinaryInfoIdentifier", binaryInfo.Identifier.ToString())
            .SetStringProperty("Key_FileName", binaryInfo.FileNameHint)
            .SetIntegerProperty("Key_FileSize", (int)(binaryInfo.LengthHint ?? -1L))
            .SetStringProperty("Key_LocationHash", binaryInfo.Hash)
            .SetStringProperty("Key_FetchStrategy", binaryInfo.FetchBinaryStrategyId)
            .SetStringProperty("Key_FetchParams", binaryInfo.FetchBinaryStrategyParameters)
            .SetStringProperty("Key_MimeType", binaryInfo.MimeTypeHint)
            .SetStringProperty("Key_HashStrategy", binaryInfo.HashStrategyId);
        }

        /// <summary>
        /// Will add a BATCHFILE node without checking if it already exists.
        /// </summary>
        public static INodeEventBuilder AddBatchFileNodes(this INodeEventBuilder builder, Node rootNode, BinaryInfo binaryInfo, string extension)
        {
            // No duplicate check: calling this twice for one binary queues two BATCHFILE nodes.
            // Throws InvalidOperationException without a BATCHFILES child.
            var batchFilesNode = rootNode.Children.First(x => x.NodeType == "BATCHFILES");
            Guid batchFileNodeId = Guid.NewGuid();
            return builder
                .AddNewNode("BATCHFILE", batchFilesNode.NodeId, batchFileNodeId)
                .SetupUpdateNodeProperties(batchFileNodeId, getPropertiesFromBinaryInfo(binaryInfo, extension));
	    }

	    /// <summary>
	    /// Creates a BATCH node followed by a BATCHFILES node.
	    /// </summary>
	    public static INodeEventBuilder AddBatchNodes(this INodeEventBuilder builder, Guid batchId, string batchName)
        {
	        // Both nodes are parented to Guid.Empty, so BATCHFILES sits beside BATCH rather than
	        // under it. Key_Version is written only here; UpdateBatchNodes does not set it.
	        return builder
	            .AddNewNode("BATCH", Guid.Empty, batchId)
                .SetupUpdateNodeProperties(batchId, new PropertyList()
	                .SetStringProperty("Key_BatchName", batchName)
                    .SetIntegerProperty("Key_Version",2))
                .AddNewNode("BATCHFILES", Guid.Empty, Guid.NewGuid());
	    }

	    /// <summary>
	    /// Will add a BATCHFILES node if one does not already exist - if it does exist nothing will happen.
	    /// </summary>
	    public static INodeEventBuilder UpsertBatchFilesNode(this INodeEventBuilder builder, Node rootNode)
	    {
	        // Only direct children are checked; a BATCHFILES node deeper in the tree does not
	        // count.
	        bool hasBatchFilesNode = rootNode.Children.Any(x => x.NodeType == "BATCHFILES");

	        if (hasBatchFilesNode) return builder;
	        
	        return builder
	            .AddNewNode("BATCHFILES", Guid.Empty, Guid.NewGuid());
	    }

	    /// <summary>
	    /// Checks to see if the node has a BATCHFILES node.
	    /// </summary>
	    public static bool NeedsBatchFilesNode(this NodeState state)
	    {
	        var hasBatchFilesNode = state.Node.Children.Any(x => x.NodeType == "BATCHFILES");
	        return !hasBatchFilesNode;
	    }

	    /// <summary>
	    /// Update the Batch node - will be applied if a Batch node already exists and we passed in the BATCHID to create command so it doesn't generate a random Id.
	    /// </summary>
	    public static INodeEventBuilder UpdateBatchNodes(this INodeEventBuilder builder, Guid batchId, string batchName)
	    {

	        // Queues no AddNewNode, only a property update for batchId. Key_Version is not set.
	        return builder.SetupUpdateNodeProperties(batchId, new PropertyList()
	                .SetStringProperty("Key_BatchName", batchName));

        }


        /// <summary>
        /// Remove Metadata nodes matching expected parameters.
        /// </summary>
        public static INodeEventBuilder RemoveMetadata(this INodeEventBuilder builder, Node nodeContainingMD, string MetadataTypeKey, IEnumerable<BatchMetadataParameter> parametersToRemove)
        {

            // Grouping by bucket yields one RemoveProperties per metadata node. An empty input
            // queues nothing.
            IEnumerable<IGrouping<string, BatchMetadataParameter>> buckets = parametersToRemove.GroupBy(p => p.Bucket);

            foreach (var bucket in buckets)
            {
                var keys = bucket.Select(p => p.Key).ToList();

                var actualMetadataNodeForBucket = nodeContainingMD.GetMDNodeByKeyOrDefault(MetadataTypeKey, bucket.Key);
                var actualMetadataNodeIdForBucket = actualMetadataNodeForBucket?.NodeId;
                // Buckets without a metadata node are skipped, so removing from a missing bucket
                // is not an error.
                if (actualMetadataNodeIdForBucket == null) continue;

                //Only going to remove for that bucket.
                builder.RemoveProperties(actualMetadataNodeIdForBucket.Value, keys);
            }
            return builder;
        }

        /// <summary>
        /// Set or Update Metadata nodes with properties passed.
        /// </summary>
        public static INodeEventBuilder AddUpsertMetadataNodes(this INodeEventBuilder builder, Node nodeToAttachMDTo, string MetadataTypeKey, IEnumerable<BatchMetadataParameterValue> metadataToSet)
        {

            IEnumerable<IGrouping<string, BatchMetadataParameterValue>> buckets = metadataToSet.GroupBy(p => p.Bucket);

            foreach (var bucket in buckets)
            {
                var bucketKey = bucket.Key;
                var metadataToCreate = bucket.ToPropertyList();

                var actualMetadataNodeForBucket = nodeToAttachMDTo.GetMDNodeByKeyOrDefault(MetadataTypeKey, bucketKey);
                var actualMetadataNodeIdForBucket = actualMetadataNodeForBucket?.NodeId;
                // The node is added before its properties are set, so the update targets a known
                // id. MetadataBucket_Key is written only on creation; an existing node keeps its
                // own.
                if (actualMetadataNodeIdForBucket == null) 
                { 
                   //This indicates a node for the bucket doesn't exist, so we need to create the node, create a guid to represent it and then apply the update command
                    actualMetadataNodeIdForBucket = Guid.NewGuid();
                    builder.AddNewNode(MetadataTypeKey, nodeToAttachMDTo.NodeId, actualMetadataNodeIdForBucket.Value);

                    metadataToCreate.SetStringProperty("MetadataBucket_Key", bucketKey);
                }

                //Only supports setting, not removing.
                builder.SetupUpdateNodeProperties(actualMetadataNodeIdForBucket.Value, metadataToCreate);
            }
            return builder;
        }

        /// <summary>
        /// Will deep copy from the passed in node for persistence.
        /// </summary>
        public static INodeEventBuilder AddCopyOfNode(this INodeEventBuilder builder, Node root, Guid targetNodeId, bool copySubtree = true)
        {
            // Every copy gets a fresh id, and each child is attached under its parent's copy. The
            // shape is kept while the ids differ from the source.
            Guid copyNodeId = Guid.NewGuid();
            builder.AddNewNode(root.NodeType, targetNodeId, copyNodeId);
            // Properties are deep-copied so later edits to the source node do not reach the queued
            // copy.
            builder.SetupUpdateNodeProperties(copyNodeId, root.Properties.DeepCopy());

            // With copySubtree false, only this node is copied, without its children.
            if (!copySubtree) return builder;

            foreach (var child in root.Children)
            {
                builder.AddCopyOfNode(child, copyNodeId, copySubtree);
            }

            return builder;
        }

        /// <summary>
        /// Will create copies of all child nodes on a node and put them underrneath the specified target node.
        /// </summary>
        public static INodeEventBuilder CopyChildNodes(this INodeEventBuilder builder, Node sourceNode, Guid targetNodeId, bool copySubtree = true)
        {
            // sourceNode itself is not copied, only its children under targetNodeId.
            foreach(var child in sourceNode.Children) 
            {
                builder.AddCopyOfNode(child, targetNodeId, copySubtree);
            }
            return builder;
        }

        /// <summary>
        /// Will create copies of any child nodes on a node that have a specific NodeType and put them beneath the specified target node.
        /// </summary>
        public static INodeEventBuilder CopyChildNodes(this INodeEventBuilder builder, Node sourceNode, Guid targetNodeId, string childType, bool copySubtree = true)
        {
            foreach(var child in sourceNode.Children) 
            {
                if(child.NodeType == childType) 
                {
                    builder.AddCopyOfNode(child, targetNodeId, copySubtree);
                }
            }
            return builder;
        }

        /// <summary>
        /// Will create nodes, keeping their NodeIds, and all node properties for the entire subtree for the specified source node.
        /// </summary>
        public static INodeEventBuilder DeepCopyNodeSubtree(this INodeEventBuilder builder, Node sourceNode, Guid targetNodeId)
        {
            // Unlike AddCopyOfNode, NodeIds are kept, so copying the same subtree twice queues
            // nodes with the same ids. sourceNode itself is not copied.
            foreach(var child in sourceNode.Children) 
            {
                // Store off child id and grab properties
                Guid childNodeId = child.NodeId;
                builder.AddNewNode(child.NodeType, targetNodeId, childNodeId);
                PropertyList childProperties = child.Properties;

                // Sets the full property list on the newly created element.
                builder.SetupUpdateNodeProperties(childNodeId, childProperties.DeepCopy());

                // Recursively decend into the tree.
                builder.DeepCopyNodeSubtree(child, childNodeId);
            }
            return builder;
        }

        /// <summary>
        /// Creates one node with a random id and no MetadataBucket_Key. propertyList is passed on
        /// as given.
        /// </summary>
        public static INodeEventBuilder AddMetadataNodes(this INodeEventBuilder builder, Guid id, string MetadataTypeKey, PropertyList propertyList)
        {

            Guid metadataNodeID = Guid.NewGuid();
            builder.AddNewNode(MetadataTypeKey, id, metadataNodeID);
            builder.SetupUpdateNodeProperties(metadataNodeID, propertyList);

            return builder;
        }

        /// <summary>
        /// Add new Metadata nodes with properties passed.
        /// </summary>
        public static INodeEventBuilder AddMetadataNodes(this INodeEventBuilder builder, Guid id, string MetadataTypeKey, IEnumerable<BatchMetadataParameterValue> metadataToSet)
        {
            // Always adds a new node per bucket, even when one already exists for it.
            // AddUpsertMetadataNodes reuses existing ones.
            IEnumerable<IGrouping<string, BatchMetadataParameterValue>> buckets = metadataToSet.GroupBy(p => p.Bucket);

            foreach (var bucket in buckets)
            {
                var bucketKey = bucket.Key;
                var metadataToCreate = bucket.ToPropertyList();

                Guid metadataNodeID = Guid.NewGuid();

                builder.AddNewNode(MetadataTypeKey, id, metadataNodeID);

                metadataToCreate.SetStringProperty("MetadataBucket_Key", bucketKey);

                //Only supports setting, not removing.
                builder.SetupUpdateNodeProperties(metadataNodeID, metadataToCreate);
            }
            return builder;
            
        }

	}
}
