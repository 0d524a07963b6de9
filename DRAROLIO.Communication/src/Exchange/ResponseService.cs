/*
 * Serves requests on the host. Each incoming message decodes to a WireMessage whose Request number
 * picks a handler through the router. The handler unwraps its own typed request from the payload,
 * and the response it hands back is encoded into the payload of a reply carrying the same Ticket.
 * An exception from routing, unwrapping, handling or encoding is turned into RemoteErrors on that
 * reply instead. The router builds its handler table on the first request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CYRIRIO.Common.Contracts;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Communication.Contracts.Pipeline;

namespace DRAROLIO.Communication.Exchange
{
    /// <summary>
    /// The host side: takes each request off the pipeline, has the router hand it to its handler, and sends the
    /// handler's response (or the error it met) back with the request's ticket.
    /// </summary>
    public class ResponseService<T>
    {
        /// <summary>
        /// The open generic Encode. _handleAsync closes it with the response's runtime type, so the
        /// codec sees the concrete class rather than IResponse.
        /// </summary>
        private static readonly MethodInfo _encode = typeof(IDataCodec<T>).GetMethod(nameof(IDataCodec<T>.Encode));
        private readonly IRequestRouter _router;
        private readonly IDataCodec<T> _codec;

        public ResponseService(IHostPipeline<T> pipeline, IRequestRouter router, IDataCodec<T> codec)
        {
            _router = router;
            _codec = codec;
            // Registers at construction, so requests can be delivered as soon as this service
            // exists.
            pipeline.SetReceiver(_handleAsync);
        }

        private async Task _handleAsync(T data, Func<T, Task> reply)
        {
            var request = _codec.Decode<WireMessage<T>>(data);
            var answer = new WireMessage<T> { Ticket = request.Ticket, Request = request.Request };
            try
            {
                IResponse response = null;
                // The callback only stores the response. The reply goes out once, after routing
                // completes; if the callback runs more than once, the last response wins.
                await _router.RouteAsync(request.Request, new RequestWrapper(_codec, request.Payload), r =>
                {
                    response = r;
                    return Task.CompletedTask;
                }).ConfigureAwait(false);
                response.Ticket = request.Ticket;
                // Invoke wraps an exception thrown by Encode in TargetInvocationException, which
                // the catch below unwraps.
                answer.Payload = (T)_encode.MakeGenericMethod(response.GetType()).Invoke(_codec, new object[] { response });
            }
            catch (Exception e)
            {
                answer.Errors = RemoteErrors.FromException(e is TargetInvocationException ? e.InnerException : e);
            }
            // Sent after the try, so a failed request still gets one reply with its Ticket.
            await reply(_codec.Encode(answer)).ConfigureAwait(false);
        }

        private class RequestWrapper : IRequestWrapper
        {
            private readonly IDataCodec<T> _codec;
            private readonly T _payload;

            public RequestWrapper(IDataCodec<T> codec, T payload)
            {
                _codec = codec;
                _payload = payload;
            }

            /// <summary>
            /// Decoding waits until the handler asks, so only the handler names the request type.
            /// </summary>
            public TRequest UnwrapRequest<TRequest>() => _codec.Decode<TRequest>(_payload);
        }
    }

    /// <summary>
    /// Knows the handler of each kind of request (by <see cref="IRequestHandler{TRequestEnum}.RequestHandled"/>);
    /// the handlers are made on the first request.
    /// </summary>
    public class RequestRouterService<TRequestEnum> : IRequestRouter
    {
        private readonly Lazy<Dictionary<long, IRequestHandler<TRequestEnum>>> _handlers;

        public RequestRouterService(Lazy<IEnumerable<IRequestHandler<TRequestEnum>>> handlers)
        {
            // Keys are the numeric values of RequestHandled: a handler whose enum member has value
            // 3 serves request 3. Two handlers with the same value make ToDictionary throw on the
            // first route, and the Lazy rethrows that on later routes.
            _handlers = new Lazy<Dictionary<long, IRequestHandler<TRequestEnum>>>(() => handlers.Value.ToDictionary(h => Convert.ToInt64(h.RequestHandled)));
        }

        public Task RouteAsync(long request, IRequestWrapper wrappedRequest, Func<IResponse, Task> sendResponse)
        {
            if (!_handlers.Value.TryGetValue(request, out var handler))
                throw new NotSupportedException($"No handler takes the request {Enum.ToObject(typeof(TRequestEnum), request)}.");
            return handler.HandleWrappedRequestAsync(wrappedRequest, sendResponse);
        }
    }
}

namespace DRAROLIO.Communication.Exchange.MessagePack
{
    /// <summary>
    /// Messages as LZ4-compressed MessagePack, contractless: the node system's codec.
    /// </summary>
    public class LZ4MessagePackDataCodec : global::CYRIRIO.Systems.Nodes.Services.MessagePack_ByteArrayDataCodec
    {
    }
}
