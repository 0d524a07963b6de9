/*
 * Manages named ScopeFilterConfiguration entries by identifier and answers whether that identifier
 * may write events carrying the given scopes. The Try methods report success as a bool.
 */
using EVVIVO.Events.Contracts.Domain;
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts
{
    public interface IEventFilterService
    {
        List<ScopeFilterConfiguration> GetScopeFilters();
        ScopeFilterConfiguration GetScopeFilterConfiguration(string identifier);
        bool TryUpsertScopeFilter(string identifier, ScopeFilterConfiguration configuration);
        bool TryRemoveScopeFilter(string identifier);
        bool CanWrite(string identifier, List<string> scopes);
    }
}
