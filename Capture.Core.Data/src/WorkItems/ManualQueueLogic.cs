using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.Objects;
using Capture.Core.Data.Contracts.WorkItems;

namespace Capture.Core.Data.WorkItems
{
    /// <summary>
    /// Logic for <see cref="WorkItems.ManualQueueItem"/>
    /// </summary>
    [GenerateApi(ApiTarget.Cmdlet, ApiTarget.REST)]
    public class ManualQueueLogic
    {
        /// <summary>
        /// Search for <see cref="ManualQueueItem"/>
        /// </summary>
        /// <param name="cluster">The <see cref="ICluster"/> to execute the search against</param>
        /// <param name="itemId">Work Item ID</param>
        /// <param name="stepDefinitionId">Step Definition ID</param>
        /// <param name="entryDateFrom">Entry Date beginning of range</param>
        /// <param name="entryDateTo">Entry Date end of range</param>
        /// <param name="userId">User ID</param>
        /// <returns>Array of <see cref="ManualQueueItem"/>.  The <see cref="ApiReturn{T}"/> object wrapping the <see cref="ManualQueueItem"/> collection.</returns>
        [ApiMethod(Verb = "Search", Noun = "ManualQueue")]
        public static ApiReturn<ManualQueueItem[]> Search(
            [SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<Guid?> itemId = null,
            ApiParameter<Guid?> stepDefinitionId = null,
            ApiParameter<DateTime?> entryDateFrom = null,
            ApiParameter<DateTime?> entryDateTo = null,
            ApiParameter<int?> userId = null,
            ApiParameter<string> displayField = null,
            ApiParameter<Guid?> activityId = null
        )
        {
            ICluster clusterParam = cluster.GetApiParameterValue();
            Guid? itemIdParam = itemId.GetApiParameterValue();
            Guid? stepDefinitionIdParam = stepDefinitionId.GetApiParameterValue();
            DateTime? entryDateFromParam = entryDateFrom.GetApiParameterValue();
            DateTime? entryDateToParam = entryDateTo.GetApiParameterValue();
            int? userIdParam = userId.GetApiParameterValue();
            string displayFieldParam = displayField.GetApiParameterValue();
            Guid? activityIdParam = activityId.GetApiParameterValue();

           
            return new ApiReturn<ManualQueueItem[]>(
                clusterParam.CoreDB.SearchManualQueue(
                        clusterParam,
                        itemIdParam,
                        stepDefinitionIdParam,
                        entryDateFromParam,
                        entryDateToParam,
                        userIdParam,
                        displayFieldParam,
                        activityIdParam).Cast<ManualQueueItem>().ToArray());
        }

        /// <summary>
        /// Set <see cref="ManualQueueItem"/> in the database
        /// </summary>
        /// <param name="cluster">The <see cref="ICluster"/> to perform the set against</param>
        /// <param name="id">The Manual Queue Item Id</param>
        /// <param name="itemId">Work Item Id</param>
        /// <param name="activityDefId">Step Definition Id</param>
        /// <param name="entryDate">Entry Date</param>
        /// <param name="userId">User Id</param>
        /// <param name="activityId">Batch Step Id</param>
        /// <returns>The <see cref="ApiReturn{T}"/> object wrapping <see cref="bool"/>Boolean specifying if the manual queue item was successfully set</returns>
        [ApiMethod(Verb = "Set", Noun = "ManualQueue")]
        public static ApiReturn<bool> Set(
            [SessionInject] ApiParameter<ICluster> cluster,
            ApiParameter<int?> id,
            ApiParameter<Guid?> itemId,
            ApiParameter<Guid?> activityDefId,
            ApiParameter<DateTime?> entryDate,
            ApiParameter<int?> userId,
            ApiParameter<string> nvarchar1,
            ApiParameter<string> nvarchar2,
            ApiParameter<string> nvarchar3,
            ApiParameter<string> nvarchar4,
            ApiParameter<string> nvarchar5,
            ApiParameter<string> nvarchar6,
            ApiParameter<string> nvarchar7,
            ApiParameter<string> nvarchar8,
            ApiParameter<string> nvarchar9,
            ApiParameter<Guid?> activityId,
            ApiParameter<List<string>> identityTokenAllowList = null
            )
        {
            ApiReturn<bool> result = new ApiReturn<bool>();

            try
            {
                ICluster clusterParam = cluster.GetApiParameterValue();
                int? idParam = id.GetApiParameterValue();
                Guid? itemIdParam = itemId.GetApiParameterValue();
                Guid? activityDefIdParam = activityDefId.GetApiParameterValue();
                DateTime? entryDateParam = entryDate.GetApiParameterValue();
                int? userIdParam = userId.GetApiParameterValue();
                string nvarchar1Param = nvarchar1.GetApiParameterValue();
                string nvarchar2Param = nvarchar2.GetApiParameterValue();
                string nvarchar3Param = nvarchar3.GetApiParameterValue();
                string nvarchar4Param = nvarchar4.GetApiParameterValue();
                string nvarchar5Param = nvarchar5.GetApiParameterValue();
                string nvarchar6Param = nvarchar6.GetApiParameterValue();
                string nvarchar7Param = nvarchar7.GetApiParameterValue();
                string nvarchar8Param = nvarchar8.GetApiParameterValue();
                string nvarchar9Param = nvarchar9.GetApiParameterValue();
                Guid? activityIdParam = activityId.GetApiParameterValue();
                List<string> identityTokenAllowListParam = identityTokenAllowList.GetApiParameterValue();

                if (clusterParam == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));

                if (result.HasErrors())
                    return result;

                result.Payload = clusterParam.CoreDB.SetManualQueue(
                    idParam,
                    itemIdParam,
                    activityDefIdParam,
                    entryDateParam,
                    userIdParam,
                    nvarchar1Param,
                    nvarchar2Param,
                    nvarchar3Param,
                    nvarchar4Param,
                    nvarchar5Param,
                    nvarchar6Param,
                    nvarchar7Param,
                    nvarchar8Param,
                    nvarchar9Param,
                    activityIdParam,
                    identityTokenAllowListParam);
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }

            return result;
        }

