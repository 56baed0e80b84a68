/*
 * Turns a device's coverage descriptions into drawable shapes placed around the device's shape on
 * the floor plan. Both public entry points walk coverage information grouped by layer and find an
 * anchor point on the parent shape for each entry's origin. They then send every drawing entry
 * through GetCoveragePatterns, which picks a circle, sector, rectangle or polygon builder by shape
 * type. Each builder copies style values into new shape data, wraps them in a coverage shape and
 * sizes it with the floor scale factor and a height. GetCoverageDrawings serves placed shapes and
 * may tint borders with a link colour, while GetCoverageDrawingsForGhostImage uses the selected
 * floor and skips hidden layers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// The shared instance is created on first access to Instance. The class keeps no other state,
    /// so results depend only on the arguments and on the shared singletons it reads.
    /// </summary>
    public class CoverageDrawingShapeProvider
    {
        private static CoverageDrawingShapeProvider instance;

        public static CoverageDrawingShapeProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CoverageDrawingShapeProvider();
                }

                return instance;
            }
        }

        /// <summary>
        /// Returns one shape for every drawing entry of every coverage info, each tagged with its
        /// layer key; areaHeight is passed unchanged to every builder.
        /// </summary>
        public IList<IDrawableShape> GetCoverageDrawings(
            CompositeShape parentShape,
            Dictionary<LayerType, IList<CoverageInfo>> coverageInfos,
            double areaHeight)
        {
            var coverageShapes = new List<IDrawableShape>();

            // The scale factor can only come from the parent item's default floor. Without a
            // parent item or floor, nothing is drawn and an empty list is returned.
            double? scaleFactor = null;

            if (parentShape.ParentGraphicalItem != null &&
                parentShape.ParentGraphicalItem.DefaultParentFloor != null)
            {
                scaleFactor = FloorPlanUtilities.GetFloorScaleFactor(parentShape.ParentGraphicalItem.DefaultParentFloor);
            }

            if (scaleFactor != null)
            {
                IDrawableShape coverageShape = null;
                Point sp;

                // The link colour is looked up once per parent shape and then used for every layer
                // whose type allows its border colour to be overridden.
                var linkColor = GetBorderColor(parentShape);

                foreach (var kvPair in coverageInfos)
                {
                    foreach (var coverageInfo in kvPair.Value)
                    {
                        // All drawing entries of one coverage info share this anchor point.
                        sp = GetStartPoint(coverageInfo.OriginPosition, parentShape);

                        foreach (var coverageDrawingInfo in coverageInfo.CoverageDrawingInfos)
                        {
                            var coverageStyleData = coverageDrawingInfo.CoverageStyleData;
                            if (linkColor != null && kvPair.Key.CanOverrideCoverageLayerBorderColor())
                            {
                                // The style is cloned before its border colour changes, so the
                                // configuration shared with other shapes keeps its own colour. The
                                // WPF ColorConverter parses the link colour string; for example,
                                // "#FF0000" becomes opaque red.
                                coverageStyleData = coverageStyleData.Clone();
                                coverageStyleData.BorderColor =
                                    (Color)ColorConverter.ConvertFromString(linkColor);
                            }

                            coverageShape = GetCoveragePatterns(scaleFactor.Value,
                                sp,
                                coverageDrawingInfo.DrawingData,
                                coverageStyleData,
                                areaHeight);

                            coverageShape.ParentGraphicalItem = parentShape.ParentGraphicalItem;
                            coverageShape.LayerType = kvPair.Key;
                            // Every coverage shape can be rotated. Daylight, Coverage and
                            // DaylightPerimeter shapes also get a context menu, added with a
                            // bitwise OR so the rotate flag stays set.
                            coverageShape.SupportedFeatureType = SupportedFeatureType.RotateTransform;
                            if (coverageDrawingInfo.CoverageType is CoverageType.Daylight
                                or CoverageType.Coverage
                                or CoverageType.DaylightPerimeter)
                            {
                                coverageShape.SupportedFeatureType |= SupportedFeatureType.ContextMenu;
                            }

                            coverageShapes.Add(coverageShape);
                        }
                    }
                }
            }

            return coverageShapes;
        }

        // Border color can be customized based on link assignment. If line assigned to multiple link, any one color will be considered
        private string GetBorderColor(CompositeShape parentShape)
        {
            string linkColor = null;

            // A link colour is only looked for when the parent item is an enclosure whose model
            // info asks for the link colour as the coverage border.
            if(parentShape.ParentGraphicalItem is GraphicalEnclosure graphicalEnclosure &&
                graphicalEnclosure.AssociatedDomainObject.ModelInfo.HasLinkColorAsBorderForCoverageRange())
            {
                var linkNode = graphicalEnclosure.AssociatedDomainObject.GetOwnerLinkNodes().FirstOrDefault();
                // If the first owner link node is missing, has no assigned link, or that link has
                // no colour info, null is returned and the style's own border colour is kept.
                if (linkNode != null && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.LinkColorInfo != null)
                {
                    linkColor = linkNode.LinkAssignedTo.LinkColorInfo.BackgroundColor;
                }
            }
            return linkColor;
        }

        /// <summary>
        /// Unlike GetCoverageDrawings, this overload takes both the scale factor and the height
        /// from the selected floor in the shared DrawingCommonData. It skips layers that are not
        /// visible and coverage not required at that floor height. It uses style data as is, with
        /// no link colour and no feature flags.
        /// </summary>
        public IList<IDrawableShape> GetCoverageDrawingsForGhostImage(CompositeShape parentShape, Dictionary<LayerType, IList<CoverageInfo>> coverageInfos)
        {
            var coverageShapes = new List<IDrawableShape>();
            IDrawableShape coverageShape = null;
            Point startPoint;

            var floor = Singleton<DrawingCommonData>.Instance.SelectedFloor;
            double scaleFactor = FloorPlanUtilities.GetFloorScaleFactor(floor);
            double areaHeight = floor.FloorHeight;

            foreach (var kvPair in coverageInfos)
            {
                if (IsCoverageVisible(kvPair.Key))
                {
                    foreach (var coverageInfo in kvPair.Value)
                    {
                        if (CoverageShapeDimensionHelper.IsCoverageRequired(coverageInfo, areaHeight))
                        {
                            startPoint = GetStartPoint(coverageInfo.OriginPosition, parentShape);

                            foreach (var coverageDrawingInfo in coverageInfo.CoverageDrawingInfos)
                            {
                                coverageShape = GetCoveragePatterns(scaleFactor,
                                    startPoint,
                                    coverageDrawingInfo.DrawingData,
                                    coverageDrawingInfo.CoverageStyleData,
                                    areaHeight);

                                coverageShape.ParentGraphicalItem = parentShape.ParentGraphicalItem;
                                coverageShape.LayerType = kvPair.Key;

                                coverageShapes.Add(coverageShape);
                            }
                        }
                    }
                }
            }

            return coverageShapes;
        }

        private bool IsCoverageVisible(LayerType layerType)
        {
            var layerState = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, layerType, null)
                .LayerState;
            // A layer type flagged to show on selection is drawn even when its layer state is not
            // Visible.
            return layerType.IsShapeVisibleOnSelectionRegardlessOfState() || layerState == LayerState.On;
        }

        private IDrawableShape GetCoveragePatterns(
            double scaleFactor,
            Point startPoint,
            ICoverageDrawingData coverageDrawingData,
            CoverageStyleConfiguration coverageStyleData,
            double areaHeight)
        {
            IDrawableShape coverageShape = null;

            // The drawing data's ShapeType selects the builder. Each builder casts the data to the
            // matching pattern class, so ShapeType and the concrete class must agree, or the cast
            // throws InvalidCastException.
            switch (coverageDrawingData.ShapeType)
            {
                case ShapeType.Circle:

                    coverageShape = GetCoverageCircle(scaleFactor, startPoint, coverageDrawingData, coverageStyleData, areaHeight);

                    break;

                case ShapeType.Sector:

                    coverageShape = GetCoverageSector(scaleFactor, startPoint, coverageDrawingData, coverageStyleData, areaHeight);

                    break;

                case ShapeType.Rectangle:

                    coverageShape = GetCoverageRectangle(scaleFactor, startPoint, coverageDrawingData, coverageStyleData, areaHeight);

                    break;

                case ShapeType.Polygon:

                    coverageShape = GetCoveragePolygon(scaleFactor, startPoint, coverageDrawingData, coverageStyleData, areaHeight);

                    break;
            }

            return coverageShape;
        }

        /// <summary>
        /// Border width becomes the shape's line width. Every builder calls this before
        /// constructing the shape, so the shape starts out with its style.
        /// </summary>
        private void FillCoverageStyleData(ShapeData coverageShapeData, CoverageStyleConfiguration coverageStyleData)
        {
            coverageShapeData.FillColor = coverageStyleData.FillColor;
            coverageShapeData.BorderColor = coverageStyleData.BorderColor;
            coverageShapeData.LineWidth = coverageStyleData.BorderWidth;
            coverageShapeData.DashOffset = coverageStyleData.DashOffset;
            coverageShapeData.DashWidth = coverageStyleData.DashWidth;
        }

        private IDrawableShape GetCoveragePolygon(
            double scaleFactor,
            Point startPoint,
            ICoverageDrawingData coverageDrawingData,
            CoverageStyleConfiguration coverageStyleData,
            double areaHeight)
        {
            var polygonData = (PolygonPatternDrawingData)coverageDrawingData;
            // The polygon is built from the anchor point and the pattern's points stream.
            var coveragePolygonData = new CoveragePolygonData(startPoint, polygonData.PointsStream);
            FillCoverageStyleData(coveragePolygonData, coverageStyleData);

            var polygonShape = new CoveragePolygon(coveragePolygonData, polygonData);
            // ResetShapeDimensions runs last in every builder, after data and style are set, using
            // the floor scale factor and height.
            polygonShape.ResetShapeDimensions(scaleFactor, areaHeight);

            return polygonShape;
        }

        private IDrawableShape GetCoverageCircle(double scaleFactor,
            Point startPoint,
            ICoverageDrawingData coverageDrawingData,
            CoverageStyleConfiguration coverageStyleData,
            double areaHeight)
        {
            var coverageCircle = (CircularPatternDrawingData)coverageDrawingData;
            var circleData = new CircleData();
            // Only the centre is set on the circle data; the pattern data is handed to the shape
            // together with it.
            circleData.Center = startPoint;
            FillCoverageStyleData(circleData, coverageStyleData);

            var circleShape = new CoverageCircle(circleData, coverageCircle);
            circleShape.ResetShapeDimensions(scaleFactor, areaHeight);

            return circleShape;
        }

        private IDrawableShape GetCoverageRectangle(double scaleFactor,
            Point startPoint,
            ICoverageDrawingData coverageDrawingData,
            CoverageStyleConfiguration coverageStyleData,
            double areaHeight)
        {
            var coverageRectangleData = (RectanglePatternDrawingData)coverageDrawingData;

            // The rectangle is anchored at the start point and carries the pattern's clipping
            // angle and alignment.
            var rectangleData = new CoverageRectangleData()
            {
                StartPoint = startPoint,
                ClippingAngle = coverageRectangleData.ClippingAngle,
                CoverageAlignment = coverageRectangleData.CoverageAlignment
            };

            FillCoverageStyleData(rectangleData, coverageStyleData);

            var rectangleShape = new CoverageRectangle(rectangleData, coverageRectangleData);
            rectangleShape.ResetShapeDimensions(scaleFactor, areaHeight);

            return rectangleShape;
        }

        private IDrawableShape GetCoverageSector(double scaleFactor,
            Point startPoint,
            ICoverageDrawingData coverageDrawingData,
            CoverageStyleConfiguration coverageStyleData,
            double areaHeight)
        {
            var coverageSector = (SectorPatternDrawingData)coverageDrawingData;

            // A sector angle of 0, or of 360 or more, is drawn as a full circle. For example, 360
            // and 400 both give a circle, while 359 gives a sector.
            if (coverageSector.SectorAngle is 0 or >= 360)
            {
                return GetCoverageCircle(scaleFactor, startPoint, coverageDrawingData, coverageStyleData, areaHeight);
            }

            var sectorData = new CoverageSectorData()
            {
                Center = startPoint,
                StartAngle = coverageSector.StartAngle,
                SectorAngle = coverageSector.SectorAngle
            };

            FillCoverageStyleData(sectorData, coverageStyleData);

            var sectorShape = new CoverageSector(sectorData, coverageSector);
            sectorShape.ResetShapeDimensions(scaleFactor, areaHeight);

            return sectorShape;
        }

        private Point GetStartPoint(OriginPosition origin, CompositeShape shape)
        {
            Point point;
            // The bounds are computed even for Center, which uses the centroid instead.
            var bounds = shape.GetBounds();

            // Bounds with Left 10, Top 20, width 100 and height 40 give TopRight (110, 20),
            // BottomLeft (10, 60) and RightCenter (110, 40).
            switch (origin)
            {
                case OriginPosition.Center:
                    point = shape.GetCentroid();
                    break;
                case OriginPosition.TopLeft:
                    point = new Point(bounds.Left, bounds.Top);
                    break;
                case OriginPosition.TopRight:
                    point = new Point(bounds.Right, bounds.Top);
                    break;
                case OriginPosition.BottomLeft:
                    point = new Point(bounds.Left, bounds.Bottom);
                    break;
                case OriginPosition.BottomRight:
                    point = new Point(bounds.Right, bounds.Bottom);
                    break;
                case OriginPosition.LeftCenter:
                    point = new Point(bounds.Left, bounds.CenterPoint.Y);
                    break;
                case OriginPosition.RightCenter:
                    point = new Point(bounds.Right, bounds.CenterPoint.Y);
                    break;
                // An origin without its own case falls back to the centroid, the same as Center.
                default:
                    point = shape.GetCentroid();
                    break;
            }

            return point;
        }
    }
}
