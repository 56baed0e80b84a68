/*
 * Builds a T-link's one-line item together with the items for its child nodes. It first collects
 * the visible nodes, then appends the shades that hang off SQ shade adapter power supply outputs.
 * For each collected node it works out a device label, a sequence number, a device count and
 * whether the device is placed on the link only indirectly, and hands these to
 * OneLineLink.AddItemToList. The area details come from the first node's device.
 * DeviceCountOnTLink is then worked out again on every read by walking the child items, recursing
 * into nested T-link items and counting the devices on power supply and shade power panel outputs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// Represents a T-link with its child nodes in the one line diagram.
    /// </summary>
    public class OneLineTLink : OneLineDevice, IOneLineTLink
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineTLink"/> class.
        /// </summary>
        /// <param name="tLink">The t-link object.</param>
        /// <param name="link">The parent link.</param>
        public OneLineTLink(TLink tLink, IOneLineLink link)
           : base(OneLineItemType.TLink, -1, DevicePositionOnLink.InMiddleOnLink, false, false, link)
        {
            this.ID = tLink.Id;

            List<IOneLineItem> childTLinkNodes = new List<IOneLineItem>();
            PowerSupplyOutput powerSupplyOutputAssignedToTheTLink = null;
            uint castorId = 0;
            int sequenceOrder = 0;
            var onlyVisibleChildTLinkNodes = new List<ProjectDomainObjectBase>();
            var allChildTLinkNodesOfTLink = new List<ProjectDomainObjectBase>();
            int count = 0;

            // A node is kept when it is visible and is either a T-tap link that passes the
            // unpowered-shade filter or has a device that is not filtered out.
            onlyVisibleChildTLinkNodes = tLink.ObservableChildTLinkNodes
                                              .Where(tLinkNode => tLinkNode.IsTLinkNodeVisible &&
                                                                  ((OneLineLink.IsTTapLink(tLinkNode) && OneLineLink.FilterOutUnpoweredShade(tLinkNode)) ||
                                                                      !OneLineLink.ShouldDeviceFilteredOut(tLinkNode.GetAssociatedDevice())))
                                              .Cast<ProjectDomainObjectBase>()
                                              .ToList();

            // Both variables start as the same list. Each Concat(...).ToList() below builds a new
            // list, so onlyVisibleChildTLinkNodes keeps only the visible nodes for the membership
            // test further down.
            allChildTLinkNodesOfTLink = onlyVisibleChildTLinkNodes;

            // Loops over every child node, visible or not, looking for SQ shade adapters.
            foreach (var tLinkNode in tLink.ObservableChildTLinkNodes)
            {
                // look at shade wired to a node on the tlink
                var device = tLinkNode.GetAssociatedDevice();

                // if this is a blind tag it should be counted as a shade
                if (tLinkNode.GetAssociatedDevice() == null && tLinkNode.ObservableChildTLinks.Count == 1
                    && tLinkNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Where(node => node.IsTLinkNodeVisible && (OneLineLink.IsTTapLink(node) ||
                            !OneLineLink.ShouldDeviceFilteredOut(node.GetAssociatedDevice())))
                            .Count() == 1)
                {
                    device = tLinkNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Where(node => node.IsTLinkNodeVisible && (OneLineLink.IsTTapLink(node) ||
                            !OneLineLink.ShouldDeviceFilteredOut(node.GetAssociatedDevice()))).First().GetAssociatedDevice();
                }

                if (device != null && device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.SQShadeAdapter)
                {
                    // Get the shades on the shade adapter
                    TLinkNode shadeAdapterNode = TLinkNode.GetTLinkNodeOfDevice(device);

                    foreach (var shadePowerSupplyOutput in device.ObservablePowerSupplyOutputs)
                    {
                        // First throws unless the adapter node has a PowerSupplyTLink child for
                        // every power supply output of the adapter.
                        var shadePowerSupplyTLink = shadeAdapterNode.ObservableChildTLinks.First(childTLink => (childTLink as PowerSupplyTLink).PowerSupplyOutput.Id == shadePowerSupplyOutput.Id) as PowerSupplyTLink;

                        // Add the shades on the specific shade power supply output
                        allChildTLinkNodesOfTLink = allChildTLinkNodesOfTLink.Concat(shadePowerSupplyTLink.ObservableChildTLinkNodes
                         .Where(childTLinkNode => (OneLineLink.IsTTapLink(childTLinkNode) ||
                                                                      !OneLineLink.ShouldDeviceFilteredOut(childTLinkNode.GetAssociatedDevice())))
                                              .Cast<ProjectDomainObjectBase>()).ToList();
                    }
                }
            }

            // The number of visible nodes is used as the device count for items numbered with the
            // running sequence.
            count = onlyVisibleChildTLinkNodes.Count();

            foreach (ProjectDomainObjectBase dmObject in allChildTLinkNodesOfTLink)
            {
                ProjectDomainObjectBase currentDomainObject = null;

                TLinkNode childTLinkNode = dmObject as TLinkNode;
                DomainDeviceBase deviceOnTLink = null;
                string electricalBoxNumberOrBlindTagName = String.Empty;
                if (childTLinkNode != null)
                {
                    deviceOnTLink = childTLinkNode.GetAssociatedDevice();
                    // A node's label is "#" followed by its device number. For a T-tap node
                    // without a device, the device number of the first non-shade node on its first
                    // child T-link is used instead. Objects that are not nodes get "-".
                    electricalBoxNumberOrBlindTagName = string.Format(
                    "{0}{1}",
                    "#",
                    childTLinkNode.DeviceNumber);

                    /* TTAP cases */
                    if (childTLinkNode.GetAssociatedDevice() == null)
                    {
                        electricalBoxNumberOrBlindTagName = string.Format(
                            "{0}{1}",
                            "#",
                            childTLinkNode.ObservableChildTLinks[0].ChildTLinkNodesWithoutShades[0].DeviceNumber);
                    }
                }
                else
                {
                    deviceOnTLink = dmObject as DomainDeviceBase;
                    electricalBoxNumberOrBlindTagName = "-";
                }

                bool isIndirectlyPlacedOnLink = false;
                int sequenceNumberToExport = 0;
                int numberOfShadeDevicesOnTLink = 0;

                if (deviceOnTLink != null)
                {
                    // Devices powered from a shade power panel are numbered by their 1-based
                    // position on the panel's T-link. For example, a node at index 2 on a T-link
                    // of 5 nodes gets sequence 3 and count 5. They do not advance the running
                    // sequence.
                    if (OneLineLink.IsDrawingPowerFromShadePowerPanel(deviceOnTLink))
                    {
                        isIndirectlyPlacedOnLink = true;

                        if (powerSupplyOutputAssignedToTheTLink != deviceOnTLink.PowerSupplyOutputAssignedTo)
                        {
                            powerSupplyOutputAssignedToTheTLink = deviceOnTLink.PowerSupplyOutputAssignedTo;
                        }

                        TLinkNode shadePowerPanelTLinkNode = deviceOnTLink.GetVisibleTLinkNodeForDevice();
                        TLink shadePowerPanelTLink = shadePowerPanelTLinkNode.BelridorParent as TLink;
                        sequenceNumberToExport = shadePowerPanelTLink.ObservableChildTLinkNodes.IndexOf(shadePowerPanelTLinkNode);
                        numberOfShadeDevicesOnTLink = shadePowerPanelTLink.ObservableChildTLinkNodes.Count;
                        sequenceNumberToExport += 1;
                    }
                    else
                    {
                        // Devices on the link itself take the next running number, starting at 1.
                        sequenceNumberToExport = ++sequenceOrder;
                        numberOfShadeDevicesOnTLink = count;
                    }

                    currentDomainObject = deviceOnTLink;
                }
                else
                {
                    // A node without a device stands for a nested T-link, so its first child
                    // T-link becomes the item. Visible ones take the next running number and are
                    // indirect when that T-link's first node sits under a power supply T-link.
                    // Appended shade nodes not in the visible list keep sequence 0 and are always
                    // indirect.
                    currentDomainObject = (dmObject as TLinkNode).ObservableChildTLinks[0];
                    numberOfShadeDevicesOnTLink = count;
                    if (onlyVisibleChildTLinkNodes.Contains(dmObject))
                    {
                        sequenceNumberToExport = ++sequenceOrder;

                        if ((currentDomainObject as TLink).ObservableChildTLinkNodes[0].IsChildOfPowerSupplyTLink() != null)
                        {
                            isIndirectlyPlacedOnLink = true;
                        }
                    }
                    else
                    {
                        isIndirectlyPlacedOnLink = true;
                    }
                }

                // castorId is updated only after this call. Each item therefore gets the power
                // supply output id of the most recent earlier device that had one, or 0 if none
                // did.
                OneLineLink.AddItemToList(currentDomainObject, childTLinkNodes, numberOfShadeDevicesOnTLink, sequenceNumberToExport, link, isIndirectlyPlacedOnLink, castorId, this, electricalBoxNumberOrBlindTagName);

                if(deviceOnTLink != null && deviceOnTLink.PowerSupplyOutputAssignedTo != null)
                {
                    castorId = deviceOnTLink.PowerSupplyOutputAssignedTo.Id;
                }
            }
            // ChildTLinkNodes must be set before DeviceCountOnTLink is read, since every count
            // helper walks it.
            this.ChildTLinkNodes = childTLinkNodes.AsReadOnly();

            // First throws if the T-link has no nodes. When the first node has no device,
            // AreaName, AreaId, AreaMultiplier and AreaLabel keep their defaults.
            DomainDeviceBase domainDevice = tLink.GetAllTLinkNodes().First().GetAssociatedDevice();
            if (domainDevice != null)
            {
                AreaName = OneLineItem.AreaNameField(domainDevice);
                Area mmArea = domainDevice.GetAncestorObject(ObjectType.Area) as Area;
                if (mmArea != null)
                {
                    AreaId = mmArea.Id;
                    AreaMultiplier = mmArea.MultiplierCount;
                    AreaLabel = mmArea.Path.FullPathWithoutRootArea.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the linktype child object nodes.
        /// </summary>
        public ReadOnlyCollection<IOneLineItem> ChildTLinkNodes { get; private set; }

        /// <summary>
        /// Gets or sets TLink/Link Number
        /// </summary>
        public int TLinkNumber { get; set; }

        /// <summary>
        /// Gets or sets TLink Reference page number
        /// </summary>
        public int ReferencePageNumber { get; set; }

        /// <summary>
        /// Gets the Number of Devices Assigned on the TLink.
        /// </summary>
        public int DeviceCountOnTLink
        {
            get
            {
                // Recomputed on every read, with no caching. The nested T-link counts recurse
                // through their own DeviceCountOnTLink.
                return 0 + this.GetDeviceCountAssignedOnTLinks() + this.GetDevicesAssignedOnShadePowerSupplyPanel() + this.GetDeviceCountAssignedOnPlugInPowerSupply()
                    + this.GetCountOfChildTLinkNodesOnSameLevel();
            }
        }

        /// <summary>
        /// Updates the count of child tlink nodes which are at child level of same TLink.
        /// </summary>
        /// <returns>Count of child tlink nodes assigned at same level of tlink</returns>
        private int GetCountOfChildTLinkNodesOnSameLevel()
        {
            int count = 0;

            var onlyTLinks = ChildTLinkNodes.Where(tLinkNode => tLinkNode.OneLineItemType == OneLineItemType.TLink);

            // When this T-link is itself indirect, all non-T-link children count. Otherwise only
            // children not placed indirectly count, minus every T-link child. For example, 5
            // children made of one direct T-link, one indirect shade and three direct devices give
            // 4 − 1 = 3. The Cast expects every child item to be an IOneLineDevice.
            if (this.IsIndirectlyPlacedOnLink)
            {
                count = ChildTLinkNodes.Count - onlyTLinks.Count();
            }
            else
            {
                count = ChildTLinkNodes.Cast<IOneLineDevice>().Where(device=>!device.IsIndirectlyPlacedOnLink).Count() - onlyTLinks.Count();
            }

            return count;
        }

        /// <summary>
        /// Updates the count of devices which are at child level of same TLink.
        /// </summary>
        /// <returns>Count of devices assigned to child TLink.</returns>
        private int GetDeviceCountAssignedOnTLinks()
        {
            int deviceCount = 0;
            foreach (IOneLineTLink oneLineTLinkNode in ChildTLinkNodes.Where(tLinkNode => tLinkNode.OneLineItemType == OneLineItemType.TLink))
            {
                deviceCount += oneLineTLinkNode.DeviceCountOnTLink;
            }

            return deviceCount;
        }

        /// <summary>
        /// Updates the count of Plugin power supplies which are at child level of same TLink and counts their devices.
        /// </summary>
        /// <returns>Count of devices on plugin power supplies which are assigned to child TLink.</returns>
        private int GetDeviceCountAssignedOnPlugInPowerSupply()
        {
            int deviceCount = 0;
            foreach (var oneLineTLinkNode in ChildTLinkNodes.Where(tLinkNode => tLinkNode.OneLineItemType == OneLineItemType.QSPowerSupply || tLinkNode.OneLineItemType == OneLineItemType.JBoxPowerSupply))
            {
                // QS and JBox power supply items are cast to OneLinePlugInPowerSupply. Each output
                // adds the number of power-drawing items on it.
                foreach (IOneLinePowerSupplyOutput powerSupplyOutput in ((OneLinePlugInPowerSupply)oneLineTLinkNode).OneLinePowerSupplyOutputs)
                {
                    deviceCount += powerSupplyOutput.OneLinePowerDrawingItems.Count;
                }
            }

            return deviceCount;
        }

        /// <summary>
        /// Updates the count of Shade power panels which are at child level of same TLink and counts their devices.
        /// </summary>
        /// <returns>Count of devices on shade power panels which are assigned to child TLink.</returns>
        private int GetDevicesAssignedOnShadePowerSupplyPanel()
        {
            int deviceCount = 0;
            foreach (IOneLineShadePowerPanel oneLineSPP in ChildTLinkNodes.Where(tLinkNode => tLinkNode.OneLineItemType == OneLineItemType.ShadePowerPanel))
            {
                // Each shade power panel adds the number of power-drawing items on every one of
                // its outputs.
                foreach (IOneLinePowerSupplyOutput powerSupplyOutput in (oneLineSPP).OneLinePowerSupplyOutputs)
                {
                    deviceCount += powerSupplyOutput.OneLinePowerDrawingItems.Count;
                }
            }

            return deviceCount;
        }
    }
}
