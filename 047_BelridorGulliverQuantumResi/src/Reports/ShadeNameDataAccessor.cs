/*
 * Supplies the shade name column: the localized header, each DataRow's ShadeName value and an
 * automatic width.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Provides the data for the shade name column in the integration report
    /// </summary>
    public class ShadeNameDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Looked up in ReportUtilities.ReportCultureInfo on each read, rather than in the UI
        /// culture.
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Integration_Report_ShadeName, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Returns the shade name of the given data row
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Parameters that are not DataRows give null. The value is returned as stored, so a
            // DBNull cell comes back as DBNull, not null.
            if (parameter is DataRow)
            {
                var row = (parameter as DataRow);
                return row["ShadeName"];

            }
            return null;
        }

        /// <summary>
        /// Sizes the column automatically
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            return GridLength.Auto;

        }
    }
}
