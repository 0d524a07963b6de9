/*
 * Request for the GetManualQueueDelta command carrying a single int, HighestId, stored as passed.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetManualQueueDeltaCommandRequest))]
    public class GetManualQueueDeltaCommandRequest : ICommandRequest
    {
        public GetManualQueueDeltaCommandRequest(int highestId)
        {
            HighestId = highestId;
        }

        /// <summary>
        /// Any int is accepted here, including zero or negative values.
        /// </summary>
        public int HighestId;

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetManualQueueDelta;
    }
}
