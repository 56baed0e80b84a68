using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The link types the link nodes carry are counted under the family names analytics pairs them with.
/// </summary>
public class LinkFamilyCountTests
{
    [Fact]
    public void LinkNodesTypesAreCountedUnderTheirFamilies()
    {
        Assert.Equal("DALI", LinkTypeAnalyticsHelper.GetLinkTypeNameForAnalytics(LinkType.Dali));
        Assert.Equal("HWI", LinkTypeAnalyticsHelper.GetLinkTypeNameForAnalytics(LinkType.HWI));
        Assert.Equal("RadioRA2", LinkTypeAnalyticsHelper.GetLinkTypeNameForAnalytics(LinkType.RadioRA2));
        Assert.Equal("WiredDimmer", LinkTypeAnalyticsHelper.GetLinkTypeNameForAnalytics(LinkType.WiredDimmer));
    }
}
