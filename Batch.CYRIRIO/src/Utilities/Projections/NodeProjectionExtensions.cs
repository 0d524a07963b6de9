/*
 * Turns the node tree held in a NodeState into read-only projection objects for a batch and its
 * documents, pages and files. ToBatchProjection finds the one BATCH child with the given id and
 * walks down from it: each DOCUMENT becomes a DocumentProjection, which builds its PAGE and
 * DOCUMENTFILE children, and each page builds its PAGEFILE children. At every level, metadata
 * child nodes are folded by ToMetadata into a dictionary keyed by bucket key. Page-file and
 * document-file projections look for a matching entry under the state's BATCHFILES node and take
 * name, extension and hash from it when one is found. The id lookups for batch, document and page
 * nodes use Single, so a missing or repeated id throws InvalidOperationException.
 */
using Batch.CYRIRIO.Domain.Projections;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Nodes;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using CYRIRIO.Systems.Nodes.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Batch.CYRIRIO.Utilities.Projections
{
    public static class NodeProjectionExtensions
    {
        /// <summary>
        /// Compares the Guid in its default ToString form (lowercase hex with hyphens) against the
        /// stored identifier with ordinal string equality, so an identifier stored in another
        /// format never matches. The first match wins if there are duplicates, and a plain
        /// Exception is thrown when there is none.
        /// </summary>
        public static Node GetFileNode(this NodeState ns, Guid fileId)
        {
            var fileIdString = fileId.ToString();
            var node = ns.GetBatchFilesNode().Children.FirstOrDefault(n => n.Properties.GetStringPropertyValue("Key_BinaryInfoIdentifier") == fileIdString);
            if (node != null)
            { 
                return node;
            }
            else
            {
                throw new Exception($"Cant find file node for file id {fileId}");
            }
        }

        /// <summary>
        /// Searches the children of the node passed in, not the whole state, so callers must pass
        /// the BATCHFILES node. A miss does not throw: fileNode is set to null and false is
        /// returned.
        /// </summary>
        public static bool TryGetFileNode(this Node batchFileNode, Guid fileId, out Node fileNode)
        {
            var fileIdString = fileId.ToString();
            var node = batchFileNode.Children.FirstOrDefault(n => n.Properties.GetStringPropertyValue("Key_BinaryInfoIdentifier") == fileIdString);
            fileNode = node;
            return node != null;
        }

        /// <summary>
        /// Matches the hash by exact ordinal string equality and returns the first hit; it throws
        /// when nothing matches.
        /// </summary>
        public static Node GetFileNode(this NodeState ns, string fileHash)
        {
            var node = ns.GetBatchFilesNode().Children.FirstOrDefault(n => n.Properties.GetStringPropertyValue("Key_LocationHash") == fileHash);
            if (node != null)
            {
                return node;
            }
            else
            {
                throw new Exception($"Cant find file node for file hash {fileHash}");
            }
        }

        /// <summary>
        /// Iterator method: nothing runs until enumeration starts, so any exception from
        /// GetBatchFilesNode appears at the first MoveNext, not at the call.
        /// </summary>
        public static IEnumerable<Node> GetFileNodes(this NodeState ns, Guid batchId)
        {
            var batchFiles = ns.GetBatchFilesNode().Children;
            foreach (var batchFile in batchFiles)
            {
                yield return batchFile;
            }
        }

        public static Node GetBatchNode(this NodeState ns, Guid batchId)
        {
            // Only direct children of the root node are searched; Single throws if no BATCH child,
            // or more than one, has this id.
            var batch = ns.Node.GetChildrenOfNodeType("BATCH").Single(n => n.NodeId == batchId);
            return batch;
        }


        public static Node GetBatchFilesNode(this NodeState ns)
        {
            // Requires exactly one BATCHFILES child of the root, because Single throws on zero or
            // several; the projection methods check Any first so that states without one never
            // reach this.
            var batch = ns.Node.GetChildrenOfNodeType("BATCHFILES").Single();
            return batch;
        }

        public static Node GetDocumentNode(this NodeState ns, Guid batchId, Guid documentId)
        {
            // The document is searched only under the given batch, so a valid document id that
            // belongs to another batch still throws.
            var batch = ns.GetBatchNode(batchId).GetChildrenOfNodeType("DOCUMENT").Single(n => n.NodeId == documentId);
            return batch;
        }

        public static Node GetDocumentFileNode(this NodeState ns, Guid batchId, Guid documentId, Guid documentFileId)
        {
            var documentNode = ns.GetDocumentNode(batchId, documentId);
            var batch = documentNode.GetChildrenOfNodeType("DOCUMENTFILE").Single(n => n.NodeId == documentFileId);
            return batch;
        }

        public static Node GetPageNode(this NodeState ns, Guid batchId, Guid documentId, Guid pageId)
        {
            var documentNode = ns.GetDocumentNode(batchId, documentId);
            var batch = documentNode.GetChildrenOfNodeType("PAGE").Single(n => n.NodeId == pageId);
            return batch;
        }

        /// <summary>
        /// Resolves the whole chain batch, document, page, page file, and each step throws if its
        /// id is missing or repeated.
        /// </summary>
        public static Node GetPageFileNode(this NodeState ns, Guid batchId, Guid documentId, Guid pageId, Guid pageFileId)
        {
            var pageNode = ns.GetPageNode(batchId, documentId, pageId);
            var pageFileNode = pageNode.GetChildrenOfNodeType("PAGEFILE").Single(n => n.NodeId == pageFileId);
            return pageFileNode;
        }

        /// <summary>
        /// Each bucket node contributes its full property set as the inner dictionary, keyed by its
        /// MetadataBucket_Key value. An empty input gives an empty dictionary. For example, two
        /// buckets that both carry key "Scan" make the second one throw.
        /// </summary>
        public static ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>> ToMetadata(this IEnumerable<Node> metadataNodes)
        {
            var metadata = new Dictionary<string, ReadOnlyDictionary<string, string>>();
            foreach (var metadataBucketNode in metadataNodes)
            {
                var metadataKey = metadataBucketNode.Properties.GetStringPropertyValue("MetadataBucket_Key");
                var metaValuePairs = metadataBucketNode.Properties.ToStringDictionary();
                // Checked before Add so that a repeated bucket key raises a plain Exception rather
                // than the ArgumentException that Dictionary.Add throws.
                if (metadata.ContainsKey(metadataKey)) throw new Exception("Key exits");
                metadata.Add(metadataKey, new ReadOnlyDictionary<string, string>(metaValuePairs));
            }
            return new ReadOnlyDictionary<string, ReadOnlyDictionary<string, string>>(metadata);
        }

        public static BatchProjection ToBatchProjection(this NodeState ns, Guid batchId)
        {
            var batchNode = ns.GetBatchNode(batchId);
            var metadatNodes = batchNode.GetChildrenOfNodeType("BATCH_METADATA");
            var batchMetadata = metadatNodes.ToMetadata();
            // Documents are sorted by their Key_Index property, not by child order; OrderBy is
            // stable, so equal indexes keep child order.
            var documents = batchNode.GetChildrenOfNodeType("DOCUMENT")
                .Select(d => d.ToDocumentProjection(ns)).OrderBy(d => d.Index).ToList();

            var sequence = new ReadOnlyCollection<DocumentProjection>(documents);

            var projection = new BatchProjection
            {
                Metadata = batchMetadata,
                Id = batchNode.NodeId,
                Name = batchNode.Properties.GetStringPropertyValue("Key_BatchName"),
                SchemaVersion = batchNode.Properties.TryGetIntegerPropertyValue("Key_Version") ?? 1,
                Documents = sequence
            };
            return projection;
        }

        public static PageProjection ToPageProjection(this Node node, NodeState ns)
        {
            node.GuardProjection("PAGE");
            var metaDataNodes = node.GetChildrenOfNodeType("PAGE_METADATA");
            var metadata = metaDataNodes.ToMetadata();

            // Page files keep child order and are not sorted.
            var pageFileproj = node.GetChildrenOfNodeType("PAGEFILE")
                .Select(pf => pf.ToPageFileProjection(ns)).ToList();
            var pageFileSequence = new ReadOnlyCollection<PageFileProjection>(pageFileproj);






            var projection = new PageProjection
            {
                Metadata = metadata,
                Index = node.Properties.GetIntegerPropertyValue("Key_Index"),
                OriginFileName = node.Properties.GetStringPropertyValue("Key_OriginFileName"),
                PageFiles = pageFileSequence,
                Id = node.NodeId
            };
            return projection;
        }

        public static PageFileProjection ToPageFileProjection(this Node node, NodeState ns)
        {
            node.GuardProjection("PAGEFILE");
            var metaDataNodes = node.GetChildrenOfNodeType("PAGEFILE_METADATA");
            var metadata = metaDataNodes.ToMetadata();
            // Starts with the page file's own properties and may be swapped for the matched batch
            // file's properties; LocationHash, Extension and FileName are read from this bag,
            // while Id, metadata and Type always come from the page-file node.
            var propertyBag = node.Properties;

            //  This is for migrarion reason - older version of the documents required to resolve the data from the file itself.
            var batchFilesnode = ns.Node.GetChildrenOfNodeType("BATCHFILES");

            int length;
            // With no BATCHFILES node, the lookup is skipped, which keeps GetBatchFilesNode from
            // throwing on Single.
            if (batchFilesnode.Any())
            {
                // Reads StringProperties directly, so an absent identifier yields null and the
                // lookup falls back to the location hash.
                var binaryIdentifier = node.Properties.StringProperties
                    .FirstOrDefault(x => x.Name == "Key_BinaryInfoIdentifier")?.Value;
                Node file;
                if (binaryIdentifier != null)
                {
                    file =
                        GetBatchFilesNode(ns).Children.FirstOrDefault(
                            n => n.Properties.GetStringPropertyValue("Key_BinaryInfoIdentifier") == binaryIdentifier);
                }
                else
                {
                    var fileHash = node.Properties.GetStringPropertyValue("Key_LocationHash");
                    file =
                        GetBatchFilesNode(ns).Children.FirstOrDefault(
                            n => n.Properties.GetStringPropertyValue("Key_LocationHash") == fileHash);
                }

                // On a match, the size comes from the batch file's Key_FileSize. Otherwise it
                // comes from the node's own Key_PageFileSize, or 0 when that property is absent
                // too.
                if (file != null)
                {
                    propertyBag = file.Properties;
                    length = file.Properties.GetIntegerPropertyValue("Key_FileSize");
                }
                else
                {
                    length = node.Properties.IntegerProperties.FirstOrDefault(x => x.Name == "Key_PageFileSize")?.Value ?? 0;
                }
            }
            else
            {
                length = node.Properties.IntegerProperties.FirstOrDefault(x => x.Name == "Key_PageFileSize")?.Value ?? 0;
            }

            // The integer is cast to the enum without a range check, so a value with no named
            // member passes through as is.
            var pageFileType = node.Properties.GetIntegerPropertyValue("Key_PageFileType");

            var projection = new PageFileProjection()
            {
                Id = node.NodeId,
                Metadata = metadata,
                Type = (PageFileType)pageFileType,
                FileSize = length,
                LocationHash = propertyBag.GetStringPropertyValue("Key_LocationHash"),
                Extension = propertyBag.GetStringPropertyValue("Key_Extension"),
                FileName = propertyBag.GetStringPropertyValue("Key_FileName")
            };
            return projection;
        }

        public static DocumentProjection ToDocumentProjection(this Node node, NodeState ns)
        {
            node.GuardProjection("DOCUMENT");
            var metaDataNodes = node.GetChildrenOfNodeType("DOCUMENT_METADATA");
            var metadata = metaDataNodes.ToMetadata();
            // Pages are ordered by Key_Index (for example, indexes 2, 0, 1 come out as 0, 1, 2);
            // document files keep child order.
            var pageProj = node.GetChildrenOfNodeType("PAGE")
                .Select(p => p.ToPageProjection(ns)).OrderBy(p => p.Index).ToList();
            var pageSequence = new ReadOnlyCollection<PageProjection>(pageProj);
            var documentFileProj = node.GetChildrenOfNodeType("DOCUMENTFILE")
                .Select(df => df.ToDocumentFileProjection(ns)).ToList();
            var documentFileSequence = new ReadOnlyCollection<DocumentFileProjection>(documentFileProj);

            var projection = new DocumentProjection
            {
                Id = node.NodeId,
                Metadata = metadata,
                Pages = pageSequence,
                Files = documentFileSequence,
                Index = node.Properties.GetIntegerPropertyValue("Key_Index")
            };
            return projection;
        }

        public static DocumentFileProjection ToDocumentFileProjection(this Node node, NodeState ns)
        {
            node.GuardProjection("DOCUMENTFILE");
            // Resolves names the same way as ToPageFileProjection, first by binary identifier and
            // then by location hash, but records no file size.
            var propertyBag = node.Properties;

            //  This is for migrarion reason - older version of the documents required to resolve the data from the file itself.
            var batchFilesnode = ns.Node.GetChildrenOfNodeType("BATCHFILES");
            if (batchFilesnode.Any())
            {
                var binaryIdentifier = node.Properties.StringProperties
                    .FirstOrDefault(x => x.Name == "Key_BinaryInfoIdentifier")?.Value;
                Node file;
                if (binaryIdentifier != null)
                {
                    file =
                        GetBatchFilesNode(ns).Children.FirstOrDefault(
                            n => n.Properties.GetStringPropertyValue("Key_BinaryInfoIdentifier") == binaryIdentifier);
                }
                else
                {
                    var fileHash = node.Properties.GetStringPropertyValue("Key_LocationHash");
                    file =
                        GetBatchFilesNode(ns).Children.FirstOrDefault(
                            n => n.Properties.GetStringPropertyValue("Key_LocationHash") == fileHash);
                }

                // With no matching batch file, the document-file node's own properties supply
                // hash, extension and name.
                if (file != null)
                    propertyBag = file.Properties;
            }

            var projection = new DocumentFileProjection
            {
                Id = node.NodeId,
                LocationHash = propertyBag.GetStringPropertyValue("Key_LocationHash"),
                Extension = propertyBag.GetStringPropertyValue("Key_Extension"),
                FileName = propertyBag.GetStringPropertyValue("Key_FileName"),
                Type = (DocumentFileType)node.Properties.GetIntegerPropertyValue("Key_DocumentFileType")
            };

            return projection;
        }

        /// <summary>
        /// Reads only the node's own properties and needs no NodeState; Guid.Parse throws
        /// FormatException when Key_BinaryInfoIdentifier is not a GUID string.
        /// </summary>
        public static BatchFileProjection ToBatchFileProjection(this Node node)
        {
            node.GuardProjection("BATCHFILE");
            var projection = new BatchFileProjection()
            {
                Id = Guid.Parse(node.Properties.GetStringPropertyValue("Key_BinaryInfoIdentifier")),
                LocationHash = node.Properties.GetStringPropertyValue("Key_LocationHash"),
                Extension = node.Properties.GetStringPropertyValue("Key_Extension"),
                FileName = node.Properties.GetStringPropertyValue("Key_FileName"),
                FetchParameters = node.Properties.GetStringPropertyValue("Key_FetchParams"),
                FetchStrategy = node.Properties.GetStringPropertyValue("Key_FetchStrategy"),
                HashStrategy = node.Properties.GetStringPropertyValue("Key_HashStrategy"),
                MimeType = node.Properties.GetStringPropertyValue("Key_MimeType"),
                Length = node.Properties.GetIntegerPropertyValue("Key_FileSize")
            };

            return projection;
        }
    }
}
