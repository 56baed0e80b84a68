/*
 * Calls a cloud quoting API for four tasks: creating a quote from a design option, checking that
 * the user may quote, and fetching the manage-quotes URL and the quote currencies. All calls
 * target paths under the MuleSoft base URL and go through the token refresher. They also use this
 * class's header override, which adds the current culture as Accept-Language.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public class MuleSoftApiService : APIServiceBase, ICloudQuotingApiService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        internal const string RelativePathForCreatingQuoteRequest = "/api/v1/quote";
        internal const string RelativePathForCheckingQuoteAccess = "/api/v1/quote-access";
        internal const string RelativePathForGettingQuoteCurrencies = "/api/v1/quote-currencies";
        internal const string RelativePathForManageQuotesUrl = "/api/v1/manage-quotes-url";

        internal MuleSoftApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
                                        : base(restClient, tokenRefresher)
        {
        }

        public async Task<CreateQuoteResponse> CreateQuote(DesignOptionDto designOptionDto, CancellationToken cancellationToken)
        {
            Log.LogInformation($"MuleSoft-API | Creating quote request");

            // The design option is sent with the compressed POST, and the parsed quote response is
            // returned.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                        restClient.PostCompressedAsync<DesignOptionDto, CreateQuoteResponse>(ApiConstants.MuleSoftBaseUrl + RelativePathForCreatingQuoteRequest,
                        designOptionDto,
                        GetRequestHeaders(),
                        cancellationToken));
        }

        public async Task ValidateQuoteAccess(CancellationToken cancellationToken)
        {
            Log.LogInformation("MuleSoft-API | Validating user access to create quote");

            // The response is discarded. The method returns nothing on success and otherwise ends
            // with whatever the refresher or REST client raise.
            await tokenRefresher.RefreshTokenHelperAsync(() =>
                        restClient.GetAsync<HttpResponseMessage>(ApiConstants.MuleSoftBaseUrl + RelativePathForCheckingQuoteAccess,
                        GetRequestHeaders(),
                        cancellationToken));
        }

        public async Task<string> GetManageQuotesUrl(CancellationToken cancellationToken)
        {
            Log.LogInformation("MuleSoft-API | Getting Manage Quotes url");

            var manageQuotesUrlReponse = await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.GetAsync<SalesforceCpqManageQuotesUrl>(
                    ApiConstants.MuleSoftBaseUrl + RelativePathForManageQuotesUrl,
                    GetRequestHeaders(),
                    cancellationToken));

            // ManageQuotesUrl is read directly, so a null response would throw here before
            // anything is returned.
            Log.LogInformation("Manage Quotes url response: {ManageQuotesUrl}", manageQuotesUrlReponse.ManageQuotesUrl);

            return manageQuotesUrlReponse.ManageQuotesUrl;
        }

        public async Task<QuoteCurrencies> GetQuoteCurrencies(CancellationToken cancellationToken)
        {
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.GetAsync<QuoteCurrencies>(ApiConstants.MuleSoftBaseUrl + RelativePathForGettingQuoteCurrencies,
                GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Runs inside each request lambda, so the culture is read when the request is sent. A
        /// current culture of de-DE yields Accept-Language: de-DE. Because Add is used, the base
        /// headers must not already contain that key.
        /// </summary>
        protected override IDictionary<string, string> GetRequestHeaders()
        {
            var headers = base.GetRequestHeaders();
            headers.Add("Accept-Language", I18NManager.CurrentCulture.Name);
            return headers;
        }
    }
}
