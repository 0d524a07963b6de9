using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Management;

namespace Capture.Core.Data.Contracts.Configuration
{

    /// <summary>
    /// Serialized by member name through EnumMember, so renaming a member changes the serialized
    /// value. The byte backing caps values at 255.
    /// </summary>
    [DataContract]
    public enum ActivityType : byte
    {
        [EnumMember]
        Action,
        [EnumMember]
        Manual,
        [EnumMember]
        Breakout,
        [EnumMember]
        Switch,
        [EnumMember]
        Terminal

    }

    /// <summary>
    /// Also byte-backed with name-based serialization, like ActivityType.
    /// </summary>
    [DataContract]
    public enum ActivityScope : byte
    {
        [EnumMember]
        Action,
        [EnumMember]
        Activity,
        [EnumMember]
        Default
    }

    public enum DatabaseType
    {
        Configuration
    }

    /// <summary>
    ///     Interface for Activity instances.
    /// </summary>
    public interface IActivity : IManagementObject<Guid>
    {
        /// <summary>
        ///     ActivityProcessId for the Activity.  ActivityProcesses are a reference to a series of :Activity" steps.
        /// </summary>
        [ManagementProperty]
        Guid ActivityProcessID { get; set; }

        /// <summary>
        /// If this attribute evaluates to true, the Package will be evaulated to send to an alternate ActivityID.
        /// </summary>
        [ManagementProperty]
        string RoutingExpression { get; set; }

        /// <summary>
        /// If a routing expression evaluates (RoutingExpression) to true, and PositiveNextActivity is non-null, the Package will be forwarded to the alternate ActivityID
        /// </summary>
        [ManagementProperty]
        Guid? PositiveNextActivity { get; set; }

        /// <summary>
        /// If a routing expression evaluates (RoutingExpression) to false, and NegativeNextActivity is non-null, the Package will be forwarded to the alternate ActivityID
        /// </summary>
        [ManagementProperty]
        Guid? NegativeNextActivity { get; set; }


        /// <summary>
        /// ManagementProperty on interface members does not pass to implementing class properties.
        /// ManagementObject.Parameters finds only the attributes a class declares itself.
        /// </summary>
        [ManagementProperty]
        short RetryCount { get; set; }

        [ManagementProperty]
        Guid DefinitionID { get; set; }

        /// <summary>
        ///     Optional parameters that can be passed in to the Activity.
        /// </summary>
        [ManagementProperty]
        string ActivityParameters { get; set; }

        [ManagementProperty]
        string MetaData { get; set; }

        [ManagementProperty]
        bool IncrementBatch { get; set; }

        /// <summary>
        /// Name has no ManagementProperty, unlike the other members here.
        /// </summary>
        string Name { get; set; }
    }

}
