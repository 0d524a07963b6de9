using DispatchLayer;
using DispatchLayer.Contracts.Services;
using EVVIVO.Logging.Multicast.MsSQLiteProvider;
using EVVIVO.ScanHost;
using Microsoft.Extensions.Logging;
using System;
using System.Configuration;
using System.Linq;
using System.Threading;

namespace DispatchLayerHost
{
    /// <summary>
    /// The batch service: the dispatch layer of this machine's batch store, served over a WebSocket to its clients
    /// until stopped (Ctrl+C). Its settings are the appSettings of DispatchLayerHost.exe.config; an argument
    /// key=value overrides one. The encryption key of the blob connection strings comes from the environment
    /// variable kl_processingconfigstoragekey.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string setting(string key) => args.Select(a => a.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && p[0] == key).Select(p => p[1]).LastOrDefault()
                ?? ConfigurationManager.AppSettings[key];

            var settings = new DispatchLayerSettings
            {
                IsBatchServiceHost = true,
                Host = setting("Host"),
                Port = int.Parse(setting("Port")),
                CacheLocation = setting("CacheLocation"),
                AuthorityLocation = setting("AuthorityLocation")
            };
            settings.AuthToken = setting("AuthToken") ?? settings.AuthToken;
            var loggerProvider = new MsLoggerProviderInterop(LogLevel.Information, new ConsoleLogger());
            using (var session = new DispatchLayerSession(settings, loggerProvider: loggerProvider))
            {
                var blobName = setting("BlobConnectionStringName");
                if (!string.IsNullOrEmpty(blobName))
                    session.GetService<IDispatchLayerBlobConnectionStringService>()
                        .AddConnectionString("AZURE_BLOB", blobName, setting("BlobConnectionString"), setting("BlobContainerName"), false, DispatchLayerRoute.Host)
                        .GetAwaiter().GetResult();

                Console.WriteLine($"DispatchLayerHost listening on {settings.Server}{settings.Path}");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.Wait();
            }
            return 0;
        }
    }
}
