/*
 * DateTime filter supporting EqualTo, NotEqualTo and the four ordered comparisons; other operators
 * and non-DateTime input give false.
 */
using EVVIVO.Events.Contracts.Domain.Enum;
using System;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryFilterDateTime : IQueryFilterMatch<DateTime>
    {
        public FilterOperator FilterOperator { get; set; }
        public DateTime Value { get; set; }

        public bool MatchesFilter(object obj)
        {
            if (obj is DateTime)
            {
                var dateTime = (DateTime)obj;
                // Compare(Value, input) is negative when Value is earlier, so GreaterThan below
                // holds when the input is later than Value. Compare looks only at ticks, so a UTC
                // and a local value with equal ticks count as equal.
                var result = DateTime.Compare(Value, dateTime);

                if ((FilterOperator == FilterOperator.EqualTo && result == 0) ||
                    (FilterOperator == FilterOperator.NotEqualTo && result != 0) ||
                    (FilterOperator == FilterOperator.GreaterThan && result < 0) ||
                    (FilterOperator == FilterOperator.GreaterThanOrEqualTo && result <= 0) ||
                    (FilterOperator == FilterOperator.LessThan && result > 0) ||
                    (FilterOperator == FilterOperator.LessThanOrEqualTo && result >= 0))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
    }
}
