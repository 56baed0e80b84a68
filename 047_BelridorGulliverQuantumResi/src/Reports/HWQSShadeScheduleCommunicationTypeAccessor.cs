/*
 * Adapts the inherited shade communication type column. It replaces the header with a localized
 * string looked up in the report culture and fixes the column width; the cell values still come
 * from ShadeScheduleCommunicationTypeAccessor.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.DomainObjects.Reports;

    /// <summary>
    /// Service to get Communcation type for the shade in the <see cref="ShadeScheduleControllerView" />.
    /// </summary>
    public class HWQSShadeScheduleCommunicationTypeAccessor : ShadeScheduleCommunicationTypeAccessor
    {
        /// <summary>
        /// Gets the name to be displayed in the header for the column
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                // Looked up on every read, so the header follows whatever
                // ReportUtilities.ReportCultureInfo holds when it is read.
                return VisualIdManager.GetManager().GetString(I18NStringKey.HWQSShadeTypeInReports, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 50 units for every row, ignoring the parameter.
            return new GridLength(50);
        }
    }
}
