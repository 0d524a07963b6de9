/*
 * Turns a text activity type into the ActivityType enum. It accepts a full name or its one-letter
 * form in any letter case.
 */
using System;
using Capture.Core.Data.Api.Configuration;
using ActivityType = Capture.Core.Data.Contracts.Configuration.ActivityType;

namespace Capture.Core.Data.Configuration
{
    public class ActivityTypeHelper
    {
        public static ActivityType Parse(string activityType)
        {
            // Lowercasing first means "Manual", "M" and "m" all give Manual. A null argument
            // throws at ToLower before the switch runs.
            switch (activityType.ToLower())
            {
                case "a":
                case "action":
                    return ActivityType.Action;
                case "m":
                case "manual":
                    return ActivityType.Manual;
                case "b":
                case "breakout":
                    return ActivityType.Breakout;
                case "s":
                case "switch":
                    return ActivityType.Switch;
                case "t":
                case "terminal":
                    return ActivityType.Terminal;
                // An empty string gets its own message. Any other unknown text, such as "x", gets
                // the unsupported-type message.
                case "":
                    throw new Exception($"Activity type was not specified");
                default:
                    throw new Exception($"Activity type '{activityType}' is not supported");
            }
        }
    }
}
