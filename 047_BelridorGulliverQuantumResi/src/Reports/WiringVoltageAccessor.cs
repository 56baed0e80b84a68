/*
 * Shows the row's Voltage cell under a translated header and leaves the column width to the grid's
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
    /// Wiring Voltage.
    /// </summary>
    public class WiringVoltageAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.BREAKER_RATING_COLUMN_HEADER_VOLTAGE, ReportUtilities.ReportCultureInfo); }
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
                // A DataRow yields its Voltage cell unchanged; null or any other object yields
                // null.
                return (parameter as DataRow)["Voltage"];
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
            // Auto sizing follows the content, so no header measurement or stored width is
            // involved.
            return GridLength.Auto;
        }

        #endregion Public Methods
    }
}
