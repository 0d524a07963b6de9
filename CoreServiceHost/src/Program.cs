/*
 * Starts the Core Service host. It builds the Autofac container, opens five WCF hosts, each with a
 * single BasicHttpBinding endpoint under the configured base address, and keeps them open until
 * Ctrl-C. The container supplies the shared logger, event router, PubSub and batch service
 * factory. The first three services are handed ready-made instances, while WCF creates the two
 * shims from their types. The hosts are closed before the container is disposed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Autofac;
using CoreService.Dispatch;
using CoreService.IOC;
using CoreService.Shim;
using EVVIVO.Events;
using EVVIVO.Events.Contracts;
using EVVIVO.Logging.Contracts;
using EVVIVO.Logging.Multicast.MsSQLiteProvider;
using EVVIVO.ScanHost;
using KL.PubSub.Contracts;

namespace CoreServiceHost
{
    /// <summary>
    /// The Core Service's start: hosts CoreService, CoreMonitorService, CoreServiceMTOM and the Capture 4.x shims on
    /// BasicHttpBinding (text) under the BaseAddress of CoreServiceHost.exe.config, until Ctrl-C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = ConfigurationManager.AppSettings;
            using (var container = BuildContainer())
            {
                var hosts = OpenHosts(container, settings["ServiceName"] ?? "CoreService", new Uri(settings["BaseAddress"] ?? "http://127.0.0.1:8733/"));
                foreach (var host in hosts)
                {
                    // Single holds here because Open adds exactly one endpoint to each host.
                    Console.WriteLine("Listening on " + host.Description.Endpoints.Single().Address.Uri);
                }

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    // Setting Cancel stops Ctrl-C from ending the process at once. Main then wakes
                    // from WaitOne, closes the hosts and disposes the container.
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();

                // The hosts close inside the using block, so the services stop taking calls before
                // the container disposes the objects they use.
                hosts.ForEach(h => h.Close());
            }

            return 0;
        }

        /// <summary>CoreServiceModule (PubSub by NatsEnabled, service registry, batch service factory), the logger and the event router.</summary>
        public static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<CoreServiceModule>();
            // One ConsoleLogger is shared by all services. The Microsoft logging provider below
            // forwards to that same logger at Information level.
            builder.RegisterType<ConsoleLogger>().As<ILogger>().SingleInstance();
            builder.Register(c => new MsLoggerProviderInterop(Microsoft.Extensions.Logging.LogLevel.Information, c.Resolve<ILogger>()))
                .As<Microsoft.Extensions.Logging.ILoggerProvider>().SingleInstance();
            // A single router instance is registered, so CoreService, CoreMonitorService and
            // CoreServiceMTOM all share it.
            builder.Register(c => new EventRouter(
                    global::CoreService.CoreServiceEventRoutingRuleStrategyProvider.GetRoutingRules(),
                    MemoryEventProvider.ForEveryCollection()))
                .As<IEventRouter>().SingleInstance();
            return builder.Build();
        }

        /// <summary>Opens CoreService, CoreMonitorService, CoreServiceMTOM and the two shims under the base address.</summary>
        public static List<ServiceHost> OpenHosts(IContainer container, string serviceName, Uri baseAddress)
        {
            var logger = container.Resolve<ILogger>();
            var router = container.Resolve<IEventRouter>();
            // CreateDirectory creates any missing parent folders and does nothing if the folder
            // exists. It throws ArgumentNullException when UploadPath is absent from the
            // configuration.
            System.IO.Directory.CreateDirectory(ConfigurationManager.AppSettings["UploadPath"]);
            // Each service is opened in list order. An exception from one Open leaves the hosts
            // opened before it running until the process ends.
            return new List<ServiceHost>
            {
                Open(new ServiceHost(new global::CoreService.CoreService(serviceName, container.Resolve<IPubSub>(), router, logger)),
                    typeof(global::CoreService.ICoreService), new Uri(baseAddress, "CoreService")),
                Open(new ServiceHost(new global::CoreService.Monitor.CoreMonitorService(serviceName, router, logger)),
                    typeof(global::CoreService.Monitor.ICoreMonitorService), new Uri(baseAddress, "CoreMonitor")),
                Open(new ServiceHost(new CoreServiceMTOMHost(new global::CoreService.CoreServiceMTOM(container.Resolve<BatchServiceFactory>(), router, logger))),
                    typeof(ICoreServiceMTOMSync), new Uri(baseAddress, "CoreServiceMTOM")),
                Open(new ServiceHost(typeof(Capture4xShimBatchService)), typeof(Capture4xShimBatchService), new Uri(baseAddress, "BatchService")),
                Open(new ServiceHost(typeof(Capture4xShimMTOM)), typeof(Capture4xShimMTOM), new Uri(baseAddress, "MTOM")),
            };
        }

        private static ServiceHost Open(ServiceHost host, Type contract, Uri address)
        {
            // The limits are raised far above the WCF defaults (65536 bytes for a message) so that
            // large batch uploads are not rejected. In buffered transfer mode, MaxBufferSize must
            // equal MaxReceivedMessageSize.
            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                ReaderQuotas = { MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue, MaxDepth = 128 }
            };
            // The serializer behavior has to be in place before Open, because a host's description
            // cannot be changed once it is open.
            KnownTypesSerializerBehavior.Apply(host.AddServiceEndpoint(contract, binding, address));
            host.Open();
            return host;
        }
    }
}
