/*
 * Maps stored procedures of the core SQL database onto methods covering work items and their
 * locks, scheduled jobs and schedules, activity processes and definitions, the manual queue,
 * holds, workers and log entries. Apart from DeleteBatchLogs, each database method gets an
 * executor from GetExecutor by procedure name, adds named parameters, then runs it as a non-query,
 * a scalar or a reader. Reader rows are turned field by field into model objects. NULL columns
 * become defaults such as Guid.Empty, empty strings or null nullables. Several lookups read result
 * sets in a fixed order and hang child rows on parents by id. The static WorkerID is shared by
 * every instance and sent by the release, commit, complete and error calls, so it has to be set
 * before they run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.Jobs;
using Capture.Core.Data.Contracts.Management;
using Capture.Core.Data.Contracts.WorkItems;
using Capture.Core.Data.Jobs;
using Capture.Core.Data.WorkItems;
using Capture.Core.DataLayer;
using Capture.Core.Utility;
using Newtonsoft.Json;

namespace Capture.Core.Data.Access
{
    [DataContract(IsReference = true)]
    [KnownType(typeof(CoreDB))]
    public partial class CoreDB : Sql, ICoreDB
    {
       

        #region Statics

        /// <summary>
        /// Shared by all CoreDB instances in the process rather than held per connection.
        /// ReleaseItem(IWorkItem), CommitItem, CompleteItem, CompleteJob and ErrorItem(Guid, Guid,
        /// Exception) send it as the WorkerID parameter. Until a caller assigns it, those
        /// procedures receive 0.
        /// </summary>
        public static int WorkerID = 0;

        #endregion

        #region fields

        /// <summary>
        /// Backing field for Locker. It stays null until the property is first read.
        /// </summary>
        private Capture.Core.Utility.Locking<ICoreDB> _locker = null;

        /// <summary>
        /// Overwritten by every read of Id, so a value stored through the setter survives only
        /// until the next get.
        /// </summary>
        private string _id;

        public const int MaxErrorLength = 3500;

        #endregion

        #region Properties

        /// <summary>
        /// Created lazily on first access around this instance, with false as the second
        /// constructor argument. Later reads return the same object.
        /// </summary>
        private Locking<ICoreDB> Locker
        {
            get { return _locker ?? (_locker = new Locking<ICoreDB>(this, false)); }
        }



        #endregion

        #region ctor

        /// <summary>
        /// Copies only the connection string from another ICoreDB. Nothing else from that instance
        /// carries over, and WorkerID is static anyway.
        /// </summary>
        public CoreDB(ICoreDB coreDb)
        {
            _connectionString = coreDb.ConnectionString;
        }

        /// <summary>
        /// Stores the string as given. It is parsed only when Id, DataSource or Database is read,
        /// or when a command runs.
        /// </summary>
        public CoreDB(string connectionString)
        {
            _connectionString = connectionString;
        }

        #endregion

        /// <summary>
        /// Built from the connection string on every read, as data source and database joined by a
        /// backslash. For example, a server "srv01" with database "Core" gives "srv01\Core". The
        /// SqlConnection is only constructed to parse the string and is never opened.
        /// </summary>
        public string Id
        {
            get
            {
                var SqlCon = new SqlConnection(_connectionString);
                _id = string.Format("{0}\\{1}", SqlCon.DataSource, SqlCon.Database);
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Parses the stored connection string through a new, unopened SqlConnection and returns
        /// its data source part. No round trip to the server happens.
        /// </summary>
        public string DataSource
        {
            get
            {
                var SqlCon = new SqlConnection(_connectionString);
                return SqlCon.DataSource;
            }
        }

        /// <summary>
        /// Like DataSource, this reads the database name out of the connection string without
        /// connecting.
        /// </summary>
        public string Database
        {
            get
            {
                var SqlCon = new SqlConnection(_connectionString);
                return SqlCon.Database;
            }
        }

        /// <summary>
        /// Unlike every other method here, this one uses the MonitorDB connection string passed in,
        /// not the instance's own. It opens its own SqlConnection and runs DeleteBatchLogs
        /// directly, without GetExecutor. Both the connection and the command are disposed by the
        /// using blocks, even when the procedure throws.
        /// </summary>
        public void DeleteBatchLogs(string MonitorDB, Guid batchId)
        {
            using (var sqlConnection = new SqlConnection(MonitorDB))
            {
                sqlConnection.Open();
                using (var sqlCommand = new SqlCommand("DeleteBatchLogs", sqlConnection) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@batchId", batchId) }, })
                {
                    sqlCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Sends every field of the job to Jobs_CreateScheduledJob in one call. The Status and
        /// LastRuntime fields are not sent, unlike in UpdateScheduledJob.
        /// </summary>
        public void CreateScheduledJob(IScheduledJob scheduledJob)
        {
            using (var executor = GetExecutor("Jobs_CreateScheduledJob"))
            {
                executor.AddParameter("Id", scheduledJob.Id);
                executor.AddParameter("Name", scheduledJob.Name);
                executor.AddParameter("DisplayName", scheduledJob.DisplayName);
                executor.AddParameter("JobScriptID", scheduledJob.JobScriptId);
                executor.AddParameter("JobScriptName", scheduledJob.JobScriptName);
                executor.AddParameter("JobScheduleId", scheduledJob.JobScheduleId);
                // ScriptBlock is always stored as an empty string. BuildJob later fills the script
                // text from the cluster's job scripts by JobScriptId.
                executor.AddParameter("ScriptBlock", "");
                executor.AddParameter("NextRuntime", scheduledJob.NextRuntime);
                executor.AddParameter("Limiter", scheduledJob.Limiter);
                // Scope and Type are enums sent as byte values. The columns are read back through
                // ParseEnum in GetScheduledJobs and BuildJob.
                executor.AddParameter("JobScope", (byte)scheduledJob.Scope);
                executor.AddParameter("Parameters", scheduledJob.Parameters);
                executor.AddParameter("JobType", (byte)scheduledJob.Type);
                executor.AddParameter("Enabled", scheduledJob.Enabled);
                executor.AddParameter("SystemCreated", scheduledJob.SystemCreated);
                var reader = executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Either argument identifies the job. When scheduledJob is given its Id wins, otherwise
        /// scheduledJobId is used. If both are null, the Id parameter gets a null value.
        /// </summary>
        public void DeleteScheduledJob(IScheduledJob scheduledJob = null, Guid? scheduledJobId = null)
        {
            using (var executor = GetExecutor("Jobs_DeleteScheduledJob"))
            {
                executor.AddParameter("Id", scheduledJob == null ? scheduledJobId : scheduledJob.Id);
               
                var reader = executor.ExecuteNonQuery();
                
            }
        }

        /// <summary>
        /// Sends the full job state, including Status and LastRuntime, to Jobs_UpdateScheduledJob.
        /// </summary>
        public void UpdateScheduledJob(IScheduledJob scheduledJob)
        {
            using (var executor = GetExecutor("Jobs_UpdateScheduledJob"))
            {
                executor.AddParameter("Id", scheduledJob.Id);
                executor.AddParameter("Name", scheduledJob.Name);
                executor.AddParameter("DisplayName", scheduledJob.DisplayName);
                executor.AddParameter("JobScriptID", scheduledJob.JobScriptId);
                executor.AddParameter("JobScriptName", scheduledJob.JobScriptName);
                executor.AddParameter("JobScheduleId", scheduledJob.JobScheduleId);
                executor.AddParameter("ScriptBlock", "");
                executor.AddParameter("Status", (byte)scheduledJob.Status);
                executor.AddParameter("NextRuntime", scheduledJob.NextRuntime);
                // A missing LastRun and DateTime.MinValue both go out as null. GetScheduledJobs
                // turns a NULL LastRuntime into default(DateTime), which equals MinValue, so a job
                // read and saved again keeps a NULL column rather than year 0001.
                executor.AddParameter("LastRuntime", scheduledJob.LastRun == null || scheduledJob.LastRun == DateTime.MinValue ? null : scheduledJob.LastRun);
                executor.AddParameter("Parameters", scheduledJob.Parameters);
                executor.AddParameter("JobScope", (byte)scheduledJob.Scope);
                executor.AddParameter("Limiter", scheduledJob.Limiter);
                executor.AddParameter("JobType", (byte)scheduledJob.Type);
                executor.AddParameter("Enabled", scheduledJob.Enabled);
                executor.AddParameter("SystemCreated", scheduledJob.SystemCreated);
                var reader = executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Role and activity default to Guid.Empty and batchName to an empty string. The
        /// procedure's scalar result is cast straight to Guid and returned, so a NULL or missing
        /// result makes the cast throw.
        /// </summary>
        public Guid CreateWorkItem(Guid workitemId, Guid roleId = new Guid(), Guid activityId = new Guid(), string batchName = "")
        {
            Guid workitemIdout;

            using (var executor = GetExecutor("CreateWorkItem"))
            {
                // CacheDatabase, SlaMinutes, CachePathId and ActivityActive are sent as fixed
                // values. Callers cannot change them through this method.
                executor.AddParameter("CacheDatabase", 0);
                executor.AddParameter("Activity", activityId);
                executor.AddParameter("RoleID", roleId);
                executor.AddParameter("SlaMinutes", 5);
                // Sent as DBNull rather than a number. ReleaseItem(Guid) calls the same procedure
                // with Lock set to -1 instead.
                executor.AddParameter("Lock", DBNull.Value);
                executor.AddParameter("ItemID", workitemId);
                executor.AddParameter("CachePathId", 0);
                executor.AddParameter("ActivityActive", true);
                executor.AddParameter("BatchName", batchName);
                                
                workitemIdout =(Guid)executor.ExecuteScalar();
            }

            return workitemIdout;
        }

        /// <summary>
        /// Convenience overload with no item id and no filters. It delegates to the full overload
        /// with a null guid.
        /// </summary>
        public List<IWorkQueue> GetWorkQueueItems(WorkItemType workItemType, string userToken = "")
        {
            Guid? output;
            output = null;
            return this.GetWorkQueueItems(workItemType, output, default(ItemStatus?), default(Guid?), "", userToken);
        }
        /// <summary>
        /// Parses the text id before delegating. A null string throws ArgumentNullException and a
        /// malformed one throws FormatException before any database call.
        /// </summary>
        public List<IWorkQueue> GetWorkQueueItems(WorkItemType workItemType, string guid, string userToken = "")
        {
            return this.GetWorkQueueItems(workItemType, new Guid?(Guid.Parse(guid)), default(ItemStatus?), default(Guid?), "",userToken);
        }
        /// <summary>
        /// Each optional filter is added to the command only when it carries a value. The
        /// GetWorkItems procedure therefore sees a parameter as absent rather than null when a
        /// filter is not used.
        /// </summary>
        public List<IWorkQueue> GetWorkQueueItems(WorkItemType workItemType,
            Guid? guid,
            ItemStatus? status = null,
            Guid? activityId = null,
            string name = "" ,
            string userToken = "")
        {
            var toReturn = new List<IWorkQueue>();
            
            using (var command = GetExecutor("GetWorkItems"))
            {
                // The item type goes out as its int value. Status, by contrast, is sent as the
                // enum itself.
                command.AddParameter("WorkItemType", (int) workItemType);

                if (status != null)
                {
                    command.AddParameter("status", status.Value);
                }
                // Guid.Empty is treated the same as null here. Passing an empty activity id does
                // not filter on activity.
                if (activityId != null && activityId != Guid.Empty)
                {
                    command.AddParameter("activityId", activityId);
                }

                if (!string.IsNullOrEmpty(name))
                {
                    command.AddParameter("name", name);
                }
                // Without a guid the result can hold many rows, one per matching item. Each row is
                // mapped by GetWorkQueueItem.
                if (guid != null)
                    command.AddParameter("GUID", guid);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        toReturn.Add(GetWorkQueueItem(reader));
                    }
                }
            }

            return toReturn;
        }
        /// <summary>
        /// Asks GetNextWorkItem for one item for this worker, role and child, stamping the request
        /// with the current UTC time. Only the first returned row is used; with no row the result
        /// is null.
        /// </summary>
        public IWorkQueue GetNextWorkQueueItem(Guid roleID, int workerId, Guid childId)
        {
            using (var command = GetExecutor("GetNextWorkItem"))
            {
                command.AddParameter("WorkerID", workerId);
                command.AddParameter("RoleID", roleID);
                command.AddParameter("WorkerTimeStamp",DateTime.UtcNow);
                command.AddParameter("WorkerChildId", childId);

                using (var reader = command.ExecuteReader())
                {
                    // Any further rows in the result are ignored.
                    if (reader.Read())
                    {
                        return GetWorkQueueItem(reader);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Shared row mapper for GetWorkItems, GetNextWorkItem and TryGetManualItem results, so all
        /// three procedures must return these same column names.
        /// </summary>
        private IWorkQueue GetWorkQueueItem(SqlDataReader reader)
        {
            
            // ItemType and Status go through Convert.ToInt32 and then a byte cast before becoming
            // enums, so the columns may hold any integer type. Nullable lock, hold and schedule
            // columns become null when they are DBNull. LockWorkerId and the Guid columns are
            // parsed from their string form.
            var toReturn = new WorkQueue
            {
                ItemType = (WorkItemType)(byte)Convert.ToInt32(reader["ItemType"]),
                ItemId = (Guid)reader["ID"],
                ActivityId = (Guid)reader["Activity"],
                Status = (ItemStatus)(byte)Convert.ToInt32(reader["Status"]),
                ActivityActive = (bool)reader["ActivityActive"],
                Suspended = (bool)reader["Suspended"],
                DueDate = (DateTime)reader["DueDate"],
                UserToken = reader["UserToken"].ToString(),
                LockWorkerId = reader["LockWorkerId"] != DBNull.Value ? int.Parse(reader["LockWorkerId"].ToString()) : new int?(),
                LockWorkerChildId = reader["LockWorkerChildId"] != DBNull.Value ? Guid.Parse(reader["LockWorkerChildId"].ToString()) : new Guid?(),
                WorkerLockTimeStamp = reader["WorkerLockTimeStamp"] != DBNull.Value ? (DateTime?)reader["WorkerLockTimeStamp"] : null,
                UserLockTimeStamp = reader["UserLockTimeStamp"] != DBNull.Value ? (DateTime?)reader["UserLockTimeStamp"] : null,
                ScheduledDeletion = reader["ScheduledDeletion"] != DBNull.Value ? (DateTime?)reader["ScheduledDeletion"] : null,
                HoldId = reader["HoldID"] != DBNull.Value ? Guid.Parse(reader["HoldID"].ToString()) : new Guid?(),
                HoldStatus = reader["HoldStatus"] != DBNull.Value ? (HoldStatus?)Convert.ToInt32(reader["HoldStatus"].ToString()) : null,
                ScheduledHoldVerification = reader["ScheduledHoldVerification"] != DBNull.Value ? (DateTime?)reader["ScheduledHoldVerification"] : null
            };
            return toReturn;
        }

       
        /// <summary>
        /// Jobs_GetNextJob receives the worker, child, machine and role, plus whether only system
        /// jobs may be taken. The cluster is passed on so BuildJob can look up the job's script
        /// text.
        /// </summary>
        public IScheduledJob GetNextJob(ICluster cluster, string machineName,string roleName, bool systemJobsOnly, Guid workerChildId, int workerId)
        {
            using (var command = GetExecutor("Jobs_GetNextJob"))
            {
                command.AddParameter("WorkerID", workerId);
                command.AddParameter("WorkerChildId", workerChildId);
                command.AddParameter("MachineName", machineName);
                command.AddParameter("RoleName", roleName);
                command.AddParameter("IsSystemThread", systemJobsOnly);
                using (var reader = command.ExecuteReader())
                {
                    return this.BuildJob(cluster, reader);
                }
            }
        }



        /// <summary>
        /// With lockItem set, the procedure is asked to lock the item for userToken while returning
        /// it. The first row is mapped, and the result is null when nothing comes back.
        /// </summary>
        public IWorkQueue GetManualWorkItem(Guid itemID, bool lockItem, string userToken)
        {            
            using (var command = GetExecutor("TryGetManualItem"))
            {
                command.AddParameter("ItemID", itemID);
                command.AddParameter("LockItem", lockItem);
                command.AddParameter("UserToken", userToken);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        return GetWorkQueueItem(reader);
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Success is judged only by whether LockWorkItem returns at least one row. The row's
        /// contents are not read. A null userToken is passed through as the LockUser value.
        /// </summary>
        public bool LockWorkItem(Guid itemID,
            bool lockWorker = false,
            string userToken = null)
        {
            var toReturn = false;
            using (var command = GetExecutor("LockWorkItem"))
            {
                command.AddParameter("ItemID", itemID);
                command.AddParameter("LockWorker", lockWorker);
                command.AddParameter("LockUser", userToken);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        toReturn = true;
                    }
                }
            }

            return toReturn;
        }
        /// <summary>
        /// Mirrors LockWorkItem. The two flags choose which lock to clear, and true means the
        /// procedure returned a row.
        /// </summary>
        public bool UnlockWorkItem(Guid itemID,
            bool unlockWorker = false,
            bool unlockUser = false)
        {
            var toReturn = false;
            using (var command = GetExecutor("UnlockWorkItem"))
            {
                command.AddParameter("ItemID", itemID);
                command.AddParameter("UnlockWorker", unlockWorker);
                command.AddParameter("UnlockUser", unlockUser);
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        toReturn = true;
                    }
                }
            }

            return toReturn;
        }
        /// <summary>
        /// Status goes out as its int value, while CommitItem passes the enum directly.
        /// </summary>
        public void SetWorkItemStatus(Guid itemID, ItemStatus status)
        {
            using (var command = GetExecutor("SetWorkItemStatus"))
            {
                command.AddParameter("ItemID", itemID);
                command.AddParameter("Status", (int) status);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Identifies the item by its GUID under the parameter name BatchID and adds the static
        /// WorkerID.
        /// </summary>
        public void ReleaseItem(IWorkItem workItem)
        {
            using (var command = GetExecutor("ReleaseItem"))
            {
                command.AddParameter("BatchID", workItem.GUID);
                command.AddParameter("WorkerID", WorkerID);
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Unlike the other overload, this calls the CreateWorkItem procedure. It passes empty
        /// activity and role ids, Lock of -1, and the item id itself as BatchName. The Guid
        /// returned by the scalar is cast and then discarded.
        /// </summary>
        public void ReleaseItem(Guid workitemId)
        {

            using (var command = GetExecutor("CreateWorkItem"))
            {
                command.AddParameter("CacheDatabase", 0);
                command.AddParameter("Activity", Guid.Empty);
                command.AddParameter("RoleID", Guid.Empty);
                command.AddParameter("SlaMinutes", 5);
                command.AddParameter("Lock", -1);
                command.AddParameter("ItemID", workitemId);
                command.AddParameter("CachePathId", 0);
                command.AddParameter("ActivityActive", true);
                command.AddParameter("BatchName", workitemId);
                var workitemIdout = (Guid)command.ExecuteScalar();
            }

        }

        /// <summary>
        /// NextRole and NextActivity are sent only when the item has a role or activity. When they
        /// are missing the procedure receives no such parameter at all. WorkerID comes from the
        /// static field, and deleteManualQueue defaults to true.
        /// </summary>
        public void CommitItem(IWorkItem item, bool deleteManualQueue = true)
        {
            using (var executor = GetExecutor("CommitItem"))
            {
                executor.AddParameter("ItemID", item.GUID);
                if (item.Role != null)
                {
                    executor.AddParameter("NextRole", item.Role.ID);
                }
                if (item.Activity != null)
                {
                    executor.AddParameter("NextActivity", item.Activity.ID);
                }
                executor.AddParameter("WorkerID", WorkerID);
                executor.AddParameter("Status", item.Status);
                executor.AddParameter("DeleteManualQueue",deleteManualQueue);
                executor.AddParameter("ActivityActive", item.ActivityActive);
                // Only a non-null ScheduledHoldVerification is added, while HoldID and HoldStatus
                // below are always sent.
                if (item.ScheduledHoldVerification != null)
                {
                    executor.AddParameter("ScheduledHoldVerification", item.ScheduledHoldVerification);
                }
                executor.AddParameter("HoldID", item.HoldId);
                executor.AddParameter("HoldStatus", item.HoldStatus);
                executor.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// LockUser is added only for a token that is not blank, and ActivityId only when an
        /// activity is set. The manual queue fields travel as one structured, table-valued
        /// parameter built by GetRecords.
        /// </summary>
        public void CommitItemToManual(IWorkItem item)
        {
            using (var executor = GetExecutor("CommitItemToManual"))
            {
                executor.AddParameter("ItemID", item.GUID);
                if (!string.IsNullOrWhiteSpace(item.LockedUserToken))
                {
                    executor.AddParameter("LockUser", item.LockedUserToken);
                }
                if (item.Activity != null)
                {
                    executor.AddParameter("ActivityId", item.Activity.ID);
                }
                executor.AddParameter("ManualQueueRecord", item.ManualQueueFields.GetRecords(), SqlDbType.Structured);
                executor.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Routes the item to its next role and activity when they are set. The Remove flag is true
        /// only for items of type Batch.
        /// </summary>
        public void CompleteItem(IWorkItem item)
        {
            using (var executor = GetExecutor("CompleteItem"))
            {
                executor.AddParameter("ItemID", item.GUID);
                if (item.Role != null)
                {
                    executor.AddParameter("NextRole", item.Role.ID);
                }
                if (item.Activity != null)
                {
                    executor.AddParameter("NextActivity", item.Activity.ID);
                }
                executor.AddParameter("WorkerID", WorkerID);
                executor.AddParameter("Remove", item.WorkItemType == WorkItemType.Batch);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// NextRuntime carries the time the job should run again. Status is added only when the job
        /// ended in Error, so for any other outcome the procedure receives no Status parameter.
        /// </summary>
        public void CompleteJob(IScheduledJob scheduledJob)
        {
            using (var executor = GetExecutor("Jobs_CompleteJob"))
            {
                executor.AddParameter("JobScriptID", scheduledJob.JobScriptId);
                executor.AddParameter("ScheduledJobId", scheduledJob.Id);
                executor.AddParameter("NextRuntime", scheduledJob.NextRuntime);
                executor.AddParameter("WorkerID", WorkerID);
                if (scheduledJob.Status == Capture.Core.Data.Contracts.WorkItems.ItemStatus.Error)
                {
                    executor.AddParameter("Status", scheduledJob.Status);
                }

                executor.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Takes the worker id as an argument, not from the static WorkerID, so it can act for
        /// another worker.
        /// </summary>
        public void UnlockAllJobs(int workerId)
        {
            using (var executor = GetExecutor("Worker_UnlockAllJobs"))
            {
                executor.AddParameter("WorkerID", workerId);
               

                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Scheduled jobs are handed to the ErrorItem overload chosen for an IScheduledJob
        /// argument, and this method returns. Other items go to the Guid overload, with Guid.Empty
        /// standing in for a missing activity.
        /// </summary>
        public void ErrorItem(IWorkItem item, Exception exc)
        {
            var job = item as IScheduledJob;
            if (job != null)
            {
                this.ErrorItem(job, exc);
                return;
            }

            this.ErrorItem(item.GUID, item.Activity == null ? Guid.Empty : item.Activity.ID, exc);
        }

        /// <summary>
        /// The full exc.ToString() text is sent, including the inner exceptions and stack trace,
        /// together with the static WorkerID.
        /// </summary>
        public void ErrorItem(Guid itemGuid, Guid activityid, Exception exc)
        {
            using (var executor = GetExecutor("ErrorItem"))
            {
                executor.AddParameter("ItemID", itemGuid);
                executor.AddParameter("Activity", activityid);
                executor.AddParameter("ErrorMessage", exc.ToString());
                executor.AddParameter("WorkerID", WorkerID);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// All seven filters are always added, including those that are null. The procedure decides
        /// how a null filter is treated.
        /// </summary>
        public List<IScheduledJob> GetScheduledJobs(Guid? jobScriptId = null, Guid? jobScheduleId = null, Guid? id = null, string parameters = null, JobType? type = null, int? lockedWorkerId = null, Guid? lockWorkerChildId = null)
        {
            var toReturn = new List<IScheduledJob>();
            using (var executor = GetExecutor("Jobs_GetScheduledJobs"))
            {
                executor.AddParameter("JobScriptId", jobScriptId);
                executor.AddParameter("JobScheduleId", jobScheduleId);
                executor.AddParameter("ScheduledJobId", id);
                executor.AddParameter("JobType", type);
                executor.AddParameter("Parameters", parameters);
                executor.AddParameter("WorkerId", lockedWorkerId);
                executor.AddParameter("ChildWorkerId", lockWorkerChildId);
                var reader = executor.ExecuteReader();
                while (reader.Read())
                {
                    var scriptId = (Guid)reader["JobScriptId"];
                    var scriptName = (reader["JobScriptName"]).ToString();
                    var scheduleId = (Guid)reader["JobScheduleId"];
                    var name = reader["Name"].ToString();
                    var displayName = reader["DisplayName"].ToString();
                    var scriptBlock = reader["ScriptBlock"].ToString();
                    // Limiter and parameters stay null for DBNull here. BuildJob instead calls
                    // ToString on them, which turns DBNull into an empty string.
                    var limiter = reader["limiter"] == DBNull.Value ? null : reader["limiter"].ToString();
                    var jobScope = ParseEnum<JobScope>(reader["JobScope"]);
                    var jobType = ParseEnum<JobType>(reader["JobType"]);
                    var parameter = reader["parameters"] == DBNull.Value ? null : reader["parameters"].ToString();
                    var nextRuntime = (DateTime)reader["NextRuntime"];
                    // A NULL LastRuntime becomes default(DateTime), the same as DateTime.MinValue.
                    // UpdateScheduledJob maps that back to NULL.
                    var lastRuntime = reader["LastRuntime"] != DBNull.Value ? (DateTime)reader["LastRuntime"] : default(DateTime);
                    var scheduledJobId = (Guid)reader["Id"];
                    var enabled = (bool)reader["Enabled"];
                    // This cast unboxes the column value directly, so the column's stored type has
                    // to match the enum's underlying type.
                    var status = (ItemStatus)reader["Status"];
                    var systemCreated = (bool)reader["SystemCreated"];
                    var scheduledJob = new ScheduledJob(scriptId, scriptName, scheduleId, name, displayName, scriptBlock, limiter, jobScope, jobType, parameter, nextRuntime, lastRuntime, scheduledJobId, enabled, status, null, systemCreated);
                    // A NULL Lock becomes 0, and WorkerChildId is set only when the column has a
                    // value. Each job then gets this instance as its CoreDb.
                    scheduledJob.LockedWorkerId = reader["Lock"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Lock"]);

                    if (reader["WorkerChildId"] != DBNull.Value)
                    { scheduledJob.LockedWorkerChildId = (Guid)reader["WorkerChildId"]; }

                    scheduledJob.CoreDb = this;
                    toReturn.Add(scheduledJob);
                }
            }
            return toReturn;
        }

        #region Helper
        /// <summary>
        /// Reads at most one row from the reader and returns null when there is none. The script
        /// block starts empty and is then filled from the cluster's job script with the same id,
        /// together with UseLegacy. If the cluster has no such script, the block stays empty.
        /// </summary>
        private IScheduledJob BuildJob(ICluster cluster, SqlDataReader reader)
        {
            IScheduledJob scheduledJob = null;
            if (reader.Read())
            {
                var scriptId = (Guid)reader["JobScriptId"];
                var scriptName = (reader["JobScriptName"]).ToString();
                var scheduleId = (Guid)reader["JobScheduleId"];
                var name = (reader["Name"]).ToString();
                var displayName = reader["DisplayName"].ToString();
                // DBNull.ToString returns an empty string, so NULL limiter and parameters columns
                // become "" here, not null.
                var limiter = reader["limiter"].ToString();
                var jobScope = ParseEnum<JobScope>(reader["JobScope"]);
                var jobType = ParseEnum<JobType>(reader["JobType"]);
                var parameters = reader["parameters"].ToString();
                var nextRuntime = (DateTime)reader["NextRuntime"];
                var lastRuntime = reader["LastRuntime"] != DBNull.Value ? (DateTime)reader["LastRuntime"] : default(DateTime);
                var id = (Guid)reader["Id"];
                var enabled = (bool)reader["Enabled"];
                var status = (ItemStatus)reader["Status"];
                // Unlike GetScheduledJobs, this passes the cluster to the constructor, and the
                // SystemCreated and lock columns are not read.
                scheduledJob = new ScheduledJob(scriptId, scriptName, scheduleId, name, displayName, "", limiter, jobScope, jobType, parameters, nextRuntime, lastRuntime, id, enabled, status, cluster);
                var jobScript = cluster.JobScripts.FirstOrDefault(s => s.ID == scheduledJob.JobScriptId);
                if (jobScript != null)
                {
                    scheduledJob.ScriptBlock = jobScript.Script;
                    scheduledJob.UseLegacy = jobScript.UseLegacy;
                }
            }
            return scheduledJob;
        }
        #endregion

        /// <summary>
        /// removeActivities is forwarded as given. Its default of false asks the procedure to keep
        /// the activities.
        /// </summary>
        public void DeleteActivityProcess(IActivityProcess activityProcess, bool removeActivities = false)
        {
            using (var executor = GetExecutor("DeleteActivityProcess"))
            {
                executor.AddParameter("ActivityProcessId", activityProcess.ID);
                executor.AddParameter("RemoveActivities", removeActivities);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// One Role per row. The cluster argument, not this instance, is passed into each Role,
        /// together with its default thread counts and poll interval.
        /// </summary>
        public List<IRole> GetRoles(ICoreDB cluster)
        {
            var toReturn = new List<IRole>();
            using (var executor = GetExecutor("GetRoles"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        toReturn.Add(new Role(cluster, reader["Name"].ToString(), (Guid)reader["ID"], Convert.ToInt32(reader["DefaultActivityProcessThreads"]), Convert.ToInt32(reader["DefaultJobThreads"]), Convert.ToInt32(reader["DefaultPollInterval"])));
                    }
                }
            }

            return toReturn;
        }
        /// <summary>
        /// Target is added only when it is non-empty and received only when it has a value, so
        /// leaving both unset asks for all directives.
        /// </summary>
        public List<ISystemDirective> GetSystemDirectives(ICoreDB coredb, string target, bool? received = default(bool?))
        {
            var toReturn = new List<ISystemDirective>();
            using (var executor = GetExecutor("GetSystemDirectives"))
            {
                if (!string.IsNullOrEmpty(target))
                {
                    executor.AddParameter("target", target);
                }

                if (received != null)
                {
                    executor.AddParameter("received", received);
                }

                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each directive gets its own ManagementDB built from coredb's connection
                        // string, which may differ from this instance's.
                        toReturn.Add(new SystemDirective()
                        {
                            ManagementDb = new ManagementDB(coredb.ConnectionString),
                            Action = reader["Action"].ToString(),
                            ID = (int) reader["Id"],
                            Message = reader["Message"].ToString(),
                            Parameters = reader["Parameters"].ToString(),
                            Status = reader["Status"].ToString(),
                            Target = reader["Target"].ToString(),
                            Received = (bool) reader["Received"]
                        });
                    }
                }
            }

            return toReturn;
        }


        /// <summary>
        /// Each endpoint is bound to this instance, not to the cluster argument. A NULL
        /// TempDirectory becomes an empty string, and ID is narrowed to a short.
        /// </summary>
        public List<IServiceEndpoint> GetServiceEndpoints(ICoreDB cluster)
        {
            var toReturn = new List<IServiceEndpoint>();
            using (var executor = GetExecutor("GetServiceEndpoints"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var toAdd = new ServiceEndpoint(this, Convert.ToInt16(reader["ID"]), reader["MachineName"].ToString(), reader["ServiceName"].ToString(), reader["TempDirectory"] == DBNull.Value ? string.Empty : reader["TempDirectory"].ToString());
                        toReturn.Add(toAdd);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Each Worker is bound to this instance. Thread counts are narrowed to short, and an ID,
        /// threads or interval that does not fit throws OverflowException.
        /// </summary>
        public List<IWorker> GetWorkers(ICoreDB cluster)
        {
            var toReturn = new List<IWorker>();
            using (var executor = GetExecutor("GetWorkers"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var toAdd = new Worker(this
                            , Convert.ToInt32(reader["ID"])
                            , reader["MachineName"].ToString()
                            , reader["ServiceName"].ToString()
                            , (Guid)reader["RoleID"]
                            , Convert.ToInt16(reader["Threads"])
                            , Convert.ToInt16(reader["JobThreads"])
                            , Convert.ToInt32(reader["PollInterval"])
                            , reader["Profile"].ToString()
                            );
                        toReturn.Add(toAdd);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns the procedure's scalar converted to int. The worker's RoleID is sent under the
        /// parameter name RoleName, and JobThreads is not sent.
        /// </summary>
        public int AddWorker(IWorker worker)
        {
            int toReturn;
            using (var executor = GetExecutor("AddWorker"))
            {
                executor.AddParameter("MachineName", worker.MachineName);
                executor.AddParameter("ServiceName", worker.ServiceName);
                executor.AddParameter("RoleName", worker.RoleID);
                executor.AddParameter("Threads", worker.Threads);
                executor.AddParameter("PollInterval", worker.PollInterval);
                toReturn = Convert.ToInt32(executor.ExecuteScalar());
            }

            return toReturn;
        }

        /// <summary>
        /// The same fields as AddWorker, but RoleID goes under its own name and nothing is
        /// returned.
        /// </summary>
        public void SaveWorker(IWorker worker)
        {
            using (var executor = GetExecutor("SaveWorker"))
            {
                executor.AddParameter("MachineName", worker.MachineName);
                executor.AddParameter("ServiceName", worker.ServiceName);
                executor.AddParameter("RoleID", worker.RoleID);
                executor.AddParameter("Threads", worker.Threads);
                executor.AddParameter("PollInterval", worker.PollInterval);
                executor.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Identifies the worker by machine name alone.
        /// </summary>
        public void Worker_UpdateLastContact(string machineName)
        {
            using (var executor = GetExecutor("Worker_UpdateLastContact"))
            {
                executor.AddParameter("MachineName", machineName);
                
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The id produced by the database is written back into column.Id. The result of Read is
        /// not checked, so if the procedure returns no row, reading the Id column throws.
        /// </summary>
        public void InsertManualQueueColumn(IManualQueueColumn column)
        {
            using (var executor = GetExecutor("InsertManualQueueColumn"))
            {
                executor.AddParameter("ActivityDefID", column.ActivityDefinitionID);
                executor.AddParameter("ColumnIndex", column.Index);
                executor.AddParameter("InternalName", column.InternalName);
                executor.AddParameter("DisplayName", column.DisplayName);
                executor.AddParameter("Formula", column.Formula);
                executor.AddParameter("DataType", column.DataType);
                using (var reader = executor.ExecuteReader())
                {
                    reader.Read();
                    column.Id = Convert.ToInt32(reader["Id"]);
                }
            }
        }

        /// <summary>
        /// HoldId is added only when the hold already has a non-empty id, otherwise the procedure
        /// is left to produce one. The verify interval is stored as ticks, for example 5 minutes
        /// becomes 3,000,000,000. The id from the first returned row is parsed and returned.
        /// </summary>
        public Guid AddHold(IHold hold)
        {
            Guid toReturn = Guid.Empty;
            using (var executor = GetExecutor("Holds_InsertHold"))
            {
                if (hold.Id != Guid.Empty)
                {
                    executor.AddParameter("HoldId", hold.Id);
                }
                executor.AddParameter("VerifyHoldScriptBlock", hold.VerifyHoldScriptBlock);
                executor.AddParameter("PostHoldScriptBlock", hold.PostHoldScriptBlock);
                executor.AddParameter("HoldVerifyInterval", hold.HoldVerifyInterval.Ticks);
                executor.AddParameter("Name", hold.Name);
                executor.AddParameter("DisplayName", hold.DisplayName);
                using (var reader = executor.ExecuteReader())
                {
                    reader.Read();
                    toReturn = new Guid(reader["HoldId"].ToString());
                }
            }

            return toReturn;
        }

        /// <summary>
        /// All three filters are always passed, including nulls. The stored ticks are turned back
        /// into a TimeSpan through the string form of the column.
        /// </summary>
        public List<IHold> GetHolds(Guid? holdId, string name, string displayName)
        {
            List<IHold> toReturn = new List<IHold>();
            using (var executor = GetExecutor("Holds_GetHolds"))
            {
                executor.AddParameter("holdId", holdId);
                executor.AddParameter("name", name);
                executor.AddParameter("displayName", displayName);
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var hold = new Hold
                        {
                            Id = new Guid(reader["Id"].ToString()),
                            Name = reader["Name"].ToString(),
                            DisplayName = reader["DisplayName"].ToString(),
                            VerifyHoldScriptBlock = reader["VerifyHoldScriptBlock"].ToString(),
                            PostHoldScriptBlock = reader["PostHoldScriptBlock"].ToString(),
                            HoldVerifyInterval = TimeSpan.FromTicks(Convert.ToInt64(reader["VerifyInterval"].ToString())),
                        };
                        toReturn.Add(hold);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Parameter names differ from Holds_InsertHold (VerifyHoldScript, PostHoldScript,
        /// VerifyInterval). The interval is still sent as ticks.
        /// </summary>
        public void UpdateHold(IHold hold)
        {
            using (var executor = GetExecutor("Holds_UpdateHold"))
            {
                executor.AddParameter("Id", hold.Id);
                executor.AddParameter("Name", hold.Name);
                executor.AddParameter("DisplayName", hold.DisplayName);
                executor.AddParameter("VerifyHoldScript", hold.VerifyHoldScriptBlock);
                executor.AddParameter("PostHoldScript", hold.PostHoldScriptBlock);
                executor.AddParameter("VerifyInterval", Convert.ToInt64(hold.HoldVerifyInterval.Ticks));
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A null holdId is passed as is, and the procedure decides what that deletes.
        /// </summary>
        public void DeleteHold(Guid? holdId)
        {
            using (var executor = GetExecutor("Holds_DeleteHold"))
            {
                executor.AddParameter("Id", holdId);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the column row identified by column.Id, which InsertManualQueueColumn fills in.
        /// </summary>
        public void SetManualQueueColumn(IManualQueueColumn column)
        {
            using (var executor = GetExecutor("SetManualQueueColumn"))
            {
                executor.AddParameter("Id", column.Id);
                executor.AddParameter("ActivityDefID", column.ActivityDefinitionID);
                executor.AddParameter("ColumnIndex", column.Index);
                executor.AddParameter("InternalName", column.InternalName);
                executor.AddParameter("DisplayName", column.DisplayName);
                executor.AddParameter("Formula", column.Formula);
                executor.AddParameter("DataType", column.DataType);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Only the Id is sent. The other fields of the column are ignored.
        /// </summary>
        public void RemoveManualQueueColumn(IManualQueueColumn column)
        {
            using (var executor = GetExecutor("RemoveManualQueueColumn"))
            {
                executor.AddParameter("Id", column.Id);
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads two result sets in order: activity processes first, then activities. Processes are
        /// keyed by ID, so two rows with the same ID make Dictionary.Add throw. A process with a
        /// NULL ID is stored under Guid.Empty.
        /// </summary>
        public List<IActivityProcess> GetActivityProcesses(ICoreDB cluster)
        {
            var activityProcesses = new Dictionary<Guid, IActivityProcess>();
            using (var executor = GetExecutor("GetActivityProcesses"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var activityProcess = new ActivityProcess(
                                cluster,
                                reader["ID"] == DBNull.Value ? Guid.Empty : (Guid)reader["ID"],
                                reader["BaseId"] == DBNull.Value ? Guid.Empty : (Guid)reader["BaseId"],
                                reader["Version"] == DBNull.Value ? 0 : (int)reader["Version"],
                                reader["Name"].ToString(),
                                (WorkItemType)reader["ItemType"],
                                reader["FirstActivityID"] == DBNull.Value ? Guid.Empty : (Guid)reader["FirstActivityID"],
                                reader["CheckOutUserId"] == DBNull.Value ? null : (int?)reader["CheckOutUserId"],
                                reader["CheckOutUserToken"] == DBNull.Value ? null : (string)reader["CheckOutUserToken"]
                                );
                        activityProcesses.Add(activityProcess.ID, activityProcess);
                    }

                    // Each activity row is attached to the process named by ActivityProcessID.
                    // Rows whose process was not in the first set are skipped.
                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            IActivityProcess activityProcess;
                            if (activityProcesses.TryGetValue((Guid)reader["ActivityProcessID"], out activityProcess))
                            {
                                var toAdd = new Activity((Guid)reader["ID"]
                                    , activityProcess
                                    , Convert.ToInt16(reader["RetryCount"])
                                    , reader["RoutingExpression"] == DBNull.Value ? null : reader["RoutingExpression"].ToString()
                                    , reader["PositiveNextActivity"] == DBNull.Value ? Guid.Empty : (Guid)reader["PositiveNextActivity"]
                                    , reader["NegativeNextActivity"] == DBNull.Value ? Guid.Empty : (Guid)reader["NegativeNextActivity"]
                                    , (Guid)reader["DefinitionID"]
                                    , reader["ActivityParameters"].ToString()
                                    , reader["Name"].ToString()
                                    , reader["MetaData"].ToString()
                                    , bool.Parse(reader["IncrementBatch"].ToString())
                                    );
                                activityProcess.Activities.Add(toAdd);
                            }
                        }
                    }
                }
            }

            // Built from the dictionary's values, so callers should not rely on the result's
            // order.
            return activityProcesses.Values.ToList();
        }

        /// <summary>
        /// Unboxes the scalar straight to int, so the procedure has to return an int column.
        /// </summary>
        public int GetActivityProcessCount()
        {
            using (var executor = GetExecutor("GetActivityProcessCount"))
            {
                return (int)executor.ExecuteScalar();
            }
        }

        /// <summary>
        /// The first result set gives the definitions. The second gives manual queue columns, and
        /// each column is added to every definition whose ID matches its ActivityDefID. A column
        /// with no matching definition is dropped. InitScript is cast straight to string, so a NULL
        /// value there throws.
        /// </summary>
        public List<IActivityDefinition> GetActivityDefinitions(ICoreDB coreDb)
        {
            var toReturn = new List<IActivityDefinition>();
            using (var executor = GetExecutor("GetActivityDefinitions"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var activityDefinition = new ActivityDefinition(coreDb
                            , (Guid)reader["ID"]
                            , (Guid)reader["DefinitionBaseID"]
                            , reader["RoleID"] == DBNull.Value ? Guid.Empty : (Guid)reader["RoleID"]
                            , (int)reader["Version"]
                            , reader["Name"].ToString()
                            , (ActivityScope)reader["ActivityScope"]
                            , reader["ParameterDefinition"].ToString()
                            , reader["ScriptBlock"].ToString()
                            , (ActivityType)reader["ActivityType"]
                            , reader["Category"] == DBNull.Value ? string.Empty : (string)reader["Category"]
                            , (bool)reader["Active"]
                            , (string)reader["InitScript"]
                            , reader["UseLegacy"] == DBNull.Value ? false : (bool)reader["UseLegacy"]
                            );
                        toReturn.Add(activityDefinition);
                    }

                    if (reader.NextResult())
                    {
                        while (reader.Read())
                        {
                            var manualQueueColumn = new ManualQueueColumn(Convert.ToInt32(reader["Id"])
                                , reader["InternalName"].ToString()
                                , reader["DisplayName"].ToString()
                                , reader["Formula"].ToString()
                                ,  (int) reader["ColumnIndex"]
                                , (Guid) reader["ActivityDefID"]
                                , reader["DataType"].ToString()
                                );
                            // Scans the whole list for every column row, so the cost is rows times
                            // definitions.
                            foreach (var activityDefinition in toReturn)
                            {
                                if (activityDefinition.ID == manualQueueColumn.ActivityDefinitionID)
                                {
                                    activityDefinition.ManualQueueColumns.Add(manualQueueColumn);
                                }
                            }
                        }
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns every manual queue column without grouping. GetActivityDefinitions is the one
        /// that attaches columns to their definitions.
        /// </summary>
        public List<IManualQueueColumn> GetManualQueueColumns()
        {
            var toReturn = new List<IManualQueueColumn>();
            using (var executor = GetExecutor("GetManualQueueColumns"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        
                        var manualQueueColumn = new ManualQueueColumn(Convert.ToInt32(reader["Id"]),
                            reader["InternalName"].ToString(),
                            reader["DisplayName"].ToString(),
                            reader["Formula"].ToString(),
                            (int) reader["ColumnIndex"],
                            (Guid) reader["ActivityDefID"],
                            reader["DataType"].ToString()
                        );
                        toReturn.Add(manualQueueColumn);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Every column is cast directly, so a NULL in Name, ScriptBlock, WorkerId or Active
        /// throws. Id and BaseId are read as nullable Guids.
        /// </summary>
        public List<ICommonScript> GetCommonScripts(ICoreDB coreDb)
        {
            var toReturn = new List<ICommonScript>();
            using (var executor = GetExecutor("Common_GetCommonScripts"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        toReturn.Add(new CommonScript(coreDb
                            , (Guid?)reader["Id"]
                            , (Guid?)reader["BaseId"]
                            , (string)reader["Name"]
                            , (string)reader["ScriptBlock"]
                            , (int)reader["WorkerId"]
                            , (bool)reader["Active"]
                        ));
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// The date range goes to GetLogs as given. NULL columns become fixed defaults: 1900-01-01
        /// for the date, empty strings for text and -1 for the code.
        /// </summary>
        public List<ILogEntry> GetLogEntries(DateTime startDate, DateTime endDate)
        {
            var toReturn = new List<ILogEntry>();
            using (var executor = GetExecutor("GetLogs"))
            {
                executor.AddParameter("dateStart", startDate);
                executor.AddParameter("dateEnd", endDate);
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        toReturn.Add(new LogEntry
                        {
                            Id = Convert.ToInt32(reader["id"]),
                            EntryDate = reader["entryDate"] == DBNull.Value ? new DateTime(1900,1,1) : Convert.ToDateTime(reader["entryDate"]),
                            Level = reader["level"] == DBNull.Value ? "" : (string)reader["level"],
                            Message = reader["message"] == DBNull.Value ? "" : (string)reader["message"],
                            ServiceName = reader["ServiceName"] == DBNull.Value ? "" : (string)reader["ServiceName"],
                            MachineName = reader["MachineName"] == DBNull.Value ? "" : (string)reader["Machinename"],
                            ServiceType = reader["serviceType"] == DBNull.Value ? "" : (string)reader["servicetype"],
                            Code = reader["code"] == DBNull.Value ? -1 :  Convert.ToInt32(reader["code"]),
                            Cluster = reader["cluster"] == DBNull.Value ? "" : (string)reader["cluster"],
                        });
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Polls the manual queue from highestID onward. The first result set is a list of IDs,
        /// returned as ItemIDs. The second holds the full item rows. The returned HighestID is the
        /// largest ID seen, for example 40 with rows 41, 45 and 43 gives 45, ready for the next
        /// call. With no rows it stays at the value passed in.
        /// </summary>
        public IManualQueueDelta GetManualQueueDelta(ICluster cluster, int highestID)
        {
            var toReturn = new ManualQueueDelta();
            var itemIDs = new List<int>();
            var newItems = new List<IManualQueueItem>();
            
            using (var executor = GetExecutor("GetManualQueueDelta"))
            {
                executor.AddParameter("SinceID", highestID);
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        itemIDs.Add(Convert.ToInt32(reader["ID"]));
                    }

                    // The second result set is read even if NextResult returns false. In that case
                    // Read simply finds no rows.
                    reader.NextResult();

                    while (reader.Read())
                    {
                        var id = Convert.ToInt32(reader["ID"]);
                        var itemId = (Guid) reader["ItemID"];
                        var activityDefId = (Guid) reader["ActivityDefID"];
                        var activityId = (Guid) reader["ActivityID"];
                        var entryDate = Convert.ToDateTime(reader["EntryDate"]);
                        int? userId = reader["UserID"] == DBNull.Value ? (int?)null : Convert.ToInt32(reader["UserID"]);
                        // The allowlist column holds a JSON array of strings and stays null when
                        // the column is NULL.
                        var allowList = reader["IdentityTokenAllowlist"] != DBNull.Value ? JsonConvert.DeserializeObject<List<string>>((string)reader["IdentityTokenAllowlist"]) : null;
                        var item = new ManualQueueItem(id, itemId, activityDefId, activityId, entryDate, userId, allowList, reader["UserToken"] != DBNull.Value ? reader["UserToken"].ToString() : null);
                        // Display fields come from the columns configured on the item's activity
                        // definition in the cluster. Each reader column is named after the
                        // column's InternalName. If the cluster has no definition with that id,
                        // First throws InvalidOperationException.
                        foreach (var col in cluster.ActivityDefinitions.First(sd => sd.ID.Equals(item.ActivityDefinitionId)).ManualQueueColumns)
                        {
                            item.AddDisplayField(col.Index,reader[col.InternalName] == DBNull.Value ? null : reader[col.InternalName], col.DataType);
                        }

                        if (item.ID > highestID)
                        {
                            highestID = item.ID;
                        }
                        
                        newItems.Add(item);
                    }
                }
            }

            toReturn.NewItems = newItems;
            toReturn.HighestID = highestID;
            toReturn.ItemIDs = itemIDs;
            return toReturn;
        }

        /// <summary>
        /// The coreDb argument is not used. Each user is built from ID and Name only.
        /// </summary>
        public List<IUser> GetUsers(ICoreDB coreDb)
        {
            var toReturn = new List<IUser>();
            using (var executor = GetExecutor("GetUsers"))
            {
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        toReturn.Add(new User(Convert.ToInt32(reader["ID"]), reader["Name"].ToString()));
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Runs ResetCoreDatabase with no parameters. What it removes is decided entirely in the
        /// procedure.
        /// </summary>
        public void ResetCoreDb()
        {
            using (var executor = GetExecutor("ResetCoreDatabase"))
            {
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same shape as ResetCoreDb but calls FullResetCoreDatabase.
        /// </summary>
        public void FullResetCoreDb()
        {
            using (var executor = GetExecutor("FullResetCoreDatabase"))
            {
                executor.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// All filters are sent, including nulls. Items are mapped like GetManualQueueDelta rows,
        /// with display fields taken from the cluster's activity definition, but the UserToken
        /// column is not read.
        /// </summary>
        public List<IManualQueueItem> SearchManualQueue(ICluster cluster, Guid? itemId, Guid? activityDefId,
            DateTime? entryDateFrom, DateTime? entryDateTo, int? userId, string displayField, Guid? activityId)
        {
            var toReturn = new List<IManualQueueItem>();
            using (var executor = GetExecutor("SearchManualQueue"))
            {
                executor.AddParameter("ItemID", itemId);
                executor.AddParameter("ActivityDefID", activityDefId);
                executor.AddParameter("UserID", userId);
                executor.AddParameter("EntryDateFrom", entryDateFrom);
                executor.AddParameter("EntryDateTo", entryDateTo);
                executor.AddParameter("DisplayField", displayField);
                executor.AddParameter("ActivityID", activityId);
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var id = Convert.ToInt32(reader["ID"]);
                        var itemIdread = (Guid)reader["ItemID"];
                        var activityDefIdread = (Guid)reader["ActivityDefID"];
                        var activityIdread = (Guid)reader["ActivityID"];
                        var entryDate = Convert.ToDateTime(reader["EntryDate"]);
                        int? uid = reader["UserID"] == DBNull.Value ? (int?) null : Convert.ToInt32(reader["UserID"]);
                        var allowedList = reader["IdentityTokenAllowlist"] != DBNull.Value ? JsonConvert.DeserializeObject<List<string>>((string)reader["IdentityTokenAllowlist"]) : null;
                        var item = new ManualQueueItem(id, itemIdread, activityDefIdread, activityIdread, entryDate, uid, allowedList);
                        foreach (var col in cluster.ActivityDefinitions.First(sd => sd.ID.Equals(item.ActivityDefinitionId)).ManualQueueColumns)
                        {
                            item.AddDisplayField(col.Index, reader[col.InternalName] == DBNull.Value ? null : reader[col.InternalName], col.DataType);
                        }
                        toReturn.Add(item);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Either id or itemId must be given to identify the row, and ArgumentException is thrown
        /// before any database call otherwise. The nine text slots are passed positionally as
        /// nvarchar1 to nvarchar9.
        /// </summary>
        public bool SetManualQueue(int? id = null, Guid? itemId = null, Guid? activityDefId = null, DateTime? entryDate = null,
            int? userId = null, string nvarchar1 = null, string nvarchar2 = null, string nvarchar3 = null, string nvarchar4 = null
            , string nvarchar5 = null, string nvarchar6 = null, string nvarchar7 = null, string nvarchar8 = null, string nvarchar9 =null,
            Guid? activityId = null, List<string> identityTokenAllowList = null)
        {
            if (id == null && itemId == null)
            {
                throw new ArgumentException("Id and ItemId parameters were both null; at least one must be specified.");
            }
            using (var executor = GetExecutor("SetManualQueue"))
            {
                executor.AddParameter("ID", id);
                executor.AddParameter("ItemID", itemId);
                executor.AddParameter("ActivityDefID", activityDefId);
                executor.AddParameter("EntryDate", entryDate);
                executor.AddParameter("UserID", userId);
                executor.AddParameter("nvarchar1", nvarchar1);
                executor.AddParameter("nvarchar2", nvarchar2);
                executor.AddParameter("nvarchar3", nvarchar3);
                executor.AddParameter("nvarchar4", nvarchar4);
                executor.AddParameter("nvarchar5", nvarchar5);
                executor.AddParameter("nvarchar6", nvarchar6);
                executor.AddParameter("nvarchar7", nvarchar7);
                executor.AddParameter("nvarchar8", nvarchar8);
                executor.AddParameter("nvarchar9", nvarchar9);
                executor.AddParameter("ActivityId", activityId);
                // A null list serialises to the JSON text "null", not to a database NULL.
                executor.AddParameter("IdentityTokenAllowList", JsonConvert.SerializeObject(identityTokenAllowList));
                // True when the procedure reports at least one affected row.
                return executor.ExecuteNonQuery() > 0;
            }
        }

        public void DeleteManualQueueItem(Guid itemID)
        {
            using (var executor = GetExecutor("DeleteManualQueueItem"))
            {
                executor.AddParameter("ItemId", itemID);
                executor.ExecuteNonQuery();
            }
        }
        

        /// <summary>
        /// Every filter, sort and paging argument is sent even when null. Each row repeats
        /// TotalCount, and the count kept is the one on the last row read, so with no rows
        /// ItemCount keeps its initial value.
        /// </summary>
        public Tuple<List<IWorkQueue>, WorkItemCount> SearchWorkQueue(int? userId, int? workerId, Guid? lockWorkerChildId, Guid? activityId, Guid? roleId,
            DateTime? dueDateFrom, DateTime? dueDateTo, ItemStatus? status, WorkItemType? workItemType, bool? activityActive, Guid? itemId = null, bool? suspended = null,
            DateTime? workerTimestampFrom = null, DateTime? workerLockTimestampTo = null, string userToken = null, string activityName = null
            , string activityProcessName = null,
            string orderByColumn = null, string orderByDirection = null, int? pageSize = null, int? pageNumber = null, Guid? holdId = null, HoldStatus? holdStatus = null)
        {
            var toReturn = new List<IWorkQueue>();
            var workItemCount = new WorkItemCount();
            using (var executor = GetExecutor("SearchWorkQueue"))
            {
                executor.AddParameter("UserId", userId);
                executor.AddParameter("WorkerId", workerId);
                executor.AddParameter("LockWorkerChildId", lockWorkerChildId);
                executor.AddParameter("ActivityID", activityId);
                executor.AddParameter("RoleId", roleId);
                executor.AddParameter("DueDateFrom", dueDateFrom);
                executor.AddParameter("DueDateTo", dueDateTo);
                executor.AddParameter("Status", status);
                executor.AddParameter("WorkItemType", workItemType);
                executor.AddParameter("ItemId", itemId);
                executor.AddParameter("ActivityActive", activityActive);
                executor.AddParameter("Suspended", suspended);
                executor.AddParameter("WorkerLockTimestampFrom", workerTimestampFrom);
                executor.AddParameter("WorkerLockTimestampTo", workerLockTimestampTo);
                executor.AddParameter("UserToken", userToken);
                executor.AddParameter("ActivityName", activityName);
                executor.AddParameter("ActivityProcessName", activityProcessName);
                executor.AddParameter("OrderByColumn", orderByColumn);
                executor.AddParameter("OrderByDirection", orderByDirection);
                executor.AddParameter("PageSize", pageSize);
                executor.AddParameter("PageNumber", pageNumber);
                executor.AddParameter("HoldID", holdId);
                executor.AddParameter("HoldStatus", holdStatus);

                // WorkerId and LockWorkerId are both filled from the LockWorkerID column, and
                // ItemType, Status and HoldStatus are unboxed from byte columns.
                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        workItemCount.ItemCount = Convert.ToInt32(reader["TotalCount"]);
                        var workQueue = new WorkQueue
                        {
                            BatchName = reader["BatchName"] == DBNull.Value ? string.Empty : reader["BatchName"].ToString(),
                            ItemId = (Guid) reader["ItemID"],
                            ItemType = (WorkItemType) (byte) reader["ItemType"],
                            ActivityId = reader["ActivityID"] != DBNull.Value ? (Guid?) reader["ActivityID"] : null,
                            Status = (ItemStatus) (byte) reader["Status"],
                            RoleId = reader["RoleID"] != DBNull.Value ? (Guid?) reader["RoleID"] : null,
                            DueDate = (DateTime) reader["DueDate"],
                            LockWorkerId = reader["LockWorkerID"] != DBNull.Value ? (int?) reader["LockWorkerID"] : null,
                            LockWorkerChildId = reader["LockWorkerChildId"] != DBNull.Value ? (Guid?) reader["LockWorkerChildId"] : null,
                            WorkerId = reader["LockWorkerID"] != DBNull.Value ? (int?) reader["LockWorkerID"] : null,
                            ActivityActive = (bool) reader["ActivityActive"],
                            Suspended = (bool) reader["Suspended"],
                            UserLockTimeStamp = reader["UserLockTimeStamp"] != DBNull.Value ? (DateTime?) reader["UserLockTimeStamp"] : null,
                            WorkerLockTimeStamp = reader["WorkerLockTimeStamp"] != DBNull.Value ? (DateTime?) reader["WorkerLockTimeStamp"] : null,
                            ScheduledDeletion = reader["ScheduledDeletion"] != DBNull.Value ? (DateTime?) reader["ScheduledDeletion"] : null,
                            HoldId = reader["HoldID"] != DBNull.Value ? (Guid?) reader["HoldID"] : null,
                            HoldStatus = reader["HoldStatus"] != DBNull.Value ? (HoldStatus?) (int) (byte) reader["HoldStatus"] : null,
                            ScheduledHoldVerification = reader["ScheduledHoldVerification"] != DBNull.Value ? (DateTime?) reader["ScheduledHoldVerification"] : null
                        };
                        toReturn.Add(workQueue);
                    }
                }
            }

            return new Tuple<List<IWorkQueue>, WorkItemCount>(toReturn, workItemCount);
        }

        /// <summary>
        /// Paged search for monitoring views, returning an item count and an error count. The count
        /// pair comes from the last row read, as in SearchWorkQueue.
        /// </summary>
        public Tuple<List<IWorkQueueMonitor>, WorkItemCount> SortableSearchWorkQueue(string userToken, Guid? activityId, ItemStatus? status, string itemName = null, Guid? itemId = null,
            DateTime? workerTimestampFrom = null, DateTime? workerLockTimestampTo = null, string activityName = null
            , List<string> activityProcessNames = null
        , string orderByColumn = null, string orderByDirection = null, int? pageSize = null, int? pageNumber = null, int? workerId = null)
        {
            var toReturn = new List<IWorkQueueMonitor>();
            var workItemCount = new WorkItemCount();
            using (var executor = GetExecutor("SortableSearchWorkQueue"))
            {

               
                executor.AddParameter("ItemId", itemId);
                executor.AddParameter("ItemName", itemName);
                executor.AddParameter("UserToken", userToken);
                executor.AddParameter("ActivityID", activityId);
                executor.AddParameter("Status", status);
                executor.AddParameter("WorkerLockTimestampFrom", workerTimestampFrom);
                executor.AddParameter("WorkerLockTimestampTo", workerLockTimestampTo);
                executor.AddParameter("ActivityName", activityName);
                executor.AddParameter("OrderByColumn", orderByColumn);
                executor.AddParameter("OrderByDirection", orderByDirection);
                executor.AddParameter("PageSize", pageSize);
                executor.AddParameter("PageNumber", pageNumber);
                executor.AddParameter("LockWorkerID", workerId);

                // The process names go in as a one-column table for the ActivityProcessNameList
                // type. A null list still sends an empty table rather than no parameter.
                var table = new DataTable();
                table.Columns.Add("ActivityProcessName", typeof(string));
                if (activityProcessNames != null)
                {
                    foreach (var pname in activityProcessNames)
                    {
                        table.Rows.Add(pname);
                    }
                }
                executor.AddParameter("ActivityProcessNames", table, SqlDbType.Structured , "ActivityProcessNameList");

                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        workItemCount.ItemCount = Convert.ToInt32(reader["TotalCount"]);
                        workItemCount.ErrorItemCount = Convert.ToInt32(reader["ErrorCount"]);
                        var workQueue = new WorkQueueMonitor
                        {
                            BatchName = reader["BatchName"] == DBNull.Value ? string.Empty : reader["BatchName"].ToString(),
                            ItemId = (Guid)reader["ItemID"],
                            Status = (ItemStatus)(byte)reader["Status"],
                            WorkerLockTimeStamp = reader["WorkerLockTimeStamp"] != DBNull.Value ? (DateTime?)reader["WorkerLockTimeStamp"] : null,
                            ActivityName = reader["ActivityName"] == DBNull.Value ? string.Empty : reader["ActivityName"].ToString(),
                            ActivityProcessName = reader["ActivityProcessName"] == DBNull.Value ? string.Empty : reader["ActivityProcessName"].ToString(),
                            UserToken = reader["UserToken"] == DBNull.Value ? string.Empty : reader["UserToken"].ToString(),
                            WorkerId = reader["LockWorkerID"] != DBNull.Value ? (int?)reader["LockWorkerID"] : null,
                            HoldId = reader["HoldId"] != DBNull.Value ? (Guid?)reader["HoldId"] : null,
                        };
                        toReturn.Add(workQueue);

        }
                }
            }

            return new Tuple<List<IWorkQueueMonitor>, WorkItemCount>(toReturn, workItemCount);
        }

        /// <summary>
        /// Both filters are optional. Every row is reported as ItemType Batch whatever the stored
        /// type, and the list is returned as an array.
        /// </summary>
        public IWorkQueue[] GetWorkQueue(Guid? itemId = null, string workitemName = null)
        {
            var toReturn = new List<IWorkQueue>();            

            using (var executor = GetExecutor("GetWorkQueue"))
            {
                executor.AddParameter("WorkItemId", itemId);
                executor.AddParameter("Name", workitemName);

                using (var reader = executor.ExecuteReader())
                {
                    while (reader.Read())
                    {               
                        var workQueue = new WorkQueue
                        {  
                            BatchName = reader["BatchName"] == DBNull.Value ? string.Empty : reader["BatchName"].ToString(),
                            ActivityActive = (bool) reader["ActivityActive"],
                            HoldStatus = reader["HoldStatus"] != DBNull.Value ? (HoldStatus?)(int)(byte)reader["HoldStatus"] : null,
                            ItemType = WorkItemType.Batch,
                            LockWorkerChildId = reader["LockWorkerChildId"] != DBNull.Value ? (Guid?)reader["LockWorkerChildId"] : null,
                            LockWorkerId = reader["LockWorkerID"] != DBNull.Value ? (int?)reader["LockWorkerID"] : null,
                            UserToken = reader["UserToken"] == DBNull.Value ? string.Empty : reader["UserToken"].ToString(),
                            RoleId = reader["RoleId"] != DBNull.Value ? (Guid?)reader["RoleId"] : null,
                            Suspended = (bool) reader["Suspended"],
                            ItemId = (Guid)reader["ItemID"],
                            DueDate = (DateTime) reader["DueDate"],
                            Status = (ItemStatus) (byte) reader["Status"],
                            WorkerLockTimeStamp = reader["WorkerLockTimeStamp"] != DBNull.Value ? (DateTime?) reader["WorkerLockTimeStamp"] : null,
                            UserLockTimeStamp = reader["UserLockTimeStamp"] != DBNull.Value ? (DateTime?) reader["UserLockTimeStamp"] : null,
                            ScheduledDeletion = reader["ScheduledDeletion"] != DBNull.Value ? (DateTime?) reader["ScheduledDeletion"] : null,
                            ActivityId = reader["ActivityId"] != DBNull.Value ? (Guid?) reader["ActivityId"] : null,
                            HoldId = reader["HoldId"] != DBNull.Value ? (Guid?) reader["HoldId"] : null
                        };
                        toReturn.Add(workQueue);
                    }
                }
            }

            return toReturn.ToArray();
        }

        /// <summary>
        /// Each *Set argument names a column value to write and each *Where argument a condition to
        /// match. Every one of them goes through SetWorkQueueHelper, so an omitted argument reaches
        /// the procedure as DBNull. Returns true when at least one row was affected.
        /// </summary>
        public bool SetWorkQueue(int? userIdSet = null, int? workerIdSet = null, int? cacheDatabaseIdSet = null, Guid? activityIdSet = null, Guid? roleIdSet = null,
            DateTime? dueDateSet = null, ItemStatus? statusSet = null, WorkItemType? workItemTypeSet = null, int? cachePathIdSet = null, Guid? itemIdSet = null, bool? activityActiveSet = null,
            bool? suspendedSet = null,
            int? userIdWhere = null, int? workerIdWhere = null, int? cacheDatabaseIdWhere = null, Guid? activityIdWhere = null, Guid? roleIdWhere = null,
            DateTime? dueDateFromWhere = null, DateTime? dueDateToWhere = null, ItemStatus? statusWhere = null, WorkItemType? workItemTypeWhere = null, int? cachePathIdWhere = null,
            Guid? itemIdWhere = null, bool? activityActiveWhere = null, bool? suspendedWhere = null
            , DateTime? workerWorkerLockTimeStampSet = null
            , DateTime? userLockTimeStampSet = null
            , DateTime? scheduledDeletionSet = null
            , Guid? holdIdSet = null, HoldStatus? holdStatusSet = null, DateTime? scheduledHoldVerificationSet = null
            , string batchNameSet = null
        )
        {
            using (var executor = GetExecutor("SetWorkQueue"))
            {
                // Sets
                executor.AddParameter("SetLockUserID", SetWorkQueueHelper(userIdSet));
                executor.AddParameter("SetLockWorkerID", SetWorkQueueHelper(workerIdSet));
                executor.AddParameter("SetCacheDatabase", SetWorkQueueHelper(cacheDatabaseIdSet));
                executor.AddParameter("SetActivityID", SetWorkQueueHelper(activityIdSet));
                executor.AddParameter("SetRoleID", SetWorkQueueHelper(roleIdSet));
                executor.AddParameter("SetDueDate", SetWorkQueueHelper(dueDateSet));
                executor.AddParameter("SetStatus", SetWorkQueueHelper(statusSet));
                executor.AddParameter("SetItemType", SetWorkQueueHelper(workItemTypeSet));
                executor.AddParameter("SetCachePathID", SetWorkQueueHelper(cachePathIdSet));
                executor.AddParameter("SetItemID", SetWorkQueueHelper(itemIdSet));
                executor.AddParameter("SetActivityActive", SetWorkQueueHelper(activityActiveSet));
                executor.AddParameter("SetSuspended", SetWorkQueueHelper(suspendedSet));
                executor.AddParameter("SetWorkerLockTimeStamp", SetWorkQueueHelper(workerWorkerLockTimeStampSet));
                executor.AddParameter("SetUserLockTimeStamp", SetWorkQueueHelper(userLockTimeStampSet));
                executor.AddParameter("SetScheduledDeletion", SetWorkQueueHelper(scheduledDeletionSet));
                // Guid.Empty for the hold id is treated like null, so it reaches the procedure as
                // DBNull.
                executor.AddParameter("SetHoldID", SetWorkQueueHelper(holdIdSet == Guid.Empty ? null : holdIdSet));
                executor.AddParameter("SetHoldStatus", SetWorkQueueHelper(holdStatusSet));
                // DateTime.MinValue is likewise turned into DBNull, matching how default dates are
                // mapped elsewhere in this class.
                executor.AddParameter("SetScheduledHoldVerification", SetWorkQueueHelper(scheduledHoldVerificationSet == DateTime.MinValue ? null : scheduledHoldVerificationSet));
                executor.AddParameter("SetBatchName", SetWorkQueueHelper(batchNameSet));


                // Wheres
                executor.AddParameter("WhereLockWorkerID", SetWorkQueueHelper(workerIdWhere));
                executor.AddParameter("WhereLockUserID", SetWorkQueueHelper(userIdWhere));
                executor.AddParameter("WhereCacheDatabase", SetWorkQueueHelper(cacheDatabaseIdWhere));
                executor.AddParameter("WhereActivityID", SetWorkQueueHelper(activityIdWhere));
                executor.AddParameter("WhereRoleID", SetWorkQueueHelper(roleIdWhere));
                executor.AddParameter("WhereDueDateFrom", SetWorkQueueHelper(dueDateFromWhere));
                executor.AddParameter("WhereDueDateTo", SetWorkQueueHelper(dueDateToWhere));
                executor.AddParameter("WhereStatus", SetWorkQueueHelper(statusWhere));
                executor.AddParameter("WhereItemType", SetWorkQueueHelper(workItemTypeWhere));
                executor.AddParameter("WhereCachePathID", SetWorkQueueHelper(cachePathIdWhere));
                executor.AddParameter("WhereItemID", SetWorkQueueHelper(itemIdWhere));
                executor.AddParameter("WhereActivityActive", SetWorkQueueHelper(activityActiveWhere));
                executor.AddParameter("WhereSuspended", SetWorkQueueHelper(suspendedWhere));

                return executor.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Normalises one boxed argument for SetWorkQueue. A nullable without a value boxes to null
        /// and becomes DBNull.Value, while one with a value boxes to its underlying type, so bool?
        /// true becomes 1. Item statuses become byte, work item types and hold statuses become int,
        /// and anything else is returned unchanged.
        /// </summary>
        private object SetWorkQueueHelper(object o)
        {
            if (o == null)
            {
                return DBNull.Value;
            }

            if (o is bool)
            {
                return (bool) o ? 1 : 0;
            }

            if (o is ItemStatus)
            {
               return (byte) o; 
            }

            if (o is WorkItemType || o is HoldStatus)
            {
                return (int)o;
            }

            return o;
        }


        /// <summary>
        /// Removes the work queue row by item id. The manual queue entry has its own method,
        /// DeleteManualQueueItem.
        /// </summary>
        public void DeleteWorkQueueItem(Guid itemID)
        {
            using (var executor = GetExecutor("DeleteWorkQueueItem"))
            {
                executor.AddParameter("ItemId", itemID);
                executor.ExecuteNonQuery();
            }
        }

        
        /// <summary>
        /// Reads five result sets in a fixed order: schedules, then interval, daily, weekly and
        /// monthly entries. Each entry is attached to the schedule matching its ParentJobScheduleId
        /// and skipped if none matches. Intervals and times are stored as ticks. SingleOrDefault
        /// throws if two schedules share an id.
        /// </summary>
        public List<IJobSchedule> GetJobSchedules(ICoreDB coreDb)
        {
            var toReturn = new List<IJobSchedule>();
            using (var executor = GetExecutor("Jobs_GetJobSchedules"))
            {
                using (var reader = executor.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        toReturn.Add(new JobSchedule(this, reader["Name"].ToString(), reader["DisplayName"].ToString(), (bool)reader["deleted"], (Guid) reader["Id"], reader["Description"].ToString(), (bool) reader["SystemCreated"])
                        );
                    }

                    reader.NextResult();
                    while (reader.Read())
                    {
                        var jobSchedule = toReturn.SingleOrDefault(js => js.ID == (Guid)reader["ParentJobScheduleId"]);
                        if (jobSchedule != null)
                        {
                            var schedule = new JobScheduleInterval(this,
                                    TimeSpan.FromTicks((long)reader["Interval"]),
                                    (bool)reader["deleted"],
                                    jobSchedule.ID,
                                    (Guid)reader["ID"]
                                    );
                            jobSchedule.JobSchedulesInterval.Add(schedule);
                        }
                    }

                    reader.NextResult();
                    while (reader.Read())
                    {
                        var jobSchedule = toReturn.SingleOrDefault(js => js.ID == (Guid)reader["ParentJobScheduleId"]);
                        if (jobSchedule != null)
                        {
                            var schedule = new JobScheduleDaily(this,
                                    TimeSpan.FromTicks((long)reader["StartTime"]),
                                    TimeSpan.FromTicks((long)reader["EndTime"]),
                                    (bool)reader["deleted"],
                                    jobSchedule.ID,
                                    (Guid)reader["ID"]
                                    );
                            jobSchedule.JobSchedulesDaily.Add(schedule);
                        }
                    }

                    reader.NextResult();
                    while (reader.Read())
                    {
                        var jobSchedule = toReturn.SingleOrDefault(js => js.ID == (Guid)reader["ParentJobScheduleId"]);
                        if (jobSchedule != null)
                        {
                            // DayOfWeek is read through ParseEnum, so a value not defined in Day
                            // throws.
                            var schedule = new JobScheduleWeekly(this,
                                    this.ParseEnum<Day>(reader["DayOfWeek"]),
                                    (bool)reader["deleted"],
                                    jobSchedule.ID,
                                    (Guid)reader["ID"]
                                    );
                            jobSchedule.JobSchedulesWeekly.Add(schedule);
                        }
                    }

                    reader.NextResult();
                    while (reader.Read())
                    {
                        var jobSchedule = toReturn.SingleOrDefault(js => js.ID == (Guid)reader["ParentJobScheduleId"]);
                        if (jobSchedule != null)
                        {
                            var schedule = new JobScheduleMonthly(this,
                                    (int)reader["day"],
                                    (bool)reader["lastDay"],
                                    (bool)reader["deleted"],
                                    jobSchedule.ID,
                                    (Guid)reader["ID"]
                                    );
                            jobSchedule.JobSchedulesMonthly.Add(schedule);
                        }
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Every column except UseLegacy is cast directly, so NULLs there throw. UseLegacy counts
        /// as false when NULL.
        /// </summary>
        public List<IJobScript> GetJobScripts(ICoreDB coreDb)
        {
            var toReturn = new List<IJobScript>();
            using (var executor = GetExecutor("Jobs_GetJobScripts"))
            {
                using (var reader = executor.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        toReturn.Add(new JobScript(
                            this,
                            reader["Name"].ToString(),
                            reader["DisplayName"].ToString(),
                            reader["Script"].ToString(),
                            reader["ParameterDefinition"].ToString(),
                            this.ParseEnum<JobType>(reader["JobType"]),
                            this.ParseEnum<JobScope>(reader["JobScope"]),
                            (int)reader["version"],
                            (bool) reader["IsChildScript"],
                            reader["UseLegacy"] != DBNull.Value && (bool)reader["UseLegacy"],
                            (int)reader["checkedOutUserId"],
                            (bool)reader["deleted"],
                            (Guid)reader["ID"],
                            (Guid)reader["OriginalId"],
                            (Guid)reader["BaseId"]
                         ));
                    }
                }
            }

            return toReturn;
        }


        /// <summary>
        /// The checkout counts as successful only when the procedure returns a row. The object
        /// passed in is then updated with the user token and the UserTokenId from that row, and on
        /// failure it is left unchanged.
        /// </summary>
        public bool CheckOutActivityProcess(IActivityProcess activityProcess, string userToken)
        {
            var output = false;
            using (var executor = GetExecutor("CheckOutActivityProcess"))
            {
                executor.AddParameter("ActivityProcessId", activityProcess.ID);
                executor.AddParameter("UserToken", userToken);
                using (var reader = executor.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        output = true;
                        activityProcess.CheckOutUserToken = userToken;
                        activityProcess.CheckOutUserId = (int)reader["UserTokenId"];
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Moves in-flight items of the old process to the new first activity. True only if the
        /// procedure returns a row.
        /// </summary>
        public bool UpdateInflightBatches(Guid oldActivityProcessId, Guid newFirstActivity)
        {
            var output = false;
            using (var executor = GetExecutor("UpdateInflightBatches"))
            {
                executor.AddParameter("OldActivityProcessId", oldActivityProcessId);
                executor.AddParameter("NewActivityId", newFirstActivity);
                using (var reader = executor.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        output = true;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// The ids are packed into a one-column table sent as the structured GuidList parameter. An
        /// empty array sends an empty table. Missing Guid and text columns fall back to Guid.Empty
        /// and empty strings, and RetryCount is unboxed as short.
        /// </summary>
        public List<IActivity> GetActivities(Guid[] activityIds)
        {
            var table = new DataTable();
            table.Columns.Add("GUID", typeof(Guid));
            foreach (var id in activityIds)
            {
                table.Rows.Add(id);
            }
            var toReturn = new List<IActivity>();
            using (var executor = GetExecutor("GetActivities"))
            {
                executor.AddParameter("@activityIds", table, SqlDbType.Structured, "GuidList");
                using (var reader = executor.ExecuteReader())
                {
                    
                    while (reader.Read())
                    {
                        toReturn.Add(new Activity()
                        {
                            ID = reader["ID"] == DBNull.Value ? Guid.Empty : (Guid)reader["ID"],
                            ActivityProcessID = reader["ActivityProcessID"] == DBNull.Value ? Guid.Empty : (Guid)reader["ActivityProcessID"],
                            RetryCount = (short)reader["RetryCount"],
                            RoutingExpression = reader["RoutingExpression"] == DBNull.Value ? "" : reader["RoutingExpression"].ToString(),
                            PositiveNextActivity = reader["PositiveNextActivity"] == DBNull.Value ? Guid.Empty : (Guid)reader["PositiveNextActivity"],
                            NegativeNextActivity = reader["NegativeNextActivity"] == DBNull.Value ? Guid.Empty : (Guid)reader["NegativeNextActivity"],
                            DefinitionID = reader["DefinitionID"] == DBNull.Value ? Guid.Empty : (Guid)reader["DefinitionID"],
                            ActivityParameters = reader["ActivityParameters"] == DBNull.Value ? "" : reader["ActivityParameters"].ToString(),
                            MetaData = reader["metadata"] == DBNull.Value ? "" : reader["metadata"].ToString()
                        });                     
                    }
                }
            }

            return toReturn;
        }




        #region Helper Methods
        /// <summary>
        /// A null value returns the type's default. Otherwise Enum.IsDefined checks the boxed
        /// value, then Enum.Parse converts its string form, so the value 2 is parsed from "2" to
        /// the member whose value is 2. A value IsDefined rejects raises an exception naming the
        /// enum type and the value.
        /// </summary>
        private T ParseEnum<T>(object scope)
        {
            if (scope == null)
            {
                return default(T);
            }

            if (Enum.IsDefined(typeof(T), scope))
            {
                return (T)Enum.Parse(typeof(T), scope.ToString());
            }

            throw new Exception($"'{typeof(T).FullName}' '{scope}' is not supported");
        }

        #endregion
       
        /// <summary>
        /// Null text fields are stored as empty strings. Code and Cluster are passed as they are.
        /// </summary>
        public void InsertLog(ILogEntry logEntry)
        {
            using (var executor = GetExecutor("InsertLogEntry"))
            {
                executor.AddParameter("@entryDate", logEntry.EntryDate);
                executor.AddParameter("@Level", logEntry.Level ?? "");
                executor.AddParameter("@Message", logEntry.Message ?? "");
                executor.AddParameter("@Machinename", logEntry.MachineName ?? "");
                executor.AddParameter("@ServiceType", logEntry.ServiceType ?? "");
                executor.AddParameter("@ServiceName", logEntry.ServiceName ?? "");
                executor.AddParameter("@Code", logEntry.Code );
                executor.AddParameter("@Cluster", logEntry.Cluster);
                executor.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Paged job search. Each row repeats TotalCount, and the value kept comes from the last
        /// row, giving 0 when nothing matches. Only the listing fields are filled in, a NULL Lock
        /// becomes 0, and a NULL LastRuntime leaves LastRun null.
        /// </summary>
        public Tuple<List<IScheduledJob>, int> SearchScheduledJobs(ICoreDB coreDb, string name, string displayName, int? lockedWorkerId, int? status,
            Guid? jobInstanceId, DateTime? lastRuntimeFrom, DateTime? lastRuntimeTo, DateTime? nextRuntimeFrom, DateTime? nextRuntimeTo,
            bool? systemCreated, string orderByColumn, string orderByDirection, int? pageSize, int? pageNumber)
        {
            var toReturn = new List<IScheduledJob>();
            var totalRecords = 0;
            using (var executor = GetExecutor("Jobs_QueryScheduledJobs"))
            {
                executor.AddParameter("@Name", name);
                executor.AddParameter("@DisplayName", displayName);
                executor.AddParameter("@Lock", lockedWorkerId);
                executor.AddParameter("@Status", status);
                executor.AddParameter("@JobInstanceId", jobInstanceId);
                executor.AddParameter("@LastRuntimeFrom", lastRuntimeFrom);
                executor.AddParameter("@LastRuntimeTo", lastRuntimeTo);
                executor.AddParameter("@NextRuntimeFrom", nextRuntimeFrom);
                executor.AddParameter("@NextRuntimeTo", nextRuntimeTo);
                executor.AddParameter("@SystemCreated", systemCreated);
                executor.AddParameter("@OrderByColumn", orderByColumn);
                executor.AddParameter("@OrderByDirection", orderByDirection);
                executor.AddParameter("@PageSize", pageSize);
                executor.AddParameter("@PageNumber", pageNumber);
                var reader = executor.ExecuteReader();
                while (reader.Read())
                {
                    totalRecords = Convert.ToInt32(reader["TotalCount"]);

                    var toAdd = new ScheduledJob
                    {
                        Name = (string)reader["Name"],
                        DisplayName = (string)reader["DisplayName"],
                        SystemCreated = (bool)reader["SystemCreated"],
                        LockedWorkerId = reader["Lock"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Lock"]),
                        Status = (ItemStatus)reader["Status"],
                        Id = (Guid)reader["Id"],
                        NextRuntime = (DateTime)reader["NextRuntime"],
                        LastRun = reader["LastRuntime"] != DBNull.Value ? (DateTime?)reader["LastRuntime"] : null

                    };

                    toReturn.Add(toAdd);
                }
            }
            return new Tuple<List<IScheduledJob>, int>(toReturn, totalRecords);
        }
    }
}
