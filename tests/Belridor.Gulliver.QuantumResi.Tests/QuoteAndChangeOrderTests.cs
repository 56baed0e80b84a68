/*
 * Checks three quote and report behaviours without any UI: an upload whose token is already
 * cancelled, how an address line wraps at a width, and the text of a change-order quantity when
 * more is released than targeted. Each test builds one object and asserts on one result; the
 * upload test uses the process-wide MemoryCache.Default.
 */
using System.Runtime.Caching;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.QuantumResi.Quotes.MaterialDifferenceView;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.TelsaTra;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's quotes and reports that a run shows without WPF.
/// </summary>
[Collection("Cloud")]
public class QuoteAndChangeOrderTests
{
    [Fact]
    public async Task AQuoteUploadCancelledBeforeItStartsIsReportedAsCancelled()
    {
        using var quotes = new SendQuoteManager(MemoryCache.Default);
        var (status, _, _) = await quotes.UploadQuote(new UploadQuoteDataParameters(), new CancellationToken(true));
        Assert.Equal(ActivityTaskStatus.Cancelled, status);
    }

    [Fact]
    public void AnAddressLineLongerThanTheBoxBreaksAtItsLastSpaceBeforeTheWidth()
    {
        // "12 Kingsbridge" is 14 characters, so it breaks at the space after "12", which lies
        // within the 10-character width; that space stays on the first line and CRLF starts the
        // second.
        Assert.Equal("12 \r\nKingsbridge", AddressDisplayHelper.DisplayAddressInThreeLines("12 Kingsbridge", 10));
    }

    [Fact]
    public void AChangeOrderQuantityWithMoreReleasedThanTargetedCarriesOneSign()
    {
        // Source 1, target 3, released 4: the unreleased count is -1.
        var difference = new MaterialDifference("Lobby", "Keypads", "RRD-W1RLD", "Keypad", ModelNumberType.Standard, 1, 3, 4);
        Assert.Equal("-1*", difference.ChangeOrderQuantityText);
    }
}
