/*
 * Written for the build: the area's Hyperion settings (Area.HyperionSettings, the area setting states
 * and AreaHyperionSettingsPropertyData) are typed IAreaHyperionSettings, which the first commit declares
 * nowhere. It joins the four area setting interfaces of AreaHyperionSettings.cs, whose use-default flags
 * its callers read and set, with IHyperionSettings (Id, NeedsTransfer), which every implementer has and the
 * window types read.
 */
namespace Belridor.Gulliver.DomainObjects.HyperionSettingProperties
{
    /// <summary>The Hyperion settings of an area, each group with its use-default flag.</summary>
    public interface IAreaHyperionSettings : IHyperionSettings, IAreaHyperionBehaviorSettingProperties, IAreaHyperionManualOverrideSettingProperties,
        IAreaHyperionNighttimeSettingProperties, IAreaHyperionWorkEnvironmentSettingProperties
    {
    }
}
