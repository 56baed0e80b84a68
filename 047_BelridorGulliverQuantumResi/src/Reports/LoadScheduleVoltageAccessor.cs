/*
 * Defines the voltage report column, which pairs a localized header with the row's Voltage field
 * and a fixed column width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleVoltageAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Voltage, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // A null or non-row parameter yields null; a DataRow lacking a Voltage column makes
            // the indexer throw.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["Voltage"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 70 units; the parameter is ignored.
            return new GridLength(70);
        }
    }
}
