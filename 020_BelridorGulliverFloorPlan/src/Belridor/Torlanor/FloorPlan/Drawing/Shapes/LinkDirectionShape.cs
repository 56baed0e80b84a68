/*
 * Draws a filled arrowhead at the midpoint of a connection line to show the direction from
 * SourceShape to DestinationShape. The arrow takes its colours from the floor plan configuration
 * and its size from the parent line's width. It is treated as visible only while the parent line
 * is, and it reports the parent line's bounds. Geometry is built lazily and cached.
 * PositionUpdated recomputes the midpoint, moves any rotation centre and clears the cache, so the
 * next draw rebuilds the arrow. SourceShape and DestinationShape must be set before
 * PositionUpdated or any geometry request.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using System.Collections.Generic;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class LinkDirectionShape:Shape<SinglePointData>
    {
        /// <summary>
        /// Cached arrow geometry; null means it is rebuilt on the next request.
        /// </summary>
        Geometry linkShapeGeometry ;
        ConnectionShape parentConnectionShape;

        public LinkDirectionShape(ConnectionShape parentConnectionShape, Point centerPoint) : base(new SinglePointData())
        {
            ParentConnectionShape = parentConnectionShape;
            CenterPoint = centerPoint;
            IsTransparencyAllowed = true;
            FillColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.PowerDirectionArrowColorConfiguration;
            BorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.PowerDirectionArrowColorConfiguration;
            // The parent's line width is read once here and sets every size used for the
            // arrowhead.
            LineWidth = ParentConnectionShape.LineWidth;
        }

        public Point CenterPoint
        {
            get
            {
                return ShapeData.Point;
            }
            set
            {
                ShapeData.Point = value;
            }
        }

        public ConnectionShape ParentConnectionShape
        {
            get
            {
                return parentConnectionShape;
            }
            set
            {
                parentConnectionShape = value;
            }
        }

        public IDrawableShape DestinationShape { get; set; }

        public IDrawableShape SourceShape { get; set; }

        /// <summary>
        /// The arrow counts as hidden whenever its parent line is hidden; with no parent it is
        /// treated as visible.
        /// </summary>
        public override bool AreAllDependeeVisible
        {
            get
            {
                var areAllDependeeVisible = true;

                if (ParentConnectionShape != null)
                {
                    areAllDependeeVisible = ParentConnectionShape.IsVisible;
                }

                return areAllDependeeVisible;
            }
        }

        /// <summary>
        /// Uses the parent line's bounds, so the arrow's region covers the whole line; without a
        /// parent the bounds are an empty RectangleData.
        /// </summary>
        protected override RectangleData GetBoundsInternal()
        {
            if (ParentConnectionShape != null)
            {
                return ParentConnectionShape.GetBounds();
            }
            return new RectangleData();
        }

        /// <summary>
        /// Tracker moves produce no geometry; the arrow is placed only by PositionUpdated.
        /// </summary>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            return null;
        }


        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            // Fills the arrow with no pen, so its outline comes only from the filled path.
            drawingContext.DrawGeometry(fillBrush, null, GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry));
            base.Draw(drawingContext, fillBrush);
        }

        public void PositionUpdated()
        {
            CenterPoint = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(SourceShape.GetCentroid(), DestinationShape.GetCentroid());

            // The cast requires ShapeTransform to be a RotateTransform whenever it is set; its
            // centre follows the new midpoint.
            if (ShapeTransform != null)
            {
                ((RotateTransform)ShapeTransform).CenterX = CenterPoint.X;
                ((RotateTransform)ShapeTransform).CenterY = CenterPoint.Y;
            }
            // Clearing the cache before RefreshDrawing makes the redraw use the new midpoint.
            linkShapeGeometry = null;
            RefreshDrawing();
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            if (linkShapeGeometry == null)
            {
                linkShapeGeometry = GetPowerDirectionArrowGeometry();
            }
            return linkShapeGeometry;
        }

        /// <summary>
        /// Builds one closed five-segment figure around CenterPoint, with all sizes scaled from
        /// LineWidth. The tip lies half the head height from the centre toward the destination, and
        /// rectDirectionPoint lies half the head height toward the source. The side points are
        /// offset from rectDirectionPoint by half the head width, or that less the shaft width. For
        /// example, with LineWidth 2 the head is 10 wide and 6 high, and the inner point sits 3 −
        /// (6/5)·2 = 0.6 from the centre.
        /// </summary>
        Geometry GetPowerDirectionArrowGeometry()
        {
            PathGeometry linkShapeGeometry = new PathGeometry();
            Point sourcePoint = SourceShape.GetCentroid();
            Point destinationPoint = DestinationShape.GetCentroid();

            // If either centroid is empty, the returned PathGeometry has no figures and nothing is
            // drawn.
            if (!sourcePoint.IsEmpty() && !destinationPoint.IsEmpty())
            {
                double arrowHeadWidth = 5 * LineWidth;
                double arrowHeadHeight = 3 * LineWidth;
                double arrowDirectionLineWidth = LineWidth;

                List<PathSegment> pathSegments = new List<PathSegment>();
                Point rectDirectionPoint = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(CenterPoint, sourcePoint, (arrowHeadHeight / 2), false);
               
                pathSegments.Add(new System.Windows.Media.LineSegment(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(rectDirectionPoint, sourcePoint, (arrowHeadWidth / 2), true), true));
                pathSegments.Add(new System.Windows.Media.LineSegment(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(rectDirectionPoint, sourcePoint, (arrowHeadWidth / 2) - arrowDirectionLineWidth, true), true));
                double angle = Math.Atan(arrowHeadHeight / (arrowHeadWidth / 2));
                pathSegments.Add(new System.Windows.Media.LineSegment(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(CenterPoint, destinationPoint, (arrowHeadHeight / 2) - Math.Tan(angle) * arrowDirectionLineWidth, false), true));
                pathSegments.Add(new System.Windows.Media.LineSegment(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(rectDirectionPoint, destinationPoint, (arrowHeadWidth / 2) - arrowDirectionLineWidth, true), true));
                pathSegments.Add(new System.Windows.Media.LineSegment(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(rectDirectionPoint, destinationPoint, (arrowHeadWidth / 2), true), true));

                PathFigure arrowFigure = new PathFigure(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(CenterPoint, destinationPoint, (arrowHeadHeight / 2), false), pathSegments, true);
                linkShapeGeometry.Figures.Add(arrowFigure);
            }
                        
            return linkShapeGeometry;
        }
    }
}
