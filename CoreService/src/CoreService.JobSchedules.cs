/*
 * Exposes job schedule operations for interval, monthly, weekly and daily schedules by forwarding
 * each call to the matching logic class, together with the shared Cluster member. Each kind has an
 * object form, which hands the logic class a schedule instance, and an Id form, which passes null
 * in that slot and supplies a Guid next instead. Add, Get and Set wrap only the logic result's
 * Payload in a DataOperationResult, while Remove methods turn the logic result into a bool. No
 * other state is used here, and none of these methods calls another.
 */
using Capture.Core.Data;
using Capture.Core.Data.Configuration;
using Capture.Core.Utility;
using CoreServiceTypes.Common;
using DispatchLayer;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using KL.PubSub.Contracts;
using CYRIRIO.SystemsLayer;
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Services;
using System.Data.Common;
using System.Data.SqlClient;
using KL.Service.Registration;
using Capture.Core.Data.Api.Jobs;
using Capture.Core.Data.Jobs;
using Capture.Core.Data.Api;
using Capture.Core.Data.Contracts.Jobs;
using KL.PubSub.NATS;
using CoreServiceTypes;

namespace CoreService
{
    using JobSchedule = Capture.Core.Data.Api.Jobs.JobSchedule;
    using JobScheduleDaily = Capture.Core.Data.Api.Jobs.JobScheduleDaily;
    using JobScheduleInterval = Capture.Core.Data.Api.Jobs.JobScheduleInterval;
    using JobScheduleMonthly = Capture.Core.Data.Api.Jobs.JobScheduleMonthly;
    using JobScheduleWeekly = Capture.Core.Data.Api.Jobs.JobScheduleWeekly;
    public partial class CoreService : ICoreService
    {
        /// <summary>
        /// The whole interval object goes to the logic class. Only the returned Payload is placed
        /// in the wrapper, so the logic result's own error state is not carried into this value.
        /// </summary>
        public DataOperationResult<JobScheduleInterval> SetJobScheduleIntervalByObject(JobScheduleInterval jobScheduleInterval)
        {
            return new DataOperationResult<JobScheduleInterval>(JobScheduleIntervalLogic.Set(Cluster, jobScheduleInterval).Payload);
        }

        public DataOperationResult<JobScheduleInterval> SetJobScheduleIntervalById(Guid? id, TimeSpan? interval)
        {
            // Null fills the object slot, so the logic class works from id and interval. Both are
            // nullable and are forwarded as given, null included.
            return new DataOperationResult<JobScheduleInterval>(JobScheduleIntervalLogic.Set(Cluster, null, id, interval).Payload);
        }

        public DataOperationResult<bool> RemoveJobScheduleIntervalByObject(JobScheduleInterval jobScheduleInterval, bool permanent)
        {
            // Success is the negation of HasError. A removal whose result reports an error yields
            // false, and any other yields true; permanent is passed by name unchanged.
            return new DataOperationResult<bool>(!JobScheduleIntervalLogic.Remove(Cluster, jobScheduleInterval, permanent: permanent).HasError());
        }

        public DataOperationResult<bool> RemoveJobScheduleIntervalById(Guid? id, bool permanent)
        {
            // Same bool mapping as the object form. Here null fills the object slot, and id and
            // permanent follow it by position.
            return new DataOperationResult<bool>(!JobScheduleIntervalLogic.Remove(Cluster, null, id, permanent).HasError());
        }

        #region ScheduleMonthly
        /// <summary>
        /// Both day and lastDay are forwarded as named arguments, so the logic class decides which
        /// one applies when lastDay is true. specifiedId is passed through, null included.
        /// </summary>
        public DataOperationResult<JobScheduleMonthly> AddJobScheduleMonthlyByObject(JobSchedule jobSchedule, int day, bool lastDay, Guid? specifiedId)
        {
            return new DataOperationResult<JobScheduleMonthly>(JobScheduleMonthlyLogic.Add(Cluster, jobSchedule, day: day, lastDay: lastDay, specifiedId: specifiedId).Payload);
        }

