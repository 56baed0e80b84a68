/*
 * Defines the manual override report column with a localized header, the row's ManualOverride
 * field as the value, and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleManualOverrideAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Manual_Override, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            // Parameters that are not rows, null included, return null. Row values come back as
            // stored, with no conversion to text.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["ManualOverride"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
