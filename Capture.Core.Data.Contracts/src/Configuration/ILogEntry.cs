/*
 * Carries one log record: message, level, code, entry time, and the machine, service and cluster
 * it names, in the shape taken by ICoreDB.InsertLog and returned by GetLogEntries.
 */
using Capture.Core.Data.Contracts.Management;
using System;

namespace Capture.Core.Data.Contracts.Configuration
{
    public interface ILogEntry
    {
        int Id { get; set; }

        string Message { get; set; }

        DateTime EntryDate { get; set; }

        string Level { get; set; }

        string MachineName { get; set; }

        string ServiceType { get; set; }

        string ServiceName { get; set; }

        int Code { get; set; }

        string Cluster { get; set; }
    }
}
