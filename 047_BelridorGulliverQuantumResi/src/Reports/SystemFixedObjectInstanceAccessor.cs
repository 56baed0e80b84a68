/*
 * Supplies an object name column. The header is the localized object name string, each value is a
 * DataRow's "Name" field (null for non-rows), and the column takes three star shares of the width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// System Fixed Object Instance Accessor Class 
    /// </summary>
    public class SystemFixedObjectInstanceAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Overridden title for Report Column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.ObjectNameColumn, ReportUtilities.ReportCultureInfo);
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
                // A row whose table has no "Name" column makes the DataRow indexer throw an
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
            // Three star shares: next to a one-star ID column this gets three quarters of their
            // combined width.
            return new GridLength(3, GridUnitType.Star);
        }
    }
}
