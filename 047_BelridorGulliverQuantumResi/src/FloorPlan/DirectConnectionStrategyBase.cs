/*
 * Decides and performs a direct connection from a connection owner to a connectable on the floor
 * plan. Connect fetches the owner's candidate connections, filters them through
 * GetUpdatedConnectionResult and returns early for a PoE port that is already fed or a connectable
 * that is already full. It then picks a connection itself or fills the shared ConnectionData
 * overlay so the user can choose. MakeActualConnection tries the chosen connection, falls back to
 * other candidates with room, and throws a validation failure, which Connect turns into a failed
 * result. The steps share the Singleton<ConnectionData> state: the selected connection, the drawn
 * shape count and the overlay data.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// Base strategy whose virtual members (candidate filtering, first-pick rules, compatibility, the
/// actual connect) let subclasses change how a connection is chosen and made.
/// </summary>
public class DirectConnectionStrategyBase
{
    /// <summary>
    /// Status is a flag set: a successful connection with a warning returns Successful combined
    /// with ShowWarning. Only InUserInput, Failed, Successful, or None from an early return are
    /// produced here.
    /// </summary>
    public virtual ConnectionStrategyResult Connect(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner, IConnectable connectable, ConnectionType connectionType)
    {
        ConnectionStatus status = ConnectionStatus.None;
        Enum connectionErrorCode = null;
        string errorMessage = string.Empty;

        IConnection connection = null;

        ConnectionResult result = connectionOwner.GetConnections(connectionType);
        // Filtering runs after the fetch. If it removes every candidate from a NoError result, the
        // code becomes Fail, so the connect steps below are skipped.
        result = GetUpdatedConnectionResult(result, connectionType);
        // A failure is recorded but not returned at once: the building-network and
        // already-assigned checks below still run, and their early returns take precedence.
        if (result.ConnectionErrorCode != ConnectionErrorCode.NoError)
        {
            status = ConnectionStatus.Failed;
            connectionErrorCode = result.ConnectionErrorCode;
            errorMessage = BelridorEnum.GetValueString(result.ConnectionErrorCode, null);
        }

        // On the building network, IsAlreadyConnected is never consulted. Only a PoE port that
        // already has an incoming connection ends the call early.
        if (connectionOwner.IsDeviceConnectedToBuildingNetwork())
        {
            PoEPort connectablePoEPort = connectable as PoEPort;
            if (connectablePoEPort != null && connectablePoEPort.HasIncomingConnection)
            {
                // The request is quietly dropped: None status, NoError code, and no connection.
                return CreateStrategyResult(ConnectionStatus.None, ConnectionErrorCode.NoError, null, connection);
            }
        }
        else if (result.ConnectionErrorCode != ConnectionErrorCode.SameController && IsAlreadyConnected(connectable, connectionType))
        {
            // Already assigned
            status = ConnectionStatus.AlreadyAssigned;
            // Reached only off the building network and when the code is not SameController. A
            // same-controller result therefore skips this check even for a full connectable.
            return CreateStrategyResult(status, ConnectionErrorCode.AlreadyAssigned, BelridorEnum.GetValueString(ConnectionErrorCode.AlreadyAssigned, null), connection);

        }
            

        // Everything below runs only when candidate fetching and filtering succeeded.
        if (status != ConnectionStatus.Failed)
        {
            if (result.Connections.Any())
            {
                // Example: two distinct Load outputs make the pop-up path apply. A single distinct
                // candidate, or a type no pop-up rule matches, takes the first candidate that
                // still has room.
                if (result.Connections.Distinct().Count() > 1 && IsOptionPopUpRequired(connectionType, connectionOwner, connectableOwner))
                {
                    // First tries to continue round the candidates from the connection the user
                    // already selected.
                    connection = GetAvailableConnection(result.Connections);
                    if (connection == null)
                    {
                        // Without a selection the user must choose. The overlay is built only when
                        // no connection shape waits for user input, so an overlay already shown is kept.
                        if (Singleton<ConnectionData>.Instance.SelectedConnection == null)
                        {
                            if (Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.InUserInput) == 0)
                            {
                                IGraphicalDomainObject parentSourceShape = connectionOwner.GetAssignedGraphicalObject() as IGraphicalDomainObject;
                                IGraphicalDomainObject connectableOwnerAssignedGraphicalObject = null;
                                // For a DIN rail panel source, the overlay is derived from both
                                // graphical objects. Otherwise it is one overlay listing every
                                // candidate.
                                if (parentSourceShape != null && parentSourceShape.IsQSDinRailPanel())
                                {
                                    connectableOwnerAssignedGraphicalObject = ((connectableOwner as ProjectDomainObjectBase)?.DefaultAssignedGraphicalObject as IGraphicalDomainObject);
                                }

                                if (connectableOwnerAssignedGraphicalObject != null)
                                {
                                    Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData = MultipleConnectionOptionsOverlayData.GetConnectionOverlayData(parentSourceShape, connectableOwnerAssignedGraphicalObject);
                                }
                                else
                                {
                                    Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData = new List<ConnectionOptionsOverlayData>() { new ConnectionOptionsOverlayData(new List<ConnectionType> { connectionType }, connectionOwner, result.Connections.ToList()) };
                                }
                            }

                            // No connection is made in this state, and the result carries a null
                            // connection.
                            status = ConnectionStatus.InUserInput;
                        }
                        else
                        {
                            // A selection exists but none of the candidates from it onward had
                            // room. The first candidate is tried, and MakeActualConnection falls
                            // back from there.
                            connection = GetFirstConnection(result);
                        }
                    }
                }
                else
                {
                    // Null when every candidate is full. MakeActualConnection then finds an empty
                    // fallback list and returns null without throwing, which gives Failed with
                    // ErrorInDirectConnection.
                    connection = GetFirstConnectionAllowMoreConnectable(result);
                }

                // Returns without connecting, keeping the current status and NoError, when a PoE
                // port meets a processor in an enclosure whose switches cannot own connections.
                if (connection is PoEPort && DoesEnclosureContainsOnlyInputPoeSwitch(connectable))
                {
                    return CreateStrategyResult(status, ConnectionErrorCode.NoError, errorMessage, connection);
                }

                if (status != ConnectionStatus.InUserInput)
                {
                    // Keeps the pre-connection choice so that ReDrawConnectionShapes can tell
                    // whether a different link was used.
                    var sourceConnection = connection;
                    // Read from both owners before connecting. Its Data is also cast to bool in
                    // the catch block.
                    ConnectionWarningMessageResult warningMessageResult = ConnectionWarningMessageManager.Instance.GetWarningMessage(connectionOwner, connectableOwner);
                    try
                    {
                        // Can return a different connection than the one passed in, or throw
                        // PreValidationException.
                        connection = MakeActualConnection(connection, connectable, result, connectionOwner, connectableOwner);

                        if (connection == null)
                        {
                            status = ConnectionStatus.Failed;
                            connectionErrorCode = ConnectionErrorCode.ErrorInDirectConnection;
                        }
                        else
                        {
                            status = ConnectionStatus.Successful;
                            connectionErrorCode = ConnectionErrorCode.NoError;
                            if (!string.IsNullOrEmpty(warningMessageResult.ErrorMessage))
                            {
                                status |= ConnectionStatus.ShowWarning;
                                errorMessage = warningMessageResult.ErrorMessage;
                            }
                        }

                        // Only link connections trigger redrawing and the telemetry event.
                        if (((status & ConnectionStatus.Successful) == ConnectionStatus.Successful) && (connection is Link))
                        {
                            ReDrawConnectionShapes(sourceConnection as Link, connection as Link);

                            //TELNERIA-3863 - App Insight events.
                            LinkNode linkNode = connectable as LinkNode;
                            // Logs an app telemetry event when the connectable's control-station
                            // parent has IsRFOccVacDaylightPICOSensor set and the owning
                            // processor's device class passes IsJanusProcessorCommercial.
                            if (linkNode != null)
                            {
                                ControlStationDevice csDevice = linkNode.BelridorParent as ControlStationDevice;
                                if (csDevice != null && csDevice.IsRFOccVacDaylightPICOSensor)
                                {
                                    Processor processor = connection.ConnectionOwner as Processor;
                                    if (processor != null && processor.DeviceClassType.IsJanusProcessorCommercial())
                                    {
                                        DaldeVoUtilities.LogAppCenterEvent("CCA Connection With Athena Janus Processor");
                                    }
                                }
                            }
                        }
                    }
                    catch (PreValidationException validationException)
                    {
                        // A business-rule failure becomes a Failed result that carries the rule's
                        // code and message instead of the warning text.
                        status = ConnectionStatus.Failed;
                        connectionErrorCode = validationException.BusinessRulesErrorCodeEnum;
                        errorMessage = validationException.Message;
                        // When the warning data is true, the fire-alarm setting on the first
                        // emergency sensor connected to the owner is reset to null, and so is the
                        // project-wide preference.
                        if ((bool)warningMessageResult.Data)
                        {
                            GetconnectedLUTELI(connectionOwner).IsFireAlarmInterface = null;
                            Project.Fetch().IsFireAlarmInterfacePreferenceValue = null;
                        }
                    }
                }
            }
        }

        // The fall-through result. For the InUserInput path the connection is null.
        return CreateStrategyResult(status, connectionErrorCode, errorMessage, connection);
    }

    /// <summary>
    /// Wraps the allowed subset in a new ConnectionResult. Example: two candidates both rejected by
    /// IsConnectionAllowedOnCanvas with a NoError code give an empty set and Fail. A non-NoError
    /// code is kept unchanged.
    /// </summary>
    protected virtual ConnectionResult GetUpdatedConnectionResult(ConnectionResult result, ConnectionType connectionType)
    {
        ConnectionErrorCode updatedConnectionErrorCode = result.ConnectionErrorCode;
        var allowedConnections = result.Connections.Where(connection => IsConnectionAllowedOnCanvas(connection, connectionType));

        if (!allowedConnections.Any() && result.ConnectionErrorCode == ConnectionErrorCode.NoError)
        {
            updatedConnectionErrorCode = ConnectionErrorCode.Fail;
        }

        return new ConnectionResult(allowedConnections, updatedConnectionErrorCode);
    }

    /// <summary>
    /// Returns the first connected sensor whose sensor types are emergency, or null when there is
    /// none.
    /// </summary>
    static Sensor GetconnectedLUTELI(IConnectionOwner connectionOwner)
    {
        return connectionOwner.GetConnectedObjects().OfType<Sensor>()
            .FirstOrDefault(s => s.SensorInfo.SensorTypes.IsEmergency());
    }

    /// <summary>
    /// Throws on an empty set. Connect calls it only after confirming that Connections has items.
    /// </summary>
    protected virtual IConnection GetFirstConnection(ConnectionResult result)
    {
        return result.Connections.First();
    }

    /// <summary>
    /// Returns null when no candidate can take another connectable.
    /// </summary>
    protected virtual IConnection GetFirstConnectionAllowMoreConnectable(ConnectionResult result)
    {
        return result.Connections.FirstOrDefault(conn => conn.AllowMoreConnectable);
    }

    /// <summary>
    /// Non-input types always pass. An input connection is hidden once an object connected to its
    /// owner already uses it, unless it is the owner's only connection of that type. Example: of
    /// two input connections with one in use, only the free one passes.
    /// </summary>
    private bool IsConnectionAllowedOnCanvas(IConnection connection, ConnectionType connectionType)
    {
        return !(connectionType is InputConnection) || !connection.ConnectionOwner.GetConnectedObjects().Any(connectable => connectable.ConnectedTo(connectionType).Contains(connection)) || connection.ConnectionOwner.GetAllConnections(connectionType).Connections.Count() == 1;
    }

    /// <summary>
    /// Returns null when the selected connection is not among the candidates.
    /// </summary>
    protected virtual IConnection GetAvailableConnection(IEnumerable<IConnection> allConnections)
    {
        var allConnectionList = allConnections.ToList();
        int currentConnectionIndex = allConnectionList.IndexOf(Singleton<ConnectionData>.Instance.SelectedConnection);
        if (currentConnectionIndex != -1)
        {
            // Walks from the selected index and wraps with modulo. Example: with three items and
            // the selection at index 2, it checks indexes 2, 0, 1 and then 2 again.
            for (int i = currentConnectionIndex; i <= currentConnectionIndex + allConnectionList.Count; i++)
            {
                var connection = allConnectionList[i % allConnectionList.Count];
                if (connection.AllowMoreConnectable && IsCompaitableConnection(connection))
                {
                    return connection;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Tries the given connection first, then the other candidates that still have room, and stops
    /// at the first success.
    /// </summary>
    protected virtual IConnection MakeActualConnection(IConnection inputConnection, IConnectable connectable, ConnectionResult result, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
    {
        IConnection availableConnection = null;
        PreValidationException lastException = null;

        bool flag = false;
        if (inputConnection != null)
        {
            // Link owners may swap the requested connection for one compatible with the
            // connectable.
            if (connectionOwner is ILinkConnectionOwner)
            {
                inputConnection = (connectionOwner as ILinkConnectionOwner).ConvertToCompatibleConnection(inputConnection, connectable);
            }

            lastException = MakeActualConnectionInternal(inputConnection, connectable);
            // The rubber-band continuation is assigned whether or not that first attempt
            // succeeded.
            CommonActionHandler.AssignShapeForRubberBandContinuation(new List<IConnectable>() { connectable }, inputConnection);
            flag = (lastException == null);
        }

        if (!flag)
        {
            List<IConnection> allConnections;

            // When the user selected a connection, fallbacks are limited to candidates on the same
            // owner.
            if (Singleton<ConnectionData>.Instance.SelectedConnection != null)
            {
                allConnections = result.Connections.Where(conn => conn.AllowMoreConnectable && (conn.ConnectionOwner == Singleton<ConnectionData>.Instance.SelectedConnection.ConnectionOwner)).ToList();
            }
            else
            {
                allConnections = result.Connections.Where(conn => conn.AllowMoreConnectable).ToList();
            }

            for (int i = 0; i < allConnections.Count; i++)
            {
                IConnection connection = allConnections[i];
                // Skips the connection that was already tried.
                if (inputConnection != connection)
                {
                    if (connectionOwner is ILinkConnectionOwner)
                    {
                        connection = (connectionOwner as ILinkConnectionOwner).ConvertToCompatibleConnection(connection, connectable);
                    }

                    // The first success ends the loop and clears any failure recorded earlier.
                    PreValidationException exceptionCaught = MakeActualConnectionInternal(connection, connectable);
                    if (exceptionCaught == null)
                    {
                        availableConnection = connection;
                        lastException = null;
                        break;
                    }
                    else if (lastException == null)
                    {
                        // Only the first failure is kept. When the initial attempt failed, its
                        // exception is the one reported.
                        lastException = exceptionCaught;
                    }
                }
            }
        }
        else
        {
            availableConnection = inputConnection;
        }

        if (lastException != null) //TELNERIA-259 : Show error message when connecting over overloaded QED
        {
            throw lastException;
        }

        // Can be null without an exception when there was no input connection and no fallback
        // candidate.
        return availableConnection;
    }

    /// <summary>
    /// Returns the validation failure instead of throwing it; null means the connection was made.
    /// </summary>
    protected PreValidationException MakeActualConnectionInternal(IConnection inputConn, IConnectable connectable)
    {
        return Singleton<ConnectionStrategyUtility>.Instance.MakeActualConnectionInternal(inputConn, ConnectionParametersFactory.GetConnectionParameters(inputConn, connectable));
    }

    protected bool IsOptionPopUpRequired(ConnectionType connectionType, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
    {
        // PowerOverEthernet always asks. The other types ask when any one of the specific rules
        // below matches.
        return IsPopUpRequiredForLoopConnections(connectionType) || IsPopUpRequiredForZoneConenctions(connectionType, connectionOwner) || IsPopUpRequiredForLoadConenctions(connectionType) || IsPopUpRequiredForLinkConnections(connectionType, connectionOwner) || IsUserInputRequiredForQSDinRailPanel(connectionType, connectionOwner, connectableOwner) || (connectionType == ConnectionType.PowerOverEthernet);
    }

    private bool IsPopUpRequiredForLoopConnections(ConnectionType connectionType)
    {
        // True only for a link connection type that is an EcoDali link.
        return connectionType is LinkConnection && ((LinkConnection)connectionType).IsEcoDaliLink();
    }

    private bool IsPopUpRequiredForLoadConenctions(ConnectionType connectionType)
    {
        return connectionType == OutputConnection.Load || connectionType == OutputConnection.CCOLoad;
    }

    /// <summary>
    /// True only for the EcoDali and non-EcoDali zone output types.
    /// </summary>
    private bool IsPopUpRequiredForZoneConenctions(ConnectionType connectionType, IConnectionOwner connectionOwner)
    {
        var isPopUpRequired = false;
        if (connectionType == OutputConnection.EcoDaliZone || connectionType == OutputConnection.NonEcoDaliZone)
        {
            isPopUpRequired = true;
        }

        return isPopUpRequired;
    }

    /// <summary>
    /// True only for a QS link between two enclosures that both contain PoE switches, where either
    /// enclosure is a QS DIN rail panel.
    /// </summary>
    protected bool IsUserInputRequiredForQSDinRailPanel(ConnectionType connectionType, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
    {
        var isPopUpRequired = false;
        if (connectionType.IsQSLink())
        {
            var connectionOwnerEnclosure = connectionOwner as Enclosure;
            if (connectionOwnerEnclosure != null)
            {
                var connectableOwnerEnclosure = connectableOwner as Enclosure;
                if (connectableOwnerEnclosure != null && connectionOwnerEnclosure.ObservablePoESwitches.Any() && connectableOwnerEnclosure.ObservablePoESwitches.Any())
                {
                    isPopUpRequired = connectionOwnerEnclosure.IsQSDinRailPanel || connectableOwnerEnclosure.IsQSDinRailPanel;
                }
            }
        }

        return isPopUpRequired;
    }

    private bool IsPopUpRequiredForLinkConnections(ConnectionType connectionType, IConnectionOwner connectionOwner)
    {
        Enclosure inputEnclosure = connectionOwner as Enclosure;
        // True only when the owner is an enclosure of type QSPowerSupply1AmpRed, has enclosure
        // info and is connected over a QS link.
        return (inputEnclosure != null && inputEnclosure.ModelInfo.EnclosureInfo != null && inputEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSPowerSupply1AmpRed && connectionType.IsQSLink());
    }

    /// <summary>
    /// The default accepts every connection. Overrides narrow what GetAvailableConnection may
    /// return.
    /// </summary>
    protected virtual bool IsCompaitableConnection(IConnection connection)
    {
        return true;
    }

    /// <summary>
    /// True only for a processor inside an enclosure with at least one PoE switch, none of whose
    /// switch types can be a connection owner. Enclosures without switches give false.
    /// </summary>
    private bool DoesEnclosureContainsOnlyInputPoeSwitch(IConnectable connectable)
    {
        Processor processor = connectable as Processor;
        if (processor != null)
        {
            Enclosure enclosure = processor.BelridorParent as Enclosure;
            if (enclosure != null && enclosure.ObservablePoESwitches.Count > 0)
            {
                return !enclosure.ObservablePoESwitches.Any(poeSwitch => poeSwitch.SwitchType.CanBeConnectionOwner());
            }
        }
            
        return false;
    }

    /// <summary>
    /// Redraws only when a different link with a TLink was used and that link carries a QS shade
    /// power supply.
    /// </summary>
    private void ReDrawConnectionShapes(Link oldLink, Link newLink)
    {
        if (newLink.TLink != null && oldLink != newLink)
        {
            // check if a QS shade power supply is on the link
            if (newLink.DevicesOnLink.Any(device => device.IsQSShadePowerSupply))
            {
                // The source device is the associated device of the first child node (shades
                // excluded) that has one.
                var sourceDevice = newLink.TLink.ChildTLinkNodesWithoutShades
                                    .FirstOrDefault(node => node.GetAssociatedDevice() != null)
                                    .GetAssociatedDevice();

                var allConnections = DomainObjectUtilities.GetAllConnectionsFloorPlanMapping(newLink, sourceDevice);
                CommonActionHandler.ReloadAllConnections(oldLink, newLink, allConnections);
            }
        }
    }

    /// <summary>
    /// Takes the parent of whichever end supports multiple graphical objects, checking the source
    /// first. It gathers the pending shapes that touch that parent at either end and lets the
    /// renderer mark the closest one. Nothing happens when neither end qualifies.
    /// </summary>
    public static void SetClosestShapeAsDefault(ConnectionShape connectionShape, IConnectable connectable = null)
    {
        object parentSwitchLeg = null;

        if (connectionShape.ConnectionSource.UnderneathDomainObject.SupportsMultipleGraphicalObjects())
        {
            parentSwitchLeg = connectionShape.ConnectionSource.UnderneathDomainObject.BelridorParent;
        }
        else if (connectionShape.ConnectionDestination.UnderneathDomainObject.SupportsMultipleGraphicalObjects())
        {
            parentSwitchLeg = connectionShape.ConnectionDestination.UnderneathDomainObject.BelridorParent;
        }

        if (parentSwitchLeg != null)
        {
            var connections = Singleton<ConnectionData>.Instance.ConnectionShapesToProcess.Where(shape =>
                                parentSwitchLeg.Equals(shape.ConnectionSource.UnderneathDomainObject.BelridorParent) ||
                                parentSwitchLeg.Equals(shape.ConnectionDestination.UnderneathDomainObject.BelridorParent));
            FloorPlanRenderer.Instance.SetClosestShapeAsDefault(connections.ToList(), connectable);
        }
    }

    protected ConnectionStrategyResult CreateStrategyResult(ConnectionStatus connectionStatus, Enum connectionErrorCode, string errorMessage, IConnection connection)
    {
        var connectionStrategyResult = new ConnectionStrategyResult();
        connectionStrategyResult.Status = connectionStatus;
        connectionStrategyResult.ConnectionErrorCode = connectionErrorCode;
        connectionStrategyResult.ErrorMessage = errorMessage;
        connectionStrategyResult.Connection = connection;
        return connectionStrategyResult;
    }

    protected bool IsAlreadyConnected(IConnectable connectable, ConnectionType connectionType)
    {
        // For PoE, the enclosure ancestor's incoming Ethernet state decides, and the connectable's
        // own connections are not checked.
        if (connectionType == ConnectionType.PowerOverEthernet && (connectable as DomainObjectBase)?.GetAncestorObject(ObjectType.Enclosure) is Enclosure enclosurePointer)
        {
            return enclosurePointer.HasIncomingEthernetConnection;
        }

        // Counts as full only when the connectable already has a connection of this type and
        // cannot accept more.
        return connectable.ConnectedTo(connectionType).Any() && !(connectable.CanAllowMultipleConnections(connectionType));
    }
}
