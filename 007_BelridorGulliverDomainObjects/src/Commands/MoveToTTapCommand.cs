/*
 * Moves a device node, with its single-unit enclosure group and power group, onto a new T-tap
 * branch created in the target TLink. A node without a device is instead moved straight into the
 * target. For devices, ExecuteDo inserts a new link node at moveIndex and moves the gathered nodes
 * into its first child TLink from index 0 upward. It then adds that link node to the floor sheets
 * of the neighbouring devices when needed. Afterwards power is rearranged, the old chain is
 * tidied, device numbers are recalculated, and the T-taps of the device that used to precede the
 * moved one are deleted. Business rules are post-validated on the target every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class MoveToTTapCommand : CommandBase
    {
        /// <summary>
        /// The dragged node; whether it has an associated device picks between the branch path and
        /// the direct move.
        /// </summary>
        private TLinkNode tLinkNodetoMove;

        private TLink tLinkatDropLocation;

        int moveIndex;

        /// <summary>
        /// When false, the chain the node left is not rearranged; sort order reassignment can still
        /// run on its own.
        /// </summary>
        bool isRearrangeDeviceAfterMove;

        public MoveToTTapCommand(TLinkNode tLinkNodetoMove, TLink tLinkatDropLocation, int moveIndex, bool isRearrangeDeviceAfterMove = true)
            : base(tLinkatDropLocation)
        {
            this.tLinkNodetoMove = tLinkNodetoMove;
            this.tLinkatDropLocation = tLinkatDropLocation;
            this.moveIndex = moveIndex;
            this.isRearrangeDeviceAfterMove = isRearrangeDeviceAfterMove;
        }

        #region Implementation Methods

        protected override void ExecuteDo()
        {
            if (tLinkNodetoMove != null)
            {
                // Clears power upstream of the node before it moves; RearrangePowerAfterMove hands
                // it out again afterwards.
                PowerAssignmentManager.UnpowerAllDevicesOfPowerSupply(tLinkNodetoMove, SearchDirection.Upward);

                List<TLinkNode> tLinkNodesToMove = new List<TLinkNode>();
                bool mustReAssignTLinkNodesSortorder = false;
                // Read before the move, because BelridorParent changes once the node is moved.
                TLink oldParentTLink = tLinkNodetoMove.BelridorParent as TLink;

                TLinkNode previousDeviceNode = null;
                var associatedDevice = tLinkNodetoMove.GetAssociatedDevice();
                List<TLinkNode> enclosuredevicetlinks = null;

                if (associatedDevice != null)
                {
                    //This is returned such that when a control unit is moved out from a position enclosure to a T-Tap, the name of the T-Tap after move is retained.
                    if (!associatedDevice.IsShadeEnclosureDevice())
                    {
                        // Read now, before the node leaves, so that device's T-taps can be deleted
                        // at the end.
                        previousDeviceNode = tLinkNodetoMove.GetPreviousDeviceNode();
                    }
                    TLink tlinkBeingDropped = (TLink)Target;
                    //When devices are grouped in enclosures, dropping on to a enclosure should drop it at the bottom of the device group.

                    if (moveIndex > 0)
                    {
                        // The node at moveIndex - 1 sits just above the drop point. If it belongs
                        // to a single-unit enclosure, the insert point moves past the group's last
                        // sort order. Example: a group ending at 7 gives moveIndex 8.
                        var TLinkNodeAtDropLocation = tlinkBeingDropped.GetChildTLinkNodes()[moveIndex - 1];

                        var enclosureAtdropLocation = TLinkNodeAtDropLocation.GetAssociatedDevice() as EnclosureDevice;
                        if (enclosureAtdropLocation != null && (enclosureAtdropLocation.BelridorParent as Enclosure).ShouldBeAssignedAsSingleUnit())
                        {
                            moveIndex = TLinkNodeAtDropLocation.GetAllTLinkNodesOfParentDeviceGroup().Last().SortOrder + 1;
                        }
                    }


                    if ((associatedDevice.BelridorParent is Enclosure) && (associatedDevice.BelridorParent as Enclosure).ShouldBeAssignedAsSingleUnit())  // move all Control Units also
                    {
                        if (tLinkNodetoMove.Device != null && tLinkNodetoMove.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel())//When moving ESN Module of QS Panel
                        {
                            throw new NotSupportedException();
                        }
                        // The group is taken in the order GetAllTLinkNodesOfParentDeviceGroup
                        // returns, with no sort by Position.
                        enclosuredevicetlinks = tLinkNodetoMove.GetAllTLinkNodesOfParentDeviceGroup();
                        tLinkNodesToMove.AddRange(enclosuredevicetlinks);
                    }
                    else
                    {
                        tLinkNodesToMove.Add(tLinkNodetoMove);
                    }

                    if (tLinkNodetoMove.TLinkNodeType == TLinkNodeType.Device && (tLinkNodetoMove.Device.ModelInfo.PowerSupplyInfo != null))   // Power device or CU will be dragged here. Get all devices whose port is assigned to 
                    {                                                                                                                           // this device and move all of them.
                        // Power group members already in the list are skipped so no node is moved
                        // twice.
                        tLinkNodesToMove.AddRange(tLinkNodetoMove.GetPowerGroupForPowerSupplyDevice().Where(tLN => !tLinkNodesToMove.Contains(tLN)));
                    }

                    // A last node without a device triggers the sort order reassignment on the
                    // node's new parent after the move.
                    if (tLinkNodesToMove.Last().GetAssociatedDevice() == null)
                    {
                        mustReAssignTLinkNodesSortorder = true;
                    }

                    // A new link node is inserted at moveIndex with the localized TLink name. Its
                    // first child TLink becomes the branch that receives the moved nodes.
                    TLinkNode tLinkNodeAsLink = ((TLink)Target).AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(MiscKeys.TLinkNameString), moveIndex, null);

                    if (tLinkNodeAsLink != null)
                    {
                        if (tLinkNodeAsLink.ObservableChildTLinks != null)
                        {
                            var parentLink = tLinkNodeAsLink.ObservableChildTLinks[0];
                            int indexInDaisyChain = 0;
                            foreach (var tLinkNode in tLinkNodesToMove)
                            {
                                //moving each tlink one-by-one into the daisy chain.
                                parentLink.MoveTLinkNodeToDaisyChainInternal(tLinkNode, indexInDaisyChain);
                                indexInDaisyChain++;
                            }
                        }
                    }

                    // The nearest device nodes before and after the new link node in the target
                    // are found by sort order, with shades left out.
                    var previousDevice = ((TLink)Target).ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null &&
                                                                                                      node.SortOrder < tLinkNodeAsLink.SortOrder);
                    var nextDevice = ((TLink)Target).ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() != null
                                                                                                       && node.SortOrder > tLinkNodeAsLink.SortOrder);

                    GraphicalSheet sheetContainingPreviousDevice = null;

                    // The moving device is the first node on the new branch.
                    var movingDevice = tLinkNodeAsLink.ObservableChildTLinks.FirstOrDefault().ObservableChildTLinkNodes.FirstOrDefault().GetAssociatedDevice();

                    if (previousDevice != null)
                    {
                        var prevDevice = previousDevice.GetAssociatedDevice();
                        if (prevDevice.DefaultAssignedGraphicalObject != null)
                        {
                            var parentFloor = prevDevice.DefaultParentFloor;
                            sheetContainingPreviousDevice = parentFloor;
                            // The new link node is added as a graphical item to the previous
                            // device's floor. This happens when the moving device has a placed
                            // graphic or lies on a different floor.
                            if (movingDevice.DefaultAssignedGraphicalObject != null
                                        || movingDevice.DefaultParentFloor != parentFloor)
                            {
                                parentFloor.AddNewChildInternal(GraphicalItemType.TLinkNode, tLinkNodeAsLink);
                            }
                        }
                    }

                    if (nextDevice != null)
                    {
                        var nextDeviceObj = nextDevice.GetAssociatedDevice();
                        if (nextDeviceObj.DefaultAssignedGraphicalObject != null)
                        {
                            var parentFloor = nextDeviceObj.DefaultParentFloor;
                            // The next device's floor follows the same rule. It is skipped when
                            // that floor already got the node through the previous device, so one
                            // sheet never gets it twice.
                            if (parentFloor != sheetContainingPreviousDevice && (movingDevice.DefaultAssignedGraphicalObject != null
                                       || movingDevice.DefaultParentFloor != parentFloor))
                            {
                                parentFloor.AddNewChildInternal(GraphicalItemType.TLinkNode, tLinkNodeAsLink);
                            }
                        }
                    }
                }
                else if (tLinkNodetoMove.GetAssociatedDevice() == null)
                {
                    ((TLink)Target).MoveTLinkNodeToDaisyChainInternal(tLinkNodetoMove, moveIndex);
                }


                // Each enclosure group node is rearranged on its own; otherwise only the dragged
                // node is.
                if (enclosuredevicetlinks != null)
                {
                    enclosuredevicetlinks.ToList().ForEach(tLN => PowerAssignmentManager.RearrangePowerAfterMove(tLN));
                }
                else
                {
                    PowerAssignmentManager.RearrangePowerAfterMove(tLinkNodetoMove);
                }

                if (isRearrangeDeviceAfterMove)
                {
                    // Power rearrangement is always requested here, unlike the daisy-chain
                    // command.
                    oldParentTLink.RearrangeAfterMoveInDaisyChainOrTTap(isRearrangeDeviceAfterMove, true);
                }
                if (mustReAssignTLinkNodesSortorder)
                {
                    //This is done for cases where a device is dragged after all the  TLinks that follow to re-assign the sort order. Currently done only for daisy chain TLinks.
                    //This can be extended to all instances if this method causes any issue.
                    (tLinkNodetoMove.BelridorParent as TLink).RearrangeAfterMoveInDaisyChainOrTTap(true, true);

                }

                // Numbers are recalculated only after every move and rearrangement is done.
                DeviceNumberManager.RecalculateDeviceNumbersAfterMove(tLinkNodetoMove);
                if (previousDeviceNode != null)
                {
                    // The device that used to come before the moved one loses its T-taps now that
                    // the node has gone to the new branch.
                    previousDeviceNode.DeleteTTapsForDeviceTLinkNode();
                }
            }
            BusinessRuleManager.GetInstance().PostValidate(Target);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MoveToTTapCommand";
        }

        #endregion

        #region ICommand members
        /// <summary>
        /// Returns the comand parameter
        /// </summary>
        public override object[] CommandParameters
        {
            // Target and tLinkatDropLocation are the same TLink; moveIndex may have been changed
            // by ExecuteDo.
            get { return new object[] { Target, tLinkNodetoMove, tLinkatDropLocation, moveIndex }; }
        }

        #endregion

    }
}
