/*
 * Supplies the partition wall name column: the localized header in the report culture, each
 * DataRow's PartitionWallName value and an automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the partition wall name column in the integration report
    /// </summary>
    public class PartitionWallNameDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// The header is fetched from the localization manager on every read and never cached.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_PartitionWallName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the partition wall name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Input that is not a DataRow, null included, returns null. The cell value is returned
            // as its stored object, not converted to text.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["PartitionWallName"];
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
