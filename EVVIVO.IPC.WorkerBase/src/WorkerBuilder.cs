/*
 * Starts a worker process from its command-line arguments. It loads the worker assembly and picks
 * out concrete types whose base type implements a three-argument generic interface with an
 * argument that implements IWorkerProgressResponse. It creates one instance of each such type and
 * stores it in a WorkerContainer with its request, response and progress types. A WorkerManager
 * built from these containers polls the request pipe. Each request object is routed by its runtime
 * type to the matching worker's DoWorkBase, and the result or any exception goes back to the host.
 * AssemblyResolverHelper loads two dependencies from the folder given to
 * InitializeDependentAssemblies.
 */
using EVVIVO.IPC.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EVVIVO.IPC.WorkerBase
{
    public class WorkerBuilder
    {
        private const bool ISDEBUG = false;

        /// <summary>
        /// Read by AssemblyResolveHandler to find the dependency folder; it is set here by
        /// InitializeDependentAssemblies, not by BuildAndStartWorker, so that call must come first
        /// for the resolver to work.
        /// </summary>
        internal static string DllPath;
        public static void InitializeDependentAssemblies(string dllPath)
        {
            DllPath = dllPath;
        }

        public static void BuildAndStartWorker(string[] args)
        {
            string requestPipeName;
            string responsePipeName;
            string dllPath;
            Process parentProcess;
            IPCMode ipcMode;
            readCmdArgs(args, out requestPipeName, out responsePipeName, out dllPath, out parentProcess, out ipcMode);

            Assembly assembly = null;
            try
            {
                assembly = Assembly.LoadFrom(dllPath);
            }
            catch (Exception ex)
            {
                // Any load failure is rethrown as TypeLoadException carrying the path and the
                // original exception text, before either pipe is touched.
                throw new TypeLoadException($"Error loading worker dll from path {dllPath}\n{ex.ToString()}");
            }

            var workerImplementations = new List<Type>();
            var intermediateWorkerImplementations = new List<Type>();
            loadTypesFromDll(assembly, workerImplementations, intermediateWorkerImplementations);
            var workerContainers = buildWorkerDescriptionContainers(dllPath, workerImplementations, intermediateWorkerImplementations);
            var logger = new IPCLogger();

            IWorkerManager worker = (IWorkerManager)Activator.CreateInstance(typeof(WorkerManager), workerContainers, requestPipeName, responsePipeName, parentProcess, ipcMode, logger);

            try
            {
                // Progress notifiers must exist before WaitForWork starts, because the handler
                // passes container.Progress to every DoWorkBase call.
                addProgressManagersToProgressCapableWorkers(workerContainers, worker);
                worker.WaitForWork(workReceived(workerContainers, logger, worker));
            }
            catch (Exception ex)
            {
                // Errors from progress setup or escaping the polling loop are sent to the host as
                // an error result.
                worker.SendErrorResponse(ex);
            }
        }

        private static Action<object> workReceived(List<WorkerContainer> workerContainers, IIpcLogger logger, IWorkerManager worker)
        {
            return (object work) =>
            {
                try
                {
                    foreach (var container in workerContainers)
                    {
                        // Matching is by exact runtime type, so a subclass of a request type is
                        // not routed; if no container matches, nothing is sent back for that
                        // request.
                        if (work.GetType() == container.RequestType)
                        {
                            // Worker and Progress are stored as object, so dynamic binding
                            // resolves DoWorkBase against the worker's actual type at run time; a
                            // binding failure throws and is reported as an error.
                            var response = ((dynamic)container.Worker).DoWorkBase(work, logger, (dynamic)container.Progress);
                            worker.SendWorkResponse(response);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    worker.SendErrorResponse(ex);
                }
            };
        }

        private static void addProgressManagersToProgressCapableWorkers(List<WorkerContainer> workerContainers, IWorkerManager worker)
        {
            foreach (var container in workerContainers)
            {
                // For a worker declared with progress type P this builds WorkerProgress<P> bound
                // to the manager, so each SendProgress call becomes a Progress result on the
                // response pipe.
                var progressType = typeof(WorkerProgress<>).MakeGenericType(container.ProgressType);
                container.Progress = Activator.CreateInstance(progressType, worker);
            }
        }

        private static List<WorkerContainer> buildWorkerDescriptionContainers(string dllPath, List<Type> workerImplementations, List<Type> intermediateWorkerImplementations)
        {
            var objectDescriptions = new List<WorkerContainer>();
            foreach (var type in intermediateWorkerImplementations)
            {
                object worker = Activator.CreateInstance(type);
                try
                {
                    // The first implemented interface with three generic arguments supplies the
                    // request, response and progress types in that order; if none exists, First
                    // throws and the catch turns that into a TypeLoadException.
                    var impInterface = ((TypeInfo)type).ImplementedInterfaces.First(i => i.GenericTypeArguments.Length == 3);

                    var requestType = impInterface.GenericTypeArguments[0];
                    var responseType = impInterface.GenericTypeArguments[1];
                    var progressType = impInterface.GenericTypeArguments[2];
                    objectDescriptions.Add(new WorkerContainer { Worker = worker, RequestType = requestType, ResponseType = responseType, ProgressType = progressType });
                }
                catch (Exception)
                {
                    throw new TypeLoadException($"Error loading types from dll ({dllPath}). Make sure your work object implements IWorkerRequest, work response object implements IWorkerResponse, and worker extends WorkerContractBase and overrides DoWork");
                }
            }

            return objectDescriptions;
        }

        private static void readCmdArgs(string[] args, out string requestPipeName, out string responsePipeName, out string dllPath, out Process parentProcess, out IPCMode ipcMode)
        {
            foreach (var arg in args)
            {
                Console.WriteLine(arg);
            }
            Console.WriteLine($"current directory is {Environment.CurrentDirectory}");

            // Expected order is request pipe, response pipe, dll path, parent process id, IPC
            // mode; fewer than five arguments throws IndexOutOfRangeException, and a non-numeric
            // id makes int.Parse throw.
            requestPipeName = args[0];
            responsePipeName = args[1];
            dllPath = args[2];
            var parentProcessId = int.Parse(args[3]);
            var ipcModeInString = args[4];
            // GetProcessById throws if no process with that id is running, so the worker cannot
            // start without a live host; the mode below is parsed case-insensitively.
            parentProcess = Process.GetProcessById(parentProcessId);
            ipcMode = (IPCMode)Enum.Parse(typeof(IPCMode), ipcModeInString, true);
        }

        private static void loadTypesFromDll(Assembly assembly, List<Type> workerImplementations, List<Type> intermediateWorkerImplementations)
        {
            var types = assembly.GetTypes();
            foreach (var type in types)
            {
                if ((type.IsInterface == false) && (type.IsAbstract == false))
                {
                    // Interfaces are read from the base type, so a worker is found through the
                    // generic class it extends rather than through interfaces it declares itself.
                    TypeInfo typeInfo = (TypeInfo)type.BaseType;
                    foreach (var impInterface in typeInfo.ImplementedInterfaces)
                    {
                        if (impInterface.GenericTypeArguments.Length == 3)
                        {
                            // A type qualifies when any of the three generic arguments implements
                            // IWorkerProgressResponse; the break stops scanning that argument's
                            // interfaces once it is found.
                            foreach (var genericRequestOrResponseType in impInterface.GenericTypeArguments)
                            {
                                var trueFalse = (TypeInfo)genericRequestOrResponseType;
                                foreach (var inter in trueFalse.ImplementedInterfaces)
                                {
                                    if (inter == typeof(IWorkerProgressResponse))
                                    {
                                        intermediateWorkerImplementations.Add(type);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    internal static class AssemblyResolverHelper
    {
        internal static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args)
        {
            Console.WriteLine("ASSEMBLYRESOLVEHANDLER");

            var name = new AssemblyName(args.Name);
            // Only these two assemblies are redirected; returning null for any other name leaves
            // the runtime's normal resolution failure in place.
            if (name.Name != "Newtonsoft.Json" && name.Name != "EVVIVO.IPC.WorkerBase")
            {
                return null;
            }
            // For example, with DllPath workers/Foo.dll a request for Newtonsoft.Json loads
            // workers/Newtonsoft.Json.dll.
            var dirPath = Path.GetDirectoryName(WorkerBuilder.DllPath);
            var path = dirPath + Path.DirectorySeparatorChar;

            var newAssembly = Assembly.LoadFrom($"{path}{name.Name}.dll");
            Console.WriteLine($"Loading assembly from {path}{name.Name}.dll");
            return newAssembly;
        }
    }

    public class WorkerContainer
    {
        public object Worker;
        public Type RequestType;
        public Type ResponseType;
        public Type ProgressType;

        /// <summary>
        /// Left null by buildWorkerDescriptionContainers and filled with a WorkerProgress of
        /// ProgressType by addProgressManagersToProgressCapableWorkers.
        /// </summary>
        public object Progress;
    }
}
