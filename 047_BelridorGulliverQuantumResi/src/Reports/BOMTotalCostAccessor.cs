/*
 * Reports the total cost of each item in a right-aligned, 125-unit column styled
 * TotalPriceCellStyle. The header names the selected currency. BOMTotalCostAccessor shows the
 * item's TotalCostAsString. BOMTotalCostForAllRoomsAccessor inherits everything else and swaps in
 * TotalCostForAllRoomsAsString. Neither computes a price; the item supplies the formatted text.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.DomainObjects.Reports;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the total cost in current page for
    /// the given item.
    /// </summary>
    public class BOMTotalCostAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the name for this column accessor
        /// </summary>
        public override string Name
        {
            get 
            {
                // Read once into a local, so the USD test and the currency name passed to the
                // header string come from the same value.
                CurrencyType selectedCurrencyType = DomainUtilityFunctions.GetCurrencyType();
                if (selectedCurrencyType == CurrencyType.USD)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.TotalCostInUSD, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    // For any currency other than USD, its localized name is handed to GetString
                    // with the TotalCostInCurrency string.
                    return VisualIdManager.GetManager().GetString(I18NStringKey.TotalCostInCurrency, ReportUtilities.ReportCultureInfo, BelridorEnum.GetValueString(selectedCurrencyType, ReportUtilities.ReportCultureInfo));
                }
            }
           
        }

        /// <summary>
        /// Gets the total cost for the given item in current page
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
                return (parameter as ProjectReportItem).TotalCostAsString;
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
            // Fixed at 125 units for both total-cost columns, wider than the 100 units of the
            // unit-price column.
            return new GridLength(125);
        }

        /// <summary>
        /// Gets the cell style for this column
        /// </summary>
        public override string Style
        {
            get { return "TotalPriceCellStyle"; }
        }

        /// <summary>
        /// Both total-cost columns return false in every report, so neither asks for a header row
        /// of its own.
        /// </summary>
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override TextAlignment GetTextAlignment()
        {
            // Right-aligned like the unit price, so the figures line up down the column.
            return TextAlignment.Right;
        }
    }

    /// <summary>
    /// This column accessor implements the mechanism to report the total cost for all rooms for
    /// the given item.
    /// </summary>
    public class BOMTotalCostForAllRoomsAccessor : BOMTotalCostAccessor
    {
        /// <summary>
        /// Gets the total cost for all rooms for the given item.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Only the value differs from the base; header, width, style, alignment and header
            // rule are inherited.
            if (parameter is ProjectReportItem)
            {
                return (parameter as ProjectReportItem).TotalCostForAllRoomsAsString;
            }
            return null;
        }
    }
}
