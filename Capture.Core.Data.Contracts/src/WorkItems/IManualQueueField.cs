/*
 * Describes one manual queue field by its internal and display names, column index and string
 * value.
 */
using System;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IManualQueueField
    {
        String InternalName { get; set; }
        String DisplayName { get; set; }
        Int32 ColumnIndex { get; set; }
        String Value { get; set; }
    }
}
