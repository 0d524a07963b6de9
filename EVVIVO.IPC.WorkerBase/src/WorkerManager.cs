/*
 * Runs the worker side of a two-pipe exchange with the host, as a client on both pipes. It reads
 * JSON work items one at a time from the request pipe and writes one JSON WorkResult per message
 * to the response pipe. WaitForWork polls until it is stopped by Instance mode, by too many missed
 * polls in that mode, or by the host process exiting. getWork stores the current WorkDefinition in
 * _work so that later sends can tag their result with its WorkId. Every write to the host goes
 * through sendToHost under one lock, and a delivered result or error clears _work.
 */
using EVVIVO.IPC.Contracts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading;

namespace EVVIVO.IPC.WorkerBase
{
    public class WorkerManager : IWorkerManager
    {
        List<WorkerContainer> WorkerImplementations;
        WorkDefinition _work;
        string RequestPipeName;
        string ResponsePipeName;
        /// <summary>
        /// Cleared by the loop in Instance mode or by hostProcessDied on the Exited event's thread,
        /// which ends WaitForWork at its next check.
        /// </summary>
        bool running = true;
        /// <summary>
        /// Serializes all writes to the response pipe, so progress sent from inside a job cannot
        /// interleave with the final result.
        /// </summary>
        object _writingToHost = new object();
        IPCMode _IPCMode;
        IIpcLogger _logger;
        /// <summary>
        /// Counts polls that found no request pipe; it is never reset and stops the loop only in
        /// Instance mode.
        /// </summary>
        private long failedInstancePolls = 0;

        /// <summary>
        /// With WORK_POLL_RATE at 150 ms, an Instance-mode worker whose request pipe never appears
        /// gives up on the eleventh miss, after roughly 1.65 seconds of sleeping.
        /// </summary>
        public const int MAX_FAILED_INSTANCE_POLLS = 10;
        public const int PIPE_TIMEOUT = 1000;
        public const int WORK_POLL_RATE = 150;

        public WorkerManager(
            List<WorkerContainer> workerImplementations,
            string requestPipeName,
            string responsePipeName,
            Process parent,
            IPCMode ipcMode,
            IIpcLogger logger)
        {
            WorkerImplementations = workerImplementations;
            RequestPipeName = requestPipeName;
            ResponsePipeName = responsePipeName;
            _IPCMode = ipcMode;
            _logger = logger;
            if (parent != null)
            {
                // Exited is raised only when EnableRaisingEvents is true, and the handler runs on
                // a different thread from the polling loop.
                parent.EnableRaisingEvents = true;
                parent.Exited += new EventHandler(hostProcessDied);
            }
        }

        private void hostProcessDied(object sender, EventArgs e)
        {
            foreach (var container in WorkerImplementations)
            {
                ((dynamic)container.Worker).OnHostExit();
            }
            running = false;
        }

