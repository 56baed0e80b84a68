/*
 * A communication link's behaviour around its devices is handled here. It keeps an optional colour
 * association in step with whether the link has drawings, and it finds the devices and drawings
 * next to a changed device so they can be redrawn. It also reverses device order on branched
 * links, clones the link during paste, loads its link nodes from the project database on demand,
 * and picks free zone addresses. Branched links (RequiresTTapLink or a non-null TLink) route the
 * work through TLink and its TLinkNode children. Other links sort DevicesOnLink by
 * OrderOnCommunicationLink. Paste relies on ClipboardContext.Instance.Cache mapping each original
 * object to its clone, and only devices already present in that cache are wired onto the cloned
 * link.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.GuiFramework;

    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection
    {
        /// <summary>
        /// Updates the drawing properties of the associated graphical link drawing properties association
        /// </summary>
        /// <param name="domainObject">The domain device.</param>
        public void UpdateGraphicalLinkColorAssociation(ProjectDomainObjectBase domainObject, bool updateGraphicalData = true)
        {
            // Nothing happens unless IsGraphicalLinkColorAssociationRequired(false) holds: neither
            // the association nor any drawing is touched.
            if (IsGraphicalLinkColorAssociationRequired(false))
            {
                // Update graphical data of user defined new user Link etc.
                if (!IsDeleted)
                {
                    // Holds at most one owner drawing to redraw. It is set only when the
                    // association is created or deleted below, or in the emergency switch-leg
                    // case.
                    GraphicalDomainObjectBase graphicalDomainObjectBase = null;
                    var linkAssignedGraphicalDomainObjects = GetLinkAssignedGraphicalDomainObjects();

                    // The association is created only when it is missing and the link has assigned
                    // drawings, and deleted only when it exists and none remain, so its presence
                    // follows whether any drawing is assigned.
                    if (this.AssociatedGraphicalLinkColorAssociation == null)
                    {
                        if (linkAssignedGraphicalDomainObjects.Any())
                        {
                            // Creation goes through a command object that is built for this link
                            // and executed at once.
                            AddNewGraphicalLinkColorAssociationCommand addNewGraphicalLinkColorAssociationCommand = new AddNewGraphicalLinkColorAssociationCommand(this);
                            addNewGraphicalLinkColorAssociationCommand.Execute();

                            // The owner's drawing is picked for redrawing because the link's
                            // colour association has just changed.
                            if (ConnectionOwner != null && ConnectionOwner.GetAssignedGraphicalObject() != null)
                            {
                                graphicalDomainObjectBase = ConnectionOwner.GetAssignedGraphicalObject();
                            }
                        }
                    }
                    else
                    {
                        if (!linkAssignedGraphicalDomainObjects.Any())
                        {
                            this.AssociatedGraphicalLinkColorAssociation.Delete();

                            if (ConnectionOwner != null && ConnectionOwner.GetAssignedGraphicalObject() != null)
                            {
                                graphicalDomainObjectBase = ConnectionOwner.GetAssignedGraphicalObject();
                            }
                        }
                    }

                    // this case is for T-tap links after deletion of all emergency loads
                    if (graphicalDomainObjectBase == null
                            && ConnectionOwner != null
                        && domainObject is SwitchLeg switchLeg
                        && EmergencyModeTypeExtensionMethods.IsEmergencyModeType(switchLeg.EmergencyModeType))
                    {
                        // Even with no association change, the owner drawing is redrawn when the
                        // changed object is a switch leg whose EmergencyModeType is an emergency
                        // mode.
                        graphicalDomainObjectBase = ConnectionOwner.GetAssignedGraphicalObject();
                    }

                    if (graphicalDomainObjectBase != null)
                    {
                        // Only one owner drawing is redrawn here; the changed object's own
                        // drawings are handled by the loop below.
                        graphicalDomainObjectBase.UpdateGraphicalData();
                    }
                }

                // Update graphical data of all affected devices and links for the changed value
                if (updateGraphicalData)
                {
#pragma warning disable IDE0200 // Remove unnecessary lambda expression - Lambda expression needed here - Complexity diff not realized
                    // This runs even when the link is deleted, because only the block above checks
                    // IsDeleted. With the default updateGraphicalData of true, every non-deleted
                    // drawing of the changed object is redrawn.
                    GetAllGraphicalObject(domainObject).Where(gdo => !gdo.IsDeleted).ForEach(gdo => gdo.UpdateGraphicalData());
#pragma warning restore IDE0200 // Remove unnecessary lambda expression
                }
            }
        }

        /// <summary>
        /// Adds the new drawing properties association.
        /// </summary>
        internal void AddNewGraphicalLinkColorAssociationInternal()
        {
            // The new single child is created from the link's current LinkType, so its kind
            // follows the link type at the moment of creation.
            GraphicalLinkColorAssociationSingleChild.SetNew(LinkInfo.LinkType);
        }

        /// <summary>
        /// Gets all graphical object.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        /// <returns> The list of all assigned graphical objects.</returns>
        private IEnumerable<GraphicalDomainObjectBase> GetAllGraphicalObject(ProjectDomainObjectBase domainObject)
        {
            // Switch legs supply their drawings through their own method. Every other object uses
            // its read-only assigned collection.
            if (domainObject is SwitchLeg switchLeg)
            {
                return switchLeg.GetAssignedGraphicalObjects();
            }

            return domainObject.AssignedGraphicalObjectReadOnlyCollection.AsEnumerable();
        }

        /// <summary>
        /// Gets all the ancestor nodes for specified device
        /// </summary>
        /// <param name="device">specified device</param>
        /// <returns>IEnumerable of ILinkAssignable</returns>
        public IEnumerable<ILinkAssignable> GetAncestorDevicesOnLink(ILinkAssignable device)
        {
            // An empty list is returned for a null device, and on the unbranched path for a device
            // that is not on the link.
            List<ILinkAssignable> devicesOnLink = new ();
            if (device != null)
            {
                if (TLink != null)
                {
                    // On branched links the device's node is located and the ancestor search is
                    // handed to the TLink with its flag set to false.
                    var tlinkNode = TLinkNode.GetTLinkNodeOfDevice(device as DomainDeviceBase, null);
                    devicesOnLink.AddRange(TLink.GetAncestorDevicesOnLink(tlinkNode, false));
                }
                else
                {
                    // For non T-Tap Links
                    List<ILinkAssignable> devicesOnLinkOrdered = new ();
                    // Example: devices with orders 3, 1, 2 sort to 1, 2, 3. For the device with
                    // order 3, IndexOf gives 2 and Take(2) returns the devices with orders 1 and
                    // 2.
                    devicesOnLinkOrdered.AddRange(DevicesOnLink.OrderBy(deviceOnLink => deviceOnLink.OrderOnCommunicationLink));
                    int deviceIndex = devicesOnLinkOrdered.IndexOf(device);
                    if (deviceIndex > -1)
                    {
                        devicesOnLink.AddRange(devicesOnLinkOrdered.Take(deviceIndex));
                    }
                }
            }

            return devicesOnLink;
        }

        /// <summary>
        /// Same-sheet variant: passes false, so branched links use GetAfftectedSiblingDevices on
        /// the TLink rather than the cross-sheet lookup.
        /// </summary>
        public IEnumerable<ProjectDomainObjectBase> GetAfftectedSiblingDevices(DomainDeviceBase device)
        {
            return GetAfftectedSiblingDevices(device, false);
        }

        /// <summary>
        /// Cross-floor variant: passes true, selecting GetCrossSheetSiblingDevices on branched
        /// links. A device that is not a DomainDeviceBase becomes null and yields an empty list.
        /// </summary>
        public virtual IEnumerable<ProjectDomainObjectBase> GetCrossFloorSiblingDevices(ProjectDomainObjectBase device)
        {
            return GetAfftectedSiblingDevices(device as DomainDeviceBase, true);
        }
        /// <summary>
        /// Chooses one of three routes. Branched links with a visible node ask the TLink. Branched
        /// links without one fall back to the QP2 first-link case. Unbranched links use ordered
        /// neighbours.
        /// </summary>
        private IEnumerable<ProjectDomainObjectBase> GetAfftectedSiblingDevices(DomainDeviceBase device, bool isCalledForReferenceCreation)
        {
            List<DomainDeviceBase> siblingDevices = new ();

            if (device != null)
            {
                if (RequiresTTapLink)
                {
                    // The node used is the one visible for this particular link, since a device
                    // can have nodes on several links.
                    var visibleDeviceNode = device.GetVisibleTLinkNodeForDevice(this);

                    if (visibleDeviceNode != null)
                    {
                        var tLink = visibleDeviceNode.BelridorParent as TLink;
                        if (isCalledForReferenceCreation)
                        {
                            siblingDevices.AddRange(tLink.GetCrossSheetSiblingDevices(visibleDeviceNode));
                        }
                        else
                        {
                            siblingDevices.AddRange(tLink.GetAfftectedSiblingDevices(visibleDeviceNode));
                        }

                        // When this is the first link of a QP2 and the device's node is first
                        // among the non-shade children, the device that owns this link's owner
                        // link node is affected as well.
                        if (IsFirstLinkOfQP2 && TLink.ChildTLinkNodesWithoutShades.IndexOf(visibleDeviceNode) == 0)
                        {
                            siblingDevices.Add(GetOwnerLinkNode().BelridorParent as DomainDeviceBase);
                        }
                    }
                    else
                    {
                        // Without a visible node, the only siblings come from the QP2 rule, which
                        // returns nothing unless the device is a processor on the first QP2 link.
                        siblingDevices.AddRange(GetAffectedSiblingsOfQp2FirstLink(device));
                    }
                }
                else
                {
                    // OfType drops any link-assignable entries that are not DomainDeviceBase.
                    siblingDevices.AddRange(GetSiblingsIfTapNotSupported(device).OfType<DomainDeviceBase>());
                }
            }

            return siblingDevices;
        }

        public virtual IEnumerable<GraphicalDomainObjectBase> GetAffectedSiblingGraphicalObjects(ProjectDomainObjectBase device)
        {
            return GetAffectedSiblingGraphicalObjects(device as DomainDeviceBase, false);
        }
        public virtual IEnumerable<GraphicalDomainObjectBase> GetCrossFloorAffectedSiblingGraphicalObjects(ProjectDomainObjectBase device)
        {
            return GetAffectedSiblingGraphicalObjects(device as DomainDeviceBase, true);
        }
        /// <summary>
        /// Mirrors GetAfftectedSiblingDevices, but collects each device's drawing instead and skips
        /// devices whose DefaultAssignedGraphicalObject is null.
        /// </summary>
        private IEnumerable<GraphicalDomainObjectBase> GetAffectedSiblingGraphicalObjects(DomainDeviceBase device, bool isCalledForReferenceCreation)
        {
            List<GraphicalDomainObjectBase> siblingGraphicsObject = new ();

            if (device != null)
            {
                if (RequiresTTapLink)
                {
                    var visibleNode = device.GetVisibleTLinkNodeForDevice(this);
                    if (visibleNode != null)
                    {
                        var tLink = visibleNode.BelridorParent as TLink;
                        if (isCalledForReferenceCreation)
                        {
                            // Both TLink lookups are called with null as their second argument.
                            siblingGraphicsObject.AddRange(tLink.GetCrossSheetSiblingGraphicalObjects(visibleNode, null));
                        }
                        else
                        {
                            siblingGraphicsObject.AddRange(tLink.GetAffectedSiblingGraphicalObjects(visibleNode, null));
                        }

                        if (IsFirstLinkOfQP2 && TLink.ChildTLinkNodesWithoutShades.IndexOf(visibleNode) == 0)
                        {
                            // The QP2 owner device contributes its default drawing only when one
                            // is assigned.
                            var siblingGraphicObject = (GetOwnerLinkNode().BelridorParent as DomainDeviceBase).DefaultAssignedGraphicalObject;
                            if (siblingGraphicObject != null)
                            {
                                siblingGraphicsObject.Add(siblingGraphicObject);
                            }
                        }
                    }
                    else
                    {
                        foreach (var ownerDevice in GetAffectedSiblingsOfQp2FirstLink(device))
                        {
                            if (ownerDevice.DefaultAssignedGraphicalObject != null)
                            {
                                siblingGraphicsObject.Add(ownerDevice.DefaultAssignedGraphicalObject);
                            }
                        }
                    }
                }
                else
                {
                    // GetSiblingsIfTapNotSupported always includes the device itself, so its own
                    // default drawing is part of the result when present.
                    var graphicalObjs =
                        GetSiblingsIfTapNotSupported(device).Where(d => d.DefaultAssignedGraphicalObject != null);
                    siblingGraphicsObject.AddRange(graphicalObjs.Select(d => d.DefaultAssignedGraphicalObject));
                }
            }

            return siblingGraphicsObject;
        }

        /// <summary>
        /// Method that gets all affected sibling devices in case of qp2 parent device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>list of sibling components</returns>
        private IEnumerable<DomainDeviceBase> GetAffectedSiblingsOfQp2FirstLink(DomainDeviceBase device)
        {
            List<DomainDeviceBase> siblingComponents = new ();

            // Only a processor on the first QP2 link yields siblings: the device of the first
            // non-shade child node that has one, followed by the owner device of this link's owner
            // link node.
            if (device.IsProcessor && IsFirstLinkOfQP2)
            {
                // if rf lighting is not first child of qp2, the return first child and parent qp2
                var childDevice = TLink.ChildTLinkNodesWithoutShades
                    .FirstOrDefault(node => node.GetAssociatedDevice() != null);
                if (childDevice != null)
                {
                    siblingComponents.Add(childDevice.GetAssociatedDevice());
                }

                siblingComponents.Add(GetOwnerLinkNode().BelridorParent as DomainDeviceBase);
            }

            return siblingComponents;
        }

        /// <summary>
        /// The result always starts with the device itself, even if the link is empty or the device
        /// is not on it. Neighbours are then added by link kind.
        /// </summary>
        private IEnumerable<ILinkAssignable> GetSiblingsIfTapNotSupported(DomainDeviceBase device)
        {
            var siblingsList = new List<ILinkAssignable>();

            var deviceOnLinkOrdered = new List<ILinkAssignable>();
            deviceOnLinkOrdered.AddRange(DevicesOnLink.OrderBy(deviceOnLink => deviceOnLink.OrderOnCommunicationLink));

            siblingsList.Add(device);
            if (deviceOnLinkOrdered.Any())
            {
                // Links with a first CCA repeater: the repeater's siblings are all other devices,
                // and any other device's sibling is only the repeater.
                EnclosureDevice firstRepeaterOnCCALink = GetFirstRepeaterOnCCALink();
                if (firstRepeaterOnCCALink != null)
                {
                    if (firstRepeaterOnCCALink.Equals(device))
                    {
                        siblingsList.AddRange(deviceOnLinkOrdered.Where(d => !firstRepeaterOnCCALink.Equals(d)));
                    }
                    else
                    {
                        siblingsList.Add(firstRepeaterOnCCALink);
                    }
                }
                else if (LinkInfo.LinkType.IsWirelessLinkConnection())
                {
                    // Wireless links treat the first ordered device specially. If the device is
                    // first, every other device is a sibling; otherwise only that first device is.
                    if (device == deviceOnLinkOrdered.ElementAtOrDefault(0))
                    {
                        siblingsList.AddRange(deviceOnLinkOrdered.Skip(1));
                    }
                    else
                    {
                        siblingsList.Add(deviceOnLinkOrdered.ElementAtOrDefault(0));
                    }
                }
                else
                {
                    // Wired links take the immediate neighbours. Example: with ordered A, B, C, D
                    // and the device C at index 2, B and D are added. At either end
                    // ElementAtOrDefault gives null, which is skipped.
                    var devicePos = deviceOnLinkOrdered.IndexOf(device);
                    if (devicePos >= 0)
                    {
                        ILinkAssignable prevDev = null, nextDev = null;

                        if (LinkInfo.LinkType.IsPowerPanelLink()) // for power panel links, skip all device of same BelridorParent
                        {
                            // Power panel links skip neighbours with the same BelridorParent.
                            // Example: A(P1), B(P2), C(P2), D(P3) with the device B at index 1
                            // gives A as previous and D as next. Skip(devicePos) includes B
                            // itself, but the parent test excludes it.
                            prevDev = deviceOnLinkOrdered.Take(devicePos).LastOrDefault(d => d.BelridorParent != device.BelridorParent);
                            nextDev = deviceOnLinkOrdered.Skip(devicePos).FirstOrDefault(d => d.BelridorParent != device.BelridorParent);
                        }
                        else
                        {
                            prevDev = deviceOnLinkOrdered.ElementAtOrDefault(devicePos - 1);
                            nextDev = deviceOnLinkOrdered.ElementAtOrDefault(devicePos + 1);
                        }

                        if (prevDev != null)
                        {
                            siblingsList.Add(prevDev);
                        }

                        if (nextDev != null)
                        {
                            siblingsList.Add(nextDev);
                        }
                    }
                }
            }

            return siblingsList;
        }

        /// <summary>
        /// Reverses the device on link.
        /// </summary>
        /// <param name="newAddedDevice">Newly addded device.</param>
        internal void ReverseDevicesOnLinkInternal(DomainDeviceBase newAddedDevice)
        {
            // Reversal is considered only on branched links, for a new device that neither is nor
            // powers a shade power supply, and only when that device is among the non-shade child
            // nodes.
            bool shouldReverseDevicesOnLink = false;
            if (newAddedDevice != null)
            {
                if (RequiresTTapLink && !newAddedDevice.IsShadePowerSupplyOrSupplyingPowerToShade)
                {
                    // This LINQ query is deferred, so it is re-evaluated by Contains, by the
                    // foreach and by LastOrDefault.
                    var devicesOnLinkOrdered = TLink.ChildTLinkNodesWithoutShades.Where(node => node.GetAssociatedDevice() != null)
                        .Select(node => node.GetAssociatedDevice());

                    if (devicesOnLinkOrdered.Contains(newAddedDevice))
                    {
                        bool hasPowerSupplyWithoutESN = false;
                        bool hasOtherLinkComponents = false;

                        // Scans the other devices, ignoring QS shade power supplies.
                        // hasPowerSupplyWithoutESN records a power supply that is not an ESN
                        // module of a DIN rail panel. hasOtherLinkComponents records any non-power
                        // device.
                        foreach (var device in devicesOnLinkOrdered)
                        {
                            if (device != newAddedDevice && device.IsQSShadePowerSupply == false)
                            {
                                if (device.IsPowerSupplyDevice())
                                {
                                    // A power supply that feeds a shade clears both flags and
                                    // stops the scan, which rules out any reversal.
                                    if (device.IsSupplyingPowerToShade)
                                    {
                                        // we should not change the order from top to first ps if it is supplying power to shade 
                                        hasPowerSupplyWithoutESN = false;
                                        hasOtherLinkComponents = false;

                                        break;
                                    }

                                    if (device.IsESNModuleOfDinRailPanel == false)
                                    {
                                        hasPowerSupplyWithoutESN = true;
                                    }
                                }
                                else
                                {
                                    hasOtherLinkComponents = true;
                                }

                                // Once both kinds have been seen, neither reversal condition can
                                // hold, so the scan stops early.
                                if (hasPowerSupplyWithoutESN && hasOtherLinkComponents)
                                {
                                    break;
                                }
                            }
                        }

                        // A new non-ESN power supply triggers reversal only when the others are
                        // non-power components and the last listed device shares its
                        // BelridorParent.
                        if (newAddedDevice.IsPowerSupplyDevice() && newAddedDevice.IsESNModuleOfDinRailPanel == false)
                        {
                            shouldReverseDevicesOnLink =
                                hasOtherLinkComponents && !hasPowerSupplyWithoutESN
                                && newAddedDevice.BelridorParent == devicesOnLinkOrdered.LastOrDefault().BelridorParent;
                        }
                        else
                        {
                            // Any other new device triggers reversal only when the others are
                            // non-ESN power supplies, there are no other components, and its own
                            // link order is 0.
                            shouldReverseDevicesOnLink = hasPowerSupplyWithoutESN && !hasOtherLinkComponents && newAddedDevice.GetLinkOrder() == 0;
                        }

                        if (shouldReverseDevicesOnLink)
                        {
                            ReverseDevicesOnLinkInternal();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the devices on link completely.
        /// </summary>
        internal void ReverseDevicesOnLinkInternal()
        {
            // Needs at least two child nodes; with zero or one there is nothing to reverse.
            if (this.TLink != null && this.TLink.ObservableChildTLinkNodes.Count > 1)
            {
                int index = 0;
                var tlinkNodesToMove = new List<TLinkNode>();

                // Walks the children from last to first. A DIN-rail node pulls in every node of
                // its parent device group so the group stays together, and the Contains check
                // stops a group being added twice.
                foreach (TLinkNode tlinkNode in this.TLink.ObservableChildTLinkNodes.Reverse())
                {
                    if (!tlinkNodesToMove.Contains(tlinkNode))
                    {
                        if (tlinkNode.IsDinRailTlinkNode)
                        {
                            tlinkNodesToMove.AddRange(tlinkNode.GetAllTLinkNodesOfParentDeviceGroup().ToList());
                        }
                        else
                        {
                            tlinkNodesToMove.Add(tlinkNode);
                        }
                    }
                }

                // Get list of attached shades
                var shadeEnclosuresWithAttachedShade = tlinkNodesToMove.Where(node => node.TLinkNodeType == TLinkNodeType.Device && node.Device.IsShadeEnclosureDevice() && node.Device.PowerSupplyOutputAssignedTo != null);
                // ToList fixes the shade-to-supply pairs before any node moves.
                var powerSuppliesOfShades = shadeEnclosuresWithAttachedShade.Select(node => new { ShadeNode = node, PowerSupply = node.Device.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase }).ToList();
                List<TLinkNode> nodesToRearrangePower = new ();

                foreach (var tlinkNode in tlinkNodesToMove)
                {
                    if (!shadeEnclosuresWithAttachedShade.Contains(tlinkNode))
                    {
                        var moveDirection = tlinkNode.TLinkNodeType;

                        // The index grows with each moved node, so the collected nodes take
                        // positions 0, 1, 2 and so on in reversed order.
                        this.TLink.MoveChildInternal(tlinkNode, index++);

                        // Nodes whose model has power supply info, except QS shade power supplies,
                        // are collected so power can be rearranged once the order is final.
                        if (tlinkNode.Device != null && !(tlinkNode.Device.ModelInfo.PowerSupplyInfo == null) && !tlinkNode.Device.IsQSShadePowerSupply)
                        {
                            nodesToRearrangePower.Add(tlinkNode);
                        }
                    }
                }

                // Power is rearranged only after every node has moved, so each call sees the
                // finished order.
                nodesToRearrangePower.ForEach((tln) => PowerAssignmentManager.RearrangePowerAfterMove(tln));

                // Update the order of shades of enclosures based on the power supply
                foreach (var enclosure in powerSuppliesOfShades)
                {
                    TLinkNode powerSupplyNode = TLinkNode.GetTLinkNodeOfDevice(enclosure.PowerSupply, this);
                    if (powerSupplyNode != null)
                    {
                        // Example: with the power supply at index 4, the pre-increment moves its
                        // shade enclosure to index 5, directly after it.
                        int powerSupplyOrder = this.TLink.ObservableChildTLinkNodes.IndexOf(powerSupplyNode);
                        if (powerSupplyOrder >= 0)
                        {
                            this.TLink.MoveChildInternal(enclosure.ShadeNode, ++powerSupplyOrder);
                            PowerAssignmentManager.RearrangePowerAfterMove(enclosure.ShadeNode);
                        }
                    }
                }

                // Device numbers are recalculated starting from the new first node, then a
                // DrawingDataReCreated change is raised and the link is marked dirty.
                DeviceNumberManager.RecalculateDeviceNumbersAfterMove(this.TLink.ObservableChildTLinkNodes[0]);
                RaisePropertyChangeAndMarkDirty("DrawingDataReCreated");
            }
        }

        /// <summary>
        /// True only for a node with sort order 0 whose ancestor TLink is this link's TLink, when
        /// this link is the first link of a QP2. A null node gives false.
        /// </summary>
        public bool IsFirstProcessorTLinkNodeIsMissing(TLinkNode tlinkNode)
        {
            var isFirstTLinkNodeMissing = false;

            if (tlinkNode != null)
            {
                if ((tlinkNode.SortOrder == 0) && (tlinkNode.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.TLink) as TLink) == this.TLink && IsFirstLinkOfQP2)
                {
                    isFirstTLinkNodeMissing = true;
                }
            }  

            return isFirstTLinkNodeMissing;
        }

        // rearrange power when shadeEnclosureDevice is unassigned
        private void HandleShadeCaseWhileUnassigning(DomainDeviceBase shadeToBeUnassigned)
        {
            // Acts only on shade enclosure devices that have enclosure info and draw from a supply
            // output.
            if (shadeToBeUnassigned.ModelInfo.EnclosureDeviceInfo != null &&
                (shadeToBeUnassigned.IsShadeEnclosureDevice()) && (shadeToBeUnassigned).PowerSupplyOutputAssignedTo != null)
            {
                var powerSuppliedComponent = shadeToBeUnassigned.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
                DomainDeviceBase powerSupplyDevice = powerSuppliedComponent;

                // The shade is unassigned from that output only when the supplying device is a QPS
                // cabinet supply whose communications link is this link.
                if (powerSupplyDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QpsCabinetSupply && powerSupplyDevice.LinkToCommunicationsMasterDevice == this)
                {
                    shadeToBeUnassigned.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(shadeToBeUnassigned);
                }
            }
        }

        /// <summary>
        /// Compiles the processors for the Link
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Without an owner link node nothing is added to the map. With transfer processor IDs
            // and a master ID the link is mapped to them; otherwise only its own Id is registered.
            var ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                if (ownerLinkNode.ProcessorsToTransferToIds.Count > 0 && ownerLinkNode.MasterProcessorId != null)
                {
                    ObjectToProcessorMap.Add(this, ownerLinkNode.ProcessorsToTransferToIds, ownerLinkNode.MasterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
        }

        /// <summary>
        /// Makes a clone of the DomainObjectBase, including the object, its children and its assigned graphical object, and assigns the clone to a parent object passed in as the parameter object.
        /// </summary>
        /// <param name="parent">Parent object to which the object will be assigned.</param>
        /// <returns>The cloned domain object</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            Link clonedObject = null;

            // If the link is already cached, CopySingleChildPropertyInternal may swap the cached
            // entry for a link of another type, so the entry is read again afterwards.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                clonedObject = ClipboardContext.Instance.Cache[this] as Link;
                this.CopySingleChildPropertyInternal(clonedObject);
                clonedObject = ClipboardContext.Instance.Cache[this] as Link;
            }

            if (clonedObject == null)
            {
                // Otherwise a new link with the same LinkInfo is added to the parent, which is
                // expected to be a Domain.
                clonedObject = (parent as Domain)?.AddNewLink(this.LinkInfo);
                // For an area-restricted link, the area is taken from the clone of the first
                // original device and assigned when it differs from the clone's current area.
                if (clonedObject.AreaRestrictions > 0)
                {
                    var device = this.DevicesOnLink.FirstOrDefault();
                    var area = device != null && ClipboardContext.Instance.Cache.ContainsKey(device)
                        ? (ClipboardContext.Instance.Cache[device] as DomainDeviceBase).GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area) as Area
                        : null;
                    if (area != null && area != clonedObject.AssociatedArea) //// Restricted area should have self area(or space) only.
                    {
                        area.AssignLink(clonedObject);
                    }
                }

                // Caching the clone makes later calls for this link reuse it instead of adding
                // another.
                ClipboardContext.Instance.Cache.Add(this, clonedObject);
            }

            if (!this.LinkInfo.LinkType.IsTTapSupported())
            {
                // Unbranched links assign each cloned device, except processors and option gear
                // nodes, at the same AddressOnLink its original had. Devices already on the clone
                // are skipped.
                foreach (var device in this.DevicesOnLink)
                {
                    if (!device.IsProcessor && device.ModelInfo?.EnclosureDeviceInfo?.EnclosureDeviceType != EnclosureDeviceType.OptionGearNode)
                    {
                        if (ClipboardContext.Instance.Cache.ContainsKey(device))
                        {
                            DomainDeviceBase clonedDevice = ClipboardContext.Instance.Cache[device] as DomainDeviceBase;
                            if (clonedObject.DevicesOnLink.Contains(clonedDevice) == false)
                            {
                                // Before assignment, a backbox clone has the optional model of its
                                // first available option cleared.
                                this.UpdatePowerSupplyOfTelneriaELIBeforeAssigningOnLink(clonedDevice);
                                clonedObject.AssignLinkNode(clonedDevice.LinkNodeToCommunicationsMasterDevice, device.LinkNodeToCommunicationsMasterDevice.AddressOnLink);
                            }
                        }
                    }
                }
            }
            else if (!ClipboardContext.Instance.Cache.ContainsKey(this.TLink))
            {
                // Runs once per TLink, since the TLink is cached below. Assignment type, link
                // events and reordering are overridden for the paste and restored in finally, even
                // on an exception.
                var linkAssignmentTypeCopy = TLink.LinkAssignmentType;
                try
                {
                    TLink.LinkAssignmentType = LinkAssignmentType.DeviceLevelManualAssignment;
                    SuppressLinkEvents = true;
                    clonedObject.SkipReordering = true;

                    // The TLink mapping is cached before PasteIn copies the node structure into
                    // the cloned TLink.
                    ClipboardContext.Instance.Cache.Add(this.TLink, clonedObject.TLink);
                    this.TLink.PasteIn(clonedObject.TLink);

                    foreach (var device in this.DevicesOnLink)
                    {
                        if (!device.IsProcessor
                            && ClipboardContext.Instance.Cache.ContainsKey(device))
                        {
                            DomainDeviceBase clonedSiblingDevice = ClipboardContext.Instance.Cache[device] as DomainDeviceBase;

                            // A cloned device is assigned only when it is not already on a link of
                            // this link's type, so repeated calls do not assign it twice.
                            if (clonedSiblingDevice.GetLinksAssignedTo().Count(link => link.LinkInfo.LinkType == LinkInfo.LinkType) == 0)
                            {
                                clonedObject.AssignDeviceInternal(clonedSiblingDevice);
                            }

                            // Power relations are reproduced among clones. The cloned output's
                            // parent device is put on the link if it is on none, then the cloned
                            // device is assigned to that output.
                            if (device.PowerSupplyOutputAssignedTo != null &&
                                ClipboardContext.Instance.Cache.ContainsKey(device.PowerSupplyOutputAssignedTo))
                            {
                                PowerSupplyOutput clonedPowerSupplyOutput =
                                    ClipboardContext.Instance.Cache[device.PowerSupplyOutputAssignedTo] as
                                    PowerSupplyOutput;

                                if (!clonedPowerSupplyOutput.GetAssignedPowerDrawnDevices().Contains(clonedSiblingDevice))
                                {
                                    DomainDeviceBase belridor = clonedPowerSupplyOutput.BelridorParent as DomainDeviceBase;
                                    if (belridor.GetLinksAssignedTo().Count() == 0)
                                    {
                                        clonedObject.AssignDeviceInternal(belridor);
                                    }

                                    clonedPowerSupplyOutput.AssignItemInternal(clonedSiblingDevice);
                                }
                            }
                        }
                    }

                    // Property-change registration is done after the paste so it covers every
                    // pasted node, including those in nested TLinks.
                    RegisterPropertyChangeForTLink(clonedObject.TLink);
                }
                finally
                {
                    TLink.LinkAssignmentType = linkAssignmentTypeCopy;
                    SuppressLinkEvents = false;
                    clonedObject.SkipReordering = false;
                }
            }

            return clonedObject;
        }

        /// <summary>
        /// Recurses through each node's child TLinks, so registration reaches every nesting level;
        /// a null TLink ends the recursion.
        /// </summary>
        private void RegisterPropertyChangeForTLink(TLink tLinkToRegisterPropertyChange)
        {
            if (tLinkToRegisterPropertyChange != null)
            {
                foreach (TLinkNode tLinkNode in tLinkToRegisterPropertyChange.ObservableChildTLinkNodes)
                {
                    tLinkNode.RegisterForPropertyChanged();
                    foreach (TLink subTLink in tLinkNode.ObservableChildTLinks)
                    {
                        RegisterPropertyChangeForTLink(subTLink);
                    }
                }
            }
        }

        /// <summary>
        /// Updates power supply of a belridor though control ELI if the backbox type is ELI
        /// </summary>
        private void UpdatePowerSupplyOfTelneriaELIBeforeAssigningOnLink(DomainDeviceBase clonedDevice)
        {
            // Only backbox enclosures whose first available option has an optional model are
            // changed.
            if (clonedDevice.ModelInfo.EnclosureInfo != null && clonedDevice.ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.Backbox && clonedDevice.ObservableAvailableOptions[0].AvailableOptionalModelInfo != null)
            {
                clonedDevice.ObservableAvailableOptions[0].AvailableOptionalModelInfo = null;
            }
        }

        /// <summary>
        /// Copies the single child property object to the specified traget.
        /// </summary>
        /// <param name="target">target object.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // When the link types differ, the target is converted to this link's type and the
            // cache entry is replaced, which is why CloneInternal reads the cache again.
            Link linkTarget = target as Link;
            if (linkTarget.LinkInfo.LinkType != this.LinkInfo.LinkType)
            {
                linkTarget = linkTarget.ChangeLinkTypeofLink(this.LinkInfo.LinkType);
                ClipboardContext.Instance.Cache[this] = linkTarget;
            }
        }

        protected override void MarkTemplateObjectDirty()
        {
            // Template dirtiness is marked through the owner link node rather than the link
            // itself.
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            MarkTemplateObjectDirty(ownerLinkNode);
        }

        internal override void SetTemplateIDBasedOnParent()
        {
            // The owner link node first gets its own template ID from its parent; the link then
            // takes its template ID from that node.
            LinkNode ownerLinkNode = GetOwnerLinkNode();
            if (ownerLinkNode != null)
            {
                ownerLinkNode.SetTemplateIDBasedOnParent();
                SetTemplateIDBasedOnObject(ownerLinkNode);
            }
        }

        /// <summary>
        /// Fetches the Link Nodes assigned to this Link.
        /// </summary>
        private void FetchAssignedLinkNodesForThisLink()
        {
            // A call made while a load is already running returns at once instead of starting a
            // second load.
            if (isLinkNodesLoadingInProgress)
            {
                return;
            }

            bool isDirty = false;
            // The current SuppressEvent and IsDirty values are saved so loading neither raises
            // events nor leaves a previously clean link dirty.
            var suppressEvent = SuppressEvent;

            isLinkNodesLoadingInProgress = true;
            this.SuppressEvent = true;

            isDirty = IsDirty;

            // New links have no database rows yet, so the query is skipped for them.
            if (!IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_LinkNodesAssignedToLink"))
                {
                    dataProvider.Add("@LinkID", (uint?)this.Id);

                    var linkNodeReaders = dataProvider.ExecuteReader();
                    while (linkNodeReaders.Read())
                    {
                        // Link nodes already in the cache are reused rather than duplicated.
                        var loadedChildObject = LinkNode.CreateNewIfNotInCacheElseReturnCachedVersion(linkNodeReaders);

                        if (loadedChildObject != null)
                        {
                            this.LoadItemInternal(loadedChildObject);
                        }
                    }
                }
            }

            // A link that was dirty before loading stays dirty; only a clean link is marked clean
            // again.
            if (!isDirty)
            {
                MarkClean();
            }

            this.SuppressEvent = suppressEvent;
            isLinkNodesLoadingInProgress = false;
        }

        /// <summary>
        /// To check if zone address is free on Link
        /// </summary>
        /// <param name="address">Zone address to check</param>
        /// <returns>true if always free, false otherwise</returns>
        internal bool IsZoneAddressFree(uint address)
        {
            // A linear scan of the assigned zones; the address is not free as soon as any zone
            // already uses it.
            foreach (Zone zone in GetAssignedZones())
            {
                if (zone.AddressOnLink == address)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the first free zone address to be assigned to zone
        /// </summary>
        /// <returns>A free zone address</returns>
        public uint GetFirstFreeZoneAddress()
        {
            // uint.MaxValue comes back when every address from 1 to MaximumNumberOfLoads is taken,
            // or when that maximum is 0.
            uint firstFreeAddress = uint.MaxValue;
            for (uint address = 1; address <= this.MaximumNumberOfLoads; address++)
            {
                // Example: with zones at 1, 2 and 4 and a maximum of 8, the loop stops at 3 and
                // returns it.
                if (IsZoneAddressFree(address))
                {
                    firstFreeAddress = address;
                    break;
                }
            }

            return firstFreeAddress;
        }
    }
}
