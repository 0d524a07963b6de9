using System;
using System.Threading.Tasks;

namespace DRAROLIO.Communication.Contracts.Exchange
{
    /// <summary>
    /// A client proxy of a service: its calls go out as requests through an <see cref="IRequestService"/>.
    /// </summary>
    public interface IConsumerService
    {
    }

    /// <summary>
    /// Settings of one call: how long to wait for its response.
    /// </summary>
    public interface IConsumerServiceInstanceSettings
    {
        TimeSpan? TimeoutRequestAfter { get; }
    }

    public interface IRequesterSettings
    {
        int WaitForResponseTimeoutMS { get; }
    }

    /// <summary>
    /// Sends a typed request to the host and waits for its typed response.
    /// </summary>
    public interface IRequestService
    {
        Task<TResponse> SendRequestAsync<TRequest, TResponse>(TRequest request, IConsumerServiceInstanceSettings requestSettings, string caller)
            where TRequest : IRequest, ITicketedComm
            where TResponse : IResponse;
    }

    public interface IRequest
    {
    }

    /// <summary>
    /// A request that names its kind, the value its handler is found by.
    /// </summary>
    public interface IRequest<TRequestEnum> : IRequest
    {
        TRequestEnum Request { get; set; }
    }

    /// <summary>
    /// A message that carries the ticket its response answers to.
    /// </summary>
    public interface ITicketedComm
    {
        Guid Ticket { get; set; }
    }

    public interface IResponse
    {
        Guid Ticket { get; set; }
    }

    /// <summary>
    /// A request as it came in; unwrapped into its type by the handler that takes it.
    /// </summary>
    public interface IRequestWrapper
    {
        T UnwrapRequest<T>();
    }

    public interface IRequestHandler
    {
    }

    public interface IRequestHandler<TRequestEnum> : IRequestHandler
    {
        TRequestEnum RequestHandled { get; }
        Task HandleWrappedRequestAsync(IRequestWrapper wrappedRequest, Func<IResponse, Task> sendResponse);
    }

    /// <summary>
    /// Hands a request, by the value of its kind, to the handler that takes it.
    /// </summary>
    public interface IRequestRouter
    {
        Task RouteAsync(long request, IRequestWrapper wrappedRequest, Func<IResponse, Task> sendResponse);
    }
}
