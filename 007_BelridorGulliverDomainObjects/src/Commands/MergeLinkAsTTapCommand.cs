/*
 * Merges one wiring link into another as a branch tap, optionally turning the destination into a
 * PRGQSLV link first, and then reassigns power along the merged branch. The first constructor
 * leaves DestinationTLink null, so ExecuteDo builds a new tap node through AddNewTLinkNode. The
 * second constructor takes an existing TLink, so ExecuteDo merges straight into it. Every path
 * ends in MergeSourceLinkOnDestination, which reverses the source if needed, merges it, deletes it
 * and then rearranges power recursively over the destination TLink and its child taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command whose Target is the TLink that receives the source link; ExecuteDo may later replace
    /// Target with the TLink that holds the first device's node.
    /// </summary>
    public class MergeLinkAsTTapCommand : CommandBase
    {
        #region private fields

        /// <summary>
        /// Sheet where a new tap node and its graphics are drawn; only the index-based constructor
        /// sets it, so it stays null when an existing TLink is the destination.
        /// </summary>
        private GraphicalSheet graphicalFloor;

        #endregion
        #region Constructor

        /// <summary>
        /// Used when a link is dropped to form a new tap at newTTapIndex; DestinationTLink stays
        /// null, which sends ExecuteDo through AddNewTLinkNode.
        /// </summary>
        public MergeLinkAsTTapCommand(DomainObjectBase parentTLink,int newTTapIndex, GraphicalSheet graphicalFloor, Link sourceLink, DomainDeviceBase deviceOfSourceLink)
            : base(parentTLink)
        {
            NewTTapIndex = newTTapIndex;
            this.graphicalFloor = graphicalFloor;
            // The destination is the Link that owns parentTLink, looked up through the ancestor
            // chain.
            DestinationLink = (Link)parentTLink.GetAncestorObject(ObjectType.Link);
            SourceLink = sourceLink;
            DeviceOfSourceLink = deviceOfSourceLink;
            // A non-null compatible type makes ExecuteDo replace the destination with a new
            // PRGQSLV link before merging; null means the wire type is kept.
            DestinationLinkType = SourceLink.LinkInfo.LinkType.GetCompatibleLinkType(DestinationLink.LinkInfo.LinkType);
            // True only when both links require T-tap linking; it reaches the business rules
            // through CommandParameters.
            CanExecuteBusinessRuleOfTTap = SourceLink != null && SourceLink.RequiresTTapLink && DestinationLink.RequiresTTapLink;
        }

        /// <summary>
        /// This is a constructor to Merge Link As TTap from TTap.
        /// </summary>
        /// <param name="parentTLink"></param>
        /// <param name="deviceOfDestinationLink"></param>
        /// <param name="sourceLink"></param>
        /// <param name="deviceOfSourceLink"></param>
        public MergeLinkAsTTapCommand(DomainObjectBase parentTLink, DomainDeviceBase deviceOfDestinationLink, Link sourceLink, DomainDeviceBase deviceOfSourceLink)
            : base(parentTLink)
        {
            // The direct cast means this constructor needs parentTLink to be a TLink; with
            // DestinationTLink set, ExecuteDo merges into it without creating a node.
            DestinationTLink = (TLink)parentTLink;
            DestinationLink = (Link)parentTLink.GetAncestorObject(ObjectType.Link);
            DeviceOfDestinationLink = deviceOfDestinationLink;
            SourceLink = sourceLink;
            DeviceOfSourceLink = deviceOfSourceLink;
            DestinationLinkType = SourceLink.LinkInfo.LinkType.GetCompatibleLinkType(DestinationLink.LinkInfo.LinkType);
            CanExecuteBusinessRuleOfTTap = SourceLink != null && SourceLink.RequiresTTapLink && DestinationLink.RequiresTTapLink;
        }

        #endregion Constructor

        #region Private Functions

        /// <summary>
        /// Reverse the source link order, if the associated device of source link is in the wrong side(Last Index).
        /// </summary>
        private void ReverseTheSourceLinkOrder()
        {
            // When the merging device sits on the last node, the link direction is flipped, and
            // the device is then read again from the first node, so the merge always starts from
            // the end that touches the destination.
            if (SourceLink.TLink.ObservableChildTLinkNodes.Last().GetAssociatedDevice() == DeviceOfSourceLink)
            {
                SourceLink.SetLinkDirection();
                DeviceOfSourceLink = SourceLink.TLink.ObservableChildTLinkNodes.First().GetAssociatedDevice();
            }
        }

        /// <summary>
        /// Rearrangdes the power after move for devices to all TcTs and QSPowerSupply shelves which are connected to the current TLink.
        /// </summary>
        /// <param name="destinationTLink"></param>
        private void RearrangePowerAllDevicesAfterMergeInTLink(TLink destinationTLink)
        {
            // Tap TLinks found at this level are collected here and handled only after all device
            // nodes of the current TLink have been processed.
            var childTlink = new List<TLink>();

            // The node snapshot is used both for iteration and to check whether a device's
            // supplier sits on this same TLink.
            var childNodes = destinationTLink.ObservableChildTLinkNodes.ToList();

            foreach (var childNode in childNodes)
            {
                // Example: for nodes [A, tap, B], where A is fed by a device in this list and B
                // has no supply, only B is passed to RearrangePowerAfterMove, and the tap's first
                // child TLink is then walked recursively.
                if (childNode.TLinkNodeType == TLinkNodeType.Device)
                {
                    // Power and Data Device Will Always be The First Device in TLink
                    if (childNode.Device.ModelInfo.PowerSupplyInfo is not null)
                    {
                        // The first device that has PowerSupplyInfo ends the scan of this TLink's
                        // nodes, but tap TLinks collected before it are still visited.
                        break;
                    }
                    // Power is reassigned when a device has no supply output, or when the visible
                    // node of its supplying device is not among this TLink's nodes.
                    if (childNode.Device.PowerSupplyOutputAssignedTo is null || !childNodes.Contains((childNode.Device.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase).GetVisibleTLinkNodeForDevice(null)))
                    {
                        PowerAssignmentManager.RearrangePowerAfterMove(childNode);
                    }
                }
                else
                {
                    // Only the first child TLink of a non-device node is followed.
                    childTlink.Add(childNode.ObservableChildTLinks[0]);
                }
            }
            childTlink.ForEach(tlink =>
            RearrangePowerAllDevicesAfterMergeInTLink(tlink)
            );
        }

        /// <summary>
        /// Merges source link on destination.
        /// </summary>
        private void MergeSourceLinkOnDestination()
        {
            // The source is reversed before the merge so the device passed to
            // MergeLinkAsTTapInternal is at its start; the source is deleted only after its nodes
            // are merged, and power is rearranged last over the finished DestinationTLink.
            ReverseTheSourceLinkOrder();
            DestinationLink.MergeLinkAsTTapInternal(DestinationTLink, SourceLink, DeviceOfSourceLink);
            SourceLink.Delete();
            RearrangePowerAllDevicesAfterMergeInTLink(DestinationTLink);
        }

        #endregion Private Functions

        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            // A Target that is not a TLink makes the command do nothing.
            var tLink = Target as TLink;
            if (tLink is not null)
            {
                if (DestinationLinkType is not null)
                {
                    Link destinationPRGQSLink = null;
                    try
                    {
                        // A power-supply TLink stays the target, because the dropped link attaches
                        // to the supply itself.
                        if (tLink is PowerSupplyTLink)
                        {
                            destinationPRGQSLink = UpdateDestinationLinkToPRGQSLink();
                            if (DestinationTLink is null)
                            {
                                //For merging link into destination tlink when link is dropped into QsPowerSupply Inner.
                                AddNewTLinkNode(tLink);
                            }
                            else
                            {
                                MergeSourceLinkOnDestination();
                            }
                        }
                        else
                        {
                            // The first device is captured before the conversion deletes the old
                            // link; Target is then re-resolved to the TLink that now holds that
                            // device's node.
                            DomainDeviceBase sourceDeviceAssociatedWithFirstNode = tLink.ObservableChildTLinkNodes[0].Device;
                            destinationPRGQSLink = UpdateDestinationLinkToPRGQSLink();
                            Target = tLink = TLinkNode.GetTLinkNodeOfDevice(sourceDeviceAssociatedWithFirstNode as DomainDeviceBase, null).BelridorParent as TLink;
                            if (DestinationTLink is null)
                            {
                                //For merging link into destination tlink when link is dropped into seeTouch keypad
                                AddNewTLinkNode(tLink);
                            }
                            else
                            {
                                DestinationTLink = tLink;
                                MergeSourceLinkOnDestination();
                            }
                        }

                    }
                    catch (PreValidationException)
                    {
                        //delete the newly created prgqs link if there is a business rule error and undo the merge
                        destinationPRGQSLink?.Delete();
                        // The bare throw keeps the original stack, so the business-rule failure
                        // still reaches the caller after the new PRGQS link is removed.
                        throw;
                    }

                }
                else
                {
                    //For merging link into destination tlink when link is in seetouch keypad. No wire type conversion
                    if (DestinationTLink is null)
                    {
                        AddNewTLinkNode(tLink);
                    }
                    else
                    {
                        MergeSourceLinkOnDestination();
                    }
                }
            }

        }

        /// <summary>
        /// For merging source link into destination link when destination link is outside seetouch keypad.
        /// This method creates a new prgqs link,moves the assignments of destination link into it.
        /// </summary>
        /// <returns>Returns PRGQS link which is newly created.</returns>
        private Link UpdateDestinationLinkToPRGQSLink()
        {
            // The new PRGQSLV link is always added to the project's first domain.
            var destinationLink = Project.Fetch().GetDomains()[0].AddNewLink(ModelInfoController.GetController().GetLinkInfo(LinkType.PRGQSLV));
            // The area comes from the first device on the old link, so the link must carry at
            // least one device.
            var areaOfDestinationLink = (Area)DestinationLink.DevicesOnLink[0].GetAncestorObject(ObjectType.Area);
            if (destinationLink.AssociatedArea != areaOfDestinationLink)
            {
                areaOfDestinationLink.AssignLink(destinationLink);
            }
            // Assignments move before the old link is deleted, and DestinationLink is then pointed
            // at the replacement so that later steps use it.
            destinationLink.MoveAssignmentsOnLinkInternal(DestinationLink);
            DestinationLink.Delete();
            DestinationLink = destinationLink;
            return destinationLink;
        }

        /// <summary>
        /// Add new TLinkNode to the existing TLink.
        /// </summary>
        /// <param name="parentTlink">TLink to which the new node is to be added</param>
        private void AddNewTLinkNode(TLink parentTlink)
        {
            // Creates the tap node at NewTTapIndex with its graphics on graphicalFloor.
            TLinkNode parentTLinkNode = parentTlink.AddNewTLinkNodeAndAssociatedGraphicalObjectInternal(NewTTapIndex, graphicalFloor);
            if (parentTLinkNode != null)
            {
                GraphicalSheet sourceDefaultSheet = parentTLinkNode.GetPreviousDeviceNode().GetAssociatedDevice().
                                                    DefaultParentFloor;

                // When a neighbouring device's default floor is a different sheet, the node is
                // added there too, so each sheet that shows the tap has a copy.
                if (sourceDefaultSheet is not null && graphicalFloor != sourceDefaultSheet)
                {
                    sourceDefaultSheet.AddNewChildInternal(GraphicalItemType.TLinkNode, parentTLinkNode);
                }

                GraphicalSheet destinationDefaultSheet = parentTLinkNode.GetNextDeviceNode().GetAssociatedDevice().
                                                    DefaultParentFloor;
                if (destinationDefaultSheet is not null && graphicalFloor != destinationDefaultSheet)
                {
                    destinationDefaultSheet.AddNewChildInternal(GraphicalItemType.TLinkNode, parentTLinkNode);
                }
            }
            else
            {
                return;
            }

            // The new node's first child TLink becomes the merge destination for
            // MergeSourceLinkOnDestination.
            DestinationTLink = parentTLinkNode.ObservableChildTLinks[0];

            MergeSourceLinkOnDestination();

            // Cross-sheet references are refreshed after the merge, so they reflect the merged
            // devices on every graphic of the new node.
            foreach (GraphicalDomainObjectBase gfx in parentTLinkNode.AssignedGraphicalObjectReadOnlyCollection)
            {
                gfx.UpdateAllCrossSheetReferences();
            }

        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "MergeLinkAsTTapCommand";
        }

        public override object[] CommandParameters
        {
            // After a conversion, DestinationLink here is the new PRGQSLV link and no longer the
            // one the constructor resolved.
            get { return new object[] { DestinationLink, SourceLink, CanExecuteBusinessRuleOfTTap}; }
        }

        #endregion CommandBase Implementation

        #region Public Properties

        public int NewTTapIndex { get; private set; }
        internal Link SourceLink { get; private set; }
        internal DomainDeviceBase DeviceOfSourceLink { get; private set; }
        internal Link DestinationLink { get; private set; }
        internal TLink DestinationTLink { get; private set; }
        internal DomainDeviceBase DeviceOfDestinationLink { get; private set; }
        /// <summary>
        /// Null when the two link types need no conversion; this is the value ExecuteDo branches
        /// on.
        /// </summary>
        internal LinkType? DestinationLinkType { get; private set; }
        internal bool CanExecuteBusinessRuleOfTTap { get; private set; }
        #endregion Public Properties
    }
}
