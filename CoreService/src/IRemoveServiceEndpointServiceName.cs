using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Remove service endpoint by service.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveServiceEndpointServiceNameCommandRequest))]
    public class RemoveServiceEndpointServiceNameCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The name of the service to remove.
        /// </summary>
        public string ServiceName;
        /// <summary>
        /// The machine the service is on.
        /// </summary>
        public string MachineName;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with both names.
        /// </summary>
        private CommandName _command = CommandName.RemoveServiceEndpointServiceName;

        /// <summary>
        /// This can only be reached through ICommandRequest. Setting it changes the reported
        /// command.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for the Remove service endpoint by service name command request.
        /// </summary>
        /// <param name="serviceName">The name of the service to remove.</param>
        /// <param name="machineName">The machine the service is on.</param>
        public RemoveServiceEndpointServiceNameCommandRequest(string serviceName, string machineName)
        {
            // Neither name is checked or trimmed here, so null or empty values pass through as
            // given.
            ServiceName = serviceName;
            MachineName = machineName;
        }


    }
}
