/*
 * Holds manual-queue field values for one work item and turns them into a single database row.
 * Each ManualQueueField carries a value and a zero-based column slot; ManualQueueFieldCollection
 * gathers them under a work item ID and step definition ID. GetRecords then writes both IDs
 * followed by each value into its slot among nine NVarChar columns.
 */
using System;
using Microsoft.SqlServer.Server;
using System.Collections.Generic;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Contracts.Management;
using System.Data;
using System.Runtime.Serialization;

namespace Capture.Core.Data.WorkItems
{
    [DataContract(IsReference = true)]
    public class ManualQueueField : IManualQueueField
    {
        #region Properties

        /// <summary>
        /// Gets or sets the field internal name
        /// </summary>
        [DataMember]
        public string InternalName { get; set; }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }


        /// <summary>
        /// Gets or sets the index
        /// </summary>
        [DataMember]
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        /// <summary>
        /// Leaves DisplayName unset; GetRecords only reads Value and ColumnIndex.
        /// </summary>
        public ManualQueueField(string internalName, string value, int columnIndex)
        {
            InternalName = internalName;
            Value = value;
            ColumnIndex = columnIndex;
        }

        #endregion //Properties
    }

    public class ManualQueueFieldCollection : IManualQueueFieldCollection
    {
        /// <summary>
        /// Order only matters when two fields share a ColumnIndex: the later one overwrites the
        /// earlier in GetRecords.
        /// </summary>
        private List<IManualQueueField> Fields = new List<IManualQueueField>();

        #region Methods

        public void Add(IManualQueueField field)
        {
            Fields.Add(field);
        }

        /// <summary>
        /// Gets or sets the Work Item Id
        /// </summary>
        public Guid WorkItemId { get; set; }

        /// <summary>
        /// Gets or sets the Step Definition Id
        /// </summary>
        public Guid StepDefId { get; set; }

        /// <summary>
        /// Both IDs stay Guid.Empty until set, and GetRecords writes them as they are.
        /// </summary>
        public ManualQueueFieldCollection() { }

        /// <summary>
        /// parentItem.ActivityDefinition must already be assigned, for example by
        /// EnterActivityProcess, or reading its ID fails.
        /// </summary>
        public ManualQueueFieldCollection(WorkItem parentItem)
        {
            this.WorkItemId = parentItem.GUID;
            this.StepDefId = parentItem.ActivityDefinition.ID;
        }

        /// <summary>
        /// Returns a one-element sequence of SqlDataRecord, the form ADO.NET accepts for a
        /// structured table-valued parameter.
        /// </summary>
        public IEnumerable<SqlDataRecord> GetRecords()
        {
            var records = new List<SqlDataRecord>();

            SqlDataRecord record = new SqlDataRecord
                (
                    new SqlMetaData("ItemID", SqlDbType.UniqueIdentifier),
                    new SqlMetaData("StepDefinitionID", SqlDbType.UniqueIdentifier),
                    //a collection of nvarchar columns and other data
                    new SqlMetaData("NVarChar1", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar2", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar3", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar4", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar5", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar6", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar7", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar8", SqlDbType.NVarChar, 255),
                    new SqlMetaData("NVarChar9", SqlDbType.NVarChar, 255)
                );

            record.SetGuid(0, this.WorkItemId);
            record.SetGuid(1, this.StepDefId);

            // Each added field must be a ManualQueueField, since the loop casts to that concrete
            // type.
            foreach (ManualQueueField field in this.Fields)
            {
                // The offset of 2 skips the two GUID columns, so ColumnIndex 0 fills NVarChar1
                // (ordinal 2) and ColumnIndex 8 fills NVarChar9 (ordinal 10); valid indexes are 0
                // through 8.
                record.SetString(field.ColumnIndex + 2, field.Value);
            }

            records.Add(record);

            return records;
        }
        #endregion //Methods
    }
}
