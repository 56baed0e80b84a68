/*
 * Supplies the zone-name column of the load schedule, headed by the RD string for
 * I18NStringKey.ZoneName. Each cell returns the raw ZoneName field of a DataRow, or null for any
 * other parameter. The column is always auto-sized.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{ 
    // the column accessors
    public class LoadScheduleZoneNameAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the name of the Column.
        /// </summary>
        public override string Name
        {
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneName); }
        }

        /// <summary>
        /// Gets and sets width of column
        /// </summary>
        public double Width { get; set; }
      
        /// <summary>
        /// Accesses the value of the element bound to the data grid cell.
        /// </summary>
        /// <param name="parameter">Product information.</param>
        /// <returns>The cell 's value.</returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // The raw field is returned unchanged, so a null database value arrives as
                // DBNull.Value rather than as null.
                return (parameter as DataRow)["ZoneName"];
            }
            return null;
        }

        /// <summary>
        /// Gets the grid length.
        /// </summary>
        /// <returns>The cell requirements in grid.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            return GridLength.Auto;
        }
    }
}
