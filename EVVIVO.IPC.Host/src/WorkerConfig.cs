/*
 * Builds the settings for launching worker processes: the work type, the DLL to load, the request,
 * response and progress message types, the transport mode, the worker count, the bitness and a
 * debug-window flag. Both factory methods pass their arguments to the private constructor, which
 * resolves a relative DLL path. The generic factory checks the message types against the contract
 * interfaces when compiling, while the Type-based factory accepts any Type objects without
 * checking them.
 */
using EVVIVO.IPC.Contracts;
using System;
using System.IO;
using System.Reflection;

namespace EVVIVO.IPC.Host
{
    public class WorkerConfig : IWorkerConfig
    {
        public int NumWorkers { get; set; }
        public string DllPath { get; set; }
        public IPCMode IPCMode { get; set; }
        public bool DebugWorkersInWindows { get; set; }
        public WorkerBitness WorkerBitness { get; set; }
        public string WorkType { get; set; }
        public Type RequestType { get; set; }
        public Type ResponseType { get; set; }
        public Type ProgressType { get; set; }

        private WorkerConfig(string workType, string dllPath, Type requestType, Type responseType, Type progressType, IPCMode ipcMode, int numWorkers, WorkerBitness workerBitness, bool debugWorkersInWindows)
        {
            WorkType = workType;
            NumWorkers = numWorkers;
            RequestType = requestType;
            ResponseType = responseType;
            ProgressType = progressType;
            // A relative path is resolved against the folder of this host assembly, not the
            // working directory. For example, "Worker.dll" with the host in a bin folder becomes
            // bin\Worker.dll. A rooted path is kept unchanged.
            DllPath = Path.IsPathRooted(dllPath) ? dllPath : Path.Combine(GetDirectoryPath(Assembly.GetExecutingAssembly()), dllPath);
            IPCMode = ipcMode;
            WorkerBitness = workerBitness;
            DebugWorkersInWindows = debugWorkersInWindows;
        }

        /// <summary>
        /// With the defaults left in place, this gives one 64-bit worker over a named pipe and no
        /// debug windows.
        /// </summary>
        public static WorkerConfig CreateWorkerConfig<TRequest, TResult, TProgress>(
            string workType, 
            string dllPath, 
            IPCMode ipcMode = IPCMode.NamedPipe, 
            int numWorkers = 1, 
            WorkerBitness workerBitness = WorkerBitness.Bitness64, 
            bool debugWorkersInWindows = false)
            where TRequest : IWorkerRequest
            where TResult : IWorkerResponse
            where TProgress : IWorkerProgressResponse
        {
            return new WorkerConfig(workType, dllPath, typeof(TRequest), typeof(TResult), typeof(TProgress), ipcMode, numWorkers, workerBitness, debugWorkersInWindows);
        }

        public static WorkerConfig CreateWorkerConfig(
            string workType, 
            string dllPath, 
            Type requestType, 
            Type resultType, 
            Type progressType, 
            IPCMode ipcMode = IPCMode.NamedPipe, 
            int numWorkers = 1,
            WorkerBitness workerBitness = WorkerBitness.Bitness64, 
            bool debugWorkersInWindows = false)
        {
            return new WorkerConfig(workType, dllPath, requestType, resultType, progressType, ipcMode, numWorkers, workerBitness, debugWorkersInWindows);
        }

        public static string GetDirectoryPath(Assembly assembly)
        {
            // CodeBase is a file URI, so LocalPath turns it into a plain file-system path before
            // the directory name is taken.
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }
    }
}
