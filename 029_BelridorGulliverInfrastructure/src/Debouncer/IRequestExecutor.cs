/*
 * Sends the request for a key asynchronously, cancellable through the token, then handles the
 * returned response for that same key.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.Infrastructure.Debouncer
{
    public interface IRequestExecutor<TRequest, TResponse>
       where TRequest : IRequest where TResponse : IResponse
    {
        Task<TResponse> SendRequestAsync(DebouncerKey key, CancellationToken cancellationToken);

        void ProcessResponse(TResponse response, DebouncerKey key);
    }
}
