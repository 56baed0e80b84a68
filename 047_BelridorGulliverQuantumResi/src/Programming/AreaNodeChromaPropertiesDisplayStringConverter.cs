/*
 * Turns ten bound chroma-zone properties of an area node into the text shown for it on the logic
 * sheet, or into an empty string when any input is missing or malformed. The parsed values are
 * passed to ChromaZoneDisplayStringCalculator.GetDisplayString, which builds the text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Converter used to convert model view properties to a display string value shown in the logic sheet.
    /// </summary>
    public class AreaNodeChromaPropertiesDisplayStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts model view properties to a sting value.
        /// </summary>
        /// <param name="values">Collection of involved property values.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Destination string.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string displayString = string.Empty;

            // note: if you update member size you also need to update converter code below.
            if (values.Length == 10)
            {
                // Only the first nine inputs must be set; the tenth, the member count, may be null
                // or unset.
                bool notNull = values.Take(9).All(value => value != DependencyProperty.UnsetValue && value != null);
                if (notNull)
                {
                    // Each value is parsed from its ToString text, so a boxed int 5 and the string
                    // "5" both work, while "abc" or an empty text at any position makes the result
                    // an empty string.
                    if (int.TryParse(values[0].ToString(), out int zoneID) &&
                        int.TryParse(values[1].ToString(), out int levelPriority) &&
                        int.TryParse(values[2].ToString(), out int fadeTime) &&
                        int.TryParse(values[3].ToString(), out int chromaZoneMasterID) &&
                        bool.TryParse(values[4].ToString(), out bool chromaZoneMasterLeading) &&
                        int.TryParse(values[5].ToString(), out int zoneAssignment) &&
                        int.TryParse(values[6].ToString(), out int inTableLevelPriority) &&
                        int.TryParse(values[7].ToString(), out int occDefault) &&
                        int.TryParse(values[8].ToString(), out int unoccDefault))
                    {
                        int? memberCount = null;
                        // The member count is used only when it arrives as a boxed int; a string
                        // such as "3" becomes null here.
                        if (values[9] is int)
                        {
                            memberCount = (int)values[9];
                        }

                        displayString = ChromaZoneDisplayStringCalculator.GetDisplayString(memberCount, occDefault, zoneID, levelPriority, zoneAssignment, fadeTime, chromaZoneMasterID, chromaZoneMasterLeading, inTableLevelPriority, unoccDefault, true);
                    }
                }
            }

            return displayString;
        }

        /// <summary>
        /// Unused.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
