/*
 * The common contract of quote senders: limits, required properties, the async flag, and upload,
 * permission and URL operations. Subclasses report step status and progress through the two Raise
 * methods, which raise StatusUpdate and UploadProgress; the progress is also stored in
 * currentProgress, which other senders read through CurrentProgress. The limits default to
 * int.MaxValue unless a subclass sets them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Dto.Quote;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;

namespace Belridor.Gulliver.QuantumResi.Quotes.QuoteSender;

internal abstract class QuoteSenderBase
{
    public int LineItemsWarningThreshold { get; set; } = int.MaxValue;
    public int LineItemsErrorThreshold { get; set; } = int.MaxValue;
    public int ProductsQuantityErrorThreshold { get; set; } = int.MaxValue;
    public virtual List<string> RequiredProperties { get; set; } = new List<string>();
    /// <summary>
    /// This field is internal, so subclasses and other senders can set it directly without going
    /// through the private setter of CurrentProgress.
    /// </summary>
    internal uint currentProgress;
    public abstract bool UseAsyncQuoteFlow { get; protected set; }

    internal abstract string Name();
    internal event Action<SendToQuotesToolStepResult> StatusUpdate;
    internal event Action<uint> UploadProgress;
    internal abstract Task<UploadQuoteResult> QuoteUpload(
        UploadQuoteDataParameters quoteDetails,
        DesignOptionDto designOptionDto,
        CancellationToken cancellationToken);
    public abstract Task<(bool canUserCreateQuote, string denialReason)> CanUserCreateQuote(CancellationToken cancellationToken);
    public abstract Task<(string url, string urlText)> GetManageQuotesUrl(CancellationToken cancellationToken);
    internal virtual uint CurrentProgress
    {
        get => currentProgress;

        private set => currentProgress = value;
    }
    protected void RaiseStatusUpdateEventToQuoteManager(
        SendToQuotesToolStep step,
        ActivityTaskStatus status,
        string message = "")
    {
        // With no subscriber, no result object is built.
        if (StatusUpdate != null)
        {
            var result = new SendToQuotesToolStepResult(step) { TaskStatus = status, Message = message };
            StatusUpdate.Invoke(result);
        }
    }

    protected void RaiseUploadProgressEvent(uint value)
    {
        // The value is stored before handlers run, so a handler that reads CurrentProgress sees
        // the new value.
        currentProgress = value;
        UploadProgress?.Invoke(value);
    }

    /// <summary>
    /// By default there are no currencies and the default currency is null.
    /// </summary>
    public virtual async Task<QuoteCurrencies> GetQuoteCurrencies(CancellationToken cancellationToken)
    {
        return await Task.FromResult(new QuoteCurrencies
        {
            AvailableCurrencies = new List<string>(),
            DefaultCurrency = null
        });
    }

    /// <summary>
    /// Only the progress is reset; any other state a subclass keeps is unaffected unless it
    /// overrides this method.
    /// </summary>
    internal virtual void Reset()
    {
        currentProgress = 0;
    }
}
