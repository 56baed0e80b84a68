/*
 * Supplies shared helpers for on-premises API requests: a header map that carries the configured
 * API key, and a builder that appends optional paging parameters to a URL.
 */
using System.Collections.Generic;
using System.Net.Http;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.OnPremSupport.UrlProvider;

namespace Belridor.PCDesigner.OnPremSupport
{
    public class OnPremApiServiceBase
    {
        private const string ApiKeyHeaderName = "X-API-KEY";
        protected OnPremApiServiceBase() { }

        protected IDictionary<string, string> GetRequestHeaders()
        {
            // The URL provider is resolved again on every call, so each new header map holds the
            // key the provider returns at that moment.
            var apiKey = OnPremSupportContainer.GetService<IOnPremUrlProvider>().GetApiKey();
            return new Dictionary<string, string>
                {
                    { ApiKeyHeaderName, apiKey }
                };
        }

        /// <summary>
        /// Blank arguments are skipped, and a trailing ampersand is trimmed when no page size
        /// follows. For example, token abc alone gives url?continuation_token=abc, adding page size
        /// 50 gives url?continuation_token=abc&amp;page_size=50, and with neither the url comes
        /// back unchanged.
        /// </summary>
        protected static string FormUrlWithQueryParameters(string url, string continuationToken, string pageSize)
        {
            string queryParams = null;

            if (!string.IsNullOrWhiteSpace(continuationToken))
            {
                queryParams += "continuation_token=" + System.Uri.EscapeDataString(continuationToken) + "&";
            }

            if (!string.IsNullOrWhiteSpace(pageSize))
            {
                queryParams += "page_size=" + pageSize;
            }
            else
            {
                queryParams = queryParams?.Remove(queryParams.Length - 1, 1);
            }

            if (!string.IsNullOrEmpty(queryParams))
                url += "?" + queryParams;

            return url;
        }
    }
}
