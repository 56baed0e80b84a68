/*
 * Turns a drawn connection shape into one or more domain connections between the two devices it
 * joins. Connect first reverses the pair for a few device pairings, then gets the connection
 * options for the pair. It stops early on a blocking error, or when the user must first pick among
 * several options. The pick is read from the shared ConnectionData singleton: if there is one,
 * only the chosen connection type is tried; otherwise the first option of each overlay is tried
 * against every canvas-connectable terminal. Successful connections go on the shape, and failures
 * are collected in the result's error dictionary keyed by error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Implements IConnectionCreator for device pairs that can have several possible connection
    /// types; it holds no state of its own, and all shared state lives in the ConnectionData
    /// singleton.
    /// </summary>
    public class MultipleConnectionCreator : IConnectionCreator
    {
        /// <summary>
        /// Status starts as None and collects the flags of every strategy attempt, then becomes
        /// Failed if no attempt made a connection; InUserInput means nothing was connected because
        /// an option has to be chosen first.
        /// </summary>
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            var actionResult = new ConnectionActionResult
            {
                Status = ConnectionStatus.None,
                Errormessage = new Dictionary<Enum, string>(),
                ConnectionTypes = new List<ConnectionType>(),
                Connections = new List<Belridor.Gulliver.DomainObjects.IConnection>()
            };
            // Records every connection type tried in the fallback loop, whether it succeeded or
            // failed; it replaces the result's ConnectionTypes only on success.
            IList<ConnectionType> connectionTypes = new List<ConnectionType>();

            try
            {
                IGraphicalDomainObject sourceGraphicalDO = (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem;
                IGraphicalDomainObject destinationGraphicalDO = (IGraphicalDomainObject)connectionShape.ConnectionDestination.ParentGraphicalItem;

                IList<ConnectionOptionsOverlayData> overlayData;
                // Reverses the pair when a fixture is drawn to an LV or QS DIN-rail panel, when
                // such a panel is drawn to an LTE modem, or when an emergency lighting interface
                // is drawn to a QP2 with DBIs; only the local variables swap, and the shape keeps
                // its own source and destination.
                if ((destinationGraphicalDO.IsLVOrQSDinRailPanel() && connectionShape.ConnectionSource.ParentGraphicalItem.GraphicalItemType.IsFixture()) ||
                    (sourceGraphicalDO.IsLVOrQSDinRailPanel() && connectionShape.ConnectionDestination.ParentGraphicalItem.IsLTEModem()) ||
                       (sourceGraphicalDO.IsEmergencyLightingInterface() && destinationGraphicalDO.IsQP2WithDBIs()))
                {
                    //change connection order, if destination is LV and source is Fixture
                    sourceGraphicalDO = destinationGraphicalDO;
                    // Read again from the shape because sourceGraphicalDO was overwritten on the
                    // line above.
                    destinationGraphicalDO = (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem;
                }

                overlayData = Belridor.Gulliver.FloorPlan.Drawing.MultipleConnectionOptionsOverlayData.GetConnectionOverlayData(sourceGraphicalDO, destinationGraphicalDO);
                // Picks the first overlay that reports any error other than
                // DeviceAlreadyConnected; an overlay whose only errors are DeviceAlreadyConnected
                // does not block.
                ConnectionOptionsOverlayData connectionOverlayData = overlayData.FirstOrDefault(conn => conn.ConnectionResult != null && conn.ConnectionResult.Any(connError => connError.ConnectionErrorCode != ConnectionErrorCode.DeviceAlreadyConnected));

                if (connectionOverlayData != null && connectionOverlayData.ConnectionResult.Any())
                {
                    actionResult.Status = ConnectionStatus.Failed;
                    // Only the first error of that overlay is reported, even when it is a
                    // DeviceAlreadyConnected entry listed before the error that caused the block.
                    actionResult.Errormessage[connectionOverlayData.ConnectionResult.First().ConnectionErrorCode] = BelridorEnum.GetValueString(connectionOverlayData.ConnectionResult.First().ConnectionErrorCode);
                    return actionResult;
                }

                //if user input is not there and there are more than 1 options
                if (overlayData.Any() && overlayData.Any(connOverlayData => connOverlayData.Connections.Count > 1 && IsPopUpOptionRequired(connOverlayData))
                   && Singleton<ConnectionData>.Instance.SelectedConnection == null)
                {
                    // Publishes the options for the pop-up only when no connection shape is
                    // waiting for user input; otherwise the stored options are left as they are.
                    if (Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.InUserInput) == 0)
                    {
                        Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData = overlayData;
                    }
                    actionResult.Status = ConnectionStatus.InUserInput;
                    return actionResult;
                }

                // Both use as, so each is null when the associated domain object lacks the
                // interface; the destination supplies terminals and the source owns the
                // connection.
                var connectionDestination = destinationGraphicalDO.GetAssociatedDomainObject() as IConnectableOwner;
                var connectionSource = sourceGraphicalDO.GetAssociatedDomainObject() as IConnectionOwner;

                //if user input available, use it
                if (Singleton<ConnectionData>.Instance.SelectedConnection != null && overlayData.Any(overlay => overlay.Connections.Count > 1))
                {
                    var selectedConn = Singleton<ConnectionData>.Instance.SelectedConnection;
                    // Only the first connection type of the chosen option is used, and the
                    // strategy is picked with that unmapped type.
                    var connectionType = selectedConn.ConnectionTypes.FirstOrDefault();
                    var strategy = Singleton<ConnectionStrategyFactory>.Instance.GetDirectConnectionStrategy(connectionType, connectionSource, connectionDestination);
                    var connectables = new List<IConnectable>();

                    //For Emergency Lighting Interface controlling Emergency lighting fixture
                    if (destinationGraphicalDO.IsEmergencyLightingInterface())
                    {
                        // For an emergency lighting interface a chosen QS type becomes PowerPanel,
                        // and at most one matching terminal is used; the strategy from above is
                        // still the one chosen for QS.
                        connectionType = (connectionType == LinkConnection.QS ? LinkConnection.PowerPanel : connectionType);
                        IConnectable targetConnectable = connectionDestination.GetConnectables().FirstOrDefault(conn => conn.CanConnectOnCanvas && conn.ConnectionTypes.Contains(connectionType));
                        if (targetConnectable != null)
                        {
                            connectables.Add(targetConnectable);
                        }
                    }
                    else
                    {
                        // Every canvas-connectable terminal that supports the type is tried, so
                        // one gesture can create several connections.
                        connectables.AddRange(connectionDestination.GetConnectables().Where(conn => conn.CanConnectOnCanvas && conn.ConnectionTypes.Contains(connectionType)));
                    }

                    foreach (var connectable in connectables)
                    {
                        var result = strategy.Connect(connectionSource, connectionDestination, connectable, connectionType);
                        // Flags from every attempt are OR-ed together, so the final
                        // IsConnectionMade check sees the combined status of all terminals.
                        actionResult.Status |= result.Status;
                        if (!result.Status.IsConnectionMade())
                        {
                            // A later failure with the same error code overwrites the earlier
                            // message.
                            actionResult.Errormessage[result.ConnectionErrorCode] = result.ErrorMessage;
                        }
                        else
                        {
                            actionResult.Connections.Add(result.Connection);
                            DirectConnectionStrategyBase.SetClosestShapeAsDefault(connectionShape);
                            if (connectionType == ConnectionType.PowerOverEthernet)
                            {
                                // Power over Ethernet stops after its first successful terminal;
                                // other types go on to the remaining terminals.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    //otherwise, try the first option of each overlay
                    foreach (ConnectionOptionsOverlayData connOverlayData in overlayData)
                    {
                        // Stores each overlay's first option as SelectedConnection in turn, so the
                        // shared selection is left on the last option tried.
                        var connection = connOverlayData.Connections.FirstOrDefault();
                        Singleton<ConnectionData>.Instance.SelectedConnection = connection;

                        var connectionType = connection.ConnectionTypes.FirstOrDefault();
                        var strategy = Singleton<ConnectionStrategyFactory>.Instance.GetDirectConnectionStrategy(connectionType, connectionSource, connectionDestination);

                        // Unlike the user-choice path, every connection type of every terminal is
                        // tried, not just the option's type; the first success ends the type loop,
                        // then the terminal and overlay loops.
                        foreach (var connectable in connectionDestination.GetConnectables().Where(conn => conn.CanConnectOnCanvas))
                        {
                            foreach (var targetConnectionType in connectable.ConnectionTypes)
                            {
                                var result = strategy.Connect(connectionSource, connectionDestination, connectable, targetConnectionType);
                                actionResult.Status |= result.Status;
                                if (result.Status.IsConnectionMade())
                                {
                                    actionResult.Connections.Add(result.Connection);
                                    connectionTypes.Add(targetConnectionType);
                                    break;
                                }
                                else
                                {
                                    // Because the flags accumulate, once any attempt has reported
                                    // AlreadyAssigned, every later failure is filed under
                                    // AssociatedDeviceAlreadyConnected instead of its own code.
                                    if ((actionResult.Status & ConnectionStatus.AlreadyAssigned) == ConnectionStatus.AlreadyAssigned)
                                    {
                                        actionResult.Errormessage[ConnectionErrorCode.AssociatedDeviceAlreadyConnected] = BelridorEnum.GetValueString(ConnectionErrorCode.AssociatedDeviceAlreadyConnected);
                                    }
                                    else
                                    {
                                        actionResult.Errormessage[result.ConnectionErrorCode] = result.ErrorMessage;
                                    }
                                    connectionTypes.Add(targetConnectionType);
                                }
                            }

                            if (actionResult.Status.IsConnectionMade())
                            {
                                break;
                            }
                        }

                        if (actionResult.Status.IsConnectionMade())
                        {
                            break;
                        }
                    }
                }

                // Only the first created connection is attached to the shape, even when several
                // terminals connected.
                if (actionResult.Status.IsConnectionMade())
                {
                    connectionShape.AddConnection(actionResult.Connections.FirstOrDefault());
                    // The user-choice path never adds to connectionTypes, so ConnectionTypes is an
                    // empty list after a success there.
                    actionResult.ConnectionTypes = connectionTypes;
                }
                else
                {
                    // Replaces the combined flags with Failed and keeps the per-attempt messages,
                    // adding ConnectionNotPossible; this also covers the case where there are no
                    // overlays or no terminals and Status is still None.
                    actionResult.Status = ConnectionStatus.Failed;
                    actionResult.Errormessage[ConnectionErrorCode.ConnectionNotPossible] = BelridorEnum.GetValueString(ConnectionErrorCode.ConnectionNotPossible);
                }
            }
            catch (PreValidationException exception)
            {
                actionResult.Status = ConnectionStatus.Failed;
                // A pre-validation failure from any step is reported under its own business-rule
                // code; other exceptions propagate to the caller.
                actionResult.Errormessage[exception.BusinessRulesErrorCodeEnum] = exception.Message;
            }

            return actionResult;
        }

        /// <summary>
        /// True unless the owner is a Processor or the option is an input connection other than
        /// Emergency; for example, an Emergency input on a non-processor needs the pop-up, while
        /// any other input connection never does.
        /// </summary>
        private bool IsPopUpOptionRequired(ConnectionOptionsOverlayData overlayData)
        {
            return !(overlayData.ConnectionOwner is Processor) &&            
            (!(overlayData.ConnectionType?.FirstOrDefault() is InputConnection) || overlayData.ConnectionType?.FirstOrDefault() == InputConnection.Emergency);
        }
    }
}
