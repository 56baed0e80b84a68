/*
 * Supplies the device-name column of the devices report: the localized header text, the cell value
 * read from a result DataRow, and an automatic column width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportDeviceNameAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Ruby_View_ReportDevices_DeviceName, ReportUtilities.ReportCultureInfo);
            }         
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            object value = null;
            // A parameter that is not a DataRow, null included, gives a null cell value instead of
            // an exception.
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                value = dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.DeviceName.Text];
            }

            return value;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }

        #endregion
    }
}
