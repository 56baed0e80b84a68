/*
 * A straight connector from Start to End that carries an ordered list of splitters, spaced evenly
 * along its length. Every geometry change (moving, endpoint updates, adding or removing splitters)
 * recomputes the splitter positions and sort orders and drops the cached tracker list. Drawing
 * splits the line into segments between consecutive visible points, so hiding an endpoint or a
 * splitter removes the segments that touch it. Endpoints follow connected shapes through
 * OnEndPointUpdate, which rotates source connection points of selectable child shapes by their
 * parent group's rotation.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Represents a straight line segment on a floorplan.
    /// </summary>
    public class Line : Shape<LineData>, IConnectorShape
    {
        /// <summary>
        /// Cached trackers; null means they are rebuilt from the current endpoints on the next
        /// read.
        /// </summary>
        private List<Tracker> trackerRectangles;
        private LineTrackerStyle lineTrackerStyle = LineTrackerStyle.Middle;
        readonly Brush trackerFillBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.ColorName.FillColor);

        /// <summary>
        /// Extra width added to the transparent stroke that Draw lays under the visible line.
        /// </summary>
        private int lineBuffer = 4;
        #region Private Data Members

        /// <summary>
        /// List order is order along the line from Start to End, and each splitter's SortOrder
        /// mirrors its index.
        /// </summary>
        private List<ISplitter> splitters = [];

        #endregion

        #region Constructors

        /// <summary>
        /// INitializes a new instance of the <see cref="Line" /> class.
        /// </summary>
        /// <param name="shapeData">The Drawing Data <see cref="LineData"/></param>
        public Line(LineData shapeData) : base(shapeData)
        {

        }
        /// <summary>
        /// INitializes a new instance of the <see cref="Line" /> class.
        /// </summary>
        public Line() : this(new LineData()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Line" /> class.
        /// </summary>
        /// <param name="lineStart">The line's starting point.</param>
        /// <param name="lineEnd">The line's ending point.</param>
        public Line(System.Windows.Point lineStart, System.Windows.Point lineEnd) : this(new LineData() { Start = lineStart, End = lineEnd })
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the tracker rectangles of the shape
        /// </summary>
        public override System.Collections.Generic.List<Tracker> TrackerRectangles
        {
            get
            {
                // With the Middle style there is a single tracker at the midpoint, for example (5,
                // 2) for a line from (0, 0) to (10, 4); any other style gives an empty list.
                if (this.trackerRectangles == null)
                {
                    this.trackerRectangles = [];
                    if (lineTrackerStyle == LineTrackerStyle.Middle)
                    {
                        System.Windows.Point middlePoint = new System.Windows.Point((this.Start.X + this.End.X) / 2, (this.Start.Y + this.End.Y) / 2);
                        var middleTracker = new Tracker(middlePoint.X, middlePoint.Y, TrackerWidth, TrackerStyle.Full)
                        {
                            FillBrush = trackerFillBrush
                        };
                        this.trackerRectangles.Add(middleTracker);
                    }
                }

                return this.trackerRectangles;
            }
        }
        /// <summary>
        /// Gets or sets the value of the start point.
        /// </summary>
        /// <value>The Start point.</value>
        public System.Windows.Point Start
        {
            get { return ShapeData.Start; }
            // Setting only writes ShapeData; splitter positions and trackers are refreshed by the
            // calling methods.
            set { ShapeData.Start = value; }
        }
        /// <summary>
        /// Gets or sets the value of the end point.
        /// </summary>
        /// <value>The End point.</value>
        public System.Windows.Point End
        {
            get { return ShapeData.End; }
            set { ShapeData.End = value; }
        }

        /// <summary>
        /// Gets the length of the line.
        /// </summary>
        public double Length
        {
            get
            {
                double dx = this.End.X - this.Start.X;
                double dy = this.End.Y - this.Start.Y;

                // Euclidean length, for example 5 for a line from (0, 0) to (3, 4).
                return Math.Sqrt(dx * dx + dy * dy);
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the shape is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                if (this.IsSelected != value)
                {
                    base.IsSelected = value;
                    // Selection is passed on to every splitter, and only when it actually changes.
                    splitters.ForEach((splitter) => { splitter.IsSelected = value; });
                }
            }
        }

        /// <summary>
        /// When no delegate is set, the endpoints and splitters count as visible.
        /// </summary>
        public IsEndPointVisible IsEndPointVisible { get; set; }

        public IsSplitterVisible IsSplitterVisible { get; set; }

        Geometry IDrawableShape.Clip
        {
            get { return base.Clip; }
            set { base.Clip = value; }
        }

        #endregion

        #region Public Methods

        public override void UpdatePosition(Point point)
        {
            // Only End follows the point; Start stays fixed.
            trackerRectangles = null;
            End = point;
            UpdateSplitterCentroids();
            this.RefreshDrawing();
        }
        public override System.Windows.Media.Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            return new LineGeometry(this.Start, this.End);
        }
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            // A transparent stroke 4 units wider than the line draws nothing visible but makes the
            // line easier to hit in WPF hit testing.
            drawingContext.DrawGeometry(Brushes.Transparent, new Pen(Brushes.Transparent, LineWidth + lineBuffer), GetShapeGeometry());
            // A hidden point turns into null and breaks both segments that touch it; for example,
            // with Start, a hidden S1, S2 and End, only the S2 to End segment is drawn.
            var firstPoint = (IsEndPointVisible?.Invoke(EndPointType.Source) ?? true) ? (System.Windows.Point?)this.Start : null;
            if (splitters.Any())
            {
                splitters.ForEach((splitter) =>
                {
                    var secondPoint = (IsSplitterVisible?.Invoke(splitter) ?? true) ? (Point?)splitter.GetCentroid() : null;
                    if (firstPoint.HasValue && secondPoint.HasValue)
                    {
                        drawingContext.DrawGeometry(fillBrush, BorderPen, new LineGeometry(firstPoint.Value, secondPoint.Value));
                    }
                    firstPoint = secondPoint;
                });
            }
            var lastPoint = (IsEndPointVisible?.Invoke(EndPointType.Destination) ?? true) ? (System.Windows.Point?)this.End : null;
            if (firstPoint.HasValue && lastPoint.HasValue)
            {
                drawingContext.DrawGeometry(fillBrush, BorderPen, new LineGeometry(firstPoint.Value, lastPoint.Value));
            }
        }
        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // The bounding frame is shifted by the same offset as both endpoints.
            this.BoundingFrame = this.BoundingFrame.GetUpdatedRectWithOffset(deltaX, deltaY);
            this.Start = new System.Windows.Point(this.Start.X + deltaX, this.Start.Y + deltaY);
            this.End = new System.Windows.Point(this.End.X + deltaX, this.End.Y + deltaY);
            UpdateSplitterCentroids();

            trackerRectangles = null;
            if (refreshDrawing)
            {
                this.RefreshDrawing();
            }
        }

        /// <summary>
        /// Updates the selected Tracker position
        /// </summary>
        /// <param name="trackerIndex">The Index of the Tracker being updated</param>
        /// <param name="point">The position the Tracker's centroid is to be updated to.</param>
        /// <param name="refreshDrawing">true if shapes needs to be redrawn after updation, else false</param>
        /// <returns>The new geometry after the tracker is updated</returns>
        public override System.Windows.Media.Geometry UpdateTrackerPosition(int trackerIndex, System.Windows.Point point, bool refreshDrawing)
        {
            // Only drops the tracker cache and returns the current geometry built from Start and
            // End.
            trackerRectangles = null;
            return GetShapeGeometry();
        }

        protected override System.Windows.Point GetCentroidInternal()
        {
            return new System.Windows.Point((this.Start.X + this.End.X) / 2, (this.Start.Y + this.End.Y) / 2);
        }

        protected override RectangleData GetBoundsInternal()
        {
            var rect = new RectangleData();

            // Axis-aligned bounds taken from the min and max of the two endpoints.
            rect.Top = Math.Min(this.Start.Y, this.End.Y);
            rect.Bottom = Math.Max(this.Start.Y, this.End.Y);

            rect.Left = Math.Min(this.Start.X, this.End.X);
            rect.Right = Math.Max(this.Start.X, this.End.X);

            return rect;
        }
        #endregion

        #region Private/protected methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the list is cleared here; the splitter objects themselves are not disposed
                // by this method.
                splitters.Clear();
            }
            base.Dispose(disposing);
        }

        public void OnEndPointUpdate(EndPointType endPointType, IDrawableShape endPointSource, ShapePointTypes shapePointType)
        {
            if (endPointType == EndPointType.Source && endPointSource != null)
            {
                var point = endPointSource.GetShapePointFor(shapePointType);

                // A connection point on a selectable child is rotated around its parent's point by
                // the group angle, which is 0 unless the parent is a GraphicalSwitchLegGroup.
                if (shapePointType == ShapePointTypes.Connection &&
                    endPointSource.SupportedFeatureType.HasFlag(SupportedFeatureType.SelectableChild) && endPointSource.GetParentDrawingCanvas() != null)
                {
                    var parentgraphicalItem = endPointSource.ParentGraphicalItem;
                    var parentPoint = endPointSource.GetParentDrawingCanvas().GetShape<IDrawableShape>(parentgraphicalItem).GetShapePointFor(shapePointType);
                    var rotationAngle = parentgraphicalItem is GraphicalSwitchLegGroup switchlegGrp ? switchlegGrp.DrawingData.RotationAngle : 0;
                    point = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(point, parentPoint, rotationAngle);
                }

                this.Start = point;
            }
            else if (endPointType == EndPointType.Destination && endPointSource != null)
            {
                // The destination takes the shape point as it is, without any rotation.
                this.End = endPointSource.GetShapePointFor(shapePointType);
            }
            // Splitters, trackers and drawing are refreshed even when the source is null and no
            // endpoint changed.
            UpdateSplitterCentroids();
            trackerRectangles = null;
            this.RefreshDrawing();
        }

        public bool CheckForFullContainment(GeometryHitTestParameters hitTestParameters)
        {
            // The line counts as contained only when both endpoints lie inside the hit geometry's
            // fill; splitter points are not tested.
            return hitTestParameters.HitGeometry.FillContains(this.ShapeData.Start) && hitTestParameters.HitGeometry.FillContains(this.ShapeData.End);
        }

        internal void UpdateDashWidth(double dashWidthToUpdate)
        {
            if (DashWidth != dashWidthToUpdate)
            {
                this.DashWidth = dashWidthToUpdate;
                // The offset is 1.25 times the width, so a width of 4 gives 5; nothing happens
                // when the width is unchanged.
                DashOffset = dashWidthToUpdate + (.25 * dashWidthToUpdate);
                RefreshDrawing();
            }
        }
        public void AddSplitter(ISplitter newSplitter, int insertLocation = -1)
        {
            // A negative or out-of-range index appends; for example, inserting at 1 into three
            // splitters makes the new one second.
            if (insertLocation < 0 || insertLocation >= splitters.Count)
            {
                splitters.Add(newSplitter);
            }
            else
            {
                splitters.Insert(insertLocation, newSplitter);
            }
            UpdateSplitterCentroids();
            OnPropertyChanged("SplittersCollectionChanged");
        }

        public void RemoveSplitter(ISplitter splitter)
        {
            if (splitters.Contains(splitter))
            {
                splitters.Remove(splitter);
                UpdateSplitterCentroids();
                OnPropertyChanged("SplittersCollectionChanged");
            }
        }

        /// <summary>
        /// Returns the list of splitters
        /// </summary>
        /// <returns>Returns the list of splitters</returns>
        public ReadOnlyCollection<T> GetSplitters<T>() where T : ISplitter
        {
            // A new filtered snapshot on each call; later additions are not reflected in it.
            return new ReadOnlyCollection<T>(splitters.OfType<T>().ToList());
        }

        private void UpdateSplitterCentroids()
        {
            foreach (var splitter in splitters)
            {
                // SortOrder is set to the list index before positions are assigned.
                splitter.SortOrder = splitters.IndexOf(splitter);
            }

            var centroids = Split();
            if (centroids.Any())
            {
                // Split returns exactly one point per splitter, so points are paired with
                // splitters by position in the list.
                var i = 0;
                foreach (var splitter in splitters)
                {
                    splitter.UpdateCentroid(centroids.ElementAt(i));
                    i++;
                }
            }
        }

        public IEnumerable<Point> GetSplitterPoints()
        {
            return Split();
        }
        /// <summary>
        /// Returns the centroids of the splitters on the line
        /// </summary>
        /// <returns>Returns the centroids of the splitters on the line</returns>
        private IEnumerable<Point> Split()
        {
            List<Point> points = [];
            var pointsCount = splitters.Count;
            if (pointsCount > 0)
            {
                // The line is divided into n + 1 equal parts; for example, length 12 with 2
                // splitters gives points at distances 4 and 8 from Start. A zero-length line puts
                // every point at Start.
                var distance = Length / (pointsCount + 1);
                var currDistance = distance;
                while (points.Count != pointsCount)
                {
                    points.Add(DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(Start, End, currDistance, false));
                    currDistance = currDistance + distance;
                }
            }
            return points;
        }
        #endregion
    }
}
