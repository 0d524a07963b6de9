/*
 * String keys for stored event-provider configuration: scope and entry keys, plus the provider
 * type names and Cosmos DB API type names as plain strings.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain
{
    public static class PersistenceKeys
    {
        public const string SubscriptionIdScopeKey = "general";
        public const string EventsScopeKey = "events";

        public const string EventProviderTypeEntryKey = "EventProviderType";

        public const string PrimaryEventProviderSettingsEntryKey = "PrimaryEventProviderSettings";
        public const string EventProviderSettingsScopeKeySuffix = "_EventProviderSettings";

        /// <summary>
        /// API type names as strings; AllSupported sits beside SQL and MongoDB as a third value.
        /// </summary>
        public static class CosmosDBAPITypes
        {
            public const string SQL = "SQL";
            public const string MongoDB = "MongoDB";
            public const string AllSupported = "AllSupported";
        }

        /// <summary>
        /// Provider type names; each value matches its constant name.
        /// </summary>
        public static class EventProviderTypes
        {
            public const string CosmosDB = "CosmosDB";
            public const string LiteDB = "LiteDB";
            public const string ApplicationInsights = "ApplicationInsights";
        }
    }
}