        public void WaitForWork(Action<object> workReceived)
        {

            while (running)
            {
                if (NamedPipeHelper.NamedPipeExists(RequestPipeName))
                {
                    // getWork returns null on timeouts, I/O errors or an unmatched request type,
                    // in which case the loop sleeps before polling again.
                    var _dynamicWork = getWork(RequestPipeName);
                    if (_dynamicWork != null)
                    {
                        workReceived(_dynamicWork);
                    }
                    else
                    {
                        Thread.Sleep(WORK_POLL_RATE);
                    }
                    // In Instance mode the loop ends after the first pass that finds the request
                    // pipe, even if no work was read.
                    if (_IPCMode == IPCMode.Instance)
                    {
                        running = false;
                    }
                    continue;
                }
                else
                {
                    failedInstancePolls++;
                    if (failedInstancePolls > MAX_FAILED_INSTANCE_POLLS && _IPCMode == IPCMode.Instance)
                    {
                        running = false;
                    }
                    Thread.Sleep(WORK_POLL_RATE);
                }

            }

            // Taking and releasing the lock waits for any send still in progress, such as progress
            // from another thread, before workers are disposed.
            lock (_writingToHost)
            {
            }

            foreach (var container in WorkerImplementations)
            {
                var disposable = container.Worker as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        public void SendProgressResponse(object response)
        {
            sendToHost(response, WorkResultStatus.Progress);
        }

        public void SendWorkResponse(object response)
        {
            // _work is cleared only when delivery succeeded, so a failed send keeps the WorkId for
            // a later error response.
            if (sendToHost(response, WorkResultStatus.Result))
            {
                _work = null;
            }
        }

        public void SendErrorResponse(Exception exception)
        {
            if (sendToHost(exception, WorkResultStatus.Error))
            {
                _work = null;
            }
        }

        private bool sendToHost(object message, WorkResultStatus status, int retryCount = 50)
        {
            lock (_writingToHost)
            {
                // There are up to 50 attempts, and when the response pipe does not exist each
                // attempt sleeps 50 ms, so a missing pipe gives up after about 2.5 seconds.
                for (var attempt = 0; attempt < retryCount; attempt++)
                {
                    if (NamedPipeHelper.NamedPipeExists(ResponsePipeName))
                    {
                        using (var pipe = new NamedPipeClientStream(
                                   ".",
                                   ResponsePipeName,
                                   PipeDirection.Out,
                                   PipeOptions.WriteThrough | PipeOptions.Asynchronous,
                                   TokenImpersonationLevel.Identification))
                        {
                            try
                            {
                                // Each connect waits up to PIPE_TIMEOUT (1000 ms); a timeout or
                                // I/O error moves straight to the next attempt without the 50 ms
                                // sleep, and only the last such failure is logged.
                                pipe.Connect(PIPE_TIMEOUT);
                                if (pipe.IsConnected)
                                {
                                    try
                                    {
                                        var ex = message as Exception;
                                        if (ex != null)
                                        {
                                            // Exceptions become error results and anything else
                                            // becomes a normal result, both tagged with the WorkId
                                            // that getWork stored.
                                            Serialize(WorkResult<object>.CreateErrorResult(_work.WorkId, status, ex, _logger), pipe);
                                        }
                                        else
                                        {
                                            Serialize(WorkResult<object>.CreateResult(_work.WorkId, status, message, _logger), pipe);
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        // If building or writing the result fails, an error result
                                        // for the same WorkId is written instead and the message
                                        // is dumped to the console; the method still returns true
                                        // once this fallback write completes.
                                        Serialize(WorkResult<object>.CreateErrorResult(_work.WorkId, WorkResultStatus.Error, exception, _logger), pipe);
                                        Console.WriteLine($"Error Serializing Response Object {exception}");
                                        Console.WriteLine();
                                        Console.WriteLine(JsonConvert.SerializeObject(message));
                                    }

                                    return true;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            catch (IOException ex)
                            {
                                if (attempt >= retryCount - 1)
                                {
                                    Console.WriteLine(ex);
                                }

                                continue;
                            }
                            catch (TimeoutException ex)
                            {
                                if (attempt >= retryCount - 1)
                                {
                                    Console.WriteLine(ex);
                                }

                                continue;
                            }
                            catch (Exception exception)
                            {
                                Console.WriteLine(exception);
                                // Any other exception stops retrying and reports failure to the
                                // caller.
                                return false;
                            }
                        }
                    }
                    Thread.Sleep(50);
                }
            }

            return false;
        }

        private object getWork(string pipeName)
        {
            // Clearing _work first means a poll that reads nothing leaves no stale WorkId behind.
            _work = null;
            using (var pipe = new NamedPipeClientStream(
                       ".",
                       pipeName,
                       PipeDirection.In,
                       PipeOptions.WriteThrough | PipeOptions.Asynchronous,
                       TokenImpersonationLevel.Identification))
            {
                try
                {
                    // A 100 ms connect timeout keeps the polling loop responsive when the host has
                    // no request waiting.
                    pipe.Connect(100);
                    if (pipe.IsConnected)
                    {
                        using (var ms = new MemoryStream())
                        {
                            //create a copy of the stream so that when we deserialize the item we aren't reading the request type from the request object
                            pipe.CopyTo(ms);
                            ms.Position = 0;
                            // The bytes are captured before Deserialize runs, because its
                            // StreamReader disposes ms; the copy lets the same message be read a
                            // second time.
                            var requestBytes = ms.ToArray();
                            var workDefinition = Deserialize<WorkDefinition>(ms);
                            _work = workDefinition;

                            if (workDefinition != null)
                            {
                                foreach (var implementation in WorkerImplementations)
                                {
                                    // Types are compared by full name, so the host's request type
                                    // and the one loaded from the worker dll need not be the same
                                    // Type object.
                                    if (implementation.RequestType.FullName == workDefinition.Type.FullName)
                                    {
                                        var requestType = implementation.RequestType;
                                        using (var ms2 = new MemoryStream(requestBytes))
                                        {
                                            var workItem = Deserialize<WorkItem<object, object>>(ms2);
                                            // Work is deserialized as object, so Json.NET holds it
                                            // as a JSON token; ToString turns it back into JSON
                                            // text for a typed second pass into the worker's
                                            // request type.
                                            var workJsonString = workItem.Work.ToString();

                                            return JsonConvert.DeserializeObject(workJsonString, requestType);
                                        }
                                    }
                                }

                                // This throw is caught by the general handler below, which prints
                                // it and makes getWork return null.
                                throw new Exception($"Unable to deserialize message to a registered IWorkerRequest type. Type requested is {workDefinition.Type.FullName}");
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (TimeoutException)
                {
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }

            return null;
        }

        public static void Serialize(WorkResult<object> value, Stream s)
        {
            var json = JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            });
            // Disposing the writer flushes the JSON and also closes s, so the pipe carries this
            // one message and cannot be written again afterwards.
            using (var writer = new StreamWriter(s))
            {
                writer.Write(json);
                s.Flush();
            }
        }

        public static T Deserialize<T>(Stream s)
        {
            // The reader closes s when disposed, so callers cannot use the stream after this
            // returns.
            using (var reader = new StreamReader(s))
            {
                return JsonConvert.DeserializeObject<T>(
                    reader.ReadToEnd(),
                    new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Serialize
                    });
            }
        }

        public static object Deserialize(Stream s, Type type)
        {
            using (var reader = new StreamReader(s))
            {
                return JsonConvert.DeserializeObject(
                    reader.ReadToEnd(),
                    type,
                    new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Serialize
                    });
            }
        }
    }
}
