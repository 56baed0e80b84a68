/*
 * Handles queued debounce requests one at a time. Each call to ProcessNextRequest takes on the
 * next request and returns a Task that completes when that work is done.
 */
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    /// <summary>
    /// Interface to process objects of type <typeparamref name="TRequest"/>
    /// </summary>
    /// <typeparam name="TRequest">Request type for debouncer manager.</typeparam>
    /// <typeparam name="TResponse">Response type for debouncer manager.</typeparam>
    public interface IDebouncerRequestProcessor<TRequest, TResponse>
        where TRequest : IRequest where TResponse : IResponse
    {
        Task ProcessNextRequest();
    }
}
