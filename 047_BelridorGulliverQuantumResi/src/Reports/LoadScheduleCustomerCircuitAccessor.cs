/*
 * Defines the customer circuit report column. It reads the row's CustomerCircuit field and gives
 * the column a localized header and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleCustomerCircuitAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Customer_Circuit, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // A null or non-row parameter leaves the result null. For a row, the raw field object
            // is returned unformatted, so DBNull can be returned.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["CustomerCircuit"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
