/*
 * Draws one wiring link on the floor plan by wrapping an IConnectorShape, which supplies the
 * geometry, bounds, trackers and hit testing, and by adding the domain connections the link stands
 * for. Connections come in through AddConnection or AddConnections and must pass
 * ValidateConnection; each accepted batch rebuilds the drawing strategy and style in
 * UpdateConnectionStyle, and a missing style fades the link out and then deletes it. Change events
 * from the connector, both endpoints, the endpoints' graphical item shapes and every connection
 * all go to Connection_PropertyChanged, which removes, re-points, restyles or re-arrows the link.
 * TTap splitters, hover TTap markers and power-direction arrows are moved by
 * UpdateAllChildShapesCentriod whenever an endpoint moves or a splitter is added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Base class for all connection shape objects.
    /// </summary>
    public class ConnectionShape : Shape<IShapeData>, IDisplayableWithoutCommit
    {
        #region Private Members
        // connection shape which represents the geometry of the connection object in drawing area
        private IConnectorShape connectorShape;

        //Connection Source & Destination
        private IDrawableShape connectionSource;
        /// <summary>
        /// The endpoint fields are written only through the ConnectionSource and
        /// ConnectionDestination setters. Those setters also move the property-change hooks from
        /// the old graphical item shapes to the new ones.
        /// </summary>
        private IDrawableShape connectionDestination;
        /// <summary>
        /// Holds the domain connections drawn by this one link. When an IsDeleted or Connectables
        /// event leaves the list empty, the shape deletes itself, apart from the reference-line
        /// exception in the Connectables case.
        /// </summary>
        private List<IConnection> connections;

        //core ttap shape information
        private List<TTapShape> mouseHoverShapes = new List<TTapShape>();

        //link direction shapes
        public List<LinkDirectionShape> linkDirectionShapes = new List<LinkDirectionShape>();

        /// <summary>
        /// Non-null only while a fade-out is running. DeleteWithFadingEffect checks it so that a
        /// second animation is never started, and IsExplicitDeletionRequire treats a running fade
        /// as a deletion already under way.
        /// </summary>
        private ShapeFadeOutAnimation shapeFadeOutAnimation = null;

        /// <summary>
        /// Created only when the source is a selectable child. It is attached to that child's
        /// parent CompositeShape rather than to this shape, so Dispose has to find the same
        /// composite again to remove it.
        /// </summary>
        private Rectangle highLightRectangle = null;

        /// <summary>
        /// The shapes whose events are watched for source changes. For a selectable-child endpoint
        /// this is the parent item's shape; otherwise it is the endpoint itself. It is only
        /// reassigned when no canvas is attached yet or when the canvas uses a single-layer
        /// controller.
        /// </summary>
        private IDrawableShape sourceGraphicalItemShape;
        /// <summary>
        /// The destination counterpart of sourceGraphicalItemShape. It follows the same rules and
        /// is read by the DrawingDataReCreated and IsSetAsEmergency handling, and by
        /// GetDestinationItemShape.
        /// </summary>
        private IDrawableShape destinationGraphicalItemShape;
        #endregion

        #region Private Constants

        /// <summary>
        /// Opacity given by UpdateOpacity to the link and to TTaps that share a power node with the
        /// nodes in focus.
        /// </summary>
        private const double FullOpaqueShapeValue = 1.0;
        /// <summary>
        /// Opacity given to parts that do not share a power node. UpdateLinkDirectionOpacity
        /// compares end-shape opacity with this exact value, so both methods must use the same
        /// constant.
        /// </summary>
        private const double DimOpaqueShapeValue = 0.05;

        #endregion

        #region Ctor
        /// <summary>
        /// Constructs a new connection shape object with the given parameters
        /// </summary>
        public ConnectionShape(IConnectorShape connectorShape)
            : base(connectorShape.GetShapeData())
        {
            // The connector is kept for the shape's whole life, and nearly every geometric query
            // is passed on to it.
            this.connectorShape = connectorShape;
            // The connector's own events, such as IsDeleted, go through the same handler as the
            // connections. A deleted connector therefore deletes this link.
            HookPropertyChange(this.connectorShape, Connection_PropertyChanged, false);

            // A new shape starts with an empty connection list. It stays unstyled until
            // AddConnection or AddConnections supplies at least one valid connection.
            connections = new List<IConnection>();
            // AddConnectionInternal switches this to Commited on the first valid connection. This
            // state is separate from IsCommited, which only Commit and Uncommit change.
            ConnectionState = ConnectionState.None;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Exposes the wrapped connector. The connector owns the geometry, the ordered splitter
        /// list and the endpoint and splitter visibility callbacks that UpdateOpacity sets.
        /// </summary>
        public IConnectorShape ConnectorShape
        {
            get
            {
                return connectorShape;
            }
        }

        /// <summary>
        /// Gets or Sets instance of ConnectionDrawingStrategy interface
        /// </summary>
        public IConnectionDrawingStrategy ConnectionDrawingStrategy { get; set; }

        /// <summary>
        /// Gets or Sets connection state for connection shape
        /// </summary>
        public ConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Gets dependent shape delegates for ConnectorShape
        /// </summary>
        public override List<Tracker> TrackerRectangles
        {
            get
            {
                // Trackers belong to the connector, so dragging a tracker moves the connector's
                // points directly.
                return connectorShape.TrackerRectangles;
            }
        }

        /// <summary>
        /// Gets or Sets whether this shape is selected or not 
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }

            set
            {
                // The guard stops an unchanged value from being pushed to the connector again.
                if (IsSelected != value)
                {
                    base.IsSelected = value;
                    // The connector mirrors the selection so that its own drawing follows it.
                    // ApplySelectionStyles then uses the selection to hide or show the direction
                    // arrows.
                    connectorShape.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the connection source shape
        /// </summary>
        public IDrawableShape ConnectionSource
        {
            get
            {
                return connectionSource;
            }
            set
            {
                if (connectionSource != value)
                {
                    //remove the previous hookup
                    HookPropertyChange(sourceGraphicalItemShape, Source_PropertyChanged, true);

                    // The steps run in a fixed order. The old item shape is unhooked before the
                    // field changes, the connector then recomputes the source end, and only after
                    // that is the new item shape looked up and hooked.
                    if (highLightRectangle != null && connectionSource != null && connectionSource.ParentGraphicalItem != null)
                    {
                        DrawingCanvas previousCanvas = connectionSource.GetParentDrawingCanvas();
                        CompositeShape previousShape = previousCanvas != null ? previousCanvas.GetShape<IDrawableShape>(connectionSource.ParentGraphicalItem) as CompositeShape : null;
                        if (previousShape != null)
                        {
                            previousShape.RemoveShape(highLightRectangle);
                            previousShape.Children.Remove(highLightRectangle);
                            highLightRectangle.Dispose();
                            highLightRectangle = null;
                            previousShape.RefreshDrawing();
                        }
                    }
                    connectionSource = value;
                    // Redraws the link, moves hover markers and arrows, raises Position and
                    // refreshes the strategy. The destination setter has no matching step, so the
                    // destination end moves only on a later endpoint update.
                    ConnectionEndPointUpdated(EndPointType.Source, connectionSource);

                    DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();
                    // With a multi-layer controller, no item shape is looked up or hooked. The
                    // field therefore keeps its previous value, which was already unhooked above.
                    if (parentDrawingCanvas == null || parentDrawingCanvas.DrawingLayerController.ControllerType == Layers.LayerControlerType.SingleLayerController)
                    {
                        sourceGraphicalItemShape = GetGraphicalItemShape(connectionSource);
                        HookPropertyChange(sourceGraphicalItemShape, Source_PropertyChanged, false);
                    }
                    //if ConnectionSource is an ReferenceText and is a child of the 
                    //graphical item then highlight that graphical item.
                    if (!IsDisposed && connectionSource != null && (connectionSource.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)
                    {
                        GraphicalObjectBase graphicalObject = connectionSource.ParentGraphicalItem;
                        // Looks up the shape for the source's parent graphical item on the
                        // source's own canvas. That canvas may differ from the one this link is
                        // on.
                        IDrawableShape shape = connectionSource.GetParentDrawingCanvas().GetShape<IDrawableShape>(graphicalObject);
                        RectangleData shapeData = connectionSource.GetShapeData() as RectangleData;
                        // The highlight copies the source's RectangleData and uses a fixed color
                        // on the dynamic highlighting layer.
                        highLightRectangle = DrawingShapeCreator.CreateBallastHighlightedShape(shapeData, System.Windows.Media.Color.FromRgb(23, 124, 96), LayerType.DynamicHighLightning);
                        // Only a CompositeShape parent receives the highlight. For any other
                        // parent the rectangle is created but never added to a shape.
                        if (shape is CompositeShape)
                        {
                            // The highlight gets every shape-transform feature and the composite's
                            // current transform, so it lines up with the composite it is parented
                            // to.
                            highLightRectangle.SupportedFeatureType = SupportedFeatureTypeExtensions.GetAllShapeTransfroms();

                            //HighlighRectangle is parented to Composite Shape and not
                            //to ConnnectionsShape. This is because for ReferenceText
                            //the ConnectionSource is the reference text which is child
                            //of CompositeShape but the ConnectionShape is on a different
                            //layer. To make highlightRectangle is in same layer as its
                            //parent CompositeShape we parented to the CompositeShape.
                            highLightRectangle.ApplyTransform(shape.ShapeTransform);
                            ((CompositeShape)shape).AddShape(highLightRectangle, ChildRelationType.DirectChild);
                            // Redraws the composite so the newly attached highlight shows at once.
                            shape.RefreshDrawing();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the connection destination shape
        /// </summary>
        public IDrawableShape ConnectionDestination
        {
            get
            {
                return connectionDestination;
            }
            set
            {
                if (connectionDestination != value)
                {
                    //remove the previous hookup
                    HookPropertyChange(destinationGraphicalItemShape, Destination_PropertyChanged, true);

                    // Unlike the source setter, this does not ask the connector to recompute the
                    // destination end. That happens on the next ConnectionEndPointUpdated call,
                    // such as the one at the end of UpdateConnectionStyle or one caused by a
                    // Position event.
                    connectionDestination = value;
                    DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();

                    // Same layer rule as the source: on a multi-layer canvas the destination item
                    // shape is neither looked up nor hooked.
                    if (parentDrawingCanvas == null || parentDrawingCanvas.DrawingLayerController.ControllerType == Layers.LayerControlerType.SingleLayerController)
                    {
                        destinationGraphicalItemShape = GetGraphicalItemShape(connectionDestination);
                        HookPropertyChange(destinationGraphicalItemShape, Destination_PropertyChanged, false);
                    }
                }
            }
        }

        public IReadOnlyCollection<IConnection> Connections
        {
            get
            {
                // Returns a read-only wrapper over the live list. Callers see later additions and
                // removals but cannot change the list themselves.
                return connections.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets value whether all dependee of this shape are visible 
        /// </summary>
        public override bool AreAllDependeeVisible
        {
            get
            {
                bool areAllDependeeVisible = true;

                // Only an endpoint that lists this link among its dependents affects the result.
                // For example, a visible source that depends on the link and a hidden destination
                // that does not still give true.
                if (ConnectionSource != null && ConnectionSource.DependentShapes.Contains(this))
                {
                    areAllDependeeVisible = ConnectionSource.IsVisible;
                }

                // Both ends must be visible when both list the link as a dependent. If neither
                // does, the result is true.
                if (ConnectionDestination != null && ConnectionDestination.DependentShapes.Contains(this))
                {
                    areAllDependeeVisible = areAllDependeeVisible && ConnectionDestination.IsVisible;
                }

                return areAllDependeeVisible;
            }
        }

        /// <summary>
        /// Gets the TTap shapes added as splitters on this connection
        /// </summary>
        public ReadOnlyCollection<TTapShape> ChildTTapShapes
        {
            get
            {
                // Read from the connector on each call, so the order is the connector's splitter
                // order. The direction arrows and hover markers follow that same order.
                return connectorShape.GetSplitters<TTapShape>();
            }
        }

        /// <summary>
        /// Gets or sets the supported features of the shape
        /// </summary>
        public override SupportedFeatureType SupportedFeatureType
        {
            get
            {
                SupportedFeatureType supportedFeatureType = base.SupportedFeatureType;
                // A link that has an owner connection but no style cannot be selected. For
                // example, one connection whose style lookup returns null masks out Selectable and
                // leaves every other flag in place.
                if (GetOwnerConnection() != null && GetStyle() == null)
                {
                    supportedFeatureType &= ~SupportedFeatureType.Selection;
                }

                return supportedFeatureType;
            }
            set
            {
                // The setter stores the flags unchanged; the Selectable mask is applied only when
                // the value is read.
                base.SupportedFeatureType = value;
            }
        }
        #endregion

        #region GetShapeGeometry

        /// <summary>
        /// Gets the complete geometry built by using all points of connectorShape
        /// </summary>
        /// <returns>Shape geometry of the connectorShape</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            // Ignores the requested geometry type and always returns the connector's complete
            // geometry.
            return (connectorShape as IDrawableShape).GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
        }
        #endregion

        #region GetOptimizedPointWithoutOverlapping

        /// <summary>
        /// Gets Get optimized point without overlapping for the delegated shape.
        /// </summary>
        /// <param name="geometry">Geomtery that needs to be checked whether overlap or not</param>
        /// <param name="referencePoint">referencePoint is the point from where the resulting point</param>
        /// <returns>Point that has been used to overlap the shape</returns>
        public override Point GetOptimizedPointWithoutOverlapping(Geometry geometry, Point referencePoint)
        {
            // Overlap avoidance is worked out entirely from the connector's geometry.
            return connectorShape.GetOptimizedPointWithoutOverlapping(geometry, referencePoint);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Updates position of tracker on the given point
        /// </summary>
        /// <param name="trackerIndex">Index of the tracker that needs position update</param>
        /// <param name="point">new position that needs to be updated for the given tracker </param>
        /// <param name="refreshDrawing">To Refresh the Drawing Or NOT</param>
        /// <returns>Geometry after the update</returns>
        public override Geometry UpdateTrackerPosition(int trackerIndex, Point point, bool refreshDrawing)
        {
            // The connector moves the tracker and receives the same refresh flag. This shape then
            // redraws as well, so its base drawing and dependents follow.
            Geometry geometry = connectorShape.UpdateTrackerPosition(trackerIndex, point, refreshDrawing);

            if (refreshDrawing)
            {
                RefreshDrawing();
            }

            return geometry;
        }

        /// <summary>
        /// Add connection in this shape
        /// </summary>
        /// <param name="connection">Connection Object which is to be added</param>
        public void AddConnection(IConnection connection)
        {
            // The style is rebuilt only when the connection passed validation. A null or rejected
            // connection leaves the drawing untouched.
            if (AddConnectionInternal(connection))
            {
                UpdateConnectionStyle();
            }
        }

        /// <summary>
        /// Add Connections
        /// </summary>
        /// <param name="connectionsToAdd">List of connections to be added</param>
        public void AddConnections(IEnumerable<IConnection> connectionsToAdd)
        {
            // Each connection is validated on its own, but the strategy and style are rebuilt at
            // most once, after the loop.
            bool shouldUpdateConnectionStyle = false;
            foreach (IConnection connection in connectionsToAdd)
            {
                // AddConnectionInternal is placed before the OR, so it runs for every item even
                // after one has already succeeded.
                shouldUpdateConnectionStyle = AddConnectionInternal(connection) || shouldUpdateConnectionStyle;
            }

            if (shouldUpdateConnectionStyle)
            {
                UpdateConnectionStyle();
            }
        }

        /// <summary>
        /// Adds the connection if it is valid and hooks its property change
        /// </summary>
        /// <param name="connectionToAdd">Connection Object which is to be added</param>
        /// <returns>True if the connection was added</returns>
        private bool AddConnectionInternal(IConnection connectionToAdd)
        {
            // The list is not checked for duplicates. Adding the same connection twice stores it
            // twice, while its handler stays attached once.
            if (ValidateConnection(connectionToAdd))
            {
                // Any accepted connection marks ConnectionState as Commited. IsCommited is not
                // affected.
                ConnectionState = ConnectionState.Commited;
                HookPropertyChange(connectionToAdd, Connection_PropertyChanged, true);
                connections.Add(connectionToAdd);
                HookPropertyChange(connectionToAdd, Connection_PropertyChanged, false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove connection in this shape
        /// </summary>
        /// <param name="connection">Connection Object which is to be removed</param>
        public void RemoveConnection(IConnection connection)
        {
            // Only a connection this link holds is removed. Its handler is detached first, and the
            // style rebuild that follows can fade the link out and delete it when no style
            // remains.
            if (connection != null && connections.Contains(connection))
            {
                HookPropertyChange(connection, Connection_PropertyChanged, true);
                connections.Remove(connection);
                UpdateConnectionStyle();
            }
        }

        /// <summary>
        /// Gets the Centroid
        /// </summary>
        /// <returns>Centroid of the connection</returns>
        protected override Point GetCentroidInternal()
        {
            // The centroid is the connector's centroid, which the link's child shapes use when
            // they position themselves.
            return connectorShape.GetCentroid();
        }

        /// <summary>
        /// Gets Bounds of the Shape
        /// </summary>
        /// <returns>Shape bounds</returns>
        protected override RectangleData GetBoundsInternal()
        {
            // Bounds come from the connector's geometry. This shape adds no margin of its own.
            return (connectorShape as IDrawableShape).GetBounds();
        }

        /// <summary>
        /// Updates Position of the Tracker.
        /// </summary>
        /// <param name="position">Point specifying new position</param>
        public override void UpdatePosition(Point point)
        {
            // update the destination shape center
            ConnectionDestination.UpdatePosition(point);
        }

        /// <summary>
        /// Core drawing routine
        /// </summary>
        /// <param name="drawingContext">DrawingContext object in which drawing is done</param>
        /// <param name="fillBrush">not used, although required by overriden function signature</param>
        public override void Draw(DrawingContext drawingContext, System.Windows.Media.Brush fillBrush)
        {
            (connectorShape as IDrawableShape).Draw(drawingContext, fillBrush);
            // The connector draws the line first, and the base drawing then runs on top of it.
            // fillBrush is passed through unchanged.
            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// A public entry point that repeats the endpoint update with the current source or
        /// destination. Any other EndPointType value does nothing.
        /// </summary>
        public void ConnectionEndPointUpdated(EndPointType endPointType)
        {
            switch (endPointType)
            {
                case EndPointType.Source:
                    ConnectionEndPointUpdated(EndPointType.Source, ConnectionSource);
                    break;

                case EndPointType.Destination:
                    ConnectionEndPointUpdated(EndPointType.Destination, ConnectionDestination);
                    break;
            }
        }

        /// <summary>
        /// Handles ConnectionEndPointUpdate
        /// </summary>
        private void ConnectionEndPointUpdated(EndPointType endPointType, IDrawableShape endPointSource)
        {
            // The connector recomputes the chosen end using connection-point semantics before
            // anything else, because every later step reads the updated geometry.
            connectorShape.OnEndPointUpdate(endPointType, endPointSource, ShapePointTypes.Connection);
            RefreshDrawing();

            // Hover markers and direction arrows are moved to the new line geometry.
            UpdateAllChildShapesCentriod();

            // Raising Position lets any dependent that hooks this link follow its new geometry.
            OnPropertyChanged("Position");

            // Refresh DrawingStrategy because end point/source got updated.
            if (ConnectionDrawingStrategy != null)
            {
                ConnectionDrawingStrategy.RefreshDrawing();
            }
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="disposing">Whether dispose is invoked when shape is deleted/undeleted</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers and child shapes are detached only on an explicit dispose. The base dispose
            // always runs.
            if (disposing)
            {
                //remove the hooking of event handler
                HookPropertyChange(ConnectionSource, Source_PropertyChanged, true);
                // Unhooks everything this shape may have hooked: both endpoints, their item
                // shapes, the connector and every connection. HookPropertyChange only removes
                // handlers here, so objects that were never hooked are unaffected.
                HookPropertyChange(ConnectionDestination, Destination_PropertyChanged, true);
                HookPropertyChange(sourceGraphicalItemShape, Source_PropertyChanged, true);
                HookPropertyChange(destinationGraphicalItemShape, Destination_PropertyChanged, true);
                HookPropertyChange(connectorShape, Connection_PropertyChanged, true);

                foreach (IConnection connection in connections)
                {
                    HookPropertyChange(connection, Connection_PropertyChanged, true);
                }

                // Removes hover markers, TTaps and arrows, and releases the strategy, before the
                // highlight is cleaned up.
                DeleteAllChildShapes();

                //Dispose applied highlighting on reference
                var graphicalObject = (ConnectionSource != null && (ConnectionSource.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild ?
                                                                            ConnectionSource.ParentGraphicalItem : null);
                // The highlight was attached to the source's parent composite in the
                // ConnectionSource setter. It is removed from that composite's shape list and
                // Children, disposed and cleared, and the composite is redrawn.
                if (graphicalObject != null && highLightRectangle != null)
                {
                    // Uses the source's canvas, which is the same canvas where the setter found
                    // the composite.
                    DrawingCanvas parentCanvas = connectionSource.GetParentDrawingCanvas();
                    CompositeShape shape = parentCanvas != null ? parentCanvas.GetShape<IDrawableShape>(graphicalObject) as CompositeShape : null;
                    if (shape != null)
                    {
                        shape.RemoveShape(highLightRectangle);
                        shape.Children.Remove(highLightRectangle);
                        highLightRectangle.Dispose();
                        highLightRectangle = null;
                        shape.RefreshDrawing();
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Deletes the shape
        /// </summary>
        public override void DeleteShape()
        {
            // Child shapes are deleted first so that no TTap, hover marker or arrow outlives the
            // link.
            DeleteAllChildShapes();
            base.DeleteShape();
        }

        /// <summary>
        /// Clears hooked mouse hover shapes
        /// </summary>
        public void ClearMouseHoverShapes()
        {
            // Each hover marker is deleted and the list is emptied, so InitializeMouseHoverShape
            // creates new markers on the next hover.
            if (mouseHoverShapes != null && mouseHoverShapes.Count > 0)
            {
                mouseHoverShapes.ForEach(shape =>
                {
                    shape.DeleteShape();
                });
                mouseHoverShapes.Clear();
            }
        }

        /// <summary>
        /// Check and update the shape according to hit test parameters
        /// </summary>
        /// <param name="hitTestParameters">Hit test parameter reference against doing the updates</param>
        protected override bool CheckForHitTestParametersForFullContainment(GeometryHitTestParameters hitTestParameters)
        {
            // Full containment is judged on the connector's geometry alone.
            return connectorShape.CheckForFullContainment(hitTestParameters);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Hooks or unhooks the property changed handler on the given object
        /// </summary>
        /// <param name="endPointSource">Object whose property change is observed</param>
        /// <param name="handler">Handler to hook or unhook</param>
        /// <param name="isOnlyUnhookEventHandler">Whether the handler is only unhooked</param>
        private void HookPropertyChange(object endPointSource, PropertyChangedEventHandler handler, bool isOnlyUnhookEventHandler)
        {
            // Objects that do not implement INotifyPropertyChanged, including null, are skipped.
            // Removing the handler before adding it keeps it attached at most once, however often
            // the same object is hooked.
            INotifyPropertyChanged observable = endPointSource as INotifyPropertyChanged;
            if (observable != null)
            {
                // Unhook first to avoid muliple attach
                observable.PropertyChanged -= handler;

                // Passing true only removes the handler. Every unhook in this class goes through
                // this method with that flag.
                if (!isOnlyUnhookEventHandler)
                {
                    observable.PropertyChanged += handler;
                }
            }
        }

        /// <summary>
        /// Deletes all child shapes
        /// </summary>
        private void DeleteAllChildShapes()
        {
            // Clear hook mouse hover shapes
            ClearMouseHoverShapes();

            // Clear Splitters
            List<TTapShape> ttapShapes = ChildTTapShapes.ToList();
            // Each TTap's handler is detached before the TTap is deleted. Its IsDeleted event
            // therefore never reaches the splitter-removal path in ChildTTapShape_PropertyChanged.
            ttapShapes.ToList().ForEach(tTapShape =>
            {
                HookPropertyChange(tTapShape, ChildTTapShape_PropertyChanged, true);
                tTapShape.DeleteShape();
            });
            ttapShapes.Clear();

            //Clear link direction shapes
            linkDirectionShapes.ToList().ForEach(linkDirectionShape => {
                // Arrows are deleted from a copy of the list, and the list itself is then emptied.
                linkDirectionShape.DeleteShape();
            });
            linkDirectionShapes.Clear();

            // Clear Connection Drawing Strategy
            if (ConnectionDrawingStrategy != null)
            {
                // The strategy is told its owner is gone and is then dropped, so later events are
                // no longer forwarded to it.
                ConnectionDrawingStrategy.OnOwnerShapeDeleted();
                ConnectionDrawingStrategy = null;
            }
        }

        /// <summary>
        /// Gets the graphical item Shape for the shape, If the shape is non graphical item shape
        /// </summary>
        /// <param name="shape">Shape whose graphical item shape needs to be fetched</param>
        /// <returns>Graphical item shape for the shape</returns>
        private IDrawableShape GetGraphicalItemShape(IDrawableShape shape)
        {
            // Returns the shape itself unless it is a selectable child that has a parent graphical
            // item and sits on a canvas. In that case it returns the canvas shape for the parent
            // item instead.
            IDrawableShape graphicalItemShape = shape;
            if (shape != null && shape.ParentGraphicalItem != null && (shape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)
            {
                DrawingCanvas parentCanvas = shape.GetParentDrawingCanvas();
                if (parentCanvas != null)
                {
                    graphicalItemShape = parentCanvas.GetShape<IDrawableShape>(shape.ParentGraphicalItem);
                }
            }

            return graphicalItemShape;
        }
        #endregion

        #region Property Change related code
        /// <summary>
        /// Source events are sent on to the shared handler. Because this delegate is separate, the
        /// source can be unhooked without removing a destination hook on the same object.
        /// </summary>
        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Connection_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Destination events use their own delegate for the same reason. When one object is both
        /// endpoints' item shape, each side can be unhooked independently.
        /// </summary>
        private void Destination_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Connection_PropertyChanged(sender, e);
        }

        private void Connection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handled events change the shape first. Every event is then forwarded to the strategy
            // at the end.
            switch (e.PropertyName)
            {
                // A deleted connection is removed, and the link deletes itself once none remain. A
                // deleted sender that is not a connection, such as the connector or an endpoint
                // item shape, deletes the link at once.
                case "IsDeleted":
                    IConnection connection = sender as IConnection;
                    if (connection != null)
                    {
                        RemoveConnection(connection);
                        if (!connections.Any())
                        {
                            DeleteShape();
                        }
                    }
                    else
                    {
                        DeleteShape();
                    }

                    break;

                case "Position":
                    // When the source is a selectable child, a move of its parent item's shape
                    // also counts as a source move.
                    GraphicalObjectBase ConnectionSourceGraphicalObject = ConnectionSource != null ? ConnectionSource.ParentGraphicalItem : null;
                    IDrawableShape ConnectionSourceGraphicalObjectShape = (ConnectionSource != null) && ((ConnectionSource.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild) && ConnectionSourceGraphicalObject != null && ConnectionSource.GetParentDrawingCanvas() != null ? ConnectionSource.GetParentDrawingCanvas().GetShape<IDrawableShape>(ConnectionSourceGraphicalObject) : null;
                    // The source is tested first. If one shape were both ends, only the source end
                    // would be updated.
                    if (sender == ConnectionSource || (ConnectionSourceGraphicalObjectShape != null && sender == ConnectionSourceGraphicalObjectShape))
                    {
                        ConnectionEndPointUpdated(EndPointType.Source, ConnectionSource);
                    }
                    else if (sender == ConnectionDestination)
                    {
                        ConnectionEndPointUpdated(EndPointType.Destination, ConnectionDestination);
                    }

                    break;

                // A Connectables change from a connection that still joins these two endpoints is
                // ignored. Otherwise the connection is removed.
                case "Connectables":
                    {
                        IConnection conn = sender as IConnection;
                        // Senders that are not connections are ignored here, although they are
                        // still forwarded to the strategy below.
                        if (conn == null || IsConnectionExists(conn))
                        {
                            break;
                        }

                        bool isConnectedToReferenceCircuitOrLink = true;

                        // On a reference-line layer, a PowerSupplyOutput whose source item still
                        // has cross-sheet objects keeps the link alive with no connections left.
                        // For example, two cross-sheet objects give a count of 2, so the flag is
                        // false and DeleteShape is skipped.
                        if (conn is PowerSupplyOutput && LayerTypeExtensions.IsLayerForReferenceLine(LayerType)
                            && ((ConnectionSource.ParentGraphicalItem as GraphicalDomainObjectBase) != null))
                        {
                            isConnectedToReferenceCircuitOrLink = (ConnectionSource.ParentGraphicalItem as GraphicalDomainObjectBase).GetCrossSheetConnectedObjects().Count == 0;
                        }

                        RemoveConnection(conn);

                        // The link is deleted only when the removal emptied the list and the
                        // reference-line exception above does not apply.
                        if (connections.Count == 0 && isConnectedToReferenceCircuitOrLink)
                        {
                            DeleteShape();
                        }
                    }

                    break;

                // For a reference-line link, the whole connection set is rebuilt from the source
                // item's cross-floor connections.
                case "ReferenceTextUpdated": // notify from reference text
                    if (LayerType == LayerType.ReferenceLine)
                    {
                        GraphicalDomainObjectBase gdo = ConnectionSource.ParentGraphicalItem as GraphicalDomainObjectBase;

                        // Remove Connection
                        foreach (IConnection connectionToRemove in connections)
                        {
                            // The old connections are unhooked before the list is cleared, so they
                            // stop notifying this link.
                            HookPropertyChange(connectionToRemove, Connection_PropertyChanged, true);
                        }
                        connections.Clear();

                        // Each new connection goes through ValidateConnection. The style is
                        // rebuilt if any is accepted, and that rebuild may fade the link out.
                        AddConnections(((IGraphicalDomainObject)gdo).GetCrossFloorConnections());

                        // Supported features are reset from the owner connection's types. A link
                        // without an owner gets no features at all.
                        IConnection ownerConnection = GetOwnerConnection();
                        if (ownerConnection != null)
                        {
                            SupportedFeatureType = ownerConnection.ConnectionTypes.GetDefaultSupportedFeatureType();
                        }
                        else
                        {
                            SupportedFeatureType = SupportedFeatureType.None;
                        }

                        RefreshDrawing();

                        //update PowerDirectionArrows if Link Type is changed for ReferenceText
                        UpdatePowerDirectionArrows();
                    }
                    break;

                // When an endpoint's item shape redraws or changes its emergency state, any
                // endpoint that differs from its item shape is re-resolved through
                // GetNewShapeOnRecreate. The result is assigned through the setter, which rehooks
                // the listeners.
                case "DrawingDataReCreated":
                case "IsSetAsEmergency":
                    if (sender == destinationGraphicalItemShape || sender == sourceGraphicalItemShape)
                    {
                        // The two differ when GetGraphicalItemShape resolved a selectable-child
                        // endpoint to its parent item's shape.
                        if (destinationGraphicalItemShape != ConnectionDestination && destinationGraphicalItemShape.ParentGraphicalItem != null)
                        {
                            ConnectionDestination = GetNewShapeOnRecreate(destinationGraphicalItemShape, ConnectionDestination) ?? ConnectionDestination;
                        }
                        if (sourceGraphicalItemShape != ConnectionSource && sourceGraphicalItemShape.ParentGraphicalItem != null)
                        {
                            ConnectionSource = GetNewShapeOnRecreate(sourceGraphicalItemShape, ConnectionSource) ?? ConnectionSource;
                        }
                    }
                    break;

                // The switch leg is looked for on the destination item first and then on the
                // source. Its connections are recreated before the arrows are rebuilt.
                case "LinkAssignedTo":
                    GraphicalShadeSwitchLeg switchLeg = this.ConnectionDestination.ParentGraphicalItem as GraphicalShadeSwitchLeg;

                    if (switchLeg == null)
                    {
                        switchLeg = this.ConnectionSource.ParentGraphicalItem as GraphicalShadeSwitchLeg;
                    }

                    // Links with no switch leg at either end only rebuild their arrows.
                    if (switchLeg != null)
                    {
                        switchLeg.RecreateConnections();
                    }

                    UpdatePowerDirectionArrows();
                    break;

                // A change in power ownership or splitters rebuilds the arrows. When the source is
                // a TTap, this includes the arrows of the parent link.
                case "PoweredByUpdated":
                case "SplittersCollectionChanged":
                    UpdatePowerDirectionArrows();
                    break;

                // Uses the internal rebuild, which does not walk up to a parent link. That rebuild
                // raises the same notification again on this shape.
                case "PowerDirectionArrowsUpdated":
                    UpdatePowerDirectionArrowsInternal();
                    break;
            }

            // Every event, handled or not, reaches the strategy last, after the shape has applied
            // its own changes. A strategy already released by DeleteShape above is not called.
            if (ConnectionDrawingStrategy != null)
            {
                ConnectionDrawingStrategy.OwnerConnection_PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Finds the shape an endpoint should point to after its graphical item has been rebuilt.
        /// Only one case is handled: a fixture composite drawn by SwitchLegDrawingStrategy whose
        /// endpoint has a SwitchLeg parent. That case returns the strategy's shape for the switch
        /// leg; every other case returns null.
        /// </summary>
        internal IDrawableShape GetNewShapeOnRecreate(IDrawableShape graphicalItemShape, IDrawableShape sourceShape)
        {
            IDrawableShape newConnectionShapeToBeAdded = null;
            // when graphical item is fixture drawing strategy is SwitchLegDrawingStrategy and underlying domain objects are 
            // LegDevice objects and we are handling only SwitchLeg here (as we know LegDevice is also added on that connection)
            if (graphicalItemShape.ParentGraphicalItem.GraphicalItemType.IsFixture() &&
                sourceShape.UnderneathDomainObject != null &&
                (sourceShape.UnderneathDomainObject as DomainObjectBase).BelridorParent is SwitchLeg &&
                (graphicalItemShape as CompositeShape).DrawingStrategy is SwitchLegDrawingStrategy)
            {
                // When the strategy's shape for the switch leg is not on a canvas, the item shape
                // itself is used instead.
                newConnectionShapeToBeAdded = (((CompositeShape)graphicalItemShape).DrawingStrategy as SwitchLegDrawingStrategy).GetShapeByDomainObject((ProjectDomainObjectBase)((DomainObjectBase)sourceShape.UnderneathDomainObject).BelridorParent);
                if (newConnectionShapeToBeAdded.GetParentDrawingCanvas() == null)
                {
                    newConnectionShapeToBeAdded = graphicalItemShape;
                }
            }
            return newConnectionShapeToBeAdded;
        }

        /// <summary>
        /// Decides whether the connection still joins this link's two endpoints in the domain
        /// model.
        /// </summary>
        private bool IsConnectionExists(IConnection connection)
        {
            bool isConnExists = false;
            IGraphicalDomainObject gdo = ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;
            ProjectDomainObjectBase srcDomainObject = null;
            if (gdo != null)
            {
                Link link = connection as Link;
                if (link != null)
                {
                    // When the source is an enclosure whose first device is the first repeater on
                    // the link, the source item is replaced by the graphical object assigned to
                    // the connection's owner.
                    Enclosure enclosure = gdo.GetAssociatedDomainObject() as Enclosure;
                    if (enclosure != null && enclosure.ObservableEnclosureDevices[0].Equals(((Link)connection).GetFirstRepeaterOnCCALink()))
                    {
                        gdo = connection.ConnectionOwner.GetAssignedGraphicalObject() as IGraphicalDomainObject;
                    }
                }                
                srcDomainObject = gdo.GetAssociatedDomainObject();                
            }

            // The destination's domain object is used only when its parent item is an
            // IGraphicalDomainObject.
            IGraphicalDomainObject destinationGraphicalDomainObject = ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject;
            ProjectDomainObjectBase destDomainObject = null;
            if ( destinationGraphicalDomainObject != null )
            {
                destDomainObject = destinationGraphicalDomainObject.GetAssociatedDomainObject();
            }
            if (connection != null)
            {
                // When the destination is a reference text, the connection exists if the source
                // item's cross-floor connections still contain it.
                if (connectionDestination.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ReferenceText)
                {
                    isConnExists = ((IGraphicalDomainObject)ConnectionSource.ParentGraphicalItem).GetCrossFloorConnections().Contains(connection);
                }
                else
                {
                    // Otherwise the connection exists if some connectable of the source has it in
                    // ConnectedTo with an owner assigned to the destination item.
                    if (srcDomainObject is IConnectableOwner)
                    {
                        isConnExists =
                            ((IConnectableOwner)srcDomainObject).GetConnectables().FirstOrDefault(conn => conn.ConnectedTo().Any(c => c.Equals(connection)
                                                                                                         && c.ConnectionOwner != null && ConnectionDestination.ParentGraphicalItem.Equals(c.ConnectionOwner.GetAssignedGraphicalObject()))) != null;
                    }

                    // Failing that, the same test runs from the destination side against gdo,
                    // which may be the owner item swapped in above.
                    if (!isConnExists && (destDomainObject is IConnectableOwner))
                    {
                        isConnExists =
                            ((IConnectableOwner)destDomainObject).GetConnectables().FirstOrDefault(conn => conn.ConnectedTo().Any(c => c.Equals(connection) && c.ConnectionOwner != null
                                                                                                            && c.ConnectionOwner.GetAssignedGraphicalObject().Equals(gdo))) != null;
                    }
                }
            }

            return isConnExists;
        }
        #endregion

        #region Connection Related Methods

        /// <summary>
        /// Updates Connection Style
        /// </summary>
        private void UpdateConnectionStyle()
        {
            // Dispose Old ConnectionDrawingStrategy
            if (ConnectionDrawingStrategy != null)
            {
                // The old strategy is disposed before a new one is requested, so only one strategy
                // is attached at a time.
                ConnectionDrawingStrategy.Dispose();
                ConnectionDrawingStrategy = null;
            }

            // Get New ConnectionDrawingStrategy
            ConnectionDrawingStrategy = ConnectionDrawingStrategyProvider.GetConnectionDrawingStrategyProvider(this, ConnectionSource, ConnectionDestination);

            // The style comes from the new strategy when there is one, and from the connections
            // otherwise.
            IShapeData connectionStyle = GetStyle();

            // No style means nothing can be drawn, so the link fades out and deletes itself when
            // the animation ends. Calls made while it is fading do not restart the fade.
            if (connectionStyle == null)
            {
                DeleteWithFadingEffect(200, 5);
                return;
            }

            // Copies the style's width, color and dash pattern. The destination end is then
            // recomputed so the connector picks up the new style.
            this.LineWidth = connectionStyle.LineWidth;
            this.BorderColor = connectionStyle.BorderColor;
            this.DashWidth = connectionStyle.DashWidth;
            this.DashOffset = connectionStyle.DashOffset;

            // Update EndPoint
            ConnectionEndPointUpdated(EndPointType.Destination, ConnectionDestination);
        }

        /// <summary>
        /// Gets Style using ConnectionDrawingStrategy 
        /// </summary>
        /// <returns><see cref="IShapeData"/></returns>
        private IShapeData GetStyle()
        {
            // With a strategy present, the strategy alone decides the style;
            // GetStyleFromConnection is not consulted.
            return ConnectionDrawingStrategy != null ? ConnectionDrawingStrategy.GetConnectionStyle() : GetStyleFromConnection();
        }

        /// <summary>
        /// Gets connection style from Connection, if Connection Drawing Strategy is not Supported
        /// </summary>
        /// <returns><see cref="IShapeData"/></returns>
        public IShapeData GetStyleFromConnection()
        {
            // On the reference-line layer, one style is computed per connection.
            if (LayerType == LayerType.ReferenceLine)
            {
                List<IShapeData> styles = connections.Select(con => DrawingStyleFactory.GetConnectionShapeStyle(con, connectionDestination, IsSelected)).ToList();
                // A style shared by all connections is used. For example, two links of the same
                // type give one common style. An empty list, a null first style or any mismatch
                // falls back to the generic reference-text style.
                if ((styles.Count > 0) && styles[0] != null && styles.All(style => styles[0].IsValueEqualTo(style)))
                {
                    return styles[0];
                }

                // Approximate ConnectionShape Style for Reference text (if no of connection to device is  one) can not be derived wiht 100 % accuracy
                // Reason:  What's gonna be with many connection assigned to reference text.
                return DrawingStyleFactory.GetReferenceTextConnectionShapeStyle(IsSelected);
            }
            else
            {
                // Elsewhere the owner connection decides the style. No owner gives null, which
                // makes UpdateConnectionStyle fade the link out.
                IConnection connection = GetOwnerConnection();
                return connection != null ? DrawingStyleFactory.GetConnectionShapeStyle(connection, connectionDestination, IsSelected) : null;
            }
        }

        /// <summary>
        /// Internal entry to the same fade-and-delete path, which lets other drawing code choose
        /// its own timing values.
        /// </summary>
        internal void DeleteWithFade(double fadeOutTime = 200, double fadeInterval = 5)
        {
            DeleteWithFadingEffect(fadeOutTime, fadeInterval);
        }

        private void DeleteWithFadingEffect(double fadeOutTime, double fadeInterval)
        {
            // At most one animation is created per shape, so repeated requests while fading are
            // ignored.
            if (shapeFadeOutAnimation == null)
            {
                shapeFadeOutAnimation = ShapeFadeOutAnimationFactory.GetShapeFadeOutAnimationObject(this, fadeOutTime, fadeInterval);
                // The handler is removed before it is added, so it is attached once. The shape is
                // deleted only when the animation reports that it is done.
                shapeFadeOutAnimation.OnAnimationDone -= OnShapeFadeOutAnimationDone;
                shapeFadeOutAnimation.OnAnimationDone += OnShapeFadeOutAnimationDone;
                shapeFadeOutAnimation.Execute();
            }
        }

        private void OnShapeFadeOutAnimationDone()
        {
            // The animation is released before DeleteShape, so IsExplicitDeletionRequire sees no
            // fade in progress afterwards.
            if (shapeFadeOutAnimation != null)
            {
                shapeFadeOutAnimation.OnAnimationDone -= OnShapeFadeOutAnimationDone;
                shapeFadeOutAnimation = null;
            }
            DeleteShape();
        }
        #endregion

        #region ApplySelectionStyles
        /// <summary>
        /// To apply selection style.
        /// </summary>
        public override void ApplySelectionStyles()
        {
            // Use default connection style.
            IShapeData connectionStyle = IsCommited ? GetStyle() : DrawingStyleFactory.GetConnectionShapeStyle(null, connectionDestination, false);
            // An uncommitted link uses the default destination style without selection. A
            // committed one uses its real style, and when it has none nothing changes.
            if (connectionStyle == null)
            {
                return;
            }

            DashWidth = connectionStyle.DashWidth;
            LineWidth = connectionStyle.LineWidth;
            BorderColor = connectionStyle.BorderColor;
            DashOffset = connectionStyle.DashOffset;

            //to apply selection style for wires direction shape.
            linkDirectionShapes.ForEach(linkDirectionShape =>
            {
                // While the link is selected, its arrows are taken off the canvas and out of the
                // dependents. They are put back when it is deselected, so a selected link shows no
                // direction arrows.
                if (IsSelected)
                {
                    RemoveFromParentCanvas(linkDirectionShape);
                    DependentShapes.Remove(linkDirectionShape);
                }
                else
                {
                    AddInParentCanvas(linkDirectionShape);
                    DependentShapes.Add(linkDirectionShape);
                }
            });
        }

        #endregion

        #region MouseOver
        /// <summary>
        /// Whether the selected connection is wireless connection.
        /// </summary>
        /// <returns></returns>
        public bool IsWirelessConnection()
        {
            // With no owner connection, the link is never wireless.
            IConnection connection = GetOwnerConnection();
            if (connection != null)
            {
                // Only the first connection type is checked. The link is wireless when that type
                // is an InputConnection whose sensor types are wireless.
                InputConnection inputConnection = connection.ConnectionTypes.First() as InputConnection;
                return inputConnection != null && inputConnection.SensorTypes.IsWireless();
            }
            return false;
        }

        /// <summary>
        /// Handle Mouse Hover
        /// </summary>
        /// <param name="mouseOverPoint">mouse over point</param>
        public void HandleMouseHover(Point mouseOverPoint)
        {
            // Hover markers appear only where a TTap may start. There is always one more marker
            // than splitters, one for each gap along the line.
            if (IsTTapSupported())
            {
                //initialize mousehover shapes
                InitializeMouseHoverShape();

                //update the shape position and geometry for the duplicate shape
                if (mouseHoverShapes.Count > 0)
                {
                    //Add the shape to canvas
                    if ((!ChildTTapShapes.Any() || !ChildTTapShapes.Any(shape => shape.ParentGraphicalItem == null)))
                    {
                        //update the mouse hover shape position based on the number of ttaps available for current connection.
                        UpdateMouseHoverTTapShapePositions();
                        // Markers are repositioned and added only when no splitter lacks a parent
                        // graphical item, so a splitter that is still being placed hides them.
                        mouseHoverShapes.ForEach(item =>
                        {
                            AddInParentCanvas(item);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 1. TTap is not supposed to be added as source.  
        /// 2. TTap should not be added as source for a device (child device) added after a TTap.
        /// </summary>
        private bool IsTTapSupported()
        {
            // A TTap is allowed when there is no source. Otherwise the source must not itself be a
            // TTap, and a first device after a TTap blocks it only on the reference-line layer.
            return this.ConnectionSource == null || (!(this.ConnectionSource is TTapShape) && (!ConnectionSource.ParentGraphicalItem.IsFirstDeviceAfterTTap() || this.LayerType != LayerType.ReferenceLine));
        }

        /// <summary>
        /// Committing takes the hover markers off the canvas but keeps them in the list, so the
        /// next hover adds the same objects again.
        /// </summary>
        public void HandleConnectionCommit()
        {
            foreach (TTapShape ttapShape in mouseHoverShapes)
            {
                RemoveFromParentCanvas(ttapShape);
            }
        }

        /// <summary>
        ///  Add the shape to floor plan canvas
        /// </summary>
        /// <param name="shape">The shape to add</param>
        public void AddInParentCanvas(IDrawableShape shape)
        {
            // Does nothing when this link is not on a canvas. Children created before then are
            // added later, as OnAddedInCanvas does for TTaps.
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null)
            {
                drawingCanvas.AddShape(shape, null);
            }
        }

        /// <summary>
        /// Remove the shape from floor plan canvas
        /// </summary>
        private void RemoveFromParentCanvas(IDrawableShape shape)
        {
            // Also does nothing without a canvas; the shape object itself is kept.
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null)
            {
                drawingCanvas.DeleteShape(shape);
            }
        }

        /// <summary>
        /// Initialize mouse hover shape 
        /// </summary>
        private void InitializeMouseHoverShape()
        {
            // Grows the list to exactly one more marker than splitters; for example, 2 TTaps and 1
            // marker create 2 markers for 3 in all. When there are already more markers than
            // splitters, such as after a TTap leaves through a ParentConnectionShape change, the
            // list is left as it is.
            if (mouseHoverShapes.Count <= ChildTTapShapes.Count)
            {
                //add no of additional ttap shapes required for mouse hover shapes
                while (mouseHoverShapes.Count != ChildTTapShapes.Count + 1)
                {
                    TTapShape ttapShape = DrawingShapeCreator.GetMouseHoverTTapShape(this, new TTapMouseHoverGeometryProvider());
                    mouseHoverShapes.Add(ttapShape);
                }
            }
            //update the sort order in the mouse hover shape list
            mouseHoverShapes.ForEach(item => item.SortOrder = mouseHoverShapes.IndexOf(item));
        }

        /// <summary>
        /// Handle Add Shape In Canvas
        /// </summary>
        public override void OnAddedInCanvas()
        {
            // TTaps created before the link was on a canvas are added to it now.
            base.OnAddedInCanvas();
            // handle add in canvas for ttap
            foreach (TTapShape tTapShape in ChildTTapShapes)
            {
                AddInParentCanvas(tTapShape);
            }

            // On a single-layer canvas the connection handlers are hooked again. Because hooking
            // removes the handler first, they still fire only once.
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null && drawingCanvas.DrawingLayerController.ControllerType == Layers.LayerControlerType.SingleLayerController)
            {
                foreach (IConnection connection in connections)
                {
                    HookPropertyChange(connection, Connection_PropertyChanged, false);
                }
            }

            // The strategy is told last, after the link and its TTaps are on the canvas.
            if (ConnectionDrawingStrategy != null)
            {
                ConnectionDrawingStrategy.OnOwnerShapeAddedInCanvas();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Update Mouse Hover Shape Position 
        /// </summary>
        private void UpdateMouseHoverTTapShapePositions()
        {
            // Marker positions are derived from the existing splitter points.
            if (mouseHoverShapes != null && mouseHoverShapes.Count > 0)
            {
                IEnumerable<Point> givenPoints = connectorShape.GetSplitterPoints();

                //set the splitter as parent line and calculate equally distributed points on parent line
                Line parentLine = connectorShape as Line;
                // The connector is treated as a Line, so its start and end define the path the
                // markers sit on.
                var splitPointsList = GetSplitPositionsForMouseOver(parentLine, givenPoints.ToList());

                //sets position for all mouse hover shapes on the calculated points
                if (splitPointsList.Count() >= mouseHoverShapes.Count)
                {
                    // Positions are applied only when there are at least as many points as
                    // markers. Otherwise the markers keep their old positions.
                    int count = 0;
                    foreach (TTapShape ttapShape in mouseHoverShapes)
                    {
                        ttapShape.UpdatePosition(splitPointsList.ElementAt(count));
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the positions for the out ttap shapes that are added in the connection shape
        /// </summary>
        /// <param name="parentLine">The parent line/connection</param>
        /// <param name="givenPoints">List of all the positions where out ttaps are added in a connection shape</param>
        /// <returns>List of calculated positions<see cref="Point"/></returns>
        private IList<Point> GetSplitPositionsForMouseOver(Line parentLine, IList<Point> givenPoints)
        {
            // The distance from the line start to the first splitter is used as a step. Markers
            // sit at half a step, then one step further each time; for example, with the first
            // splitter at 10 and two splitters, the markers are at 5, 15 and 25.
            List<Point> splitPoints = new List<Point>();
            if (givenPoints.Count > 0)
            {
                // Only the first splitter sets the step, so later splitters do not move the
                // markers.
                double distance = DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(parentLine.Start, givenPoints[0]);
                foreach (Point givenPoint in givenPoints)
                {
                    int index = givenPoints.IndexOf(givenPoint);
                    Point splitPoint = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(parentLine.Start,
                        parentLine.End, distance / 2 + (distance * index), false);
                    splitPoints.Add(splitPoint);

                    // After the last splitter, one more point is added past it, which gives one
                    // point per gap.
                    if (index == givenPoints.Count - 1)
                    {
                        splitPoint = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(parentLine.Start,
                            parentLine.End, distance / 2 + (distance * (index + 1)), false);
                        splitPoints.Add(splitPoint);
                    }
                }
            }
            else
            {
                // With no splitters, the single marker sits at the line's centroid.
                splitPoints.Add(parentLine.GetCentroid());
            }
            return splitPoints;
        }

        /// <summary>
        /// Runs after every geometry or splitter change, so that hover markers and arrows follow
        /// the line.
        /// </summary>
        private void UpdateAllChildShapesCentriod()
        {
            //update mouse hover shape position
            UpdateMouseHoverTTapShapePositions();

            //update position of all link direction shape
            linkDirectionShapes.ForEach(linkArrow => {
                linkArrow.PositionUpdated();
            });
        }

        #region TTapShape and LinkDirectionShape
        /// <summary>
        /// It will create TTapShape and add-it to ConnectionShape.
        /// </summary>
        /// <param name="connectedShape">Index where new point need to inserted</param>
        public TTapShape AddNewChildTTapShape(IDrawableShape connectedShape, int insertLocation = -1)
        {
            // Creates a TTap connected to the given shape and inserts it as a splitter at
            // insertLocation, which defaults to -1 and is passed to AddSplitter unchanged. It then
            // styles the TTap, moves the children and adds it to the canvas.
            TTapShape tTapShape = DrawingShapeCreator.GetDefaultTTapShape(this, new TTapShapeGeometryProvider());
            tTapShape.SupportedFeatureType |= SupportedFeatureType.KeyMovement;
            // The TTap becomes a dependent and is hooked before insertion, so its later IsDeleted
            // or ParentConnectionShape events reach this link.
            tTapShape.ConnectedShape = connectedShape;
            DependentShapes.Add(tTapShape);

            //hook the event for the new shape
            HookPropertyChange(tTapShape, ChildTTapShape_PropertyChanged, false);

            //Insert
            connectorShape.AddSplitter(tTapShape, insertLocation);

            // Styling happens after insertion, and this is the only add method that also adds the
            // TTap to the canvas.
            tTapShape.UpdateStyle();
            UpdateAllChildShapesCentriod();

            //added in the canvas
            AddInParentCanvas(tTapShape);

            return tTapShape;
        }

        /// <summary>
        /// It will insert TTapShape and add-it to ConnectionShape at Given Index.
        /// </summary>
        /// <param name="tTapShape">TTapShape which need to be insert.</param>
        /// <param name="index">Index where new point need to inserted</param>
        public void InsertChildTTapShape(TTapShape ttapShape, int index)
        {
            // The index must lie between 0 and the current splitter count inclusive. For example,
            // with 3 TTaps an index of 3 appends and an index of 4 is ignored.
            int shapeCount = ChildTTapShapes.Count;
            if ((index < 0) || (index > shapeCount))
            {
                return;
            }

            // Unlike AddNewChildTTapShape, this does not add the TTap to the canvas or restyle it.
            ttapShape.ParentConnectionShape = this;
            DependentShapes.Add(ttapShape);

            //hook the event for the new shape
            HookPropertyChange(ttapShape, ChildTTapShape_PropertyChanged, false);

            //Insert
            connectorShape.AddSplitter(ttapShape, index);

            //update the position of all the child shapes that are hooked to the connection shape
            UpdateAllChildShapesCentriod();
        }

        /// <summary>
        /// Adds child TTapShape when assigned to connection as an extra TTap. 
        /// </summary>
        /// <param name="ttapShape">TTapShape which need to be added.</param>
        /// <param name="addAsDependentShape">indiactes whether to add the ttap shpe parameter as dependent shape or not</param>
        public void AddChildTTapShape(TTapShape ttapShape, bool addAsDependentShape = true)
        {
            // The TTap is always appended at the end.
            ttapShape.ParentConnectionShape = this;

            // Passing false attaches the TTap as a splitter without making it a dependent of this
            // link.
            if (addAsDependentShape)
            {
                DependentShapes.Add(ttapShape);
            }

            //hook the event for the new shape
            HookPropertyChange(ttapShape, ChildTTapShape_PropertyChanged, false);

            //Insert
            connectorShape.AddSplitter(ttapShape, -1);

            //update the position of all the child shapes that are hooked to the connection shape
            UpdateAllChildShapesCentriod();
        }

        /// <summary>
        /// Adds child TTapShape when assigned to connection and update if already exists - order matters
        /// </summary>
        /// <param name="tTapshapes">TTapShape which need to be added and in arranged in the order.</param>
        public void AddChildTTapShapesInGivenOrder(IEnumerable<TTapShape> tTapshapes)
        {
            // Listed TTaps end up last and in the given order, after any splitters not in the
            // list.
            foreach (TTapShape ttapShape in tTapshapes)
            {
                // A match is by identity or by sharing a parent graphical item, so a new shape for
                // an existing node reuses the old splitter.
                TTapShape existingTTap = ChildTTapShapes.FirstOrDefault(shape => shape == ttapShape || shape.ParentGraphicalItem == ttapShape.ParentGraphicalItem);
                if (existingTTap == null)
                {
                    ttapShape.ParentConnectionShape = this;
                    DependentShapes.Add(ttapShape);

                    //hook the event for the new shape
                    HookPropertyChange(ttapShape, ChildTTapShape_PropertyChanged, false);
                    // A new TTap is appended, with its parent, dependency and hook set up exactly
                    // as in AddChildTTapShape.
                    connectorShape.AddSplitter(ttapShape, -1);
                }
                else
                {
                    //update the position of the tap - order matters
                    connectorShape.RemoveSplitter(existingTTap);
                    // An existing match is removed and appended again. For example, with A, B, C
                    // held and B then A given, the result is C, B, A.
                    connectorShape.AddSplitter(existingTTap, -1);
                }
            }

            //update the position of all the child shapes that are hooked to the connection shape
            UpdateAllChildShapesCentriod();
        }

        /// <summary>
        /// Handles ChildTTapShape_PropertyChanged
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Argument of the event</param>
        private void ChildTTapShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A deleted TTap is unhooked and dropped from the splitters, and one hover marker is
            // removed so that markers stay one more than splitters.
            if (e.PropertyName == "IsDeleted")
            {
                //On TTapDelete, unhook the connection
                TTapShape ttapShape = (TTapShape)sender;
                HookPropertyChange(ttapShape, ChildTTapShape_PropertyChanged, true);

                //remove splitter shape
                connectorShape.RemoveSplitter(ttapShape);

                //remove the mouse over shape that represents the splitter which got deleted
                if (mouseHoverShapes.Count > 0)
                {
                    // The first marker is removed rather than the one at the gap, because
                    // UpdateAllChildShapesCentriod moves every remaining marker afterwards.
                    TTapShape shapeToDelete = mouseHoverShapes.ElementAt(0);
                    mouseHoverShapes.Remove(shapeToDelete);
                    shapeToDelete.DeleteShape();
                }

                ttapShape.DeleteShape();

                UpdateAllChildShapesCentriod();
            }
            else if (e.PropertyName == "Text")
            {
                // A text change on a TTap bound to a T-link node stores a clone of its shape data
                // on the node. It then calls UpdateReferenceTextDrawingData with null and rebuilds
                // the reference text.
                TTapShape ttapShape = (TTapShape)sender;
                GraphicalTLinkNode graphicalTLinkNodedomainObject = ttapShape.ParentGraphicalItem as GraphicalTLinkNode;
                if (graphicalTLinkNodedomainObject != null)
                {
                    SinglePointData shapeData = (SinglePointData)ttapShape.GetShapeData().Clone();
                    graphicalTLinkNodedomainObject.SetProperty("DrawingData", shapeData);
                    // The node's data is updated before the reference text is rebuilt on the
                    // TTap's canvas.
                    graphicalTLinkNodedomainObject.UpdateReferenceTextDrawingData(null);

                    // Updating the references
                    DrawingCanvas parentDrawingCanvas = ttapShape.GetParentDrawingCanvas();
                    if (parentDrawingCanvas != null)
                    {
                        parentDrawingCanvas.CreateAndAddReferenceText(graphicalTLinkNodedomainObject, ttapShape);
                    }
                }
            }
            else if (e.PropertyName == "ParentConnectionShape")
            {
                // When a TTap moves to another link, it is unhooked, removed from the splitters
                // and removed from the dependents here. The hover markers are left as they are.
                TTapShape ttapShape = (TTapShape)sender;
                if (ttapShape.ParentConnectionShape != this)
                {
                    // unhook the event
                    HookPropertyChange(ttapShape, ChildTTapShape_PropertyChanged, true);

                    // update the state - remove ttap shape
                    connectorShape.RemoveSplitter(ttapShape);
                    DependentShapes.Remove(ttapShape);
                    UpdateAllChildShapesCentriod();
                }
            }
        }

        /// <summary>
        /// updates opacity for connection shape based on the power nodes present on the given device(s).
        /// </summary>
        /// <param name="powerNodes">List of Power Nodes</param>
        internal void UpdateOpacity(List<TLinkNode> powerNodes)
        {
            // Given the power nodes in focus, each end counts as visible when its item shares a
            // node with them. The link stays fully opaque when both ends are visible or when any
            // TTap is.
            if (powerNodes != null && powerNodes.Any())
            {
                // The source's nodes come from its parent item. A non-graphical parent yields no
                // nodes.
                List<TLinkNode> sourcePowerNodes = GetTLinkNodes(ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).ToList();

                // Gets power nodes for the destination
                List<IGraphicalDomainObject> sourceReferenceFloorGraphicalDomainObjects = new List<IGraphicalDomainObject>();
                // On the reference-line layer, the destination's nodes come from the objects that
                // are cross-sheet connected to its parent item's parent.
                if (LayerType == LayerType.ReferenceLine)
                {
                    sourceReferenceFloorGraphicalDomainObjects.AddRange(from crossSheet
                                                                        in ((ConnectionDestination.ParentGraphicalItem as DomainObjectBase).BelridorParent as GraphicalDomainObjectBase)
                                                                        .GetCrossSheetConnectedObjects()
                                                                        select crossSheet.DefaultAssignedGraphicalObject as IGraphicalDomainObject);
                }

                List<TLinkNode> destinationPowerNodes = new List<TLinkNode>();
                // When no cross-sheet objects are found, or on any other layer, the destination
                // item's own nodes are used.
                if (sourceReferenceFloorGraphicalDomainObjects.Any())
                {
                    foreach (IGraphicalDomainObject gdo in sourceReferenceFloorGraphicalDomainObjects)
                    {
                        destinationPowerNodes.AddRange(GetTLinkNodes(gdo).Cast<TLinkNode>());
                    }
                }
                else
                {
                    destinationPowerNodes.AddRange(GetTLinkNodes(ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject).Cast<TLinkNode>());
                }

                // Gets visibility of start and end point 
                bool isSourceEndPointVisible = powerNodes.Intersect(sourcePowerNodes).Any();
                // Visibility means at least one shared node. Equality is by the nodes' Equals.
                bool isDestinationEndPointVisible = powerNodes.Intersect(destinationPowerNodes).Any();

                // Starts true only when both ends match. A matching TTap further down also sets
                // it.
                bool isAnyTTapVisible = (isSourceEndPointVisible && isDestinationEndPointVisible);

                // Each TTap is shown or dimmed on its own. For example, with powerNodes {N1}, a
                // TTap on N1 is full and makes the link full even when both ends are dimmed.
                foreach (TTapShape ttapShape in ChildTTapShapes)
                {
                    IEnumerable<TLinkNode> ttapPowerNodes = GetTLinkNodes(ttapShape.ParentGraphicalItem as IGraphicalDomainObject);
                    if (powerNodes.Intersect(ttapPowerNodes).Any())
                    {
                        isAnyTTapVisible = true;
                        ttapShape.UpdateOpactity(OpacityOptions.Full, FullOpaqueShapeValue);
                    }
                    else
                    {
                        ttapShape.UpdateOpactity(OpacityOptions.Full, DimOpaqueShapeValue);
                    }
                }

                // The connector receives callbacks that report the visibility of each end and each
                // splitter. The splitter callback recomputes the TTap's nodes every time it is
                // called.
                connectorShape.IsEndPointVisible = (endPointType) => (endPointType == EndPointType.Source) ? isSourceEndPointVisible : isDestinationEndPointVisible;
                connectorShape.IsSplitterVisible = (splitter) =>
                {
                    IEnumerable<TLinkNode> ttapPowerNodes = GetTLinkNodes(((TTapShape)splitter).ParentGraphicalItem as IGraphicalDomainObject);
                    return powerNodes.Intersect(ttapPowerNodes).Any();
                };

                // The link's own opacity is applied last, and UpdateOpactity then redraws it.
                if (isAnyTTapVisible)
                {
                    UpdateOpactity(OpacityOptions.Full, FullOpaqueShapeValue);
                }
                else
                {
                    UpdateOpactity(OpacityOptions.Full, DimOpaqueShapeValue);
                }
            }
            else
            {
                // Without power nodes the callbacks are cleared. The opacities of the link and its
                // TTaps are left unchanged.
                connectorShape.IsEndPointVisible = null;
                connectorShape.IsSplitterVisible = null;
            }
        }

        /// <summary>
        /// updates link direction shape opacity based on the power nodes present on the given device(s) and also connection shape
        /// </summary>
        /// <param name="powerNodes">List of Power Nodes</param>
        internal void UpdateLinkDirectionOpacity(List<TLinkNode> powerNodes)
        {
            // Each arrow takes the dimmed value when either of its end shapes is exactly at the
            // dimmed value, and full opacity otherwise. It reads whatever UpdateOpacity last set
            // on those ends.
            if (powerNodes != null && powerNodes.Any())
            {
                //if opacity is 0.05 then set opacity of connection shape and also the corresponding direction shape.
                linkDirectionShapes.ForEach(shape =>
                {
                    // The comparison is exact equality with DimOpaqueShapeValue, so any other
                    // reduced opacity counts as full.
                    if ((shape.SourceShape as ContainerVisual).Opacity == DimOpaqueShapeValue || (shape.DestinationShape as ContainerVisual).Opacity == DimOpaqueShapeValue)
                    {
                        shape.UpdateOpactity(OpacityOptions.Full, DimOpaqueShapeValue);
                    }
                    else
                    {
                        shape.UpdateOpactity(OpacityOptions.Full, FullOpaqueShapeValue);
                    }
                });
            }
        }

        /// <summary>
        /// Update Opactiy for connection shape that includes it's child shapes.
        /// </summary>
        /// <param name="opacityOption">Opacity option</param>
        /// <param name="opacityLevel">Opacity level</param>
        public override void UpdateOpactity(OpacityOptions opacityOption, double opacityLevel)
        {
            // Redrawing after the base update makes the line and endpoints take the new level,
            // including when child shapes have come or gone.
            base.UpdateOpactity(opacityOption, opacityLevel);

            // Refresh to update maintain opacity level applied for line and endpoints wrongly 
            // when new child shape added to the connection (or) existing child shape will comes/goes from the connection.
            RefreshDrawing();
        }

        /// <summary>
        /// Handles navigation over wires directionShape
        /// </summary>
        public void UpdatePowerDirectionArrows()
        {
            // When the source is a TTap on another link, that parent link rebuilds first. This
            // walks up a chain of TTaps before this link rebuilds its own arrows.
            if ((ConnectionSource as TTapShape) != null && (ConnectionSource as TTapShape).ParentConnectionShape != null)
            {
                (ConnectionSource as TTapShape).ParentConnectionShape.UpdatePowerDirectionArrows();
            }

            // Only the internal rebuild runs for this link, so the walk up never comes back down.
            UpdatePowerDirectionArrowsInternal();
        }

        private void UpdatePowerDirectionArrowsInternal()
        {
            // All existing arrows are removed from the dependents and deleted before new ones are
            // built, so repeated calls never pile up arrows.
            linkDirectionShapes.ToList().ForEach(linkDirectionShape => {
                DependentShapes.Remove(linkDirectionShape);
                linkDirectionShape.DeleteShape();
            });

            linkDirectionShapes.Clear();

            // Arrows are built only for links that need TTap links and whose link type requires
            // direction shapes. Any other owner leaves the link with no arrows.
            Link link = DomainObjectUtilities.GetLinkFromConnection(GetOwnerConnection());
            if (link != null && link.RequiresTTapLink && link.LinkInfo.LinkType.IsDirectionShapeRequired())
            {
                // One candidate arrow is made per segment, from the source through each splitter
                // in order to the destination. For example, two TTaps give three segments.
                IDrawableShape lastShape = connectionSource;
                foreach (TTapShape ttapShape in ChildTTapShapes)
                {
                    AddNewDirectionArrowShape(lastShape, ttapShape);
                    lastShape = ttapShape;
                }
                AddNewDirectionArrowShape(lastShape, connectionDestination);
            }
            // Raised whether or not any arrow was built.
            OnPropertyChanged("PowerDirectionArrowsUpdated");
        }

        /// <summary>
        /// It will create LinkDirectionShape and add it to ConnectionShape.
        /// </summary>
        private void AddNewDirectionArrowShape(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
            // A missing end skips the segment without an arrow.
            if (sourceShape == null || destinationShape == null)
            {
                return;
            }

            IGraphicalDomainObject sourceGraphicalObject = sourceShape.ParentGraphicalItem as IGraphicalDomainObject;
            IGraphicalDomainObject destGraphicalObject = destinationShape.ParentGraphicalItem as IGraphicalDomainObject;

            // Device nodes that supply power to a shade are left out, here for the source.
            List<TLinkNode> nodeSource = GetTLinkNodes(sourceGraphicalObject).Where(node => (node.TLinkNodeType != TLinkNodeType.Device) || (node.GetAssociatedDevice().IsSupplyingPowerToShade == false)).ToList();
            List<TLinkNode> destNodes = new List<TLinkNode>();

            // A reference-text destination gets its nodes from the cross-floor lookup based on the
            // source nodes. Other destinations use their own item's nodes.
            if (destinationShape.LayerType == LayerType.ReferenceText)
            {
                destNodes.AddRange(GetCrossFloorTLinkNodes(nodeSource));
            }
            else
            {
                destNodes.AddRange(GetTLinkNodes(destGraphicalObject));
            }
            // The same shade-supply filter is applied to the destination nodes.
            destNodes = destNodes.Where(node => (node.TLinkNodeType != TLinkNodeType.Device) || (node.GetAssociatedDevice().IsSupplyingPowerToShade == false)).ToList();

            // Power flow is checked in both directions between the two node sets.
            bool isSourceGiving = PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom(nodeSource, destNodes);
            bool isDestinationGiving = PowerAssignmentManager.IsAnyPowerSupplyGivingPowerFrom(destNodes, nodeSource);

            // The arrow is placed midway between the centroids of the segment's two ends.
            Point positionPoint = DrawingUtilityFactory.GetDrawingUtility.GetCenterPointBetweenTwoPoints(sourceShape.GetCentroid(), destinationShape.GetCentroid());
            // An arrow is drawn only when power flows one way. For example, a giving source and a
            // non-giving destination give an arrow from source to destination; both or neither
            // giving draw nothing.
            if ((isSourceGiving && !isDestinationGiving) || (!isSourceGiving && isDestinationGiving))
            {
                LinkDirectionShape powerDirectionShape = DrawingShapeCreator.GetPowerDirectionShape(this, positionPoint);
                powerDirectionShape.SourceShape = isSourceGiving ? sourceShape : destinationShape;
                powerDirectionShape.DestinationShape = isSourceGiving ? destinationShape : sourceShape;

                linkDirectionShapes.Add(powerDirectionShape);
                DependentShapes.Add(powerDirectionShape);

                //added in the cavas
                AddInParentCanvas(powerDirectionShape);
                powerDirectionShape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Get TLinkNode of Destination Client
        /// </summary>
        /// <param name="sourceNodes">TLink Node</param>
        /// <returns>IEnumerable<TLinkNode></returns>
        private IEnumerable<TLinkNode> GetCrossFloorTLinkNodes(IList<TLinkNode> sourceNodes)
        {

            // Returns an empty sequence when either endpoint is disposed.
            List<TLinkNode> crossFloorNodes = new List<TLinkNode>();

            // For each source device node whose parent is a TLink under a TLinkNode, that outer
            // TLinkNode is collected when it lies on another floor.
            if (!ConnectionDestination.IsDisposed && !ConnectionSource.IsDisposed)
            {
                sourceNodes.ForEach(node =>
                {
                    if (node.TLinkNodeType == TLinkNodeType.Device && node.BelridorParent is TLink && node.BelridorParent.BelridorParent is TLinkNode)
                    {
                        TLinkNode ccfLink = node.BelridorParent.BelridorParent as TLinkNode;
                        // An outer node with no floor, or on the same floor as the device, is left
                        // out.
                        if (ccfLink.DefaultParentFloor != null && ccfLink.DefaultParentFloor != node.Device.DefaultParentFloor)
                        {
                            crossFloorNodes.Add(ccfLink);
                        }
                    }
                });

                // The nodes of every object cross-sheet connected to the destination's parent item
                // are added as well.
                IEnumerable<ProjectDomainObjectBase> crossSheetConnectedObjects = ((connectionDestination.ParentGraphicalItem as DomainObjectBase).BelridorParent as GraphicalDomainObjectBase).GetCrossSheetConnectedObjects();
                foreach (ProjectDomainObjectBase crossSheet in crossSheetConnectedObjects)
                {
                    crossFloorNodes.AddRange(GetTLinkNodes(crossSheet.DefaultAssignedGraphicalObject as IGraphicalDomainObject));
                }
            }

            // Duplicates from the two sources are removed by Distinct.
            return crossFloorNodes.Distinct();
        }

        /// <summary>
        /// Gets T-Link nodes
        /// </summary>
        /// <param name="graphicalDomainObject">The graphical domain object</param>
        /// <returns>Collection of <see cref="TLinkNode"/></returns>
        private List<TLinkNode> GetTLinkNodes(IGraphicalDomainObject graphicalDomainObject)
        {
            // Null gives an empty list, so callers can intersect without null checks.
            if (graphicalDomainObject != null)
            {
                return graphicalDomainObject.ConnectionInfo.GetTLinkNodes().ToList();
            }

            return new List<TLinkNode>();
        }
        #endregion

        /// <summary>
        /// Get Owner Connections
        /// </summary>
        /// <returns></returns>
        public IConnection GetOwnerConnection()
        {
            // An uncommitted link whose source is a TTap borrows the owner connection of the link
            // that TTap sits on, recursively.
            if (!IsCommited)
            {
                TTapShape outTTapShape = this.ConnectionSource as TTapShape;
                if (outTTapShape != null && outTTapShape.ParentConnectionShape != null)
                {
                    return outTTapShape.ParentConnectionShape.GetOwnerConnection();
                }
            }
            // The reference-line cases below also return the first connection. Every other case
            // falls through to the first connection, or null when the list is empty.
            if (LayerType == LayerType.ReferenceLine)
            {
                // Exactly two connections from a source that is the first device after a TTap,
                // none of them a shade power supply output, resolve to the first.
                if (connections.Count == 2 && ConnectionSource.ParentGraphicalItem.IsFirstDeviceAfterTTap() && !connections.Any(conn => conn.ConnectionTypes.Any(connType => connType == OutputConnection.ShadePowerSupplyOutput)))
                {
                    return connections[0];
                }
                else if (connections.Count == 1 && ((connections[0].ConnectionTypes.Any(conType => (conType is LinkConnection && ((LinkConnection)conType).LinkType.IsTTapSupported()) ||
                    (conType == OutputConnection.PowerSupplyOutput && conType.ParentConnectionType == ParentConnectionType.TLink))) &&
                    (((IGraphicalDomainObject)ConnectionSource.ParentGraphicalItem).GetCrossFloorConnections()).OfType<Link>().Count(link => link.LinkInfo.LinkType.IsTTapSupported()) == 1 ||
                    connections[0].ConnectionTypes.Any(conType => conType.IsWiredInputConnection())))
                {
                    // With a single connection, the first is chosen when it is a TTap-capable link
                    // or T-link power supply output and the source has exactly one TTap-capable
                    // cross-floor link, or when it is a wired input.
                    return connections[0];
                }
            }
            ///Else shadeswitchleg will be getting null for its connection on TTap n drageddrop of the switch
            return connections.FirstOrDefault();
        }

        /// <summary>
        /// Validate Connection
        /// </summary>
        /// <param name="connectionToAdd">Connection to be added</param>
        /// <returns></returns>
        private bool ValidateConnection(IConnection connectionToAdd)
        {
            // Null is always rejected.
            bool isValid = (connectionToAdd != null);

            if (isValid)
            {
                // For PowerSupplyOutput -> only Link connection will be added to a connection shape.
                PowerSupplyOutput powerSupplyOutputConnection = connectionToAdd as PowerSupplyOutput;
                // A PowerSupplyOutput is valid only when a Link can be derived from it. That Link,
                // if already held, is removed so the power supply output takes its place.
                if (powerSupplyOutputConnection != null)
                {
                    Link link = DomainObjectUtilities.GetLinkFromConnection(powerSupplyOutputConnection);
                    if (link == null)
                    {
                        isValid = false;
                    }
                    else
                    {
                        // Link has power supply so remove the already added power supply.
                        RemoveConnection(link);
                    }
                }

                // A connection rejected above is accepted again when any of its types is a shade
                // power supply output. Connections that were never rejected skip this check.
                if (!isValid) //checking isValid because If we dermines that PowerSupplyOutput as powersupplyoutput not valid then no need to do below check
                {
                    IEnumerable<ConnectionType> connectionTypeList = connectionToAdd.ConnectionTypes;

                    if (connectionTypeList.Any(connType => connType == OutputConnection.ShadePowerSupplyOutput))
                    {
                        isValid = true;
                    }
                }

                // we only allow one connection for a Link object.
                if (connectionToAdd is Link && connections.Any(connection => (connection is PowerSupplyOutput) && DomainObjectUtilities.GetLinkFromConnection(connection) == connectionToAdd))
                {
                    // A Link is rejected when a held PowerSupplyOutput already resolves to it, so
                    // that link stays represented only through its power supply output.
                    isValid = false;
                }
            }

            return isValid;
        }
        #endregion

        #region IDisplayableWithoutCommit

        /// <summary>
        /// Gets or sets value indicating whether the line is committed or not.
        /// </summary>
        public bool IsCommited { get; private set; }

        /// <summary>
        /// Commit
        /// </summary>
        public void Commit()
        {
            // Committed links take their style from GetStyle in ApplySelectionStyles and stop
            // borrowing owner connections through a TTap source.
            IsCommited = true;
        }

        /// <summary>
        /// UnCommit
        /// </summary>
        public void Uncommit()
        {
            // Uncommitted links use the default destination style and can borrow a TTap parent's
            // owner connection.
            IsCommited = false;
        }
        #endregion

        /// <summary>
        /// Determines if explicit delete connection should require
        /// </summary>
        /// <returns></returns>
        public bool IsExplicitDeletionRequire()
        {
            // True for committed links that are not already fading out. A fading link deletes
            // itself when its animation ends.
            return IsCommited && shapeFadeOutAnimation == null;
        }

        /// <summary>
        /// Checks if connections are same by checking the conneciton source and destinations
        /// </summary>
        /// <param name="anotherConnectionShape">Connection Shape</param>
        /// <returns>True or false</returns>
        public bool CheckSourceAndDestinationAreSame(ConnectionShape anotherConnectionShape)
        {
            bool sourceAndDestinationAreSame = false;

            // When both sources are TTaps, the links match if the TTaps sit at equal centroids and
            // the destinations are equal, compared in that direction only.
            if ((ConnectionSource is TTapShape) && (anotherConnectionShape.ConnectionSource is TTapShape))
            {
                sourceAndDestinationAreSame = connectionSource.GetCentroid().Equals(anotherConnectionShape.ConnectionSource.GetCentroid()) && ConnectionDestination.Equals(anotherConnectionShape.ConnectionDestination);
            }
            else
            {
                // Other links match in either direction. For example, a link from A to B equals
                // one from B to A.
                sourceAndDestinationAreSame = (ConnectionSource.Equals(anotherConnectionShape.ConnectionSource) && ConnectionDestination.Equals(anotherConnectionShape.ConnectionDestination)) ||
                                              (ConnectionSource.Equals(anotherConnectionShape.ConnectionDestination) && ConnectionDestination.Equals(anotherConnectionShape.ConnectionSource));
            }

            return sourceAndDestinationAreSame;
        }

        /// <summary>
        /// Gets connection source shape.
        /// </summary>
        public IDrawableShape GetSourceItemShape()
        {
            // Returns the watched source item shape: the parent item's shape for a selectable
            // child, or null if it was never set on a multi-layer canvas.
            return sourceGraphicalItemShape;
        }

        /// <summary>
        /// Gets connection destination shape.
        /// </summary>
        public IDrawableShape GetDestinationItemShape()
        {
            // Returns the watched destination item shape, under the same rules as
            // GetSourceItemShape.
            return destinationGraphicalItemShape;
        }
    }
}
