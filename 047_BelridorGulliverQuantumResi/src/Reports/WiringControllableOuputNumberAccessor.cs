/*
 * Shows the row's ControllableOutputNumber cell under a translated header. The width comes from
 * the header's longest word when text wrapping is on, and from the whole header plus padding
 * otherwise.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring the control output number.
    /// </summary>
    public class WiringControllableOuputNumberAccessor : ReportColumnAccessor
    {
        #region "properties"
        /// <summary>
        /// Keeps the largest unwrapped width; the wrapped path neither reads nor updates it.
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
                return VisualIdManager.GetManager().GetString(I18NStringKey.POWERED_CONTROL_OUTPUT_RPT_COLUMN_HEADER, ReportUtilities.ReportCultureInfo);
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
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["ControllableOutputNumber"];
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
            double reqWidth;

            // With wrapping on, the column only has to fit the header's longest single word, so
            // that measured width is returned directly, with no padding and no stored maximum.
            if (IsWrapText)
            {
                ReportUtility.GetLongestWordInString(Name, out reqWidth);
                return new GridLength(reqWidth);
            }

            // calculate Width required by this column, add extra padding.
            reqWidth = ReportUtility.GetTextWidth(Name);
            // A header measuring 90 needs 120. The stored value only grows, so later calls never
            // return less than an earlier one.
            reqWidth += 30;

            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }
        #endregion
    }
}
