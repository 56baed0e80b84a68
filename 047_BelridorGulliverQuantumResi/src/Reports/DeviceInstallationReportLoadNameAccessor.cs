/*
 * Supplies a Load Name column for device rows, with a localized heading and a fixed width of 120
 * units. GetColumnAccessorsForControlStationDevices does not add it to the column list.
 */
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Data Accessor to the Load Name cell content
    /// </summary>
    public class DeviceInstallationReportLoadNameAccessor : ReportColumnAccessor
    {
        private const int LoadNameWidth = 120;

        public override string Name
        {
            get
            {
                // The heading is looked up in the report culture, not the UI culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.LoadName, ReportUtilities.ReportCultureInfo);
            }
        }
        
        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            // Parameters that are not a DeviceInstallationReportRow give an empty cell.
            DeviceInstallationReportRow row = parameter as DeviceInstallationReportRow;
            if (row != null)
            {
                return row.LoadName;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed pixel width, so the column does not resize with its content.
            return new GridLength(LoadNameWidth);
        }

    }
}
