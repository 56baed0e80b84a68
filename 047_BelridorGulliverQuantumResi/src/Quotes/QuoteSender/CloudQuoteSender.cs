/*
 * Sends a design option to the cloud quoting API and turns the outcome into a quote result,
 * reporting progress and step status to the quote manager along the way. All remote work goes
 * through the injected ICloudQuotingApiService, and this class maps service failures and response
 * message codes to localized user-facing strings. QuoteUpload is the main path: it stamps the
 * quote details onto the design option and creates the quote. It then turns the response messages
 * into numbered line-item errors through ComputeResponseMessages, GetLineItemIdentifierAndUrl and
 * AppendResponseMessage. CanUserCreateQuote, GetManageQuotesUrl and GetQuoteCurrencies are
 * independent single calls.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Quotes.QuoteSender
{
    [BelridorLogging]
    class CloudQuoteSender : QuoteSenderBase
    {
        /// <summary>
        /// Single gateway to the cloud quoting service; every remote call here goes through it,
        /// with the caller's cancellation token passed on.
        /// </summary>
        private readonly ICloudQuotingApiService apiService;

        public override bool UseAsyncQuoteFlow { get; protected set; }

        private static ILogger<CloudQuoteSender> Log => BelridorLogging<CloudQuoteSender>.Log;

        /// <summary>
        /// Sets the fixed line-item thresholds (warning at 300, error at 400), requires QuoteLabel
        /// and opts into the async flow before the feature flag is read, so these always hold even
        /// when the flag cannot be parsed.
        /// </summary>
        public CloudQuoteSender(ICloudQuotingApiService apiService)
        {
            this.apiService = apiService;
            currentProgress = 0;
            LineItemsWarningThreshold = 300;
            LineItemsErrorThreshold = 400;
            RequiredProperties = new List<string>() { "QuoteLabel" };
            UseAsyncQuoteFlow = true;
            // The flag is a string: a value of "500" sets the products-quantity error threshold to
            // 500, while null or "abc" fails int.TryParse, logs an error and leaves the threshold
            // unchanged.
            var featureFlagValue = FeatureFlagType.CpqQuoteProductsQuantityErrorThreshold.GetFeatureFlagValue();
            if (!int.TryParse(featureFlagValue, out var newErrorThreshold))
            {
                Log.LogError("CloudQuoteSender -Feature flag value: {FeatureFlagValue}, Failed to parse feature flag value for CpqQuoteProductsQuantityErrorThreshold", featureFlagValue);
                return;
            }

            ProductsQuantityErrorThreshold = newErrorThreshold;
        }

        /// <summary>
        /// Any call to ValidateQuoteAccess that completes means the user may quote, with an empty
        /// reason. Only ServiceRequestFailureException is caught and turned into false plus a
        /// localized reason; other exceptions reach the caller.
        /// </summary>
        public override async Task<(bool canUserCreateQuote, string denialReason)> CanUserCreateQuote(CancellationToken cancellationToken)
        {
            try
            {
                await apiService.ValidateQuoteAccess(cancellationToken);
                return (true, string.Empty);
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "CloudQuoteSender CanUserCreateQuote - a ServiceRequestFailureException occurred.");

                var failureReason = string.Empty;
                // Product availability (pricing list) failed
                switch (ex.FailureType)
                {
                    // code 403
                    case ServiceRequestFailureType.ConfigProductAvailabilityPriceListForbidden:
                        failureReason = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_403Json);
                        break;
                    // code 401
                    case ServiceRequestFailureType.ConfigProductAvailabilityPriceListUnauthorized:
                        failureReason = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_401Json);
                        break;
                    // code 200 / no products
                    default:
                        failureReason = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_OKJson);
                        break;
                }

                return (false, failureReason);
            }
        }

        internal override string Name()
        {
            return "Cloud Quote Sender";
        }

        /// <summary>
        /// Progress is reported at 1 and 50 here and at 100 in the finally block, so it always ends
        /// at 100 whether the upload succeeds, is cancelled or throws.
        /// </summary>
        internal override async Task<UploadQuoteResult> QuoteUpload(UploadQuoteDataParameters quoteDetails, DesignOptionDto designOptionDto, CancellationToken cancellationToken)
        {
            try
            {
                currentProgress = 0;
                RaiseUploadProgressEvent(1);

                // Cancellation is checked once, before any work; after this point the token is
                // only handed to CreateQuote. A cancelled send becomes a UserCancelled failure,
                // which the catch below logs and rethrows.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new ServiceRequestFailureException("Send Quote Cancelled.", ServiceRequestFailureType.TaskCancelledException);
                }

                // No bill-of-materials preparation happens in this method, so that step is marked
                // in progress and succeeded back to back before uploading starts.
                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.PreparingBillOfMaterialData, ActivityTaskStatus.InProgress, "");
                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.PreparingBillOfMaterialData, ActivityTaskStatus.Succeeded, "");
                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UploadingData, ActivityTaskStatus.InProgress, "");
                RaiseUploadProgressEvent(50);

                // These writes change the caller's design option, which afterwards carries the
                // label, description, currency and the project's country code.
                designOptionDto.Label = quoteDetails.QuoteLabel;
                designOptionDto.Description = quoteDetails.DesignOptionDescription;
                designOptionDto.ISO4217Currency = string.IsNullOrWhiteSpace(quoteDetails.QuoteCurrency) ? null : quoteDetails.QuoteCurrency;
                designOptionDto.CountryCode = Project.Instance.CountryISOName;

                var response = await apiService.CreateQuote(designOptionDto, cancellationToken);

                //Validate we received a quote number and url for the pricebook.  The final link will be generated elsewhere
                if (response.QuoteUrl is null || response.QuoteId is null)
                {
                    throw new BelridorException($"Quote was created, but either no label or id was included in response: {response}");
                }

                // Codes that signal engine failures throw from here, so such a response fails the
                // whole upload even though the service returned a quote id and URL.
                var errorResponses = ComputeResponseMessages(response.Messages);

                RaiseStatusUpdateEventToQuoteManager(SendToQuotesToolStep.UploadingData, ActivityTaskStatus.Succeeded, "");

                // Records Pass when no line-item errors were produced and Partial otherwise;
                // failed uploads are recorded by a separate event in the catch.
                DaldeVoUtilities.LogAppCenterEvent("CPQ Quote Generated",
                          new Dictionary<string, string> { { "Quote Generation Status", errorResponses.Count == 0 ? "Pass" : "Partial" } });

                return new UploadQuoteResult()
                {
                    QuoteLabel = quoteDetails.QuoteLabel,
                    QuoteDescription = quoteDetails.DesignOptionDescription,
                    QuoteNumber = response.QuoteId,
                    QuoteUrl = response.QuoteUrl,
                    ErrorDetails = errorResponses
                };
            }
            catch (System.Exception ex)
            {
                // Empty exception messages and an unset label are replaced by fixed placeholder
                // text, so the failure event always carries both properties.
                var actionDetails = new Dictionary<string, string>()
                {
                    { "Quote Failure Reason", string.IsNullOrWhiteSpace(ex.Message) ? "Unknown error occurred during Cloud quote creation" : ex.Message },
                    { "Quote Label", !string.IsNullOrEmpty(quoteDetails.QuoteLabel) ? quoteDetails.QuoteLabel : "Quote Label Was Not Set" },
                };

                DaldeVoUtilities.LogAppCenterEvent("CPQ Quote Generation Failed", actionDetails);
                Log.LogError(ex, "Cloud Quote Sender | Quote upload failed with exception {ExceptionMessage}", ex.Message);
                // Rethrows with the original stack trace, so callers get the same exception after
                // it has been logged.
                throw;
            }
            finally
            {
                RaiseUploadProgressEvent(100);
            }
        }

        /// <summary>
        /// Returns the URL with an empty error on success, and an empty URL with a localized error
        /// otherwise; an empty URL from the service gets the same message as a 401 failure.
        /// </summary>
        public override async Task<(string, string)> GetManageQuotesUrl(CancellationToken cancellationToken)
        {
            try
            {
                string url = await apiService.GetManageQuotesUrl(cancellationToken);
                if (string.IsNullOrEmpty(url))
                {
                    return (string.Empty, VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_401Json));
                }
                return (url, string.Empty);
            }
            catch (ServiceRequestFailureException ex)
            {
                Log.LogError(ex, "Get Manage Quotes URL | Manage Quotes failed with exception {ExceptionMessage}", ex.Message);

                // Same mapping as CanUserCreateQuote: the 403 and 401 failure types get their own
                // messages, and every other type gets the generic one.
                switch (ex.FailureType)
                {
                    case ServiceRequestFailureType.ConfigProductAvailabilityPriceListForbidden:
                        return (string.Empty, VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_403Json));
                    case ServiceRequestFailureType.ConfigProductAvailabilityPriceListUnauthorized:
                        return (string.Empty, VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_401Json));
                    default:
                        return (string.Empty, VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQProductAvailabilityFailed_OKJson));
                }
            }
        }

        /// <summary>
        /// Passes straight through with no error mapping, so any exception reaches the caller.
        /// </summary>
        public override async Task<QuoteCurrencies> GetQuoteCurrencies(CancellationToken cancellationToken)
        {
            return await apiService.GetQuoteCurrencies(cancellationToken);
        }

        /// <summary>
        /// A null message list yields an empty list. A message with its own user text is always
        /// kept; otherwise its code picks a localized string. Codes with no mapping add no row and
        /// use no row number.
        /// </summary>
        private List<ErrorResponse> ComputeResponseMessages(List<CreateQuoteResponseMessage> messages)
        {
            List<ErrorResponse> errorResponses = new List<ErrorResponse>();
            if (messages is null)
            {
                return errorResponses;
            }

            foreach (var message in messages)
            {
                var (lineItemIdentifier, lineItemUrl) = GetLineItemIdentifierAndUrl(message);

                //use the user message if it was provided by the API
                if (!String.IsNullOrWhiteSpace(message.UserMessage))
                {
                    AppendResponseMessage(errorResponses, lineItemIdentifier, message.Quantity, message.UserMessage, lineItemUrl);
                }
                //else look at the message code - if the code is not supported, it will not add a row
                else
                {
                    string resxMessage = null;
                    switch (message.MessageCode)
                    {
                        case MessageCode.RequestedProductNotAvailableOnSierraStyle: //ProductNotAvailable
                            resxMessage = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQErrorResponse_ProductNotAvailable);
                            break;

                        case MessageCode.CatalogNumberMismatchWithSierraStyleCode: //CatalogNumberMissmatch
                            resxMessage = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQErrorResponse_CatalogNumberMissmatch);
                            break;

                        case MessageCode.InvalidProjectToolProduct: //InvalidProjectToolProduct
                            resxMessage = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQErrorResponse_InvalidProjectToolProduct);
                            break;

                        case MessageCode.SapCallFailed: //SapCallFailed
                            resxMessage = VisualIdManager.GetManager().GetString(I18NStringKey.QuoteManager_CreateQuote_CloudQuoteCommands_Error_CPQErrorResponse_SapCallFailed);
                            break;

                        // Engine failures are not shown as rows; they throw with the service's
                        // internal message, which skips the remaining messages and aborts the
                        // upload.
                        case MessageCode.UnexpectedResultFromEvaluationEngine: //INTERNAL ERROR
                            throw new ServiceRequestFailureException(message.InternalMessage, ServiceRequestFailureType.InternalServerError);

                        case MessageCode.EvaluationEngineFailure: //INTERNAL ERROR
                            throw new ServiceRequestFailureException(message.InternalMessage, ServiceRequestFailureType.InternalServerError);

                        default: //ignore the error response
                            break;
                    }

                    if (resxMessage != null)
                    {
                        AppendResponseMessage(errorResponses, lineItemIdentifier, message.Quantity, resxMessage, lineItemUrl);
                    }
                }
            }

            return errorResponses;
        }

        /// <summary>
        /// Prefers the product's line-item identifier and keeps the link only together with it.
        /// Without an identifier, the row uses the model number, or an empty string when there is
        /// no product. The link is then dropped, with an event and a warning logged if one was
        /// present.
        /// </summary>
        private (string lineItemIdentifier, string lineItemUrl) GetLineItemIdentifierAndUrl(CreateQuoteResponseMessage message)
        {
            string lineItemIdentifier;
            string lineItemUrl = null;
            if (!string.IsNullOrEmpty(message.Product?.LineItemIdentifier))
            {
                lineItemIdentifier = message.Product.LineItemIdentifier;
                lineItemUrl = message.LineItemUrl;
            }
            else
            {
                lineItemIdentifier = message.Product?.ModelNumber ?? "";

                if (!string.IsNullOrEmpty(message.LineItemUrl))
                {
                    // in the response is a record with a line item url, but without line item identifier - we don't want the link
                    DaldeVoUtilities.LogAppCenterEvent("Error Response Contained Line Item Url, but not Line Item Identifier", new Dictionary< string, string>()
                    {
                        { "Line Item Url", message.LineItemUrl },
                        { "External Product Id", message.Product?.ExternalProductId ?? "Null" }
                    });
                    Log.LogWarning("CloudQuoteSender - Parsing error responses. Line item identifier was missing but had url: {LineItemUrl}", message.LineItemUrl);
                }
            }

            return (lineItemIdentifier, lineItemUrl);
        }

        /// <summary>
        /// Rows are numbered from 1 in the order they are appended: three kept messages get 1, 2
        /// and 3 even if skipped messages fell between them. The line-item identifier goes in the
        /// modelNumber argument.
        /// </summary>
        private void AppendResponseMessage(List<ErrorResponse> errorResponses, string modelNumber, int? quantity, string text, string lineItemUrl)
        {
            errorResponses.Add(new ErrorResponse(errorResponses.Count + 1, modelNumber, quantity, text, lineItemUrl));
        }
    }
}
