/*
 * Draws the legend block: general notes and project information placed at corners of the legend's
 * bounds, with a rectangle drawn around it. The bounds come from drawing data stored under id 1
 * and are converted to DXF units by the shared transform. The project information needs the page
 * number and the report-wide page count and package flag.
 */
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// Dxf object for Legend in POE report
    /// </summary>
    public class PoELegendDxfView : PoEDxfViewBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PoELegendDxfView" /> class.
        /// </summary>
        /// <param name="poELegendData">The poe legend data.</param>
        public PoELegendDxfView(IPoELegendData poELegendData)
        {
            CreateDxfLegendBlock(poELegendData);
        }
        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Creates the dxf legend block.
        /// </summary>
        /// <param name="poELegendData">The poe legend data.</param>
        private void CreateDxfLegendBlock(IPoELegendData poELegendData)
        {
            // The legend bounds are always read from id 1, the same for every page, so layout must
            // have stored them before any legend is drawn.
            PoEDrawingData drawingData = Singleton<PoEPageDrawingDataManager>.Instance.GetDrawingData(1U);
            // Because Y is negated, the transformed Rect's Top holds the smallest Y, which is the
            // lowest edge in DXF's upward Y.
            Rect transformedPageBounds = this.PoETransformationGroup.TransformBounds(drawingData.Bounds);
            // The notes and project information are inserted before the rectangle is drawn around
            // them.
            ComposeGeneralNotesSection(poELegendData, transformedPageBounds);          
            ComposeProjectInformationSection(poELegendData, transformedPageBounds);
            this.dxfDrawUtility.DrawRectangle(transformedPageBounds, DxfPageModel, OneLineDrawLibrary.Report.LineType.Solid);
        }

        private void ComposeGeneralNotesSection(IPoELegendData poELegendData, Rect rectangleData)
        {
            PoEGeneralNotesComposer composer = new PoEGeneralNotesComposer();
            var riserGeneralNoteComponent = composer.ComposeComponent(new DxfNoteArgs(DxfPageModel, PoEConstants.NoteHeader));
            // The notes go at the Rect's BottomLeft corner, which after the flip has the largest
            // Y.
            this.dxfDrawUtility.InsertComponentInPageModel(riserGeneralNoteComponent, DxfPageModel, rectangleData.BottomLeft);
        }

        private void ComposeProjectInformationSection(IPoELegendData poELegendData, Rect rectangleData)
        {
            ProjectInformationComposer informationComposer = new ProjectInformationComposer();
            int pageNumber = poELegendData.ParentPage.PageNumber;
            // The page count and package flag come from report-wide shared data, so they must be
            // set before any page is built.
            int pageCount = Singleton<PoEReportCommonData>.Instance.ReportPageCount;
            bool isPartOfReportPackage = Singleton<PoEReportCommonData>.Instance.IsPartOfReportPackage;
            var projectInformationComponent = informationComposer.ComposeComponent(this.DxfPageModel, pageNumber, pageCount, isPartOfReportPackage);
            // The project information goes at the Rect's TopLeft corner, the edge with the
            // smallest Y.
            this.dxfDrawUtility.InsertComponentInPageModel(projectInformationComponent, DxfPageModel, rectangleData.TopLeft);
        }
        #endregion Private Methods
    }
}
