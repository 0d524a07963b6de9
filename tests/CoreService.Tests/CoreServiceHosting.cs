/*
 * Test fixture that opens the host program's services in this process on a loopback HTTP port,
 * over a new core database, and hands out client channels to them. The database field is
 * initialised before the constructor body, so it exists before the hosts open. Dispose aborts the
 * hosts, then disposes the container and finally the database. Results wraps the success
 * assertion, and CoreServiceCollection shares one fixture among all test classes in the "core
 * service" collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Autofac;
using Capture.Core.Data.Tests;
using CoreService.Monitor;
using CoreServiceTypes.Common;

namespace CoreService.Tests
{
    /// <summary>
    /// A fresh core database, and CoreServiceHost's services opened in this process on a free port of 18733-18799.
    /// </summary>
    public sealed class CoreServiceHosting : IDisposable
    {
        public readonly CoreDatabase Database = new CoreDatabase();
        public readonly IContainer Container;
        public readonly Uri BaseAddress;
        private readonly List<ServiceHost> _hosts;

        public CoreServiceHosting()
        {
            // Scans upward from 18733 until IsFree reports a port it can bind.
            var port = 18733;
            while (!IsFree(port)) port++;
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");
            // The container and hosts come from the host program's own methods, so the services
            // are wired as the host wires them.
            Container = CoreServiceHost.Program.BuildContainer();
            _hosts = CoreServiceHost.Program.OpenHosts(Container, "CoreService", BaseAddress);
        }

        public ICoreService CoreService() => Channel<ICoreService>("CoreService");
        public ICoreMonitorService Monitor() => Channel<ICoreMonitorService>("CoreMonitor");

        public T Channel<T>(string path)
        {
            // Raises the message and reader quotas to their maximums, so large results are not
            // rejected by the binding's default limits.
            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = { MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue, MaxDepth = 128 }
            };
            var factory = new ChannelFactory<T>(binding, new EndpointAddress(new Uri(BaseAddress, path)));
            // Applied to the factory's endpoint before CreateChannel, while the factory can still
            // be changed.
            CoreServiceHost.KnownTypesSerializerBehavior.Apply(factory.Endpoint);
            return factory.CreateChannel();
        }

        public static bool IsFree(int port)
        {
            try
            {
                // A port counts as free if a loopback listener can start on it, and the listener
                // is stopped at once. A SocketException means the port is taken.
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
            // Abort shuts the hosts down without waiting for calls in progress.
            _hosts.ForEach(h => h.Abort());
            Container.Dispose();
            Database.Dispose();
        }
    }

    public static class Results
    {
        /// <summary>Asserts the operation succeeded, showing its messages otherwise.</summary>
        public static void Ok(OperationResult result)
        {
            // On failure, the assertion message is every result message joined with "; ".
            Xunit.Assert.True(result.State == OperationResultState.Success, string.Join("; ", result.ResultMessages.Select(m => m.MessageRaw)));
        }

        public static T Ok<T>(DataOperationResult<T> result)
        {
            // Runs the same check on the base result, then returns the data.
            Ok((OperationResult)result);
            return result.Data;
        }
    }

    /// <summary>
    /// xUnit creates one CoreServiceHosting for the whole collection and disposes it after the
    /// collection's last test. Classes in one collection do not run in parallel.
    /// </summary>
    [Xunit.CollectionDefinition("core service")]
    public class CoreServiceCollection : Xunit.ICollectionFixture<CoreServiceHosting>
    {
    }
}
