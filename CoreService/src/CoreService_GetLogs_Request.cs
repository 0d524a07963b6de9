/*
 * Request for log entries between two DateTime bounds, stored as given.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetLogsCommandRequest))]
    public class GetLogsCommandRequest : ICommandRequest
    {
        public GetLogsCommandRequest(DateTime startRange, DateTime endRange)
        {
            StartRange = startRange;
            // No ordering is enforced, so an end earlier than the start is kept. The Kind of each
            // value is preserved without conversion.
            EndRange = endRange;
        }

        public DateTime StartRange;
        public DateTime EndRange;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetLogs;
    }
}
