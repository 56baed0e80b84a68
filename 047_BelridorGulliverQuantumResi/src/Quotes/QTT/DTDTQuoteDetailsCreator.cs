/*
 * Requests a quote from the cloud change-order service for the current project, one caller at a
 * time, and turns the outcome into a status tuple. The public entry point waits on a shared static
 * semaphore and builds a request from the caller's parameters plus project-wide state. It then
 * submits the request, polls its status through AsyncRequestPoller and processes the final status.
 * On success the quote and revision numbers are written back into ProjectModelView and rejected
 * products become ErrorResponse entries. Every exception is caught at the entry point and mapped
 * to a Cancelled or Failed status, and the semaphore is released on every path.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes.QTT
{
    /// <summary>
    /// Handles the creation of quote details via DTDT.
    /// Implements a singleton pattern and uses a semaphore to ensure thread-safety.
    /// </summary>
    [BelridorLogging]
    public class DTDTQuoteDetailsCreator
    {
        #region Constants

        /// <summary>
        /// This value is compared exactly (case-sensitive) against each operation response type to
        /// pick out the rejected products.
        /// </summary>
        private const string InvalidProductString = "InvalidProduct";

        #endregion

        #region Fields

        /// <summary>
        /// Lazily initialized instance of <see cref="DTDTQuoteDetailsCreator"/>.
        /// </summary>
        private static readonly Lazy<DTDTQuoteDetailsCreator> lazyIntance = new Lazy<DTDTQuoteDetailsCreator>(() => new DTDTQuoteDetailsCreator());

        /// <summary>
        /// Semaphore to synchronize access to quote detail creation.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlimLock = new SemaphoreSlim(1, 1);

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor to enforce singleton pattern.
        /// </summary>
        private DTDTQuoteDetailsCreator()
        {
        }

        #endregion

        #region Instance

        /// <summary>
        /// Gets the singleton instance of <see cref="DTDTQuoteDetailsCreator"/>.
        /// </summary>
        public static DTDTQuoteDetailsCreator Instance => lazyIntance.Value;

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates quote details asynchronously using DTDT.
        /// </summary>
        /// <param name="quoteDetails">The parameters for quote upload.</param>
        /// <param name="cancellationToken">Token to cancel the operation.</param>
        /// <returns>A tuple containing the task status, status message, and a list of error responses.</returns>
        public async Task<(ActivityTaskStatus TaskStatus, string StatusMessage, List<ErrorResponse> ErrorResponses)> CreateQuoteDetails(UploadQuoteDataParameters quoteDetails, CancellationToken cancellationToken)
        {
            // The result starts as success with a localized message and an empty list. The success
            // path replaces only Item3, while each catch branch replaces the whole tuple.
            var result = (ActivityTaskStatus.Succeeded, VisualIdManager.GetManager().GetString(I18NStringKey.CreateOrModifyQuoteViewModelSuccess), new List<ErrorResponse>());

            // Nothing escapes this method: the catch blocks below turn every exception into a
            // status. This includes the one that HandleDTDTQuoteGenerationResponse throws for a
            // non-succeeded request.
            try
            {
                // The semaphore is created with a count of 1, so concurrent callers queue here and
                // only one request runs against the service at a time.
                await semaphoreSlimLock.WaitAsync();
                var errorResponses = await CreateQuoteDetailsPrivate(quoteDetails, cancellationToken);
                result.Item3 = errorResponses;
            }
            catch (OperationCanceledException)
            {
                // A token cancellation and a service-reported RequestCanceled failure produce the
                // same Cancelled result. Both use the CreateChangeWaypointCancelled message key.
                result = (ActivityTaskStatus.Cancelled, VisualIdManager.GetManager().GetString(I18NStringKey.CreateChangeWaypointCancelled), new List<ErrorResponse>());
                Log.LogInformation("Operation was cancelled.");
            }
            catch (ServiceRequestFailureException ex) when (ex.FailureType == ServiceRequestFailureType.TaskCancelledException)
            {
                // The filter lets only RequestCanceled through. Any other
                // ServiceRequestFailureType falls to the general catch and is reported as Failed.
                result = (ActivityTaskStatus.Cancelled, VisualIdManager.GetManager().GetString(I18NStringKey.CreateChangeWaypointCancelled), new List<ErrorResponse>());
                Log.LogInformation("Operation was cancelled.");
            }
            catch (Exception ex)
            {
                // The exception's message becomes the status message. When the service reports a
                // failed request, this is the service's own ErrorMessage.
                result = (ActivityTaskStatus.Failed, ex.Message, new List<ErrorResponse>());
                Log.LogError(ex, "Exception occurred while creating quote via DTDT.");
            }
            finally
            {
                // Runs after every path, so the slot taken by WaitAsync is handed back whether the
                // request succeeded, was cancelled or failed.
                Reset();
            }

            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles the actual creation of quote details via DTDT.
        /// </summary>
        /// <param name="quoteDetails">The parameters for quote upload.</param>
        /// <param name="cancellationToken">Token to cancel the operation.</param>
        /// <returns>A list of error responses encountered during quote creation.</returns>
        private async Task<List<ErrorResponse>> CreateQuoteDetailsPrivate(UploadQuoteDataParameters quoteDetails, CancellationToken cancellationToken)
        {
            var quoteRequestDto = GetQuoteRequestDto(quoteDetails);

            // Submits the request once. The returned Id is the only link to it that is used for
            // the polling below.
            var requestResponse = await TelsaTraContainer.GetChangeOrderApiService().CreateQuoteRequestAsync(quoteRequestDto, cancellationToken); ;

            Log.LogInformation("Quote request via DTDT raised successfully. Request Id: {RequestId}. Polling will start now.", requestResponse.Id);

            var asyncRequestPoller = new AsyncRequestPoller(1000);
            // The poller is given a delegate that fetches this request's status with the same
            // token. Whatever status PollRequestAsync finally returns is the one that gets
            // processed.
            QuoteRequestStatusDto statusResponse = await asyncRequestPoller.PollRequestAsync(() => FetchQuoteRequestStatusAsync(requestResponse.Id, cancellationToken), cancellationToken);

            // Any status other than Succeeded makes this call throw, which reaches the Failed
            // branch of CreateQuoteDetails.
            return HandleDTDTQuoteGenerationResponse(statusResponse);
        }

        /// <summary>
        /// Creates a <see cref="QuoteRequestDto"/> from the provided quote details.
        /// </summary>
        /// <param name="quoteDetails">The parameters for quote upload.</param>
        /// <returns>The constructed <see cref="QuoteRequestDto"/>.</returns>
        private QuoteRequestDto GetQuoteRequestDto(UploadQuoteDataParameters quoteDetails)
        {
            // The state is taken from the project's selected state rather than from the caller's
            // parameters.
            var state = ProjectModelView.GetInstance.SelectedState.LocationStateInfo.ISOName;
            if (string.IsNullOrWhiteSpace(state))
            {
                // For example, when ISOName is empty or only spaces, the state's Description is
                // sent instead, so the State field is not blank.
                state = ProjectModelView.GetInstance.SelectedState.LocationStateInfo.Description; // Get Quote API returns error if state is null/empty, thus sending Project Setup Description
            }

            // Only ProjectId and the revision and opportunity fields come from the caller. The
            // name, location and design option are read from the open project, and SystemCategory
            // is always "Commercial".
            var quoteRequestDto = new QuoteRequestDto
            {
                ProjectId = quoteDetails.ProjectId,
                ProjectName = QuoteDataUploadUtilities.GetProjectName(),
                City = ProjectModelView.GetInstance.SelectedCityName,
                State = state, // Get Quote API expects State as ISO name
                Country = ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName, // Get Quote API expects Country as ISO name
                SystemCategory = "Commercial",
                RevisionType = quoteDetails.RevisionType,
                RevisionId = quoteDetails.RevisionId,
                ChangeOrderRevisionIds = quoteDetails.ChangeOrderRevisionIds,
                OpportunityId = quoteDetails.OpportunityId,
                DesignOptionId = Project.Fetch().PlaceIntegrationDetails.DesignOptionId.Value
            };

            return quoteRequestDto;
        }

        /// <summary>
        /// Processes the response from the DTDT quote generation status and handles any errors.
        /// </summary>
        /// <param name="quoteRequestStatusDto">The response from the status API.</param>
        /// <returns>List of error responses if any errors are present.</returns>
        private List<ErrorResponse> HandleDTDTQuoteGenerationResponse(QuoteRequestStatusDto quoteRequestStatusDto)
        {
            // This list stays empty when the service rejects no products.
            List<ErrorResponse> errorResponses = new List<ErrorResponse>();

            // Only Succeeded is processed. Every other status is turned into an exception below.
            if (quoteRequestStatusDto.RequestStatus == BelridorCloudPushRequestStatus.Completed)
            {
                Log.LogInformation("Quote generated via DTDT. P: {ProjectId}, Q: {QuoteNumber}, R: {RevisionNumber}, " +
                    "RID: {RevisionRID}, DisplayName: {RevisionDisplayName}",
                    quoteRequestStatusDto.QuoteDetails.ProjectId,
                    quoteRequestStatusDto.QuoteDetails.QuoteNumber,
                    quoteRequestStatusDto.QuoteDetails.RevisionNumber,
                    quoteRequestStatusDto.QuoteDetails.RevisionRID,
                    quoteRequestStatusDto.QuoteDetails.RevisionDisplayName);

                // These writes overwrite the project's numbers in shared ProjectModelView state,
                // so they are visible to the rest of the application.
                ProjectModelView.GetInstance.Number = quoteRequestStatusDto.QuoteDetails.ProjectId;
                ProjectModelView.GetInstance.QuotationNumber = quoteRequestStatusDto.QuoteDetails.QuoteNumber;

                // The display name is preferred for QuotationRevisionId. For example, if
                // RevisionDisplayName is whitespace, RevisionNumber is used instead.
                if (!string.IsNullOrWhiteSpace(quoteRequestStatusDto.QuoteDetails.RevisionDisplayName))
                {
                    ProjectModelView.GetInstance.QuotationRevisionId = quoteRequestStatusDto.QuoteDetails.RevisionDisplayName;
                }
                else
                {
                    ProjectModelView.GetInstance.QuotationRevisionId = quoteRequestStatusDto.QuoteDetails.RevisionNumber;
                }

                // A blank or whitespace RevisionRID is stored as string.Empty, so an earlier
                // quote's RID is always overwritten.
                if (!string.IsNullOrWhiteSpace(quoteRequestStatusDto.QuoteDetails.RevisionRID))
                {
                    ProjectModelView.GetInstance.RevisionRID = quoteRequestStatusDto.QuoteDetails.RevisionRID;
                }
                else
                {
                    ProjectModelView.GetInstance.RevisionRID = string.Empty;
                }

                // Each message of an InvalidProduct response is treated as a model number. It is
                // passed as one to the category map and to GetRejectedModelError.
                var invalidProductMessages = quoteRequestStatusDto.QuoteDetails.InnerResponse.OperationResponse
                    .Where(response => response.ServiceOperationResponseType == InvalidProductString)
                    .Select(response => response.Message);

                foreach (var responseMessage in invalidProductMessages)
                {
                    // An entry is added only if no existing entry has a LineItemIdentifier equal
                    // to this message.
                    if (!errorResponses.Any(product => product.LineItemIdentifier == responseMessage))
                    {
                        // Count + 1 numbers the entries from 1 in the order they are added, so the
                        // first is 1 and the second is 2. The model count comes from
                        // ModelToCategoryMap, and the last argument is always empty.
                        errorResponses.Add(new ErrorResponse(errorResponses.Count + 1, responseMessage,
                            Singleton<ModelToCategoryMap>.Instance.GetModelCount(responseMessage), GetRejectedModelError(responseMessage), string.Empty));
                    }
                }
            }
            else
            {
                // generating exception, so that reason of failure can be logged and reported to last instance Failure handler.
                throw new Exception(quoteRequestStatusDto.ErrorMessage);
            }

            return errorResponses;
        }

        /// <summary>
        /// Fetches the status of a quote request asynchronously.
        /// </summary>
        /// <param name="requestId">The ID of the quote request.</param>
        /// <param name="cancellationToken">Token to cancel the operation.</param>
        /// <returns>The quote request status response.</returns>
        private Task<QuoteRequestStatusDto> FetchQuoteRequestStatusAsync(System.Guid requestId, CancellationToken cancellationToken)
        {
            // A new status request is made on each call. The poller invokes this each time it
            // needs the current state.
            return TelsaTraContainer.GetChangeOrderApiService()
                .GetQuoteRequestStatusAsync(requestId, cancellationToken);
        }

        /// <summary>
        /// Releases the semaphore lock to allow other quote creation operations.
        /// </summary>
        private void Reset()
        {
            // Releases exactly one slot. It is called only from the finally block of
            // CreateQuoteDetails, paired with its WaitAsync.
            semaphoreSlimLock.Release();
        }

        /// <summary>
        /// Returns a user-friendly error message for an invalid model.
        /// </summary>
        /// <param name="modelNumber">The product model number.</param>
        /// <returns>The error message string.</returns>
        private string GetRejectedModelError(string modelNumber)
        {
            // The commodity message is the default for any category not matched below.
            string error = VisualIdManager.GetManager().GetString(I18NStringKey.DTDTRejectedCommodityModelError);
            var category = Singleton<ModelToCategoryMap>.Instance.GetModelCategory(modelNumber);

            // Accessories is checked first. A model in the Accessories category whose number
            // contains "third party" therefore still gets the accessories message.
            if (category == ReportControlCategoryTypeOptions.Accessories.GetValueString())
            {
                error = VisualIdManager.GetManager().GetString(I18NStringKey.DTDTRejectedAccessoriesModelError);
            }
            else if (category == ReportControlCategoryTypeOptions.UnknownOrInvalid.GetValueString() ||
                    modelNumber.ToUpper().Contains("THIRD PARTY"))
            {
                // ToUpper makes the "THIRD PARTY" check case-insensitive, so "Third Party Sensor"
                // gets the unknown message even when its category is known.
                error = VisualIdManager.GetManager().GetString(I18NStringKey.DTDTRejectedUnknownModelError);
            }

            return error;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the logger instance for this type.
        /// </summary>
        private static ILogger<DTDTQuoteDetailsCreator> Log => BelridorLogging<DTDTQuoteDetailsCreator>.Log;

        #endregion
    }
}
