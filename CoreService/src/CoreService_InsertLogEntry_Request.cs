/*
 * Carries one log entry to insert: its date, its level and message as text, the machine, service
 * name and service type that produced it, a numeric code and a cluster name. All are copied
 * without checks.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(InsertLogEntryCommandRequest))]
    public class InsertLogEntryCommandRequest : ICommandRequest
    {
        public InsertLogEntryCommandRequest(DateTime entryDate, string level, string message, string machineName, string serviceName, string serviceType, int code, string cluster)
        {
            EntryDate = entryDate;
            // Level is a plain string here, not an enum, so any text, including null, is passed
            // along.
            Level = level;
            Message = message;
            MachineName = machineName;
            ServiceName = serviceName;
            ServiceType = serviceType;
            Code = code;
            Cluster = cluster;
        }

        public DateTime EntryDate;
        public string Level;
        public string Message;
        public string MachineName;
        public string ServiceName;
        public string ServiceType;
        public int Code;
        public string Cluster;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.InsertLogEntry;
    }
}
