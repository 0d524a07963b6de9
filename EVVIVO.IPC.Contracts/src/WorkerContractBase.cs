using System;

namespace EVVIVO.IPC.Contracts
{
    public interface IWorkerContract<TRequest, TResponse, TProgress>
        where TRequest : IWorkerRequest
        where TResponse : IWorkerResponse
        where TProgress : IWorkerProgressResponse
    {
        TResponse DoWork(TRequest work, IIpcLogger ipcLogger, IProgessNotifier<TProgress> progress);

        void OnHostExit();
    }

    /// <summary>
    /// Base of every worker that a worker process loads from its DLL: the process finds it by its three
    /// type arguments, creates it with its parameterless constructor and hands it each request of its type.
    /// </summary>
    public abstract class WorkerContractBase<TRequest, TResponse, TProgress> : IWorkerContract<TRequest, TResponse, TProgress>, IDisposable
        where TRequest : IWorkerRequest
        where TResponse : IWorkerResponse
        where TProgress : IWorkerProgressResponse
    {
        public abstract TResponse DoWork(TRequest work, IIpcLogger ipcLogger, IProgessNotifier<TProgress> progress);

        public abstract void Dispose();

        public abstract void OnHostExit();

        /// <summary>Runs <see cref="DoWork"/> on a request that was read from the pipe as an object.</summary>
        public TResponse DoWorkBase(object work, IIpcLogger ipcLogger, IProgessNotifier<TProgress> progress)
        {
            return DoWork((TRequest)work, ipcLogger, progress);
        }
    }
}
