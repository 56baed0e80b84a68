/*
 * Supplies the load-type column of a panel schedule report. Each row is turned into one of three
 * texts: a dash when the load type is empty, the wiring control type when one is present, or
 * otherwise the abbreviation of the parsed LoadType value. The load-type column name goes through
 * GetCompleteColumnName. The default identifier is First.
 */
using System;
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Column accessor for the load type.
    /// </summary>
    public class PanelScheduleLoadTypeAccessor : PowerPanelColumnAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleLoadTypeAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelScheduleLoadTypeAccessor(int columnWidth) : this(columnWidth, PanelScheduleColumnNameIdentifier.First)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelScheduleLoadTypeAccessor" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        /// <param name="panelScheduleColumnNameIdentifier">The panel schedule column name identifier.</param>
        public PanelScheduleLoadTypeAccessor(int columnWidth, PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
            : base(columnWidth, panelScheduleColumnNameIdentifier) { }

        /// <summary>
        /// Gets the column header.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.GTXT_LoadType, ReportUtilities.ReportCultureInfo);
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
                // The checks run in this order, so an empty load type gives a dash even when a
                // wiring control type is set. A DBNull cell also counts as empty, because its
                // ToString is an empty string.
                if (String.IsNullOrEmpty(currentDataRow[GetCompleteColumnName("Loadtype")].ToString()))
                {
                    return "-";
                }
                else if (!string.IsNullOrEmpty(currentDataRow["WiringControlType"].ToString()))
                {
                    // The wiring control type is read by the fixed name "WiringControlType", not
                    // through GetCompleteColumnName. When it is non-empty, it replaces the
                    // abbreviation.
                    return currentDataRow["WiringControlType"].ToString();
                }
                else
                {
                    // The stored text is parsed as a LoadType name or numeric value and shown
                    // through Abreviation. Enum.Parse throws if the text matches neither.
                    return ((LoadType)Enum.Parse(typeof(LoadType), currentDataRow[GetCompleteColumnName("Loadtype")].ToString())).Abreviation();
                }
            }
            // Input that is not a DataRow yields null.
            return null;
        }
    }
}
