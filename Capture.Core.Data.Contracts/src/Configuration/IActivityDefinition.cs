/*
 * Describes an activity definition kept as a Guid-keyed management object: its role, version,
 * scope and activity type, script blocks, parameters and the manual queue columns attached to it.
 */
using System;
using System.Collections.Generic;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Configuration
{
    /// <summary>
    ///     Interface for Activity Definition instances
    /// </summary>
    public interface IActivityDefinition : IManagementObject<Guid>
    {
        Guid DefinitionBaseId { get; set; }

        Guid RoleID { get; set; }

        int Version { get; set; }

        /// <summary>
        ///     The friendly name of the Acivity Definition
        /// </summary>
        string Name { get; set; }

        ActivityScope ActivityScope { get; set; }

        /// <summary>
        /// ParameterList holds typed ParameterBase objects, while ParameterDefinition below is a
        /// separate string; nothing in this interface keeps the two in step.
        /// </summary>
        List<ParameterBase> ParameterList { get; set; }

        string ParameterDefinition { get; set; }

        string ScriptBlock { get; set; }

        ActivityType ActivityType { get; set; }

        bool Active { get; set; }

        /// <summary>
        /// Each column in this list carries an ActivityDefinitionID pointing back to a definition.
        /// </summary>
        List<IManualQueueColumn> ManualQueueColumns { get; set; }

        string Category { get; set; }

        string InitScript { get; set; }

        bool UseLegacy { get; set; }

    }

}
