/*
 * Merges all four property groups with a read-only uint Id and a NeedsTransfer flag into one
 * settings contract.
 */
namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionSettings : IHyperionBehaviorSettingProperties, IHyperionManualOverrideSettingProperties, IHyperionNighttimeSettingProperties, IHyperionWorkEnvironmentSettingProperties
    {
        uint Id { get; }
        bool NeedsTransfer { get; }
    }
}
