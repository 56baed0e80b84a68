/*
 * Turns a bitmask of LSIOptionType values into one comma-separated line of localized option names,
 * shown read-only in the schedule grid. Conversion back always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// Create readond only options or better known as "promotions" when ballasts
    /// support them. All promotion on a ballast is described using a bitmask
    /// of LSIOptionTypes.
    /// </summary>
    public class SelectedOptionTypesToStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts the selected options to text.
        /// One option or "None".
        /// </summary>
        /// <param name="value">Options as a bitmask</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Options in text format, defaults to "None" if there are no options.</returns>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = string.Empty;
            if (value is LSIOptionType)
            {
                var options = (LSIOptionType)value;
                // The order of PossibleOptionTypes sets the order of names in the output.
                foreach (LSIOptionType optionType in LSIOptionTypeExtenstionMethods.PossibleOptionTypes)
                {
                    // Any shared bit counts, so an option type made of several bits matches if the
                    // mask holds just one of them.
                    if ((optionType & options) != LSIOptionType.None)
                    {
                        // For example, a mask matching two listed types gives "FirstName,
                        // SecondName", with the names taken from each type's localization
                        // attribute.
                        returnString = AddText(returnString, optionType.GetValueString(typeof(I18NInformationAttribute)));
                    }
                }
                if (string.IsNullOrEmpty(returnString))
                {
                    // Only an LSIOptionType value that matches nothing gets the localized None
                    // text. Other value types give an empty string.
                    returnString = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.None);
                }
            }
            return returnString;
        }

        /// <summary>
        /// Adds the text, with a comma and space in front unless it is the first entry.
        /// </summary>
        private string AddText(string text, string prefText)
        {
            if (string.IsNullOrEmpty(text))
            {
                text = prefText;
            }
            else
            {
                text = string.Format("{0}, {1}", text, prefText);
            }
            return text;
        }

        /// <summary>
        /// Converting the text back to options is not supported.
        /// </summary>
        /// <param name="value">Ignored.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="NotSupportedException">
        /// Always thrown.
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
