/*
 * Defines the ELCDModelInfo report column. It returns that row field under a localized header and
 * sizes the column to its content.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleELCDModelInfoAccessor : ReportColumnAccessor
    {
        #region Properties

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_ELCD_Model_Info, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }

        #endregion

        #region ReportColumnAccessor implementation
        public override object GetValue(object parameter)
        {
            // A non-row parameter, null included, makes the as-cast yield null, so the method
            // returns null. A row lacking an ELCDModelInfo column makes the indexer throw.
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                return row["ELCDModelInfo"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto for every row; the parameter is not examined.
            return GridLength.Auto;            
        }
        #endregion
    }
}
