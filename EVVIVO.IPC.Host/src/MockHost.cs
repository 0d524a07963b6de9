/*
 * Runs worker processes for registered work types and exchanges work with them over named pipes.
 * RegisterWorker stores a config keyed by work type, may start processes, and starts two
 * background loops for that type. The request loop hands queued work to whichever worker connects.
 * The response loop reads results and passes them to WorkQueue.CompletedWork. The AddWork
 * overloads queue work with callbacks, and each callback runs on a new thread that copies worker
 * logs and then dispatches to the success, failure or progress handler. Worker exits arrive
 * through Process.Exited, and work held by a dead worker is failed. WorkerConfigLookup,
 * WorkerStatuses and WorkQueue are shared between threads and guarded by locking those objects
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using EVVIVO.IPC.Contracts;
using System.Linq;
using System.IO.Pipes;
using EVVIVO.IPC.WorkerBase;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using EVVIVO.Logging.Contracts;

namespace EVVIVO.IPC.Host
{
    public class MockHost : IIPCHost, IAcceptWork
    {
        private ILogger _logger;
        /// <summary>
        /// Set only by the persistence constructor, and only after its chained constructor has
        /// finished; while it is null, registrations are not stored.
        /// </summary>
        private IWorkerRegistrationPersistanceService _workerPersistanceService;

        /// <summary>
        /// Windows route used by getNamedPipeClientProcessID to learn which process connected to a
        /// server pipe.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetNamedPipeClientProcessId(IntPtr Pipe, out uint ClientProcessId);

        /// <summary>
        /// Unix route for the same lookup, reading the socket peer credentials.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        internal static extern int getsockopt(IntPtr socket, int level, int optionName, byte[] optionValue, ref int optionLength);

        public const string WORKER_NAME_ANY = "EVVIVO.IPC.Worker";
        public const string WORKER_NAME_32 = "EVVIVO.IPC.Worker32";
        public const string WORKER_NAME_64 = "EVVIVO.IPC.Worker64";
        /// <summary>
        /// Each full pipe name is prefix + Uid + WorkType, so every host instance and work type
        /// gets its own pipe pair; spawnWorkerProcess passes the same full names to the worker as
        /// arguments.
        /// </summary>
        public const string REQUEST_PIPE_NAME = "KLIpcRequestPipe_";
        public const string RESPONSE_PIPE_NAME = "KLIpcResponsePipe_";
        /// <summary>
        /// Generated per instance, so two hosts on one machine build different pipe names for the
        /// same work type.
        /// </summary>
        public string Uid = Guid.NewGuid().ToString();
        /// <summary>
        /// These paths carry no extension; spawnWorkerProcess appends ".exe" when it starts the
        /// process.
        /// </summary>
        public readonly string anyWorkerProcessName = Path.Combine(GetDirectoryPath(Assembly.GetExecutingAssembly()), WORKER_NAME_ANY);
        public readonly string x86workerProcessName = Path.Combine(GetDirectoryPath(Assembly.GetExecutingAssembly()), WORKER_NAME_32);
        public readonly string x64workerProcessName = Path.Combine(GetDirectoryPath(Assembly.GetExecutingAssembly()), WORKER_NAME_64);
        /// <summary>
        /// Both pipe loops re-check this flag on every iteration and stop once it is false.
        /// </summary>
        private bool _isRunning = true;
        public WorkQueue WorkQueue = new WorkQueue();
        /// <summary>
        /// Keyed by WorkType; Dictionary.Add throws ArgumentException when the same work type is
        /// registered twice.
        /// </summary>
        public Dictionary<string, IWorkerConfig> WorkerConfigLookup = new Dictionary<string, IWorkerConfig>();
        /// <summary>
        /// One list per work type, created at registration; spawnWorkers compares its Count with
        /// NumWorkers, and workerExited removes the entries for dead processes.
        /// </summary>
        public Dictionary<string, List<WorkerStatus>> WorkerStatuses = new Dictionary<string, List<WorkerStatus>>();

        /// <summary>
        /// Registers each config in order; each registration may start processes and pipe loops at
        /// once. A null sequence registers nothing.
        /// </summary>
        public MockHost(ILogger logger, IEnumerable<IWorkerConfig> workerConfigs = null)
        {
            _logger = logger;
            if (workerConfigs != null)
            {
                foreach (var workerConfig in workerConfigs)
                {
                    RegisterWorker(workerConfig);
                }
            }
        }

        /// <summary>
        /// The chained constructor runs first, while the persistence field is still null, so
        /// registrations loaded from storage are not written back to it.
        /// </summary>
        public MockHost(ILogger logger, IWorkerRegistrationPersistanceService workerPersistanceService)
            : this(logger, workerPersistanceService.GetAllWorkerRegistrations())
        {
            _workerPersistanceService = workerPersistanceService;
        }

        #region Public IPC Manager Api

        /// <summary>
        /// The dll check comes before any state change, so a missing file throws
        /// FileNotFoundException and leaves the work type unregistered.
        /// </summary>
        public void RegisterWorker(IWorkerConfig configuration)
        {
            var dllPath = configuration.DllPath;
            if (!File.Exists(dllPath))
            {
                throw new FileNotFoundException($"IPC Host could not find the dll {dllPath}");
            }
            WorkerConfigLookup.Add(configuration.WorkType, configuration);
            WorkerStatuses.Add(configuration.WorkType, new List<WorkerStatus>());
            if (_workerPersistanceService != null)
            {
                _workerPersistanceService.StoreWorkerRegistration(configuration);
            }
            // DEDICATED mode starts NumWorkers processes here; in other modes processes start only
            // when spawnWorkers runs on AddWork.
            if (configuration.IPCMode == IPCMode.DEDICATED)
            {
                for (var i = 0; i < configuration.NumWorkers; i++)
                {
                    spawnWorkerProcess(configuration);
                }
            }
            // Both methods are async void: each returns at its first await and keeps looping in
            // the background for this work type.
            openRequestPipeAsync(configuration);
            openResponsePipeAsync(configuration);
        }

        /// <summary>
        /// Workers are killed before the entries are removed. workerExited waits 100 ms and checks
        /// WorkerConfigLookup before respawning, so a removal that finishes within that delay
        /// prevents a replacement.
        /// </summary>
        public void RemoveWorkerRegistration(string workType)
        {
            DestroyWorkers(workType);
            if (_workerPersistanceService != null)
            {
                _workerPersistanceService.RemoveWorkerRegistration(workType);
            }
            // The locks are taken in the order WorkerConfigLookup, then WorkerStatuses.
            lock (WorkerConfigLookup)
            {
                lock (WorkerStatuses)
                {
                    WorkerConfigLookup.Remove(workType);
                    WorkerStatuses.Remove(workType);
                }
            }
        }

        /// <summary>
        /// Returns null when the work type is not registered; otherwise returns the id from the
        /// queue. The string is queued as already serialized, and the callbacks receive raw JSON
        /// text.
        /// </summary>
        public Guid? AddWork(string workType, string work, Action<string> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<string> progressWorkCallback, double priority = 0.5)
        {
            if (!WorkerConfigLookup.ContainsKey(workType))
            { 
                return null;
            }
            var configuration = WorkerConfigLookup[workType];
            return addSerializedWork(work, successCallback, errorCallback, progressWorkCallback, configuration, priority);
        }

        /// <summary>
        /// Picks the config whose request, response and progress types all match the type arguments
        /// exactly; if several match, the first one enumerated wins, and if none match, null is
        /// returned.
        /// </summary>
        public Guid? AddWork<TRequest, TResult, TProgress>(TRequest work, Action<TResult> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<TProgress> progressWorkCallback, double priority = 0.5)
            where TRequest : IWorkerRequest
            where TResult : IWorkerResponse
            where TProgress : IWorkerProgressResponse
        {
            var requestType = typeof(TRequest);
            var resultType = typeof(TResult);
            var progressType = typeof(TProgress);
            var typeAvailable = WorkerConfigLookup.Where(x => (x.Value.RequestType == requestType && x.Value.ResponseType == resultType && x.Value.ProgressType == progressType));
            if (typeAvailable == null || typeAvailable.Count() == 0)
            {
                return null;
            }
            var configuration = typeAvailable.FirstOrDefault().Value;
            // The typed callbacks are wrapped as Action<object>. The dynamic call binds to TResult
            // or TProgress at runtime and throws if the deserialized object does not fit.
            Action<object> _successCallback = response => { successCallback((dynamic)response); };
            Action<object> _progressWorkCallback = progress => { progressWorkCallback((dynamic)progress); };
            return addWork(work, _successCallback, errorCallback, _progressWorkCallback, configuration, priority);
        }
        #endregion

        /// <summary>
        /// Tops up the worker processes before queueing. Each result callback starts its own
        /// thread, so user handlers and retries run outside whatever locks the caller of the
        /// callback holds; workerExited, for example, fails work while holding WorkerStatuses and
        /// WorkQueue.
        /// </summary>
        private Guid addWork(object work, Action<object> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<object> progressWorkCallback, IWorkerConfig configuration, double priority)
        {
            spawnWorkers(configuration);
            lock (WorkQueue)
            {
                return WorkQueue.AddWork(configuration.WorkType, work, workResult =>
                    {
                        var th = new Thread(() =>
                            {
                                CopyOverLogs(workResult);
                                if (workResult.Status == WorkResultStatus.SUCCESS)
                                {
                                    // Result arrives as a plain object, so it is turned back into
                                    // JSON text with ToString and then deserialized into the
                                    // registered ResponseType.
                                    successCallback(JsonConvert.DeserializeObject(workResult.Result.ToString(), configuration.ResponseType));
                                }
                                else if (workResult.Status == WorkResultStatus.FAILURE)
                                {
                                    // A retry queues the same work object, callbacks and priority
                                    // as a new item with a new id; the id already returned to the
                                    // caller is not changed. Retries repeat for as long as
                                    // errorCallback returns RETRY_WORK.
                                    if (errorCallback(workResult.Exception) == WorkerErrorActions.RETRY_WORK)
                                    {
                                        addWork(work, successCallback, errorCallback, progressWorkCallback, configuration, priority);
                                    }
                                }
                                else if (workResult.Status == WorkResultStatus.PROGRESS)
                                {
                                    progressWorkCallback(JsonConvert.DeserializeObject(workResult.Result.ToString(), configuration.ProgressType));
                                }
                            });
                        th.Start();
                    }, priority);
            }
        }

        /// <summary>
        /// Follows the same flow as addWork, but passes configuration.RequestType to the queue with
        /// the JSON string. Success and progress handlers get Result.ToString() unconverted.
        /// </summary>
        private Guid? addSerializedWork(string work, Action<string> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<string> progressWorkCallback, IWorkerConfig configuration, double priority)
        {
            spawnWorkers(configuration);
            lock (WorkQueue)
            {
                return WorkQueue.AddSerializedWork(configuration.WorkType, work, workResult =>
                    {
                        var th = new Thread(() =>
                            {
                                CopyOverLogs(workResult);
                                if (workResult.Status == WorkResultStatus.SUCCESS)
                                {
                                    successCallback(workResult.Result.ToString());
                                }
                                else if (workResult.Status == WorkResultStatus.FAILURE)
                                {
                                    if (errorCallback(workResult.Exception) == WorkerErrorActions.RETRY_WORK)
                                    {
                                        addSerializedWork(work, successCallback, errorCallback, progressWorkCallback, configuration, priority);
                                    }
                                }
                                else if (workResult.Status == WorkResultStatus.PROGRESS)
                                {
                                    progressWorkCallback(workResult.Result.ToString());
                                }
                            });
                        th.Start();
                    }, configuration.RequestType, priority);
            }
        }

        /// <summary>
        /// Starts only the missing processes: with NumWorkers 3 and one status already recorded,
        /// the loop runs for i = 1 and 2 and starts two.
        /// </summary>
        private void spawnWorkers(IWorkerConfig config)
        {
            for (var i = WorkerStatuses[config.WorkType].Count; i < config.NumWorkers; i++)
            {
                spawnWorkerProcess(config);
            }
        }

        /// <summary>
        /// Forwards each log level the worker filled in to the matching logger method, in the order
        /// Always through Fatal; null and empty strings are skipped.
        /// </summary>
        private void CopyOverLogs(WorkResult<object> workResult)
        {
            if (workResult.AlwaysLog != null && workResult.AlwaysLog != "")
            {
                _logger.Always(workResult.AlwaysLog);
            }

            if (workResult.InfoLog != null && workResult.InfoLog != "")
            {
                _logger.Info(workResult.InfoLog);
            }

            if (workResult.DebugLog != null && workResult.DebugLog != "")
            {
                _logger.Debug(workResult.DebugLog);
            }

            if (workResult.VerboseLog != null && workResult.VerboseLog != "")
            {
                _logger.Verbose(workResult.VerboseLog);
            }

            if (workResult.WarningLog != null && workResult.WarningLog != "")
            {
                _logger.Warning(workResult.WarningLog);
            }

            if (workResult.ErrorLog != null && workResult.ErrorLog != "")
            {
                _logger.Error(workResult.ErrorLog);
            }

            if (workResult.CriticalLog != null && workResult.CriticalLog != "")
            {
                _logger.Critical(workResult.CriticalLog);
            }

            if (workResult.FatalLog != null && workResult.FatalLog != "")
            {
                _logger.Fatal(workResult.FatalLog);
            }
        }

        public static string GetDirectoryPath(Assembly assembly)
        {
            string execFolder = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
            return execFolder;
        }

        /// <summary>
        /// Holds the WorkerStatuses lock while it chooses the executable, starts it and records it,
        /// so a concurrent spawnWorkers count sees either none or all of this step.
        /// </summary>
        private Process spawnWorkerProcess(IWorkerConfig workerConfig)
        {
            lock (WorkerStatuses)
            {
                // If the bitness matches none of the three cases, the name stays empty and the
                // process started is ".exe".
                var processName = $"";
                switch (workerConfig.WorkerBitness)
                {
                    case WorkerBitness.BIT_32:
                        processName = x86workerProcessName;
                        break;
                    case WorkerBitness.BIT_64:
                        processName = x64workerProcessName;
                        break;
                    case WorkerBitness.ANY_BITS:
                        processName = anyWorkerProcessName;
                        break;
                }
                var proc = createNewProcess(_logger, workerConfig, Path.GetDirectoryName(processName), processName + ".exe", new[] {
                        REQUEST_PIPE_NAME + Uid + workerConfig.WorkType,
                        RESPONSE_PIPE_NAME + Uid + workerConfig.WorkType,
                        workerConfig.DllPath, /* Assembly that contains the workerConfig */
                        Process.GetCurrentProcess().Id.ToString(), /* Parent Process ID */
                        Enum.GetName(typeof(IPCMode), workerConfig.IPCMode) /* IPC Mode */
                    });
                // Recording the process lets spawnWorkers count it and lets workerExited match it
                // to checked-out work.
                WorkerStatuses[workerConfig.WorkType].Add(new WorkerStatus
                {
                    WorkerConfig = workerConfig,
                    WorkerProcess = proc
                });
                return proc;
            }
        }

        /// <summary>
        /// Each iteration opens one server instance, serves one connection and disposes it; the
        /// loop ends when the flag clears or the work type is removed.
        /// </summary>
        private async void openRequestPipeAsync(IWorkerConfig workerConfig)
        {
            lock (WorkerConfigLookup)
            {
                WorkerConfigLookup.ContainsKey(workerConfig.WorkType);
            }
            while (_isRunning && workerConfig != null && WorkerConfigLookup.ContainsKey(workerConfig.WorkType))
            {
                await ProcessWorkerRequestAsync(workerConfig);
            }
        }

        /// <summary>
        /// The first server is created before the loop; after that, each iteration returns the next
        /// server, which is already listening.
        /// </summary>
        private async void openResponsePipeAsync(IWorkerConfig workerConfig)
        {
            var workerStillRegistered = false;
            lock (WorkerConfigLookup)
            {
                workerStillRegistered = WorkerConfigLookup.ContainsKey(workerConfig.WorkType);
            }
            var _nextResponseStream = newResponseStream(workerConfig);
            while (_isRunning && workerConfig != null && workerStillRegistered)
            {
                _nextResponseStream = await ProcessWorkerResponseAsync(workerConfig, _nextResponseStream);
            }
        }

        /// <summary>
        /// Only one instance is allowed, and data flows only out. The connecting worker's process
        /// id is passed to RequestWork, which ties the item to that process so workerExited can
        /// find it through GetWorkCheckedOutToProcess.
        /// </summary>
        private async Task ProcessWorkerRequestAsync(IWorkerConfig workerConfig)
        {
            using (var _requestStream = new NamedPipeServerStream(REQUEST_PIPE_NAME + Uid.ToString() + workerConfig.WorkType, PipeDirection.Out, 1, PipeTransmissionMode.Byte, PipeOptions.WriteThrough | PipeOptions.Asynchronous, 0, 0)) {
                await WaitForConnectionAsync(_requestStream);
                uint processId = getNamedPipeClientProcessID(_requestStream);

                var workItem = WorkQueue.RequestWork(workerConfig.WorkType, Process.GetProcessById((int)processId));
                // When the queue has no work, the pipe is disposed with nothing written.
                if (workItem != null)
                {
                    _logger.Debug("Manager sending work");
                    WriteObjectToStream(workItem, _requestStream);
                }
            }
        }

        /// <summary>
        /// MaxAllowedServerInstances lets a second server with this name exist while the previous
        /// one is still being read.
        /// </summary>
        private NamedPipeServerStream newResponseStream(IWorkerConfig workerConfig)
        {
            return new NamedPipeServerStream(RESPONSE_PIPE_NAME + Uid.ToString() + workerConfig.WorkType, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.WriteThrough | PipeOptions.Asynchronous, 0, 0);
        }

        /// <summary>
        /// Takes ownership of the given stream and disposes it. Read and queue errors are logged
        /// and not rethrown, so the loop keeps running.
        /// </summary>
        private async Task<NamedPipeServerStream> ProcessWorkerResponseAsync(IWorkerConfig workerConfig, NamedPipeServerStream _responseStream)
        {
            using(_responseStream)
            {
                await WaitForConnectionAsync(_responseStream);
                // Listen again before reading: on Unix a worker's next message would otherwise wait on this server and go with it.
                var _nextResponseStream = newResponseStream(workerConfig);
                try
                {
                    // Reads one JSON value. Disposing the reader also closes the pipe, which is
                    // Newtonsoft's default for the underlying reader.
                    var workResult = ReadObjectFromStream<WorkResult<object>>(_responseStream);
                    lock(WorkQueue)
                    {
                        WorkQueue.CompletedWork(workResult);
                    }
                    _logger.Debug($"Manager recieved {workResult.Status} work");
                }
                catch (Exception e)
                {
                    _logger.Error(e.ToString());
                }
                return _nextResponseStream;
            }
        }

        /// <summary>
        /// Wraps the BeginWaitForConnection/EndWaitForConnection pattern in a Task. A synchronous
        /// throw from Begin faults the returned task.
        /// </summary>
        private Task<IAsyncResult> WaitForConnectionAsync(NamedPipeServerStream _responseStream)
        {
            var tcs = new TaskCompletionSource<IAsyncResult>();
            try
            {
                _responseStream.BeginWaitForConnection(t => {
                _responseStream.EndWaitForConnection(t);
                tcs.SetResult(t);
            }, null);
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// A null work type kills workers of every type. Only processes still running are killed;
        /// their status entries are removed later by workerExited.
        /// </summary>
        public void DestroyWorkers(string workType = null)
        {
            lock (WorkerStatuses)
            {
                foreach (var status in WorkerStatuses.Where(x => workType == null || x.Key == workType).SelectMany(x => x.Value))
                {
                    if (!status.WorkerProcess.HasExited)
                    {
                        status.WorkerProcess.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Connects as a client to this work type's request and response servers with a 500 ms
        /// timeout and disconnects at once, which completes any pending connection wait; every
        /// exception, including a timeout, is swallowed.
        /// </summary>
        private void releasePipe(IWorkerConfig workerConfig)
        {
            try
            {
                using (var _requestStream = new NamedPipeClientStream(".", REQUEST_PIPE_NAME + Uid.ToString() + workerConfig.WorkType, PipeDirection.In, PipeOptions.WriteThrough | PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Identification))
                {
                    _requestStream.Connect(500);
                }
                using (var _responseStream = new NamedPipeClientStream(".", RESPONSE_PIPE_NAME + Uid.ToString() + workerConfig.WorkType, PipeDirection.Out, PipeOptions.WriteThrough | PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Identification))
                {
                    _responseStream.Connect(500);
                }
            } catch (Exception e) { }
        }

        /// <summary>
        /// Runs on its own thread after a 100 ms sleep. It scans the statuses of all work types,
        /// not only this config's, so one Exited event can clean up several dead workers.
        /// </summary>
        private void workerExited(object sender, EventArgs e, IWorkerConfig config)
        {
            var th = new Thread(() =>
            {
                Thread.Sleep(100);
                // Locks are taken in the order WorkerStatuses, then WorkQueue.
                lock (WorkerStatuses)
                {
                    lock (WorkQueue)
                    {
                        var exitedProcesses = WorkerStatuses.SelectMany(x => x.Value).ToList();
                        lock (exitedProcesses)
                        {
                            foreach (var process in exitedProcesses.Where(x => x.WorkerProcess.HasExited).ToList())
                            {
                                var work = WorkQueue.GetWorkCheckedOutToProcess(process.WorkerProcess);
                                WorkerStatuses[process.WorkerConfig.WorkType].Remove(process);
                                if (work != null)
                                {
                                    // The queued callback starts its own thread, so the error
                                    // handler and any retry run after these locks are released.
                                    work.Callback(new WorkResult<object>
                                    {
                                        Status = WorkResultStatus.FAILURE,
                                        Exception = new WorkerExitedUnexpectedlyException(),
                                        WorkId = work.WorkId
                                    });
                                }
                            }
                        }
                    }
                }
                // DEDICATED types are always refilled; SHARED types get a replacement only while
                // work of that type is still queued, and in both cases only if the type is still
                // registered.
                if (config.IPCMode == IPCMode.DEDICATED || (config.IPCMode == IPCMode.SHARED && WorkQueue.HasWork(config.WorkType)))
                {
                    if (WorkerConfigLookup.ContainsKey(config.WorkType))
                    {
                        spawnWorkerProcess(config);
                    }
                }
            });
            th.Start();
        }

        /// <summary>
        /// Each argument is wrapped in double quotes and joined with spaces; for example, a b and c
        /// become "a b" "c".
        /// </summary>
        private Process createNewProcess(ILogger logger, IWorkerConfig config, string installedDirectory, string exe, string[] args)
        {
            var workerName = Path.GetFileNameWithoutExtension(exe);
            var arguments = string.Join(" ", args.Select(a => "\"" + a + "\""));
            // Off Windows the worker exe runs under Mono.
            var startInfo = Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) : new ProcessStartInfo(exe, arguments);
            startInfo.WorkingDirectory = installedDirectory;
            startInfo.UseShellExecute = false;
            // A window is shown only when the config asks to debug workers in windows.
            startInfo.CreateNoWindow = !config.DebugWorkersInWindows;
            // EnableRaisingEvents is required for Exited to fire, and the handler is attached
            // before Start, so even a process that exits at once is reported.
            var proc = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
            proc.Exited += (sender, e) => workerExited(sender, e, config);
            proc.Start();
            logger.Debug($"Started {workerName} as process {proc.Id}");
            return proc;
        }

        /// <summary>
        /// Returns 0 when the operating system call fails on either platform.
        /// </summary>
        public static uint getNamedPipeClientProcessID(NamedPipeServerStream pipeServer)
        {
            uint id;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Off Windows the pipe is a Unix socket: its peer credentials (SOL_SOCKET 1, SO_PEERCRED 17) begin with the client's process id.
                var credentials = new byte[12];
                var length = credentials.Length;
                return getsockopt(pipeServer.SafePipeHandle.DangerousGetHandle(), 1, 17, credentials, ref length) == 0 ? BitConverter.ToUInt32(credentials, 0) : 0u;
            }
            var ans = GetNamedPipeClientProcessId(pipeServer.SafePipeHandle.DangerousGetHandle(), out id);
            return ans ? id : 0u;
        }

        /// <summary>
        /// Disposing the JsonTextWriter flushes the JSON and, by Newtonsoft's default, closes the
        /// given stream as well.
        /// </summary>
        public static void WriteObjectToStream(object value, Stream s)
        {
            JsonSerializer serializer = new JsonSerializer();
            using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(s)))
            {
                serializer.Serialize(writer, value);
            }
        }

        /// <summary>
        /// Uses JsonConvert's default settings.
        /// </summary>
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T ReadObjectFromStream<T>(Stream s)
        {
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(s)))
            {
                JsonSerializer serializer = new JsonSerializer();
                return serializer.Deserialize<T>(reader);
            }
        }

        public WorkRequestStatus CheckWorkStatus(Guid workId)
        {
            return WorkRequestStatus.NOT_AVAILABLE;
        }
    }
}
