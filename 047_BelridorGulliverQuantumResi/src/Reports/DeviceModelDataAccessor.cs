/*
 * Supplies the device-model column of a report from DataRow items. The header comes from the
 * localized strings for the report culture, and each cell reads the "Model" field. The width grows
 * to fit the widest value measured so far. On integration reports, a device row can span the rows
 * of its components.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DeviceModelDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Widest padded width seen so far. It only ever grows, so every row of one report shares
        /// the largest width measured.
        /// </summary>
        private double columnWidth;

        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.DeviceModelReportHeaderName, ReportUtilities.ReportCultureInfo);
            }
        }
        public override object GetValue(object parameter)
        {
            DataRow Datarow = parameter as DataRow;
            if (parameter is DataRow)
            {
                return Datarow["Model"];
            }

            return null;
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            double textWidth;
            if (parameter != null)
            {
                string columnValue = string.Empty;
                if (parameter is DataRow)
                {
                    columnValue = (parameter as DataRow)["Model"].ToString();
                }
                textWidth = ReportUtility.GetTextWidth(columnValue, "Arial", 15d, FontWeights.Normal);
            }
            else
            {
                // With no row to measure, the column sizes itself automatically and the stored
                // width is left untouched.
                return GridLength.Auto;
            }
            // Adds 30 units of padding. For example, a measured 70 becomes 100, and a later row
            // measuring 40 (70 padded) still returns 100.
            textWidth = textWidth + 30;
            if (columnWidth < textWidth)
            {
                columnWidth = textWidth;
            }
            return new GridLength(columnWidth);
        }
        public override bool IsIntegrationReportColumnWithRowSpan()
        {
            return true;
        }
        public override int GetRowSpan(object parameter)
        {
            return GetRowSpan(parameter, false);
        }

        public override int GetRowSpan(object parameter, bool firstRow)
        {
            // Rows are spanned only when the integration report preference is "1" or for the first
            // row. The non-short-circuit | reads the preference even when firstRow is true.
            if ((parameter is DataRow) &&
                (((PreferenceManager.Instance.GetPreferenceValue("IntegrationReportPreferences", "DisplayIntegrationReportComponentInformation")).ToString() == "1") | firstRow))
            {
                int childCount = int.Parse((parameter as DataRow)[deviceChildCountColumnName].ToString());
                int childIndex = int.Parse((parameter as DataRow)[deviceChildIndexColumnName].ToString());
                // Spans from this row to the last child row of the device: a child count of 4 at
                // child index 1 gives 3. int.Parse throws if either field is not an integer.
                return (childCount - childIndex);
            }
            return base.GetRowSpan(parameter, firstRow);
        }
    }
}
