/*
 * Uploads a design's bill of materials as a quote through one quote sender, chosen from the
 * CreateQuote feature flag when the manager is built, and caches the quote currencies that sender
 * offers. UploadQuote takes a static lock, subscribes to the sender's events, builds the design
 * option DTO, checks the product quantity and line item limits, then hands the DTO to the sender.
 * The sender's status events update currentStep and currentTaskStatus, which the catch blocks and
 * the failure check rely on. Every outcome is returned as a status and localized message tuple and
 * leaves the manager reset and the lock released.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.PlaceDataServices;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.QuantumResi.Quotes.QuoteSender;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Quotes;

/// <summary>
/// Coordinates quote uploads for one quote sender; the lock below is static, so only one upload
/// runs at a time across every instance in the process.
/// </summary>
[BelridorLogging]
public class SendQuoteManager : IDisposable
{
    // Prevents multiple Send Quote requests from running simultaneously which can lead to race conditions and unexpected behavior
    private static readonly SemaphoreSlim semaphoreSlimLock = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Cached currencies expire 12 hours after they were stored, absolute rather than sliding.
    /// </summary>
    private const int cacheTimeOutInHours = 12;
    private const string cacheQuoteCurrencyKey = "QuoteCurrencies";

    private readonly QuoteSenderBase quoteSender;
    /// <summary>
    /// Last step reported by this manager or the sender; the catch blocks use it to say where an
    /// upload stopped.
    /// </summary>
    private SendToQuotesToolStep currentStep;
    /// <summary>
    /// Mirrors the sender's last reported status so UploadQuote can detect a failure the sender
    /// reported without throwing.
    /// </summary>
    private ActivityTaskStatus currentTaskStatus;
    private bool disposed;
    private readonly ObjectCache objectCache;

    /// <summary>
    /// The sender is picked once here, so a change to the feature flag only affects managers built
    /// afterwards; both line item thresholds are copied from that sender.
    /// </summary>
    public SendQuoteManager(ObjectCache objectCache)
    {
        ErrorResponses = new ObservableCollection<ErrorResponse>();

        quoteSender = CreateQuoteSender();
        LineItemsWarningThreshold = quoteSender.LineItemsWarningThreshold;
        LineItemsErrorThreshold = quoteSender.LineItemsErrorThreshold;
        this.objectCache = objectCache
            ?? throw new ArgumentNullException(nameof(objectCache));
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }


    public event Action<SendToQuotesToolStepResult> StatusUpdate;
    public event Action<uint> UploadProgress;

    public ObservableCollection<ErrorResponse> ErrorResponses { get; private set; }
    public int LineItemsWarningThreshold { get; private set; }
    public int LineItemsErrorThreshold { get; private set; }
    /// <summary>
    /// Yields null both when nothing is cached under the key and when the cached entry is not a
    /// QuoteCurrencies.
    /// </summary>
    public QuoteCurrencies QuoteCurrencies => this.objectCache.Get(cacheQuoteCurrencyKey) is QuoteCurrencies quoteCurrencies ? quoteCurrencies : null;
    /// <summary>
    /// Every return path, including cancellation and failure, goes through the finally block that
    /// unsubscribes from the sender, resets the step and status and releases the lock.
    /// </summary>
    public async Task<(ActivityTaskStatus TaskStatus, string Message, UploadQuoteResult Result)> UploadQuote(UploadQuoteDataParameters quoteDetails,
        CancellationToken cancellationToken)
    {
        UploadQuoteResult result = default;

        try
        {
            // Await the prevention of multiple simultaneous quote requests
            await semaphoreSlimLock.WaitAsync();

            // Errors from an earlier upload are cleared only after the lock is taken, so a waiting
            // call cannot wipe the list of a running one.
            ErrorResponses.Clear();
            currentTaskStatus = ActivityTaskStatus.InProgress;

            // Remove existing event handlers to prevent multiple listeners for a single event
            quoteSender.StatusUpdate -= RaiseStatusUpdateEventFromQuoteSender;
            quoteSender.StatusUpdate += RaiseStatusUpdateEventFromQuoteSender;
            quoteSender.UploadProgress -= RaiseUploadProgressEventFromQuoteSender;
            quoteSender.UploadProgress += RaiseUploadProgressEventFromQuoteSender;

            // A line item category filter means only part of the bill of materials is quoted, so a
            // warning with code 0 is listed ahead of the sender's own errors.
            if (quoteDetails.FilterDtos?.MaterialFilters?.Any(item => item.IsLineItemsCategoryFilter) == true)
            {
                ErrorResponses.Add(new ErrorResponse(0, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ToolStripString_ShowingPartialQuoteWarning)));
            }

            cancellationToken.ThrowIfCancellationRequested();
            result = await PrepareAndSendDesignOptionDto(quoteDetails, cancellationToken);

            ErrorResponses.AddRange(result.ErrorDetails);

            // The sender can report Failed through its status event and still return; the
            // exception thrown here lands in the general catch, which reports UploadQuote_Error.
            if (currentTaskStatus == ActivityTaskStatus.Failed)
            {
                Log.LogInformation("Send Quote Manager - received failure task status after invocation of quote sender without an exception being thrown.");
                throw new Exception(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.UploadQuote_Error));
            }

            return (TaskStatus: ActivityTaskStatus.Succeeded, Message: VisualIdManager.GetManager().GetString(I18NStringKey.ToolStripString_QuoteCreationComplete), Result: result);
        }
        catch (OperationCanceledException)
        {
            Log.LogInformation("Operation was cancelled at {CurrentStep}.", currentStep);
            RaiseStatusUpdateEvent(currentStep, ActivityTaskStatus.Cancelled);

            return (TaskStatus: ActivityTaskStatus.Cancelled, Message: VisualIdManager.GetManager().GetString(I18NStringKey.ProjectFeatureUi_PublishCancel), Result: result);
        }
        catch (ServiceRequestFailureException ex)
        {
            // LocalCancel is treated like a user cancellation; every other failure type gets its
            // own message, with unlisted types falling back to UploadQuote_Error.
            if (ex.FailureType != ServiceRequestFailureType.TaskCancelledException)
            {
                var errorMessage = ex.FailureType switch
                {
                    ServiceRequestFailureType.OK or ServiceRequestFailureType.AtvError => VisualIdManager.GetManager().GetString(I18NStringKey.UploadQuote_InternalError),
                    ServiceRequestFailureType.TimeOutException => VisualIdManager.GetManager().GetString(I18NStringKey.UploadQuote_TimeoutError),
                    ServiceRequestFailureType.Unauthorized => VisualIdManager.GetManager().GetString(I18NStringKey.UploadQuote_AuthorizeError),
                    _ => VisualIdManager.GetManager().GetString(I18NStringKey.UploadQuote_Error)
                };

                Log.LogError(ex, "{FailureType} error while creating quote at step: {CurrentStep}.", ex.FailureType, currentStep);
                RaiseStatusUpdateEvent(currentStep, ActivityTaskStatus.Failed, errorMessage);

                return (TaskStatus: ActivityTaskStatus.Failed, Message: errorMessage, Result: result);
            }
            else
            {
                Log.LogInformation("Operation was cancelled at {CurrentStep}.", currentStep);
                RaiseStatusUpdateEvent(currentStep, ActivityTaskStatus.Cancelled);

                return (TaskStatus: ActivityTaskStatus.Cancelled, Message: VisualIdManager.GetManager().GetString(I18NStringKey.ProjectFeatureUi_PublishCancel), Result: result);
            }
        }
        catch (BelridorException exception)
        {
            Log.LogError(exception);
            RaiseStatusUpdateEvent(currentStep, ActivityTaskStatus.Failed, exception.Message);
            return (TaskStatus: ActivityTaskStatus.Failed, Message: exception.MessageWithoutStringKey, Result: result);
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            var errorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.UploadQuote_Error);
            RaiseStatusUpdateEvent(currentStep, ActivityTaskStatus.Failed, errorMessage);

            return (TaskStatus: ActivityTaskStatus.Failed, Message: errorMessage, Result: result);
        }
        finally
        {
            quoteSender.StatusUpdate -= RaiseStatusUpdateEventFromQuoteSender;
            quoteSender.UploadProgress -= RaiseUploadProgressEventFromQuoteSender;

            // Returns the manager to its idle state so the next queued upload starts clean.
            currentStep = SendToQuotesToolStep.ReadyToPerform;
            currentTaskStatus = ActivityTaskStatus.Unknown;
            semaphoreSlimLock.Release();
        }
    }

    public List<string> GetRequiredProperties()
    {
        return quoteSender.RequiredProperties;
    }

    public async Task<(bool IsValid, string Message)> GetCanUserCreateQuote()
    {
        // Passes CancellationToken.None, so this check cannot be cancelled by the caller.
        return await quoteSender.CanUserCreateQuote(CancellationToken.None);
    }

    public bool UseAsyncQuoteFlow()
    {
        return quoteSender.UseAsyncQuoteFlow;
    }

    /// <summary>
    /// Calls the sender only when nothing usable is cached; a failed call is only logged and caches
    /// nothing, so the next call tries again.
    /// </summary>
    public async Task FetchQuoteCurrencies(CancellationToken cancellationToken = default)
    {
        if (QuoteCurrencies is null || QuoteCurrencies.IsEmpty())
        {
            try
            {
                var apiQuoteCurrencies = await quoteSender.GetQuoteCurrencies(cancellationToken);
                // A null response becomes an empty currency list, and a blank default currency
                // becomes null; available currencies are stored sorted in their default order.
                var currencies = new QuoteCurrencies
                {
                    AvailableCurrencies = apiQuoteCurrencies?.AvailableCurrencies?.Order().ToList() ?? [],
                    DefaultCurrency = string.IsNullOrWhiteSpace(apiQuoteCurrencies?.DefaultCurrency) ? null : apiQuoteCurrencies.DefaultCurrency
                };
                this.objectCache.Set(cacheQuoteCurrencyKey, currencies, new CacheItemPolicy { AbsoluteExpiration = DateTime.Now.AddHours(cacheTimeOutInHours) });
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Get Quote Currencies | failed with exception");
            }
        }
    }

    /// <summary>
    /// Removing the cache key clears the currencies for anyone else reading the same cache, so a
    /// later FetchQuoteCurrencies call reloads them.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed && disposing)
        {
            quoteSender.StatusUpdate -= RaiseStatusUpdateEventFromQuoteSender;
            quoteSender.UploadProgress -= RaiseUploadProgressEventFromQuoteSender;
            this.objectCache.Remove(cacheQuoteCurrencyKey);
        }
        disposed = true;
    }

    /// <summary>
    /// The raw flag text is compared with the parsed enum name; a mismatch, such as a misspelled
    /// value, logs a warning that lists every allowed value before the switch picks a sender.
    /// </summary>
    private static QuoteSenderBase CreateQuoteSender()
    {
        var value = FeatureFlagType.CreateQuote.GetFeatureFlagEnumValue<CreateQuoteValue>();

        if (value.ToString() != FeatureFlagType.CreateQuote.GetFeatureFlagValue())
        {
            Log.LogWarning("Feature Flag CreateQuote has invalid value {FeatureFlagValue}\r\n" +
                "Defaulted to CreateQuoteValue.{DefaultValue}. Possible values are {PossibleValues}",
                FeatureFlagType.CreateQuote.GetFeatureFlagValue(), value, string.Join(", ", Enum.GetValues<CreateQuoteValue>()));
        }

        // Any enum value without a case here gets a NoneQuoteSender.
        return value switch
        {
            CreateQuoteValue.DTDTOnly => new DtdtQuoteSender(),
            CreateQuoteValue.MuleSoftOnly => new CloudQuoteSender(TelsaTraContainer.GetMuleSoftApiService()),
            CreateQuoteValue.MuleSoftRLMOnly => new CloudQuoteSender(TelsaTraContainer.GetMuleSoftRlmApiService()),
            CreateQuoteValue.DTDTAndMuleSoftShowDTDT => new DualQuoteSender(new DtdtQuoteSender(), new CloudQuoteSender(TelsaTraContainer.GetMuleSoftApiService())),
            _ => new NoneQuoteSender()
        };
    }

    /// <summary>
    /// If cancellation was already requested, this returns default without raising any event,
    /// building a DTO or uploading.
    /// </summary>
    private async Task<UploadQuoteResult> PrepareAndSendDesignOptionDto(UploadQuoteDataParameters quoteDetails, CancellationToken cancellationToken)
    {
        if (!cancellationToken.IsCancellationRequested)
        {
            currentStep = SendToQuotesToolStep.PreparingBillOfMaterialData;
            RaiseStatusUpdateEvent(SendToQuotesToolStep.PreparingBillOfMaterialData, ActivityTaskStatus.InProgress);
            // Progress starts at 1 as soon as bill of material preparation begins.
            RaiseUploadProgressEvent(1);
            // Model counts live in a shared singleton; resetting them before the DTO is built
            // keeps counts from an earlier run out of the threshold checks below.
            Singleton<ModelToCategoryMap>.Instance.ResetModelCount();

            var designOptionDto = await PlaceDataServicesContainer.GetDesignOptionDataService()
                .CreateDesignOptionDtoAsync(cancellationToken, quoteDetails.DesignOptionDescription, quoteDetails.FilterDtos);

            Log.LogInformation("Design Option created successfully. Place Id : {PlaceId}", designOptionDto.Place);

            designOptionDto.ParentRevisionId = quoteDetails.ParentRevisionId;
            designOptionDto.QuoteProjectId = quoteDetails.ProjectId;

            // The limits are checked after the DTO is built and before anything is sent, so a
            // breach fails the upload with nothing uploaded; each exception carries the threshold
            // value it broke.
            if (Singleton<ModelToCategoryMap>.Instance.IsProductQuantityErrorThresholdBreached(quoteSender.ProductsQuantityErrorThreshold))
            {
                throw new BelridorException(I18NStringKey.SendQuotes_ErrorProductQuantityThreshold, quoteSender.ProductsQuantityErrorThreshold);
            }
            if (Singleton<ModelToCategoryMap>.Instance.IsLineItemsErrorThresholdBreached(LineItemsErrorThreshold, quoteDetails.FilterDtos))
            {
                throw new BelridorException(I18NStringKey.UploadQuote_BillOfMaterialErrorThreshold, LineItemsErrorThreshold);
            }

            return await quoteSender.QuoteUpload(quoteDetails, designOptionDto, cancellationToken);
        }
        return default;
    }

    /// <summary>
    /// Publishes a SaveAsProject UI event with the given path; in test mode nothing is published
    /// but true is still returned, so false means only that publishing threw.
    /// </summary>
    internal static bool CopyFileAndClearDetails(string fileSavePath)
    {
        try
        {
            if (!DomainObjectUtilities.IsInTestMode)
            {
                var eventMessenger = Singleton<ServiceLocator>.Instance.GetEventMessenger();
                var eventArgs = new UICommunicationEventArgs(null, UICommunicationType.SaveAsProject, fileSavePath);
                eventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
            return true;
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            return false;
        }
    }

    /// <summary>
    /// Records the step and status it reports, so a later cancellation or failure is reported
    /// against the same step.
    /// </summary>
    private void RaiseStatusUpdateEvent(SendToQuotesToolStep step, ActivityTaskStatus status, string message = "")
    {
        var stepResult = new SendToQuotesToolStepResult(step)
        {
            TaskStatus = status,
            Message = message
        };

        currentStep = stepResult.SendToQuotesToolStep;
        currentTaskStatus = stepResult.TaskStatus;
        StatusUpdate?.Invoke(stepResult);
    }

    private void RaiseUploadProgressEventFromQuoteSender(uint value)
    {
        UploadProgress?.Invoke(value);
    }

    /// <summary>
    /// Null results from the sender are dropped; all others update the shared step and status
    /// before being forwarded to this manager's listeners.
    /// </summary>
    private void RaiseStatusUpdateEventFromQuoteSender(SendToQuotesToolStepResult result)
    {
        if (result != null)
        {
            currentStep = result.SendToQuotesToolStep;
            currentTaskStatus = result.TaskStatus;

            StatusUpdate?.Invoke(result);
        }
    }

    private void RaiseUploadProgressEvent(uint value)
    {
        UploadProgress?.Invoke(value);
    }

    /// <summary>
    /// Forwards the call and the sender's two strings unchanged.
    /// </summary>
    public async Task<(string, string)> GetManageQuotesUrl(CancellationToken cancellationToken)
    {
        return await quoteSender.GetManageQuotesUrl(cancellationToken);
    }

    /// <summary>
    /// Static logger shared by the static and instance members above.
    /// </summary>
    static ILogger<SendQuoteManager> Log => BelridorLogging<SendQuoteManager>.Log;
}
