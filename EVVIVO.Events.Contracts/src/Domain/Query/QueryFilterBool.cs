/*
 * Boolean filter that honours only EqualTo and NotEqualTo.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryFilterBool : IQueryFilterMatch<bool>
    {
        public FilterOperator FilterOperator { get; set; }
        public bool Value { get; set; }

        public bool MatchesFilter(object obj)
        {
            if (obj is bool)
            {
                var boolValue = (bool)obj;
                // Example: Value true with NotEqualTo matches input false; any other operator
                // never matches.
                return (FilterOperator == FilterOperator.NotEqualTo && Value != boolValue)||
                    (FilterOperator == FilterOperator.EqualTo && Value == boolValue);
            }

            // Null and non-bool input never match.
            return false;
        }
    }
}
