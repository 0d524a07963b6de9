namespace EVVIVO.IPC.Contracts
{
    /// <summary>A piece of work that the host hands to a worker.</summary>
    public interface IWorkerRequest
    {
    }

    /// <summary>The result a worker returns for an <see cref="IWorkerRequest"/>.</summary>
    public interface IWorkerResponse
    {
    }

    /// <summary>A progress report a worker sends while it works.</summary>
    public interface IWorkerProgressResponse
    {
    }

    public interface IProgessNotifier<TProgress>
    {
        void SendProgress(TProgress progress);
    }
}
