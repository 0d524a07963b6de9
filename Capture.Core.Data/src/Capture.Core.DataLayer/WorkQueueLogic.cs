/*
 * Exposes work-queue search, lookup, count, update, delete and unlock operations as static methods
 * that the GenerateApi attribute marks for library and web-service targets, each forwarding to the
 * cluster's CoreDB. Apart from the short Set overload, each method follows one path: unwrap every
 * ApiParameter with GetApiParameterValue (applying a default where one is given), record an
 * ArgumentNullException if the injected cluster is missing, return early when any error was
 * recorded, then call CoreDB and store the result in Payload. Exceptions are caught and added to
 * the returned ApiReturn rather than thrown, so callers must check HasErrors instead of relying on
 * try/catch. Nothing is kept between calls; the cluster comes in with each call through its
 * SessionInject parameter. DeleteWorkQueueItem also clears batch events through the cluster's
 * EventRouter, and SearchCount and the short Set reuse SearchWorkQueue and the full Set rather
 * than adding their own queries.
 */
namespace Capture.Core.DataLayer
{
    using ApiGenerator.Contracts.GenerationAttributes;
    using ApiGenerator.Contracts.GenerationAttributes.Class;
    using ApiGenerator.Contracts.GenerationAttributes.Method;
    using ApiGenerator.Contracts.GenerationAttributes.Parameter;
    using ApiGenerator.Contracts.Objects;
    using Capture.Core.Data;
    using Capture.Core.Data.Contracts;
    using Capture.Core.Data.Contracts.Configuration;
    using Capture.Core.Data.Contracts.WorkItems;
    using Capture.Core.Data.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The class has no fields; every method is static and receives its cluster as an argument, so
    /// calls share nothing except the CoreDB and EventRouter behind that cluster.
    /// </summary>
    [GenerateApi(ApiTarget.Library, ApiTarget.WebSvc)]
    public class WorkQueueLogic
    {
        #region Work Queue
        /// <summary>
        /// Runs a filtered, sorted and paged query through CoreDB.SearchWorkQueue and returns the
        /// rows, cast to WorkQueue, together with the WorkItemCount that came back with them. The
        /// call below passes most arguments by position, so their order must match
        /// SearchWorkQueue's parameter list, which is not this method's own order (activityActive
        /// is passed before itemId); holdId and holdStatus go by name. Several neighbours share a
        /// type, such as the Guid? and DateTime? filters, so a shifted argument would still compile
        /// and silently filter on another column.
        /// </summary>
        [ApiMethod(Verb = "Search", Noun = "WorkQueue")]
        public static ApiReturn<Tuple<WorkQueue[], WorkItemCount>> Search(
            [SessionInject] ApiParameter<ICluster> cluster
            , ApiParameter<int?> userId = null
            , ApiParameter<int?> workerId = null
            , ApiParameter<Guid?> workerChildId = null
            , ApiParameter<Guid?> activityId = null
            , ApiParameter<Guid?> workerDefinitionId = null
            , ApiParameter<DateTime?> dueDateFrom = null
            , ApiParameter<DateTime?> dueDateTo = null
            , ApiParameter<ItemStatus?> status = null
            , ApiParameter<WorkItemType?> workItemType = null
            , ApiParameter<Guid?> itemId = null
            , ApiParameter<bool?> activityActive = null
            , ApiParameter<bool?> suspended = null
            , ApiParameter<Guid?> holdId = null
            , ApiParameter<HoldStatus?> holdStatus = null
            , ApiParameter<DateTime?> workerTimestampFrom = null
            , ApiParameter<DateTime?> workerLockTimestampTo = null
            , ApiParameter<string> userToken = null
            , ApiParameter<string> activityName = null
            , ApiParameter<string> activityProcessName = null
            , ApiParameter<string> orderByColumn = null
            , ApiParameter<string> orderByDirection = null
            , ApiParameter<int?> pageSize = null
            , ApiParameter<int?> pageNumber = null
            )
        {
            // Created before the try so the early return and the catch both hand back this same
            // object, carrying whatever errors were added.
            ApiReturn<Tuple<WorkQueue[], WorkItemCount>> result
                = new ApiReturn<Tuple<WorkQueue[], WorkItemCount>>();
            // Parameter unwrapping also runs inside the try, so a failing GetApiParameterValue is
            // reported as an error on result rather than thrown to the caller.
            try
            {
                //Get all the parameters out ahead of time for better code readability,
                //and do default assignments if it was important
                var clusterValue = cluster.GetApiParameterValue();
                var userIdValue = userId.GetApiParameterValue();
                // An unset workerId becomes -2 here rather than null; SearchCount leaves its own
                // workerId null, so the two methods given identical arguments can send different
                // worker filters to SearchWorkQueue.
                var workerIdValue = workerId.GetApiParameterValue(-2);
                var workerChildIdValue = workerChildId.GetApiParameterValue();
                var activityIdValue = activityId.GetApiParameterValue();
                var workerDefinitionIdValue = workerDefinitionId.GetApiParameterValue();
                var dueDateFromValue = dueDateFrom.GetApiParameterValue();
                var dueDateToValue = dueDateTo.GetApiParameterValue();
                var statusValue = status.GetApiParameterValue();
                var workItemTypeValue = workItemType.GetApiParameterValue();
                var itemIdValue = itemId.GetApiParameterValue();
                var activityActiveValue = activityActive.GetApiParameterValue();
                var suspendedValue = suspended.GetApiParameterValue();
                var holdIdValue = holdId.GetApiParameterValue();
                var holdStatusValue = holdStatus.GetApiParameterValue();
                var workerTimestampFromValue = workerTimestampFrom.GetApiParameterValue();
                var workerLockTimestampToValue = workerLockTimestampTo.GetApiParameterValue();
                var userTokenValue = userToken.GetApiParameterValue();
                var activityNameValue = activityName.GetApiParameterValue();
                var activityProcessNameValue = activityProcessName.GetApiParameterValue();
                // Without a sort given, rows are ordered by WorkerLockTimeStamp descending; both
                // strings are handed to SearchWorkQueue as they are, with no check here against a
                // list of allowed columns or directions.
                var orderByColumnValue = orderByColumn.GetApiParameterValue("WorkerLockTimeStamp");
                var orderByDirectionValue = orderByDirection.GetApiParameterValue("DESC");
                // Without paging arguments the request is page 0 with page size int.MaxValue, so a
                // bare call asks for a single page as large as an int allows.
                var pageSizeValue = pageSize.GetApiParameterValue(int.MaxValue);
                var pageNumberValue = pageNumber.GetApiParameterValue(0);

                //Check for required parameters
                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                // Only the cluster check above can add an error at this point, so any call with a
                // cluster goes on to CoreDB, and a null cluster returns here with Payload never
                // assigned.
                if (result.HasErrors()) return result;

                //Execute the call, stronly typed to instances of the classes, not interfaces
                var searchResult = clusterValue.CoreDB.SearchWorkQueue(
                        userIdValue
                        , workerIdValue
                        , workerChildIdValue
                        , activityIdValue
                        , workerDefinitionIdValue
                        , dueDateFromValue
                        , dueDateToValue
                        , statusValue
                        , workItemTypeValue
                        , activityActiveValue
                        , itemIdValue
                        , suspendedValue
                        , workerTimestampFromValue
                        , workerLockTimestampToValue
                        , userTokenValue
                        , activityNameValue
                        , activityProcessNameValue
                        , orderByColumnValue
                        , orderByDirectionValue
                        , pageSizeValue
                        , pageNumberValue
                        , holdId: holdIdValue
                        , holdStatus: holdStatusValue
                    );

                // Cast is lazy, so ToArray forces it inside the try; a row that is not a WorkQueue
                // throws InvalidCastException here and the catch records it. Item2, the count, is
                // passed through unchanged.
                result.Payload = Tuple.Create(searchResult.Item1.Cast<WorkQueue>().ToArray(), searchResult.Item2);
            }
            catch (Exception ex)
            {
                // Payload is assigned as the last step of the try, so when this runs Payload was
                // never set and the caller sees only the error.
                result.AddError(ex);
            }
            return result;
        }

