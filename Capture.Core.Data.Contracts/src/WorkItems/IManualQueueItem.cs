/*
 * Describes one manual queue entry with its Int32 ID, item and activity ids, entry date, optional
 * user, identity token allowlist and display text, plus a way to add display fields by index.
 */
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IManualQueueItem
    {
        Int32 ID { get; set; }
        Guid ItemID { get; set; }
        Guid ActivityDefinitionId { get; set; }
        Guid ActivityId { get; set; }
        DateTime EntryDate { get; set; }
        Int32? UserID { get; set; }
        String UserToken { get; set; }
        List<String> IdentityTokenAllowlist { get; set; }
        String Display { get; set; }

        void AddDisplayField(Int32 index, Object value, String type);
    }
}
