/*
 * Holds the layout geometry that a riser view node hands to its DXF view: bounds, margin,
 * insertion points for the symbol, annotation and text, and connection points. The grid variant
 * adds the row and column points that grid drawing uses to place its lines and headers.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDrawingData : IRiserDrawingData
    {
        private Point insertionPoint;
        public Point InsertionPoint
        {
            get => insertionPoint;
            set => insertionPoint = value;
        }

        /// <summary>
        /// Connection points for the view.
        /// </summary>
        public List<ConnectionPoint> ConnectionPoints { get; set; }

        public Rect Bounds { get; set; }
        public Thickness Margin { get; set; } = new Thickness();

        public Point AnnotationInsertionPoint { get; set; }
        public Point TextInsertionPoint { get; set; }

        public RiserDrawingData(Rect areaBounds)
        {
            Bounds = areaBounds;
            // The insertion point starts at the top-left of the bounds until layout moves it.
            InsertionPoint = areaBounds.TopLeft;
            ConnectionPoints = new List<ConnectionPoint>();
        }
    }
    /// <summary>
    /// Pairs a point with its end-point type; both are set once in the constructor.
    /// </summary>
    public class ConnectionPoint
    {
        public EndPointType PointType { get; private set; }
        public Point Point { get; private set; }

        public ConnectionPoint(EndPointType pointType, Point point)
        {
            PointType = pointType;
            Point = point;
        }
    }
    public class RiserGridDrawingData : RiserDrawingData
    {
        //To store points of all the grid cells irrespective of whether an item is added or not
        public IList<Point> ColumnPoints { get; set; }
        /// <summary>
        /// The grid view skips row point 0 when drawing lines and floor names, and uses it only as
        /// the reference for placing riser names.
        /// </summary>
        public IList<Point> RowPoints { get; set; }

        public RiserGridDrawingData(Rect gridBound) : base(gridBound)
        {
            this.Bounds = gridBound;
            // Both lists start empty, and the grid drawing methods index into them, so layout must
            // fill them before drawing.
            this.ColumnPoints = new List<Point>();
            this.RowPoints = new List<Point>(); 
        }
    }

}
