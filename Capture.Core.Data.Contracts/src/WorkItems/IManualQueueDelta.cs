/*
 * Describes manual queue changes as new items, a HighestID value and a list of Int32 item IDs
 * matching IManualQueueItem.ID.
 */
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IManualQueueDelta
    {
        List<IManualQueueItem> NewItems { get; set; }
        Int32 HighestID { get; set; }
        List<Int32> ItemIDs { get; set; }
    }
}
