/*
 * Defines the ChicagoSettings report column. It returns that row field under a localized header
 * and gives the column an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleChicagoSettingsAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Chicago_Settings, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // Only DataRow parameters are read; anything else gives null, while a row without a
            // ChicagoSettings column makes the indexer throw.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["ChicagoSettings"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // The parameter is ignored, and every row gets Auto.
            return GridLength.Auto;
        }
    }
}
