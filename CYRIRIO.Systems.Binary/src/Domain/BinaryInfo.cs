using System;

namespace CYRIRIO.Systems.Binary.Domain
{
    /// <summary>
    /// Metadata record for one binary. FetchBinaryStrategyId picks the fetch strategy and
    /// FetchBinaryStrategyParameters holds that strategy's encoded settings.
    /// </summary>
    public class BinaryInfo
    {
        public string Hash { get; set; }

        /// <summary>
        /// The main identifier of the object (note BinaryInfo is part of an event sourcing implementation, and there may be multiple events referring to the same main entity.
        /// </summary>
        public Guid Identifier { get; set; }

        /// <summary>
        /// Fetching strategy identifier
        /// </summary>
        public string FetchBinaryStrategyId { get; set; }

        /// <summary>
        /// Fetching strategy parameters
        /// </summary>
        public string FetchBinaryStrategyParameters { get; set; }

        public Guid GroupingEventId { get; set; }
        public string GroupEventType { get; set; }
        public DateTime Created { get; set; }

        public string MimeTypeHint { get; set; }

        public string FileNameHint { get; set; }

        /// <summary>
        /// Nullable because the web-client helper never sets it; the file-system and blob helpers
        /// do.
        /// </summary>
        public long? LengthHint { get; set; }
        public string HashStrategyId { get; set; }
    }
}
