using Capture.Core.Data.Contracts.Management;
using System;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Contracts.Configuration
{
    /// <summary>
    /// Interface for managing Manual Queue Column instances
    /// </summary>
    public interface IManualQueueColumn
    {
        /// <summary>
        ///     Primary key for the ManualQueueColumn
        /// </summary>
        int Id { get; set; }

        /// <summary>
        ///     The name of the column as stored in the database.
        ///     This and the dataTpe MUST correspond to an existing manual queue field. e.g. nvarchar1 and nvarchar length 128-max
        /// </summary>
        [DataMember]
        string InternalName { get; set; }

        /// <summary>
        ///     The name of the column as shown in the UI.
        /// </summary>
        String DisplayName { get; set; }

        /// <summary>
        ///     The formula, or function, that is used to calculate the value.
        /// </summary>
        string Formula { get; set; }


        /// <summary>
        ///     The columns order is manual queue items.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Guid of an activity definition. Definitions expose their columns through
        /// ManualQueueColumns, and Index sets the order among them.
        /// </summary>
        Guid ActivityDefinitionID { get; set; }

        /// <summary>
        ///     The type of data in the field, e.g. string, date, decimal, etc.
        /// </summary>
        string DataType { get; set; }
    }
}
