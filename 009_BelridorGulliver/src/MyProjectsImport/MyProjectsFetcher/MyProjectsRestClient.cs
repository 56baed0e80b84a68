/*
 * Process-wide client for the project web service, where Instance lazily creates one shared
 * object. GetAsync prefixes a relative URI with the configured base URL and sends it with
 * authorization and subscription headers. The call runs through
 * AccessTokenRefresher.RefreshTokenHelperAsync. The underlying HttpClientProvider is created on
 * first use with a timeout read from app settings, and the base URL must be configured by then.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    [BelridorLogging]
    public class MyProjectsRestClient
    {
        /// <summary>
        /// Created on the first read of Instance. The second null check inside the lock stops a
        /// thread that waited for the lock from creating another instance.
        /// </summary>
        private static MyProjectsRestClient instance;
        private static readonly object syncObject = new object();
        /// <summary>
        /// Bound to UserManager.Instance when the client is constructed.
        /// </summary>
        private readonly AccessTokenRefresher tokenRefresher = new AccessTokenRefresher(UserManager.Instance);
        /// <summary>
        /// Stays null until GetRestClient first runs, then is reused for every request.
        /// </summary>
        private HttpClientProvider httpClient;
        /// <summary>
        /// App setting that holds the request timeout; when it is absent it is written with the
        /// default value.
        /// </summary>
        private const string myProjectsRequestDefaultTimeoutKey = "MyProjectImportRequestTimeout";

        /* If this is not set in our local configuration file, then the default is used */
        private const int myProjectRequestDefaultTimeout = 40;

        private static ILogger<MyProjectsRestClient> Log => BelridorLogging<MyProjectsRestClient>.Log;

        public static MyProjectsRestClient Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new MyProjectsRestClient();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overload that builds fresh headers from the current security token for this call only.
        /// </summary>
        public async Task<T> GetAsync<T>(string uri, CancellationToken token)
        {
            return await GetAsync<T>(uri, CreateRequestHeaders(), token);
        }

        /// <summary>
        /// GetRestClient runs before the local function is defined, so a missing base URL throws
        /// before any request is sent. The local function is handed to the token refresher, which
        /// decides when to call it.
        /// </summary>
        public async Task<T> GetAsync<T>(string uri, IDictionary<string, string> requestHeaders, CancellationToken token)
        {
            var restClient = GetRestClient();
            async Task<T> ActionToTryAsync()
            {
                var currentHeaders = requestHeaders == null ? null : new Dictionary<string, string>(requestHeaders);
                if (currentHeaders != null && currentHeaders.ContainsKey("Authorization"))
                {
                    currentHeaders["Authorization"] = UserManager.Instance.SecurityToken;
                }
                return await restClient.GetAsync<T>(
                    ApiConstants.ScopeOfWorkApiBaseUrl + uri,
                    currentHeaders,
                    token
                );
            }
            return await tokenRefresher.RefreshTokenHelperAsync(ActionToTryAsync);
        }

        private HttpClientProvider GetRestClient()
        {
            if (httpClient == null)
            {
                // Checked only while no client exists; once the client is created it is reused
                // without checking the URL again.
                if (ApiConstants.ScopeOfWorkApiBaseUrl == null)
                {
                    var exception = new BelridorException("ScopeOfWorkApiBaseUrl is missing in config file.");
                    Log.LogError(exception);
                    throw exception;
                }

                // The timeout is read once here, so later changes to the setting do not reach this
                // cached client.
                httpClient = new HttpClientProvider(FetchRequestTimeoutValue());
            }

            return httpClient;
        }
      
        /* If the key is not there in configuration file, use the default value 40s */
        private static int FetchRequestTimeoutValue()
        {
            // Example: a missing or empty setting writes "40" back to the settings and returns 40,
            // and a setting of "60" returns 60. A non-numeric value makes int.Parse throw
            // FormatException.
            var requestTimeOutString = ((IConfigurationBase)GulliverConfiguration.Instance).GetAppSettingKeyValue(myProjectsRequestDefaultTimeoutKey);
            int requestTimeOut = myProjectRequestDefaultTimeout;

            if (string.IsNullOrEmpty(requestTimeOutString))
            {
                ((IConfigurationBase)GulliverConfiguration.Instance).UpdateAppSettingKeyValuePair(myProjectsRequestDefaultTimeoutKey, myProjectRequestDefaultTimeout.ToString());
            }
            else
            {
                requestTimeOut = int.Parse(requestTimeOutString);
            }

            return requestTimeOut;
        }

        /// <summary>
        /// Reads the token at call time, so headers built earlier keep the token they were built
        /// with. Fetch builds one header set per request object.
        /// </summary>
        public IDictionary<string, string> CreateRequestHeaders()
        {
            string tokenString = UserManager.Instance.SecurityToken;
            var requestHeaders = new Dictionary<string, string>
            {
                { "Authorization", tokenString },                //Header required by LCI API
                { "Ocp-Apim-Subscription-Key", ApiConstants.OcpApimSubscriptionToken } //Header required by Belridor Azure API Management
            };
            return requestHeaders;
        }
    }
}
