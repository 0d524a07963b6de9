using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Batch.CYRIRIO.Utilities.Projections;
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Utilities;
using CYRIRIO.Systems.Nodes.Domain.Properties;
using Batch.CYRIRIO.Domain.Projections;

namespace Batch.CYRIRIO.Domain.Services
{
    /// <summary>
    /// A metadata key in a bucket.
    /// </summary>
    public class BatchMetadataParameter
    {
        public string Bucket { get; set; }
        public string Key { get; set; }
    }

    /// <summary>
    /// A metadata value: Bucket, Key and Value.
    /// </summary>
    public class BatchMetadataParameterValue : BatchMetadataParameter
    {
        public string Value { get; set; }
    }

    public static class BatchMetadataExtensions
    {
        /// <summary>
        /// Each key and value as a string property.
        /// </summary>
        public static PropertyList ToPropertyList(this IEnumerable<BatchMetadataParameterValue> values)
        {
            var properties = new PropertyList();
            foreach (var value in values)
                properties.SetStringProperty(value.Key, value.Value);
            return properties;
        }

        /// <summary>
        /// The metadata node of that type whose bucket is the key, or null.
        /// </summary>
        public static Node GetMDNodeByKeyOrDefault(this Node node, string metadataNodeType, string bucketKey)
        {
            return node.GetChildrenOfNodeType(metadataNodeType)
                .FirstOrDefault(n => n.Properties.StringProperties.Any(p => p.Name == Constants.MetadataBucketKey && p.Value == bucketKey));
        }
    }

    /// <summary>
    /// A page of a document; compares by value (a dictionary key).
    /// </summary>
    public struct PageIdentifier
    {
        public Guid DocumentId { get; set; }
        public Guid PageId { get; set; }
    }

    public class AddPageFileWithMetadataBatchCYRIRIO
    {
        public Guid PageId { get; set; }
        public Guid PageFileId { get; set; }
        public Stream FileStream { get; set; }
        /// <summary>
        /// Set on the page together with its file.
        /// </summary>
        public IEnumerable<BatchMetadataParameterValue> MetadataToSet { get; set; }
        public int Version { get; set; }
        public PageFileType PageFileType { get; set; }
        public bool ShouldCloseStream { get; set; }
        public string FileNameHint { get; set; }
        public string MimeTypeHint { get; set; }
    }

    public class AddExternalPageFileWithMetadataBatchCYRIRIO
    {
        public string FileRecordKey { get; set; }
        public Guid PageId { get; set; }
        public Stream FileStream { get; set; }
        /// <summary>
        /// Optional: null means the file is based on no page file.
        /// </summary>
        public Guid? BasedOnPageFileId { get; set; }
        public int Version { get; set; }
        public bool ShouldCloseStream { get; set; }
        public string FileNameHint { get; set; }
        public string MimeTypeHint { get; set; }
    }
}
