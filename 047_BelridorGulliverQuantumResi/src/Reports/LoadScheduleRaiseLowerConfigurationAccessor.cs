/*
 * Defines the raise/lower configuration report column. It gives the column a localized header, the
 * row's RaiseLowerConfiguration field as its cell value, and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleRaiseLowerConfigurationAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Raise_Lower_Cfg, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // The type test guards the indexer: null or non-row parameters return null, while a
            // row missing the RaiseLowerConfiguration column would throw.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["RaiseLowerConfiguration"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }        
    }
}
