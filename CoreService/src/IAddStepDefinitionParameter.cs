using Capture.Core.Data.Contracts.Configuration;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreService
{
    /// <summary>
    /// The command request for Add step definition parameter.
    /// </summary>
    [Serializable]
    [KnownType(typeof(AddStepDefinitionParameterCommandRequest))]
    public class AddStepDefinitionParameterCommandRequest : ICommandRequest
    {
        /// <summary>
        /// The base activity definition entity id.  If blank, new entity will be created.
        /// </summary>
        public Guid? DefinitionBaseId;
        /// <summary>
        /// The version number for the step definition.
        /// </summary>
        public int Version;
        /// <summary>
        /// The name for the step definition.
        /// </summary>
        public string Name;
        /// <summary>
        /// The scope for the step definition.
        /// </summary>
        public ActivityScope StepScope;
        /// <summary>
        /// The type for the step definition.
        /// </summary>
        public ActivityType StepType;
        /// <summary>
        /// The specified GUID for the step definition.
        /// </summary>
        public Guid? SpecifiedId;
        /// <summary>
        /// The bool to show if the step is active.
        /// </summary>
        public bool Active;
        /// <summary>
        /// The role for the step definition.
        /// </summary>
        public Guid RoleId;
        /// <summary>
        /// The script block for the step definition.
        /// </summary>
        public string ScriptBlock;
        /// <summary>
        /// The category for the step definition.
        /// </summary>
        public string Category;
        /// <summary>
        /// The initialization script for the step definition.
        /// </summary>
        public string InitScript;
        /// <summary>
        /// Indicates whether to use legacy parameter serialization
        /// </summary>
        public Boolean UseLegacy;
        /// <summary>
        /// The parameter list for the step definition.
        /// </summary>
        public List<ParameterBase> ParametersList;
        /// <summary>
        /// This tag and the parameter field are the only differences from
        /// AddStepDefinitionSerializedParameterCommandRequest. Here the field is a ParameterBase
        /// list rather than a serialized string, and the other twelve fields match.
        /// </summary>
        private CommandName _command = CommandName.AddStepDefinitionParameter;

        /// <summary>
        /// Command is an explicit interface implementation, so it is only visible through an
        /// ICommandRequest reference.
        /// </summary>
        CommandName ICommandRequest.Command
        {
            get
            {
                return _command;
            }
            set
            {
                // Setting this changes which command the request reports, while every step
                // definition field keeps its value.
                _command = value;
            }
        }

        /// <summary>
        /// Constructor for Add step definition parameter command request.
        /// </summary>
        /// <param name="definitionBaseId">The base activity definition entity id.  If blank, new entity will be created.</param>
        /// <param name="version">Step definition version number to use in case of creating a new database entity.</param>
        /// <param name="name">The step definition name to use in case of creating a new database entity.</param>
        /// <param name="stepScope">Step scope of step definition to use</param>
        /// <param name="stepType">Step type of step definition to use</param>
        /// <param name="specifiedId">A specific GUID to specify for the step definition</param>
        /// <param name="active">Whether the step is active</param>
        /// <param name="roleId">Role id assoicated to the step</param>
        /// <param name="scriptBlock">The script to run in the step</param>
        /// <param name="category">The category of the step</param>
        /// <param name="initScript">The initialization script to run once per worker before executing step</param>
        /// <param name="useLegacy">Indicates whether to use legacy parameter serialization</param>
        /// <param name="parametersList">The list of ParameterBase objects associated to the step definition</param>
        public AddStepDefinitionParameterCommandRequest(Guid? definitionBaseId, int version, string name, ActivityScope stepScope, ActivityType stepType, Guid? specifiedId, bool active, Guid roleId, string scriptBlock, string category, string initScript, Boolean useLegacy, List<ParameterBase> parametersList)
        {
            // The constructor makes no checks. A null DefinitionBaseId or SpecifiedId is stored as
            // null, and Version and Name are kept even when an existing base id is given.
            DefinitionBaseId = definitionBaseId;
            Version = version;
            Name = name;
            StepScope = stepScope;
            StepType = stepType;
            SpecifiedId = specifiedId;
            Active = active;
            // RoleId is a plain Guid rather than Guid?, so unlike the two ids above it always
            // carries a value.
            RoleId = roleId;
            ScriptBlock = scriptBlock;
            Category = category;
            InitScript = initScript;
            UseLegacy = useLegacy;
            // The caller's list reference is stored, not copied. Items added or removed afterwards
            // show up in this request, and a null list stays null.
            ParametersList = parametersList;
        }


    }
}
