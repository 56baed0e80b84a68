/*
 * Shows the row's LoadType cell under a translated header. The column width is the header text
 * plus 35, kept as a running maximum for this instance.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring load type.
    /// </summary>
    public class WiringLoadTypeAccessor : ReportColumnAccessor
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
                return VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_TYPE_TEXT, ReportUtilities.ReportCultureInfo);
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
            // Non-row input, including null, returns null; a row's LoadType value is returned
            // unchanged.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["LoadType"];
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
            // This column pads by 35 instead of the 30 used by most wiring columns, so a header
            // measuring 80 needs 115.
            reqWidth += 35;

            // The comparison keeps columnWidth at the largest value seen, so the column never
            // narrows on later calls; the first call always raises it from 0.
            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }

        #endregion
    }
}
