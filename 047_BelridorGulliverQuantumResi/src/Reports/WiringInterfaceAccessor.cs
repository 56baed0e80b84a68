/*
 * Shows the row's Interface cell under a translated header. The column width is the header's
 * measured text plus 30, held as a per-instance maximum.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// wiring interface.
    /// </summary>
    public class WiringInterfaceAccessor : ReportColumnAccessor
    {
        #region "properties"
        /// <summary>
        /// The column width.
        /// </summary>
        private double columnWidth;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.WIRING_RPT_COlUMN_HEADER_INTERFACE, ReportUtilities.ReportCultureInfo);
            }
        }

        #endregion

        #region "Public Methods"
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // The type test runs before the cast, so anything other than a DataRow, null included,
            // produces null and nothing throws for wrong input.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["Interface"];
            }

            return null;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // calculate Width required by this column, add extra padding.
            double reqWidth = ReportUtility.GetTextWidth(Name);
            // A header measuring 55 needs 85.
            reqWidth += 30;

            // The stored width rises to meet the requirement but is never lowered, so repeated
            // calls return the same or a larger width, never a smaller one.
            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }
        #endregion
    }
}
