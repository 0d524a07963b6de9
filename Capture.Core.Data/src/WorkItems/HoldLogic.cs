/*
 * Static hold operations published to PowerShell and REST, plus releasing a batch from its hold.
 * Each method unpacks its ApiParameter arguments, works through the cluster's CoreDB or
 * BatchLogic, and wraps any result in an ApiReturn. Add and Get convert between the API-facing
 * Hold and the stored interface form. Set loads the stored hold, overlays only the values supplied
 * and writes it back. Release finds a batch by id or from the pipeline, marks it released or
 * errored, saves it, logs the change and refreshes the caller's batch object.
 */
using Capture.Core.Data.Api.WorkItems;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Extensions;
using Capture.Core.Utility;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.Objects;
using System;
using System.Linq;

namespace Capture.Core.Data.WorkItems
{
    [GenerateApi(new[] { ApiTarget.PowerShell, ApiTarget.Rest })]
    public class HoldLogic
    {
        [ApiMethod(Verb = "Add", Noun = "Hold")]
        public static ApiReturn<Api.WorkItems.Hold> Add([SessionInject]ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> specifiedGuid = null,
            ApiParameter<string> name = null,
            ApiParameter<string> displayName = null,
            ApiParameter<string> verifyHoldScript = null,
            ApiParameter<string> postHoldScript = null,
            ApiParameter<TimeSpan?> holdVerifyInterval = null)
        {
            var response = new ApiReturn<Api.WorkItems.Hold>();
            var clusterValue = cluster.GetApiParameterValue();
            // With no id supplied, Guid.Empty is what goes into the new hold.
            var specifiedGuidValue = specifiedGuid.GetApiParameterValue(Guid.Empty);
            var nameValue = name.GetApiParameterValue();
            var displayNameValue = displayName.GetApiParameterValue();
            var verifyHoldScriptValue = verifyHoldScript.GetApiParameterValue();
            var postHoldScriptValue = postHoldScript.GetApiParameterValue();
            // An absent interval stays null rather than becoming TimeSpan.Zero, and is passed to
            // the constructor as a nullable value.
            var holdVerifyIntervalValue = holdVerifyInterval.GetApiParameterValue(default(TimeSpan?));

            var hold = new Api.WorkItems.Hold(specifiedGuidValue, nameValue, displayNameValue, verifyHoldScriptValue, postHoldScriptValue, holdVerifyIntervalValue);

            var ihold = Api.WorkItems.Hold.ConvertToIHold(hold);

            // AddHold returns the id that was stored. It is copied onto both objects, so the
            // returned payload carries the real id even when Guid.Empty was passed in.
            var id = clusterValue.CoreDB.AddHold(ihold);

            hold.Id = ihold.Id = id;

            response.Payload = hold;

            return response;
        }

        [ApiMethod(Verb = "Get", Noun = "Hold")]
        public static ApiReturn<Api.WorkItems.Hold[]> Get([SessionInject]ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> holdId = null,
            ApiParameter<string> name = null,
            ApiParameter<string> displayName = null)
        {
            var response = new ApiReturn<Api.WorkItems.Hold[]>();
            var clusterValue = cluster.GetApiParameterValue();
            var holdIdValue = holdId.GetApiParameterValue();
            var nameValue = name.GetApiParameterValue();
            var displayNameValue = displayName.GetApiParameterValue();

            // Null filters are passed straight through to GetHolds. ToArray fixes the result once,
            // so the count and indexing below see the same set of holds.
            var holds = clusterValue.CoreDB.GetHolds(holdIdValue, nameValue, displayNameValue).ToArray();

            var hold = new Api.WorkItems.Hold[holds.Count()];

            for (var i = 0; i < holds.Count(); i++)
            {
                hold[i] = new Api.WorkItems.Hold(holds[i]);
            }
            response.Payload = hold;

            return response;
        }

        [ApiMethod(Verb = "Set", Noun = "Hold")]
        public static ApiReturn Set([SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline]ApiParameter<Api.WorkItems.Hold> hold = null,
            [ParamSet("ById")]ApiParameter<Guid?> holdId = null,
            [ParamSet("ById", "ByObject")]ApiParameter<string> displayName = null,
            [ParamSet("ById", "ByObject")]ApiParameter<string> verifyHoldScript = null,
            [ParamSet("ById", "ByObject")]ApiParameter<string> postHoldScript = null,
            [ParamSet("ById", "ByObject")]ApiParameter<TimeSpan?> holdVerifyInterval = null)
        {
            var response = new ApiReturn();
            var clusterValue = cluster.GetApiParameterValue();
            var holdIdValue = holdId.GetApiParameterValue();
            var holdValue = hold.GetApiParameterValue();
            // A pipeline hold's Id overrides any holdId argument.
            if (holdValue != null)
            {
                holdIdValue = holdValue.Id;
            }
            var displayNameValue = displayName.GetApiParameterValue();
            var verifyHoldScriptValue = verifyHoldScript.GetApiParameterValue();
            var postHoldScriptValue = postHoldScript.GetApiParameterValue();
            var holdVerifyIntervalValue = holdVerifyInterval.GetApiParameterValue(default(TimeSpan?));

            // First throws InvalidOperationException when no hold matches the id. The cast to the
            // concrete Hold throws if the store returns any other IHold type.
            var currenthold = (Hold)clusterValue.CoreDB.GetHolds(holdIdValue).First();

            // Null, empty or whitespace-only text counts as not supplied. Set can therefore change
            // these script and name fields but never clear them.
            if (!string.IsNullOrWhiteSpace(displayNameValue))
            {
                currenthold.DisplayName = displayNameValue;
            }

            if (!string.IsNullOrWhiteSpace(verifyHoldScriptValue))
            {
                currenthold.VerifyHoldScriptBlock = verifyHoldScriptValue;
            }

            if (!string.IsNullOrWhiteSpace(postHoldScriptValue))
            {
                currenthold.PostHoldScriptBlock = postHoldScriptValue;
            }

            // The interval is applied only when one was given, so TimeSpan.Zero can still be set
            // explicitly.
            if (holdVerifyIntervalValue.HasValue)
            {
                currenthold.HoldVerifyInterval = holdVerifyIntervalValue.Value;
            }

            clusterValue.CoreDB.UpdateHold(currenthold);

            // This tests the parameter wrapper, not its value. The pipeline object is handed to
            // Replace together with the saved hold only when a wrapper was passed.
            if (hold != null)
            {
                Api.WorkItems.Hold.Replace(currenthold, hold.Payload);
            }

            return response;
        }

