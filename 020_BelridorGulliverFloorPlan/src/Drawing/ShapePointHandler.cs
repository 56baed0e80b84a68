/*
 * Lets the user add or remove corners of a selected area outline by Shift-clicking its edges or
 * corners, with a preview marker, cursor and hint along the way. Every entry point runs the same
 * hit test: among selected polygon shapes, exactly one must lie within a proximity circle of the
 * pointer. A hit on a corner tracker means removal, allowed only when the shape has more than
 * three trackers. A hit on an edge means insertion at the nearest point on that edge. Mouse-down
 * only records the shape and point in shared fields, and mouse-up applies the change if Shift is
 * still held and the pointer stayed put.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PointData = Belridor.Gulliver.DomainObjects.PointData;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
	/// <summary>
	/// Class to handle adding and removing a point in the shape.
	/// </summary>
	public class ShapePointHandler
	{
		/// <summary>
		/// Removal is offered only when the shape has more tracker rectangles than this, so a shape
		/// with exactly three trackers is never offered a removal.
		/// </summary>
		private const int minimumPointsForValidPolygon = 3;
		/// <summary>
		/// Per-axis tolerance between mouse-down and mouse-up: down at (10,10) and up at (12,11) is
		/// a click, while up at (13,10) counts as a drag and cancels the edit.
		/// </summary>
		private const uint ShapeMovementOffset = 2;
		/// <summary>
		/// Reset value for lastClickedPoint when no click is pending.
		/// </summary>
		private static Point emptyPoint = new Point(-1, -1);

		private Point lastClickedPoint = emptyPoint;

		/// <summary>
		/// Set on every mouse-down and cleared by HandleMouseUp or Exit; while set, HandleKeyDown
		/// does not build a preview.
		/// </summary>
		private bool isMouseClickInProgress;
		/// <summary>
		/// Shape captured at mouse-down; mouse-up edits this shape without repeating the proximity
		/// hit test.
		/// </summary>
		private IDrawableShape lastClickedShape = null;
		/// <summary>
		/// Preview marker, created lazily and disposed only through RemoveGhostImage.
		/// </summary>
		private IDrawableShape ghostImage = null;
		/// <summary>
		/// Non-null only while this handler has put up a hint, so RemoveTooltipText clears only
		/// hints it set itself.
		/// </summary>
		private string tooltipText = null;

		/// <summary>
		/// Updates tooltip when shift key is not pressed
		/// </summary>
		/// <param name="canvas">Drawing canvas.</param>
		/// <param name="referencePoint">Point on canvas.</param>
		/// <returns>True if tooltip was updated.</returns>
		public bool UpdateTooltip(DrawingCanvas canvas, Point referencePoint)
		{
			bool isTooltipUpdated = false;
			if (null != canvas)
			{
				IEnumerable<IDrawableShape> shapesToConsider = GetSelectedPolygonShapes(canvas);
				if (shapesToConsider.Any())
				{
					// Intersect in GetShapesOnPoint drops duplicates, so a count of one means one
					// distinct selected shape; two selected shapes near the pointer give no hint
					// at all.
					IEnumerable<IDrawableShape> shapes = GetShapesOnPoint(canvas, referencePoint, shapesToConsider);

					if (shapes.Count() == 1)
					{
						IDrawableShape hitTestShape = shapes.First();
						// The comparison is exact, so Shift combined with another modifier is
						// treated as no Shift and the hint path runs.
						if (Singleton<ServiceLocator>.Instance.GetKeyboardOperationService().Modifiers != ModifierKeys.Shift)
						{
#pragma warning disable S3267 // Loops should be simplified using the "Where" LINQ method
							var shapeTrackerPoint = from rect in hitTestShape.TrackerRectangles
													where rect.Contains(referencePoint, hitTestShape.ShapeTransform)
													select rect.GetTrackerPoint();
#pragma warning restore S3267 // Loops should be simplified using the "Where" LINQ method
							if (shapeTrackerPoint.Any())
							{
								// A corner hit on a shape with four trackers gets the remove hint;
								// with three, no hint is set and the block below clears any
								// earlier one.
								if (hitTestShape.TrackerRectangles.Count > minimumPointsForValidPolygon)
								{
									this.tooltipText = VisualIdManager.GetManager().GetString(FloorPlanStringKey.ST_REMOVE_AREA_TOOLTIP_TEXT);
									isTooltipUpdated = true;
								}
							}
							else
							{
								LineSegment lineSegmentIntersectedByPoint = GetLineSegmentIntersectedByPoint(hitTestShape, referencePoint);
								// A found edge has distinct endpoints, while the default
								// LineSegment returned when nothing is hit has equal ones, so this
								// test means an edge was hit.
								if (lineSegmentIntersectedByPoint.FirstPoint != lineSegmentIntersectedByPoint.SecondPoint)
								{
									this.tooltipText = VisualIdManager.GetManager().GetString(FloorPlanStringKey.ST_ADD_AREA_TOOLTIP_TEXT);
									isTooltipUpdated = true;
								}
							}
							if (isTooltipUpdated)
							{
								Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(this.tooltipText, false, true);
							}
						}
					}
				}
				// Every path that set no hint clears the previous one, so a stale hint does not
				// remain after the pointer leaves an edge or corner.
				if (!isTooltipUpdated)
				{
					RemoveTooltipText();
				}
			}
			return isTooltipUpdated;
		}

		/// <summary>
		/// Updates the ghost image if the shift key is pressed.
		/// </summary>
		/// <param name="canvas">Drawing canvas.</param>
		/// <param name="referencePoint">Reference point.</param>
		/// <returns>True if a ghost image is updated.</returns>
		public bool UpdateGhostImage(DrawingCanvas canvas, Point referencePoint)
		{
			bool isUpdated = false;
			if (null != canvas)
			{
				IEnumerable<IDrawableShape> shapesToConsider = GetSelectedPolygonShapes(canvas);
				if (shapesToConsider.Any())
				{
					IEnumerable<IDrawableShape> shapesOnPoint = GetShapesOnPoint(canvas, referencePoint, shapesToConsider);

					if (shapesOnPoint.Count() == 1)
					{
						IDrawableShape hitTestShape = shapesOnPoint.First();
						// Mirrors UpdateTooltip but runs only when the modifiers are exactly
						// Shift.
						if (Singleton<ServiceLocator>.Instance.GetKeyboardOperationService().Modifiers == ModifierKeys.Shift)
						{
#pragma warning disable S3267 // Loops should be simplified using the "Where" LINQ method
							var shapeTrackerPoint = from rect in hitTestShape.TrackerRectangles
													where rect.Contains(referencePoint, hitTestShape.ShapeTransform)
													select rect.GetTrackerPoint();
#pragma warning restore S3267 // Loops should be simplified using the "Where" LINQ method
							if (shapeTrackerPoint.Any())
							{
								if (hitTestShape.TrackerRectangles.Count > minimumPointsForValidPolygon)
								{
									// A removable corner shows only the remove cursor, so any
									// marker left from an earlier edge position is taken down
									// first.
									RemoveGhostImage();
									SetCursor(canvas, Singleton<ShapeHandlerCursorProvider>.Instance.RemoveAreaPointCursor);
									isUpdated = true;
								}
							}
							else
							{
								LineSegment lineSegmentIntersectedByPoint = GetLineSegmentIntersectedByPoint(hitTestShape, referencePoint);
								if (lineSegmentIntersectedByPoint.FirstPoint != lineSegmentIntersectedByPoint.SecondPoint)
								{
									// Snaps the marker to the foot of the perpendicular on the
									// edge, so the preview sits on the outline even when the
									// pointer is only within the proximity band.
									referencePoint = DrawingUtilityFactory.GetDrawingUtility.GetIntersectionPointOfPerpendicularFromPointToLine(referencePoint, lineSegmentIntersectedByPoint);
									// The marker is built once and reused across pointer moves
									// until RemoveGhostImage discards it.
									if (null == ghostImage)
									{
										CreateGhostImage();
									}
									RenderGhostImage(canvas, referencePoint);
									SetCursor(canvas, Singleton<ShapeHandlerCursorProvider>.Instance.AddAreaPointCursor);
									isUpdated = true;
								}
							}
						}
					}
				}
				// The cursor is not reset here; only the marker is removed when no corner or edge
				// qualified.
				if (!isUpdated)
				{
					RemoveGhostImage();
				}
			}
			return isUpdated;
		}

		/// <summary>
		/// Handle mouse down point adding or removing.
		/// </summary>
		/// <param name="canvas">On which drawing is happening.</param>
		/// <param name="referencePoint">Point on canvas where mouse is down.</param>
		/// <returns>True if add or remove a point.</returns>
		public bool HandleMouseDown(DrawingCanvas canvas, Point referencePoint)
		{
			bool isHandled = false;
			// Set before any check, so even a mouse-down that hits nothing counts as in progress
			// until HandleMouseUp.
			isMouseClickInProgress = true;
			//Remove the ghost image as the actual point needs to get added.
			RemoveGhostImage();
			IEnumerable<IDrawableShape> shapesToConsider = GetSelectedPolygonShapes(canvas);
			if (shapesToConsider.Any())
			{
				IEnumerable<IDrawableShape> shapesOnPoint = GetShapesOnPoint(canvas, referencePoint, shapesToConsider);

				if (shapesOnPoint.Count() == 1)
				{
					IDrawableShape hitTestShape = shapesOnPoint.First();
					if (Singleton<ServiceLocator>.Instance.GetKeyboardOperationService().Modifiers == ModifierKeys.Shift)
					{
#pragma warning disable S3267 // Loops should be simplified using the "Where" LINQ method
						var shapeTrackerPoint = from rect in hitTestShape.TrackerRectangles
												where rect.Contains(referencePoint, hitTestShape.ShapeTransform)
												select rect.GetTrackerPoint();
#pragma warning restore S3267 // Loops should be simplified using the "Where" LINQ method
						if (shapeTrackerPoint.Any())
						{
							if (hitTestShape.TrackerRectangles.Count > minimumPointsForValidPolygon)
							{
								// Only records the target; the point is removed or inserted in
								// HandleMouseUp.
								lastClickedShape = hitTestShape;
								lastClickedPoint = referencePoint;
								isHandled = true;
							}
						}
						else
						{
							LineSegment lineSegmentIntersectedByPoint = GetLineSegmentIntersectedByPoint(hitTestShape, referencePoint);
							if (lineSegmentIntersectedByPoint.FirstPoint != lineSegmentIntersectedByPoint.SecondPoint)
							{
								lastClickedShape = hitTestShape;
								lastClickedPoint = referencePoint;
								isHandled = true;
							}
						}
					}
				}
			}
			return isHandled;
		}

		/// <summary>
		/// Handles mouse up point adding or removing.
		/// </summary>
		/// <param name="canvas">On which drawing is happening.</param>
		/// <param name="referencePoint">Point on canvas where mouse is uP.</param>
		/// <returns>True if add or remove a point.</returns>
		public bool HandleMouseUp(DrawingCanvas canvas, Point referencePoint)
		{
			bool isHandled = false;
			IEnumerable<IDrawableShape> shapesToConsider = GetSelectedPolygonShapes(canvas);
			if (shapesToConsider.Any())
			{
				// Shift must still be held at release; letting go of Shift before the button
				// cancels the edit.
				if (Singleton<ServiceLocator>.Instance.GetKeyboardOperationService().Modifiers == ModifierKeys.Shift)
				{
					if (null != lastClickedShape)
					{
						if (!IsMouseMoved(this.lastClickedPoint, referencePoint))
						{
							// The recorded shape is reused, but the corner and edge tests run
							// again at the release point.
							var hitTestShape = lastClickedShape;
#pragma warning disable S3267 // Loops should be simplified using the "Where" LINQ method
							var shapeTrackerPoint = from rect in hitTestShape.TrackerRectangles
													where rect.Contains(referencePoint, hitTestShape.ShapeTransform)
													select rect.GetTrackerPoint();
#pragma warning restore S3267 // Loops should be simplified using the "Where" LINQ method
							if (shapeTrackerPoint.Any())
							{
								Point clickedTrackerPoint = shapeTrackerPoint.First();
								// Commit reports whether the shape is still valid after the corner
								// is gone.
								hitTestShape.RemovePoint(clickedTrackerPoint);
								bool isShapeValid = hitTestShape.Commit(false, true);
								// Composite shapes keep the removal unchecked; other shapes must
								// be valid and must not overlap another shape on the canvas.
								if (hitTestShape is CompositeShape || (isShapeValid && !DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(canvas, hitTestShape)))
								{
									canvas.RaiseShapeUpdatedCommand(hitTestShape, new List<IDrawableShape>(), default(Point), true);
									// Each accepted edit, here and on the insertion path, is
									// followed by StartRevertableOperation; a rejected removal
									// calls Undo instead to take back RemovePoint.
									hitTestShape.StartRevertableOperation();
								}
								else
								{
									hitTestShape.Undo();
									ShowErrorMessageOnCanvas(VisualIdManager.GetManager().GetString(FloorPlanStringKey.ST_POLYGON_OVERLAPPING_ERROR_MESSAGE));
								}
								// Reported as handled even when rejected, since the click was used
								// and an error was shown.
								isHandled = true;
							}
							else
							{
								LineSegment lineSegmentIntersectedByPoint = GetLineSegmentIntersectedByPoint(hitTestShape, referencePoint);
								if (lineSegmentIntersectedByPoint.FirstPoint != lineSegmentIntersectedByPoint.SecondPoint)
								{
									// Uses the same perpendicular snap as the preview, so the new
									// point lands where the marker was drawn.
									referencePoint = DrawingUtilityFactory.GetDrawingUtility.GetIntersectionPointOfPerpendicularFromPointToLine(referencePoint, lineSegmentIntersectedByPoint);

									PointData pointData = null;
									if (hitTestShape is CompositeShape)
									{
										// Composite shapes wrap their point data in
										// CompositeShapeData, and the index search needs the raw
										// point list.
										pointData = (hitTestShape.GetShapeData() as CompositeShapeData).ShapeData as PointData;
									}
									else
									{
										pointData = hitTestShape.GetShapeData() as PointData;
									}
									int? addPointIndex = null;

									// Edge endpoints come from the rendered geometry, so they are
									// matched to stored points within a tolerance; a point stored
									// twice yields several indexes.
									IEnumerable<int> firstPointsNearbyIndexes = GetIndexOfNearbyPoints(pointData.Points, lineSegmentIntersectedByPoint.FirstPoint);
									IEnumerable<int> secondPointsNearbyIndexes = GetIndexOfNearbyPoints(pointData.Points, lineSegmentIntersectedByPoint.SecondPoint);

									// Looks for a pair of stored points that are neighbours in the
									// list. With points A,B,C,D and edge B to C (indexes 1, 2),
									// second equals first + 1 and the insert index is 2, giving
									// A,B,P,C,D. The reversed edge C to B gives first 2 and second
									// 1, and also inserts at 2.
									foreach (int firstPointIndex in firstPointsNearbyIndexes)
									{
										foreach (int secondPointIndex in secondPointsNearbyIndexes)
										{
											if (secondPointIndex == firstPointIndex + 1)
											{
												addPointIndex = secondPointIndex;
												break;
											}
											else if (secondPointIndex == firstPointIndex - 1)
											{
												addPointIndex = firstPointIndex;
												break;
											}
										}
										if (addPointIndex.HasValue)
										{
											break;
										}
									}
									if (addPointIndex.HasValue)
									{
										hitTestShape.InsertPoint(addPointIndex.Value, referencePoint);
									}
									else
									{
										// The closing edge D to A (indexes 3 and 0) has no
										// neighbouring pair and ends up here.
										hitTestShape.AddPoint(referencePoint);
									}
									// Insertion is committed without the validity and overlap
									// checks that the removal path runs.
									canvas.RaiseShapeUpdatedCommand(hitTestShape, new List<IDrawableShape>(), default(Point), true);
									hitTestShape.StartRevertableOperation();

									isHandled = true;
								}
							}
						}
					}
				}
			}
			// Cleared on every outcome, so each mouse-up ends the gesture whether or not anything
			// changed.
			lastClickedShape = null;
			lastClickedPoint = emptyPoint;
			isMouseClickInProgress = false;
			return isHandled;
		}

		/// <summary>
		/// Handle zoom level change and set corresponding ghost image when shift key is pressed
		/// </summary>
		/// <param name="scaleLevel">Scale level</param>
		/// <param name="opacity">Point opacity </param>
		/// <param name="canvas">Drawing canvas</param>
		/// <returns>true if action got performed or false</returns>
		public bool HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
		{
			RemoveGhostImage();

			// Rebuilt at the current pointer position because the proximity radius used by the hit
			// test depends on ZoomLevel.
			return UpdateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
		}

		/// <summary>
		/// Handles key press event
		/// </summary>
		/// <param name="canvas">Drawing canvas</param>
		/// <param name="e">Key event args contining the key</param>
		public void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
		{
			Key key = e.Key;
			switch (key)
			{
				case Key.LeftShift:
				case Key.RightShift:
					// Held keys repeat KeyDown, and the null check keeps a marker that is already
					// shown from being rebuilt on each repeat.
					if (!isMouseClickInProgress && ghostImage == null)
					{
						UpdateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
					}
					// Pressing Shift always clears the hint, since the preview and cursor take
					// over.
					RemoveTooltipText();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Handles key up event
		/// </summary>
		/// <param name="canvas">Drawing canvas</param>
		/// <param name="e">Key event args contining the key</param>
		public void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
		{
			Key key = e.Key;
			switch (key)
			{
				case Key.LeftShift:
				case Key.RightShift:
					// Releasing Shift swaps the preview for the hint at the current pointer
					// position.
					RemoveGhostImage();
					UpdateTooltip(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Removes last created ghost image.
		/// </summary>
		public void RemoveGhostImage()
		{
			if (null != ghostImage)
			{
				// Taken off the canvas before disposal; the field is nulled in every case so the
				// next preview is built fresh.
				ghostImage.RemoveFromCanvas();
				ghostImage.Dispose();
			}
			ghostImage = null;
		}

		/// <summary>
		/// Removes last created tooltip.
		/// </summary>
		public void RemoveTooltipText()
		{
			if (null != tooltipText)
			{
				// Clears the shared hint display by sending empty text.
				Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
				tooltipText = null;
			}
		}

		/// <summary>
		/// Exit.
		/// </summary>
		public void Exit()
		{
			// Resets the pending click, the marker and the hint together.
			ClearLastClickedShape();
			RemoveGhostImage();
			RemoveTooltipText();
		}

		/// <summary>
		/// Creates rectangle shape to be displayed as ghost image
		/// </summary>
		private IDrawableShape CreateGhostImage()
		{
			// Builds a tracker-style square at the origin with a dotted border and uses it as the
			// fill brush of a Rectangle sized to the drawing's bounds. The border is transparent
			// so only the brush shows.
			double trackerBoxDimension = Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.ShapeDimension.Width;
			Tracker centerTracker = new Tracker(0, 0, trackerBoxDimension, TrackerStyle.Full);
			GeometryDrawing drawing = new GeometryDrawing();
			drawing.Geometry = centerTracker.TrackerGeometry;
			drawing.Brush = FloorPlanUtilities.AreaTrackerFillBrush;

			Pen pen = Singleton<DrawingCommonData>.Instance.GetSelectionTrackerPen(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderWidth);
			pen.Brush = centerTracker.BorderBrush;
			pen.DashStyle = DashStyles.Dot;
			drawing.Pen = pen;

			DrawingBrush drawingBrush = new DrawingBrush(drawing);
			var rectangleShape = new Rectangle(new RectangleData(drawing.Bounds.Top,
																	drawing.Bounds.Left,
																	drawing.Bounds.Bottom,
																	drawing.Bounds.Right))
			{
				FillBrush = drawingBrush,
				BorderColor = Colors.Transparent,
				SupportedFeatureType = SupportedFeatureType.Move
			};
			// Stored in the field as well as returned; UpdateGhostImage relies on the field.
			ghostImage = rectangleShape;
			return rectangleShape;
		}

		/// <summary>
		/// Sets cursor for the drawing canvas.
		/// </summary>
		/// <param name="canvas">Drawing canvas.</param>
		/// <param name="cursor">Cursor.</param>
		private void SetCursor(DrawingCanvas canvas, System.Windows.Input.Cursor cursor)
		{
			// Sets the cursor only when it changes, instead of on every pointer move.
			if (canvas.Cursor != cursor)
			{
				canvas.SetCursor(cursor);
			}
		}

		/// <summary>
		/// Renders ghost image on target drawing canvas.
		/// </summary>
		/// <param name="canvas"></param>
		private void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
		{
			ghostImage.RefreshDrawing();
			DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(ghostImage);
			canvas.AddShape(ghostImage);
			ghostImage.UpdateOpactity(OpacityOptions.Full, 1);

			double trackerBoxDimension = Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.ShapeDimension.Width;
			Pen pen = Singleton<DrawingCommonData>.Instance.GetSelectionTrackerPen(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderWidth);
			// With tracker width 8 and pen thickness 1 the offset is 5, so a destination of
			// (100,50) moves the marker toward (95,45), measured from its first tracker point.
			double offset = (trackerBoxDimension / 2) + pen.Thickness;
			HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, new Point(destinationPoint.X - offset, destinationPoint.Y - offset), ghostImage.TrackerRectangles[0].GetTrackerPoint());
		}

		/// <summary>
		/// Gets all selected polygon shapes on canvas.
		/// </summary>
		/// <param name="canvas">Drawing canvas.</param>
		/// <returns>Gets all selected polygon shapes on canvas.</returns>
		private IEnumerable<IDrawableShape> GetSelectedPolygonShapes(DrawingCanvas canvas)
		{
			return canvas.SelectedShapes.Where(shape => IsPolgonShape(shape));
		}

		/// <summary>
		/// Checks if a shape is a shape supporting "Add Area Points" feature.
		/// </summary>
		/// <param name="shape">Shape to check.</param>
		/// <returns>True if shape supports "Add Area Points" feature.</returns>
		private bool IsPolgonShape(IDrawableShape shape)
		{
			// Area shapes always qualify, sub-areas only when their data is PointData, and shapes
			// without a parent item never do.
			return shape.ParentGraphicalItem != null && ((shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area) || ((shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SubArea) && (shape.GetShapeData() is PointData)));
		}

		/// <summary>
		/// Gets all shapes which need to be considered for hit test.
		/// </summary>
		/// <param name="canvas">Drawing canvas.</param>
		/// <param name="referencePoint">Point on Canvas.</param>
		/// <returns>All shapes which need to be considered for hit test.</returns>
		private IEnumerable<IDrawableShape> GetShapesOnPoint(DrawingCanvas canvas, Point referencePoint, IEnumerable<IDrawableShape> shapesToConsider)
		{
			double proxmityRadius = GetProximityRadius();
			// Shapes with the Container or CloudAnnotation features that touch a circle of
			// proximity radius around the point are kept only if they are also selected polygons.
			EllipseGeometry ellipseGeometryRadius = new EllipseGeometry(referencePoint, proxmityRadius, proxmityRadius);
			var shapesOnPoint = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, ellipseGeometryRadius, (SupportedFeatureType.Container | SupportedFeatureType.CloudAnnotation), GeometryIntersectionType.Intersect).OfType<IDrawableShape>().Intersect(shapesToConsider);
			return shapesOnPoint;
		}

		/// <summary>
		/// Gets line segment in shape which is intersected by point.
		/// </summary>
		/// <param name="shape">Shape to search in.</param>
		/// <param name="referencePoint">Point.</param>
		/// <returns>Line segment which is intersected by point. If none is intersected, default value of LineSegment is returned.</returns>
		private LineSegment GetLineSegmentIntersectedByPoint(IDrawableShape shape, Point referencePoint)
		{
			var allLineSegments = DrawingUtilityFactory.GetDrawingUtility.GetGeometryLineSegments(shape.GetShapeGeometry());
			// The first pass tests against the shape's own border stroke. If nothing is hit, a
			// second pass uses a pen 2 × radius wide, so at zoom 100 the band is 2.6 wide, or 1.3
			// on each side. The first matching segment in order wins.
			LineSegment lineSegmentIntersectedByPoint = allLineSegments.FirstOrDefault(l => new LineGeometry(l.FirstPoint, l.SecondPoint).StrokeContains(shape.BorderPen, referencePoint));
			if (lineSegmentIntersectedByPoint.Equals(default(LineSegment)))
			{
				var proxmityRadius = GetProximityRadius();
				lineSegmentIntersectedByPoint = allLineSegments.FirstOrDefault(l => new LineGeometry(l.FirstPoint, l.SecondPoint).StrokeContains(new Pen(Brushes.Black, 2 * proxmityRadius), referencePoint));
			}
			return lineSegmentIntersectedByPoint;
		}

		/// <summary>
		/// Gets proximity radius in data point co-ordinates.
		/// </summary>
		/// <returns>Proximity radius in data point co-ordinates.</returns>
		private double GetProximityRadius()
		{
			double proximityRadius = 1.0;
			// Zoom 100 gives 1 + 30/100 = 1.3 and zoom 50 gives 1.6, so the radius grows as zoom
			// drops; at 400 or more it stays 1.0.
			if (Singleton<DrawingCommonData>.Instance.ZoomLevel < 400)
			{
				proximityRadius = proximityRadius + (30 / Singleton<DrawingCommonData>.Instance.ZoomLevel);
			}
			return proximityRadius;
		}

		/// <summary>
		/// Gets index of nearby points.
		/// </summary>
		/// <param name="points">Points collection to search in.</param>
		/// <param name="point">Referenece point.</param>
		/// <returns>Index of nearby points.</returns>
		private IEnumerable<int> GetIndexOfNearbyPoints(IList<Point> points, Point point)
		{
			// Both coordinates must differ by less than this: (10.0004, 5) matches (10, 5), while
			// (10.002, 5) does not.
			double delta = 0.001;

			// Evaluated lazily, so each enumeration by the loops in HandleMouseUp rescans the
			// list.
			var indexProjection = from p in points.Select((p, i) => new { Point = p, Index = i })
								  where Math.Abs(p.Point.X - point.X) < delta &&
								  Math.Abs(p.Point.Y - point.Y) < delta
								  select p.Index;
			return indexProjection;
		}

		/// <summary>
		/// Checks if the mouse has moved from the last clicked point.
		/// </summary>
		/// <param name="lastClickedPoint">Last clicked point.</param>
		/// <param name="referencePoint">Current position of the mouse.</param>
		/// <returns>True if mouse has moved.</returns>
		private bool IsMouseMoved(Point lastClickedPoint, Point referencePoint)
		{
			// The check is strict, so a difference of exactly 2 on an axis still counts as not
			// moved; either axis alone can mark a move.
			return (Math.Abs(lastClickedPoint.X - referencePoint.X) > ShapeMovementOffset)
				|| (Math.Abs(lastClickedPoint.Y - referencePoint.Y) > ShapeMovementOffset);
		}

		/// <summary>
		/// Clears last clicked shape.
		/// </summary>
		private void ClearLastClickedShape()
		{
			// Same reset as the end of HandleMouseUp, used by Exit to drop a pending click.
			isMouseClickInProgress = false;
			lastClickedShape = null;
			lastClickedPoint = emptyPoint;
		}

		/// <summary>
		/// Shows error message on canvas.
		/// </summary>
		/// <param name="errorMessage">Error message to display.</param>
		private void ShowErrorMessageOnCanvas(string errorMessage)
		{
			// An empty or null message shows nothing.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				// Falls back to (0,0) when there is no main window; otherwise the position is
				// taken relative to the main window.
				Point position = new Point();
				if (null != Application.Current && null != Application.Current.MainWindow)
				{
					position = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(Application.Current.MainWindow);
				}
				Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorMessage, position);
			}
		}
	}
}
