/*
 * Supplies the thermostat mode name column: a localized header in the report culture, each
 * DataRow's ThermostatModeName value and an automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the IntegrationReportThermostatMode
    /// </summary>
    public class ThermostatModeNameDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_ThermostatModeName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the thermostat mode name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Anything other than a DataRow returns null. The cell is returned as stored, so
            // DBNull is not turned into null.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ThermostatModeName"];
            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width means nothing is measured and no state is kept between calls.
            return GridLength.Auto;
        }

    }
}
