/*
 * Holds one activity of an activity process as a management record registered under "Activities".
 * It stores the owning process ID, a routing expression, optional positive and negative
 * next-activity IDs, a retry count, a definition ID, parameter and metadata strings and a batch
 * flag. Properties tagged ManagementProperty and DataMember are the ones exposed to management
 * storage and data-contract serialization. The non-default constructors fill the same fields from
 * another IActivity, from an API Activity plus a cluster, or from raw values plus the owning
 * IActivityProcess, and each one gives the object its own ManagementDB.
 */
using Capture.Core.Data.Access;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration
{
    [ManagementClass("Activities", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(Activity))]
    public class Activity : ManagementObject<Guid>, IActivity
    {
        [ManagementProperty]
        [DataMember]
        public Guid ActivityProcessID { get; set; }

        [ManagementProperty]
        [DataMember]
        public string RoutingExpression { get; set; }

        [ManagementProperty]
        [DataMember]
        public Guid? PositiveNextActivity { get; set; }

        [ManagementProperty]
        [DataMember]
        public Guid? NegativeNextActivity { get; set; }

        [ManagementProperty]
        [DataMember]
        public short RetryCount { get; set; }

        [ManagementProperty]
        [DataMember]
        public Guid DefinitionID { get; set; }

        [ManagementProperty]
        [DataMember]
        public string ActivityParameters { get; set; }

        [ManagementProperty]
        [DataMember]
        public string MetaData { get; set; }

        [ManagementProperty]
        [DataMember(IsRequired = false)]
        public bool IncrementBatch { get; set; }

        /// <summary>
        /// Name carries neither attribute, so DataContractSerializer leaves it out; only the
        /// constructors set it.
        /// </summary>
        public string Name { get; set; }

        private List<IManualQueueColumn> _manualQueueColumns = new List<IManualQueueColumn>();

        /// <summary>
        /// Leaves ManagementDb, ID and every property at their defaults.
        /// </summary>
        public Activity()
        {

        }

        /// <summary>
        /// Copies every listed property and builds a new ManagementDB from the source's connection
        /// string, so the copy does not hold the source's database object.
        /// </summary>
        public Activity(IActivity activity)
        {
            ManagementDb = new ManagementDB(activity.ManagementDb.ConnectionString);
            ActivityProcessID = activity.ActivityProcessID;
            RoutingExpression = activity.RoutingExpression;
            PositiveNextActivity = activity.PositiveNextActivity;
            NegativeNextActivity = activity.NegativeNextActivity;
            RetryCount = activity.RetryCount;
            DefinitionID = activity.DefinitionID;
            ActivityParameters = activity.ActivityParameters;
            MetaData = activity.MetaData;
            ID = activity.ID;
            Name = activity.Name;
            IncrementBatch = activity.IncrementBatch;
        }

        /// <summary>
        /// Maps an API-layer Activity onto this type, taking the database link from the cluster;
        /// the API object's Id property supplies ID.
        /// </summary>
        public Activity(ICluster cluster, Api.Configuration.Activity activityApi)
        {
            ManagementDb = new ManagementDB(cluster);
            ActivityProcessID = activityApi.ActivityProcessID;
            RoutingExpression = activityApi.RoutingExpression;
            PositiveNextActivity = activityApi.PositiveNextActivity;
            NegativeNextActivity = activityApi.NegativeNextActivity;
            RetryCount = activityApi.RetryCount;
            DefinitionID = activityApi.DefinitionID;
            ActivityParameters = activityApi.ActivityParameters;
            MetaData = activityApi.MetaData;
            ID = activityApi.Id;
            Name = activityApi.Name;
            IncrementBatch = activityApi.IncrementBatch;
        }

        /// <summary>
        /// A null id gets a fresh Guid, otherwise the given one is kept. Both ActivityProcessID and
        /// the connection string come from activityProcess.
        /// </summary>
        public Activity(Guid? id, IActivityProcess activityProcess, short retryCount, string routingExpression, Guid? positiveNextActivity, Guid? negativeNextActivity, Guid definitionID, string activityParameters, string name, string metaData, bool incrementBatch)
        {
            ManagementDb = new ManagementDB(activityProcess.ManagementDb.ConnectionString);
            ID = !id.HasValue ? Guid.NewGuid() : id.Value;
            RetryCount = retryCount;
            RoutingExpression = routingExpression;
            PositiveNextActivity = positiveNextActivity;
            NegativeNextActivity = negativeNextActivity;
            DefinitionID = definitionID;
            ActivityParameters = activityParameters;
            ActivityProcessID = activityProcess.ID;
            Name = name;
            MetaData = metaData;
            IncrementBatch = incrementBatch;
        }

        /// <summary>
        /// Always generates a new ID and takes no metadata argument. Its parameters put
        /// activityParameters before definitionID, the reverse of the overload above, so positional
        /// calls must follow this order.
        /// </summary>
        public Activity(IActivityProcess activityProcess, short retryCount, string routingExpression, Guid? positiveNextActivity, Guid? negativeNextActivity, string activityParameters, Guid definitionID, string name, bool incrementBatch)
        {
            ManagementDb = new ManagementDB(activityProcess.ManagementDb.ConnectionString);
            ID = Guid.NewGuid();
            ActivityProcessID = activityProcess.ID;
            RetryCount = retryCount;
            RoutingExpression = routingExpression;
            PositiveNextActivity = positiveNextActivity;
            NegativeNextActivity = negativeNextActivity;
            DefinitionID = definitionID;
            ActivityParameters = activityParameters;
            Name = name;
            IncrementBatch = incrementBatch;
        }
    }
}
