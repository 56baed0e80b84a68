/*
 * Maps one bit of the global AdvancedBallastAddressingColumns flag preference to a column's
 * Visibility and writes changes back. The binding parameter names the column flag; Convert tests
 * that bit against the stored preference, and ConvertBack sets or clears it and saves the whole
 * flag value as an int.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// This converter will convert the value of the parameter to the
    /// PreferenceEnumerations.AdvancedBallastAddressingColumn enumeration and
    /// find the matching preference in
    /// AdvancedBallastAddressingColumns. The visibility for a single
    /// column will only be Visible for PreferenceEnumerations.
    /// AdvancedBallastAddressingColumns that match the parameter.
    /// </summary>
    public class AdvancedBallastAddressingColumnVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or unset parameter always yields Collapsed.
            if (parameter != null && parameter != DependencyProperty.UnsetValue)
            {
                var currentPreference = GetPreference();

                // Enum.Parse throws for an unknown name but also accepts numeric strings and
                // comma-separated names; a combined flag shows only when all its bits are set, and
                // a flag that parses to zero is always Visible because x & 0 equals 0.
                var columnParameter = (PreferenceEnumerations.AdvancedBallastAddressingColumns)Enum.Parse(typeof(PreferenceEnumerations.AdvancedBallastAddressingColumns), parameter.ToString());
                // Example: if the column flag were 4 and the preference 5, then 5 & 4 = 4, so the
                // column is Visible.
                if ((currentPreference & columnParameter) == columnParameter)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Convert back
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter != null && parameter != DependencyProperty.UnsetValue && value != null && value != DependencyProperty.UnsetValue)
            {
                var columnParameter = (PreferenceEnumerations.AdvancedBallastAddressingColumns)Enum.Parse(typeof(PreferenceEnumerations.AdvancedBallastAddressingColumns), parameter.ToString());
                // Value must be a Visibility; Hidden and Collapsed both clear the bit.
                var visibilityParameter = (Visibility)value;
                var currentPreference = GetPreference();

                // Turn on the appropriate preference value
                if (visibilityParameter == Visibility.Visible)
                {
                    currentPreference = currentPreference | columnParameter;
                }

                // Turn off the appropriate preference value
                else
                {
                    // Example: a preference of 5 with column flag 4 gives 5 & ~4 = 1.
                    currentPreference = currentPreference & ~columnParameter;
                }

                // Saved immediately on every ConvertBack at global scope, so all views read the
                // same columns.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                    PreferenceInfoType.AdvancedBallastAddressingColumns,
                    InfoObjects.ReferenceInfo.PreferenceTypes.Global,
                    (int)currentPreference);
                // Returns the flag value, not a Visibility.
                return currentPreference;
            }

            // Null when the parameter or the value is missing or unset.
            return null;
        }

        /// <summary>
        /// Private helper method to get the preference
        /// </summary>
        private PreferenceEnumerations.AdvancedBallastAddressingColumns GetPreference()
        {
            // Read fresh on every call, so changes saved elsewhere show on the next conversion.
            return (PreferenceEnumerations.AdvancedBallastAddressingColumns)
                Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                    PreferenceInfoType.AdvancedBallastAddressingColumns,
                    InfoObjects.ReferenceInfo.PreferenceTypes.Global);
        }
    }
}
