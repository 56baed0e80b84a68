/*
 * Builds the canvas content for a floor plan sheet and loads the sheet's background page image.
 * AddAllGraphicalObjectsOnCanvas walks the sheet's graphical objects and keeps a map from object
 * Id to canvas shape. It uses that map to draw wiring from connection owners, to attach link
 * connections once every shape exists, and to let the connection factory finish its registered
 * connections. The incremental methods (CreateAllConnections, CreateConnectionsForGraphicalItem,
 * RemoveConnectionsForGraphicalItem) look shapes up on an existing DrawingCanvas instead of adding
 * them. Page images are rendered from the document once per sheet and stored as bytes in a static
 * caching strategy, which SetCachingStrategy must set before any image is loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Floo plan renderer classes.
    /// </summary>
    [BelridorLogging]
    public abstract class FloorPlanRendererBase : IDisposable
    {
        #region Fields

        /// <summary>
        /// Flag to indicate that the renderer is disposed off.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Reference to caching strategy.
        /// </summary>
        private static ICachingStrategy<String, byte[]> _cachingStrategy;

        /// <summary>
        /// The unique GUID for cache storage.
        /// </summary>
        private static Guid uniqueGuidForImageCaching = Guid.NewGuid();

        #endregion

        #region Properties

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static ILogger<FloorPlanRendererBase> Log => BelridorLogging<FloorPlanRendererBase>.Log;

        /// <summary>
        /// Get Connection Factory.
        /// </summary>
        public CanvasConnectionFactory ConnectionFactory => connectionFactory;

        /// <summary>
        /// CanvasConnectionFactory instance.
        /// </summary>
        protected CanvasConnectionFactory connectionFactory;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        protected FloorPlanRendererBase()
        {
            // Each renderer instance owns its own factory, and ConnectionFactory returns this same
            // object until Dispose sets it to null.
            connectionFactory = new CanvasConnectionFactory();
        }

        /// <summary>
        /// Fetches the canvas for the given graphical sheet.
        /// </summary>
        /// <param name="graphicalSheet">Graphical sheet.</param>
        /// <returns>IShape</returns>
        public abstract IShape FetchGraphicalSheetCanvas(GraphicalSheet graphicalSheet);

        /// <summary>
        /// Sets the caching strategy used for floor plan images.
        /// </summary>
        public static void SetCachingStrategy(ICachingStrategy<String, byte[]> cachingStrategy)
        {
            // The strategy is static, so replacing it affects every renderer, and images already
            // stored in the previous strategy are no longer found.
            Log.LogInformation("Setting caching strategy.");
            FloorPlanRendererBase._cachingStrategy = cachingStrategy;
        }

        /// <summary>
        /// GetUniqueKeyForCaching
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetUniqueKeyForCaching(uint id)
        {
            // The Guid is created once when the type is initialised, so keys differ between
            // process runs but stay stable within one run; for sheet Id 42 the key is the Guid
            // text followed by "+42".
            return $"{FloorPlanRendererBase.uniqueGuidForImageCaching}+{id}"; 
        }

        /// <summary>
        /// Add Graphical Item On Canvas.
        /// </summary>
        /// <param name="drawingCanvas">DrawingCanvas</param>
        /// <param name="graphicalItem">GraphicalItem</param>
        /// <returns>IShape</returns>
        protected IShape AddGraphicalItemOnCanvas(ICanvas drawingCanvas, GraphicalObjectBase graphicalItem)
        {
            // A null result means the item was refused by CanAddGraphicalItemOnCanvas, so callers
            // must check for null before mapping the shape.
            IShape shape = null;
            if (CanAddGraphicalItemOnCanvas(graphicalItem))
            {
                // The item's own layer controller is passed along, so the canvas places the shape
                // on the layer the item belongs to.
                shape = drawingCanvas.AddGraphicalItem(graphicalItem, graphicalItem.GetLayerController());
            }
            return shape;
        }

        /// <summary>
        /// Add graphical item on canvas.
        /// </summary>
        /// <param name="graphicalItem">Floor plan item</param>
        public virtual bool CanAddGraphicalItemOnCanvas(GraphicalObjectBase graphicalItem)
        {
            // Every item is allowed except an enclosure marked IsAutoAdded; the cast relies on
            // every item of type Enclosure being a GraphicalEnclosure.
            return graphicalItem.GraphicalItemType != GraphicalItemType.Enclosure 
                || !((GraphicalEnclosure)graphicalItem).IsAutoAdded;
        }

        /// <summary>
        /// Add connection between shapes is allowed.
        /// </summary>
        /// <returns>bool</returns>
        protected virtual bool CanAddLinkConnections()
        {
            // The base class always allows link connections; CreateConnectionsForLinks does
            // nothing when an override returns false.
            return true;
        }

        #endregion

        /// <summary>
        /// Adds all graphical objects and annotations on canvas.
        /// </summary>
        /// <param name="renderer">Renderer for the canvas.</param>
        /// <param name="graphicalSheet">Graphical sheet whose objects should be added on canvas.</param>
        public void AddAllGraphicalObjectsOnCanvas(ICanvas renderer, GraphicalSheet graphicalSheet)
        {
            // Objects and their wiring are added first and the annotations (lines, notes,
            // perimeters, clouds) after them; both steps go through ShouldAddGraphicalObject.
            AddGraphicalObjectsOnCanvas(renderer, graphicalSheet);
            AddAllGraphicalAnnotationsOnCanvas(renderer, graphicalSheet);
        }

        /// <summary>
        /// Adds all graphical objects on canvas.
        /// </summary>
        /// <param name="canvas">Canvas on which object are added.</param>
        /// <param name="graphicalSheet">Graphical sheet whose objects should be added on canvas.</param>
        private void AddGraphicalObjectsOnCanvas(ICanvas canvas, GraphicalSheet graphicalSheet)
        {
            // A null canvas makes the whole pass do nothing; with a non-null canvas,
            // graphicalSheet must not be null.
            if (canvas != null)
            {
                Log.LogDebug("Processing graphical objects of graphical sheet ID:{SheetId}", graphicalSheet.Id);
                // Links are gathered from every object during the loop and only turned into canvas
                // connections after the loop, once all shapes that can exist are in the map.
                List<Belridor.Gulliver.DomainObjects.IConnection> connectionsToBeAdded = new List<Belridor.Gulliver.DomainObjects.IConnection>();
                // Maps a graphical object Id to its shape; an auto-added object is mapped to its
                // parent's shape, so two Ids can share one shape.
                Dictionary<uint, IShape> graphicalObjectAndShapeMap = new Dictionary<uint, IShape>();

                // The same collection is used again as the membership test for connected objects,
                // so connections are drawn only to objects that belong to this sheet.
                var graphicalObjects = graphicalSheet.GetGraphicalDomainObjects();
                // Cove regions are never processed here, whatever ShouldAddGraphicalObject
                // returns.
                foreach (var graphicalObject in graphicalObjects.Where((gdo) => ShouldAddGraphicalObject(gdo) && gdo.GraphicalItemType != Belridor.Gulliver.DomainObjects.GraphicalItemType.CoveRegion))
                {
                    var domianObject = ((IGraphicalDomainObject)graphicalObject).GetAssociatedDomainObject();

                    // Objects with no Area ancestor are skipped completely: no shape, no gathered
                    // links and no registration with the connection factory.
                    Belridor.Gulliver.DomainObjects.Area associatedArea = domianObject.GetAncestorObject(ObjectType.Area) as Belridor.Gulliver.DomainObjects.Area;
                    if (associatedArea is not null)
                    {
                        // Objects in a disabled area are skipped, except when the area is a
                        // multi-suite room template.
                        if (associatedArea.ShouldDisableArea() && !associatedArea.IsMultiSuiteRoomTemplate)
                            continue;

                        Log.LogDebug("Processing graphical object ID:{ObjectId}", graphicalObject.Id);
                        // Fixtures get a shape only when the product type shows fixtures on the
                        // canvas; all other item types always do.
                        if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() || graphicalObject.GraphicalItemType != GraphicalItemType.FixtureAssignment)
                        {
                            // The Id may already be mapped, either because it was added earlier as
                            // the far end of another owner's connection or because it is the
                            // parent of an auto-added object; Dictionary.Add would throw on a
                            // duplicate.
                            if (!graphicalObjectAndShapeMap.ContainsKey(graphicalObject.Id))
                            {
                                AddGraphicalItemAndUpdateShapeMapping(canvas, graphicalObjectAndShapeMap,
                                    graphicalObject);
                            }
                        }

                        // Links are collected even when no shape was added, for example a hidden
                        // fixture; GetAssignedGraphicalObjectsForLink later ignores objects that
                        // have no shape.
                        connectionsToBeAdded.AddRange(graphicalObject.GetAssignedLinksThatSupportCanvasConnections());

                        // Wiring is drawn only from connection owners that actually received a
                        // shape.
                        if (domianObject is Belridor.Gulliver.DomainObjects.IConnectionOwner connectionOwner &&
                            graphicalObjectAndShapeMap.ContainsKey(graphicalObject.Id))
                        {
                            var graphicalObjectShape = graphicalObjectAndShapeMap[graphicalObject.Id];

                            var connectedObjects = connectionOwner.GetConnectedObjects();
                            if (connectedObjects != null)
                            {
                                Log.LogDebug("Processing connection objects.");
                                var shapeConnectionMap = new List<KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>>();
                                foreach (Belridor.Gulliver.DomainObjects.IConnectable connectable in connectedObjects)
                                {
                                    var connectedGraphicalObject = DomainObjectUtilities.GetGraphicalObject(connectable);

                                    // The far end must be on this sheet and must agree via
                                    // ShouldCreateConnection to show a connection for this
                                    // connectable.
                                    if (graphicalObjects.Contains(connectedGraphicalObject) &&
                                        ((IGraphicalDomainObject)connectedGraphicalObject).ShouldCreateConnection(connectable))
                                    {
                                        // Only connections whose owner's assigned graphical object
                                        // is the current object are drawn, so a connectable shared
                                        // by several owners gets one connection per owner and not
                                        // all of them here.
                                        foreach (Belridor.Gulliver.DomainObjects.IConnection connection in (connectable.ConnectedTo()).Where((conn) => conn.ConnectionOwner != null && graphicalObject.Equals(conn.ConnectionOwner.GetAssignedGraphicalObject())))
                                        {
                                            // Connections for which no shape style exists are not
                                            // drawn.
                                            if (connection != null && DrawingStyleFactory.GetConnectionShapeStyle(connection, connectedGraphicalObject as IDrawableShape) != null)
                                            {
                                                if (graphicalObjectAndShapeMap.ContainsKey(connectedGraphicalObject.Id))
                                                {
                                                    shapeConnectionMap.Add(new KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>(graphicalObjectAndShapeMap[connectedGraphicalObject.Id], connection));
                                                }
                                                else
                                                {
                                                    // A far end not drawn yet is added now, under the
                                                    // same fixture visibility rule, so connections can
                                                    // reach objects that come later in the loop.
                                                    if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas() || connectedGraphicalObject.GraphicalItemType != GraphicalItemType.FixtureAssignment)
                                                    {
                                                        AddGraphicalItemAndUpdateShapeMapping(canvas, graphicalObjectAndShapeMap,
                                                            connectedGraphicalObject);
                                                    }

                                                    // The map is checked again because adding may have
                                                    // produced no shape: the item was refused, a hidden
                                                    // fixture, or an auto-added object without a parent
                                                    // shape.
                                                    if (graphicalObjectAndShapeMap.ContainsKey(connectedGraphicalObject.Id))
                                                    {
                                                        shapeConnectionMap.Add(new KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>(graphicalObjectAndShapeMap[connectedGraphicalObject.Id], connection));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Called even when the list is empty, with all connections of this
                                // owner passed in one batch.
                                canvas.AddConnections(graphicalObjectShape, shapeConnectionMap);
                                Log.LogDebug("Connection objects added successfully.");
                            }
                        }
                        // Every object inside an area is registered, whether or not it got a
                        // shape; the cast gives null for objects that are not
                        // IGraphicalDomainObject.
                        connectionFactory.RegisterForConnection(graphicalObject as IGraphicalDomainObject);
                    }
                }
                // Distinct removes a link that was gathered from several of its assigned objects,
                // so each link is created once.
                CreateConnectionsForLinks(canvas, connectionsToBeAdded.Distinct().ToList(), graphicalObjectAndShapeMap);
                // Runs last, so the factory sees the complete shape map, including shapes added on
                // demand while drawing wiring.
                this.connectionFactory.CreateConnection(canvas, graphicalObjectAndShapeMap);
                Log.LogDebug("Graphical objects added successfully.");
            }
        }

        /// <summary>
        /// Property to decide whether a graphical object should be added to Sheet or not
        /// </summary>
        /// <param name="graphicalObject">Graphical Object</param>
        /// <returns>bool</returns>
        protected virtual bool ShouldAddGraphicalObject(GraphicalObjectBase graphicalObject)
        {
            // The base class keeps every object; overrides filter both the objects and the
            // annotations.
            return true;
        }

        /// <summary>
        /// Adds one object to the canvas and records its shape in the map. An auto-added object
        /// gets no shape of its own: its parent is added if needed, and both Ids are mapped to the
        /// parent's shape. If the parent is missing or gives no shape, nothing is mapped for the
        /// child. The caller must make sure the child's Id is not yet in the map, or Add throws.
        /// </summary>
        private void AddGraphicalItemAndUpdateShapeMapping(
            ICanvas canvas,
            Dictionary<uint, IShape> graphicalObjectAndShapeMap,
            GraphicalDomainObjectBase graphicalObject)
        {
            // Example: auto-added object 12 with parent 7 that is not yet drawn; the parent is
            // added, 7 maps to its shape S, then 12 maps to S as well.
            if (graphicalObject.IsAutoAdded)
            {
                var parentGraphicalDomainObject = (graphicalObject as GraphicalDomainObjectBase).GetParentGraphicalDomainObject();
                if (parentGraphicalDomainObject != null)
                {
                    IShape parentShape = null;
                    if (!graphicalObjectAndShapeMap.ContainsKey(parentGraphicalDomainObject.Id))
                    {
                        parentShape = AddGraphicalItemOnCanvas(canvas, parentGraphicalDomainObject);
                        if (parentShape != null)
                        {
                            graphicalObjectAndShapeMap.Add(parentGraphicalDomainObject.Id, parentShape);
                        }
                    }
                    else
                    {
                        parentShape = graphicalObjectAndShapeMap[parentGraphicalDomainObject.Id];
                    }
                    if (parentShape != null)
                    {
                        // Returning here keeps the child from also being added as a separate
                        // shape.
                        graphicalObjectAndShapeMap.Add(graphicalObject.Id, parentShape);
                        return;
                    }
                }
            }
            else
            {
                // A non-auto-added object is added directly and mapped only when the canvas
                // returned a shape.
                IShape graphicalObjectShape = AddGraphicalItemOnCanvas(canvas, graphicalObject);
                if (graphicalObjectShape != null)
                {
                    graphicalObjectAndShapeMap.Add(graphicalObject.Id, graphicalObjectShape);
                }
            }
        }

        /// <summary>
        /// Create all connections for the given graphical object: 
        /// 1. Non-link connections.
        /// 2. Link connections.
        /// </summary>
        /// <param name="graphicalObject">graphical object for which we want to create connections.</param>
        public void CreateAllConnections(GraphicalDomainObjectBase graphicalObject)
        {
            // A null object is ignored.
            if (graphicalObject != null)
            {
                // The domain-side connections and cross-sheet and cross-floor references are
                // refreshed before the canvas is touched, so the links read below reflect the
                // current state.
                graphicalObject.RecreateConnections();
                graphicalObject.UpdateAllCrossSheetReferences();
                DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(new List<GraphicalDomainObjectBase> { graphicalObject });

                // The canvas and the link creation go through FloorPlanRenderer.Instance rather
                // than this instance, so that instance's CanAddLinkConnections decides; the cast
                // assumes the object's parent is a GraphicalSheet.
                DrawingCanvas canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor((GraphicalSheet)graphicalObject.BelridorParent);
                if (canvas != null)
                {
                    Dictionary<uint, IShape> graphicalObjectAndShapeMap = new Dictionary<uint, IShape>();
                    // The map holds only this object, so each link is drawn using just this
                    // object's shape as its end on this canvas.
                    graphicalObjectAndShapeMap.Add(graphicalObject.Id, canvas.GetCompositeShape(graphicalObject));

                    // isForRecreate is true because these links may already have shapes on the
                    // canvas.
                    FloorPlanRenderer.Instance.CreateConnectionsForLinks(canvas,
                        graphicalObject.GetAssignedLinksThatSupportCanvasConnections().Distinct().ToList(),
                        graphicalObjectAndShapeMap, true);
                }
            }
        }

        /// <summary>
        /// Creates connections for all links in the given list.
        /// </summary>
        /// <param name="drawingCanvas">Drawing canvas on which connections are to be made.</param>
        /// <param name="linksToProcess">Links for which connection should be created.</param>
        /// <param name="graphicalObjectAndShapeMap">Map for shapes and graphical objects.</param>
        public void CreateConnectionsForLinks(ICanvas drawingCanvas, List<Belridor.Gulliver.DomainObjects.IConnection> linksToProcess, Dictionary<uint, IShape> graphicalObjectAndShapeMap, bool isForRecreate = false)
        {
            // The whole batch is skipped when the virtual gate returns false; an empty list does
            // nothing.
            if (CanAddLinkConnections())
            {
                linksToProcess.ForEach(
                    connection =>
                    {
                        // Each link gets the distinct shapes of its assigned objects, taken only
                        // from the given map.
                        List<IShape> graphicalObjectList = GetAssignedGraphicalObjectsForLink(graphicalObjectAndShapeMap, connection);
                        drawingCanvas.CreateConnectionsForGivenLink(connection, graphicalObjectList, isForRecreate);
                    });
            }
        }

        /// <summary>
        /// Resolves which mapped shapes a connection touches. A Link uses its directly assigned
        /// devices' graphical objects; a PowerSupplyOutput uses the default graphical object of
        /// each device drawing power from it. Any other connection type gives an empty list.
        /// Objects not in the map are dropped.
        /// </summary>
        private List<IShape> GetAssignedGraphicalObjectsForLink(Dictionary<uint, IShape> graphicalObjectAndShapeMap, Belridor.Gulliver.DomainObjects.IConnection connection)
        {
            IEnumerable<GraphicalDomainObjectBase> assignedGraphicalObjects = new List<GraphicalDomainObjectBase>();

            if (connection is Link)
            {
                assignedGraphicalObjects = ((Link)connection).GetDirectAssignedDevicesGraphicalObjects()
                        .Where((graphicalDO =>
                            graphicalObjectAndShapeMap.ContainsKey(graphicalDO.Id)));
            }
            else if (connection is PowerSupplyOutput powerSupplyOutput)
            {
                // OfType removes devices whose default graphical object is null or not a
                // GraphicalDomainObjectBase.
                assignedGraphicalObjects = powerSupplyOutput.GetAssignedPowerDrawnDevices()
                    .Select(device => device.DefaultAssignedGraphicalObject)
                    .OfType<GraphicalDomainObjectBase>()
                    .Where(graphicalDO => graphicalObjectAndShapeMap.ContainsKey(graphicalDO.Id));
            }

            List<IShape> graphicalObjectList = new();
            foreach (var graphicalObject in assignedGraphicalObjects)
            {
                // Several Ids can map to one shape (auto-added children share their parent's), so
                // the shape is listed once; two children of parent 7 give a single entry.
                if (!graphicalObjectList.Contains(graphicalObjectAndShapeMap[graphicalObject.Id]))
                {
                    graphicalObjectList.Add(graphicalObjectAndShapeMap[graphicalObject.Id]);
                }
            }

            return graphicalObjectList;
        }

        /// <summary>
        /// Adds all graphical annotations on canvas.
        /// </summary>
        /// <param name="renderer">Canvas renderer</param>
        /// <param name="graphicalSheet">Sheet whose objects should be rendered on canvas.</param>
        private void AddAllGraphicalAnnotationsOnCanvas(ICanvas renderer, GraphicalSheet graphicalSheet)
        {
            // Annotations are added after objects, and in this order: lines, notes, perimeters,
            // clouds.
            Log.LogDebug("Processing graphical annotaions for graphical sheet ID:{SheetId}", graphicalSheet.Id);
            List<GraphicalObjectBase> graphicalObjectsToAdd = new List<GraphicalObjectBase>();
            graphicalObjectsToAdd.AddRange(graphicalSheet.GetGraphicalLines().OfType<GraphicalObjectBase>());
            graphicalObjectsToAdd.AddRange(graphicalSheet.GetGraphicalNotes().OfType<GraphicalObjectBase>());
            graphicalObjectsToAdd.AddRange(graphicalSheet.GetGraphicalPerimeters().OfType<GraphicalObjectBase>());
            graphicalObjectsToAdd.AddRange(graphicalSheet.GetGraphicalClouds().OfType<GraphicalObjectBase>());

            // ShouldAddGraphicalObject applies here too; there is no area or fixture filtering for
            // annotations.
            AddGraphicalItemsOnCanvas(renderer, graphicalObjectsToAdd.Where((gdo) => ShouldAddGraphicalObject(gdo)));
            Log.LogDebug("Graphical annotaions added successfully.");
        }

        /// <summary>
        /// Works only on a DrawingCanvas; any other ICanvas returns an empty list and adds nothing.
        /// The returned list holds only shapes created by this call, not shapes that already
        /// existed.
        /// </summary>
        public IList<IShape> AddGraphicalItemsOnCanvas(ICanvas canvas, IEnumerable<GraphicalObjectBase> graphicalItems)
        {
            DrawingCanvas drawingCanvas = canvas as DrawingCanvas;
            IList<IShape> shapesList = new List<IShape>();

            if (drawingCanvas != null)
            {
                // ToList takes the sequence once before any shape is added.
                graphicalItems.ToList().ForEach(graphicalItem =>
                {
                    IShape shape = drawingCanvas.GetShape<IDrawableShape>(graphicalItem);
                    // An item is re-added only when it has no shape or its shape has been
                    // disposed, so calling this twice does not duplicate live shapes.
                    if (shape == null || ((IDrawableShape)shape).IsDisposed)
                    {
                        shape = AddGraphicalItemOnCanvas(drawingCanvas, graphicalItem);

                        if (shape != null)
                        {
                            shapesList.Add(shape);
                        }
                    }
                });
            }
            return shapesList;
        }

        /// <summary>
        /// Create connections for graphical item.
        /// </summary>
        /// <param name="canvas">Drawing canvas.</param>
        /// <param name="graphicalItem">Graphical item for which connections should be created.</param>
        protected void CreateConnectionsForGraphicalItem(DrawingCanvas canvas, GraphicalObjectBase graphicalItem)
        {
            // When the item has no composite shape on this canvas, nothing is created.
            var ownerShape = canvas.GetCompositeShape(graphicalItem);

            if (ownerShape != null)
            {
                CreateConnectionsForGraphicalItemInternal(canvas, graphicalItem, ownerShape);

                // For an auto-added item, the parent's reference text and connections are also
                // built, anchored on the same shape as the child, since the child is drawn through
                // its parent's shape.
                if (graphicalItem.IsAutoAdded)
                {
                    CreateConnectionsForGraphicalItemInternal(canvas,
                        graphicalItem.GetParentGraphicalDomainObject(),
                        ownerShape);
                }
            }
        }

        private void CreateConnectionsForGraphicalItemInternal(
            DrawingCanvas canvas,
            GraphicalObjectBase graphicalItem,
            IDrawableShape ownerShape)
        {
            // Reference text comes first, then the item's wiring as a connection owner, then the
            // connections of the connectables it owns.
            canvas.CreateAndAddReferenceText(graphicalItem as GraphicalDomainObjectBase, ownerShape);

            this.CreateConnectionsForConnectionOwner(canvas, graphicalItem);

            this.CreateConnectionsForConnectableOwner(canvas, graphicalItem);
        }
        /// <summary>
        /// Same idea as the wiring step in AddGraphicalObjectsOnCanvas, but shapes are looked up on
        /// the canvas instead of added. The far end must be on the same parent floor instead of in
        /// the sheet's object list, and duplicate connectables are removed with Distinct.
        /// </summary>
        private void CreateConnectionsForConnectionOwner(DrawingCanvas canvas, GraphicalObjectBase ownerGraphicalItem)
        {
            Log.LogDebug("Processing graphical object ID:{ObjectId}", ownerGraphicalItem.Id);

            var graphicalObjectShape = canvas.GetCompositeShape(ownerGraphicalItem);
            var connectionOwner = ((IGraphicalDomainObject)ownerGraphicalItem).GetAssociatedDomainObject() as Belridor.Gulliver.DomainObjects.IConnectionOwner;
            if (connectionOwner != null)
            {
                // A null result from GetConnectedObjects, or an owner that is not an
                // IConnectionOwner, leaves the canvas unchanged.
                var connectedObjects = connectionOwner.GetConnectedObjects()?.Distinct();
                if (connectedObjects != null)
                {
                    Log.LogDebug("Processing connection objects.");
                    var shapeConnectionMap = new List<KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>>();
                    foreach (var connectable in connectedObjects)
                    {
                        // Reference equality with the owner item keeps only the connections owned
                        // by this item.
                        var connections = connectable.ConnectedTo().Where((conn) => conn.ConnectionOwner != null && conn.ConnectionOwner.GetAssignedGraphicalObject() == ownerGraphicalItem);
                        var connectedGraphicalObject = DomainObjectUtilities.GetGraphicalObject(connectable);

                        // A far end with no graphical object, or one on another floor, gets no
                        // connection here.
                        if (connectedGraphicalObject != null &&
                            ownerGraphicalItem.DefaultParentFloor == connectedGraphicalObject.DefaultParentFloor &&
                            ((IGraphicalDomainObject)connectedGraphicalObject).ShouldCreateConnection(connectable))
                        {
                            var connectedGraphicalObjectShape = canvas.GetCompositeShape(connectedGraphicalObject);
                            foreach (var connection in connections)
                            {
                                if (DrawingStyleFactory.GetConnectionShapeStyle(connection, connectedGraphicalObject as IDrawableShape) != null)
                                {
                                    shapeConnectionMap.Add(new KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>(connectedGraphicalObjectShape, connection));
                                }
                            }
                        }
                    }
                    // All connections of this owner are added in one call, even when the list is
                    // empty.
                    canvas.AddConnections(graphicalObjectShape, shapeConnectionMap);
                    Log.LogDebug("Connection objects added successfully.");
                }
            }
        }

        /// <summary>
        /// Create connections between all the IConnectable objects within the IConnectableOwner
        /// </summary>
        private void CreateConnectionsForConnectableOwner(DrawingCanvas canvas, GraphicalObjectBase connectableOwner)
        {
            // Items whose domain object is not an IConnectableOwner are ignored.
            var ownerGraphicalObject = ((IGraphicalDomainObject)connectableOwner).GetAssociatedDomainObject() as Belridor.Gulliver.DomainObjects.IConnectableOwner;

            if (ownerGraphicalObject != null)
            {
                Log.LogDebug("Processing connection objects for graphical object ID:{ObjectId}", connectableOwner.Id);

                // get connectables from domain object
                var connectables = ownerGraphicalObject.GetConnectables();
                IShape ownerShape = canvas.GetCompositeShape(connectableOwner);
                // The shape a connection starts from can change per connectable, so this variable
                // is set again on every branch before it is used.
                GraphicalObjectBase connectableOwnerParent = connectableOwner;

                foreach (var connectableObject in connectables)
                {
                    if (((IGraphicalDomainObject)connectableOwnerParent).ShouldCreateConnection(connectableObject))
                    {
                        // Only a fixture assignment whose fixture is not a smart load fixture
                        // needs special handling; everything else starts from the owner itself.
                        if (connectableObject is Belridor.Gulliver.DomainObjects.FixtureAssignment && !((Belridor.Gulliver.DomainObjects.FixtureAssignment)connectableObject).AssignedFixture.IsSmartLoadFixture )
                        {
                            if (connectableOwner is GraphicalSwitchLegGroup)
                            {
                                // For a switch leg group, connections start from its domain
                                // object's default graphical object and not from the group.
                                connectableOwnerParent = ((GraphicalSwitchLegGroup)connectableOwner).AssociatedDomainObject.DefaultAssignedGraphicalObject;
                            }
                            else if (connectableOwner is Belridor.Gulliver.DomainObjects.GraphicalControlStation
                                    && !Singleton<GraphicalDeviceConnectionDataManager>.Instance.IsGraphicalControlStationConnectionRepresentative(
                                        connectableOwner as Belridor.Gulliver.DomainObjects.GraphicalControlStation,
                                        connectableObject as Belridor.Gulliver.DomainObjects.FixtureAssignment))
                            {
                                // A control station that is not the representative for this
                                // fixture assignment draws nothing for it, so the fixture is
                                // connected from one station only.
                                continue;
                            }
                            else
                            {
                                connectableOwnerParent = connectableOwner;
                            }
                        }
                        else
                        {
                            connectableOwnerParent = connectableOwner;
                        }
                        // The starting shape is looked up for the chosen item, which may be the
                        // default graphical object selected above.
                        ownerShape = canvas.GetCompositeShape(connectableOwnerParent);
                        foreach (Belridor.Gulliver.DomainObjects.IConnection connection in connectableObject.ConnectedTo())
                        {
                            // Power supply output connections that already have a link shape are
                            // redrawn through the link path, using a map that holds only this
                            // owner; an empty ConnectionTypes also passes this All test.
                            if (connection.ConnectionTypes.All(type => type == OutputConnection.PowerSupplyOutput)
                                && canvas.GetLinkConnectionShapeFor(connection) != null)
                            {
                                Dictionary<uint, IShape> graphicalObjectAndShapeMap = new Dictionary<uint, IShape> { { connectableOwner.Id, canvas.GetCompositeShape(connectableOwner) } };
                                this.CreateConnectionsForLinks(canvas, new List<Belridor.Gulliver.DomainObjects.IConnection> { connection }, graphicalObjectAndShapeMap, true);
                            }
                            else if (connection.ConnectionOwner != null)
                            {
                                // Connections whose types are all supported wired link connections
                                // are not drawn here as direct connections.
                                if (!connection.ConnectionTypes.All(LinkConnectionTypeExtensionMethods.IsSupportedWiredLinkConnectionOnCanvas))
                                {
                                    var connectionOwner = connection.ConnectionOwner;
                                    var shapeConnectionList = new List<KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>>();

                                    //create connection only if point A and B are on same sheet
                                    var connectionOwnerGraphicalObject = connectionOwner.GetAssignedGraphicalObject();
                                    // A direct connection is drawn only when the connection
                                    // owner's object and the starting item are on the same parent
                                    // floor.
                                    if (connectionOwnerGraphicalObject != null
                                        && connectionOwnerGraphicalObject.DefaultParentFloor == connectableOwnerParent.DefaultParentFloor)
                                    {
                                        // The pair is added to the connection owner's shape, so
                                        // the owner is the side that receives the connection.
                                        shapeConnectionList.Add(new KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>(ownerShape, connection));
                                        IShape connShape = canvas.GetCompositeShape(connectionOwnerGraphicalObject);
                                        canvas.AddConnections(connShape, shapeConnectionList);
                                    }

                                    //for link connectable owner
                                    if (connection is Link link
                                        && connectableOwner.IsFirstRepeaterOnCCALink(link))
                                    {
                                        // The first repeater's shape is kept aside because
                                        // ownerShape is reused inside the loop below, and is put
                                        // back after it for the connections that follow.
                                        IShape pointAOwnerShape = ownerShape;
                                        // Clear removes the pair added above, so only the repeater
                                        // pairs are sent in the next AddConnections call.
                                        shapeConnectionList.Clear();

                                        // Every other node on the link that does not own the link
                                        // and is not this connectable becomes a far end.
                                        IEnumerable<Belridor.Gulliver.DomainObjects.LinkNode> subsequentRepeatersNodes = link.GetAssignedLinkNodes().Where(
                                            ln => !ln.LinkNodeInfo.IsLinkOwner && !ln.Equals(connectableObject)
                                        );

                                        foreach (var lNode in subsequentRepeatersNodes)
                                        {
                                            ownerShape = canvas.GetCompositeShape(DomainObjectUtilities.GetGraphicalObject(lNode));
                                            // Nodes with no shape on this canvas are skipped.
                                            if (ownerShape != null)
                                            {
                                                shapeConnectionList.Add(new KeyValuePair<IShape, Belridor.Gulliver.DomainObjects.IConnection>(ownerShape, connection));
                                            }
                                        }
                                        canvas.AddConnections(pointAOwnerShape, shapeConnectionList);
                                        ownerShape = pointAOwnerShape;
                                    }
                                }
                            }
                        }
                    }
                }
                Log.LogDebug("Connection objects added successfully.");
            }
        }

        /// <summary>
        /// Removes all the reference associated with graphical item.
        /// </summary>
        /// <param name="canvas">Drawing canvas.</param>
        /// <param name="graphicalItemForWhichConnectionsToBeRemoved">Graphical item for which connection should be removed.</param>
        protected void RemoveConnectionsForGraphicalItem(DrawingCanvas canvas, GraphicalObjectBase graphicalItemForWhichConnectionsToBeRemoved)
        {
            // Deletes only the connection shapes that need explicit deletion and were not created
            // by the connection factory; the factory's own shapes are left to it.
            var ownerShape = canvas.GetCompositeShape(graphicalItemForWhichConnectionsToBeRemoved);

            foreach (var ownerShapeConnections in canvas.GetConnectionShapesForShape(ownerShape).Where((cs) => cs.IsExplicitDeletionRequire()))
            {
                //Explicit connection shape deletion required here. As the connection shapes onward would not be deleted as part of Dangling connection removal
                if (!ConnectionFactory.IsConnectionCreatedByCreator(ownerShapeConnections))
                {
                    ownerShapeConnections.DeleteShape();
                }
            }
        }

        /// <summary>
        /// Loads the sheet's page image and fetches its canvas in one synchronous call. A null
        /// sheet gives a result with every field at its default. IsFloorPlanImageMissing is true
        /// only when a path is set and no file exists there. An image that fails to load is logged
        /// and leaves ImageSource null, and the canvas is still fetched.
        /// </summary>
        public FloorPlanImageLoadingResult TryToGetFloorPlanImage(GraphicalSheet graphicalSheet)
        {
            bool isFloorPlanImageMissing = false;
            ImageSource imageSource = null;
            IShape canvas = null;
            FloorPlanImage floorPlanImage = null;

            if (graphicalSheet != null)
            {
                Log.LogDebug("Loading floor plan image for ID:{ImageId}", graphicalSheet.Id);
                floorPlanImage = graphicalSheet.DrawingData as FloorPlanImage;
                // Sheets whose DrawingData is not a FloorPlanImage, or whose path is null or
                // empty, get no image and are not reported as missing.
                if (floorPlanImage != null && !String.IsNullOrEmpty(floorPlanImage.AbsoluteImagePath))
                {
                    isFloorPlanImageMissing = !File.Exists(floorPlanImage.AbsoluteImagePath);
                    if (!isFloorPlanImageMissing)
                    {
                        try
                        {
                            imageSource = GetFloorPlanImage(graphicalSheet.Id, floorPlanImage);
                        }
                        catch (Exception x)
                        {
                            Log.LogError(x, "FloorPlan image loading failed.");
                        }
                    }
                    else
                    {
                        Log.LogDebug("File not found at {FilePath}", floorPlanImage.AbsoluteImagePath);
                    }
                }
                // The canvas is fetched even when the image is missing or failed, so objects can
                // be shown without a background; a failure here is logged and leaves
                // FloorPlanCanvas null.
                try
                {
                    canvas = FetchGraphicalSheetCanvas(graphicalSheet);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Error in loading FloorPlan.");
                }
            }

            Log.LogDebug("Loading completed.");
            return new FloorPlanImageLoadingResult
            {
                IsFloorPlanImageMissing = isFloorPlanImageMissing,
                ImageSource = imageSource,
                FloorPlanCanvas = canvas,
                FloorPlanImage = floorPlanImage
            };
        }

        /// <summary>
        /// Requires SetCachingStrategy to have been called. The cache is keyed by sheet Id, so a
        /// sheet's page is rendered from the document only once per process run while its bytes
        /// stay cached. The document is opened before the cache lookup, so it is opened on a cache
        /// hit as well.
        /// </summary>
        private ImageSource GetFloorPlanImage(uint graphicalSheetId, FloorPlanImage floorPlanImage)
        {
            Log.LogDebug("Generating floor plan image data.");
            ImageSource imageSource = null;
            IDocument iDoucment = DocumentFactory.GetDocument(floorPlanImage.AbsoluteImagePath);
            var imageByte = _cachingStrategy.GetData(GetUniqueKeyForCaching(graphicalSheetId));

            // A full garbage collection runs only when configured to reclaim memory on floor
            // change.
            if (GulliverConfiguration.Instance.ReclaimMemoryOnFloorChange)
            {
                GC.Collect();
            }

            if (imageByte == null)
            {
                // Only the configured page of the document is rendered; its bytes are cached under
                // the sheet key.
                imageByte = iDoucment.GetPageImage(floorPlanImage.PageNumber);
                _cachingStrategy.Cache(GetUniqueKeyForCaching(graphicalSheetId), imageByte);
            }

            
            if (imageByte != null)
            {
                using (MemoryStream memoryStream = new MemoryStream(imageByte))
                using (WrappingStream wrappingStream = new WrappingStream(memoryStream))
                {
                    // BitmapCacheOption.OnLoad decodes the whole image while the streams are open,
                    // so disposing them at the end of the using blocks leaves a usable image.
                    imageSource = BitmapFrame.Create(wrappingStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                }
            }
            Log.LogDebug("Image data generated.");
            return imageSource;
        }

        /// <summary>
        /// Checks if image data is loaded for graphical sheet
        /// </summary>
        /// <param name="graphicalSheet"></param>
        /// <returns></returns>
        public bool IsImageDataLoadedForGraphicalSheet(GraphicalSheet graphicalSheet)
        {
            // True when no image of the sheet has a path, which includes a sheet with no images,
            // or when bytes are cached for the sheet; the key is per sheet, not per image.
            return graphicalSheet.GetFloorPlanImages().All(image => image.ImagePath == null) ||
                   _cachingStrategy.GetData(GetUniqueKeyForCaching(graphicalSheet.Id)) != null;
        }
        /// <summary>
        /// Async variant: the page is rendered off the calling thread and the result goes to
        /// callBack. The callback is called on every path, with Id 0 when the sheet is null. Unlike
        /// the synchronous method it does not fetch the canvas. Since the method is async void, the
        /// caller cannot await it and sees completion only through the callback.
        /// </summary>
        public async void TryToGetFloorPlanImage(GraphicalSheet graphicalSheet, Action<FloorPlanImageLoadingResult> callBack)
        {
            bool isFloorPlanImageMissing = false;
            ImageSource imageSource = null;
            FloorPlanImage floorPlanImage = null;

            if (graphicalSheet != null)
            {
                Log.LogDebug("Loading floor plan image for ID:{ImageId}", graphicalSheet.Id);
                floorPlanImage = graphicalSheet.DrawingData as FloorPlanImage;
                if (floorPlanImage != null && !String.IsNullOrEmpty(floorPlanImage.AbsoluteImagePath))
                {
                    isFloorPlanImageMissing = !File.Exists(floorPlanImage.AbsoluteImagePath);
                    if (!isFloorPlanImageMissing)
                    {
                        try
                        {
                            Log.LogDebug("Generating floor plan image data.");
                            // When started on the UI thread, the code after this await resumes
                            // there, so the BitmapFrame is created on that thread.
                            var imageByte = await GetFloorPlanImageAsync(graphicalSheet.Id, floorPlanImage);
                            if (imageByte != null)
                            {
                                using (MemoryStream memoryStream = new MemoryStream(imageByte))
                                using (WrappingStream wrappingStream = new WrappingStream(memoryStream))
                                {
                                    imageSource = BitmapFrame.Create(wrappingStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                                }
                            }
                            Log.LogDebug("Image data generated.");
                        }
                        catch (Exception x)
                        {
                            // Out of memory additionally shows an error dialog to the user; all
                            // failures are logged and leave ImageSource null.
                            if (x is OutOfMemoryException)
                            {
                                ServiceLocator.Instance.GetMessageDialogService().ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.FPOutOfWatermarkError));
                            }
                            Log.LogError(x, "FloorPlan image loading failed.");
                        }
                    }
                    else
                    {
                        Log.LogDebug("File not found at {FilePath}", floorPlanImage.AbsoluteImagePath);
                    }
                }
            }

            Log.LogDebug("Loading completed.");
            // FloorPlanCanvas is never set here, so callers that need the canvas must fetch it
            // separately.
            callBack.Invoke(new FloorPlanImageLoadingResult
            {
                GraphicalFloorPlanID = graphicalSheet?.Id ?? 0,
                IsFloorPlanImageMissing = isFloorPlanImageMissing,
                ImageSource = imageSource,
                FloorPlanImage = floorPlanImage
            });
        }

        /// <summary>
        /// Loads floorplan image asynchronously
        /// </summary>
        /// <param name="graphicalSheetId"></param>
        /// <param name="floorPlanImage"></param>
        private async Task<byte[]> GetFloorPlanImageAsync(uint graphicalSheetId, FloorPlanImage floorPlanImage)
        {
            // Same caching rules as GetFloorPlanImage, except that only the page rendering runs on
            // a thread-pool thread; the cache lookup and store run on the caller's context.
            IDocument iDoucment = DocumentFactory.GetDocument(floorPlanImage.AbsoluteImagePath);
            var imageByte = _cachingStrategy.GetData(GetUniqueKeyForCaching(graphicalSheetId));

            if (GulliverConfiguration.Instance.ReclaimMemoryOnFloorChange)
            {
                GC.Collect();
            }

            if (imageByte == null)
            {
                imageByte = await Task.Run(() => iDoucment.GetPageImage(floorPlanImage.PageNumber));
                _cachingStrategy.Cache(GetUniqueKeyForCaching(graphicalSheetId), imageByte);
            }
            return imageByte;
        }

        #region IDisposable Members

        /// <summary>
        /// Safe to call more than once; after the first call ConnectionFactory returns null, so the
        /// renderer must not be used to create connections again.
        /// </summary>
        public virtual void Dispose()
        {
            if (!isDisposed)
            {
                // Dispose dependent objects here.
                connectionFactory.Dispose();
                connectionFactory = null;
                isDisposed = true;
            }
        }

        #endregion
        
    }
}
