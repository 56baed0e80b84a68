/*
 * Draws the bottom-margin text for this report style. Page footers carry a localized file-name
 * label and the project file name on the left and, when PrintPageNumbers is set, page numbering on
 * the right. The cover page gets only the version text. Placement relies on the base class's
 * DrawText, which centers vertically by halving (y - text height) and then adds footerTopMargin.
 * The footerHeight values set here therefore act as the vertical anchor for every line drawn.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports;

    /// <summary>
    /// Gets the HWQS report footer image.
    /// </summary>
    public class HWQSReportFooterGenerator : ReportFooterGenerator
    {
        #region Overrides

        #region Get Footer image visual

        /// <summary>
        /// Gets the footer for a particular page, returned image will be applied as a background brush for bottom margin.
        /// </summary>
        /// <param name="pageNumber">number page number</param>
        /// <param name="totalPageCount">total page count</param>
        /// <param name="pageSize">size of the report page</param>
        /// <returns>a drawing visual that represents the footer</returns>
        public override DrawingVisual GetFooterVisual(int pageNumber, int totalPageCount, Size pageSize)
        {
            // This style draws no separate footer visual, so callers receive null.
            return null;
        }

        /// <summary>
        /// Returns footer image to display at bottom margin of cover page which contains version details.
        /// </summary>
        /// <returns>an image to be displayed at bottom Margin at Report.</returns>
        public override DrawingVisual GetCoverPageBottomMarginVisual()
        {
            var bottomMarginVisual = new DrawingVisual();

            // With the default font size of 10, this is (10 + 7) * 3 = 51, and the version text is
            // anchored at y = 55.
            footerHeight = (footerFontSize + 7) * 3;

            using (DrawingContext dc = bottomMarginVisual.RenderOpen())
            {
                var versionText = ReportUtility.GetVersionText();

                this.DrawText(dc, versionText, new Point(0, footerHeight + 4), footerTextTypeFace, bottomMarginFontSize, false, true);
            }

            return bottomMarginVisual;
        }

        /// <summary>
        /// Gets the bottom margin visual for specified page number.
        /// </summary>
        /// <param name="pageNumber">number of the page</param>
        /// <param name="totalPageCount">total page count</param>
        /// <param name="showOptimizedFooter">if true shows optimized footer</param>
        /// <param name="pageSize">size of the report page</param>
        /// <returns>an image to be displayed at bottom Margin at Report.</returns>
        public override DrawingVisual GetPageBottomMarginVisual(int pageNumber, int totalPageCount, 
            bool showOptimizedFooter, bool hideTotalPageCount, Size pageSize)
        {
            var bottomMarginVisual = new DrawingVisual();

            string displayString = string.Empty;

            // The width comes from the PageSize field minus both margins, 96 units with the
            // default margins of 48.
            footerWidth = PageSize.Width - RightMargin - LeftMargin;

            if (showOptimizedFooter)
            {
                // Traced through DrawText with text height h, the optimized anchor gives y = (-90
                // - h) / 2 + 10. The normal height of (10 + 7) * 2 = 34 gives y = (34 - h) / 2 +
                // 10.
                footerHeight = -90;
            }
            else
            {
                footerHeight = (footerFontSize + 7) * 2;
            }

            using (DrawingContext dc = bottomMarginVisual.RenderOpen())
            {
                // Draw the File Name:
                displayString = languageManager.GetString(I18NStringKey.ReportBottomMarginHWQSFileNameLabel, ReportUtilities.ReportCultureInfo);

                DrawText(dc, displayString, new Point(0, footerHeight), footerLabelTypeFace, footerFontSize, false, true);

                // The 7 added here is the gap after the label; the file name is drawn at this
                // width - 7 + 10, which is 10 units past the measured label.
                double FileNameLabelWidth = GetTextWidth(displayString, footerLabelTypeFace, footerFontSize) + 7;

                //Set FileName
                SetFileName();

                // The file name may use at most half the footer width, less the label and gap.
                // Example: a footer width of 1000 and a label of 60 give FileNameLabelWidth 67 and
                // a limit of 500 - 67 - 7 = 426.
                double maxWidthLimit = footerWidth / 2 - FileNameLabelWidth - 7;

                this.DrawText(dc, this.GetTruncatedFileName(FileName, maxWidthLimit, footerTextTypeFace, footerFontSize), new Point(FileNameLabelWidth - 7 + 10, footerHeight), false, true);


                // Only draw the page numbering if told to do so:
                if (PrintPageNumbers)
                {
                    // Second, draw the page numbering at the right
                    displayString = languageManager.GetString(I18NStringKey.ReportBottomMarginMainPageNumberingPageLabel, ReportUtilities.ReportCultureInfo);
                    // FileNameLabelWidth is reused here to hold the width of the page label.
                    FileNameLabelWidth = GetTextWidth(displayString, footerLabelTypeFace, footerFontSize);

                    string pageiNumberString = pageNumber.ToString();

                    // When the total is hidden, only the bare page number is shown; otherwise the
                    // localized page-of-pages format is filled with pageNumber and totalPageCount.
                    if (!hideTotalPageCount)
                    {
                        pageiNumberString = languageManager.GetString(I18NStringKey.ReportBottomMarginMainPageNumberingPageOfPage, ReportUtilities.ReportCultureInfo, pageNumber, totalPageCount);
                    }

                    double PageNumberingWidth = GetTextWidth(pageiNumberString, footerTextTypeFace, footerFontSize);

                    // Both pieces are right-aligned: the number ends at footerWidth, and the label
                    // ends 7 units before the number.
                    DrawText(dc, displayString, new Point(footerWidth - FileNameLabelWidth - PageNumberingWidth - 7, footerHeight), footerLabelTypeFace, footerFontSize, false, true);

                    DrawText(dc, pageiNumberString, new Point(footerWidth - PageNumberingWidth, footerHeight), footerTextTypeFace, footerFontSize, false, true);
                }
            }

            return bottomMarginVisual;
        }

        #endregion Get Footer image visual

        #endregion overrides

        #region Helpers

        /// <summary>
        /// Function to set the FileName based on current mode.
        /// </summary>
        private void SetFileName()
        {
            // In place-first mode the project name is always used; otherwise the current file name
            // is used, falling back to the project name when it is null or empty.
            if (ApplicationViewModel.Instance.IsInPlaceFirstMode)
            {
                FileName = ProjectName;
            }
            else
            {
                FileName = ProjectModelView.GetInstance.CurrentFileName;
                if (string.IsNullOrEmpty(FileName))
                {
                    FileName = ProjectName;
                }
            }
        }

        #endregion Helpers
    }
