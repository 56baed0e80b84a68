/*
 * Records what must survive when a device is swapped for another model, and later writes it back
 * onto the new device. GetDeviceInformation and GetDeviceAndConnectionInformation capture the old
 * device's state into one DeviceInfoAndConnectionsResult: names, engraving, emergency flag, button
 * group templates, remote areas, family, connectables, link node positions, upstream connections,
 * shade output assignments, remote zones and shade groups. SetDeviceInfoAndConnectionAfterReplace
 * then applies that result to the new device in two steps: properties first, then connections. The
 * singleton holds one piece of shared state, the newLinks list. It collects links passed to
 * AddNewlyCreatedConnections, is copied into the caller's updatedLinks during restore, and is
 * emptied by the cleanup that ends every restore.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// A Singleton to facilitate replacment of Control Stations/Enclosures.
    /// </summary>
    public class ReplaceDeviceContext : Singleton<ReplaceDeviceContext>
    {
        /// <summary>
        /// Contains a list of new links created by the system that need to be kept track of.
        /// </summary>
        private List<Link> newLinks;

        /// <summary>
        ///Singleton's Constructor
        /// </summary>
        private ReplaceDeviceContext()
        {
            // The list is created once for the singleton's lifetime and reused; OnCleanUp empties
            // it instead of replacing it.
            newLinks = new List<Link>();
        }

        /// <summary>
        /// Clears the list containing newly created links throughout the replacement process.
        /// </summary>
        protected override void OnCleanUp()
        {
            // Empties the recorded links so links from one replacement are not reported again for
            // the next one.
            newLinks.Clear();
        }

        /// <summary>
        /// Sets DeviceInfo and Connections on the new Device
        /// </summary>
        /// <param name="device"> Device being Replaced</param>
        /// <param name="connectionResult">Device Info and Connections State</param>
        /// <param name="updatedLinks">List of links that are updated after connections are made</param>
        /// <returns>
        /// True indicates no error occurred
        /// False indicates an error occured
        /// </returns>
        internal bool SetDeviceInfoAndConnectionAfterReplace(ProjectDomainObjectBase device,
            DeviceInfoAndConnectionsResult connectionResult,
            List<Link> updatedLinks)
        {
            // Every step runs even after an earlier one fails; the flag only collects whether any
            // step reported an error.
            bool noErrorOccured = true;

            // Properties are restored before connections are recreated.
            if (!SetPropertiesAfterReplace(device, connectionResult))
            {
                noErrorOccured = false;
            }

            // The && short-circuits: when the product type supports auto-assignment,
            // CreateConnectionAfterReplace is never called and no wiring is restored here.
            if (!TorlanorConfiguration.Instance.ProductType.IsAutoAssignmentSupported() &&
                !CreateConnectionAfterReplace(device, connectionResult, updatedLinks))
            {
                noErrorOccured = false;
            }

            // Cleanup runs whatever the outcome, and only after the connection step has copied
            // newLinks into updatedLinks, so the caller still receives those links.
            Singleton<ReplaceDeviceContext>.Cleanup();

            return noErrorOccured;
        }

        /// <summary>
        /// Creates Connection (compatible or associated interface mapping) on Canvas from extracted data.
        /// Note: The connection must not have been lost since extracting of data,
        /// else new connections will be created.
        /// </summary>
        /// <param name="device">New Control Station /Enclosure for which connection should be recreated.</param>
        /// <param name="connectionResult">Object that contains device info and connection information.</param>
        /// <param name="updatedLinks">List of links that are updated after connections are made</param>
        /// <returns>
        /// True indicates no error occurred
        /// False indicates an error occured
        /// </returns>
        private bool CreateConnectionAfterReplace(ProjectDomainObjectBase device, DeviceInfoAndConnectionsResult connectionResult, List<Link> updatedLinks)
        {
            // Restores wiring in four passes: connectables the device used to feed, connections it
            // was fed from, its place on links, and shade output assignments. A fifth pass
            // restores remote zones or shade groups according to the device's type. A failure in
            // one pass clears the flag but does not stop the later passes.
            bool noErrorOccured = true;

            // Only devices that own connections had connectables recorded for them.
            if (device is IConnectionOwner)
            {
                var deviceConnectionOwner = device as IConnectionOwner;

                foreach (var connInfo in connectionResult.Connectables)
                {
                    // Connectables deleted since capture are skipped. Connectables that are not
                    // DomainObjectBase cannot be checked for deletion, so they are always
                    // processed. The cast goes through object because Connectable is an interface
                    // type.
                    if (!(connInfo.Connectable is DomainObjectBase) || !((DomainObjectBase)(object)connInfo.Connectable).IsDeleted)
                    {
                        // Already-connected connectables are not wired again, but their associated
                        // connectables below are still reattached.
                        if(!deviceConnectionOwner.GetConnectedObjects().Contains(connInfo.Connectable))
                        {
                            // Builds one list holding the owner's connections of every recorded
                            // type, in the order the types were recorded. Link-type Orders index
                            // into this list.
                            var ownerConnections = GetOwnerConnections(deviceConnectionOwner, connInfo.ConnectionTypes);

                            IConnection SelectedConnection = null;
                            // Mirrors how Order was captured in GetConnectionInformation. For a
                            // link type it is a position in the combined list; for example, Order
                            // 2 selects the third connection. For any other type it is matched
                            // against each connection's SortOrder.
                            if (connInfo.ConnectionTypes.Any() && connInfo.ConnectionTypes.First().Parent == ConnectionType.Link)
                            {
                                SelectedConnection = ownerConnections.ElementAtOrDefault(connInfo.Order);
                            }
                            else
                            {
                                SelectedConnection = ownerConnections.FirstOrDefault(conn => ((DomainObjectBase)(object)conn).SortOrder == connInfo.Order);
                            }

                            // Connect runs when no slot was found, passing a null connection, or
                            // when MakeActualConnectionInternal returns non-null for the chosen
                            // slot. When that call returns null, this connectable is not connected
                            // here.
                            if (SelectedConnection == null || Singleton<ConnectionStrategyUtility>.Instance.MakeActualConnectionInternal(SelectedConnection,
                                    ConnectionParametersFactory
                                        .GetConnectionParameters(SelectedConnection, connInfo.Connectable)) != null)
                            {
                                // The &= keeps the flag false once any connect has failed.
                                noErrorOccured &= Singleton<ConnectionStrategyUtility>.Instance.Connect(
                                    SelectedConnection,
                                    deviceConnectionOwner,
                                    connInfo.Connectable, overwriteConnected: true);
                            }

                            // Restores the interface model recorded for a switch leg fixture
                            // assignment onto its parent switch leg. It does so only when that
                            // model is in the leg's supported list and is not already the leg's
                            // interface solution.
                            if (connInfo.PowerBoosterModelInfo != null && connInfo.Connectable is FixtureAssignment)
                            {
                                var parentSwl = (SwitchLeg)(connInfo.Connectable as FixtureAssignment).BelridorParent;
                                ModelInfo interfaceSolution = parentSwl.GetInterfaceSolution();
                                // Null means the switch leg is not assigned to a switch leg
                                // controller, so the interface is left unchanged.
                                ReadOnlyCollection<ModelInfo> supportedInterfacesList = GetInterfaceCollectionForSwitchLeg(parentSwl);
                                if (supportedInterfacesList != null && supportedInterfacesList.Contains(connInfo.PowerBoosterModelInfo))
                                {
                                    if (interfaceSolution == null || interfaceSolution != connInfo.PowerBoosterModelInfo)
                                    {
                                        DomainObjectUtilities.UpdateInterface(connInfo.PowerBoosterModelInfo, parentSwl, null);
                                    }
                                }
                            }
                        }
                        // These are the sensors that were connected to this connectable when it
                        // was captured. Each is reattached with the connectable as owner, then its
                        // graphical object rebuilds its connections.
                        var associatedConnectables = connInfo.AssociatedConnectables;
                        foreach (var connectable in associatedConnectables)
                        {
                            // Passing null as the connection leaves the choice of port to
                            // ConnectionStrategyUtility.
                            noErrorOccured &= Singleton<ConnectionStrategyUtility>.Instance.Connect(null,
                                (connInfo.Connectable as IConnectionOwner),
                                connectable, overwriteConnected: true);
                            var graphicalOfConnectable = connectable.GetAssignedGraphicalObject();
                            graphicalOfConnectable.RecreateConnections();
                        }
                    }
                }
            }

            // Devices that own connectables are reconnected to whatever fed them: first plain
            // connections, then link positions.
            if (device is IConnectableOwner)
            {
                // These entries are the non power-supply connections recorded for the device
                // itself, at most one per owner.
                foreach (var connection in connectionResult.Connections)
                {
                    var connectableOwner = connection.ConnectionOwner as DomainObjectBase;

                    // Owners that are deleted, or that are not DomainObjectBase, are skipped.
                    if (connectableOwner != null && !connectableOwner.IsDeleted)
                    {
                        noErrorOccured &= ConnectDevice(connection, device);
                    }
                }

                // LinkNodeConnections was sorted by LinkOrder during capture, so devices are put
                // back on their links in ascending order.
                foreach (LinkConnectionInfoToRetain connectionItem in connectionResult.LinkNodeConnections)
                {
                    LinkConnectionInfoToRetain linkConnectionItem = connectionItem;
                    Link connectedLink = DomainObjectUtilities.GetLinkFromConnection(linkConnectionItem.LinkConnection);

                    if (!connectedLink.IsDeleted)
                    {
                        // True only for a T-tap link whose TLink is still the parent recorded at
                        // capture; Connect receives it as its last argument.
                        var connectedTlinkIsSameAsConnectedLinkTlink = connectedLink.RequiresTTapLink ? connectedLink.TLink.Equals((DomainObjectBase)linkConnectionItem.ParentTlink) : false;
                        // The first device on the link is taken before reconnecting so that, after
                        // the move, the code can tell whether the first device changed.
                        var firstDeviceOnTlink = this.GetFirstDeviceOnLink(connectedLink);
                        // Switches the static TLink.LinkAssignmentType to device-level manual
                        // assignment and stops power recalculation on this link while the device
                        // is reinserted. ResetLinkProperties restores both after the link work.
                        LinkAssignmentType restoreLinkAssignmentType = SetLinkProperties(connectedLink);

                        var connectionTLinkOrder = Singleton<ConnectionStrategyUtility>.Instance.Connect(
                            linkConnectionItem.LinkConnection,
                            connectedLink.ConnectionOwner,
                            device as IConnectableOwner,
                            linkConnectionItem.LinkOrder,
                            connectedTlinkIsSameAsConnectedLinkTlink);

                        noErrorOccured &= connectionTLinkOrder;

                        // The node returned here is the new device's node on its T-link, looked up
                        // after the connect has placed it.
                        var tlinkNodeOfDeviceReplaced = Singleton<ConnectionStrategyUtility>.Instance.GetTLinkNodeOfDevice(device);
                        // The daisy-chain and power work below needs a successful connect, a node
                        // for the device, a live recorded parent T-link and a recorded sort order.
                        if (connectionTLinkOrder && tlinkNodeOfDeviceReplaced != null && linkConnectionItem.ParentTlink != null && !linkConnectionItem.ParentTlink.IsDeleted && linkConnectionItem.SortOrder.HasValue)
                        {
                            DomainDeviceBase deviceFirstTlinkNodeAssociatedWith = tlinkNodeOfDeviceReplaced.GetAssociatedDevice();
                            // Unassigns devices powered from this device's outputs, keeping those
                            // whose parent is the replaced device and shade enclosure devices.
                            // This lets power be assigned again from the recorded state.
                            foreach (PowerSupplyOutput psoOfFirstDevice in deviceFirstTlinkNodeAssociatedWith.ObservablePowerSupplyOutputs)
                            {
                                var suppliedAssignedPowerDrawnDevices = psoOfFirstDevice.ObservableAssignedPowerDrawnDevices.Where(powerDrawnDevice => powerDrawnDevice.BelridorParent != device
                                && !powerDrawnDevice.IsShadeEnclosureDevice()).ToList();

                                foreach (var pdd in suppliedAssignedPowerDrawnDevices)
                                {
                                    psoOfFirstDevice.UnassignPowerDrawnDevice(pdd);
                                }
                            }

                            // The node is moved back to its recorded sort order only when the
                            // connect left the link's first device unchanged. Non-power-supply
                            // nodes are skipped in the move unless this node is itself the parent
                            // of a power supply T-link.
                            var firstDeviceNodeAfterMoveInTLink = GetFirstDeviceOnLink(connectedLink);
                            if (firstDeviceOnTlink == firstDeviceNodeAfterMoveInTLink)
                                linkConnectionItem.ParentTlink.MoveTLinkNodeToDaisyChain(tlinkNodeOfDeviceReplaced, linkConnectionItem.ParentTlink, linkConnectionItem.SortOrder.Value, ensureLinkModelInfoPlacement: false, skipNonPowerSupply: !tlinkNodeOfDeviceReplaced.IsParentOfPowerSupplyTLink());

                            // Restores the recorded power supply output. With none recorded, a
                            // current assignment is removed. With one recorded, the device is
                            // assigned to it only if CanDeviceSupplyPower allows. In every other
                            // case the assignment is left as it is.
                            if (deviceFirstTlinkNodeAssociatedWith.PowerSupplyOutputAssignedTo != linkConnectionItem.PowerSupplyOutput)
                            {
                                if (deviceFirstTlinkNodeAssociatedWith.PowerSupplyOutputAssignedTo != null && linkConnectionItem.PowerSupplyOutput == null)
                                {
                                    // Unassign the device if it was previously assigned in self or another n-wire supply .Send the intention in this input
                                    deviceFirstTlinkNodeAssociatedWith.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(deviceFirstTlinkNodeAssociatedWith);
                                }
                                else if (linkConnectionItem.PowerSupplyOutput != null && PowerAssignmentManager.CanDeviceSupplyPower(linkConnectionItem.PowerSupplyOutput, deviceFirstTlinkNodeAssociatedWith))
                                {
                                    // If device power assignment pso is different from linkconnectionItem pso then link the device to the pso
                                    //Else, Nothing to do
                                    linkConnectionItem.PowerSupplyOutput.AssignPowerDrawnDevice(deviceFirstTlinkNodeAssociatedWith);
                                }
                            }
                        }
                        // The link may no longer be needed after the move. The parent T-link, if
                        // it still exists, is rearranged only after that check.
                        connectedLink.DeleteLinkIfRequired();
                        if (linkConnectionItem.ParentTlink != null && !linkConnectionItem.ParentTlink.IsDeleted)
                            linkConnectionItem.ParentTlink.RearrangeAfterMoveInDaisyChainOrTTap(true, true);
                        // Restores the assignment type saved by SetLinkProperties and turns power
                        // recalculation back on for this link.
                        ResetLinkProperties(connectedLink, restoreLinkAssignmentType);

                        // Links in newLinks that the caller's list does not hold yet are appended
                        // on each pass of this loop.
                        updatedLinks.AddRange(newLinks.Where(newLink => !updatedLinks.Contains(newLink)).ToList());
                    }

                }
            }

            // Shade output assignments are keyed by output number, so output 2 on the old device
            // is refilled from output 2 on the new one.
            if(connectionResult.PowerSupplyOutputNumberToDeviceOnOutputMap.Any())
            {
                IGraphicalDomainObject defaultGraphicalObject = device.DefaultAssignedGraphicalObject as IGraphicalDomainObject;
                if (defaultGraphicalObject != null)
                {
                    // Only outputs with no assigned devices qualify. The query is deferred, so
                    // each lookup below runs it again, and an output filled earlier in this loop
                    // no longer matches.
                    var otherPSOs = defaultGraphicalObject.ConnectionInfo.GetAllShadePowerSupplyOutputs().OfType<PowerSupplyOutput>().Where(pso => !pso.ObservableAssignedPowerDrawnDevices.Any());
                    foreach (var psoItem in connectionResult.PowerSupplyOutputNumberToDeviceOnOutputMap)
                    {
                        try
                        {
                            var pso = otherPSOs.FirstOrDefault(pso => pso.OutputNumber == psoItem.Key);
                            if (pso != null)
                            {
                                var tlink = pso.GetPowerSupplyTLink();
                                // If the device that sat on this output is assigned to a link,
                                // that link is moved onto the new output rather than the device
                                // being assigned directly.
                                var link = psoItem.Value.GetLinksAssignedTo().FirstOrDefault();
                                if(link != null)
                                {
                                    // The device placed on the output is the first node on the
                                    // link's T-link that carries a device.
                                    var deviceOnLink = link.TLink.ObservableChildTLinkNodes.First(node => node.Device != null).Device;
                                    if (tlink != null)
                                    {
                                        // When the output already has a power supply T-link, the
                                        // link is merged into it as a T-tap; otherwise the output
                                        // is connected straight to that device.
                                        var mergeLinkAsTTapCommand = new MergeLinkAsTTapCommand(tlink, null, link, deviceOnLink);
                                        mergeLinkAsTTapCommand.Execute();
                                    }
                                    else
                                    {
                                        pso.Connect(ConnectionParametersFactory.GetConnectionParameters(pso, deviceOnLink as IConnectable));
                                    }
                                    // The link has been merged into or connected to the new
                                    // output, so it is dropped from the caller's updated links.
                                    updatedLinks.Remove(link);
                                }
                                else if(psoItem.Value.IsShadeEnclosureDevice()) //control station doesnt have shade enclosure
                                {
                                    // Without a link, only shade enclosure devices are assigned
                                    // directly to the output.
                                    pso.AssignPowerDrawnDevice(psoItem.Value);
                                }
                            }
                        }
                        catch (PreValidationException)
                        {
                            // A rejected output marks the result as failed, and the loop goes on
                            // to the next recorded output.
                            noErrorOccured = false;
                        }
                    }
                }
            }

            if (device is ControlStation)
            {
                // For a control station, remote zones live on its first control station device,
                // the same one they were read from during capture.
                var cs = ((ControlStation)device).ObservableControlStationDevices.First();
                if (!CreateRemoteZoneConnection(connectionResult, cs))
                {
                    noErrorOccured = false;
                }
            }
            else if (device is ControlStationDevice csd)
            {
                if (!CreateRemoteZoneConnection(connectionResult, csd))
                {
                    noErrorOccured = false;
                }
            }
            else if (device is SensorBase)
            {
                SensorBase sensor = (SensorBase)device;
                // Reattaches the sensor to every shade group it was associated with at capture.
                foreach (ShadeGroup shadeGroup in connectionResult.ShadeGroups)
                {
                    shadeGroup.AddNewShadeGroupSensorAssociation(sensor);
                }
            }

            return noErrorOccured;
        }

        /// <summary>
        /// Returns the device of the first Device-type child node of the link's T-link. Returns
        /// null when the link has no T-link or the T-link has no device node.
        /// </summary>
        private DomainDeviceBase GetFirstDeviceOnLink(Link link)
        {
            DomainDeviceBase firstDeviceOnTlink = null;
            if (link.TLink != null)
            {
                var nodeWithConnection = link.TLink.ObservableChildTLinkNodes.FirstOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device);
                if (nodeWithConnection != null)
                {
                    firstDeviceOnTlink = nodeWithConnection.Device;
                }
            }
            return firstDeviceOnTlink;
        }

        /// <summary>
        /// Each recorded key is the index of a zone control UI on the old device. A zone is
        /// reapplied only where the new device has a UI at that index and the UI has no zone yet.
        /// For example, recorded index 4 on a device with three UIs is skipped.
        /// </summary>
        private bool CreateRemoteZoneConnection(DeviceInfoAndConnectionsResult connectionResult,
            ControlStationDevice cs)
        {
            bool noErrorOccured = true;
            foreach (var zoneKVPair in connectionResult.RemotelyAssignedZones)
            {
                var zoneControlUI = cs.ChildZoneControlUIs.ElementAtOrDefault(zoneKVPair.Key);
                if (zoneControlUI != null &&
                    zoneControlUI.AssignedZone == null)
                {
                    try
                    {
                        // The UI is marked remote before the zone is assigned. If AssignZone
                        // throws PreValidationException, the remote flag stays set and the result
                        // is marked failed.
                        zoneControlUI.IsRemoteZone = true;
                        zoneControlUI.AssignZone(zoneKVPair.Value);
                    }
                    catch (PreValidationException)
                    {
                        noErrorOccured = false;
                    }
                }
            }

            return noErrorOccured;
        }

        /// <summary>
        /// Family is the FamilyType of the first family category in the device's ModelInfo.
        /// NotYetConfigured is returned when the device uses no template or the list is empty.
        /// </summary>
        private FamilyType GetDeviceFamily(ProjectDomainObjectBase device)
        {
            FamilyType deviceFamilyType = FamilyType.NotYetConfigured;
            if (device is IDeviceTemplateUser)
                deviceFamilyType = ((IDeviceTemplateUser)device).ModelInfo.FamilyCategoryInfoList.Any() ? ((IDeviceTemplateUser)device).ModelInfo.FamilyCategoryInfoList[0].FamilyType : FamilyType.NotYetConfigured;
            return deviceFamilyType;
        }

        private bool SetPropertiesAfterReplace(ProjectDomainObjectBase device, DeviceInfoAndConnectionsResult connectionResult)
        {
            bool noErrorOccured = true;
            var parent = device.BelridorParent as Area;
            // The old name is carried over only when the device sits directly under an Area, a
            // name was recorded, and the old and new families match. Otherwise the new device
            // keeps its own name.
            bool canDeviceNameBeUpdated = parent != null && connectionResult.DeviceInfo.DeviceName != null && GetDeviceFamily(device) == connectionResult.DeviceInfo.FamilyType;
            // Assign Device name of common parent
            if (canDeviceNameBeUpdated)
            {
                // The recorded name goes through the parent Area's GetNextAvailableNameInList, and
                // its result becomes the device name.
                device.Name = parent.GetNextAvailableNameInList(device.ObjectType, connectionResult.DeviceInfo.DeviceName);
            }

            ControlStation targetControlStation = null;
            if (device is ControlStation)
            {
                targetControlStation = (ControlStation)device;
                ControlStationDevice csd = targetControlStation.ObservableControlStationDevices.First();

                // Engraving is reapplied whether or not names are carried over.
                csd.SetEngravingButtonGroupInformation(connectionResult.EngravingInfos, connectionResult.DeviceInfo.EngravingSuggestionInfo);

                if (canDeviceNameBeUpdated)
                {
                    // The loop stops at the shorter of the two lists. For example, three recorded
                    // child names and two new child devices rename only the first two.
                    for (int i = 0; i < connectionResult.DeviceInfo.ChildDeviceName.Count() && i < targetControlStation.ObservableControlStationDevices.Count; i++)
                    {
                        var childDeviceName = connectionResult.DeviceInfo.ChildDeviceName[i];
                        // When another child of the station already has the recorded name, the
                        // station supplies a replacement name through GetNextAvailableNameInList.
                        if (targetControlStation.GetControlStationDevices().Any(childDevice => childDevice.Name.Equals(childDeviceName)))
                        {
                            childDeviceName = targetControlStation.GetNextAvailableNameInList(ObjectType.ControlStationDevice, childDeviceName);
                        }
                        targetControlStation.GetControlStationDevices()[i].Name = childDeviceName;
                    }
                }
            }
            else if (device is ControlStationDevice)
            {
                ControlStationDevice csd = (ControlStationDevice)device;
                targetControlStation = device.BelridorParent as ControlStation;
                // A control station device gets its engraving back but is not renamed by this
                // branch.
                csd.SetEngravingButtonGroupInformation(connectionResult.EngravingInfos, connectionResult.DeviceInfo.EngravingSuggestionInfo);
            }
            else if (canDeviceNameBeUpdated && device is Enclosure) //There is no concept of engraving in Enclosure
            {
                Enclosure enclosure = (Enclosure)device;
                // Same pairing as for control stations: child names are applied by position,
                // bounded by both counts.
                for (int i = 0; i < connectionResult.DeviceInfo.ChildDeviceName.Count() && i < enclosure.ObservableEnclosureDevices.Count; i++)
                {
                    var childDeviceName = connectionResult.DeviceInfo.ChildDeviceName[i];
                    if (enclosure.GetEnclosureDevices().Any(ed => ed.Name.Equals(childDeviceName)))
                    {
                        childDeviceName = enclosure.GetNextAvailableNameInList(enclosure.GetEnclosureDevices()[i].ObjectType, childDeviceName);
                    }
                    enclosure.GetEnclosureDevices()[i].Name = childDeviceName;
                }
            }

            // Non-null only for a ControlStation or Enclosure, in which case it is their first
            // child device.
            DomainDeviceBase domainDevice = GetDomainDeviceBase(device);
            if(domainDevice != null)
            {
                try
                {
                    // The emergency flag is copied only when the device allows it and is not
                    // always an emergency device.
                    if (domainDevice.CanSetAsEmergency() && !domainDevice.IsAlwaysEmergency())
                    {
                        domainDevice.IsEmergencyController = connectionResult.DeviceInfo.IsEmergencyController;
                    }
                    if (domainDevice.ChildButtonGroups.Any())
                    {
                        connectionResult.DeviceButtonGroupInfos.ForEach(buttonGroupInfo =>
                        {
                            // Button groups are matched by index. A recorded index that is beyond
                            // the new device's groups is ignored.
                            if (domainDevice.ChildButtonGroups.Count > buttonGroupInfo.ButtonGroupIndex)
                            {
                                // The recorded template is restored only when it has an ID and
                                // that ID is among the templates allowed for the matching new
                                // group. It is then loaded with Fetch.
                                if (buttonGroupInfo.StandAloneQSTemplateButtonGroupInfoID.HasValue && domainDevice.ChildButtonGroups[buttonGroupInfo.ButtonGroupIndex].GetAllowableStandAloneQSTemplateInfos().Where(info => info.Id == buttonGroupInfo.StandAloneQSTemplateButtonGroupInfoID).Any())
                                {
                                    domainDevice.ChildButtonGroups[buttonGroupInfo.ButtonGroupIndex].StandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(buttonGroupInfo.StandAloneQSTemplateButtonGroupInfoID.Value);
                                }
                            }
                        });
                    }
                    // Remote area associations are restored whether or not the new device has
                    // button groups.
                    SetRemoteAreaAssociations(connectionResult, domainDevice);
                }
                catch (PreValidationException)
                {
                    // A PreValidationException skips any remaining button group and area
                    // restoration, and the result is marked failed.
                    noErrorOccured = false;
                }
            }
            else if(device is DomainDeviceBase)
            {
                // Covers devices that are themselves DomainDeviceBase, such as a
                // ControlStationDevice, for which GetDomainDeviceBase returns null.
                SetRemoteAreaAssociations(connectionResult, device as DomainDeviceBase);
            }


            return noErrorOccured;
        }

        private static void SetRemoteAreaAssociations(DeviceInfoAndConnectionsResult connectionResult, DomainDeviceBase domainDevice)
        {
            // Adds each recorded area that the device is not already associated with, so repeated
            // calls do not duplicate associations.
            connectionResult.RemoteAreaAssociations.ForEach(areaToAssociate =>
            {
                if (!domainDevice.ObservableAssignedRemoteAreaAssociation.Any(
                    association => association.AssociatedArea == areaToAssociate))
                {
                    domainDevice.AssignRemoteAreaAssociation(areaToAssociate);
                }
            });
        }

        private DomainDeviceBase GetDomainDeviceBase(ProjectDomainObjectBase device)
        {
            // Returns null for every device type other than ControlStation and Enclosure.
            DomainDeviceBase domainDevice = null;
            if (device is ControlStation)
            {
                domainDevice = ((ControlStation)device).ObservableControlStationDevices.FirstOrDefault();
            }
            else if (device is Enclosure)
            {
                domainDevice = ((Enclosure)device).ObservableEnclosureDevices.FirstOrDefault();
            }

            return domainDevice;
        }




        /// <summary>
        /// Get Device Information - name,Associated areas of device. Connection Information - Connections and Conenctables of the device.
        /// Device Information includes name
        /// Connection Information includes all ports that are connected, the compatible interfaces and associated interfaces.
        /// </summary>
        /// <param name="device">Device being Replaced.</param>
        /// <returns>Object containing device info to be retained and Connections to re create.</returns>
        internal DeviceInfoAndConnectionsResult GetDeviceInformation(ProjectDomainObjectBase device)
        {
            // Captures device properties only; no connection data is gathered.
            DeviceInfoAndConnectionsResult connectionResult = new DeviceInfoAndConnectionsResult();
            GetDeviceInformation(device, connectionResult);
            return connectionResult;
        }

        internal DeviceInfoAndConnectionsResult GetDeviceAndConnectionInformation(ProjectDomainObjectBase device)
        {
            DeviceInfoAndConnectionsResult connectionResult = new DeviceInfoAndConnectionsResult();
            // Connection data is gathered before device properties, both into the same result
            // object.
            GetConnectionInformation(device, connectionResult);
            GetDeviceInformation(device, connectionResult);
            return connectionResult;
        }

        /// <summary>
        /// Get Device Information - name,Associated areas of device. Connection Information - Connections and Conenctables of the device.
        /// Device Information includes name
        /// Connection Information includes all ports that are connected, the compatible interfaces and associated interfaces.
        /// </summary>
        /// <param name="device">Device being Replaced.</param>
        /// <param name="connectionResult">Object containing device info to be retained and Connections to re create.</param>
        private void GetDeviceInformation(ProjectDomainObjectBase device, DeviceInfoAndConnectionsResult connectionResult)
        {
            // Gathers what SetPropertiesAfterReplace restores: names, engraving, emergency flag,
            // button group templates, remote areas and family.
            var deviceInfo = new DeviceInfoToRetain();
            deviceInfo.DeviceName = device.Name;
            ControlStation parentControlStation = null;
            ControlStationDevice firstControlStationDevice = null;
            if (device is ControlStation)
            {
                parentControlStation = (ControlStation)device;
                // A control station is expected to have at least one control station device; First
                // throws on an empty list.
                firstControlStationDevice = parentControlStation.ObservableControlStationDevices.First();
                deviceInfo.ColorInfoID = parentControlStation.ColorInfo.Id;
                deviceInfo.EngravingSuggestionInfo = firstControlStationDevice.EngravingSuggestionInfo;
                connectionResult.EngravingInfos = firstControlStationDevice.CreateEngravingButtonGroupInformation();
                // Child names are kept in list order, because restore applies them by position.
                deviceInfo.ChildDeviceName.AddRange(parentControlStation.ObservableControlStationDevices.Select(d => d.Name));
            }
            else if (device is ControlStationDevice)
            {
                firstControlStationDevice = (ControlStationDevice)device;
                parentControlStation = device.BelridorParent as ControlStation;
                deviceInfo.ColorInfoID = parentControlStation.ColorInfo.Id;
                deviceInfo.EngravingSuggestionInfo = firstControlStationDevice.EngravingSuggestionInfo;
                connectionResult.EngravingInfos = firstControlStationDevice.CreateEngravingButtonGroupInformation();
            }
            else if (device is Enclosure)
            {
                deviceInfo.ChildDeviceName.AddRange(((Enclosure)device).ObservableEnclosureDevices.Select(d => d.Name));
            }

            // The counter is incremented inside the Select below. AddRange enumerates it once, so
            // the indices 0, 1, 2 follow the order of ChildButtonGroups.
            var buttonGroupIndex = 0;

            DomainDeviceBase domainDevice = GetDomainDeviceBase(device);

            if(domainDevice != null)
            {
                connectionResult.RemoteAreaAssociations.AddRange(domainDevice.ObservableAssignedRemoteAreaAssociation.Select(association => association.AssociatedArea));
                // A group without a template is recorded with a null ID, and restore skips it.
                connectionResult.DeviceButtonGroupInfos.AddRange(domainDevice.ChildButtonGroups.Select(buttonGroup => new DeviceButtonGroupInfo((buttonGroupIndex++), buttonGroup.StandAloneQSTemplateButtonGroupInfo?.Id)));
                deviceInfo.IsEmergencyController = domainDevice.IsEmergencyController;
            }
            else if(device is DomainDeviceBase)
            {
                // A device that is itself a DomainDeviceBase records only its remote areas; it
                // contributes no button groups or emergency flag.
                connectionResult.RemoteAreaAssociations.AddRange(((DomainDeviceBase)device).ObservableAssignedRemoteAreaAssociation.Select(association => association.AssociatedArea));
            }

            deviceInfo.FamilyType = GetDeviceFamily(device);
            connectionResult.DeviceInfo = deviceInfo;
        }

        /// <summary>
        /// Get all the connections like links, powersupplyouts on which device is connected.
        /// </summary>
        /// <param name="device">Device being Replaced.</param>
        /// <param name="connectionResult">Object containing Connections to re create.</param>
        private void GetConnectionInformation(ProjectDomainObjectBase device,
            DeviceInfoAndConnectionsResult connectionResult)
        {
            // Gathers everything CreateConnectionAfterReplace needs. Each connected object is
            // sorted into a link position, an upstream connection or a fed connectable. Shade
            // output assignments, remote zones and shade groups are collected after that.
            var connectionInfo = new ConnectionInfo(device);
            var allConnectedObjects = connectionInfo.GetAllConnectedObjects();
            // Processor-wired links are left out of LinkNodeConnections.
            var autoWiredLinks = connectionInfo.GetProcessorWiredLinkConnections().OfType<Link>();
            // Distinct stops the same connected object from being recorded twice.
            foreach (var connectable in allConnectedObjects.Distinct())
            {
                // Picks the first link this connectable is on whose type
                // IsSupportedLinkConnectionOnCanvas accepts. Connectables on no such link fall
                // through to the connection branches below.
                var link = connectable.ConnectedTo().OfType<Link>().FirstOrDefault(connLink => IsSupportedLinkConnectionOnCanvas(connLink.LinkInfo.LinkType.GetLinkConnectionType()));
                if (link != null)
                {
                    var connectedDevice = DomainObjectUtilities.GetDeviceFromConnectable(connectable);
                    var tlinkNodeOfConnectedDevice = Singleton<ConnectionStrategyUtility>.Instance.GetTLinkNodeOfDevice(connectedDevice);
                    var linkOfTLinkNode = GetTlink(tlinkNodeOfConnectedDevice);
                    int? adjustmentForOrder = null;
                    if (tlinkNodeOfConnectedDevice != null)
                    {
                        // The node's change-in-progress flag is set here, and this class never
                        // clears it.
                        tlinkNodeOfConnectedDevice.IsDeviceModelInfoChangeInProgress = true;
                        // When the node is not first and the node before it holds no device,
                        // SortOrder + 1 is stored; SortOrder 3 with a deviceless node 2 gives 4.
                        // When the node is first and its T-link is not the link's own TLink, 0 is
                        // stored. Otherwise the adjustment stays null.
                        if (tlinkNodeOfConnectedDevice.SortOrder != 0
                            && linkOfTLinkNode.ObservableChildTLinkNodes[tlinkNodeOfConnectedDevice.SortOrder - 1].Device == null)
                        {
                            adjustmentForOrder = tlinkNodeOfConnectedDevice.SortOrder + 1;  //Order can change after removing device from tlinknode, hence capture potential change
                        }
                        else if (tlinkNodeOfConnectedDevice.SortOrder == 0 && linkOfTLinkNode != link.TLink)
                        {
                            adjustmentForOrder = tlinkNodeOfConnectedDevice.SortOrder;  //as tlinknode will move to 1st position
                        }
                    }
                    // This order becomes LinkOrder, which sets the order in which link entries are
                    // restored.
                    var connectableSortOrder = connectedDevice.GetLinkOrder();

                    if (!autoWiredLinks.Contains(link))
                    {
                        PowerSupplyTLink supplyTlink = null;
                        // For T-tap-capable link types, the recorded connection is the power
                        // supply output of the enclosing PowerSupplyTLink. That T-link is either
                        // the node's own T-link or its nearest PowerSupplyTLink ancestor. Without
                        // one, the link itself is recorded.
                        if (link.LinkInfo.LinkType.IsTTapSupported())
                        {
                            supplyTlink = (linkOfTLinkNode is PowerSupplyTLink) ? (PowerSupplyTLink)linkOfTLinkNode : (PowerSupplyTLink)linkOfTLinkNode.GetAncestorObject(ObjectType.PowerSupplyTLink);
                        }

                        IConnection connection = supplyTlink != null ? supplyTlink.PowerSupplyOutput : link;


                        // The current power supply output of the device is kept so that restore
                        // can reassign or unassign it.
                        connectionResult.LinkNodeConnections.Add(new LinkConnectionInfoToRetain(connection,
                                                                    connectableSortOrder,
                                                                    adjustmentForOrder,
                                                                    linkOfTLinkNode,
                                                                    connectedDevice.PowerSupplyOutputAssignedTo));
                    }
                }
                else 
                {
                    // Covers connectables that belong to the device, have the device's Id, or are
                    // not among the device's connected objects. For these, the device's upstream
                    // connections are recorded instead.
                    if(IsDeviceConnectableItself(device, (ProjectDomainObjectBase)(object)connectable))
                    {
                        foreach(var connTo in connectable.ConnectedTo())
                        {
                            // Power supply output connections are left out here, and only the
                            // first connection per owner is kept.
                            if(!connTo.ConnectionTypes.Contains(OutputConnection.PowerSupplyOutput) && 
                                connTo.ConnectionOwner != null &&
                                !connectionResult.Connections.Any(c => c.ConnectionOwner == connTo.ConnectionOwner)) {
                                connectionResult.Connections.Add(connTo);
                            }
                        }
                    }
                    else
                    {
                        // Here the device feeds the connectable. Only its first connection is
                        // used, and the order is computed the same way restore looks it up.
                        var connectionTo = connectable.ConnectedTo().First();
                        var intersectedConnectionType = connectionTo.ConnectionTypes.Intersect(connectable.ConnectionTypes);
                        ModelInfo modelInfoOfConnectedSwitchLegAssignment = null;
                        int order;
                        if (intersectedConnectionType.Any() && intersectedConnectionType.First().Parent == ConnectionType.Link)
                        {
                            // For a link type, the order is the connection's position among the
                            // owner's connections of the shared types. For example, index 1 in
                            // that combined list is stored as 1.
                            order = GetOwnerConnections((device as IConnectionOwner), intersectedConnectionType).IndexOf(connectionTo);
                        }
                        else
                        {
                            order = ((DomainObjectBase)connectionTo).SortOrder;
                        }

                        if (connectable is SwitchLegFixtureAssignment)
                        {
                            // For a switch leg fixture assignment, the parent switch leg's current
                            // interface solution is stored with the entry and reapplied on
                            // restore.
                            modelInfoOfConnectedSwitchLegAssignment = ((connectable as FixtureAssignment).BelridorParent as SwitchLeg).GetInterfaceSolution();
                        }
                        // Sensors connected to this connectable are stored as its associated
                        // connectables, except those already recorded as main connectables.
                        connectionResult.Connectables
                                        .Add(new ConnectableInfo(connectable,
                                               GetConnectedObjects(connectable).Where(cnb => !connectionResult.Connectables.Select(cnbInfo => cnbInfo.Connectable).Contains(cnb)).ToList(),
                                               intersectedConnectionType.ToList(),
                                               order,
                                               modelInfoOfConnectedSwitchLegAssignment));
                    }


                }
            }
            
            // OrderBy is a stable sort, so entries with equal LinkOrder keep their capture order.
            connectionResult.LinkNodeConnections = connectionResult.LinkNodeConnections.OrderBy(linkConnection => linkConnection.LinkOrder).ToList();

            foreach (var psoItem in connectionInfo.GetAllShadePowerSupplyOutputs().OfType<PowerSupplyOutput>()!)
            {
                // Only the first device assigned to each shade output is recorded, keyed by the
                // output number.
                var assignedPowerDrawnDevice = psoItem.ObservableAssignedPowerDrawnDevices.FirstOrDefault();
                if (assignedPowerDrawnDevice != null)
                {
                    connectionResult.PowerSupplyOutputNumberToDeviceOnOutputMap.Add((int)psoItem.OutputNumber, assignedPowerDrawnDevice);
                }
            }

            if (device is ControlStation)
            {
                var cs = ((ControlStation)device);
                var csd = cs.ObservableControlStationDevices.First();
                // Remote zones are keyed by the position of their zone control UI, which
                // CreateRemoteZoneConnection uses to find the matching UI.
                csd.ChildZoneControlUIs.Where(zoneUI => zoneUI.IsRemoteZone && zoneUI.AssignedZone != null).ToList()
                                        .ForEach(zoneUI => connectionResult.RemotelyAssignedZones.Add(csd.ChildZoneControlUIs.IndexOf(zoneUI),
                                                                                                       zoneUI.AssignedZone));
            }
            else if (device is ControlStationDevice)
            {
                ControlStationDevice csd = (ControlStationDevice)device;                               
                csd.ChildZoneControlUIs.Where(zoneUI => zoneUI.IsRemoteZone && zoneUI.AssignedZone != null).ToList()
                    .ForEach(zoneUI => connectionResult.RemotelyAssignedZones.Add(csd.ChildZoneControlUIs.IndexOf(zoneUI),
                                                                                   zoneUI.AssignedZone));
            }
            else if (device is SensorBase)
            {
                SensorBase sensor = (SensorBase)device;

                // The list is copied with ToList first; the parent shade group of each association
                // is what restore uses.
                var shadegroupAssosciations = sensor.GetAssignedShadeGroupSensorAssociations().ToList();
                foreach(ShadeGroupSensorAssociation shadegroupAssosciation in shadegroupAssosciations)
                {
                    var parentShadeGroup = shadegroupAssosciation.BelridorParent as ShadeGroup;
                    connectionResult.ShadeGroups.Add(parentShadeGroup);
                }
            }
        }

        private bool IsDeviceConnectableItself(ProjectDomainObjectBase device, ProjectDomainObjectBase connectable)
        {
            // True when the connectable has the device as an ancestor of the device's object type,
            // or has the same Id. It is also true when the device owns connections but is not
            // connected to this connectable.
            return (connectable.GetAncestorObject(device.ObjectType) != null &&
                    connectable.GetAncestorObject(device.ObjectType).Id == device.Id) ||
                   device.Id == connectable.Id ||
                   (device is IConnectionOwner &&
                    !((IConnectionOwner)device).GetConnectedObjects().Contains((IConnectable)(object)connectable));
        }

        /// <summary>
        /// Adds to the list of newly created links for the replace operation so that the link manager can be updated if required.
        /// </summary>
        /// <param name="connection"> The new link that was created during the replace operation.</param>
        internal void AddNewlyCreatedConnections(IConnection connection)
        {
            // The connection is turned into its Link and kept until the next cleanup. During
            // restore the list is copied into the caller's updated links.
            newLinks.Add(DomainObjectUtilities.GetLinkFromConnection(connection));
        }

        private List<IConnection> GetOwnerConnections(IConnectionOwner ownerDevice, IEnumerable<ConnectionType> connectionTypes)
        {
            var connections = new List<IConnection>();
            // Connections are appended type by type, so the list order depends on the order of
            // connectionTypes.
            connectionTypes.ForEach(connType => connections.AddRange(ownerDevice.GetConnections(connType).Connections));
            return connections;
        }

        private bool ConnectDevice(IConnection connection, ProjectDomainObjectBase device)
        {
            // Returns false when none of the device's connectables shares a parent connection type
            // with the recorded connection.
            bool hasValidConnection = false;
            var connectableOwner = device as IConnectableOwner;
            if (connectableOwner != null && connectableOwner.GetConnectables().Any(conn
                => conn.ConnectionTypes.Any(cnt => connection.ConnectionTypes.Any(cnc => cnc.Parent == cnt.Parent))))
            {
                hasValidConnection = true;
                // First tries the recorded connection itself. If that fails, it retries with a
                // null connection, leaving port selection to ConnectionStrategyUtility.
                if (!Singleton<ConnectionStrategyUtility>.Instance.Connect(connection, connection.ConnectionOwner, connectableOwner, overwriteConnected: true))
                {
                    hasValidConnection = Singleton<ConnectionStrategyUtility>.Instance.Connect(null, connection.ConnectionOwner, connectableOwner, overwriteConnected: true);
                }
            }

            return hasValidConnection;
        }

        private bool IsSupportedLinkConnectionOnCanvas(ConnectionType connectionType)
        {
            // A link type must be supported on the canvas and must not be wireless. Without the
            // advanced canvas features, the one link type named in the else branch is accepted
            // even when wireless.
            if (connectionType is LinkConnection)
            {
                LinkConnection linkConnection = (LinkConnection)connectionType;
                if (TorlanorConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
                {
                    return linkConnection.LinkType.IsCanvasConnectionSupported() && !linkConnection.LinkType.IsWirelessLinkConnection();
                }
                else
                {
                    return linkConnection.LinkType.IsCanvasConnectionSupported() && (linkConnection.LinkType == LinkType.Clipsal || !linkConnection.LinkType.IsWirelessLinkConnection());
                }
            }

            // Among non-link types, only the power supply output whose parent type is
            // PowerSupplyOut counts.
            return connectionType is OutputConnection && connectionType == OutputConnection.PowerSupplyOutput
                && connectionType.ParentConnectionType == ParentConnectionType.PowerSupplyOut;
        }

        private TLink GetTlink(TLinkNode tlinkNode)
        {
            // Null for a missing node or for a node whose parent is not a TLink.
            TLink link = null;
            if (tlinkNode != null)
            {
                link = tlinkNode.BelridorParent as TLink;
            }
            return link;
        }

        private IEnumerable<IConnectable> GetConnectedObjects(IConnectable conn)
        {
            // Only Sensor objects are returned; a connectable that owns no connections yields an
            // empty list.
            if (conn is IConnectionOwner)
            {
                return ((IConnectionOwner)conn).GetConnectedObjects().OfType<Sensor>();
            }
            return new List<IConnectable>();
        }

        private void ResetLinkProperties(Link link, LinkAssignmentType oldLinkAssignmentType)
        {
            // Undoes SetLinkProperties, using the value that method returned.
            link.AllowRecalculatePowerAssignment = true;
            TLink.LinkAssignmentType = oldLinkAssignmentType;
        }

        private LinkAssignmentType SetLinkProperties(Link link)
        {
            // TLink.LinkAssignmentType is static, so the switch to manual assignment affects every
            // T-link until ResetLinkProperties restores it.
            LinkAssignmentType oldLinkAssignmentType = TLink.LinkAssignmentType;
            TLink.LinkAssignmentType = LinkAssignmentType.DeviceLevelManualAssignment;
            link.AllowRecalculatePowerAssignment = false;

            return oldLinkAssignmentType;
        }

        private ReadOnlyCollection<ModelInfo> GetInterfaceCollectionForSwitchLeg(SwitchLeg parentSwl)
        {
            // Returns null unless the switch leg is assigned to a switch leg controller. If its
            // zone has a locally assigned UI or an address on a link, the zone's compatible
            // interfaces are used. Otherwise the choice is the leg's ballast interface results
            // when it is on a link, or the controller's compatible load interfaces when it is not.
            if (parentSwl.IsAssignedToSwitchLegController)
            {
                var parentZone = parentSwl.AssociatedZone;
                if (parentZone != null)
                {
                    if (parentZone.LocallyAssignedZoneControlUI != null || parentZone.AddressOnLink != null)
                    {
                        return parentZone.CompatibleInterfaceSolutionModelInfos;
                    }
                }

                if (parentSwl.IsAssignedToLink)
                {
                    return parentSwl.BallastInterfaceResults;
                }
                else
                {
                    return parentSwl.SwitchLegControllerAssignedTo.CompatibleLoadInterfaceModelInfos;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
