/*
 * Provides static Add, Get, Set, Remove, Sync and Touch operations on a cluster's Workers. Each
 * takes ApiParameter wrappers and unwraps them through GenerateApiHelper. Add, Get and Set collect
 * validation failures in an ApiReturn, return early if there are any, and catch any later
 * exception into the same ApiReturn. Remove, Sync and Touch have no catch, so their exceptions
 * reach the caller. Changes go to the database first (AddToDB, UpdateInDB, RemoveFromDB) and only
 * then to the cluster's in-memory Workers collection. Sync and Touch can find a worker by ID
 * through Get, then act by its machine name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts.Access;
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Utility;
using ApiGenerator.Contracts.GenerationAttributes.Class;
using ApiGenerator.Contracts.GenerationAttributes.Method;
using ApiGenerator.Contracts.GenerationAttributes.Parameter;
using ApiGenerator.Contracts.GenerationAttributes;
using ApiGenerator.Contracts.Objects;
using EVVIVO.Logging.Contracts;

namespace Capture.Core.Data.Configuration
{
    /// <summary>
    /// Controls Worker member creation, setting, and removal from memory and from the
    /// backing database.
    /// </summary>
    [GenerateApi(ApiTarget.PowerShell, ApiTarget.Dot_Net_Core)]
    public class WorkerLogic
    {
        /// <summary>
        /// Worker service name.
        /// </summary>
        private const string WorkerName = "AlvaDor Worker";

        /// <summary>
        /// Default profile, used by Add when no profile is given. It sets PowerShell errors to stop
        /// execution and loads modules and assemblies by relative paths. Those paths resolve
        /// against the current location of whatever host runs the profile.
        /// </summary>
        private const string WorkerProfileString = @"$ErrorActionPreference = 'Stop'; Import-Module '.\Capture.Core.psd1' -WarningAction SilentlyContinue; Add-Type -Path ('.\Capture.Core.Data.dll'); Add-Type -Path ('.\Capture.Core.Data.Contracts.dll'); Import-Module '..\Modules\DispatchLayer.PowerShell.NetFramework\DispatchLayer.PowerShell.NetFramework.psd1'; Import-Module '..\Modules\EVVIVO.Persistence.Cmdlet\EVVIVO.Persistence.Cmdlet.psd1'; Import-Module '..\Modules\EVVIVO.Service.Registration.Cmdlet\EVVIVO.Service.Registration.Cmdlet.psd1';";

        /// <summary>
        /// Adds a Worker to the Cluster.
        /// </summary>
        /// <param name="cluster">
        /// <param name="cluster">The Cluster represented by this Access Layer API.</param>
        /// </param>
        /// <param name="role">
        /// <param name="role">The Role to configure the Worker to fulfill.</param>
        /// </param>
        /// <param name="activityProcessThreads">
        /// <param name="activityProcessThreads">The threads for processing Activities.</param>
        /// </param>
        /// <param name="pollingInterval">
        /// <param name="pollingInterval">The polling interval.</param>
        /// </param>
        /// <param name="jobThreads">
        /// <param name="jobThreads">The job threads.</param>
        /// </param>
        /// <param name="machineName">
        /// <param name="machineName">The machine name.</param>
        /// </param>
        /// <param name="serviceName">
        /// <param name="serviceName">The service name.</param>
        /// </param>
        /// <param name="profile">
        /// <param name="profile">The profile.</param>
        /// </param>
        /// <returns>The created Worker.</returns>
        [ApiMethod(Verb = "Add", Noun = "Worker")]
        public static ApiReturn<Api.Configuration.Worker> Add([SessionInject]ApiParameter<ICluster> cluster, [Pipeline, Required]ApiParameter<Api.Configuration.Role> role, ApiParameter<short> activityProcessThreads, ApiParameter<int> pollingInterval, ApiParameter<short> jobThreads,
        ApiParameter<string> machineName, ApiParameter<string> serviceName, ApiParameter<string> profile = null)
        {
            // The result gathers errors from validation and from the catch below. Payload is set
            // only on full success.
            var ret = new ApiReturn<Api.Configuration.Worker>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                var rolePtr = GenerateApiHelper.GetApiParameterValue(role);
                // Omitted values fall back to these defaults: 0 activity threads, 0 poll interval,
                // 1 job thread, empty machine and service names, and WorkerProfileString as the
                // profile.
                var activityThreadsPtr = GenerateApiHelper.GetApiParameterValue(activityProcessThreads, (short)0);
                var pollIntervalPtr = GenerateApiHelper.GetApiParameterValue(pollingInterval, 0);
                var jobThreadsPtr = GenerateApiHelper.GetApiParameterValue(jobThreads, (short)1);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName, "");
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName, "");
                var profilePtr = GenerateApiHelper.GetApiParameterValue(profile, WorkerProfileString);

                // Checks add errors instead of returning at once, so the caller sees every problem
                // in one result.
                if (clusterPtr == null)
                {
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                }
                // Only a role whose Name is null is reported here. A null role passes this check
                // and fails later, in the role lookup, where the exception is caught into ret.
                if (rolePtr != null && rolePtr.Name == null)
                {
                    ret.AddError(new ArgumentException("Invalid Role object. Please pass a valid Role object."));
                }
                // Only negative counts are rejected, so zero job threads passes here. Set rejects
                // zero for the same field.
                if (jobThreadsPtr < 0)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A Worker cannot be configured to have fewer than one job thread."));
                }
                if (activityThreadsPtr < 0)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A Worker cannot be configured to have fewer than one workflow thread."));
                }
                // Zero is allowed because 0 means the Role's DefaultPollInterval is used when the
                // Worker is built.
                if (pollIntervalPtr < 0)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A Worker cannot be configured to have fewer than one polling interval."));
                }
                // This error is added only when both names are blank. A blank service name with a
                // machine name present is left to the next check.
                if (string.IsNullOrWhiteSpace(machineNamePtr) && string.IsNullOrWhiteSpace(serviceNamePtr))
                {
                    ret.AddError(new ArgumentException("Cannot add worker without a valid service name and machine name."));
                }
                // This throws instead of adding an error, and runs before the HasErrors check. The
                // catch then appends it to the errors already collected. With both names empty,
                // for example, ret ends up holding this exception and the one from the check
                // above.
                if (string.IsNullOrEmpty(serviceNamePtr))
                {
                    throw new ArgumentException("Service name or worker object required.");
                }
                if (ret.HasErrors())
                {
                    return ret;
                }
                // The new Worker gets a ManagementDB built for this cluster.
                var managementDb = new ManagementDB(clusterPtr);
                // Single throws if no role, or more than one role, in the cluster has the given
                // Id. The catch turns that into an error on ret.
                var myRole = clusterPtr.Roles.Single(wd => wd.ID == rolePtr.Id);
                // PollInterval traces like this: an omitted or 0 interval takes
                // rolePtr.DefaultPollInterval, and 5000 stays 5000. RoleID comes from the
                // cluster's own Role, not from the passed object.
                var worker = new Data.Configuration.Worker(clusterPtr)
                {
                    RoleID = myRole.ID,
                    Threads = activityThreadsPtr,
                    PollInterval = (pollIntervalPtr == 0) ? rolePtr.DefaultPollInterval : pollIntervalPtr,
                    ManagementDb = managementDb,
                    JobThreads = jobThreadsPtr,
                    MachineName = machineNamePtr,
                    ServiceName = serviceNamePtr,
                    Profile = profilePtr
                };

                // The database insert comes first. If it throws, the worker is never added to the
                // in-memory Workers collection.
                worker.AddToDB();
                clusterPtr.Workers.Add(worker);
                // The returned payload is the data Worker converted to the API Worker type.
                ret.Payload = (Api.Configuration.Worker)worker;
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        /// <summary>
        /// Retrieves a <see cref="Api.Configuration.Worker"/> or list of Workers that exist on the Cluster.
        /// </summary>
        /// <param name="cluster">The Cluster.</param>
        /// <param name="workerId">The Worker's ID.</param>
        /// <param name="machineName">The machine name.</param>
        /// <param name="serviceName">The service name.</param>
        /// <returns>The matching Worker.</returns>
        [ApiMethod(Verb = "Get", Noun = "Worker"), DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<Api.Configuration.Worker[]> Get([SessionInject] ApiParameter<ICluster> cluster, ApiParameter<int?> workerId = null,
            ApiParameter<string> machineName = null, ApiParameter<string> serviceName = null)
        {
            var ret = new ApiReturn<Api.Configuration.Worker[]>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                // No defaults are supplied, so any filter may be null.
                var workerIdPtr = GenerateApiHelper.GetApiParameterValue(workerId);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName);
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName);

                if (clusterPtr == null)
                {
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                }
                if (ret.HasErrors())
                {
                    return ret;
                }

                var workers = new List<Api.Configuration.Worker>();
                // The filters are ANDed, and each omitted filter matches everything. The ID filter
                // is skipped when IntNullZero holds for workerIdPtr. Name filters compare
                // lower-cased, so "HOST1" matches a worker on "host1". With no filters, every
                // worker is returned.
                foreach (var worker in clusterPtr.Workers.Where(w =>
                        (workerIdPtr.IntNullZero() || w.ID == workerIdPtr) &&
                        ((string.IsNullOrWhiteSpace(machineNamePtr)) || w.MachineName.ToLower() == machineNamePtr.ToLower()) &&
                        ((string.IsNullOrWhiteSpace(serviceNamePtr)) || w.ServiceName.ToLower() == serviceNamePtr.ToLower())
                    ).Cast<Worker>())
                {
                    workers.Add((Api.Configuration.Worker)worker);
                }

                // If nothing matches, the payload is an empty array, not an error.
                ret.Payload = workers.ToArray();
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        /// <summary>
        /// Sets one or more the specified <see cref="Api.Configuration.Worker"/>'s properties.
        /// </summary>
        /// <param name="cluster">The Cluster.</param>
        /// <param name="workerId">The worker identifier.</param>
        /// <param name="worker">The filter <see cref="Api.Configuration.Worker"/>.</param>
        /// <param name="role">
        /// <param name="role">The Role to configure the Worker to fulfill.</param>
        /// </param>
        /// <param name="activityProcessThreads">
        /// <param name="activityProcessThreads">The threads for processing Activities.</param>
        /// </param>
        /// <param name="jobThreads">
        /// <param name="jobThreads">The job threads.</param>
        /// </param>
        /// <param name="pollingInterval">
        /// <param name="pollingInterval">The polling interval.</param>
        /// </param>
        /// <param name="machineName">
        /// <param name="machineName">The machine name.</param>
        /// </param>
        /// <param name="serviceName">
        /// <param name="serviceName">The service name.</param>
        /// </param>
        /// <param name="profile">
        /// <param name="profile">The profile.</param>
        /// </param>
        /// <returns>The updated Worker.</returns>
        [ApiMethod(Verb = "Set", Noun = "Worker")]
        public static ApiReturn<Api.Configuration.Worker> Set([SessionInject]ApiParameter<ICluster> cluster,
            [ParamSet("ByObject")]ApiParameter<Api.Configuration.Worker> worker, [ParamSet("ById")]ApiParameter<int?> workerId = null,
            ApiParameter<Api.Configuration.Role> role = null, ApiParameter<short?> activityProcessThreads = null, ApiParameter<short?> jobThreads = null,
            ApiParameter<int?> pollingInterval = null, ApiParameter<string> machineName = null, ApiParameter<string> serviceName = null,
            ApiParameter<string> profile = null)
        {
            var ret = new ApiReturn<Api.Configuration.Worker>();

            try
            {
                var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
                // No defaults are supplied. Each optional value stays null when omitted, and each
                // property below is written from SetHelper, applied to workerPtr's value and the
                // matching argument.
                var workerPtr = GenerateApiHelper.GetApiParameterValue(worker);
                var workerIdPtr = GenerateApiHelper.GetApiParameterValue(workerId);
                var rolePtr = GenerateApiHelper.GetApiParameterValue(role);
                var activityProcessThreadsPtr = GenerateApiHelper.GetApiParameterValue(activityProcessThreads);
                var jobThreadsPtr = GenerateApiHelper.GetApiParameterValue(jobThreads);
                var pollingIntervalPtr = GenerateApiHelper.GetApiParameterValue(pollingInterval);
                var machineNamePtr = GenerateApiHelper.GetApiParameterValue(machineName);
                var serviceNamePtr = GenerateApiHelper.GetApiParameterValue(serviceName);
                var profilePtr = GenerateApiHelper.GetApiParameterValue(profile);

                if (clusterPtr == null)
                {
                    ret.AddError(new ArgumentNullException(nameof(cluster)));
                }
                // Neither a worker object nor an ID was given. One error is added for each
                // parameter set, so either form is shown as missing.
                if ((workerPtr == null) && (workerIdPtr == null))
                {
                    ret.AddError(new ArgumentNullException(nameof(worker)));
                    ret.AddError(new ArgumentNullException(nameof(workerId)));
                }
                if (rolePtr != null && rolePtr.Name == null)
                {
                    ret.AddError(new ArgumentException("Invalid Role object. Please pass a valid Role object."));
                }
                // On a short?, a null value compares false with <= 0. An omitted jobThreads
                // therefore passes, while 0 or less is rejected.
                if (jobThreadsPtr <= 0)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A Worker cannot be configured to have fewer than one job thread."));
                }
                // Omitted values pass, as above. Only negative counts fail, so 0 activity threads
                // is accepted.
                if (activityProcessThreadsPtr < 0)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A Worker cannot be configured to have fewer than one workflow thread."));
                }
                // A null interval passes, and 0 passes too. Only negative values are rejected.
                if (pollingIntervalPtr < 0)
                {
                    ret.AddError(
                        new ArgumentException(
                            "A Worker cannot be configured to have a polling interval that is less than one millisecond.")
                        );
                }
                if (ret.HasErrors())
                {
                    return ret;
                }

                // When both a worker object and an ID are given, the object's Id wins.
                workerIdPtr = (workerPtr != null) ? workerPtr.Id : workerIdPtr;
                // Single throws if no worker, or more than one, has this ID. The exception is
                // caught into ret.
                var workerLocal = clusterPtr.Workers.Single(w => w.ID == workerIdPtr) as Data.Configuration.Worker;
                // When only an ID was given, workerPtr is built from the stored worker. Its
                // current values then serve as the base for each SetHelper call.
                if (workerPtr == null)
                {
                    workerPtr = (Api.Configuration.Worker)workerLocal;
                }
                workerLocal.SetProperty(nameof(workerPtr.MachineName), workerPtr.MachineName.SetHelper(machineNamePtr));
                workerLocal.SetProperty(nameof(workerPtr.ServiceName), workerPtr.ServiceName.SetHelper(serviceNamePtr));
                // The data Worker keeps activity threads in Threads, while the API Worker calls
                // them ActivityThreads.
                workerLocal.SetProperty(nameof(workerLocal.Threads), workerPtr.ActivityThreads.SetHelper(activityProcessThreadsPtr));
                workerLocal.SetProperty(nameof(workerPtr.JobThreads), workerPtr.JobThreads.SetHelper(jobThreadsPtr));
                workerLocal.SetProperty(nameof(workerPtr.PollInterval), workerPtr.PollInterval.SetHelper(pollingIntervalPtr));
                workerLocal.SetProperty(nameof(workerPtr.Profile), workerPtr.Profile.SetHelper(profilePtr));
                // A passed role sets RoleID to that role's Id. Otherwise RoleID is taken from
                // workerPtr, which may be a caller-supplied object rather than the stored worker.
                if (rolePtr != null)
                {
                    workerLocal.SetProperty(nameof(workerPtr.RoleID), rolePtr.Id);
                }
                else
                {
                    workerLocal.SetProperty(nameof(workerPtr.RoleID), workerPtr.RoleID);
                }

                // Properties are already changed in memory at this point. If the database update
                // throws, the in-memory worker keeps the new values while ret reports the error.
                workerLocal.UpdateInDB();
                if (workerPtr != null)
                {
                    Api.Configuration.Worker.Replace(workerLocal, workerPtr);
                }
                // The payload is converted from the stored worker after the update.
                ret.Payload = (Api.Configuration.Worker)workerLocal;
            }
            catch (Exception e)
            {
                ret.AddError(e);
            }

            return ret;
        }

        /// <summary>
        /// Removes a specified <see cref="Api.Configuration.Worker"/> from the Cluster.
        /// </summary>
        /// <param name="cluster">The Cluster.</param>
        /// <param name="worker">The worker.</param>
        /// <returns>Returns the Cluster.</returns>
        [ApiMethod(Verb = "Remove", Noun = "Worker")]
        public static ApiReturn Remove([SessionInject] ApiParameter<ICluster> cluster, [Required, Pipeline]ApiParameter<Api.Configuration.Worker> worker)
        {
            // This method has no try/catch, so lookup and database exceptions propagate instead of
            // landing in ret.
            var ret = new ApiReturn();
            var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
            var workerPtr = GenerateApiHelper.GetApiParameterValue(worker);

            // SingleOrDefault returns null when no worker has the Id and throws when several do.
            var workerLocal = (Data.Configuration.Worker) clusterPtr.Workers.SingleOrDefault(w => w.ID == workerPtr.Id);

            if (workerLocal == null)
            {
                throw new Exception($"Worker not found for Id: {workerPtr.Id}");
            }

            // The database row is removed before the in-memory entry. If RemoveFromDB throws, the
            // worker stays in the Workers collection.
            workerLocal.RemoveFromDB();
            clusterPtr.Workers.Remove(workerLocal);

            // On success the result carries neither a payload nor any errors.
            return ret;
        }

        /// <summary>
        /// Synchronizes the Worker to its Machine object.
        /// </summary>
        /// <param name="cluster">The Cluster.</param>
        /// <param name="worker">The filter <see cref="Api.Configuration.Worker"/>.</param>
        /// <param name="workerId">The worker ID.</param>
        /// <returns><see langword="true"/> on success.</returns>
        [ApiMethod(Verb = "Sync", Noun = "Worker"), DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<bool> Sync([SessionInject] ApiParameter<ICluster> cluster, [Required, Pipeline, ParamSet("ByObject")] ApiParameter<Api.Configuration.Worker> worker = null,
            [Required, ParamSet("ById")] ApiParameter<int> workerId = null)
        {
            var ret = new ApiReturn<bool>();

            // With only an ID, the worker is looked up through Get, which filters by ID, and the
            // first match is taken.
            if ((worker == null) && (workerId != null))
            {
                worker = Get(cluster, workerId.Payload, null, null).Payload.FirstOrDefault();
            }

            // A missing worker is thrown as an exception rather than added to ret.
            if (worker == null)
            {
                throw new Exception("Worker not found");
            }

            // If a directive is already listed for this machine name, only a warning is added and
            // Payload keeps its default of false.
            if (SystemDirectiveLogic.Get((Cluster)cluster.Payload, worker.Payload.MachineName, false).Count() > 0)
            {
                ret.AddWarning($"Already queued Sync-Worker for {worker.Payload.MachineName}");
            }
            else
            {
                // Queues a "refreshworkerconfig" directive addressed by the worker's machine name.
                // Payload becomes true only on this path.
                SystemDirectiveLogic.Add((Cluster)cluster.Payload, worker.Payload.MachineName, "refreshworkerconfig", "", "", false, "");
                ret.Payload = true;
            }

            return ret;
        }

        /// <summary>
        /// Sets the "Worker is alive" to the current date/time
        /// </summary>
        [ApiMethod(Verb = "Touch", Noun = "Worker"), DefaultParamSet(ParamSet = "None")]
        public static ApiReturn<bool> Touch([SessionInject] ApiParameter<ICluster> cluster, [Required, Pipeline, ParamSet("ByObject")] ApiParameter<Api.Configuration.Worker> worker = null,
            [Required, ParamSet("ById")] ApiParameter<int> workerId = null)
        {
            var ret = new ApiReturn<bool>();

            // Resolves the worker the same way Sync does. An ID alone goes through Get, and the
            // first match is used.
            if ((worker == null) && (workerId != null))
            {
                worker = Get(cluster, workerId.Payload, null, null).Payload.FirstOrDefault();
            }

            if (worker == null)
            {
                throw new Exception("Worker not found");
            }

            var clusterPtr = GenerateApiHelper.GetApiParameterValue(cluster);
            var workerPtr = GenerateApiHelper.GetApiParameterValue(worker);
            // Last contact is recorded by the worker's machine name, not by its ID. Payload is
            // never set here, so the result keeps its default.
            clusterPtr.CoreDB.Worker_UpdateLastContact(workerPtr.MachineName);
            return ret;
        }
    }
}
