/*
 * Forwards each progress value to the worker manager, which sends it to the host as a Progress
 * result through the locked response pipe.
 */
using EVVIVO.IPC.Contracts;

namespace EVVIVO.IPC.WorkerBase
{
    public class WorkerProgress<TProgress> : IProgessNotifier<TProgress>
    {
        IWorkerManager _workerManager;
        public WorkerProgress(IWorkerManager workerManager)
        {
            _workerManager = workerManager;
        }

        public void SendProgress(TProgress progress)
        {
            _workerManager.SendProgressResponse(progress);
        }
    }
}
