/*
 * Draws the bus lines of one connection as connection shapes between device shapes, and places
 * T-tap shapes on those lines for each device-less TLinkNode whose child TLink carries a branch of
 * devices. Lines are built by walking the visible TLinkNodes of a TLink in SortOrder, recursing
 * into branch TLinks, and looking up shapes on the parent DrawingCanvas or on the cross-floor
 * T-tap link layer. The shape subscribes to PropertyChanged and child-collection events of its
 * TLink tree on floor-plan canvases. Those handlers repair lines when nodes are removed or the
 * TLink is deleted. AddConnection, ReCreateConnectionFor and AddNewTTapConnection patch the
 * existing lines in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using static Belridor.Gulliver.DomainObjects.DomainObjectUtilities;
using static Belridor.Gulliver.FloorPlan.Drawing.DrawingShapeCreator;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Connection shape for a connection whose TLink can hold T-taps. It owns the ConnectionShape
    /// children it creates and keeps event subscriptions on the TLink tree from OnAddedInCanvas or
    /// the first connection build until Dispose or TLink deletion.
    /// </summary>
    public class TTapSupportedLinkConnectionShape : LinkConnectionShapeBase
    {
        #region Constructors
        /// <summary>
        ///     Constructor.
        /// </summary>
        public TTapSupportedLinkConnectionShape(IConnection connection, TLink parentTLink)
            : base(connection)
        {
            // The TLink whose nodes drive all lines of this shape; ReCreateConnectionFor,
            // node-removal handling and Dispose all read it, so it is set once here and is not
            // changed by any code in this class.
            TLink = parentTLink;
        }
        /// <summary>
        /// Root of the node tree this shape draws; only the constructor assigns it.
        /// </summary>
        public TLink TLink { get; private set; }
        /// <summary>
        /// If true, this bypasses any action taken when TLinkNode associated to this shape is deleted.
        /// </summary>
        public bool SupressActions { get; set; }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This method adds the connection in drawing canvas if there is not already a connection. For ttaps supported lines, we get the parent canvas of this line which will have tlink and call CreateConnectionsInternal that creats the ttap drawing shapes if ttap nodes and ttaps are not none
        /// </summary>
        public override void AddConnection(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
            //check if this has source device on same floor as destination device
            if (sourceShape.ParentGraphicalItem.DefaultParentFloor == destinationShape.ParentGraphicalItem.DefaultParentFloor)
            {
                // Both devices share a floor, so the new device is spliced into an existing line
                // on the same canvas.
                WhenDevicesOnSameFloor(sourceShape, destinationShape);
            }
            else //devices on different floor
            {
                // The devices sit on different floors, so lines leaving one of them may be
                // cross-floor lines that must be rebuilt toward the next device instead.
                WhenDevicesOnDifferentFloor(sourceShape, destinationShape);
            }
        }
        #region Connections

        /// <summary>
        /// CreateConnections is used to create shapes and add them to the drawing canvas.
        /// For ttap supported lines, we need the tlink and canvas to get the fixture and create the ttap shapes
        /// </summary>
        public override void CreateConnections(List<IDrawableShape> shapesToConnect)
        {
            // The canvas is read here because every shape lookup and every T-tap lookup below goes
            // through it.
            DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();

            // The cross-floor lines are collected once and passed down, so the whole recursive
            // build sees the same set of lines even while new lines are added.
            CreateConnectionsInternal(TLink, parentDrawingCanvas, GetCrossFloorConnections(), shapesToConnect);
        }

        protected override void ReLoadAllConnectionInternal(DrawingCanvas drawingCanvas)
        {
            // An empty shape list makes ConnectTLinkNodes fall back to the canvas shape of every
            // device, so the whole tree is redrawn rather than only selected devices.
            CreateConnectionsInternal(TLink, drawingCanvas, GetCrossFloorConnections(), new List<IDrawableShape>()); 
        }

        /// <summary>
        /// This method adds new ttap connection shapes when an existing ttap node gets a shape/connects with another ttap node.
        /// </summary>
        public override void AddNewTTapConnection(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
            //from source and destinatoin get the one which is ttap shape
            TTapShape ttapShapeBeingConnected = sourceShape as TTapShape ?? destinationShape as TTapShape;
            //if the ttap is visible on the canvas and this is the tlink
            if (ttapShapeBeingConnected?.ParentGraphicalItem != null)
            {
                // The T-tap's graphical item is assumed to belong to a TLinkNode; the cast throws
                // if it does not.
                TLinkNode tlinkNodeOfTtap = (TLinkNode)((IGraphicalDomainObject)ttapShapeBeingConnected.ParentGraphicalItem).GetAssociatedDomainObject();

                //rehook the tlink node property change event to handle ttap operations
                ReHookTlinkPropertyChange(tlinkNodeOfTtap.ObservableChildTLinks[0]);

                DrawingCanvas drawingCanvas = GetParentDrawingCanvas();

                // A T-tap whose line ends at another T-tap on a different canvas cannot be patched
                // locally, because the event hooks are tied to this canvas; a full reload rebuilds
                // every line and every hook instead.
                if (ttapShapeBeingConnected.ParentConnectionShape.ConnectionDestination.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.TTap && !drawingCanvas.Equals(ttapShapeBeingConnected.GetParentDrawingCanvas()))
                {
                    //if the ttap in this canvas is connected to the ttap which is not in this canvas then reload all the connection as the tlinknode hook will be lost when we change the drawing canvas
                    ReLoadAllConnection();
                }
                else
                {
                    //if the source shape and the destination shape are in this drawing canvas
                    if (drawingCanvas.Equals(sourceShape.GetParentDrawingCanvas()) && drawingCanvas.Equals(destinationShape.GetParentDrawingCanvas()))
                    {
                        //get the device from ttap and then the device shape
                        IDrawableShape deviceShapeFromTtap = ttapShapeBeingConnected == sourceShape ? destinationShape : sourceShape;

                        // The line from the T-tap to its device is stored on the T-tap so later
                        // style updates and reference-text handling know the branch is drawn.
                        ttapShapeBeingConnected.ConnectedShape = AddNewConnectionShape(ttapShapeBeingConnected, deviceShapeFromTtap);


                        // UpdateStyle runs after ConnectedShape is set, so the pen reflects
                        // whether the T-tap now has a drawn branch.
                        ttapShapeBeingConnected.UpdateStyle();
                    }
                }
            }
        }
        /// <summary>
        /// ReCreateConnectionFor is used to create new shapes when some shape is added to existing shapes e.g. when new ttaps are added/removed on a line.
        /// This method should also be used when new TLinkNode with a device shape is added in the tlink to create connections from the following/preceding device.
        /// </summary>
        /// <param name="shapesToConnect"></param>
        public override void ReCreateConnectionFor(List<IDrawableShape> shapesToConnect)
        {
            DrawingCanvas parentDrawingCanvas = GetParentDrawingCanvas();
            // Only nodes directly under this shape's TLink are passed; branches are reached by the
            // recursion inside ReCreateConnectionForInternal.
            ReCreateConnectionForInternal(TLink.ChildTLinkNodesWithoutShades, parentDrawingCanvas, shapesToConnect);
        }

        //this internal function accepts tlink and drawing canvas to handle the code for both floor plan and secondary rail menu where the tlink is different
        private void CreateConnectionsInternal(TLink tlink, DrawingCanvas drawingCanvas, IEnumerable<ConnectionShape> crossFloorConnectionLines, List<IDrawableShape> shapesToConnect)
        {
            //hook property change on tlink to utilise this connection shape for handling all ttap connection shapes operations
            ReHookTlinkPropertyChange(tlink);
            // Hooking happens before drawing, so node changes raised while the lines are being
            // built are already routed to this shape.
            ConnectTLinkNodes(tlink.ChildTLinkNodesWithoutShades, drawingCanvas, crossFloorConnectionLines, shapesToConnect);
        }

        //this internal function accepts tlink and drawing canvas to handle the code for both floor plan and secondary rail menu where the tlink is different
        private void ReCreateConnectionForInternal(List<TLinkNode> tlinkNodesToConnect, DrawingCanvas drawingCanvas, List<IDrawableShape> shapesToConnect)
        {
            // Device-less nodes met in the loop have their branch TLinks collected here and
            // processed after the loop, so branches are handled only after the outer level is
            // wired.
            List<TLink> tlinksFoundInTLinkNodes = new List<TLink>();

            // The query is deferred: every later LastOrDefault, FirstOrDefault or Where over it
            // walks the node list again, so it reflects the list as it stands at that moment.
            IEnumerable<TLinkNode> visibleTLinkNodes = from node in tlinkNodesToConnect where node.IsTLinkNodeVisible == true select node;
            using (IEnumerator<TLinkNode> virtualDevices = visibleTLinkNodes.GetEnumerator())
                while (virtualDevices.MoveNext())
                {
                    TLinkNode tlinkNode = virtualDevices.Current;
                    {
                        // A node with a device is wired as a device; a node without one is treated
                        // as a T-tap whose branch TLink is queued for the recursive pass.
                        DomainDeviceBase device = tlinkNode.GetAssociatedDevice();
                        if (device != null)
                        {
                            //first set the shape to connect as the given device shape
                            IDrawableShape shapeToConnect = shapesToConnect.FirstOrDefault(shape => shape.ParentGraphicalItem == device.DefaultAssignedGraphicalObject);
                            // Nodes whose device shape is not in shapesToConnect are skipped, so
                            // only the newly added or changed shapes gain lines here.
                            if (shapeToConnect != null)
                            {
                                // A non-null result only arises for the first node of the TLink,
                                // where the preceding device lives outside this TLink, such as the
                                // owner of the link or the power supply.
                                IDrawableShape previousShape = GetPreviousDeviceShape(tlinkNode, drawingCanvas);

                                if (previousShape != null)
                                {
                                    // For the first node, the line from the outside device is
                                    // drawn and the search for an earlier device in this TLink is
                                    // skipped.
                                    AddNewConnectionShape(previousShape, shapeToConnect);
                                }
                                else
                                {
                                    // This finds the last node in list order that has a device and
                                    // a lower SortOrder. For example, with devices at SortOrder 1
                                    // and 4 and the new device at 6, the device at 4 is picked.
                                    TLinkNode previousDeviceTlinkNode = visibleTLinkNodes.LastOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder < tlinkNode.SortOrder);
                                    if (previousDeviceTlinkNode != null)
                                    {
                                        bool isCrossFloorConnection = false;
                                        ConnectionShape createdConnectionShape = null;

                                        // The earlier device may be drawn on another floor, in
                                        // which case the canvas lookup returns null and the
                                        // cross-floor path below is taken.
                                        previousShape = drawingCanvas.GetCompositeShape(previousDeviceTlinkNode.GetAssociatedDevice().DefaultAssignedGraphicalObject);
                                        if (previousShape != null)
                                        {
                                            createdConnectionShape = AddNewConnectionShape(previousShape, shapeToConnect);
                                        }
                                        else
                                        {
                                            //this will be called only if shape to connect is not deleted when another ttap/shape is connected between ganged devices
                                            createdConnectionShape = GetCrossFloorConnections().FirstOrDefault(shape => shape.ConnectionSource == shapeToConnect);
                                            isCrossFloorConnection = true;
                                        }

                                        // These are the T-tap nodes strictly between the two
                                        // devices. With devices at SortOrder 2 and 6, device-less
                                        // nodes at 3 and 5 are selected and anything at 2 or 6 is
                                        // not.
                                        List<TLinkNode> inBetweenTLinkNodes = visibleTLinkNodes.Where(node => node.GetAssociatedDevice() == null
                                                                                                && node.SortOrder > previousDeviceTlinkNode.SortOrder && node.SortOrder < tlinkNode.SortOrder).ToList();

                                        if (createdConnectionShape != null)
                                        {
                                            // The T-taps found between the two devices are placed
                                            // on the line just drawn or found.
                                            HandleTTapsOnConnectionLine(drawingCanvas, createdConnectionShape, inBetweenTLinkNodes, isCrossFloorConnection);
                                        }
                                        else
                                        {
                                            //this is called when there is no connection between devices and we add ttaps between devices
                                            HandleTTapsBetweenGangedDevices(drawingCanvas, shapeToConnect, inBetweenTLinkNodes);
                                        }
                                    }
                                    else
                                    {
                                        /*if the device being connected is first in TLinkNodes, then get the parent tlinknode and see if there is
                                        any device in the tlink before it, from that device get the shape and add connection*/
                                        TLinkNode parentTlinkNode = ((TLink)tlinkNode.BelridorParent).GetAncestorObject(ObjectType.TLinkNode) as TLinkNode;

                                        if (parentTlinkNode != null)
                                        {
                                            TLink parentTLink = parentTlinkNode.BelridorParent as TLink;
                                            if (parentTLink != null)
                                            {
                                                // Picks the last device before the T-tap node in the
                                                // outer TLink, in list order, that is, the device
                                                // the outer line leaves from.
                                                TLinkNode previousDeviceTlinkNodeInTheParentTLink = parentTLink.ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder < parentTlinkNode.SortOrder);
                                                DomainDeviceBase previousDeviceInTheParentTlinkNode = previousDeviceTlinkNodeInTheParentTLink?.GetAssociatedDevice();

                                                IDrawableShape previousDeviceShape = previousDeviceInTheParentTlinkNode != null ? drawingCanvas.GetCompositeShape(previousDeviceInTheParentTlinkNode.DefaultAssignedGraphicalObject) : null;
                                                // The device is not joined to itself when the outer
                                                // previous device is the same shape.
                                                if (previousDeviceShape != null && previousDeviceShape != shapeToConnect)
                                                {
                                                    // Finds the first device after the T-tap node in the
                                                    // outer TLink, the device the outer line runs to.
                                                    TLinkNode nextDeviceTlinkNodeInTheParentTLink = parentTLink.ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder > parentTlinkNode.SortOrder);
                                                    DomainDeviceBase nextDeviceInTheParentTlinkNode = nextDeviceTlinkNodeInTheParentTLink?.GetAssociatedDevice();

                                                    IDrawableShape nextDeviceShape = nextDeviceInTheParentTlinkNode != null ? drawingCanvas.GetCompositeShape(nextDeviceInTheParentTlinkNode.DefaultAssignedGraphicalObject) : null;

                                                    if (nextDeviceShape != null)
                                                    {
                                                        /* Problem: If there is no connection between the next and prev devices, a new ttap will be created. Also,
                                                        the connection between the prev device and current device will be lost(as ttaps and line are in train for this connection shape).
                                                        Because shapes are removed in the above case even if connections for all devices are present after current device.*/

                                                        if (nextDeviceShape != previousDeviceShape)
                                                        {
                                                            // Looks for the outer line, owned by this shape,
                                                            // that runs from the previous outer device to the
                                                            // next one; the new T-tap is inserted on that line.
                                                            ConnectionShape connectionShapeFromPrevDeviceToNextDeviceInProject = ChildShapes.OfType<ConnectionShape>().FirstOrDefault(shape => shape.ConnectionSource == previousDeviceShape && shape.ConnectionDestination == nextDeviceShape);

                                                            if (parentTlinkNode.DefaultAssignedGraphicalObject != null && connectionShapeFromPrevDeviceToNextDeviceInProject != null)
                                                            {
                                                                // A T-tap already on the canvas is left as it is;
                                                                // only a missing T-tap shape is created and wired.
                                                                TTapShape ttapShapeToAdd = drawingCanvas.GetTTapShape(parentTlinkNode.DefaultAssignedGraphicalObject);
                                                                if (ttapShapeToAdd == null)
                                                                {
                                                                    ttapShapeToAdd = (TTapShape)CreateShapeForGraphicalTTap(((IGraphicalObject)parentTlinkNode.DefaultAssignedGraphicalObject).GetDrawingData());
                                                                    ttapShapeToAdd.ParentGraphicalItem = parentTlinkNode.DefaultAssignedGraphicalObject;
                                                                    // The new T-tap is joined to the device being
                                                                    // connected, making it the first device of the
                                                                    // branch.
                                                                    ttapShapeToAdd.ConnectedShape = AddNewConnectionShape(ttapShapeToAdd, shapeToConnect);
                                                                    // The insert position counts the nodes between the
                                                                    // previous device and the T-tap node. With the
                                                                    // previous device at SortOrder 2 and the T-tap node
                                                                    // at 5, the position is 5 - 2 - 1 = 2, so nodes 3
                                                                    // and 4 come before it.
                                                                    connectionShapeFromPrevDeviceToNextDeviceInProject.InsertChildTTapShape(ttapShapeToAdd, parentTlinkNode.SortOrder - previousDeviceTlinkNodeInTheParentTLink.SortOrder - 1);
                                                                    ttapShapeToAdd.UpdateStyle();
                                                                }
                                                            }
                                                        }
                                                        else //add a connection shape if devices are connected and there is a sorted tlink node
                                                        {
                                                            // The previous and next outer devices share one
                                                            // shape, so the branch device is simply joined to
                                                            // that shape.
                                                            AddNewConnectionShape(nextDeviceShape, shapeToConnect);
                                                        }
                                                    }
                                                    else if (parentTlinkNode.DefaultAssignedGraphicalObject != null)
                                                    {
                                                        // With no next outer device on this canvas, the
                                                        // outer line leaving the previous device is taken
                                                        // from the cross-floor layer.
                                                        ConnectionShape connectionShape = GetCrossFloorConnections().FirstOrDefault(shape => shape.ConnectionSource == previousDeviceShape);
                                                        TTapShape ttapShape = drawingCanvas.GetTTapShape(parentTlinkNode.DefaultAssignedGraphicalObject);

                                                        if (ttapShape == null && connectionShape != null)
                                                        {
                                                            ttapShape = (TTapShape)CreateShapeForGraphicalTTap(((IGraphicalObject)parentTlinkNode.DefaultAssignedGraphicalObject).GetDrawingData());
                                                            ttapShape.ParentGraphicalItem = parentTlinkNode.DefaultAssignedGraphicalObject;
                                                            ttapShape.ConnectedShape = AddNewConnectionShape(ttapShape, shapeToConnect);
                                                            // Uses the same position formula as the same-floor
                                                            // case, here applied to the cross-floor line.
                                                            connectionShape.InsertChildTTapShape(ttapShape, parentTlinkNode.SortOrder - previousDeviceTlinkNodeInTheParentTLink.SortOrder - 1);
                                                            ttapShape.UpdateStyle();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // After the backward link, the device is also joined forward to
                                // the next device in this TLink, again in list order with a higher
                                // SortOrder.
                                TLinkNode nextTlinkNode = visibleTLinkNodes.FirstOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder > tlinkNode.SortOrder);
                                if (nextTlinkNode != null)
                                {
                                    ConnectionShape createdConnectionShape = null;

                                    // A next device drawn on another floor yields null here, and
                                    // the cross-floor line leaving this device is used instead.
                                    IDrawableShape nextShape = drawingCanvas.GetCompositeShape(nextTlinkNode.GetAssociatedDevice().DefaultAssignedGraphicalObject);

                                    if (nextShape != null)
                                    {
                                        createdConnectionShape = AddNewConnectionShape(shapeToConnect, nextShape);
                                    }
                                    else
                                    {
                                        //this will be called only if shape to connect is not deleted when another ttap/shape is connected between ganged devices
                                        createdConnectionShape = GetCrossFloorConnections().FirstOrDefault(shape => shape.ConnectionSource == shapeToConnect);
                                    }

                                    // These are the T-tap nodes between this device and the next
                                    // one, such as SortOrder 4 and 5 when the devices sit at 3 and
                                    // 6.
                                    List<TLinkNode> inBetweenTLinkNodes = visibleTLinkNodes.Where(node => node.GetAssociatedDevice() == null
                                                                                 && node.SortOrder > tlinkNode.SortOrder && node.SortOrder < nextTlinkNode.SortOrder).ToList();

                                    if (createdConnectionShape != null)
                                    {
                                        // Both possible lines start at the device being connected,
                                        // so the T-taps keep their SortOrder order and are not
                                        // reversed.
                                        HandleTTapsOnConnectionLine(drawingCanvas, createdConnectionShape, inBetweenTLinkNodes);
                                    }
                                    else
                                    {
                                        //this is called when there is no connection between devices and we add ttaps between devices
                                        HandleTTapsBetweenGangedDevices(drawingCanvas, shapeToConnect, inBetweenTLinkNodes);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Only the first child TLink of a device-less node is followed,
                            // matching how T-tap branches are read everywhere in this class.
                            tlinksFoundInTLinkNodes.Add(tlinkNode.ObservableChildTLinks[0]);
                        }
                    }
                }

            // Branches are processed with the same shape list, so nested branches at any depth are
            // reached by this recursion.
            tlinksFoundInTLinkNodes.ForEach(tlink => ReCreateConnectionForInternal(tlink.ChildTLinkNodesWithoutShades.ToList(), drawingCanvas, shapesToConnect));
        }

        /// <summary>
        /// If there are more than 1 ganged devices, this function adds t-tap in between ganged devices
        /// </summary>
        /// <param name="drawingCanvas"></param>
        /// <param name="shapeToConnect"></param>
        /// <param name="inBetweenTTaps"></param>
        private void HandleTTapsBetweenGangedDevices(DrawingCanvas drawingCanvas, IDrawableShape shapeToConnect, List<TLinkNode> inBetweenTTaps)
        {
            // Each T-tap node with a non-empty branch yields a direct line from the device to the
            // branch's first device; no T-tap shape is drawn in this case.
            inBetweenTTaps.ForEach(tTapNode =>
            {
                TLink tlinkNodeUnderVirtualDevice = tTapNode.ObservableChildTLinks[0];
                if (tlinkNodeUnderVirtualDevice.ChildTLinkNodesWithoutShades.Count > 0)
                {
                    // The branch's first node is taken as its head device; if that device has no
                    // shape on this canvas, the null is passed on and no line is drawn.
                    IDrawableShape shapeToConnectWithTtap = drawingCanvas.GetCompositeShape(tlinkNodeUnderVirtualDevice.ChildTLinkNodesWithoutShades[0].GetAssociatedDevice().DefaultAssignedGraphicalObject);
                    AddTTapConnectionBetweenGangedDevices(shapeToConnect, shapeToConnectWithTtap);
                }
            });
        }

        /// <summary>
        /// Adds ttap connection between the ganged device shape and ttap from the next virtual device
        /// </summary>
        /// <param name="shapeToConnect"></param>
        /// <param name="tTapFirstDeviceShape"></param>
        private void AddTTapConnectionBetweenGangedDevices(IDrawableShape shapeToConnect, IDrawableShape tTapFirstDeviceShape)
        {
            // A branch head that is not drawn on this canvas gets no line.
            if (tTapFirstDeviceShape != null)
            {
                AddNewConnectionShape(shapeToConnect, tTapFirstDeviceShape);
            }
        }

        /// <summary>
        /// This method adds inbetween ttaps after finding associated ttap shapes from the list of tlinknodes
        /// </summary>
        /// <param name="drawingCanvas"></param>
        /// <param name="connectionLine"></param>
        /// <param name="inBetweenTTaps"></param>
        private void HandleTTapsOnConnectionLine(DrawingCanvas drawingCanvas, ConnectionShape connectionLine, List<TLinkNode> inBetweenTTaps, bool needsToReverseTTapOrder = false)
        {
            // T-tap nodes can have a graphical object on several floors; only the one on the floor
            // of the line's source is used.
            uint currentFloorId = ((ProjectDomainObjectBase)connectionLine.ConnectionSource.ParentGraphicalItem).DefaultParentFloor.Id;
            List<TTapShape> ttapShapesToAdd = new List<TTapShape>();
            inBetweenTTaps.ForEach(tTapNode =>
            {
                if (tTapNode.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades.Count > 0)
                {
                    // A T-tap node with no graphical object on this floor is left off this line.
                    GraphicalDomainObjectBase ttapAssignedGraphicalObject = tTapNode.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(gdo => gdo.DefaultParentFloor.Id == currentFloorId);
                    if (ttapAssignedGraphicalObject != null)
                    {
                        //get tt ttapshape
                        TTapShape ttapShape = drawingCanvas.GetTTapShape(ttapAssignedGraphicalObject);
                        // A graphical T-tap not yet on the canvas gets a new shape bound to its
                        // graphical object; an existing shape is reused so it is not duplicated.
                        if (ttapShape == null)
                        {
                            ttapShape = (TTapShape)CreateShapeForGraphicalTTap(((IGraphicalObject)ttapAssignedGraphicalObject).GetDrawingData());
                            ttapShape.ParentGraphicalItem = ttapAssignedGraphicalObject;
                        }
                        ttapShapesToAdd.Add(ttapShape);
                    }
                }
            });
            //if ttap shapes added need to be in reverse order, reverse the items so that the data in colletions is maintained
            if (needsToReverseTTapOrder)
                ttapShapesToAdd.Reverse();
            // This adds the shapes to the line, joins each one to its branch device and empties
            // the list.
            AddTTapShapesOnConnectionLine(ttapShapesToAdd, connectionLine, drawingCanvas);
        }

        /// <summary>
        /// Create new connection shapes for children of tlinkNodes and add them as child shapes of these connection shapes
        /// </summary>
        /// <param name="tlinkNodesToConnect"></param>
        /// <param name="drawingCanvas"></param>
        /// <param name="shapesToConnect"></param>
        private void ConnectTLinkNodes(List<TLinkNode> tlinkNodesToConnect, DrawingCanvas drawingCanvas, IEnumerable<ConnectionShape> crossFloorConnectionLines, List<IDrawableShape> shapesToConnect)
        {
            // Collects device-less nodes passed since the last device; they are placed as T-taps
            // on the next line found and the list is then cleared.
            List<TLinkNode> ttapNodesFromInBetweenDevices = new List<TLinkNode>();

            //find visible nodes
            IEnumerable<TLinkNode> visibleTLinkNodes = from node in tlinkNodesToConnect where node.IsTLinkNodeVisible == true select node;

            //get the previous device shape
            TLinkNode firstTLinkNode = visibleTLinkNodes.FirstOrDefault();
            // Only a first node with SortOrder 0 can yield a shape here; otherwise the chain
            // starts with no previous shape and the first device draws no incoming line.
            IDrawableShape previousShape = GetPreviousDeviceShape(firstTLinkNode, drawingCanvas);

            using (IEnumerator<TLinkNode> virtualDevices = visibleTLinkNodes.GetEnumerator())
            {
                while (virtualDevices.MoveNext())
                {
                    TLinkNode tlinkNode = virtualDevices.Current;
                    // A null entry is skipped for wiring but still reaches the device-less check
                    // below.
                    if (tlinkNode != null)
                    {
                        IDrawableShape nextShape = null;
                        DomainDeviceBase device = tlinkNode.GetAssociatedDevice();
                        if (device != null)
                        {
                            nextShape = shapesToConnect.FirstOrDefault(shape => shape.ParentGraphicalItem == device.DefaultAssignedGraphicalObject);

                            //where shape is not provided then get the shape associated with device
                            if (!shapesToConnect.Any() && nextShape == null)
                            {
                                nextShape = drawingCanvas.GetCompositeShape(device.DefaultAssignedGraphicalObject);
                            }

                            //get ttap shapes for the tlinknodes in the inBetweenDevices list
                            //it will return shape based on the floorid of the shapes attributed as connected
                            List<TTapShape> canAddTtapShapesOnConnectionLine = this.GetTTapShapesForTLinkNodes(ttapNodesFromInBetweenDevices, previousShape, nextShape, drawingCanvas);

                            if (previousShape != null)
                            {
                                ConnectionShape connectionShape = null;
                                if (nextShape != null)
                                {
                                    // A null result means no explicit line is drawn between the
                                    // two devices; this is the implicit-connection case.
                                    connectionShape = AddNewConnectionShape(previousShape, nextShape);
                                    if (connectionShape == null)
                                    {
                                        // Implicit Connections
                                        canAddTtapShapesOnConnectionLine.ForEach(tTapShape =>
                                                    {//connect the ganged devices with ttap connection
                                                        // The T-tap's graphical item is cast to
                                                        // GraphicalTLinkNode to reach the node that owns the
                                                        // branch.
                                                        TLinkNode tlinkToConnectWithTTap = ((GraphicalTLinkNode)tTapShape.ParentGraphicalItem).AssociatedDomainObject;
                                                        IDrawableShape shapeToConnectWithTtap = null;
                                                        if (tlinkToConnectWithTTap.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades.Count > 0)
                                                        {
                                                            shapeToConnectWithTtap = drawingCanvas.GetCompositeShape(tlinkToConnectWithTTap.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades[0].GetAssociatedDevice().DefaultAssignedGraphicalObject);
                                                        }
                                                        // With no line to sit on, each branch head is joined
                                                        // straight to the device that follows the T-taps.
                                                        AddTTapConnectionBetweenGangedDevices(nextShape, shapeToConnectWithTtap);
                                                    });
                                        //dispose the ttap shapes created in this class
                                        canAddTtapShapesOnConnectionLine.ForEach(ttapShape => ttapShape.DeleteShape());
                                        canAddTtapShapesOnConnectionLine.Clear();
                                        // Clearing the pending nodes stops these T-taps from being
                                        // placed on a later line.
                                        ttapNodesFromInBetweenDevices.Clear();
                                    }
                                }
                                else
                                {
                                    // The next device is not on this canvas, so the line leaving
                                    // the previous device is looked up among cross-floor lines.
                                    connectionShape = crossFloorConnectionLines.OfType<ConnectionShape>().FirstOrDefault(shape => shape.ConnectionSource == previousShape);
                                }
                                if (connectionShape != null)
                                {
                                    //if explicitconnection is there then add the ttaps on the connection
                                    AddTTapShapesOnConnectionLine(canAddTtapShapesOnConnectionLine, connectionShape, drawingCanvas);
                                    // Once the T-taps are placed, the pending list is reset for
                                    // the next stretch between devices.
                                    ttapNodesFromInBetweenDevices.Clear();
                                }
                            }
                            else if (nextShape != null && tlinkNode.SortOrder != 0 && (tlinkNode.BelridorParent as TLink).ChildTLinkNodesWithoutShades.FirstOrDefault(tn => tn.GetAssociatedDevice() == null && tn.SortOrder < tlinkNode.SortOrder) != null)
                            {
                                ConnectionShape connectionShape = crossFloorConnectionLines.OfType<ConnectionShape>().FirstOrDefault(shape => shape.ConnectionSource == nextShape);

                                if (connectionShape != null)
                                {
                                    // The cross-floor line runs from this later device back toward
                                    // the earlier ones, so the T-taps are reversed to follow the
                                    // line's direction.
                                    canAddTtapShapesOnConnectionLine.Reverse();
                                    AddTTapShapesOnConnectionLine(canAddTtapShapesOnConnectionLine, connectionShape, drawingCanvas);
                                    ttapNodesFromInBetweenDevices.Clear();
                                }
                            }

                            // The chain moves forward even when nextShape is null, so a device
                            // without a shape leaves the next device with no previous shape.
                            previousShape = nextShape;
                        }
                    }

                    // A device-less node with a non-empty branch is a T-tap. Its branch is drawn
                    // recursively first, then the node is queued to be placed on the next line
                    // found.
                    if (tlinkNode.GetAssociatedDevice() == null && tlinkNode.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades.Count > 0)
                    {
                        CreateConnectionsInternal(tlinkNode.ObservableChildTLinks[0], drawingCanvas, crossFloorConnectionLines, shapesToConnect);
                        ttapNodesFromInBetweenDevices.Add(tlinkNode);
                    }
                }
            }
        }
        /// <summary>
        /// This function takes tlinknodes and connected shapes and returns associated ttap shapes.
        /// The tlinknodes which are to be associated must be on the same floor as the connected shapes i.e. if any preceding or input device shape belongs to floor 1,
        /// the associated ttapshapes of the given tlinknodes also belongs to floor 1.
        /// </summary>
        /// <param name="tlinkNodes"></param>
        /// <param name="previousShape"></param>
        /// <param name="nextShape"></param>
        /// <param name="drawingCanvas"></param>
        /// <returns>associatedTtapShapes</returns>
        private List<TTapShape> GetTTapShapesForTLinkNodes(List<TLinkNode> tlinkNodes, IDrawableShape previousShape, IDrawableShape nextShape, DrawingCanvas drawingCanvas)
        {
            // All shapes returned are resolved on one floor, the floor of the given device shapes.
            uint floorId;
            List<TTapShape> associatedTtapShapes = new List<TTapShape>();

            if (previousShape != null || nextShape != null)
            {
                //find the floor of only one of the shapes  because they'll both be on the same floor for this function
                floorId = previousShape != null ? previousShape.ParentGraphicalItem.DefaultParentFloor.Id : nextShape.ParentGraphicalItem.DefaultParentFloor.Id;

                //for each of the tlinkNodes find the assigned graphical objects.
                tlinkNodes.ForEach(tlinkNode =>
                {//find the assigned graphical object from provided floor information
                    // This picks the node's graphical object on the chosen floor; a node with none
                    // there is left out of the result.
                    GraphicalDomainObjectBase assignedGraphicalObject = tlinkNode.AssignedGraphicalObjectReadOnlyCollection
                                                                                 .Where(gdo => gdo.DefaultParentFloor.Id == floorId)
                                                                                 .FirstOrDefault();
                    TTapShape ttapShape = null;

                    //create a ttap shape or find from drawing canvas
                    if (assignedGraphicalObject != null)
                    {
                        ttapShape = drawingCanvas.GetTTapShape(assignedGraphicalObject);

                        if (ttapShape == null)
                        {
                            // A new T-tap shape is created only when the canvas has none for this
                            // graphical object.
                            ttapShape = (TTapShape)CreateShapeForGraphicalTTap(((IGraphicalObject)assignedGraphicalObject).GetDrawingData());
                            ttapShape.ParentGraphicalItem = assignedGraphicalObject;
                        }
                    }

                    //add in the list to be returned
                    if (ttapShape != null)
                    {
                        associatedTtapShapes.Add(ttapShape);
                    }
                });
            }

            return associatedTtapShapes;
        }


        private IDrawableShape GetPreviousDeviceShape(TLinkNode tlinkNode, DrawingCanvas drawingCanvas)
        {
            IDrawableShape previousShape = null;
            // Only the first node of a TLink can have a predecessor outside it; every other node
            // returns null.
            if (tlinkNode != null && tlinkNode.SortOrder == 0)
            {
                if (Connection is Link)
                {
                    bool isTLinkFirstLink = false;
                    TLink prevDeviceTLink = tlinkNode.GetAncestorObject(ObjectType.TLink) as TLink;
                    // For a link, the predecessor is drawn only when the node belongs directly to
                    // this shape's TLink and the link reports IsFirstLinkOfQP2.
                    if ((prevDeviceTLink == TLink) && ((Link)Connection).IsFirstLinkOfQP2)
                    {
                        isTLinkFirstLink = true;
                    }
                    // The previous shape is the device that owns the link's owner link node,
                    // looked up on the given canvas.
                    previousShape = isTLinkFirstLink ? drawingCanvas.GetCompositeShape(((DomainDeviceBase)((Link)Connection).GetOwnerLinkNode().BelridorParent).DefaultAssignedGraphicalObject) : null;
                }
                else if (Connection is PowerSupplyOutput && tlinkNode.BelridorParent == TLink)
                {
                    DomainDeviceBase deviceInPsTLink = (Connection as PowerSupplyOutput).BelridorParent as DomainDeviceBase;
                    if (deviceInPsTLink != null)
                    {
                        previousShape = drawingCanvas.GetCompositeShape(deviceInPsTLink.DefaultAssignedGraphicalObject);
                    }
                }
            }

            return previousShape;
        }

        private TLinkNode GetTLinkNodeOfDevice(DomainDeviceBase device)
        {
            if (Connection is Link)
            {
                Link tlinkConnection = (Link)Connection;
                // The link is passed so the device's node is looked up for this connection; for
                // any other connection type null is passed.
                return device.GetVisibleTLinkNodeForDevice(tlinkConnection);
            }
            else
            {
                return device.GetVisibleTLinkNodeForDevice(null);
            }
        }

        private void ReHookTlinkPropertyChange(TLink tlink)
        {
            DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
            if (drawingCanvas != null && drawingCanvas.DrawingLayerController.ControllerType == LayerControlerType.FloorPlan)
            {
                // Removing before adding keeps at most one subscription from this shape, so
                // repeated rehooks never double the handler calls.
                tlink.PropertyChanged -= TLink_PropertyChanged;
                tlink.PropertyChanged += TLink_PropertyChanged;

                // Collection changes on the node list drive both T-tap cleanup and rehooking of
                // newly added branches.
                tlink.ObservableChildTLinkNodes.CollectionChanged -= ObservableAssignedItems_CollectionChanged;
                tlink.ObservableChildTLinkNodes.CollectionChanged += ObservableAssignedItems_CollectionChanged;

                // Child TLinks of DIN-rail nodes get only the collection hook, not the
                // PropertyChanged hook.
                tlink.ObservableChildTLinkNodes
                     .Where(tLinkNode => tLinkNode.IsDinRailTlinkNode)
                     .SelectMany(node => node.GetChildTLinks())
                     .ToList().ForEach(childTLink =>
                     {
                         // The same remove-then-add pattern avoids duplicate handlers on these
                         // child lists.
                         childTLink.ObservableChildTLinkNodes.CollectionChanged -= ObservableAssignedItems_CollectionChanged;
                         childTLink.ObservableChildTLinkNodes.CollectionChanged += ObservableAssignedItems_CollectionChanged;
                     });
            }
        }

        private void LinkTTapShapesWithDestinations(List<TTapShape> tTapShapes, DrawingCanvas canvas)
        {
            tTapShapes.ForEach(tTapShape =>
            {
                GraphicalTLinkNode ttapGraphicalItem = (GraphicalTLinkNode)tTapShape.ParentGraphicalItem;
                TLinkNode node = ttapGraphicalItem.AssociatedDomainObject;
                // For every T-tap, this either draws the line to its branch's first device or, if
                // that device is not on this canvas, shows reference text in place of a line.
                if (node != null)
                {
                    // The branch head is the first node with a device in the T-tap's first child
                    // TLink; First throws if there is no such node.
                    IDrawableShape shape = canvas.GetCompositeShape(node.GetChildTLinks().First().ChildTLinkNodesWithoutShades.First(item => item.GetAssociatedDevice() != null).GetAssociatedDevice().DefaultAssignedGraphicalObject);
                    if (shape != null)
                    {
                        ConnectionShape connectionShape = AddNewConnectionShape(tTapShape, shape);
                        tTapShape.ConnectedShape = connectionShape;
                    }
                    else // no device, display reference text
                    {
                        // Any old reference text is removed before it is created again, so a T-tap
                        // never shows two labels.
                        tTapShape.ConnectedShape = null;
                        canvas.RemoveReferenceText(ttapGraphicalItem);
                        canvas.CreateAndAddReferenceText(ttapGraphicalItem, tTapShape);
                    }
                    // set shape style using the updated pen based on the connection validity
                    tTapShape.UpdateStyle();
                }
            });
        }

        /// <summary>
        /// This method implements the ObservableCollection changed event.
        /// When a new device is added/removed from the list of child TLinkNodes then we need to add/remove respective t-tap shapes.
        /// </summary>
        private void ObservableAssignedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Removal unhooks the branches of removed T-tap nodes before rewiring, so a removed
            // branch raises no further events into this shape.
            if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                eventArgs.OldItems.OfType<TLinkNode>()
                                  .Where(node => node.GetAssociatedDevice() == null)
                                  .SelectMany(node => node.GetChildTLinks())
                                  .ToList().ForEach(childTLink =>
                                  {
                                      RemoveAllChildTLinkPropertyChange(childTLink);
                                  });

                // Rewiring of the lines around a removed device happens after the unhooking above.
                HandleTLinkNodeRemove(sender, eventArgs);
            }
            else if (eventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                // Only virtual nodes added to the list get their branch TLinks hooked; other
                // actions such as Replace, Move or Reset are ignored.
                eventArgs.NewItems.OfType<TLinkNode>()
                                  .Where(node => node.TLinkNodeType == TLinkNodeType.Virtual)
                                  .SelectMany(node => node.GetChildTLinks())
                                  .ToList().ForEach(childTLink =>
                                  {
                                      ReHookTlinkPropertyChange(childTLink);
                                  });
            }
        }

        private void HandleTLinkNodeRemove(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Only the first removed item is processed; T-tap nodes and nodes without a device
            // fall through without action.
            TLinkNode tlinkNode = eventArgs.OldItems[0] as TLinkNode;

            if (tlinkNode != null && tlinkNode.GetAssociatedDevice() != null && !SupressActions)
            {
                // DIN-rail device nodes are handled here only when
                // GetAllTLinkNodesOfParentDeviceGroup returns nothing.
                if (!tlinkNode.IsDinRailTlinkNode || tlinkNode.GetAllTLinkNodesOfParentDeviceGroup().Count() < 1)
                {
                    //get the device graphical item of the deleted tlinkNode
                    GraphicalDomainObjectBase graphicalDevice = tlinkNode.GetAssociatedDevice().DefaultAssignedGraphicalObject;
                    DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
                    IEnumerable<ConnectionShape> connectionShapesInProject = ChildShapes.OfType<ConnectionShape>();

                    // get the connWithDeviceAsTarget and connWithDeviceAsSource connection lines attached to this device
                    ConnectionShape connWithDeviceAsTarget = connectionShapesInProject.FirstOrDefault(conn => conn.ConnectionDestination.ParentGraphicalItem == graphicalDevice);
                    ConnectionShape connWithDeviceAsSource = connectionShapesInProject.FirstOrDefault(conn => conn.ConnectionSource.ParentGraphicalItem == graphicalDevice);

                    //create connection from the sources of these connections to targets of these connections
                    if (connWithDeviceAsTarget != null && connWithDeviceAsSource != null)
                    {
                        //if the input_source of connWithDeviceAsTarget is a TTapShape its parent is the element for which we need to create a ttap
                        if (connWithDeviceAsTarget.ConnectionSource is TTapShape)
                        {
                            AddNewTTapConnection(connWithDeviceAsTarget.ConnectionSource, connWithDeviceAsSource.ConnectionDestination);
                        }
                        else
                        {
                            //create a new connection between input source shapes
                            ConnectionShape createdConnectionShape = AddNewConnectionShape(connWithDeviceAsTarget.ConnectionSource, connWithDeviceAsSource.ConnectionDestination);

                            if (createdConnectionShape != null)
                            {
                                //shift the ttaps in case the two connected shapes had ttaps
                                createdConnectionShape.AddChildTTapShapesInGivenOrder(connWithDeviceAsTarget.ChildTTapShapes.ToList());
                                createdConnectionShape.AddChildTTapShapesInGivenOrder(connWithDeviceAsSource.ChildTTapShapes.ToList());
                            }
                        }
                    }

                    //if there is no connection from source to destination then connect preceding with the next device
                    if (connWithDeviceAsTarget == null && connWithDeviceAsSource == null)
                    {
                        // The list holds one entry per node, null for device-less nodes, and the
                        // element just before the removed index is taken. A removed index of 0
                        // gives -1, for which ElementAtOrDefault returns null.
                        DomainDeviceBase previousPsoOrLinkShape = TLink.ChildTLinkNodesWithoutShades.Select(tLinkNode => tLinkNode.GetAssociatedDevice()).ElementAtOrDefault(eventArgs.OldStartingIndex - 1);
                        if (previousPsoOrLinkShape != null)
                        {
                            IDrawableShape shape = GetParentDrawingCanvas().GetCompositeShape(previousPsoOrLinkShape.DefaultAssignedGraphicalObject);
                            // With no lines around the removed device, the device before it is
                            // joined to its next device, provided that line does not exist yet.
                            AddConnectionShapeToNextDevice(shape, previousPsoOrLinkShape);
                        }
                    }

                    //remove connWithDeviceAsTarget and connWithDeviceAsSource from canvas
                    if (connWithDeviceAsTarget != null)
                    {
                        // Each old line is detached from this shape before it is deleted.
                        RemoveShape(connWithDeviceAsTarget);
                        connWithDeviceAsTarget.DeleteShape();
                    }

                    if (connWithDeviceAsSource != null)
                    {
                        RemoveShape(connWithDeviceAsSource);
                        connWithDeviceAsSource.DeleteShape();
                    }

                    if (graphicalDevice is IGraphicalDomainObject)
                    {
                        //get the device, checkk if there are ganged power supplies connected and then re add the apt connections in this case
                        if (((IGraphicalDomainObject)graphicalDevice).ConnectionInfo.GetAllShadePowerSupplyOutputs().Any(psO => psO.ConnectionTypes.Any(c => c == OutputConnection.ShadePowerSupplyOutput)))
                        {
                            graphicalDevice.RecreateConnections();
                        }
                    }
                }
            }
        }

        void TLink_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only deletion is handled. The deleted TLink and all branches under it are unhooked.
            if (e.PropertyName == nameof(TLink.IsDeleted))
            {
                TLink changedTLink = (TLink)sender;

                RemoveAllChildTLinkPropertyChange(changedTLink);

                // The whole shape is deleted only when its own TLink is deleted and that TLink is
                // a PowerSupplyTLink.
                if (changedTLink == this.TLink && this.TLink is PowerSupplyTLink)
                {
                    this.DeleteShape();
                }
            }
        }
        /// <summary>
        /// Unhooks a TLink and then, recursively, every branch under its device-less nodes, which
        /// mirrors the hooks added while drawing.
        /// </summary>
        private void RemoveAllChildTLinkPropertyChange(TLink tlink)
        {
            tlink.PropertyChanged -= TLink_PropertyChanged;
            tlink.ObservableChildTLinkNodes.CollectionChanged -= ObservableAssignedItems_CollectionChanged;

            tlink.ObservableChildTLinkNodes.Where(node => node.GetAssociatedDevice() == null).SelectMany(node => node.GetChildTLinks()).ToList().ForEach(childTLink =>
            {
                RemoveAllChildTLinkPropertyChange(childTLink);
            });
        }

        private void RemoveConnectionLinesFrom(IDrawableShape shape)
        {
            // get the connection lines connected from this device
            List<ConnectionShape> connectionShapes = ChildShapes.OfType<ConnectionShape>().Where(connectionShape => connectionShape.ConnectionSource == shape).ToList();

            // Every line this shape owns that starts at the given shape is detached and deleted;
            // lines ending there are left alone.
            if (connectionShapes != null)
            {
                foreach (ConnectionShape connectionShape in connectionShapes)
                {
                    RemoveShape(connectionShape);
                    connectionShape.DeleteShape();
                }
            }
        }

        private void AddConnectionShapeToNextDevice(IDrawableShape shape, DomainDeviceBase shapeDevice)
        {
            // The device's node, found for this connection, gives the TLink whose device order
            // decides what comes next.
            TLinkNode tlinkNodeOfDevice = GetTLinkNodeOfDevice(shapeDevice);
            if (shape != null && tlinkNodeOfDevice != null)
            {
                TLink parentTLink = tlinkNodeOfDevice.BelridorParent as TLink;
                if (parentTLink != null)
                {
                    // The list keeps only nodes that have devices, so the next element is the next
                    // device in the TLink, skipping T-taps. For example, a device at index 1 is
                    // followed by index 2, and the last device has no follower.
                    List<DomainDeviceBase> devices = parentTLink.ChildTLinkNodesWithoutShades.Where(node => node.GetAssociatedDevice() != null).Select(tLinkNode => tLinkNode.GetAssociatedDevice()).ToList();

                    int index = devices.IndexOf(shapeDevice);
                    DomainDeviceBase nextDeviceShape = devices.ElementAtOrDefault(index + 1);
                    if (nextDeviceShape != null)
                    {
                        IDrawableShape nextShape = GetParentDrawingCanvas().GetCompositeShape(nextDeviceShape.DefaultAssignedGraphicalObject);
                        // The line is added only if no line already runs from this shape to the
                        // next device, so repeated calls do not duplicate it.
                        if (nextShape != null && !GetParentDrawingCanvas().GetConnectionShapesWithGivenDestination(nextShape).Any(connShape => connShape.ConnectionSource == shape))
                        {
                            AddNewConnectionShape(shape, nextShape);
                        }
                    }
                }
            }
        }

        private void WhenDevicesOnSameFloor(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
            // The device that owns the connection is always treated as the start; the other device
            // is spliced in after it.
            if (Connection.ConnectionOwner != null && Connection.ConnectionOwner.GetAssignedGraphicalObject() == sourceShape.ParentGraphicalItem)
            {
                HandleInBetweenConnection(sourceShape, destinationShape);
            }
            else if (Connection.ConnectionOwner != null && Connection.ConnectionOwner.GetAssignedGraphicalObject() == destinationShape.ParentGraphicalItem)
            {
                HandleInBetweenConnection(destinationShape, sourceShape);
            }
            else
            {
                DomainDeviceBase sourceDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection)?.FirstOrDefault());
                if (sourceDevice != null)
                {
                    DomainDeviceBase destinationDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)destinationShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection)?.FirstOrDefault());
                    if (destinationDevice != null)
                    {
                        // Without an owner among the two, the device with the lower SortOrder is
                        // treated as the start and the other is inserted after it.
                        if (sourceDevice.GetVisibleTLinkNodeForDevice(null).SortOrder < destinationDevice.GetVisibleTLinkNodeForDevice(null).SortOrder)
                        {
                            HandleInBetweenConnection(sourceShape, destinationShape);
                        }
                        else
                        {
                            HandleInBetweenConnection(destinationShape, sourceShape);
                        }
                    }
                }
            }
        }

        private void WhenDevicesOnDifferentFloor(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
            // The owner's lines toward another floor are dropped, and the other device is joined
            // to its own next device.
            if (Connection.ConnectionOwner != null && Connection.ConnectionOwner.GetAssignedGraphicalObject() == sourceShape.ParentGraphicalItem)
            {
                //remove all connections from source as it is ttapsupported link from zone to zone
                RemoveConnectionLinesFrom(sourceShape);

                //add connection shape to next device i.e. from source shape to destination shape
                DomainDeviceBase destinationDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)destinationShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection)?.FirstOrDefault());
                AddConnectionShapeToNextDevice(destinationShape, destinationDevice);
            }
            else if (Connection.ConnectionOwner != null && Connection.ConnectionOwner.GetAssignedGraphicalObject() == destinationShape.ParentGraphicalItem)
            {
                //remove all connections from destination as it is ttapsupported link from zone to zone
                RemoveConnectionLinesFrom(destinationShape);

                //add connection shape to next device i.e. from source shape to destination shape
                DomainDeviceBase sourceDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection)?.FirstOrDefault());
                AddConnectionShapeToNextDevice(sourceShape, sourceDevice);
            }
            else
            {
                // Of all devices the shape is connected to over this connection, the one with the
                // highest link order is taken; an empty set gives null and nothing happens.
                DomainDeviceBase sourceDevice = ((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection).Select(conn=>DomainObjectUtilities.GetDeviceFromConnectable(conn)).OrderBy(device=>device.GetLinkOrder()).LastOrDefault();
                if (sourceDevice != null)
                {
                    DomainDeviceBase destinationDevice = ((IGraphicalDomainObject)destinationShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection).Select(conn => DomainObjectUtilities.GetDeviceFromConnectable(conn)).OrderBy(device => device.GetLinkOrder()).LastOrDefault();
                    if (destinationDevice != null)
                    {
                        // Only the side whose shape is on this shape's canvas is rewired; the
                        // other floor's canvas is left to its own shape.
                        if (sourceShape.GetParentDrawingCanvas() == GetParentDrawingCanvas())
                        {
                            // If the source comes first on the bus, its outgoing lines are
                            // removed; otherwise it is joined to its next device and its T-taps
                            // are placed on the line leaving it.
                            if (GetTLinkNodeOfDevice(sourceDevice).SortOrder < GetTLinkNodeOfDevice(destinationDevice).SortOrder)
                            {
                                RemoveConnectionLinesFrom(sourceShape);
                            }
                            else
                            {
                                AddConnectionShapeToNextDevice(sourceShape, sourceDevice);
                                // A same-floor line owned by this shape is preferred; failing
                                // that, the cross-floor line leaving the shape is used.
                                ConnectionShape connectionShape = ChildShapes.OfType<ConnectionShape>().FirstOrDefault(shape => shape.ConnectionSource == sourceShape);
                                if (connectionShape == null)
                                {
                                    connectionShape = GetCrossFloorConnections().Where(shape => shape.ConnectionSource == sourceShape).FirstOrDefault();
                                }

                                if (connectionShape != null)
                                {
                                    HandleInBetweenTTapConnections(connectionShape, sourceShape);
                                }
                            }
                        }
                        else
                        {
                            // This mirrors the branch above, with the destination shape being on
                            // this canvas.
                            if (GetTLinkNodeOfDevice(destinationDevice).SortOrder < GetTLinkNodeOfDevice(sourceDevice).SortOrder)
                            {
                                RemoveConnectionLinesFrom(destinationShape);
                            }
                            else
                            {
                                AddConnectionShapeToNextDevice(destinationShape, destinationDevice);
                                ConnectionShape connectionShape = ChildShapes.OfType<ConnectionShape>().FirstOrDefault(shape => shape.ConnectionSource == destinationShape);
                                if (connectionShape == null)
                                {
                                    connectionShape = GetCrossFloorConnections().Where(shape => shape.ConnectionSource == destinationShape).FirstOrDefault();
                                }

                                if (connectionShape != null)
                                {
                                    HandleInBetweenTTapConnections(connectionShape, destinationShape);
                                }
                            }
                        }
                    }
                }
            }
        }

        IEnumerable<ConnectionShape> GetCrossFloorConnections()
        {
            // A new list is built on every call, so callers get a snapshot that does not change as
            // lines are added or removed later.
            List<ConnectionShape> crossFloorConnectionElements = new List<ConnectionShape>();

            var drawingCanvas = GetParentDrawingCanvas();
            // This includes visuals in every state from the cross-floor T-tap link layers of the
            // parent canvas.
            crossFloorConnectionElements.AddRange(drawingCanvas.DrawingLayerController.Layers
                                                               .Where(layer => layer.Key.Type == LayerType.CrossFloorTTapLink)
                                                               .SelectMany(item => item.Value.GetVisuals(LayerItemState.All))
                                                               .OfType<ConnectionShape>());

            return crossFloorConnectionElements;
        }

        private void AddTTapShapesOnConnectionLine(List<TTapShape> ttapShapes, ConnectionShape connectionLine, DrawingCanvas drawingCanvas)
        {
            // T-taps go on the line before they are joined to their branches, and the caller's
            // list is emptied afterwards.
            connectionLine.AddChildTTapShapesInGivenOrder(ttapShapes);
            LinkTTapShapesWithDestinations(ttapShapes, drawingCanvas);
            ttapShapes.Clear();
        }
        /// <summary>
        /// If we change the connection from Link to TTapSupportedLink, hook the PSO to the poweroutputpropertychanged
        /// </summary>
        protected override void AddLinkPropertyChangeHandler()
        {
            // For a power supply output, the base link handler is replaced, not added to; Dispose
            // removes this same subscription.
            if (Connection is PowerSupplyOutput)
            {
                ((PowerSupplyOutput)Connection).PropertyChanged += Connection_PropertyChanged;
                return;
            }
            base.AddLinkPropertyChangeHandler();
        }

        protected override void HandleInBetweenConnection(IDrawableShape source, IDrawableShape destination)
        {
            // Inserts the destination device after the source. For A→C with T-taps and B inserted,
            // the line A→C is replaced by B→C carrying the T-taps, and A→B is added.
            ConnectionShape connectionToBeRemoved = ChildShapes.OfType<ConnectionShape>().FirstOrDefault(connectionShape => connectionShape.ConnectionSource == source);
            if (connectionToBeRemoved != null)
            {
                ConnectionShape newConnection = AddNewConnectionShape(destination, connectionToBeRemoved.ConnectionDestination);
                List<TTapShape> connectionToBeRemovedChildTTapShape = connectionToBeRemoved.ChildTTapShapes.ToList();

                //shift the ttaps which were previously between the two connected shapes to the new device connection
                if (newConnection != null && connectionToBeRemovedChildTTapShape.Any())
                {

                    newConnection.AddChildTTapShapesInGivenOrder(connectionToBeRemovedChildTTapShape);
                    // The moved T-taps are redrawn so they sit on the geometry of the new line.
                    connectionToBeRemovedChildTTapShape.ForEach(shape => { shape.RefreshDrawing(); });
                }

                RemoveShape(connectionToBeRemoved);
                connectionToBeRemoved.DeleteShape();
            }
            else
            {
                //for cross floor

                connectionToBeRemoved = GetCrossFloorConnections().Where(shape => shape.ConnectionSource == destination).FirstOrDefault();
                if (connectionToBeRemoved != null)
                {
                    HandleInBetweenTTapConnections(connectionToBeRemoved, destination);
                }
            }

            // The source-to-destination line is added in every case, after the old line has been
            // replaced or the cross-floor T-taps have been placed.
            AddNewConnectionShape(source, destination);
        }

        private void HandleInBetweenTTapConnections(ConnectionShape connectionShape, IDrawableShape sourceShape)
        {
            DomainDeviceBase sourceDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection)?.FirstOrDefault());
            if (sourceDevice != null)
            {
                TLinkNode sourceNode = GetTLinkNodeOfDevice(sourceDevice);
                if (sourceNode != null)
                {
                    // SortOrder is used as the node's position in the list. With the source at
                    // SortOrder 3, the first four nodes are skipped and the following device-less
                    // nodes are taken up to the next device.
                    IEnumerable<TLinkNode> ttapNodes = (sourceNode.BelridorParent as TLink).ChildTLinkNodesWithoutShades.Skip(sourceNode.SortOrder + 1).TakeWhile(node => node.GetAssociatedDevice() == null);
                    DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
                    uint currentFloorId = ((ProjectDomainObjectBase)connectionShape.ConnectionSource.ParentGraphicalItem).DefaultParentFloor.Id;
                    List<TTapShape> tTapShapesToAddInConnectionShape = new List<TTapShape>();
                    // The index counts only T-taps drawn on this floor, so newly created shapes
                    // are inserted at their position among those T-taps.
                    int index = 0;
                    foreach (TLinkNode tlinkNode in ttapNodes)
                    {
                        TLink tlinkNodeUnderVirtualDevice = tlinkNode.ObservableChildTLinks.First();
                        if (tlinkNodeUnderVirtualDevice.ChildTLinkNodesWithoutShades.Count > 0)
                        {
                            GraphicalDomainObjectBase tTapAssignedGraphicalObject = tlinkNode.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(gdo => gdo.DefaultParentFloor.Id == currentFloorId);
                            if (tTapAssignedGraphicalObject != null)
                            {
                                GraphicalTLinkNode ttapGraphicalNode = (GraphicalTLinkNode)tTapAssignedGraphicalObject;
                                TTapShape ttapShape = drawingCanvas.GetTTapShape(ttapGraphicalNode);
                                if (ttapShape == null)
                                {
                                    ttapShape = (TTapShape)CreateShapeForGraphicalTTap(ttapGraphicalNode.GetDrawingData());
                                    ttapShape.ParentGraphicalItem = ttapGraphicalNode;
                                    // Only newly created T-tap shapes are inserted into the line;
                                    // existing ones keep their place on whatever line holds them.
                                    connectionShape.InsertChildTTapShape(ttapShape, index);
                                    ttapShape.UpdateStyle();
                                }

                                if (ttapShape != null)
                                {
                                    tTapShapesToAddInConnectionShape.Add(ttapShape);
                                }
                                index++;
                            }
                        }
                    }
                    // Every T-tap found, new or existing, is then joined to the device at the head
                    // of its branch.
                    LinkTTapShapesWithDestinations(tTapShapesToAddInConnectionShape, drawingCanvas);
                }
            }
        }

        #endregion

        #endregion

        public override void OnAddedInCanvas()
        {
            base.OnAddedInCanvas();

            // Hooks are set only once the shape has a parent on a floor-plan canvas, which matches
            // the check inside ReHookTlinkPropertyChange.
            if (this.Parent != null)
            {
                DrawingCanvas drawingCanvas = GetParentDrawingCanvas();
                if (drawingCanvas != null && drawingCanvas.DrawingLayerController.ControllerType == LayerControlerType.FloorPlan)
                {
                    ReHookTlinkPropertyChange(this.TLink);
                }
            }
        }

        #region IDisposable

        /// <summary>
        ///     Implementation of dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // This undoes the subscription added in AddLinkPropertyChangeHandler for power supply
            // outputs.
            if (Connection is PowerSupplyOutput)
            {
                ((PowerSupplyOutput)Connection).PropertyChanged -= Connection_PropertyChanged;
            }

            // The whole TLink tree is unhooked before the base dispose runs, so no node or
            // deletion event can reach a disposed shape.
            RemoveAllChildTLinkPropertyChange(this.TLink);
            base.Dispose(disposing);
        }

        #endregion
    }
}
