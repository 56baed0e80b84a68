/*
 * A placeholder sender for when quotes are not sent. It refuses quote creation, logs any use of
 * its progress or upload as unexpected, and throws for the async flag and for the manage quotes
 * URL.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes.QuoteSender;

[BelridorLogging]
internal class NoneQuoteSender : QuoteSenderBase
{
    internal override string Name()
    {
        return "Quotes Will Not Be Sent";
    }

    /// <summary>
    /// Reading the progress is logged as unexpected, but the stored value is still returned.
    /// </summary>
    internal override uint CurrentProgress
    {
        get
        {
            Log.LogInformation($"{nameof(NoneQuoteSender)} - {nameof(CurrentProgress)} unexpectedly accessed.");
            return currentProgress;
        }
    }

    /// <summary>
    /// Both reading and setting throw, and the base class never sets this property.
    /// </summary>
    public override bool UseAsyncQuoteFlow
    {
        get => throw new NotImplementedException($"{nameof(NoneQuoteSender)} - {nameof(UseAsyncQuoteFlow)} unexpectedly accessed.");
        protected set => throw new NotImplementedException($"{nameof(NoneQuoteSender)} - {nameof(UseAsyncQuoteFlow)} unexpectedly set.");
    }

    internal override Task<UploadQuoteResult> QuoteUpload(
        UploadQuoteDataParameters quoteDetails,
        DesignOptionDto designOptionDto,
        CancellationToken cancellationToken)
    {
        Log.LogInformation($"{nameof(NoneQuoteSender)} - {nameof(QuoteUpload)} unexpectedly invoked.");
        // The list is empty rather than null, so callers can enumerate ErrorDetails; QuoteUrl is
        // left unset.
        return Task.FromResult(new UploadQuoteResult() {ErrorDetails = new List<ErrorResponse>()});
    }

    public override Task<(bool canUserCreateQuote, string denialReason)> CanUserCreateQuote(CancellationToken cancellationToken)
    {
        // Refused with an empty reason.
        return Task.FromResult<(bool canUserCreateQuote, string denialReason)>((false, string.Empty));
    }

    public override Task<(string url, string urlText)> GetManageQuotesUrl(CancellationToken cancellationToken)
    {
        throw new NotImplementedException($"{nameof(NoneQuoteSender)} - {nameof(GetManageQuotesUrl)} unexpectedly invoked.");
    }
    private static ILogger<NoneQuoteSender> Log => BelridorLogging<NoneQuoteSender>.Log;
}
