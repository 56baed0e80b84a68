/*
 * Holds everything needed to draw one riser connection line. It copies the route points and takes
 * the line colour, width and CAD layer from the riser style factory according to the connection
 * type. It also records whether an annotation should be drawn with the line.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Reference data to render Connection line for riser diagram
    /// </summary>
    public class RiserConnectionData : IRiserConnectionData
    {
        protected IList<Point> points;
        public System.Windows.Media.Color LineColor { get; private set; }

        public double LineWidth { get; private set; }

        public IEnumerable<Point> Points
        {
            get
            {
                return this.points;
            }
        }

		public string LayerName { get; private set; }

		public ConnectionType ConnectionType { get; private set; }

        public bool ShowAnnotation { get; private set; }

        public RiserConnectionData(IEnumerable<Point> connectionPoints, ConnectionType connectionType, bool showAnnotation)
        {
            // The points are copied into a new list, so later changes to the caller's sequence do
            // not move the line.
            this.points = new List<Point>(connectionPoints);
            // The colour and width come from the style for this connection type, so all lines of
            // one type look the same.
            IShapeData shapeStyle = RiserStyleFactory.GetConnectionShapeStyle(connectionType);
            this.LineColor = shapeStyle.BorderColor;
            this.LineWidth = shapeStyle.LineWidth;
			this.LayerName = RiserStyleFactory.GetLayerName(connectionType);
			this.ConnectionType = connectionType;
            this.ShowAnnotation = showAnnotation;

        }
    }
}
