/*
 * Defines the common contract for managed objects keyed by a generic IDType, exposing object type,
 * table name, auto-increment flag, parameters and a management database handle. ManagementAction
 * and ManagementPropertyType are int enums for the kind of change and the kind of property.
 */
using Capture.Core.Data.Contracts.Access;
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Contracts.Management
{
    public interface IManagementObject<IDType>
    {
        /// <summary>
        /// Tagged as the SQLIdentity property and also as a DataMember.
        /// </summary>
        [ManagementProperty(ManagementPropertyType.SQLIdentity)]
        [DataMember]
        IDType ID { get; set; }

        String ObjectType { get; }
        String TableName { get; }
        Boolean SqlAutoIncrement { get; }
        ManagementParameter[] Parameters { get; }

        IManagementDB ManagementDb { get; set; }
    }

    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum ManagementAction : int
    {
        [global::System.Runtime.Serialization.EnumMember]
        Insert = 0,
        [global::System.Runtime.Serialization.EnumMember]
        Update = 1,
        [global::System.Runtime.Serialization.EnumMember]
        Delete = 2
    }

    [global::System.Runtime.Serialization.DataContractAttribute]
    public enum ManagementPropertyType : int
    {
        [global::System.Runtime.Serialization.EnumMember]
        Default = 0,
        [global::System.Runtime.Serialization.EnumMember]
        SQLIdentity = 1
    }
}
