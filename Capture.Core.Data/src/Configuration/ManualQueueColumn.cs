/*
 * Describes one queue column, holding its internal and display names, formula, index, data type
 * and activity definition id. It is a data-contract type serialized by reference. Its constructors
 * copy the values from an API column object, from any IManualQueueColumn, or from explicit
 * arguments.
 */
using Capture.Core.Data.Contracts.Configuration;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// IsReference = true makes the DataContractSerializer keep object identity, so a column
    /// referenced twice is written once and shared references survive a round trip.
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(ManualQueueColumn))]
    public class ManualQueueColumn : IManualQueueColumn
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string InternalName { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public string Formula { get; set; }
        [DataMember]
        public int Index { get; set; }
        [DataMember]
        public Guid ActivityDefinitionID { get; set; }
        [DataMember]
        public string DataType { get; set; }
        
        /// <summary>
        /// Leaves every property at its default: Id 0, strings null, Index 0 and
        /// ActivityDefinitionID Guid.Empty.
        /// </summary>
        public ManualQueueColumn()
        {
        }

        /// <summary>
        /// Copies every value except Id, which stays 0.
        /// </summary>
        public ManualQueueColumn(Api.Configuration.ManualQueueColumn manualQueueColumnApi)
        {
            InternalName = manualQueueColumnApi.InternalName;
            DisplayName = manualQueueColumnApi.DisplayName;
            Formula = manualQueueColumnApi.Formula;
            Index = manualQueueColumnApi.Index;
            ActivityDefinitionID = manualQueueColumnApi.ActivityDefinitionID;
            DataType = manualQueueColumnApi.DataType;
        }

        /// <summary>
        /// Copies the same values from any IManualQueueColumn, and Id again is not copied and stays
        /// 0.
        /// </summary>
        public ManualQueueColumn(IManualQueueColumn manualQueueColumn)
        {
            InternalName = manualQueueColumn.InternalName;
            DisplayName = manualQueueColumn.DisplayName;
            Formula = manualQueueColumn.Formula;
            Index = manualQueueColumn.Index;
            ActivityDefinitionID = manualQueueColumn.ActivityDefinitionID;
            DataType = manualQueueColumn.DataType;
        }

        /// <summary>
        /// This is the only constructor that sets Id, used when the column's id is already known.
        /// </summary>
        public ManualQueueColumn(int id, string internalName, string displayName, string formula, int index, Guid activityDefinitionId, string dataType)
        {
            Id = id;
            InternalName = internalName;
            DisplayName = displayName;
            Formula = formula;
            Index = index;
            ActivityDefinitionID = activityDefinitionId;
            DataType = dataType;
        }
    }
}
