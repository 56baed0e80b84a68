/*
 * Contract for a disposable REST client that sends GET, POST, PUT, PATCH, merge-patch and DELETE
 * calls to an href, with optional extra headers and a cancellation token. Results are typed as
 * nullable TResponse, so callers must handle null. POST and PUT also have compressed variants.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.CommonServices
{
    public interface IRestClientProvider: IDisposable
    {
        Task<TResponse?> GetAsync<TResponse>(string href, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> PostCompressedAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        /// <summary>
        /// This is the only overload that lets the caller choose the content type, for example
        /// ApiConstants.LogikIoV2ContentType.
        /// </summary>
        Task<TResponse?> PostAsync<TRequest, TResponse>(string href, TRequest requestContent, string contentType, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> PostAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        /// <summary>
        /// This POST takes no request content.
        /// </summary>
        Task<TResponse?> PostAsync<TResponse>(string href, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> PutAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> PutCompressedAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> PatchAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> DeleteAsync<TResponse>(string href, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
        Task<TResponse?> MergePatchAsync<TRequest, TResponse>(string href, TRequest requestContent, IDictionary<string, string>? requestHeaders, CancellationToken cancellationToken);
    }
}
