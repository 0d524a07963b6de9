using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using Capture.Core.Data.Access;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using ApiGenerator.Contracts.Objects;
using Xunit;

namespace Capture.Core.Data.Tests
{
    /// <summary>
    /// A fresh core database: the SQL Server stand-in on the settings' Port (each test project has its
    /// own), over a new SQLite file, with the product's script.
    /// </summary>
    public sealed class CoreDatabase : IDisposable
    {
        private readonly Process _server;
        private readonly string _file = Path.Combine(Path.GetTempPath(), "capture-core-" + Guid.NewGuid().ToString("N") + ".db");

        public CoreDatabase()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var port = int.Parse(ConfigurationManager.AppSettings["Port"]);
            // Runs SqlServer.exe under mono with the port, the SQLite file and the script to load.
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(folder, "SqlServer.exe")}\" {port} \"{_file}\" \"{Path.Combine(folder, "CaptureCore.sql")}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server writes its first line, taken as ready.
            _server.StandardOutput.ReadLine();
        }

        /// <summary>The cluster as CoreService opens it: from the settings.</summary>
        public ApiParameter<ICluster> Cluster()
        {
            // A new parameter each call, so callers read what is stored now.
            return new ApiParameter<ICluster>(ClusterLogic.Get());
        }

        public void Dispose()
        {
            // Killed and waited for before the file is deleted, so the server no longer holds it.
            _server.Kill();
            _server.WaitForExit();
            File.Delete(_file);
        }
    }

    [CollectionDefinition("core database")]
    public class CoreDatabaseCollection : ICollectionFixture<CoreDatabase>
    {
    }
}
