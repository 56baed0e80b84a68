/*
 * Defines the output number report column: a localized header in the report culture, the row's
 * OutputNumber field in each cell, and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleOutputNumberAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Output_Number, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;
            
            // Anything other than a DataRow yields null, so the caller gets null rather than an
            // exception.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["OutputNumber"];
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
