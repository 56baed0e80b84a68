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
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.QuantumResi);
            Assert.True(LinkType.Pegasus.IsLinkSplittingSupported());
            Assert.True(LinkType.MoreSimple.IsLinkSplittingSupported());
            Assert.False(LinkType.QS.IsLinkSplittingSupported());

            configuration.SetProductType(ProductType.RadioRA2);
            Assert.False(LinkType.Pegasus.IsLinkSplittingSupported());

            configuration.SetProductType(ProductType.StandaloneQS);
            Assert.False(LinkType.Pegasus.IsLinkSplittingSupported());
            Assert.True(LinkType.StandAloneQS.IsLinkSplittingSupported());
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
