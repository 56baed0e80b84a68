/*
 * Supplies the equipment-room column of the devices report, with a localized header, an auto width
 * and a cell value read from the result DataRow. Empty database values are shown as the report's
 * placeholder text.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportEquipmentRoomAccessor : ReportColumnAccessor
    {
        #region Overrides of ReportColumnAccessor

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.ID_RT_COL_EQUIP_ROOM, ReportUtilities.ReportCultureInfo);
            }
        }

        public override object GetValue(object parameter)
        {
            object value = null;
            var dataRow = parameter as System.Data.DataRow;
            if (dataRow != null)
            {
                // DBNull in the EquipmentRoom column becomes
                // DevicesReportDocumnet.DefaultReportData, so a device with no equipment room
                // shows the shared placeholder; any other value passes through unchanged.
                value = !dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.EquipmentRoom.Text].Equals(System.DBNull.Value) ? dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.EquipmentRoom.Text] : DevicesReportDocumnet.DefaultReportData;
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
