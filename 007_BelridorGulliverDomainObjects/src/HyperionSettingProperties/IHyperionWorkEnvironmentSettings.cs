/*
 * Written for the build: the work-environment value holder (HyperionWorkEnvironmentSettings), its
 * states and the area's work-environment state name these two interfaces, which the first commit
 * declares nowhere; they join the groups as the manual-override and nighttime files join theirs.
 */
namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionWorkEnvironmentSettings : IHyperionSettingsProperties, IHyperionWorkEnvironmentSettingProperties
    {
    }

    public interface IAreaHyperionWorkEnvironmentSettings : IHyperionSettingsProperties, IAreaHyperionWorkEnvironmentSettingProperties, IHyperionWorkEnvironmentSettingProperties
    {
    }
}
