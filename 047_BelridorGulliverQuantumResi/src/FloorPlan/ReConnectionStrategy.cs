/*
 * Moves an existing connection to a different device when a connection shape is dropped on a new
 * target, using the shared ConnectionData singleton to hold the connection being reconnected and
 * the chosen connection. Connect gathers candidate connections on the drop target, then routes the
 * move either to a link-to-link reassignment or to a wired-input reconnect. Both paths change the
 * domain model first and then rebuild the shapes on every affected sheet. Business-rule rejections
 * come back as a Failed status with their message rather than as exceptions.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ReConnectionStrategy : IConnectionCreator
    {
        /// <summary>
        /// With exactly one candidate, it is selected and the reconnect happens in this same call.
        /// With several candidates, the overlay is published and SelectedConnection stays null, so
        /// nothing is reconnected here and the status is InUserInput.
        /// </summary>
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            ConnectionStatus connectionStatus = ConnectionStatus.None;

            IDictionary<Enum, string> errorMessage = new Dictionary<Enum, string>();

            try
            {
                IGraphicalDomainObject destinationGraphicalDO = (IGraphicalDomainObject)connectionShape.ConnectionDestination.ParentGraphicalItem;
                if (Singleton<ConnectionData>.Instance.SelectedConnection == null && destinationGraphicalDO != null)
                {
                    IEnumerable<IConnection> connections = GetAllConnections(connectionShape, destinationGraphicalDO);
                    // Example: a processor enclosure with wired links 1 and 2 gives two
                    // candidates, so the overlay path below is taken.
                    if (connections.Count() == 0)
                    {
                        connectionStatus = ConnectionStatus.Failed;
                    }
                    else
                    {
                        IConnectionOwner connectionOwner = (IConnectionOwner)destinationGraphicalDO.GetAssociatedDomainObject();
                        if (connections.Count() == 1)
                        {
                            Singleton<ConnectionData>.Instance.SelectedConnection = connections.First();
                        }
                        else if (connections.Count() > 0)
                        {
                            // The overlay receives the distinct connection types across all
                            // candidates, together with the owner and the full candidate list.
                            List<ConnectionType> connectionTypes = connections.SelectMany(conn => conn.ConnectionTypes).Distinct().ToList();

                            Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData = new List<ConnectionOptionsOverlayData>() { new ConnectionOptionsOverlayData(connectionTypes, connectionOwner, connections.ToList()) };

                            connectionStatus = ConnectionStatus.InUserInput;
                        }
                    }
                }

                if (Singleton<ConnectionData>.Instance.SelectedConnection != null)
                {
                    // A link-to-link move re-homes every assignment from the old link. Any other
                    // pairing needs both connections to have a reconnection-supported type;
                    // otherwise the status stays as it was set above.
                    if (Singleton<ConnectionData>.Instance.SelectedConnection is Link && Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect.GetOwnerConnection() is Link)
                    {
                        connectionStatus = ReConnectLinkConection(connectionShape);
                    }
                    else if (Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect.GetOwnerConnection().ConnectionTypes.GetReconnectionSupportedConnectionType() != null && Singleton<ConnectionData>.Instance.SelectedConnection.ConnectionTypes.GetReconnectionSupportedConnectionType() != null)
                    {
                        ConnectionWarningMessageResult result = ConnectionWarningMessageManager.Instance.GetWarningMessage((IConnectionOwner)connectionShape.ConnectionDestination.UnderneathDomainObject, (IConnectableOwner)connectionShape.ConnectionSource.UnderneathDomainObject);
                        // A warning does not stop the reconnect: ShowWarning is OR-combined with
                        // the reconnect outcome, and the warning text is keyed by
                        // ConnectionAdditionalInfoNeeded.
                        if (String.IsNullOrEmpty(result.ErrorMessage) == false)
                        {
                            connectionStatus = ConnectionStatus.ShowWarning;
                            errorMessage.Add(ConnectionErrorCode.ConnectionAdditionalInfoNeeded, result.ErrorMessage);
                        }
                        connectionStatus |= ReConectWiredInputConneciton(connectionShape);
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // A business-rule rejection replaces any pending status, including a warning, but
                // warning text already added stays in the dictionary.
                connectionStatus = ConnectionStatus.Failed;
                errorMessage.Add(ex.BusinessRulesErrorCodeEnum, ex.Message);
            }
            return new ConnectionActionResult()
            {
                Status = connectionStatus,
                Errormessage = errorMessage,
            };
        }

        /// <summary>
        /// Reassigns everything on the link being reconnected to the selected link, then replaces
        /// both links' shapes on every affected canvas. When both are the same link, it returns
        /// None and changes nothing.
        /// </summary>
        private ConnectionStatus ReConnectLinkConection(ConnectionShape connectionShape)
        {
            ConnectionStatus connectionStatus = ConnectionStatus.None;
            Link oldLink = Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect.GetOwnerConnection() as Link;
            Link newLink = Singleton<ConnectionData>.Instance.SelectedConnection as Link;
            if (oldLink != newLink)
            {
                // Each link's home sheet is the default floor of that link's owner.
                DrawingCanvas oldLinkCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas((oldLink.ConnectionOwner as ProjectDomainObjectBase).DefaultParentFloor) as DrawingCanvas;
                DrawingCanvas newLinkCanvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas((newLink.ConnectionOwner as ProjectDomainObjectBase).DefaultParentFloor) as DrawingCanvas;
                IList<DrawingCanvas> oldCanvases = FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(oldLink);
                IList<DrawingCanvas> newCanvases = FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(newLink);
                // Each canvas set is widened with the other link's home sheet. Both sets are taken
                // before the domain change, so they reflect where each link was drawn beforehand.
                if (!oldCanvases.Contains(newLinkCanvas))
                {
                    oldCanvases.Add(newLinkCanvas);
                }
                if (!newCanvases.Contains(oldLinkCanvas))
                {
                    newCanvases.Add(oldLinkCanvas);
                }

                // The move is carried out by the first domain of the fetched project. Its result
                // supplies the source and target connections that are redrawn below.
                ReConnectResult connectResult = Project.Fetch().GetDomains()[0].ReconnectAssignmentsFromLink(oldLink, newLink);

                // Existing shapes for both links are removed here; ReloadOrCreate below draws them
                // again from the reconnect result.
                foreach (DrawingCanvas drawingCanvas in oldCanvases)
                {
                    LinkConnectionShapeBase linkConnectionShape = drawingCanvas.GetLinkConnectionShapeFor(oldLink);
                    if (linkConnectionShape != null)
                    {
                        linkConnectionShape.DeleteShape();
                    }
                }
                foreach (DrawingCanvas drawingCanvas in newCanvases)
                {
                    LinkConnectionShapeBase linkConnectionShape = drawingCanvas.GetLinkConnectionShapeFor(newLink);
                    if (linkConnectionShape != null)
                    {
                        linkConnectionShape.DeleteShape();
                    }
                }

                // Shapes recorded as dependents during reconnect mode get their reference text
                // rebuilt. Shapes without a canvas or a graphical parent are skipped.
                foreach (IDrawableShape dependentShape in Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode.Keys)
                {
                    DrawingCanvas canvas = dependentShape.GetParentDrawingCanvas();
                    GraphicalDomainObjectBase currentShapeGdo = dependentShape.ParentGraphicalItem as GraphicalDomainObjectBase;
                    if (canvas != null && currentShapeGdo != null)
                    {
                        canvas.RemoveReferenceText(currentShapeGdo);
                        canvas.CreateAndAddReferenceText(currentShapeGdo, dependentShape);
                    }
                }

                // Reconnect-mode state is cleared only on this successful path; the early None
                // return leaves it in place.
                Singleton<ConnectionData>.Instance.ClearReconnectionShapeOnSuccess();

                // The source connection is drawn on the new link's canvases and the target
                // connection on the old link's canvases. Each set already includes the other
                // link's home sheet.
                FloorPlanRenderer.Instance.ReloadOrCreateLinkConnectionShapeOnCanvas(connectResult.SourceConnection, newCanvases);

                FloorPlanRenderer.Instance.ReloadOrCreateLinkConnectionShapeOnCanvas(connectResult.TargetConnection, oldCanvases);

                connectionStatus = ConnectionStatus.Successful;
                connectionShape.AddConnection(connectResult.TargetConnection);
            }
            return connectionStatus;
        }

        /// <summary>
        /// Moves a wired-input connection from the shape being reconnected onto the selected
        /// connection, then redraws both owners. If both are the same connection, it returns None
        /// and redraws nothing.
        /// </summary>
        private ConnectionStatus ReConectWiredInputConneciton(ConnectionShape connectionShape)
        {
            IConnection sourceConnection = null;
            IConnection targetConnection = null;
            ConnectionStatus connectionStatus = ConnectionStatus.None;
            sourceConnection = Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect.GetOwnerConnection();
            targetConnection = Singleton<ConnectionData>.Instance.SelectedConnection;
            if (sourceConnection != targetConnection)
            {
                // The redraw below uses the connection pair returned by ReConnect rather than the
                // pair it was called with.
                ReConnectResult result = sourceConnection.ReConnect(targetConnection);
                sourceConnection = result.SourceConnection;
                targetConnection = result.TargetConnection;
                connectionShape.AddConnection(result.TargetConnection);
                connectionStatus = ConnectionStatus.Successful;
            }

            // If either returned connection is null, all redrawing is skipped, yet the status
            // stays Successful.
            if (connectionStatus == ConnectionStatus.Successful && sourceConnection!=null && targetConnection!=null)
            {
                GraphicalDomainObjectBase sourceGdo = sourceConnection.ConnectionOwner.GetAssignedGraphicalObject();
                GraphicalDomainObjectBase targetGdo = targetConnection.ConnectionOwner.GetAssignedGraphicalObject();

                if (sourceGdo != null)
                {
                    // Each owner's shape is refreshed on its default floor's canvas: its
                    // connections are recreated first, then its gang-related items are updated.
                    FloorPlanRenderer.Instance.RecreateConnectionsForShape(FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(sourceGdo.DefaultParentFloor) as DrawingCanvas, sourceGdo);
                    FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(sourceGdo.DefaultParentFloor) as DrawingCanvas, sourceGdo);
                }

                if (targetGdo != null)
                {
                    FloorPlanRenderer.Instance.RecreateConnectionsForShape(FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(targetGdo.DefaultParentFloor) as DrawingCanvas, targetGdo);
                    FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(targetGdo.DefaultParentFloor) as DrawingCanvas, targetGdo);
                }
            }

            return connectionStatus;
        }

        /// <summary>
        /// Lists the connections on the drop target that the dragged source could be moved onto,
        /// using the source's reconnection-supported type. Returns an empty list when none apply.
        /// </summary>
        private IEnumerable<IConnection> GetAllConnections(ConnectionShape connectionShape, IGraphicalDomainObject destinationGraphicalDO)
        {
            IEnumerable<IConnection> connections = new List<IConnection>();
            IGraphicalDomainObject sourceGraphicalDO = connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;

            // A note standing in for a cross-sheet object resolves to the first object its parent
            // is cross-sheet connected to. That object's default graphical object is preferred,
            // then its assigned graphical object if it is connectable.
            if (sourceGraphicalDO == null && connectionShape.ConnectionSource.ParentGraphicalItem is GraphicalNote)
            {
                ProjectDomainObjectBase projectDomainObject = (connectionShape.ConnectionSource.ParentGraphicalItem.BelridorParent as GraphicalDomainObjectBase)
                    .GetCrossSheetConnectedObjects().FirstOrDefault();
                if (projectDomainObject != null)
                {
                    if (projectDomainObject.DefaultAssignedGraphicalObject != null)
                        sourceGraphicalDO = projectDomainObject.DefaultAssignedGraphicalObject as IGraphicalDomainObject;
                    else if (projectDomainObject is IConnectable && ((IConnectable)projectDomainObject).GetAssignedGraphicalObject() != null)
                        sourceGraphicalDO = ((IConnectable)projectDomainObject).GetAssignedGraphicalObject() as IGraphicalDomainObject;
                }
            }

            if (sourceGraphicalDO != null)
            {
                // If the source has no reconnection-supported type, or the target is not a
                // connection owner, the list stays empty.
                ConnectionType conntectionTypeforReconnection = sourceGraphicalDO.ConnectionInfo.ConnectedConnectionTypes.GetReconnectionSupportedConnectionType();
                if (conntectionTypeforReconnection != null && destinationGraphicalDO.GetAssociatedDomainObject() is IConnectionOwner)
                    connections = ((IConnectionOwner)destinationGraphicalDO.GetAssociatedDomainObject()).GetAllConnections(conntectionTypeforReconnection).Connections;

                // On a target where SingleInputConnectionShouldBeAdded holds, a
                // DeviceSensorAssociation becomes the only candidate, so Connect selects it
                // without showing the overlay.
                IConnection connection = connections.OfType<DeviceSensorAssociation>().FirstOrDefault();
                if (connection != null && SingleInputConnectionShouldBeAdded(destinationGraphicalDO))
                    connections = new List<IConnection>() { connection };
            }

            // Fallback for processor enclosures: their wired link connections are sorted ascending
            // by link number, so links 3, 1, 2 become 1, 2, 3. Every item is cast to Link for the
            // sort.
            if (connections.Count() == 0 && destinationGraphicalDO.GetAssociatedDomainObject() is Enclosure)
            {
                Enclosure destinationEnclosure = destinationGraphicalDO.GetAssociatedDomainObject() as Enclosure;
                if (destinationEnclosure.IsProcessor)
                    connections = destinationGraphicalDO.ConnectionInfo.GetProcessorWiredLinkConnections().OrderBy(link => ((Link)link).GetLinkNumber());
            }
            return connections;
        }

        private bool SingleInputConnectionShouldBeAdded(IGraphicalDomainObject graphicalDomainObject)
        {
            return graphicalDomainObject.IsQP2WithDBIs() || graphicalDomainObject.Is120VQSDinRailPanel();
        }
    }
}
