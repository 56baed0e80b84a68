using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.TelsaTra;
using Xunit;
using ChangeOrders = Belridor.Gulliver.QuantumResi.ChangeOrderDataService.ChangeOrderDataService;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>Issue 48: the quote screens' services, against the design cloud stand-in on loopback.</summary>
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
}
