/*
 * Represents a versioned activity process as a management record under "ActivityProcesses". It
 * holds its activities in a list and names the starting one by FirstActivityID. FirstActivity is a
 * view over that pair: the getter searches the list for the stored ID, and the setter stores only
 * the given activity's ID. Constructors either copy from another IActivityProcess or an API
 * object, copying each activity, or build from raw values. CheckOut hands the check-out to the
 * ICoreDB.
 */
using Capture.Core.Data.Access;
using Capture.Core.Data.Api.Configuration;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Management;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Capture.Core.Data.Configuration
{
    [ManagementClass("ActivityProcesses", true)]
    [DataContract(IsReference = true)]
    [KnownType(typeof(ActivityProcess))]
    public class ActivityProcess : ManagementObject<Guid>, IActivityProcess
    {
        /// <summary>
        /// Backing list for Activities. It stays null until Activities is read or assigned, and in
        /// that state FirstActivity returns null.
        /// </summary>
        private List<IActivity> _activities;

        [ManagementProperty]
        [DataMember]
        public Guid BaseId { get; set; }

        [ManagementProperty]
        [DataMember]
        public int Version { get; set; }

        [DataMember]
        [ManagementProperty]
        public int? CheckOutUserId { get; set; }

        /// <summary>
        /// Serialized but not a management property, unlike CheckOutUserId.
        /// </summary>
        [DataMember]
        public string CheckOutUserToken { get; set; }

        [ManagementProperty]
        [DataMember]
        public string Name { get; set; }

        [ManagementProperty]
        [DataMember]
        public WorkItemType ItemType { get; set; }

        [DataMember]
        public IActivity FirstActivity
        {
            // Resolves by ID rather than keeping a reference. It returns null when the list is
            // unset or lacks FirstActivityID, and SingleOrDefault throws if two activities share
            // that ID.
            get
            {
                if (_activities != null)
                {
                    return _activities.SingleOrDefault(s => s.ID.Equals(FirstActivityID));
                }
                return null;
            }
            // A null value is ignored, keeping the previous FirstActivityID; the given object is
            // not added to Activities.
            set
            {
                if (value != null)
                    FirstActivityID = value.ID;
            }
        }

        [ManagementProperty]
        [DataMember]
        public Guid? FirstActivityID { get; set; }

        [DataMember]
        public List<IActivity> Activities
        {
            // Creates the list on first read so callers can Add without a null check.
            get
            {
                if (_activities == null)
                    _activities = new List<IActivity>();
                return _activities;
            }
            set { _activities = value; }
        }

        public ActivityProcess(IActivityProcess activityProcess)
        {
            // The cast to ManagementDB throws if the source's ManagementDb is some other type.
            ManagementDb = new ManagementDB(((ManagementDB)activityProcess.ManagementDb).ConnectionString);
            ID = activityProcess.ID;
            BaseId = activityProcess.BaseId;
            Name = activityProcess.Name;
            ItemType = activityProcess.ItemType;
            if (activityProcess.FirstActivity != null)
            {
                // Only this copy's ID reaches FirstActivityID; the object itself is dropped, and
                // the getter later finds the matching copy added to Activities below. If the
                // source's FirstActivityID is missing from its own list, this branch is skipped
                // and FirstActivityID stays null.
                FirstActivity = new Activity(activityProcess.FirstActivity);
            }
            Activities = new List<IActivity>();
            foreach (IActivity a in activityProcess.Activities)
            {
                Activities.Add(new Activity(a));
            }

            CheckOutUserId = activityProcess.CheckOutUserId;
            CheckOutUserToken = activityProcess.CheckOutUserToken;
            Version = activityProcess.Version;
        }

        public ActivityProcess(ICluster cluster, Api.Configuration.ActivityProcess activityProcessApi)
        {
            ManagementDb = new ManagementDB(cluster);
            ID = activityProcessApi.Id;
            BaseId = activityProcessApi.BaseId;
            Name = activityProcessApi.Name;
            ItemType = activityProcessApi.ItemType;
            // As above, only the ID of the built Activity is kept.
            FirstActivity = new Activity(cluster, activityProcessApi.FirstActivity);
            Activities = new List<IActivity>();

            foreach (Api.Configuration.Activity a in activityProcessApi.Activities)
            {
                Activities.Add(new Activity(cluster, a));
            }

            CheckOutUserId = activityProcessApi.CheckOutUserId;
            CheckOutUserToken = activityProcessApi.CheckOutUserToken;
            Version = activityProcessApi.Version;
        }

        public ActivityProcess(ICoreDB coreDb, Guid id, Guid baseId, int version, string name, WorkItemType itemType, Guid? firstActivity, int? checkOutUserId = null, string checkOutUserToken = null)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = id;
            BaseId = baseId;
            Name = name;
            ItemType = itemType;
            FirstActivityID = firstActivity;
            CheckOutUserId = checkOutUserId;
            CheckOutUserToken = checkOutUserToken;
            Version = version;
        }

        /// <summary>
        /// A null specifiedId gets a fresh Guid, and a null baseId falls back to that ID, so (null,
        /// null) gives ID equal to BaseId. Calls passing plain Guids bind to the overload above
        /// instead.
        /// </summary>
        public ActivityProcess(ICoreDB coreDb, Guid? specifiedId, Guid? baseId, int version, string name, WorkItemType itemType, Guid? firstActivity, int? checkOutUserId = null, string checkOutUserToken = null)
        {
            ManagementDb = new ManagementDB(coreDb.ConnectionString);
            ID = specifiedId ?? Guid.NewGuid();
            BaseId = baseId ?? ID;
            Name = name;
            ItemType = itemType;
            if (firstActivity != null) { FirstActivityID = firstActivity; }
            CheckOutUserId = checkOutUserId;
            CheckOutUserToken = checkOutUserToken;
            Version = version;
        }

        /// <summary>
        /// Returns whatever CheckOutActivityProcess reports for this process and token; this method
        /// does not set CheckOutUserToken itself.
        /// </summary>
        public bool CheckOut(ICoreDB coreDb, string userToken)
        {
            return coreDb.CheckOutActivityProcess(this, userToken);
        }
    }
}
