using System;
using System.Diagnostics;
using Newtonsoft.Json;

namespace EVVIVO.IPC.Contracts
{
    /// <summary>What the host sends a worker first: which piece of work, and its request type.</summary>
    public class WorkDefinition
    {
        public Guid WorkId { get; set; }
        public Type Type { get; set; }
    }

    /// <summary>A queued piece of work; the whole item travels to the worker, less what only the host keeps.</summary>
    public class WorkItem<TWork, TResult> : WorkDefinition
    {
        public TWork Work { get; set; }

        [JsonIgnore]
        public Action<WorkResult<TResult>> Callback { get; set; }

        [JsonIgnore]
        public double Priority { get; set; }

        [JsonIgnore]
        public Process CheckedOutTo { get; set; }
    }

    /// <summary>A message from a worker: its result, an error, or progress, with what it logged meanwhile.</summary>
    public class WorkResult<T>
    {
        public Guid WorkId { get; set; }
        public WorkResultStatus Status { get; set; }
        public T Result { get; set; }
        public Exception Exception { get; set; }
        public string AlwaysLog { get; set; }
        public string CriticalLog { get; set; }
        public string DebugLog { get; set; }
        public string ErrorLog { get; set; }
        public string FatalLog { get; set; }
        public string InfoLog { get; set; }
        public string VerboseLog { get; set; }
        public string WarningLog { get; set; }

        public static WorkResult<T> CreateResult(Guid workId, WorkResultStatus status, T result, IIpcLogger logger)
        {
            var workResult = new WorkResult<T> { WorkId = workId, Status = status, Result = result };
            logger?.MoveLogsTo(workResult);
            return workResult;
        }

        public static WorkResult<T> CreateErrorResult(Guid workId, WorkResultStatus status, Exception exception, IIpcLogger logger)
        {
            var workResult = new WorkResult<T> { WorkId = workId, Status = status, Exception = exception };
            logger?.MoveLogsTo(workResult);
            return workResult;
        }
    }
}
