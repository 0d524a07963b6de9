/*
 * Attaches a two-level string dictionary to a parent item identified by its Guid and WorkItemType,
 * where the outer key selects an inner key/value map.
 */
using Capture.Core.Data.Contracts.Configuration;
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IMetadata
    {
        Guid ParentItemId { get; set; }
        WorkItemType ParentWorkItemType { get; set; }
        IDictionary<String, IDictionary<String, String>> Items { get; set; }
    }
}
