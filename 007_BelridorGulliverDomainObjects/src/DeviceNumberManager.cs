/*
 * Gives each numbered device on a link a sequence number, either by renumbering the whole link or
 * by appending after the link's stored MaximumDeviceNumber. A full renumbering starts at a root
 * TLink and works level by level. Every node on a TLink is handled in order, and the TLinks found
 * there, behind non-device nodes or on power supply outputs, are queued for the next pass. One
 * counter is passed by ref through the whole walk so numbers stay contiguous across TLinks, and
 * its final value is stored back as the link's maximum. Most entry points use the project's
 * ReCalculateDeviceNumbering setting to choose between the two modes.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    internal static class DeviceNumberManager
    {
        /// <summary>
        /// The project is fetched anew on every access, so the setting below always reflects the
        /// current project.
        /// </summary>
        private static Project Project => Project.Fetch();
        internal static bool ReCalculateDeviceNumbering => Project.ReCalculateDeviceNumbering;
        /// <summary>
        /// The counter is pre-incremented before use, so the first numbered device gets 1, and 0
        /// stays the value held by unnumbered nodes.
        /// </summary>
        private const int StartIndexForDeviceNumbering = 0;

        /// <summary>
        /// Recalculates the Device Numbering after Addition of a TLinkNode.
        /// </summary>
        /// <param name="addedTLinkNode">TLinkNode added, of which the device to be associated for numbering.</param>
        private static void RecalculateDeviceNumbersAfterAddingTLinkNode(TLinkNode addedTLinkNode,int startIndex)
        {
            // A device tied to neither a communications master nor a power supply link resolves to
            // no link, and then nothing is numbered.
            Link linkAssignedTo = GetLinkAssignedTo(addedTLinkNode.Device);

            if (linkAssignedTo != null)
            {
                if (ReCalculateDeviceNumbering)
                {
                    RecalculateAllDeviceNumbersOnLink(linkAssignedTo);
                }
                else
                {
                    AssignDeviceNumberToTLinkNode(addedTLinkNode, linkAssignedTo);
                }
            }
        }

        /// <summary>
        /// Assigns Device Number to TLinkNode.
        /// </summary>
        /// <param name="addedTLinkNode">TLinkNode added, of which the device number is assigned. </param>
        /// <param name="linkAssignedTo">The Link to which the TLinkNode is associated with. </param>
        private static void AssignDeviceNumberToTLinkNode(TLinkNode addedTLinkNode, Link linkAssignedTo)
        {
            if (IsDeviceNumberingRequiredForDevice(addedTLinkNode.Device))
            {
                // In append mode the link's stored maximum is raised and then used: a maximum of 7
                // gives this node 8 and leaves the maximum at 8.
                addedTLinkNode.DeviceNumber = ++linkAssignedTo.MaximumDeviceNumber;
            }
            else
            {
                // An excluded device is set to 0 and the link maximum is left untouched.
                addedTLinkNode.DeviceNumber = 0;
            }
        }

        /// <summary>
        /// Recalculates the device numbering starting from the given root TLink.
        /// </summary>
        /// <param name="linkAssignedTo">The link to recalculate.</param>
        /// <param name="rootTLink">The TLink from which the numbering starts.</param>
        private static void RecalculateAllDeviceNumbersOnLink(Link linkAssignedTo, TLink rootTLink)
        {
            // This is a breadth-first walk. If the root TLink holds device A, then a branch node,
            // then device B, A gets 1 and B gets 2, and the devices on the branch's TLink continue
            // from 3 in the next pass.
            int index = StartIndexForDeviceNumbering;
            var tLinksToIterate = AssignDeviceNumberToTLink(rootTLink, ref index);

            while (tLinksToIterate.Count() > 0)
            {
                // Each AssignDeviceNumberToTLink call runs immediately as an argument and returns
                // a finished list, so numbering happens in order inside this loop. Concat only
                // chains those lists into the next level.
                IEnumerable<TLink> concatenatedEnumerable = new List<TLink>();

                foreach (var tLink in tLinksToIterate)
                {
                    concatenatedEnumerable = concatenatedEnumerable.Concat(AssignDeviceNumberToTLink(tLink, ref index));
                }

                tLinksToIterate = concatenatedEnumerable;
            }

            // The last number handed out becomes the maximum that append mode continues from. A
            // link with no numbered devices stores 0.
            linkAssignedTo.MaximumDeviceNumber = index;
        }

        /// <summary>
        /// Recalculates the device numbering for given Link.
        /// </summary>
        /// <param name="linkAssignedTo">The link to recalculate.</param>
        private static void RecalculateAllDeviceNumbersOnLink(Link linkAssignedTo)
        {
            RecalculateAllDeviceNumbersOnLink(linkAssignedTo, linkAssignedTo.TLink);
        }

        /// <summary>
        /// Method to Reset numbers assigned to TLinkNodes and to assign device numbers to the TLinkNodes belonging to Given TLink.
        /// </summary>
        /// <param name="tLinkToTraverse">TLink on which to recalculate the device numbers.</param>
        /// <param name="index">Current valid Index to use for device numbering of a TLinkNode.</param>
        /// <returns>The List to TLink which are discovered while recalculating device numbering.</returns>
        private static IEnumerable<TLink> AssignDeviceNumberToTLink(TLink tLinkToTraverse, ref int index)
        {
            List<TLink> discoveredTLinks = new List<TLink>();

            // A null TLink yields no numbers and no further TLinks.
            if (tLinkToTraverse != null)
            {
                discoveredTLinks = AssignDeviceNumberToTLinkNodes(tLinkToTraverse.ObservableChildTLinkNodes.AsEnumerable(), ref index);
            }

            return discoveredTLinks;
        }

        /// <summary>
        /// Assigns device numbers to TLinkNodes and collects TLinks discovered while iterating.
        /// </summary>
        /// <param name="childTLinkNodes">The child tlink nodes to which the device numbers to be assigned to.</param>
        /// <param name="index">Current valid Index to use for device numbering of a TLinkNode.</param>
        /// <returns>List of TLinks discovered while performing numbering.</returns>
        private static List<TLink> AssignDeviceNumberToTLinkNodes(IEnumerable<TLinkNode> childTLinkNodes, ref int index)
        {
            List<TLink> discoveredTLinks = new List<TLink>();

            foreach (TLinkNode tLinkNodeToTraverse in childTLinkNodes)
            {
                // A node with no associated device carries no number. Only its first child TLink
                // is queued for the next level.
                if (tLinkNodeToTraverse.GetAssociatedDevice() == null)  // if NOT a device then get associated tlink
                {
                    discoveredTLinks.Add(tLinkNodeToTraverse.ObservableChildTLinks[0]);
                }
                else // if device then reset device number on tLinkNodes
                {
                    if (IsDeviceNumberingRequiredForDevice(tLinkNodeToTraverse.GetAssociatedDevice()))
                    {
                        // A device inside a Custom_Panel enclosure is skipped here: the index does
                        // not advance and its DeviceNumber is left unchanged. Its power supply
                        // TLinks are still queued below.
                        if (tLinkNodeToTraverse.GetAssociatedDevice().ModelInfo.EnclosureDeviceInfo == null ||
                            (tLinkNodeToTraverse.GetAssociatedDevice().BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.Custom_Panel)
                        {
                            tLinkNodeToTraverse.DeviceNumber = ++index;
                        }

                        discoveredTLinks.AddRange(ManageDeviceNumberForPowerSupplyingTLink(tLinkNodeToTraverse, ref index));
                    }
                    else
                    {
                        // A device excluded from numbering is reset to 0 on every full pass, so no
                        // earlier number stays on it.
                        tLinkNodeToTraverse.DeviceNumber = 0;
                    }
                }
            }

            return discoveredTLinks;
        }

        /// <summary>
        /// Collects the TLinks of a power supplying device.
        /// </summary>
        /// <param name="tLinkNodeToTraverse">The TLinkNode for which the device number is assigned.</param>
        /// <param name="index">Current valid Index to use for device numbering of a TLinkNode.</param>
        /// <returns>List of TLinks which require assigning device Numbers.</returns>
        private static IEnumerable<TLink> ManageDeviceNumberForPowerSupplyingTLink(TLinkNode tLinkNodeToTraverse, ref int index)
        {
            List<TLink> discoveredTLinks = new List<TLink>();

            // Only enclosure devices whose type supports TLinks on power supply outputs
            // contribute. All of their child TLinks are queued, in order, behind the TLinks
            // already found at this level.
            if (tLinkNodeToTraverse.Device != null &&
                tLinkNodeToTraverse.Device.ModelInfo.EnclosureDeviceInfo != null &&
                tLinkNodeToTraverse.Device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDeviceSupportTLinkOnPowerSupplyOutputs())
            {
                foreach (TLink tlink in tLinkNodeToTraverse.ObservableChildTLinks)
                {
                    discoveredTLinks.Add(tlink);
                }
            }

            return discoveredTLinks;
        }

        /// <summary>
        /// Returns the link to which the device specified is associated to.
        /// </summary>
        /// <param name="device">The device for which the assigned to link is required.</param>
        private static Link GetLinkAssignedTo(DomainDeviceBase device)
        {
            Link linkAssignedTo = null;

            // The communications master link takes precedence. Otherwise the first power supply
            // link association is used, and null is returned when neither gives a link.
            if (device.LinkNodeToCommunicationsMasterDevice != null)
            {
                linkAssignedTo = device.LinkNodeToCommunicationsMasterDevice.LinkAssignedTo;
            }
            else if (device.ObservablePowerSupplyLinkAssociations.Count > 0)
            {
                if (device.ObservablePowerSupplyLinkAssociations[0].LinkAssignedTo != null)
                {
                    linkAssignedTo = device.ObservablePowerSupplyLinkAssociations[0].LinkAssignedTo;
                }
            }

            return linkAssignedTo;
        }

        internal static bool IsDeviceNumberingRequiredForDevice(DomainDeviceBase device)
        {
            // Returns true for a device with no enclosure device info. An enclosure device must
            // not be a terminator, T connector, To_LINK or labeling bundle, and a shade enclosure
            // device counts only once a power supply output is assigned to it.
            return (device.ModelInfo.EnclosureDeviceInfo == null ||
                    (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.Wrap_Terminator
                    && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.T_Connector
                    && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.To_LINK
                    && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.Switch_Port_Labeling_Bundle
                    && (!device.IsShadeEnclosureDevice() || device.PowerSupplyOutputAssignedTo != null)));
        }

        internal static void RecalculateDeviceNumbersAfterMove(TLinkNode tLinkNode)
        {
            Link rootLinkForCurrentNode = tLinkNode.GetRootLinkForCurrentTLinkNode();

            // In append mode a move changes no numbers. Only a full recalculation of the node's
            // root link renumbers it.
            if (ReCalculateDeviceNumbering)
            {
                RecalculateAllDeviceNumbersOnLink(rootLinkForCurrentNode);
            }
        }

        internal static void RecalculateDeviceNumbersAfterAddingTLinkNode(TLinkNode addedTLinkNode)
        {
            // Only Device nodes are numbered on addition; other node types are ignored here.
            if (addedTLinkNode.TLinkNodeType == TLinkNodeType.Device)
            {
                RecalculateDeviceNumbersAfterAddingTLinkNode(addedTLinkNode, StartIndexForDeviceNumbering);
            }
        }

        internal static void RecalculateDeviceNumbersAfterDeletingTLinkNode(Link link)
        {
            if (ReCalculateDeviceNumbering)
            {
                RecalculateAllDeviceNumbersOnLink(link);
            }
        }

        internal static void AssignDeviceNumbersForOlderDatabase(Link link, TLink tLink)
        {
            // Always renumbers from the given TLink, whatever the project setting is.
            RecalculateAllDeviceNumbersOnLink(link, tLink);
        }

        internal static void AssignDeviceNumbersAfterMovingTLinkNodesAcrossLinks(Link destinationLink, IEnumerable<TLinkNode> tLinkNodesToMove)
        {
            if (ReCalculateDeviceNumbering)
            {
                RecalculateAllDeviceNumbersOnLink(destinationLink, destinationLink.TLink);
            }
            else
            {
                // Append mode continues from the destination's maximum and numbers the moved nodes
                // in the order given, then their discovered TLinks level by level. A maximum of 5
                // and two moved devices yield 6 and 7, and 7 is stored.
                int index = destinationLink.MaximumDeviceNumber;
                var tLinksToIterate = AssignDeviceNumberToTLinkNodes(tLinkNodesToMove, ref index);

                while (tLinksToIterate.Count() > 0)
                {
                    IEnumerable<TLink> concatenatedEnumerable = new List<TLink>();

                    foreach (var tLink in tLinksToIterate)
                    {
                        concatenatedEnumerable = concatenatedEnumerable.Concat(AssignDeviceNumberToTLink(tLink, ref index));
                    }

                    tLinksToIterate = concatenatedEnumerable.ToList();
                }

                destinationLink.MaximumDeviceNumber = index;
            }
        }

        internal static void RecalculateDeviceNumbersAfterPowerSupplyChangesForShade(TLinkNode tLinkNode)
        {
            // Only shade enclosure devices are handled, since their power supply assignment
            // decides whether they are numbered at all.
            if (tLinkNode.Device != null && tLinkNode.Device.IsShadeEnclosureDevice())
            {
                Link rootLinkForCurrentNode = tLinkNode.GetRootLinkForCurrentTLinkNode();

                if (ReCalculateDeviceNumbering)
                {
                    RecalculateAllDeviceNumbersOnLink(rootLinkForCurrentNode, rootLinkForCurrentNode.TLink);
                }
                else
                {
                    // In append mode a shade that gained a power output gets the next number,
                    // while one that lost it is set to 0 and the maximum is unchanged.
                    AssignDeviceNumberToTLinkNode(tLinkNode, rootLinkForCurrentNode);
                }
            }
        }

        internal static void RecalculateDeviceNumbersForAllTheLinks()
        {
            // Only links in the first domain are considered. A link is renumbered only when it
            // requires a TTap link and the project setting is on.
            var links = Project.GetDomains()[0].ObservableLinks;
            foreach (Link link in links)
            {
                if (link.RequiresTTapLink && ReCalculateDeviceNumbering)
                {
                    RecalculateAllDeviceNumbersOnLink(link);
                }
            }
        }
    }
}
