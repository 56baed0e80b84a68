/*
 * Draws a floor's title and an underline beneath it at the floor's precomputed position. The text
 * uses the floor font, and its height is scaled by the renderer's page content factor. The
 * underline is dropped by the configured bottom margin and spans the floor's layout width; both
 * are converted from WPF pixels by dividing by 96.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// This is the dxf view of Floor for POE Report.
    /// </summary>
    public class PoEFloorDxfView : PoEDxfViewBase
    {
        #region Private Constants

        /// <summary>
        /// The floor text height
        /// </summary>
        private const double FloorTextHeight = 0.6;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PoEFloorDxfView" /> class.
        /// </summary>
        /// <param name="floorData">IPoEFloorData of the floor</param>
        public PoEFloorDxfView(IPoEFloorData floorData)
        {
            CreateContent(floorData);
        }
        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Creates the content.
        /// </summary>
        /// <param name="floorData">The floor data.</param>
        private void CreateContent(IPoEFloorData floorData)
        {
            // Position and width come from the shared drawing data stored under the floor id.
            PoEDrawingData drawingData = Singleton<PoEPageDrawingDataManager>.Instance.GetDrawingData(floorData.Id);
            Point transformedInsertionPoint = this.PoETransformationGroup.Transform(drawingData.InsertionPoint);
            var floorConfiguration = PoEReportConfigurationData.FloorConfiguration;
            using (Font fontData = new Font(floorConfiguration.FontConfiguration.FontFamily.Source, (float)floorConfiguration.FontConfiguration.FontSize))
            {
                // The text is anchored at its bottom-left corner, so it sits above the insertion point
                // while the underline is drawn below it.
                this.dxfDrawUtility.DrawText(floorData.FloorName, DxfPageModel, transformedInsertionPoint, fontData, FloorTextHeight * Singleton<PoEReportRenderer>.Instance.PoEPageContentScaleFactor.Y, double.NaN, DxfAttachmentPoint.BottomLeft);
            }
            // After the Y flip, subtracting moves the line downward. For example, a bottom margin
            // of 12 with a Y factor of 1 places it 12 / 96 = 0.125 below the text baseline point.
            Point underlineEndPointStart = new Point(transformedInsertionPoint.X, transformedInsertionPoint.Y - floorConfiguration.Margin.Bottom * Singleton<PoEReportRenderer>.Instance.PoEPageContentScaleFactor.Y / 96);
            Point underlineEndPointEnd = new Point(transformedInsertionPoint.X + drawingData.Bounds.Width * Singleton<PoEReportRenderer>.Instance.PoEPageContentScaleFactor.X / 96, underlineEndPointStart.Y);
            this.dxfDrawUtility.DrawLines(new List<Point>() { underlineEndPointStart, underlineEndPointEnd }.AsReadOnly(), this.DxfPageModel, LineType.Normal);
        }

        #endregion Private Methods
    }
}
