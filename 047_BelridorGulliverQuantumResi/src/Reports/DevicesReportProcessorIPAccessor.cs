/*
 * Supplies the processor-IP column of the devices report: a localized header, a fixed 80-unit
 * width and the IP value from the result DataRow. The printed report shows it only in the by-area
 * view, since the by-processor group header already ends with the IP.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportProcessorIPAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HWS_REPORTS_PROCESSOR_IP, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                // DBNull becomes the shared placeholder text.
                value = !dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorIP.Text].Equals(System.DBNull.Value) ? dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorIP.Text] : DevicesReportDocumnet.DefaultReportData;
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
