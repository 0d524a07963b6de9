using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Remove service endpoint by service endpoint.
    /// </summary>
    [Serializable]
    [KnownType(typeof(RemoveServiceEndpointServiceEndpointCommandRequest))]
    public class RemoveServiceEndpointServiceEndpointCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The service endpoint object to remove.
        /// </summary>
        public ServiceEndpoint Endpoint;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the endpoint.
        /// </summary>
        private CommandName _command = CommandName.RemoveServiceEndpointServiceEndpoint;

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
        /// Constructor for the Remove service endpoint by service endpoint command request.
        /// </summary>
        /// <param name="endpoint">The service endpoint object to remove.</param>
        public RemoveServiceEndpointServiceEndpointCommandRequest(ServiceEndpoint endpoint)
        {
            // The whole ServiceEndpoint object travels in the request rather than a name. A null
            // is stored as given.
            Endpoint = endpoint;
        }


    }
}
