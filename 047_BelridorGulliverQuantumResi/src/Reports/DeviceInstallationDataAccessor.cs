/*
 * Supplies the single full-width cell for a control-station row. For each DataRow it builds a
 * DeviceInstallationReportContent control bound to a new DeviceInstallationReportData for that
 * row.
 */
using System.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Data Accessor to the Control Station cell content
    /// </summary>
    public class DeviceInstallationDataAccessor : ReportColumnAccessor
    {
        public override string Style
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Shared by all instances, so only one content control is being built at any moment.
        /// </summary>
        static object lockObject = new object();

        public override object GetValue(object parameter)
        {
            // Any parameter other than a DataRow gives an empty cell.
            if (parameter is DataRow)
            {
                DeviceInstallationReportData reportData =
                    new DeviceInstallationReportData(parameter as DataRow);

                DeviceInstallationReportContent content;
                lock (lockObject)
                {
                    content = new DeviceInstallationReportContent();
                }
                content.DataContext = reportData;


                return content;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A one-star width lets this only column take all of the table's content width.
            return new GridLength(1, GridUnitType.Star);
        }

        public override double GetMinimumCellHeight()
        {
            // Keeps each control-station summary at least 110 units tall.
            return 110;
        }


    }
}
