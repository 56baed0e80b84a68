/*
 * Defines the electronic bypass report column: a localized header in the report culture, the row's
 * ElectronicBypass field in each cell, and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleElectronicBypassAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Electronic_Bypass, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // The is-check keeps non-row parameters away from the indexer; they yield null.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["ElectronicBypass"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto for every row; the parameter is not inspected.
            return GridLength.Auto;
        }        
    }
}
