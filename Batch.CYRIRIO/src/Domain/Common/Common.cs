using System;
using CYRIRIO.SystemsLayer.Domain;

namespace Batch.CYRIRIO.Domain.Common
{
    /// <summary>
    /// The location a batch event happens in; its events read the batch's current state and binaries through it.
    /// </summary>
    public class Area
    {
        /// <summary>
        /// Called on every GetContainer call; nothing is cached here.
        /// </summary>
        private readonly Func<Guid, IMAHContainer> _containerOfBatch;

        public Area(Guid locationId, Func<Guid, IMAHContainer> containerOfBatch)
        {
            LocationId = locationId;
            _containerOfBatch = containerOfBatch;
        }

        public Guid LocationId { get; }

        public IMAHContainer GetContainer(Guid batchId)
        {
            return _containerOfBatch(batchId);
        }
    }

    public enum GroupedEventType
    {
        CreateDocument,
        UpdatePage
    }
}

namespace Batch.CYRIRIO.Domain.AggRoots
{
    /// <summary>
    /// The aggregates that batch commands aim at.
    /// </summary>
    public class Batch
    {
    }

    public class Document
    {
    }
}
