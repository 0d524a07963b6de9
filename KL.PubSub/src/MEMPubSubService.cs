/*
 * Keeps subscriptions in a locked list of subject and handler pairs, and delivers each publication
 * synchronously, on the publisher's thread, to every handler whose subject equals the published
 * one exactly. Sub wraps the typed handler so the list can hold handlers of any payload type, and
 * the object it returns removes that one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KL.PubSub.Contracts;

namespace KL.PubSub.NATS
{
    /// <summary>
    /// Publish/subscribe within this process.
    /// </summary>
    public class MEMPubSubService : IPubSub
    {
        private readonly List<Tuple<string, Action<Guid, object>>> _subscriptions = new List<Tuple<string, Action<Guid, object>>>();

        public void Pub<T>(string subject, Guid publisherId, T payload)
        {
            List<Tuple<string, Action<Guid, object>>> subscribers;
            lock (_subscriptions)
            {
                // A copy is taken under the lock and the handlers run outside it, so a handler may
                // subscribe or unsubscribe without changing the list being enumerated.
                subscribers = _subscriptions.Where(s => s.Item1 == subject).ToList();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber.Item2(publisherId, payload);
            }
        }

        public IDisposable Sub<T>(string subject, Action<Guid, T> handler)
        {
            // The payload is cast back to the subscriber's T, so it must be of that type or the
            // cast throws when the handler is called.
            var subscription = Tuple.Create<string, Action<Guid, object>>(subject, (publisher, payload) => handler(publisher, (T)payload));
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }

            return new Unsubscriber(() =>
            {
                lock (_subscriptions)
                {
                    // Removes only this subscription's entry; a second call finds nothing to
                    // remove.
                    _subscriptions.Remove(subscription);
                }
            });
        }

        public void Dispose()
        {
            lock (_subscriptions)
            {
                _subscriptions.Clear();
            }
        }

        private class Unsubscriber : IDisposable
        {
            private readonly Action _unsubscribe;

            public Unsubscriber(Action unsubscribe)
            {
                _unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                _unsubscribe();
            }
        }
    }
}
