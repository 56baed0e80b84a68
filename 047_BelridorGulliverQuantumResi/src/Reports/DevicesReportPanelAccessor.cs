/*
 * Supplies the panel column of the devices report: a localized header, a fixed 80-unit width, and
 * the panel name from the result DataRow, with database nulls shown as the shared placeholder.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportPanelAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Ruby_View_ReportPanels_Panel, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                // The column name comes from ReportConstants, so the query result must include it
                // or the DataRow indexer throws.
                value = !dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Panel.Text].Equals(System.DBNull.Value) ? dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.Panel.Text] : DevicesReportDocumnet.DefaultReportData;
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
