/*
 * Defines the AFCI report column. The header comes from the localized string table in the report
 * culture, each cell is the row's AFCI field, and the width is fixed.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleAFCIAccessor : ReportColumnAccessor
    {
        #region Properties

        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Header_AFCI, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public double Width { get; set; }
               
        #endregion

        #region ReportColumnAccessor implementation
        public override object GetValue(object parameter)
        {
            object result = null;

            // Non-row parameters, null included, return null; a row's field is returned as stored.
            if (parameter is DataRow)
            {
                result = (parameter as DataRow)["AFCI"];
            }
            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // 60 units, narrower than the 70 used by the numeric columns; the parameter is not
            // used.
            return new GridLength (60);
        }
        #endregion
    }
}
