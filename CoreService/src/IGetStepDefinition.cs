using Capture.Core.Data.Api.Configuration;
using System;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Get step definition.
    /// </summary>
    [Serializable]
    [KnownType(typeof(GetStepDefinitionCommandRequest))]
    public class GetStepDefinitionCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The step definition GUID to use as criteria for getting a step definition.
        /// </summary>
        public Guid? Id;
        /// <summary>
        /// The step definition name to use as criteria for getting a step definition.
        /// </summary>
        public string Name;
        /// <summary>
        /// The activity containing the step definition.
        /// </summary>
        public Activity Activity;
        /// <summary>
        /// The tag comes from the initializer, and because the type is [Serializable] it is
        /// serialized with Id, Name and Activity.
        /// </summary>
        private CommandName _command = CommandName.GetStepDefinition;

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
        /// Constructor for Get step definition command request.
        /// </summary>
        /// <param name="id">The step definition GUID to set as criteria for getting a step definition.</param>
        /// <param name="name">The step definition name to set as criteria for getting a step definition.</param>
        /// <param name="activity">The activity containing the step definition.</param>
        public GetStepDefinitionCommandRequest(Guid? id, string name, Activity activity)
        {
            // Id, Name and Activity are each stored as passed. No combination of them is required,
            // and nothing checks that they agree.
            Id = id;
            Name = name;
            Activity = activity;
        }


    }
}
