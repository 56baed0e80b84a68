/*
 * Defines the high end report column. It reads the row's HighEnd field under a localized header
 * and sizes the column to its content.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleHighEndAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_High_End, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // A null or non-row parameter returns null. For a row, the stored object is returned
            // without conversion, so the caller must handle DBNull.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["HighEnd"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }        
    }
}
