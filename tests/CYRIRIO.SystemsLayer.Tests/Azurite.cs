/*
 * Provides Azure blob storage for the systems-layer tests, plus an in-memory store of blob
 * connection strings. The Azurite fixture reuses a blob service already listening on the port.
 * Otherwise it starts the azurite-blob process with a temporary data folder and waits until the
 * port accepts connections. On disposal it stops the process and deletes the folder only if it
 * started them itself. TestBlobConnectionStrings lets a test register a connection string under a
 * name that the blob storage system later looks up.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CYRIRIO.Systems.Binary.Domain;

namespace CYRIRIO.SystemsLayer.Tests
{
    /// <summary>
    /// Azure blob storage for tests: Azurite's blob service on 127.0.0.1 (each test project its own port, as test
    /// projects run side by side), started here unless it already runs.
    /// </summary>
    public sealed class Azurite : IDisposable
    {
        public static readonly string ConnectionString = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;"
            + "AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;"
            + $"BlobEndpoint=http://127.0.0.1:{AzuritePort.Blob}/devstoreaccount1;";
        /// <summary>
        /// Stays null when a running service was found, and Dispose uses that to leave the service
        /// alone.
        /// </summary>
        private readonly Process _process;
        private readonly string _folder;

        public Azurite()
        {
            if (_listening())
                return;
            // A fresh folder for each start keeps blob data from earlier runs away from the tests.
            _folder = Path.Combine(Path.GetTempPath(), "azurite-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            // --silent turns off Azurite's access log, and --location puts its data in the
            // temporary folder.
            _process = Process.Start(new ProcessStartInfo("azurite-blob", $"--blobHost 127.0.0.1 --blobPort {AzuritePort.Blob} --silent --location \"{_folder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Both output streams are redirected and read asynchronously with handlers that
            // discard the lines. This keeps the pipes drained, so the child does not stall writing
            // to them.
            _process.OutputDataReceived += (s, e) => { };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // Polls every 200 ms. If the process exits, or the wait passes 60 seconds, the fixture
            // throws instead of hanging.
            var sw = Stopwatch.StartNew();
            while (!_listening())
            {
                if (_process.HasExited || sw.Elapsed > TimeSpan.FromSeconds(60))
                    throw new InvalidOperationException($"Azurite did not start on 127.0.0.1:{AzuritePort.Blob}");
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Treats the service as ready once a TCP connection to the port succeeds. Any
        /// SocketException, such as a refused connection, means it is not ready yet.
        /// </summary>
        private static bool _listening()
        {
            using (var client = new TcpClient())
            {
                try
                {
                    client.Connect("127.0.0.1", AzuritePort.Blob);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Kill throws InvalidOperationException for a process that has already exited, and that
        /// exception is ignored. The folder is deleted after the wait, and an IOException during
        /// the delete is ignored.
        /// </summary>
        public void Dispose()
        {
            if (_process == null)
                return;
            try { _process.Kill(); _process.WaitForExit(10000); } catch (InvalidOperationException) { }
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Named blob connection strings kept in memory (the batch service keeps them encrypted in its storage).
    /// </summary>
    public class TestBlobConnectionStrings : IBlobConnectionStringManager
    {
        /// <summary>
        /// Keyed by connection string name.
        /// </summary>
        private readonly ConcurrentDictionary<string, BlobConnectionString> _strings = new ConcurrentDictionary<string, BlobConnectionString>();

        /// <summary>
        /// The indexer throws KeyNotFoundException for a name that was never added.
        /// </summary>
        public BlobConnectionString GetConnectionString(string connectionStringName) => _strings[connectionStringName];
        public IEnumerable<BlobConnectionString> ListConnectionStrings() => _strings.Values;
        /// <summary>
        /// Returns false when the name is absent.
        /// </summary>
        public bool RemoveConnectionString(string connectionStringName) => _strings.TryRemove(connectionStringName, out _);

        /// <summary>
        /// Adding an existing name replaces its entry, and the method returns true in both cases.
        /// </summary>
        public bool AddConnectionString(string blobStorageSystemId, string connectionStringName, string connectionString, string containerName, bool isReadOnly = false)
        {
            _strings[connectionStringName] = new BlobConnectionString
            {
                BlobStorageSystemId = blobStorageSystemId,
                ConnectionStringName = connectionStringName,
                Value = connectionString,
                ContainerName = containerName,
                IsReadOnly = isReadOnly
            };
            return true;
        }
    }
}
