using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Issue 72 (slot c72o): the link types the link nodes carry are counted under the family names analytics pairs them with.
/// </summary>
public class EnumHandOffTests72_c72o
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
