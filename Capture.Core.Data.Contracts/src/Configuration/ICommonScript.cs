/*
 * Holds a reusable script block with its id, base id, worker id and active flag.
 */
using System;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Configuration
{
    public interface ICommonScript
    {
        Guid ID { get; set; }
        Guid BaseId { get; set; }
        string Name { get; set; }
        string ScriptBlock { get; set; }
        int WorkerId { get; set; }
        bool Active { get; set; }
    }
}
