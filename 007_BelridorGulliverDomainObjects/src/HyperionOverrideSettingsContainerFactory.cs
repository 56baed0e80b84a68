/*
 * Picks the container kind from the owner's static type. Owners with child groups get a calculated
 * container that merges the children's values; owners with stored settings get a real container
 * that reads and writes them.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal class HyperionOverrideSettingsContainerFactory<HOS> where HOS : HyperionOverrideSettings

    {
        internal static IHyperionOverrideSettingsContainer<HOS> GetHyperionOverrideSettingsContainer(IHyperionOverrideSettingsCalculatedOwner<HOS> owner)
        {
            return new HyperionOverrideSettingsCalculatedContainer<HOS>(owner);
        }

        internal static IHyperionOverrideSettingsContainer<HOS> GetHyperionOverrideSettingsContainer(IHyperionOverrideSettingsRealOwner<HOS> owner)
        {
            return new HyperionOverrideSettingsRealContainer<HOS>(owner);
        }
    }
}
