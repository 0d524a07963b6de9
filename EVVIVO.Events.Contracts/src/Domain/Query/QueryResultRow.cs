/*
 * One row of a QueryResult: string properties, scope list and timestamp.
 */
using System;
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts.Domain.Query
{
    public class QueryResultRow
    {
        public Dictionary<string, string> Properties { get; set; }
        public List<string> Scope { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
