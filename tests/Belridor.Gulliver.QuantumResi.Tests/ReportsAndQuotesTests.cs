using System.Runtime.Caching;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.TelsaTra;
using Xunit;
using ChangeOrders = Belridor.Gulliver.QuantumResi.ChangeOrderDataService.ChangeOrderDataService;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>The quote screens' services, against the design cloud stand-in on loopback.</summary>
[Collection("Cloud")]
public class ReportsAndQuotesTests : IDisposable
{
    public ReportsAndQuotesTests()
    {
        CommonServicesContainer.Init();
        Assert.Equal(AuthenticationResult.AuthenticationSuccess, UserManager.Instance.AuthenticateNewUser());
        TelsaTraContainer.Init();
    }

    public void Dispose() => UserManager.Instance.RemoveUserDetail();

    [Fact]
    public async Task TheChangeOrderScreenReadsAnOpportunitysRevisionsAndItsBlanketAndRefusesNoId()
    {
        var revisions = new RevisionsSearchResult
        {
            ProjectId = "204517",
            ProjectName = "Tower",
            Opportunities =
            [
                new OpportunityInfo
                {
                    OpportunityId = "opp-1", OpportunityName = "Tower lobby", QuoteId = "Q-1",
                    Revisions =
                    [
                        new RevisionInfo { RevisionId = "r1", RevisionRID = 1, RevisionType = RevisionType.N, CreatedOn = new DateTime(2026, 1, 5), DesignOption = new DesignOptionDto { Name = "Option A" } },
                        new RevisionInfo { RevisionId = "r2", RevisionRID = 2, RevisionType = RevisionType.BL },
                    ],
                },
            ],
        };
        CloudServiceFolder.Cloud.Put("change-order/revisions/opp-1", System.Text.Json.Nodes.JsonNode.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(revisions,
            new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore })));
        var changeOrders = new ChangeOrders();

        OqtQuoteProjectData project = await changeOrders.GetRevisionsAsync("opp-1", default);
        Assert.Equal(("204517", "Tower"), (project.QuoteProjectId, project.QuoteProjectName));
        OqtQuoteOpportunityData opportunity = Assert.Single(project.Opportunities);
        Assert.Equal("Option A", opportunity.Revisions[0].DesignOptionName);
        Assert.False(string.IsNullOrEmpty(opportunity.Revisions[1].DesignOptionName)); // the blanket's own display name
        Assert.All(opportunity.Revisions, revision => Assert.Equal("opp-1", revision.OpportunityId));
        Assert.Equal(DateTime.MinValue, opportunity.Revisions[1].CreatedOn);
        Assert.True(opportunity.HasBlanketRevision);
        Assert.False(opportunity.HasChangeOrderRevision);

        // The blanket keeps, per opportunity, only its blanket revision.
        OqtQuoteProjectData blanket = await changeOrders.GetBlanketAsync("opp-1", default);
        Assert.Equal(RevisionType.BL, Assert.Single(Assert.Single(blanket.Opportunities).Revisions).RevisionType);

        // Refused: no id is asked for before any service is reached.
        await Assert.ThrowsAsync<ArgumentNullException>(() => changeOrders.GetRevisionsAsync("", default));
    }

    // Quote > Generate quote sends through the sender the CreateQuote flag's value names.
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
