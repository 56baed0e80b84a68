/*
 * A Canvas that draws riser connection lines and their annotations. On initialization it
 * subscribes to the CreateConnectionsInRiserReport UI event. The first such event unsubscribes it
 * and rebuilds its children from connection data computed for its DataContext. Typical connections
 * become positioned annotation elements, while other connections become polylines with optional
 * labels. All sizes and offsets are scaled by factors read from the RiserRenderer singleton.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// RiserConnectionsView class.
    /// </summary>
    public class RiserConnectionsView : Canvas
    {
        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkElement.Initialized" /> event. This method is invoked whenever <see cref="P:System.Windows.FrameworkElement.IsInitialized" /> is set to true internally.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs" /> that contains the event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The canvas registers itself as subscriber so that UnsubscribeAll(this) can later
            // remove exactly this registration.
            Singleton<ServiceLocator>.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this, OnCreateConnectionsInRiserReport, QuantumResiUICommunicationType.CreateConnectionsInRiserReport);
        }

        /// <summary>
        /// On command handler for CreateConnectionsInRiserPanelReport.
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnCreateConnectionsInRiserReport(UICommunicationEventArgs args)
        {
            // Unsubscribing before drawing makes the handler run once, so a later signal does not
            // redraw this canvas.
            Singleton<ServiceLocator>.Instance.GetEventMessenger().UnsubscribeAll(this);
            CreateConnections();
        }

        /// <summary>
        /// Creates the connections.
        /// </summary>
        private void CreateConnections()
        {
            // Children are cleared even when DataContext is not an IRiserViewData, which leaves
            // the canvas empty in that case.
            Children.Clear();
            if (DataContext is IRiserViewData)
            {
                // Cleanup runs on the shared singleton before Instance is used, so each rebuild
                // queries the instance obtained after cleanup.
                Singleton<RiserConnectionViewData>.Cleanup();
                var connections = Singleton<RiserConnectionViewData>.Instance.GetConnectionData((IRiserViewData)DataContext);
                // Typical connections are added first, so plain lines come later in Children and
                // draw above them at equal ZIndex.
                connections.OfType<RiserTypicalConnectionData>().ForEach(connectionData => AddTypicalConnection(connectionData));
                connections.OfType<RiserConnectionData>().ForEach(connectionData => AddConnectionLine(connectionData));
            }
        }

        /// <summary>
        /// Adds the connection line.
        /// </summary>
        /// <param name="connectionData">The connection data.</param>
        private void AddConnectionLine(RiserConnectionData connectionData)
        {
            Polyline connectionLine = new Polyline { Points = new PointCollection(connectionData.Points) };
            connectionLine.Stroke = new SolidColorBrush(connectionData.LineColor);
            // Stroke thickness is scaled by the horizontal grid factor only.
            connectionLine.StrokeThickness = RiserUtility.GetScaledValue(connectionData.LineWidth, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X);
            // A label needs at least two points because it is anchored on the second-to-last
            // point.
            if (connectionData.ShowAnnotation && connectionData.Points.Count() >= 2)
            {
                FrameworkElement annotationFrameworkElement = Singleton<RiserAnnotationVisualProvider>.Instance.GetAnnotationUIElement(
                    RiserConnectedItemAnnotationData.GetAnnotationData(connectionData.ConnectionType, null), Singleton<RiserRenderer>.Instance.RiserGridScaleFactor);
                if (annotationFrameworkElement != null)
                {
                    Children.Add(annotationFrameworkElement);
                    // The label's bottom sits 5 units above the anchor, scaled by Y, and its left
                    // edge 20 units right, scaled by X. For example, anchor (100,200), Height 30
                    // and both factors 1 give top 165 and left 120.
                    var labelPoint = connectionData.Points.ElementAt(connectionData.Points.Count() - 2);
                    Canvas.SetTop(annotationFrameworkElement, labelPoint.Y - annotationFrameworkElement.Height - RiserUtility.GetScaledValue(5.0, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y));
                    Canvas.SetLeft(annotationFrameworkElement, labelPoint.X + RiserUtility.GetScaledValue(20.0, Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.X));
                }
            }

            // The line is added after its label, so it draws over the label.
            Children.Add(connectionLine);
        }

        /// <summary>
        /// Adds the typical connection.
        /// </summary>
        /// <param name="typicalConnectionData">The typical connection data.</param>
        private void AddTypicalConnection(RiserTypicalConnectionData typicalConnectionData)
        {
            // A null annotation means nothing is drawn for this typical connection.
            UIElement toConnectionObject = Singleton<RiserAnnotationVisualProvider>.Instance.GetConnectionLineAnnotation(typicalConnectionData.ConnectionType, typicalConnectionData.ConnectionPosition);
            if (toConnectionObject != null)
            {
                this.Children.Add(toConnectionObject);
                double top = typicalConnectionData.Points.First().Y;

                // Right-side network connections use the network item Y factor, and all others use
                // the grid Y factor.
                double scaleFactor = (typicalConnectionData.ConnectionType is NetworkConnectionType && typicalConnectionData.ConnectionPosition == ConnectionPosition.Right)
                    ? Singleton<RiserRenderer>.Instance.RiserNetworkItemScaleFactor.Y
                    : Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y;

                // The element is raised from the first point by the scaled
                // EthernetLinkArrowOffsetY.
                top -= RiserUtility.GetScaledValue(RiserAnnotationVisualProvider.EthernetLinkArrowOffsetY, scaleFactor);
                Canvas.SetTop(toConnectionObject, top);

                double left = typicalConnectionData.Points.First().X;
                if (typicalConnectionData.ConnectionPosition == ConnectionPosition.Left)
                {
                    // A left-positioned element is moved left by its Width so that its right edge
                    // meets the first point. The cast throws if the element is not a
                    // FrameworkElement.
                    left -= ((FrameworkElement)toConnectionObject).Width;
                }

                Canvas.SetLeft(toConnectionObject, left);
            }
        }
    }
}
