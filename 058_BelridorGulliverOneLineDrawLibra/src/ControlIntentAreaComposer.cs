/*
 * Draws one area of the control-intent report onto a page model from its prepared
 * AreaControlIntentDecorator. In order, it draws the title, an optional template label, the dashed
 * area box, the hidden-equipment section, and then the zone load schedule and the device blocks.
 * All positions come precomputed from the decorator; this class only chooses what to draw and in
 * what order. Load-schedule and device drawing go to the two composers it owns, and the list
 * overload checks the cancellation token between areas.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows;

using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This class is used to draw area name, sub areas, all the control equipment, interface/junction boxes
    /// and zone content applicable to the area.
    /// </summary>
    public class ControlIntentAreaComposer : IControlIntentComposer
    {
        #region Constants
        /// <summary>
        /// This is the limitation to the number of character to be drawn as a AREA name because of the limitation in the resolution.
        /// </summary>
        private const byte maxCharacterWidth = 166;
        #endregion

        #region Members
        /// <summary>
        /// These member variables hold the composers used to draw the load schedule and the devices of the area.
        /// </summary>
        private ControlIntentLoadScheduleComposer loadScheduleComposer = new ControlIntentLoadScheduleComposer();
        private ControlIntentDeviceLocationComposer deviceLocationComposer = new ControlIntentDeviceLocationComposer();
        /// <summary>
        /// Checked only by the list overload, once per area; a single-area Compose never checks it.
        /// </summary>
        private CancellationToken cancellationToken;
        #endregion

        public ControlIntentAreaComposer(CancellationToken token)
        {
            cancellationToken = token;
        }
        #region Methods
        public void Compose(IControlIntentDecorator areaContentIntentDecorator, IDxfPageModel model)
        {
            // The decorator must be an AreaControlIntentDecorator, or the cast throws, and its
            // ObjectToDecorate must be an AreaControlIntentItem for the template step below.
            AreaControlIntentDecorator areaToDraw = (AreaControlIntentDecorator)areaContentIntentDecorator;
            AreaControlIntentItem contentArea = areaToDraw.ObjectToDecorate as AreaControlIntentItem;
            IDxfDraw drawUtility = DxfDrawFactory.GetInstance();
            if (!areaToDraw.AreAllAreasTypical)
            {
                // For typical reports do not draw area name
                if (areaToDraw.PrintAllSimilarAreasWithinAreaBox)
                {
                    // The combined name of all similar areas is escaped and wrapped to the area
                    // width less the title margin, so it may run over several lines. The same NaN
                    // height is passed for both wrapping and drawing.
                    double maxDrawAreaWidthWhenSimilar = PageProperties.AreaWidth - PageProperties.AreaNameMarginForCIR;
                    double height = double.NaN;

                    drawUtility.DrawText(drawUtility.GenerateWrapText(DxfReportUtility.EscapeSpecicalChars(areaToDraw.DisplayNameWithSimilarAreas), maxDrawAreaWidthWhenSimilar, PageProperties.DefaultFont, height),
                              model,
                              areaToDraw.AreaTitleInsertionPoint,
                              PageProperties.DefaultFont,
                              height,
                              maxDrawAreaWidthWhenSimilar);
                }
                else
                {
                    // Otherwise only the trimmed name is drawn on one line, and the similar-area
                    // counter with its annotation number is added at the right of the title.
                    drawUtility.DrawText(areaToDraw.TrimmedDisplayName,
                                         model,
                                         areaToDraw.AreaTitleInsertionPoint,
                                         PageProperties.DefaultFont);
                    DrawTextAndSuperScriptForAnnotations(model, areaToDraw, drawUtility);
                }
            }

            if(contentArea.IsAreaTemplateAssignedOnArea)
            {
                // The label starts one small margin in from the template point. When all areas are
                // typical, no title is drawn and the label also moves down by that margin.
                var insertionPoint = new Point(areaToDraw.AreaTemplateInsertionPoint.X + PageProperties.SmallMarginForReport, areaToDraw.AreaTemplateInsertionPoint.Y);

                if(areaToDraw.AreAllAreasTypical)
                {
                    insertionPoint.Y -= PageProperties.SmallMarginForReport;
                }

                // A one-character label gets a round shape, and any other length an oval with its
                // own bounds. The template name is shifted right by the matching margin to clear
                // the shape, then raised by a fixed adjustment to line up with it.
                if(contentArea.AreaTemplateLabel.Length == 1)
                {
                    drawUtility.DrawAreaTemplateLabelShape(model, insertionPoint, DomainObjects.ControlCustomImageType.BaseCircle, PageProperties.AreaTemplateLabelShapeBounds, contentArea.AreaTemplateLabel, contentArea.AreaTemplateColor, PageProperties.DefaultBoldFont, PageProperties.AreaTemplateLabelHeight);
                    insertionPoint.X += PageProperties.AreaTemplateNameMarginForOneCharLabel;
                }
                else
                {
                    drawUtility.DrawAreaTemplateLabelShape(model, insertionPoint, DomainObjects.ControlCustomImageType.Oval, PageProperties.AreaTemplateLabelShapeBoundsForTwoCharLabel, contentArea.AreaTemplateLabel, contentArea.AreaTemplateColor, PageProperties.DefaultBoldFont, PageProperties.AreaTemplateLabelHeight);
                    insertionPoint.X += PageProperties.AreaTemplateNameMarginForTwoCharLabel;
                }

                insertionPoint.Y += PageProperties.AreaTemplateNameLevelAdjustmentMargin;

                drawUtility.DrawText(areaToDraw.AreaTemplateName, model, insertionPoint, PageProperties.DefaultFont, PageProperties.TitleTextHeight, PageProperties.TitleWidth);
            }

            drawUtility.DrawRectangle(areaToDraw.DrawingRectangle,
                                model,
                                LineType.Dashed);

            // The dashed separator between visible devices and the hidden-equipment section is
            // drawn only when both exist. The heading is drawn whenever there is any hidden
            // equipment.
            if (areaToDraw.ChildHiddenEquipments.Count > 0)
            {
                if (areaToDraw.ChildVisibleControls.Count > 0)
                {
                    drawUtility.DrawLines(areaToDraw.SeparatorPoints,
                                         model,
                                         LineType.Dashed);
                }
                drawUtility.DrawText(VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_HiddenEquipment).ToUpperInvariant(),
                              model,
                              areaToDraw.HiddenEquipmentTextInsertionPoint,
                              PageProperties.DefaultFont,
                              PageProperties.HiddenEquipmentTextHeight,
                              double.NaN);
            }
            // The load schedule is composed for every area, and its decorator decides between
            // table, note or nothing. Visible devices are drawn before hidden ones, each list only
            // when it has items.
            loadScheduleComposer.Compose(areaToDraw.LoadScheduleControlIntentDecorator, model);
            if (areaToDraw.ChildVisibleControls.Count > 0)
            {
                deviceLocationComposer.Compose(areaToDraw.ChildVisibleControls, model);
            }
            if (areaToDraw.ChildHiddenEquipments.Count > 0)
            {
                deviceLocationComposer.Compose(areaToDraw.ChildHiddenEquipments, model);
            }
        }

        private static void DrawTextAndSuperScriptForAnnotations(IDxfPageModel model,
            AreaControlIntentDecorator areaToDraw, IDxfDraw drawUtility)
        {
            // Runs only when the area has similar areas and at least one of them is kept as an
            // annotation; the counter text shows how many there are.
            if (areaToDraw.HasSimilarAreas && areaToDraw.AreasToIncludeAsAnnotation.Count > 0)
            {
                string textAboutAddtionalAreasInfo = VisualIdManager.GetManager().GetString(I18NStringKey.SID_Text_ContainsAreaCounter, areaToDraw.AreasToIncludeAsAnnotation.Count);

                var boundForTextInfo = drawUtility.GetBoundsOfText(textAboutAddtionalAreasInfo, PageProperties.DefaultFont,
                    PageProperties.TitleTextHeight);
                var superScriptAnnotationBound = drawUtility.GetBoundsOfText(areaToDraw.AnnotationID.ToString(), PageProperties.DefaultFont, PageProperties.AnnotationTextHeight);
                // Right-aligns the counter and its superscript against the area's right edge. For
                // title X 10, area width 200, text width 40, superscript width 4 and margin 2, the
                // start X is 210 − (40 + 4 + 4 + 2) = 160.
                double startingXPosition = areaToDraw.AreaTitleInsertionPoint.X + areaToDraw.Bound.Width -
                    (boundForTextInfo.Width + 2*PageProperties.SmallMarginForReport+ superScriptAnnotationBound.Width + PageProperties.SmallMarginForReport);
                Point startingPointForAdditionalAreasInfoText = new Point(startingXPosition, areaToDraw.AreaTitleInsertionPoint.Y - PageProperties.SmallMarginForReport);
                drawUtility.DrawText(textAboutAddtionalAreasInfo, model,
                    startingPointForAdditionalAreasInfoText, PageProperties.DefaultFont, PageProperties.TitleTextHeight, double.NaN);
                // The superscript follows the counter after one cell text margin and is raised by
                // the vertical cell margin, at the smaller annotation text height.
                startingPointForAdditionalAreasInfoText.X += boundForTextInfo.Width + PageProperties.HorizontalMarginBetweenCellText;
                startingPointForAdditionalAreasInfoText.Y += PageProperties.VerticalMarginBetweenCellText;
                drawUtility.DrawText(areaToDraw.AnnotationID.ToString(), model,
                    startingPointForAdditionalAreasInfoText, PageProperties.DefaultFont, PageProperties.AnnotationTextHeight, double.NaN);
            }
        }

        /// <summary>
        /// Compose
        /// </summary>
        /// <param name="decorators"></param>
        /// <param name="model"></param>
        public void Compose(IEnumerable<IControlIntentDecorator> decorators, IDxfPageModel model)
        {
            foreach (IControlIntentDecorator decorator in decorators)
            {
                // Checked before each area, so cancelling throws OperationCanceledException
                // between areas, and the earlier areas stay drawn in the model.
                cancellationToken.ThrowIfCancellationRequested();
                Compose(decorator, model);
            }
        }

        #endregion
    }
}
