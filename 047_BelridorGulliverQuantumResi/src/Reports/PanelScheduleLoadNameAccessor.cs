/*
 * Supplies the load-name column of a panel schedule report. Each row's name is shortened so it
 * fits two lines of the report column font. The row key is built by GetCompleteColumnName from
 * "LoadName". The base receives the column width and a name identifier, which defaults to First.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Column accessor for the load name.
    /// </summary>
    public class PanelScheduleLoadNameAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleLoadNameAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelScheduleLoadNameAccessor(int columnWidth) : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleLoadNameAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="panelScheduleColumnNameIdentifier">The panel schedule column name identifier.</param>
        public PanelScheduleLoadNameAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier) { }

        /// <summary>
        /// Gets the column header.
        /// </summary>
        public override string Name
        {
            get
            {
                // The header uses the general Name string, fetched through the I18N manager in the
                // report culture.
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.GTXT_Name, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets the value that is stored in the datatable.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            DataRow currentDataRow = parameter as DataRow;
            if (currentDataRow != null)
            {
                // The name is clipped to at most 2 lines, measured with the report font family and
                // the column font size, within PowerPanelColumnWidth minus 15. If
                // PowerPanelColumnWidth is 120, each line must fit 105 units. Changing the styles
                // or this margin changes where names are cut.
                return StringClipper.TruncateStringToAvailableLines(
                    currentDataRow[GetCompleteColumnName("LoadName")].ToString(),
                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                    2,
                    ReportUtility.GetFontSize("ReportColumnFontStyle"),
                    PowerPanelColumnWidth - 15);
            }
            // Input that is not a DataRow, including null, yields null.
            return null;
        }
    }
}
