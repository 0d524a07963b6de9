namespace EVVIVO.IPC.Contracts
{
    /// <summary>How long a worker process lives. The host and the workers name the same two modes differently.</summary>
    public enum IPCMode
    {
        /// <summary>Long-lived workers, started when the worker is registered.</summary>
        NamedPipe,
        /// <summary>A worker started for the work at hand, which ends after one request.</summary>
        Instance,
        DEDICATED = NamedPipe,
        SHARED = Instance
    }

    public enum WorkerBitness
    {
        ANY_BITS,
        BIT_32,
        BIT_64,
        Bitness64 = BIT_64
    }

    public enum WorkResultStatus
    {
        SUCCESS,
        FAILURE,
        PROGRESS,
        Result = SUCCESS,
        Error = FAILURE,
        Progress = PROGRESS
    }

    public enum WorkerErrorActions
    {
        NONE,
        RETRY_WORK
    }

    public enum WorkRequestStatus
    {
        NOT_AVAILABLE
    }
}
