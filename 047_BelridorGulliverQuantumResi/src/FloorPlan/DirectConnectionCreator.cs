/*
 * Joins the domain objects under the two ends of a drawn connection shape. It first treats the
 * source as the owner of the connection and the destination as the thing being connected, then
 * tries the roles the other way round, and for legacy panels tries again after converting the
 * panel. The private Connect walks each connectable, asks ConnectionStrategyFactory for a strategy
 * per connection type, and adds every connection made to the shape. A static map keyed by Id
 * remembers the connection already made for a panel, parent object or zone, so later connectables
 * under the same object reuse it; it lasts across calls until CleanUp empties it. Error messages
 * are gathered per error code and merged by priority.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Has no instance state; everything remembered between calls sits in the static map, so a
    /// connection recorded by one instance is visible to every other.
    /// </summary>
    public class DirectConnectionCreator : IConnectionCreator
    {
        /// <summary>
        /// This method will evaluate the connection point and connectable types to determine what connections should
        /// be made between the given shape and the pre-selected connection.
        /// </summary>
        /// <param name="connectionShape">The connection shape to connect to the pre-selected connection.</param>
        /// <returns>A ConnectionActionResult that connects the pre-selected connection and the connection shape and a description
        /// of the connection attempt results.</returns>
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            // None means no attempt has set a result yet; it decides whether the reverse result is
            // merged and is turned into Failed at the end.
            ConnectionStatus connectionResult = ConnectionStatus.None;
            IDictionary<System.Enum, string> errorMessages = new Dictionary<System.Enum, string>();
            List<ConnectionType> connectionTypes = new List<ConnectionType>();
            IList<IConnection> connections = null;

            // The local names run against the roles: the source's object is tried as the
            // connection owner first, and the destination's as the connectable owner.
            var connectableOwner = connectionShape.ConnectionSource.UnderneathDomainObject;
            var connectionOwner = connectionShape.ConnectionDestination.UnderneathDomainObject;
            // The forward attempt runs only when both objects have the needed types; otherwise
            // everything keeps its empty start and only the reverse attempt can set a result.
            if (connectableOwner is IConnectionOwner && connectionOwner is IConnectableOwner)
            {
                    ConnectionActionResult actionResult = Connect(connectionShape, (IConnectionOwner)connectableOwner, (IConnectableOwner)connectionOwner);
                    connectionResult = actionResult.Status;
                    errorMessages = actionResult.Errormessage;
                    connections = actionResult.Connections;
                    connectionTypes.AddRange(actionResult.ConnectionTypes);
            }

            // The reverse attempt is skipped when the forward one made a connection or is waiting
            // on the user in any way, so those results reach the caller unchanged. For example, a
            // forward Failed with none of these flags, where the source is an IConnectableOwner
            // and the destination an IConnectionOwner, leads to the swapped call below.
            if (!connectionResult.IsConfirmationRequired()
                && !connectionResult.IsUserInputRequired()
                && !connectionResult.IsReorderingRequired()
                && !connectionResult.IsCircuitConfirmationRequired()
                && !connectionResult.IsConnectionMade()
                && (connectableOwner is IConnectableOwner && connectionOwner is IConnectionOwner))
            {
                //Reverse connection source and destination and attempt connection again.
                var actionResult = Connect(connectionShape, (IConnectionOwner)connectionOwner, (IConnectableOwner)connectableOwner);
                // Only a hard Failed leads to panel conversion; None, which means nothing
                // applicable was tried, does not.
                if (actionResult.Status == ConnectionStatus.Failed)
                {
                    //Attempt reverse connection with convert panel from non Vira panel to vira panel and vice versa.
                    if (LegacyPanelConverter.IsLegacyPanel(connectableOwner) || LegacyPanelConverter.IsLegacyPanel(connectionOwner))
                    {
                        // After a successful conversion the shape's underlying objects are read
                        // again, because the locals still hold the objects from before it. The
                        // converted pair is tried source-first and then, on Failed or None,
                        // destination-first.
                        if (LegacyPanelConverter.ConvertToCompatibleLegacyPanel(connectionShape))
                        {
                            actionResult = Connect(connectionShape, (IConnectionOwner)connectionShape.ConnectionSource.UnderneathDomainObject, (IConnectableOwner)connectionShape.ConnectionDestination.UnderneathDomainObject);
                            //If the connection with the converted panel fails, reverse the connection.
                            if (actionResult.Status == ConnectionStatus.Failed || actionResult.Status == ConnectionStatus.None)
                            {
                                actionResult = Connect(connectionShape, (IConnectionOwner)connectionShape.ConnectionDestination.UnderneathDomainObject, (IConnectableOwner)connectionShape.ConnectionSource.UnderneathDomainObject);
                            }
                        }
                    }
                }

                // A reverse result of None leaves the forward result in place; any other status
                // replaces status, connections and connection types as a whole.
                if (actionResult.Status != ConnectionStatus.None)
                {
                    connectionResult = actionResult.Status;
                    connections = actionResult.Connections;
                    connectionTypes.Clear();
                    connectionTypes.AddRange(actionResult.ConnectionTypes);

                    // The reverse errors replace the forward ones only when there are some, no
                    // forward error is a business rule error, and the first new
                    // ConnectionErrorCode outranks every old one. Otherwise only error codes not
                    // yet present are added, so on a shared key the forward message stays.
                    if (actionResult.Errormessage.Count > 0
                        && !errorMessages.Any(keyValue => keyValue.Key is BusinessRulesErrorCodeEnum)
                        && IsNewErrorHasHighPriority(errorMessages, actionResult))
                    {
                        errorMessages.Clear();
                        errorMessages = actionResult.Errormessage;
                    }
                    else
                    {
                        actionResult.Errormessage.Keys
                            .Except(errorMessages.Keys)
                            .ToList()
                            .ForEach(key =>
                                        {
                                            errorMessages.Add(key, actionResult.Errormessage[key]);
                                        });
                    }
                }
            }

            // The caller never receives None: with nothing tried or nothing applicable, the result
            // reads Failed.
            if (connectionResult == ConnectionStatus.None)
            {
                connectionResult = ConnectionStatus.Failed;
            }               

            return new ConnectionActionResult()
            {
                Status = connectionResult,
                Errormessage = errorMessages,
                ConnectionTypes = connectionTypes,
                Connections = connections
            };
        }

        /// <summary>
        /// Maps the Id of an enclosure, parent object or zone to the connection made for it. Being
        /// static, entries survive across calls and instances until CleanUp clears them, so without
        /// clearing a later pass can reuse a connection found in an earlier one.
        /// </summary>
        private static IDictionary<uint, IConnection> alreadyProcessedConnectableAndConnectionMap = new Dictionary<uint, IConnection>();
        public static void CleanUp()
        {
            alreadyProcessedConnectableAndConnectionMap.Clear();
        }

        /// <summary>
        /// Tries every distinct connectable of the connectable owner that can connect on the
        /// canvas, in order, against the connection owner. Statuses from the connectables are OR-ed
        /// together as flags; the first connectable needing user input, confirmation, circuit order
        /// confirmation or reordering stops the loop, and the result becomes that single status.
        /// </summary>
        private static ConnectionActionResult Connect(ConnectionShape connectionShape, IConnectionOwner connectionOwner, IConnectableOwner connectableOwner)
        {
            var errorMessages = new Dictionary<System.Enum, string>();
            ConnectionStatus connectionResult = ConnectionStatus.None;
            IList<ConnectionType> connectionTypes = new List<ConnectionType>();
            IList<IConnection> connections = new List<IConnection>();

            foreach (var connectable in connectableOwner.GetConnectables().Distinct().Where(connectable => connectable.CanConnectOnCanvas))
            {
                // A connection made earlier in this pass for the same panel, parent or zone is
                // reused only if it belongs to the same graphical object as this connection owner;
                // otherwise the strategies run as usual.
                var connectionIfAlreadyAssigned = GetConnectionIfAlreadyAssignedDuringSameConnection(connectable);
                if (connectionIfAlreadyAssigned != null && connectionOwner.GetAssignedGraphicalObject() == connectionIfAlreadyAssigned.ConnectionOwner.GetAssignedGraphicalObject())
                {
                    connectionShape.AddConnection(connectionIfAlreadyAssigned);
                    connectionResult |= ConnectionStatus.Successful;
                }
                else
                {
                    ConnectionStatus status = ConnectionStatus.None;
                    // Connection types are tried in order until one makes a connection or needs
                    // something from the user; status keeps only the last type's outcome.
                    foreach (var connectionType in connectable.ConnectionTypes)
                    {
                        var directConnectionStrategy = Singleton<ConnectionStrategyFactory>.Instance.GetDirectConnectionStrategy(connectionType, connectionOwner, connectableOwner);
                        var strategyResult = directConnectionStrategy.Connect(connectionOwner, connectableOwner, connectable, connectionType);
                        status = strategyResult.Status;
                        // Only the first message for each error code is kept, and the type that
                        // produced it is recorded as well.
                        if (strategyResult.ConnectionErrorCode != null && !errorMessages.ContainsKey(strategyResult.ConnectionErrorCode))
                        {
                            errorMessages.Add(strategyResult.ConnectionErrorCode, strategyResult.ErrorMessage);
                            connectionTypes.Add(connectionType); // update the connection type to list 
                        }
                        // A success counts only if the connectable actually lists connections of
                        // this type afterwards.
                        if (status.IsConnectionMade() && connectable.ConnectedTo(connectionType).Any())
                        {
                            connectionTypes.Add(connectionType);

                            // If the strategy's own connection is not among them, the existing
                            // connection whose owner's graphical parent is the connection owner's
                            // graphical object is used instead; First throws when none matches.
                            if (connectable.ConnectedTo(connectionType).Contains(strategyResult.Connection))
                            {

                                connectionShape.AddConnection(strategyResult.Connection);
                            }
                            else
                            {
                                connectionShape.AddConnection(connectable.ConnectedTo(connectionType)
                                                                               .First(conn => connectionOwner.GetAssignedGraphicalObject()
                                                                                                             .Equals(conn.ConnectionOwner.GetAssignedGraphicalObject().GetParentGraphicalDomainObject())));
                            }
                            // The shape's owner connection goes into the result list, while the
                            // map below records the strategy's connection.
                            connections.Add(connectionShape.GetOwnerConnection());

                            //Update Already Processed
                            AddDomainObjectIsAlreadyProcessed(connectable, strategyResult.Connection);
                            // The closest shape becomes the default for this connectable, and the
                            // remaining connection types are skipped.
                            DirectConnectionStrategyBase.SetClosestShapeAsDefault(connectionShape, connectable);
                            break;
                        }

                        // These states wait on the user, so no further type is tried; the checks
                        // after this loop then stop the outer loop too.
                        if (status.IsUserInputRequired() || status.IsConfirmationRequired() || status.IsReorderingRequired())
                        {
                            break;
                        }

                        if (status.IsCircuitConfirmationRequired())
                        {
                            break;
                        }
                    }
                    connectionResult |= status;
                    // The checks run in this order, so if more than one of these flags is set, the
                    // earlier check decides the single status returned.
                    if (connectionResult.IsUserInputRequired())
                    {
                        connectionResult = ConnectionStatus.InUserInput;
                        break;
                    }

                    if (connectionResult.IsConfirmationRequired())
                    {
                        connectionResult = ConnectionStatus.RequiresConfirmation;
                        break;
                    }

                    if (connectionResult.IsCircuitConfirmationRequired())
                    {
                        connectionResult = ConnectionStatus.RequiresCircuitOrderConfirmation;
                        break;
                    }

                    if (connectionResult.IsReorderingRequired())
                    {
                        connectionResult = ConnectionStatus.RequiresReordering;
                        break;
                    }
                }
            }

            // AlreadyConnected is added only when no strategy reported an error and some status
            // carried the AlreadyAssigned flag, so it never hides a more specific message.
            if (errorMessages.Count == 0
                && (connectionResult & ConnectionStatus.AlreadyAssigned) == ConnectionStatus.AlreadyAssigned
                && !errorMessages.ContainsKey(ConnectionErrorCode.AlreadyConnected))
            {
                errorMessages.Add(ConnectionErrorCode.AlreadyConnected, ConnectionErrorCode.AlreadyConnected.GetValueString());
            }

            return new ConnectionActionResult()
            {
                Status = connectionResult,
                Errormessage = errorMessages,
                ConnectionTypes = connectionTypes,
                Connections = connections
            };
        }

        /// <summary>
        /// Looks up a connection recorded earlier in the pass for the object this connectable
        /// shares with others: the parent or zone of a fixture assignment, the zone of a switch
        /// leg, the parent of a PoE port, and the enclosure above a power response's parent or
        /// above a switched load. Any other object gives null.
        /// </summary>
        private static IConnection GetConnectionIfAlreadyAssignedDuringSameConnection(IConnectable connecteable)
        {
            if (connecteable is DomainObjectBase domainObject)
            {
                switch (domainObject.ObjectType)
                {
                    case ObjectType.FixtureAssignment:
                        return GetConnectionIfAlreadyAssigned(domainObject as FixtureAssignment);

                    case ObjectType.SwitchLeg:
                        return GetConnectionIfAlreadyAssigned((IZonable)(domainObject as SwitchLeg));

                    case ObjectType.PoEPort:
                        return GetConnectionIfAlreadyAssigned(domainObject as PoEPort);

                    case ObjectType.PowerResponse:
                        return GetConnectionIfAlreadyAssigned(domainObject.BelridorParent as DomainDeviceBase);

                    case ObjectType.SwitchedErrorControlLoad:
                        return GetConnectionIfAlreadyAssigned(domainObject as DomainDeviceBase);
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up to the Enclosure ancestor; a null device, or one without an Enclosure ancestor,
        /// gives null.
        /// </summary>
        private static IConnection GetConnectionIfAlreadyAssigned(DomainDeviceBase deviceBase)
        {
            IConnection connection = null;
            var panelAsDomainObject = deviceBase?.GetAncestorObject(ObjectType.Enclosure);
            var panelAsEnclosure = panelAsDomainObject as Enclosure;

            if (panelAsEnclosure != null && alreadyProcessedConnectableAndConnectionMap.ContainsKey(panelAsEnclosure.Id))
            {
                connection = alreadyProcessedConnectableAndConnectionMap[panelAsEnclosure.Id];
            }

            return connection;
        }

        private static IConnection GetConnectionIfAlreadyAssigned(PoEPort poEPort)
        {
            IConnection connection = null;

            // Keyed by the port's parent, so all ports under one parent share one recorded
            // connection.
            if (poEPort != null && alreadyProcessedConnectableAndConnectionMap.ContainsKey(poEPort.BelridorParent.Id))
            {
                connection = alreadyProcessedConnectableAndConnectionMap[poEPort.BelridorParent.Id];
            }

            return connection;
        }

        /// <summary>
        /// The parent's Id is checked first, then the parent's zone.
        /// </summary>
        private static IConnection GetConnectionIfAlreadyAssigned(FixtureAssignment fixtureAssignment)
        {
            var zonable = fixtureAssignment?.BelridorParent as IZonable;
            if (zonable != null && alreadyProcessedConnectableAndConnectionMap.ContainsKey(zonable.Id))
            {
                return alreadyProcessedConnectableAndConnectionMap[zonable.Id];
            }

            return GetConnectionIfAlreadyAssigned(zonable);
        }

        /// <summary>
        /// A null zonable, or one without a zone, gives null.
        /// </summary>
        private static IConnection GetConnectionIfAlreadyAssigned(IZonable zonable)
        {
            if (zonable != null && zonable.AssociatedZone != null && alreadyProcessedConnectableAndConnectionMap.ContainsKey(zonable.AssociatedZone.Id))
            {
                return alreadyProcessedConnectableAndConnectionMap[zonable.AssociatedZone.Id];
            }

            return null;
        }

        /// <summary>
        /// Records the connection under the same keys the lookups use for the same object types; a
        /// PowerResponse is stored through its ConnectableOwner.
        /// </summary>
        private static void AddDomainObjectIsAlreadyProcessed(IConnectable connectable, IConnection connection)
        {
            if (connectable is DomainObjectBase domainObject)
            {
                switch (domainObject.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        AddZoneIsAlreadyProcessed(connectable as SwitchLeg, connection);
                        return;

                    case ObjectType.FixtureAssignment:
                        AddFixtureAssignmentIsAlreadyProcessed(connectable as FixtureAssignment, connection);
                        return;

                    case ObjectType.PoEPort:
                        AddPoEPortIsAlreadyProcessed(connectable as PoEPort, connection);
                        return;

                    case ObjectType.PowerResponse:
                        AddDeviceIsAlreadyProcessed(connectable.ConnectableOwner as DomainDeviceBase, connection);
                        return;

                    case ObjectType.SwitchedErrorControlLoad:
                        AddDeviceIsAlreadyProcessed(connectable as DomainDeviceBase, connection);
                        return;
                }
            }
        }

        /// <summary>
        /// Stores only when the enclosure reports IsQSDinRailPanel or IsLegacyPanel and the
        /// connection is a Link; any other device is never recorded, so its later connectables
        /// always run the strategies.
        /// </summary>
        private static void AddDeviceIsAlreadyProcessed(DomainDeviceBase device, IConnection connection)
        {
            var panelAsDomainObject = device?.GetAncestorObject(ObjectType.Enclosure);
            var panelAsEnclosure = panelAsDomainObject as Enclosure;

            if (panelAsEnclosure != null)
            {
                if (panelAsEnclosure.IsQSDinRailPanel || panelAsEnclosure.IsLegacyPanel)
                {
                    if (connection is Link && !alreadyProcessedConnectableAndConnectionMap.ContainsKey(panelAsEnclosure.Id))
                    {
                        alreadyProcessedConnectableAndConnectionMap.Add(panelAsEnclosure.Id, connection);
                    }
                }
            }
        }

        private static void AddPoEPortIsAlreadyProcessed(PoEPort poEPort, IConnection connection)
        {
            // The first connection stored for a parent stays; later ones are ignored.
            if (!alreadyProcessedConnectableAndConnectionMap.ContainsKey(poEPort.BelridorParent.Id))
            {
                alreadyProcessedConnectableAndConnectionMap.Add(poEPort.BelridorParent.Id, connection);
            }
        }

        private static void AddFixtureAssignmentIsAlreadyProcessed(FixtureAssignment fixtureAssignment, IConnection connection)
        {
            if (!alreadyProcessedConnectableAndConnectionMap.ContainsKey(fixtureAssignment.BelridorParent.Id))
            {
                alreadyProcessedConnectableAndConnectionMap.Add(fixtureAssignment.BelridorParent.Id, connection);
            }

            // The parent's zone is recorded too, so a switch leg in that zone finds the same
            // connection.
            AddZoneIsAlreadyProcessed(fixtureAssignment.BelridorParent as IZonable, connection);
        }

        private static void AddZoneIsAlreadyProcessed(IZonable zonable, IConnection connection)
        {
            // Only zones assigned to a link are stored, and the first connection stored for a zone
            // wins.
            if (zonable.AssociatedZone != null && zonable.AssociatedZone.IsZoneAssignedToLink() && !alreadyProcessedConnectableAndConnectionMap.ContainsKey(zonable.AssociatedZone.Id))
            {
                alreadyProcessedConnectableAndConnectionMap.Add(zonable.AssociatedZone.Id, connection);
            }
        }

        /// <summary>
        /// Only the first ConnectionErrorCode among the new messages is looked at, since the loop
        /// returns at once. It wins when its priority is strictly above every existing
        /// ConnectionErrorCode, and wins by default if there are none; new priority 5 against
        /// existing 3 and 4 gives true, against 5 gives false. With no ConnectionErrorCode among
        /// the new messages the result is false.
        /// </summary>
        private bool IsNewErrorHasHighPriority(IDictionary<System.Enum, string> errorMessages, ConnectionActionResult connectionActionResult)
        {
            foreach (ConnectionErrorCode newCode in connectionActionResult.Errormessage.Keys.OfType<ConnectionErrorCode>())
            {
                int newCodePrority = newCode.GetPriority();
                return errorMessages.Keys.OfType<ConnectionErrorCode>().All(code => newCodePrority > code.GetPriority());
            }

            return false;
        }
    }
}
