/*
 * Keeps an ellipse's center, radii and rotation in its EllipseData. From that data it derives four
 * grip points at the ends of the rotated axes and an axis-aligned bounding box of the unrotated
 * ellipse. While an ellipse is being drawn, UpdatePosition sizes it from the pointer. Grip drags
 * go through UpdateTrackerPosition and UpdateTrackerInternal, which keep the opposite grip fixed.
 * Both rotated paths negate Y so the geometry helpers work with y pointing up, then negate it
 * back. Update rebuilds the grips and box from the data, so it must run whenever the data is
 * replaced as a whole: on construction, undo and commit.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class Ellipse : Shape<EllipseData>
    {
        /// <summary>
        /// Grip markers built by the TrackerRectangles getter; UpdateTrackerPosition sets this to
        /// null so the next read builds a new list.
        /// </summary>
        private List<Tracker> trackerRectangles;
        /// <summary>
        /// Cleared by the Center, XRadius and YRadius setters and by UpdateShapeData; while false,
        /// every read of TrackerRectangles builds a new list.
        /// </summary>
        private bool isValid;
        /// <summary>
        /// Axis-aligned box of the unrotated ellipse, set by UpdateBounds. The unrotated branch of
        /// UpdatePosition changes only the right and bottom edges, so left and top act as the
        /// anchored corner while drawing.
        /// </summary>
        private double boundingLeft;
        private double boundingRight;
        private double boundingTop;
        private double boundingBottom;
        /// <summary>
        /// Axis-end grips in screen coordinates, with Y growing downward, after rotation about
        /// Center. The rotated resize paths negate their Y values and must either negate them back
        /// or reassign all four.
        /// </summary>
        private Point left;
        private Point right;
        private Point top;
        private Point bottom;
        /// <summary>
        /// Starts with the configured area selection color; the SelectedBorderColor setter can
        /// replace it per instance.
        /// </summary>
        private Color selectedBorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.SelectionBorderColor;
        /// <summary>
        /// The values 0 to 3 follow the order in which TrackerRectangles adds its grips, so a
        /// tracker's index in that list can be cast to this enum.
        /// </summary>
        private enum TrackerIndex
        {
            Bottom,
            Top,
            Left,
            Right
        }

        public Ellipse(EllipseData ellipseData)
            : base(ellipseData)
        {
            // Grips and bounds are not filled in by the setters, so they are derived here from the
            // incoming data.
            Update(ellipseData);
        }

        /// <summary>
        /// Only the center is set, so the radii keep the EllipseData defaults until UpdatePosition
        /// or a grip drag sizes the ellipse.
        /// </summary>
        public Ellipse(Point centerPoint)
            : this(new EllipseData()
            {
                Center = centerPoint
            })
        {
        }

        public Ellipse(Point centerPoint, double xradius, double yradius)
            : this(new EllipseData()
            {
                Center = centerPoint,
                XRadius = xradius,
                YRadius = yradius
            })
        {

        }

        /// <summary>
        /// These setters write straight into ShapeData and invalidate the grip list. They do not
        /// move the cached grip points or bounds; callers refresh those through Update or by
        /// recomputing them, as the resize paths do.
        /// </summary>
        public Point Center
        {
            get
            {
                return ShapeData.Center;
            }
            set
            {
                ShapeData.Center = value;
                isValid = false;
            }
        }

        public double XRadius
        {
            get
            {
                return ShapeData.XRadius;
            }
            set
            {
                ShapeData.XRadius = value;
                isValid = false;
            }
        }

        public double YRadius
        {
            get
            {
                return ShapeData.YRadius;
            }
            set
            {
                ShapeData.YRadius = value;
                isValid = false;
            }
        }

        public override List<Tracker> TrackerRectangles
        {
            get
            {
                if (trackerRectangles == null || !isValid)
                {
                    trackerRectangles = new List<Tracker>();

                    // Grips sit on the unrotated axes. Because screen Y grows downward, the bottom
                    // grip is at Center.Y + YRadius and the top grip at Center.Y - YRadius.
                    trackerRectangles.Add(new Tracker(Center.X, Center.Y + YRadius, Shape<EllipseData>.TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush }); //Bottom
                    trackerRectangles.Add(new Tracker(Center.X, Center.Y - YRadius, Shape<EllipseData>.TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush }); //Top
                    trackerRectangles.Add(new Tracker(Center.X - XRadius, Center.Y, Shape<EllipseData>.TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush }); //Left
                    trackerRectangles.Add(new Tracker(Center.X + XRadius, Center.Y, Shape<EllipseData>.TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush }); //Right
                }
                return trackerRectangles;
            }
        }

        private Rect DrawingRectangle
        {
            get
            {
                // A WPF Rect built from two corners is normalized. If the pointer moves above or
                // left of the anchor, the width and height stay non-negative and the ellipse grows
                // the other way.
                return new Rect(new Point(boundingLeft, boundingTop), new Point(boundingRight, boundingBottom));
            }
        }


        internal Color SelectedBorderColor
        {
            get => this.selectedBorderColor;
            set
            {
                // Assigns only on a change and raises no notification; the new color shows at the
                // next DrawTracker or DrawHighligting call.
                if (this.selectedBorderColor != value)
                {
                    this.selectedBorderColor = value;
                }
            }
        }

        public override void UpdatePosition(Point point)
        {
            // Exact comparison, so only an angle of exactly 0 takes the box path. Example: anchor
            // (10, 20) and pointer (50, 40) give a 40 by 20 rect, center (30, 30), XRadius 20 and
            // YRadius 10.
            if (ShapeData.RotationAngle == 0)
            {
                boundingRight = point.X;
                boundingBottom = point.Y;
                UpdateEllipseWithRect(DrawingRectangle);
            }
            else
            {
                // Negates Y into a y-up frame for the tangent helpers. The grips are not negated
                // back; all four are reassigned from the new center at the end of this branch.
                point.Y = -point.Y;
                top.Y = -top.Y;
                left.Y = -left.Y;
                bottom.Y = -bottom.Y;
                right.Y = -right.Y;

                //Getting the tangent at the given points - grips
                List<double> tangentLeft = DrawingUtilityFactory.GetDrawingUtility.GetEquationOfTangentOnTheEllipseAtPoint(left, ShapeData);
                // Both tangents are taken before Center and the radii are overwritten below,
                // because the tangent helper receives ShapeData and must see the ellipse as it
                // was.
                List<double> tangentTop = DrawingUtilityFactory.GetDrawingUtility.GetEquationOfTangentOnTheEllipseAtPoint(top, ShapeData);
                //Projecting a line with tangent slope from the current point and calculating the equations of the lines
                List<double> equationParallelLeft = DrawingUtilityFactory.GetDrawingUtility.GetEquationOfALineHavingSlopeAndPassingThroughPoint(tangentLeft[0], point);
                List<double> equationParallelTop = DrawingUtilityFactory.GetDrawingUtility.GetEquationOfALineHavingSlopeAndPassingThroughPoint(tangentTop[0], point);
                //Calculating the line equation, which are parallel to the tangent and is passing through the center point
                List<double> equationParallelCenterWRTLeft = new List<double>();
                equationParallelCenterWRTLeft.Add(tangentLeft[0]);
                // Element 0 is used as a slope and element 1 as an intercept. The center line is
                // parallel to the left tangent and halfway between it and the pointer's line:
                // intercepts 2 and 10 give 6.
                equationParallelCenterWRTLeft.Add((tangentLeft[1] + equationParallelLeft[1]) / 2);

                List<double> equationParallelCenterWRTTop = new List<double>();
                equationParallelCenterWRTTop.Add(tangentTop[0]);
                equationParallelCenterWRTTop.Add((tangentTop[1] + equationParallelTop[1]) / 2);

                //Taking the intersection of the line parallel to the tangent and passing through the center of the ellipse 
                //So that we can get the center point for both the the cases
                double xcenter = (equationParallelCenterWRTLeft[1] - equationParallelCenterWRTTop[1]) / (equationParallelCenterWRTTop[0] - equationParallelCenterWRTLeft[0]);
                double ycenter = equationParallelCenterWRTTop[0] * xcenter + equationParallelCenterWRTTop[1];

                // Negates Y again to return the center to screen coordinates.
                Center = new Point(xcenter, -ycenter);
                //Calculating x and y radius as we know the distance between the two parallel lines
                //Divide by two before sassigning to get the proper outcome
                XRadius = Math.Abs(tangentLeft[1] - equationParallelLeft[1]) / Math.Sqrt(Math.Pow(tangentLeft[0], 2) + 1) / 2;
                YRadius = Math.Abs(tangentTop[1] - equationParallelTop[1]) / Math.Sqrt(Math.Pow(tangentTop[0], 2) + 1) / 2;
                //This is done because of the facts that top and vertex are fixed for 2 quadrant and rest two fixed for other two quadrant
                bool isTopXBigger = false;
                bool isVertexXBigger = false;

                // Which intercept is larger tells which side of each tangent the pointer lies on.
                // How that side maps to an axis end changes with each 90-degree band of rotation.
                // An angle outside (0, 360) matches no band and leaves both flags false.
                if (ShapeData.RotationAngle >= 0 && ShapeData.RotationAngle <= 90)
                {
                    isTopXBigger = tangentLeft[1] < equationParallelLeft[1];
                    isVertexXBigger = tangentTop[1] < equationParallelTop[1];
                }
                else if (ShapeData.RotationAngle > 90 && ShapeData.RotationAngle <= 180)
                {
                    isTopXBigger = tangentLeft[1] < equationParallelLeft[1];
                    isVertexXBigger = tangentTop[1] > equationParallelTop[1];
                }
                else if (ShapeData.RotationAngle > 180 && ShapeData.RotationAngle <= 270)
                {
                    isTopXBigger = tangentLeft[1] > equationParallelLeft[1];
                    isVertexXBigger = tangentTop[1] > equationParallelTop[1];
                }
                else if (ShapeData.RotationAngle > 270 && ShapeData.RotationAngle < 360)
                {
                    isTopXBigger = tangentLeft[1] > equationParallelLeft[1];
                    isVertexXBigger = tangentTop[1] < equationParallelTop[1];
                }
                // The grip names are swapped along the minor axis according to the pointer's side,
                // so they stay on the ends the flags select.
                if (isVertexXBigger)
                {
                    bottom = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((Center).X, Center.Y - YRadius), Center, ShapeData.RotationAngle);
                    top = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((Center).X, Center.Y + YRadius), Center, ShapeData.RotationAngle);
                }
                else
                {
                    top = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((Center).X, Center.Y - YRadius), Center, ShapeData.RotationAngle);
                    bottom = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((Center).X, Center.Y + YRadius), Center, ShapeData.RotationAngle);
                }
                // The same choice is made along the major axis for left and right.
                if (isTopXBigger)
                {
                    right = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(Center.X - XRadius, (Center).Y), Center, ShapeData.RotationAngle);
                    left = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(Center.X + XRadius, (Center).Y), Center, ShapeData.RotationAngle);
                }
                else
                {
                    left = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(Center.X - XRadius, (Center).Y), Center, ShapeData.RotationAngle);
                    right = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(Center.X + XRadius, (Center).Y), Center, ShapeData.RotationAngle);
                }
            }
            // Both branches end here, so the shape is redrawn after every pointer update.
            RefreshDrawing();
        }
        /// <summary>
        /// Only the grip list is invalidated here. Cached grips and bounds stay as they were until
        /// Update or CommitInternal runs.
        /// </summary>
        internal override void UpdateShapeData(EllipseData newShapeData)
        {
            base.UpdateShapeData(newShapeData);
            isValid = false;
        }

        protected override void ApplyRotationInternal(double angle, bool applySnapping)
        {
            base.ApplyRotationInternal(angle, applySnapping);
            // Position is raised after the base rotation so listeners read the rotated state.
            OnPropertyChanged("Position");
        }
        public override void Undo()
        {
            base.Undo();
            // Undo restores the data through the base class, so the grips and bounds are derived
            // again from the restored data.
            Update((EllipseData)GetShapeData());
        }



        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // The ellipse is drawn from the stored center and radii, with fill and border, before
            // base.Draw so that anything the base draws lies on top.
            drawingContext.DrawEllipse(fillBrush, BorderPen, Center, XRadius, YRadius);
            base.Draw(drawingContext, fillBrush);
        }

        internal override void DrawTracker(DrawingContext drawingContext)
        {
            // A new pen is built on every call, so a changed SelectedBorderColor or LineWidth
            // shows at once.
            Pen pen = new Pen(new SolidColorBrush(this.SelectedBorderColor), this.LineWidth);
            drawingContext.DrawEllipse(null, pen, Center, XRadius, YRadius);
            base.DrawTracker(drawingContext);
        }

        protected override void DrawHighligting(DrawingContext drawingContext)
        {
            Pen pen = new Pen(new SolidColorBrush(this.SelectedBorderColor), this.LineWidth);
            drawingContext.DrawEllipse(null, pen, Center, XRadius, YRadius);
            base.DrawHighligting(drawingContext);
        }

        protected override Point GetCentroidInternal()
        {
            return new Point(Center.X, Center.Y);
        }

        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // Every cached value is shifted by the same delta instead of being recomputed, so
            // grips, bounds and center stay in step without any rotation math.
            BoundingFrame = BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            boundingLeft += deltaX;
            boundingRight += deltaX;
            boundingTop += deltaY;
            boundingBottom += deltaY;
            left.X += deltaX;
            right.X += deltaX;
            top.X += deltaX;
            bottom.X += deltaX;
            left.Y += deltaY;
            right.Y += deltaY;
            top.Y += deltaY;
            bottom.Y += deltaY;

            Center = new Point(Center.X + deltaX, Center.Y + deltaY);

            OnPropertyChanged("Position");
            // Callers that batch several moves can pass false and redraw once at the end.
            if (refreshDrawing)
            {
                RefreshDrawing();
            }
        }

        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            // The pre-drag position is read before the data changes so a preview can be undone.
            Point oldPosition = GetTrackerPoint(trackerIndex);
            UpdateTrackerInternal(trackerIndex, point);

            // The geometry is captured right after the change and before any revert, so the caller
            // always gets the dragged shape.
            Geometry spaceShape = GetShapeGeometry();
            if (refreshDrawing)
            {
                trackerRectangles = null;
                RefreshDrawing();
            }
            else
            {
                // Replays the tracker at its old position so a preview leaves the data as it was.
                // GetTrackerPoint works on unrotated axes only.
                UpdateTrackerInternal(trackerIndex, oldPosition);
            }
            return spaceShape;
        }

        protected override RectangleData GetBoundsInternal()
        {
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            // A shape not yet on a canvas is judged against the FloorPlan layer.
            LayerControlerType drawingLayer = drawingCanvas == null ? LayerControlerType.FloorPlan : drawingCanvas.DrawingLayerController.ControllerType;
            DomainObjects.FloorPlan.LayerState onScreenLayerState = Singleton<LayerInfoManager>.Instance.GetLayerInfo(drawingLayer, LayerType, null).LayerState;

            if (onScreenLayerState == DomainObjects.FloorPlan.LayerState.On)
            {
                // Arguments run top, left, right, bottom, and give the axis box of the unrotated
                // radii.
                return new RectangleData(Center.Y - YRadius, Center.X - XRadius, Center.X + XRadius, Center.Y + YRadius);
            }
            else
            {
                // When the layer is not on, the box is inverted: its minimum edges are
                // double.MaxValue and its maximum edges double.MinValue, so it encloses no point.
                return new RectangleData(double.MaxValue, double.MaxValue, double.MinValue, double.MinValue);

            }
        }

        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Every geometryType gives the same unrotated ellipse geometry.
            return new EllipseGeometry(Center, XRadius, YRadius);
        }

        public override Point GetOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint)
        {
            return CalculateOptimizedPointWithoutOverlapping(geometry, referencePoint, Center);
        }

        protected override bool CommitInternal(bool revertLastPoint, bool normalizeShapeOnly)
        {
            // Grips and bounds are derived from the final data before the base commit runs.
            // Normalizing only stops after this step.
            Update(ShapeData);

            if (!normalizeShapeOnly)
            {
                base.CommitInternal(revertLastPoint, normalizeShapeOnly);
            }

            // Commit never reports failure.
            return true;
        }

        private Point GetTrackerPoint(int trackerIndex)
        {
            double x = 0.0, y = 0.0;
            // An index outside the four enum values leaves the point at (0, 0).
            switch ((TrackerIndex)trackerIndex)
            {
                // In this mapping Top is Center.Y - YRadius, the point the grip list names Top.
                case TrackerIndex.Top:
                    x = Center.X;
                    y = Center.Y - YRadius;
                    break;
                case TrackerIndex.Bottom:
                    x = Center.X;
                    y = Center.Y + YRadius; ;
                    break;
                case TrackerIndex.Left:
                    x = Center.X - XRadius;
                    y = Center.Y;
                    break;
                case TrackerIndex.Right:
                    x = Center.X + XRadius;
                    y = Center.Y;
                    break;
            }
            return new Point(x, y);
        }

        //Calculting the ellipse data based on perpendicular from the grip - which line is fixed on the other grip
        //And helps us to calculate center and radius of the ellipse
        private void UpdateTrackerInternal(int trackerIndex, Point point)
        {
            //This part of the code used for the no rotation case
            if (ShapeData.RotationAngle == 0)
            {
                switch ((TrackerIndex)trackerIndex)
                {
                    // Only the dragged coordinate changes, and the center becomes the midpoint
                    // with the opposite grip. Example: top at Y 10, bottom at Y 50, top dragged to
                    // 0 gives center Y 25 and YRadius 25.
                    case TrackerIndex.Top:
                        top.Y = point.Y;
                        Center = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(bottom, top);
                        break;
                    case TrackerIndex.Bottom:
                        bottom.Y = point.Y;
                        Center = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(bottom, top);
                        break;
                    case TrackerIndex.Left:
                        left.X = point.X;
                        Center = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(left, right);
                        break;
                    case TrackerIndex.Right:
                        right.X = point.X;
                        Center = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(left, right);
                        break;
                }
            }
            else
            {
                // Negates Y into a y-up frame, as UpdatePosition does, for the tangent and
                // perpendicular helpers.
                point.Y = -point.Y;
                top.Y = -top.Y;
                left.Y = -left.Y;
                bottom.Y = -bottom.Y;
                right.Y = -right.Y;

                //This part of the code used for the rotation case
                Point tempCenter = new Point(Center.X, -Center.Y);
                // The dragged grip's current position; the tangent there gives the direction
                // across which the grip moves.
                Point fixedPoint = new Point(0, 0);//Will assign very soon based on the switch case below
                switch ((TrackerIndex)trackerIndex)
                {
                    case TrackerIndex.Top:
                        fixedPoint = top;
                        break;
                    case TrackerIndex.Bottom:
                        fixedPoint = bottom;
                        break;
                    case TrackerIndex.Left:
                        fixedPoint = left;
                        break;
                    case TrackerIndex.Right:
                        fixedPoint = right;
                        break;
                }
                //Calculating the slope point at the given point (Resized) at opposite grip
                List<double> tangentXThatSideSide = DrawingUtilityFactory.GetDrawingUtility.GetEquationOfTangentOnTheEllipseAtPoint(fixedPoint, ShapeData);
                //Projecting a line with tangent slope from the resized point and calculating the equation of the line
                List<double> equationPerpedincularTop = DrawingUtilityFactory.GetDrawingUtility.GetEquationOfALineHavingSlopeAndPassingThroughPoint(tangentXThatSideSide[0], point);

                // The foot of the perpendicular from the center onto the pointer's line keeps the
                // new grip on the same axis. For a horizontal tangent, a center at (cx, cy) and
                // the pointer at Y py, the foot is (cx, py).
                switch ((TrackerIndex)trackerIndex)
                {
                    case TrackerIndex.Top:
                        top = DrawingUtilityFactory.GetDrawingUtility.GetIntersectionPointOfPerpendicularFromPointToLine(tempCenter, equationPerpedincularTop);
                        // The opposite grip is untouched, so the new center is the midpoint
                        // between it and the moved grip.
                        tempCenter = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(bottom, top);
                        break;
                    case TrackerIndex.Bottom:
                        bottom = DrawingUtilityFactory.GetDrawingUtility.GetIntersectionPointOfPerpendicularFromPointToLine(tempCenter, equationPerpedincularTop);
                        tempCenter = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(bottom, top);
                        break;
                    case TrackerIndex.Left:
                        left = DrawingUtilityFactory.GetDrawingUtility.GetIntersectionPointOfPerpendicularFromPointToLine(tempCenter, equationPerpedincularTop);
                        tempCenter = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(left, right);
                        break;
                    case TrackerIndex.Right:
                        right = DrawingUtilityFactory.GetDrawingUtility.GetIntersectionPointOfPerpendicularFromPointToLine(tempCenter, equationPerpedincularTop);
                        tempCenter = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(left, right);
                        break;
                }
                // The center and grips return to screen coordinates before the radii are measured
                // from them below.
                Center = new Point(tempCenter.X, -tempCenter.Y);
                top.Y = -top.Y;
                left.Y = -left.Y;
                bottom.Y = -bottom.Y;
                right.Y = -right.Y;
            }
            // Each radius is half the distance between its pair of grips. The pair that was not
            // dragged keeps its length, apart from floating-point error.
            XRadius = DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(left, right) / 2;
            YRadius = DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(top, bottom) / 2;
            Update(ShapeData, trackerIndex); // This part of the code is used to assign back all the proper co-ordinates - for some rotation it is changing but will assign back to the same
            OnPropertyChanged("Position");
        }

        /// <summary>
        /// Each case recomputes three grips from the new data and leaves out the grip opposite the
        /// dragged one, which is the anchor the drag was measured against.
        /// </summary>
        private void Update(EllipseData ellipseData, int trackerIndex)
        {
            switch ((TrackerIndex)trackerIndex)
            {
                case TrackerIndex.Top:
                    left = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X - ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
                    top = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y - ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
                    right = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X + ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
                    break;
                case TrackerIndex.Bottom:
                    left = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X - ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
                    right = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X + ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
                    bottom = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y + ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
                    break;
                case TrackerIndex.Left:
                    left = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X - ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
                    top = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y - ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
                    bottom = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y + ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
                    break;
                case TrackerIndex.Right:
                    top = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y - ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
                    right = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X + ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
                    bottom = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y + ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
                    break;
            }
        }

        private void UpdateEllipseWithRect(Rect rect)
        {
            // Example: a rect at (0, 0) sized 40 by 20 gives center (20, 10), XRadius 20 and
            // YRadius 10.
            Center = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            XRadius = rect.Width / 2;
            YRadius = rect.Height / 2;
        }

        internal void Update(EllipseData ellipseData)
        {
            // Each axis end is placed on the unrotated axes and then rotated about the center by
            // RotationAngle. Left and right lie on the X axis, top and bottom on the Y axis.
            left = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X - ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
            top = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y - ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
            right = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point(ellipseData.Center.X + ellipseData.XRadius, (ellipseData.Center).Y), ellipseData.Center, ellipseData.RotationAngle);
            bottom = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(new Point((ellipseData.Center).X, ellipseData.Center.Y + ellipseData.YRadius), ellipseData.Center, ellipseData.RotationAngle);
            // The bounds use the unrotated radii, so for a rotated ellipse they are the box of its
            // unrotated form.
            UpdateBounds(ellipseData);
        }

        private void UpdateBounds(EllipseData ellipseData)
        {
            boundingLeft = ellipseData.Center.X - ellipseData.XRadius;
            boundingTop = ellipseData.Center.Y - ellipseData.YRadius;
            boundingRight = ellipseData.Center.X + ellipseData.XRadius;
            boundingBottom = ellipseData.Center.Y + ellipseData.YRadius;
        }
    }
}
