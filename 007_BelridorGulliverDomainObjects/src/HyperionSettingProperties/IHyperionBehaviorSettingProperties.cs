/*
 * Groups three nullable movement limits into a property interface and joins them with area
 * settings and WriteProperties in a state whose ChangeToGlobal and ChangeToLocal each return
 * another such state.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionBehaviorSettingProperties
    {
        HyperionBehavior? HyperionBehavior { get; set; }
        ushort? MinTimeBetweenShadeMovements { get; set; }
        byte? MaxShadeMovementsPerDay { get; set; }
    }

    public interface IHyperionBehaviorSettingsState : IAreaHyperionBehaviorSettings, IHyperionSettingsProperties, IAreaHyperionBehaviorSettingProperties, IHyperionBehaviorSettingProperties
    {
        IHyperionBehaviorSettingsState ChangeToGlobal();
        IHyperionBehaviorSettingsState ChangeToLocal();
    }
}
