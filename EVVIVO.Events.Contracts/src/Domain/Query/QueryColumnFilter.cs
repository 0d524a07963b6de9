/*
 * Groups typed filters for one named column and decides whether a single value passes them.
 * MatchesFilter hands the same object to every filter in all five lists. Each typed filter returns
 * false for a value of another type, so under And a value passes only when every filter present is
 * of its own type and matches. QueryColumnFilters combines several of these objects.
 */
using EVVIVO.Events.Contracts.Domain.Enum;
using System.Collections.Generic;
using System.Linq;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryColumnFilter
    {
        public QueryColumnFilter()
        {
            // None is not And, so a column filter left at its defaults takes the Any branch at the
            // end of MatchesFilter.
            CombineOperator = BinaryOperator.None;
            BoolFilters = new List<QueryFilterBool>();
            DateTimeFilters = new List<QueryFilterDateTime>();
            DecimalFilters = new List<QueryFilterDecimal>();
            IntFilters = new List<QueryFilterInt>();
            StringFilters = new List<QueryFilterString>();
        }

        public string ColumnName { get; set; }
        public BinaryOperator CombineOperator { get; set; }

        public IList<QueryFilterBool> BoolFilters { get; set; }
        public IList<QueryFilterDateTime> DateTimeFilters { get; set; }
        public IList<QueryFilterDecimal> DecimalFilters { get; set; }
        public IList<QueryFilterInt> IntFilters { get; set; }
        public IList<QueryFilterString> StringFilters { get; set; }

        public bool MatchesFilter(object obj)
        {
            // With no filters at all, every value passes, including null.
            if (BoolFilters.Count == 0 &&
                DateTimeFilters.Count == 0 &&
                DecimalFilters.Count == 0 &&
                IntFilters.Count == 0 &&
                StringFilters.Count == 0)
            {
                return true;
            }

            // Every filter in every list must match; All on an empty list is true, so empty lists
            // do not block. Example: IntFilters {GreaterThan 5, LessThan 10} pass 7 but fail 12,
            // because 10 > 12 is false.
            if (CombineOperator == BinaryOperator.And)
            {
                return BoolFilters.All(x => x.MatchesFilter(obj)) &&
                    DateTimeFilters.All(x => x.MatchesFilter(obj)) &&
                    DecimalFilters.All(x => x.MatchesFilter(obj)) &&
                    IntFilters.All(x => x.MatchesFilter(obj)) &&
                    StringFilters.All(x => x.MatchesFilter(obj));
            }

            // Reached for both Or and None: one matching filter in any list is enough, so the same
            // two int filters accept 12 because 5 < 12.
            return BoolFilters.Any(x => x.MatchesFilter(obj)) ||
                    DateTimeFilters.Any(x => x.MatchesFilter(obj)) ||
                    DecimalFilters.Any(x => x.MatchesFilter(obj)) ||
                    IntFilters.Any(x => x.MatchesFilter(obj)) ||
                    StringFilters.Any(x => x.MatchesFilter(obj));
        }
    }
}
