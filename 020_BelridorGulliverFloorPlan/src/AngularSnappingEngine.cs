/*
 * Snaps the next point of an area outline while the user moves the mouse. Each move first clears
 * old guides, then turns the mouse position to a stepped angle around a vertex of the outline,
 * optionally limited to angular snap zones, while keeping its distance from that vertex. The
 * stepped point is then pulled onto horizontal and vertical guides. These are edge guides built
 * from nearby areas and guides through vertices of those areas and of the outline itself; each is
 * drawn on the canvas and kept in snappingLines, at most one per orientation. Finally a crossing
 * of two guides, or the nearest point on one guide along the drawn direction, wins if close
 * enough, and guides the final point does not lie on are removed.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Angular snapping
    /// </summary>
    internal class AngularSnappingEngine : ISnappingEngine
    {
        /// <summary>
        /// List of <see cref="AreaShape"/> involved in snapping
        /// </summary>
        List<AreaShape> areaShapes = new List<AreaShape>();
        /// <summary>
        /// Snapping lines to be shown
        /// </summary>
        Dictionary<SnappingLineOrientation, Tuple<Line, Line, bool>> snappingLines = new Dictionary<SnappingLineOrientation, Tuple<Line, Line, bool>>();
        /// <summary>
        /// Angular snap zones used while snapping
        /// </summary>
        private IEnumerable<AngularSnapZone> angularSnapZones;

        /// <summary>
        /// Snaps the current mouse position while drawing an area
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="e"></param>
        /// <param name="angularSnappingData"></param>
        /// <param name="ghostImage"></param>
        /// <param name="rotationStep"></param>
        /// <param name="angularSnapZones"></param>
        /// <returns></returns>
        public Point SnapObjectOnMove(DrawingCanvas canvas, MouseEventArgs e, AngularSnappingData angularSnappingData, IDrawableShape ghostImage, int rotationStep = 15, IEnumerable<AngularSnapZone> angularSnapZones = null)
        {
            // Every move starts from nothing: guides drawn on the previous move are taken off the
            // canvas, and the zones passed in replace the stored ones, so a null argument turns
            // zone limiting off for this move.
            ClearSnapping();
            this.angularSnapZones = angularSnapZones;
            Point currentMousePoint = e.GetOriginalPosition(canvas);
            areaShapes.Clear();
            Point origin;
            Point initialPoint;


            // Only this line's shape data rotation angle is read, in CalculateSnappedAngle, as the
            // angle the step is counted from.
            IDrawableShape drawableCircleShape = new Line(angularSnappingData.PreviousPoint, currentMousePoint);
            PointData mainshapeData = angularSnappingData.PointData;
            // With fewer than three points the angle is measured around the first vertex using the
            // ghost's own rotation step. After that it is measured around the second-to-last
            // point, the vertex the moving last point hangs from, using the step passed in. Points
            // must hold at least one entry here, and GetSnappingPoint later reads the
            // second-to-last entry.
            if (mainshapeData.Points.Count < 3)
            {
                origin = mainshapeData.Points[0];
                // The reference ray points along +X from the origin: origin (50,80) gives (60,80),
                // so angles are measured from the horizontal.
                initialPoint = new Point(mainshapeData.Points[0].X + 10, mainshapeData.Points[0].Y);
                currentMousePoint = CalculateAngleAndSnappedPoint(mainshapeData, currentMousePoint, drawableCircleShape, origin, initialPoint, ghostImage.ParentGraphicalItem.GetRotationStep());
            }
            else
            {
                origin = mainshapeData.Points[mainshapeData.Points.Count - 2];
                initialPoint = new Point(origin.X + 10, origin.Y);
                currentMousePoint = CalculateAngleAndSnappedPoint(mainshapeData, currentMousePoint, drawableCircleShape, origin, initialPoint, rotationStep);
            }

            // Guide snapping works on the angle-snapped point, so a guide can pull the point off
            // the stepped angle; GetSnappingPoint then accepts a guide crossing only if its angle
            // is still a multiple of the step.
            Point refPoint = ShowSnappingLines(currentMousePoint, ghostImage, canvas, angularSnappingData);
            GetSnappingPoint(ref refPoint, mainshapeData, origin, initialPoint, mainshapeData.Points.Count < 3 ? ghostImage.ParentGraphicalItem.GetRotationStep() : rotationStep);
            return refPoint;

        }

        /// <summary>
        /// Picks the final point from the guides in snappingLines in three passes, updating
        /// referencePoint in place. A horizontal guide's Y and a vertical guide's X are read from
        /// Item2.Start, because both are drawn across the whole canvas at a fixed coordinate. Item3
        /// gives each guide's tolerance through GetSnippingLineOffsetDistance.
        /// </summary>
        private void GetSnappingPoint(ref Point referencePoint, PointData pointData, Point origin, Point initialPoint, int rotationStep)
        {
            Point snappingPoint = new Point();
            double width = 0;
            double height = 0;
            // First pass: when both guides exist, their crossing (vertical guide's X, horizontal
            // guide's Y) is taken if the point is within either guide's tolerance of it and the
            // angle from origin to the crossing is a multiple of rotationStep.
            if (snappingLines.ContainsKey(SnappingLineOrientation.Horizontal) && snappingLines.ContainsKey(SnappingLineOrientation.Vertical))
            {
                Tuple<Line, Line, bool> horizontalSnappingLineTuple = snappingLines[SnappingLineOrientation.Horizontal];
                Tuple<Line, Line, bool> verticalSnappingLineTuple = snappingLines[SnappingLineOrientation.Vertical];

                snappingPoint = new Point(snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X, snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y);

                if ((horizontalSnappingLineTuple != null && CalcluateDistance(snappingPoint, referencePoint) <= horizontalSnappingLineTuple.Item3.GetSnippingLineOffsetDistance()) || (verticalSnappingLineTuple != null && CalcluateDistance(snappingPoint, referencePoint) <= verticalSnappingLineTuple.Item3.GetSnippingLineOffsetDistance()))
                {
                    double angleBetweenCenterAndStartPointRotated = DomainUtilityFunctions.GetAngleFrom(snappingPoint, origin, initialPoint);
                    if (IsValidRotationAngle(angleBetweenCenterAndStartPointRotated, rotationStep))
                    {

                        referencePoint = snappingPoint;
                    }
                }
            }
            // Second pass, used when the crossing was not taken: the point slides along the line
            // from the last clicked vertex onto whichever guide it would meet sooner, and moves
            // there if within that guide's tolerance.
            if (referencePoint != snappingPoint)
            {
                Point lastClickedPoint = pointData.Points[pointData.Points.Count - 2];
                // A missing guide contributes 0 to origin. The nearer line is chosen before
                // checking whether a guide of that orientation exists; if none exists, the point
                // stays put.
                origin = new Point(snappingLines.ContainsKey(SnappingLineOrientation.Vertical) ? snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X : 0,
                                    snappingLines.ContainsKey(SnappingLineOrientation.Horizontal) ? snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y : 0);
                SnappingLineOrientation lineOrientation = SnappingLineOrientation.Horizontal;
                snappingPoint = CalculateIntersectionPointWithHorizontalAndVerticalLinesFromOrigin(origin, referencePoint, lastClickedPoint, out lineOrientation);
                if (lineOrientation == SnappingLineOrientation.Horizontal)
                {
                    Tuple<Line, Line, bool> horizontalSnappingLineTuple = snappingLines.ContainsKey(SnappingLineOrientation.Horizontal) ? snappingLines[SnappingLineOrientation.Horizontal] : null;
                    if (horizontalSnappingLineTuple != null)
                    {
                        width = horizontalSnappingLineTuple.Item3.GetSnippingLineOffsetDistance();
                        if (CalcluateDistance(snappingPoint, referencePoint) <= width)
                        {
                            referencePoint = snappingPoint;
                        }
                    }
                }
                else
                {
                    Tuple<Line, Line, bool> verticalSnappingLineTuple = snappingLines.ContainsKey(SnappingLineOrientation.Vertical) ? snappingLines[SnappingLineOrientation.Vertical] : null;
                    if (verticalSnappingLineTuple != null)
                    {
                        height = verticalSnappingLineTuple.Item3.GetSnippingLineOffsetDistance();
                        if (CalcluateDistance(snappingPoint, referencePoint) <= height)
                        {
                            referencePoint = snappingPoint;
                        }
                    }
                }
            }
            // Last pass: a guide the final point does not lie on exactly is removed, so only
            // guides matching the returned point stay visible.
            if (snappingLines.ContainsKey(SnappingLineOrientation.Horizontal))
            {
                if (referencePoint.Y != snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y)
                {
                    AngularAndEdgeSnappingHelper.RemoveSnappingWithKey(SnappingLineOrientation.Horizontal, ref snappingLines);
                }
            }
            if (snappingLines.ContainsKey(SnappingLineOrientation.Vertical))
            {
                if (referencePoint.X != snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X)
                {
                    AngularAndEdgeSnappingHelper.RemoveSnappingWithKey(SnappingLineOrientation.Vertical, ref snappingLines);
                }
            }
        }

        /// <summary>
        /// Exact floating-point test: 45 with step 15 passes and 44.9999 does not, so only angles
        /// that come out as exact multiples count.
        /// </summary>
        private bool IsValidRotationAngle(double rotaionAngle, int rotationStep)
        {
            return rotaionAngle % rotationStep == 0;
        }

        /// <summary>
        /// Displays parallel and perpendicular lines while drawing line
        /// </summary>
        private Point ShowSnappingLines(Point referencePoint, IDrawableShape targetShape, DrawingCanvas canvas, AngularSnappingData angularSnappingData)
        {

            // Collects the areas the helper finds for the ghost shape horizontally and vertically,
            // merged without duplicates.
            areaShapes = AngularAndEdgeSnappingHelper.InitialiseHorizontalIntersectShapes(targetShape, canvas).Union(areaShapes).Distinct().ToList();
            areaShapes = AngularAndEdgeSnappingHelper.InitialiseVerticalIntersectShapes(targetShape, canvas).Union(areaShapes).Distinct().ToList();

            AreaShape shapeToBeRemoved = null;
            PointData pointData = angularSnappingData.PointData;
            // The area being drawn is taken out so it cannot guide itself; its first match is
            // still handed to the edge helper as the shape to leave out.
            if (areaShapes.Any(area => area.GetShapeData().Equals(pointData)))
            {
                shapeToBeRemoved = areaShapes.FirstOrDefault(area => area.GetShapeData().Equals(pointData));
                areaShapes.RemoveAll(shapes => shapes.GetShapeData().Equals(pointData));
            }

            // Gets snapping lines
            if ((Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
            {
                // With edge snapping on, the helper's result replaces snappingLines as a whole;
                // otherwise the dictionary is left as it is.
                snappingLines = AngularAndEdgeSnappingHelper.ShowSnappingLines(targetShape, canvas, areaShapes, referencePoint, shapeToBeRemoved);
            }

            // Each other area offers its vertices as guide origins, paired with the drawn line's
            // current and previous points. referencePoint is passed along, so each area can move
            // it further, and the outline's own vertices go last. Areas with one point or none are
            // skipped here; those with two are skipped inside ShowSnappingLineWithFirstVertex.
            foreach (var shape in areaShapes.ToList())
            {
                pointData = shape.GetPointData();
                if (pointData.Points.Count <= 1)
                {
                    continue;
                }
                AngularSnappingData drawingState = new AngularSnappingData(pointData, angularSnappingData.CurrentPoint, angularSnappingData.PreviousPoint);
                referencePoint = ShowSnappingLineWithFirstVertex(drawingState, referencePoint, canvas);
            }

            referencePoint = ShowSnappingLineWithFirstVertex(angularSnappingData, referencePoint, canvas);

            return referencePoint;
        }

        /// <summary>
        /// Calculates the nearer intersection point of the line through the mouse position with the horizontal and vertical lines through origin
        /// </summary>
        /// <param name="origin">Position for plotting horizontal and vertical lines</param>
        /// <param name="referencePoint">Snapping reference point</param>
        /// <param name="lastClickedPoint">Last clicked point</param>
        /// <returns>Intersection Point</returns>
        private Point CalculateIntersectionPointWithHorizontalAndVerticalLinesFromOrigin(Point origin, Point referencePoint, Point lastClickedPoint, out SnappingLineOrientation lineOrientation)
        {
            // Both candidates lie on the line through lastClickedPoint and referencePoint.
            // Example: last (0,0), reference (10,12), origin (20,10) give slope 1.2. The
            // horizontal hit (8.33,10) is 2.60 away and the vertical hit (20,24) is 15.6 away, so
            // the horizontal hit is returned. Equal distances go to the horizontal line.
            Point horizontalIntersectPoint = CalculateHorizontalIntersectionPoint(origin, referencePoint, lastClickedPoint);
            Point verticalIntersectPoint = CalculateVerticalIntersectionPoint(origin, referencePoint, lastClickedPoint);
            double horizontalOffsetDistance = CalcluateDistance(horizontalIntersectPoint, referencePoint);
            double verticalOffsetDistance = CalcluateDistance(verticalIntersectPoint, referencePoint);

            if (horizontalOffsetDistance > verticalOffsetDistance)
            {
                lineOrientation = SnappingLineOrientation.Vertical;
                return verticalIntersectPoint;
            }
            else
            {
                lineOrientation = SnappingLineOrientation.Horizontal;
                return horizontalIntersectPoint;
            }
        }

        /// <summary>
        /// Makes the same choice as
        /// CalculateIntersectionPointWithHorizontalAndVerticalLinesFromOrigin but returns only the
        /// smaller distance, which GetOriginPointForSnappingLine uses to rank vertices.
        /// </summary>
        private double CalculateHorizontalAndVerticalDistance(Point origin, Point referencePoint, Point lastClickedPoint)
        {
            Point horizontalIntersectPoint = CalculateHorizontalIntersectionPoint(origin, referencePoint, lastClickedPoint);
            Point verticalIntersectPoint = CalculateVerticalIntersectionPoint(origin, referencePoint, lastClickedPoint);
            double horizontalOffsetDistance = CalcluateDistance(horizontalIntersectPoint, referencePoint);
            double verticalOffsetDistance = CalcluateDistance(verticalIntersectPoint, referencePoint);

            if (horizontalOffsetDistance > verticalOffsetDistance)
            {
                return verticalOffsetDistance;
            }
            else
            {
                return horizontalOffsetDistance;
            }
        }
        /// <summary>
        /// Calculates intersection point of horizontal line with mouse position
        /// </summary>
        /// <param name="origin">Position for drawing horizontal line</param>
        /// <param name="referencePoint">Snapping reference point</param>
        /// <param name="lastClickedPoint">Last clicked point</param>
        /// <returns>Point of intersection</returns>
        private Point CalculateHorizontalIntersectionPoint(Point origin, Point referencePoint, Point lastClickedPoint)
        {
            // A vertical drawn line has no finite slope, so its crossing with y = origin.Y lies
            // straight above or below the last clicked point.
            if (referencePoint.X == lastClickedPoint.X)
            {
                return new Point(lastClickedPoint.X, origin.Y);
            }
            // Line in the form y = slope·x + b through both points, solved for x at y = origin.Y;
            // for example slope 2, b 0 and origin.Y 10 give x 5.
            double slope = (referencePoint.Y - lastClickedPoint.Y) / (referencePoint.X - lastClickedPoint.X);
            double b = referencePoint.Y - (slope * referencePoint.X);

            return new Point((origin.Y - b) / slope, origin.Y);
        }

        /// <summary>
        /// Calculates intersection point of vertical line with mouse position
        /// </summary>
        /// <param name="origin">Position for drawing vertical line</param>
        /// <param name="referencePoint">Snapping reference point</param>
        /// <param name="lastClickedPoint">Last clicked point</param>
        /// <returns>Point of intersection</returns>
        private Point CalculateVerticalIntersectionPoint(Point origin, Point referencePoint, Point lastClickedPoint)
        {
            // Same line form, evaluated at x = origin.X; for example slope 0.5, b 3 and origin.X 4
            // give y 5.
            double slope = (referencePoint.Y - lastClickedPoint.Y) / (referencePoint.X - lastClickedPoint.X);
            double b = referencePoint.Y - (slope * referencePoint.X);

            double y = slope * origin.X + b;

            return new Point(origin.X, y);
        }

        /// <summary>
        /// Calculates distance between 2 points
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        private double CalcluateDistance(Point point1, Point point2)
        {
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }

        /// <summary>
        /// Displays snapping line while drawing line
        /// </summary>
        /// <param name="angularSnappingData"></param>
        /// <param name="referencePoint"></param>
        /// <param name="canvas"></param>
        private Point ShowSnappingLineWithFirstVertex(AngularSnappingData angularSnappingData, Point referencePoint, DrawingCanvas canvas)
        {
            // Guides through vertices need an outline with more than two points; shorter outlines
            // leave the point unchanged.
            if (angularSnappingData.PointData.Points.Count <= 2)
            {
                return referencePoint;
            }
            // If no vertex lies within AreaSnappingLineOffset of the drawn direction, origin stays
            // at (0,0) and the test below runs against the axes through the canvas origin.
            Point origin = GetOriginPointForSnappingLine(angularSnappingData, referencePoint);
            Point lastClickedPoint = angularSnappingData.PreviousPoint;
            SnappingLineOrientation lineOrientation = SnappingLineOrientation.Horizontal;
            Point intersectPoint = CalculateIntersectionPointWithHorizontalAndVerticalLinesFromOrigin(origin, referencePoint, lastClickedPoint, out lineOrientation);
            // Two thresholds from the area snapping configuration apply. Within
            // AreaSnappingLineOffset, a full-canvas guide is drawn through origin, replacing any
            // guide of the same orientation, so the last call in ShowSnappingLines wins. Within
            // AreaSnippingOffset, the point also moves onto it. The stored tuple has no first line
            // and a false flag, which GetSnappingPoint turns into this guide's tolerance.
            if (CalcluateDistance(referencePoint, intersectPoint) <= Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnappingLineOffset)
            {
                Point snappingLineStart;
                Point snappingLineEnd;
                if (lineOrientation == SnappingLineOrientation.Horizontal)
                {
                    snappingLineStart = new Point(0, origin.Y);
                    snappingLineEnd = new Point(canvas.ActualWidth, origin.Y);
                    AngularAndEdgeSnappingHelper.RemoveSnappingWithKey(SnappingLineOrientation.Horizontal, ref snappingLines);
                    snappingLines.Add(SnappingLineOrientation.Horizontal, new Tuple<Line, Line, bool>(null, ShowSnappingLine(snappingLineStart, snappingLineEnd, canvas), false));
                }
                else
                {
                    snappingLineStart = new Point(origin.X, 0);
                    snappingLineEnd = new Point(origin.X, canvas.ActualHeight);
                    AngularAndEdgeSnappingHelper.RemoveSnappingWithKey(SnappingLineOrientation.Vertical, ref snappingLines);
                    snappingLines.Add(SnappingLineOrientation.Vertical, new Tuple<Line, Line, bool>(null, ShowSnappingLine(snappingLineStart, snappingLineEnd, canvas), false));
                }
                if (CalcluateDistance(referencePoint, intersectPoint) <= Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnippingOffset)
                {
                    referencePoint = intersectPoint;
                }
            }
            return referencePoint;
        }

        /// <summary>
        /// Gets origin point for showing snapping line
        /// </summary>
        /// <param name="angularSnappingData"></param>
        /// <param name="referencePoint"></param>
        /// <returns></returns>
        private Point GetOriginPointForSnappingLine(AngularSnappingData angularSnappingData, Point referencePoint)
        {
            // Works on a copy so the shape's own list is untouched. Removing CurrentPoint (its
            // first equal entry) keeps the moving point from becoming its own guide origin.
            List<Point> shapePoints = angularSnappingData.PointData.Points.ToList();
            shapePoints.Remove(angularSnappingData.CurrentPoint);
            Point lastClickedPoint = angularSnappingData.PreviousPoint;
            // Each vertex is scored by how far the point would slide along the drawn direction to
            // reach the horizontal or vertical line through it. The lowest score within
            // AreaSnappingLineOffset wins, and on a tie the earlier vertex stays because the
            // comparison is strict.
            double currentDistance = double.MaxValue;
            Point origin = new Point();
            foreach (Point point in shapePoints)
            {
                double distance = CalculateHorizontalAndVerticalDistance(point, referencePoint, lastClickedPoint);
                if (distance <= Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnappingLineOffset && distance < currentDistance)
                {
                    currentDistance = distance;
                    origin = point;
                }
            }
            return origin;
        }

        /// <summary>
        /// Displays snapping Line
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        private Line ShowSnappingLine(Point startPoint, Point endPoint, DrawingCanvas canvas)
        {
            // Styled from the shared snapping-line style and placed on the guide layer with no
            // supported features. It is added to the canvas and drawn at once, then returned so
            // the caller can keep it in snappingLines.
            IShapeData shapeData = DrawingStyleFactory.GetSnappingLineStyle();
            Line line = new Line(startPoint, endPoint)
            {
                LineWidth = shapeData.LineWidth,
                DashWidth = shapeData.DashWidth,
                BorderColor = shapeData.BorderColor,
                DashOffset = shapeData.DashOffset,
                LayerType = Belridor.Gulliver.DomainObjects.FloorPlan.LayerType.GuideLayer,
                SupportedFeatureType = SupportedFeatureType.None,
            };
            canvas.AddShape(line);
            line.RefreshDrawing();
            return line;
        }

        /// <summary>
        /// Turns the mouse point to the nearest allowed angle around origin while keeping its
        /// distance from origin. An angle of exactly 0 already lies on the reference ray and is
        /// returned unchanged.
        /// </summary>
        private Point CalculateAngleAndSnappedPoint(PointData pointData, Point currentMousePoint, IDrawableShape drawableShape, Point origin, Point initialPoint, int rotationStep)
        {
            double angleBetweenCenterAndStartPointRotated = DomainUtilityFunctions.GetAngleFrom(currentMousePoint, origin, initialPoint);
            if (angleBetweenCenterAndStartPointRotated == 0)
            {
                return currentMousePoint;
            }

            else
            {
                double angle = CalculateSnappedAngle(drawableShape, angleBetweenCenterAndStartPointRotated, true, rotationStep);
                Point newPoint = CalculatePointFromStartPositionAndAngle(angle, currentMousePoint, origin);
                return newPoint;
            }
        }

        /// <summary>
        /// Rounds the combined angle (shape rotation plus angle) to the nearest multiple of
        /// rotationStep, then takes the shape rotation back off. Example: rotation 10, angle 37 and
        /// step 15 give 47/15 ≈ 3.13, which rounds to 3, so the result is 45 − 10 = 35. Math.Round
        /// rounds halves to even, so with rotation 0 and step 15 an angle of 22.5 gives 30 and 7.5
        /// gives 0.
        /// </summary>
        public double CalculateSnappedAngle(IDrawableShape shape, double angle, bool isStepRotation, int rotationStep)
        {
            IShapeData shapeData = shape.GetShapeData();
            double totalAngle = shapeData.RotationAngle;
            double snappedAngle = angle;
            if ((totalAngle + angle) % rotationStep != 0)
            {
                snappedAngle = ((Math.Round((totalAngle + angle) / rotationStep) * rotationStep) - totalAngle);
            }
            return snappedAngle;
        }

        /// <summary>
        /// Builds the point at snappedDegrees from the start point, at the same distance r the
        /// destination has from it. When zones are supplied, the angle is replaced by the first
        /// zone it falls in; if it falls in none, the destination is returned unchanged. Null or
        /// empty zones accept any angle.
        /// </summary>
        private Point CalculatePointFromStartPositionAndAngle(double snappedDegrees, Point destinationPoint, Point startingPointOfCurrentLine)
        {
            bool isSnappingEnabled = true;
            if (angularSnapZones != null && angularSnapZones.Any())
            {
                AngularSnapZone foundZone = angularSnapZones.Where(zone => zone.IsAngleBetweenZone(snappedDegrees))
                                                            .FirstOrDefault();
                isSnappingEnabled = (foundZone != null);
                if (isSnappingEnabled)
                {
                    snappedDegrees = foundZone.ZoneAngle;
                }
            }
            // m is tan θ, so 1/√(1+m²) is |cos θ|, and m/√(1+m²) equals sin θ where cos θ is
            // positive. Example: start (100,100), destination (130,140) and 45° give r = 50 and m
            // = 1, so the result is about (135.36,135.36).
            double m = CalculateSlope(snappedDegrees);
            double r = Math.Sqrt(((destinationPoint.X - startingPointOfCurrentLine.X) * (destinationPoint.X - startingPointOfCurrentLine.X)) + ((destinationPoint.Y - startingPointOfCurrentLine.Y) * (destinationPoint.Y - startingPointOfCurrentLine.Y)));

            double x = destinationPoint.X;
            double y = destinationPoint.Y;

            if (isSnappingEnabled)
            {
                // Angles pointing toward negative X. While the results stay non-negative, the Abs
                // form gives start.X − r·|cos θ| and start.Y + r·sin θ.
                if ((snappedDegrees > 90 && snappedDegrees <= 180) || (snappedDegrees >= -270 && snappedDegrees < -180) || (snappedDegrees >= -180 && snappedDegrees < -90) || (snappedDegrees >= 180 && snappedDegrees <= 270))
                {
                    x = Math.Abs((r * (1 / (Math.Sqrt(1 + (m * m))))) - startingPointOfCurrentLine.X);
                    y = Math.Abs((r * (m / (Math.Sqrt(1 + (m * m))))) - startingPointOfCurrentLine.Y);
                }

                // Angles pointing toward positive X, including ±90, where |cos θ| is near zero.
                // Angles outside −360..360 match neither range and keep the destination's
                // coordinates.
                if ((snappedDegrees >= 0 && snappedDegrees <= 90) || (snappedDegrees >= -90 && snappedDegrees < 0) || (snappedDegrees >= -360 && snappedDegrees < -270) || (snappedDegrees > 270 && snappedDegrees <= 360))
                {
                    x = ((r * (1 / (Math.Sqrt(1 + (m * m))))) + startingPointOfCurrentLine.X);
                    y = ((r * (m / (Math.Sqrt(1 + (m * m))))) + startingPointOfCurrentLine.Y);
                }


            }
            return new Point(x, y);
        }

        private double CalculateSlope(double degrees)
        {
            // Converts degrees to radians before Math.Tan; 45 gives 1.
            double m = Math.Tan(degrees * Math.PI / 180);
            return m;
        }

        /// <summary>
        /// Clears Snapping
        /// </summary>
        public void ClearSnapping()
        {
            // Removes all guides through the shared helper and forgets the collected areas;
            // SnapObjectOnMove also calls this at the start of every move.
            AngularAndEdgeSnappingHelper.ClearSnapping(ref snappingLines);
            areaShapes.Clear();
        }

    }
}
