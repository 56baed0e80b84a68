/*
 * Calls the quoting service under the quoting base URL. It can create a quote from a design
 * option, check whether the user may create quotes, list the quote currencies, and fetch the link
 * for managing quotes. Every request is built inside a delegate passed to
 * tokenRefresher.RefreshTokenHelperAsync. The headers come from the GetRequestHeaders override,
 * which adds the current UI culture on top of the base headers. Only quote creation sends a body,
 * through the compressed POST helper; the other three calls are GETs.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Microsoft.Extensions.Logging;
using CreateQuoteResponse = Belridor.Gulliver.TelsaTra.Dto.Quote.CreateQuoteResponse;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// The class is public but its constructor is internal, so instances are only created from
    /// inside this assembly or from assemblies it grants internal access to.
    /// </summary>
    [BelridorLogging]
    public class MuleSoftRlmApiService : APIServiceBase, ICloudQuotingApiService
    {
        internal const string RelativePathForCreatingQuoteRequest = "/api/v2/quote";

        internal const string RelativePathForCheckingQuoteAccess = "/api/v2/quote-access";

        /// <summary>
        /// Currencies are read from version 1 of the path, while the other three endpoints use
        /// version 2.
        /// </summary>
        internal const string RelativePathForGettingQuoteCurrencies = "/api/v1/quote-currencies";

        internal const string RelativePathForManageQuotesUrl = "/api/v2/manage-quotes-url";

        internal MuleSoftRlmApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        /// <inheritdoc cref="ICloudQuotingApiService.CreateQuote"/>
        public async Task<CreateQuoteResponse> CreateQuote(DesignOptionDto designOptionDto, CancellationToken cancellationToken)
        {
            Log.LogInformation("MuleSoft-API | Creating quote request");
            // GetRequestHeaders runs inside the delegate, so each run of the delegate builds a new
            // header dictionary and reads the culture at that moment.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.PostCompressedAsync<DesignOptionDto, CreateQuoteResponse>(ApiConstants.MuleSoftBaseUrl + RelativePathForCreatingQuoteRequest, designOptionDto, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc cref="ICloudQuotingApiService.ValidateQuoteAccess"/>
        public async Task ValidateQuoteAccess(CancellationToken cancellationToken)
        {
            Log.LogInformation("MuleSoft-API | Validating user access to create quote");
            await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                // The response is read as an HttpResponseMessage and thrown away. A completed call
                // counts as access granted, and callers can only learn of a refusal from what this
                // call throws.
                return restClient.GetAsync<HttpResponseMessage>(ApiConstants.MuleSoftBaseUrl + RelativePathForCheckingQuoteAccess, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc cref="ICloudQuotingApiService.GetManageQuotesUrl"/>
        public async Task<string> GetManageQuotesUrl(CancellationToken cancellationToken)
        {
            Log.LogInformation("MuleSoft-API | Getting Manage Quotes url");
            var manageQuoteUrl = await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.GetAsync<SalesforceCpqManageQuotesUrl>(ApiConstants.MuleSoftBaseUrl + RelativePathForManageQuotesUrl, GetRequestHeaders(), cancellationToken);
            });
            // If the service returns no body and manageQuoteUrl is null, this line throws a
            // NullReferenceException before any URL is returned.
            Log.LogInformation("Manage Quotes url response: {ManageQuotesUrl}", manageQuoteUrl.ManageQuotesUrl);
            return manageQuoteUrl.ManageQuotesUrl;
        }
        /// <inheritdoc cref="ICloudQuotingApiService.GetQuoteCurrencies"/>
        public async Task<QuoteCurrencies> GetQuoteCurrencies(CancellationToken cancellationToken)
        {
            // Unlike the other calls in this class, this one writes no log entry before the
            // request.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
            {
                return restClient.GetAsync<QuoteCurrencies>(ApiConstants.MuleSoftBaseUrl + RelativePathForGettingQuoteCurrencies, GetRequestHeaders(), cancellationToken);
            });
        }

        /// <inheritdoc cref="APIServiceBase.GetRequestHeaders"/>
        protected override IDictionary<string, string> GetRequestHeaders()
        {
            var headers = base.GetRequestHeaders();

            // IDictionary.Add throws ArgumentException if the base headers already contain
            // Accept-Language. The value follows I18NManager.CurrentCulture at the time of each
            // request, not at construction.
            headers.Add("Accept-Language", I18NManager.CurrentCulture.Name);

            return headers;
        }

        /// <summary>
        /// The getter returns BelridorLogging&lt;MuleSoftRlmApiService&gt;.Log again on each access
        /// and keeps no field of its own.
        /// </summary>
        private static ILogger<MuleSoftRlmApiService> Log
        {
            get
            {
                return BelridorLogging<MuleSoftRlmApiService>.Log;
            }
        }
    }
}
