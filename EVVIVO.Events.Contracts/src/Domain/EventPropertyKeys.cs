/*
 * Shared property-key names; the exception key has the same string as EventScopes.Exception.
 */
using System;

namespace EVVIVO.Events.Contracts.Domain
{
    public static class EventPropertyKeys
    {
        public const string Exception = "exception";
    }
}
