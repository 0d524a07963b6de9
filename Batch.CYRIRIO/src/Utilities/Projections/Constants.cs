/*
 * String constants for the batch projection: each nested class groups one node kind's type tag,
 * its metadata tag where one exists, and its key names. Several kinds share identical key strings,
 * such as "Key_LocationHash", so a key's text alone does not say which node kind it belongs to.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Batch.CYRIRIO.Utilities.Projections
{
    public static class Constants
    {
        /// <summary>
        /// These two constants sit outside the nested classes, so they are not tied to any single
        /// node kind.
        /// </summary>
        public const string MetadataBucketKey = "MetadataBucket_Key";
        public const string ExternalMetadataBucket = "ExternalMetadata";

        public static class Batch
        {
            /// <summary>
            /// Metadata tags append "_METADATA" to the base tag, and Document, DocumentFile, Page
            /// and PageFile follow the same pattern; BatchFile and BatchFiles have no metadata tag
            /// here.
            /// </summary>
            public const string NodeType = "BATCH";
            public const string NodeType_Metadata = "BATCH_METADATA";
            public const string Key_BatchName = "Key_BatchName"; 
            public const string Key_Version = "Key_Version";  
            /// <summary>
            /// As a const, the value 2 is copied into each calling assembly at compile time, so
            /// changing it only reaches code rebuilt against this file.
            /// </summary>
            public const int CurrentBatchSchemaVersion = 2;
        }

        public static class BatchFile
        {
            public const string NodeType = "BATCHFILE";

            public const string Key_LocationHash = "Key_LocationHash";
            public const string Key_FileName = "Key_FileName";
            public const string Key_Extension = "Key_Extension";
            public const string Key_FileSize = "Key_FileSize";
            public const string Key_FetchStrategy = "Key_FetchStrategy";
            /// <summary>
            /// The constant name says Parameters but the stored text is "Key_FetchParams", and
            /// File.Key_FetchParameters repeats that same text; string comparisons must use the
            /// value.
            /// </summary>
            public const string Key_FetchParameters = "Key_FetchParams";
            public const string Key_MimeType = "Key_MimeType";
            public const string Key_HashStrategy = "Key_HashStrategy";
            public const string Key_BinaryInfoIdentifier = "Key_BinaryInfoIdentifier";
        }

        public static class BatchFiles
        {
            public const string NodeType = "BATCHFILES";
        }

        public static class Document
        {
            public const string NodeType = "DOCUMENT";
            public const string NodeType_Metadata = "DOCUMENT_METADATA";
            public const string Key_Index = "Key_Index";
            /// <summary>
            /// Unlike the other keys, this value is lower case with underscores and has no "Key_"
            /// prefix, so code comparing by string must use it exactly.
            /// </summary>
            public const string Key_DocumentStuctureChanged = "document_structure_changed";
        }

        public static class DocumentFile
        {
            public const string NodeType = "DOCUMENTFILE";
            public const string NodeType_Metadata = "DOCUMENTFILE_METADATA";
            public const string Key_LocationHash = "Key_LocationHash";
            public const string Key_BinaryInfoIdentifier = "Key_BinaryInfoIdentifier";
            public const string Key_FileName = "Key_FileName";
            public const string Key_Extension = "Key_Extension";
            public const string Key_DocumentFileType = "Key_DocumentFileType";
        }

        /// <summary>
        /// File has no NodeType, and its nine keys repeat BatchFile's values one for one.
        /// </summary>
        public static class File
        {
            public const string Key_LocationHash = "Key_LocationHash";
            public const string Key_FileName = "Key_FileName";
            public const string Key_Extension = "Key_Extension";
            public const string Key_FileSize = "Key_FileSize";
            public const string Key_FetchStrategy = "Key_FetchStrategy";
            public const string Key_FetchParameters = "Key_FetchParams";
            public const string Key_MimeType = "Key_MimeType";
            public const string Key_HashStrategy = "Key_HashStrategy";
            public const string Key_BinaryInfoIdentifier = "Key_BinaryInfoIdentifier";
        }

        public static class Page
        {
            public const string NodeType = "PAGE";
            public const string NodeType_Metadata = "PAGE_METADATA";
            public const string Key_Index = "Key_Index";
            public const string Key_OriginFileName = "Key_OriginFileName";
        }

        public static class PageFile
        {
            public const string NodeType = "PAGEFILE";
            public const string NodeType_Metadata = "PAGEFILE_METADATA";
            /// <summary>
            /// These two keys carry a PageFile prefix, while the location, binary and name keys
            /// below reuse strings shared with other file kinds.
            /// </summary>
            public const string Key_PageFileSize = "Key_PageFileSize";
            public const string Key_PageFileType = "Key_PageFileType";
            public const string Key_LocationHash = "Key_LocationHash";
            public const string Key_BinaryInfoIdentifier = "Key_BinaryInfoIdentifier";
            public const string Key_FileName = "Key_FileName";
            public const string Key_Extension = "Key_Extension";
        }
    }
}
