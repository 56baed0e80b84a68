/*
 * Creates a new communication link between two devices drawn together on the canvas. It tries each
 * owner-less link type that both sides offer, collects both sides' connectables of that type and
 * puts the devices with power supplies first. On products with advanced canvas features, it adds a
 * Standalone or MyRoom Prime link to the first domain. The first link type that yields a
 * connection is attached to the shape, and the rubber band is set to continue from a chosen
 * connectable. The static TLink.LinkAssignmentType is changed for Standalone links and restored
 * after every attempt.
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
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class NewLinkCreator : IConnectionCreator
    {
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            var status = ConnectionStatus.None;
            IDictionary<Enum, string> message = new Dictionary<Enum, string>();

            // Saved so that the finally block can restore it after each attempt, whether that
            // attempt succeeds or throws.
            var previousAssignmentType = TLink.LinkAssignmentType;
            var sourceDO = (IGraphicalDomainObject)connectionShape.ConnectionSource.ParentGraphicalItem;
            var destinationDO = (IGraphicalDomainObject)connectionShape.ConnectionDestination.ParentGraphicalItem;

            // Candidate link types are the connection types both sides offer, filtered to
            // owner-less ones and cast to LinkConnection, in the order the source lists them.
            using (var chosenLinkTypes = sourceDO.ConnectionInfo.ConnectableConnectionTypes.Intersect(destinationDO.ConnectionInfo.ConnectableConnectionTypes)
                                                                .Where(connType => connType.IsOwnerLess()).Select(con => ((LinkConnection)con).LinkType).GetEnumerator())
            {
                while (chosenLinkTypes.MoveNext())
                {
                    var currentLinkType = chosenLinkTypes.Current;

                    var possibleConnectables = new List<IConnectable>();

                    // Source connectables come before destination ones, and only those that offer
                    // a link connection of the current type are kept.
                    possibleConnectables.AddRange(sourceDO.ConnectionInfo.GetConnectablesThatCanConnect().Where(conn => conn.ConnectionTypes
                                               .OfType<LinkConnection>().Any(connType => connType.LinkType == currentLinkType)));
                    possibleConnectables.AddRange(destinationDO.ConnectionInfo.GetConnectablesThatCanConnect().Where(conn => conn.ConnectionTypes
                                               .OfType<LinkConnection>().Any(connType => connType.LinkType == currentLinkType)));

                    // OrderBy on a bool puts false first and keeps ties in order, so power-supply
                    // devices that are not ESN modules of a DIN-rail panel lead; for example,
                    // [keypad, power supply] becomes [power supply, keypad]. Devices that are not
                    // DomainDeviceBase are dropped.
                    var powerSupplyDevices = possibleConnectables.Select(connactable => connactable.GetDeviceFromConnectable()).OfType<DomainDeviceBase>()
                                                                 .OrderBy(device => !device.IsPowerSupplyDevice() || device.IsESNModuleOfDinRailPanel).ToList();           
                    try
                    {
                        // Without advanced canvas features no link is added, and success depends
                        // only on an existing link that GetLinkConnection finds.
                        if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
                        {
                            if (currentLinkType == LinkType.StandAloneQS)
                            {
                                TLink.LinkAssignmentType = LinkAssignmentType.Standalone;
                                Project.Fetch().GetDomains()[0].AddNewStandaloneLinkAndAssignDevices(powerSupplyDevices, false);
                            }
                            else if (currentLinkType ==LinkType.MyRoomPrime )
                            {
                                Project.Fetch().GetDomains()[0].AddNewMyRoomPrimeLinkAndAssignDevices(powerSupplyDevices, false);
                            }
                        }

                        var connection = GetLinkConnection(powerSupplyDevices);
                        if (connection != null)
                        {
                            connectionShape.AddConnection(connection);
                            status = ConnectionStatus.Successful;
                            //No need to auto connect loads to standalone link, just make the source shape move with destination shape
                            powerSupplyDevices.Where(device => device.IsQSShadePowerSupply && device.DefaultAssignedGraphicalObject != null)
                                              .ForEach(device => device.ObservablePowerSupplyOutputs
                                              .ForEach(pso => FloorPlanRenderer.Instance.CreateLinkConnections(pso)));
                            AssignShapeForRubberBandContinuation(possibleConnectables, connection);
                            // Clears messages left by earlier failed link types so that a success
                            // reports none, and stops at the first link type that yields a
                            // connection.
                            message.Clear();
                            break;
                        }
                    }
                    catch (PreValidationException exception)
                    {
                        // Each failure replaces the earlier message, so only the last failed
                        // type's message is returned, and the loop moves on to the next type.
                        status = ConnectionStatus.Failed;
                        message.Clear();
                        message.Add(exception.BusinessRulesErrorCodeEnum, exception.Message);
                    }
                    finally
                    {
                        TLink.LinkAssignmentType = previousAssignmentType;
                    }
                }
            }

            // Status stays None when there are no shared link types, or when none of them produced
            // a connection or an exception.
            return new ConnectionActionResult { Status = status, Errormessage = message };
        }

        public NewLinkCreator()
        { }

        /// <summary>
        /// When the connection is a PowerSupplyOutput, the rubber band continues from the device
        /// with the highest link order; any other connection is passed to the common handler.
        /// </summary>
        private static void AssignShapeForRubberBandContinuation(List<IConnectable> connectables, IConnection connection)
        {
            // the current operation creates a Link
            if (connection is PowerSupplyOutput)
            {       
                var possibleDevices = connectables.Select(conn => conn.GetDeviceFromConnectable());
                // Max over int? skips nulls, so with orders null, 2 and 5 it returns 5 and First
                // picks that device; if every order is null, the result is null and First matches
                // the first device.
                int? highestLinkOrder = possibleDevices.Max(device => device.GetLinkOrder());
                var maxDevice = possibleDevices.First(dev => dev.GetLinkOrder() == highestLinkOrder);
                // The cast with as gives null when the device is not an IConnectable, and that
                // null is then stored.
                var node = maxDevice as IConnectable;

                Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = node;
            }
            else
            {
                CommonActionHandler.AssignShapeForRubberBandContinuation(connectables, connection);
            }
        }

        /// <summary>
        /// Prefers a device already on a power-supply output that has a power-supply TLink, then
        /// the first device's link to its communications master, then the first connection of that
        /// device's connectable; First needs at least one device.
        /// </summary>
        private static IConnection GetLinkConnection(IEnumerable<DomainDeviceBase> devices)
        {
            var connectedDevice = devices.FirstOrDefault(device => device.PowerSupplyOutputAssignedTo != null && device.PowerSupplyOutputAssignedTo.GetPowerSupplyTLink() != null);
            if (connectedDevice != null)
            {
                return connectedDevice.PowerSupplyOutputAssignedTo;
            }
            var sourceDevice = devices.First();
            if (sourceDevice.LinkToCommunicationsMasterDevice != null)
            {
                return sourceDevice.LinkToCommunicationsMasterDevice;
            }
            return (sourceDevice as IConnectable)?.ConnectedTo().FirstOrDefault();
        }
    }
}
