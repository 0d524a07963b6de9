using System;
using System.Linq;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Configuration;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using ApiActivityDefinition = Capture.Core.Data.Api.Configuration.ActivityDefinition;

namespace Capture.Core.Data.Configuration.Parameters
{
    /// <summary>
    /// Contains methods for managing ActivityParameters.
    /// </summary>
    [GenerateApi(new ApiTarget[] { ApiTarget.REST })]
    public class ActivityParameterLogic
    {
        /// <summary>
        /// Used to add an activity parameter to an activity in the cluster
        /// </summary>
        /// <param name="cluster">cluster info</param>
        /// <param name="activityDefinition">Activity Definition to add the parameter to</param>
        /// <param name="activityDefinitionId">The Id of the Activity Definition to add the Parameter to</param>
        /// <param name="parameterBase">the parameter you want to add</param>
        /// <returns>the activity parameter you added</returns>
        [ApiMethod(Verb = "Add", Noun = "ActivityParameter")]
        public static ApiReturn<ParameterBase> Add(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline, ParamSet(new[] { "ByObject" })]ApiParameter<ApiActivityDefinition> activityDefinition,
            [Pipeline, ParamSet(new[] { "ById" })]ApiParameter<Guid?> activityDefinitionId,
            [Required]ApiParameter<ParameterBase> parameterBase)
        {
            // Exposed over REST. The activity definition can be given as an object or by id. When
            // both are given, the object's Id is used.
            var retVal = new ApiReturn<ParameterBase>();
            try
            {
                var clusterPtr = cluster.GetApiParameterValue();
                var activityDefinitionPtr = activityDefinition.GetApiParameterValue();
                var activityDefinitionIdPtr = activityDefinitionId.GetApiParameterValue();
                var parameterBasePtr = parameterBase.GetApiParameterValue();

                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                }

                // Either the object or the id is enough. Only both missing is rejected.
                if (activityDefinitionPtr == null && activityDefinitionIdPtr == null)
                {
                    retVal.AddError(new ArgumentException("ActivityDefinition object or ActivityDefinition Id required."));
                }

                if (parameterBasePtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(parameterBase)));
                }

                if (retVal.HasErrors())
                {
                    return retVal;
                }

                // Single throws when no definition, or more than one, has this id, and the catch
                // reports that. The cast to the data-access ActivityDefinition gives access to
                // ParameterList and UpdateInDB.
                var activityDef = (ActivityDefinition)clusterPtr.ActivityDefinitions.Single(
                    ad => ad.ID == (activityDefinitionPtr?.Id ?? activityDefinitionIdPtr));
                // The change stays in memory until UpdateInDB saves the whole definition.
                activityDef.ParameterList.Add(parameterBasePtr);
                
                activityDef.UpdateInDB();

                retVal.Payload = parameterBasePtr;
            }
            catch (Exception ex)
            {
                // Exceptions, including a failed lookup or save, are returned as errors in the
                // result.
                retVal.AddError(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Used to get the parameters (if any) of an activity
        /// </summary>
        /// <param name="cluster">cluster info</param>
        /// <param name="activityDefinition">the ActivityDefinition to query for parameters</param>
        /// <param name="activityDefinitionId">The Id of the Activity Definition to query for parameters</param>
        /// <param name="name">if not empty or null we'll try to find parameters with this name only</param>
        /// <returns>the activity params</returns>
        [ApiMethod(Verb = "Get", Noun = "ActivityParameter")]
        [DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<ParameterBase[]> Get(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline, ParamSet(new[] { "ByObject" })]ApiParameter<ApiActivityDefinition> activityDefinition,
            [Pipeline, ParamSet(new[] { "ById" })]ApiParameter<Guid?> activityDefinitionId,
            ApiParameter<string> name)
        {
            var retVal = new ApiReturn<ParameterBase[]>();
            try
            {
                var clusterPtr = cluster.GetApiParameterValue();
                var activityDefinitionPtr = activityDefinition.GetApiParameterValue();
                var activityDefinitionIdPtr = activityDefinitionId.GetApiParameterValue();
                // A missing name defaults to the empty string, which returns every parameter.
                var namePtr = name.GetApiParameterValue(string.Empty);

                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityDefinitionPtr == null && activityDefinitionIdPtr == null)
                {
                    retVal.AddError(new ArgumentException("ActivityDefinition object or ActivityDefinition Id required."));
                }

                if (namePtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(name)));
                }

                if (retVal.HasErrors())
                {
                    return retVal;
                }

                var activityDef = (ActivityDefinition)clusterPtr.ActivityDefinitions.Single(
                    ad => ad.ID == (activityDefinitionPtr?.Id ?? activityDefinitionIdPtr));
                // A blank or whitespace name means no filter. Otherwise names match without regard
                // to case.
                retVal.Payload = activityDef.ParameterList.Where(
                    p => string.IsNullOrWhiteSpace(namePtr) || p.Name.Equals(namePtr, StringComparison.InvariantCultureIgnoreCase)).ToArray();
            }
            catch (Exception ex)
            {
                retVal.AddError(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Used to remove an activity parameter from an activity in the cluster
        /// </summary>
        /// <param name="cluster">cluster info</param>
        /// <param name="activityDefinition">Activity Definition to remove the parameter from</param>
        /// <param name="activityDefinitionId">The Id of the Activity Definition to remove the Parameter from</param>
        /// <param name="parameterBase">the parameter you want to remove</param>
        /// <returns>the result of trying to remove the activity parameter</returns>
        [ApiMethod(Verb = "Remove", Noun = "ActivityParameter")]
        public static ApiReturn Remove(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline, ParamSet(new[] { "ByObject" })]ApiParameter<ApiActivityDefinition> activityDefinition,
            [Pipeline, ParamSet(new[] { "ById" })]ApiParameter<Guid?> activityDefinitionId,
            [Required]ApiParameter<ParameterBase> parameterBase)
        {
            var retVal = new ApiReturn();
            try
            {
                var clusterPtr = cluster.GetApiParameterValue();
                var activityDefinitionPtr = activityDefinition.GetApiParameterValue();
                var activityDefinitionIdPtr = activityDefinitionId.GetApiParameterValue();
                var parameterBasePtr = parameterBase.GetApiParameterValue();

                if (clusterPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(cluster)));
                }

                if (activityDefinitionPtr == null && activityDefinitionIdPtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(activityDefinition)));
                }

                if (parameterBasePtr == null)
                {
                    retVal.AddError(new ArgumentNullException(nameof(parameterBase)));
                }

                if (retVal.HasErrors())
                {
                    return retVal;
                }

                var activityDef = (ActivityDefinition)clusterPtr.ActivityDefinitions.Single(
                    ad => ad.ID == (activityDefinitionPtr?.Id ?? activityDefinitionIdPtr));
                // ParameterList.Remove decides whether the parameter passed in matches a stored
                // one. UpdateInDB below runs either way.
                activityDef.ParameterList.Remove(parameterBasePtr);

                activityDef.UpdateInDB();
            }
            catch (Exception ex)
            {
                retVal.AddError(ex);
            }

            return retVal;
        }
    }
}
