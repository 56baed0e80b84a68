/*
 * Defines the Emergency report column. It returns the row's Emergency field and widens the column
 * when that field holds a collection rather than a single value.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleEmergencyAccessor : ReportColumnAccessor
    {
        #region Properties

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Feed_Type, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }

        #endregion

        #region ReportColumnAccessor implementation
        public override object GetValue(object parameter)
        {
            // The as-cast returns null for any non-row parameter, so such parameters fall through
            // to the null result.
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                return row["Emergency"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // keeping the same value unless we need that expose it as a parameter
            double colWidth = 75.0;

            DataRow row = parameter as DataRow;
            // A row whose Emergency value is an ICollection<object> gets 125 units. A scalar
            // value, a non-row parameter or null keeps the width at 75.
            if (row != null && row["Emergency"] is ICollection<object>)
            {
                colWidth = 125.0;
            }

            return new GridLength(colWidth);
        }
        #endregion
    }
}
