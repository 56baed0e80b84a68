/*
 * Contract for calling REST services whose root is exposed as BaseAddress. Every request method is
 * generic in the response type and returns a Task of it, so turning the reply body into TResponse
 * is the implementation's job. Each call takes a CancellationToken, and most verbs have overloads
 * with and without a request body and extra headers. DownLoadFileAsync returns a plain Task and
 * takes the temporary file name after the token.
 */
namespace Belridor.Gulliver.Infrastructure
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Generic interface to communicate with REST APIs.
    /// </summary>
    public interface IRestClientProvider
    {
        /// <summary>
        /// Gets the baseAddress of the REST service/ website.
        /// </summary>
        System.Uri BaseAddress { get; }

        /// <summary>
        /// Perfoms GET.
        /// </summary>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> GetAsync<TResponse>(string uri, CancellationToken cancellationToken);

        /// <summary>
        /// Perfoms GET.
        /// </summary>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="requestHeaders">Headers for the request.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> GetAsync<TResponse>(string uri, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken = default);

        /// <summary>
        /// Perfoms POST.
        /// </summary>
        /// <typeparam name="TRequest">Request type.</typeparam>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="requestContent">Object of request type.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> PostAsync<TRequest, TResponse>(string uri, TRequest requestContent, CancellationToken cancellationToken = default);

        /// <summary>
        /// Perfoms POST.
        /// </summary>
        /// <typeparam name="TRequest">Request type.</typeparam>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="requestContent">Object of request type.</param>
        /// <param name="requestHeaders">Headers for the request.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> PostAsync<TRequest, TResponse>(string uri, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken = default);

        /// <summary>
        /// Perfoms POST.
        /// </summary>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="nameValueCollection">Request form.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> PostAsync<TResponse>(string uri, IEnumerable<KeyValuePair<string, string>> nameValueCollection, CancellationToken cancellationToken);

        /// <summary>
        /// PUT without a request body: only the uri, the headers and the token are sent, unlike the
        /// PutAsync&lt;TRequest, TResponse&gt; overload below. TResponse cannot be inferred from
        /// the arguments, so callers write it explicitly, as in PutAsync&lt;string&gt;(uri,
        /// headers, token). Type arguments also choose the POST overload: with a single type
        /// argument, PostAsync&lt;T&gt;(uri, dictionary, token) binds to the form-field overload,
        /// because a Dictionary&lt;string, string&gt; is an IEnumerable of key-value pairs.
        /// </summary>
        Task<TResponse> PutAsync<TResponse>(string uri, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken);

        /// <summary>
        /// Perfoms PUT.
        /// </summary>
        /// <typeparam name="TRequest">Request type.</typeparam>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="requestContent">Object of request type.</param>
        /// <param name="requestHeaders">Headers for the request.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> PutAsync<TRequest, TResponse>(string uri, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken);

        /// <summary>
        /// Perfoms DELETE.
        /// </summary>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="requestHeaders">Headers for the request.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> DeleteAsync<TResponse>(string uri, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken);

        /// <summary>
        /// Perfoms DELETE.
        /// </summary>
        /// <typeparam name="TRequest">Request type.</typeparam>
        /// <typeparam name="TResponse">Response type.</typeparam>
        /// <param name="uri">REST api.</param>
        /// <param name="requestContent">Object of request type.</param>
        /// <param name="requestHeaders">Headers for the request.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task<TResponse> DeleteAsync<TRequest, TResponse>(string uri, TRequest requestContent, IDictionary<string, string> requestHeaders, CancellationToken cancellationToken);

        /// <summary>
        /// Perfoms DownLoadFileAsync.
        /// </summary>
        /// <param name="uri">REST api.</param>
        /// <param name="cancellationToken">Flag to control cancellation of the request.</param>
        /// <returns>Response.</returns>
        Task DownLoadFileAsync(string uri, CancellationToken cancellationToken, string tempFileName);
    }
}
