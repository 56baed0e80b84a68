/*
 * Supplies the area scene name column, reading AreaSceneName from each DataRow. Its header comes
 * from the AreaScene_Report_ColumnName key, not an Integration_Report key.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the area scene name column in the integration report
    /// </summary>
    public class AreaSceneNameDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.AreaScene_Report_ColumnName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the area scene name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Anything but a DataRow yields null, and a DataRow lacking an AreaSceneName column
            // makes the indexer throw.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["AreaSceneName"];
            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width: no text is measured, unlike the ID column that follows it in the area
            // scene table.
            return GridLength.Auto;
        }

    }
}
