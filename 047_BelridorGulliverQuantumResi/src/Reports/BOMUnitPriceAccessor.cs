/*
 * Shows each item's unit price in a right-aligned, 100-unit column styled UnitPriceCellStyle. The
 * header text depends on the project currency. US dollars use a dedicated string, while any other
 * currency has its localized name passed into a general string. Cell values are the item's
 * ready-made CostAsString, so no number formatting happens here.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using InfoObjectModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// This column accessor implements the mechanism to report the unit price for
    /// the given item
    /// </summary>
    public class BOMUnitPriceAccessor : ReportColumnAccessor
    {

        /// <summary>
        /// Gets the name for this column accessor
        /// </summary>
        public override string Name
        {
            get
            {
                // The currency is read on every access, so a header fetched after the currency
                // changes names the new one.
                if (DomainUtilityFunctions.GetCurrencyType() == CurrencyType.USD)
                {
                    return VisualIdManager.GetManager().GetString(I18NStringKey.UnitPriceInUSD, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    // For any currency other than USD, the currency is fetched again and its
                    // display name in the report culture is passed to GetString with the
                    // UnitPriceInCurrency string.
                    return VisualIdManager.GetManager().GetString(I18NStringKey.UnitPriceInCurrency, ReportUtilities.ReportCultureInfo, BelridorEnum.GetValueString(DomainUtilityFunctions.GetCurrencyType(), ReportUtilities.ReportCultureInfo));
                }
            }

           
        }

        /// <summary>
        /// Gets the unit price for the given item 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is ProjectReportItem)
            {
                // Already text; the lead-time column compares this same string with the localized
                // no-cost text to decide what it shows.
                return (parameter as ProjectReportItem).CostAsString;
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
            return new GridLength(100);
        }

        /// <summary>
        /// Gets the cell style for this column
        /// </summary>
        public override string Style
        {
            get { return "UnitPriceCellStyle"; }
        }

        public override TextAlignment GetTextAlignment()
        {
            // Right alignment keeps the digits of the prices lined up down the column.
            return TextAlignment.Right;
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
}
