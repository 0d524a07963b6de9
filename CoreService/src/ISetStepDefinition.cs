using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Set step definition.
    /// </summary>
    [Serializable]
    [KnownType(typeof(SetStepDefinitionCommandRequest))]
    public class SetStepDefinitionCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The step definition to set.
        /// </summary>
        public ActivityDefinition StepDefinition;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with the definition.
        /// </summary>
        private CommandName _command = CommandName.SetStepDefinition;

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
        /// Constructor for Set step definition command request.
        /// </summary>
        /// <param name="stepDefinition">The step definition to set.</param>
        public SetStepDefinitionCommandRequest(ActivityDefinition stepDefinition)
        {
            // The whole definition object travels in the request. A null is stored as given.
            StepDefinition = stepDefinition;
        }
    }
}
