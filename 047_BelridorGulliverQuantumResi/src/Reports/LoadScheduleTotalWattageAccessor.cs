/*
 * Defines the total wattage report column: a localized header in the report culture, the row's
 * TotalWattage field as its cell value, and a fixed width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleTotalWattageAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Total_Wattage, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            if (parameter is DataRow)
            {
                // The DataRow indexer throws if the row's table has no TotalWattage column, so the
                // report's data table must define it.
                result = (parameter as DataRow)["TotalWattage"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(70);
        }
    }
}
