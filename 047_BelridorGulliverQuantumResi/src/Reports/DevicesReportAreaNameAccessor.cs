/*
 * Report column that shows each row's area name under a localized header.
 */
using System.Data;
using System.Windows;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
#nullable enable
namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportAreaNameAccessor : ReportColumnAccessor
    {
        #region Accessor Implementation
        public override string Name
        {
            get
            {
                // The header text is looked up in the report culture.
                return VisualIdManager.GetManager().GetString(I18NStringKey.ReportWholeHouseColumn,
                    ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Reads the AreaName column from a DataRow; any other parameter, including null, gives
        /// null.
        /// </summary>
        public override object? GetValue(object? parameter)
        {
            object? value = null;

            if (parameter is DataRow dataRow)
            {
                value = dataRow[DomainObjects.Reports.ReportConstants.DevicesReportColumns.AreaName.Text];
            }

            return value;
        }

        /// <summary>
        /// The width is always Auto, so the column sizes to its content.
        /// </summary>
        public override GridLength GetColumnWidth(object? parameter)
        {
            return GridLength.Auto;
        }


        #endregion
    }

}
