/*
 * Supplies the time clock name column: a localized header read in the report culture, each
 * DataRow's TimeClockName value, and an automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the time clock name column in the integration report
    /// </summary>
    public class TimeClockNameDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// The header is looked up again on every read, so it follows the report culture current at
        /// that moment.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_TimeClockName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the time clock name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // A parameter that is not a DataRow, null included, yields null. A DataRow without a
            // TimeClockName column makes the indexer throw instead.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["TimeClockName"];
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
