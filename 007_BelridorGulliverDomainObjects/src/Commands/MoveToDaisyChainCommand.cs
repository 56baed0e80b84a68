/*
 * Moves a chain node, together with any single-unit enclosure group or power group tied to it,
 * into a target TLink at a given index. Afterwards it repairs power, sort order, device numbers,
 * neighbouring T-taps and cross-floor notes. ExecuteDo first clears power upstream of the node. It
 * then records the old parent, the neighbouring devices and the nearest power node while they
 * still describe the old layout. Next it moves the gathered nodes one after another, so each lands
 * right after the previous one. Only after that does it run the power, rearrange and numbering
 * passes that depend on the new positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class MoveToDaisyChainCommand : CommandBase
    {
        /// <summary>
        /// The dragged node. When it has no associated device it acts as a link node, and the nodes
        /// of its first child TLink are moved instead.
        /// </summary>
        private TLinkNode tLinkNodetoMove;

        /// <summary>
        /// The same TLink that is passed to the base constructor as Target; it is kept here only so
        /// CommandParameters can report it.
        /// </summary>
        private TLink tLinkatDropLocation;

        /// <summary>
        /// Position in the target's child nodes where the first moved node goes. ExecuteDo may push
        /// it past an enclosure group.
        /// </summary>
        int moveIndex;
        bool isRearrangeDeviceAfterMove;
        /// <summary>
        /// When false, the power rearrangement block is skipped, and only a moved QS shade power
        /// supply gets special handling of the devices after it.
        /// </summary>
        bool rearrangePowerAfterMove;
        // When false, moveIndex is used as given and not pushed past an enclosure group; when
        // skipNonPowerSupply is true, a supply's power group brings along only its power supplies.
        bool ensureLinkModelInfoPlacement;
        bool skipNonPowerSupply;
       
        public MoveToDaisyChainCommand(TLinkNode tLinkNodetoMove, TLink tLinkatDropLocation, int moveIndex, bool isRearrangeDeviceAfterMove = true, bool rearrangePowerAfterMove = true, bool ensureLinkModelInfoPlacement = true, bool skipNonPowerSupply = false)
            : base(tLinkatDropLocation)
        {
            this.tLinkNodetoMove = tLinkNodetoMove;
            this.tLinkatDropLocation = tLinkatDropLocation;
            this.moveIndex = moveIndex;
            this.isRearrangeDeviceAfterMove = isRearrangeDeviceAfterMove;
            this.rearrangePowerAfterMove = rearrangePowerAfterMove;
            this.ensureLinkModelInfoPlacement = ensureLinkModelInfoPlacement;
            this.skipNonPowerSupply = skipNonPowerSupply;
        }

        #region implementation methods

        protected override void ExecuteDo()
        {
            if (tLinkNodetoMove != null)
            {
                // Clears power from the devices of the supply found upward from the node before
                // anything moves. Power is handed out again later by the RearrangePowerAfterMove
                // calls.
                PowerAssignmentManager.UnpowerAllDevicesOfPowerSupply(tLinkNodetoMove, SearchDirection.Upward);

                List<TLinkNode> tLinkNodesToMove = new List<TLinkNode>();
                bool mustReAssignTLinkNodesSortorder = false;

                // Old parent and sort order are read before the move. They serve to spot a drop
                // back onto the same place and to tidy the chain the node left.
                TLink oldParentTLink = tLinkNodetoMove.BelridorParent as TLink;
                int originalSortOrder = tLinkNodetoMove.SortOrder;

                TLinkNode previousDeviceNode = null;
                TLinkNode nextDeviceNode = null;
                var associatedDevice = tLinkNodetoMove.GetAssociatedDevice();
                TLinkNode nearestPowerNodeExcludeMove = null;

                if (associatedDevice != null)
                {
                    // Records the node of the device owning the nearest supply output, but only
                    // when that output has no power-supply TLink. After the move that supply node
                    // is either rearranged or re-powered.
                    var powerSupplyOutput = tLinkNodetoMove.GetNearestPowerSupplyOutputFromCurrentNode();
                    if (powerSupplyOutput != null && powerSupplyOutput.GetPowerSupplyTLink() == null)
                    {
                        nearestPowerNodeExcludeMove = TLinkNode.GetTLinkNodeOfDevice((DomainDeviceBase)powerSupplyOutput.BelridorParent, null);
                    }
                }

                TLink tlinkBeingDropped = (TLink)Target;
                //When devices are grouped in enclosures, dropping on to a enclosure should drop it at the bottom of the device group.
                if (ensureLinkModelInfoPlacement && moveIndex > 0 && tlinkBeingDropped.GetChildTLinkNodes().Count >= moveIndex)
                {
                    var TLinkNodeAtDropLocation = tlinkBeingDropped.GetChildTLinkNodes()[moveIndex - 1];
                    var enclosureAtdropLocation = TLinkNodeAtDropLocation.GetAssociatedDevice() as EnclosureDevice;
                    if (enclosureAtdropLocation != null && (enclosureAtdropLocation.BelridorParent as Enclosure).ShouldBeAssignedAsSingleUnit())
                    {
                        moveIndex = TLinkNodeAtDropLocation.GetAllTLinkNodesOfParentDeviceGroup().Last().SortOrder + 1;
                    }
                }

                List<TLinkNode> enclosuredevicetlinks = null;

                if (associatedDevice != null)
                {
                    // For a single-unit enclosure, every node of the device group moves. They are
                    // ordered by Position so they keep their physical order at the new place.
                    if ((associatedDevice.BelridorParent is Enclosure) && (associatedDevice.BelridorParent as Enclosure).ShouldBeAssignedAsSingleUnit())  // move all Control Units also
                    {
                        if (tLinkNodetoMove.Device != null && tLinkNodetoMove.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())//When moving ESN Module of QS Panel
                        {
                            // Moving the ESN module of a QS panel is rejected with
                            // NotSupportedException before any node has moved.
                            throw new NotSupportedException();
                        }

                        enclosuredevicetlinks = tLinkNodetoMove.GetAllTLinkNodesOfParentDeviceGroup().OrderBy(tLN => ((tLN.GetAssociatedDevice()) as EnclosureDevice).Position).ToList();
                        tLinkNodesToMove.AddRange(enclosuredevicetlinks);
                    }
                    else
                    {
                        tLinkNodesToMove.Add(tLinkNodetoMove);
                    }
                }

                // A device that supplies power brings along the devices of its power group. The
                // Contains filter drops nodes already gathered from the enclosure group, so no
                // node is moved twice.
                if (tLinkNodetoMove.TLinkNodeType == TLinkNodeType.Device && (tLinkNodetoMove.Device.ModelInfo.PowerSupplyInfo != null))   // qs power device or control unit will be dragged here.get all devices whose port is assigned to this device and move all of them.
                {
                    tLinkNodesToMove.AddRange(tLinkNodetoMove.GetPowerGroupForPowerSupplyDevice().Where(tLN => !tLinkNodesToMove.Contains(tLN) && (!skipNonPowerSupply || tLN.Device?.ModelInfo.PowerSupplyInfo != null)));
                }
                else if (associatedDevice == null && tLinkNodetoMove.ObservableChildTLinks.Count > 0)
                {
                    // A link node without a device hands over the nodes of its first child TLink;
                    // the link node itself is deleted further down.
                    tLinkNodesToMove.AddRange(tLinkNodetoMove.ObservableChildTLinks[0].ObservableChildTLinkNodes);
                }

                // When the last node to move carries no device, the new parent's sort order is
                // reassigned once all moves are done.
                if ((tLinkNodesToMove.Count > 0) && (tLinkNodesToMove.Last().GetAssociatedDevice() == null))
                {
                    mustReAssignTLinkNodesSortorder = true;
                }

                // The first and last moving devices, ignoring shade enclosure devices, mark the
                // block's edges. Their outside neighbours are read now, before the move, so their
                // T-taps can be fixed afterwards.
                TLinkNode lastNodeOfDeviceInGroupOfMovingNodes = tLinkNodesToMove.LastOrDefault(node => node.GetAssociatedDevice() != null &&
                                                                                                        !node.GetAssociatedDevice().IsShadeEnclosureDevice());

                if (lastNodeOfDeviceInGroupOfMovingNodes != null)
                {
                    var firstNodeOfDeviceInGroupOfMovingNodes = tLinkNodesToMove.FirstOrDefault(node => node.GetAssociatedDevice() != null &&
                                                                                                                         !node.GetAssociatedDevice().IsShadeEnclosureDevice());
                    previousDeviceNode = firstNodeOfDeviceInGroupOfMovingNodes.GetPreviousDeviceNode();
                    nextDeviceNode = lastNodeOfDeviceInGroupOfMovingNodes.GetNextDeviceNode();
                }

                // Each later node is placed right after the one just moved, using that node's new
                // SortOrder. Example: with moveIndex 4, three nodes land at 4, 5 and 6 and stay
                // together.
                int computedIndex = moveIndex;
   
                foreach (var tLinkNode in tLinkNodesToMove)
                {
                    ((TLink)Target).MoveTLinkNodeToDaisyChainInternal(tLinkNode, computedIndex);
                    computedIndex = tLinkNode.SortOrder + 1;
                }

                if (associatedDevice == null)
                {
                    // Only a link node gets here. Its children were moved out above, so the now
                    // emptied node is removed.
                    tLinkNodetoMove.Delete();
                }

                if (rearrangePowerAfterMove)
                {
                    if (enclosuredevicetlinks != null)
                    {
                        // Each enclosure group node is rearranged on its own. For a device alone
                        // only the dragged node is rearranged, and for a link node each moved
                        // child is.
                        enclosuredevicetlinks.ToList().ForEach(tLN => PowerAssignmentManager.RearrangePowerAfterMove(tLN));
                    }
                    else if (associatedDevice != null)
                    {
                        PowerAssignmentManager.RearrangePowerAfterMove(tLinkNodetoMove);
                    }
                    else
                    {
                        tLinkNodesToMove.ForEach(node => PowerAssignmentManager.RearrangePowerAfterMove(node));
                    }

                    bool isRearrangePower = true;
                    // A single node dropped onto its own parent at its original sort order counts
                    // as not moved. The earlier supply node is then just re-powered instead of
                    // rearranged.
                    if (tLinkNodesToMove.Count == 1 && tLinkNodetoMove.BelridorParent == oldParentTLink && tLinkNodetoMove.SortOrder == originalSortOrder)
                    {
                        isRearrangePower = false;
                    }

                    if (nearestPowerNodeExcludeMove != null)
                    {
                        if (isRearrangePower)
                        {
                            PowerAssignmentManager.RearrangePowerAfterMove(nearestPowerNodeExcludeMove);
                        }
                        else
                        {
                            nearestPowerNodeExcludeMove.PowerAllDevicesFromPowerSupplyingDevice();
                        }
                    }
                }
                else if (associatedDevice != null && tLinkNodetoMove.Device.IsQSShadePowerSupply)
                {
                    //unpower the following devices of the power supply after moving this device
                    var parent = tLinkNodetoMove.BelridorParent as TLink;
                    // With power rearrangement off and a QS shade power supply moved, devices
                    // after it on the same link are unpowered. This applies only to devices still
                    // assigned to the supply output found just before its new position. Nothing
                    // happens when the node is last in its TLink.
                    int dropIndex = parent.ObservableChildTLinkNodes.IndexOf(tLinkNodetoMove);
                    if ((dropIndex + 1) < parent.ObservableChildTLinkNodes.Count)
                    {
                        PowerSupplyOutput nearestPowerSupplyOutput = null;

                        // At index 0 the output is looked up from the node before the parent link
                        // node in the grandparent TLink. Example: a parent link node with sort
                        // order 3 reads the grandparent's child at index 2.
                        if ((dropIndex - 1) < 0)
                        {
                            //Dropped as First node in TLink, look in previous devices
                            var parentTLinkNode = parent.BelridorParent as TLinkNode;
                            if (parentTLinkNode != null && parentTLinkNode.TLinkNodeType == TLinkNodeType.Link)
                            {
                                nearestPowerSupplyOutput = (parentTLinkNode.BelridorParent as TLink).ObservableChildTLinkNodes[parentTLinkNode.SortOrder - 1].GetNearestPowerSupplyOutputFromCurrentNode();
                            }
                        }
                        else
                        {
                            nearestPowerSupplyOutput = parent.ObservableChildTLinkNodes[dropIndex - 1].GetNearestPowerSupplyOutputFromCurrentNode();
                        }

                        if (nearestPowerSupplyOutput != null)
                        {
                            var SubsequentDevicesUsingSamePowerSupply = parent.GetDescendantDevicesOnLink(tLinkNodetoMove).Where(device => device.PowerSupplyOutputAssignedTo == nearestPowerSupplyOutput);
                            var linkOfDaisychain = parent.GetAncestorObject(ObjectType.Link) as Link;
                            foreach (var device in SubsequentDevicesUsingSamePowerSupply)
                            {
                                var visibleTLinkNode = device.GetVisibleTLinkNodeForDevice(linkOfDaisychain);
                                if (visibleTLinkNode != null)
                                {
                                    visibleTLinkNode.UnpowerTLinkNode();
                                }
                            }
                        }
                    }
                }

                if (isRearrangeDeviceAfterMove)
                {
                    // Tidies the chain the node left, passing on the same power flag.
                    oldParentTLink.RearrangeAfterMoveInDaisyChainOrTTap(isRearrangeDeviceAfterMove, rearrangePowerAfterMove);
                }
                if (mustReAssignTLinkNodesSortorder)
                {
                    //This is done for cases where a device is dragged after all the  TLinks that follow to re-assign the sort order. Currently done only for daisy chain TLinks.
                    //This can be extended to all instances if this method causes any issue.
                    (tLinkNodetoMove.BelridorParent as TLink).RearrangeAfterMoveInDaisyChainOrTTap(true, true);

                }

                // Device numbers are recalculated after all position and sort order changes are
                // done.
                DeviceNumberManager.RecalculateDeviceNumbersAfterMove(tLinkNodetoMove);

                if (lastNodeOfDeviceInGroupOfMovingNodes != null)
                {
                    // The last moved device and the device that stood before the block refresh
                    // their T-taps, while the device that followed the block has its T-taps
                    // deleted.
                    lastNodeOfDeviceInGroupOfMovingNodes.UpdateNeighbourTTaps();
                }

                if (previousDeviceNode != null)
                {
                    previousDeviceNode.UpdateNeighbourTTaps();
                }

                if (nextDeviceNode != null)
                {
                    nextDeviceNode.DeleteTTapsForDeviceTLinkNode();
                }

                // Cross-floor reference notes are refreshed only when the device's graphic has
                // cross-sheet connections. In that case the device's own graphic is added to the
                // set.
                if (associatedDevice != null && associatedDevice.DefaultAssignedGraphicalObject != null)
                {
                    List<GraphicalDomainObjectBase> affectedObjects = new List<GraphicalDomainObjectBase>();
                    affectedObjects.AddRange(associatedDevice.DefaultAssignedGraphicalObject.GetCrossSheetConnectedGraphicalObjects());
                    if (affectedObjects.Count > 0)
                    {
                        affectedObjects.Add(tLinkNodetoMove.GetAssociatedDevice().DefaultAssignedGraphicalObject);
                        DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedObjects);
                    }
                }
            }
            // Post-validation runs even when no node was given.
            BusinessRuleManager.GetInstance().PostValidate(Target);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MoveToDaisyChainCommand";
        }

        #endregion

        #region ICommand members
        /// <summary>
        /// Returns the comand parameter
        /// </summary>
        public override object[] CommandParameters
        {
            // Target and tLinkatDropLocation are the same TLink here. moveIndex is reported as
            // possibly changed by ExecuteDo.
            get { return new object[] { Target, tLinkNodetoMove, tLinkatDropLocation, moveIndex }; }
        }

        #endregion
    }
}
