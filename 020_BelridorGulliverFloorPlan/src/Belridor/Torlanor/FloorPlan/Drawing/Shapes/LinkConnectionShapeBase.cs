/*
 * Manages the line shapes drawn for one connection, kept as child shapes of a composite that has
 * no geometry of its own. Every new line goes through AddNewConnectionShape, which refuses
 * duplicates, self-links and lines between two different canvases, then registers the line with
 * both end shapes. On the base setup layer it also watches each line for its own deletion.
 * ReLoadAllConnection clears every child line and asks the subclass to rebuild them against the
 * parent canvas. Link events are hooked only once the shape is added to a base setup layer canvas,
 * and Dispose unhooks both the link and the child handlers before the base cleanup runs.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Subclasses decide which device shapes are chained and in what order; this base only creates,
    /// finds and removes the individual line shapes.
    /// </summary>
    public abstract class LinkConnectionShapeBase : CompositeShape
    {
        /// <summary>
        /// The domain connection whose lines this shape draws; set once in the constructor and
        /// handed to every child line it creates.
        /// </summary>
        public IConnection Connection { get; private set; }

        /// <summary>
        /// Starts with no parent and empty single-point data, since the composite draws nothing
        /// itself and only holds child lines.
        /// </summary>
        public LinkConnectionShapeBase(IConnection connection)
            : base(null, new SinglePointData(), UIElementShapeType.Unknown)
        {
            Connection = connection;
        }

        public abstract void AddConnection(IDrawableShape sourceShape, IDrawableShape destinationShape);

        public void ReLoadAllConnection()
        {
            // Copies the children first, because RemoveShape changes ChildShapes and removing
            // while enumerating it directly would fail.
            List<IDrawableShape> connectionShapes = ChildShapes.ToList();
            foreach (IDrawableShape connection in connectionShapes)
            {
                RemoveShape(connection);
                connection.DeleteShape();
            }

            // If the composite is not on a canvas yet, the lines stay cleared and nothing is
            // rebuilt.
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null)
                ReLoadAllConnectionInternal(drawingCanvas);
        }

        protected abstract void ReLoadAllConnectionInternal(DrawingCanvas drawingCanvas);

        public abstract void CreateConnections(List<IDrawableShape> shapesToConnect);

        /// <summary>
        /// Inserts destination after source in the chain. If source already had a line to some
        /// shape X, that line is replaced by destination→X, and then source→destination is added.
        /// For example, chain A→C called with (A,B) gives B→C and A→B. Only the first line leaving
        /// source is moved.
        /// </summary>
        protected virtual void HandleInBetweenConnection(IDrawableShape source, IDrawableShape destination)
        {
            ConnectionShape connectionShapeBetwenShapes = ChildShapes.OfType<ConnectionShape>().FirstOrDefault(connectionShape => (connectionShape.ConnectionSource == source));
            if (connectionShapeBetwenShapes != null)
            {
                // The replacement line is added before the old one is deleted;
                // AddNewConnectionShape returns the existing line if destination→X is already
                // drawn.
                AddNewConnectionShape(destination, connectionShapeBetwenShapes.ConnectionDestination);
                RemoveShape(connectionShapeBetwenShapes);
                connectionShapeBetwenShapes.DeleteShape();
            }
           
            AddNewConnectionShape(source, destination);
        }

        /// <summary>
        /// Returns the existing line when the same source→destination line is already a child.
        /// Returns null when either end is null, both ends are the same shape, the ends sit on
        /// different canvases, or the creator gives no shape for this connection. Direction
        /// matters, so A→B and B→A are separate lines.
        /// </summary>
        protected ConnectionShape AddNewConnectionShape(IDrawableShape connectionSource, IDrawableShape connectionDestination)
        {
            ConnectionShape connectionShape = null;
            if ((connectionSource != null) && (connectionDestination != null) &&
                connectionSource != connectionDestination
                && !IsConnectionLineAlreadyExist(connectionSource, connectionDestination, ref connectionShape))
            {
                DrawingCanvas sourceShapeParentCanvas = connectionSource.GetParentDrawingCanvas();
                DrawingCanvas destinationShapeParentCanvas = connectionDestination.GetParentDrawingCanvas();
                // A null canvas on either end still allows the line; only two known, different
                // canvases block it.
                if (sourceShapeParentCanvas == null || destinationShapeParentCanvas == null || sourceShapeParentCanvas == destinationShapeParentCanvas)
                {
                    connectionShape = DrawingShapeCreator.GetConnectionShape(Connection);

                    if (connectionShape != null)
                    {
                        DrawingCanvas sourceCanvas = GetParentDrawingCanvas();
                        connectionShape.ConnectionSource = connectionSource;
                        connectionShape.ConnectionDestination = connectionDestination;
                        // The ends are set and committed before the line joins the composite, so
                        // the arrows computed just after use the final ends.
                        connectionShape.Commit();
                        connectionShape.AddConnection(Connection);
                        AddShape(connectionShape, ChildRelationType.ParentCanvasChild);
                        connectionShape.UpdatePowerDirectionArrows();

                        LayerControlerType canvasType = sourceCanvas.DrawingLayerController.ControllerType;
                        RegisterPropertyChangedForCanvas(canvasType, connectionShape);
                        // Both end shapes list the line as a dependent, which ties the line to
                        // each of them.
                        connectionSource.DependentShapes.Add(connectionShape);
                        connectionDestination.DependentShapes.Add(connectionShape);
                    }
                }
            }
            return connectionShape;
        }

        /// <summary>
        /// Scans the children for an exact source and destination match and hands any match back
        /// through the ref parameter.
        /// </summary>
        private bool IsConnectionLineAlreadyExist(IDrawableShape connectionSource, IDrawableShape connectionDestination, ref ConnectionShape connectionShape)
        {
            ConnectionShape currentConnectionShape = null;
            foreach (IDrawableShape shape in ChildShapes)
            {
                currentConnectionShape = shape as ConnectionShape;
                if (currentConnectionShape != null && (currentConnectionShape.ConnectionSource == connectionSource && currentConnectionShape.ConnectionDestination == connectionDestination))
                {
                    connectionShape = currentConnectionShape;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only lines on the base setup layer report their deletion back to this composite; lines
        /// on other layers are not watched.
        /// </summary>
        private void RegisterPropertyChangedForCanvas(LayerControlerType canvasType, ConnectionShape newConnectionShape)
        {
            if (canvasType == LayerControlerType.BaseSetupLayer)
            {
                newConnectionShape.PropertyChanged += ChildConnectionShape_PropertyChanged;
            }
        }

        /// <summary>
        /// Deleting the link deletes the whole composite, and recreated drawing data triggers a
        /// full rebuild of the lines.
        /// </summary>
        protected void Connection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDeleted":
                    DeleteShape();
                    break;
                case "DrawingDataReCreated":
                    ReLoadAllConnection();
                    break;
            }
        }

        /// <summary>
        /// Drops a watched child line once it reports that it was deleted or disposed, unhooking
        /// first so the removed line no longer calls back.
        /// </summary>
        void ChildConnectionShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted" || e.PropertyName == "IsDisposed")
            {
                ConnectionShape connectionShape = sender as ConnectionShape;
                if (connectionShape != null)
                {
                    connectionShape.PropertyChanged -= ChildConnectionShape_PropertyChanged;
                    RemoveShape(connectionShape);
                }
            }
        }

        protected virtual void AddLinkPropertyChangeHandler()
        {            
            Link link = Connection as Link;
            if (link != null)
                link.PropertyChanged += Connection_PropertyChanged;
        }

        /// <summary>
        /// Unhooks the link and every child line before base disposal, so no events reach a
        /// disposed composite.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Connection is Link)
                ((Link)Connection).PropertyChanged -= Connection_PropertyChanged;

            foreach (ConnectionShape childShape in ChildShapes)
            {
                childShape.PropertyChanged -= ChildConnectionShape_PropertyChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The link handler is attached only when the composite lands on a base setup layer canvas;
        /// on other layers, link deletion and recreation are not followed.
        /// </summary>
        public override void OnAddedInCanvas()
        {
            base.OnAddedInCanvas();
            if (Parent != null)
            {
                DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
                if (drawingCanvas != null && drawingCanvas.DrawingLayerController.ControllerType == LayerControlerType.BaseSetupLayer)
                {
                    AddLinkPropertyChangeHandler();
                }
            }
        }
        public abstract void AddNewTTapConnection(IDrawableShape sourceShape, IDrawableShape destinationShape);

        public abstract void ReCreateConnectionFor(List<IDrawableShape> shapesToConnect);
    }
}
