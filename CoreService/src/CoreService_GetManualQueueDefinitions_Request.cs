/*
 * Parameterless request for the GetManualQueueDefinitions command. It carries no data; the command
 * name set by the field initializer is its only content.
 */
using System;
using Capture.Core.Data.Extensions;
using Capture.Core.Data.Contracts;

namespace CoreService
{
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(GetManualQueueDefinitionsCommandRequest))]
    public class GetManualQueueDefinitionsCommandRequest : ICommandRequest
    {
        public GetManualQueueDefinitionsCommandRequest()
        {
        }

        CommandName ICommandRequest.Command { get => _command; set => _command = value; }
        private CommandName _command = CommandName.GetManualQueueDefinitions;
    }
}
