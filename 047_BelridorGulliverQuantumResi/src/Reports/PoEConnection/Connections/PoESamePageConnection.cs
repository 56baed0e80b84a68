/*
 * Holds one matched input/output port pair and draws the line between them. CreateConnection asks
 * each port for its connection point and gets the routed segments from the shared line creator. It
 * wraps them in an open path figure starting at the output point, stroked with the configured
 * color and thickness. Disposing the connection disposes both ports.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    public class PoESamePageConnection : IDisposable
    {
        private bool disposedValue;

        public InPortConnectionDetail InPortConnection { get; private set; }

        public OutPortConnectionDetail OutPortConnection { get; private set; }

        public PoESamePageConnection(InPortConnectionDetail inPort, OutPortConnectionDetail outPort)
        {
            this.OutPortConnection = outPort;
            this.InPortConnection = inPort;
        }

        public Path CreateConnection()
        {
            ConnectionPointResult inputPoint = this.InPortConnection.GetConnectionPoint();
            ConnectionPointResult outPoint = this.OutPortConnection.GetConnectionPoint();

            // Routing uses only the output side's bounds and margin; the input side contributes
            // just its point.
            var pathSegments = Singleton<PoEPageConnectionLineCreater>.Instance.CreatePathSegments(inputPoint.ConnectionPoint, outPoint.ConnectionPoint, outPoint.Bounds, outPoint.Margin);

            return this.CreateConnection(inputPoint.ConnectionPoint, outPoint.ConnectionPoint, pathSegments);
        }

        private Path CreateConnection(System.Windows.Point inputPoint, System.Windows.Point outPoint, List<PathSegment> pathSegments)
        {
            // The figure starts at outPoint because the line creator's segments begin on the
            // output side. Passing false leaves the figure open, so no closing line back to the
            // start is drawn.
            var pathFigure = new PathFigure(outPoint, pathSegments, false);

            var pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);
            var path = new Path
            {
                Stroke = PoEReportConfigurationData.ConnectionLineConfiguration.Color,
                StrokeThickness = PoEReportConfigurationData.ConnectionLineConfiguration.Thickness,
                Data = pathGeometry,
            };

            return path;
        }

        protected void Dispose(bool disposing)
        {
            // The flag ensures that repeated Dispose calls dispose the ports only once.
            if (!this.disposedValue)
            {
                this.InPortConnection.Dispose();
                this.OutPortConnection.Dispose();
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
