/*
 * Splits the filtered cover items into pages of a fixed grid, grouped by control category. The
 * constructor reads the QR code option from preferences and sizes the grid from report constants.
 * BreakPages then walks the items once, starting a new row for each category and wrapping rows and
 * pages with a column counter and a row counter. The resulting pages are kept in a field and
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class SpecSheetsCoverReportPageBreaker
    {
        #region Fields

        private List<ISpecSheetsCoverReportPage> pages;
        private System.Threading.CancellationToken cancellationToken;
        /// <summary>
        /// Grid size, in rows per page and items per row; CalculateGridDimensions sets both when
        /// the breaker is built.
        /// </summary>
        private int numberOfRows = 0;
        private int numberOfColumns = 0;
        /// <summary>
        /// Copied onto every page so the page knows which item layout to use.
        /// </summary>
        private bool includeQRCode;

        #endregion
        #region Constructor
        public SpecSheetsCoverReportPageBreaker(System.Threading.CancellationToken token)
        {
            cancellationToken = token;
            var specSheetsReportOptions = (PreferenceEnumerations.SpecSheetsReportOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                "Reports", "ShowSpecSheetsReportOptions", PreferenceTypes.IntType);

            includeQRCode = (specSheetsReportOptions & PreferenceEnumerations.SpecSheetsReportOptions.GenerateQRCode) ==
                PreferenceEnumerations.SpecSheetsReportOptions.GenerateQRCode;

            CalculateGridDimensions();
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Each row also needs room for its category heading, so that height is added to the item
        /// height before dividing. With a content height of 900, an item height of 200 and a
        /// heading of 25, a page holds floor(900 / 225) = 4 rows.
        /// </summary>
        public void CalculateGridDimensions()
        {
            double itemHeight, itemWidth;

            if (includeQRCode)
            {
                itemWidth = ReportConstants.SpecSheetsCoverItemWidthWithQrCode;
                itemHeight = ReportConstants.SpecSheetsCoverItemHeightWithQrCode;
            }
            else
            {
                itemWidth = ReportConstants.SpecSheetsCoverItemWidth;
                itemHeight = ReportConstants.SpecSheetsCoverItemHeight;
            }

            itemHeight = itemHeight + ReportConstants.SpecSheetsControlCategoryHeaderHeight;

            numberOfColumns = (int)Math.Floor(ReportConstants.SpecSheetsCoverContentWidth / itemWidth);
            numberOfRows = (int)Math.Floor(ReportConstants.SpecSheetsCoverContentHeight / itemHeight);
        }

        /// <summary>
        /// Breaks page and returns list of page. Each page contains a list of report rows(control category and the corresponding specsheet items)
        /// </summary>
        /// <returns>List of pages</returns>
        public IList<ISpecSheetsCoverReportPage> BreakPages(IList data)
        {
            this.pages = GetPages(data);
            return this.pages;
        }

        private List<ISpecSheetsCoverReportPage> GetPages(IList data)
        {
            var pages = new List< ISpecSheetsCoverReportPage>();

            // GroupBy keeps categories in the order of their first item and keeps input order
            // inside each group; the input must be an IList of SpecSheetsCoverItem.
            var controlCatgoryGroupedItems = (data as IList<SpecSheetsCoverItem>)
                            .GroupBy(item => item.ReportControlCategoryTypeOption);

            int currentRowIndex = 0;
            int currentColumnIndex = 0;
            SpecSheetsCoverReportPage reportPage = null;

            // Replaced before first use, because the first item always starts a new row.
            var reportRow = new SpecSheetsCoverReportRow();

            foreach (var group in controlCatgoryGroupedItems)
            {
                foreach (var item in group)
                {
                    //Create new page when the current index is reset(column index and row index =0 for every new page)
                    if(currentRowIndex == 0 && currentColumnIndex == 0)
                    {
                        // Cancellation is checked only when a page starts, so at most one page of
                        // work runs after a cancel request.
                        cancellationToken.ThrowIfCancellationRequested();
                        reportPage = new SpecSheetsCoverReportPage();
                        reportPage.SpecSheetRows = new List<SpecSheetsCoverReportRow>();
                        reportPage.IncludeQRCode = includeQRCode;

                        pages.Add(reportPage);
                    }

                    //Create new report row for every new column(width grid item), in case of a new page it will create the first row
                    if(currentColumnIndex == 0)
                    {
                        reportRow = new SpecSheetsCoverReportRow();
                        // Every row carries its category name, so a category spread over several
                        // rows or pages shows its name on each one.
                        reportRow.ReportControlCategory = item.ReportControlCategoryTypeOption.GetDescription(ReportUtilities.ReportCultureInfo);
                        reportRow.SpecSheetItems = new List<SpecSheetsCoverItem>();

                        reportPage.SpecSheetRows.Add(reportRow);
                    }

                    reportRow.SpecSheetItems.Add(item);

                    // The column counter wraps to zero after a full row and then advances the row
                    // counter. The row counter wrapping to zero is what starts the next page.
                    currentColumnIndex = (currentColumnIndex + 1) % numberOfColumns;
                    if (currentColumnIndex == 0)
                    {
                        // Deal with the page break
                        currentRowIndex = (currentRowIndex + 1) % numberOfRows;
                    }
                }
                // reset column index and create new row for every new control category group
                if(currentColumnIndex != 0)
                {
                    // A partly filled row is closed so the next category starts on a fresh row.
                    // With 3 columns and 2 rows, category A of 4 items fills row 1 with three
                    // items and row 2 with one. Closing row 2 wraps to a new page, so category B
                    // of 2 items gets page 2 with one row of two.
                    currentColumnIndex = 0;
                    // Deal with the page break
                    currentRowIndex = (currentRowIndex + 1) % numberOfRows;
                }
            }
            // Empty input yields no pages.
            return pages;
        }
        #endregion Methods
    }
}
