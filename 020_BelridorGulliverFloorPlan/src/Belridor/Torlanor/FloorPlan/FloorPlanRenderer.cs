/*
 * Keeps one drawing canvas per graphical sheet in a dictionary keyed by the sheet Id, and hands it
 * out through a per-thread singleton. A sheet's canvas is built and filled the first time
 * FetchGraphicalSheetCanvas is asked for it. Later calls return that same object until Remove or
 * Dispose disposes it. Adding items, gang updates and daylight lines first place the shapes, then
 * walk the links those items carry and draw connection shapes on every open canvas that holds a
 * linked device. Most lookups only see canvases already in the map, but the sheet-based selection
 * helpers go through FetchGraphicalSheetCanvas and can create one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Microsoft.Extensions.Logging;
using Point = System.Windows.Point;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Represents the implementation of the floor plan renderer.
    /// </summary>
    [BelridorLogging]
    public sealed class FloorPlanRenderer : FloorPlanRendererBase
    {
        #region Fields

        /// <summary>
        /// The logger is read from the shared BelridorLogging holder on every access instead of
        /// being cached in a field here.
        /// </summary>
        private static ILogger<FloorPlanRenderer> Log => BelridorLogging<FloorPlanRenderer>.Log;

        /// <summary>
        /// Shared by all threads, while the instance field below is per thread, so the lock only
        /// guards the null check and construction inside Instance.
        /// </summary>
        private static readonly object syncLock = new();

        /// <summary>
        /// Lazily builds the renderer the first time it is read. The null test is repeated inside
        /// the lock, so a second caller that waited on the lock reuses the object instead of
        /// building another.
        /// </summary>
        public static FloorPlanRenderer Instance
        {
            get
            {
                // Because instance is ThreadStatic, this null check and the assignment below only
                // see the calling thread's copy, so each thread that reads Instance gets its own
                // renderer.
                if (instance == null)
                {
                    lock (syncLock)
                    {
                        // The ??= assigns only when the field is still null after the lock is
                        // taken.
                        instance ??= new FloorPlanRenderer();
                    }
                }

                // Set to null by Dispose, so the next read on the same thread builds a new
                // renderer with an empty canvas map.
                return instance;
            }
        }

        /// <summary>
        /// Makes Dispose run its cleanup only once; later calls do nothing.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Each thread has its own value of this field, starting as null, so a renderer built on
        /// one thread is not visible to another.
        /// </summary>
        [ThreadStatic]
        private static FloorPlanRenderer instance;

        /// <summary>
        /// Maps a graphical sheet Id to that sheet's canvas; the entry is added in
        /// FetchGraphicalSheetCanvas and removed in Remove or cleared in Dispose.
        /// </summary>
        private Dictionary<uint, IShape> floorPlanDrawingCanvasMap;

        #endregion

        #region Constructors

        #region FloorPlanRenderer ()

        /// <summary>
        /// Constructs an instance of <see cref="FloorPlanRenderer"/>.
        /// </summary>
        private FloorPlanRenderer()
        {
            // Sets a static ConnectionFactory switch, so constructing a renderer changes that
            // setting for all later connection work, not just for this instance.
            ConnectionFactory.ListenPropertyChanges = true;
            // The map starts empty; canvases are only created when a sheet is first fetched.
            floorPlanDrawingCanvasMap = new Dictionary<uint, IShape>();
        }

        #endregion

        #endregion

        #region Properties

        #region IsOnlyDataMode

        /// <summary>
        /// Gets or sets a value indicating whether the renderer should work only in datamode or not.
        /// </summary>
        [DefaultValue(false)]
        public bool IsOnlyDataMode { get; set; }

        #endregion

        #region IsOnlyTestMode

        /// <summary>
        /// Gets or sets a value indicating whether the renderer should work only in test mode or not.
        /// </summary>
        [DefaultValue(false)]
        public bool IsOnlyTestMode { get; set; }
        #endregion

        #endregion

        #region Methods

        #region Public

        #region Remove

        /// <summary>
        /// Removes the drawing canvas corresponding to the specified floor plan.
        /// </summary>
        /// <param name="graphicalSheet">
        /// The <see cref="GraphicalSheet"/> from which drawing canvas must be removed.
        /// </param>
        public void Remove(GraphicalSheet graphicalSheet)
        {
            // The sheet must not be null, because its Id is read before any check.
            var graphicalSheetId = graphicalSheet.Id;
            // Removing a sheet that never had a canvas does nothing.
            if (floorPlanDrawingCanvasMap.ContainsKey(graphicalSheetId))
            {
                // The canvas is disposed before its entry is dropped, so the map never holds a
                // disposed canvas and nothing is left undisposed once the entry is gone.
                floorPlanDrawingCanvasMap[graphicalSheetId].Dispose();
                floorPlanDrawingCanvasMap.Remove(graphicalSheetId);
            }
        }
        #endregion

        /// <summary>
        /// Gets the selected graphical items(devices/fixtures) from the specified canvas.
        /// </summary>
        /// <param name="canvas">Drawing Canvas whose selected items has to be retrieved.</param>
        public IList<GraphicalObjectBase> GetSelectedGraphicalItems(IShape canvas)
        {
            // The cast throws if the shape passed in is not a DrawingCanvas.
            return ((DrawingCanvas)canvas).SelectedGraphicalItems();
        }

        /// <summary>
        /// Gets the selected shape from the specified canvas.
        /// </summary>
        /// <param name="canvas">Drawing Canvas whose selected items has to be retrieved.</param>
        public IList<IDrawableShape> GetSelectedShape(IShape canvas)
        {
            // ToList copies the current selection, so callers can iterate or delete shapes without
            // changing the canvas's own collection while they do it.
            return ((DrawingCanvas)canvas).SelectedShapes.ToList();
        }

        /// <summary>
        /// Get's the corresponding canvas of specified sheet.
        /// </summary>
        /// <param name="sheet">Graphical Sheet for whom the canvas is fetched.</param>
        /// <returns>Returns the canvas of DrawingCanvas if exists.</returns>
        public DrawingCanvas GetDrawingCanvasFor(GraphicalSheet sheet)
        {
            // Stays null when the sheet has no canvas yet or its entry is not a DrawingCanvas;
            // unlike FetchGraphicalSheetCanvas, this never creates one.
            DrawingCanvas drawingCanvas = null;
            // The sheet must not be null, because its Id is read directly.
            if (floorPlanDrawingCanvasMap.Keys.Contains(sheet.Id))
                drawingCanvas = floorPlanDrawingCanvasMap[sheet.Id] as DrawingCanvas;
            return drawingCanvas;
        }

        /// <summary>
        /// Returns the id of a graphical sheet for a given drawing canvas of that sheet.
        /// </summary>
        /// <param name="canvas">DrawingCanvas from where GFP ID has to be determined.</param>
        /// <returns>Id of graphical sheet.</returns>
        public int GetParentSheetIdForCanvas(IShape canvas)
        {
            // Zero is returned when the shape is not a DrawingCanvas or is not one of the canvases
            // in the map.
            int gfpId = 0;

            // ContainsValue and First both scan the whole map by reference, so this costs time in
            // proportion to the number of open sheets.
            if ((canvas is DrawingCanvas drawingCanvas) && floorPlanDrawingCanvasMap.ContainsValue(drawingCanvas))
                gfpId = (int)floorPlanDrawingCanvasMap.First(item => item.Value == drawingCanvas).Key;
            return gfpId;
        }

        /// <summary>
        /// Selects the shapes that represent the given graphical items on the given canvas.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="graphicalItems"></param>
        public void SelectShapes(IShape canvas, List<GraphicalObjectBase> graphicalItems)
        {
            ((DrawingCanvas)canvas).SelectShapes(graphicalItems);
        }

        /// <summary>
        /// Selects the shapes that represent the given domain items (fixtures/devices) on the given canvas.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="projectDomainItems"></param>
        public void SelectShapes(IShape canvas, List<ProjectDomainObjectBase> projectDomainItems)
        {
            // The as cast gives null for a non-DrawingCanvas, which the null-forgiving call below
            // does not guard against once there are items to select.
            DrawingCanvas drawingCanvas = canvas as DrawingCanvas;
            List<GraphicalObjectBase> graphicalItems = new List<GraphicalObjectBase>();
            // Each domain object is represented by its default graphical object, so a fixture
            // shown on several sheets is only looked up through that one object.
            projectDomainItems.ForEach(domainItem => graphicalItems.Add((GraphicalObjectBase)domainItem.DefaultAssignedGraphicalObject));

            // An empty domain list leaves the current selection untouched instead of clearing it.
            if (graphicalItems.Count > 0)
                drawingCanvas!.SelectShapes(graphicalItems);
        }

        /// <summary>
        /// Deletes the provided shapes from canvas.
        /// </summary>
        /// <param name="shapes"></param>
        public void DeleteShapes(List<IDrawableShape> shapes)
        {
            // Shapes are deleted one by one in list order; each shape does its own removal from
            // its canvas.
            shapes.ForEach(shape =>
            {
                shape.DeleteShape();
            });
        }

        /// <summary>
        /// Gets the canvas corresponding to the specified graphical floor plan.
        /// </summary>
        /// <param name="sheet">The <see cref="GraphicalSheet"/> whose drawing canvas must be obtained.</param>
        /// <returns>The <see cref="IDrawable"/> for the specified floor plan.</returns>
        public override IShape FetchGraphicalSheetCanvas(GraphicalSheet sheet)
        {
            // Stays null in data-only mode or for a null sheet, so callers get no canvas and
            // nothing is created.
            IShape canvas = null;

            if (!IsOnlyDataMode && sheet != null)
            {
                var graphicalSheetId = sheet.Id;

                // Reuses the existing canvas, so repeated fetches for the same sheet return the
                // same object.
                if (floorPlanDrawingCanvasMap.ContainsKey(graphicalSheetId))
                {
                    canvas = floorPlanDrawingCanvasMap[graphicalSheetId];
                }
                else
                {
                    // Create a new floor plan canvas and add it to the map (if any).
                    Log.LogDebug("Creating drawing canvas for floor plan ID:{FloorPlanId}", sheet.Id);
                    // For a sheet seen for the first time, a new floor-plan canvas is built.
                    canvas = CreateFloorPlanCanvas();
                    // The canvas is registered before it is filled, so any lookup for this sheet
                    // Id made while its objects are added finds this canvas rather than creating a
                    // second one.
                    floorPlanDrawingCanvasMap.Add(graphicalSheetId, canvas);
                    // Every graphical object of the sheet is placed at creation time; the layer
                    // order is reset only afterwards, once all shapes exist.
                    AddAllGraphicalObjectsOnCanvas((ICanvas)canvas, sheet);
                    ((DrawingCanvas)canvas).ResetLayerOrdering();
                }
            }

            // Either the cached canvas, a newly built and filled one, or null.
            return canvas;
        }

        /// <summary>
        /// Clears the selection of the cursor shape handler from given graphical floor plan if the cursor handler is HandlerType.Cursor.
        /// </summary>
        /// <param name="selectedGraphicalFloorPlan"></param>
        public void ClearSelection(GraphicalSheet selectedGraphicalFloorPlan)
        {
            // Because this goes through FetchGraphicalSheetCanvas, clearing the selection of a
            // sheet that has no canvas yet creates and fills one first.
            if (FetchGraphicalSheetCanvas(selectedGraphicalFloorPlan) is DrawingCanvas drawingCanvas)
                drawingCanvas.ClearSelection();
        }

        /// <summary>
        /// Clears the selection of the cursor shape handler from given graphical floor plan if the cursor handler is HandlerType.Cursor.
        /// </summary>
        /// <param name="canvasShape"></param>
        public void ClearSelection(IShape canvasShape)
        {
            // Shapes that are not a DrawingCanvas, including null, are ignored.
            if (canvasShape is DrawingCanvas drawingCanvas)
                drawingCanvas.ClearSelection();
        }

        /// <summary>
        /// Selects all shapes from given graphical floor plan if cursor handler is active.
        /// </summary>
        /// <param name="selectedGraphicalFloorPlan"></param>
        public void SelectAllShapes(GraphicalSheet selectedGraphicalFloorPlan)
        {
            // Selects everything only when the active handler is the cursor; with any other tool,
            // or no tool, nothing changes. Like ClearSelection, this can create the sheet's
            // canvas.
            if (FetchGraphicalSheetCanvas(selectedGraphicalFloorPlan) is DrawingCanvas drawingCanvas
                && drawingCanvas.SelectedHandler != null && drawingCanvas.SelectedHandler.Type == HandlerType.Cursor)
                drawingCanvas.SelectAll();
        }

        /// <summary>
        /// Updates the shapes, relevant connections and the floor plan representation when a gang operation is completed 
        /// and ready to be updated on the canvas.
        /// </summary>
        /// <param name="canvas">
        /// The canvas where the said page's shapes must update of gang.
        /// </param>
        /// <param name="oldGraphicalItem">
        /// The graphical object that exists in the canvas. The shape of this graphical object is replaced in the canvas by the new graphcial object/s.
        /// </param>
        /// <param name="newGraphicalItems">
        /// The new graphical item/s that has been created due to addition or removal of gang.
        /// This value could be null when update occurs due to no change in the gang count.
        /// </param>
        public void UpdateGraphicalItemsOnGangOperation(ICanvas canvas,
            GraphicalObjectBase oldGraphicalItem,
            IEnumerable<GraphicalObjectBase> newGraphicalItems = null)
        {
            // Works in three steps: place the new items, rebuild the connections of the old and
            // new items, then redraw every link those items carry together with the shapes at the
            // links' other ends.
            Log.LogDebug("Updating objects after gang operation.");

            // New items are placed first so their shapes exist before any connection to them is
            // created below.
            if (newGraphicalItems != null)
            {
                //First we add the new graphical item on canvas. 
                base.AddGraphicalItemsOnCanvas(canvas, newGraphicalItems);
            }

            // check if there are any connections which requires to be created/recreated.
            var drawingCanvas = canvas as DrawingCanvas;

            // The null check is on the canvas argument; the loop below works through the
            // DrawingCanvas cast of it.
            if (canvas != null)
            {
                // Collects links from all items of interest so each link is redrawn once after the
                // loop.
                var linksOfInterest = new List<IConnection>();
                // Keyed by graphical object Id, so a shape reached twice, for example as both a
                // gang item and a sibling, is stored once.
                var connectableAndShapes = new Dictionary<uint, IShape>();
                // Holds the old item first, then the new ones; only the new items of type
                // GraphicalDomainObjectBase are kept.
                var graphicalDomainObjectsOfInterest = new List<GraphicalDomainObjectBase>();
                graphicalDomainObjectsOfInterest.Add(oldGraphicalItem as GraphicalDomainObjectBase);

                if (newGraphicalItems != null)
                {
                    graphicalDomainObjectsOfInterest.AddRange(newGraphicalItems.OfType<GraphicalDomainObjectBase>());
                }

                graphicalDomainObjectsOfInterest.ForEach(gdo =>
                {
                    // The old item already has connections on the canvas, so they are removed and
                    // rebuilt; the new items have none yet and are only created.
                    if (oldGraphicalItem == gdo)
                    {
                        RecreateConnectionsForShape(drawingCanvas, gdo);
                    }
                    else
                    {
                        CreateConnectionsForGraphicalItem(drawingCanvas, gdo);
                    }

                    // The item's own shape is recorded so that links ending on it are refreshed as
                    // well.
                    var domainObjectShape = drawingCanvas.GetCompositeShape(gdo);

                    if (domainObjectShape != null)
                    {
                        //Store Shapes to update affected shapes as we need to refresh these connection also. For Ex Link connected to these shapes.
                        connectableAndShapes[gdo.Id] = domainObjectShape;
                    }

                    // Only links that can be drawn on a canvas are gathered; an item with none
                    // adds just its own shape.
                    var connections = gdo.GetAssignedLinksThatSupportCanvasConnections();

                    //Only process assigned connections that support canvas connections. 
                    //currently this is for Links ---pending other connections which are to be added.
                    if (connections.Any())
                    {
                        // Sibling objects on the same links can be affected by the gang change, so
                        // their shapes are gathered too. Distinct drops repeats returned by the
                        // lookup.
                        foreach (var connectable in GetImpactedGraphicalDomainObjectsOnGang(gdo).Distinct())
                        {
                            var shape = drawingCanvas.GetCompositeShape(connectable);

                            if (shape != null)
                            {
                                //store Shapes to update affected shapes as we need to refresh these connection also. For Ex Link connected to these shapes.
                                connectableAndShapes[connectable.Id] = shape;
                            }
                        }

                        // The same link may arrive from several items; the duplicates are removed
                        // after the loop.
                        linksOfInterest.AddRange(connections);
                    }
                });

                // Distinct compares connections by their default equality, so one link object
                // gathered from several items is redrawn once.
                var distincConnections = linksOfInterest.Distinct();

                //We update the connections after the new one has been added
                CreateConnectionsForLinks(canvas, distincConnections.ToList(), connectableAndShapes, true);
            }
        }

        /// <summary>
        /// Sets the closest shape of the given connections as the default shape for the given connectable.
        /// </summary>
        public ConnectionShape SetClosestShapeAsDefault(IEnumerable<ConnectionShape> shapes,
            IConnectable? connectable = null)
        {
            // Stays null for an empty sequence, in which case no default is changed and null is
            // returned.
            ConnectionShape minimumshape = null;
            // Starting at double.MaxValue makes the first measured shape the current nearest.
            var minDistance = double.MaxValue;

            foreach (var shape in shapes)
            {
                // Each connection's length is the distance between the centroids of its two ends.
                // For lengths 12.5, 4 and 4, the second shape wins because the test below is
                // strictly less than, so ties keep the earlier shape.
                var distanceBetweenTwoPoints = DrawingUtilityFactory.GetDrawingUtility
                    .GetDistanceBetweenPoints(shape.ConnectionSource.GetCentroid(),
                    shape.ConnectionDestination.GetCentroid());

                if (distanceBetweenTwoPoints < minDistance)
                {
                    minDistance = distanceBetweenTwoPoints;
                    minimumshape = shape;
                }
            }

            if (minimumshape != null)
            {
                // Only an end whose domain object can have several graphical objects gets a new
                // default; the source side is checked first, and the other end is refreshed.
                if (minimumshape.ConnectionSource.UnderneathDomainObject.SupportsMultipleGraphicalObjects())
                {
                    // The nearest copy of the multi-image object becomes its default
                    // representation, using the connectable when one was given.
                    UpdateDefaultGraphicalObject(minimumshape.ConnectionSource.ParentGraphicalItem, connectable);
                    // The opposite end's graphical data is refreshed, and its cross-floor
                    // reference note is rebuilt, since the object it points to may now be on
                    // another sheet.
                    minimumshape.ConnectionDestination.ParentGraphicalItem.UpdateGraphicalData(true);

                    DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(
                        new List<GraphicalDomainObjectBase> { (GraphicalDomainObjectBase)minimumshape.ConnectionDestination.ParentGraphicalItem });
                }
                else if (minimumshape.ConnectionDestination.UnderneathDomainObject.SupportsMultipleGraphicalObjects())
                {
                    // Same as above with the roles swapped, used only when the source end does not
                    // support several graphical objects.
                    UpdateDefaultGraphicalObject(minimumshape.ConnectionDestination.ParentGraphicalItem, connectable);
                    minimumshape.ConnectionSource.ParentGraphicalItem.UpdateGraphicalData(true);
                    DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(
                        new List<GraphicalDomainObjectBase> { (GraphicalDomainObjectBase)minimumshape.ConnectionSource.ParentGraphicalItem });
                }
            }

            // Returns the nearest connection shape, even if neither end supports several graphical
            // objects and so no default was changed.
            return minimumshape;
        }

        /// <summary>
        /// Set the graphics item's for the connections
        /// </summary>
        public void CreateDaylightAssignmentLine(GraphicalSheet graphicalFloorPlan,
            GraphicalObjectBase graphicalItem)
        {
            // Gets or creates the sheet's canvas, so this can build a canvas for a sheet that was
            // not open yet.
            var drawingCanvas = FetchGraphicalSheetCanvas(graphicalFloorPlan) as DrawingCanvas;

            // Gain groups that the item's daylightable parts are assigned to; each becomes at most
            // one line.
            var connections = new List<IConnection>();

            // Other item types gather no gain groups, so nothing is drawn for them.
            switch (graphicalItem.GraphicalItemType)
            {
                case GraphicalItemType.FixtureAssignment:
                    {
                        // For a fixture assignment, the gain group is read from the assignment's
                        // parent, which is cast to IDaylightable.
                        var daylightable = (IDaylightable)((GraphicalFixtureAssignment)graphicalItem).AssociatedDomainObject.BelridorParent;

                        if (daylightable.GainGroupAssignedTo != null)
                        {
                            connections.Add(daylightable.GainGroupAssignedTo);
                        }
                        break;
                    }
                case GraphicalItemType.SwitchLegGroup:
                    {
                        // A switch-leg group can hold several switch legs; each one that has a
                        // gain group adds it, so one item may get several lines.
                        connections.AddRange(((GraphicalSwitchLegGroup)graphicalItem)
                        .AssociatedDomainObject.GetAssociatedSwitchLegs()
                        .Where(swl => swl.GainGroupAssignedTo != null).Select(swl => swl.GainGroupAssignedTo));
                        break;
                    }
                case GraphicalItemType.SmartLamp:
                    {
                        // A smart lamp's gain group comes from its emitter.
                        IConnection gainGroup = ((GraphicalSmartLamp)graphicalItem).AssociatedDomainObject.Emitter.GainGroupAssignedTo;

                        if (gainGroup != null)
                        {
                            connections.Add(gainGroup);
                        }
                        break;
                    }
            }

            // The null-forgiving access assumes the sheet gave a DrawingCanvas, which is not the
            // case in data-only mode.
            var canvasDrawable = drawingCanvas!.GetCompositeShape(graphicalItem);
            foreach (var link in connections)
            {
                // Gain groups without an owner have no other end to draw to and are skipped.
                if (link.ConnectionOwner != null)
                {
                    var connectionOwner = link.ConnectionOwner;
                    var connectionShapesAndLink = new List<KeyValuePair<IShape, IConnection>>();
                    // The owner's assigned graphical object is the other end of the daylight line.
                    var otherGraphicalObject = connectionOwner.GetAssignedGraphicalObject();

                    //Create connection only if other end also is in same Floor Plan
                    if (otherGraphicalObject != null && ((ProjectDomainObjectBase)otherGraphicalObject).DefaultParentFloor ==
                        ((ProjectDomainObjectBase)graphicalItem).DefaultParentFloor)
                    {
                        var linkDrawable = drawingCanvas.GetCompositeShape(otherGraphicalObject);
                        connectionShapesAndLink.Add(new KeyValuePair<IShape, IConnection>(linkDrawable, link));
                        // One connection is added per gain group, from the item's shape to the
                        // owner's shape.
                        drawingCanvas.AddConnections(canvasDrawable, connectionShapesAndLink);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the connections of the graphical item on the given drawing canvas.
        /// This method removes the old connections of the graphical item from the canvas
        /// and creates them again with the new values.
        /// This method is to be used only for when the graphical item's connections are modified.
        /// For general item refreshes, ReloadShape method of the canvas should be used.
        /// </summary>
        /// <param name="canvas">The canvas where the refresh is required.</param>
        /// <param name="graphicalItemForWhichConnectionsNeedsToBeCreated">The graphical item that requires the refresh.</param>
        public void RecreateConnectionsForShape(DrawingCanvas canvas, GraphicalObjectBase graphicalItemForWhichConnectionsNeedsToBeCreated)
        {
            //1. Remove from canvas those connections that are affected by the change in position of the graphical object
            RemoveConnectionsForGraphicalItem(canvas, graphicalItemForWhichConnectionsNeedsToBeCreated);

            //2. Create new links based on latest values
            CreateConnectionsForGraphicalItem(canvas, graphicalItemForWhichConnectionsNeedsToBeCreated);
        }

        /// <summary>
        /// Adds and draws the shapes corresponding to the specified graphical items on the 
        /// drawing canvas of the graphical floor plan.
        /// </summary>
        /// <param name="floorPlan">The graphical floor plan for which the graphical items are to be added</param>
        /// <param name="graphicalItems">graphical items that are to be added on the drawing canvas</param>
        /// <returns></returns>
        public List<IShape> AddGraphicalItemsOnCanvas(GraphicalSheet floorPlan,
            IEnumerable<GraphicalObjectBase> graphicalItems)
        {
            // Stays empty when the sheet has no canvas yet; in that case nothing is placed at all.
            var allGeneratedShapes = new List<IShape>();

            if (floorPlanDrawingCanvasMap.ContainsKey(floorPlan.Id))
            {
                //collect all the connection to process post adding all objects in the canvas.

                List<IConnection> linksToProcess = new List<IConnection>();

                // Reads the canvas straight from the map, so this never creates a canvas for the
                // sheet.
                var drawingCanvas = floorPlanDrawingCanvasMap[floorPlan.Id] as DrawingCanvas;
                // Shapes are placed through the base class before any connection work, so links
                // can find both ends.
                allGeneratedShapes.AddRange(base.AddGraphicalItemsOnCanvas(drawingCanvas, graphicalItems));

                if (drawingCanvas != null && graphicalItems != null)
                {
                    // Each item rebuilds its own connections first; its canvas-drawable links are
                    // collected for the step after all items are placed.
                    graphicalItems.ToList().ForEach(graphicalItem =>
                    {
                        // check if there are any connections which requires to be created.
                        graphicalItem.RecreateConnections();
                        // Items that are not GraphicalDomainObjectBase add no links here.
                        if (graphicalItem is GraphicalDomainObjectBase graphicalDomainObject)
                            linksToProcess.AddRange(graphicalDomainObject.GetAssignedLinksThatSupportCanvasConnections());
                    });
                }

                // Each distinct link is drawn once, after every item is on the canvas; a link
                // shared by two new items is not drawn twice.
                linksToProcess.Distinct().ToList().ForEach(connection =>
                {
                    CreateLinkConnections(connection);
                });
            }

            return allGeneratedShapes;
        }

        /// <summary>
        /// Creates connections for the link.
        /// </summary>
        /// <param name="connection">The connection for which the daylight connections have to be created.</param>
        public void CreateLinkConnections(IConnection connection)
        {
            // Groups the link's device graphical objects by parent, one group per floor, so each
            // floor's canvas gets only its own shapes.
            var sidGraphicalObjectGroups = GetAssignedDevicesGraphicalObjectsGroupByFloor(connection);

            // Null for connections that are neither a Link nor a PowerSupplyOutput, in which case
            // nothing is drawn.
            if (sidGraphicalObjectGroups != null)
            {
                foreach (var sidGraphicalDeviceGroup in sidGraphicalObjectGroups)
                {
                    // The group key's Id is used as the sheet Id; floors with no open canvas are
                    // skipped rather than created.
                    if (floorPlanDrawingCanvasMap.ContainsKey(sidGraphicalDeviceGroup.Key.Id))
                    {
                        var drawingCanvas = floorPlanDrawingCanvasMap[sidGraphicalDeviceGroup.Key.Id] as DrawingCanvas;

                        if (drawingCanvas != null)
                        {
                            // Shapes are looked up per device on that canvas; the list is passed
                            // on as is, one entry per device.
                            var assignedDevicesShapes = sidGraphicalDeviceGroup
                            .Select(go => drawingCanvas.GetCompositeShape(go)).ToList<IShape>();

                            // Draws the link between the shapes on this one canvas, so a link
                            // spanning floors is drawn piece by piece on each open floor.
                            drawingCanvas.CreateConnectionsForGivenLink(connection, assignedDevicesShapes, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales the floor plan drawing canvas cursor according to the zoom level. The cursor bounding box will expand or contract according to the zoom level.
        /// </summary>
        /// <param name="graphicalFloorPlan">The floor plan of the selected canvas.</param>
        /// <param name="zoomLevel">The new zoom level of the floor plan.</param>
        /// <returns></returns>
        public bool ScaleFloorPlanCanvasCursor(GraphicalSheet graphicalFloorPlan, double zoomLevel)
        {
            // Stays false when scaling is skipped, which callers can use to tell if the cursor
            // changed.
            var isCanvasCursorScaled = false;
            DrawingCanvas floorPlanDrawingCanvas = null;

            // In data-only mode or with a null sheet no canvas is looked up, so the method returns
            // false.
            if (!IsOnlyDataMode && graphicalFloorPlan != null)
            {
                var graphicalFloorPlanId = graphicalFloorPlan.Id;
                if (floorPlanDrawingCanvasMap.ContainsKey(graphicalFloorPlanId))             //Canvas representing the floor plan exists.
                {
                    floorPlanDrawingCanvas = floorPlanDrawingCanvasMap[graphicalFloorPlanId] as DrawingCanvas;
                }
            }

            // Only handlers whose type reports that their cursor depends on zoom are rescaled;
            // other tools leave the cursor as it is.
            if (floorPlanDrawingCanvas != null && floorPlanDrawingCanvas.SelectedHandler != null &&
                floorPlanDrawingCanvas.SelectedHandler.Type.IsCanvasCursorUpdateRequiredOnZoomChange())
            {
                // The current child opacity is passed back unchanged, so only the zoom part of the
                // canvas state changes.
                floorPlanDrawingCanvas.HandleCanvasStateChange(zoomLevel, floorPlanDrawingCanvas.ChildOpacity);
                isCanvasCursorScaled = true;
            }

            return isCanvasCursorScaled;
        }

        #region Generator Tool Related

        /// <summary>
        /// Gets all Drawing Canvas that has the shape for the given link. This is looked in to existing canvas in memory.
        /// This method is to be called only when a link is being deleted/divider is added.
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public IList<DrawingCanvas> GetAllCanvasThatContainShapeFor(Link link)
        {
            // Only canvases already in memory are searched; sheets never opened are not included.
            var canvases = new List<DrawingCanvas>();

            if (link != null)
            {
                foreach (var canvas in floorPlanDrawingCanvasMap.Values.OfType<DrawingCanvas>())

                {
                    // A canvas counts when it has a link connection shape for the link; the order
                    // follows the map's enumeration.
                    if (canvas.GetLinkConnectionShapeFor(link) != null)
                    {
                        canvases.Add(canvas);
                    }
                }
            }

            return canvases;
        }

        /// <summary>
        /// Gets all Link Connection shapes that has the represents the given connection. This is looked in to existing canvas in memory.
        /// This method is to be called only when a link connection is being deleted since link when a connection is updated for link 
        /// the updates are dynamically reflected on canvas even prior sending ack to generator tool.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public IList<LinkConnectionShapeBase> GetAllLinkSupportedShapeFor(IConnection connection)
        {
            // Collects at most one shape per open canvas, the one GetLinkConnectionShapeFor
            // returns for this connection.
            var linkSupportedShape = new List<LinkConnectionShapeBase>();

            if (connection != null)
            {
                foreach (var canvas in floorPlanDrawingCanvasMap.Values.OfType<DrawingCanvas>())

                {
                    var shape = canvas.GetLinkConnectionShapeFor(connection);

                    if (shape != null)
                    {
                        linkSupportedShape.Add(shape);
                    }
                }
            }

            return linkSupportedShape;
        }

        /// <summary>
        /// Gets all link connection for links on given floor.
        /// </summary>
        /// <returns></returns>
        public List<Link> GetLinkConnectionToRefresh(GraphicalSheet graphicalFloorPlan)
        {
            // The sheet must not be null; a sheet without a canvas gives an empty list.
            var canvas = floorPlanDrawingCanvasMap
                .ContainsKey(graphicalFloorPlan.Id) ? floorPlanDrawingCanvasMap[graphicalFloorPlan.Id] as DrawingCanvas : null;

            var linkConnections = new List<Link>();

            if (canvas != null)
            {
                // Reads the shapes on the TTapLink layer and maps each shape's connection to its
                // Link.
                canvas.DrawingLayerController.GetVisualCollection(LayerType.TTapLink)
                .OfType<LinkConnectionShapeBase>().Select(shape => shape.Connection)
                .ToList().ForEach(connection =>
                {
                    var link = DomainObjectUtilities.GetLinkFromConnection(connection);

                    // The Contains check keeps each link once, in the order first met, when
                    // several connection shapes belong to the same link.
                    if (!linkConnections.Contains(link))
                        linkConnections.Add(link);
                });
            }

            return linkConnections;
        }

        public void ReloadOrCreateTTapLinkConnectionShapeOnCanvas(IConnection connection,
            IList<DrawingCanvas> canvases)
        {
            // A Link qualifies only when it requires a TTap link; any other connection qualifies
            // only when it is a PowerSupplyOutput.
            if (connection is Link ? ((Link)connection).RequiresTTapLink : connection is PowerSupplyOutput)
            {
                ReloadOrCreateLinkConnectionShapeOnCanvas(connection, canvases);
            }
        }

        /// <summary>
        /// Reloads the given link connection in the given canvases. If a link is not found in the canvas, the link shape is created and
        /// then reloaded.
        /// </summary>
        public void ReloadOrCreateLinkConnectionShapeOnCanvas(IConnection connection,
            IList<DrawingCanvas> canvases)
        {
            // Each canvas is handled on its own; the same connection gets a separate shape per
            // canvas.
            foreach (var canvas in canvases)
            {
                var shape = canvas.GetLinkConnectionShapeFor(connection);

                if (shape == null)
                {
                    // When a canvas has no shape for the connection, one is created and added
                    // before the reload, so every listed canvas ends with a reloaded shape.
                    shape = DrawingShapeCreator.CreateLinkConnectionShape(connection);
                    canvas.AddShape(shape);
                }

                // Reload runs for both found and new shapes, so existing shapes pick up changed
                // connection data too.
                shape.ReLoadAllConnection();
            }
        }

        #region UI On/Off ID 55494 - Open Sheet During Transmission Opacity Updated
        /// <summary>
        /// Forwards to the area-template handler from the handler factory; if the factory returns
        /// none, the areas are left as they are.
        /// </summary>
        public void UpdateAreasOpacityForSelectedTemplate(AreaTemplate templateToBeAssigned, DrawingCanvas currentWorkingCanvas)
        {
            // The handler is cast to AreaTemplateHandler only after the null check.
            var areaTemplateHandler = HandlerFactory.GetGeneratedHandler(HandlerType.AreaTemplate);
            if (areaTemplateHandler != null)
                ((AreaTemplateHandler)areaTemplateHandler).UpdateAreasOpacityForSelectedTemplate(templateToBeAssigned, currentWorkingCanvas);
        }

        #endregion

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Sets the default image with the help of the connectable (if present) or the first object that is not a CIL and
        /// is connected to the relevant connection.
        /// </summary>
        private void UpdateDefaultGraphicalObject(GraphicalObjectBase graphicalItem, IConnectable? connectable)
        {
            // Item types not listed here leave the default unchanged.
            switch (graphicalItem.GraphicalItemType)
            {
                case GraphicalItemType.FixtureAssignment:
                    {
                        // A fixture assignment marks itself as the default among its graphical
                        // objects.
                        var fA = graphicalItem as GraphicalFixtureAssignment;
                        fA.SetFixtureAssignmentAsDefault();
                        break;
                    }
                case GraphicalItemType.SwitchLegGroup:
                    {
                        // A switch-leg group marks itself as the default in the same way.
                        var fA = graphicalItem as GraphicalSwitchLegGroup;
                        fA.SetSwitchLegGroupAsDefault();
                        break;
                    }
                // FDLight and Pico share this branch and only act when the connectable is a
                // FixtureAssignment.
                case GraphicalItemType.FDLight:
                case GraphicalItemType.Pico:
                    {
                        if (connectable is FixtureAssignment currentFA)
                        {
                            // Picks the first fixture assignment connected to this item that has
                            // the same parent as the given one; if none matches, nothing changes.
                            var fAToSet = ((IGraphicalDomainObject)graphicalItem).ConnectionInfo.GetConnectedConnectables().OfType<FixtureAssignment>()
                                    .FirstOrDefault(fA => fA.BelridorParent == currentFA.BelridorParent);
                            if (fAToSet != null)
                            {
                                // That assignment is made the representative for its connection in
                                // the shared connection data manager.
                                Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetConnectionRepresentative(fAToSet);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Finds all the graphical domain objects that are directly associated with the give graphical domain object.
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <returns></returns>
        private List<GraphicalDomainObjectBase> GetImpactedGraphicalDomainObjectsOnGang(GraphicalDomainObjectBase graphicalItem)
        {
            // Each connected connectable is paired with the first thing it is connected to, kept
            // only if that is a Link, and with its device.
            var domainObjectLinqTupleDevices = ((IGraphicalDomainObject)graphicalItem).ConnectionInfo.GetConnectedConnectables().Select(conn =>
                            new
                            {
                                Link = conn.ConnectedTo().FirstOrDefault() as Link,
                                Device = conn.GetDeviceFromConnectable()
                            });

            var graphicalObjects = new List<GraphicalDomainObjectBase>();

            foreach (var domainObjectLinqTupleDevice in domainObjectLinqTupleDevices)
            {
                // Pairs missing either the link or the device are skipped.
                if (domainObjectLinqTupleDevice.Link != null && domainObjectLinqTupleDevice.Device != null)
                {
                    // The item itself is left out, but a sibling reached through two links is
                    // added twice; the gang update removes those repeats with Distinct.
                    graphicalObjects.AddRange(
                        domainObjectLinqTupleDevice.Link.GetAffectedSiblingGraphicalObjects(domainObjectLinqTupleDevice.Device)
                        .Where(gdo => gdo != graphicalItem));
                }
            }

            // Empty when the item has no connected connectables with both a link and a device.
            return graphicalObjects;
        }

        /// <summary>
        /// Gets the grouped assigned devices graphical objects by their Floor.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        private IEnumerable<IGrouping<DomainObjectBase, GraphicalDomainObjectBase>>? GetAssignedDevicesGraphicalObjectsGroupByFloor(IConnection connection)
        {
            // A Link gives the graphical objects of its directly assigned devices.
            if (connection is Link)
            {
                // ToList runs the device lookup once before grouping by parent, which serves as
                // the floor key.
                return ((Link)connection).GetDirectAssignedDevicesGraphicalObjects().ToList()
                           .GroupBy(gdo => gdo.BelridorParent);
            }
            else if (connection is PowerSupplyOutput)
            {
                // A PowerSupplyOutput gives the default graphical object of each device drawing
                // power from it; devices whose object is not a GraphicalDomainObjectBase are
                // dropped.
                return ((PowerSupplyOutput)connection).GetAssignedPowerDrawnDevices()
                           .Select(device => device.DefaultAssignedGraphicalObject)
                           .OfType<GraphicalDomainObjectBase>()
                           .GroupBy(gdo => gdo.BelridorParent);
            }

            // Any other connection type gives null, not an empty sequence.
            return null;
        }

        /// <summary>
        /// Creates the drawing canvas for a floor plan.
        /// </summary>
        /// <returns>The <see cref="IShape"/> that represents the floor plan canvas.</returns>
        private IShape CreateFloorPlanCanvas()
        {
            // Every sheet gets a canvas with the floor-plan layer controller.
            return new DrawingCanvas(FloorPlan.Drawing.Layers.LayerControlerType.FloorPlan);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes of the managed and unmanaged resources for this object.
        /// </summary>
        public override void Dispose()
        {
            // Makes a second Dispose call do nothing.
            if (!isDisposed)
            {
                // Dispose the control canvases.
                foreach (var shape in floorPlanDrawingCanvasMap.Values)
                {
                    // Every canvas in the map is disposed before the map is cleared, so none is
                    // left undisposed.
                    shape.Dispose();
                }

                // After clearing, later lookups on this renderer find no canvases.
                floorPlanDrawingCanvasMap.Clear();

                // The handler factory is cleaned up after the canvases are disposed and before the
                // base class releases its own resources.
                HandlerFactory.CleanUp();

                base.Dispose();


                // Only the current thread's instance is cleared; a renderer held by another
                // thread's field is untouched, and the next Instance read on this thread builds a
                // new renderer.
                instance = null;
                // The flag is set last, after every cleanup step has run.
                GC.SuppressFinalize(this);
                isDisposed = true;
            }
        }

        #endregion

        #endregion
    }
}
