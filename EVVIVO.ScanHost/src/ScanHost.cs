/*
 * Runs scanning in a separate worker process and talks to it over named pipes, with commands and
 * responses serialized as BSON. Each operation waits until no worker is running, starts one, and
 * sends a single command on the command pipe. It then reads one response per connection on the
 * response pipe until a Finished response arrives. The static _isRunning flag and a process-name
 * check keep operations one at a time. When the worker exits, the host sends itself a ScanFinished
 * response and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;

using EVVIVO.Logging.Contracts;
using EVVIVO.ScanHost.Contracts;
using EVVIVO.ScanHost.Contracts.Configuration.Profile;

using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace EVVIVO.ScanHost
{
	public static class ScanHost
	{
		private const bool DEBUG = false;
		public const string PIPE_NAME = "KLScanHostPipe";
		public const string WORKER_PROCESS_NAME = "EVVIVO.ScanWorker";
		private static NamedPipeServerStream pipeServer;
		/// <summary>
		/// createNewProcess sets this flag. A Finished response, the worker's exit, or an abort
		/// kill clears it.
		/// </summary>
		private static bool _isRunning = false;
		/// <summary>
		/// Holds the latest abort timer in a static field, so it stays reachable until its callback
		/// runs.
		/// </summary>
		private static Timer abortTimer;

		/// <summary>
		/// Also true when any process with the worker's name exists, even one this class did not
		/// start.
		/// </summary>
		public static bool IsRunning()
		{
			Process[] worker = Process.GetProcessesByName(WORKER_PROCESS_NAME);

			return _isRunning || (worker != null && worker.Length != 0);
		}

		/// <summary>
		/// Runs on worker exit. It sends ScanFinished to the response pipe so that a loop waiting
		/// in GetResponse ends. If no reader connects within 1000 ms, the timeout is ignored.
		/// </summary>
		static void scanningEnded(object sender, EventArgs e)
		{
			using (var pipeClient = new NamedPipeClientStream(".", "KLScanResponsePipe", PipeDirection.Out, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Identification))
			{
				try
				{
					pipeClient.Connect(1000);
					if (pipeClient.IsConnected)
					{
						Serialize(ScanResponse.ScanFinished(), pipeClient);
					}
				}
				catch (TimeoutException) { }
				catch (Exception ex)
				{
					Console.WriteLine(ex);
				}
			}

			Thread.Sleep(100);// Let pipe flush
			_isRunning = false;
		}

		/// <summary>
		/// Blocks the caller until a Finished response arrives, and runs the callbacks on the
		/// calling thread. The checks go in order: error, finished, messages, file name. A response
		/// with several of these set triggers only the first.
		/// </summary>
		public static void BeginScan(ScannerInformation scanner, ILogger logger, Action<string, bool> OnPageComplete, Action OnScanComplete, Action<List<string>> OnMessage, ScanSettings scanSettings, string imageStorePath, bool tryUseScannerCompression = true, string installationPath = "")
		{
			var process = createNewProcess(logger, installationPath, $"{WORKER_PROCESS_NAME}.exe");

			// Send request to scan
			sendCommand(ScanCommand.BeginScan(scanner, scanSettings, imageStorePath, ".tiff", tryUseScannerCompression));

			ScanResponse response;
			do
			{
				response = GetResponse();

				if (response.Error != null)
				{
					logger.Error(response.Error);
					if (response.Abort)
					{
						// Only schedules the kill; the exception is thrown at once.
						HandleAbort(process, response.Error);
						throw new Exception(response.Error);
					}
					else
					{
						throw new Exception(response.Error);
					}
				}
				else if (response.Finished)
				{
					_isRunning = false;
					OnScanComplete();
				}
				else if (response.Messages != null)
				{
					OnMessage(response.Messages);
				}
				else if (response.FileName != null)
				{
					OnPageComplete(response.FileName, response.WasCompressed);
				}
			}
			while (response != null && !response.Finished);

		}

		/// <summary>
		/// A one-shot timer with a 10000 ms delay and an Infinite period. If the worker is still
		/// alive, the callback kills it and then disposes its own timer through the captured tmr.
		/// </summary>
		private static void HandleAbort(Process process, string error)
		{
			Timer tmr = null;
			abortTimer = tmr = new System.Threading.Timer(c =>
			{
				try
				{
					process.Refresh();
					if (!process.HasExited)
					{
						process.Kill();
						process.Dispose();
						_isRunning = false;
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
				}
				finally
				{
					tmr.Dispose();
				}
			}, null, 10000, System.Threading.Timeout.Infinite);

		}

		/// <summary>
		/// Same command-and-read loop as BeginScan. It returns the Scanners list from the Finished
		/// response that ends the loop.
		/// </summary>
		public static List<ScannerInformation> GetScanners(ILogger logger, string installationPath = "")
		{
			var process = createNewProcess(logger, installationPath, $"{WORKER_PROCESS_NAME}.exe");

			sendCommand(ScanCommand.GetScannerList());

			ScanResponse response;
			do
			{
				response = GetResponse();

				if (response.Error != null)
				{
					logger.Error(response.Error);
					throw new Exception(response.Error);
				}
			}
			while (response != null && !response.Finished);

			return response.Scanners;
		}

		/// <summary>
		/// Each call creates a new single-instance server, waits for one client and reads one
		/// response. On any failure it waits 100 ms and calls itself again.
		/// </summary>
		public static ScanResponse GetResponse()
		{
			try
			{
				using (pipeServer = new NamedPipeServerStream("KLScanResponsePipe", PipeDirection.In, 1, PipeTransmissionMode.Byte))
				{
					pipeServer.WaitForConnection();
					return Deserialize<ScanResponse>(pipeServer);
				}
			}
			catch (Exception)
			{
				Thread.Sleep(100);
				return GetResponse();
			}
		}

		/// <summary>
		/// Connect throws if the worker is not listening within 5000 ms, and that exception reaches
		/// the caller.
		/// </summary>
		private static void sendCommand(ScanCommand command)
		{
			using (var pipeClient = new NamedPipeClientStream(".", "KLScanCommandPipe", PipeDirection.Out, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Identification))
			{
				pipeClient.Connect(5000);
				if (pipeClient.IsConnected)
				{
					Serialize(command, pipeClient);
				}
			}
		}

		/// <summary>
		/// Polls every 100 ms until no worker runs, then sets the flag before starting a new one.
		/// Standard output goes to logger.Debug and standard error to logger.Error.
		/// EnableRaisingEvents is needed for Exited to fire.
		/// </summary>
		private static Process createNewProcess(ILogger logger, string installedDirectory, string exe)
		{
			while (IsRunning()) // block until last scan finished
			{
				Thread.Sleep(100);
			}

			_isRunning = true;

			string name = Path.GetFileNameWithoutExtension(exe);
			ProcessStartInfo info = new ProcessStartInfo
			{
				FileName = Path.Combine(installedDirectory, exe),
				WorkingDirectory = installedDirectory,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				CreateNoWindow = true,
				UseShellExecute = false,
			};

			Process pro = Process.Start(info);
			pro.EnableRaisingEvents = true;
			pro.OutputDataReceived += new DataReceivedEventHandler((sender, arg) =>
			{
				if (logger != null && arg.Data != null)
					logger.Debug(arg.Data);
			});
			pro.ErrorDataReceived += new DataReceivedEventHandler((sender, arg) =>
			{
				if (logger != null && arg.Data != null)
					logger.Error(arg.Data);
			});
			pro.BeginOutputReadLine();
			pro.BeginErrorReadLine();
			pro.Exited += new EventHandler(scanningEnded);
			return pro;
		}

		#region Serialization

		/// <summary>
		/// Writes the value to the stream as one BSON document, using default serializer settings.
		/// </summary>
		public static void Serialize(object value, Stream s)
		{
			var js = new JsonSerializer();
			using (BsonWriter writer = new BsonWriter(s))
			{
				js.Serialize(writer, value);
			}
		}

		/// <summary>
		/// Reads one BSON document from the stream as T, with default settings.
		/// </summary>
		public static T Deserialize<T>(Stream s)
		{
			var js = new JsonSerializer();
			using (BsonReader reader = new BsonReader(s))
			{
				return (T)js.Deserialize<T>(reader);
			}
		}

		#endregion
	}
}
