/*
 * Plain data holder for a hold: its id, names, the verify and post-hold script text, and the
 * interval between verifications.
 */
using System;

namespace Capture.Core.Data.WorkItems
{
    public class Hold : Contracts.WorkItems.IHold
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string VerifyHoldScriptBlock { get; set; }

        public string PostHoldScriptBlock { get; set; }

        public TimeSpan HoldVerifyInterval { get; set; }
    }
}
