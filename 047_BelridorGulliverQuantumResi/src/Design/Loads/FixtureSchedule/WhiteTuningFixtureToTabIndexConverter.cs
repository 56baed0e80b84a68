/*
 * Picks the white-tuning tab for a fixture: 0 for fixtures whose load type is DALI type 8, and 1
 * for all other fixtures.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// This converter returns a tab indes for the various fixture types.
    /// </summary>
    public class WhiteTuningFixtureToTabIndexConverter : IValueConverter
    {

        /// <summary>
        /// Convert fixture type to tab index: 0 for DALI type 8 fixtures, else 1.
        /// </summary>
        /// <param name="value">The fixture.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns> Tab index </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int tab = 0;

            Fixture fixt = value as Fixture;
            // Values that are not Fixture, including null, also get 0, so tab 0 is the same for
            // them and for DALI type 8 fixtures.
            if (fixt != null)
            {
                // Only the load type decides the tab; ObjectType and the user's channels play no
                // part here.
                if (fixt.LoadType.IsDALIType8())
                {
                    tab = 0;
                }
                else
                {
                    tab = 1;
                }
            }

            // Returned as a boxed int for the bound tab index property.
            return tab;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value">Ignored.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Binding.DoNothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Do nothing as this is not required
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
