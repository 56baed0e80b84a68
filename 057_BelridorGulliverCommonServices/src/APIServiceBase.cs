/*
 * Base for service classes that call a REST client with a bearer token. The constructor rejects a
 * missing token source or a blank token. Derived classes then build per-request headers from the
 * current token and a fresh request ID, and append an optional continuation token to URLs.
 */
namespace Belridor.Gulliver.CommonServices
{
    using System;
    using System.Collections.Generic;
    using Belridor.Gulliver.CommonServices.Helpers;
    using Belridor.Gulliver.CommonServices.TokenRefresher;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;

    [BelridorLogging]
    public class APIServiceBase
    {
        protected readonly IRestClientProvider restClient;
        protected readonly ITokenRefresher tokenRefresher;

        protected APIServiceBase(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
        {
            this.tokenRefresher = tokenRefresher ?? throw new ArgumentNullException(nameof(tokenRefresher));
            // The token is checked once here, but the properties and headers below read it again
            // on every call, so a refreshed token is picked up without rebuilding the service.
            if (string.IsNullOrWhiteSpace(tokenRefresher.GetUserToken()))
            {
                throw new ArgumentNullException($"{nameof(tokenRefresher)}.{nameof(tokenRefresher.GetUserToken)}()");
            }

            this.restClient = restClient;
        }

        protected string SecurityToken => tokenRefresher.GetUserToken();

        /// <summary>
        /// Each call makes a new GUID, so two requests built from separate calls never share an
        /// X-Request-ID.
        /// </summary>
        protected virtual IDictionary<string, string> GetRequestHeaders()
        {
            var requestId = Guid.NewGuid().ToString();
            var className = this.GetType().Name;

            Log.LogInformation("APIServiceBase | Request ID generated: {RequestId} | Service: {ClassName}", requestId, className);
            return new Dictionary<string, string>
            {
                { "Authorization", AuthorizationTokenHelper.FormatBearerToken(this.tokenRefresher.GetUserToken()) },
                { "X-Request-ID", requestId }
            };
        }

        /// <summary>
        /// The token is URL-encoded and inserted after a '?'. For example, "items" with "abc" gives
        /// "items?continuationToken=abc", and a blank or null token returns the URL unchanged.
        /// </summary>
        protected virtual string FormUrlWithQueryParameters(string url, string continuationToken)
        {
            if (!string.IsNullOrWhiteSpace(continuationToken))
            {
                url = $"{url}?continuationToken={Uri.EscapeDataString(continuationToken)}";
            }

            return url;
        }

        static ILogger<APIServiceBase> Log => BelridorLogging<APIServiceBase>.Log;
    }
}
