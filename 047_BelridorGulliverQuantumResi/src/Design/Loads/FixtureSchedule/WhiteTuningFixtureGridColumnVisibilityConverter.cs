/*
 * The white-tuning grid's version of the column visibility converter. It uses one fixed
 * preference, WhiteTuningFixtureScheduleColumns, and the parameter names the column's flag, parsed
 * from text rather than cast from a number. Convert shows a column when all its flags are set, and
 * ConvertBack updates and saves the flags and returns them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// Converter to toggle the visibility of white tuning fixture grid columns.
    /// </summary>
    public class WhiteTuningFixtureGridColumnVisibilityConverter : IValueConverter
    {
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
            if (parameter != null && parameter != DependencyProperty.UnsetValue)
            {
                WhiteTuningFixtureScheduleColumns preference = GetPreference();
                // Enum.Parse takes the parameter's text, so a flag name, a comma-separated list of
                // names or a numeric string all work. Unknown text throws ArgumentException.
                var column = (WhiteTuningFixtureScheduleColumns)Enum.Parse(typeof(WhiteTuningFixtureScheduleColumns), parameter.ToString());
                // A column given as several combined flags is shown only when every one of them is
                // set in the preference.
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
                var column = (WhiteTuningFixtureScheduleColumns)Enum.Parse(typeof(WhiteTuningFixtureScheduleColumns), parameter.ToString());
                var visibility = (Visibility)value;
                WhiteTuningFixtureScheduleColumns preference = GetPreference();
                if (visibility == Visibility.Visible)
                {
                    preference |= column;
                }
                else
                {
                    // Clearing uses the complement, so other columns' flags stay untouched.
                    // ConvertBack accepts the same parameter forms as Convert.
                    preference &= ~column;
                }
                // The flags are saved as an int, but the return value is the enum itself.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.WhiteTuningFixtureCustomizeColumns, PreferenceTypes.User, (int)preference);
                return preference;
            }
            return null;
        }

        private WhiteTuningFixtureScheduleColumns GetPreference()
        {
            // The stored value is cast straight to the flags enum, so bits without a name survive
            // reads and writes unchanged.
            return (WhiteTuningFixtureScheduleColumns)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.WhiteTuningFixtureCustomizeColumns, PreferenceTypes.User);
        }
    }
}
