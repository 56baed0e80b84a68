/*
 * Supplies the component name column of device tables when component information is shown, reading
 * ComponentName from each DataRow with a localized header and an automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{ /// <summary>
    /// Provides the data for the component name column in the integration report
    /// </summary>
    public class DeviceComponentNameDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// The header is looked up from the localization manager in the report culture each time it
        /// is read.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_ComponentName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the component name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Anything but a DataRow gives null, and a DataRow without a ComponentName column
            // makes the indexer throw.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ComponentName"];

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
