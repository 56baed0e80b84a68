/*
 * Shows the row's FixtureWattage cell under a translated header, with the column sized
 * automatically by the grid.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring Fixture Wattage.
    /// </summary>
    public class WiringFixtureWattageAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.FIXTURE_WATTAGE_TEXT, ReportUtilities.ReportCultureInfo); }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // The FixtureWattage value is passed through as stored; input that is not a
                // DataRow gives null.
                return (parameter as DataRow)["FixtureWattage"];
            }

            return null;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // GridLength.Auto lets the grid fit the column to its content instead of a measured
            // header width.
            return GridLength.Auto;
        }

        #endregion Public Methods
    }
}
