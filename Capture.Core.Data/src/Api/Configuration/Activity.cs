/*
 * Carries one step of an activity process as a data contract, including links to the next step on
 * a positive or a negative outcome. Values arrive from an IActivity in two ways. The internal
 * constructor builds a new copy, and Replace overwrites an existing instance in place. The
 * implicit operator lets a Capture.Core.Data.Configuration.Activity be used wherever this type is
 * expected.
 */
using System;
using System.Runtime.Serialization;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
	[DataContract()]
	public class Activity
    {        
        [DataMember()]
        public Guid ActivityProcessID { get; set; }
        [DataMember()]
        public String RoutingExpression { get; set; }
        [DataMember()]
        public Guid? PositiveNextActivity { get; set; }
        [DataMember()]
        public Guid? NegativeNextActivity { get; set; }
        [DataMember()]
        public Int16 RetryCount { get; set; }
        [DataMember()]
        public Guid DefinitionID { get; set; }
        [DataMember()]
        public String ActivityParameters { get; set; }        
        [DataMember()]
        public Guid Id { get; set; }
        [DataMember()]
        public String Name { get; set; }
        [DataMember()]
        public String MetaData { get; set; }
        /// <summary>
        /// IsRequired=false lets the data contract serializer accept a payload that lacks this
        /// member, leaving it at false.
        /// </summary>
        [DataMember(IsRequired=false)]
        public bool IncrementBatch { get; set; }
        
        public Activity()
        {
        }

        /// <summary>
        /// A null source is accepted and yields an object with every member at its default:
        /// Guid.Empty ids, null strings and next-activity links, zero RetryCount and false
        /// IncrementBatch. ActivityProcess passes its first activity through here, so a null one
        /// becomes such an object.
        /// </summary>
        internal Activity(IActivity activity)
        {
            if (activity != null)
            {
                this.ActivityProcessID = activity.ActivityProcessID;
                this.RoutingExpression = activity.RoutingExpression;
                this.PositiveNextActivity = activity.PositiveNextActivity;
                this.NegativeNextActivity = activity.NegativeNextActivity;
                this.RetryCount = activity.RetryCount;
                this.DefinitionID = activity.DefinitionID;
                this.ActivityParameters = activity.ActivityParameters;                
                this.Id = activity.ID;
                this.Name = activity.Name;
                this.MetaData = activity.MetaData;
                this.IncrementBatch = activity.IncrementBatch;
            }
        }

        /// <summary>
        /// Overwrites each member of oldActivity, so every holder of that reference sees the new
        /// values. A null source leaves it unchanged, while a null oldActivity with a non-null
        /// source throws NullReferenceException.
        /// </summary>
        internal static void Replace(IActivity activity, Activity oldActivity)
        {
            if (activity != null)
            {
                oldActivity.ActivityProcessID = activity.ActivityProcessID;
                oldActivity.RoutingExpression = activity.RoutingExpression;
                oldActivity.PositiveNextActivity = activity.PositiveNextActivity;
                oldActivity.NegativeNextActivity = activity.NegativeNextActivity;
                oldActivity.RetryCount = activity.RetryCount;
                oldActivity.DefinitionID = activity.DefinitionID;
                oldActivity.ActivityParameters = activity.ActivityParameters;
                oldActivity.Id = activity.ID;
                oldActivity.Name = activity.Name;
                oldActivity.MetaData = activity.MetaData;
                oldActivity.IncrementBatch = activity.IncrementBatch;                
            }
        }

        /// <summary>
        /// Never returns null: a null input passes the constructor's null check and comes back as a
        /// default-filled Activity.
        /// </summary>
        public static implicit operator Activity(Capture.Core.Data.Configuration.Activity activity)
        {
            return new Activity(activity);
        }
    }
}
