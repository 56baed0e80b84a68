/*
 * Defines the total fixture quantity report column by overriding only its localized header and its
 * width. It adds no cell value lookup of its own.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleTotalFixtureQuantityAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Total_Fixture_Quantity, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        /// <summary>
        /// A fixed 70-unit width keeps this numeric column at the same width for every row instead
        /// of sizing it to content.
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(70);
        }
    }
}
