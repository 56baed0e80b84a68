/*
 * Part of the link domain object. It decides whether a QS wireless or CLW link's device order must
 * be reversed, and detaches devices from the link, moving power draws from a removed power supply
 * onto the link. It sets or clears thermostat remote zones as HVAC controllers join or leave a
 * Proc81 link, and moves ESN modules of LV DIN-rail panels into a tapped daisy chain. It also
 * reports connection, ordering and instance data. DisconnectFromLinkInternal depends on its order:
 * it collects the powered nodes, unassigns the device and runs the deletion check, and only a
 * surviving link is reversed and then re-powered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents a single link in the system, ie all the devices connected to a specific link . 
    /// It inherits from its superclass, DomainObjectGroupBase, by:
    /// - Overriding the Name property,
    /// implementing three link-specific interfaces of:
    /// - IConnection, defining object who wants to establish connections with other connection-enabled objects.
    /// - IAssociationObject, defining an object that takes part in associations with other objects
    /// - IInstanceDataProvider, defining objects that can provide instance data and set instance data
    /// </summary>
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        #region Properties

        /// <summary>
        /// When the device sits in a QS DIN-rail panel, assigns every non-processor device of that
        /// panel to this link's TLink. SkipReordering is raised before the assignments and is not
        /// reset here. Devices outside such a panel cause no change.
        /// </summary>
        private void AssignDinRailDevicesOnLinkIfRequired(DomainDeviceBase deviceOnSourceLink)
        {
            Enclosure deviceOnSourceLinkParent = deviceOnSourceLink.BelridorParent as Enclosure;

            if (deviceOnSourceLinkParent != null && deviceOnSourceLinkParent.IsQSDinRailPanel)
            {
                this.SkipReordering = true;

                // A device is skipped only when the first link it is assigned to is this link; a
                // device with no link, or one whose first link differs, is reassigned.
                foreach (var device in deviceOnSourceLinkParent.ObservableEnclosureDevices.Where(device => !device.IsProcessor && (device.GetLinksAssignedTo().Count<Link>() == 0 || !device.GetLinksAssignedTo().First<Link>().Equals(this))))
                {
                    deviceOnSourceLinkParent.AssignDeviceOfPanelOnLink(device, TLink, true);
                }
            }
        }

        /// <summary>
        /// The check and the reversal both use only the argument, so calling it on any instance
        /// gives the same result for a given link.
        /// </summary>
        internal void ReverseLinkOrderAfterSplit(Link link)
        {
            if (this.IsLinkReversalRequired(link))
            {
                link.ReverseDevicesOnLinkInternal();
            }
        }

        /// <summary>
        /// Returns true only for QS wireless or CLW links whose visible device nodes start with a
        /// non-power-supply device, end with a power supply that is not a QS shade power supply,
        /// and keep all non-shade power supplies together at the tail. QS shade supplies are
        /// ignored in the scan. For example, [keypad, dimmer, PS] gives true, while [keypad, PS,
        /// dimmer, PS] gives false because the dimmer follows a supply. Any other link type gives
        /// false.
        /// </summary>
        public bool IsLinkReversalRequired(Link link)
        {
            bool reverseLink = false;

            if ( link.LinkInfo.LinkType == LinkType.QSWirelessLink || link.LinkInfo.LinkType == LinkType.ClwLink)
            {
                // Only visible device-type nodes count, taken in the TLink's child order.
                var confignedTLinkNodes = link.TLink.ObservableChildTLinkNodes.Where(node => node.TLinkNodeType == TLinkNodeType.Device && node.IsTLinkNodeVisible).ToList();

                if (confignedTLinkNodes.Count > 0)
                {
                    var firstDevice = confignedTLinkNodes.FirstOrDefault().Device;
                    var lastDevice = confignedTLinkNodes.LastOrDefault().Device;

                    if (firstDevice != null && !firstDevice.IsPowerSupplyDevice() && lastDevice != null && lastDevice.IsPowerSupplyDevice() && !lastDevice.IsQSShadePowerSupply)
                    {
                        reverseLink = true;
                        bool isRePSFound = false;

                        // isRePSFound becomes true at the first non-shade power supply and then
                        // stays true, because any later non-supply device ends the loop with
                        // false.
                        foreach (var node in confignedTLinkNodes)
                        {
                            if (!node.Device.IsQSShadePowerSupply)
                            {
                                if (!node.Device.IsPowerSupplyDevice() && isRePSFound)
                                {
                                    reverseLink = false;
                                    break;
                                }
                                else
                                {
                                    isRePSFound = node.Device.IsPowerSupplyDevice();
                                }
                            }
                        }
                    }
                }
            }

            return reverseLink;
        }

        /// <summary>
        /// Unassigns the device to link mapping when connections with the link are removed through table-view.
        /// This method should only be called when connection is removed on table-view..
        /// </summary>
        /// <param name="item"></param>
        internal void DisconnectFromLinkInternal(IConnectable item)
        {
            // The device is resolved from a LinkNode's parent device, the item itself, or a
            // Sensor's parent device. A LinkNode whose parent is a SmartLamp is handled
            // separately. For any other item, only the deletion check and reversal run.
            DomainDeviceBase device = null;
            SmartLamp smartLamp = null;

            if (item is LinkNode)
            {
                LinkNode linkNode = item as LinkNode;
                device = linkNode.BelridorParent as DomainDeviceBase;
                if (device == null)
                {
                    smartLamp = linkNode.BelridorParent as SmartLamp;
                }
            }
            else if (item is DomainDeviceBase)
            {
                device = item as DomainDeviceBase;
            }
            else if (item is Sensor)
            {
                device = ((Sensor)item).BelridorParent as DomainDeviceBase;
            }

            //Create a list to hold all of the TLinkNodes that are powered by the device that is being disconnected from the Link
            List<TLinkNode> tLinkNodesThatAreaPoweredByDevice = new List<TLinkNode>();

            //Ensure that the device that is being disconnected from the link is a DomainDeviceBase
            if (device != null)
            {
                //Check to see if the device is a power supply
                if (device.ModelInfo.PowerSupplyInfo != null && !device.IsShadePowerSupplyOrSupplyingPowerToShade)
                {
                    //Loop through all of the PowerSupplyOutputs of the device and add all of the TLinkNodes that are assigned to that PowerSupplyOutput to the list of TLinkNodes 
                    //that are being powered by the device that is being disconnected from the link
                    device.ObservablePowerSupplyOutputs.ToList().ForEach(pso =>
                        tLinkNodesThatAreaPoweredByDevice.AddRange(pso.GetAssignedPowerDrawnDevices().Select(d => d.GetVisibleTLinkNodeForDevice()))
                    );
                }

                // The powered nodes are gathered above, before the device is unassigned; they are
                // used only once the link is known to survive.
                UnAssignDeviceAsEnclosureOrLinkNode(this, device);
            }
            else if (smartLamp != null && this.Equals(smartLamp.LinkNode.LinkAssignedTo))
            {
                UnassignLinkNode(smartLamp.LinkNode);
            }
            // If this removes the link, no reversal or power redistribution follows.
            DeleteLinkIfRequired();
            if (!IsDeleted)
            {
                // Reversal runs before power is re-drawn, so the new supplies are chosen on the
                // already reordered link.
                this.ReverseLinkOrderAfterSplit(this);

                tLinkNodesThatAreaPoweredByDevice.ForEach(
                    delegate(TLinkNode tLinkNode)
                    {
                        //Use the DrawPowerForCutPatsedDevices method to ensure that the devices in the list (the devices that are being powered by the device that is getting disconnected from the link) 
                        //are drawing power from a new power supply on the link
                        if (tLinkNode != null)
                            this.DrawPowerForCutPatsedDevices(tLinkNode);
                    });
            }
        }

        /// <summary>
        /// Acts only when this is a Proc81 link owned by a Palladiom thermostat control station and
        /// the controller is a third-party device or a fake BACnet HVAC enclosure device. The zone
        /// comes from the controller's first switch leg. If the controller has a link node on this
        /// link, a zone control UI receives the zone; otherwise the UI that holds the zone releases
        /// it. PreValidationExceptions are collected on the clipboard context and not thrown.
        /// </summary>
        public void AssignOrUnassignRemoteZoneBasedOnHVACControllerLink(DomainDeviceBase controllerDevice)
        {
            ControlStationDevice hvacControlStation;

            bool isCompatibleDevice = controllerDevice is ThirdPartyDevice || (controllerDevice is EnclosureDevice && ((EnclosureDevice)controllerDevice).EnclosureDeviceType.IsFakeBacnetHvacController());

            if (this.LinkInfo.LinkType == LinkType.Proc81 && ((hvacControlStation = this.ConnectionOwner as ControlStationDevice) != null) && hvacControlStation.IsPalladiomThermostat && isCompatibleDevice)
            {
                try
                {
                    Zone hvacZone = controllerDevice.GetAssignedSwitchLegs().FirstOrDefault()?.AssociatedZone;
                    if (hvacZone != null)
                    {
                        if (controllerDevice.ObservableLinkNodes.Any(ln => this.Equals(ln.LinkAssignedTo)))
                        {
                            // The default choice is the first UI with no assigned zone, or null
                            // when every UI is taken.
                            ZoneControlUI remoteZone = hvacControlStation.ObservableZoneControlUIs.FirstOrDefault(zcui => zcui.AssignedZone == null);

                            if (hvacControlStation.IsConfiguredForSplitZone)
                            {
                                ThirdPartyDevice tphvacController = controllerDevice as ThirdPartyDevice;

                                if (tphvacController != null)
                                {
                                    // On a split-zone thermostat, a COOL controller targets the
                                    // cool-only UI and a HEAT controller targets the first UI that
                                    // is not cool-only, whether or not that UI is free.
                                    if (tphvacController.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyCool)
                                    {
                                        remoteZone = hvacControlStation.ObservableZoneControlUIs.FirstOrDefault(zcui => zcui.IsConfiguredOnlyForCoolZone);
                                    }
                                    else if (tphvacController.ThirdPartyHVACProperties.ZoneConfigurationType == ZoneConfigurationTypes.OnlyHeat)
                                    {
                                        remoteZone = hvacControlStation.ObservableZoneControlUIs.FirstOrDefault(zcui => !zcui.IsConfiguredOnlyForCoolZone);
                                    }
                                    else if (remoteZone != null)
                                    {
                                        // A controller with neither type takes its type from the
                                        // free UI: a cool-only UI gives OnlyCool, any other gives
                                        // OnlyHeat.
                                        tphvacController.ThirdPartyHVACProperties.ZoneConfigurationType = remoteZone.IsConfiguredOnlyForCoolZone ? ZoneConfigurationTypes.OnlyCool : ZoneConfigurationTypes.OnlyHeat;
                                    }
                                }
                            }

                            // A UI already holding a zone is never overwritten; for example, a
                            // COOL controller whose cool-only UI is taken leaves the zone
                            // unassigned.
                            if (remoteZone != null && remoteZone.AssignedZone == null)
                            {
                                remoteZone.AssignZone(hvacZone);
                            }
                        }
                        else
                        {
                            hvacControlStation.ObservableZoneControlUIs.FirstOrDefault(zcui => hvacZone.Equals(zcui.AssignedZone))?.UnassignZone(hvacZone);
                        }
                    }
                }
                catch (PreValidationException preEx)
                {
                    ClipboardContext.Instance.HandledPreValidationExceptions.Add(preEx);
                }
            }
        }

        /// <summary>
        /// Runs only for Quantum, standalone or myRoom product types. It re-validates the time
        /// clock and occ/vac advanced settings of the link node's Area ancestor, passing on
        /// isAdded. If there is no Area ancestor, nothing happens.
        /// </summary>
        internal void ValidateTimeClockAndOccVacSettingsForQuantumOrStandaloneQS(LinkNode linkNode, bool isAdded)
        {
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                if (linkNode.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area) is Area area)
                {
                    area.ValidateAreaItems(isAdded, new[] { AreaItemType.TimeClock, AreaItemType.OccVacAdvancedSettings });
                }
            }
        }

        /// <summary>
        /// For each assigned link node whose grandparent is an LV DIN-rail enclosure, collects that
        /// enclosure's ESN module nodes from the whole TLink tree. If one already sits inside a
        /// tap, the others are moved under that tap. Otherwise a new tap is added after a
        /// link-level ESN and they are moved there. Graphical objects whose reference text changes
        /// are appended to the caller's list.
        /// </summary>
        public void HandleTLinkNodesForLVDinRailPanels(List<GraphicalDomainObjectBase> referenceTextRefreshRequiredFor)
        {
            var linkNodes = GetAssignedLinkNodes();

            foreach (LinkNode ln in linkNodes)
            {
                DomainObjectBase parent = ln.BelridorParent.BelridorParent;
                if (parent is Enclosure enc && enc.IsLVDinRailPanel)
                {
                    // The query is deferred, so each FirstOrDefault and the move loop re-evaluate
                    // it against the tree as it is at that moment.
                    IEnumerable<TLinkNode> selectedTLinkNodes = TLink.GetAllTLinkNodes().Where(
                        tLN => tLN.TLinkNodeType == TLinkNodeType.Device && tLN.Device.ModelInfo.EnclosureDeviceInfo != null && tLN.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel() &&
                               tLN.Device.BelridorParent == enc);

                    // A node whose TLink belongs to a TLinkNode is already inside a tap branch.
                    TLinkNode selectedLastTLinkNode = selectedTLinkNodes.FirstOrDefault(tLN =>  tLN.BelridorParent.BelridorParent is TLinkNode);

                    //Last ESN is already tapped and we need to move SIB to daisy chain after last ESN
                    if (selectedLastTLinkNode != null)
                    {
                        MoveTLinkNodesToDaisyChain(selectedTLinkNodes, selectedLastTLinkNode.BelridorParent.BelridorParent as TLinkNode, referenceTextRefreshRequiredFor);
                    }
                    else
                    {
                        //If last ESN is directly connected to link or device, then just add tttap and move all other tlinks into daisy chain after tap
                        selectedLastTLinkNode = selectedTLinkNodes.FirstOrDefault(tLN => tLN.BelridorParent.BelridorParent is Link);
                        if (selectedLastTLinkNode != null)
                        {
                            TLink parentLink = (TLink)selectedLastTLinkNode.BelridorParent;
                            // The tap is named with the localized TAP string and placed at the
                            // index after power is assigned to that ESN's device; a null result
                            // leaves all nodes where they are.
                            TLinkNode newTLN = parentLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TAP_KEY), parentLink.GetIndexOfTLinkNodeAfterAssigningPower(selectedLastTLinkNode.Device), null);
                            if (newTLN != null)
                            {
                                MoveTLinkNodesToDaisyChain(selectedTLinkNodes, newTLN, referenceTextRefreshRequiredFor);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves each link-level node to index 0 of the tap's first child TLink; nodes already
        /// inside a tap are skipped. Because each node is inserted at the front, link order A, B
        /// ends as B, A in the chain. Nothing moves when the tap has no child TLink collection.
        /// </summary>
        private static void MoveTLinkNodesToDaisyChain(IEnumerable<TLinkNode> tLinkNodes, TLinkNode tTapTLinkNode, List<GraphicalDomainObjectBase> referenceTextRefreshRequiredFor)
        {
            if (tTapTLinkNode.ObservableChildTLinks != null)
            {
                foreach (TLinkNode tLinkNode in tLinkNodes.Where(tLN => tLN.BelridorParent.BelridorParent is Link))
                {
                    // Siblings are recorded at the old position before the move and at the new
                    // position after it, so both places get their reference text refreshed.
                    referenceTextRefreshRequiredFor.AddRange(((TLink)tLinkNode.BelridorParent).GetAffectedSiblingGraphicalObjects(tLinkNode, null));
                    TLink tappedTLink = tTapTLinkNode.ObservableChildTLinks[0];
                    tappedTLink.RemoveAndInsertTLinkNode(tLinkNode, 0);
                    referenceTextRefreshRequiredFor.AddRange(tappedTLink.GetAffectedSiblingGraphicalObjects(tLinkNode, null));
                }
            }
        }

        #endregion

        #region IConnection Interface Implementation

        /// <summary>
        /// Returns the owner link node's parent when it is an IConnectionOwner, and null when there
        /// is no owner link node or its parent is not an owner.
        /// </summary>
        public IConnectionOwner ConnectionOwner
        {
            get
            {
                LinkNode linkNode = this.GetOwnerLinkNode();

                if (linkNode != null)
                {
                    return (linkNode.BelridorParent as IConnectionOwner);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the enumerable of connection types with regards to the type of link.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                //Eco control of fixtures requires link type to be EcoLoad for references to enable
                if (IsFixtureControllerLink())
                {
                    // Otherwise the single connection type comes from the link type.
                    return new[] { LinkConnection.EcoLoad };
                }

                return new[] { LinkInfo.LinkType.GetLinkConnectionType() };
            }
        }

        /// <summary>
        /// Updates all the Connectables.
        /// </summary>
        public void UpdateConnectedConnectables()
        {
            OnPropertyChanged("Connectables");
        }

        /// <summary>
        /// Returns if the link can accept any more connectables.
        /// </summary>
        public bool AllowMoreConnectable => true;

        /// <summary>
        /// Uses the owner link node's SortOrder when one exists, so an owned link sorts with its
        /// owner; otherwise it uses the link's own SortOrder.
        /// </summary>
        public int Order
        {
            get
            {
                int order = SortOrder;
                LinkNode ownerLinkNode = GetOwnerLinkNode();
                if (ownerLinkNode != null)
                {
                    order = ownerLinkNode.SortOrder;
                }

                return order;
            }
        }

        #endregion

        #region IInstanceDataProvider<LinkInstanceData> Members
        /// <summary>
        /// Gets the instance data for this link
        /// </summary>
        /// <returns>this links representative ImsLink</returns>
        public LinkInstanceData GetInstanceData()
        {
            // Copies identity, name and the current subnet and RF channel values into a new
            // snapshot.
            return new LinkInstanceData
            {
                Id = Id,
                ObjectType = ObjectType,
                XId = Xid,
                SubnetAddress = SubnetAddress.Value,
                SystemRFChannel = SystemRFChannel.Value,
                Name = Name
            };
        }

        /// <summary>
        /// The subnet goes through its property directly, but the RF channel goes through
        /// UpdateTemplatedSystemRFChannel, so a channel the setter rejects is still stored.
        /// </summary>
        public void SetInstanceData(LinkInstanceData instanceData)
        {
            SubnetAddress = instanceData.SubnetAddress;
            UpdateTemplatedSystemRFChannel(instanceData.SystemRFChannel);
        }

        #endregion IInstanceDataProvider<LinkInstanceData> Members

        //RF Channel updation when there are error in design like RF conflict etc.
        public void UpdateTemplatedSystemRFChannel(byte newSystemRFChannel)
        {
            // Tries the validating setter first; on a PreValidationException it writes the backing
            // field directly, marks the link dirty and logs the bypassed error at debug level.
            try
            {
                this.SystemRFChannel = newSystemRFChannel;
            }
            catch (PreValidationException exception)
            {
                systemRFChannel = newSystemRFChannel;
                MarkDirty(true);
                Log.LogDebug("Link: {ID} RFChannel is set to {newChannel} forcefully to bypass error: {errorMessage}", Id, newSystemRFChannel, exception.Message);
            }
        }

        /// <summary>
        /// True when both links report the same LinkType in their LinkInfo.
        /// </summary>
        private bool HasSameLinkType(Link link)
        {
            return link.LinkInfo.LinkType == LinkInfo.LinkType;
        }
    }
}
