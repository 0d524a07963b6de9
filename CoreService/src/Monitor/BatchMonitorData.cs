using System;
using System.Collections.Generic;

namespace CoreService.Monitor
{
    /// <summary>
    /// This is the structure of data requested by the Service Editor GUI when getting batch monitor information
    /// Lots of the fields more appropriate to CS4. Converting all the data to CS4 format for consistency for the GUI
    /// </summary>
    [Serializable]
    public class BatchMonitorData
    {
        #region Fields

        public Guid WorkItemId;
        public string WorkItemUser;
        public string WorkItemName;
        public string Worker;
        public string ActivityProcessName;
        public string WorkItemStatus;
        public string ActivityDefName;
        /// <summary>
        /// These nullable fields, like WorkerId and HoldId, can be left unset and then carry no
        /// value rather than a default.
        /// </summary>
        public DateTime? LastUpdated;
        public int TotalItems;
        public int ErrorItems;
        public Guid ExecutionId;
        public string EventDescription;
        /// <summary>
        /// Not initialised here, so this stays null until the caller assigns a list.
        /// </summary>
        public List<PropertyItem> Properties;
        public int? WorkerId;
        public Guid? HoldId;

        #endregion

        #region Constructor
        public BatchMonitorData () { }
        #endregion
    }
}
