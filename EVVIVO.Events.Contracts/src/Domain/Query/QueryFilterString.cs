/*
 * Case-insensitive string filter using current-culture comparison; it supports EqualTo,
 * NotEqualTo, Contains, StartsWith and EndsWith, while the ordered operators, In and non-string
 * input give false.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryFilterString : IQueryFilterMatch<string>
    {
        public FilterOperator FilterOperator { get; set; }
        public string Value { get; set; }

        public bool MatchesFilter(object obj)
        {
            if (obj is string)
            {
                var stringValue = (string)obj;

                // Example: input "ERROR: disk" matches StartsWith with Value "error". With a null
                // Value, EqualTo and NotEqualTo still evaluate through string.Equals, but IndexOf,
                // StartsWith and EndsWith throw ArgumentNullException.
                if ((FilterOperator == FilterOperator.EqualTo && string.Equals(Value, stringValue, System.StringComparison.CurrentCultureIgnoreCase)) ||
                    (FilterOperator == FilterOperator.NotEqualTo && !string.Equals(Value, stringValue, System.StringComparison.CurrentCultureIgnoreCase)) ||
                    (FilterOperator == FilterOperator.Contains && stringValue.IndexOf(Value, System.StringComparison.CurrentCultureIgnoreCase) >= 0) ||
                    (FilterOperator == FilterOperator.StartsWith && stringValue.StartsWith(Value, System.StringComparison.CurrentCultureIgnoreCase)) ||
                    (FilterOperator == FilterOperator.EndsWith && stringValue.EndsWith(Value, System.StringComparison.CurrentCultureIgnoreCase)))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
