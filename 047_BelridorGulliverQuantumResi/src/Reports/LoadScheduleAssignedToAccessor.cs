/*
 * Defines the report column that shows what a load is assigned to. Its header is a localized
 * string in the report culture, its cell value is the row's AssignedTo field, and its width sizes
 * to content.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Resources = Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleAssignedToAccessor : ReportColumnAccessor
    {
        public override string Name
        {
           get
            {
                return GulliverCommon.GetManager().GetString(Resources.I18NStringKey.Label_Assigned_To, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            object result = null;

            // Any parameter that is not a DataRow, including null, yields a null cell value.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["AssignedTo"];
            }

            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
