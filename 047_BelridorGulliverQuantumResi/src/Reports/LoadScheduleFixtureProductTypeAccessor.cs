/*
 * Defines the fixture product type report column. The cell reads the row's ProductType field, not
 * a field named after the column.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleFixtureProductTypeAccessor : ReportColumnAccessor
    {
        #region Properties

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_Fixture_Product_Type, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }

        #endregion

        #region ReportColumnAccessor implementation

        public override object GetValue(object parameter)
        {
            // Non-row parameters, null included, return null through the as-cast; only a DataRow
            // reaches the indexer.
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                return row["ProductType"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto sizes the column to its widest content; the parameter is ignored.
            return GridLength.Auto;
        }
        #endregion
    }
}
