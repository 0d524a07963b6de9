/*
 * Carries binary messages over WebSockets between one host and its clients. The client dials
 * Server + Path with identity and authorization headers, retrying each second, and reads on a
 * background task. The host accepts raw TCP connections, does the HTTP upgrade itself and then
 * reads each connection in its own task. Both sides wrap the socket in WebSocketConnection, which
 * serializes sends and joins fragments into whole messages. On the host, each message is handed to
 * the receiver without waiting for the previous one, and a semaphore caps how many run at once;
 * replies may therefore leave in a different order from their requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DRAROLIO.Communication.Contracts.Authentication;
using DRAROLIO.Communication.Contracts.Pipeline;

namespace DRAROLIO.Communication.Pipeline.NetCoreWebSocket
{
    public interface IWebSocketPipelineSettings
    {
        /// <summary>
        /// Port and Host are what the host binds to; the client uses Server instead.
        /// </summary>
        int Port { get; }
        string Path { get; }
        string Host { get; }
        string Server { get; }
        /// <summary>
        /// Sent as text in the ClientIdKey header; when null, that header carries an empty string.
        /// </summary>
        Guid? ClientIdentity { get; }
        string ClientIdKey { get; }
        string AuthKey { get; }
        /// <summary>
        /// Null means the host runs any number of handlers at once.
        /// </summary>
        int? MaxConcurrentHandlers { get; }
    }

    /// <summary>
    /// One WebSocket: binary messages, sent one at a time, received whole.
    /// </summary>
    internal sealed class WebSocketConnection
    {
        /// <summary>
        /// A WebSocket allows one send at a time, and the host's concurrent handlers all reply
        /// through the same connection, so every send waits here.
        /// </summary>
        private readonly SemaphoreSlim _sending = new SemaphoreSlim(1, 1);

        public WebSocketConnection(WebSocket socket)
        {
            Socket = socket;
        }

        public WebSocket Socket { get; }

        public async Task SendAsync(byte[] message)
        {
            await _sending.WaitAsync().ConfigureAwait(false);
            try
            {
                await Socket.SendAsync(new ArraySegment<byte>(message), WebSocketMessageType.Binary, true, CancellationToken.None).ConfigureAwait(false);
            }
            finally
            {
                _sending.Release();
            }
        }

        /// <summary>Hands on each message until the other end closes.</summary>
        public async Task ReceiveAsync(Action<byte[]> onMessage)
        {
            // Fragments accumulate in the stream until EndOfMessage. For example, a 150 KB message
            // might arrive as reads of 64, 64 and 22 KB, and onMessage then gets one 150 KB array.
            var buffer = new byte[64 * 1024];
            var message = new MemoryStream();
            while (true)
            {
                var result = await Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).ConfigureAwait(false);
                // A close frame ends the loop quietly; socket errors propagate to the caller
                // instead.
                if (result.MessageType == WebSocketMessageType.Close)
                    return;
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    // Runs on the receive loop, so the next read waits until onMessage returns.
                    onMessage(message.ToArray());
                    // Resets the stream for the next message while keeping its buffer.
                    message.SetLength(0);
                }
            }
        }
    }

    /// <summary>
    /// The client's WebSocket to <c>Server + Path</c>, sending its identity and authorization code as headers.
    /// </summary>
    public class WebSocketClient_BiDirectionalPipeline : IClientPipeline<byte[]>, IDisposable
    {
        private readonly IWebSocketPipelineSettings _settings;
        private readonly IClientAuthenticationValueGetter _authentication;
        private Action<byte[]> _receiver;
        private Action<Exception> _onLost;
        private WebSocketConnection _connection;

        public WebSocketClient_BiDirectionalPipeline(IWebSocketPipelineSettings settings, IClientAuthenticationValueGetter authentication)
        {
            _settings = settings;
            _authentication = authentication;
        }

        public void SetReceiver(Action<byte[]> receiver) => _receiver = receiver;

        public void SetDisconnectHandler(Action<Exception> onDisconnect) => _onLost = onDisconnect;

        public async Task<bool> ConnectToHostAsync(int retryCount, Action<DisconnectEventInfo> onDisconnect)
        {
            // There are retryCount + 1 attempts in all: with retryCount 2, the attempts are 0, 1
            // and 2, one second apart, and false comes after the third failure.
            for (var attempt = 0; ; attempt++)
            {
                // Each attempt gets a new socket with fresh headers, so the authorization code is
                // fetched again on every try.
                var socket = new ClientWebSocket();
                socket.Options.SetRequestHeader(_settings.ClientIdKey, _settings.ClientIdentity.ToString());
                socket.Options.SetRequestHeader(_settings.AuthKey, _authentication.GetAuthorizationCode());
                try
                {
                    await socket.ConnectAsync(new Uri(_settings.Server + _settings.Path), CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    socket.Dispose();
                    if (attempt >= retryCount)
                        return false;
                    await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(false);
                    continue;
                }

                // Kept in a local so the background task and its handlers stay with this socket
                // even if a later connect replaces _connection.
                var connection = _connection = new WebSocketConnection(socket);
                _ = Task.Run(async () =>
                {
                    Exception reason = null;
                    try
                    {
                        // _receiver is read per message, so SetReceiver after connecting still
                        // takes effect.
                        await connection.ReceiveAsync(m => _receiver?.Invoke(m)).ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        reason = e;
                    }
                    // The reason is null when the host closed normally, or the exception that
                    // ended the read.
                    _onLost?.Invoke(reason);
                    onDisconnect?.Invoke(new DisconnectEventInfo { Exception = reason });
                });
                return true;
            }
        }

        public Task SendAsync(byte[] message)
        {
            var connection = _connection;
            // Sending before a connect, or after the socket leaves the Open state, throws instead
            // of queueing.
            if (connection == null || connection.Socket.State != WebSocketState.Open)
                throw new InvalidOperationException("Not connected to the host: call ConnectToHostAsync first.");
            return connection.SendAsync(message);
        }

        public void Dispose()
        {
            _connection?.Socket.Dispose();
        }
    }

    /// <summary>
    /// The host's WebSocket server: a TcpListener on <c>Host:Port</c> that upgrades requests for <c>Path</c> whose
    /// authorization header the authenticator accepts, and serves each message of each connection, at most
    /// MaxConcurrentHandlers at once when that is set.
    /// </summary>
    public class WebSocketHost_BiDirectionalPipeline : IHostPipeline<byte[]>, IDisposable
    {
        /// <summary>
        /// Appended to the client's key before hashing in the WebSocket handshake; the client
        /// checks the resulting accept value.
        /// </summary>
        private const string AcceptMagic = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private readonly IWebSocketPipelineSettings _settings;
        private readonly IHostAuthenticator _authenticator;
        private readonly TcpListener _listener;
        /// <summary>
        /// Null when MaxConcurrentHandlers is not set; otherwise it starts at that count.
        /// </summary>
        private readonly SemaphoreSlim _handlers;
        private readonly List<WebSocket> _open = new List<WebSocket>();
        private Func<byte[], Func<byte[], Task>, Task> _receiver;

        public WebSocketHost_BiDirectionalPipeline(IWebSocketPipelineSettings settings, IHostAuthenticator authenticator)
        {
            _settings = settings;
            _authenticator = authenticator;
            if (settings.MaxConcurrentHandlers.HasValue)
                _handlers = new SemaphoreSlim(settings.MaxConcurrentHandlers.Value);
            // A name rather than an IP literal is resolved by DNS, and the first IPv4 address is
            // taken. First throws if there is none.
            var address = IPAddress.TryParse(settings.Host, out var parsed)
                ? parsed
                : Dns.GetHostAddresses(settings.Host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            _listener = new TcpListener(address, settings.Port);
            // Listening and accepting start in the constructor, so SetReceiver must be called
            // before the first client sends a message.
            _listener.Start();
            _ = Task.Run(_acceptAsync);
        }

        public void SetReceiver(Func<byte[], Func<byte[], Task>, Task> receiver) => _receiver = receiver;

        private async Task _acceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // AcceptTcpClientAsync fails once Dispose stops the listener, which ends this
                    // loop.
                    return; // stopped
                }
                _ = Task.Run(() => _serveAsync(client));
            }
        }

        private async Task _serveAsync(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var headers = _readHeaders(stream, out var path);
                // The path must match exactly, so a query string makes it fail. A request that is
                // not a GET, is cut short or has an oversized header also gets 400.
                if (headers == null || path != _settings.Path || !headers.TryGetValue("Sec-WebSocket-Key", out var key))
                {
                    _write(stream, "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    return;
                }
                // The lookup ignores case. token is null when the header is absent, and the
                // authenticator decides what that means.
                headers.TryGetValue(_settings.AuthKey, out var token);
                if (!_authenticator.ValidateValue(token))
                {
                    _write(stream, "HTTP/1.1 401 Unauthorized\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    return;
                }

                string accept;
                using (var sha1 = SHA1.Create())
                    accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key.Trim() + AcceptMagic)));
                _write(stream, "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");

                // The handshake is already done, so the stream is wrapped as the server end, with
                // no subprotocol and a 30-second keep-alive.
                var socket = WebSocketProtocol.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(30));
                var connection = new WebSocketConnection(socket);
                // Tracked so Dispose can abort it. It is removed in the finally block however the
                // connection ends.
                lock (_open) _open.Add(socket);
                try
                {
                    // The handler task is not awaited, so the next message is read while earlier
                    // ones are still handled.
                    await connection.ReceiveAsync(m => _ = _handleAsync(connection, m)).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // the client went away
                }
                finally
                {
                    lock (_open) _open.Remove(socket);
                }
            }
        }

        private async Task _handleAsync(WebSocketConnection connection, byte[] message)
        {
            // Waits until fewer than MaxConcurrentHandlers messages are running.
            if (_handlers != null)
                await _handlers.WaitAsync().ConfigureAwait(false);
            try
            {
                // The receiver runs on the thread pool and replies through connection.SendAsync,
                // which the connection serializes.
                await Task.Run(() => _receiver(message, connection.SendAsync)).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // the connection closed before the answer went out
            }
            finally
            {
                // Released in finally, so a failed or throwing handler still frees its slot.
                _handlers?.Release();
            }
        }

        /// <summary>The header lines of the HTTP request, read up to the blank line; null if it is not one.</summary>
        private static Dictionary<string, string> _readHeaders(Stream stream, out string path)
        {
            path = null;
            var text = new StringBuilder();
            // Reads byte by byte so nothing past the blank line is consumed; the WebSocket frames
            // that follow stay in the stream.
            while (!text.ToString().EndsWith("\r\n\r\n"))
            {
                var b = stream.ReadByte();
                // Returns null on end of stream or when the text grows past 16384 characters.
                if (b < 0 || text.Length > 16384)
                    return null;
                text.Append((char)b);
            }
            var lines = text.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // From "GET /path HTTP/1.1", the path becomes "/path".
            var requestLine = lines[0].Split(' ');
            if (requestLine.Length < 2 || requestLine[0] != "GET")
                return null;
            path = requestLine[1];
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in lines.Skip(1))
            {
                // Splits at the first colon, so a value such as "host:8080" keeps its own colon. A
                // repeated header keeps its last value.
                var colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            return headers;
        }

        private static void _write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            // Stopping the listener ends the accept loop. Aborting each open socket makes its
            // receive loop throw, which _serveAsync catches before removing the socket.
            _listener.Stop();
            lock (_open)
                foreach (var socket in _open)
                    socket.Abort();
        }
    }
}
