/*
 * Node type names and property keys shared by the builders that write audit nodes and the
 * extensions that read them back. A value only round-trips when the writer and the reader use the
 * same key.
 */
namespace Audit.CYRIRIO.Utilities.Projections
{
    public static class Constants
    {
        public const string MetadataBucketKey = "Audit_MetadataBucket_Key";
        public static class Audit
        {
            public const string NodeType = "AUDIT";
        }
        public static class AuditEntry
        {
            public const string NodeType = "AUDITENTRY"; 
            /// <summary>
            /// Keys for properties on entry nodes; Key_AuditHash is the value RollBackAsync matches
            /// rollbackToHash against.
            /// </summary>
            public const string Key_AuditName = "Key_AuditName";
            public const string Key_AuditCategory = "Key_AuditCategory";
            public const string Key_AuditEntryDate = "Key_AuditEntryDate";
            public const string Key_AuditDescription = "Key_AuditDescription";
            public const string Key_AuditHash = "Key_AuditHash";
            public const string Key_AuditOccurred = "Key_AuditOccurred";
        }
        public static class AuditEntryMetadata
        {
            public const string NodeType = "AUDITENTRYMETADATA";
        }
        public static class RollbackEntry
        {
            public const string NodeType = "ROLLBACKENTRY";
            public const string Key_RollbackName = "Key_RollbackName";
            public const string Key_RollbackDescription = "Key_RollbackDescription";
            /// <summary>
            /// Holds the encoded event bytes that AddRollbackEntryNode stores.
            /// </summary>
            public const string Key_HistoryUnwound = "Key_HistoryUnwound";
            /// <summary>
            /// Set from the hash returned by the rollback call.
            /// </summary>
            public const string Key_PrecedingHash = "Key_PrecedingHash";
            public const string Key_RollbackEntryDate = "Key_RollbackEntryDate";
        }

    }
}
