/*
 * Turns a wrapped request into its typed form and passes it to the subclass's async handler. The
 * subclass reports any result through the supplied sendResponse callback.
 */
using Batch.CYRIRIO.Domain.Projections;

using DRAROLIO.Communication.Contracts;
using DRAROLIO.Communication.Contracts.Exchange;
using DRAROLIO.Domain;

using System;

namespace DispatchLayer.Contracts.Services.Generated
{
    public abstract class TypedRequestHandlerBase<TRequest> : ITypedRequestHandler<TRequest>
        where TRequest : IDispatchLayerRequest
    {
        public abstract System.Threading.Tasks.Task HandleRequestAsync(TRequest request, Func<IResponse, System.Threading.Tasks.Task> sendResponse);

        public abstract DispatchLayerRequest RequestHandled { get; }

        public System.Threading.Tasks.Task HandleWrappedRequestAsync(IRequestWrapper wrappedRequest, Func<IResponse, System.Threading.Tasks.Task> sendResponse)
        {
            // UnwrapRequest is given TRequest, so subclasses receive the concrete request type.
            // Nothing here catches exceptions, so an unwrapping failure propagates to whoever
            // awaits this method.
            var req = wrappedRequest.UnwrapRequest<TRequest>();
            return HandleRequestAsync(req, sendResponse);
        }
    }
}
