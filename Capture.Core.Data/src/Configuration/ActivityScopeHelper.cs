/*
 * Maps a scope name to an ActivityScope value, ignoring letter case, and throws for an empty or
 * unrecognized name.
 */
using Capture.Core.Data.Contracts.Configuration;
using System;

namespace Capture.Core.Data.Configuration
{
    public class ActivityScopeHelper
    {
        public static ActivityScope Parse(string name)
        {
            switch (name.ToLower())
            {
                case "action":
                    return ActivityScope.Action;
                case "activity":
                    return ActivityScope.Activity;
                case "default":
                    return ActivityScope.Default;
                // An empty name gets its own message. A null name never gets here, because ToLower
                // on null throws first.
                case "":
                    throw new Exception("Activity Scope was not specified");
                default:
                    throw new Exception($"Activity Scope '{name}' is not supported");
            }
        }
    }
}
