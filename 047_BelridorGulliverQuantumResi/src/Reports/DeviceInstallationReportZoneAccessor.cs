/*
 * Supplies the Zone column for device rows. It has a localized heading, passes the zone text
 * through FormattedString with a 100-character cap, and sizes the column automatically to its
 * content.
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
    /// Data Accessor to the Zone cell content
    /// </summary>
    public class DeviceInstallationReportZoneAccessor : ReportColumnAccessor
    {
        private const int ZoneWidth = 120;

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Zone, ReportUtilities.ReportCultureInfo);
            }
        }

        public double Width { get; set; }

        /// <summary>
        /// The cap passed to FormattedString for zone text.
        /// </summary>
        private const uint MaxCharsInZone = 100;

        public override object GetValue(object parameter)
        {
            // Parameters that are not a DeviceInstallationReportRow give an empty cell.
            DeviceInstallationReportRow row = parameter as DeviceInstallationReportRow;
            if (row != null)
            {
                return FormattedString(row.Zone, MaxCharsInZone);
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width lets the zone column grow to fit its longest entry, unlike the
            // fixed-width columns beside it.
            return GridLength.Auto;
        }

    }
}
