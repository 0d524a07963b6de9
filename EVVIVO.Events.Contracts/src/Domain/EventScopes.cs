/*
 * Lower-case string constants used as event scope segments, grouped into actions, common subjects
 * and services. Scopes reach IEventRouter.WriteEvent as plain strings, and ScopeFilterTrie matches
 * them in order through Dictionary lookups that are case-sensitive, so allowlist entries must
 * spell these values exactly.
 */
using System;

namespace EVVIVO.Events.Contracts.Domain
{
    public static class EventScopes
    {
        /// <summary>
        /// Same string as EventPropertyKeys.Exception.
        /// </summary>
        public const string Exception = "exception";

        public static class Actions
        {
            public const string Add = "add";
            public const string Update = "update";
            public const string Remove = "remove";
            public const string Start = "start";
            public const string Stop = "stop";
            public const string Error = "error";
        }

        public static class Common
        {
            public const string WorkItem = "workitem";
            public const string Job = "job";
            public const string Configuration = "configuration";
            public const string Logging = "logging";
            public const string Consumption = "consumption";
        }

        public static class Services
        {
            public const string Apps = "apps";
            public const string Management = "management";

            public const string Processing = "processing";
            public const string Repository = "repository";
            public const string Batch = "batch";
            /// <summary>
            /// Camel-cased, unlike the other values, so an allowlist entry must use this exact
            /// capitalisation to match it.
            /// </summary>
            public const string BotServices = "botServices";

            public const string Custom = "custom";
        }
    }
}
