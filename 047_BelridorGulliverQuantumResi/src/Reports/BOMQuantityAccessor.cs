/*
 * Provides two quantity columns of a fixed 80-unit width. BOMQuantityAccessor shows the item's
 * Quantity. BOMTotalQuantityAccessor inherits its header, width and header rule and only swaps the
 * value for TotalQuantityForAllRooms. Both turn the number into text and return null for rows that
 * are not a ProjectReportItem.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the quantity for
    /// the given item in current page
    /// </summary>
    public class BOMQuantityAccessor : ReportColumnAccessor
    {

        /// <summary>
        /// Gets the name for this column accessor
        /// </summary>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Quantity, ReportUtilities.ReportCultureInfo);
            }

        }

        /// <summary>
        /// Gets the quantity for the given item
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
                // The count is converted to text here, so the cell receives a string instead of
                // the raw number.
                return (parameter as ProjectReportItem).Quantity.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns the column width for this column
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 80 units whatever the row; the all-rooms subclass inherits this width.
            return new GridLength(80);
        }

        /// <summary>
        /// Returns if the column header is required for this column
        /// </summary>
        /// <returns></returns>
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }
    }

    /// <summary>
    /// This column accessor implements the mechanism to report the quantity for
    /// the given item in all rooms
    /// </summary>
    public class BOMTotalQuantityAccessor : BOMQuantityAccessor
    {
        /// <summary>
        /// Gets the quantity for the given item in all rooms
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Only the value changes; header text, width and header rule come unchanged from
            // BOMQuantityAccessor.
            if (parameter is ProjectReportItem)
            {
                return (parameter as ProjectReportItem).TotalQuantityForAllRooms.ToString();
            }
            return null;
        }
    }

}
