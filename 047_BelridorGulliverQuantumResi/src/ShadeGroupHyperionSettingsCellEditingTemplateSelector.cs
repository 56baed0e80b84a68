/*
 * Chooses the editor that a settings grid cell shows in edit mode. SelectTemplate checks the row
 * type (shadow, bright or hold-visor settings) and the setting that row carries, and returns one
 * of the DataTemplate properties assigned by the view: angle and percent values get a text box,
 * threshold switches get a check box, and ramp-slope presets get the ramp-slope editor. Any row or
 * setting that is not listed falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.QuantumResi
{
    public class ShadeGroupHyperionSettingsCellEditingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// All the template properties are plain auto-properties with no default, so a template
        /// left unassigned gives null for the cells that would use it.
        /// </summary>
        public DataTemplate TextBoxTemplate
        {
            get;
            set;
        }

        public DataTemplate ComboBoxTemplate
        {
            get;
            set;
        }

        public DataTemplate TimeclockTemplate
        {
            get;
            set;
        }

        public DataTemplate CheckBoxTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Returned only for the threshold switch on hold-visor rows; the shadow and bright
        /// switches use CheckBoxTemplate.
        /// </summary>
        public DataTemplate CheckBoxVisorTemplate
        {
            get;
            set;
        }

        public DataTemplate RampSlopeTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// A shadow row whose setting is not in its switch drops to the bright test and fails it.
        /// It then enters the else branch, where the hold-visor cast gives null, and so reaches the
        /// base call. Bright rows have no ramp-slope case, so they never get RampSlopeTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ShadeGroupHyperionShadowSettingsPropertyData)
                    {
                    ShadeGroupHyperionShadowSettingsPropertyData hyperionSetting = item as ShadeGroupHyperionShadowSettingsPropertyData;
                        switch (hyperionSetting.HyperionOverrideProperty)
                        {
                            case HyperionOverrideShadowSettingsProperty.AdvanceDownAngle:
                            case HyperionOverrideShadowSettingsProperty.AdvanceUpAngle:
                            case HyperionOverrideShadowSettingsProperty.MaxAzimuthAngle:
                            case HyperionOverrideShadowSettingsProperty.MinAzimuthAngle:
                                return TextBoxTemplate;
                            case HyperionOverrideShadowSettingsProperty.UseElevationAzimuthThresholds:
                                return CheckBoxTemplate;
                            case HyperionOverrideShadowSettingsProperty.RampSlopePresets:
                                return RampSlopeTemplate;
                            default:
                                break;
                        }
                    }

            // This if is not chained to the shadow test. Its else branch handles hold-visor rows,
            // and it receives every item that is not a bright row, including shadow rows that fell
            // through.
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
                                    return TextBoxTemplate;
                               case HyperionOverrideBrightSettingsProperty.UseElevationAzimuthAndMinPercentThresholds:
                                    return CheckBoxTemplate;
                                default:
                                    break;
                            }
                        }
                    }
            else
                  {
                        // The as cast gives null for any other item type, and the null check then
                        // sends that item on to the base call.
                        ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData hyperionHoldVisorSetting
                       = item as ShadeGroupHyperionHoldVisorOverrideSettingsPropertyData;
                        if (hyperionHoldVisorSetting != null)
                        {
                            switch (hyperionHoldVisorSetting.HyperionOverrideProperty)
                            {
                                case HyperionOverrideHoldVisorSettingsProperty.VisorDownAngle:
                                case HyperionOverrideHoldVisorSettingsProperty.VisorUpAngle:
                                case HyperionOverrideHoldVisorSettingsProperty.VisorMinOpen:
                                    return TextBoxTemplate;
                                case HyperionOverrideHoldVisorSettingsProperty.UseElevationAzimuthThresholds:
                                    return CheckBoxVisorTemplate;
                                case HyperionOverrideHoldVisorSettingsProperty.RampSlope:
                                    return RampSlopeTemplate;
                                default:
                                    break;
                            }
                        }
                  }
            // The base DataTemplateSelector returns null, so unmatched cells get no editing
            // template.
            return base.SelectTemplate(item, container);
        }
    }
}
