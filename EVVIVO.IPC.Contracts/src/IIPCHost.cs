/*
 * Describes how a host registers kinds of work and their worker processes, how callers queue work
 * with result, error and progress callbacks, and how registrations outlive a restart.
 */
using System;
using System.Collections.Generic;

namespace EVVIVO.IPC.Contracts
{
    /// <summary>A kind of work the host hands out, and the worker DLL and processes that do it.</summary>
    public interface IWorkerConfig
    {
        int NumWorkers { get; }
        string DllPath { get; }
        /// <summary>
        /// NamedPipe and Instance share their values with DEDICATED and SHARED in IPCMode.
        /// </summary>
        IPCMode IPCMode { get; }
        bool DebugWorkersInWindows { get; }
        WorkerBitness WorkerBitness { get; }
        string WorkType { get; }
        /// <summary>
        /// RequestType, ResponseType and ProgressType pair with the type arguments of the typed
        /// AddWork.
        /// </summary>
        Type RequestType { get; }
        Type ResponseType { get; }
        Type ProgressType { get; }
    }

    public interface IIPCHost
    {
        void RegisterWorker(IWorkerConfig configuration);

        void RemoveWorkerRegistration(string workType);

        void DestroyWorkers(string workType = null);
    }

    public interface IAcceptWork
    {
        /// <summary>
        /// The untyped overload passes work and results as strings. The error callback's
        /// WorkerErrorActions answer is NONE or RETRY_WORK.
        /// </summary>
        Guid? AddWork(string workType, string work, Action<string> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<string> progressWorkCallback, double priority = 0.5);

        Guid? AddWork<TRequest, TResult, TProgress>(TRequest work, Action<TResult> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<TProgress> progressWorkCallback, double priority = 0.5)
            where TRequest : IWorkerRequest
            where TResult : IWorkerResponse
            where TProgress : IWorkerProgressResponse;

        /// <summary>
        /// WorkRequestStatus declares only NOT_AVAILABLE.
        /// </summary>
        WorkRequestStatus CheckWorkStatus(Guid workId);
    }

    /// <summary>Keeps worker registrations across host restarts.</summary>
    public interface IWorkerRegistrationPersistanceService
    {
        IEnumerable<IWorkerConfig> GetAllWorkerRegistrations();

        void StoreWorkerRegistration(IWorkerConfig configuration);

        void RemoveWorkerRegistration(string workType);
    }

    public class WorkerExitedUnexpectedlyException : Exception
    {
        public WorkerExitedUnexpectedlyException() : base("The worker process exited before it finished its work.")
        {
        }
    }
}
