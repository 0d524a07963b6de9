/*
 * The client half of a request/response exchange over a pipeline. SendRequestAsync stamps each
 * request with a new ticket, wraps its encoded body and kind in a WireMessage, and parks a
 * completion source under that ticket in _waiting. Incoming messages are decoded and complete the
 * source that has their ticket. A disconnect fails every pending source, and a timeout or
 * completion removes the source. RemoteErrors turns a host-side exception into a type name and
 * message, and turns those back into an exception on the client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CYRIRIO.Common.Contracts;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Contracts.Pipeline;

namespace DRAROLIO.Communication.Exchange
{
    /// <summary>
    /// What crosses the pipeline: a request (its kind and its encoded body) or the response to a ticket, or the
    /// error the host met while handling it.
    /// </summary>
    public class WireMessage<T>
    {
        public Guid Ticket { get; set; }
        public long Request { get; set; }
        public T Payload { get; set; }
        /// <summary>
        /// A non-empty dictionary marks the message as a failure. It holds the Type and Message
        /// keys written by RemoteErrors.FromException.
        /// </summary>
        public Dictionary<string, string> Errors { get; set; }
    }

    public class ConsumerServiceInstanceSettings : IConsumerServiceInstanceSettings
    {
        /// <summary>
        /// Null means the requester's WaitForResponseTimeoutMS is used.
        /// </summary>
        public TimeSpan? TimeoutRequestAfter { get; set; }
    }

    /// <summary>
    /// The client side: gives each request a ticket, sends it and waits for the response with that ticket. An error
    /// that the host sends back is thrown here as the exception the host met, where its type can be made.
    /// </summary>
    public class RequestService<T> : IRequestService
    {
        private readonly IClientPipeline<T> _pipeline;
        private readonly IDataCodec<T> _codec;
        private readonly IRequesterSettings _settings;
        /// <summary>
        /// Pending requests by ticket. This is the only state shared between the sending path, the
        /// receiver and the disconnect handler.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, TaskCompletionSource<WireMessage<T>>> _waiting = new ConcurrentDictionary<Guid, TaskCompletionSource<WireMessage<T>>>();

        public RequestService(IClientPipeline<T> pipeline, IDataCodec<T> codec, IRequesterSettings settings)
        {
            _pipeline = pipeline;
            _codec = codec;
            _settings = settings;
            // The receiver and disconnect handler are set here, so every response and every loss
            // of connection reaches this instance.
            pipeline.SetReceiver(_onMessage);
            pipeline.SetDisconnectHandler(_onDisconnect);
        }

        public async Task<TResponse> SendRequestAsync<TRequest, TResponse>(TRequest request, IConsumerServiceInstanceSettings requestSettings, string caller)
            where TRequest : IRequest, ITicketedComm
            where TResponse : IResponse
        {
            request.Ticket = Guid.NewGuid();
            // The kind is read by reflection from the Request property of the static type
            // TRequest. Convert.ToInt64 turns an enum member into its number, so a member with
            // value 3 is sent as 3.
            var kind = Convert.ToInt64(typeof(TRequest).GetProperty("Request").GetValue(request));
            var waiting = new TaskCompletionSource<WireMessage<T>>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The source is registered before sending, so even a reply that arrives at once finds
            // its ticket.
            _waiting[request.Ticket] = waiting;
            // Example: with no per-call setting and WaitForResponseTimeoutMS of 30000, the wait
            // lasts 30 seconds.
            var timeout = requestSettings?.TimeoutRequestAfter ?? TimeSpan.FromMilliseconds(_settings.WaitForResponseTimeoutMS);
            using (var delay = new CancellationTokenSource())
            {
                try
                {
                    var message = new WireMessage<T> { Ticket = request.Ticket, Request = kind, Payload = _codec.Encode(request) };
                    await _pipeline.SendAsync(_codec.Encode(message)).ConfigureAwait(false);
                    // The message is encoded twice. The request becomes the payload, and then the
                    // whole envelope is encoded for the pipeline.
                    if (await Task.WhenAny(waiting.Task, Task.Delay(timeout, delay.Token)).ConfigureAwait(false) != waiting.Task)
                        throw new TimeoutException($"{caller}: the host did not answer within {timeout}");
                }
                finally
                {
                    // Cancelling stops the pending Delay timer. Removing the ticket means a reply
                    // that arrives late finds no entry and is dropped by _onMessage.
                    delay.Cancel();
                    _waiting.TryRemove(request.Ticket, out _);
                }
            }

            // After WhenAny the task has already completed. Awaiting it yields the reply or
            // rethrows the IOException that _onDisconnect set.
            var response = await waiting.Task.ConfigureAwait(false);
            if (response.Errors != null && response.Errors.Count > 0)
                throw RemoteErrors.ToException(response.Errors);
            return _codec.Decode<TResponse>(response.Payload);
        }

        private void _onMessage(T data)
        {
            var message = _codec.Decode<WireMessage<T>>(data);
            // TryRemove lets only one path complete a source. Replies with unknown or already
            // removed tickets are ignored.
            if (_waiting.TryRemove(message.Ticket, out var waiting))
                waiting.TrySetResult(message);
        }

        private void _onDisconnect(Exception reason)
        {
            // Enumerating Keys works on a snapshot, so removing entries while looping is allowed.
            // Each pending caller gets an IOException that wraps the disconnect reason.
            foreach (var ticket in _waiting.Keys)
                if (_waiting.TryRemove(ticket, out var waiting))
                    waiting.TrySetException(new IOException("The connection to the host was lost.", reason));
        }
    }

    internal static class RemoteErrors
    {
        public static Dictionary<string, string> FromException(Exception exception)
        {
            // A task failure often arrives as an AggregateException around one exception.
            // Unwrapping it sends the real type and message instead.
            if (exception is AggregateException aggregate && aggregate.InnerExceptions.Count == 1)
                exception = aggregate.InnerException;
            return new Dictionary<string, string>
            {
                { "Type", exception.GetType().AssemblyQualifiedName },
                { "Message", exception.Message }
            };
        }

        public static Exception ToException(Dictionary<string, string> errors)
        {
            errors.TryGetValue("Message", out var message);
            // Type.GetType with false returns null instead of throwing when the named type cannot
            // be loaded on this side.
            var type = errors.TryGetValue("Type", out var name) ? Type.GetType(name, false) : null;
            if (type != null && typeof(Exception).IsAssignableFrom(type))
            {
                try
                {
                    // This works only for exception types that have a constructor taking a single
                    // string. Example: System.InvalidOperationException with message x becomes new
                    // InvalidOperationException("x"). Without such a constructor, the
                    // MissingMethodException falls through to a plain Exception.
                    return (Exception)Activator.CreateInstance(type, message);
                }
                catch (MissingMethodException)
                {
                }
            }
            return new Exception(message);
        }
    }
}
