/*
 * Represents a versioned activity process, with its check-out state, its work item type and the
 * Activity objects that make it up. The internal constructor and Replace both turn the first
 * activity and every entry of Activities into new Api Activity objects. Each is cast to the
 * configuration Activity type first, so an element of another runtime type throws
 * InvalidCastException. The implicit operator converts a
 * Capture.Core.Data.Configuration.ActivityProcess through the constructor.
 */
using System;
using System.Collections.Generic;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
  [Serializable()]
  public class ActivityProcess
  {
    public Guid Id { get; set; }
    public Guid BaseId { get; set; }
    public int Version { get; set; }
    public int? CheckOutUserId { get; set; }
    public string CheckOutUserToken { get; set; }
    public String Name { get; set; }
    public WorkItemType ItemType { get; set; }
    public Activity FirstActivity { get; set; }
    public Guid? FirstActivityID { get; set; }
    public List<Activity> Activities { get; set; }

    public ActivityProcess()
    {
    }

    internal ActivityProcess(IActivityProcess activityProcess)
    {
        this.Id = activityProcess.ID;
        this.BaseId = activityProcess.BaseId;
        this.Name = activityProcess.Name;
        this.ItemType = activityProcess.ItemType;
        // A null FirstActivity passes the cast and produces a default-filled Activity, so
        // FirstActivityID on the next line becomes Guid.Empty rather than null.
        FirstActivity = new Activity((Capture.Core.Data.Configuration.Activity)activityProcess.FirstActivity);
        FirstActivityID = FirstActivity.Id;
        Activities = new System.Collections.Generic.List<Activity>();
        // The source's Activities must not be null, because the loop reads it without a check.
        foreach (Capture.Core.Data.Contracts.Configuration.IActivity activity in activityProcess.Activities)
        {
            Activities.Add(new Activity((Capture.Core.Data.Configuration.Activity)activity));
        }
        this.CheckOutUserId = activityProcess.CheckOutUserId;
        this.CheckOutUserToken = activityProcess.CheckOutUserToken;
        this.Version = activityProcess.Version;
    }

    internal static void Replace(IActivityProcess activityProcess, ActivityProcess oldActivityProcess)
    {
      oldActivityProcess.Id = activityProcess.ID;
      oldActivityProcess.BaseId = activityProcess.BaseId;
      oldActivityProcess.Name = activityProcess.Name;
      oldActivityProcess.ItemType = activityProcess.ItemType;
      oldActivityProcess.FirstActivity = new Activity((Capture.Core.Data.Configuration.Activity)activityProcess.FirstActivity);
      // The constructor takes this id from the copied first activity, but here it is read from the
      // source's own FirstActivityID, so a null there stays null.
      oldActivityProcess.FirstActivityID = activityProcess.FirstActivityID;
      oldActivityProcess.Activities = new System.Collections.Generic.List<Activity>();
      foreach (Capture.Core.Data.Contracts.Configuration.IActivity activity in activityProcess.Activities)
      {
        oldActivityProcess.Activities.Add(new Activity((Capture.Core.Data.Configuration.Activity)activity));
      }
      oldActivityProcess.CheckOutUserId = activityProcess.CheckOutUserId;
      oldActivityProcess.CheckOutUserToken = activityProcess.CheckOutUserToken;
      oldActivityProcess.Version = activityProcess.Version;
    }

    public static implicit operator ActivityProcess(Capture.Core.Data.Configuration.ActivityProcess activityProcess)
    {
        return new ActivityProcess(activityProcess);
    }
  }
}
