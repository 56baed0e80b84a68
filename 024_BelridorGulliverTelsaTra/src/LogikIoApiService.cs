/*
 * Drives an external product configurator through four calls: start a configuration, read one,
 * update it and save it. Start POSTs to the bare base URL. The other three address
 * ApiConstants.LogikIoBaseUrl + "/" + configurationId through BuildPath, with update and save
 * differing only in the save query flag. Every request sets Origin to "localhost", and all except
 * the read ask for the v2 response format. Headers are built before the delegate passed to
 * tokenRefresher.RefreshTokenHelperAsync; each run of that delegate sets the current token in
 * the same dictionary, so a run after a token refresh sends the new token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Microsoft.AspNetCore.WebUtilities;

namespace Belridor.Gulliver.TelsaTra
{
    public class LogikIoApiService : APIServiceBase, ILogikIoApiService
    {
        public LogikIoApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        /// <inheritdoc cref="ILogikIoApiService.GetConfiguration" />
        public async Task<LogikIoConfigResponseV2Dto> GetConfiguration(string configurationId, CancellationToken cancellationToken)
        {
            // An empty query dictionary leaves the path unchanged, so the URL is just the base
            // plus "/" plus the ID.
            var requestUrl = BuildPath(configurationId, []);

            var requestHeaders = GetRequestHeaders();
            // The indexer overwrites any Origin value from the base headers instead of throwing
            // the way Add would.
            requestHeaders["Origin"] = "localhost";

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.GetAsync<LogikIoConfigResponseV2Dto>(requestUrl, WithCurrentToken(requestHeaders), cancellationToken)
            );
        }

        /// <inheritdoc cref="ILogikIoApiService.StartConfiguration" />
        public async Task<LogikIoConfigResponseV2Dto> StartConfiguration(LogikIoStartConfigV2RequestDto requestContent, CancellationToken cancellationToken)
        {
            var requestHeaders = GetRequestHeaders();
            requestHeaders["Origin"] = "localhost";
            requestHeaders["Accept"] = "application/vnd.logik.cfg-v2+json"; //if not provided, Accept header defaults to application/vnd.logik.cfg-v1+json

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PostAsync<LogikIoStartConfigV2RequestDto, LogikIoConfigResponseV2Dto>(ApiConstants.LogikIoBaseUrl, requestContent, "application/vnd.logik.cfg-v2+json", WithCurrentToken(requestHeaders), cancellationToken)
            );
        }

        ///<inheritdoc cref="ILogikIoApiService.SaveConfiguration" />
        public async Task<LogikIoConfigResponseV2Dto> SaveConfiguration(string configurationId, LogikIoUpdateOrSaveConfigRequestDto requestContent, CancellationToken cancellationToken)
        {
            Dictionary<string, string> queryParams = new()
            {
                ["save"] = "true"
            };
            // For an ID such as "abc", the URL becomes LogikIoBaseUrl + "/abc?save=true".
            var requestUrl = BuildPath(configurationId, queryParams);

            var requestHeaders = GetRequestHeaders();
            requestHeaders["Origin"] = "localhost";
            requestHeaders["Accept"] = "application/vnd.logik.cfg-v2+json"; //if not provided, Accept header defaults to application/vnd.logik.cfg-v1+json

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PatchAsync<LogikIoUpdateOrSaveConfigRequestDto, LogikIoConfigResponseV2Dto>(requestUrl, requestContent, WithCurrentToken(requestHeaders), cancellationToken)
            );
        }

        ///<inheritdoc cref="ILogikIoApiService.UpdateConfiguration" />
        public async Task<LogikIoConfigResponseV2Dto> UpdateConfiguration(string configurationId, LogikIoUpdateOrSaveConfigRequestDto requestContent, CancellationToken cancellationToken)
        {
            Dictionary<string, string> queryParams = new()
            {
                ["save"] = "false"
            };
            // Same URL as SaveConfiguration except for save=false. For "abc" it is LogikIoBaseUrl
            // + "/abc?save=false".
            var requestUrl = BuildPath(configurationId, queryParams);

            var requestHeaders = GetRequestHeaders();
            requestHeaders["Origin"] = "localhost";
            requestHeaders["Accept"] = "application/vnd.logik.cfg-v2+json"; //if not provided, Accept header defaults to application/vnd.logik.cfg-v1+json

            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PatchAsync<LogikIoUpdateOrSaveConfigRequestDto, LogikIoConfigResponseV2Dto>(requestUrl, requestContent, WithCurrentToken(requestHeaders), cancellationToken)
            );
        }

        private IDictionary<string, string> WithCurrentToken(IDictionary<string, string> requestHeaders)
        {
            requestHeaders["Authorization"] = AuthorizationTokenHelper.FormatBearerToken(SecurityToken);
            return requestHeaders;
        }

        /// <summary>
        /// Function to build the complete API path with query parameters
        /// </summary>
        private string BuildPath(string configurationId, Dictionary<string, string> queryParams)
        {
            // configurationId is joined into the path without escaping. Only the query keys and
            // values are URL-encoded, by QueryHelpers.AddQueryString.
            var path = ApiConstants.LogikIoBaseUrl + "/" + configurationId;
            return QueryHelpers.AddQueryString(path, queryParams);
        }
    }
}
