/*
 * Runs one quote upload as a fixed sequence: it reports the bill of materials as prepared, submits
 * a design option request to the cloud, polls it through AsyncRequestPoller and treats a
 * quote-ready stage as success. On success it stores the returned design option on the project,
 * then creates the quote and returns the revision URL with any error responses. On the first
 * failure that needs a new place, it resets the project's local and cloud data but keeps the
 * opportunity id, rebuilds the design option and submits and polls once more. Progress is reported
 * as 1, 25, 50, 75 and 100, and isNewPlaceRequiredHandled is the only state kept between these
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CommonServices;
using ServiceRequestFailureException = Belridor.Gulliver.CommonServices.ServiceRequestFailureException;
using ServiceRequestFailureType = Belridor.Gulliver.CommonServices.ServiceRequestFailureType;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes.QuoteSender;

/// <summary>
/// Each instance keeps per-upload state in oqtErrorResponses, isNewPlaceRequiredHandled and
/// currentProgress, so one upload should run at a time on an instance.
/// </summary>
[BelridorLogging]
internal class DtdtQuoteSender : QuoteSenderBase
{
    #region Constructor

    internal DtdtQuoteSender()
    {
        isNewPlaceRequiredHandled = false;
        currentProgress = 0;
        // OpportunityId is the one property this sender requires; the new-place retry in
        // OnPollingFail takes care to keep it.
        RequiredProperties = new List<string>() { "OpportunityId" };
        // Only the product quantity limit is set; the line item thresholds keep the base default
        // of int.MaxValue.
        ProductsQuantityErrorThreshold = 8500;
        UseAsyncQuoteFlow = false; // Currently we are not Supporting Async mode for DTDT
    }

    #endregion

    #region Public methods

    internal override string Name()
    {
        return "Dtdt Quote Sender";
    }

    internal override async Task<UploadQuoteResult> QuoteUpload(
        UploadQuoteDataParameters quoteDetails,
        DesignOptionDto designOptionDto,
        CancellationToken cancellationToken)
    {
        // If cancellation is already requested, this result is returned with QuoteUrl and
        // ErrorDetails left unset.
        var uploadQuoteResult = new UploadQuoteResult();
        try
        {
            currentProgress = 0;
            // Errors from an earlier upload on the same instance must not be reported again.
            oqtErrorResponses.Clear();
            if (!cancellationToken.IsCancellationRequested)
            {
                RaiseUploadProgressEvent(1);
                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.PreparingBillOfMaterialData, ActivityTaskStatus.Succeeded);

                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.CreatingDesignOptionRequest, ActivityTaskStatus.InProgress);
                // An exception from here or from any later step skips the URL assignment, but the
                // finally block still reports 100 and clears the retry flag before the exception
                // reaches the caller.
                var requestResponse = await ProcessDesignOptionRequest(designOptionDto, cancellationToken);
                RaiseUploadProgressEvent(25);
                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.CreatingDesignOptionRequest, ActivityTaskStatus.Succeeded);

                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UploadingData, ActivityTaskStatus.InProgress);
                Log.LogInformation("Design Option upload request raised successfully. Request Id: {RequestId}. Polling will start now.", requestResponse.RequestId);
                var pollingResult = await new AsyncRequestPoller(RefreshTimeIntervalForDesignOptionRequest)
                    .PollRequestAsync(() => FetchDesignOptionRequestAsync(requestResponse.RequestId, cancellationToken),
                    responseDto => GetDesignOptionRequestPollingStatus(responseDto),
                    cancellationToken);

                // Every failure path in ProcessPollingResponse throws, so the lines after it run
                // only on success, or when a cancellation check further down returns early.
                await ProcessPollingResponse(quoteDetails, pollingResult, cancellationToken);

                uploadQuoteResult.QuoteUrl = GetOQTUrlForProjectRevision();
                uploadQuoteResult.ErrorDetails = oqtErrorResponses;
            }
        }
        finally
        {
            // 100 is reported on success, failure and cancellation alike, so listeners always see
            // the upload end.
            RaiseUploadProgressEvent(100);
            // Cleared so that the next upload may again make its single new-place retry.
            isNewPlaceRequiredHandled = false;
        }

        return uploadQuoteResult;
    }

    public override Task<(bool canUserCreateQuote, string denialReason)> CanUserCreateQuote(CancellationToken cancellationToken)
    {
        // This sender never refuses quote creation.
        return Task.FromResult<(bool canUserCreateQuote, string denialReason)>((true, string.Empty));
    }

    public override Task<(string url, string urlText)> GetManageQuotesUrl(CancellationToken cancellationToken)
    {
        // There is no manage quotes URL; only the localized link text is returned.
        return Task.FromResult<(string url, string urlText)>((string.Empty, VisualIdManager.GetManager().GetString(I18NStringKey.StringManageQuotes)));
    }

    #endregion

    #region Private methods
    
    /// <summary>
    /// OnPollingFail calls back into this method after its retry, so the outcome of the second
    /// polling also passes through here.
    /// </summary>
    private async Task ProcessPollingResponse(UploadQuoteDataParameters quoteDetails, DesignOptionRequestStatusDto response, CancellationToken cancellationToken)
    {
        if (response.RequestStatus == BelridorCloudPushRequestStatus.Completed)
        {
            await OnPollingSuccess(quoteDetails, response, cancellationToken);
        }
        else
        {
            await OnPollingFail(quoteDetails, response, cancellationToken);
        }
    }

    private static async Task<DesignOptionRequestStatusDto> ProcessDesignOptionRequest(DesignOptionDto designOptionDto, CancellationToken cancellationToken)
    {
        var designOptionRequestDto = await TelsaTraContainer.GetDesignOptionRequestApiService()
            .CreateNewDesignOptionRequestAsync(designOptionDto, cancellationToken);
        return designOptionRequestDto;
    }

    private async Task OnPollingSuccess(UploadQuoteDataParameters quoteDetails, DesignOptionRequestStatusDto response, CancellationToken cancellationToken)
    {
        Log.LogInformation("Polling of {RequestId} is completed now. A DesignOption With Id: {DesignOptionId} is created.", response.RequestId, response.DesignOptionId);
        RaiseUploadProgressEvent(50);
        RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UploadingData, ActivityTaskStatus.Succeeded);

        await UpdateLocalDatabaseAsync(quoteDetails, response.DesignOptionId, cancellationToken);
    }

    private async Task OnPollingFail(UploadQuoteDataParameters quoteDetails, DesignOptionRequestStatusDto response, CancellationToken cancellationToken)
    {
        // The retry happens at most once per upload; when the flag is already set, a new-place
        // error falls through to the generic error branch below.
        if (!isNewPlaceRequiredHandled && response.Errors.Exists(error => error.IsNewPlaceRequired()))
        {
            Log.LogError("Design Option creation w.r.t to RequestId {RequestId} got failed due to Place API and new place for project needs to be created. Message: {ErrorMessage}", response.RequestId, response.ErrorMessage);

            // The opportunity id is read before the reset and then written back onto the quotation
            // details read here, so the reset does not lose it.
            var projectQuotationDetails = Project.Fetch().ProjectQuotationDetails;
            var opportunityId = projectQuotationDetails.OpportunityId;

            // Create new place for the project
            ProjectModelView.ResetLocalAndCloudData(false);
            projectQuotationDetails.OpportunityId = opportunityId;

            // Now perform a new request for Design Option
            isNewPlaceRequiredHandled = true;
            Singleton<ModelToCategoryMap>.Instance.ResetModelCount();
            var designOptionDto = await PlaceDataServicesContainer.GetDesignOptionDataService()
                .CreateDesignOptionDtoAsync(cancellationToken, quoteDetails.DesignOptionDescription,
                quoteDetails.FilterDtos);
            // The rebuilt DTO takes its parent revision and project id from quoteDetails, not from
            // the DTO of the first request.
            designOptionDto.ParentRevisionId = quoteDetails.ParentRevisionId;
            designOptionDto.QuoteProjectId = quoteDetails.ProjectId;
            var requestResponse = await ProcessDesignOptionRequest(designOptionDto, cancellationToken);
            var pollingResult = await new AsyncRequestPoller(RefreshTimeIntervalForDesignOptionRequest)
            .PollRequestAsync(() => FetchDesignOptionRequestAsync(requestResponse.RequestId, cancellationToken),
            responseDto => GetDesignOptionRequestPollingStatus(responseDto),
            cancellationToken);

            // The recursion goes at most one level deep because the flag is now set.
            await ProcessPollingResponse(quoteDetails, pollingResult, cancellationToken);
        }
        else if (response.Errors.Any())
        {
            // Entries are joined with no separator: two errors give "Message: A | HTTP status
            // code: 500 | Error Source: S" followed directly by "Message: B | ...".
            string concatErrorMessage = string.Empty;
            response.Errors.ForEach(error =>
            {
                concatErrorMessage += string.Format("Message: {0} | HTTP status code: {1} | Error Source: {2}", error.Message, error.StatusCode, error.SourceOfError);
            });
            // The full error text goes to the status event and the log, while the exception
            // carries only the localized store error message.
            RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UploadingData, ActivityTaskStatus.Failed, concatErrorMessage);
            Log.LogError("Design Option creation w.r.t to RequestId {RequestId} failed. Message: {ErrorMessage}", response.RequestId, concatErrorMessage);
            throw new ServiceRequestFailureException(VisualIdManager.GetManager().GetString(I18NStringKey.StringErrorStore), ServiceRequestFailureType.NotResponding);
        }
        else
        {
            // With no error entries, the response's own ErrorMessage is reported and thrown as a
            // plain Exception.
            Log.LogError("Design Option creation w.r.t to RequestId {RequestId} got failed. Message: {ErrorMessage}", response.RequestId, response.ErrorMessage);
            RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UploadingData, ActivityTaskStatus.Failed, response.ErrorMessage);
            throw new Exception(response.ErrorMessage);
        }
    }

    /// <summary>
    /// The poller calls this for each poll, with the same request id every time.
    /// </summary>
    private Task<DesignOptionRequestStatusDto> FetchDesignOptionRequestAsync(string requestId, CancellationToken cancellationToken)
    {
        return TelsaTraContainer.GetDesignOptionRequestApiService().GetDesignOptionRequestAsync(requestId, cancellationToken);
    }

    private BelridorCloudPushRequestStatus GetDesignOptionRequestPollingStatus(DesignOptionRequestStatusDto response)
    {

        // A quote-ready stage counts as success whatever the reported status is; otherwise the
        // service's status decides.
        return response.RequestStage.IsQuoteReady() ? BelridorCloudPushRequestStatus.Completed : response.RequestStatus;
    }

    private async Task UpdateLocalDatabaseAsync(
        UploadQuoteDataParameters quoteDetails,
        Guid? designOptionId,
        CancellationToken cancellationToken)
    {
        // When cancelled, it returns without raising any status and without creating the quote, so
        // QuoteUpload still builds the URL.
        if (cancellationToken.IsCancellationRequested)
            return;

        RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UpdatingLocalDatabase, ActivityTaskStatus.InProgress);
        // A null design option id skips the project update, but the step is still marked as
        // succeeded and the quote is still created.
        if (designOptionId is not null)
        {
            // The id is stored on the project before the design option is fetched, so it is kept
            // even if the fetch throws.
            Project.Fetch().PlaceIntegrationDetails.DesignOptionId = designOptionId;
            var designOptionDto = await TelsaTraContainer
                .GetDesignOptionApiService()
                .GetDesignOptionAsync(designOptionId.Value, cancellationToken);
            PlaceDataServicesContainer.GetDesignOptionDataService().UpdateDomainObjectAndDtoMapping(designOptionDto);
        }

        RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UpdatingLocalDatabase,
            ActivityTaskStatus.Succeeded);

        RaiseUploadProgressEvent(75);
        await CreateQuote(quoteDetails, cancellationToken);
    }

    private async Task CreateQuote(
        UploadQuoteDataParameters quoteDetails,
        CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
            return;

        RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.CreatingQuote, ActivityTaskStatus.InProgress);
        var (status, message, errorResponses) = await DTDTQuoteDetailsCreator.Instance.CreateQuoteDetails(quoteDetails, cancellationToken);
        // This replaces the list that QuoteUpload cleared, and QuoteUpload returns it as
        // ErrorDetails.
        oqtErrorResponses = errorResponses;
        RaiseStatusUpdateForQuoteCreation(status == ActivityTaskStatus.Succeeded, message);
        // 100 is reached here only on success, because a failed creation throws in the call above.
        RaiseUploadProgressEvent(100);
    }

    private void RaiseStatusUpdateForQuoteCreation(bool isSuccessful, string message)
    {
        if (isSuccessful)
        {
            RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.CreatingQuote, ActivityTaskStatus.Succeeded);
        }
        else
        {
            RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.CreatingQuote, ActivityTaskStatus.Failed, message);
            // A failed quote creation is reported as a connection failure that carries the
            // creator's message.
            throw new ServiceRequestFailureException(message, ServiceRequestFailureType.NotResponding);
        }
    }

    private static string GetOQTUrlForProjectRevision(){
        // With base URL B and revision R the result is B?request=sf&revision=R; when the revision
        // is blank or whitespace, B is returned unchanged.
        string projectRevisionUrl = BelridorServiceConnectionUrlProvider.GetConnectionString(oqtUrlKey);
        if (!string.IsNullOrWhiteSpace(ProjectModelView.GetInstance.RevisionRID))
        {
            projectRevisionUrl = $"{projectRevisionUrl}{RelativePathToOpenQuoteRevision}{ProjectModelView.GetInstance.RevisionRID}";
        }

        return projectRevisionUrl;
    }
    #endregion

    #region Private Constants

    private static ILogger<DtdtQuoteSender> Log => BelridorLogging<DtdtQuoteSender>.Log;
    /// <summary>
    /// The same interval is passed to the poller for the first request and for the retried request.
    /// </summary>
    internal const int RefreshTimeIntervalForDesignOptionRequest = 1000;
    private const string oqtUrlKey = "OQTURL";
    private const string RelativePathToOpenQuoteRevision = "?request=sf&revision=";
    #endregion

    #region Private Fields
    /// <summary>
    /// Holds the error responses from the last quote creation; it is empty when creation was never
    /// reached.
    /// </summary>
    private List<ErrorResponse> oqtErrorResponses = new();
    private bool isNewPlaceRequiredHandled;
    public override bool UseAsyncQuoteFlow { get; protected set; }
    #endregion
}
