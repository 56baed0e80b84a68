/*
 * Shows the row's SwitchLegName cell. With text wrapping on, the column fits the header's longest
 * word measured in Arial 15 at normal weight; otherwise it fits the full header plus 30 and keeps
 * a growing maximum. Its header uses the same string key as WiringControllableOuputNumberAccessor,
 * so both columns carry the same heading.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// wiring switch leg name.
    /// </summary>
    public class WiringSwitchLegNameAccessor : ReportColumnAccessor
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
            // Null or non-row input returns null.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["SwitchLegName"];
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

            // The wrapped path measures with an explicit font, Arial at size 15 and normal weight,
            // and returns that width directly without touching columnWidth.
            if (IsWrapText)
            {
                ReportUtility.GetLongestWordInString(Name, "Arial", 15, FontWeights.Normal, out reqWidth);
                return new GridLength(reqWidth);
            }

            // calculate Width required by this column, add extra padding.
            reqWidth = ReportUtility.GetTextWidth(Name);
            // A header width of 90 gives 120, which is stored only if it is larger than the
            // current columnWidth.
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
