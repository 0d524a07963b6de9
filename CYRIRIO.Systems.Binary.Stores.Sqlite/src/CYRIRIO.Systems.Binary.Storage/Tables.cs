/*
 * Holds the SQLite table and column names used by the binary store, and derives from each
 * bracketed column name its `$`-prefixed parameter name and its bare result-column name. Two
 * tables are described: `[Binary]`, which holds content in numbered chunks per hash, and
 * `[BinaryInfo]`, which holds one metadata row per identifier. The `LIST_COLUMNS` and
 * `LIST_PARAMETERS` strings are built from the same `ALL` array. Because of this, an INSERT that
 * pairs them always lines up column to parameter in the same order.
 */
using System;

namespace CYRIRIO.Systems.Binary.Storage
{
    public static class Tables
    {
        /// <summary>
        /// Makes a command parameter name by turning the opening bracket into `$` and dropping the
        /// closing one, for example "[Hash]" becomes "$Hash". Applied to a comma-joined list, it
        /// converts every entry at once.
        /// </summary>
        public static string _ToParameter(this string colname)
        {
            return colname.Replace("[", "$").Replace("]", "");
        }

        /// <summary>
        /// Strips both brackets so the name matches what a data reader reports for the column, for
        /// example "[Chunk]" becomes "Chunk".
        /// </summary>
        public static string _ToResultColumn(this string colname)
        {
            return colname.Replace("[", "").Replace("]", "");
        }

        public static class Binary
        {
            /// <summary>
            /// The table name and the `Columns.Binary` column name are the same string, "[Binary]".
            /// </summary>
            public const string Name = "[Binary]";
            public const string Name_WithoutBrackets = "Binary";

            public static class Columns
            {
                public const string Hash = "[Hash]";
                public const string Id = "[Id]";
                public const string Binary = "[Binary]";
                public const string Binary_WithoutBrackets = "Binary";
                public const string Chunk = "[Chunk]";

                /// <summary>
                /// `Id` is left out, so statements built from this list never set the integer
                /// primary key. SQLite assigns it instead.
                /// </summary>
                public static readonly string[] ALL = new[] { Hash, Binary, Chunk };
            }
            public static class Parameters
            {
                public static readonly string Hash = Columns.Hash._ToParameter();
                public static readonly string Binary = Columns.Binary._ToParameter();
                public static readonly string Chunk = Columns.Chunk._ToParameter();
            }
            public static class ResultColumn
            {
                public static readonly string Hash = Columns.Hash._ToResultColumn();
                public static readonly string Binary = Columns.Binary._ToResultColumn();
                public static readonly string Chunk = Columns.Chunk._ToResultColumn();
                public static readonly string Id = Columns.Id._ToResultColumn();
            }

            /// <summary>
            /// The result is "[Hash], [Binary], [Chunk]", in the order of `ALL`.
            /// </summary>
            public static readonly string LIST_COLUMNS = string.Join(", ", Tables.Binary.Columns.ALL);
            /// <summary>
            /// Converts the whole joined list in one pass, giving "$Hash, $Binary, $Chunk", which
            /// stays positionally aligned with `LIST_COLUMNS`.
            /// </summary>
            public static readonly string LIST_PARAMETERS = Tables._ToParameter(LIST_COLUMNS);
        }

        public static class BinaryInfoTable
        {
            public const string Name = "[BinaryInfo]";
            public static class Columns
            {
                public const string Hash = "[Hash]";
                public const string HashStrategyId = "[HashStrategyId]";
                public const string FetchBinaryStrategyId = "[FetchBinaryStrategyId]";
                public const string Created = "[Created]";
                public const string Identifier = "[Identifier]";
                public const string LengthHint = "[LengthHint]";
                public const string MIMETypeHint = "[MIMETypeHint]";
                public const string FileNameHint = "[FileNameHint]";
                public const string FetchBinaryStrategyParameters = "[FetchBinaryStrategyParameters]";
                public const string GroupingEventId = "[GroupingEventId]";
                public const string GroupEventType = "[GroupEventType]";

                /// <summary>
                /// The order here differs from the declaration order above. Both `LIST_COLUMNS` and
                /// `LIST_PARAMETERS` follow this order, so they still match each other.
                /// </summary>
                public static readonly string[] ALL = new[]
                {
                    Hash, HashStrategyId, FetchBinaryStrategyId, FetchBinaryStrategyParameters, Created, Identifier, LengthHint, MIMETypeHint, FileNameHint, GroupEventType, GroupingEventId
                };
            }
            public static class ResultColumn
            {
                public static readonly string Hash = Columns.Hash._ToResultColumn();
                public static readonly string HashStrategyId = Columns.HashStrategyId._ToResultColumn();
                public static readonly string Created = Columns.Created._ToResultColumn();
                /// <summary>
                /// Exposed as `Length` but reads the `[LengthHint]` column, so the result name is
                /// "LengthHint".
                /// </summary>
                public static readonly string Length = Columns.LengthHint._ToResultColumn();
                public static readonly string Identifier = Columns.Identifier._ToResultColumn();
                public static readonly string MIMETypeHint = Columns.MIMETypeHint._ToResultColumn();
                public static readonly string FileNameHint = Columns.FileNameHint._ToResultColumn();
                public static readonly string FetchBinaryStrategyParameters = Columns.FetchBinaryStrategyParameters._ToResultColumn();
                public static readonly string FetchBinaryStrategyId = Columns.FetchBinaryStrategyId._ToResultColumn();
                public static readonly string GroupingEventId = Columns.GroupingEventId._ToResultColumn();
                public static readonly string GroupEventType = Columns.GroupEventType._ToResultColumn();
            }

            public static readonly string LIST_COLUMNS = string.Join(", ", Tables.BinaryInfoTable.Columns.ALL);
            /// <summary>
            /// Gives "$Hash, $HashStrategyId, $FetchBinaryStrategyId, …", positionally matching
            /// `LIST_COLUMNS`.
            /// </summary>
            public static readonly string LIST_PARAMETERS = Tables._ToParameter(LIST_COLUMNS);
            public static class Parameters
            {
                public static readonly string Hash = Columns.Hash._ToParameter();
                public static readonly string HashStrategyId = Columns.HashStrategyId._ToParameter();
                public static readonly string Created = Columns.Created._ToParameter();
                /// <summary>
                /// Named `Length` but derived from `[LengthHint]`, so its value is "$LengthHint".
                /// </summary>
                public static readonly string Length = Columns.LengthHint._ToParameter();
                public static readonly string Identifier = Columns.Identifier._ToParameter();
                public static readonly string MIMETypeHint = Columns.MIMETypeHint._ToParameter();
                public static readonly string FileNameHint = Columns.FileNameHint._ToParameter();
                public static readonly string FetchBinaryStrategyParameters = Columns.FetchBinaryStrategyParameters._ToParameter();
                public static readonly string FetchBinaryStrategyId = Columns.FetchBinaryStrategyId._ToParameter();
                public static readonly string GroupingEventId = Columns.GroupingEventId._ToParameter();
                public static readonly string GroupEventType = Columns.GroupEventType._ToParameter();
            }
        }
    }
}
