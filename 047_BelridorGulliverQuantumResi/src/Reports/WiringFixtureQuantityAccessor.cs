/*
 * Shows the row's FixtureQuantity cell under a translated header, with the column width left to
 * automatic sizing.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring Fixture Quantity.
    /// </summary>
    public class WiringFixtureQuantityAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.FIXTURE_QUANITITY_TEXT, ReportUtilities.ReportCultureInfo); }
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
                // Returns the FixtureQuantity cell unchanged for a DataRow and null for every
                // other input.
                return (parameter as DataRow)["FixtureQuantity"];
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
            // Auto sizing follows the content, so the header text is not measured here.
            return GridLength.Auto;
        }

        #endregion Public Methods
    }
}
