/*
 * Plain container for one log record: its message, time, level, source machine, service and
 * cluster, plus a numeric code. It has no conversion logic.
 */
using System;

namespace Capture.Core.Data.Api.Configuration
{
    public class LogEntry
    {
        public int Id { get; set; }

        public string Message { get; set; }

        public DateTime EntryDate { get; set; }

        public string Level { get; set; }

        public string MachineName { get; set; }

        public string ServiceType { get; set; }

        public string ServiceName { get; set; }

        public int Code { get; set; }
        
        public string Cluster { get; set; }
    }
}
