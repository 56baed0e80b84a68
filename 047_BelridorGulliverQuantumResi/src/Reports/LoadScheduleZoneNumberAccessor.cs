/*
 * Supplies the zone-number column of the load schedule. Its header is the RD string for
 * I18NStringKey.Zone followed by " #". Each cell reads the ZoneNumber field of a DataRow and shows
 * a blank for zero. The column has a fixed width of 50, and any parameter other than a DataRow
 * yields null.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{ 
    // the column accessors
    public class LoadScheduleZoneNumberAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the name of the Column.
        /// </summary>
        public override string Name
        {
            get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Zone) + " #"; }
        }

        /// <summary>
        /// Accesses the value of the element bound to the data grid cell.
        /// </summary>
        /// <param name="parameter">Product information.</param>
        /// <returns>The cell 's value.</returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // Convert.ToUInt16 must accept the stored value; a zone number of 0 is shown as an
                // empty cell instead of "0".
                if(System.Convert.ToUInt16((parameter as DataRow)["ZoneNumber"]) == 0)
                {
                    return string.Empty;
                }
                else
                {
                // Returns the raw field value rather than the converted ushort.
                return (parameter as DataRow)["ZoneNumber"];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the grid length.
        /// </summary>
        /// <returns>The cell requirements in grid.</returns>
        public override GridLength GetColumnWidth(object parameter )
        {
            // Always 50, whatever the parameter.
            return new GridLength(50);
        }


    }
}
