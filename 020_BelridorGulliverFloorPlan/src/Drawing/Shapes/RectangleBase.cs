/*
 * Keeps a rectangle as four raw edges in its RectangleData, which may be entered in any order, and
 * derives from them a normalised Rect that the centroid, geometry, handles and bounds all read.
 * Every edge setter clears isValid, so the next read of DrawingRectangle rebuilds the cached Rect
 * and clears trackerUpdated, which in turn makes TrackerRectangles rebuild its four corner
 * handles. Dragging a handle writes the matching raw edges, moving shifts all four edges, and
 * committing swaps inverted edge pairs so raw and normalised values agree. Bounds are reported
 * only when the shape's layer is active or is a reference text or EDU callout layer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Provides a abstract base implementation of a rectangle with Base type as RectangleData
    /// Method for Point and position details are implemented
    /// </summary>
    public abstract class RectangleBase : Shape<RectangleData>
    {
        #region Member Variables

        /// <summary>
        /// container for tracker Rectangles
        /// </summary>
        protected List<Tracker> trackerRectangles;

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        protected bool isValid = false;

        /// <summary>
        /// Set once TrackerRectangles has built handles from the current DrawingRectangle;
        /// DrawingRectangle clears it on every recomputation so handles built from an older Rect
        /// are rebuilt.
        /// </summary>
        protected bool trackerUpdated = false;

        /// <summary>
        /// Cached normalized drawing rectangle.
        /// </summary>
        private Rect drawingRectangle;

        /// <summary>
        /// Radius property for corner of rectangle
        /// </summary>
        private CornerRadius cornerRadius = new CornerRadius(0);

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleBase"/> class.
        /// </summary>
        /// <param name="shapeData">The shape data.</param>
        protected RectangleBase(RectangleData shapeData)
            : base(shapeData)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleBase"/> class.
        /// </summary>
        protected RectangleBase()
            : this(new RectangleData())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleBase"/> class.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="right">The right.</param>
        /// <param name="bottom">The bottom.</param>
        public RectangleBase(double left, double top, double right, double bottom)
            : this(new RectangleData { Left = left, Top = top, Right = right, Bottom = bottom })
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the drawing rectangle.
        /// </summary>
        /// <value>
        /// The drawing rectangle.
        /// </value>
        public Rect DrawingRectangle
        {
            // Recomputes only when an edge setter or UpdateShapeData has cleared isValid;
            // otherwise the cached Rect is returned unchanged.
            get
            {
                //need to compute/validate the drawing rectangle for
                //situations where the user inputs left/top/right/bottom
                //in a non-standard fashion
                if (!this.isValid)
                {
                    double rectLeft;
                    double width;
                    // The smaller edge becomes the origin and the difference the size, so the Rect
                    // never has a negative width; e.g. Left 50, Right 10 gives X 10 and width 40.
                    if (this.Left > this.Right)
                    {
                        //right to left
                        rectLeft = Right;
                        width = Left - Right;
                    }
                    else
                    {
                        //left to right
                        rectLeft = Left;
                        width = Right - Left;
                    }
                    
                    double rectTop;
                    double height;
                    // Same normalisation vertically; equal Top and Bottom, e.g. 30 and 30, give a
                    // zero-height Rect rather than an error.
                    if (this.Top > this.Bottom)
                    {
                        //bottom to top
                        rectTop = this.Bottom;
                        height = Top - Bottom;
                    }
                    else
                    {
                        //top to bottom
                        rectTop = this.Top;
                        height = Bottom - Top;
                    }

                    this.drawingRectangle = new Rect(rectLeft, rectTop, width, height);
                    this.isValid = true;
                    // Handles were built from the previous Rect, so they must be rebuilt on their
                    // next access.
                    this.trackerUpdated = false;
                }

                return this.drawingRectangle;
            }
        }

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>The top.</value>
        public double Top
        {
            get
            {
                return this.ShapeData.Top;
            }

            set
            {
                this.ShapeData.Top = value;
                // Only invalidates the cache; nothing is normalised here, so Top may exceed Bottom
                // until DrawingRectangle is read or the shape is committed.
                this.isValid = false;
                OnPropertyChanged("Top");
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>The left.</value>
        public double Left
        {
            get
            {
                return this.ShapeData.Left;
            }

            set
            {
                this.ShapeData.Left = value;
                this.isValid = false;
                OnPropertyChanged("Left");
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets the right.
        /// </summary>
        /// <value>The right.</value>
        public double Right
        {
            get
            {
                return this.ShapeData.Right;
            }

            set
            {
                this.ShapeData.Right = value;
                this.isValid = false;
                OnPropertyChanged("Right");
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets the bottom.
        /// </summary>
        /// <value>The bottom.</value>
        public double Bottom
        {
            get
            {
                return this.ShapeData.Bottom;
            }

            set
            {
                this.ShapeData.Bottom = value;
                this.isValid = false;
                OnPropertyChanged("Bottom");
                OnPropertyChanged("Position");
            }
        }


        /// <summary>
        /// Gets a rectangle centered at the corner/edge point, 
        /// used to hit test/move corner/edge points.
        /// </summary>
        /// <value>The trackers.</value>
        public override List<Tracker> TrackerRectangles
        {
            get
            {
                // Rebuilds when no list exists, when an edge changed, or when DrawingRectangle was
                // recomputed after the last build; the order of the four Add calls fixes the
                // indices 0 to 3 that UpdateTrackerInternal and GetTrackerPoint rely on.
                if (this.trackerRectangles == null || !this.isValid || !this.trackerUpdated)
                {
                    this.trackerRectangles = new List<Tracker>();

                    // Left, Top
                    this.trackerRectangles.Add(new Tracker(this.DrawingRectangle.Left, this.DrawingRectangle.Top,
                                                           TrackerWidth, TrackerStyle.TopLeftJoin));

                    // Right, Top
                    this.trackerRectangles.Add(new Tracker(this.DrawingRectangle.Right, this.DrawingRectangle.Top,
                                                           TrackerWidth, TrackerStyle.TopRightJoin));

                    // Right, Bottom
                    this.trackerRectangles.Add(new Tracker(this.DrawingRectangle.Right, this.DrawingRectangle.Bottom,
                                                           TrackerWidth, TrackerStyle.BottomRightJoin));

                    // Left, Bottom
                    this.trackerRectangles.Add(new Tracker(this.DrawingRectangle.Left, this.DrawingRectangle.Bottom,
                                                           TrackerWidth, TrackerStyle.BottomLeftJoin));
                    this.trackerUpdated = true;
                }

                return this.trackerRectangles;
            }
        }

        /// <summary>
        /// Gets or sets the Corner Radius     
        /// </summary>
        public CornerRadius CornerRadius
        {
            get
            {
                return this.cornerRadius;
            }
            // Changing the radius raises a notification but leaves the cached Rect and handles
            // alone, and GetShapeGeometry here does not use it.
            set
            {
                this.cornerRadius = value;
                OnPropertyChanged("CornerRadius");
            }
        }
        #endregion

        #region Protected/private methods
        /// <summary>
        /// Gets the centroid internal.
        /// </summary>
        /// <returns></returns>
        protected override Point GetCentroidInternal()
        {
            // Midpoint of the normalised Rect, so inverted edges give the same centre; e.g. Left
            // 10 and Width 40 give X 30.
            double centerX = this.DrawingRectangle.Left + this.DrawingRectangle.Width / 2;
            double centerY = this.DrawingRectangle.Top + this.DrawingRectangle.Height / 2;
            return new Point(centerX, centerY);
        }

        /// <summary>
        /// True only when all four corner radii are exactly equal as doubles.
        /// </summary>
        protected bool IsUniformRadius(CornerRadius cornerRadius)
        {
            return cornerRadius.TopLeft == cornerRadius.TopRight
                     && cornerRadius.TopRight == cornerRadius.BottomRight
                     && cornerRadius.BottomRight == cornerRadius.BottomLeft;

        }
        #endregion

        #region Overriden/public methods

        /// <summary>
        /// Get the shapegeometry
        /// </summary>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Ignores geometryType and always returns the plain normalised Rect, without any
            // corner radius.
            return new RectangleGeometry(this.DrawingRectangle);
        }


        /// <summary>
        /// Moves this instance.
        /// </summary>
        /// <param name="deltaX">The delta X.</param>
        /// <param name="deltaY">The delta Y.</param>
        /// <param name="refreshDrawing"></param>
        protected override void MoveInternal(double deltaX, double deltaY, bool refreshDrawing)
        {
            // The bounding frame is shifted by the same delta as the edges so both stay in step.
            this.BoundingFrame = RectExtensionMethods.GetUpdatedRectWithOffset(this.BoundingFrame, deltaX, deltaY);
            // The four edge setters run while SuppressEvent is true; once it is cleared each edge
            // name and Position are raised explicitly, after all four edges already hold their new
            // values.
            this.SuppressEvent = true;
            this.Left += deltaX;
            this.Right += deltaX;
            this.Top += deltaY;
            this.Bottom += deltaY;
            // Dropping the list forces TrackerRectangles to rebuild the handles at the moved
            // corners.
            this.trackerRectangles = null;
            this.SuppressEvent = false;
            this.OnPropertyChanged("Top");
            this.OnPropertyChanged("Left");
            this.OnPropertyChanged("Right");
            this.OnPropertyChanged("Bottom");
            this.OnPropertyChanged("Position");
            // With false the edges and frame are updated but no redraw is requested here.
            if (refreshDrawing)
            {
                RefreshDrawing();
            }
        }

        /// <summary>
        /// Updates the position.
        /// </summary>
        /// <param name="point">The point.</param>
        public override void UpdatePosition(Point point)
        {
            // Drags the shape out from its fixed Left/Top corner: the point becomes Right/Bottom
            // even when it lies above or left of that corner, which DrawingRectangle normalises
            // for display and CommitInternal later swaps.
            this.trackerRectangles = null;
            this.Right = point.X;
            this.Bottom = point.Y;

            RefreshDrawing();
        }

        /// <summary>
        /// Commits the internal.
        /// </summary>
        /// <param name="revertLastPoint">if set to <c>true</c> [revert last point].</param>
        /// <param name="normalizeShapeOnly"></param>
        /// <returns></returns>
        protected override bool CommitInternal(bool revertLastPoint, bool normalizeShapeOnly)
        {
            double temp = 0;
            // Swaps inverted edges so the raw data matches DrawingRectangle; e.g. Left 50, Right
            // 10 becomes Left 10, Right 50, and each assignment clears isValid through the
            // setters.
            if (this.Left > this.Right)
            {
                temp = this.Left;
                this.Left = this.Right;
                this.Right = temp;
            }

            if (this.Top > this.Bottom)
            {
                temp = this.Top;
                this.Top = this.Bottom;
                this.Bottom = temp;
            }
            // With normalizeShapeOnly the edges are fixed up but the base commit is skipped;
            // either way the method reports success.
            if (!normalizeShapeOnly)
            {
                base.CommitInternal(revertLastPoint, normalizeShapeOnly);
            }
            return true;
        }

        /// <summary>
        /// Updates the tracker position.
        /// </summary>
        /// <param name="trackerIndex">Index of the tracker.</param>
        /// <param name="point">The point.</param>
        /// <param name="refreshDrawing">The refresh drawing.</param>
        /// <returns></returns>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            Geometry geometry = null;

            // Rejects -1 and an empty handle list; reading TrackerRectangles here also rebuilds
            // stale handles.
            if (trackerIndex == -1 || this.TrackerRectangles.Count == 0 || trackerIndex > this.TrackerRectangles.Count)
            {
                return geometry;
            }
            // The raw corner is saved first so that a preview can be undone afterwards.
            Point oldPoint = GetTrackerPoint(trackerIndex);
            UpdateTrackerInternal(trackerIndex, point);
            // Built while the edges hold the new point, so the geometry shows the shape as
            // dragged.
            geometry = this.GetShapeGeometry();
            // With refreshDrawing the new edges stay and the handles are rebuilt; without it the
            // old corner is written back, so the geometry is only a preview. E.g. tracker 2 at
            // (100,80) dragged to (120,90) without refresh: Right 120 and Bottom 90 for the
            // geometry, then Right 100 and Bottom 80 again.
            if (refreshDrawing)
            {
                trackerRectangles = null;
                RefreshDrawing();
            }
            else
            {
                UpdateTrackerInternal(trackerIndex, oldPoint);
            }
            return geometry;
        }

        /// <summary>
        /// Values match the order in which TrackerRectangles adds its corners.
        /// </summary>
        private enum TrackerIndex
        {
            TopLeft = 0,
            RightTop = 1,
            RightBottom = 2,
            LeftBottom = 3
        }

        /// <summary>
        /// Updates the tracker internal.
        /// </summary>
        /// <param name="trackerIndex">Index of the tracker.</param>
        /// <param name="point">The point.</param>
        private void UpdateTrackerInternal(int trackerIndex, Point point)
        {
            // Writes the raw edges this handle controls; they coincide with the drawn corner only
            // while the edges are not inverted. An index outside 0 to 3 matches no case and
            // changes nothing.
            switch ((TrackerIndex)trackerIndex)
            {
                case TrackerIndex.TopLeft:
                    // Top Left Point
                    this.Left = point.X;
                    this.Top = point.Y;
                    break;
                case TrackerIndex.RightTop:
                    // Right-Top tracker
                    this.Right = point.X;
                    this.Top = point.Y;
                    break;

                case TrackerIndex.RightBottom:
                    // Right-Bottom tracker
                    this.Right = point.X;
                    this.Bottom = point.Y;
                    break;

                case TrackerIndex.LeftBottom:
                    // Left-Bottom tracker
                    this.Left = point.X;
                    this.Bottom = point.Y;
                    break;
            }
        }

        private Point GetTrackerPoint(int trackerIndex)
        {
            double X = 0, Y = 0;
            // Reads the same raw edges that UpdateTrackerInternal writes, so writing this point
            // back restores exactly what was overwritten; an index outside 0 to 3 yields (0,0).
            switch ((TrackerIndex)trackerIndex)
            {
                case TrackerIndex.TopLeft:
                    // Top Left Point
                    X = this.Left;
                    Y = this.Top;
                    break;
                case TrackerIndex.RightTop:
                    // Right-Top tracker
                    X = this.Right;
                    Y = this.Top;
                    break;

                case TrackerIndex.RightBottom:
                    // Right-Bottom tracker
                    X = this.Right;
                    Y = this.Bottom;
                    break;

                case TrackerIndex.LeftBottom:
                    // Left-Bottom tracker
                    X = this.Left;
                    Y = this.Bottom;
                    break;
            }
            return new Point(X, Y);
        }

        /// <summary>
        /// Updates the shape data.
        /// </summary>
        /// <param name="newShapeData">The new shape data.</param>
        internal override void UpdateShapeData(RectangleData newShapeData)
        {
            base.UpdateShapeData(newShapeData);
            // Clears the cached Rect so the next read normalises the replaced edges.
            this.isValid = false;
        }

        /// <summary>
        /// Gets the bounds internal.
        /// </summary>
        /// <returns></returns>
        protected override RectangleData GetBoundsInternal()
        {
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            // With no parent canvas the floor-plan controller's layer info is used.
            LayerControlerType layerController = (drawingCanvas == null) ? LayerControlerType.FloorPlan : drawingCanvas.DrawingLayerController.ControllerType;
            var layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(layerController, LayerType, null);
            var layerState = layerInfo.LayerState;
            // Real bounds are reported for a layer that is On, and always for reference-text and EDU
            // callout layers whatever their state.
            if (layerState == LayerState.On || LayerType.IsLayerForReferenceText() || LayerType.IsLayerForEDUCallout())
            {
                // Built from the normalised Rect, so inverted raw edges still yield ordered
                // bounds.
                return new RectangleData(DrawingRectangle.Top, DrawingRectangle.Left, DrawingRectangle.Right, DrawingRectangle.Bottom);
            }
            else
            {
                // The first two arguments are Double.MaxValue and the last two Double.MinValue, so
                // a minimum over the first pair or a maximum over the last pair against any real
                // bounds returns those other bounds' values.
                return new RectangleData(Double.MaxValue, Double.MaxValue, Double.MinValue, Double.MinValue);
            }
        }
        #endregion

    }
}
