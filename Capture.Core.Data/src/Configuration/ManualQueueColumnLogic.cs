/*
 * Exposes create, list, update and delete operations for a cluster's manual queue columns. Each is
 * a static method that unwraps ApiParameter arguments, validates them and reports results and
 * failures through an ApiReturn instead of throwing. Add, Set and Remove store through the
 * cluster's CoreDB. Set and Remove call Get to find an existing column by Id or display name when
 * no column object is passed. A column's index must lie in 0 through 9 and be unique among columns
 * sharing an activity definition, and Add and Set both check this before writing.
 */
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using Capture.Core.Data.Contracts.Configuration;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using System;
using System.Linq;
using ApiGenerator.Contracts.Objects;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// Every public method is static, takes ApiParameter wrappers and answers with an ApiReturn
    /// that carries either a payload or a list of errors.
    /// </summary>
    [GenerateApi(ApiTarget.PowerShell)]
    public class ManualQueueColumnLogic
    {
        #region Add 

        /// <summary>
        /// Adds a ManualQueueColumn to the database
        /// </summary>
        /// <param name="cluster">IClusterObject</param>
        /// <param name="internalName">The internal name of the column.</param>
        /// <param name="displayName">The display name of the column.</param>
        /// <param name="formula">The formula of the column.</param>
        /// <param name="index">The index of the column.</param>
        /// <param name="activityDefinitionId">The activityDefinitionId of the column.</param>
        /// <param name="dataType">The data type of the column.</param>
        /// <returns>Returns ManualQueueColumn</returns>
        [ApiMethod(Verb = "Add", Noun = "ManualQueueColumn")]
        public static ApiReturn<ManualQueueColumn> Add(
            [SessionInject]
            ApiParameter<ICluster> cluster,
            [Required]
            ApiParameter<string> internalName,
            [Required]
            ApiParameter<string> displayName,
            [Required]
            ApiParameter<string> formula,
            [Required]
            ApiParameter<int> index,
            [Required]
            ApiParameter<Guid> activityDefinitionId,
            [Required]
            ApiParameter<string> dataType)
        {
            // Errors are accumulated on ret rather than returned one at a time, so a single call
            // can report every invalid argument together; the HasErrors check below decides
            // whether anything is written.
            ApiReturn<ManualQueueColumn> ret = new ApiReturn<ManualQueueColumn>();
            try
            {
                // Each unwrap supplies a fallback used when the argument is absent, and those
                // fallbacks (null, -1, empty Guid) are exactly the values the checks below treat
                // as missing.
                var ICluster = GenerateApiHelper.GetApiParameterValue(cluster, null as ICluster);
                var internalNamePtr = GenerateApiHelper.GetApiParameterValue(internalName, null as string);
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, null as string);
                var formulaPtr = GenerateApiHelper.GetApiParameterValue(formula, null as string);
                var indexPtr = GenerateApiHelper.GetApiParameterValue(index, -1);
                var activityDefinitionIdPtr = GenerateApiHelper.GetApiParameterValue(activityDefinitionId, new Guid());
                var dataTypePtr = GenerateApiHelper.GetApiParameterValue(dataType, null as string);

                if (ICluster == null)
                {
                    ret.AddError(new ArgumentNullException($"cluster"));
                }

                if (internalNamePtr == null)
                {
                    ret.AddError(new ArgumentNullException($"internalName"));
                }

                if (displayNamePtr == null)
                {
                    ret.AddError(new ArgumentNullException($"displayName"));
                }

                if (formulaPtr == null)
                {
                    ret.AddError(new ArgumentNullException($"formula"));
                }

                // -1 is the fallback for an absent index, so it is reported as a missing argument
                // rather than as out of range.
                if (indexPtr == -1)
                {
                    ret.AddError(new ArgumentNullException($"index"));
                }

                // Together with the check above, only 0 through 9 pass without error: 10 or -5
                // yields an ArgumentOutOfRangeException, -1 only the missing-argument error, and 4
                // passes.
                if (indexPtr < -1 || indexPtr >= 10)
                {
                    ret.AddError(new ArgumentOutOfRangeException("index"));
                }

                // Uniqueness is per activity definition: index 3 may exist once under each
                // definition, but a second index 3 under the same definition is rejected.
                if (ICluster.CoreDB.GetManualQueueColumns().FirstOrDefault(x => x.Index == indexPtr && x.ActivityDefinitionID == activityDefinitionIdPtr) != null)
                {
                    ret.AddError(new ArgumentException($"A column with index {indexPtr} already exists; specify an index that is not in use and try again."));
                }

                if (activityDefinitionIdPtr == new Guid())
                {
                    ret.AddError(new ArgumentException($"activityDefinitionId"));
                }

                if (string.IsNullOrWhiteSpace(dataTypePtr))
                {
                    ret.AddError(new ArgumentNullException($"dataType"));
                }

                // Any recorded validation error stops the call here, before the insert, so nothing
                // is written for a partly invalid request.
                if (ret.HasErrors())
                {
                    return ret;
                }

                // The Id argument is 0; every other field comes from the validated arguments.
                var addedManualQueueColumn = new ManualQueueColumn(0, internalNamePtr, displayNamePtr, formulaPtr, indexPtr, activityDefinitionIdPtr, dataTypePtr);
                ICluster.CoreDB.InsertManualQueueColumn(addedManualQueueColumn);

                // After the insert, the new column is also appended to the matching activity
                // definition held by the cluster, if one is found; SingleOrDefault throws on more
                // than one match, and the catch records that as an error.
                var AddedActivityDefinition = ICluster.ActivityDefinitions.SingleOrDefault(s => s.ID.Equals(activityDefinitionIdPtr));
                if (AddedActivityDefinition != null)
                {
                    AddedActivityDefinition.ManualQueueColumns.Add(addedManualQueueColumn);
                }

                // The payload is set only after the insert, so a caller that gets errors gets no
                // column.
                ret.Payload = addedManualQueueColumn;

            }
            catch (Exception e)
            {
                // Any exception, including one from the database calls, becomes an error on ret
                // instead of reaching the caller.
                ret.AddError(e);
            }


            return ret;

        }

        #endregion Add

        #region Get

        /// <summary>
        /// Gets ManualQueueColumn for cluster
        /// </summary>
        /// <param name="cluster">ICluster object</param>
        /// <returns>ManualQueueColumnObject</returns>
        [ApiMethod(Verb = "Get", Noun = "ManualQueueColumn")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<ManualQueueColumn[]> Get(
            [SessionInject]
            ApiParameter<ICluster> cluster)
        {
            ApiReturn<ManualQueueColumn[]> ret = new ApiReturn<ManualQueueColumn[]>();

            try
            {
                var ICluster = GenerateApiHelper.GetApiParameterValue(cluster, null as ICluster);
                if (ICluster == null)
                {
                    ret.AddError(new ArgumentNullException($"cluster"));
                    return ret;
                }

                // Cast requires every element returned by CoreDB to be a ManualQueueColumn at
                // runtime, otherwise it throws and the catch records the error. Set and Remove
                // search this array to resolve a column by Id or display name.
                ret.Payload = ICluster.CoreDB.GetManualQueueColumns().Cast<ManualQueueColumn>().ToArray();
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }


            return ret;
        }

        #endregion Get

        #region Set

        /// <summary>
        /// Updates a manual queue column in the database
        /// Returns the updated manual queue column.
        /// </summary>
        /// <param name="cluster">IClusterObject</param>
        /// <param name="manualQueueColumn">The manual queue column to be updated in the database.</param>
        /// <param name="manualQueueColumnId">The manual queue column to be updated in the database.</param>
        /// <param name="internalName">The internal name of the manual queue column.</param>
        /// <param name="displayName">The display name of the manual queue column.</param>
        /// <param name="formula">The formula of the manual queue column.</param>
        /// <param name="index">The index of the column (0-9)</param>
        /// <param name="activityDefinitionId">The activityDefinitionId of the manual queue column.</param>
        /// <param name="dataType">The data type of the manual queue column.</param>
        /// <returns>Returns ManualQueueColumn</returns>
        [ApiMethod(Verb = "Set", Noun = "ManualQueueColumn")]
        public static ApiReturn<ManualQueueColumn> Set(
            [SessionInject]
            ApiParameter<ICluster> cluster,

            [Pipeline]
            [ParamSet(new string[] { "ByObject" })]
            ApiParameter<ManualQueueColumn> manualQueueColumn,

            [Pipeline]
            [ParamSet(new string[] { "ById" })]
            ApiParameter<int?> manualQueueColumnId,

            [ParamSet(new string[] { "ById" })]
            ApiParameter<string> internalName,

            [Pipeline]
            [ParamSet(new string[] { "ById" })]
            ApiParameter<string> displayName,

            [ParamSet(new string[] { "ById" })]
            ApiParameter<string> formula,

            [ParamSet(new string[] { "ById" })]
            ApiParameter<int?> index,

            [ParamSet(new string[] { "ById" })]
            ApiParameter<Guid> activityDefinitionId,

            [ParamSet(new string[] { "ById" })]
            ApiParameter<string> dataType)

        {
            ApiReturn<ManualQueueColumn> ret = new ApiReturn<ManualQueueColumn>();
            try
            {
                var ICluster = GenerateApiHelper.GetApiParameterValue(cluster, null as ICluster);

                var manualQueueColumnPtr = GenerateApiHelper.GetApiParameterValue(manualQueueColumn, null as ManualQueueColumn);
                var manualQueueColumnIdPtr = GenerateApiHelper.GetApiParameterValue(manualQueueColumnId, null as int?);
                var internalNamePtr = GenerateApiHelper.GetApiParameterValue(internalName, null as string);
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, null as string);
                var formulaPtr = GenerateApiHelper.GetApiParameterValue(formula, null as string);
                var indexPtr = GenerateApiHelper.GetApiParameterValue(index, null as int?);
                var activityDefinitionIdPtr = GenerateApiHelper.GetApiParameterValue(activityDefinitionId, new Guid());
                var dataTypePtr = GenerateApiHelper.GetApiParameterValue(dataType, null as string);

                if (ICluster == null)
                {
                    ret.AddError(new ArgumentNullException($"cluster"));
                }

                // At least one way of identifying the column is required; every other field is
                // optional and only overwrites a stored value when supplied.
                if (manualQueueColumnPtr == null && !manualQueueColumnIdPtr.HasValue && displayNamePtr == null)
                {
                    ret.AddError(new ArgumentException($"ManualQueueColumn object or ManualQueueColumn manualQueueColumnId or DisplayName string required"));
                }

                if (ret.HasErrors())
                {
                    return ret;
                }

                //only get the associate if user didn't inject one
                if (manualQueueColumnPtr == null)
                {
                    // An Id takes priority over a display name when both are given.
                    if (manualQueueColumnIdPtr != null && manualQueueColumnIdPtr.HasValue)
                    {
                        manualQueueColumnPtr = Get(new ApiParameter<ICluster>(ICluster)).Payload.FirstOrDefault(mcc => mcc.Id.Equals(manualQueueColumnIdPtr));
                    }
                    else if (displayNamePtr != null)
                    {
                        // The match ignores case, so "Priority" finds "PRIORITY"; First throws
                        // when nothing matches, which ends the call through the catch with an
                        // error.
                        manualQueueColumnPtr = Get(new ApiParameter<ICluster>(ICluster)).Payload.First(x =>x.DisplayName.ToLower() == displayNamePtr.ToLower());
                    }
                    // Only an Id lookup that found nothing can leave the column null here, so the
                    // Id has a value; a blank column carrying that Id is then filled from the
                    // supplied fields and handed to SetManualQueueColumn.
                    if (manualQueueColumnPtr == null)
                    {
                        manualQueueColumnPtr = new ManualQueueColumn();
                        manualQueueColumnPtr.Id = manualQueueColumnIdPtr.Value;
                    }
                }

                // If the user is updating the manual queue column's index, make sure
                // The new index is not already in use.
                var mQCollection = ICluster.CoreDB.GetManualQueueColumns();
                // Holds any other column that would clash with the column's final index and
                // activity definition.
                IManualQueueColumn mqcToChangeIndex = null;
                if (indexPtr != null)
                {
                    // Unlike Add there is no -1 fallback for index here, so both -1 and 10 are
                    // rejected as out of range and the call returns at once.
                    if (indexPtr <= -1 || indexPtr >= 10)
                    {
                        ret.AddError(new ArgumentOutOfRangeException($"index"));
                        return ret;
                    }

                    // verify the new index isn't in use
                    mqcToChangeIndex = mQCollection.FirstOrDefault(x =>
                            x.Index == indexPtr && x.ActivityDefinitionID == (activityDefinitionIdPtr != new Guid() ? activityDefinitionIdPtr : manualQueueColumnPtr.ActivityDefinitionID) && x.Id != manualQueueColumnPtr.Id);
                }
                else
                {
                    // verify the new index isn't in use
                    mqcToChangeIndex = mQCollection.FirstOrDefault(x =>
                            x.Index == manualQueueColumnPtr.Index && x.ActivityDefinitionID == (activityDefinitionIdPtr != new Guid() ? activityDefinitionIdPtr : manualQueueColumnPtr.ActivityDefinitionID) && x.Id != manualQueueColumnPtr.Id);
                }

                // Both branches compare against the activity definition the column will end up in
                // (the supplied one, or its current one when none is given) and skip the column
                // itself by Id. Checking even when no index is passed refuses a move into a
                // definition that already uses the column's index: a column at index 2 moved to a
                // definition with its own index 2 is rejected.
                if (mqcToChangeIndex != null)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A column with the provided index already exists; specify an index that is not in use and try again."));

                    return ret;
                }

                //if internalName passed set it
                if (internalNamePtr != null)
                {
                    // Fields change only when supplied: null leaves a value as it is, while an
                    // empty string still overwrites it.
                    manualQueueColumnPtr.InternalName = internalNamePtr;
                }

                //if displayName passed set it
                if (displayNamePtr != null)
                {
                    manualQueueColumnPtr.DisplayName = displayNamePtr;
                }

                //if formula passed set it
                if (formulaPtr != null)
                {
                    manualQueueColumnPtr.Formula = formulaPtr;
                }

                //if index passed set it
                if (indexPtr != null)
                {
                    manualQueueColumnPtr.Index = indexPtr.Value;
                }

                //if activityDefinitionId passed set it
                if (activityDefinitionIdPtr != new Guid())
                {
                    // An empty Guid means no activity definition was supplied, so the column keeps
                    // its current one.
                    manualQueueColumnPtr.ActivityDefinitionID = activityDefinitionIdPtr;
                }

                //if dataType passed set it
                if (dataTypePtr != null)
                {
                    manualQueueColumnPtr.DataType = dataTypePtr;
                }

                // All validation happens before this single write, so a rejected request leaves
                // the stored column unchanged; the payload is the object that was written.
                ICluster.CoreDB.SetManualQueueColumn(manualQueueColumnPtr);

                ret.Payload = manualQueueColumnPtr;
            }
            catch (Exception e)
            {
                // Failures such as an unmatched display-name lookup are reported here rather than
                // thrown.
                ret.AddError(e);
            }
            return ret;
        }

        #endregion Set

        #region Remove 
        /// <summary>
        /// Removes a ManualQueueColumn from the database.
        /// </summary>
        /// <param name="cluster">IClusterObject</param>
        /// <param name="manualQueueColumn">A ManualQueueColumn from the database.</param>
        /// <param name="manualQueueColumnId">ManualQueueColumn id </param>
        /// <param name="displayName">The display name of the manual queue column.</param>
        [ApiMethod(Verb = "Remove", Noun = "ManualQueueColumn")]
        public static ApiReturn Remove(
            [SessionInject]
            ApiParameter<ICluster> cluster,

            [Pipeline]
            ApiParameter<ManualQueueColumn> manualQueueColumn,

            [Pipeline]
            ApiParameter<int?> manualQueueColumnId,

            [Pipeline]
            ApiParameter<string> displayName)
        {
            // Remove returns a plain ApiReturn with no payload; success is signalled only by the
            // absence of errors.
            ApiReturn ret = new ApiReturn();
            try
            {
                var ICluster = GenerateApiHelper.GetApiParameterValue(cluster, null as ICluster);
                var manualQueueColumnPtr = GenerateApiHelper.GetApiParameterValue(manualQueueColumn, null as ManualQueueColumn);
                var manualQueueColumnIdPtr = GenerateApiHelper.GetApiParameterValue(manualQueueColumnId, new int?());
                var displayNamePtr = GenerateApiHelper.GetApiParameterValue(displayName, null as string);

                if (ICluster == null)
                {
                    ret.AddError(new ArgumentNullException($"cluster"));
                }

                // Same identification rule as Set: an object, an Id or a display name must be
                // supplied.
                if (manualQueueColumnPtr == null && !manualQueueColumnIdPtr.HasValue && displayNamePtr == null)
                {
                    ret.AddError(new ArgumentException($"ManualQueueColumn object or ManualQueueColumn manualQueueColumnId or DisplayName string required"));
                }

                if (ret.HasErrors())
                {
                    return ret;
                }

                //if associate wasn't given get it
                if (manualQueueColumnPtr == null)
                {
                    // Id is tried before display name, and each lookup records a not-found error
                    // instead of throwing.
                    if (manualQueueColumnIdPtr.HasValue && manualQueueColumnIdPtr.HasValue)
                    {
                        manualQueueColumnPtr = Get(new ApiParameter<ICluster>(ICluster)).Payload.FirstOrDefault(mcc => mcc.Id.Equals(manualQueueColumnIdPtr));
                        if (manualQueueColumnPtr == null)
                        {
                            ret.AddError(new ArgumentException($"Could not find ManualQueueColumn with manualQueueColumnId: {manualQueueColumnIdPtr}"));
                        }
                    }
                    else if (displayNamePtr != null)
                    {
                        // This comparison skips columns with no display name and ignores case, so
                        // "status" finds a column named "Status".
                        manualQueueColumnPtr = Get(new ApiParameter<ICluster>(ICluster)).Payload.FirstOrDefault(x => x.DisplayName != null && x.DisplayName.ToLower() == displayNamePtr.ToLower());
                        if (manualQueueColumnPtr == null)
                        {
                            ret.AddError(new ArgumentException($"Could not find ManualQueueColumn with display name : {displayNamePtr}"));
                        }
                    }
                }

                // A failed lookup stops here, so RemoveManualQueueColumn never receives null.
                if (ret.HasErrors())
                {
                    return ret;
                }

                // A column passed in directly is removed as given, without being looked up in the
                // stored list first.
                ICluster.CoreDB.RemoveManualQueueColumn(manualQueueColumnPtr);

            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        #endregion Remove
    }
}
