/*
 * Supplies the processor-link column of the devices report, which appears in both the area and
 * processor views when its preference flag is set; it gives a localized header, a fixed 70-unit
 * width and the link value from the result DataRow.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportProcessorLinkAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HWS_REPORTS_PROCESSOR_LINK, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                // A DBNull link value becomes the shared placeholder text; other values pass
                // through.
                value = !dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorLink.Text].Equals(System.DBNull.Value) ? dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.ProcessorLink.Text] : DevicesReportDocumnet.DefaultReportData;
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
