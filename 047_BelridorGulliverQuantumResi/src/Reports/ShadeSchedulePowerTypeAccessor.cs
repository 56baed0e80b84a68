/*
 * Report column that passes the row's ShadePowerType cell through unchanged. It uses a localized
 * header and sizes itself to its content.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Data;
using System.Text;

using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public  class ShadeSchedulePowerTypeAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.ShadeSchedullReportPowerTypeColumnHeader, ReportUtilities.ReportCultureInfo); }
        }
        public double Width
        {
            get;
            set;
        }
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow dataRow)
            {
                // Returns the raw cell object, which is DBNull when the value is missing.
                return dataRow["ShadePowerType"];
            }
            return null;
        }

        /// <summary>
        /// Get the table columns default width
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto lets the column grow to fit its widest power-type value.
            return GridLength.Auto;
        }
    }
}