        [ApiMethod(Verb = "Remove", Noun = "Hold")]
        public static ApiReturn Remove([SessionInject] ApiParameter<ICluster> cluster,
            [Pipeline][ParamSet("ByObject")] ApiParameter<Api.WorkItems.Hold> hold = null,
            [ParamSet("ById")] ApiParameter<Guid?> holdId = null)
        {
            var response = new ApiReturn();
            var clusterValue = cluster.GetApiParameterValue();
            var holdValue = hold.GetApiParameterValue();
            var holdIdValue = holdId.GetApiParameterValue();

            // As in Set, an object from the pipeline takes precedence over holdId.
            if (holdValue != null)
            {
                holdIdValue = holdValue.Id;
            }

            clusterValue.CoreDB.DeleteHold(holdIdValue);

            return response;
        }

        [ApiMethod(Verb = "Release", Noun = "Hold")]
        public static ApiReturn<Api.WorkItems.Batch> Release([SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline][ParamSet("ByObject")]ApiParameter<Api.WorkItems.Batch> batch,
            [ParamSet("ById", "ByObject")]ApiParameter<Guid?> batchId = null,
            [ParamSet("ById", "ByObject")]ApiParameter<bool> error = null,
            [ParamSet("ById", "ByObject")]ApiParameter<string> errorMessage = null)
        {

            var response = new ApiReturn<Api.WorkItems.Batch>();
            var clusterValue = cluster.GetApiParameterValue();
            var batchValue = batch.GetApiParameterValue();
            var batchIdValue = batchId.GetApiParameterValue();
            var errorValue = error.GetApiParameterValue(false);
            var errorMessageValue = errorMessage.GetApiParameterValue();

            // A batchId that has a value causes the batch to be re-read, replacing any pipeline
            // batch. FirstOrDefault yields null for an unknown id, which ends in the
            // ArgumentException below.
            if (batchId != null && batchId.HasValue)
            {
                batchValue = BatchLogic.Get(cluster, batchIdValue).Payload.FirstOrDefault();
            }

            if (batchValue != null)
            {
                // This runs before any field of the batch is changed or saved.
                Logic.ThrowIfReadonly(batchValue._ReadOnly);

                var logMessage = $"Release-Hold on BatchId: {batchValue.Id}";

                // On error the status becomes Error while HoldStatus stays as it was. Otherwise
                // the hold is marked Released, and ScheduledHoldVerification is reset to
                // DateTime.MinValue.
                if (errorValue)
                {
                    logMessage = $"Release-Hold on BatchId: {batchValue.Id}. With ErrorMessage: {errorMessageValue}";
                    batchValue.Status = ItemStatus.Error;
                }
                else
                {
                    batchValue.HoldStatus = HoldStatus.Released;
                    batchValue.ScheduledHoldVerification = DateTime.MinValue;
                }

                // Save persists the batch first. Set is then called with the status and hold
                // fields changed above.
                BatchLogic.Save(cluster, batchValue);
                BatchLogic.Set(cluster, batchValue, batchValue.Status, holdId: batchValue.HoldId, holdStatus: batchValue.HoldStatus);
                // The saved batch is converted to its interface form to read the activity and
                // process details for the log. Each missing part falls back to Guid.Empty or an
                // empty string, so logging does not dereference null.
                var ibatch = Api.WorkItems.Batch.ConvertToIBatch(clusterValue, batchValue);
                var workItem = (IWorkItem)ibatch;
                var activityId = workItem.Activity == null ? Guid.Empty : workItem.Activity.ID;
                var activityType = workItem.ActivityDefinition == null ? "" : workItem.ActivityDefinition.ActivityType.ToString();
                var activityDefinitionName = workItem.ActivityDefinition == null ? "" : workItem.ActivityDefinition.Name;
                var processId = workItem.ActivityProcess == null ? Guid.Empty : workItem.ActivityProcess.ID;
                var processName = workItem.ActivityProcess == null ? string.Empty : workItem.ActivityProcess.Name;
                CoreLogger.LogBatchSet(logMessage, workItem.GUID, ibatch.Name, ibatch.WorkItemType.ToString(), processId, processName, activityId, activityDefinitionName, activityType, workItem.Status.ToString(), false, workItem.GUID);

                // Replace is called with the converted batch and the object that is returned as
                // the payload.
                Api.WorkItems.Batch.Replace(ibatch, batchValue);

                response.Payload = batchValue;
                return response;
            }
            // Reached when neither the pipeline nor the id produced a batch.
            throw new ArgumentException("The batch does not exist.");
        }
    }
}
