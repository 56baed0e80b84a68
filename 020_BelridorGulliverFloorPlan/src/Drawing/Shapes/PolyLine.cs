/*
 * Open multi-point line shape that serves as the base for the closed area and the power-limit
 * outlines. Points live in ShapeData.Points. Every method that changes them discards the cached
 * tracker list, so TrackerRectangles rebuilds one handle per point on next access, and then
 * usually calls RefreshDrawing. During drawing, AddPoint adds vertices and UpdatePosition keeps
 * replacing the last one with the pointer position. CommitInternal then optionally drops that
 * trailing point and accepts the shape only if IsValidShape holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;
using PointData = Belridor.Gulliver.DomainObjects.PointData;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// It is based upon the polyline
    /// refer http://msdn.microsoft.com/en-us/library/system.windows.shapes.polyline.aspx
    /// </summary>
    public class PolyLine : Shape<PointData>, IDisplayableWithoutCommit
    {
        #region CONSTANTS
        /// <summary>
        /// Holds the triangle's end gap buffer.
        /// </summary>
        private const double triangleEndGapBuffer = 0.7;
        #endregion

        #region DATA MEMBERS
        /// <summary>
        /// Holds tracker rectangles on each poly line points for tracking
        /// </summary>
        protected List<Tracker> trackerRectangles;

        /// <summary>
        /// Holds the line buffer for shape's hit testing
        /// </summary>
        protected int lineBuffer = 4;

        #endregion

        #region CTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="PolyLine"/> class.
        /// </summary>
        /// <param name="shapeData">The shape data.</param>
        public PolyLine(PointData shapeData)
            : base(shapeData)
		{
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolyLine"/> class.
        /// </summary>
        /// <param name="points">The points.</param>
        public PolyLine(params Point[] points)
            : this(new PointData())
        {
            // Points are appended in argument order. No minimum count is enforced here; validity
            // is checked only at commit.
            foreach (Point point in points)
            {
                this.ShapeData.Points.Add(point);
            }
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets the tracker rectangles.
        /// </summary>
        public override List<Tracker> TrackerRectangles
        {
            get
            {
                // Built lazily and cached until a point-changing method sets trackerRectangles
                // back to null. Code that edits ShapeData.Points directly must clear it as well,
                // or the handles stay at the old positions.
                if (this.trackerRectangles == null)
                {
                    this.trackerRectangles = new List<Tracker>();
                    for (int index = 0; index < this.ShapeData.Points.Count; index++)
                    {
                        Point point = this.ShapeData.Points[index];
                        // Each handle is created at its point's coordinates with TrackerWidth,
                        // full style and the area tracker fill brush, in point order. So a
                        // tracker's index equals its point's index, which UpdateTrackerPosition
                        // relies on.
                        Tracker tracker = new Tracker(point.X, point.Y, TrackerWidth, TrackerStyle.Full)
                        {
                            FillBrush = FloorPlanUtilities.AreaTrackerFillBrush
                        };

                        this.trackerRectangles.Add(tracker);
                    }
                }

                return this.trackerRectangles;
            }
        }


        /// <summary>
        /// Gets the origin.
        /// </summary>
        public override Point Origin
        {
            // Throws when there are no points, since First() needs at least one.
            get { return this.ShapeData.Points.First(); }
        }

        /// <summary>
        /// Gets the length to be trimmed for line cap.
        /// </summary>
        /// <value>The length to be trimmed for line cap.</value>
        private double LineCapTrimOffset
        {
            // Three quarters of the line width: for LineWidth 4 this is 3 units. It is how far a
            // line end is pulled in for a triangle cap, and also the depth of the cap drawn there.
            get { return (this.ShapeData.LineWidth * 3) / 4; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // The base value is set first so the IsSelected checks below read the new state.
                base.IsSelected = value;
                DrawingCanvas canvas = this.Parent as DrawingCanvas;
                // Layer order is changed only outside data-only mode, for shapes that opt in
                // through IsBringToTopOnSelection, and only when the shape sits on a DrawingCanvas
                // and has a parent item.
                if (!FloorPlanRenderer.Instance.IsOnlyDataMode && this.IsBringToTopOnSelection && canvas != null && this.ParentGraphicalItem != null)
                {
                    if (this.IsSelected)
                    {
                        // Selecting raises this shape's layer for the parent item's layer
                        // controller.
                        canvas.BringLayerToTopOnSelection(this.LayerType, this.ParentGraphicalItem.GetLayerController().Id);
                    }
                    else if (this.ParentGraphicalItem.IsDeleted)
                    {
                        // For a deleted item, the layer is reset from the canvas's layer info for
                        // this shape instead of from the item's layer controller id.
                        canvas.ResetlayerOnSelection(canvas.GetLayerInfo(this));
                    }
                    else
                    {
                        canvas.ResetlayerOnSelection(this.LayerType, this.ParentGraphicalItem.GetLayerController().Id);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is bring to top on selection.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is bring to top on selection; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool IsBringToTopOnSelection
        {
            // Subclasses return false to keep the layer order unchanged on selection.
            get
            {
                return true;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Subscribes PropertyChanged event handler Informs the View as and when required.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">an object that contains arguments related to event.</param>
        protected override void parentGraphicalItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // DrawingDataReCreated rebuilds styling through ReCreateShape. IsDeleted clears the
            // selection, which resets the layer through the IsSelected setter. The base handler
            // runs in every case, after these.
            if (e.PropertyName == "DrawingDataReCreated"
                && this.ParentGraphicalItem != null)
            {
                this.ReCreateShape();
            }
            else if (e.PropertyName == "IsDeleted")
            {
                this.IsSelected = false;
            }
            base.parentGraphicalItem_PropertyChanged(sender, e);
        }
        /// <summary>
        /// Recreates the shape if the undo/redo operation is performed on the shape.
        /// </summary>
        internal virtual void ReCreateShape()
        {
            // Rebuilds only when called on the shape's dispatcher thread, hosted on a
            // DrawingCanvas, and the parent item is a wall; otherwise nothing changes. Subclasses
            // override this for their own item types.
            if (this.Dispatcher.Thread == Thread.CurrentThread && this.Parent is DrawingCanvas && this.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Wall)
            {
                // The temporary shape, built from the parent item and the current ShapeData,
                // supplies the border colour and line width. It is disposed at the end of the
                // using block.
                using (PolyLine redrawnShape = (PolyLine)DrawingShapeCreator.CreateShapeFromGraphicalObject(this.ParentGraphicalItem, this.ShapeData, DrawingType.DrawingOnCanvas))
                {
                    this.BorderColor = redrawnShape.BorderColor;
                    this.LineWidth = redrawnShape.LineWidth;
                    this.RefreshDrawing();
                }
            }
        }



        /// <summary>
        /// Adds the given point to the existing points.
        /// </summary>
        /// <param name="point">The point to be added.</param>
        public override void AddPoint(Point point)
        {
            // Clearing the cache first makes the next TrackerRectangles read include a handle for
            // the new point.
            this.trackerRectangles = null;
            this.ShapeData.Points.Add(point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Inserts a point to existing point collection at specified index.
        /// </summary>
        /// <param name="index">A zero-based index at which point should be inserted.</param>
        /// <param name="point">The point to be inserted.</param>
        public override void InsertPoint(int index, Point point)
        {
            // Insert shifts later points up by one, so the handles must be rebuilt to keep tracker
            // index equal to point index.
            this.trackerRectangles = null;
            this.ShapeData.Points.Insert(index, point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Removes the given point from the existing point collection.
        /// </summary>
        /// <param name="point">The point to be removed.</param>
        public override void RemovePoint(Point point)
        {
            this.trackerRectangles = null;
            // Remove deletes only the first point equal to the argument. If none matches, the list
            // is unchanged, but the drawing is still refreshed.
            this.ShapeData.Points.Remove(point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Updates pointer (mouse move event) of editing shape.
        /// </summary>
        /// <param name="point">The point where user dragged mouse.</param>
        public override void UpdatePosition(Point point)
        {
            // Replaces the last point with the pointer position. It needs at least one point,
            // because RemoveAt(-1) throws on an empty list.
            this.trackerRectangles = null;
            this.ShapeData.Points.RemoveAt(this.ShapeData.Points.Count - 1);
            this.ShapeData.Points.Add(point);
            this.RefreshDrawing();
        }

        /// <summary>
        /// Draws the object onto the drawing context.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        /// <param name="fillBrush">The fill brush.</param>
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // First pass uses a transparent fill and a transparent pen LineWidth + lineBuffer
            // wide. Nothing shows, but WPF hit-tests transparent brushes, so the clickable band
            // grows by lineBuffer: with the default 4 and LineWidth 2, it is 6 wide.
            drawingContext.DrawGeometry(Brushes.Transparent, new Pen(Brushes.Transparent, this.LineWidth + this.lineBuffer), this.GetShapeGeometry());

            // Second pass draws the visible line with the caller's fill and BorderPen.
            drawingContext.DrawGeometry(fillBrush, this.BorderPen, this.GetShapeGeometry());

            // Draw triangle only for line cap not flat
            if (this.ShapeData.EndLineCap == PenLineCap.Triangle)
            {
                // The cap is filled with the border colour and has no outline, so it merges with
                // the line.
                drawingContext.DrawGeometry(new SolidColorBrush(this.BorderColor), null, this.GetTriangleEndCapGeometry());
            }

            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Gets the actual shape's geometry.
        /// </summary>
        /// <returns>The actual shape's geometry.</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Needs at least one point, because First() throws on an empty list.
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext context = streamGeometry.Open())
            {
                Point startPoint = this.ShapeData.Points.First();
                Point endPoint = this.ShapeData.Points.Last();
                // A triangle start cap moves the first point LineCapTrimOffset to the right. The
                // shift is along X only, whatever direction the line runs.
                if (this.ShapeData.StartLineCap == PenLineCap.Triangle)
                {
                    startPoint.X += this.LineCapTrimOffset;
                }

                // Open, unfilled figure: the last point is not joined back to the first.
                context.BeginFigure(startPoint, false, false);

                // Middle points are all but the first and the last. With a single point, Take(-1)
                // yields none and the figure is a zero-length line from the point to itself.
                PointCollection polylinePoints = new PointCollection(
                                   this.ShapeData.Points.Skip(1).Take(this.ShapeData.Points.Count - 2));

                if (this.ShapeData.EndLineCap == PenLineCap.Triangle)
                {
                    // Example: points (0,0), (10,0), (20,0) with LineWidth 4 and a triangle end
                    // cap give the path (0,0) to (10,0) to (17,0), leaving 3 units for the cap.
                    endPoint.X -= this.LineCapTrimOffset;
                }

                polylinePoints.Add(endPoint);
                context.PolyLineTo(polylinePoints, true, true);
            }

            return streamGeometry;
        }

        /// <summary>
        /// Gets the triangle end cap geometry.
        /// </summary>
        /// <returns>The triangle end cap geometry.</returns>
        private Geometry GetTriangleEndCapGeometry()
        {
            // The cap is a closed figure whose tip is the untrimmed last point. For end (20,0) and
            // LineWidth 4, the base corners are (17,-2) and (17,2).
            Point endPoint = this.ShapeData.Points.Last();
            Point internalPoint = endPoint;
            internalPoint.X -= this.LineCapTrimOffset;
            // adjacentPoint copies internalPoint before internalPoint's Y changes. So both start
            // at the trimmed X and the line's Y, then move half the line width in opposite
            // directions.
            Point adjacentPoint = internalPoint;
            internalPoint.Y -= this.ShapeData.LineWidth / 2;
            adjacentPoint.Y += this.ShapeData.LineWidth / 2;

            // The two middle segments step back triangleEndGapBuffer (0.7) from the cap's base, to
            // (16.3,-2) and (16.3,2) in the example. This makes the cap overlap the trimmed line
            // end instead of meeting it edge to edge.
            System.Windows.Media.LineSegment[] triangleSegments = new System.Windows.Media.LineSegment[] 
            { 
                new System.Windows.Media.LineSegment(internalPoint, true),
                new System.Windows.Media.LineSegment(new Point(internalPoint.X - triangleEndGapBuffer, internalPoint.Y), true),
                new System.Windows.Media.LineSegment(new Point(adjacentPoint.X - triangleEndGapBuffer, adjacentPoint.Y), true),
                new System.Windows.Media.LineSegment(adjacentPoint, true)
            };

            // closed is true, so the figure runs from the last corner back to the tip at endPoint.
            PathFigure pathFigure = new PathFigure(endPoint, triangleSegments, true);

            return new PathGeometry(new PathFigure[] { pathFigure });
        }

        /// <summary>
        /// Commits the shape.
        /// This applied on the drawing shape temporarily until user confirms the drawing operation
        /// and shape is not yet ready to serve the actual drawing needs.
        /// </summary>
        /// <param name="revertLastPoint">if set to <c>true</c> [revert last point].</param>
        /// <param name="normalizeShapeOnly">if set to <c>true</c> [normalize shape only].</param>
        /// <returns>True if shape is committed successfully; otherwise false.</returns>
        protected override bool CommitInternal(bool revertLastPoint, bool normalizeShapeOnly)
        {
            // With normalizeShapeOnly set, the base commit is skipped. The base result is ignored
            // either way, and only NormalizeShape decides the return value.
            if (!normalizeShapeOnly)
            {
                base.CommitInternal(revertLastPoint, normalizeShapeOnly);
            }

            return this.NormalizeShape(revertLastPoint);
        }

        /// <summary>
        /// Normalizes the shape.
        /// </summary>
        /// <param name="revertLastPoint">if set to <c>true</c> [revert last point].</param>
        /// <returns>True if shape is normalized successfully; otherwise false.</returns>
        private bool NormalizeShape(bool revertLastPoint)
        {
            bool commmitResult = true;
            // During drawing, the trailing point is the one UpdatePosition keeps replacing. On an
            // empty list nothing is removed and the handles are left as they are.
            if (revertLastPoint)
            {
                if (this.ShapeData.Points.Any())
                {
                    this.ShapeData.Points.RemoveAt(this.ShapeData.Points.Count - 1);

                    // In order to recreate tracker, set discard old ones
                    this.trackerRectangles = null;
                }
            }

            // Check whether PolyLine is valid or not.                        
            if (!this.IsValidShape())
            {
                // An invalid shape returns false without a refresh. For a PolyLine that means
                // fewer than two points remain; for a Polygon, fewer than three.
                commmitResult = false;
            }
            else
            {
                // Refresh DrawingShapes when committed 
                this.RefreshDrawing();
            }

            return commmitResult;
        }

        /// <summary>
        /// Determines whether the shape is valid
        /// </summary>
        protected virtual bool IsValidShape()
        {
            // Two points make the shortest valid open line; Polygon overrides this to require
            // three.
            return this.ShapeData.Points.Count > 1;
        }

        /// <summary>
        /// Moves the shape along x and y axis on the canvas.
        /// </summary>
        /// <param name="deltaX">The number of units by which x would be changed.</param>
        /// <param name="deltaY">The number of units by which y would be changed.</param>
        /// <param name="refreshDrawing">if set to <c>true</c> [refresh drawing].</param>
        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // The bounding frame is shifted by the same offset as the points instead of being
            // recomputed from them.
            this.BoundingFrame = this.BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            for (int index = 0; index < this.ShapeData.Points.Count; index++)
            {
                // Point is a struct, so the changed copy must be written back. Removing and
                // reinserting at the same index does that and keeps the order.
                Point currentPoint = this.ShapeData.Points[index];
                currentPoint.X += deltaX;
                currentPoint.Y += deltaY;
                this.ShapeData.Points.RemoveAt(index);
                this.ShapeData.Points.Insert(index, currentPoint);
            }

            // Handles are rebuilt at the moved positions on next access, even when refreshDrawing
            // is false.
            this.trackerRectangles = null;
            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Updates the tracker position.
        /// </summary>
        /// <param name="trackerIndex">Index of the tracker.</param>
        /// <param name="point">The point where tracker is to be updated.</param>
        /// <param name="refreshDrawing">if set to <c>true</c> [refresh drawing].</param>
        /// <returns>The geometry after update tracker position.</returns>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            Geometry geometry = null;
            // Returns null for index -1, when there are no trackers, or for an index past the last
            // tracker. Reading TrackerRectangles here also rebuilds the cache if it was cleared.
            if (trackerIndex == -1 || this.TrackerRectangles.Count == 0 || trackerIndex >= this.TrackerRectangles.Count)
            {
                return geometry;
            }

            Point oldPoint = this.ShapeData.Points[trackerIndex];
            this.ShapeData.Points.RemoveAt(trackerIndex);
            this.ShapeData.Points.Insert(trackerIndex, point);
            // The geometry is taken while the new point is in place, so it shows the dragged
            // position in both branches.
            geometry = this.GetShapeGeometry();
            if (refreshDrawing)
            {
                this.UpdateTracker(trackerIndex, point.X, point.Y, TrackerWidth, FloorPlanUtilities.AreaTrackerFillBrush);
                this.RefreshDrawing();
            }
            else
            {
                // Without refresh the call is only a preview. The old point is put back, so the
                // returned geometry shows the drag while ShapeData and the trackers stay
                // unchanged.
                this.ShapeData.Points.RemoveAt(trackerIndex);
                this.ShapeData.Points.Insert(trackerIndex, oldPoint);
            }

            return geometry;
        }

        /// <summary>
        /// When overridden, determines if there is full containment hit test result. If actual shape point falls inside hittest geometry.
        /// </summary>
        /// <param name="hitTestParameters">The hit test parameters.</param>
        /// <returns>
        /// True if there is full containment hit test result. If actual shape point falls inside hittest geometry.
        /// </returns>
        protected override bool CheckForHitTestParametersForFullContainment(GeometryHitTestParameters hitTestParameters)
        {
            bool isFullContainment = true;
            // Full containment needs every vertex inside the hit geometry's fill. Edges between
            // vertices are not tested, and with no points the result is true.
            if (this.ShapeData.Points.Any(point => !hitTestParameters.HitGeometry.FillContains(point)))
            {
                isFullContainment = false;
            }

            return isFullContainment;
        }

        /// <summary>
        /// Updates the ShapeData with new values.
        /// </summary>
        /// <param name="newShapeData">New ShapeData.</param>
        internal override void UpdateShapeData(PointData newShapeData)
        {
            // The new data replaces the points, so cached handles would sit at old positions;
            // clearing them forces a rebuild.
            base.UpdateShapeData(newShapeData);

            // In order to recreate tracker (Tracker Position points are newly updated using UIObjectController, so need to clear previous tacker objects before, drawing again, set discard old ones)
            this.trackerRectangles = null;
        }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <returns>Bounds for PolyLine</returns>
        protected override RectangleData GetBoundsInternal()
        {
            // Starts from an inverted rectangle so the first point sets all four edges. If the
            // layer is not On, or there are no points, it comes back still inverted (Left
            // MaxValue, Right MinValue) instead of empty.
            RectangleData rect = new RectangleData();
            rect.Top = Double.MaxValue;
            rect.Bottom = Double.MinValue;
            rect.Left = Double.MaxValue;
            rect.Right = Double.MinValue;
            DrawingCanvas canvas = this.GetParentDrawingCanvas();
            // Without a parent canvas, the layer state is looked up for the floor-plan controller
            // type.
            LayerControlerType canvasType = (canvas == null) ? LayerControlerType.FloorPlan : canvas.DrawingLayerController.ControllerType;
            if (Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvasType, this.LayerType).LayerState == DomainObjects.FloorPlan.LayerState.On)
            {
                // Example: points (2,5) and (8,1) give Left 2, Right 8, Top 1, Bottom 5; Top is
                // the smallest Y.
                foreach (Point point in this.ShapeData.Points)
                {
                    if (point.Y > rect.Bottom)
                    {
                        rect.Bottom = point.Y;
                    }

                    if (point.Y < rect.Top)
                    {
                        rect.Top = point.Y;
                    }

                    if (point.X < rect.Left)
                    {
                        rect.Left = point.X;
                    }

                    if (point.X > rect.Right)
                    {
                        rect.Right = point.X;
                    }
                }
            }

            return rect;
        }
        #endregion
        #region IDisplayableWithoutCommit Membres
        /// <summary>
        /// Gets or sets a value indicating whether this instance is commited.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is commited; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool IsCommited { get; private set; }

        /// <summary>
        /// Commits this instance.
        /// </summary>
        public virtual void Commit()
        {
            // Only sets the flag. Polygon.IsIntersectingWith reads it to decide between testing
            // the newest edge and the whole shape.
            IsCommited = true;
        }

        /// <summary>
        /// Uncommits this instance.
        /// </summary>
        public void Uncommit()
        {
            IsCommited = false;
        }
        #endregion
    }
}
