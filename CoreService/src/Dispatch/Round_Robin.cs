/*
 * Builds one connected dispatch-layer session to the batch service, keeps it, and hands out typed
 * services from it. Each public getter awaits the private session method. Under a lock, that
 * method returns the kept session while the connected flag is set. Otherwise it reads the batch
 * service endpoint from the registry, builds settings from it with the configured cache location,
 * response timeout and optional auth token, disposes any earlier session, creates a new one and
 * connects it. A disconnect callback clears the shared flag, so the next getter call builds the
 * session again.
 */
using KL.Service.Registration;
using KL.Service.Registration.Contracts;
using KL.Service.Registration.Contracts.Domain;
using KL.Service.Registration.Selectors;
using DRAROLIO.Communication.Contracts.Pipeline;
using Microsoft.Extensions.Logging;
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading.Tasks;
using DispatchLayer;
using DispatchLayer.Contracts;
using DispatchLayer.Contracts.Services;
using KL.Service.Registration.Extensions;
using CYRIRIO.SystemsLayer;

namespace CoreService.Dispatch
{
    public class BatchServiceFactory
    {
        /// <summary>
        /// Set only from the result of a connect attempt and cleared by the disconnect callback.
        /// While it is true, the existing session is returned untouched.
        /// </summary>
        private bool _clientConnected;
        public BatchServiceFactory(
                IServiceRegistry serviceSelector,
                EVVIVO.Events.Contracts.IEventRouter eventRouter,
                ILoggerProvider loggerProvider)
        {

            _serviceRegistry = serviceSelector;

            // Created once, and the same locker instance is passed to every session this factory
            // builds, so rebuilt sessions share it.
            _namedReaderWriterLocker = new NamedReaderWriterLocker(loggerProvider.CreateLogger(nameof(BatchServiceFactory)), null);

            _logger = loggerProvider;
        }

        public async Task<IDispatchLayerLockService> GetBatchLockService()
        {
            return (await GetDispatchLayerSession())
                .GetService<IDispatchLayerLockService>();
        }
        public async Task<IDispatchLayerBatchService> GetBatchService()
        {
            return (await GetDispatchLayerSession())
                .GetService<IDispatchLayerBatchService>();
        }

        public async Task<IDispatchLayerStreamService> GetBatchStreamService()
        {
            return (await GetDispatchLayerSession())
                .GetService<IDispatchLayerStreamService>();
        }

        public async Task<IDispatchLayerAuditService> GetBatchAuditService()
        {
            return (await GetDispatchLayerSession())
                .GetService<IDispatchLayerAuditService>();
        }

        public async Task<IDispatchLayerContainerService> GetBatchContainerService()
        {
            return (await GetDispatchLayerSession())
                .GetService<IDispatchLayerContainerService>();
        }

        public async Task<IClient> GetDispatchClient()
        {
            return (await GetDispatchLayerSession())
                .GetService<IClient>();
        }

        /// <summary>
        /// Read only when a new session is built, so a session that is already connected keeps the
        /// timeout it was created with.
        /// </summary>
        public void SetResponseTimeoutMS(int timeout)
        {
            _responseTimeout = timeout;
        }

        private async Task<DispatchLayerSession> GetDispatchLayerSession()
        {
            // Concurrent callers wait here while one of them builds and connects. Once that
            // succeeds, the next caller sees the flag set and gets the same session.
            lock (_clientLock)
            {
                if (_clientConnected) return _batchServiceDispatcher;
                var endpoint = this._serviceRegistry.GetBatchServiceEndpoint();
                if (endpoint == null)
                {
                    Console.WriteLine("Failed to find Batch Service endpoint.");
                }

                var setup = new DispatchLayerSettings
                {
                    Host = endpoint.Address,
                    Port = (int)endpoint.Port,
                    IsBatchServiceHost = false,
                    CacheLocation = _cacheLocation,
                    WaitForResponseTimeoutMS = _responseTimeout,
                };
                // The app setting replaces the token only when the key is present; otherwise the
                // settings object keeps its own default.
                setup.AuthToken = ConfigurationManager.AppSettings["BatchServiceAuthToken"] ?? setup.AuthToken;

                // The previous session is disposed before its replacement is created, so two
                // sessions are never held at once.
                if (_batchServiceDispatcher != null)
                {
                    _batchServiceDispatcher.Dispose();
                }
                _batchServiceDispatcher = new DispatchLayerSession(setup, batchStorageService: null, loggerProvider: _logger, namedReaderWriterLocker: _namedReaderWriterLocker);
                // Blocks on the connect instead of awaiting it, because C# does not allow await
                // inside a lock statement.
                if (!EnsureConnected().GetAwaiter().GetResult()) 
                {
                    throw new Exception("Failed to connect to Dispatch Client. Ensure the Batch Service is operating.");
                }
            }
            
            return _batchServiceDispatcher;
        }

        private async Task<bool> EnsureConnected()
        {
            if (_clientConnected) return _clientConnected;
            // Runs whenever the client reports a disconnect. Clearing the flag makes the next
            // getter call build and connect a fresh session.
            Action<DisconnectEventInfo> disconnectCallback = (disconnectInfo) => {
                _clientConnected = false;
            };
            // With the default of 2, the client is given two retries to reach the host.
            var connected = await _batchServiceDispatcher.GetService<IClient>().ConnectToHostAsync(_retryCount, disconnectCallback);
            _clientConnected = connected;
            return connected;
        }

        private readonly IServiceRegistry _serviceRegistry;
        private readonly INamedReaderWriterLocker _namedReaderWriterLocker;

        private IClient _client = null;
        private DispatchLayerSession _batchServiceDispatcher;
        private DispatchLayerSettings previousSettings;

        readonly object _clientLock = new object();
        private ILoggerProvider _logger;

        /// <summary>
        /// Read once when the factory is constructed; AppSettings yields null when the key is
        /// absent.
        /// </summary>
        string _cacheLocation = ConfigurationManager.AppSettings["BatchServiceLocalCache"];
        /// <summary>
        /// Default of 120000 ms, which is two minutes.
        /// </summary>
        int _responseTimeout = 120000;
        int _retryCount = 2;
    }
}
