/*
 * A one-shot worker process that receives a single BSON-encoded ScanCommand over an inbound named
 * pipe, then either lists the TWAIN sources or runs one scan through TwainImageCapturer. Each
 * result is serialized as a ScanResponse and sent to the host over its own outbound pipe
 * connection: scanner lists, finished pages, warning messages, errors and completion. The capturer
 * reaches this class only through the callbacks handed to it in BeginScan. After completion or an
 * error, a background timer ends the process 100 ms later. An abort response that cannot be
 * delivered ends the process at once with exit code 1.
 */
using EVVIVO.ScanHost.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace EVVIVO.ScanWorker
{
    /// <summary>
    /// Handles exactly one command per process run; every step is driven from the constructor.
    /// </summary>
    public class ScanWorker
    {
        public const string PROCESS_NAME = "EVVIVO.ScanWorker";

        #region "constructors"

        /// <summary>
        /// The main thread runs in a single-threaded COM apartment, and all the work happens inside
        /// the ScanWorker constructor.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var emp = new ScanWorker();
        }

        public ScanWorker()
        {
            Init();
        }

        #endregion

        #region "private/public methods"

        /// <summary>
        /// A null command means receiving failed; BeginListeningForCommands has already sent an
        /// error and started the exit timer, so nothing else is done.
        /// </summary>
        public virtual void Init()
        {
            Console.WriteLine("begin listening for commands");
            ScanCommand command = this.BeginListeningForCommands();
            if (command == null)
            {
                return;
            }

            // The capturer is built for both branches, because listing scanners also goes through
            // its TWAIN session.
            var imageCapturer = new TwainImageCapturer(command);
            if (command.GetScanners)
            {
                var scanList = this.GetScanners(imageCapturer);
                this.SendScannerList(scanList);
            }
            else
            {
                this.BeginScan(command.Scanner, imageCapturer);
            }
        }

        public ScanCommand BeginListeningForCommands()
        {
            try
            {
                ScanCommand value;
                // Single-instance, inbound, byte-mode server pipe; WaitForConnection blocks until
                // the host connects, then the whole command is read as one BSON document before
                // the pipe is disposed.
                using (NamedPipeServerStream npss = new NamedPipeServerStream("KLScanCommandPipe", PipeDirection.In, 1, PipeTransmissionMode.Byte))
                {
                    npss.WaitForConnection();
                    value = Deserialize<ScanCommand>(npss);
                }
                Console.WriteLine("Command recieved");
                return value;
            }
            catch (Exception ex)
            {
                this.SendErrorResponse(ex.Message);
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Passes the capturer's list through unchanged, logging each name; the list's ScannerId
        /// values are the source indexes the capturer later parses back.
        /// </summary>
        public List<ScannerInformation> GetScanners(TwainImageCapturer imageCapturer)
        {
            var scanners = imageCapturer.GetAvailableScanners();
            Console.WriteLine("Scanners found-");
            foreach (var sc in scanners)
            {
                Console.WriteLine(sc.ScannerName);
            }
            return scanners;
        }

        /// <summary>
        /// A background thread, so the timer itself never keeps the process alive; once the delay
        /// passes, Environment.Exit(0) ends the process even if other foreground work is still
        /// running.
        /// </summary>
        public void KillAfterTime(int millis)
        {
            var killThread = new Thread(() =>
            {
                Thread.Sleep(millis);
                Environment.Exit(0);
            });
            killThread.IsBackground = true;
            killThread.Start();
        }

        /// <summary>
        /// The capturer invokes these five callbacks for pages, completion, messages, errors and
        /// aborts; once Begin returns, a ScanFinished response is sent here and the exit timer
        /// started, whether or not the capturer already reported completion.
        /// </summary>
        public virtual void BeginScan(ScannerInformation scanner, TwainImageCapturer imageCapturer)
        {
            Console.WriteLine("Open scanner dialog");
            imageCapturer.Begin(this.SendPageResponse, this.SendCompleteResponse, this.SendMessageResponse, this.SendErrorResponse, this.TriggerAbortWatchDog, scanner.ScannerId, scanner.ScannerName);
            SendCompleteResponse();
        }

        /// <summary>
        /// The path and compression flag come from the capturer's transfer handlers, one call per
        /// saved page.
        /// </summary>
        public void SendPageResponse(string response, bool wasCompressed)
        {
            this.SendResponse(ScanResponse.PageFinished(wasCompressed, response));
        }

        public void SendCompleteResponse()
        {
            this.SendResponse(ScanResponse.ScanFinished());

            // sending the responses is async, so don't kill this process until it should definitely be sent.
            KillAfterTime(100);
        }

        public void SendMessageResponse(List<string> messages)
        {
            this.SendResponse(ScanResponse.ScanMessages(messages));
        }

        /// <summary>
        /// Uses its own connection instead of SendResponse: a 2-second connect timeout is
        /// swallowed, the message is dropped if no host is listening, and the 100 ms exit timer is
        /// started in every case.
        /// </summary>
        public void SendErrorResponse(string error)
        {
            using (NamedPipeClientStream npss = new NamedPipeClientStream(".", "KLScanResponsePipe", PipeDirection.Out, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Identification))
            {
                try { npss.Connect(2000); } catch (TimeoutException) { } // 2 seconds
                if (npss.IsConnected)
                {
                    Console.WriteLine(error);
                    Serialize(ScanResponse.ScanError(error, false), npss);
                }

                // sending the responses is async, so don't kill this process until it should definitely be sent,
                // OR until 2 seconds have elapsed
                KillAfterTime(100);
            }
        }

        /// <summary>
        /// Sends the error with the abort flag set; if it cannot be delivered, SendResponse
        /// terminates the process with code 1.
        /// </summary>
        public void TriggerAbortWatchDog(string error)
        {
            this.SendResponse(ScanResponse.ScanError(error, true));
        }

        public void SendScannerList(List<ScannerInformation> scanners)
        {
            this.SendResponse(ScanResponse.ScannerList(scanners));
        }

        #endregion

        #region "Helpers"
        /// <summary>
        /// Opens a new client connection per response and waits up to 2 seconds; delivery failures
        /// are ignored unless the response is an abort, in which case the finally block exits with
        /// code 1. Passing terminateOnTransmission true also exits after any attempt.
        /// </summary>
        private void SendResponse(ScanResponse value, int waitInterval = 0, bool terminateOnTransmission = false)
        {
            try
            {
                using (NamedPipeClientStream npss = new NamedPipeClientStream(".", "KLScanResponsePipe", PipeDirection.Out, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Identification))
                {
                    npss.Connect(2000);// 2 seconds
                    if (npss.IsConnected)
                    {
                        Serialize(value, npss);
                    }
                    else if (value.Abort)
                    {
                        terminateOnTransmission = true;
                    }
                }
            }
            catch
            {
                if (value.Abort)
                {
                    terminateOnTransmission = true;
                }
            }
            finally
            {
                if (terminateOnTransmission)
                {
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Writes value as one BSON document; the host must read it with a BSON reader expecting
        /// the same ScanResponse shape.
        /// </summary>
        public static void Serialize(object value, Stream s)
        {
            JsonSerializer serializer = new JsonSerializer();

            using (BsonWriter writer = new BsonWriter(s))
            {
                serializer.Serialize(writer, value);
            }
        }

        /// <summary>
        /// Reads one BSON document from the stream and maps it onto T with default Json.NET
        /// settings.
        /// </summary>
        public static T Deserialize<T>(Stream s)
        {
            using (BsonReader reader = new BsonReader(s))
            {
                JsonSerializer serializer = new JsonSerializer();
                return serializer.Deserialize<T>(reader);
            }
        }

        #endregion
    }
}
