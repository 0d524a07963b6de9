using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Capture.Core.Data.Access;
using Capture.Core.Data.Configuration;
using Capture.Core.Data.Contracts.Configuration;
using ApiGenerator.Contracts.Objects;
using Xunit;

namespace Capture.Core.Data.Tests
{
    /// <summary>
    /// A fresh core database: the SQL Server stand-in on a free port of 14330-14399 over a new SQLite file,
    /// with the product's script; the settings (Port) point the product at it.
    /// </summary>
    public sealed class CoreDatabase : IDisposable
    {
        private readonly Process _server;
        private readonly string _file = Path.Combine(Path.GetTempPath(), "capture-core-" + Guid.NewGuid().ToString("N") + ".db");

        public CoreDatabase()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var port = 14330;
            while (!IsFree(port)) port++;
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(folder, "SqlServer.exe")}\" {port} \"{_file}\" \"{Path.Combine(folder, "CaptureCore.sql")}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            _server.StandardOutput.ReadLine();

            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["Port"].Value = port.ToString();
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>The cluster as 043 opens it: from the settings.</summary>
        public ApiParameter<ICluster> Cluster()
        {
            return new ApiParameter<ICluster>(ClusterLogic.Get());
        }

        private static bool IsFree(int port)
        {
            try
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                listener.Stop();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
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
