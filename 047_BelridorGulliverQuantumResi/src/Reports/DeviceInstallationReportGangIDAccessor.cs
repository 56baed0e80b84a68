/*
 * Supplies the Gang ID column for device rows. It gives the column a localized heading, a fixed
 * width of 120 units and a gang number shifted up by one for display.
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
    /// Data Accessor to the Gang ID cell content
    /// </summary>
    public class DeviceInstallationReportGangIDAccessor : ReportColumnAccessor
    {
        private const int GangIDWidth = 120;

        public override string Name
        {
            get
            {
                // The heading is looked up in the report culture, not the UI culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.GangID, ReportUtilities.ReportCultureInfo);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            // Parameters that are not a DeviceInstallationReportRow give an empty cell.
            DeviceInstallationReportRow row = parameter as DeviceInstallationReportRow;
            if (row != null)
            {
                // Adds one to the stored GangID before display. For a numeric GangID of 0, the
                // cell shows 1.
                return row.GangID + 1;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed pixel width, so the column does not resize with its content.
            return new GridLength(GangIDWidth);
        }

    }
}
