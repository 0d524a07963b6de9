/*
 * One typed filter: operator, comparison value, and a test on untyped input.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public interface IQueryFilterMatch<T>
    {
        FilterOperator FilterOperator { get; set; }
        T Value { get; set; }
        bool MatchesFilter(object obj);
    }
}
