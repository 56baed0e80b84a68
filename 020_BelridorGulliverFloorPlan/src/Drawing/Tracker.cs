/*
 * Builds small square selection handles centred on a point. Each one stores its square bounds and
 * the geometry a parent canvas draws. A handle's geometry is either a full rectangle or an open
 * L-shaped path along two edges meeting at one corner. The bounds are fixed at construction. Hit
 * testing checks a point against these bounds, optionally after applying the owning shape's
 * transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Tracker is an entity which is drawn based on some domain objects to provide visual cues.
    /// It contains the bounding rectangle and the geometry which is used to physically draw that object.
    /// The actual drawing is done by its parent object DrawingCanvas.
    /// </summary>
    public class Tracker
    {
        /// <summary>
        /// Always square, because both constructors build it with the same width for both sides.
        /// </summary>
        private Rect rectangle;
        private Geometry trackerGeometry;

        internal Tracker()
        {
            rectangle = new Rect();
        }

        /// <summary>
        /// Centres a width-by-width square on the given point and takes the border colour from the
        /// tracker shape configuration. For example, x 10, y 20 and width 6 give Rect(7, 17, 6, 6).
        /// </summary>
        internal Tracker(double xCoordinate, double yCoordinate, double width, TrackerStyle style = TrackerStyle.Full) : this()
        {
            double halfWidth = width / 2;
            this.BorderBrush = new SolidColorBrush(Singleton<FloorPlanShapeConfigurationManager>.Instance.TrackerShapeConfiguration.Border.BorderColor);
            this.rectangle = new Rect(xCoordinate - halfWidth, yCoordinate - halfWidth, width, width);
            trackerGeometry = InitializeGeometry(style, rectangle);
        }

        /// <summary>
        /// Same square placement as the other overload, but the caller supplies the border brush
        /// instead of the configuration.
        /// </summary>
        internal Tracker(double xCoordinate, double yCoordinate, double width, Brush trackerBorderBrush, TrackerStyle style = TrackerStyle.Full) : this()
        {
            double halfWidth = width / 2;
            this.BorderBrush = trackerBorderBrush;           
            this.rectangle = new Rect(xCoordinate - halfWidth, yCoordinate - halfWidth, width, width);
            trackerGeometry = InitializeGeometry(style, rectangle);
        }

        /// <summary>
        /// Provide access to draw the tracker in parent.
        /// </summary>
        public Geometry TrackerGeometry
        {
            get { return trackerGeometry; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Brush FillBrush { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Returns the point used to display the tracker.
        /// </summary>
        public Point GetTrackerPoint()
        {
            // Uses Width for both axes; this is correct only because the rectangle is square. For
            // Rect(7, 17, 6, 6) it returns (10, 20).
            double xCoordinate = rectangle.Left + rectangle.Width / 2;
            double yCoordinate = rectangle.Top + rectangle.Width / 2;
            return new Point(xCoordinate, yCoordinate);
        }

        internal bool Contains(Point point, Transform shapeTransform = null)
        {
            if (shapeTransform == null)
            {
                return rectangle.Contains(point);
            }
            else
            {
                // Rect.Transform returns the axis-aligned bounds of the transformed square, so
                // under a rotation the hit area is larger than the drawn square.
                Rect actualRect = Rect.Transform(rectangle, shapeTransform.Value);
                return actualRect.Contains(point);
            }
        }

        /// <summary>
        /// Join styles draw only two edges that meet at the named corner. TopLeftJoin, for example,
        /// runs from the bottom-left up to the top-left and then across to the top-right. A style
        /// matching none of the branches yields a null geometry.
        /// </summary>
        private static Geometry InitializeGeometry(TrackerStyle style, Rect rectangle)
        {
            Geometry geometry = null;
            if (style == TrackerStyle.Full)
            {
                geometry = new RectangleGeometry(rectangle);
            }
            else if (style == TrackerStyle.TopLeftJoin)
            {
                geometry = CreatePathGeometry(rectangle.BottomLeft, rectangle.TopLeft, rectangle.TopRight);
            }
            else if (style == TrackerStyle.TopRightJoin)
            {
                geometry = CreatePathGeometry(rectangle.TopLeft, rectangle.TopRight, rectangle.BottomRight);
            }
            else if (style == TrackerStyle.BottomLeftJoin)
            {
                geometry = CreatePathGeometry(rectangle.TopLeft, rectangle.BottomLeft, rectangle.BottomRight);
            }
            else if (style == TrackerStyle.BottomRightJoin)
            {
                geometry = CreatePathGeometry(rectangle.BottomLeft, rectangle.BottomRight, rectangle.TopRight);
            }
            return geometry;
        }

        private static Geometry CreatePathGeometry(Point start, params Point[] segments)
        {
            List<PathSegment> pathSegments = new List<PathSegment>();
            foreach (var item in segments)
            {
                pathSegments.Add(new System.Windows.Media.LineSegment(item, true));
            }
           // The figure is left open (isClosed false), so only the listed segments are stroked and
           // the L shape does not close back to its start.
           return new PathGeometry(new List<PathFigure> { new PathFigure(start, pathSegments, false) });
        }

    }


}
