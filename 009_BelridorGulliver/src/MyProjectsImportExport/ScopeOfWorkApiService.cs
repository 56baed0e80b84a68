/*
 * Sends scope-of-work requests to the cloud service and reads back submission status, line items,
 * areas and solution options. Every call builds its URL from the shared base URL and passes the
 * HTTP request to the token refresher as a delegate. Each request carries the headers built by
 * GetRequestHeaders. Submission and status calls also give the request and response to an optional
 * tracking logger, which is set only by the three-argument constructor.
 */
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.Services.myProjects;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    public class ScopeOfWorkApiService : APIServiceBase, IScopeOfWorkApiService
    {
        /// <summary>
        /// Appended directly after the base URL, so it carries its own leading slash.
        /// </summary>
        internal const string RelativePathForScopeOfWorkSubmission = "/api/scope-of-works";
        /// <summary>
        /// GetSubmissionStatusAsync replaces the {0} with the submission request ID.
        /// </summary>
        internal const string RelativePathForSubmissionStatus = "/api/scope-of-works/submission-status/{0}";

        /// <summary>
        /// Null when the two-argument constructor builds the service, and the logging helpers then
        /// do nothing.
        /// </summary>
        private readonly ITrackingDataLogger dataLogger;

        /// <summary>
        /// Chains to the two-argument constructor first, so the base class is set up before the
        /// logger is stored.
        /// </summary>
        internal ScopeOfWorkApiService(IRestClientProvider restClient, ITrackingDataLogger dataLogger, ITokenRefresher tokenRefresher) : this(restClient, tokenRefresher)
        {
            this.dataLogger = dataLogger;
        }

        internal ScopeOfWorkApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        public async Task<List<UnitItemInstanceDto>> GetLineItemsAsync(string lineItemsHref, CancellationToken cancellationToken)
        {
            // GetRequestHeaders runs inside the delegate, so the headers reflect SecurityToken at
            // the moment the refresher invokes the request, not when this method starts. The href
            // is joined to the base URL with a slash.
            var resultList = await tokenRefresher.RefreshTokenHelperAsync(
                    () => restClient.GetAsync<List<UnitItemInstanceDto>>(
                ApiConstants.ScopeOfWorkApiBaseUrl + "/" + lineItemsHref, GetRequestHeaders(), cancellationToken));
            return resultList;
        }

        public async Task<List<MyProjectExportResponseAreaDto>> GetAreasAsync(string areaHref, CancellationToken cancellationToken)
        {
            var resultList = await tokenRefresher.RefreshTokenHelperAsync(
                () => restClient.GetAsync<List<MyProjectExportResponseAreaDto>>(ApiConstants.ScopeOfWorkApiBaseUrl + "/" + areaHref, GetRequestHeaders(), cancellationToken));
            return resultList;
        }

        public async Task<QuoteSubmissionResponseDto> GetSubmissionStatusAsync(string submissionRequestId, CancellationToken cancellationToken)
        {
            var response = await tokenRefresher.RefreshTokenHelperAsync(
                () => restClient.GetAsync<QuoteSubmissionResponseDto>(ApiConstants.ScopeOfWorkApiBaseUrl +
                    string.Format(RelativePathForSubmissionStatus, submissionRequestId), GetRequestHeaders(), cancellationToken));

            LogResponse(response);
            return response;
        }

        public async Task<QuoteSubmissionResponseDto> SubmitProjectAsync(ScopeOfWorkDto scopeOfWorkDto, CancellationToken cancellationToken)
        {
            // The request is logged before sending and the response after it arrives, so a call
            // that throws never reaches the response log.
            LogRequest(scopeOfWorkDto);
            var response = await tokenRefresher.RefreshTokenHelperAsync(
                () => restClient.PostAsync<ScopeOfWorkDto, QuoteSubmissionResponseDto>(ApiConstants.ScopeOfWorkApiBaseUrl +
                RelativePathForScopeOfWorkSubmission,
                scopeOfWorkDto, GetRequestHeaders(), cancellationToken));
            LogResponse(response);
            return response;
        }

        public async Task<List<SolutionOptionDto>> GetSolutionOptionDetailsAsync(string solutionOptionHref, CancellationToken cancellationToken)
        {
            var resultList = await tokenRefresher.RefreshTokenHelperAsync(
                () => restClient.GetAsync<List<SolutionOptionDto>>(ApiConstants.ScopeOfWorkApiBaseUrl + "/" + solutionOptionHref, GetRequestHeaders(), cancellationToken));
            return resultList;
        }

        protected override IDictionary<string, string> GetRequestHeaders()
        {
            // With a token, sends the token unchanged as the Authorization value together with the
            // subscription key. Without one, it falls back to the base class headers.
            if (SecurityToken != null)
            {
                return new Dictionary<string, string>
                {
                    { "Authorization", SecurityToken},
                    { "Ocp-Apim-Subscription-Key", ApiConstants.OcpApimSubscriptionToken}
                };
            }
            else
            {
                return base.GetRequestHeaders();
            }
        }

        private void LogRequest(object request)
        {
            dataLogger?.LogRequest(request);
        }

        private void LogResponse(object response)
        {
            dataLogger?.LogResponse(response);
        }
    }
}
