/*
 * Draws an area outline as a rectangle with four corner trackers filled with the area tracker
 * brush. Selection and highlight both show as a dashed border in the configured selection colour.
 * The tracker list is rebuilt lazily from DrawingRectangle and reused until it is marked stale.
 * Both dashed borders share one dash pattern built from DashWidth and DashOffset.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Inherits from Rectangle class. Responsible to draw the Area.
    /// </summary>
    public class AreaRectangle : Rectangle
    {
        public AreaRectangle(RectangleData shapeData)
            : base(shapeData)
        {
            // Only this constructor takes the border width from the area configuration; the other
            // constructors leave LineWidth as it is.
            shapeData.LineWidth = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderWidth;
        }
       
        public AreaRectangle(double left, double top, double right, double bottom)
            : base(left, top, right, bottom)
        {
        }

        public AreaRectangle()
        { }

        /// <summary>
        /// Returns the trackers associated with this particular shape.
        /// </summary>
        public override List<Tracker> TrackerRectangles
        {
            get
            {
                // The list is rebuilt when it is missing, when the shape is invalid, or after
                // trackerUpdated has been cleared. Corners are added clockwise from top-left, so
                // tracker index 0 is the top-left corner and index 2 the bottom-right.
                if (trackerRectangles == null || !isValid || !trackerUpdated)
                {
                    trackerRectangles = new List<Tracker>();

                    trackerRectangles.Add(new Tracker(DrawingRectangle.Left, DrawingRectangle.Top, TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush });
                    trackerRectangles.Add(new Tracker(DrawingRectangle.Right, DrawingRectangle.Top, TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush });
                    trackerRectangles.Add(new Tracker(DrawingRectangle.Right, DrawingRectangle.Bottom, TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush });
                    trackerRectangles.Add(new Tracker(DrawingRectangle.Left, DrawingRectangle.Bottom, TrackerWidth, TrackerStyle.Full) { FillBrush = FloorPlanUtilities.AreaTrackerFillBrush });

                    trackerUpdated = true;
                }

                return trackerRectangles;
            }
        }

        private DashStyle GetDashStyle()
        {
            // WPF reads the entries as alternating dash and gap lengths in multiples of the pen
            // width, so DashWidth 4 and DashOffset 2 with LineWidth 1.5 give 6-unit dashes and
            // 3-unit gaps.
            return new DashStyle(new List<double>() { DashWidth, DashOffset }, 0d);
        }
        #region Class Member function overriding
        /// <summary>
        /// Draws the trackers on the drawing context.
        /// </summary>
        /// <param name="drawingContext"></param>
        internal override void DrawTracker(DrawingContext drawingContext)
        {
            var shapePen = new Pen(new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.SelectionBorderColor), LineWidth);
            shapePen.DashStyle = GetDashStyle();
            // The dashed border is drawn before the base call, so anything the base draws lands on
            // top of it.
            drawingContext.DrawRectangle(null, shapePen, DrawingRectangle);

            base.DrawTracker(drawingContext);
        }

        protected override void DrawHighligting(DrawingContext drawingContext)
        {
            Pen shapePen = new Pen(new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.SelectionBorderColor), LineWidth);
            shapePen.DashStyle = GetDashStyle();
            drawingContext.DrawRectangle(null, shapePen, DrawingRectangle);

            base.DrawHighligting(drawingContext);
        }

        public override Point GetOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint)
        {
            // The centre of the area rectangle is the reference, e.g. left 0, right 10, top 0,
            // bottom 20 give (5, 10).
            var geomCenterPoint = new Point((ShapeData.Left + ShapeData.Right) / 2, (ShapeData.Bottom + ShapeData.Top) / 2);
            return CalculateOptimizedPointWithoutOverlapping(geometry, referencePoint, geomCenterPoint);
        }
        #endregion
    }
}
