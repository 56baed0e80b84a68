/*
 * Supplies the device-type column of the devices report: its localized header, each cell read from
 * the DeviceType column of a result DataRow, and a fixed width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportDeviceTypeAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Ruby_View_ReportCallsCol_DeviceType, ReportUtilities.ReportCultureInfo);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                value = dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.DeviceType.Text];
            }

            return value;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed 80-unit pixel width, unlike the auto-sized device-name column, so this
            // column does not grow with long type names.
            return new GridLength(80.0);
        }

        #endregion
    }
}
