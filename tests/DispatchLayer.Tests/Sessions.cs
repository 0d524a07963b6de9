/*
 * Builds the dispatch layer sessions the tests use, plus the helpers they share. Host and Client
 * create DispatchLayerSession objects whose Cache, and for a host also Authority, folders sit
 * under one temporary folder per test process. Their ports come from FreePort, which hands out
 * 17214 to 17260 in increasing order. A client must be built after a host is listening on its
 * port, since it connects at once and throws if it cannot. RunningHost starts the host program as
 * a separate mono process instead, and the static constructor sets an environment variable and
 * removes folders left by ended processes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Batch.CYRIRIO.Services;
using DispatchLayer.Contracts.Domain;
using DispatchLayer.Contracts.Services;

namespace DispatchLayer.Tests
{
    /// <summary>
    /// Dispatch layer sessions as their callers build them, each over its own folders under a temporary folder, on
    /// a free 127.0.0.1 port of 17214-17260.
    /// </summary>
    public static class Sessions
    {
        /// <summary>
        /// Only ever grows, so each port is handed out at most once per process even after its
        /// session is gone; past 17260 FreePort throws.
        /// </summary>
        private static int _nextPort = 17214;

        /// <summary>
        /// One folder per process id, so parallel test processes never share folders and the static
        /// constructor can tell which folders belong to ended processes.
        /// </summary>
        private static readonly string _folder = Path.Combine(Path.GetTempPath(), "dispatchlayer-tests", Process.GetCurrentProcess().Id.ToString());

        static Sessions()
        {
            // The static constructor runs before the first use of Sessions, so every session built
            // here sees this variable; RunningHost passes the same value to its child process.
            Environment.SetEnvironmentVariable("kl_processingconfigstoragekey", "dispatch layer tests");
            // the folders of earlier runs, whose processes are gone
            foreach (var earlier in Directory.Exists(Path.GetDirectoryName(_folder)) ? Directory.GetDirectories(Path.GetDirectoryName(_folder)) : new string[0])
            {
                try
                {
                    // GetProcessById throws ArgumentException when no process has that id, and
                    // only then is the folder deleted; a folder whose id belongs to a running
                    // process is kept.
                    Process.GetProcessById(int.Parse(Path.GetFileName(earlier)));
                }
                catch (ArgumentException)
                {
                    Directory.Delete(earlier, true);
                }
            }
        }

        /// <summary>
        /// Only builds a path under the process folder; nothing is created here.
        /// </summary>
        public static string NewFolder() => Path.Combine(_folder, Guid.NewGuid().ToString("N"));

        public static int FreePort()
        {
            // Locking on the type keeps tests running in parallel from being given the same port.
            lock (typeof(Sessions))
            {
                while (_nextPort <= 17260)
                {
                    var port = _nextPort++;
                    try
                    {
                        // A port counts as free if a loopback listener can start on it; the
                        // listener is stopped at once so the session can bind it, and a
                        // SocketException moves on to the next port.
                        var listener = new TcpListener(IPAddress.Loopback, port);
                        listener.Start();
                        listener.Stop();
                        return port;
                    }
                    catch (SocketException)
                    {
                    }
                }
                throw new InvalidOperationException("no free port in 17214-17260");
            }
        }

        /// <summary>
        /// Without arguments a new folder and the next free port are used; a test that passes its
        /// own folder can inspect the files afterwards.
        /// </summary>
        public static DispatchLayerSession Host(string folder = null, int? port = null)
        {
            folder = folder ?? NewFolder();
            return new DispatchLayerSession(new DispatchLayerSettings
            {
                IsBatchServiceHost = true,
                Host = "127.0.0.1",
                Port = port ?? FreePort(),
                CacheLocation = Path.Combine(folder, "cache"),
                AuthorityLocation = Path.Combine(folder, "authority")
            });
        }

        /// <summary>A client session as CoreService's BatchServiceFactory makes it, connected to the host on that port.</summary>
        public static DispatchLayerSession Client(int port)
        {
            // No AuthorityLocation is given, so a client has only a Cache; responses are awaited
            // for up to 60000 ms.
            var session = new DispatchLayerSession(new DispatchLayerSettings
            {
                Host = "127.0.0.1",
                Port = port,
                IsBatchServiceHost = false,
                CacheLocation = Path.Combine(NewFolder(), "cache"),
                WaitForResponseTimeoutMS = 60000
            }, batchStorageService: null, loggerProvider: null, namedReaderWriterLocker: null);
            // The connect call is waited for synchronously, and a false result becomes an
            // exception naming the port.
            if (!session.GetService<global::DRAROLIO.Communication.Contracts.Pipeline.IClient>().ConnectToHostAsync(2, info => { }).GetAwaiter().GetResult())
                throw new InvalidOperationException("could not connect to the host on " + port);
            return session;
        }

        /// <summary>Makes a stream available to the batch and adds it as a page file.</summary>
        public static async Task<Guid> AddPageFile(this IDispatchLayerBatchService batches, BatchToken token, Guid documentId, Guid pageId, byte[] content)
        {
            // The page file id is chosen here and returned, since the caller needs it to read the
            // file back.
            var pageFileId = Guid.NewGuid();
            // The bytes first become a stream known to the batch; the page file is then added by
            // that stream's id as an Origin PNG.
            var stream = await batches.MakeStreamAvailableToBatch(token, new MemoryStream(content));
            await batches.AddPageFile_ByStream(token, documentId, pageId, stream.StreamId, pageFileId, 0, Batch.CYRIRIO.Domain.Projections.PageFileType.Origin, "page.png", "image/png");
            return pageFileId;
        }

        /// <summary>The bytes of a page file, read as the caller reads them: through the stream service.</summary>
        public static async Task<byte[]> ReadPageFile(this DispatchLayerSession session, BatchToken token, Guid documentId, Guid pageId, Guid pageFileId)
        {
            // GetPageFile returns a stream token, not bytes; the stream service resolves it and
            // the stream is copied whole into memory.
            var binary = await session.GetService<IDispatchLayerBatchService>().GetPageFile(token, documentId, pageId, pageFileId);
            using (var stream = await session.GetService<IDispatchLayerStreamService>().GetStream(binary.StreamToken))
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>
        /// A seeded Random gives the same bytes for the same length and seed, so a test can compare
        /// what it wrote with what it reads back.
        /// </summary>
        public static byte[] Content(int length, int seed = 1)
        {
            var bytes = new byte[length];
            new Random(seed).NextBytes(bytes);
            return bytes;
        }
    }

    /// <summary>
    /// A running DispatchLayerHost: the program started as README says, on a free port, over a temporary folder.
    /// </summary>
    public sealed class RunningHost : IDisposable
    {
        private readonly Process _process;

        public RunningHost()
        {
            // Port and folder are chosen the same way as for an in-process host.
            Port = Sessions.FreePort();
            var folder = Sessions.NewFolder();
            // Arguments are Key=Value pairs; the cache and authority ones are quoted because the
            // temporary path may contain spaces.
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DispatchLayerHost.exe")}\" Host=127.0.0.1 Port={Port} " +
                $"\"CacheLocation={Path.Combine(folder, "cache")}\" \"AuthorityLocation={Path.Combine(folder, "authority")}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["kl_processingconfigstoragekey"] = "dispatch layer tests";
            _process = Process.Start(start);
            // The constructor waits for the first output line and needs it to mention listening;
            // if the process ends first, ReadLine returns null and the constructor throws.
            var line = _process.StandardOutput.ReadLine();
            if (line == null || !line.Contains("listening"))
                throw new InvalidOperationException("DispatchLayerHost did not start: " + line);
            // The rest of the output is drained into Stream.Null in the background so the child
            // never blocks writing to a full pipe.
            _process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        }

        public int Port { get; }

        public void Dispose()
        {
            // WaitForExit after Kill makes sure the process has ended before Dispose returns.
            _process.Kill();
            _process.WaitForExit();
        }
    }
}
