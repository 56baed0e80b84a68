/*
 * Defines the interface report column. It implements the column accessor contract with a localized
 * header, the row's Interface field, and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleInterfaceAccessor : ReportColumnAccessor
    {
        #region ReportColumnAccessor implementation

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Interface, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
           object result = null;

            // Only DataRow parameters are read; for anything else, null included, the method
            // returns null.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["Interface"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto sizes the column to its widest content, whatever the parameter.
            return GridLength.Auto;
        }

        #endregion //ReportColumnAccessor implementation
    }
}
