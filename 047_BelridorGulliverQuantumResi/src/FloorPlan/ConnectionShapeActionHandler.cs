/*
 * Reacts to wiring connections drawn on or deleted from a floor-plan canvas. OnAdded takes the
 * pending shapes from the shared ConnectionData singleton and hands each one to a creator from
 * ConnectionStrategyFactory. It then files the shape into a ConnectionData state according to the
 * returned status flags, shows positioned error popups, and redraws link or input/output shapes.
 * At the end it opens at most one confirmation or input callout for shapes still waiting. OnDelete
 * and OnDeleteLinkConnections go the other way: they choose which connectable to detach from each
 * connection, then disconnect it, split the link, or unassign the devices further down the chain.
 * The handler keeps no state of its own; everything shared lives in ConnectionData and other
 * singletons.
 */
namespace Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

/// <summary>
/// Handles all the actions when connection on canvas is added
/// </summary>
public static class ConnectionShapeActionHandler
{
    /// <summary>
    /// Called when a new <see cref="Shape"/> is added to <see cref="DrawingCanvas"/>
    /// </summary>
    /// <param name="commandParameters"></param>
    /// <param name="selectedGraphicalFloorPlan">selected GraphicalSheet</param>
    public static void OnAdded(AddNewConnectionShapeCommandParameter commandParameters, GraphicalSheet selectedGraphicalFloorPlan)
    {
        // Without a selected sheet nothing is processed, and the pending shapes stay in
        // ConnectionData untouched.
        if (null == selectedGraphicalFloorPlan)
        {
            return;
        }

        // The direct-connection helper and the ganged-device selection are reset before the batch
        // when either the failed list or the successful list is empty; if both already hold
        // entries, that state carries over into this call.
        if (0 == Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.Failed) ||
            0 == Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.Commited))
        {
            DirectConnectionCreator.CleanUp();
            Singleton<ConnectionData>.Instance.SelectedConnectionForGangedDevices = null;
        }

        // A HashSet, so an owner shared by several new connections gets only one gang redraw after
        // the loop.
        HashSet<GraphicalDomainObjectBase> graphicalDomainObjectsToBeUpdatedForGang = new HashSet<GraphicalDomainObjectBase>();
        // On multi-floor drawing, error texts are gathered here by error code and shown once after
        // the loop instead of once per shape.
        Dictionary<Enum, string> acrossFloorErrorMessages = new Dictionary<Enum, string>();
        // Holds failed shapes whose error is a logical-device business rule hit after a
        // confirmation; the multi-floor summary leaves them out.
        List<ConnectionShape> logicalInvalidConnections = new();

        // Iterates a copy, so state changes made to ConnectionData while a shape is processed
        // cannot disturb the enumeration.
        foreach (ConnectionShape connectionShape in Singleton<ConnectionData>.Instance.ConnectionShapesToProcess.ToList())
        {
            // The local function captures this iteration's shape and parameters, so an
            // interface-count error raised while this shape connects is placed at this shape.
            void onAssignedInterfaceChangedEvent(object sender, AssignedInterfaceChangedEventArgs e)
            {
                OnAssignedInterfaceChanged(e, connectionShape, commandParameters);
            }

            // Removing before adding keeps the handler from being attached twice. The finally
            // block removes it again, so the static event is left without this handler once the
            // shape is done, even when processing throws.
            DomainDeviceBase.OnAssignedInterfaceChanged -= onAssignedInterfaceChangedEvent;
            DomainDeviceBase.OnAssignedInterfaceChanged += onAssignedInterfaceChangedEvent;

            try
            {
                // A shape whose two ends are the same object is never sent to a creator and goes
                // straight to the failed state.
                if (connectionShape.ConnectionDestination != connectionShape.ConnectionSource)
                {
                    // IsConnectionInProgress is set around the creator call; see
                    // ProcessSingleConnectionShape.
                    ConnectionActionResult connectionActionResult = ProcessSingleConnectionShape(connectionShape, commandParameters.ConnectionHandlerMode);

                    if (connectionActionResult.Status.IsConnectionFailed())
                    {
                        // A result can carry both the failed and the made flags. It is handled as
                        // a failure only when nothing was made, or when all reported connection
                        // types are a single type. A partially made result that spans two or more
                        // distinct types skips this block and only goes through the status checks
                        // below.
                        if (!connectionActionResult.Status.IsConnectionMade() || connectionActionResult.ConnectionTypes.Distinct().Count() <= 1)
                        {
                            Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.Failed, connectionShape);

                            // After a confirmation, a logical-device business-rule failure is only
                            // recorded, so the later summary can skip it; no popup is shown for it
                            // here.
                            if (Singleton<ConnectionData>.Instance.IsConnectionMadeAfterConfirmation
                                && connectionActionResult.Errormessage.Any(keyValue => keyValue.Key.Equals(BusinessRulesErrorCodeEnum.LogicalDevice)))
                            {
                                logicalInvalidConnections.Add(connectionShape);
                            }
                            else if (commandParameters.IsMultiFloor)
                            {
                                // Only codes not yet collected are copied, so the first shape that
                                // reports a code decides its text. For example, {A:"x"} followed
                                // by {A:"y", B:"z"} leaves {A:"x", B:"z"}.
                                connectionActionResult.Errormessage.Keys.Except(acrossFloorErrorMessages.Keys).ForEach(key => acrossFloorErrorMessages[key] = connectionActionResult.Errormessage[key]);
                            }
                            else
                            {
                                // Single-floor failures are reported at once, at the endpoint
                                // named by ErrorMessageLocation, after GetUpdatedErrorMessage has
                                // reworded the Ethernet and PoE cases.
                                ShowErrorMessage(connectionShape, commandParameters.FloorPlanCanvas, commandParameters.ErrorMessageLocation, GetUpdatedErrorMessage(connectionShape, connectionActionResult.Errormessage));
                            }
                        }
                    }
                    // This chain is not nested under the failure block above, so a result flagged
                    // as failed can still be queued here. Only the first matching flag picks the
                    // waiting state. ShapeForWhichRubberbandIsToBeContinued is cleared in each
                    // waiting branch because the shape now waits on the user.
                    if (connectionActionResult.Status.IsUserInputRequired())
                    {
                        Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = null;
                        Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.InUserInput, connectionShape);
                    }
                    else if (connectionActionResult.Status.IsConfirmationRequired())
                    {
                        Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = null;
                        Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.RequiresConfirmation, connectionShape);
                    }
                    else if (connectionActionResult.Status.IsCircuitConfirmationRequired())
                    {
                        Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = null;
                        Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.RequiresCircuitOrderConfirmation, connectionShape);
                    }
                    else if (connectionActionResult.Status.IsReorderingRequired())
                    {
                        Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = null;
                        Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.RequiresReordering, connectionShape);
                    }
                    else if (connectionActionResult.Status.IsConnectionMade())
                    {
                        // The message is informational only: the connection is still recorded as
                        // successful and drawn below.
                        if (IsFirstDeviceAssignedOnCCALink(connectionShape))
                        {
                            ShowErrorMessage(connectionShape, commandParameters.FloorPlanCanvas, commandParameters.ErrorMessageLocation,
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AdditionOfDeviceNotSupportedForCCALink));
                        }

                        Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.Commited, connectionShape);

                        // In ReConnect mode the connection is recorded, but the drawing
                        // follow-up and the gang collection are skipped.
                        if (commandParameters.ConnectionHandlerMode != ConnectionHandlerMode.ReConnect)
                        {
                            HandleCommitedConnectionShape(commandParameters, connectionShape, connectionActionResult);

                            // Gang redraws are gathered only for connections that are not wired
                            // link connections, have no shade power-supply output, and stay on one
                            // floor.
                            if (!IsSupportedLinkConnectionOnCanvasForAnyConnectionType(connectionShape))
                            {
                                if (!connectionShape.Connections.Any(conn => conn.ConnectionTypes.Any(connType => connType == OutputConnection.ShadePowerSupplyOutput)) && !IsCrossFloorConnection(commandParameters, connectionShape))
                                {
                                    GraphicalDomainObjectBase graphicalDomainObject = connectionShape.GetOwnerConnection().ConnectionOwner.GetAssignedGraphicalObject();

                                    if (graphicalDomainObject != null)
                                    {
                                        graphicalDomainObjectsToBeUpdatedForGang.Add(graphicalDomainObject);
                                    }
                                }
                            }
                        }

                        // When both ends belong to fixtures, the destination fixture's connection
                        // drawings are rebuilt on this canvas.
                        if (connectionShape.ConnectionDestination.ParentGraphicalItem != null
                           && connectionShape.ConnectionSource.ParentGraphicalItem != null
                           && connectionShape.ConnectionDestination.ParentGraphicalItem.GraphicalItemType.IsFixture()
                           && connectionShape.ConnectionSource.ParentGraphicalItem.GraphicalItemType.IsFixture())
                        {
                            FloorPlanRenderer.Instance.RecreateConnectionsForShape(commandParameters.FloorPlanCanvas, connectionShape.ConnectionDestination.ParentGraphicalItem);
                        }

                        // ShowWarning is a single bit tested with a mask, so it can accompany the
                        // made status. The result is expected to contain a
                        // SourceOrDestinationDeviceIsMissing entry, because First has no fallback.
                        // The warning always appears at the destination endpoint, whatever
                        // ErrorMessageLocation says.
                        if ((connectionActionResult.Status & ConnectionStatus.ShowWarning) == ConnectionStatus.ShowWarning)
                        {
                            string warningString = connectionActionResult.Errormessage.First(p => ConnectionErrorCode.SourceOrDestinationDeviceIsMissing.Equals(p.Key)).Value;
                            ShowErrorMessage(connectionShape, commandParameters.FloorPlanCanvas, EndPointType.Destination, warningString);
                        }
                    }
                }
                else
                {
                    // The same-endpoint case from the check above.
                    Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.Failed, connectionShape);
                }

                // Cleared after every shape, so a ganged-device selection made while one shape
                // connects is not carried into the next shape.
                Singleton<ConnectionData>.Instance.SelectedConnectionForGangedDevices = null;
            }
            finally
            {
                DomainDeviceBase.OnAssignedInterfaceChanged -= onAssignedInterfaceChangedEvent;
            }
        }

        // Each collected owner is redrawn once, after all shapes in the batch have been connected.
        graphicalDomainObjectsToBeUpdatedForGang.ForEach(graphicalDomainObject => FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(commandParameters.FloorPlanCanvas, graphicalDomainObject));

        if (commandParameters.IsMultiFloor)
        {
            // The failed shapes are read back from the ConnectionData state instead of from this
            // loop's results.
            IEnumerable<ConnectionShape> failedConnections = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.Failed);
            // Skip them because they have been displayed
            failedConnections = failedConnections.Except(logicalInvalidConnections);

            if (failedConnections.Count() > 0)
            {
                // The wording depends on how many distinct codes were collected. With none, the
                // generic failure text is used. With one, that message is used after
                // GetUpdatedErrorMessage rewrites it against the first failed shape. With two or
                // more, the multiple-connections text is used.
                string errorMessage = acrossFloorErrorMessages.Count switch
                {
                    0 => BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedToMakeConnection),
                    1 => FloorPlanUtilities.GenerateErrorMessage(GetUpdatedErrorMessage(failedConnections.First(), acrossFloorErrorMessages)),
                    _ => VisualIdManager.GetManager().GetString(I18NStringKey.FailedToMakeMultipleConnections),
                };

                // The single summary popup is anchored at the destination of the first failed
                // shape.
                ShowErrorMessage(failedConnections.First(), commandParameters.FloorPlanCanvas, EndPointType.Destination, errorMessage);
            }
        }

            // Runs before any callout is chosen, even when no callout will open.
            commandParameters?.BeforePopupOpens.Invoke();

        // Only one callout opens per call, in this priority order: permission, then breaker
        // confirmation, then user input. Each callout is for the first shape waiting in that
        // state.
        if (IsPopupRequire(ConnectionDataState.RequiresConfirmation))
        {
            OpenPopup(ConnectionDataState.RequiresConfirmation, commandParameters);
        }
        else if (IsPopupRequire(ConnectionDataState.RequiresCircuitOrderConfirmation))
        {
            OpenPopup(ConnectionDataState.RequiresCircuitOrderConfirmation, commandParameters);
        }
        else if (IsPopupRequire(ConnectionDataState.InUserInput))
        {
            OpenPopup(ConnectionDataState.InUserInput, commandParameters);
        }
    }

    /// <summary>
    /// Method to handle the AssignedInterfaceChangedEvent for connections , for now we  need to show the error if the number of the interfaces on the pH PM counts had been increased. 
    /// </summary>
    /// <param name="e"></param>
    /// <param name="connectionShape"></param>
    /// <param name="commandParameters"></param>
    private static void OnAssignedInterfaceChanged(AssignedInterfaceChangedEventArgs e, ConnectionShape connectionShape, AddNewConnectionShapeCommandParameter commandParameters)
    {
        // Only an increase in the count produces the message; no message is shown otherwise.
        if (QuantumResiUtilities.IsPHPMCountIncreased(e))
        {
            string errorString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MaxPhPMQpsLimitExceeded);
            ShowErrorMessage(connectionShape, commandParameters.FloorPlanCanvas, commandParameters.ErrorMessageLocation, errorString);
        }
    }

    /// <summary>
    /// Validate any shapes are pending to be resolved
    /// </summary>
    /// <param name="connectionState">State of the connection</param>
    /// <returns></returns>
    private static Boolean IsPopupRequire(ConnectionDataState connectionState)
    {
        // True when the state holds at least one shape.
        return Singleton<ConnectionData>.Instance.GetConnectionShapes(connectionState).FirstOrDefault() != null;
    }

    /// <summary>
    /// Open Popup for Connection which required user confirmation.
    /// </summary>
    private static Boolean OpenPopup(ConnectionDataState connectionState, AddNewConnectionShapeCommandParameter commandParameters)
    {
        // Only the first waiting shape gets a callout. OnAdded calls this only after
        // IsPopupRequire returned true, because the shape's destination is read for placement
        // outside test mode.
        ConnectionShape connectionShape = Singleton<ConnectionData>.Instance.GetConnectionShapes(connectionState).FirstOrDefault();
        Rect popUpPlacementBounds = Rect.Empty;
        // In test mode the placement stays Rect.Empty and no window coordinates are read.
        if (!UtilityFunctions.IsInTestMode)
        {
            popUpPlacementBounds = GetPlacementBounds(connectionShape.ConnectionDestination, commandParameters.FloorPlanCanvas);
        }
        var canvasChildViewProvider = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>();
        ICallOutView calloutView = null;

        // The permission and breaker states share the confirmation view built for
        // ConnectionData.SelectedConnection; the user-input state gets the generic connection
        // view.
        if (connectionState == ConnectionDataState.RequiresConfirmation || connectionState == ConnectionDataState.RequiresCircuitOrderConfirmation)
        {
            calloutView = canvasChildViewProvider.GetConnectionConfirmationPopupView(Singleton<ConnectionData>.Instance.SelectedConnection);
        }
        else
        {
            calloutView = canvasChildViewProvider.GetConnectionPopupView();
        }

        CallOutPopupParameters calloutPopupParameters = new CallOutPopupParameters(popUpPlacementBounds, calloutView);
        // The callout is attached to the command's canvas, with the bounds from GetPlacementBounds
        // as its placement.
        commandParameters.FloorPlanCanvas.AddCallOutPopupFor(calloutPopupParameters);

        return true;
    }

    /// <summary>
    /// Check if the connected connections are Ethernet or PowerOverEthernet, It returns in COnnectionToast, error message in case of PoE or returns error message for Ethernet to TenSeries.
    /// Also, If the connection between the ConnectionShape is between a Repeater Or generally it check for ConnectionType is a Generic and the connectedTo is a Link,
    /// In the above cases update the checked IDictionary<Enum, string> error message and return it back.
    /// </summary>
    /// <returns>Error Messages</returns>
    private static IDictionary<Enum, string> GetUpdatedErrorMessage(ConnectionShape connectionShape, IDictionary<Enum, string> errorMessages)
    {
        // This is the same reference as the argument, so the additions and replacements below
        // change the caller's dictionary. Only the final else branch of the first block swaps in a
        // new dictionary.
        IDictionary<Enum, string> validatedErrorMessage = errorMessages;
        // Rewrites apply only when both ends are devices; otherwise the messages are returned
        // unchanged.
        if (IsConnectionShapeSourceAndDestinationAreDevices(connectionShape))
        {
            ConnectionInfo sourceConnectionInfo = (connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo;
            ConnectionInfo destinationConnectionInfo = (connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo;

            // The rewriting block runs only when none of these three Ethernet-related codes is
            // present and no business-rule code is present. That exclusion is why the later Add
            // calls for EthernetConnectionsNumberExceeded cannot meet an existing key.
            if (!errorMessages.ContainsKey(ConnectionErrorCode.EthernetConnectionsNumberExceeded) &&
                !errorMessages.ContainsKey(ConnectionErrorCode.ConnectedTo) &&
                !errorMessages.ContainsKey(ConnectionErrorCode.InvalidEthernetConnection) &&
                !(errorMessages.Any(keyValue => keyValue.Key is BusinessRulesErrorCodeEnum)))
            {
                // Check for if connection is a PoE Else stick to existing Ethernet Error Message syntax
                if (sourceConnectionInfo.ConnectableConnectionTypes.Contains(ConnectionType.PowerOverEthernet) && destinationConnectionInfo.ConnectableConnectionTypes.Contains(ConnectionType.PowerOverEthernet))
                {
                    // The text names the occupied device when GetOccupiedDeviceName finds one, and
                    // falls back to the generic downlink text when it returns an empty string.
                    string occupiedDeviceName = GetOccupiedDeviceName(connectionShape);
                    string errorMessage = string.IsNullOrEmpty(occupiedDeviceName)
                                          ? VisualIdManager.GetManager().GetString(I18NStringKey.DownlinkUsedForPowerOverEthernet)
                                          : VisualIdManager.GetManager().GetString(I18NStringKey.DeviceUsesDownlinkForPowerOverEthernet, occupiedDeviceName);

                    // An existing Duplicate entry is overwritten in place rather than given a
                    // second code beside it.
                    if (errorMessages.ContainsKey(ConnectionErrorCode.Duplicate))
                    {
                        // Handle cases Where Link is connected to a connectionShape ex: TenSeries Processor<->Link<->Repeater / Link<->Link
                        validatedErrorMessage[ConnectionErrorCode.Duplicate] = errorMessage;
                    }
                    else
                    {
                        // The PoE text is added only when the two ends share no connected object;
                        // when they do share one, the dictionary is returned as it came in.
                        if (!sourceConnectionInfo.GetAllConnectedObjects().Intersect(destinationConnectionInfo.GetAllConnectedObjects()).Any())
                        {
                            validatedErrorMessage.Add(ConnectionErrorCode.EthernetConnectionsNumberExceeded, errorMessage);
                        }
                    }
                }
                else if (errorMessages.ContainsKey(ConnectionErrorCode.Duplicate) &&
                         IsConnectionShapeSourceOrDestinationHybridRepeater(connectionShape))
                {
                    validatedErrorMessage[ConnectionErrorCode.Duplicate] = VisualIdManager.GetManager().GetString(I18NStringKey.HybridRepeaterNeedsEthernetToDtgw);
                }
                else if (IsConnectionBetweenPoEAndLTEModem(connectionShape))
                {
                    // The LTE-modem text is added under EthernetConnectionsNumberExceeded; see
                    // GetErrorMessageForLTEModemIfAlreadyConnected for which device it names.
                    validatedErrorMessage.Add(ConnectionErrorCode.EthernetConnectionsNumberExceeded, GetErrorMessageForLTEModemIfAlreadyConnected(connectionShape));
                }
                else if (IsConnectedToLink(sourceConnectionInfo) || IsConnectedToLink(destinationConnectionInfo) || IsWiredConnection(sourceConnectionInfo) || IsWiredConnection(destinationConnectionInfo))
                {
                    // Connections to a link or wired connections keep their original error messages
                }
                else
                {
                    // Enter Only Ethernet type connections on Processor side will give "already has second port" error
                    validatedErrorMessage = new Dictionary<Enum, string>();
                    // Every earlier code is dropped: the result holds exactly one Duplicate entry
                    // with the ports-already-assigned text.
                    validatedErrorMessage.Add(ConnectionErrorCode.Duplicate, VisualIdManager.GetManager().GetString(I18NStringKey.PortsAlreadyAssigned));
                }
            }
            else
            {
                // Reached when one of the excluded codes or a business-rule code is present. Only
                // an existing EthernetConnectionsNumberExceeded entry is reworded here; every
                // other code is kept as it is.
                if (errorMessages.ContainsKey(ConnectionErrorCode.EthernetConnectionsNumberExceeded))
                {
                    // Already Stuck configuration they should have already seen "Cannot make connect. Source device already has second port is used."
                    if (sourceConnectionInfo.ConnectableConnectionTypes.Contains(ConnectionType.PowerOverEthernet) &&
                                destinationConnectionInfo.ConnectableConnectionTypes.Contains(ConnectionType.PowerOverEthernet) &&
                                !sourceConnectionInfo.GetAllConnectedObjects().Intersect(destinationConnectionInfo.GetAllConnectedObjects()).Any())
                    {
                        string occupiedDeviceName = GetOccupiedDeviceName(connectionShape);

                        // Applies only when both ends accept PoE and share no connected object,
                        // the same condition used in the first branch.
                        validatedErrorMessage[ConnectionErrorCode.EthernetConnectionsNumberExceeded] = VisualIdManager.GetManager().GetString(I18NStringKey.DeviceUsesDownlinkForPowerOverEthernet, occupiedDeviceName);
                    }
                    else if (IsConnectionBetweenPoEAndLTEModem(connectionShape))
                    {
                        validatedErrorMessage[ConnectionErrorCode.EthernetConnectionsNumberExceeded] = GetErrorMessageForLTEModemIfAlreadyConnected(connectionShape);
                    }
                }
            }
        }

        return validatedErrorMessage;
    }

    /// <summary>
    /// Checks whether the source or the destination of the connection shape is a hybrid repeater
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <returns></returns>
    private static bool IsConnectionShapeSourceOrDestinationHybridRepeater(ConnectionShape connectionShape)
    {
        // The null-conditional chain makes any missing shape, item or model info count as not
        // being a hybrid repeater.
        if (connectionShape?.ConnectionSource?.ParentGraphicalItem?.GetDeviceModelInfo()?.DeviceFamilyType == DeviceFamily.HybridRepeater ||
           connectionShape?.ConnectionDestination?.ParentGraphicalItem?.GetDeviceModelInfo()?.DeviceFamilyType == DeviceFamily.HybridRepeater)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Method to check if the phops are first device on qlink
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <returns></returns>
    private static bool IsFirstDeviceAssignedOnCCALink(ConnectionShape connectionShape)
    {
        // True only when the first connection is a Link whose owning processor has more than one
        // link node, one of them of the CCA type, the link itself is a CCALink, and exactly two
        // devices are on it. For example, a processor with a CCA node and one other node, whose
        // CCALink now holds 2 devices, gives true; with 3 devices it gives false.
        if (connectionShape.Connections.FirstOrDefault() is Link connectedLink)
        {
            var phopsProcessor = connectedLink.GetOwnerLinkNode()?.BelridorParent as Processor;
            if (phopsProcessor is not null && phopsProcessor.ObservableLinkNodes.Count > 1)
            {
                if (phopsProcessor.ObservableLinkNodes.Any(ln => ln.LinkType == LinkType.CCA) && connectedLink.LinkInfo.LinkType == LinkType.CCALink)
                {
                    return connectedLink.DevicesOnLink.Count == 2;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Decides to add entries to wither Source Device Connection / Destination Device Connection / both/ or no error message at all
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <returns></returns>
    private static bool IsConnectionShapeSourceAndDestinationAreDevices(ConnectionShape connectionShape)
    {
        // A missing parent item on either end gives false before any item type is read.
        return null != connectionShape.ConnectionSource.ParentGraphicalItem
               && null != connectionShape.ConnectionDestination.ParentGraphicalItem
               && connectionShape.ConnectionSource.ParentGraphicalItem.GraphicalItemType.IsDevice()
               && connectionShape.ConnectionDestination.ParentGraphicalItem.GraphicalItemType.IsDevice();
    }

    /// <summary>
    /// Function to check outgoing poe connections on Link side 
    /// </summary>
    /// <param name="connectionInfo"></param>
    /// <returns></returns>
    private static bool IsConnectedToLink(ConnectionInfo connectionInfo)
    {
        bool hasConnectionOnLinkSide = false;

        // Skips the scan entirely when none of the connectable types can be drawn as a link on the
        // canvas.
        if (connectionInfo.ConnectableConnectionTypes.Any(type => type.IsSupportedLinkConnectionOnCanvas()))
        {
            foreach (IConnectable connectable in connectionInfo.GetConnectedConnectables())
            {
                // Only the first link-capable connection of each connected connectable is
                // examined; the method returns true as soon as one of them is a Link.
                if (connectable.ConnectedTo().FirstOrDefault(connection => connection.ConnectionTypes.Any(type => type.IsSupportedLinkConnectionOnCanvas())) is Link)
                {
                    hasConnectionOnLinkSide = true;
                    break;
                }
            }
        }

        return hasConnectionOnLinkSide;
    }

    /// <summary>
    /// verification if connection is between PoE and LTE Modem(S10M11LTEA-700):
    /// we only allow one PoE connection at a time, so this error messge will remain
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <returns></returns>
    private static bool IsConnectionBetweenPoEAndLTEModem(ConnectionShape connectionShape)
    {
        GraphicalObjectBase sourceItem = connectionShape.ConnectionSource.ParentGraphicalItem;
        GraphicalObjectBase destItem = connectionShape.ConnectionDestination.ParentGraphicalItem;
        // The casts assume both parent items are graphical domain objects; GetUpdatedErrorMessage
        // calls this only after IsConnectionShapeSourceAndDestinationAreDevices.
        ConnectionInfo sourceConnectionInfo = (connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo;
        ConnectionInfo destinationConnectionInfo = (connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo;

        // True when either end is an LTE modem and the other end accepts PoE, in either direction.
        return ((sourceItem.IsLTEModem() && destinationConnectionInfo.ConnectableConnectionTypes.Contains(ConnectionType.PowerOverEthernet))
               || (destItem.IsLTEModem() && sourceConnectionInfo.ConnectableConnectionTypes.Contains(ConnectionType.PowerOverEthernet)));
    }

    /// <summary>
    /// Gets the error message for LTE Modem from Connection Shape
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <returns></returns>
    private static String GetErrorMessageForLTEModemIfAlreadyConnected(ConnectionShape connectionShape)
    {
        GraphicalObjectBase sourceItem = connectionShape.ConnectionSource.ParentGraphicalItem;
        GraphicalObjectBase destItem = connectionShape.ConnectionDestination.ParentGraphicalItem;
        ConnectionInfo sourceConnectionInfo = (connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo;

        string occupiedDeviceName;

        // The source is named when it is an LTE modem already connected on Ethernet, or when it
        // has an incoming PoE connection; otherwise the destination is named.
        if ((sourceItem.IsLTEModem() && sourceItem.GetDomainObjectForGraphicalItem().IsConnectedOnEthernetConnection) || sourceConnectionInfo.HasIncomingPoEConnection())
        {
            occupiedDeviceName = ((sourceItem as IGraphicalDomainObject).GetAssociatedDomainObject() as BindableBase).Name;
        }
        else
        {
            occupiedDeviceName = ((destItem as IGraphicalDomainObject).GetAssociatedDomainObject() as BindableBase).Name;
        }

        // An empty name falls back to the generic downlink text.
        return !string.IsNullOrEmpty(occupiedDeviceName) ? VisualIdManager.GetManager().GetString(I18NStringKey.DeviceUsesDownlinkForPowerOverEthernet, occupiedDeviceName) : VisualIdManager.GetManager().GetString(I18NStringKey.DownlinkUsedForPowerOverEthernet);
    }

    /// <summary>
    /// If source connection is Wired connection UI pops an error for 4 Way stating allowed connections are always TBus/ Bunched TBus ports only
    /// </summary>
    /// <param name="connectionInfo"></param>
    /// <returns></returns>
    private static bool IsWiredConnection(ConnectionInfo connectionInfo)
    {
        // True when GetReconnectionSupportedConnectionType finds a type among the connectable
        // types.
        return null != connectionInfo.ConnectableConnectionTypes.GetReconnectionSupportedConnectionType();
    }

    /// <summary>
    /// callback handling the Delete action of shape
    /// </summary>
    /// <param name="shape">The IDrawableShape being deleted</param>
    public static void OnDelete(IDrawableShape shape)
    {
        // The cast throws InvalidCastException for any shape that is not a ConnectionShape.
        ConnectionShape connectionShape = (ConnectionShape)shape;
        if (connectionShape.Connections.Any())
        {
            // The loop runs over a copy, so disconnects made while deleting cannot disturb the
            // enumeration. The reverse-source flag is always false on this path.
            foreach (IConnection connection in connectionShape.Connections.ToList())
            {
                OnDeleteInternal(connectionShape, connection, false);
            }
        }
        else
        {
            // A shape with no connection objects can still join two members of one chain; that
            // case is handled as a split.
            OnDeleteOwnerLessConnections(connectionShape);
        }
    }

    private static void OnDeleteOwnerLessConnections(ConnectionShape connectionShape)
    {
        // Acts only when the shape sits on a canvas and both ends share the same chain owner.
        DrawingCanvas canvas = connectionShape.GetParentDrawingCanvas();
        if (canvas is not null)
        {
            IGraphicalDomainObject sourceGraphicalObject = connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;
            IGraphicalData chainOwner = ChainConnectionsCreator.GetChainConnectionOwner(connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject);

            if (chainOwner is not null && ReferenceEquals(chainOwner, ChainConnectionsCreator.GetChainConnectionOwner(sourceGraphicalObject)))
            {
                // For example, with sorted objects [A, B, C, D] and B as the source, index is 1,
                // so the shapes of C and D are passed to OnSplit. Objects without a composite
                // shape on the canvas are skipped.
                var graphicalObjects = chainOwner.GetSortedGraphicalObjects().ToList();
                var index = graphicalObjects.IndexOf(sourceGraphicalObject);
                List<IDrawableShape> shapes = [];

                foreach (IGraphicalDomainObject childObject in graphicalObjects.Skip(index + 1))
                {
                    IDrawableShape shape = canvas.GetCompositeShape(childObject as GraphicalDomainObjectBase);
                    if (shape is not null)
                    {
                        shapes.Add(shape);
                    }
                }

                FixtureShapeActionsHandler.OnSplit(shapes);
            }
        }
    }

    /// <summary>
    /// The map pairs each connection with the drawn lines being deleted for it; a null map does
    /// nothing.
    /// </summary>
    public static void OnDeleteLinkConnections(Dictionary<IConnection, List<IDrawableShape>> connectionToConnectionLinesMap)
    {
        if (connectionToConnectionLinesMap != null)
        {
            foreach (IConnection connection in connectionToConnectionLinesMap.Keys)
            {
                // Only the last line of a Link whose type is owner-less passes true. For a link
                // drawn with three lines, the calls pass false, false, then true.
                var lastShape = connectionToConnectionLinesMap[connection].LastOrDefault();
                bool removeLinkNode = false;
                foreach (var shape in connectionToConnectionLinesMap[connection])
                {
                    ConnectionShape connectionShapeInMap = (ConnectionShape)shape;

                    if (lastShape == shape && connection is Link link)
                    {
                        removeLinkNode = link.LinkInfo.LinkType.IsOwnerLess();
                    }
                    OnDeleteInternal(connectionShapeInMap, connection, removeLinkNode);
                }
            }
        }
    }

    private static ConnectionActionResult ProcessSingleConnectionShape(ConnectionShape connectionShape, ConnectionHandlerMode connectionHandlerMode)
    {
        // IsConnectionInProgress is true only for the duration of the creator's Connect call.
        Singleton<ConnectionData>.Instance.IsConnectionInProgress = true;
        ConnectionActionResult status = Singleton<ConnectionStrategyFactory>.Instance.GetConnectionCreator(connectionShape.ConnectionSource, connectionShape.ConnectionDestination, connectionHandlerMode).Connect(connectionShape);
        // A creator that reports None is treated as a failure, so OnAdded's failure handling
        // always sees a decided status.
        status.Status = status.Status == ConnectionStatus.None ? ConnectionStatus.Failed : status.Status;
        Singleton<ConnectionData>.Instance.IsConnectionInProgress = false;

        return status;
    }

    /// <summary>
    /// This method handles the aftermath of connection a device
    /// </summary>
    /// <param name="commandParameters"></param>
    /// <param name="connectionShape"></param>
    /// <param name="connectionActionResult"></param>
    private static void HandleCommitedConnectionShape(AddNewConnectionShapeCommandParameter commandParameters, ConnectionShape connectionShape, ConnectionActionResult connectionActionResult)
    {
        // A connection is cross-floor whenever the command is multi-floor, or when the two ends
        // sit on different default floors.
        bool isCrossFloorConnection = IsCrossFloorConnection(commandParameters, connectionShape);

        bool isLinkConnectionSourceShape = connectionShape.ConnectionSource is TTapShape;
        // The source item's shape is moved to a layer only for same-floor connections whose source
        // is not a TTap shape.
        if (!(isCrossFloorConnection || isLinkConnectionSourceShape))
        {
            MoveToLayer(connectionShape.GetSourceItemShape(), commandParameters.FloorPlanCanvas);
        }

        bool isSupportedLinkConnectionOnCanvasForAnyConnectionType = IsSupportedLinkConnectionOnCanvasForAnyConnectionType(connectionShape);
        // Link connections are drawn through link connection shapes; other same-floor connections
        // commit the drawn shape itself. Cross-floor input/output connections get neither step.
        if (isSupportedLinkConnectionOnCanvasForAnyConnectionType)
        {
            HandleForLinkConnection(connectionShape, connectionActionResult.Status);
        }
        else if (!isCrossFloorConnection)
        {
            HandleForInputOutputConnection(commandParameters, connectionShape);
        }

        // True when any connection is a Link that already has a repeater on its CCA link.
        bool isFailedToCommitWirelessConnection = connectionShape.Connections.Any(conn =>
        {
            bool isConnectionNotValidForWirelessLinkAsNodeIsWired = false;
            if (conn is Link link)
            {
                isConnectionNotValidForWirelessLinkAsNodeIsWired = link.GetFirstRepeaterOnCCALink() is not null;
            }
            return isConnectionNotValidForWirelessLinkAsNodeIsWired;
        });

        // In these cases the freehand shape is removed from the canvas. Link results stay visible
        // through the shapes created in HandleForLinkConnection.
        if (isCrossFloorConnection || isSupportedLinkConnectionOnCanvasForAnyConnectionType || isFailedToCommitWirelessConnection)
        {
            connectionShape.DeleteShape();
        }
    }

    private static bool IsCrossFloorConnection(AddNewConnectionShapeCommandParameter commandParameters, ConnectionShape connectionShape)
    {
        // Multi-floor commands always count as cross-floor; otherwise the default parent floors of
        // the two ends are compared.
        return commandParameters.IsMultiFloor ? true : connectionShape.ConnectionSource.ParentGraphicalItem.DefaultParentFloor != connectionShape.ConnectionDestination.ParentGraphicalItem.DefaultParentFloor;
    }

    private static bool IsSupportedLinkConnectionOnCanvasForAnyConnectionType(ConnectionShape connectionShape)
    {
        var conn = connectionShape.GetOwnerConnection();
        // A missing owner connection yields null, which the next line turns into false.
        bool? isSupported = conn?.ConnectionTypes.Any(connectionType => connectionType.IsSupportedWiredLinkConnectionOnCanvas());
        return isSupported ?? default;
    }

    private static void HandleForInputOutputConnection(AddNewConnectionShapeCommandParameter commandParameters, ConnectionShape connectionShape)
    {
        // The feature type and layer are taken from the owner connection. LayerType is set before
        // the canvas MoveToLayer call, which gets no layer of its own, and Commit follows the
        // move.
        connectionShape.IsTransparencyAllowed = true;
        IConnection iconnection = connectionShape.GetOwnerConnection();
        connectionShape.SupportedFeatureType = iconnection.ConnectionTypes.GetDefaultSupportedFeatureType();
        LayerType layerType = iconnection.GetDefaultLayerType();
        connectionShape.LayerType = layerType;
        commandParameters.FloorPlanCanvas.MoveToLayer(connectionShape);
        connectionShape.Commit();

        // Power-direction arrows are refreshed after the commit.
        connectionShape.UpdatePowerDirectionArrows();
    }

    private static void HandleForLinkConnection(ConnectionShape connectionShape, ConnectionStatus connectionStatus)
    {
        IConnection ttapConnection = connectionShape.GetOwnerConnection();
        // Floors can repeat in this list; Distinct below means each canvas is visited once.
        List<GraphicalSheet> floorsToRender = new List<GraphicalSheet>();

        if ((connectionStatus & ConnectionStatus.SuccessfulTTap) == ConnectionStatus.SuccessfulTTap)
        {
            TTapShape sourceTtapShape = connectionShape.ConnectionSource as TTapShape ?? connectionShape.ConnectionDestination as TTapShape;
            // On a successful TTap, every floor holding a graphical object of the TTap node's
            // domain object is redrawn, not just the floors of the two ends.
            floorsToRender.AddRange(((GraphicalTLinkNode)sourceTtapShape.ParentGraphicalItem).AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Select(gdo => gdo.DefaultParentFloor));
        }
        floorsToRender.AddRange(connectionShape.ConnectionSource.ParentGraphicalItem.AllParentFloorPlans);
        floorsToRender.AddRange(connectionShape.ConnectionDestination.ParentGraphicalItem.AllParentFloorPlans);

        // OfType drops floors for which no DrawingCanvas is returned, including null results.
        foreach (DrawingCanvas canvas in floorsToRender.Distinct().Select(floor => FloorPlanRenderer.Instance.GetDrawingCanvasFor(floor)).OfType<DrawingCanvas>())
        {
            LinkConnectionShapeBase linkConnectionShape = canvas.GetLinkConnectionShapeFor(ttapConnection);
            // A link connection shape is created only once per canvas. A newly created one also
            // gets a shape for the link behind a power-supply output owner.
            if (linkConnectionShape is null)
            {
                linkConnectionShape = DrawingShapeCreator.CreateLinkConnectionShape(ttapConnection);
                canvas.AddShape(linkConnectionShape);
                HandlePowerSupplyOutputLinkConnection(canvas, connectionShape);
            }

            // The update is chosen in this order: add a TTap connection, else reload everything on
            // a link merge or when ReLoadAllConnectionRequired says so, else add the single
            // connection.
            if ((connectionStatus & ConnectionStatus.SuccessfulTTap) == ConnectionStatus.SuccessfulTTap)
            {
                linkConnectionShape.AddNewTTapConnection(connectionShape.ConnectionSource, connectionShape.ConnectionDestination);
            }
            else if ((connectionStatus & ConnectionStatus.SuccessfulLinkMerge) == ConnectionStatus.SuccessfulLinkMerge ||
                     ReLoadAllConnectionRequired(linkConnectionShape, connectionStatus))
            {
                linkConnectionShape.ReLoadAllConnection();
            }
            else
            {
                linkConnectionShape.AddConnection(connectionShape.ConnectionSource, connectionShape.ConnectionDestination);
            }

            // Runs on every canvas visited, after the link shape has been updated.
            LoadPowerSupplyOutputConnections(canvas, connectionShape, ttapConnection);
        }
    }

    private static void LoadPowerSupplyOutputConnections(DrawingCanvas canvas, ConnectionShape connectionShape, IConnection ownerConnection)
    {
        // Destination links are gathered first, then source links. The owner connection is
        // excluded, existing shapes are left untouched, and only newly created shapes are fully
        // loaded.
        var linkConnections = new List<IConnection>();
        var sourceGraphicalDomainObject = connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;
        var destinationGraphicalDomainObject = connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject;
        if (destinationGraphicalDomainObject is not null)
        {
            linkConnections.AddRange(destinationGraphicalDomainObject.ConnectionInfo.GetAllShadePowerSupplyOutputOnLink());
        }

        if (sourceGraphicalDomainObject is not null)
        {
            linkConnections.AddRange(sourceGraphicalDomainObject.ConnectionInfo.GetAllShadePowerSupplyOutputOnLink());
        }

        foreach (var linkConnection in linkConnections.Where(c => !c.Equals(ownerConnection)))
        {
            var linkConnectionShape = canvas.GetLinkConnectionShapeFor(linkConnection);
            if (linkConnectionShape is null)
            {
                linkConnectionShape = DrawingShapeCreator.CreateLinkConnectionShape(linkConnection);
                canvas.AddShape(linkConnectionShape);
                linkConnectionShape.ReLoadAllConnection();
            }
        }
    }

    private static bool ReLoadAllConnectionRequired(LinkConnectionShapeBase linkConnectionShape, ConnectionStatus connectionStatus)
    {
        // Links that need no TTap never need a reload. A link that needs a TTap and is drawn on
        // two canvases needs one. On at most one canvas, a reload is needed only if some child
        // tlink node is a device.
        var link = linkConnectionShape.Connection.GetLinkFromConnection();
        if (link.RequiresTTapLink)
        {
            if (FloorPlanRenderer.Instance.GetAllCanvasThatContainShapeFor(link).Count <= 1)
            {
                return link.TLink.GetChildTLinkNodes().Any(tlinknode => tlinknode.TLinkNodeType == TLinkNodeType.Device);
            }

            return true;
        }

        return false;
    }

    private static void HandlePowerSupplyOutputLinkConnection(DrawingCanvas canvas, ConnectionShape connectionShape)
    {
        var ownerConnection = connectionShape.GetOwnerConnection();
        // Acts only for power-supply output owners. It makes sure a shape exists for the link
        // behind the output, but loads no connections into it.
        if (ownerConnection is PowerSupplyOutput)
        {
            var link = ownerConnection.GetLinkFromConnection();
            if (link is not null)
            {
                var linkConnectionShape = canvas.GetLinkConnectionShapeFor(link);
                if (linkConnectionShape is null)
                {
                    linkConnectionShape = DrawingShapeCreator.CreateLinkConnectionShape(link);
                    canvas.AddShape(linkConnectionShape);
                }
            }
        }
    }
    /// <summary>
    /// Generic method to show error message and also get the error location
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <param name="drawingCanvas"></param>
    /// <param name="errorMessageLocation"></param>
    /// <param name="errorMessages"></param>
    private static void ShowErrorMessage(ConnectionShape connectionShape, DrawingCanvas drawingCanvas, EndPointType errorMessageLocation, IDictionary<Enum, string> errorMessages)
    {
        // An empty generated text is replaced by the generic failure message.
        string errorMessage = FloorPlanUtilities.GenerateErrorMessage(errorMessages);

        if (string.IsNullOrEmpty(errorMessage))
        {
            errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedToMakeConnection);
        }

        ShowErrorMessage(connectionShape, drawingCanvas, errorMessageLocation, errorMessage);
    }

    private static void ShowErrorMessage(ConnectionShape connectionShape, DrawingCanvas drawingCanvas, EndPointType errorMessageLocation, string errorMessage)
    {
        // In test mode the offset stays (0, 0). Otherwise the popup is anchored at the bottom-left
        // corner of the chosen endpoint's bounds, translated into main-window coordinates.
        var tooltipOffset = new Point(0, 0);
        if (!UtilityFunctions.IsInTestMode)
        {
            RectangleData rect = errorMessageLocation == EndPointType.Source ? connectionShape.ConnectionSource.GetBounds() : connectionShape.ConnectionDestination.GetBounds();
            tooltipOffset = drawingCanvas.TranslatePoint(new Point(rect.Left, rect.Bottom), Application.Current.MainWindow);
        }

        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), errorMessage, tooltipOffset);
    }

    private static Rect GetPlacementBounds(IDrawableShape drawableShape, DrawingCanvas canvas)
    {
        // The centroid is compared with the main window's area. For a window sized 800 by 600, a
        // centroid at (900, 100) lies outside, so a 10 by 10 rectangle around the mouse is used;
        // at (200, 150) the mouse would give Rect(195, 145, 10, 10).
        var centroidPoint = canvas.TranslatePoint(drawableShape.GetCentroid(), Application.Current.MainWindow);
        var conditionOffset = new Rect(0, 0, Application.Current.MainWindow.ActualWidth, Application.Current.MainWindow.ActualHeight);

        // Shade fixtures always use the mouse-based rectangle, even when their centroid is on
        // screen.
        if (conditionOffset.X <= centroidPoint.X
            && centroidPoint.X <= conditionOffset.Width
            && conditionOffset.Y <= centroidPoint.Y
            && centroidPoint.Y <= conditionOffset.Height
            && !((IGraphicalDomainObject)drawableShape.ParentGraphicalItem).IsShadeFixture())
        {
            var bounds = drawableShape.GetBounds();
            return new Rect(bounds.Left, bounds.Top, bounds.Right - bounds.Left, bounds.Bottom - bounds.Top);
        }

        var mousePos = canvas.GetTranslatedMousePosition();
        return new Rect(mousePos.X - 5, mousePos.Y - 5, 10, 10);
    }

    private static IConnectable GetConnectedConnectable(IEnumerable<IConnectable> connectables)
    {
        // The connectable whose device has the lowest link order wins. For orders 3, none and 1,
        // the one with 1 is chosen. When no device has an order, the first connectable is
        // returned, or null for an empty sequence.
        int order = -1;
        IConnectable connectedConnectable = null;

        foreach (IConnectable connectable in connectables)
        {
            var device = connectable.GetDeviceFromConnectable();
            if (device is not null)
            {
                var deviceOrder = device.GetLinkOrder();
                if (deviceOrder != null)
                {
                    if (order == -1 || order > deviceOrder)
                    {
                        order = (int)deviceOrder;
                        connectedConnectable = connectable;
                    }
                }
            }
        }
        return connectedConnectable ?? connectables.FirstOrDefault();
    }

    private static void SplitLinkOrUnAssignDevices(Link linkConnection, IConnectable destinationConnectable, bool tryReverseSource, IEnumerable<IConnectable> destinationEndDevices)
    {
        // The device behind the chosen connectable drives every decision below.
        var device = destinationConnectable.GetDeviceFromConnectable();

        // The splitting path runs only for links that need a TTap and whose type supports
        // splitting. All other links take the per-device disconnect loop in the else branch.
        bool isLinkSplittingRequired = linkConnection.RequiresTTapLink && linkConnection.LinkInfo.LinkType.IsLinkSplittingSupported();

        if (isLinkSplittingRequired)
        {
            bool isSplit = false;

            TLinkNode visibleTLinkNode = device.GetVisibleTLinkNodeForDevice();
            TLink parentTLink = (TLink)visibleTLinkNode.BelridorParent;
            // Under a power-supply TLink whose output feeds a shade, devices are ranked by
            // descending link order. For orders 1, 2 and 3, deleting at the order-3 device
            // disconnects only that device; deleting at order 2 passes all three devices to
            // UnassignFromPowerSupplyOutput.
            if (parentTLink is PowerSupplyTLink powerSupplyTLink)
            {
                var powerSupplyOutput = powerSupplyTLink.PowerSupplyOutput;
                if (powerSupplyOutput is not null)
                {
                    var shade = powerSupplyOutput.ObservableAssignedPowerDrawnDevices.Any(device => device.IsShadeEnclosureDevice());
                    if (shade)
                    {
                        var devices = powerSupplyOutput.ObservableAssignedPowerDrawnDevices.OrderByDescending(device => device.GetLinkOrder());
                        if (devices.First() == device)
                        {
                            linkConnection.Disconnect(destinationConnectable);
                        }
                        else
                        {
                            Singleton<ConnectionStrategyUtility>.Instance.UnassignFromPowerSupplyOutput(devices, powerSupplyOutput);
                        }
                        isSplit = true;
                    }
                }
            }

            if (!isSplit)
            {
                // This step is skipped when the visible node is the parent of a power-supply TLink
                // that has child TLinks holding non-shade nodes.
                if (!visibleTLinkNode.IsParentOfPowerSupplyTLink() || !visibleTLinkNode.ObservableChildTLinks.Any(childTLink => childTLink.ChildTLinkNodesWithoutShades.Count > 0))
                {
                    // For an owner-less link where the device's node sits directly on the link's
                    // TLink, the parent node is the processor node or a DIN-rail node.
                    if (parentTLink == linkConnection.TLink && linkConnection.LinkInfo.LinkType.IsOwnerLess())
                    {
                        var parentTLinkNode = linkConnection.TLink.ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.Processor || node.IsDinRailTlinkNode);
                        int? deviceOrder = device.GetLinkOrder();
                        // A link order of 1 means the device comes right after the parent, so the
                        // parent device's connectable on this link is disconnected instead. A null
                        // order makes this comparison false.
                        if (0 == deviceOrder - 1)
                        {
                            if (!parentTLinkNode.IsParentOfPowerSupplyTLink() || !parentTLinkNode.ObservableChildTLinks.Any(childTLink => childTLink.ChildTLinkNodesWithoutShades.Count > 0))
                            {
                                DomainDeviceBase parentDevice = parentTLinkNode.GetAssociatedDevice();
                                linkConnection.Disconnect(((IConnectableOwner)parentDevice).GetConnectables().First(connectable => connectable.ConnectedTo().FirstOrDefault() == linkConnection));
                                isSplit = true;
                            }
                        }
                        else if (0 == device.GetLinkOrder())
                        {
                            linkConnection.Disconnect(destinationConnectable);
                            isSplit = true;
                        }
                        else if (parentTLinkNode.IsDinRailTlinkNode)
                        {
                            var parent = parentTLinkNode.GetAssociatedDevice().BelridorParent;
                            if (linkConnection.TLink.ObservableChildTLinkNodes.FirstOrDefault(node => node.GetAssociatedDevice() is not null && node.GetAssociatedDevice().BelridorParent != parent).GetAssociatedDevice() == device)
                            {
                                linkConnection.Disconnect(((IConnectableOwner)parentTLinkNode.GetAssociatedDevice()).GetConnectables().First(connectable => connectable.ConnectedTo().FirstOrDefault() == linkConnection));
                                isSplit = true;
                            }
                        }
                    }

                    if (!isSplit)
                    {
                        // When the device is the last non-shade node, or shares a parent with a
                        // last DIN-rail node, only the device is disconnected, because nothing
                        // follows it to split off.
                        var lastChildTLinkNode = parentTLink.ChildTLinkNodesWithoutShades.Last();
                        if (lastChildTLinkNode.GetAssociatedDevice() == device
                            || (lastChildTLinkNode.IsDinRailTlinkNode && lastChildTLinkNode.GetAssociatedDevice().BelridorParent == device.BelridorParent))
                        {
                            linkConnection.Disconnect(destinationConnectable);
                            isSplit = true;
                        }
                    }
                }
            }

            // For LinkType.MyRoomPrime devices where IsDeviceInWerehoueseArea is false, the
            // descendants are unassigned first. If that does not apply, the roles are swapped and
            // the ancestors are unassigned.
            if (!isSplit && linkConnection.LinkInfo.LinkType == LinkType.MyRoomPrime && !device.IsDeviceInWerehoueseArea())
            {
                var ancestorDevices = linkConnection.GetAncestorDevicesOnLink(device).OfType<DomainDeviceBase>();
                var descendentDevices = linkConnection.GetDescendantDevicesOnLink(device, true).OfType<DomainDeviceBase>();

                isSplit = UnassignDevicesWithNonMQSESideOnMyRoomPrimeLink(linkConnection, ancestorDevices, descendentDevices);
                if (!isSplit)
                {
                    isSplit = UnassignDevicesWithNonMQSESideOnMyRoomPrimeLink(linkConnection, descendentDevices, ancestorDevices);
                }
            }

            if (!isSplit)
            {
                // When no rule above applied, CommonActionHandler performs the general split at
                // this device.
                CommonActionHandler.TrySplitLink(linkConnection, device, true, tryReverseSource, true);
            }
        }
        else
        {
            IEnumerable<ProjectDomainObjectBase> objects = null;
            // Wireless links detach only the device's descendants that are also end devices on the
            // deleted side, plus the SmartLampBase objects beneath those end devices. Wired links
            // detach all descendants found with the extra flag set.
            if (linkConnection.LinkInfo.LinkType.IsWirelessLinkConnection())
            {
                objects = linkConnection.GetDescendantDevicesOnLink(device)
                      .OfType<ProjectDomainObjectBase>().Intersect(destinationEndDevices.Select(connectable => connectable.GetDeviceFromConnectable()).OfType<ProjectDomainObjectBase>())
                      .Union(destinationEndDevices.Select(connectable => connectable.GetUnderneathDomainObject<SmartLampBase>()));
            }
            else
            {
                objects = linkConnection.GetDescendantDevicesOnLink(device, true).OfType<ProjectDomainObjectBase>();
            }

            foreach (IConnectableOwner connectableOwner in objects.OfType<IConnectableOwner>())
            {
                // Enclosure devices that share the link processor's parent are kept. Wired shade
                // enclosures are also kept when the link needs no TTap.
                if (connectableOwner is EnclosureDevice enclosureDevice
                 && (enclosureDevice.BelridorParent == (linkConnection.GetOwnerLinkNode().ConnectableOwner as Processor)?.BelridorParent || enclosureDevice.IsShadeEnclosureDevice() && !enclosureDevice.IsWirelessShadeDevice() && !linkConnection.RequiresTTapLink))
                {
                    continue;
                }
                // Only the first connectable attached to this link is disconnected; owners with
                // none are left alone.
                IConnectable connectable = connectableOwner.GetConnectables().FirstOrDefault(c => c.ConnectedTo().Contains(linkConnection));
                if (connectable != null)
                {
                    linkConnection.Disconnect(connectable);
                }
            }
        }
    }

    /// <summary>
    /// This method will unassign all devices on the link from a non MesquiteS-ES device
    /// </summary>
    /// <param name="linkConnection"></param>
    /// <param name="ancestorDevices"></param>
    /// <param name="descendentDevices"></param>
    private static bool UnassignDevicesWithNonMQSESideOnMyRoomPrimeLink(Link linkConnection, IEnumerable<DomainDeviceBase> ancestorDevices, IEnumerable<DomainDeviceBase> descendentDevices)
    {
        // Unassigns every device in the second list, and returns true, only when that list is not
        // empty and some device in the first list has the enclosure type compared here. The caller
        // tries both orders of the two lists.
        if (descendentDevices.Any() &&
            ancestorDevices.Any(device => device.ModelInfo.EnclosureDeviceInfo is not null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.MesquiteS_ES))
        {
            foreach (var descendentDevice in descendentDevices)
            {
                linkConnection.UnassignFromLink(descendentDevice);
            }

            return true;
        }

        return false;
    }

    private static void OnDeleteInternal(ConnectionShape connectionShape, IConnection connection, bool tryReverseSource)
    {
        // For a shade power-supply output, only the first shade device on the output is unassigned
        // and nothing else happens; First throws if the output feeds no shade.
        if (connection.ConnectionTypes.Any(connType => connType == OutputConnection.ShadePowerSupplyOutput))
        {
            IConnectable shadeConnectable = ((PowerSupplyOutput)connection).ObservableAssignedPowerDrawnDevices.First(device => device.IsShadeEnclosureDevice()) as IConnectable;
            Singleton<ConnectionStrategyUtility>.Instance.UnassignConnetable(shadeConnectable, connection);
            return;
        }

        IEnumerable<IConnectable> sourceConnectables = connectionShape.ConnectionSource.ParentGraphicalItem.GetConnectedConnectables(connection);
        IEnumerable<IConnectable> destinationConnectables = connectionShape.ConnectionDestination.ParentGraphicalItem.GetConnectedConnectables(connection);

        IConnectable destinationConnectable = null;
        Link link = connection.GetLinkFromConnection();
        // For link types that can be drawn on the canvas, CommonActionHandler picks the
        // connectable. Otherwise the lowest link order on the source side wins, with the
        // destination side used only when the source side gives nothing.
        if (link is not null && link.LinkInfo.LinkType.IsCanvasConnectionSupported())
        {
            destinationConnectable = CommonActionHandler.GetConnectableIfLinkConnection(sourceConnectables, destinationConnectables, connection);
        }
        else
        {
            destinationConnectable = GetConnectedConnectable(sourceConnectables);

            if (null == destinationConnectable)
            {
                destinationConnectable = GetConnectedConnectable(destinationConnectables);
            }
        }

        if (null != destinationConnectable)
        {
            if (link is not null && link.LinkInfo.LinkType.IsCanvasConnectionSupported())
            {
                // The end devices passed along are those of whichever side the chosen connectable
                // came from.
                SplitLinkOrUnAssignDevices(link, destinationConnectable, tryReverseSource, destinationConnectables.Contains(destinationConnectable) ?
                                           destinationConnectables : sourceConnectables);
            }
            else
            {
                // Non-link connections simply detach the chosen connectable.
                connection.Disconnect(destinationConnectable);
            }
        }
    }

    private static void MoveToLayer(IDrawableShape shape, DrawingCanvas canvas, LayerType? layerType = null, bool isPermanentMovement = false)
    {
        var graphicalObject = shape.ParentGraphicalItem;
        // The composite shape of the parent item is moved when the canvas has one; otherwise the
        // shape itself is moved.
        var compositeShape = canvas.GetCompositeShape(graphicalObject);
        compositeShape = compositeShape ?? shape;
        canvas.MoveToLayer(compositeShape, layerType, isPermanentMovement);
    }

    /// <summary>
    /// Used to fetch the Important has PoE and not being assigned/connected to a PoESwitch or a Enclosure already which has a PoESwitch in it as a / another module
    /// </summary>
    /// <param name="connectionShape"></param>
    /// <returns></returns>
    private static string GetOccupiedDeviceName(ConnectionShape connectionShape)
    {
        // Stays empty unless both ends have a domain object, both support PoE, and at least one
        // has a PoE switch. The source's occupied name is preferred over the destination's.
        string toDisplayInErroMessage = string.Empty;
        ProjectDomainObjectBase sourceAssociatedDevice = (connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject();
        ProjectDomainObjectBase destinationAssociatedDevice = (connectionShape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject).GetAssociatedDomainObject();

        if (sourceAssociatedDevice is not null
            && destinationAssociatedDevice is not null
            && sourceAssociatedDevice.IsPowerOverEthernetSupported
            && destinationAssociatedDevice.IsPowerOverEthernetSupported)
        {
            if (sourceAssociatedDevice.HasPoESwitch || destinationAssociatedDevice.HasPoESwitch)
            {
                string sourceOccupiedDeviceName = GetOccupiedDeviceName(sourceAssociatedDevice);
                if (!string.IsNullOrEmpty(sourceOccupiedDeviceName))
                {
                    toDisplayInErroMessage = sourceOccupiedDeviceName;
                }
                else
                {
                    string destinationOccupiedDeviceName = GetOccupiedDeviceName(destinationAssociatedDevice);
                    if (!string.IsNullOrEmpty(destinationOccupiedDeviceName))
                    {
                        toDisplayInErroMessage = destinationOccupiedDeviceName;
                    }
                }
            }
        }

        return toDisplayInErroMessage;
    }

    /// <summary>
    /// PoE switch only has outputs PoEPorts which can only support 1 PoE connection
    /// Connecting two PoESwitch that uses two PoE ports will fail
    /// Connecting a PoE Output Connection that uses two PoE Ports (Or even one) would fail 
    /// EXCEPTION: source Device is PoE switch and destination Device is PoE Output Connection and 
    /// some of the PoE Ports of PoE port on PoE Switch has same conncetable assigned for them
    /// Exception : PoE outputs are cloned to an Enclosure if the Enclosure is being Connected to PoE Switch
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    private static string GetOccupiedDeviceName(ProjectDomainObjectBase device)
    {
        // A PoE device without a switch is named once it is connected on Ethernet. A non-enclosure
        // device that has a switch always gives an empty string.
        string toDisplayInErroMessage = string.Empty;
        if (device is not null)
        {
            if (device.IsPowerOverEthernetSupported)
            {
                if (!device.HasPoESwitch && device.IsConnectedOnEthernetConnection)
                {
                    toDisplayInErroMessage = device.Name;
                }
                else if (device.HasPoESwitch)
                {
                    // An enclosure with a switch is named when it has an incoming Ethernet
                    // connection, or when no free port remains. For example, two switches with
                    // four ports, all assigned, leave FirstOrDefault null, so the name is
                    // returned.
                    if (device is Enclosure enclosure)
                    {
                        if (enclosure.HasIncomingEthernetConnection)
                        {
                            toDisplayInErroMessage = enclosure.Name;
                        }
                        else if (enclosure.ObservablePoESwitches.SelectMany(poESwitch => poESwitch.GetPoEPorts()).FirstOrDefault(port => port.AssignedPoEPortConnectable == null) == null)
                        {
                            toDisplayInErroMessage = enclosure.Name;
                        }
                    }
                }
            }
        }
        return toDisplayInErroMessage;
    }
}
