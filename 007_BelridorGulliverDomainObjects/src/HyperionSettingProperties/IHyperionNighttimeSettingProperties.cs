/*
 * Start and end times are unsigned ushort while the offsets are signed short, so only the offsets
 * can go negative, and all five values are nullable. The state adds WriteProperties and
 * ChangeToGlobal or ChangeToLocal, each returning another such state.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    public interface IHyperionNighttimeSettingProperties
    {
        ushort? HyperionStartTimeOfDay { get; set; }
        ushort? HyperionEndTimeOfDay { get; set; }
        short? OffsetStartTimeOfDay { get; set; }
        short? OffsetEndTimeOfDay { get; set; }
        HyperionEndBehaviourEnum? HyperionEndBehaviour { get; set; }
    }

    public interface IHyperionNighttimeSettingsState : IAreaHyperionNighttimeSettings, IHyperionSettingsProperties, IAreaHyperionNighttimeSettingProperties, IHyperionNighttimeSettingProperties
    {
        IHyperionNighttimeSettingsState ChangeToGlobal();
        IHyperionNighttimeSettingsState ChangeToLocal();
    }
}
