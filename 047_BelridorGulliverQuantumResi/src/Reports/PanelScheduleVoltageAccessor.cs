/*
 * Supplies the voltage column of a panel schedule report. The header is a localized string, and
 * each cell is read from a DataRow column whose key GetCompleteColumnName builds from the base
 * name "Voltage". The one-argument constructor passes PanelScheduleColumnNameIdentifier.First to
 * the base. The two-argument constructor lets the caller choose another identifier.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The panel schedule voltage accessor.
    /// </summary>
    public class PanelScheduleVoltageAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleVoltageAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelScheduleVoltageAccessor(int columnWidth) : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleVoltageAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="panelScheduleColumnNameIdentifier">The panel schedule column name identifier.</param>
        public PanelScheduleVoltageAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier) { }

        /// <summary>
        /// Gets the column header.
        /// </summary>
        public override string Name
        {
            get
            {
                // The header is looked up with ReportUtilities.ReportCultureInfo, so it follows
                // the report culture rather than whatever culture is current.
                return VisualIdManager.GetManager().GetString(I18NStringKey.GTXT_Ph_PowerPanelReport_ULabel_TagHeader, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets the value that is stored in the datatable.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Any parameter that is not a DataRow, null included, makes the method return null
            // instead of throwing.
            DataRow currentDataRow = parameter as DataRow;
            if (currentDataRow != null)
            {
                // The cell object is returned as stored, with no string conversion and no dash for
                // empty values, unlike the wattage and load-type columns.
                return currentDataRow[GetCompleteColumnName("Voltage")];
            }
            return null;
        }
    }
}
