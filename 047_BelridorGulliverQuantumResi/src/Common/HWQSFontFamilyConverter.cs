/*
 * WPF converter that returns a font family for a style key passed as the converter parameter.
 * Three keys are handled here; every other key goes to the base converter.
 */
using System.Windows.Media;
using Belridor.Gulliver.WpfResources.BelridorConverters;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class HWQSFontFamilyConverter : BelridorFontFamilyConverter
    {
        private static readonly FontFamily DefaultHWQSFontFamily  = new FontFamily("Segoe UI") ;
        private static readonly FontFamily ArialHWQSFontFamily = new FontFamily("Arial");
        private static FontFamily simsunFontFamily = new System.Windows.Media.FontFamily("Simsun");

        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must not be null, because calling ToString on null throws.
            switch (parameter.ToString())
            {
                case "HWQSBaseFontFamilyStyle":
                       return DefaultHWQSFontFamily;
                case "HWQSAlternateFontFamilyStyle":
                    return ArialHWQSFontFamily;
                // Only the zh-CN culture gets Simsun. Any other culture breaks out of the switch
                // and receives Arial below.
                case "ReportFontFamilyStyle":
                    if (culture.Name == "zh-CN")
                    {
                        return simsunFontFamily;
                    }
                    break;
                default:
                    // The as cast yields null if the base converter returns anything other than a
                    // FontFamily.
                    return base.Convert(value, targetType, parameter, culture) as FontFamily;
            }
            return ArialHWQSFontFamily;
        }
    }
}
