/*
 * Decides whether shade devices or shade groups can be placed on a link owned by the processor,
 * and moves a shade switch leg's enclosure device onto such a link. GetCompatibleLinks is the core
 * query, and the other three methods all build their answer from it, so changing how links are
 * matched changes every check and the connect step. The processor given at construction supplies
 * the candidate links for every call. The moved flag only decides whether the group check also
 * runs the project device limit validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using LnfDeviceFamilyType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceFamily;
using LnfEnclosureDeviceType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceProduct;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ShadeAutoLinkConnectionHandler : IAutoLinkConnectiontHandler
    {
        private readonly Processor processor;
        /// <summary>
        /// When true, CanConnectOnLinkAsGroup skips the project device limit validation; the
        /// single-argument constructor sets it false.
        /// </summary>
        private readonly bool isDeviceMoved;
        /// <summary>
        /// IAutoLinkConnectiontHandler implementaion for Shade Fixture/Device
        /// </summary>
        /// <param name="processor"></param>
        internal ShadeAutoLinkConnectionHandler(Processor processor)
            : this(processor, false)
        {
        }

        /// <summary>
        /// IAutoLinkConnectiontHandler implementaion for Shade Fixture/Device
        /// </summary>
        /// <param name="processor"></param>
        internal ShadeAutoLinkConnectionHandler(Processor processor, bool isDeviceMoved)
        {
            this.processor = processor;
            this.isDeviceMoved = isDeviceMoved;
        }

        /// <summary>
        /// Checks whether device can connect on link
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public bool CanConnectOnLink(ModelInfo deviceModel)
        {
            // A model that is null or has no link nodes needs no link, so it counts as
            // connectable. Otherwise at least one owner link of a matching type with a free
            // address must exist.
            return deviceModel == null || deviceModel.LinkNodeInfoList.Any() == false ||
                   this.GetCompatibleLinks(deviceModel).Any();
        }

        /// <summary>
        /// Checks whether grouping on line is possible
        /// </summary>
        /// <param name="groupDevice"></param>
        /// <returns></returns>
        public bool CanConnectOnLinkAsGroup(ProjectDomainObjectBase groupDevice)
        {
            var result = false;
            var shadeGroup = groupDevice as ShadeGroup;
            if (shadeGroup != null)
            {
                // Only the first assigned zone's switch leg decides the shade model, so all zones
                // are treated as having the same shade type and communication type.
                var assignedZones = shadeGroup.GetAssignedZones();
                var switchLeg = assignedZones.FirstOrDefault()?.AssociatedShadeSwitchLeg;
                if (switchLeg != null)
                {
                    var deviceModel = ModelInfoController.GetController()
                        .GetShadeModelInfo(switchLeg.ShadeType, switchLeg.ShadeCommunicationType);
                    var compatibleLinks = this.GetCompatibleLinks(deviceModel);
                    if (compatibleLinks.Any())
                    {
                        var link = compatibleLinks.First();
                        var freeAddresses = link.GetNumberOfFreeAddressesOnLink(LnfDeviceFamilyType.Undefined,
                            LnfEnclosureDeviceType.None);
                        // Every zone needs its own address on the first compatible link. With 3
                        // zones and 2 free addresses the group is refused.
                        result = freeAddresses >= assignedZones.Count;
                    }
                    else
                    {
                        // Having no compatible link is accepted only when the model has no link
                        // nodes at all.
                        if (!deviceModel.LinkNodeInfoList.Any())
                        {
                            result = true;
                        }
                    }

                    // Runs whatever the result is, passing every compatible link type and the zone
                    // count.
                    if (!isDeviceMoved)
                    {
                        MaxDeviceSupportedInProjectValidator maxDeviceSupportedInProjectValidator =
                            new MaxDeviceSupportedInProjectValidator();
                        maxDeviceSupportedInProjectValidator.ValidateSystemLevelDeviceLimit(
                            compatibleLinks.Select(link => link.LinkInfo.LinkType), assignedZones.Count);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Try to connect to link
        /// </summary>
        /// <param name="device"></param>
        public void ConnectOnLink(ProjectDomainObjectBase device)
        {
            // Only shade switch legs are handled; any other device returns without change. The
            // model comes from the first assigned fixture.
            var switchLeg = device as ShadeSwitchLeg;
            if (switchLeg != null)
            {
                var link = GetCompatibleLinks(((ShadeFixture)switchLeg.AssignedFixture.First()).GetModelInfo()).FirstOrDefault();
                if (link != null)
                {
                    var linkNode = ((EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent)
                        .ChildLinkNodes.FirstOrDefault(ln =>
                            !ln.LinkNodeInfo.IsLinkOwner && ln.IsCompatibleWithLinkType(link.LinkInfo.LinkType));
                    // Skips the move when the node already sits on the chosen link. A node on
                    // another link is first unassigned from it before the new assignment.
                    if (linkNode != null && linkNode.LinkAssignedTo != link)
                    {
                        var enclosureDevice = (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                        if (linkNode.LinkAssignedTo != null)
                        {
                            linkNode.LinkAssignedTo.UnassignFromLink(enclosureDevice);
                        }

                        link.AssignLinkNodeAndReArrange(
                            linkNode, null, false);
                    }
                }
            }
        }

        /// <summary>
        /// Get Compatible link based on device model information
        /// </summary>
        /// <param name="deviceModel"></param>
        /// <returns></returns>
        public IEnumerable<Link> GetCompatibleLinks(ModelInfo deviceModel)
        {
            IEnumerable<Link> links = new List<Link>();

            if (deviceModel != null)
            {
                // Only non-owner link nodes count, since those are the nodes that join a link
                // another device owns. Their link types are gathered and de-duplicated.
                var compatibleLinkTypes = deviceModel.LinkNodeInfoList.Where(ln => !ln.IsLinkOwner)
                    .SelectMany(ln => ln.LinkInfoList).Select(lni => lni.LinkType).Distinct();

                // Links with zero free addresses are dropped. The query is deferred, so each
                // enumeration by a caller re-reads the owner links and their free address counts.
                links = processor.GetOwnerLinks().Where(link =>
                    compatibleLinkTypes.Contains(link.LinkInfo.LinkType) &&
                    link.GetNumberOfFreeAddressesOnLink(LnfDeviceFamilyType.Undefined,
                        LnfEnclosureDeviceType.None) != 0);
            }

            return links;
        }
    }
}
