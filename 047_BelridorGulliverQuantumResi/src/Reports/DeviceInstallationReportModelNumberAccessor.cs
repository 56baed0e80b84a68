/*
 * Supplies the Model column for device rows. It shows each device's model number under a localized
 * heading, in a fixed column of 140 units, which is wider than the other fixed columns.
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
    /// Data Accessor to the Model Number cell content
    /// </summary>
    public class DeviceInstallationReportModelNumberAccessor : ReportColumnAccessor
    {
        private const int ModelNumberWidth = 140;

        public override string Name
        {
            get
            {
                // The heading is looked up in the report culture, not the UI culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.Model, ReportUtilities.ReportCultureInfo);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            // Parameters that are not a DeviceInstallationReportRow give an empty cell.
            DeviceInstallationReportRow row = parameter as DeviceInstallationReportRow;
            if (row != null)
            {
                return row.DeviceModelNumber;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed 140-unit width, 20 units wider than the other fixed columns.
            return new GridLength(ModelNumberWidth);
        }

    }
}
