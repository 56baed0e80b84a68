/*
 * Works out where a shape being dragged across the floor plan should land by snapping it to
 * horizontal and vertical guide lines built from nearby area shapes. SnapObjectOnMove clears the
 * previous guides, collects candidate area shapes, and asks AngularAndEdgeSnappingHelper to build
 * guides for them. GetSnappingPoint then chooses between the guides' crossing, a single guide, or
 * no snap. The result is kept in snappingPoint and the raw destination in calculatedPoint, fields
 * that all the private helpers read, so they only mean something during one SnapObjectOnMove call.
 * When the EdgeGuide behaviour flag is set, a guide captures the point only within
 * snappingLineEdgeOffset, and it is drawn solid when it captures and dashed when it does not.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Belridor.Gulliver.FloorPlan.Drawing.AreaShape;

namespace Belridor.Gulliver.FloorPlan
{
    internal class EdgeSnappingEngine : ISnappingEngine
    {
        /// <summary>
        /// Area shapes whose edges feed the guides. ClearSnapping empties the list and every move
        /// rebuilds it, so no candidate carries over from one move to the next.
        /// </summary>
        private List<AreaShape> areaShapes = new List<AreaShape>();
        /// <summary>
        /// Guide lines keyed by orientation, at most one per orientation. Item1's start gives the
        /// distance used to pick the nearer guide. Item2's start gives the coordinate that is
        /// snapped to, and Item2 is the line whose dash is restyled. Item3 is passed to
        /// GetSnippingLineOffsetDistance.
        /// </summary>
        Dictionary<SnappingLineOrientation, Tuple<Line, Line, bool>> snappingLines = new Dictionary<SnappingLineOrientation, Tuple<Line, Line, bool>>();
        SnappingLineConfiguration snappingLineConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingLineConfiguration;

        /// <summary>
        /// Read once when the engine is built, so this instance does not see later configuration
        /// changes. Under EdgeGuide it is the largest gap along one axis at which a guide still
        /// captures the point.
        /// </summary>
        double snappingLineEdgeOffset = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.SnappingLineEdgeMinimumOffset;
        /// <summary>
        /// The unsnapped destination of the current move, measured against by every helper below.
        /// </summary>
        Point calculatedPoint;
        /// <summary>
        /// Null means no snap, and SnapObjectOnMove then returns calculatedPoint unchanged.
        /// </summary>
        Point? snappingPoint;

        /// <summary>
        /// Returns the snapped point, or destinationPoint when nothing captures it. The guides
        /// built here are kept until the next call or ClearSnapping.
        /// </summary>
        public Point SnapObjectOnMove(DrawingCanvas canvas, IDrawableShape targetShape, Point destinationPoint, Point mouseOffset, IDrawableShape shapeToBeRemoved)
        {
            //Clear Snapping if any
            this.ClearSnapping();

            // Stored before any helper runs, because GetSnappingPoint and the style helpers read
            // it instead of taking a parameter.
            calculatedPoint = destinationPoint;

            //Get Current Shape If exist 
            var currentShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, calculatedPoint, SupportedFeatureType.Container) as IDrawableShape;

            // Horizontal Snapping Lines 
            this.areaShapes = AngularAndEdgeSnappingHelper.InitialiseHorizontalIntersectShapes(targetShape, canvas).Union(this.areaShapes).Distinct().ToList();

            // ClearSnapping has just emptied areaShapes, so the unions only merge the horizontal
            // and vertical candidates, and Distinct keeps a shape found by both scans once.
            this.areaShapes = AngularAndEdgeSnappingHelper.InitialiseVerticalIntersectShapes(targetShape, canvas).Union(this.areaShapes).Distinct().ToList();

            if (shapeToBeRemoved != null && shapeToBeRemoved.ParentGraphicalItem != null)
            {
                // Drops every candidate that shares a parent with shapeToBeRemoved, so no guide
                // comes from that item.
                this.areaShapes.RemoveAll(x => x.ParentGraphicalItem == shapeToBeRemoved.ParentGraphicalItem);
            }

            if (currentShape != null && !currentShape.IsSelected && shapeToBeRemoved == null)
            {
                // When the pointer is over an unselected container and nothing is being removed,
                // only shapes with that container's parent remain, which keeps the guides to that
                // container.
                this.areaShapes.RemoveAll(x => x.ParentGraphicalItem != currentShape.ParentGraphicalItem);
            }

            snappingLines = AngularAndEdgeSnappingHelper.ShowSnappingLines(targetShape, canvas, this.areaShapes, calculatedPoint, shapeToBeRemoved);

            // Must run after snappingLines is filled, since every branch in it reads the guides.
            GetSnappingPoint(canvas, targetShape);

            if (snappingPoint.HasValue)
            {
                return snappingPoint.Value;
            }

            else
            {
                return calculatedPoint;
            }
        }

        /// <summary>
        /// Also runs at the start of every move. It resets the guides, the candidates and the snap
        /// result together, so a later call starts empty.
        /// </summary>
        public void ClearSnapping()
        {
            AngularAndEdgeSnappingHelper.ClearSnapping(ref snappingLines);
            areaShapes.Clear();
            snappingPoint = null;
        }

        /// <summary>
        /// Runs in three passes. With both guides present, it first tries their crossing and then
        /// the nearer single guide. If nothing snapped, or the snap lands on a container other than
        /// targetShape, it retries with the horizontal guide (or with the vertical guide only when
        /// no horizontal one exists) within the helper's offset distance. A snap that still lands
        /// on a container is dropped, and any guide the final point does not lie on is removed.
        /// </summary>
        private void GetSnappingPoint(DrawingCanvas canvas, IDrawableShape targetShape)
        {
            // Two entries means both orientations are present, and this branch indexes both keys.
            if (snappingLines.Count == 2)
            {
                var minDistanceBetween = double.MaxValue;
                Point snappingPointTemp = GetIntersectionPoint();

                // The crossing captures the point within AreaSnippingOffset times the square root
                // of 5. For example, with an offset of 10 the radius is about 22.36. A destination
                // of (100,100) with guides at X=105 and Y=110 is about 11.18 from the crossing
                // (105,110), so it snaps.
                if (GetDistance(snappingPointTemp, this.calculatedPoint) < Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnippingOffset * Math.Sqrt(5) && minDistanceBetween > GetDistance(snappingPointTemp, this.calculatedPoint))
                {
                    if (!Singleton<SnappingUtility>.Instance.SnappingBehaviour.HasFlag(SnappingBehaviour.EdgeGuide))
                    {
                        this.snappingPoint = snappingPointTemp;
                        minDistanceBetween = GetDistance(snappingPointTemp, this.calculatedPoint);
                    }
                    else
                    {
                        // In edge-guide mode the crossing captures only when the point is within
                        // snappingLineEdgeOffset of it along X and along Y. This first distance
                        // reduces to the X gap and the next check to the Y gap. Both guides turn
                        // solid on capture and dashed otherwise.
                        if (GetDistance(new Point(this.calculatedPoint.X, this.snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y), snappingPointTemp) <= this.snappingLineEdgeOffset)
                        {
                            if (GetDistance(new Point(this.snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X, this.calculatedPoint.Y), snappingPointTemp) <= this.snappingLineEdgeOffset)
                            {
                                this.snappingPoint = snappingPointTemp;
                                UpdateSnappingLine(SnappingLineOrientation.Horizontal, false);
                                UpdateSnappingLine(SnappingLineOrientation.Vertical, false);
                            }
                            else
                            {
                                UpdateSnappingLine(SnappingLineOrientation.Horizontal, true);
                                UpdateSnappingLine(SnappingLineOrientation.Vertical, true);
                            }
                        }
                        else
                        {
                            UpdateSnappingLine(SnappingLineOrientation.Horizontal, true);
                            UpdateSnappingLine(SnappingLineOrientation.Vertical, true);
                        }
                    }
                }
            }
            if (snappingLines.Count == 2 && !snappingPoint.HasValue)
            {
                // The crossing did not capture, so the guide that is nearer along its own axis is
                // tried: the Y gap to the horizontal guide against the X gap to the vertical
                // guide. On a tie the vertical guide is used.
                if (GetDistance(new Point(this.calculatedPoint.X, snappingLines[SnappingLineOrientation.Horizontal].Item1.Start.Y), this.calculatedPoint) < GetDistance(new Point(snappingLines[SnappingLineOrientation.Vertical].Item1.Start.X, this.calculatedPoint.Y), this.calculatedPoint))
                {
                    UpdateSnappingPointAndStyleForHorizontalLine();
                }
                else
                {
                    UpdateSnappingPointAndStyleForVerticalLine();
                }
            }

            Func<Boolean> checkIfSnappingHappenedOnTopOfTargetShape = () =>
            {
                // targetShape is excluded so the dragged shape does not count as the container it
                // lands on.
                return snappingPoint.HasValue && DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, snappingPoint.Value, SupportedFeatureType.Container, targetShape == null ? Array.Empty<IDrawableShape>() : new[] { targetShape }) is IDrawableShape;
            };
            // Second chance for a point that did not snap or that snapped onto a container. It is
            // skipped when an earlier pass already gave a snap on open floor.
            if (!snappingPoint.HasValue || checkIfSnappingHappenedOnTopOfTargetShape())
            {
                if (snappingLines.ContainsKey(SnappingLineOrientation.Horizontal))
                {
                    var itemTemp = snappingLines[SnappingLineOrientation.Horizontal];
                    var distance = GetDistance(new Point(calculatedPoint.X, snappingLines[SnappingLineOrientation.Horizontal].Item1.Start.Y), calculatedPoint);
                    // The capture distance in this pass comes from the helper and depends on
                    // Item3, not on snappingLineEdgeOffset.
                    var snippingLineOffsetDistance = AngularAndEdgeSnappingHelper.GetSnippingLineOffsetDistance(itemTemp.Item3);
                    if (distance <= snippingLineOffsetDistance)
                    {
                        UpdateSnappingPointAndStyleForHorizontalLine();
                    }
                }
                else if (snappingLines.ContainsKey(SnappingLineOrientation.Vertical))
                {
                    var itemTemp = snappingLines[SnappingLineOrientation.Vertical];
                    var distance = GetDistance(new Point(snappingLines[SnappingLineOrientation.Vertical].Item1.Start.X, calculatedPoint.Y), calculatedPoint);
                    var snippingLineOffsetDistance = AngularAndEdgeSnappingHelper.GetSnippingLineOffsetDistance(itemTemp.Item3);
                    if (distance <= snippingLineOffsetDistance)
                    {
                        UpdateSnappingPointAndStyleForVerticalLine();
                    }
                }

                // A snap that still lands on another container is discarded, leaving
                // calculatedPoint as the result.
                if (checkIfSnappingHappenedOnTopOfTargetShape())
                {
                    this.snappingPoint = null;
                }

                // Removes the guides the final point does not sit on. The comparison is exact, but
                // it holds whenever the coordinate was copied from that guide's Item2 start.
                if (snappingPoint.HasValue)
                {
                    if (snappingLines.ContainsKey(SnappingLineOrientation.Horizontal))
                    {
                        if (snappingPoint.Value.Y != snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y)
                        {
                            AngularAndEdgeSnappingHelper.RemoveSnappingWithKey(SnappingLineOrientation.Horizontal, ref snappingLines);
                        }
                    }
                    if (snappingLines.ContainsKey(SnappingLineOrientation.Vertical))
                    {
                        if (snappingPoint.Value.X != snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X)
                        {
                            AngularAndEdgeSnappingHelper.RemoveSnappingWithKey(SnappingLineOrientation.Vertical, ref snappingLines);
                        }
                    }
                }
            }
        }
        private void UpdateSnappingLine(SnappingLineOrientation lineOrientation, bool showDashLine)
        {
            // A dash width of 0 draws the guide solid, and the configured width draws it dashed.
            snappingLines[lineOrientation].Item2.UpdateDashWidth(GetDashWidth(showDashLine));
        }
        private static double GetDashWidth(bool showDashLine)
        {
            if (!showDashLine)
            {
                return 0;
            }
            return Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.EdgeSnappingLineDashWidth;
        }

        private void UpdateSnappingPointAndStyleForVerticalLine()
        {
            if (!Singleton<SnappingUtility>.Instance.SnappingBehaviour.HasFlag(SnappingBehaviour.EdgeGuide))
            {
                // Without EdgeGuide the vertical guide always captures: X jumps to the guide and Y
                // is kept.
                this.snappingPoint = new Point(snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X, this.calculatedPoint.Y);
            }
            else
            {
                // Example: with an offset of 5 and a guide at X=105, a point at X=102 is 3 away,
                // so it snaps and the guide turns solid. At X=112 the point stays put and the
                // guide is dashed.
                if (GetDistanceFromVerticalSnappingLine(this.calculatedPoint) <= this.snappingLineEdgeOffset)
                {
                    this.snappingPoint = new Point(snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X, this.calculatedPoint.Y);
                    UpdateSnappingLine(SnappingLineOrientation.Vertical, false);
                }
                else
                {
                    UpdateSnappingLine(SnappingLineOrientation.Vertical, true);
                }
            }
        }

        private void UpdateSnappingPointAndStyleForHorizontalLine()
        {
            if (!Singleton<SnappingUtility>.Instance.SnappingBehaviour.HasFlag(SnappingBehaviour.EdgeGuide))
            {
                // Same rule as the vertical case with the axes swapped: Y jumps to the guide and X
                // is kept.
                this.snappingPoint = new Point(this.calculatedPoint.X, this.snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y);
            }
            else
            {
                if (GetDistanceFromHorizontalSnappingLine(this.calculatedPoint) <= this.snappingLineEdgeOffset)
                {
                    this.snappingPoint = new Point(this.calculatedPoint.X, this.snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y);
                    UpdateSnappingLine(SnappingLineOrientation.Horizontal, false);
                }
                else
                {
                    UpdateSnappingLine(SnappingLineOrientation.Horizontal, true);
                }
            }
        }

        double GetDistanceFromHorizontalSnappingLine(Point targetPoint)
        {
            // Only Y matters for a horizontal guide. The dictionary indexer throws if no
            // horizontal guide is present.
            return Math.Abs(snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y - targetPoint.Y);
        }

        double GetDistanceFromVerticalSnappingLine(Point targetPoint)
        {
            return Math.Abs(snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X - targetPoint.X);
        }

        private Point GetIntersectionPoint()
        {
            // Stays (0,0) when either guide is missing. The only caller runs it once both guides
            // exist.
            Point closestIntersectionPoint = new Point();
            if (snappingLines.ContainsKey(SnappingLineOrientation.Horizontal) && snappingLines.ContainsKey(SnappingLineOrientation.Vertical))
            {
                closestIntersectionPoint = new Point(snappingLines[SnappingLineOrientation.Vertical].Item2.Start.X, snappingLines[SnappingLineOrientation.Horizontal].Item2.Start.Y);
            }
            return closestIntersectionPoint;
        }

        private double GetDistance(Point point1, Point point2)
        {
            // Plain Euclidean distance.
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }

        /// <summary>
        /// Builds a guide line in the snapping style, on the line layer with no supported feature
        /// type, adds it to canvas and redraws it at once.
        /// </summary>
        private Line AddSnappingGuideLine(Point startPoint, Point endPoint, DrawingCanvas canvas)
        {
            var style = DrawingStyleFactory.GetSnappingLineStyle();
            var snappingLine = new Line(startPoint, endPoint)
            {
                LineWidth = style.LineWidth,
                DashWidth = style.DashWidth,
                BorderColor = style.BorderColor,
                DashOffset = style.DashOffset,
                LayerType = LayerType.LineLayer,
                SupportedFeatureType = SupportedFeatureType.None
            };

            canvas.AddShape(snappingLine);
            snappingLine.RefreshDrawing();
            return snappingLine;
        }
    }
}
