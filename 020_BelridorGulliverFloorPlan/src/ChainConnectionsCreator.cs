/*
 * Keeps the chain of connection lines between the graphical objects of one owning data object in
 * step with that owner. CreateConnection draws the first chain from a shape map. Later property
 * changes on the owner trigger either a per-object rebuild or a full removal, and shared helpers
 * add or delete single ConnectionShapes on each floor's drawing canvas. Links only ever join
 * neighbours in the owner's sorted order, and only when both sit on the same canvas. The instance
 * stays subscribed to the owner until the owner reports IsDeleted, which also unregisters it from
 * the parent factory, or until Dispose is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// To create chain connections whenever switchleg is deleted or restored.
    /// 1. Create an object of this class whenever SwitchLegFixtureAssignment is getting drawn.
    /// 2. As and when the connections are getting deleted or restored on switchleg. We will reflect this changes through this class.
    /// 3. As and when connections are getting deleted for any graphical item under switchleg. This object will perform corresponding operation.
    /// </summary>
    public class ChainConnectionsCreator : ICanvasConnectionCreator, IDisposable
    {
        /// <summary>
        /// Supplies the sorted graphical objects whose shapes are chained; Dispose sets it to null,
        /// so no method should run after that.
        /// </summary>
        private IGraphicalData ownerObject;
        /// <summary>
        /// Decides whether updates are acted on and is the factory this instance unregisters from;
        /// it becomes null after IsDeleted or Dispose, and both of those also unsubscribe from the
        /// owner.
        /// </summary>
        private CanvasConnectionFactory? parent;
        #region Constructor
        /// <summary>
        /// Subscribes to the owner at once; only an IsDeleted notification or Dispose removes the
        /// subscription.
        /// </summary>
        public ChainConnectionsCreator(IGraphicalData graphicalData, CanvasConnectionFactory parentConnectionFactory)
        {
            parent = parentConnectionFactory;
            ownerObject = graphicalData;
            ownerObject.PropertyChanged += OwnerObject_PropertyChanged;
        }

        void OwnerObject_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A data update rebuilds the links of every object, but only while the parent
                // factory has property listening switched on.
                case "GraphicalDataUpdated":
                    if (parent!.ListenPropertyChanges)
                    {
                        RecreateConnections();
                    }
                    break;
                // Connections are removed before the handler detaches and unregisters, after which
                // this instance receives no further notifications from the owner.
                case "IsDeleted":
                    DeleteConnections();
                    ownerObject.PropertyChanged -= OwnerObject_PropertyChanged;
                    // To unregister from parent canvas connection facotory
                    parent!.UnRegister(ownerObject);
                    parent = null;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Recreate connections whenever chainconnection enabled or disabled.
        /// </summary>
        private void RecreateConnections()
        {
            // Runs the per-object rebuild for each object in sorted order, so each pass keeps or
            // adds that object's links to its two neighbours.
            ownerObject.GetSortedGraphicalObjects().ForEach(gdo => RecreateConnections(gdo));
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// To create connections on chain connection.
        /// </summary>
        /// <param name="canvas">DrawingCanvas object</param>
        /// <param name="shapeMap">Dictionary of IShape -> GraphicalDomainObject.Id</param>
        public void CreateConnection(ICanvas canvas, Dictionary<uint, IShape> shapeMap)
        {
            // Chains shapes in the owner's sort order: with objects A, B and C all in the map, the
            // loop links A to B and then B to C; on the first pass there is no previous shape, so
            // nothing is drawn.
            IEnumerable<IGraphicalDomainObject> listOfGraphicalObjects = ownerObject.GetSortedGraphicalObjects();
            IDrawableShape? previousShape = null;
            IDrawableShape? currentShape = null;

            foreach (IGraphicalDomainObject item in listOfGraphicalObjects)
            {
                GraphicalDomainObjectBase afp = (GraphicalDomainObjectBase)item;

                // An object with no entry in shapeMap does not change currentShape.
                if (shapeMap.ContainsKey(afp.Id))
                {
                    currentShape = shapeMap[afp.Id] as IDrawableShape;
                }

                // The helper skips null shapes and shapes that share a group; a shape repeated
                // from an object with no entry is not linked to itself.
                if (previousShape != currentShape)
                {
                    CreateConnectionBetweenShape(canvas, previousShape, currentShape);
                }

                previousShape = currentShape;
            }
        }
        #endregion
        /// <summary>
        /// To recreate connections whenever some GraphicalDomainObject is deleted or restored.
        /// In case of restore, previous and next shapes need to be connected with newly created shape the connections delete request.
        /// </summary>
        /// <param name="graphicalDomainObject">GraphicalDomainObject</param>
        public void RecreateConnections(IGraphicalDomainObject graphicalDomainObject)
        {
            // Keeps the given object's links to its immediate predecessor and successor, creates
            // any that are missing, and deletes every other explicitly deletable connection that
            // touches its shape. Nothing happens when the object's floor has no drawing canvas.
            GraphicalDomainObjectBase graphicalDomainObjectBase = (graphicalDomainObject as GraphicalDomainObjectBase)!;
            DrawingCanvas? parentCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(graphicalDomainObjectBase.DefaultParentFloor);

            if (parentCanvas != null)
            {
                IDrawableShape graphicalShape = parentCanvas.GetCompositeShape(graphicalDomainObjectBase);

                //Connection should explicitly deleted only when
                //1. Chain connection is disable
                //2. Chain cnnection is enabled and the one of the shape is OCG
                List<ConnectionShape> connectionShapesToDelete = parentCanvas.GetConnectionShapesForShape(graphicalShape).Where(cs => cs.IsExplicitDeletionRequire()).ToList();

                List<IGraphicalDomainObject> graphicalDomainObjects = ownerObject.GetSortedGraphicalObjects().ToList();

                // For the first item, index - 1 is -1 and ElementAtOrDefault returns null, so no
                // previous link is attempted; the same happens past the last item for the next
                // link.
                int index = graphicalDomainObjects.IndexOf(graphicalDomainObject);

                // Setting previous connection
                GraphicalObjectBase? connectedGraphicalDomainObject = graphicalDomainObjects.OfType<GraphicalObjectBase>().ElementAtOrDefault(index - 1);

                // Links are only made within one canvas, so a neighbour on another floor's canvas
                // gets no link.
                if (connectedGraphicalDomainObject != null
                    && parentCanvas == FloorPlanRenderer.Instance.GetDrawingCanvasFor(connectedGraphicalDomainObject.DefaultParentFloor))
                {
                    // An existing link from the predecessor to this shape is kept by taking it off
                    // the deletion list; otherwise a new link is added.
                    ConnectionShape? connectionShape = connectionShapesToDelete.FirstOrDefault(shape => shape.ConnectionDestination == graphicalShape && shape.ConnectionSource != null && shape.ConnectionSource.ParentGraphicalItem == connectedGraphicalDomainObject);
                    if (connectionShape != null)
                    {
                        connectionShapesToDelete.Remove(connectionShape);
                    }
                    else
                    {
                        IDrawableShape connectedGraphicalShape = parentCanvas.GetCompositeShape(connectedGraphicalDomainObject);
                        CreateConnectionBetweenShape(parentCanvas, connectedGraphicalShape, graphicalShape);
                    }
                }

                // Setting next connection
                connectedGraphicalDomainObject = graphicalDomainObjects.OfType<GraphicalObjectBase>().ElementAtOrDefault(index + 1);

                if (connectedGraphicalDomainObject != null
                    && parentCanvas == FloorPlanRenderer.Instance.GetDrawingCanvasFor(connectedGraphicalDomainObject.DefaultParentFloor))
                {
                    // Mirrors the previous step, with this shape as the source and the successor
                    // as the destination.
                    ConnectionShape? connectionShape = connectionShapesToDelete.FirstOrDefault(shape => shape.ConnectionSource == graphicalShape && shape.ConnectionDestination != null && shape.ConnectionDestination.ParentGraphicalItem == connectedGraphicalDomainObject);
                    if (connectionShape != null)
                    {
                        connectionShapesToDelete.Remove(connectionShape);
                    }
                    else
                    {
                        IDrawableShape connectedGraphicalShape = parentCanvas.GetCompositeShape(connectedGraphicalDomainObject);
                        CreateConnectionBetweenShape(parentCanvas, graphicalShape, connectedGraphicalShape);
                    }
                }
                // Any candidate that was not matched to a neighbour is deleted here, subject to
                // the checks in DeleteConnection.
                DeleteConnection(connectionShapesToDelete);
            }
        }

        /// <summary>
        /// To create connection between source shape and destination shape.
        /// </summary>
        /// <param name="parentCanvas">Canvas</param>
        /// <param name="sourceShape">Drawanble Shape at start</param>
        /// <param name="destinationShape">Drwable Shape at end</param>
        private void CreateConnectionBetweenShape(ICanvas parentCanvas, IDrawableShape? sourceShape, IDrawableShape? destinationShape)
        {
            // No connection is made when either end is missing, or when both shapes share a group
            // id other than -1; a source with group id -1 always connects. For example, groups 3
            // and 3 are skipped, while 3 and 5 connect.
            if (sourceShape != null && destinationShape != null)
            {
                if (sourceShape.GetGroupId() != destinationShape.GetGroupId()
                    || sourceShape.GetGroupId() == -1)
                {
                    // The request pairs the destination with no existing connection object.
                    var connectionCreationRequest = new KeyValuePair<IShape, IConnection?>(destinationShape, null);
                    parentCanvas!.AddConnections(sourceShape, new List<KeyValuePair<IShape, IConnection?>>() { connectionCreationRequest });
                }
            }
        }

        /// <summary>
        /// To delete all the connections of graphical objects under this switchleg.
        /// </summary>
        private void DeleteConnections()
        {
            // Objects that are not GraphicalDomainObjectBase, or whose floor has no canvas, are
            // skipped; for the rest, every connection on the shape that needs explicit deletion is
            // passed to DeleteConnection.
            ownerObject.GetSortedGraphicalObjects().ForEach(graphicalDomainObject =>
            {
                GraphicalDomainObjectBase? graphicalDomainObjectBase = graphicalDomainObject as GraphicalDomainObjectBase;
                if (graphicalDomainObjectBase != null)
                {
                    DrawingCanvas? parentCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(graphicalDomainObjectBase.DefaultParentFloor);

                    if (parentCanvas != null)
                    {
                        IDrawableShape graphicalShape = parentCanvas.GetCompositeShape(graphicalDomainObjectBase);

                        //Connection should explicitly deleted only when
                        //1. Chain connection is disable
                        //2. Chain cnnection is enabled and the one of the shape is OCG
                        List<ConnectionShape> connectionShapesToDelete = parentCanvas.GetConnectionShapesForShape(graphicalShape).Where(cs => cs.IsExplicitDeletionRequire()).ToList();
                        DeleteConnection(connectionShapesToDelete);
                    }
                }
            });

        }
        #region Private Methods

        /// <summary>
        /// To delete all the connections in the collection.
        /// </summary>
        /// <param name="connectionShapesToDelete">IEnumerable<ConnectionShape></param>
        private void DeleteConnection(IEnumerable<ConnectionShape> connectionShapesToDelete)
        {
            // A connection with a missing end is always deleted. Otherwise a connection is kept if
            // either end is a Bench item or if it has an owner connection, since only ownerless
            // connections count as made by this class.
            foreach (ConnectionShape connection in connectionShapesToDelete)
            {
                //Source or destination might be null so check first
                if (connection.ConnectionSource == null || connection.ConnectionDestination == null)
                {
                    connection.DeleteShape();
                }
                else if (connection.ConnectionSource.ParentGraphicalItem.GraphicalItemType != GraphicalItemType.Bench
                        && connection.ConnectionDestination.ParentGraphicalItem.GraphicalItemType != GraphicalItemType.Bench
                        && IsConnectionCreatedByCreator(connection))
                {
                    connection.DeleteShape();
                }
            }
        }

        /// <summary>
        /// Returns the graphical data of the object's associated SwitchLegFixtureAssignment, or
        /// null when the associated domain object is of any other type or is null.
        /// </summary>
        public static IGraphicalData? GetChainConnectionOwner(IGraphicalDomainObject graphicalDomainObject)
        {
            SwitchLegFixtureAssignment? sfa = graphicalDomainObject.GetAssociatedDomainObject() as SwitchLegFixtureAssignment;
            if (sfa is not null)
            {
                return GraphicalDataFactory.GetGraphicalData(sfa);
            }

            return null;
        }

        /// <summary>
        /// Returns true exactly when the connection has no owner connection; DeleteConnection
        /// relies on this to leave owned connections alone.
        /// </summary>
        public bool IsConnectionCreatedByCreator(ConnectionShape connectionShape)
        {
            // Connection creator only creates connection with no owner.
            // Therefore, a connection with no owner is treated as created by the connection creator.
            if (connectionShape.GetOwnerConnection() is null)
            {
                return true;
            }

            return false;
        }
        #endregion
        /// <summary>
        /// Detaches from the owner and drops both references; removing the handler again after an
        /// IsDeleted notification has no effect, because removing a handler that is not attached
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            ownerObject.PropertyChanged -= OwnerObject_PropertyChanged;
            ownerObject = null!;
            parent = null;
        }
    }
}
