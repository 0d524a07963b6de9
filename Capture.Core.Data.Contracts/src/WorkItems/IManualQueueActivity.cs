/*
 * Pairs the column definitions of a manual queue with its list of items.
 */
using Capture.Core.Data.Contracts.Configuration;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IManualQueueActivity
    {
        List<IManualQueueColumn> Columns { get; set; }
        List<IManualQueueItem> Items { get; set; }
    }
}
