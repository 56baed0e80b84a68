/*
 * Supplies the zone-description column of the load schedule, headed by the RD string for
 * I18NStringKey.Zone_Description. Each cell returns the raw ZoneDescription field of a DataRow, or
 * null for any other parameter. The column is always auto-sized. The report adds it only when the
 * ZoneDescription option is set.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using System.Data;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Accessor for providing data from Zonedescription column of DataRow.
    /// </summary>
    public class LoadScheduleZoneDescriptionAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the name of the Column.
        /// </summary>
        public override string Name
        {
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Zone_Description); }
        }

        /// <summary>
        /// Gets and sets width of column
        /// </summary>
        public double Width { get; set; }
      
        /// <summary>
        /// Accesses the value of the element bound to the data grid cell.
        /// </summary>
        /// <param name="parameter">Data row containing the data.</param>
        /// <returns>The zone description from the data row.</returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // Returned unchanged, so a null database value arrives as DBNull.Value; the row
                // must contain a ZoneDescription column.
                return (parameter as DataRow)["ZoneDescription"];
            }
            return null;
        }

        /// <summary>
        /// Gets the grid length.
        /// </summary>
        /// <returns>The cell requirements in grid.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width lets the column grow to fit the longest description.
            return GridLength.Auto;
        }

       }
}
