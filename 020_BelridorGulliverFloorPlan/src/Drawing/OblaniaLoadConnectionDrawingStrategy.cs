/*
 * Written from its callers (ConnectionDrawingStrategyProvider chooses it for a connection from an Oblania load
 * controller, a KitKat power supply or an Orvis floor-wash controller to a fixture that takes a labelled connection;
 * ConnectionShape and ConnectionHandler drive it): such a connection is drawn in its owner connection's style on the
 * Oblania output-connection layer and carries a label with the load's name (the fixture's label) at its middle, which
 * follows the line when it is redrawn and goes with it when it is deleted.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class OblaniaLoadConnectionDrawingStrategy : IConnectionDrawingStrategy
    {
        private readonly ConnectionShape connectionShape;
        private TextShape loadLabel;

        public OblaniaLoadConnectionDrawingStrategy(ConnectionShape connectionShape)
        {
            this.connectionShape = connectionShape;
        }

        public IShapeData GetConnectionStyle()
        {
            return connectionShape.GetStyleFromConnection();
        }

        public LayerType GetLayerType()
        {
            return LayerType.OblaniaOutputConnection;
        }

        public void OnOwnerShapeAddedInCanvas()
        {
            RefreshDrawing();
        }

        public void RefreshDrawing()
        {
            DrawingCanvas canvas = connectionShape.GetParentDrawingCanvas();
            string loadName = connectionShape.ConnectionDestination?.Label;
            if (canvas == null || string.IsNullOrEmpty(loadName))
            {
                RemoveLabel();
                return;
            }

            if (loadLabel == null)
            {
                loadLabel = new TextShape(loadName, 0, 0, Colors.Black, new Thickness(0))
                {
                    LayerType = LayerType.ConnectionLabel,
                    SupportedFeatureType = SupportedFeatureType.None,
                };
                canvas.AddShape(loadLabel);
            }
            else
            {
                loadLabel.Text = loadName;
            }

            // The label sits centred on the middle of the line.
            Point middle = connectionShape.GetCentroid();
            Point labelCentre = loadLabel.GetCentroid();
            loadLabel.Move(middle.X - labelCentre.X, middle.Y - labelCentre.Y);
        }

        public void OwnerConnection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshDrawing();
        }

        public void OnOwnerShapeDeleted()
        {
            RemoveLabel();
        }

        public void Dispose()
        {
            RemoveLabel();
        }

        private void RemoveLabel()
        {
            if (loadLabel != null)
            {
                loadLabel.DeleteShape();
                loadLabel = null;
            }
        }
    }
}
