/*
 * Holds one log record as plain settable properties: message, level, entry date, numeric code, and
 * the machine, service type, service name and cluster name it concerns, with no behavior of its
 * own.
 */
using System;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Configuration
{
    public class LogEntry : ILogEntry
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
