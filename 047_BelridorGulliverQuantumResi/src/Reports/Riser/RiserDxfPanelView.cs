/*
 * Draws one riser panel into its page model: an optional annotation, the panel text wrapped to the
 * panel width, and a possibly dashed border rectangle. Annotations are either a link block with
 * replaced text, or a typical layer icon followed by its text. The border goes on the annotation's
 * layer when there is one. When the configuration is not a panel configuration, no border is drawn
 * and text is drawn with a null font.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Font = System.Drawing.Font;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Riser DXF Panel view
    /// </summary>
    public class RiserDxfPanelView : RiserDxfViewBase
    {
        /// <summary>
        /// Null when DrawingConfiguration is not a RiserPanelViewConfiguration, because it is
        /// assigned with "as". This null both suppresses the border and makes GetFont return null.
        /// </summary>
        private readonly RiserPanelViewConfiguration configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserDxfPanelView"/> class.
        /// </summary>
        /// <param name="riserViewData">The riser view data.</param>
        public RiserDxfPanelView(IRiserViewData riserViewData)
            : base(riserViewData)
        {
            configuration = riserViewData.DrawingConfiguration as RiserPanelViewConfiguration;
            // CreatePanel reads configuration, so it must be assigned first.
            CreatePanel(riserViewData);
        }

        private void CreatePanel(IRiserViewData riserViewData)
        {
            IRiserDrawingData riserDrawingData = riserViewData.GetDrawingData();
            if (riserDrawingData != null)
            {
                // The annotation is added before the text and the border, so its entities come
                // first in the page model.
                if (riserViewData.AnnotationData != null)
                {
                    AddAnnotation(riserViewData.AnnotationData, riserDrawingData);
                }

                Rect rect = RiserTransformationGroup.TransformBounds(riserDrawingData.Bounds);

                if (!string.IsNullOrEmpty(riserViewData.Text))
                {
                    Point point = RiserTransformationGroup.Transform(riserDrawingData.TextInsertionPoint);
                    using (var font = GetFont())
                    // The text height scales with the grid Y factor, for example 0.08 × 1.5 =
                    // 0.12. The panel's transformed width is the wrap width.
                    dxfDrawUtility.DrawText(riserViewData.Text, this.DxfPageModel, point, font,
                        0.08 * Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y,
                        rect.Width, DxfAttachmentPoint.TopLeft);
                }

                if (configuration != null && configuration.Border != null)
                {
                    List<double> borderDashSpaceLengths;

                    // An explicit dash array takes priority. Otherwise the border's dash width and
                    // offset are used as a single dash-gap pair.
                    if (configuration.Border.StrokeDashArray != null && configuration.Border.StrokeDashArray.Any())
                    {
                        // For example, a dash array [4,2] at scale X 1 becomes [0.041666…,
                        // -0.020833…]: lengths in inches with the gap negated.
                        borderDashSpaceLengths = GetTransformedDashLengths(Singleton<RiserRenderer>.Instance.RiserGridScaleFactor, configuration.Border.StrokeDashArray);
                    }
                    else
                    {
                        borderDashSpaceLengths = GetTransformedDashLengths(Singleton<RiserRenderer>.Instance.RiserGridScaleFactor,
                                                                    configuration.Border.BorderDashWidth, configuration.Border.BorderDashOffset);
                    }

                    // Stays null without an annotation, so the border is then drawn using only its
                    // line type.
                    DxfLayerInfo layerInfo = null;
                    
                    if(riserViewData.AnnotationData != null)
                    {
                         layerInfo = new DxfLayerInfo(riserViewData.AnnotationData.LayerName)
                        {
                            LayerColor = Singleton<RiserAnnotationVisualProvider>.Instance.GetConvertedColor(riserViewData.AnnotationData.Color),
                            SourceCatalogKey = catalogKeySource
                        };
                    }
                    dxfDrawUtility.DrawRectangle(rect, this.DxfPageModel, LineType.Dashed, layerInfo, borderDashSpaceLengths.ToArray());
                }
            }
        }

        /// <summary>
        /// Returns null when there is no panel configuration. Both text calls pass this font
        /// straight to DrawText.
        /// </summary>
        private Font GetFont()
        {
            Font font = null;
            if (this.configuration != null)
            {  
                font = new Font(configuration.Font.FontFamily.Source, (float)configuration.Font.FontSize);
            }
            return font;
        }

        private void AddAnnotation(RiserAnnotationData annotationData, IRiserDrawingData drawingData)
        {
            Point insertPoint1 = RiserTransformationGroup.Transform(drawingData.AnnotationInsertionPoint);
            // Only Link and Typical annotations are drawn. Any other type adds nothing.
            if (annotationData.AnnotationType == AnnotationType.Link)
            {
                var textReplacementPlaceHolders = new List<OneLineTextReplacementPlaceHolder>
                {
                    new OneLineTextReplacementPlaceHolder(0, @"{Link Text}", annotationData.DisplayText)
                };

                var layerInfo = new DxfLayerInfo(annotationData.LayerName)
                {
                    LayerColor = Singleton<RiserAnnotationVisualProvider>.Instance.GetConvertedColor(annotationData.Color),
                    SourceCatalogKey = catalogKeySource
                };

                // Unlike the main view's annotation block, this block is given a layer carrying
                // the annotation's colour.
                dxfDrawUtility.InsertBlock(this.DxfPageModel, catalogKeySource, annotationData.ResourceName, insertPoint1,
                textReplacementPlaceHolders, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor, layerInfo);

            }
            else if (annotationData.AnnotationType == AnnotationType.Typical)
            {
                // The icon width and height are the shared label-shape bounds scaled by the grid X
                // and Y factors.
                double latyerIconWidth = RiserUtility.GetScaledValue(PageProperties.AreaTemplateLabelShapeBounds.Width,
                  Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X);
                double latyerIconHeight = RiserUtility.GetScaledValue(PageProperties.AreaTemplateLabelShapeBounds.Height,
                  Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y);
                // The label shape is positioned by its centre, half an icon size past the
                // annotation insertion point.
                var centerPoint = new Point(insertPoint1.X + latyerIconWidth / 2, insertPoint1.Y + latyerIconHeight / 2);

                dxfDrawUtility.DrawAreaTemplateLabelShape(this.DxfPageModel, centerPoint, ControlCustomImageType.RiserPanelTypicalLayerIcon,
                    PageProperties.AreaTemplateLabelShapeBounds, annotationData.ResourceName, annotationData.Color.Value.ToString(),
                    PageProperties.DefaultBoldFont, PageProperties.AreaTemplateLabelHeight, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor);

                double x = 3;     //Padding to layer code icon
                // A 3-pixel gap is scaled for grid zoom and then divided by 96. At factor 2 it
                // becomes 6 pixels, or 0.0625 inches.
                double tx = GetTransformedLength(RiserUtility.GetScaledValue(x,
                    Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X));   //Transform riser grid scaling to DXF DPI

                // The text starts after the icon plus the gap, at the icon's centre height. The
                // MiddleLeft attachment centres it vertically on that line.
                var insertPoint2 = new Point(insertPoint1.X + latyerIconWidth + tx, centerPoint.Y);
                using (var font = GetFont())
                dxfDrawUtility.DrawText(annotationData.DisplayText, this.DxfPageModel, insertPoint2, font,
                    0.1 *
                    Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y, double.NaN, DxfAttachmentPoint.MiddleLeft);
            }
        }
    }
}
