/*
 * Defines the Nightlight report column: a localized header in the report culture, the row's
 * Nightlight field in each cell, and a fixed width.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleNightlightAccessor : ReportColumnAccessor
    {
        #region Properties

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Nightlight, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }

        #endregion

        #region ReportColumnAccessor implementation
        public override object GetValue(object parameter)
        {
            // The as-cast yields null for non-row parameters, which then fall through to a null
            // result instead of throwing.
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                return row["Nightlight"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 70 units for every row, the same as the quantity and wattage columns.
            return new GridLength (70.0);
        }
        #endregion
    }
}
