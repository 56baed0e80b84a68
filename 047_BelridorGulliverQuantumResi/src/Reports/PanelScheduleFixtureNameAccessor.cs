/*
 * Supplies the fixture-name column of a panel schedule report. The header is a localized string,
 * and each cell is the row's fixture value as text. The column key comes from
 * GetCompleteColumnName("Fixture"). The default constructor uses identifier First.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Column accessor for the Fixture Name.
    /// </summary>
    public class PanelScheduleFixtureNameAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleFixtureNameAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelScheduleFixtureNameAccessor(int columnWidth) : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleFixtureNameAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="panelScheduleColumnNameIdentifier">The panel schedule column name identifier.</param>
        public PanelScheduleFixtureNameAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier) { }

        /// <summary>
        /// Gets the column header.
        /// </summary>
        public override string Name
        {
            get
            {
                // The header text comes from the panel-schedule fixture-name resource in the
                // report culture.
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.GTXT_Page_PanelSchedule_FixtureNameHeader, ReportUtilities.ReportCultureInfo);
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
                // ToString turns a DBNull cell into an empty string, so an empty fixture shows as
                // blank rather than as a dash. No clipping is applied here, unlike the load-name
                // column.
                return currentDataRow[GetCompleteColumnName("Fixture")].ToString();
            }
            // A null or non-DataRow parameter gives null.
            return null;
        }
    }
}
