/*
 * Builds the DXF content of the riser's main view while the object is being constructed. It first
 * draws the outer shell rectangle with the version footer text, then draws every connection.
 * Connection data comes from a shared RiserConnectionViewData singleton. Typical connections
 * become a single link-arrow block at their first point. Ordinary connections become polylines on
 * a coloured layer, sometimes with an annotation block placed near their last segment. Every
 * coordinate passes through the base class's RiserTransformationGroup, which divides by 96 and
 * flips Y.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Font = System.Drawing.Font;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Riser main view.
    /// </summary>
    public class RiserDxfMainView : RiserDxfViewBase
    {
        /// <summary>
        /// Fixed height of the footer text. Unlike panel text, it is not multiplied by the grid
        /// scale factor, so the footer keeps the same size at any grid zoom.
        /// </summary>
        private const double FooterTextHeight = 0.08;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiserDxfMainView"/> class.
        /// </summary>
        /// <param name="riserViewData">The riser view data.</param>
        public RiserDxfMainView(IRiserViewData riserViewData) : base(riserViewData)
        {
            // The shell is drawn before the connections, so its rectangle and footer come first in
            // the page model and the connection entities follow.
            CreateMainShell(riserViewData);
            CreateConnections(riserViewData);
        }

        /// <summary>
        /// Does nothing when there is no drawing data, so neither the frame nor the version text
        /// appears.
        /// </summary>
        private void CreateMainShell(IRiserViewData riserViewData)
        {
            IRiserDrawingData riserDrawingData = riserViewData.GetDrawingData();
            if (riserDrawingData != null)
            {
                Rect transformedBounds = RiserTransformationGroup.TransformBounds(riserDrawingData.Bounds);
                dxfDrawUtility.DrawRectangle(transformedBounds, this.DxfPageModel, LineType.RiserMainShell, null);

                // Because the transform flips Y, the TopLeft of the transformed rectangle is its
                // smallest Y, which is the edge that was at the bottom on screen. For example,
                // bounds 0,0,960,480 become 0,-5,10,5, and TopLeft is (0,-5).
                Point insertionPoint = transformedBounds.TopLeft;
                // A direct cast, so an InvalidCastException is thrown if the main view's
                // configuration is not a RiserGridViewConfiguration.
                Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration pageFooterFont = ((RiserGridViewConfiguration)riserViewData.DrawingConfiguration).PageFooterFont;

                using (var font = new Font(pageFooterFont.FontFamily.Source, (float)pageFooterFont.FontSize))
                {
                    // Passing NaN as the width gives the footer no wrapping width, unlike panel text,
                    // which wraps to the panel width.
                    dxfDrawUtility.DrawText(ReportUtility.GetVersionText(), DxfPageModel, insertionPoint, font,
                        FooterTextHeight, double.NaN, DxfAttachmentPoint.TopLeft);
                }
            }
        }

        /// <summary>
        /// Create the connection lines
        /// </summary>
        /// <param name="riserViewData">Riser view data</param>
        public void CreateConnections(IRiserViewData riserViewData)
        {
            // Cleanup is called before Instance is read, so each CreateConnections call asks a
            // freshly reset singleton for the connection data.
            Singleton<RiserConnectionViewData>.Cleanup();

            var connectionData = Singleton<RiserConnectionViewData>.Instance.GetConnectionData(riserViewData);
            // Typical connections are handled before ordinary ones, so their arrow blocks are
            // added to the page model ahead of the lines.
            connectionData.OfType<RiserTypicalConnectionData>().ForEach((connectionData) =>
            {
                AddTypicalConnection(connectionData);
            });
            connectionData.OfType<RiserConnectionData>().ForEach((connectionData) =>
            {
                AddConnectionLine(connectionData);
            });
        }

        /// <summary>
        /// Draws one connection as a polyline in inches. When annotation is enabled, it first
        /// places a link block beside the start of the last segment.
        /// </summary>
        private void AddConnectionLine(RiserConnectionData connectionData)
        {
            string layerName = connectionData.LayerName;

            // Add Annotation line 
            if (connectionData.ShowAnnotation && connectionData.Points.Count() >= 2)
            {
                // The annotation is looked up by connection type. If there is no annotation data
                // or no block resource name, the block is skipped but the line is still drawn.
                RiserAnnotationData riserAnnotationData =
                    RiserConnectedItemAnnotationData.GetAnnotationData(connectionData.ConnectionType);

                // Add Annotation Block
                if (riserAnnotationData != null && !string.IsNullOrEmpty(riserAnnotationData.ResourceName))
                {
                    Point annotationStartPoint = connectionData.Points.ElementAt(connectionData.Points.Count() - 2);

                    // Get the annotation block dimensions
                    Bounds annotationBockDxfBounds = dxfDrawUtility.GetBoundsOfDxfBlock(
                         catalogKeySource,
                        riserAnnotationData.ResourceName,
                        Singleton<RiserRenderer>.Instance.RiserGridScaleFactor);

                    // The anchor is moved 20 pixels right and 5 pixels up on screen (minus Y),
                    // both scaled by the grid factor, before converting to inches. At scale 1,
                    // (100,200) becomes (120,195) and then (1.25,-2.03125).
                    annotationStartPoint = RiserTransformationGroup.Transform(
                    new Point(annotationStartPoint.X + RiserUtility.GetScaledValue(20,
                    Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X),
                    annotationStartPoint.Y - RiserUtility.GetScaledValue(5,
                    Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y)));

                    // Subtracting the block's minimum bounds puts the block's lower-left extent,
                    // not its insertion origin, on the offset anchor.
                    annotationStartPoint.X = annotationStartPoint.X - annotationBockDxfBounds.MinX;
                    annotationStartPoint.Y = annotationStartPoint.Y - annotationBockDxfBounds.MinY;

                    // The block's {Link Text} placeholder is replaced with the annotation's
                    // display text.
                    var textReplacementPlaceHolders = new List<OneLineTextReplacementPlaceHolder>
                {
                    new OneLineTextReplacementPlaceHolder(0, @"{Link Text}", riserAnnotationData.DisplayText)
                };

                    // No layer info is passed, so the annotation block is not put on the
                    // connection's coloured layer.
                    dxfDrawUtility.InsertBlock(this.DxfPageModel, catalogKeySource, riserAnnotationData.ResourceName, annotationStartPoint,
                    textReplacementPlaceHolders, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor);
                }
            }

            // add connection line
            var lineTrans = connectionData.Points.Select<Point, Point>(point => { return RiserTransformationGroup.Transform(point); }).ToList();

            // The line layer takes its name from the connection data and its colour from LineColor
            // converted to a DXF colour.
            var layerInfo = new DxfLayerInfo(layerName)
            {
                LayerColor = Singleton<RiserAnnotationVisualProvider>.Instance.GetConvertedColor(connectionData.LineColor),
                SourceCatalogKey = catalogKeySource
            };

            dxfDrawUtility.DrawLines(lineTrans.AsReadOnly(), this.DxfPageModel, layerInfo);
        }

        /// <summary>
        /// Inserts only an arrow block at the first point of a typical connection. No polyline is
        /// drawn for it.
        /// </summary>
        private void AddTypicalConnection(RiserTypicalConnectionData typicalConnectionData)
        {
            // Add typical block
            string linkArrowBlockName = Singleton<RiserAnnotationVisualProvider>.Instance.GetLinkArrowBlockName(typicalConnectionData.ConnectionType,
                                                                                          typicalConnectionData.ConnectionPosition);
            // The layer name comes from the connection type, not from layer data stored on the
            // connection.
            string layerName = RiserStyleFactory.GetLayerName(typicalConnectionData.ConnectionType);

            // Nothing is drawn when the type and position give no block name, or when the
            // connection has no points.
            if (!string.IsNullOrEmpty(linkArrowBlockName) && typicalConnectionData.Points.Any())
            {
                // The layer colour comes from the border colour of the connection type's shape
                // style.
                var drawStyle = RiserStyleFactory.GetConnectionShapeStyle(typicalConnectionData.ConnectionType);
                var layerInfo = new DxfLayerInfo(layerName)
                {
                    LayerColor = Singleton<RiserAnnotationVisualProvider>.Instance.GetConvertedColor(drawStyle.BorderColor),
                    SourceCatalogKey = catalogKeySource
                };

                // The block scale depends on connection type and position instead of the grid
                // scale factor.
                var scaleFactor = Singleton<RiserAnnotationVisualProvider>.Instance
                                                .GetConnectionLineAnnotationScaleFactor(
                                             typicalConnectionData.ConnectionType, typicalConnectionData.ConnectionPosition);

                dxfDrawUtility.InsertBlock(this.DxfPageModel, catalogKeySource, linkArrowBlockName,
                    RiserTransformationGroup.Transform(typicalConnectionData.Points.First()),
                    Singleton<RiserAnnotationVisualProvider>.Instance.GetTextReplacementForConnectionLine(
                                typicalConnectionData.ConnectionType), scaleFactor, layerInfo);
            }
        }
    }
}
