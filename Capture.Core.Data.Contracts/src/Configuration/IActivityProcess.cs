/*
 * Describes a versioned, Guid-keyed activity process: its activities, its first activity held both
 * as an object and as a nullable id, and check-out state as a user id and token.
 */
using System;
using System.Collections.Generic;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Configuration
{
    /// <summary>
    ///     Interface for Activity Process instances.
    /// </summary>
    public interface IActivityProcess : IManagementObject<Guid>
    {
        string Name { get; set; }

        int Version { get; set; }

        Guid BaseId { get; set; }

        int? CheckOutUserId { get; set; }

        string CheckOutUserToken { get; set; }

        WorkItemType ItemType { get; set; }

        IActivity FirstActivity { get; set; }

        Guid? FirstActivityID { get; set; }

        List<IActivity> Activities { get; set; }

        /// <summary>
        /// Takes the database to act on and a userToken, the same token that
        /// ICoreDB.CheckOutActivityProcess takes along with the process.
        /// </summary>
        bool CheckOut(ICoreDB coreDb, string userToken);
    }
}
