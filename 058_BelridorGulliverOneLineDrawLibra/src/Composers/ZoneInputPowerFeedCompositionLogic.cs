/*
 * Picks the input-power block for a zone power feed. It uses the normal/emergency variant only
 * when the feed's parent is a OneLineESNZeroToTenSwicthed with IsEmergencyMode set.
 */
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers;

internal class ZoneInputPowerFeedCompositionLogic : CompositionLogic
{
    public ZoneInputPowerFeedCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
    {
    }

    protected override string GetBaseComponentName()
    {
        return BaseNameForESNZeroToTenSwirched(oneLineItem.GetObjectOfType<IConnectableOneLineItem>());
    }

    private static string BaseNameForESNZeroToTenSwirched(IConnectableOneLineItem oneLineZoneInputPowerFeed)
    {
        string baseName = "InputPowerBlockForZone";

        // Any other parent type, or that type with emergency mode off, keeps the plain
        // InputPowerBlockForZone.
        if (oneLineZoneInputPowerFeed.Parent is OneLineESNZeroToTenSwicthed oneLineESNZeroToTenSwitched 
            && oneLineESNZeroToTenSwitched.IsEmergencyMode)
        {
            baseName = "InputPowerBlocNormalEmergencyForZone";
        }
        return baseName;
    }
}
