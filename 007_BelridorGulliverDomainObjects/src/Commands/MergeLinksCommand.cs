/*
 * Joins two wiring links into one by moving every assignment of the source link onto the
 * destination and then deleting the source. The constructor decides which link is the source: link
 * ownership first, then power-supply devices or the SeeTouchKeypad/PRGQSLV pairing, then which end
 * the merge point is on. ExecuteDo then runs in a fixed order: it changes the owner's link type,
 * orients both T-tap chains, snapshots the source nodes, moves the assignments, deletes the
 * source, reassigns power and redraws shade enclosure connections.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Target is only the domain object the command is raised on; the two links and their
    /// merge-point devices are passed separately.
    /// </summary>
    internal class MergeLinksCommand : CommandBase
    {
        #region Internal Properties

        internal Link DestinationLink { get; private set; }
        internal Link SourceLink { get; private set; }
        internal bool CanExecuteBusinessRuleOfTTap { get; private set;}
        internal DomainDeviceBase DeviceOfSourceLink { get; private set; }
        internal DomainDeviceBase DeviceOfDestinationLink { get; private set; }
        /// <summary>
        /// Either the destination's own type, or the convertible type chosen when an owner-only
        /// destination meets a SeeTouchKeypad or PRGQSLV source.
        /// </summary>
        internal LinkType DestinationLinkType { get; private set; }
        #endregion Internal Properties

        #region Constructor

        public MergeLinksCommand(IDomainObject domainObject, Link linkA, Link linkB, DomainDeviceBase deviceAtMergingPointOfLinkA, DomainDeviceBase deviceAtMergingPointOfLinkB)
            : base(domainObject)
        {
            InitializeSourceAndDestinationLinks(linkA, linkB,deviceAtMergingPointOfLinkA,deviceAtMergingPointOfLinkB);
            CanExecuteBusinessRuleOfTTap = SourceLink.RequiresTTapLink && DestinationLink.RequiresTTapLink;
        }

        #endregion Constructor

        #region Internal Methods

        /// <summary>
        /// Chooses the source and destination links; all later steps assume this choice is final.
        /// </summary>
        private void InitializeSourceAndDestinationLinks(Link linkA, Link linkB,DomainDeviceBase deviceAtMergingPointOfLinkA,DomainDeviceBase deviceAtMergingPointOfLinkB)
        {
            if (!linkA.LinkInfo.LinkHasOwner && !linkB.LinkInfo.LinkHasOwner)
            {
                // All() is true for a link with no devices, so an empty link counts both as
                // only-PST and as having no PST devices.
                var onlyPSTInLinkA = linkA.GetDirectAssignedDevices(true).OfType<DomainDeviceBase>().All(device => device.ObservablePowerSupplyOutputs.Any());
                var noDevicesWithPSTOnlyInLinkA = linkA.GetDirectAssignedDevices(true).OfType<DomainDeviceBase>().All(device => !device.ObservablePowerSupplyOutputs.Any());
                var onlyPSTInLinkB = linkB.GetDirectAssignedDevices(true).OfType<DomainDeviceBase>().All(device => device.ObservablePowerSupplyOutputs.Any());
                var noDevicesWithPSTOnlyInLinkB = linkB.GetDirectAssignedDevices(true).OfType<DomainDeviceBase>().All(device => !device.ObservablePowerSupplyOutputs.Any());

                //If source link has device with Power supply output then then swap source and destination link to have link with PST 
                //as destination link to which other link is merged.
                if (linkA.LinkInfo.LinkType == LinkType.PRGQSLV && linkB.LinkInfo.LinkType == LinkType.SeeTouchKeypad || (onlyPSTInLinkA&& noDevicesWithPSTOnlyInLinkB))
                {
                    SetSourceandDestinationLink(linkB, linkA, deviceAtMergingPointOfLinkB, deviceAtMergingPointOfLinkA);
                }
                else if (linkA.LinkInfo.LinkType == LinkType.SeeTouchKeypad && linkB.LinkInfo.LinkType == LinkType.PRGQSLV || (onlyPSTInLinkB && noDevicesWithPSTOnlyInLinkA))
                {
                    SetSourceandDestinationLink(linkA, linkB, deviceAtMergingPointOfLinkA, deviceAtMergingPointOfLinkB);
                }
                else if (linkA.TLink.ObservableChildTLinkNodes.First().GetAssociatedDevice() == deviceAtMergingPointOfLinkA)
                {
                    SetSourceandDestinationLink(linkA, linkB, deviceAtMergingPointOfLinkA, deviceAtMergingPointOfLinkB);
                }
                else
                {
                    SetSourceandDestinationLink(linkB, linkA, deviceAtMergingPointOfLinkB, deviceAtMergingPointOfLinkA);
                }
            }
            else if (!linkB.LinkInfo.LinkHasOwner)
            {
                DestinationLink = linkA;
                SourceLink = linkB;
                DeviceOfSourceLink = deviceAtMergingPointOfLinkB;
                DeviceOfDestinationLink = deviceAtMergingPointOfLinkA;
            }
            else
            {
                // Reached whenever link B has an owner, including when both links do.
                DestinationLink = linkB;
                SourceLink = linkA;
                DeviceOfSourceLink = deviceAtMergingPointOfLinkA;
                DeviceOfDestinationLink = deviceAtMergingPointOfLinkB;
            }
            DestinationLinkType = DestinationLink.LinkInfo.LinkType;

            //Get compatible link type from source and destination link if one comes from seetouch and other comes from prgqslv
            if (DestinationLink.ObservableAssignedLinkNodes.All(linknode => linknode.LinkNodeInfo.IsLinkOwner) && DestinationLink.LinkInfo.LinkType != SourceLink.LinkInfo.LinkType)
            {
                switch (SourceLink.LinkInfo.LinkType)
                {
                    case LinkType.SeeTouchKeypad:
                    case LinkType.PRGQSLV:
                        DestinationLinkType = DestinationLink.LinkInfo.LinkType.GetConvertableLinkType();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The first link and device are always the source; the second are the destination.
        /// </summary>
        private void SetSourceandDestinationLink(Link linkA, Link linkB, DomainDeviceBase deviceAtMergingPointOfLinkA, DomainDeviceBase deviceAtMergingPointOfLinkB)
        {
            SourceLink = linkA;
            DestinationLink = linkB;
            DeviceOfSourceLink = deviceAtMergingPointOfLinkA;
            DeviceOfDestinationLink = deviceAtMergingPointOfLinkB;
        }

        /// <summary>
        /// Changes the type of the link owner if there is compatible link type for the owners.
        /// </summary>
        private void ChangeTheLinkTypeOfOwner()
        {
            // Uses the same owner-only and differing-type test as the constructor, so the type
            // chosen there is applied here.
            if(DestinationLink.ObservableAssignedLinkNodes.All(linkNode=>linkNode.LinkNodeInfo.IsLinkOwner) && DestinationLink.LinkInfo.LinkType != SourceLink.LinkInfo.LinkType)
            {
                var owner = DestinationLink.ObservableAssignedLinkNodes.First(node => node.LinkNodeInfo.IsLinkOwner);
                owner.LinkType = DestinationLinkType;
                // DestinationLink is re-read from the owner's assigned link, so later steps use
                // the link the owner is on after the type change.
                DestinationLink = owner.LinkAssignedTo;
            }
        }

        /// <summary>
        /// Reverse the order of source Link if assigned device at the end is the one at which the link is merging
        /// </summary>
        private void ReverseTheSourceLinkOrder()
        {
            // Only ownerless T-tap links with a TLink are reversed, and afterwards the merge
            // device is on the first node.
            if (SourceLink.RequiresTTapLink && SourceLink.TLink is not null && !SourceLink.LinkInfo.LinkHasOwner && SourceLink.TLink.ObservableChildTLinkNodes.Last().GetAssociatedDevice() == DeviceOfSourceLink)
            {
                SourceLink.SetLinkDirection();
                DeviceOfSourceLink = SourceLink.TLink.ObservableChildTLinkNodes.First().GetAssociatedDevice();
            }
        }

        /// <summary>
        /// Reverse the order of destination Link if assigned device at the start is the one at which the link is merging
        /// </summary>
        private void ReverseTheDestinationLinkOrder()
        {
            // Mirrors the source rule: afterwards the destination's merge device is on the last
            // node, so the destination ends where the source begins.
            if (DestinationLink.RequiresTTapLink && DestinationLink.TLink is not null && !DestinationLink.LinkInfo.LinkHasOwner && DestinationLink.TLink.ObservableChildTLinkNodes.First().GetAssociatedDevice() == DeviceOfDestinationLink)
            {
                DestinationLink.SetLinkDirection();
                DeviceOfDestinationLink = DestinationLink.TLink.ObservableChildTLinkNodes.Last().GetAssociatedDevice();
            }
        }

        #endregion Internal Methods

        #region CommandBase Implementation

        protected override void ExecuteDo()
        {
            //Change the link type before performing the merging
            ChangeTheLinkTypeOfOwner();

            ReverseTheDestinationLinkOrder();

            ReverseTheSourceLinkOrder();

            // The source's device nodes are snapshotted before the source is deleted, for the
            // power pass below.
            var nodesInSourceLink = SourceLink.TLink.ObservableChildTLinkNodes.Where(node => node.GetAssociatedDevice() is not null).ToList();

            //move the assignments from the source link to destination link.
            DestinationLink.MoveAssignmentsOnLinkInternal(SourceLink);

            //Remove the source link from Project
            SourceLink.Delete();

            if (DestinationLink.RequiresTTapLink && DestinationLink.TLink is not null)
            {
                TLinkNode childNode = null;
                for (var i = 0; i < nodesInSourceLink.Count; i++)
                {
                    childNode = nodesInSourceLink[i];
                    // A node is reassigned when it is not a device node, has no supply, or is fed
                    // by a device whose visible node is outside the source snapshot.
                    if (childNode.TLinkNodeType != TLinkNodeType.Device || 
                        childNode.Device.PowerSupplyOutputAssignedTo is null ||
                        !nodesInSourceLink.Contains((childNode.Device.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase).GetVisibleTLinkNodeForDevice(null)))
                    {
                        // Nodes that parent a power-supply TLink are not passed to
                        // RearrangePowerAfterMove.
                        if (!(childNode.IsParentOfPowerSupplyTLink()))
                        {
                            PowerAssignmentManager.RearrangePowerAfterMove(childNode);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }

            // Only shade enclosure devices that have a default graphic get their connections
            // rebuilt, so their drawn wiring follows the merged link.
            DestinationLink.DevicesOnLink.ForEach(device =>
            {
                if (device.DefaultAssignedGraphicalObject is not null)
                {
                    if (device.IsShadeEnclosureDevice())
                    {
                        device.DefaultAssignedGraphicalObject.RecreateConnections();
                    }
                }
            });
        }

        protected override void UndoDo()
        {
            // Reaching this undo path raises an exception with the Generic_Unexpected_Condition
            // key, so this command never reverts itself through UndoDo.
            throw new BelridorException(I18NStringKey.Generic_Unexpected_Condition);
        }

        protected override string GetName()
        {
            return "MergeLinksCommand";
        }
        
        public override object[] CommandParameters
        {
            // The TTap flag is fixed in the constructor from the links chosen there.
            get { return new object[] { DestinationLink, SourceLink, CanExecuteBusinessRuleOfTTap}; }
        }
        
        #endregion CommandBase Implementation
    }
}
