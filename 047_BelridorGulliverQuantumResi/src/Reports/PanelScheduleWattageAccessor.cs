/*
 * Supplies the wattage column of a panel schedule report. The header is a localized string. Each
 * row returns its wattage cell, or a dash when the cell is empty. The cell is found through
 * GetCompleteColumnName("Wattage"), with identifier First by default.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Column accessor for the wattage.
    /// </summary>
    public class PanelScheduleWattageAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleWattageAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelScheduleWattageAccessor(int columnWidth) : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleWattageAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="panelScheduleColumnNameIdentifier">The panel schedule column name identifier.</param>
        public PanelScheduleWattageAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier) { }

        /// <summary>
        /// Gets the column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.GTXT_Wattage, ReportUtilities.ReportCultureInfo);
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
                // The cell is tested through ToString, so both an empty string and DBNull, whose
                // ToString is empty, lead to the dash.
                if (string.IsNullOrEmpty(currentDataRow[GetCompleteColumnName("Wattage")].ToString()))
                {
                    return "-";
                }
                // A non-empty wattage is returned as the stored object, not as a string, so any
                // formatting is left to whoever renders the cell.
                return currentDataRow[GetCompleteColumnName("Wattage")];
            }
            // A null or non-DataRow parameter yields null.
            return null;
        }
    }
}