        public DataOperationResult<JobScheduleMonthly> AddJobScheduleMonthlyById(Guid? jobScheduleId, int day, bool lastDay, Guid? specifiedId)
        {
            // Named arguments after the positional jobScheduleId keep day, lastDay and specifiedId
            // bound to the right parameters whatever their order in Add.
            return new DataOperationResult<JobScheduleMonthly>(JobScheduleMonthlyLogic.Add(Cluster, null, jobScheduleId, day: day, lastDay: lastDay, specifiedId: specifiedId).Payload);
        }

        public DataOperationResult<JobScheduleMonthly[]> GetJobScheduleMonthlyByObject(JobSchedule jobSchedule)
        {
            return new DataOperationResult<JobScheduleMonthly[]>(JobScheduleMonthlyLogic.Get(Cluster, jobSchedule).Payload);
        }

        /// <summary>
        /// Returns the array Payload for the schedule identified by jobScheduleId, with null in the
        /// object slot.
        /// </summary>
        public DataOperationResult<JobScheduleMonthly[]> GetJobScheduleMonthlyById(Guid? jobScheduleId)
        {
            return new DataOperationResult<JobScheduleMonthly[]>(JobScheduleMonthlyLogic.Get(Cluster, null, jobScheduleId).Payload);
        }

        public DataOperationResult<JobScheduleMonthly> SetJobScheduleMonthlyByObject(JobScheduleMonthly jobScheduleMonthly)
        {
            return new DataOperationResult<JobScheduleMonthly>(JobScheduleMonthlyLogic.Set(Cluster, jobScheduleMonthly).Payload);
        }

        public DataOperationResult<JobScheduleMonthly> SetJobScheduleMonthlyById(Guid? id, int? day, bool? lastDay)
        {
            // Unlike in Add, day and lastDay are nullable here and are forwarded by position after
            // id.
            return new DataOperationResult<JobScheduleMonthly>(JobScheduleMonthlyLogic.Set(Cluster, null, id, day, lastDay).Payload);
        }

        public DataOperationResult<bool> RemoveJobScheduleMonthlyByObject(JobScheduleMonthly jobScheduleMonthly, bool permanent)
        {
            return new DataOperationResult<bool>(!JobScheduleMonthlyLogic.Remove(Cluster, jobScheduleMonthly, permanent: permanent).HasError());
        }

        public DataOperationResult<bool> RemoveJobScheduleMonthlyById(Guid? id, bool permanent)
        {
            return new DataOperationResult<bool>(!JobScheduleMonthlyLogic.Remove(Cluster, null, id, permanent).HasError());
        }
        #endregion

        #region ScheduleWeekly
        /// <summary>
        /// A weekly entry takes a Day value rather than a number. It is forwarded by name together
        /// with specifiedId.
        /// </summary>
        public DataOperationResult<JobScheduleWeekly> AddJobScheduleWeeklyByObject(JobSchedule jobSchedule, Day dayOfWeek, Guid? specifiedId)
        {
            return new DataOperationResult<JobScheduleWeekly>(JobScheduleWeeklyLogic.Add(Cluster, jobSchedule, dayOfWeek: dayOfWeek, specifiedId: specifiedId).Payload);
        }

        public DataOperationResult<JobScheduleWeekly> AddJobScheduleWeeklyById(Guid? jobScheduleId, Day dayOfWeek, Guid? specifiedId)
        {
            return new DataOperationResult<JobScheduleWeekly>(JobScheduleWeeklyLogic.Add(Cluster, null, jobScheduleId, dayOfWeek: dayOfWeek, specifiedId: specifiedId).Payload);
        }

        public DataOperationResult<JobScheduleWeekly[]> GetJobScheduleWeeklyByObject(JobSchedule jobSchedule)
        {
            return new DataOperationResult<JobScheduleWeekly[]>(JobScheduleWeeklyLogic.Get(Cluster, jobSchedule).Payload);
        }

        public DataOperationResult<JobScheduleWeekly[]> GetJobScheduleWeeklyById(Guid? jobScheduleId)
        {
            return new DataOperationResult<JobScheduleWeekly[]>(JobScheduleWeeklyLogic.Get(Cluster, null, jobScheduleId).Payload);
        }

