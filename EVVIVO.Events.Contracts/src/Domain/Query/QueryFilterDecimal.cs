/*
 * Decimal filter in which the ordered operators compare the input against Value, while Contains,
 * StartsWith and EndsWith compare the current-culture ToString text of both values. In and
 * non-decimal input give false.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryFilterDecimal : IQueryFilterMatch<decimal>
    {
        public FilterOperator FilterOperator { get; set; }
        public decimal Value { get; set; }

        public bool MatchesFilter(object obj)
        {
            if (obj is decimal)
            {
                // The text operators keep the decimal's scale: in a culture with a dot separator,
                // 12.50m prints as "12.50", so Contains with Value 2.5m matches and EndsWith with
                // Value 50m matches.
                var decimalValue = (decimal)obj;

                // Value is on the left, so GreaterThan holds when Value < input: Value 10 with
                // input 12.5 passes, and input 10 passes only GreaterThanOrEqualTo.
                if ((FilterOperator == FilterOperator.EqualTo && Value == decimalValue) ||
                    (FilterOperator == FilterOperator.NotEqualTo && Value != decimalValue) ||
                    (FilterOperator == FilterOperator.GreaterThan && Value < decimalValue) ||
                    (FilterOperator == FilterOperator.GreaterThanOrEqualTo && Value <= decimalValue) ||
                    (FilterOperator == FilterOperator.LessThan && Value > decimalValue) ||
                    (FilterOperator == FilterOperator.LessThanOrEqualTo && Value >= decimalValue) ||
                    (FilterOperator == FilterOperator.Contains && decimalValue.ToString().Contains(Value.ToString())) ||
                    (FilterOperator == FilterOperator.StartsWith && decimalValue.ToString().StartsWith(Value.ToString())) ||
                    (FilterOperator == FilterOperator.EndsWith && decimalValue.ToString().EndsWith(Value.ToString())))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
