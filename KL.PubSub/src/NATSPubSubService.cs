/*
 * Carries publications through a NATS server over one connection, opened in the constructor. Pub
 * wraps the publisher id and payload in a JSON envelope, sends it as UTF-8 and flushes; Sub
 * decodes the same envelope on the client's asynchronous subscriber and calls the handler with its
 * two parts, so publisher and subscriber must agree on the payload type.
 */
using System;
using System.Configuration;
using System.Text;
using KL.PubSub.Contracts;
using NATS.Client;
using Newtonsoft.Json;

namespace KL.PubSub.NATS
{
    /// <summary>
    /// Publish/subscribe over a NATS server (appSetting NatsUrl, by default nats://127.0.0.1:4222).
    /// Each message is JSON: the publisher's id and the payload.
    /// </summary>
    public class NATSPubSubService : IPubSub
    {
        private readonly IConnection _connection;

        public NATSPubSubService() : this(ConfigurationManager.AppSettings["NatsUrl"] ?? "nats://127.0.0.1:4222")
        {
        }

        public NATSPubSubService(string url)
        {
            var options = ConnectionFactory.GetDefaultOptions();
            options.Url = url;
            // Because the connection opens here, constructing the service fails when no server can
            // be reached.
            _connection = new ConnectionFactory().CreateConnection(options);
        }

        public void Pub<T>(string subject, Guid publisherId, T payload)
        {
            var message = JsonConvert.SerializeObject(new Envelope<T> { PublisherId = publisherId, Payload = payload });
            _connection.Publish(subject, Encoding.UTF8.GetBytes(message));
            // Flush waits for a round trip to the server, so the message has been sent when Pub
            // returns.
            _connection.Flush();
        }

        public IDisposable Sub<T>(string subject, Action<Guid, T> handler)
        {
            var subscription = _connection.SubscribeAsync(subject, (sender, args) =>
            {
                var envelope = JsonConvert.DeserializeObject<Envelope<T>>(Encoding.UTF8.GetString(args.Message.Data));
                handler(envelope.PublisherId, envelope.Payload);
            });
            // Flushed so the server knows the subscription before Sub returns, and messages
            // published right after it reach the handler.
            _connection.Flush();
            // Disposing the returned subscription unsubscribes.
            return subscription;
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private class Envelope<T>
        {
            public Guid PublisherId { get; set; }
            public T Payload { get; set; }
        }
    }
}
