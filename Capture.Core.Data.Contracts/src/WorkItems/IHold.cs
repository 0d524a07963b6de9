/*
 * Describes a hold by its names, a verify script block, a post-hold script block and the TimeSpan
 * between verifications.
 */
using Capture.Core.Data.Contracts.Access;
using System;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IHold
    {
        Guid Id { get; set; }
        string Name { get; set; }
        string DisplayName { get; set; }
        string VerifyHoldScriptBlock { get; set; }
        string PostHoldScriptBlock { get; set; }
        TimeSpan HoldVerifyInterval { get; set; }
    }
}
