/*
 * Paged result with string-valued rows, returned by the synchronous ReadEvents overloads.
 */
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryResult
    {
        public List<QueryResultRow> Results { get; set; }
        public int Page { get; set; }
        public int MaxPages { get; set; }
        public int TotalResultCount { get; set; }
    }
}
