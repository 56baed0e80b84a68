/*
 * Supplies the serial-number column of the devices report: a localized header, the cell value from
 * the SerialNumber column of a result DataRow, and a fixed width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportSerialNumberAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Ruby_View_ReportLogSerial, ReportUtilities.ReportCultureInfo);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            object value = null;
            // Anything other than a DataRow, including null, leaves the value null; a DataRow
            // without this column makes the indexer throw.
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                value = dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.SerialNumber.Text];
            }

            return value;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(80.0);
        }

        #endregion
    }
}