        /// <summary>
        /// Queries through CoreDB.SortableSearchWorkQueue, filtering by item name and a list of
        /// process names, and returns the rows cast to WorkQueueMonitor plus the WorkItemCount.
        /// Every argument to CoreDB is passed by name, so the order of the call below can change
        /// freely; filters such as userId, dueDate and holdId are not offered by this method.
        /// </summary>
        [ApiMethod(Verb = "SortableSearch", Noun = "WorkQueue")]
        public static ApiReturn<Tuple<WorkQueueMonitor[], WorkItemCount>> SortableSearch(
            [SessionInject] ApiParameter<ICluster> cluster
            , ApiParameter<string> itemName = null
            , ApiParameter<Guid?> activityId = null
            , ApiParameter<ItemStatus?> status = null
            , ApiParameter<Guid?> itemId = null
            , ApiParameter<DateTime?> workerTimestampFrom = null
            , ApiParameter<DateTime?> workerLockTimestampTo = null
            , ApiParameter<string> userToken = null
            , ApiParameter<string> activityName = null
            , ApiParameter<List<string>> activityProcessNames = null
            , ApiParameter<string> orderByColumn = null
            , ApiParameter<string> orderByDirection = null
            , ApiParameter<int?> pageSize = null
            , ApiParameter<int?> pageNumber = null
            , ApiParameter<int?> workerId = null
            )
        {
            ApiReturn<Tuple<WorkQueueMonitor[], WorkItemCount>> result
                = new ApiReturn<Tuple<WorkQueueMonitor[], WorkItemCount>>();
            try
            {
                //Get all the parameters out ahead of time for better code readability,
                //and do default assignments if it was important
                var clusterValue = cluster.GetApiParameterValue();
                var activityIdValue = activityId.GetApiParameterValue();
                var statusValue = status.GetApiParameterValue();
                var itemIdValue = itemId.GetApiParameterValue();
                var itemNameValue = itemName.GetApiParameterValue();
                var workerTimestampFromValue = workerTimestampFrom.GetApiParameterValue();
                var workerLockTimestampToValue = workerLockTimestampTo.GetApiParameterValue();
                var userTokenValue = userToken.GetApiParameterValue();
                var activityNameValue = activityName.GetApiParameterValue();
                // A list of process names, where Search and SearchCount take a single
                // activityProcessName string; it is handed on unchecked, null or empty included.
                var activityProcessNamesValue = activityProcessNames.GetApiParameterValue();
                // Sort and paging defaults match Search: WorkerLockTimeStamp descending, page 0,
                // page size int.MaxValue.
                var orderByColumnValue = orderByColumn.GetApiParameterValue("WorkerLockTimeStamp");
                var orderByDirectionValue = orderByDirection.GetApiParameterValue("DESC");
                var pageSizeValue = pageSize.GetApiParameterValue(int.MaxValue);
                var pageNumberValue = pageNumber.GetApiParameterValue(0);
                // Unlike Search, an unset workerId stays null here instead of becoming -2.
                var workerIdValue = workerId.GetApiParameterValue();

                //Check for required parameters
                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                // Only a missing cluster stops the call; no filter is required, so a call with
                // none goes to CoreDB with every filter null.
                if (result.HasErrors()) return result;

                //Execute the call, stronly typed to instances of the classes, not interfaces
                var searchResult = clusterValue.CoreDB.SortableSearchWorkQueue(
                      userToken: userTokenValue
                    , activityId: activityIdValue
                    , status: statusValue
                    , itemName: itemNameValue
                    , itemId: itemIdValue
                    , workerTimestampFrom: workerTimestampFromValue
                    , workerLockTimestampTo: workerLockTimestampToValue
                    , activityName: activityNameValue
                    , activityProcessNames: activityProcessNamesValue
                    , orderByColumn: orderByColumnValue
                    , orderByDirection: orderByDirectionValue
                    , pageSize: pageSizeValue
                    , pageNumber: pageNumberValue
                    , workerId: workerIdValue
                    );

                // ToArray forces the lazy Cast inside the try, so a row that is not a
                // WorkQueueMonitor becomes a recorded error rather than an exception escaping
                // later.
                result.Payload = Tuple.Create(searchResult.Item1.Cast<WorkQueueMonitor>().ToArray(), searchResult.Item2);
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }

        /// <summary>
        /// Looks up work items through CoreDB.GetWorkQueue by item id and work item name, either of
        /// which may be null here. Array.ConvertAll casts each returned element to WorkQueue,
        /// throwing InvalidCastException for any other type, which the catch records.
        /// </summary>
        [ApiMethod(Verb = "Get", Noun = "WorkQueue")]
        public static ApiReturn<WorkQueue[]> Get(
            [SessionInject] ApiParameter<ICluster> cluster
            , ApiParameter<string> workItemName = null
            , ApiParameter<Guid?> itemId = null
            )
        {
            ApiReturn<WorkQueue[]> result = new ApiReturn<WorkQueue[]>();
            try
            {
                //Get all the parameters out ahead of time for better code readability,
                //and do default assignments if it was important
                var clusterValue = cluster.GetApiParameterValue();
                var itemIdValue = itemId.GetApiParameterValue();
                var workItemNameValue = workItemName.GetApiParameterValue();

                //Check for required parameters
                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                // GetWorkQueue below takes the item id first and the name second, the reverse of
                // this method's parameter order; the types differ, so swapping them would not
                // compile.
                if (result.HasErrors()) return result;

                //Execute the call, stronly typed to instances of the classes, not interfaces
                result.Payload = Array.ConvertAll(clusterValue.CoreDB
                    .GetWorkQueue(itemIdValue, workItemNameValue)
                    , item => (WorkQueue)item);
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }

        /// <summary>
        /// Runs the same SearchWorkQueue query as Search but returns only Item2.ItemCount, dropping
        /// the rows in Item1. Unlike its neighbours it carries no ApiMethod attribute. Paging
        /// arguments are still passed with the same defaults, page 0 and size int.MaxValue.
        /// </summary>
        public static ApiReturn<int> SearchCount(
            [SessionInject] ApiParameter<ICluster> cluster
            , ApiParameter<int?> userId = null
            , ApiParameter<int?> workerId = null
            , ApiParameter<Guid?> workerChildId = null
            , ApiParameter<Guid?> activityId = null
            , ApiParameter<Guid?> workerDefinitionId = null
            , ApiParameter<DateTime?> dueDateFrom = null
            , ApiParameter<DateTime?> dueDateTo = null
            , ApiParameter<ItemStatus?> status = null
            , ApiParameter<WorkItemType?> workItemType = null
            , ApiParameter<Guid?> itemId = null
            , ApiParameter<bool?> activityActive = null
            , ApiParameter<bool?> suspended = null
            , ApiParameter<Guid?> holdId = null
            , ApiParameter<HoldStatus?> holdStatus = null
            , ApiParameter<DateTime?> workerTimestampFrom = null
            , ApiParameter<DateTime?> workerLockTimestampTo = null
            , ApiParameter<string> userToken = null
            , ApiParameter<string> activityName = null
            , ApiParameter<string> activityProcessName = null
            , ApiParameter<string> orderByColumn = null
            , ApiParameter<string> orderByDirection = null
            , ApiParameter<int?> pageSize = null
            , ApiParameter<int?> pageNumber = null
            )
        {
            ApiReturn<int> result
                = new ApiReturn<int>();
            try
            {
                //Get all the parameters out ahead of time for better code readability,
                //and do default assignments if it was important
                var clusterValue = cluster.GetApiParameterValue();
                var userIdValue = userId.GetApiParameterValue();
                // No default here: an unset workerId is passed as null, where Search would pass
                // -2.
                var workerIdValue = workerId.GetApiParameterValue();
                var workerChildIdValue = workerChildId.GetApiParameterValue();
                var activityIdValue = activityId.GetApiParameterValue();
                var workerDefinitionIdValue = workerDefinitionId.GetApiParameterValue();
                var dueDateFromValue = dueDateFrom.GetApiParameterValue();
                var dueDateToValue = dueDateTo.GetApiParameterValue();
                var statusValue = status.GetApiParameterValue();
                var workItemTypeValue = workItemType.GetApiParameterValue();
                var itemIdValue = itemId.GetApiParameterValue();
                var activityActiveValue = activityActive.GetApiParameterValue();
                var suspendedValue = suspended.GetApiParameterValue();
                var holdIdValue = holdId.GetApiParameterValue();
                var holdStatusValue = holdStatus.GetApiParameterValue();
                var workerTimestampFromValue = workerTimestampFrom.GetApiParameterValue();
                var workerLockTimestampToValue = workerLockTimestampTo.GetApiParameterValue();
                var userTokenValue = userToken.GetApiParameterValue();
                var activityNameValue = activityName.GetApiParameterValue();
                var activityProcessNameValue = activityProcessName.GetApiParameterValue();
                // No default column, so an unset orderByColumn reaches SearchWorkQueue as null
                // while the direction still defaults to DESC.
                var orderByColumnValue = orderByColumn.GetApiParameterValue();
                var orderByDirectionValue = orderByDirection.GetApiParameterValue("DESC");
                var pageSizeValue = pageSize.GetApiParameterValue(int.MaxValue);
                var pageNumberValue = pageNumber.GetApiParameterValue(0);

                //Check for required parameters
                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                // The arguments below are positional in the same order as in Search, so any change
                // to SearchWorkQueue's parameter list has to be made in both calls.
                if (result.HasErrors()) return result;

                //Execute the call, stronly typed to instances of the classes, not interfaces
                result.Payload = clusterValue.CoreDB.SearchWorkQueue(
                        userIdValue
                        , workerIdValue
                        , workerChildIdValue
                        , activityIdValue
                        , workerDefinitionIdValue
                        , dueDateFromValue
                        , dueDateToValue
                        , statusValue
                        , workItemTypeValue
                        , activityActiveValue
                        , itemIdValue
                        , suspendedValue
                        , workerTimestampFromValue
                        , workerLockTimestampToValue
                        , userTokenValue
                        , activityNameValue
                        , activityProcessNameValue
                        , orderByColumnValue
                        , orderByDirectionValue
                        , pageSizeValue
                        , pageNumberValue
                        , holdId: holdIdValue
                        , holdStatus: holdStatusValue
                    ).Item2.ItemCount;
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }

        /// <summary>
        /// Forwards two groups of arguments, suffixed Set and Where, plus lock timestamps,
        /// scheduled deletion, hold fields, scheduled hold verification and batch name, to
        /// CoreDB.SetWorkQueue in a single positional call, returning its bool as Payload. None of
        /// the 32 parameters after cluster has a default, so every caller, including the short Set
        /// overload, must supply all of them, even if only as null.
        /// </summary>
        [ApiMethod(Verb = "Set", Noun = "WorkQueue")]
        public static ApiReturn<bool> Set(
            [SessionInject] ApiParameter<ICluster> cluster
            , ApiParameter<int?> userIdSet
            , ApiParameter<int?> workerIdSet
            , ApiParameter<int?> cacheDatabaseIdSet
            , ApiParameter<Guid?> activityIdSet
            , ApiParameter<Guid?> workerDefinitionIdSet
            , ApiParameter<DateTime?> dueDateSet
            , ApiParameter<ItemStatus?> statusSet
            , ApiParameter<WorkItemType?> workItemTypeSet
            , ApiParameter<int?> cachePathIdSet
            , ApiParameter<Guid?> itemIdSet
            , ApiParameter<bool?> activityActiveSet
            , ApiParameter<bool?> suspendedSet
            , ApiParameter<int?> userIdWhere
            , ApiParameter<int?> workerIdWhere
            , ApiParameter<int?> cacheDatabaseIdWhere
            , ApiParameter<Guid?> activityIdWhere
            , ApiParameter<Guid?> workerDefinitionIdWhere
            , ApiParameter<DateTime?> dueDateFromWhere
            , ApiParameter<DateTime?> dueDateToWhere
            , ApiParameter<ItemStatus?> statusWhere
            , ApiParameter<WorkItemType?> workItemTypeWhere
            , ApiParameter<int?> cachePathIdWhere
            , ApiParameter<Guid?> itemIdWhere
            , ApiParameter<bool?> activityActiveWhere
            , ApiParameter<bool?> suspendedWhere
            , ApiParameter<DateTime?> workerWorkerLockTimeStamp
            , ApiParameter<DateTime?> userLockTimeStamp
            , ApiParameter<DateTime?> scheduledDeletion
            , ApiParameter<Guid?> holdId
            , ApiParameter<HoldStatus?> holdStatus
            , ApiParameter<DateTime?> scheduledHoldVerification
            , ApiParameter<string> batchNameSet)
        {
            ApiReturn<bool> result
                = new ApiReturn<bool>();
            try
            {
                //Get all the parameters out ahead of time for better code readability
                var clusterValue = cluster.GetApiParameterValue();
                var userIdSetValue = userIdSet.GetApiParameterValue();
                var workerIdSetValue = workerIdSet.GetApiParameterValue();
                var cacheDatabaseIdSetValue = cacheDatabaseIdSet.GetApiParameterValue();
                var activityIdSetValue = activityIdSet.GetApiParameterValue();
                var workerDefinitionIdSetValue = workerDefinitionIdSet.GetApiParameterValue();
                var dueDateSetValue = dueDateSet.GetApiParameterValue();
                var statusSetValue = statusSet.GetApiParameterValue();
                var workItemTypeSetValue = workItemTypeSet.GetApiParameterValue();
                var cachePathIdSetValue = cachePathIdSet.GetApiParameterValue();
                var itemIdSetValue = itemIdSet.GetApiParameterValue();
                var activityActiveSetValue = activityActiveSet.GetApiParameterValue();
                var suspendedSetValue = suspendedSet.GetApiParameterValue();
                var userIdWhereValue = userIdWhere.GetApiParameterValue();
                var workerIdWhereValue = workerIdWhere.GetApiParameterValue();
                var cacheDatabaseIdWhereValue = cacheDatabaseIdWhere.GetApiParameterValue();
                var activityIdWhereValue = activityIdWhere.GetApiParameterValue();
                var workerDefinitionIdWhereValue = workerDefinitionIdWhere.GetApiParameterValue();
                var dueDateFromWhereValue = dueDateFromWhere.GetApiParameterValue();
                var dueDateToWhereValue = dueDateToWhere.GetApiParameterValue();
                var statusWhereValue = statusWhere.GetApiParameterValue();
                var workItemTypeWhereValue = workItemTypeWhere.GetApiParameterValue();
                var cachePathIdWhereValue = cachePathIdWhere.GetApiParameterValue();
                var itemIdWhereValue = itemIdWhere.GetApiParameterValue();
                var activityActiveWhereValue = activityActiveWhere.GetApiParameterValue();
                var suspendedWhereValue = suspendedWhere.GetApiParameterValue();
                var workerWorkerLockTimeStampValue = workerWorkerLockTimeStamp.GetApiParameterValue();
                var userLockTimeStampValue = userLockTimeStamp.GetApiParameterValue();
                var scheduledDeletionValue = scheduledDeletion.GetApiParameterValue();
                var holdIdValue = holdId.GetApiParameterValue();
                var holdStatusValue = holdStatus.GetApiParameterValue();
                var scheduledHoldVerificationValue = scheduledHoldVerification.GetApiParameterValue();
                var batchNameSetValue = batchNameSet.GetApiParameterValue();

                //Check for required parameters
                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                // Only the cluster is checked; no Where value is required here. The 32 values
                // below follow this method's own parameter order one for one, so adding a
                // parameter means inserting it at the matching position in both lists.
                if (result.HasErrors()) return result;

                //Execute the call, stronly typed to instances of the classes, not interfaces
                result.Payload = clusterValue.CoreDB.SetWorkQueue(
                      userIdSetValue
                    , workerIdSetValue
                    , cacheDatabaseIdSetValue
                    , activityIdSetValue
                    , workerDefinitionIdSetValue
                    , dueDateSetValue
                    , statusSetValue
                    , workItemTypeSetValue
                    , cachePathIdSetValue
                    , itemIdSetValue
                    , activityActiveSetValue
                    , suspendedSetValue
                    , userIdWhereValue
                    , workerIdWhereValue
                    , cacheDatabaseIdWhereValue
                    , activityIdWhereValue
                    , workerDefinitionIdWhereValue
                    , dueDateFromWhereValue
                    , dueDateToWhereValue
                    , statusWhereValue
                    , workItemTypeWhereValue
                    , cachePathIdWhereValue
                    , itemIdWhereValue
                    , activityActiveWhereValue
                    , suspendedWhereValue
                    , workerWorkerLockTimeStampValue
                    , userLockTimeStampValue
                    , scheduledDeletionValue
                    , holdIdValue
                    , holdStatusValue
                    , scheduledHoldVerificationValue
                    , batchNameSetValue);
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }

        /// <summary>
        /// Sets the given values on one work item (<paramref name="id"/> or <paramref name="workItemId"/>),
        /// or on every item at the activity <paramref name="updatedBy"/>.
        /// </summary>
        public static ApiReturn<bool> Set(
            [SessionInject] ApiParameter<ICluster> cluster
            , ApiParameter<Guid?> id = null
            , ApiParameter<Guid?> workItemId = null
            , ApiParameter<bool?> active = null
            , ApiParameter<Guid?> activityId = null
            , ApiParameter<Guid?> workerId = null
            , ApiParameter<DateTime?> dueDate = null
            , ApiParameter<ItemStatus?> status = null
            , ApiParameter<Guid?> holdId = null
            , ApiParameter<HoldStatus?> holdStatus = null
            , ApiParameter<DateTime?> scheduledHoldVerification = null
            , ApiParameter<Guid?> updatedBy = null)
        {
            // Maps onto the full Set by position: activityId fills activityIdSet, workerId fills
            // workerDefinitionIdSet, dueDate, status and active fill dueDateSet, statusSet and
            // activityActiveSet, updatedBy fills activityIdWhere, and the item id fills
            // itemIdWhere; holdId, holdStatus and scheduledHoldVerification keep their own slots
            // and every other slot is null. The item id is id's value, falling back to
            // workItemId's value when id is unset, so with id absent and workItemId X the filter
            // is X. Many slots are Guid? or null, so a one-slot shift still compiles.
            return Set(cluster, null, null, null, activityId, workerId, dueDate, status, null, null, null, active, null,
                null, null, null, updatedBy, null, null, null, null, null, null, id.GetApiParameterValue(workItemId.GetApiParameterValue()), null, null,
                null, null, null, holdId, holdStatus, scheduledHoldVerification, null);
        }

        /// <summary>
        /// Deletes one work item, named either by a WorkQueue object (ByObject set) or a bare id
        /// (ById set), first from CoreDB and then its batch events from the cluster's EventRouter,
        /// using the same id for both calls.
        /// </summary>
        [ApiMethod(Verb = "Delete", Noun = "WorkQueue")]
        public static ApiReturn DeleteWorkQueueItem(
            [SessionInject] ApiParameter<ICluster> cluster
            , [ParamSet("ByObject")] ApiParameter<WorkQueue> workQueue
            , [ParamSet("ById")] ApiParameter<Guid?> workQueueId = null)
        {
            ApiReturn result = new ApiReturn();
            try
            {
                var clusterValue = cluster.GetApiParameterValue();
                var workQueueValue = workQueue.GetApiParameterValue();
                var workQueueIdValue = workQueueId.GetApiParameterValue(Guid.Empty);

                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                // Both checks run before the return below, so a call missing the cluster and the
                // target gets both errors in one result.
                if (workQueueValue == null && !workQueueIdValue.HasValue)
                    result.AddError(new ArgumentException("WorkQueue object or WorkQueue Id required."));
                if (result.HasErrors()) return result;

                // When an object and an id are both supplied the object wins, and its ItemId
                // replaces the id argument.
                workQueueIdValue = workQueueValue != null
                    ? workQueueValue.ItemId
                    : workQueueIdValue;
                // The database row goes first; if it throws, the catch records the error and
                // EventRouter is never called, while a failure in DeleteBatchEvents leaves the row
                // already deleted and is reported the same way.
                clusterValue.CoreDB.DeleteWorkQueueItem(workQueueIdValue.Value);
                clusterValue.EventRouter.DeleteBatchEvents(workQueueIdValue.Value);
            }
            catch (Exception ex)
            {
                // This ApiReturn carries no payload, so success shows only as the absence of
                // errors.
                result.AddError(ex);
            }
            return result;
        }

        /// <summary>
        /// Unlocks one work item through CoreDB.UnlockWorkItem, chosen by object or id as in
        /// DeleteWorkQueueItem. Here workQueueId has no default in the signature, so callers must
        /// pass it, even as null, when using the object form.
        /// </summary>
        [ApiMethod(Verb = "Unlock", Noun = "WorkQueue")]
        public static ApiReturn UnlockWorkQueueItem(
            [SessionInject] ApiParameter<ICluster> cluster
            , [ParamSet("ByObject")] ApiParameter<WorkQueue> workQueue
            , [ParamSet("ById")] ApiParameter<Guid?> workQueueId)
        {
            ApiReturn result = new ApiReturn();
            try
            {
                var clusterValue = cluster.GetApiParameterValue();
                var workQueueValue = workQueue.GetApiParameterValue();
                var workQueueIdValue = workQueueId.GetApiParameterValue(Guid.Empty);

                if (clusterValue == null)
                    result.AddError(new ArgumentNullException(nameof(cluster)));
                if (workQueueValue == null && !workQueueIdValue.HasValue)
                    result.AddError(new ArgumentException("WorkQueue object or WorkQueue Id required."));
                if (result.HasErrors()) return result;

                // A supplied WorkQueue object takes precedence over the id argument, as in
                // DeleteWorkQueueItem.
                workQueueIdValue = workQueueValue != null
                    ? workQueueValue.ItemId
                    : workQueueIdValue;
                // The two bool arguments are fixed for every call from this method; callers cannot
                // change them through its parameters.
                clusterValue.CoreDB.UnlockWorkItem(workQueueIdValue.Value, true, false);
            }
            catch (Exception ex)
            {
                result.AddError(ex);
            }
            return result;
        }

        #endregion
    }
}
