/*
 * Defines the interface quantity report column: a localized header, the row's InterfaceQuantity
 * field as the cell value, and a fixed width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleInterfaceQuantityAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Interface_Quantity, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // Non-row parameters return null. A row's field is passed through unchanged, DBNull
            // included.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["InterfaceQuantity"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 70 units for every row, like the other count columns.
            return new GridLength(70);
        }
    }
}
