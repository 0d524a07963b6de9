/*
 * Top-level set of column filters applied to one object; unlike QueryColumnFilter, only Or selects
 * Any here.
 */
using EVVIVO.Events.Contracts.Domain.Enum;
using System.Collections.Generic;
using System.Linq;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryColumnFilters
    {
        public List<QueryColumnFilter> Filters { get; set; }
        public BinaryOperator CombineOperator { get; set; }

        public QueryColumnFilters()
        {
            Filters = new List<QueryColumnFilter>();
            CombineOperator = BinaryOperator.None;
        }

        public bool MatchesFilter(object obj)
        {
            // An empty set matches every object.
            if (Filters.Count == 0) return true;
            if (CombineOperator == BinaryOperator.Or)
            {
                return Filters.Any(x => x.MatchesFilter(obj));
            }

            // And and the default None both require every column filter to match the same object.
            return Filters.All(x => x.MatchesFilter(obj));
        }
    }
}
