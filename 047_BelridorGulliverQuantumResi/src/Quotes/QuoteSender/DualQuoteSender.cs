/*
 * Runs a primary and a secondary sender over the same upload data and returns only the primary's
 * result. The primary task is started first and is not awaited until the secondary has finished,
 * so the two overlap; a failure of the secondary is logged and swallowed. Only the primary's
 * status events are passed on, while progress from both is averaged into this sender's own
 * progress. Thresholds and the async flag are copied from the primary at construction, and
 * permission, URL, currencies and required properties are delegated to it. When the upload ends,
 * the finally block unhooks the handlers, reports 100 and resets both senders.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes.QuoteSender;

[BelridorLogging]
internal class DualQuoteSender : QuoteSenderBase
{
    #region Constructor
    public DualQuoteSender(
        QuoteSenderBase primaryQuoteSender,
        QuoteSenderBase secondaryQuoteSender)
    {
        this.primaryQuoteSender = primaryQuoteSender;
        this.secondaryQuoteSender = secondaryQuoteSender;
        currentProgress = 0;
        // The thresholds are copied once here, so later changes to the primary's thresholds are
        // not seen.
        LineItemsWarningThreshold = primaryQuoteSender.LineItemsWarningThreshold;
        LineItemsErrorThreshold = primaryQuoteSender.LineItemsErrorThreshold;
        ProductsQuantityErrorThreshold = primaryQuoteSender.ProductsQuantityErrorThreshold;
        UseAsyncQuoteFlow = primaryQuoteSender.UseAsyncQuoteFlow;
    }
    #endregion

    #region Public methods
    internal override string Name()
    {
        return $"DualQuoteSender, Primary {primaryQuoteSender.Name()} and Secondary {secondaryQuoteSender.Name()}";
    }

    internal override async Task<UploadQuoteResult> QuoteUpload(
        UploadQuoteDataParameters quoteDetails,
        DesignOptionDto designOptionDto,
        CancellationToken cancellationToken)
    {
        try
        {
            currentProgress = 0;
            // Each handler is removed before it is added, so repeated uploads never subscribe the
            // same handler twice.
            primaryQuoteSender.StatusUpdate -= RaiseStatusUpdateEventFromPrimaryQuoteSender;
            primaryQuoteSender.StatusUpdate += RaiseStatusUpdateEventFromPrimaryQuoteSender;

            primaryQuoteSender.UploadProgress -= RaiseUploadProgressEventFromPrimaryQuoteSender;
            primaryQuoteSender.UploadProgress += RaiseUploadProgressEventFromPrimaryQuoteSender;
            secondaryQuoteSender.UploadProgress -= RaiseUploadProgressEventFromSecondaryQuoteSender;
            secondaryQuoteSender.UploadProgress += RaiseUploadProgressEventFromSecondaryQuoteSender;

            // The primary runs until its first await before the secondary starts, and the two then
            // proceed together.
            var primaryTask = primaryQuoteSender.QuoteUpload(quoteDetails, designOptionDto,  cancellationToken);
            try
            {
                // Every exception from the secondary, cancellation included, is logged at
                // information level and ignored.
                await secondaryQuoteSender.QuoteUpload(quoteDetails, designOptionDto, cancellationToken);
            }
            catch (Exception ex)
            {
                Log.LogInformation("{QuoteSenderName} failed, {ErrorMessage}",
                    secondaryQuoteSender.Name(),
                    ex.Message);
            }

            // A failure of the primary is rethrown here, after the secondary has finished.
            return await primaryTask;
        }
        finally
        {
            primaryQuoteSender.StatusUpdate -= RaiseStatusUpdateEventFromPrimaryQuoteSender;
            primaryQuoteSender.UploadProgress -= RaiseUploadProgressEventFromPrimaryQuoteSender;
            secondaryQuoteSender.UploadProgress -= RaiseUploadProgressEventFromSecondaryQuoteSender;
            // 100 is reported and both senders are reset even when the primary throws.
            RaiseUploadProgressEvent(100);
            primaryQuoteSender.Reset();
            secondaryQuoteSender.Reset();
        }
    }

    public override Task<(bool canUserCreateQuote, string denialReason)> CanUserCreateQuote(CancellationToken cancellationToken)
    {
        return primaryQuoteSender.CanUserCreateQuote(cancellationToken);
    }

    public override Task<(string url, string urlText)> GetManageQuotesUrl(CancellationToken cancellationToken)
    {
        return primaryQuoteSender.GetManageQuotesUrl(cancellationToken);
    }

    public override Task<QuoteCurrencies> GetQuoteCurrencies(CancellationToken cancellationToken)
    {
        return primaryQuoteSender.GetQuoteCurrencies(cancellationToken);
    }

    /// <summary>
    /// The required properties come from the primary, so the secondary's requirements are never
    /// checked through this sender.
    /// </summary>
    public override List<string> RequiredProperties => primaryQuoteSender.RequiredProperties;

    #endregion
    #region Private Methods
    private void RaiseUploadProgressEventFromPrimaryQuoteSender(uint value)
    {
        // Each progress report from one sender is combined with the last progress stored by the
        // other.
        RaiseUploadProgressEvent(CalculateNewProgress(value, secondaryQuoteSender.CurrentProgress));
    }

    private void RaiseUploadProgressEventFromSecondaryQuoteSender(uint value)
    {
        RaiseUploadProgressEvent(CalculateNewProgress(value, primaryQuoteSender.CurrentProgress));
    }

    /// <summary>
    /// Null results are dropped. The secondary's status is never forwarded, because only the
    /// primary's StatusUpdate is subscribed.
    /// </summary>
    private void RaiseStatusUpdateEventFromPrimaryQuoteSender(SendToQuotesToolStepResult result)
    {
        if (result is not null)
        {
            RaiseStatusUpdateEventToQuoteManager(result.SendToQuotesToolStep, result.TaskStatus, result.Message);
        }
    }

    private static uint CalculateNewProgress(uint firstQuoteSenderProgress, uint secondQuoteSenderProgress)
    {
        // Integer average clamped to 1..100: for example primary 50 and secondary 25 give 37, and
        // 0 and 0 give 1, so progress never drops to zero while the upload runs.
        return Math.Max(Math.Min((firstQuoteSenderProgress + secondQuoteSenderProgress) / 2, 100u), 1u);
    }

    #endregion
    private readonly QuoteSenderBase primaryQuoteSender;
    private readonly QuoteSenderBase secondaryQuoteSender;
    public override bool UseAsyncQuoteFlow { get; protected set; }

    private static ILogger<DualQuoteSender> Log => BelridorLogging<DualQuoteSender>.Log;
}
