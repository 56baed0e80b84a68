/*
 * Supplies the BACnet ID column. The header is the localized BACnet ID string in the report
 * culture, each value is a DataRow's "BACNetID" field (null for any other input), and the column
 * takes one star share of the width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// class for getting BACNetID
    /// </summary>
    public class BACNetIdAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// override for named column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.BACNetIDColumn, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// overridden method for getting value from object
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // The type test also turns a null argument into a null value instead of an exception.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["BACNetID"];
            }

            return null;
        }

        /// <summary>
        /// Overridden method for getting column width
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // One star share: beside a three-star column it gets a quarter of the width the two
            // share.
            return new GridLength(1, GridUnitType.Star);
        }
    }
}
