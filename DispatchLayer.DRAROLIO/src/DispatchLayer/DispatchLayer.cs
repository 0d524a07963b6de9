/*
 * Holds the connection, authentication, caching and timeout values used by the dispatch layer, its
 * WebSocket pipeline, its request sender and its connection-string handling, by implementing all
 * four settings interfaces on one object. Construction reads an encryption key from the
 * environment and throws if none is found, so an instance can only exist where that key is set.
 */
using System;

namespace DispatchLayer
{
    public class DispatchLayerSettings : DispatchLayer.Contracts.IDispatchLayerSettings, global::DRAROLIO.Communication.Pipeline.NetCoreWebSocket.IWebSocketPipelineSettings, global::DRAROLIO.Communication.Contracts.Exchange.IRequesterSettings, Batch.CYRIRIO.Domain.IConnectionStringManagerSettings
    {
        public Guid DispatchLayerIdentifier { get; set; } = Guid.NewGuid() ;
        public bool IsBatchServiceHost { get; set; } 
        public int Port { get; set; } = 7214;
        public string Path { get; set; } = "/batch_service_ws";
        public string Host { get; set; } = "localhost";
        public string Scheme { get; set; } = "ws://";
        public string Server => $"{Scheme}{Host}:{Port}";
        public string CacheLocation { get; set; }
        public string AuthorityLocation { get; set; }
        public Guid? ClientIdentity { get; set; } = Guid.NewGuid();
        public string ClientIdKey { get; set; } = "x-client-guid";
        public string AuthKey { get; set; } = "x-auth-token";
        public string AuthToken { get; set; } = "AUTH_TOKEN_PLACEHOLDER";
        public int PurgeCacheFileAfterInactiveMinutes { get; set; } = 1440;
        public int? MaxConcurrentHandlers { get; set; }

        public DispatchLayerSettings()
        {
            // Checks machine-level variables first and then the process environment; this replaces
            // the MachineName value set by the property initializer, because initializers run
            // before the constructor body.
            ConnectionStringEncryptionKey = System.Environment.GetEnvironmentVariable("kl_processingconfigstoragekey", System.EnvironmentVariableTarget.Machine)
                ?? System.Environment.GetEnvironmentVariable("kl_processingconfigstoragekey");
            if (ConnectionStringEncryptionKey is null)
                throw new Exception("Unable to find environmental variable kl_processingconfigstoragekey");
            
        }

        public int WaitForResponseTimeoutMS { get; set; } = (int)TimeSpan.FromMinutes(2).TotalMilliseconds;
        public string ConnectionStringEncryptionKey { get; } = System.Environment.MachineName;
        public long LogIfRequestTakesLongerThanS { get; set; } = 30;
    }
}
