/*
 * Supplies a column whose header is the localized type column string while each value is read from
 * a DataRow's "Name" field. Non-row input yields null, and the column takes three star shares of
 * the width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Area Fixed Object Instance Accessor Class 
    /// </summary>
    public class AreaFixedObjectInstanceAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Overridden title for Report Column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.TypeColumn, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// GetValue overriden method to retrieve column value
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // A row whose table lacks a "Name" column makes the DataRow indexer throw an
                // ArgumentException.
                return (parameter as DataRow)["Name"];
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
            // Same three-star weight as the object name column, so the two would split their space
            // evenly.
            return new GridLength(3, GridUnitType.Star);
        }
    }
}
