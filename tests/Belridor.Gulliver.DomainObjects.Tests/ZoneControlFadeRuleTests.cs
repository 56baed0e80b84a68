using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>007's business rules, run as the domain objects register and reach them.</summary>
[Collection("Configured")]
public class ZoneControlFadeRuleTests
{
    [Fact]
    public void AZoneControlFadeAboveTheRangeIsRefusedWithTheMaximumTheRuleChecks()
    {
        var zoneControlUI = (ZoneControlUI)Activator.CreateInstance(typeof(ZoneControlUI), nonPublic: true)!;

        // SetPropertyInternal pre-validates the fade against the rules ZoneControlUI registers, as a property set does.
        var thrown = Assert.Throws<PreValidationException>(() => zoneControlUI.SetPropertyInternal("PressFadeOnTimeOrRateValue", (ushort)40000));
        Assert.Contains("32767", thrown.Message);
        Assert.DoesNotContain("8191", thrown.Message);
    }
}
