/*
 * Pairs two nullable override values in a property interface, then combines them with area
 * settings and WriteProperties in a state that ChangeToGlobal or ChangeToLocal replaces with
 * another such state.
 */
namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionManualOverrideSettingProperties
    {
        ushort? OverrideTime { get; set; }
        byte? OverrideIndividualShadeGroup { get; set; }
    }

    public interface IHyperionManualOverrideSettingsState : IAreaHyperionManualOverrideSettings, IHyperionSettingsProperties, IAreaHyperionManualOverrideSettingProperties, IHyperionManualOverrideSettingProperties
    {
        IHyperionManualOverrideSettingsState ChangeToGlobal();
        IHyperionManualOverrideSettingsState ChangeToLocal();
    }
}
