/*
 * Defines the feed report column. It returns the row's Feed field and computes the column width
 * from its header text, a width that only grows across calls.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Resources = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleFeedAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Largest width computed so far; it starts at 0 and is never reduced.
        /// </summary>
        private double columnWidth;
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(Resources.I18NStringKey.Label_Feed, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }

        public override object GetValue(object parameter)
        {
            object result = null;

            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["Feed"];
            }

            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // The width is derived from the localized header alone, so the parameter does not
            // affect it.
            double colWidth = ReportUtility.GetTextWidth(Name, "Arial", 15, System.Windows.FontWeights.Normal);
            colWidth += 30; // col width + scrollbar width

            // Keeps the maximum: if one call computes 70 and a later call computes 65, 70 is still
            // returned.
            if (columnWidth < colWidth)
            {
                columnWidth = colWidth;
            }
            return new GridLength(columnWidth);
        }
    }
}
