/*
 * Checks IsLinkSplittingSupported per link type under three product types, each set through
 * CommandTableTests.InEdition so the earlier type is restored afterwards.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>The catalogue's link rules take their HomeWorks QS branch for QuantumResi ("Homeworks" in 029's labels).</summary>
[Collection("Configured")]
public class LinkSplittingTests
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
        // Pegasus splits under QuantumResi but not under RadioRA2 or StandaloneQS, so the answer
        // depends on the configured product, not only on the link type.
        CommandTableTests.InEdition(ProductType.RadioRA2, () => Assert.False(LinkType.Pegasus.IsLinkSplittingSupported()));
        CommandTableTests.InEdition(ProductType.StandaloneQS, () =>
        {
            Assert.False(LinkType.Pegasus.IsLinkSplittingSupported());
            Assert.True(LinkType.StandAloneQS.IsLinkSplittingSupported());
        });
    }
}
