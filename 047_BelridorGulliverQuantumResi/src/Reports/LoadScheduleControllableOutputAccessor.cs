/*
 * Defines a report column that shows the row's ControllableOutput field and sizes to its content.
 * It uses the same localized header key as the output number column.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleControllableOutputAccessor : ReportColumnAccessor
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

            // Parameters that are not DataRow instances, null included, give a null value rather
            // than an error.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["ControllableOutput"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto lets the grid widen the column to fit its widest cell.
            return GridLength.Auto;
        }
    }
}
