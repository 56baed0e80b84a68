/*
 * Supplies the ID column of the grouped dynamic-object listing. The header is the localized ID
 * string. Object rows show their "BACNetID" value, while category header rows and non-row input
 * give null, so the ID cell stays empty beside a category heading. The column takes one star share
 * of the width.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Dynamic Object Instance ID Accessor - RS-15471
    /// </summary>
    public class DynamicObjectInstanceIdAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// override for named column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(
                    I18NStringKey.IDColumn, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// overridden method for getting value from object
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // If this is the category header row, there is no ID
                var dataRow = (parameter as DataRow);
                // The flag must be a stored boolean; a DBNull "IsCategoryHeader" would make the
                // unboxing throw an InvalidCastException.
                return (bool)dataRow["IsCategoryHeader"] ?
                    null : dataRow["BACNetID"];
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
            // One star share, a third of the three-star group header column beside it.
            return new GridLength(1, GridUnitType.Star);
        }
    }
}
