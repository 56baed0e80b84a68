/*
 * Supplies the HVAC zone name column: the header from the HVAC_Zone_Report_ColumnName key in the
 * report culture, each DataRow's HVACZoneName value and an automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the HVAC zone name column in the integration report
    /// </summary>
    public class HVACZoneNameDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// The header string is fetched on every read in ReportUtilities.ReportCultureInfo.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HVAC_Zone_Report_ColumnName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the HVAC zone name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Input that is not a DataRow gives null, and a DataRow without HVACZoneName makes the
            // indexer throw.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["HVACZoneName"];
            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

    }
}
