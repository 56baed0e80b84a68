/*
 * Holds three work-surface values as non-nullable doubles, so unlike the other property groups
 * they always have a value. The state adds area settings and WriteProperties, and ChangeToGlobal
 * or ChangeToLocal each return another such state.
 */
namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionWorkEnvironmentSettingProperties
    {
        double WorkSurfaceHeight { get; set; }
        double MaxSunlightPenetration { get; set; }
        double CivilTwilight { get; set; }
    }

    public interface IHyperionWorkEnvironmentSettingsState : IAreaHyperionWorkEnvironmentSettings, IHyperionSettingsProperties, IAreaHyperionWorkEnvironmentSettingProperties, IHyperionWorkEnvironmentSettingProperties
    {
        IHyperionWorkEnvironmentSettingsState ChangeToGlobal();
        IHyperionWorkEnvironmentSettingsState ChangeToLocal();
    }
}
