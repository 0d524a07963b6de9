/*
 * Describes one column of a manual queue, tied to an activity definition by id, with a display
 * name, formula, position and data type. One internal constructor copies from the configuration
 * ManualQueueColumn, and the other copies from another instance of this type. The implicit
 * operator lets ActivityDefinition turn each configuration column into a new object of this type.
 */
using System;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
    [Serializable()]
    public class ManualQueueColumn
    {
        public string InternalName { get; set; }
        public string DisplayName { get; set; }
        public string Formula { get; set; }
        public int Index { get; set; }
        public Guid ActivityDefinitionID { get; set; }
        public string DataType { get; set; }

        public ManualQueueColumn()
        {
        }

        internal ManualQueueColumn(Capture.Core.Data.Configuration.ManualQueueColumn manualQueueColumn)
        {
            InternalName = manualQueueColumn.InternalName;
            DisplayName = manualQueueColumn.DisplayName;
            Formula = manualQueueColumn.Formula;
            Index = manualQueueColumn.Index;
            ActivityDefinitionID = manualQueueColumn.ActivityDefinitionID;
            DataType = manualQueueColumn.DataType;
        }

        /// <summary>
        /// Copies all six properties into a new object, so later assignments to either instance's
        /// properties do not reach the other.
        /// </summary>
        internal ManualQueueColumn(Api.Configuration.ManualQueueColumn manualQueueColumnApi)
        {
            InternalName = manualQueueColumnApi.InternalName;
            DisplayName = manualQueueColumnApi.DisplayName;
            Formula = manualQueueColumnApi.Formula;
            Index = manualQueueColumnApi.Index;
            ActivityDefinitionID = manualQueueColumnApi.ActivityDefinitionID;
            DataType = manualQueueColumnApi.DataType;
        }

        public static implicit operator ManualQueueColumn(Capture.Core.Data.Configuration.ManualQueueColumn manualQueueColumn)
        {
            return new ManualQueueColumn(manualQueueColumn);
        }
    }
}
