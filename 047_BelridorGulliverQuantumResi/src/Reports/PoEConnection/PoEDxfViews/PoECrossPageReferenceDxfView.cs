/*
 * Draws the short reference text that stands in for a connected item when the full item is not
 * drawn at that place, such as when it sits on another page. The text goes at the item's
 * precomputed insertion point, converted into DXF units, and uses the processor font with a height
 * scaled by the renderer's page content factor.
 */
using System.Drawing;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEDxfViews
{
    /// <summary>
    /// This is the dxf view of Cross reference page for POE Report.
    /// </summary>
    public class PoECrossPageReferenceDxfView : PoEDxfViewBase
    {

        #region Private Constants

        /// <summary>
        /// This is the text height for reference text
        /// </summary>
        private const double referenceTextHeight = 0.08;

        #endregion Private Constants

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PoECrossPageReferenceDxfView" /> class.
        /// </summary>
        /// <param name="connectedItem">Data for PowerDrawingDevice connected to PoESwitch. </param>
        /// <param name="isOutConnection">This is flag to use text out connection or in connection</param>
        public PoECrossPageReferenceDxfView(IPoEConnectedItem connectedItem, bool isOutConnection)
        {
            // The text is drawn during construction, so the view is complete as soon as it exists.
            CreateContent(connectedItem, isOutConnection);
        }

        #endregion Constructor

        #region Private Methods

        private void CreateContent(IPoEConnectedItem connectedItem, bool isOutConnection)
        {
            // The insertion point comes from the shared drawing data stored under the item's id,
            // so the layout must have been computed before this view is built.
            PoEDrawingData drawingData = Singleton<PoEPageDrawingDataManager>.Instance.GetDrawingData(connectedItem.Id);
            Point transformedInsertionPoint = this.PoETransformationGroup.Transform(drawingData.InsertionPoint);
            Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfig = PoEReportConfigurationData.ProcConfiguration.FontConfiguration;
            // Only the family and size of the processor font settings are used; the drawn height
            // comes from the fixed constant below.
            using (Font fontData = new Font(fontConfig.FontFamily.Source, (float)fontConfig.FontSize))
            {
                // The flag picks the out-connection or in-connection wording. The height is the 0.08
                // constant times the Y scale factor; for example, a factor of 0.5 gives 0.04. Width is
                // left as NaN and the text hangs down from its top-left corner.
                this.dxfDrawUtility.DrawText(connectedItem.GetReferenceText(isOutConnection), this.DxfPageModel, transformedInsertionPoint, fontData, referenceTextHeight * Singleton<PoEReportRenderer>.Instance.PoEPageContentScaleFactor.Y, double.NaN, DxfAttachmentPoint.TopLeft);
            }
        }

        #endregion Private Methods
    }
}
