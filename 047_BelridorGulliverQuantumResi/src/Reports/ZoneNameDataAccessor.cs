/*
 * Supplies the zone name column: the header from the Component_ZoneName key in the report culture,
 * each DataRow's ZoneName value and an automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the zone name column in the integration report
    /// </summary>
    public class ZoneNameDataAccessor : ReportColumnAccessor
    {
        public override string Name
        {
                get
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.Component_ZoneName, ReportUtilities.ReportCultureInfo);
                }
        }

        /// <summary>
        /// Returns the zone name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Parameters that are not DataRows give null. The stored value is returned
            // unconverted, so a DBNull cell stays DBNull.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ZoneName"];

            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            // No measuring is done, so the width is the same on every call.
            return GridLength.Auto;

        }
    }
}
