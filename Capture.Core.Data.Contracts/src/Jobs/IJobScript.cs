/*
 * Defines a versioned job script keyed by a Guid, holding its text, scope, type, check-out owner,
 * lineage ids, parameter definition and flags, with most members marked ManagementProperty.
 */
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Contracts.Jobs {
    public interface IJobScript : IManagementObject<Guid> {
        [ManagementProperty]
        String Name { get; set; }
        [ManagementProperty]
        String DisplayName { get; set; }
        [ManagementProperty]
        String Script { get; set; }
        [ManagementProperty]
        JobScope JobScope { get; set; }
        [ManagementProperty]
        JobType JobType { get; set; }
        [ManagementProperty]
        Int32 Version { get; set; }
        /// <summary>
        /// Unlike CheckedOutUserToken, this member has no ManagementProperty attribute, and the
        /// same holds for ParameterList beside ParameterDefinition.
        /// </summary>
        Int32 CheckedOutUserId { get; set; }
        [ManagementProperty]
        String CheckedOutUserToken { get; set; }
        [ManagementProperty]
        Boolean Deleted { get; set; }
        [ManagementProperty]
        Guid BaseId { get; set; }
        [ManagementProperty]
        Guid OriginalId { get; set; }
        [ManagementProperty]
        String ParameterDefinition { get; set; }
        List<ParameterBase> ParameterList { get; set; }
        [ManagementProperty]
        Boolean IsChildScript { get; set; }
        [ManagementProperty]
        Boolean UseLegacy { get; set; }

        /// <summary>
        /// Get-only here, which hides the settable ManagementDb of IManagementObject&lt;Guid&gt;;
        /// the setter is reachable only through that base interface.
        /// </summary>
        IManagementDB ManagementDb { get; }
    }
}
