using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRAROLIO.Communication.Contracts.Pipeline
{
    /// <summary>
    /// The client's end of the connection to the host.
    /// </summary>
    public interface IClient
    {
        Task<bool> ConnectToHostAsync(int retryCount, Action<DisconnectEventInfo> onDisconnect);
    }

    public class DisconnectEventInfo
    {
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Carries messages between the client and the host, both ways.
    /// </summary>
    public interface IClientPipeline<T> : IClient
    {
        Task SendAsync(T message);
        void SetReceiver(Action<T> receiver);
        void SetDisconnectHandler(Action<Exception> onDisconnect);
    }

    /// <summary>
    /// The host's end: each message comes with the reply that goes back on its connection.
    /// </summary>
    public interface IHostPipeline<T>
    {
        void SetReceiver(Func<T, Func<T, Task>, Task> receiver);
    }
}
