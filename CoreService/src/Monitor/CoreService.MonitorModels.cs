/*
 * Plain data carriers for job monitor results. JobMonitorData is serializable, and PropertyItem is
 * a name and value pair.
 */
using System;
using System.Collections.Generic;

namespace CoreService.Monitor
{
    [Serializable]
    public class JobMonitorData
    {
        public string WorkItemStatus;
        public Guid JobScriptId;
        public string JobScriptName;
        public Guid JobInstanceId;
        public string Cluster;
        public string Worker;
        public DateTime? LastRunDate;
        /// <summary>
        /// NextRunDate cannot be null, unlike LastRunDate, so a job with no next run still carries
        /// a DateTime value.
        /// </summary>
        public DateTime NextRunDate;
        public int TotalItems;
        public int EventCode;
        public string EventDescription;
        public Guid ExecutionId;
        public List<PropertyItem> Properties;
    }

    public class PropertyItem
    {
        public string Name;
        public string Value;
    }
}
