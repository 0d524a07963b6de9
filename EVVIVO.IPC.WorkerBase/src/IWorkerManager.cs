using System;

namespace EVVIVO.IPC.WorkerBase
{
    /// <summary>The worker process's side of the pipes: takes work from the host and sends back what comes of it.</summary>
    public interface IWorkerManager
    {
        void WaitForWork(Action<object> workReceived);

        /// <summary>
        /// Progress keeps the host's work open. A work or error response ends it.
        /// </summary>
        void SendProgressResponse(object response);

        void SendWorkResponse(object response);

        void SendErrorResponse(Exception exception);
    }
}
