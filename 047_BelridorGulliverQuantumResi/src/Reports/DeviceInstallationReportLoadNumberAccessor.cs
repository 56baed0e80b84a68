/*
 * Supplies the optional Load column, which is added only when the LoadNumber column option is set.
 * The cell shows the row's LoadName under the localized Load heading, at a fixed width of 120
 * units.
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
    /// Data Accessor to the Load cell content
    /// </summary>
    public class DeviceInstallationReportLoadNumberAccessor : ReportColumnAccessor
    {
        private const int LoadNumberWidth = 120;

        public override string Name
        {
            get
            {
                // The heading is looked up in the report culture, not the UI culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.Load, ReportUtilities.ReportCultureInfo);
            }
        }
        
        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            // Parameters that are not a DeviceInstallationReportRow give an empty cell.
            DeviceInstallationReportRow row = parameter as DeviceInstallationReportRow;
            if (row != null)
            {
                // Returns the row's LoadName value as the cell content.
                return row.LoadName;
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(LoadNumberWidth);
        }

    }
}
