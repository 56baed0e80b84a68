/*
 * Two-way converter between a stored NLO level number and its display text, such as 45 followed by
 * the localized percent symbol. The UnaffectedLevel value maps to and from the panel's unaffected
 * display text instead of a percentage.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NLOLevelValueToDisplayLevelValueConverter : IValueConverter
    {
        /// <summary>
        /// Same value as in NLOShowLevelImageConverter; both converters treat it as the unaffected
        /// level.
        /// </summary>
        private const int UnaffectedLevel = 65280;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var levelValueForDisplay = string.Empty;
            if (value != null)
            {
                // Parsing the text form accepts any numeric or string value using the current
                // culture. Values that don't parse give empty text.
                if (double.TryParse(value.ToString(), out double level))
                {
                    levelValueForDisplay = level != UnaffectedLevel ?
                        $"{level} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PercentageSymbol)}" : NaturalLightOptimizationRightPanelViewModel.UnaffectedDisplayValue;
                }
            }
            return levelValueForDisplay;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object valueToSet = null;
            // Only double targets are converted; any other target type, or null input, returns
            // null.
            if (value != null && Type.GetTypeCode(targetType) == TypeCode.Double)
            {
                var valueEntered = value.ToString();
                var trailChar = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PercentageSymbol);
                // Whitespace is trimmed, then trailing characters of the localized percent symbol
                // are removed. A number typed with the symbol after it, with or without a space,
                // therefore parses to that number.
                if (double.TryParse(valueEntered.Trim().TrimEnd(trailChar.ToCharArray()), out double valueAsPercentage))
                {
                    valueToSet = valueAsPercentage;
                }
                else if (value.ToString() == NaturalLightOptimizationRightPanelViewModel.UnaffectedDisplayValue)
                {
                    valueToSet = UnaffectedLevel;
                }
                else
                {
                    // Any other text becomes double.MaxValue rather than null.
                    valueToSet = double.MaxValue;
                }
            }
            return valueToSet;
        }
    }
}
