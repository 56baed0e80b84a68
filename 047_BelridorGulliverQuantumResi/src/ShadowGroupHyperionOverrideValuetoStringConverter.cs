/*
 * Builds the display text for a numeric shade setting from two bound values: values[0] holds the
 * number and values[1] holds the enum naming which setting it is. Convert reads four unit suffixes
 * from the I18N reader and returns null if either input is missing. It then picks a branch by the
 * enum's type (shadow, bright or hold-visor) and a case by its member, and writes the number, a
 * space and the suffix. Settings that match no case, and numbers that don't parse as uint, leave
 * the result null.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.CommonWpfControls.Converters;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi
{    
    public class ShadowGroupHyperionOverrideValuetoStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Compared with the name of I18NManager.CurrentCulture: the US culture gets the
        /// percent-degree suffix and every other culture gets the degree-percent suffix.
        /// </summary>
        private const string CultureNameUS = "en-US";
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays null unless a case below formats a value, so unknown settings and unparseable
            // numbers show as an empty cell.
            string returnValue = null;

            // All four suffixes are looked up on every call, before the input check, although each
            // result uses at most one of them.
            string messageStringPercentDegrees = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Suffix_Percent_Degree);
            string messageStringDegreesPercent = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Suffix_Degree_Percent);
            string messageTimeSettings = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Suffix_Time);
            string messageMinutesSettings = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HSL_Program_Suffix_Minutes);
            // DependencyProperty.UnsetValue is what a MultiBinding passes for a source it has not
            // resolved yet; returning null keeps the cell blank until both values are present.
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null
                || 
                values[1] == DependencyProperty.UnsetValue || values[1] == null)
                return null;

            // The three enums are distinct types, so the type tests pick exactly one branch, or
            // none for any other kind of value.
            if (values[1] is HyperionOverrideShadowSettingsProperty)
            {
                HyperionOverrideShadowSettingsProperty hyperionOverrideShadowSettingsProperty = (HyperionOverrideShadowSettingsProperty)values[1];
                EnumToDescriptionConverter converter = new EnumToDescriptionConverter();
                uint value = 0;

                switch (hyperionOverrideShadowSettingsProperty)
                {
                    case HyperionOverrideShadowSettingsProperty.AdvanceDownAngle:
                        // The number goes through ToString before parsing, so numeric and string
                        // sources both work. A negative value, a fraction such as 12.5, or text
                        // fails uint.TryParse and leaves the result null. For example, 35 under
                        // the US culture becomes 35, a space, and the percent-degree suffix.
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            if(I18NManager.CurrentCulture.Name == CultureNameUS)
                                returnValue = string.Format("{0} {1}", value, messageStringPercentDegrees);
                            else
                                returnValue = string.Format("{0} {1}", value, messageStringDegreesPercent);
                        }
                        break;
                    case HyperionOverrideShadowSettingsProperty.AdvanceUpAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            if (I18NManager.CurrentCulture.Name == CultureNameUS)
                                returnValue = string.Format("{0} {1}", value, messageStringPercentDegrees);
                            else
                                returnValue = string.Format("{0} {1}", value, messageStringDegreesPercent);
                        }
                        break;
                    // Max azimuth values are followed by the time suffix read above, and min
                    // azimuth values by the minutes suffix.
                    case HyperionOverrideShadowSettingsProperty.MaxAzimuthAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            returnValue = string.Format("{0} {1}", value, messageTimeSettings);
                        }
                        break;
                    case HyperionOverrideShadowSettingsProperty.MinAzimuthAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            returnValue = string.Format("{0} {1}", value, messageMinutesSettings);
                        }
                        break;
                }
            }
            else if (values[1] is HyperionOverrideBrightSettingsProperty)
                    {
                HyperionOverrideBrightSettingsProperty hyperionOverrideBrightSettingsSetting = (HyperionOverrideBrightSettingsProperty)values[1];
                EnumToDescriptionConverter converter = new EnumToDescriptionConverter();
                uint value = 0;
                switch (hyperionOverrideBrightSettingsSetting)
                {
                    // Both angle cases use the same culture-dependent suffix, chosen by the same
                    // US culture check as in the shadow branch.
                    case HyperionOverrideBrightSettingsProperty.AdvanceDownAngle:
                    case HyperionOverrideBrightSettingsProperty.AdvanceUpAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            if (I18NManager.CurrentCulture.Name == CultureNameUS)
                                returnValue = string.Format("{0} {1}", value, messageStringPercentDegrees);
                            else
                                returnValue = string.Format("{0} {1}", value, messageStringDegreesPercent);
                        }
                        break;
                    // The min-percent cases take the same culture-dependent suffix as the angle
                    // cases.
                    case HyperionOverrideBrightSettingsProperty.AdvanceDownMinPercent:
                    case HyperionOverrideBrightSettingsProperty.AdvanceUpMinPercent:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            if (I18NManager.CurrentCulture.Name == CultureNameUS)
                                returnValue = string.Format("{0} {1}", value, messageStringPercentDegrees);
                            else
                                returnValue = string.Format("{0} {1}", value, messageStringDegreesPercent);
                        }
                        break;
                     // These two cases mirror the shadow branch: the time suffix for max azimuth
                     // and the minutes suffix for min azimuth.
                     case HyperionOverrideBrightSettingsProperty.MaxAzimuthAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            returnValue = string.Format("{0} {1}", value, messageTimeSettings);
                        }
                        break;
                    case HyperionOverrideBrightSettingsProperty.MinAzimuthAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            returnValue = string.Format("{0} {1}", value, messageMinutesSettings);
                        }
                        break;
                }
            }
      else     if (values[1] is HyperionOverrideHoldVisorSettingsProperty)
            {
                // Hold-visor rows have no azimuth cases, and their threshold and ramp-slope
                // settings match no case, so those settings produce null.
                HyperionOverrideHoldVisorSettingsProperty hyperionOverrideHoldVisorSettingsProperty = (HyperionOverrideHoldVisorSettingsProperty)values[1];
                EnumToDescriptionConverter converter = new EnumToDescriptionConverter();
                uint value = 0;
                switch (hyperionOverrideHoldVisorSettingsProperty)
                {
                    case HyperionOverrideHoldVisorSettingsProperty.VisorDownAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            if (I18NManager.CurrentCulture.Name == CultureNameUS)
                                returnValue = string.Format("{0} {1}", value, messageStringPercentDegrees);
                            else
                                returnValue = string.Format("{0} {1}", value, messageStringDegreesPercent);
                        }
                        break;
                    case HyperionOverrideHoldVisorSettingsProperty.VisorUpAngle:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            if (I18NManager.CurrentCulture.Name == CultureNameUS)
                                returnValue = string.Format("{0} {1}", value, messageStringPercentDegrees);
                            else
                                returnValue = string.Format("{0} {1}", value, messageStringDegreesPercent);
                        }
                        break;
                    // VisorMinOpen values are followed by the time suffix.
                    case HyperionOverrideHoldVisorSettingsProperty.VisorMinOpen:
                        if (values[0] != null && uint.TryParse(values[0].ToString(), out value))
                        {
                            returnValue = string.Format("{0} {1}", value, messageTimeSettings);
                        }
                        break;
                }
            }


            // A string when a case formatted the value, otherwise null.
            return returnValue;
        }
        /// <summary>
        /// Throws, so this multi-value converter only supports one-way bindings.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