        public DataOperationResult<JobScheduleWeekly> SetJobScheduleWeeklyByObject(JobScheduleWeekly jobScheduleWeekly)
        {
            return new DataOperationResult<JobScheduleWeekly>(JobScheduleWeeklyLogic.Set(Cluster, jobScheduleWeekly).Payload);
        }

        public DataOperationResult<JobScheduleWeekly> SetJobScheduleWeeklyById(Guid? id, Day? dayOfWeek)
        {
            // dayOfWeek is a nullable Day here and is forwarded by position after id.
            return new DataOperationResult<JobScheduleWeekly>(JobScheduleWeeklyLogic.Set(Cluster, null, id, dayOfWeek).Payload);
        }

        public DataOperationResult<bool> RemoveJobScheduleWeeklyByObject(JobScheduleWeekly jobScheduleWeekly, bool permanent)
        {
            return new DataOperationResult<bool>(!JobScheduleWeeklyLogic.Remove(Cluster, jobScheduleWeekly, permanent: permanent).HasError());
        }

        public DataOperationResult<bool> RemoveJobScheduleWeeklyById(Guid? id, bool permanent)
        {
            // Returns true unless the weekly removal result reports an error.
            return new DataOperationResult<bool>(!JobScheduleWeeklyLogic.Remove(Cluster, null, id, permanent).HasError());
        }
        #endregion

        #region ScheduleDaily
        public DataOperationResult<JobScheduleDaily> AddJobScheduleDailyByObject(JobSchedule jobSchedule, Guid? specifiedId)
        {
            // Only the parent schedule and specifiedId are forwarded. No start or end times are
            // given, unlike the Id form below.
            return new DataOperationResult<JobScheduleDaily>(JobScheduleDailyLogic.Add(Cluster, jobSchedule, specifiedId: specifiedId).Payload);
        }

        /// <summary>
        /// Start and end arrive both as TimeSpan values and as separate hour, minute and second
        /// parts, all nullable. Every one is passed by position in this order, so the logic class
        /// decides how they combine.
        /// </summary>
        public DataOperationResult<JobScheduleDaily> AddJobScheduleDailyById(Guid? jobScheduleId, TimeSpan? startTime, TimeSpan? endTime, int? startHour, int? startMinute, int? startSecond, int? endHour, int? endMinute, int? endSecond, Guid? specifiedId)
        {
            return new DataOperationResult<JobScheduleDaily>(JobScheduleDailyLogic.Add(Cluster, null, jobScheduleId, startTime, endTime, startHour, startMinute, startSecond, endHour, endMinute, endSecond, specifiedId: specifiedId).Payload);
        }

        public DataOperationResult<JobScheduleDaily[]> GetJobScheduleDailyByObject(JobSchedule jobSchedule, Guid? id, bool? includeDeleted)
        {
            // The third argument is null because the object is supplied. id and includeDeleted are
            // forwarded to narrow the lookup, and the array Payload is returned.
            return new DataOperationResult<JobScheduleDaily[]>(JobScheduleDailyLogic.Get(Cluster, jobSchedule, null, id, includeDeleted).Payload);
        }

        public DataOperationResult<JobScheduleDaily[]> GetJobScheduleDailyById(Guid? jobScheduleId, Guid? id, bool? includeDeleted)
        {
            // Here the schedule slot is null and jobScheduleId takes the third position, followed
            // by id and includeDeleted.
            return new DataOperationResult<JobScheduleDaily[]>(JobScheduleDailyLogic.Get(Cluster, null, jobScheduleId, id, includeDeleted).Payload);
        }

        public DataOperationResult<JobScheduleDaily> SetJobScheduleDailyByObject(JobScheduleDaily jobScheduleDaily)
        {
            // Passes the whole daily entry to the logic class and returns the Payload of its
            // result.
            return new DataOperationResult<JobScheduleDaily>(JobScheduleDailyLogic.Set(Cluster, jobScheduleDaily).Payload);
        }
        #endregion
    }
}
