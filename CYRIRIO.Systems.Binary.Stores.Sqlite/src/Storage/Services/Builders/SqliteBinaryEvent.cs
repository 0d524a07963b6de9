/*
 * Pairs one SQLite write operation with the grouping event id and type it was recorded under.
 */
using System;
using CYRIRIO.Stores.Sqlite.Storage.Domain;
using CYRIRIO.Systems.Binary.Domain.Builders;

namespace CYRIRIO.Systems.Binary.Stores.Sqlite.Storage.Services.Builders
{
    public class SqliteBinaryEvent : IBinaryStorageOperation
    {
        public string GroupEventType { get; set; }

        public Guid GroupingEventId { get; set; }

        public ISqliteFileWriteOperation Operation { get; set; }
    }
}
