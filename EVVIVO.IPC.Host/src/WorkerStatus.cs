using System.Diagnostics;
using EVVIVO.IPC.Contracts;

namespace EVVIVO.IPC.Host
{
    /// <summary>
    /// Pairs a worker's configuration with the process running it.
    /// </summary>
    public class WorkerStatus
    {
        public IWorkerConfig WorkerConfig { get; set; }
        public Process WorkerProcess { get; set; }
    }
}
