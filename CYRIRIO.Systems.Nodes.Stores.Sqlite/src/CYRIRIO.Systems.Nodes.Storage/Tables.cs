namespace CYRIRIO.Systems.Nodes.Storage
{
    public static class Tables
    {
        /// <summary>
        /// Turns a bracketed name into a parameter name, so "[Hash]" becomes "$Hash". Applied to a
        /// whole list it changes every entry, so "[A], [B]" becomes "$A, $B".
        /// </summary>
        private static string _ToParameter(this string colname)
        {
            return colname.Replace("[", "$").Replace("]", "");
        }
        private static string _ToResultColumn(this string colname)
        {
            return colname.Replace("[", "").Replace("]", "");
        }

        public static class NodeStateCache
        {
            public const string Name = "[NodeStateCache]";
            /// <summary>
            /// Written into the Version column of each cached row; the column added to older tables
            /// by the versioning operation also defaults to 1.
            /// </summary>
            public const int VERSION = 1;

            /// <summary>
            /// Static field initializers run in textual order, so LIST_COLUMNS must stay above
            /// LIST_PARAMETERS. If it were moved below, it would still be null when _ToParameter
            /// reads it, and the type initializer would throw.
            /// </summary>
            public static readonly string LIST_COLUMNS = string.Join(", ", Columns.ALL);
            public static readonly string LIST_PARAMETERS = LIST_COLUMNS._ToParameter();

            public static class Columns
            {
                public const string JSONSerializedState = "[JSONSerializedState]";
                public const string SerializedState = "[SerializedState]";
                public const string NodeStateHash = "[NodeStateHash]";
                public const string EventIndex = "[EventIndex]";
                public const string Version = "[Version]";

                /// <summary>
                /// The order here sets the order of both LIST_COLUMNS and LIST_PARAMETERS. Every
                /// name listed needs a matching command parameter in any INSERT built from those
                /// lists.
                /// </summary>
                public static readonly string[] ALL = { SerializedState, EventIndex, NodeStateHash, JSONSerializedState, Version };
            }
            public static class Parameters
            {
                public static readonly string JSONSerializedState = "[JSONSerializedState]"._ToParameter();
                public static readonly string SerializedState = "[SerializedState]"._ToParameter();
                public static readonly string NodeStateHash = "[NodeStateHash]"._ToParameter();
                public static readonly string EventIndex = "[EventIndex]"._ToParameter();
                public static readonly string Version = "[Version]"._ToParameter();
            }
            public static class ResultColumn
            {
                public static readonly string JSONSerializedState = "[JSONSerializedState]"._ToResultColumn();
                public static readonly string SerializedState = "[SerializedState]"._ToResultColumn();
                public static readonly string NodeStateHash = "[NodeStateHash]"._ToResultColumn();
                public static readonly string EventIndex = "[EventIndex]"._ToResultColumn();
                public static readonly string Version = "[Version]"._ToResultColumn();
            }
        }

        public static class NodeEvents
        {
            public const string Name = "[NodeEvents]";

            public static readonly string LIST_COLUMNS = string.Join(", ", Columns.ALL);
            public static readonly string LIST_PARAMETERS = LIST_COLUMNS._ToParameter();

            public static class Columns
            {
                public const string EventIndex = "[EventIndex]";
                public const string Occurred = "[Occurred]";
                public const string EventType = "[EventType]";
                public const string EventParameters = "[EventParameters]";
                public const string GroupingEventId = "[GroupingEventId]";
                public const string GroupEventType = "[GroupEventType]";
                public const string Hash = "[Hash]";

                /// <summary>
                /// Every column listed is filled by the event insert operations and read back by
                /// the last-event query, so adding one here needs a matching parameter in both
                /// inserts.
                /// </summary>
                public static readonly string[] ALL = { EventIndex, Occurred, EventType, EventParameters, GroupingEventId, GroupEventType, Hash };
            }

            public static class Parameters
            {
                public static readonly string EventIndex = "[EventIndex]"._ToParameter();
                public static readonly string Occurred = "[Occurred]"._ToParameter();
                public static readonly string EventType = "[EventType]"._ToParameter();
                public static readonly string EventParameters = "[EventParameters]"._ToParameter();
                public static readonly string GroupingEventId = "[GroupingEventId]"._ToParameter();
                public static readonly string GroupEventType = "[GroupEventType]"._ToParameter();
                public static readonly string Hash = "[Hash]"._ToParameter();
            }
            public static class ResultColumn
            {
                public static readonly string EventIndex = "[EventIndex]"._ToResultColumn();
                public static readonly string Occurred = "[Occurred]"._ToResultColumn();
                public static readonly string EventType = "[EventType]"._ToResultColumn();
                public static readonly string EventParameters = "[EventParameters]"._ToResultColumn();
                public static readonly string GroupingEventId = "[GroupingEventId]"._ToResultColumn();
                public static readonly string GroupEventType = "[GroupEventType]"._ToResultColumn();
                public static readonly string Hash = "[Hash]"._ToResultColumn();
            }
        }
    }
}
