using System;

namespace KL.PubSub.Contracts
{
    /// <summary>
    /// Publishes messages on subjects ("CoreService.{batchId}.Deleted") and hands them to subscribers.
    /// </summary>
    public interface IPubSub : IDisposable
    {
        void Pub<T>(string subject, Guid publisherId, T payload);

        /// <summary>Calls <paramref name="handler"/> with the publisher and payload of each message on the subject.</summary>
        IDisposable Sub<T>(string subject, Action<Guid, T> handler);
    }
}
