using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>Issue 81: the catalogue's link rules take their HomeWorks QS branch for QuantumResi ("Homeworks" in 029's labels).</summary>
[Collection("Configured")]
public class Issue81ProductTests_w81b
{
    [Fact]
    public void PegasusLinksAreSplitForQuantumResiAndQsLinksForTheQuantumFamily()
    {
        CommandTableTests.InEdition(ProductType.QuantumResi, () =>
        {
            Assert.True(LinkType.Pegasus.IsLinkSplittingSupported());
            Assert.True(LinkType.MoreSimple.IsLinkSplittingSupported());
            Assert.False(LinkType.QS.IsLinkSplittingSupported());
        });
        CommandTableTests.InEdition(ProductType.RadioRA2, () => Assert.False(LinkType.Pegasus.IsLinkSplittingSupported()));
        CommandTableTests.InEdition(ProductType.StandaloneQS, () =>
        {
            Assert.False(LinkType.Pegasus.IsLinkSplittingSupported());
            Assert.True(LinkType.StandAloneQS.IsLinkSplittingSupported());
        });
    }
}
