/*
 * Chooses the read-only template that a settings grid cell shows when it is not being edited. The
 * decision follows the same row types and setting cases as the editing selector. Values get a text
 * template, threshold switches get a boolean template, and ramp-slope presets get a text template
 * in place of an editor. Rows or settings that are not covered fall through to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.QuantumResi
{
    public class ShadeGroupHyperionSettingsCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// None of these template properties has a default, so a template left unassigned gives
        /// null for the cells that would use it.
        /// </summary>
        public DataTemplate TextTypeTemplate
        {
            get;
            set;
        }

        public DataTemplate TimeclockTemplate
        {
            get;
            set;
        }

        public DataTemplate BooleanTypeTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Returned only for the threshold switch on hold-visor rows; the shadow and bright
        /// switches use BooleanTypeTemplate.
        /// </summary>
        public DataTemplate CheckBoxVisorTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Shown for the ramp-slope preset setting on shadow and hold-visor rows; bright rows have
        /// no such case.
        /// </summary>
        public DataTemplate RampSlopeTextTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Unmatched shadow settings continue to the bright test. That test fails, so they enter
        /// the else branch, where the hold-visor cast yields null, and they reach the base call.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ShadeGroupHyperionShadowSettingsPropertyData)
            {
                ShadeGroupHyperionShadowSettingsPropertyData hyperionSetting = item as ShadeGroupHyperionShadowSettingsPropertyData;
                if (hyperionSetting != null)
                {
                    switch (hyperionSetting.HyperionOverrideProperty)
                            {
                                case HyperionOverrideShadowSettingsProperty.AdvanceDownAngle:
                                case HyperionOverrideShadowSettingsProperty.AdvanceUpAngle:
                                case HyperionOverrideShadowSettingsProperty.MaxAzimuthAngle:
                                case HyperionOverrideShadowSettingsProperty.MinAzimuthAngle:
                                    return TextTypeTemplate;
                        case HyperionOverrideShadowSettingsProperty.UseElevationAzimuthThresholds:
                                    return BooleanTypeTemplate;
                                case HyperionOverrideShadowSettingsProperty.RampSlopePresets:
                                    return RampSlopeTextTemplate;
                                default:
                                    break;
                            }
                        }
                    }
            // This is a separate if, not an else-if. Its else branch runs for every item that is
            // not a bright row, including shadow rows that fell through.
            if (item is ShadeGroupHyperionBrightSettingsPropertyData)
            {
                ShadeGroupHyperionBrightSettingsPropertyData hyperionBrightSetting
               = item as ShadeGroupHyperionBrightSettingsPropertyData;
                if (hyperionBrightSetting != null)
                {
                    switch (hyperionBrightSetting.HyperionOverrideProperty)
                            {
                        case HyperionOverrideBrightSettingsProperty.AdvanceDownAngle:
                        case HyperionOverrideBrightSettingsProperty.AdvanceDownMinPercent:
                        case HyperionOverrideBrightSettingsProperty.AdvanceUpAngle:
                        case HyperionOverrideBrightSettingsProperty.AdvanceUpMinPercent:
                        case HyperionOverrideBrightSettingsProperty.MaxAzimuthAngle:
                        case HyperionOverrideBrightSettingsProperty.MinAzimuthAngle:
                                    return TextTypeTemplate;
                        case HyperionOverrideBrightSettingsProperty.UseElevationAzimuthAndMinPercentThresholds:
                                    return BooleanTypeTemplate;
                                default:
                                    break;
                            }
                        }
            }
                else
                  {
                // The as cast gives null for any other item type, and the null check then routes
                // that item to the base call.
                ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData hyperionHoldVisorSetting
                        = item as ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData;
                if (hyperionHoldVisorSetting != null)
                    {
                    switch (hyperionHoldVisorSetting.HyperionOverrideProperty)
                        {
                        case HyperionOverrideHoldVisorSettingsProperty.VisorDownAngle:
                        case HyperionOverrideHoldVisorSettingsProperty.VisorUpAngle:
                        case HyperionOverrideHoldVisorSettingsProperty.VisorMinOpen:
                                    return TextTypeTemplate;
                        case HyperionOverrideHoldVisorSettingsProperty.UseElevationAzimuthThresholds:
                                    return CheckBoxVisorTemplate;
                        case HyperionOverrideHoldVisorSettingsProperty.RampSlope:
                                    return RampSlopeTextTemplate;
                                default:
                                    break;
                            }
                    }
                    }
                    // The base selector returns null, so unmatched cells get no display template.
                    return base.SelectTemplate(item, container);
        }
    }
}
