/*
 * Integer filter in which the ordered operators compare the input against Value, while Contains,
 * StartsWith and EndsWith match the decimal digits as text. In and non-int input give false; a
 * boxed long or short is not an int, so it never matches.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryFilterInt : IQueryFilterMatch<int>
    {
        public FilterOperator FilterOperator { get; set; }
        public int Value { get; set; }

        public bool MatchesFilter(object obj)
        {
            if (obj is int)
            {
                var intValue = (int)obj;

                // Example: Contains with Value 23 matches input 1234, StartsWith with Value -1
                // matches -15 through the sign character, and LessThan with Value 0 matches -5
                // because 0 > -5.
                if ((FilterOperator == FilterOperator.EqualTo && Value == intValue) ||
                    (FilterOperator == FilterOperator.NotEqualTo && Value != intValue) ||
                    (FilterOperator == FilterOperator.GreaterThan && Value < intValue) ||
                    (FilterOperator == FilterOperator.GreaterThanOrEqualTo && Value <= intValue) ||
                    (FilterOperator == FilterOperator.LessThan && Value > intValue) ||
                    (FilterOperator == FilterOperator.LessThanOrEqualTo && Value >= intValue) ||
                    (FilterOperator == FilterOperator.Contains && intValue.ToString().Contains(Value.ToString())) ||
                    (FilterOperator == FilterOperator.StartsWith && intValue.ToString().StartsWith(Value.ToString())) ||
                    (FilterOperator == FilterOperator.EndsWith && intValue.ToString().EndsWith(Value.ToString())))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
