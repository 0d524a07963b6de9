/*
 * Runs a worker that polls a named pipe for OCR jobs, reads each job's image with a
 * Tesseract-based provider, and writes the result back over a second named pipe. Each pipe is
 * opened as a fresh client connection per poll or reply, named with a fixed prefix plus the
 * worker's Name, and carries one BSON-encoded object. Start calls SetupOcr before looping, and
 * ProcessWork depends on that provider. The loop ends once the manager's work pipe is no longer
 * found, unless keep-alive is set.
 */
using EVVIVO.Ocr.Pas.Host;
using EVVIVO.Ocr.Tesseract;
using EVVIVO.Pas.Ocr.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;

namespace EVVIVO.Ocr.Pas.Worker
{
    public class OcrWorker
    {
        public const string WORKER_NAME = "EVVIVO.Ocr.Pas.Worker";
        /// <summary>
        /// Null until SetupOcr runs.
        /// </summary>
        IOcrProvider OcrProvider;
        /// <summary>
        /// Cleared by GetWork when a connection times out and the manager's pipe is gone; Start
        /// reads it to decide whether to keep polling.
        /// </summary>
        bool isManagerAlive = true;
        const string PIPE_FILE_NAME = @"\\.\pipe\";
        bool _keepAlive;
        public string Name;

        public OcrWorker(string name = "", bool keepAlive = false)
        {
            _keepAlive = keepAlive;
            Name = name;
        }

        public void Start()
        {
            try
            {
                SetupOcr();
                bool isTimeToDie = true;
                while (isTimeToDie || _keepAlive)
                {
                    isTimeToDie = isManagerAlive;
                    OcrResponse response;
                    OcrWork work = GetWork();
                    if (work != null)
                    {
                        System.Console.WriteLine("Processing work " + work.Guid.ToString());
                        try
                        {
                            response = ProcessWork(work);
                            response.Result.Text.Trim().Replace("\n", "");
                        }
                        catch (Exception e)
                        {
                            // A failed job still gets a response carrying the exception text, so
                            // the manager hears back about every job that was read.
                            response = new OcrResponse(null, work, new ResponseStatus(ResponseStatus.Status.Failed, e.ToString()));
                            System.Console.WriteLine(e);
                        }

                        System.Console.WriteLine("Sending response " + work.Guid.ToString());
                        SendResponse(response);
                    }

                    // Pause between polls so an idle worker does not spin.
                    System.Threading.Thread.Sleep(200);
                    // Rechecks the pipe so a manager that reappears revives the worker before the
                    // loop condition is tested.
                    isManagerAlive = isManagerAlive || ManagerPipeExists();
                    if (isManagerAlive)
                    {
                        isTimeToDie = true;
                    }
                }
                System.Console.WriteLine("Worker dying because no server pipe found... " + ManagerPipeExists().ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        bool ManagerPipeExists()
        {
            string pipeName = OcrWork.OCR_WORK_PIPE_NAME + Name;
            // On Unix the pipe is a socket file in the temp directory with a CoreFxPipe_ prefix;
            // on Windows the pipe namespace is listed like a directory.
            return Environment.OSVersion.Platform == PlatformID.Unix ? File.Exists(Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + pipeName))
                : Directory.GetFiles(PIPE_FILE_NAME).Contains(PIPE_FILE_NAME + pipeName);
        }
        public void SetKeepAlive(bool keepAlive)
        {
            _keepAlive = keepAlive;
        }
        public void SetupOcr()

        {
            OcrProvider = new TesseractOcr();
        }
        public OcrWork GetWork()
        {
            OcrWork response = null;
            // The pipe name must match the server the manager creates for this worker's Name.
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "OcrWorkPipe" + Name, PipeDirection.In, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Identification))
            {
                try
                {
                    // A short timeout keeps an idle poll brief; with no server waiting, the
                    // TimeoutException handler rechecks the manager.
                    pipe.Connect(100);

                    if (pipe.IsConnected)
                    {
                        response = Deserialize<OcrWork>(pipe);
                    }
                }
                catch (TimeoutException)
                {
                    isManagerAlive = ManagerPipeExists();
                }
                catch (IOException)
                {
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e);
                }
            }
            // Null when nothing was read, which Start treats as no work.
            return response;
        }

        public OcrResponse ProcessWork(OcrWork work)
        {
            // The image is disposed after OCR, even when the provider throws.
            using (work.Image)
            {
                return new OcrResponse(OcrProvider.Ocr(work.Image), work);
            }
        }

        public void SendResponse(OcrResponse response)
        {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", "OcrResponsePipe" + Name, PipeDirection.Out, PipeOptions.Asynchronous, System.Security.Principal.TokenImpersonationLevel.Identification))
            {
                try
                {
                    // If the manager is not listening within a second, the exception is logged and
                    // the response is dropped.
                    pipe.Connect(1000);

                    if (pipe.IsConnected)
                    {
                        Serialize(response, pipe);
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e);
                }
            }
        }

        public static void Serialize(object value, Stream s)
        {
            var jsonSerializer = new JsonSerializer();
            // Writes the value as a single BSON document, which Deserialize reads back as one
            // object.
            using (var writer = new BsonWriter(s))
            {
                jsonSerializer.Serialize(writer, value);
            }
        }

        public static T Deserialize<T>(Stream s)
        {
            using (var reader = new BsonReader(s))
            {
                var jsonSerializer = new JsonSerializer();
                return jsonSerializer.Deserialize<T>(reader);
            }
        }
    }
}
