/*
 * Shows a chroma zone's programmed level as text from two int bindings, the level and the fade
 * rate, using ChromaZoneDisplayStringCalculator. A localized default-fade suffix is appended when
 * the level is nonzero and the fade rate is int.MinValue. Any missing or non-int value yields an
 * empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// The conversion to be done based on the custom condition
    /// </summary>
    public class ChromaZoneProgrammingLevelTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string result = string.Empty;
            if (values != null && values.Count() >= 2)
            {
                // Values beyond the first two are ignored; a null or a boxed non-int such as a
                // long fails this test.
                if (values.Take(2).All(value => value is int))
                {
                    var level = (int)values[0];
                    var fadeRate = (int)values[1];
                    result = ChromaZoneDisplayStringCalculator.GetLevelText(level, fadeRate);

                    // Append fade rate text only if there is a Level change
                    if (level != 0 && fadeRate == int.MinValue)
                    {
                        // For example, level 50 with fade rate int.MinValue gives the level text
                        // followed by the default-fade text.
                        result = result + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.IDS_CHROMA_ZONE_DEFAULT_FADE, null);
                    }
                }
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing tells WPF to leave the source unchanged.
            return new object[] { Binding.DoNothing };
        }
    }

}
