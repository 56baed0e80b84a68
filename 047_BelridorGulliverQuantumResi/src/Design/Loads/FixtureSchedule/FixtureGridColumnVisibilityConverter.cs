/*
 * Shows or hides fixture grid columns from a user preference that stores one bit per column.
 * Convert reads the preference named by PreferenceInfoType and tests the column bits given as the
 * binding parameter. ConvertBack sets or clears those bits, saves the result back to the same
 * preference, and returns it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// Converter to toggle the visibility of fixture grid columns.
    /// </summary>
    public class FixtureGridColumnVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Property with the location to fetch the user preference.
        /// </summary>
        public PreferenceInfoType PreferenceInfoType { get; set; }
        /// <summary>
        /// Convert preference value to boolean to show/hide the column.
        /// </summary>
        /// <param name="value">Ignored.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">The identifier of the column.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Visibility of column.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a boxed int, because the cast below throws for other types
            // such as a string. Without a parameter, the column is collapsed.
            if (parameter != null && parameter != DependencyProperty.UnsetValue)
            {
                int preference = GetPreference();
                var column = (int)parameter;
                // All bits of the column value must be set. For example, with preference 6, column
                // 4 is visible (6 & 4 = 4) and column 1 is collapsed (6 & 1 = 0).
                if ((preference & column) == column)
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Stores the column's visibility in the user preference.
        /// </summary>
        /// <param name="value">The new visibility.</param>
        /// <param name="targetTypes">Ignored.</param>
        /// <param name="parameter">The column location.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>The new preference value, or null without a column or visibility.</returns>
        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            if (parameter != null && parameter != DependencyProperty.UnsetValue && value != null && value != DependencyProperty.UnsetValue)
            {
                var column = (int)parameter;
                var visibility = (Visibility)value;
                int preference = GetPreference();
                if (visibility == Visibility.Visible)
                {
                    // Showing column 1 when the preference is 6 gives 7; hiding column 4 at the
                    // branch below gives 2.
                    preference |= (int)column;
                }
                else
                {
                    preference &= ~column;
                }
                // ConvertBack saves the preference as a side effect before returning it, so each
                // change is stored right away under PreferenceInfoType.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType, PreferenceTypes.User, preference);
                return preference;
            }
            return null;
        }

        private int GetPreference()
        {
            // The stored user value is cast straight to int, so the preference must hold an
            // integer.
            return (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType, PreferenceTypes.User);
        }
    }
}
