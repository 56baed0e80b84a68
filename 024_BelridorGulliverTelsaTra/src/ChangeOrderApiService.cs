/*
 * Talks to the change-order API. It looks up quote revisions by opportunity or by project, and it
 * starts and checks difference requests and quote requests. Each lookup is a GET and each start is
 * a POST to a path under the change-orders base URL, all wrapped in the token refresher with
 * headers built inside the lambda. Each create call returns the same status DTO type as its
 * matching status call, which takes the request id as a Guid.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    internal class ChangeOrderApiService : APIServiceBase, IChangeOrderApiService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Both revision paths call the same endpoint, filtered by either opportunityId or
        /// projectId. The id goes into the query string through Format exactly as given.
        /// </summary>
        private const string RelativePathForFetchingOpportunitiesUsingOpportunityId = "/revisions?opportunityId={0}";
        private const string RelativePathForFetchingOpportunitiesUsingProjectId = "/revisions?projectId={0}";
        private const string RelativePathForCreatingDifferenceRequest = "/diff/request";
        /// <summary>
        /// Difference and quote requests each have a create path and, under it, a fetch-by-id path.
        /// </summary>
        private const string RelativePathForFetchingDifferenceRequest = "/diff/request/{0}";
        private const string RelativePathForCreatingQuoteRequest = "/quote/request";
        private const string RelativePathForFetchingQuoteRequest = "/quote/request/{0}";

        internal ChangeOrderApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
            : base(restClient, tokenRefresher)
        {
        }

        /// <summary>
        /// Fetch Some of the revisions for an opportunity.
        /// </summary>
        /// <param name="opportunityId">Opportunity Id</param>
        public async Task<RevisionsSearchResult> GetRevisionsByOpportunityIdAsync(string opportunityId, CancellationToken cancellationToken)
        {
            Log.LogInformation("Fetching Revisions for {OpportunityId}", opportunityId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
             restClient.GetAsync<RevisionsSearchResult>(ApiConstants.ChangeOrdersApiBaseUrl +
              UtilityFuntions.Format(RelativePathForFetchingOpportunitiesUsingOpportunityId, opportunityId), GetRequestHeaders(), cancellationToken));
        }

        /// <summary>
        /// Fetch Some of the revisions for a project.
        /// </summary>
        /// <param name="projectId">Project Id</param>
        public async Task<RevisionsSearchResult> GetRevisionsByProjectIdAsync(string projectId, CancellationToken cancellationToken)
        {
            Log.LogInformation("Fetching Revisions for {ProjectId}", projectId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
             restClient.GetAsync<RevisionsSearchResult>(ApiConstants.ChangeOrdersApiBaseUrl +
              UtilityFuntions.Format(RelativePathForFetchingOpportunitiesUsingProjectId, projectId), GetRequestHeaders(), cancellationToken));
        }

        public async Task<DifferenceRequestStatusDto> CreateDifferenceRequestAsync(DifferenceRequestDto differenceRequest, CancellationToken cancellationToken)
        {
            // Builds a readable list of change-order revision ids, used only in the log. A null
            // list gives an empty string, and ids 101 and 102 give "101, 102". TargetQuoteRevision
            // itself is dereferenced, so it must not be null.
            string corRids = differenceRequest.TargetQuoteRevision.ChangeOrderRevisionIds != null
                        ? string.Join(", ", differenceRequest.TargetQuoteRevision.ChangeOrderRevisionIds) : string.Empty;
            Log.LogInformation("Creating Difference Request for RID: {TargetRevisionRid}, RevisionType: {RevisionType}, COR_RIDs: {CorRids}, OpportunityId: {OpportunityId}",
                differenceRequest.TargetQuoteRevision.RevisionRID,
                differenceRequest.TargetQuoteRevision.RevisionType,
                corRids,
                differenceRequest.OpportunityId);
            // Difference requests go through the compressed POST, while the quote request below
            // uses the plain POST.
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
                restClient.PostCompressedAsync<DifferenceRequestDto, DifferenceRequestStatusDto>(ApiConstants.ChangeOrdersApiBaseUrl +
                                                        RelativePathForCreatingDifferenceRequest, differenceRequest, GetRequestHeaders(), cancellationToken));
        }

        public async Task<DifferenceRequestStatusDto> GetDifferenceRequestStatusAsync(Guid requestId, CancellationToken cancellationToken)
        {
            Log.LogInformation("Fetching Difference Request for RequestId: {RequestId}", requestId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
             restClient.GetAsync<DifferenceRequestStatusDto>(ApiConstants.ChangeOrdersApiBaseUrl +
                                                            UtilityFuntions.Format(RelativePathForFetchingDifferenceRequest, requestId), GetRequestHeaders(), cancellationToken));
        }

        public async Task<QuoteRequestStatusDto> CreateQuoteRequestAsync(QuoteRequestDto quoteRequestDto, CancellationToken cancellationToken)
        {
            // Only the design option and opportunity ids are logged, not the request body.
            Log.LogInformation("Creating Quote Request for DesignOptionId: {DesignOptionId}, OpportunityId: {OpportunityId}",
                quoteRequestDto.DesignOptionId, quoteRequestDto.OpportunityId);
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
             restClient.PostAsync<QuoteRequestDto, QuoteRequestStatusDto>(ApiConstants.ChangeOrdersApiBaseUrl +
                                                        RelativePathForCreatingQuoteRequest, quoteRequestDto, GetRequestHeaders(), cancellationToken));
        }

        public async Task<QuoteRequestStatusDto> GetQuoteRequestStatusAsync(Guid requestId, CancellationToken cancellationToken)
        {
            Log.LogInformation("Fetching Quote Request for RequestId: {RequestId}", requestId); 
            return await tokenRefresher.RefreshTokenHelperAsync(() =>
             restClient.GetAsync<QuoteRequestStatusDto>(ApiConstants.ChangeOrdersApiBaseUrl +
                                                            UtilityFuntions.Format(RelativePathForFetchingQuoteRequest, requestId), GetRequestHeaders(), cancellationToken));
        }
    }
}
