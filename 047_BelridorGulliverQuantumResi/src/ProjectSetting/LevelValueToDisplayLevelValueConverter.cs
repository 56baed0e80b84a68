/*
 * Converts level values to display text and back. A number becomes that number followed by the
 * localized percent text, and the sentinel 65280 becomes the localized unaffected text.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    ///  Converter: to used for LevelValue to display Level value (ex: Mass value to 100 %)
    /// </summary>
    public class LevelValueToDisplayLevelValueConverter : IValueConverter
    {
        /// <summary>
        /// Read once per converter instance, so both directions compare against the same text.
        /// </summary>
        string unaffectedValue = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringResources.UnAffectedFadeRateDisplayText);
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            string stringValue = string.Empty;
            uint convertedValue = 0;
            // For null, or for text that does not parse as a uint, the result stays the empty
            // string.
            if (value != null && uint.TryParse(value.ToString(), out convertedValue))
            {
                if (convertedValue==65280)
                {
                    return unaffectedValue;
                }
                 stringValue = string.Format("{0} {1}", convertedValue, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringResources.Percent));
            }
            return stringValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            uint convertedValue = 0;
            if (value != null)
            {
                string valueString = value.ToString();
                if (valueString.Equals(unaffectedValue))
                {
                    // The unaffected text maps back to 65280 boxed as a ushort, while the numeric
                    // path below returns a uint.
                    return (ushort)65280;
                }
                string percentString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringResources.Percent);
                // TrimEnd removes any trailing characters that appear in the percent text. If that
                // text is "%", "75 %" becomes "75 ", and uint.TryParse accepts the trailing space
                // by default. Text that still fails to parse returns null.
                valueString = valueString.TrimEnd(percentString.ToCharArray());
                if (uint.TryParse(valueString, out convertedValue))
                {
                    return convertedValue;
                }
            }
            return null;
        }
    }
}
