/*
 * Defines the load type report column. Each cell shows the row's wiring control type when there is
 * one and falls back to its load type, and the width sizes to content.
 */
using System.Windows;
using System.Data;
using Belridor.Gulliver.DomainObjects.Reports;
using GulliverCommon = Belridor.Gulliver.Infrastructure.I18N.VisualIdManager;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LoadScheduleLoadTypeAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return GulliverCommon.GetManager().GetString(I18NStringKey.Label_Load_Type, ReportUtilities.ReportCultureInfo, new object[0]);
            }
        }

        public override object GetValue(object parameter)
        {
            object result = null;

            if (parameter is DataRow)
            {
                // ToString of DBNull is empty, so a row whose WiringControlType is DBNull or an
                // empty string shows LoadType instead. A row with any non-empty wiring control
                // type shows that value.
                if (!string.IsNullOrEmpty((parameter as DataRow)["WiringControlType"].ToString()))
                    result = (parameter as DataRow)["WiringControlType"];
                else
                    result = (parameter as DataRow)["LoadType"];
            }

            return result;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
