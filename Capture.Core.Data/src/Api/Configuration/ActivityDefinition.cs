/*
 * Holds a versioned activity definition: its role, scope, type, script blocks, parameter
 * definitions and the columns shown in a manual queue. The internal constructor copies an
 * IActivityDefinition into a new object, and Replace refreshes an existing one in place. Both fill
 * the two lists element by element. The implicit operator routes a
 * Capture.Core.Data.Configuration.ActivityDefinition through the constructor. Each manual-queue
 * column is cast to the configuration ManualQueueColumn type and then turned into a separate Api
 * ManualQueueColumn by that type's implicit operator.
 */
using System;
using System.Collections.Generic;
using Capture.Core.Data.Contracts.Configuration;

namespace Capture.Core.Data.Api.Configuration
{
  [Serializable()]
  public class ActivityDefinition
  {
    public Guid Id { get; set; }
    public Guid DefinitionBaseId { get; set; }
    public Guid RoleID { get; set; }
    public int Version { get; set; }
    public String Name { get; set; }
    public ActivityScope ActivityScope { get; set; }
    public String ParameterDefinition { get; set; }
    public String ScriptBlock { get; set; }
    public ActivityType ActivityType { get; set; }
    public Boolean Active { get; set; }
    public String Category { get; set; }
    public String InitScript { get; set; }
    /// <summary>
    /// ParameterList and ManualQueueColumns are public fields rather than properties, and they
    /// start as empty lists so the constructor can append to them directly.
    /// </summary>
    public List<ParameterBase> ParameterList = new List<ParameterBase>();
    public List<ManualQueueColumn> ManualQueueColumns = new List<ManualQueueColumn>();
    public Boolean UseLegacy { get; set; }

    public ActivityDefinition()
    {
    }

    /// <summary>
    /// The source must not be null, and neither may its ManualQueueColumns, because only
    /// ParameterList is checked for null. A null ParameterList simply leaves the list empty.
    /// </summary>
    internal ActivityDefinition(IActivityDefinition activityDefinition)
    {
      DefinitionBaseId = activityDefinition.DefinitionBaseId;
      RoleID = activityDefinition.RoleID;
      Version = activityDefinition.Version;
      Name = activityDefinition.Name;
      ActivityScope = activityDefinition.ActivityScope;
      ParameterDefinition = activityDefinition.ParameterDefinition;
      if (activityDefinition.ParameterList != null)
      {
        foreach (ParameterBase parameter in activityDefinition.ParameterList)
        {
          ParameterList.Add(parameter);
        }
      }
      ScriptBlock = activityDefinition.ScriptBlock;
      ActivityType = activityDefinition.ActivityType;
      Active = activityDefinition.Active;
      Id = activityDefinition.ID;
      Category = activityDefinition.Category;

      foreach (IManualQueueColumn column in activityDefinition.ManualQueueColumns)
      {
        // The cast throws InvalidCastException for any column whose runtime type is not the
        // configuration ManualQueueColumn. The cast result is then converted by
        // ManualQueueColumn's implicit operator into a new Api object.
        ManualQueueColumns.Add((Capture.Core.Data.Configuration.ManualQueueColumn)column);
      }

      InitScript = activityDefinition.InitScript;
      UseLegacy = activityDefinition.UseLegacy;
    }

    /// <summary>
    /// Assigns new list instances instead of clearing the existing ones, so a list taken from
    /// oldActivityDefinition before the call keeps its old contents. When the source ParameterList
    /// is null, the old parameters stay as they were. ManualQueueColumns, by contrast, is always
    /// reset and refilled, so a source with no columns leaves it empty.
    /// </summary>
    internal static void Replace(IActivityDefinition activityDefinition, ActivityDefinition oldActivityDefinition)
    {
      oldActivityDefinition.DefinitionBaseId = activityDefinition.DefinitionBaseId;
      oldActivityDefinition.RoleID = activityDefinition.RoleID;
      oldActivityDefinition.Version = activityDefinition.Version;
      oldActivityDefinition.Name = activityDefinition.Name;
      oldActivityDefinition.ActivityScope = activityDefinition.ActivityScope;
      oldActivityDefinition.ParameterDefinition = activityDefinition.ParameterDefinition;
      if (activityDefinition.ParameterList != null)
      {
        oldActivityDefinition.ParameterList = new List<Capture.Core.Data.Contracts.Configuration.ParameterBase>();
        foreach (ParameterBase parameter in activityDefinition.ParameterList)
        {
          oldActivityDefinition.ParameterList.Add(parameter);
        }
      }
      oldActivityDefinition.ScriptBlock = activityDefinition.ScriptBlock;
      oldActivityDefinition.ActivityType = activityDefinition.ActivityType;
      oldActivityDefinition.Active = activityDefinition.Active;
      oldActivityDefinition.Id = activityDefinition.ID;

      oldActivityDefinition.ManualQueueColumns = new List<ManualQueueColumn>();
      oldActivityDefinition.Category = activityDefinition.Category;
      oldActivityDefinition.UseLegacy = activityDefinition.UseLegacy;
      oldActivityDefinition.InitScript = activityDefinition.InitScript;

      foreach (IManualQueueColumn column in activityDefinition.ManualQueueColumns)
      {
        oldActivityDefinition.ManualQueueColumns.Add((Capture.Core.Data.Configuration.ManualQueueColumn)column);
      }
    }

    public static implicit operator ActivityDefinition(Capture.Core.Data.Configuration.ActivityDefinition activityDefinition)
    {
      return new ActivityDefinition(activityDefinition);
    }
  }
}
