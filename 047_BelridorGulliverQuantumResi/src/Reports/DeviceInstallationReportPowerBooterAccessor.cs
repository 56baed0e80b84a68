/*
 * Supplies the optional power booster column, which is added only when the PowerBooter column
 * option is set. The cell shows each device row's PowerBooter value under a localized heading, at
 * a fixed width of 120 units.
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
    /// Data Accessor to the Power Booter cell content
    /// </summary>
    public class DeviceInstallationReportPowerBooterAccessor : ReportColumnAccessor
    {
        private const int PowerBooterWidth = 120;

        public override string Name
        {
            get
            {
                // The heading is looked up in the report culture, not the UI culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.PowerBooter, ReportUtilities.ReportCultureInfo);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            // Parameters that are not a DeviceInstallationReportRow give an empty cell.
            DeviceInstallationReportRow row = parameter as DeviceInstallationReportRow;
            if (row != null)
            {
                return row.PowerBooter;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed pixel width, so the column does not resize with its content.
            return new GridLength(PowerBooterWidth);
        }

    }
}
