/*
 * An owner that exposes the HOS settings object itself.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IHyperionOverrideSettingsRealOwner<HOS> : IHyperionOverrideSettingsOwner<HOS>
        where HOS : HyperionOverrideSettings
    {
        HOS Settings { get; }
    }
}