        /// <summary>
        /// Open API to Remove a manual queue item from the Database
        /// </summary>
        /// <param name="cluster">The <see cref="ICluster"/> to perform the manual queue item removal on</param>
        /// <param name="manualQueueItem">The <see cref="ManualQueueItem"/> to remove</param>
        /// <param name="manualQueueItemId">The Manual Queue Item ID to remove from the Data Base</param>
        /// <returns>The <see cref="ApiReturn"/> object specifying if the manual queue item was successfully removed</returns>
        [ApiMethod(Verb = "Remove", Noun = "ManualQueue")]
        public static ApiReturn Remove(
            [SessionInject]ApiParameter<ICluster> cluster,
            [Pipeline, ParamSet("ByObject")]ApiParameter<ManualQueueItem> manualQueueItem = null,
            [Pipeline, ParamSet("ById")]ApiParameter<Guid?> manualQueueItemId = null
            )
        {
            ApiReturn result = new ApiReturn();

            try
            {
                ICluster clusterParam = cluster.GetApiParameterValue();
                ManualQueueItem manualQueueItemParam = manualQueueItem.GetApiParameterValue();
                Guid? manualQueueItemIdParam = manualQueueItemId.GetApiParameterValue(Guid.Empty);

                if (clusterParam == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));

                if (manualQueueItemParam == null && !manualQueueItemIdParam.HasValue)
                    result.AddError(new ArgumentException("ManualQueueItem object or ManualQueueItem Id required."));

                if (result.HasErrors())
                    return result;

                manualQueueItemIdParam = manualQueueItemParam != null ? manualQueueItemParam.ItemID : manualQueueItemIdParam;
                clusterParam.CoreDB.DeleteManualQueueItem(manualQueueItemIdParam.Value);
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }

            return result;
        }
    }
}
