/*
 * Fetches quote revisions from the cloud change-order API and converts them into the
 * OqtQuoteProjectData tree of opportunities and revisions. Both public methods go through
 * GetQuoteRevisions, which picks the project or opportunity endpoint, and then map the result
 * differently: GetRevisionsAsync keeps every revision of every opportunity, while GetBlanketAsync
 * keeps only the blanket revision of each. Errors are logged through the shared static logger and
 * rethrown unchanged. An empty search result becomes a localized ServiceRequestFailureException
 * when the service reports a recognised reason.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.ChangeOrderDataService
{
    /// <summary>
    /// Service Implementation for Change Order Data Service
    /// </summary>
    [BelridorLogging]
    public class ChangeOrderDataService : IChangeOrderDataService
    {
        /// <summary>
        /// Returns null when the search finds no opportunities and the service gives no recognised
        /// reason, so callers must handle a null result.
        /// </summary>
        public async Task<OqtQuoteProjectData> GetRevisionsAsync(string opportunityOrProjectId, CancellationToken cancellationToken)
        {
            try
            {
                var revisionsSearchResult = await this.GetQuoteRevisions(opportunityOrProjectId, cancellationToken);
                return this.CreateOqtQuoteProjectData(revisionsSearchResult);

            }
            catch (Exception e)

            {
                Log.LogError(e);
                // throw; rethrows with the original stack trace, after the error has been logged
                // here.
                throw;
            }
        }

        public async Task<OqtQuoteProjectData> GetBlanketAsync(string opportunityOrProjectId, CancellationToken cancellationToken)
        {
            try
            {
                var revisionsSearchResult = await this.GetQuoteRevisions(opportunityOrProjectId, cancellationToken);

                // Unlike GetRevisionsAsync, this path does not inspect the operation response when
                // the result is empty. It returns the project with no opportunities added, instead
                // of throwing or returning null.
                var projectData = new OqtQuoteProjectData(revisionsSearchResult.ProjectId, revisionsSearchResult.ProjectName);
                if (revisionsSearchResult?.Opportunities != null)
                {
                    foreach (var opportunity in revisionsSearchResult.Opportunities)
                    {
                        // FirstOrDefault takes the first blanket revision, so any further blanket
                        // revisions are dropped. When there is no blanket revision, null flows
                        // through CreateOqtQuoteRevisionData and the opportunity is skipped
                        // entirely.
                        var opptyData = this.CreateOqtQuoteRevisionData(opportunity.Revisions.FirstOrDefault(revision => revision.RevisionType == RevisionType.BL));
                        if (opptyData != null)
                        {
                            opptyData.OpportunityId = opportunity.OpportunityId;
                            var opportunityQuoteDetail = new OqtQuoteOpportunityData()
                            {
                                OpportunityId = opportunity.OpportunityId,
                                OpportunityName = opportunity.OpportunityName,
                                QuoteId = opportunity.QuoteId,
                                Revisions = new System.Collections.Generic.List<OqtQuoteRevisionData>() { opptyData }
                            };
                            projectData.Opportunities.Add(opportunityQuoteDetail);
                        }
                    }
                }
                return projectData;

            }
            catch (Exception e)

            {
                Log.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Get Quote revisions
        /// </summary>
        /// <param name="opportunityOrProjectId">The opportunity or project id</param>
        /// <param name="cancellationToken">The cancellation token</param>
        private async Task<RevisionsSearchResult> GetQuoteRevisions(string opportunityOrProjectId, CancellationToken cancellationToken)
        {
            if (!string.IsNullOrEmpty(opportunityOrProjectId))
            {
                var apiClient = TelsaTraContainer.GetChangeOrderApiService();
                // Digits-only ids go to the project endpoint and anything else goes to the
                // opportunity endpoint. For example, "204517" is looked up as a project id, while
                // "A17" is looked up as an opportunity id.
                if (opportunityOrProjectId.All(char.IsDigit))
                {
                    return await apiClient.GetRevisionsByProjectIdAsync(opportunityOrProjectId, cancellationToken);
                }
                else
                {
                    return await apiClient.GetRevisionsByOpportunityIdAsync(opportunityOrProjectId, cancellationToken);
                }
            }
            else
            {
                // Empty strings also land here, so both null and empty ids raise
                // ArgumentNullException before any API client is requested.
                throw new ArgumentNullException("opportunityOrProjectId");
            }
        }

        /// <summary>
        /// Creates the OqtQuoteProjectData instance from revisionsSearchResult.
        /// </summary>
        /// <param name="revisionsSearchResult">The change order search result.</param>
        /// <returns>Returns OqtQuoteProjectData.</returns>
        private OqtQuoteProjectData CreateOqtQuoteProjectData(RevisionsSearchResult revisionsSearchResult)
        {
            OqtQuoteProjectData projectData;
            // An empty result, meaning no opportunities or an empty list, is explained by the
            // first operation response only. NoRevisionsFound and
            // NoQuoteFoundOrItDoesNotBelongToYou become ServiceRequestFailureException with
            // NoDataFound and a localized message. Any other response type, or a missing response,
            // falls through to return null.
            if (revisionsSearchResult?.Opportunities == null || !revisionsSearchResult.Opportunities.Any())
            {
                var response = revisionsSearchResult.InnerResponse;
                var operationResponse = response?.OperationResponse.FirstOrDefault();
                if (operationResponse != null)
                {
                    if (operationResponse.ServiceOperationResponseType == Infrastructure.ServiceOperationResponseType.NoRevisionsFound)
                    {
                        throw new ServiceRequestFailureException(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LAPErrorMessageTNoRevisionsFound), ServiceRequestFailureType.ResourceNotFound);
                    }
                    else if (operationResponse.ServiceOperationResponseType == Infrastructure.ServiceOperationResponseType.NoQuoteFoundOrItDoesNotBelongToYou)
                    {
                        throw new ServiceRequestFailureException(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LAPErrorMessageTNoQuoteFoundOrItDoesNotBelongToYou), ServiceRequestFailureType.ResourceNotFound);
                    }
                }
                return null;
            }

            projectData = new OqtQuoteProjectData(revisionsSearchResult.ProjectId, revisionsSearchResult.ProjectName);

            // Ids are logged through structured message templates, so ProjectId, OpportunityId and
            // RevisionId appear as named fields in the log entries.
            Log.LogInformation("Quote Project ID: {ProjectId}", revisionsSearchResult.ProjectId);
            
            if (revisionsSearchResult.Opportunities != null)
            {
                foreach (var opportunity in revisionsSearchResult.Opportunities)
                {
                     Log.LogInformation("Quote Opportunity ID: {OpportunityId}", opportunity.OpportunityId);
                    // Opportunities whose Revisions is null are left out of the result. An empty
                    // Revisions list still adds the opportunity, with zero revisions.
                    if (opportunity.Revisions != null)
                    {
                        var opportunityQuoteDetail = new OqtQuoteOpportunityData()
                        {
                            OpportunityName = opportunity.OpportunityName,
                            OpportunityId = opportunity.OpportunityId,
                            QuoteId = opportunity.QuoteId,
                            Revisions = new System.Collections.Generic.List<OqtQuoteRevisionData>()
                        };
                        foreach (var lapRevisionDetail in opportunity.Revisions)
                        {
                             Log.LogInformation("Quote Revision ID: {RevisionId}", lapRevisionDetail.RevisionId);
                            var qoteRevisionDetail = this.CreateOqtQuoteRevisionData(lapRevisionDetail);
                            // Each revision records its opportunity id, as GetBlanketAsync also
                            // does, so the link survives when revisions are listed on their own.
                            qoteRevisionDetail.OpportunityId = opportunity.OpportunityId;
                            opportunityQuoteDetail.Revisions.Add(qoteRevisionDetail);
                        }
                        projectData.Opportunities.Add(opportunityQuoteDetail);
                    }
                }
            }
            return projectData;
        }

        /// <summary>
        /// Creates the OqtQuoteRevisionData instance from the revision info.
        /// </summary>
        /// <param name="revisionInfo">The revision info.</param>
        /// <returns>Returns OqtQuoteRevisionData.</returns>
        private OqtQuoteRevisionData CreateOqtQuoteRevisionData(RevisionInfo revisionInfo)
        {
            OqtQuoteRevisionData revisionData = null;
            if (revisionInfo != null)
            {
                // Blanket revisions get DateTime.MinValue as CreatedOn regardless of what the
                // service sends. Every other type reads CreatedOn.Value, which throws
                // InvalidOperationException when that date is missing.
                revisionData = new OqtQuoteRevisionData()
                {
                    RevisionId = revisionInfo.RevisionId,
                    CreatedOn = revisionInfo.RevisionType == RevisionType.BL ? DateTime.MinValue : revisionInfo.CreatedOn.Value,
                    RevisionRID = revisionInfo.RevisionRID,
                    Status = revisionInfo.OrderStatus,
                    RevisionType = revisionInfo.RevisionType,
                    RevisionName = revisionInfo.RevisionName,
                    DesignOptionId = revisionInfo.DesignOptionId
                };
                SetDesignOptionProperties(revisionData, revisionInfo);
            }
            // The result is null only when revisionInfo is null, and GetBlanketAsync relies on
            // that to skip opportunities without a blanket revision.
            return revisionData;
        }

        /// <summary>
        /// Sets the design option properties from the revision info on the revision data instance
        /// </summary>
        /// <param name="oqtQuoteRevisionData">The revision data</param>
        /// <param name="revisionInfo">The revision info</param>
        private void SetDesignOptionProperties(OqtQuoteRevisionData oqtQuoteRevisionData, RevisionInfo revisionInfo)
        {
            // Blanket revisions always get fixed localized name and description texts, ignoring
            // any DesignOption the service sent.
            if (revisionInfo.RevisionType == RevisionType.BL)
            {
                oqtQuoteRevisionData.DesignOptionName = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LAPBlanketRevisionDisplayName);
                oqtQuoteRevisionData.DesignOptionDescription = VisualIdManager.GetManager().GetString(I18NStringKey.LAPTooltipForBlanketRevisionDescription);
            }
            else
            {
                // For other types, a DesignOption supplied by the service wins. Without one,
                // Original and Revision get the localized standard name and no description, and
                // any other type leaves both properties unset.
                if (revisionInfo.DesignOption != null)
                {
                    oqtQuoteRevisionData.DesignOptionName = revisionInfo.DesignOption.Name;
                    oqtQuoteRevisionData.DesignOptionDescription = revisionInfo.DesignOption.Description;
                }
                else if (revisionInfo.RevisionType == RevisionType.N || revisionInfo.RevisionType == RevisionType.A)
                {
                    oqtQuoteRevisionData.DesignOptionName = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LAPStandardDesignOptionDisplayName);
                }
            }
        }

        #region Data Members

        /// <summary>
        /// The property is expression-bodied, so every use reads the shared
        /// BelridorLogging&lt;ChangeOrderDataService&gt;.Log instead of caching it in the instance.
        /// </summary>
        private static ILogger<ChangeOrderDataService> Log => BelridorLogging<ChangeOrderDataService>.Log;

        #endregion
    }
}
