/*
 * Defines the address report column: a localized header in the report culture, the row's Address
 * field as each cell's value, and an auto-sized width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleAddressAccessor : ReportColumnAccessor
    {
        #region Properties

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Address, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }
        
        #endregion

        #region ReportColumnAccessor implementation

        public override object GetValue(object parameter)
        {
            // The as-cast turns any non-row parameter into null, and the method returns null. A
            // row's Address value is returned as stored, DBNull included.
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                return row["Address"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto for every row.
            return GridLength.Auto;
        }
        #endregion
    }
}
