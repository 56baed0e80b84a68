/*
 * Finds which device, sensor or smart lamp already holds a given serial number within a chosen
 * scope, and returns that object, or null when the number is free. CheckForDuplicateSerialNumber
 * picks the scope. A device with a node of one particular link type is compared only with devices
 * on links of that type. Everything else goes to a scan of every non-owner node on the links
 * reached from the assigned processors of the first domain. The smart-lamp scan reads every cached
 * object of each available smart-lamp type. The uint checks treat zero as unset, so zero never
 * counts as a duplicate, and the two CheckForUniquenessOfSerialNumber overloads decide each pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    public static class SerialNumberHelper
    {
        /// <summary>
        /// Routing depends only on the target's own link nodes. A DomainDeviceBase with any node of
        /// the tested link type gets the narrower link-type scan. Other devices, and objects that
        /// are not DomainDeviceBase, get the project-wide scan.
        /// </summary>
        public static ILinkAssignable CheckForDuplicateSerialNumber(ILinkAssignable device,uint serialNumber)
        {
            DomainDeviceBase domainDeviceBase = device as DomainDeviceBase;
            if (domainDeviceBase != null)
            {
                if (domainDeviceBase.GetLinkNodes().Any(node => node.LinkType == LinkType.MyRoomLink))
                {
                    return CheckSerialNumberUniquenessForMyRoomRFDevices(domainDeviceBase, serialNumber);
                }
            }
            // The cast yields null for an object that is not a DomainObjectBase, and the pair
            // check then treats the target as a non-device that cannot be excluded.
            return CheckSerialNumberUniquenessAcrossSystem(device as DomainObjectBase, serialNumber);
        }

        /// <summary>
        /// Walks processor systems, then their assigned processors, then each processor's child
        /// link nodes, then every node on the link each of those nodes is assigned to. A node whose
        /// link is unassigned contributes nothing. The result is the parent of the first non-owner
        /// node that clashes, or null.
        /// </summary>
        public static ILinkAssignable CheckSerialNumberUniquenessAcrossSystem(DomainObjectBase targetObject, uint serialNumber)
        {
            bool isValidSerialNumber = true;
            ILinkAssignable deviceWithDuplicateSerialNumbber = null;
            ILinkAssignable assignedDevice = null;
            System.Collections.ObjectModel.ReadOnlyCollection<ProcessorSystem> processorSystems = null;
            // In a processor-system-based hierarchy the systems hang under the root area;
            // otherwise they hang directly under the domain. In both cases only domain index 0 is
            // searched.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                processorSystems = Project.Fetch().GetDomains()[0].RootArea.GetChildProcessorSystems();
            }
            else
            {
                processorSystems = Project.Fetch().GetDomains()[0].GetChildProcessorSystems();
            }
            (from processorSystem in processorSystems.ToList()
             from processor in processorSystem.GetAssignedProcessors()
             from linkNode in processor.ChildLinkNodes
             from assignedLinkNode in (linkNode.LinkAssignedTo != null ? linkNode.LinkAssignedTo.GetAssignedLinkNodes() : Enumerable.Empty<LinkNode>())
             select assignedLinkNode).TakeWhile(delegate (LinkNode linknode)
                        {
                            // TakeWhile is lazy, so the checking happens as a side effect of the
                            // predicate, and the trailing ToList is what forces the walk.
                            // Returning false stops at the first clash and leaves it in the
                            // captured local. Owner nodes are passed over and never compared.
                            if (!linknode.LinkNodeInfo.IsLinkOwner)
                            {
                                // A parent that is not ILinkAssignable becomes null here, and the
                                // pair check always accepts null.
                                assignedDevice = linknode.BelridorParent as ILinkAssignable;
                                isValidSerialNumber = CheckForUniquenessOfSerialNumber(assignedDevice, targetObject, serialNumber);
                                if (!isValidSerialNumber)
                                {
                                    deviceWithDuplicateSerialNumbber = assignedDevice;
                                    return false;
                                }
                            }
                            return true;
                        })
                        .ToList();
            return deviceWithDuplicateSerialNumbber;
        }
        /// <summary>
        /// Collects every cached object of each type in AvailableSmartLampTypes, keeping only
        /// SmartLampBase instances, so lamps count whether or not they sit on a link. It returns
        /// the first other lamp whose nonzero serial equals serialNumber. The lamp being edited is
        /// skipped by Equals, so a lamp re-saving its own number 1234 finds no clash.
        /// </summary>
        public static SmartLampBase CheckSerialNumberUniquenessForOblaniaDevices(SmartLampBase targetObject, uint serialNumber)
        {
            SmartLampBase deviceWithDuplicateSerialNumbber = null;
            List<SmartLampBase> sameTypedOblaniaDevicesOnAllLinks = new List<SmartLampBase>();
            foreach (ObjectType type in SmartLampBase.AvailableSmartLampTypes)
            {

                sameTypedOblaniaDevicesOnAllLinks.AddRange(Cache.GetCache().GetAll(type).OfType<SmartLampBase>());
            }

            foreach (SmartLampBase smartLamp in sameTypedOblaniaDevicesOnAllLinks)
            {
                if (smartLamp.Equals(targetObject))
                {
                    continue;
                }
                else if(!CheckForUniquenessOfSerialNumber(smartLamp, targetObject, serialNumber))
                {
                    deviceWithDuplicateSerialNumbber = smartLamp;
                    break;
                }
            }
            return deviceWithDuplicateSerialNumbber;
        }
        /// <summary>
        /// Gathers the parents of all non-owner nodes on the tested link type in domain 0 and
        /// materialises them with ToList. It then returns the first one, other than the target,
        /// that holds the same nonzero serial, or null.
        /// </summary>
        public static ILinkAssignable CheckSerialNumberUniquenessForMyRoomRFDevices(ILinkAssignable targetObject, uint serialNumber)
        {
            DomainDeviceBase deviceWithDuplicateSerialNumbber = null;
            foreach (DomainDeviceBase link in (from node in (from link in Project.Fetch().GetDomains()[0].ObservableLinks
                                                             where link.LinkInfo.LinkType == LinkType.MyRoomLink
                                                             from node in link.GetAssignedLinkNodes()
                                                             where !node.LinkNodeInfo.IsLinkOwner
                                                             select node)
                                               select node.BelridorParent as DomainDeviceBase).ToList())
            {
                if (link.Equals(targetObject))
                {
                    continue;
                }
                else if(!CheckForUniquenessOfSerialNumber(link, targetObject as DomainObjectBase, serialNumber))
                {
                    deviceWithDuplicateSerialNumbber = link;
                    break;
                }
            }
            return deviceWithDuplicateSerialNumbber;
        }
        /// <summary>
        /// Returns false when the other lamp's serial is nonzero and equals serialNumber. The first
        /// test fires even when the other lamp is the target, so callers skip the target before
        /// calling. For example, other serial 500 against 500 gives false, while an other serial of
        /// 0 always gives true.
        /// </summary>
        public static bool CheckForUniquenessOfSerialNumber(SmartLampBase otherSmartLamp, SmartLampBase targetSmartLamp, uint serialNumber)
        {
            if ((otherSmartLamp.SerialNumber != uint.MinValue && otherSmartLamp.SerialNumber == serialNumber))
            {
                return false;
            }
            else if (otherSmartLamp != targetSmartLamp && otherSmartLamp.SerialNumber != uint.MinValue && otherSmartLamp.SerialNumber == serialNumber)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// With a target that is not a DomainDeviceBase, any nonzero match rejects, because there
        /// is no device to exclude. With a device target, a match is excluded only when it is that
        /// same instance. A null assignedDevice passes, and so does a zero serial on it.
        /// </summary>
        public static bool CheckForUniquenessOfSerialNumber(ILinkAssignable assignedDevice, DomainObjectBase targetObject, uint serialNumber)
        {

            DomainDeviceBase targetDevice = targetObject as DomainDeviceBase;
            if (targetDevice == null && assignedDevice != null && assignedDevice.SerialNumber != uint.MinValue && assignedDevice.SerialNumber == serialNumber)
            {
                return false;
            }
            else if (assignedDevice != null && assignedDevice != targetDevice && assignedDevice.SerialNumber != uint.MinValue && assignedDevice.SerialNumber == serialNumber)

            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the link that the affected device's controlling-processor node is assigned to, and
        /// finds the enclosure devices of type A or D on it. From their link nodes it keeps those
        /// whose assigned link is of the two tested types and carries more than one node. It
        /// returns the first other device on those links whose wired-dimmer serial string equals
        /// serialNumber, or null.
        /// </summary>
        public static DomainDeviceBase CheckSerialNumberUniquenessForDevicesOnSameLink(Link link, ILinkAssignable deviceBeingAffected, string serialNumber)
        {
            DomainDeviceBase deviceWithDuplicateSerialNumbber = null;
            List<DomainDeviceBase> sensorsOnDevice = new List<DomainDeviceBase>();

            // When this link is null the candidate list stays empty and the method returns null.
            Link linkOnEnclosureDevice = deviceBeingAffected.LinkNodeOnControllingProcessor.LinkAssignedTo;

            if (linkOnEnclosureDevice != null)
            {
                List<LinkNode> enclosureDevicesLink = linkOnEnclosureDevice.GetAssignedLinkNodes().Where(p => p.BelridorParent as EnclosureDevice != null && ((p.BelridorParent as EnclosureDevice).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EnclosureDeviceTypeA || (p.BelridorParent as EnclosureDevice).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EnclosureDeviceTypeD)).ToList();

                if (enclosureDevicesLink != null)
                {
                    foreach (LinkNode node in enclosureDevicesLink)
                    {
                        foreach (LinkNode linkNode in (node.BelridorParent as EnclosureDevice).GetLinkNodes().Where(p => p.LinkAssignedTo != null && (p.LinkAssignedTo.LinkInfo.LinkType == LinkType.NWK || p.LinkAssignedTo.LinkInfo.LinkType == LinkType.RadioRA2) && p.LinkAssignedTo.GetAssignedLinkNodes().Count > 1).ToList())
                        {
                            // Only non-owner nodes are added; their parents are cast to
                            // DomainDeviceBase.
                            sensorsOnDevice.AddRange(linkNode.LinkAssignedTo.GetAssignedLinkNodes().Where(p => !(p.LinkNodeInfo.IsLinkOwner)).ToList().Select(p => p.BelridorParent as DomainDeviceBase));
                        }
                    }
                }
            }
            foreach (DomainDeviceBase device in sensorsOnDevice)
            {
                // Reference comparison skips the affected device itself.
                if (device == deviceBeingAffected)
                {
                    continue;
                }
                else if (device.SerialNumberForWiredDimmer != string.Empty && device.SerialNumberForWiredDimmer == serialNumber)
                {
                    deviceWithDuplicateSerialNumbber = device;
                    break;
                }
            }
            return deviceWithDuplicateSerialNumbber;
        }
    }
}
