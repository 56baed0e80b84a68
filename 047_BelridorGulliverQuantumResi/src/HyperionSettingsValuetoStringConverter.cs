/*
 * Formats one settings grid value as display text from a multi-binding, where values[0] is the raw
 * setting value and values[1] is its HyperionSettingProperty kind. Times in seconds and percent
 * limits get a localized unit appended. Enumerated settings show their enum description, and the
 * start and end times go through a localized format string. The conversion is one-way: ConvertBack
 * always throws.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using Belridor.Gulliver.CommonWpfControls.Converters;

namespace Belridor.Gulliver.QuantumResi
{
    public class HyperionSettingsValuetoStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string value = null;

            //if save editor is not come into view, exit case will be true.
            if (values[0] == DependencyProperty.UnsetValue ||
                values[0] == null ||
                values[1] == DependencyProperty.UnsetValue ||
                values[1] == null)
            {
                // Null tells the binding to show nothing, which covers the period before both
                // bound values are available.
                return null;
            }

            // If values[1] is not a HyperionSettingProperty, or its kind is not listed below, the
            // result stays null.
            if (values[1] is HyperionSettingProperty property)
            {
                EnumToDescriptionConverter enumDescriptionConverter = new EnumToDescriptionConverter();
                switch (property)
                {
                    case HyperionSettingProperty.OverrideTime:
                    case HyperionSettingProperty.ShadeOverrideTime:
                        double seconds = 0.0;
                        //Reads double value of seconds from item and parses it.
                        if (values[0] != null && double.TryParse(values[0].ToString(), out seconds))
                        {
                            // Example: an override time of 30 becomes "30" followed by the
                            // localized word for seconds; a value whose text does not parse as a
                            // double leaves the result null.
                            value = $"{seconds} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Seconds)}";
                        }
                        break;

                    case HyperionSettingProperty.HyperionUpperLimit:
                    case HyperionSettingProperty.HyperionLowerLimit:
                        ushort percentVal = 0;
                        //Reads ushort value of percent from item and parses it.
                        if (values[0] != null && ushort.TryParse(values[0].ToString(), out percentVal))
                        {
                            // Example: 75 becomes "75" followed by the localized percent word;
                            // negative, fractional or over-65535 values fail the ushort parse and
                            // show nothing.
                            value = $"{percentVal} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Percent)}";
                        }
                        break;

                    // The Sentence text flavor is passed as the converter parameter;
                    // EndHyperionBehaviour below is formatted the same way.
                    case HyperionSettingProperty.HyperionBehavior:
                    case HyperionSettingProperty.CivilTwilight:
                        //Gets the value string using EnumToDescriptionConverter.
                        value = enumDescriptionConverter.Convert(values[0], null, TextFlavor.Sentence, null).ToString();
                        break;
                    case HyperionSettingProperty.EndHyperionBehaviour:
                        //Gets the value string using EnumToDescriptionConverter.
                        value = enumDescriptionConverter.Convert(values[0], null, TextFlavor.Sentence, null).ToString();
                        break;
                    case HyperionSettingProperty.StartHyperionTime:
                   case HyperionSettingProperty.EndHyperionTime:
                        // The raw value is passed as the argument of the localized format string
                        // rather than being formatted here.
                        value = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HyperionSetting_MultipleTime,values[0]);
                        break;
                }
            }

            return value;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    
}
