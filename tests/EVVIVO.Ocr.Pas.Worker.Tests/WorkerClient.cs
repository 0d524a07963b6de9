/*
 * Starts the OCR worker program under a random name and plays the other end of the pipes named
 * after it. Each Send writes one OcrWork into the work pipe and reads one JSON response from a
 * response pipe made for that call. A new work pipe is set up before the current one is used, so
 * the worker always has one to connect to next. Dispose closes the waiting work pipe, gives the
 * worker 10 s to exit, then kills it.
 */
using EVVIVO.Ocr.Pas.Host;
using EVVIVO.Ocr.Pas.Worker;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;

namespace EVVIVO.Ocr.Pas.Worker.Tests
{
    // The manager's side of the worker's pipes: serves OcrWorkPipe<name> and OcrResponsePipe<name>
    // and runs the worker program with that name.
    sealed class WorkerClient : IDisposable
    {
        /// <summary>
        /// Eight hex digits of a GUID keep one client's pipe names apart from those of other
        /// clients.
        /// </summary>
        readonly string name = "OcrTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// This field is replaced after every Send by the pipe made for the next piece of work.
        /// </summary>
        NamedPipeServerStream workPipe;
        public readonly Process Worker;

        public WorkerClient(string tessdataPrefix = null)
        {
            // The first work pipe exists before the worker starts, so the worker can connect to it
            // at once.
            workPipe = Server(OcrWork.OCR_WORK_PIPE_NAME, PipeDirection.Out);
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVVIVO.Ocr.Pas.Worker.exe"), name)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            if (tessdataPrefix != null)
            {
                start.EnvironmentVariables["TESSDATA_PREFIX"] = tessdataPrefix;
            }
            Worker = Process.Start(start);
            // Standard output is redirected and read asynchronously by a handler that discards
            // each line.
            Worker.OutputDataReceived += (s, e) => { };
            Worker.BeginOutputReadLine();
        }

        // Sends one OcrWork and returns the worker's OcrResponse as it came over the pipe.
        public JObject Send(Image image, out Guid workGuid)
        {
            var work = new OcrWork(image);
            workGuid = work.Guid;
            // Each call gets its own response pipe, disposed when the call returns.
            using (var responsePipe = Server(OcrResponse.OCR_RESPONSE_NAME, PipeDirection.In))
            {
                // The next work pipe is created before the current one is written and disposed.
                // MaxAllowedServerInstances lets both exist under the same name.
                var nextWorkPipe = Server(OcrWork.OCR_WORK_PIPE_NAME, PipeDirection.Out);
                Connect(workPipe);
                OcrWorker.Serialize(work, workPipe);
                workPipe.Dispose();
                workPipe = nextWorkPipe;
                Connect(responsePipe);
                // The response is read as a JObject, so tests can check raw fields such as Guid
                // and Status before mapping it to OcrResponse.
                return OcrWorker.Deserialize<JObject>(responsePipe);
            }
        }

        NamedPipeServerStream Server(string pipe, PipeDirection direction)
        {
            // The full pipe name is the prefix plus the client's name, such as
            // OcrWork.OCR_WORK_PIPE_NAME followed by "OcrTest" and 8 hex digits.
            return new NamedPipeServerStream(pipe + name, direction, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
        }

        static void Connect(NamedPipeServerStream pipe)
        {
            // The wait is capped at 60 s, so a worker that never connects ends the test with a
            // TimeoutException.
            if (!pipe.WaitForConnectionAsync().Wait(TimeSpan.FromSeconds(60)))
            {
                throw new TimeoutException("the worker did not connect");
            }
        }

        public void Dispose()
        {
            workPipe.Dispose();
            if (!Worker.WaitForExit(10000))
            {
                Worker.Kill();
            }
        }
    }
}
