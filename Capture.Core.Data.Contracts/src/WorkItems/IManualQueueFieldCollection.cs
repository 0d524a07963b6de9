/*
 * Exposes fields as SqlDataRecord rows, the shape ADO.NET accepts for table-valued parameters.
 */
using Microsoft.SqlServer.Server;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IManualQueueFieldCollection
    {
        IEnumerable<SqlDataRecord> GetRecords();
    }
}
