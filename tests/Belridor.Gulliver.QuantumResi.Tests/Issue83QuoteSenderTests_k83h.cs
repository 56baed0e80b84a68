using System.Runtime.Caching;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.TelsaTra;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>Issue 83 item 4: Quote > Generate quote sends through the sender the CreateQuote flag's value names.</summary>
[Collection("Cloud")]
public class Issue83QuoteSenderTests_k83h : IDisposable
{
    public Issue83QuoteSenderTests_k83h()
    {
        // The cloud senders' services are built for the signed-in user.
        CommonServicesContainer.Init();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    [Fact]
    public void EachValueOfTheQuoteFlagPicksItsSenderAndAnUnknownValueNone()
    {
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        try
        {
            // The quotes tool (DTDT) asks for the opportunity and runs in step; MuleSoft asks for a quote label and runs async.
            (bool Async, string Required) Sender(string flagValue)
            {
                flags.SetFeatureFlagValue(FeatureFlagType.CreateQuote, flagValue);
                using var quotes = new SendQuoteManager(MemoryCache.Default);
                return (quotes.UseAsyncQuoteFlow(), Assert.Single(quotes.GetRequiredProperties()));
            }

            Assert.Equal((false, "OpportunityId"), Sender("DTDTOnly"));
            Assert.Equal((true, "QuoteLabel"), Sender("MuleSoftOnly"));
            Assert.Equal((true, "QuoteLabel"), Sender("MuleSoftRLMOnly"));
            // Both are sent to; the quotes tool's answer is the one shown.
            Assert.Equal((false, "OpportunityId"), Sender("DTDTAndMuleSoftShowDTDT"));

            // Refused: a value the flag does not know reads as None, which has no sender.
            flags.SetFeatureFlagValue(FeatureFlagType.CreateQuote, "DTDT");
            using var none = new SendQuoteManager(MemoryCache.Default);
            Assert.Throws<NotImplementedException>(() => none.UseAsyncQuoteFlow());
        }
        finally
        {
            flags.SetFeatureFlagValue(FeatureFlagType.CreateQuote, null);
        }
    }
}
