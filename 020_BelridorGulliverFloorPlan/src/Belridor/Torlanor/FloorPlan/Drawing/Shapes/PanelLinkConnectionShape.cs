/*
 * Chains the devices of one Link in their communication-link order by drawing a line from each
 * device shape to the next. The order comes from GetAssignedDevicesOnLink, which keeps the
 * lowest-ordered device per parent and sorts by order; shade enclosure devices are skipped when
 * the chain is built. Full rebuilds, partial rebuilds for given shapes and single inserts all end
 * in the base class's AddNewConnectionShape. The constructor subscribes to two link collections.
 * When an item is removed, the lines touching its shape are deleted and, where it sat between two
 * shapes, those two are rejoined.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    public class PanelLinkConnectionShape : LinkConnectionShapeBase
    {
        /// <summary>
        /// The cast requires Connection to be a Link; the two collection subscriptions are undone
        /// in Dispose.
        /// </summary>
        public PanelLinkConnectionShape(IConnection connection)
            : base(connection)
        {
            Link link = Connection as Link;
            link.PowerSupplyLinkAssociations.CollectionChanged += ObservableAssignedItems_CollectionChanged;
            link.ObservableAssignedLinkNodes.CollectionChanged += ObservableAssignedItems_CollectionChanged;
        }

        /// <summary>
        /// On the same floor, the link owner's shape always becomes the source. Otherwise the
        /// device with the lower order becomes the source and the other is inserted after it:
        /// orders 4 and 2 make the order-2 shape the source. Equal orders put destinationShape
        /// first. Nothing is drawn if either shape has no connected device on this connection.
        /// </summary>
        public override void AddConnection(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
            if (sourceShape.ParentGraphicalItem.DefaultParentFloor == destinationShape.ParentGraphicalItem.DefaultParentFloor)
            {
                GraphicalDomainObjectBase linkOwner = Connection.ConnectionOwner.GetAssignedGraphicalObject();
                if (linkOwner == sourceShape.ParentGraphicalItem)
                {
                    HandleInBetweenConnection(sourceShape, destinationShape);
                    return;
                }

                if (linkOwner == destinationShape.ParentGraphicalItem)
                {
                    HandleInBetweenConnection(destinationShape, sourceShape);
                    return;
                }

                DomainDeviceBase sourceDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection).FirstOrDefault());
                if (sourceDevice != null)
                {
                    DomainDeviceBase destinationdevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)destinationShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection).FirstOrDefault());
                    if (destinationdevice != null)
                    {
                        if (sourceDevice.OrderOnCommunicationLink < destinationdevice.OrderOnCommunicationLink)
                        {
                            HandleInBetweenConnection(sourceShape, destinationShape);
                            return;
                        }

                        HandleInBetweenConnection(destinationShape, sourceShape);
                    }
                }
            }
            else
            {
                // On different floors, only the shape on this composite's canvas is handled. If it
                // is ordered before the other, its outgoing lines are removed; otherwise it is
                // linked to the next device.
                DomainDeviceBase sourceDevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)sourceShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection).FirstOrDefault());
                if (sourceDevice != null)
                {
                    DomainDeviceBase destinationdevice = DomainObjectUtilities.GetDeviceFromConnectable(((IGraphicalDomainObject)destinationShape.ParentGraphicalItem).ConnectionInfo.GetConnectedConnectables(Connection).FirstOrDefault());
                    if (destinationdevice != null)
                    {
                        if (sourceShape.GetParentDrawingCanvas() == GetParentDrawingCanvas())
                        {
                            if (sourceDevice.OrderOnCommunicationLink < destinationdevice.OrderOnCommunicationLink)
                            {
                                RemoveConnectionLinesFrom(sourceShape);
                                return;
                            }

                            AddConnectionShapeToNextDevice(sourceShape, sourceDevice);
                        }
                        else
                        {
                            if (destinationdevice.OrderOnCommunicationLink < sourceDevice.OrderOnCommunicationLink)
                            {
                                RemoveConnectionLinesFrom(destinationShape);
                                return;
                            }

                            AddConnectionShapeToNextDevice(destinationShape, destinationdevice);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links each consecutive pair of ordered devices whose shapes are both in shapesToConnect.
        /// A device with no shape in the list resets previousShape to null, so the chain breaks
        /// there: with A, B, C and only A and C given, no line is drawn.
        /// </summary>
        public override void CreateConnections(List<IDrawableShape> shapesToConnect)
        {
            DrawingCanvas drawingCavas = GetParentDrawingCanvas();
            IDrawableShape previousShape = null;
            GetAssignedDevicesOnLink().ForEach(
            (ILinkAssignable device) =>
            {
                if (!device.IsShadeEnclosureDevice())
                {
                    IDrawableShape currentShape = shapesToConnect.FirstOrDefault((IDrawableShape shape) =>
                    {
                        return shape.ParentGraphicalItem == device.DefaultAssignedGraphicalObject;
                    });
                    if (shapesToConnect.Contains(currentShape) && previousShape != null && currentShape != null)
                        AddNewConnectionShape(previousShape, currentShape);
                    previousShape = currentShape;
                }
            });
        }

        /// <summary>
        /// Follows the same walk as CreateConnections but looks shapes up on the canvas; a device
        /// with no shape on the canvas likewise breaks the chain.
        /// </summary>
        protected override void ReLoadAllConnectionInternal(DrawingCanvas drawingCanvas)
        {
            IDrawableShape previousShape = null;
            GetAssignedDevicesOnLink().ForEach(
            (ILinkAssignable device) =>
            {
                if (!device.IsShadeEnclosureDevice())
                {
                    IDrawableShape currentShape = drawingCanvas.GetCompositeShape(device.DefaultAssignedGraphicalObject);
                    if (previousShape != null && currentShape != null)
                        AddNewConnectionShape(previousShape, currentShape);
                    previousShape = currentShape;
                }
            });
        }

        public override void AddNewTTapConnection(IDrawableShape sourceShape, IDrawableShape destinationShape)
        {
        }

        /// <summary>
        /// For each device whose shape is in shapesToConnect, links it to its previous and next
        /// device when those have shapes on this composite's canvas. Shade enclosure devices are
        /// not filtered here. Existing lines are returned rather than duplicated, so handling two
        /// neighbours draws their line once.
        /// </summary>
        public override void ReCreateConnectionFor(List<IDrawableShape> shapesToConnect)
        {
            DrawingCanvas drawingCavas = GetParentDrawingCanvas();
            Link orignalLink = (Link)Connection;

            List<ILinkAssignable> assignedDevices = GetAssignedDevicesOnLink();
            assignedDevices.ForEach(
                delegate (ILinkAssignable device)
                {

                    IDrawableShape currentShape = shapesToConnect.FirstOrDefault((IDrawableShape shape) =>
                        {
                            return shape.ParentGraphicalItem == device.DefaultAssignedGraphicalObject;
                        });
                    if (currentShape != null)
                    {
                        int currentDeviceIndex = assignedDevices.IndexOf(device);
                        // ElementAtOrDefault gives null at either end of the list, so the first
                        // device gets no incoming line and the last no outgoing line.
                        ILinkAssignable previousDevice = assignedDevices.ElementAtOrDefault(currentDeviceIndex - 1);
                        if (previousDevice != null)
                        {
                            IDrawableShape previousShape = drawingCavas.GetCompositeShape(previousDevice.DefaultAssignedGraphicalObject);
                            if (previousShape != null)
                                AddNewConnectionShape(previousShape, currentShape);
                        }

                        ILinkAssignable nextDevice = assignedDevices.ElementAtOrDefault(currentDeviceIndex + 1);
                        if (nextDevice != null)
                        {
                            IDrawableShape nextShape = drawingCavas.GetCompositeShape(nextDevice.DefaultAssignedGraphicalObject);
                            if (nextShape != null)
                                AddNewConnectionShape(currentShape, nextShape);
                        }
                    }
                });
        }

        /// <summary>
        /// Keeps one device per parent, the one with the lowest order, then sorts by order.
        /// Example: orders 3 and 1 under one parent and 2 under another give [1, 2]. With equal
        /// orders in a group, the later device wins because the comparison is strict.
        /// </summary>
        private List<ILinkAssignable> GetAssignedDevicesOnLink()
        {
            return ((Link)Connection).DevicesOnLink.GroupBy(device => device.BelridorParent).Select(group => group.Aggregate((device1, device2) => device1.OrderOnCommunicationLink < device2.OrderOnCommunicationLink ? device1 : device2)).OrderBy(device => device.OrderOnCommunicationLink).ToList();
        }

        /// <summary>
        /// Handles only removals, and only the first old item. If the removed item's shape has
        /// lines here, all of them are deleted and its former neighbours are rejoined through
        /// AddConnection; lines are not matched when the item is owned by a shade enclosure.
        /// Example: A→B→C with B removed deletes A→B and B→C, then draws A→C.
        /// </summary>
        void ObservableAssignedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                GraphicalDomainObjectBase graphicalObject;
                IConnectable connectable = eventArgs.OldItems[0] as IConnectable;
                if (connectable != null)
                {
                    IDrawableShape sourceShape = null;
                    IDrawableShape destinationShape = null;
                    graphicalObject = connectable.GetAssignedGraphicalObject();
                    List<ConnectionShape> connectedShapes = ChildShapes.OfType<ConnectionShape>().Where((ConnectionShape connectionShape) =>
                    {
                        if (connectionShape.ConnectionSource.ParentGraphicalItem == graphicalObject || connectionShape.ConnectionDestination.ParentGraphicalItem == graphicalObject)
                        {
                            Enclosure shape = connectable.ConnectableOwner as Enclosure;
                            return shape == null || !shape.IsShadeEnclosure;
                        }
                        return false;
                    }).ToList();

                    if (connectedShapes.Count() > 0)
                    {
                        foreach (ConnectionShape connectionShape in connectedShapes)
                        {
                            if (connectionShape.ConnectionSource.ParentGraphicalItem == graphicalObject)
                            {
                                destinationShape = connectionShape.ConnectionDestination;
                            }
                            else if (connectionShape.ConnectionDestination.ParentGraphicalItem == graphicalObject)
                            {
                                sourceShape = connectionShape.ConnectionSource;
                            }
                            RemoveShape(connectionShape);
                            connectionShape.DeleteShape();
                        }

                        if (sourceShape != null && destinationShape != null)
                            AddConnection(sourceShape, destinationShape);
                    }

                    else if (connectable.ConnectableOwner is DomainDeviceBase)
                    {
                        int memberOrderInLoop = ((DomainDeviceBase)connectable.ConnectableOwner).OrderOnCommunicationLink;
                        ILinkAssignable shapeDevice = GetAssignedDevicesOnLink().LastOrDefault((ILinkAssignable device) => { return device.OrderOnCommunicationLink < memberOrderInLoop; });
                        if (shapeDevice != null)
                        {
                            IDrawableShape shape = GetParentDrawingCanvas().GetCompositeShape(shapeDevice.DefaultAssignedGraphicalObject);
                            if (shape != null && !((DomainDeviceBase)connectable.ConnectableOwner).IsShadeEnclosureDevice())
                            {                                
                                AddConnectionShapeToNextDevice(shape, shapeDevice);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes only lines leaving the shape; incoming lines stay.
        /// </summary>
        private void RemoveConnectionLinesFrom(IDrawableShape shape)
        {
            List<ConnectionShape> connectionShapes = ChildShapes.OfType<ConnectionShape>().Where((ConnectionShape connectionShape) => connectionShape.ConnectionSource == shape).ToList();
            connectionShapes.ForEach((ConnectionShape matchedConnectionShape) =>
            {
                RemoveShape(matchedConnectionShape);
                matchedConnectionShape.DeleteShape();
            });

        }

        /// <summary>
        /// Uses all of DevicesOnLink sorted by order, without the per-parent filtering of
        /// GetAssignedDevicesOnLink, so the next device here can differ from the chain's neighbour.
        /// </summary>
        private void AddConnectionShapeToNextDevice(IDrawableShape shape, ILinkAssignable shapeDevice)
        {
            List<ILinkAssignable> assignedDevices = ((Link)Connection).DevicesOnLink.OrderBy(device => device.OrderOnCommunicationLink).ToList();
            int currentDevice = assignedDevices.IndexOf(shapeDevice);
            ILinkAssignable nextDevice = assignedDevices.ElementAtOrDefault(currentDevice + 1);
            if (nextDevice != null)
            {
                IDrawableShape nextShape = (IDrawableShape)GetParentDrawingCanvas().GetCompositeShape(nextDevice.DefaultAssignedGraphicalObject);
                if (nextShape != null)
                {
                    AddNewConnectionShape(shape, nextShape);
                }
            }
        }

        /// <summary>
        /// Unhooks the collections subscribed in the constructor, then the base unhooks the link
        /// and child handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Link link = (Link)Connection;
            link.PowerSupplyLinkAssociations.CollectionChanged -= ObservableAssignedItems_CollectionChanged;
            link.ObservableAssignedLinkNodes.CollectionChanged -= ObservableAssignedItems_CollectionChanged;
            base.Dispose(disposing);
        }
    }
}
