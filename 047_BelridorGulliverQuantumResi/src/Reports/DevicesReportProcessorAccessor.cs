/*
 * Supplies the processor column of the devices report: a localized header, a fixed 80-unit width,
 * and the processor name from the result DataRow. Devices with no processor get a localized
 * unassigned-processor text instead of the placeholder the other location columns use.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportProcessorAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HWS_SHELL_MENU_PROCESSORS, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                // The unassigned text is fetched without the report culture, the same text
                // CreateDocument uses for the unassigned group header in the by-processor view.
                value = dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Processor.Text].Equals(System.DBNull.Value) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Ruby_Notification_UnassignedProcessor) : dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Processor.Text];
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
