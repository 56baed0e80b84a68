/*
 * Supplies an ID column. The header is the localized ID string in the report culture, each value
 * is the "ID" field of a DataRow (null for other input), and the column takes one star share of
 * the width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// class for getting Instance Id
    /// </summary>
    public class InstanceIdAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// override for named column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.IDColumn, ReportUtilities.ReportCultureInfo);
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
                // Reads the "ID" field, whereas the dynamic-object ID column reads "BACNetID"
                // under the same header text.
                return (parameter as DataRow)["ID"];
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
            // One star share, the narrowest weight used by these accessors.
            return new GridLength(1, GridUnitType.Star);
        }
    }
}
