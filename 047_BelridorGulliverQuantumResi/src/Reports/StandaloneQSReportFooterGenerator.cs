/*
 * Draws the page footers for the standalone QS reports. Each call to GetFooterVisual recomputes
 * the shared footerWidth from the page size and refreshes Location, then draws one of two layouts
 * onto a single DrawingVisual. The portrait layout is used only when the page size exactly equals
 * the portrait constant; every other size gets the landscape layout. Both layouts share the same
 * pattern: a logo child visual and a wrapped address block on the left, then label/value pairs
 * where each value starts after its measured label and is truncated to the remaining column width.
 * GetPageBottomMarginVisual separately draws a one-line strip with version text, file name, date
 * and page numbering.
 */
using System;
using Autofac;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.ModelViews;

using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class StandaloneQSReportFooterGenerator : ReportFooterGenerator
    {
        /// <summary>
        /// Supplies the logo visual, the address text, the version text and the scale factors that
        /// position the logo and address in both layouts; it is created once per generator
        /// instance.
        /// </summary>
        private IReportDetailsGenerator logoAddressGenerator
                                = ReportDetailsGeneratorClassFactory.GetReportDetailsGenerator();
        /// <summary>
        /// Gap added after every measured label width and subtracted from every value width; the
        /// landscape footer height is also derived from it.
        /// </summary>
        protected const double footerTextPadding = 3.75;		
        /// <summary>
        /// Fixed portrait footer height; every portrait row position is a fraction or multiple of
        /// it, so changing it moves all rows.
        /// </summary>
        private const double portraitFooterHeight = 67.15;

        /// <summary>
        /// Builds a fresh visual on every call, so repeated calls never accumulate children. The
        /// page number and total count are not used by either layout here.
        /// </summary>
        public override DrawingVisual GetFooterVisual(int pagenumber, int totalPageCount, Size pageSize)
        {
            // Re-read on every page so the footer reflects the current location value rather than
            // one cached from an earlier page.
            Location = ReportUtility.GetLocation();

            var footerVisualObject = new DrawingVisual();
            // Shared field read by both layout methods for all column widths, so it must be set
            // before either is called. For example, a width of 1000 with margins of 50 each gives
            // 900.
            footerWidth = pageSize.Width - RightMargin - LeftMargin;

            using (DrawingContext dc = footerVisualObject.RenderOpen())
            {
                // Exact Size equality: a page that differs from the portrait constant by any
                // amount falls through to the landscape layout.
                if (pageSize == ReportConstants.GetPotraitPageSize())
                    CreatePortraitSizeFooter(pageSize, footerVisualObject, dc);
                else
                    CreateLandscapeSizeFooter(pageSize, footerVisualObject, dc);
            }

            return footerVisualObject;
        }
        /// <summary>
        /// Lays out three bands: logo and address in the left third, then project name and location
        /// on the first text row, and project number, contact name and file name on the second text
        /// row.
        /// </summary>
        private void CreateLandscapeSizeFooter(Size pageSize, DrawingVisual dr, DrawingContext dc)
        {
            string stringToPrint = string.Empty;
            double stringWidth = 0;

            // Landscape height depends on the inherited font size; with a font size of 8 it would
            // be (8 + 3.75) * 3 = 35.25. It overwrites the shared footerHeight field.
            footerHeight = (footerFontSize + footerTextPadding) * 3;

            DrawFooterFrame(dc, pageSize);

            //Logo visual
            DrawingVisual logoVisual = logoAddressGenerator.GetLogoVisual(false, false);
            // Left edge of the text area, a third of the footer plus 15. With footerWidth 900 this
            // is 315.
            double locationXAxis = (footerWidth / 3) + 15;         
            // Centres the logo horizontally inside half of the scaled left third by subtracting
            // its own width, and places it vertically from the scaled footer height minus its own
            // height.
            logoVisual.Transform = new TranslateTransform
            {
                X = ((((footerWidth / 3) * logoAddressGenerator.GetLogoVisualHorizontalTransformFactor(false))/2) - logoVisual.DescendantBounds.Width) / 2,
                Y = ((footerHeight * logoAddressGenerator.GetLogoVisualVerticalTransformFactor(false)) - (logoVisual.DescendantBounds.Height)) / 3 + 10
            };
            dr.Children.Add(logoVisual);

            //Company Name + address
            stringToPrint = logoAddressGenerator.GetAddress();
            // The address is wrapped to ((locationXAxis * 1.15) / 2) - 7.5; with locationXAxis 315
            // that is about 173.6 wide. It is anchored at y = footerHeight, below the two text
            // rows' first baseline.
            DrawText(dc, ReportUtilities.GetFormattedText(stringToPrint, ((locationXAxis * 1.15) / 2) - 7.5, footerLabelTypeFace, footerFontSize, CurrentCultureFlowDirection), new Point(footerTextPadding + (locationXAxis * logoAddressGenerator.GetCompanyNameHorizontalTransformFactor(false))/2, footerHeight), false, true);
            
            // Width right of the logo area; with footerWidth 900 and locationXAxis 315 it is 585.
            double portionTwoWidth = footerWidth - locationXAxis;
            // First column takes 1.8/3 of the remaining width: 585 * 1.8 / 3 = 351, so the second
            // column starts at 315 + 351 = 666.
            double portionOneWidth = (portionTwoWidth * 1.8)/3;
            
            //-------------------------------------------------- ---------
            // First line: project name
            //-------------------------------------------------- ---------
            // Project name label
            stringToPrint = languageManager.GetString(I18NStringKey.StandaloneQS_ProjectName, ReportUtilities.ReportCultureInfo);
            // First text row sits at half the footer height; each value below starts at label
            // width plus padding so labels of any language length never overlap their values.
            DrawText(dc, stringToPrint, new Point(footerTextPadding + locationXAxis, footerHeight / 2), footerLabelTypeFace, footerFontSize, false, true);
            // Measured with the label typeface; this width decides where the value starts and how
            // much room it gets.
            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;

            // Project name text
            DrawText(dc, ReturnTruncatedText(ProjectName, portionOneWidth - stringWidth - footerTextPadding,  footerTextTypeFace, footerFontSize), new Point(locationXAxis + stringWidth + footerTextPadding, footerHeight / 2), false, true);
            
            // Location Label
            stringToPrint = languageManager.GetString(I18NStringKey.Footer_Label_LocationDescription, ReportUtilities.ReportCultureInfo);
            // Location starts where the first column ends, at locationXAxis + portionOneWidth.
            DrawText(dc, stringToPrint, new Point(locationXAxis + portionOneWidth, footerHeight / 2), footerLabelTypeFace, footerFontSize, false, true);
            // The location value gets portionTwoWidth - portionOneWidth minus its label; with the
            // numbers above that is 234 minus the label and padding.
            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;

            // Location text
            DrawText(dc, ReturnTruncatedText(Location, portionTwoWidth - portionOneWidth - stringWidth - footerTextPadding, footerTextTypeFace, footerFontSize), new Point(locationXAxis + portionOneWidth + stringWidth, footerHeight / 2), false, true);

            //-------------------------------------------------- ---------
            // Second line project number
            //-------------------------------------------------- ---------
            ProjectNumber = ReportUtility.GetProjectNumber();
            // Project number is fetched fresh here and stored in the inherited property before
            // being drawn.
            stringToPrint = languageManager.GetString(I18NStringKey.Footer_Label_ProjectNumber, ReportUtilities.ReportCultureInfo);
            // Second text row sits at 1.5 times the footer height.
            DrawText(dc, stringToPrint, new Point(footerTextPadding + locationXAxis, footerHeight*3/2), footerLabelTypeFace, footerFontSize, false, true);

            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // Project number gets only half of the first column: with portionOneWidth 351 that is
            // 175.5 minus label and padding.
            DrawText(dc, ReturnTruncatedText(ProjectNumber, (portionOneWidth / 2) - stringWidth - footerTextPadding, footerTextTypeFace, footerFontSize), new Point(locationXAxis + stringWidth + footerTextPadding, footerHeight*3/2), false, true);

            //-------------------------------------------------- ---------
            // Third line: created by, and file name
            //-------------------------------------------------- ---------
            // Detail's Contact Name Label
            stringToPrint = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LBL_Contact_Name, ReportUtilities.ReportCultureInfo);
            // Contact name fills the other half of the first column, starting 7.5 past its
            // midpoint; with the numbers above that is 7.5 + 315 + 175.5 = 498.
            DrawText(dc, stringToPrint, new Point(7.5 + (locationXAxis + (portionOneWidth / 2)), footerHeight*3/2), footerLabelTypeFace, footerFontSize, false, true);
            
            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // Remaining room for the contact name in its half column after its label and padding.
            double portionwidth = portionOneWidth / 2 - stringWidth - footerTextPadding;
         
            // Detail's Contact Name
            DrawText(dc, ReturnTruncatedText(ProjectModelView.GetInstance.CreatedBy, portionwidth, footerTextTypeFace, footerFontSize), new Point(7.5 + (locationXAxis + (portionOneWidth / 2) + stringWidth), footerHeight*3/2), false, true);

            //File name
            stringToPrint = languageManager.GetString(I18NStringKey.StandaloneQS_ProjectFileName, ReportUtilities.ReportCultureInfo);
            // File name shares the second column with location, one row below it.
            DrawText(dc, stringToPrint, new Point(locationXAxis + portionOneWidth, footerHeight*3/2), footerLabelTypeFace, footerFontSize, false, true);

            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // Same width budget as the location value above, so both second-column values end at
            // the same right edge.
            double textWidth = portionTwoWidth - portionOneWidth - stringWidth - footerTextPadding;

            // The document revision value is drawn through the file-name truncation helper rather
            // than ReturnTruncatedText.
            DrawText(dc, GetTruncatedFileName(ProjectModelView.GetInstance.DocumentRevision, textWidth, footerTextTypeFace, footerFontSize), new Point(locationXAxis + portionOneWidth + stringWidth, footerHeight * 3 / 2), false, true);
        }
        
        /// <summary>
        /// Portrait layout: logo and address in the left 45 percent, project name and project
        /// number stacked on the right, and a lower row with contact name on the left and file name
        /// and location sharing the right side.
        /// </summary>
        private void CreatePortraitSizeFooter(Size pageSize, DrawingVisual dr, DrawingContext dc)
        {
            string stringToPrint = string.Empty;
            double stringWidth = 0;

            // Fixed portrait height; rows land at 0.275, 0.825 and 1.5 times it, about 18.5, 55.4
            // and 100.7.
            footerHeight = portraitFooterHeight;

            DrawPortraitFooterFrame(dc, pageSize);

            //Logo visual
            DrawingVisual logoVisual = logoAddressGenerator.GetLogoVisual(true, false);
            // Text area begins at 45 percent of the footer plus 15; with footerWidth 500 that is
            // 240.
            double locationXAxis = (footerWidth * 0.45) + 15;
            // Unlike the landscape logo, the vertical offset is not divided, so the logo sits
            // lower in relation to the scaled footer height.
            logoVisual.Transform = new TranslateTransform
            {
                X = ((footerWidth * 0.45 * logoAddressGenerator.GetLogoVisualHorizontalTransformFactor(true)) / 2 - logoVisual.DescendantBounds.Width) / 2,
                Y = ((footerHeight * logoAddressGenerator.GetLogoVisualVerticalTransformFactor(true)) - (logoVisual.DescendantBounds.Height)) + 10
            };
            dr.Children.Add(logoVisual);

            //Company Name + address
            stringToPrint = logoAddressGenerator.GetAddress();
            // The address's vertical position is scaled by the generator's company-name factor
            // instead of sitting at footerHeight as in the landscape layout.
            DrawText(dc, ReportUtilities.GetFormattedText(stringToPrint, ((locationXAxis * 1.15) / 2) - 7.5, footerLabelTypeFace, footerFontSize, CurrentCultureFlowDirection), new Point(footerTextPadding + (locationXAxis * (logoAddressGenerator.GetCompanyNameHorizontalTransformFactor(true)))/2, footerHeight * logoAddressGenerator.GetCompanyNameVerticalTransformFactor(true)), false, true);

            //-------------------------------------------------------------
            // Row 1 - Prepared For, Project Details
            //-------------------------------------------------------------
            // Contact Name Label
            stringToPrint = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LBL_Contact_Name, ReportUtilities.ReportCultureInfo);
            // Contact name is on the lowest row at the far left, under the logo area.
            DrawText(dc, stringToPrint, new Point(footerTextPadding, footerHeight*3/2 ), footerLabelTypeFace, footerFontSize, false, true);
            
            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;

            // Created by
            DrawText(dc, ReturnTruncatedText(ProjectModelView.GetInstance.CreatedBy, (footerWidth * 0.45 - stringWidth - footerTextPadding), footerTextTypeFace, footerFontSize), new Point(footerTextPadding + stringWidth, footerHeight*3/2), false, true);

            // Label
            stringToPrint = languageManager.GetString(I18NStringKey.StandaloneQS_ProjectName, ReportUtilities.ReportCultureInfo);
            // Project name row at 0.275 of the footer height, right of the logo area.
            DrawText(dc, stringToPrint, new Point(footerTextPadding + locationXAxis, footerHeight * 0.275), footerLabelTypeFace, footerFontSize, false, true);

            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // Value width is 55 percent of the footer minus label and padding; with footerWidth
            // 500 that is 275 minus the label.
            DrawText(dc, ReturnTruncatedText(ProjectName, (footerWidth * 0.55) - stringWidth - footerTextPadding, footerTextTypeFace, footerFontSize), new Point(locationXAxis + stringWidth + footerTextPadding, footerHeight * 0.275), false, true);

            // Project number is read again here because the portrait path does not pass through
            // the landscape code that also sets it.
            ProjectNumber = ReportUtility.GetProjectNumber();
            stringToPrint = languageManager.GetString(I18NStringKey.Footer_Label_ProjectNumber, ReportUtilities.ReportCultureInfo);
            DrawText(dc, stringToPrint, new Point(footerTextPadding + locationXAxis, footerHeight * 0.825), footerLabelTypeFace, footerFontSize, false, true);

            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // Uses the same width budget as the project name, one row lower at 0.825 of the
            // height.
            DrawText(dc, ReturnTruncatedText(ProjectNumber, (footerWidth * 0.55) - stringWidth - footerTextPadding, footerTextTypeFace, footerFontSize), new Point(locationXAxis + stringWidth + footerTextPadding, footerHeight * 0.825), false, true);

            //File name
            stringToPrint = languageManager.GetString(I18NStringKey.StandaloneQS_ProjectFileName, ReportUtilities.ReportCultureInfo);
            // File name shares the lowest row with contact name and location, starting at the text
            // area's left edge.
            DrawText(dc, stringToPrint, new Point(footerTextPadding + locationXAxis, footerHeight*3/2), footerLabelTypeFace, footerFontSize, false, true);

            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // File name gets 27.5 percent of the footer width minus its label; with footerWidth
            // 500 that is 137.5 minus the label.
            DrawText(dc, GetTruncatedFileName(ProjectModelView.GetInstance.DocumentRevision, (footerWidth * 0.275) - stringWidth - footerTextPadding, footerTextTypeFace, footerFontSize), new Point(locationXAxis + stringWidth + footerTextPadding, footerHeight * 3 / 2), false, true);

            // Location Label
            stringToPrint = languageManager.GetString(I18NStringKey.Footer_Label_LocationDescription, ReportUtilities.ReportCultureInfo);
            // Location begins at 72.5 percent of the width plus padding and 15; with footerWidth
            // 500 that is about 381.25.
            DrawText(dc, stringToPrint, new Point(footerTextPadding + (footerWidth * 0.725) + 15, footerHeight * 3 / 2), footerLabelTypeFace, footerFontSize, false, true);

            stringWidth = GetTextWidth(stringToPrint, footerLabelTypeFace, footerFontSize) + footerTextPadding;
            // Location width subtracts 15 rather than the padding after the label, keeping it
            // inside the same 27.5 percent share.
            DrawText(dc, ReturnTruncatedText(Location, (footerWidth * 0.275) - stringWidth - 15, footerTextTypeFace, footerFontSize), new Point((footerWidth * 0.725) + 15 + stringWidth + footerTextPadding, footerHeight * 3 / 2), false, true);
        }
        /// <summary>
        /// Cover pages get no bottom-margin strip; callers receive null.
        /// </summary>
        public override DrawingVisual GetCoverPageBottomMarginVisual()
        {
            return null;
        }

        /// <summary>
        /// Draws one line below the footer with version text and file name on the left and the date
        /// and page numbering right-aligned. The showOptimizedFooter argument is not read.
        /// </summary>
        public override DrawingVisual GetPageBottomMarginVisual(int pageNumber, int totalPageCount, bool showOptimizedFooter, bool hideTotalPageCount, Size pageSize)
        {
            var footerVisualObject = new DrawingVisual();
            footerWidth = pageSize.Width - RightMargin - LeftMargin;
            string stringToPrint = string.Empty;

            using (DrawingContext dc = footerVisualObject.RenderOpen())
            {
                stringToPrint = logoAddressGenerator.GetVersionText();
                // Current file name replaces the inherited FileName property each time a page
                // strip is drawn.
                FileName = ProjectModelView.GetInstance.CurrentFileName;
                //checking whether fileName does not contains any extension
                Regex re = new Regex("\\.telneria", RegexOptions.Compiled | RegexOptions.IgnoreCase);

                // Regex.Match returns Match.Empty when there is no match, so a file name with no
                // ".telneria" anywhere in it (case-insensitive) is replaced by the project name.
                if (re.Match(FileName) == Match.Empty)
                {
                    FileName = ProjectName;
                }

                string pageNumberString = string.Empty;

                // Three formats: date only when page numbers are off; date and the bare page
                // number when the total is hidden; otherwise date and the localized "page of
                // total" text.
                if (PrintPageNumbers)
                {
                    if (hideTotalPageCount)
                    {
                        // The date uses the report culture, so month names follow the report
                        // language rather than the UI language.
                        pageNumberString = string.Format("{0} | {1}", DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo), pageNumber);
                    }
                    else
                    {
                        pageNumberString = string.Format("{0} | {1}", DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo),
                                                                        languageManager.GetString(I18NStringKey.Footer_Text_PageNumbers, ReportUtilities.ReportCultureInfo, pageNumber, totalPageCount));
                    }
                }
                else
                {
                    pageNumberString = string.Format("{0}", DateTime.Now.ToString("MMMM dd, yyyy", ReportUtilities.ReportCultureInfo));
                }

                // Measured with the smaller bottom-margin font size, the same size used to draw
                // it.
                var textWidth = GetTextWidth(pageNumberString, footerTextTypeFace, bottomMarginFontSize);
                stringToPrint += " ( " + FileName + " )";
                // Resets the shared footerHeight to the landscape formula even on portrait pages,
                // so the strip is drawn at the same offset on both.
                footerHeight = (footerFontSize + footerTextPadding) * 3;

                // Left text is truncated to footerWidth minus the page text's width; with
                // footerWidth 900 and a 150-wide page text it gets 750.
                DrawText(dc, GetTruncatedFileName(stringToPrint, footerWidth - textWidth, footerTextTypeFace, bottomMarginFontSize), new Point(0, footerHeight + 4), false, true);
                // Starting the page text at footerWidth - textWidth makes its right edge meet the
                // footer's right edge.
                DrawText(dc, pageNumberString, new Point(footerWidth - textWidth, footerHeight + 4), footerTextTypeFace, bottomMarginFontSize, false, true);
            }

            return footerVisualObject;
        }

    }
}
