/*
 * Implements the host interfaces without running any work: both AddWork overloads call the success
 * callback at once on the caller's thread, with null or default(TResult), and return no id. The
 * registration and worker methods do nothing.
 */
using System;
using EVVIVO.IPC.Contracts;

namespace EVVIVO.IPC.Host
{
    public class NullHost : IIPCHost, IAcceptWork
    {
        public Guid? AddWork(string workType, string work, Action<string> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<string> progressWorkCallback, double priority = 0.5)
        {
            successCallback(null);
            return null;
        }

        public Guid? AddWork<TRequest, TResult, TProgress>(TRequest work, Action<TResult> successCallback, Func<Exception, WorkerErrorActions> errorCallback, Action<TProgress> progressWorkCallback, double priority = 0.5)
            where TRequest : IWorkerRequest
            where TResult : IWorkerResponse
            where TProgress : IWorkerProgressResponse
        {
            // default(TResult) is null when TResult is a reference type; errorCallback and
            // progressWorkCallback are never called.
            successCallback(default(TResult));
            return null;
        }

        public WorkRequestStatus CheckWorkStatus(Guid workId)
        {
            return WorkRequestStatus.NOT_AVAILABLE;
        }

        public void DestroyWorkers(string workType = null)
        {
            
        }

        public void RegisterWorker(IWorkerConfig configuration)
        {
            
        }

        public void RemoveWorkerRegistration(string workType)
        {
            
        }
    }
}
