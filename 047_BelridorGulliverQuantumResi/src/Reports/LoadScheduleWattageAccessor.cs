/*
 * Defines the per-row wattage report column with a localized header, the row's Wattage field as
 * the value, and a fixed width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleWattageAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Wattage, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            if (parameter is DataRow)
            {
                // The field is returned as stored, with no unit or formatting applied here.
                result = (parameter as DataRow)["Wattage"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // 70 units, the same as the total wattage and voltage columns.
            return new GridLength(70);
        }
    }
}
