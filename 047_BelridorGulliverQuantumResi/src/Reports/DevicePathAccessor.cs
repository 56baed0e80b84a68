/*
 * Supplies the path column of an object listing. Its header is the localized path label in the
 * report culture, each value is read from a DataRow's "DomainControlBaseObjectFullPath" field, and
 * the column takes two star shares of the table width.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Data;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Device Path Accessor for ReportColumnAccessor
    /// </summary>
    public class DevicePathAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Overridden title for Report Column
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.PathLabel, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Overridden method for getting object value
        /// </summary>
        /// <param name="parameter">object</param>
        /// <returns>object</returns>
        public override object GetValue(object parameter)
        {
            // Input that is not a DataRow, including null, gives a null value rather than an
            // exception.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["DomainControlBaseObjectFullPath"];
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
            // Star sizing is proportional: beside a one-star and a three-star column, this column
            // would receive two sixths of the shared width.
            return new GridLength(2, GridUnitType.Star);
        }
    }
}
