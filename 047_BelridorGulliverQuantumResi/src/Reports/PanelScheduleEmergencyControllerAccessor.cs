/*
 * Supplies the emergency-controller column of a panel schedule report. The header comes from a
 * localized resource in the report culture. Each row returns the emergency controller cell, or a
 * dash when it holds nothing. The cell key is built by GetCompleteColumnName from
 * "EmergencyController", with identifier First unless the two-argument constructor is used.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Column accessor for the Emergency Controller.
    /// </summary>
    public class PanelScheduleEmergencyControllerAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleEmergencyControllerAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelScheduleEmergencyControllerAccessor(int columnWidth) : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleEmergencyControllerAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="panelScheduleColumnNameIdentifier">The panel schedule column name identifier.</param>
        public PanelScheduleEmergencyControllerAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier) { }

        /// <summary>
        /// Gets the column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.GTXT_Ph_PanelSchedule_EmergencyController_Header, ReportUtilities.ReportCultureInfo);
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
                // Empty text and DBNull cells both convert to an empty string here, so either one
                // is shown as a dash.
                if (string.IsNullOrEmpty(currentDataRow[GetCompleteColumnName("EmergencyController")].ToString()))
                {
                    return "-";
                }
                // A present value is returned as the raw cell object rather than its text.
                return currentDataRow[GetCompleteColumnName("EmergencyController")];
            }
            // Anything other than a DataRow yields null, so callers must accept a null cell value.
            return null;
        }
    }
}
