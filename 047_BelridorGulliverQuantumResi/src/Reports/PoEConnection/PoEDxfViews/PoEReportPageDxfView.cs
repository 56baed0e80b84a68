/*
 * Draws each page's outer frame and the version footer. Page bounds are read from drawing data id
 * 0 and converted to DXF units by the shared transform. The rectangle is drawn around them, and
 * the version text is placed at the corner with the smallest Y, which in DXF's upward Y is the
 * bottom left.
 */
using System.Drawing;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// Dxf view for the report page
    /// </summary>
    public class PoEReportPageDxfView : PoEDxfViewBase
    {

        #region Private Constants

        /// <summary>
        /// This is the text height for footer text.
        /// </summary>
        private const double FooterTextHeight = 0.08;

        #endregion Private Constants

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PoEReportPageDxfView" /> class.
        /// </summary>
        /// <param name="poePageData">PoEPageData of a particular page.</param>
        public PoEReportPageDxfView(IPoEPageData poePageData)
        {
            this.CreateMainShell(poePageData);
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Creates the main shell.
        /// </summary>
        /// <param name="poePageData">the poe page data.</param>
        private void CreateMainShell(IPoEPageData poePageData)
        {
            //Get Page bounds
            PoEDrawingData pageDrawingInfo = Singleton<PoEPageDrawingDataManager>.Instance.GetDrawingData(0);
            // When no drawing data exists for id 0, the page gets neither frame nor footer, and no
            // error is raised.
            if (pageDrawingInfo != null)
            {
                Rect transformedPageBounds = this.PoETransformationGroup.TransformBounds(pageDrawingInfo.Bounds);

                //Draw Rectangle around page
                this.dxfDrawUtility.DrawRectangle(transformedPageBounds, this.DxfPageModel, OneLineDrawLibrary.Report.LineType.Solid);

                //// Draw Version text on bottom left corner
                Point transformedInsertionPointOfVersionText = transformedPageBounds.TopLeft;
                // Only the family and size of the footer font settings are used; the drawn height
                // is the constant below.
                using (Font footerFont = new Font(PoEReportConfigurationData.PageFooterFontConfiguration.FontFamily.Source, (float)PoEReportConfigurationData.PageFooterFontConfiguration.FontSize))
                {
                    // Unlike the other report text, the footer height is the fixed 0.08 and is not
                    // multiplied by the page content scale factor.
                    this.dxfDrawUtility.DrawText(ReportUtility.GetVersionText(), this.DxfPageModel, transformedInsertionPointOfVersionText, footerFont, FooterTextHeight, double.NaN, OneLineDrawLibrary.DxfAttachmentPoint.TopLeft);
                }
            }
        }

        #endregion Private Methods
    }
}
