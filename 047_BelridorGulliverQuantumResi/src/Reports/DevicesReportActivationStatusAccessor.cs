/*
 * Supplies the activation-status column, which the devices report puts in the printed layout when
 * the user's column preferences carry the ActivationStatus flag and always puts in the CSV export;
 * it reads the cell from the result DataRow and uses a fixed 70-unit width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportActivationStatusAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Fortress_DeviceReports_Status, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                // A DBNull value is returned as is here, not replaced with the placeholder the
                // location columns use.
                value = dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ActivationStatus.Text];
            }

            return value;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(70.0);
        }

        #endregion
    }
}
