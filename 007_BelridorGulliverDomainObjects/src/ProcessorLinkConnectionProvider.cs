/*
 * Works out which communication links of a requested link type a processor, a linked device or a
 * smart lamp can join, and how an enclosure's answer is ordered. Enclosures delegate to their
 * child-device lookup, then reorder the links for power-assignment and IsMyRoomLink types. A
 * processor is offered the links behind its own link nodes, filtered by wireless, DIN-rail panel
 * or wired rules. An ordinary device or smart lamp is offered only the link it is already on. The
 * error code separates a processor whose compatible links were all excluded (MaxLimitExceeded)
 * from no fitting link at all (IncompatibleConnection).
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for Processor-Link
    /// </summary>
    public class ProcessorLinkConnectionProvider : ILinkConnectionProvider
    {
        /// <summary>
        /// getting the firstavailable connection of the domain Device
        /// </summary>
        /// <param name="domainObject">the domain Object</param>
        /// <param name="connectionType">the connection type</param>
        /// <returns>the result of the connection</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return this.GetConnectionResult(domainObject, connectionType, false);
        }

        /// <summary>
        /// getting all connections of the domain Device
        /// </summary>
        /// <param name="domainObject">the domain Object</param>
        /// <param name="connectionType">the connection type</param>
        /// <returns>the result of the connection</returns>
        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return this.GetConnectionResult(domainObject, connectionType, true);
        }

        /// <summary>
        /// getting the connection result
        /// </summary>
        /// <param name="domainObject">the domain Object</param>
        /// <param name="connectionType">the connection type</param>
        /// <param name="getAllConnections">all connections or the first connection</param>
        /// <returns>the result of connection</returns>
        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject, ConnectionType connectionType, bool getAllConnections)
        {
            Enclosure enclousre = domainObject as Enclosure;
            // The link type is read before the enclosure branch, so every caller, enclosures
            // included, must pass a LinkConnection. Any other type makes the as cast null, and
            // reading LinkType then throws.
            LinkType linkType = (connectionType as LinkConnection).LinkType;
            if (enclousre != null)
            {
                ConnectionResult result = null;
                if (getAllConnections)
                {
                    result = enclousre.GetAllConnectionForChildDevice(connectionType);
                }
                else
                {
                    result = enclousre.GetConnectionForChildDevice(connectionType);
                }

                // Only Link entries are kept, and both reordered results below contain nothing
                // else. If no entry is a Link, the enclosure's result is returned untouched.
                List<Link> links = result.Connections.OfType<Link>().ToList();
                if (links.Count > 0 && ((LinkConnection)connectionType).LinkType.SupportsPowerAssignment())
                {
                    // OrderBy on a bool puts false before true and otherwise keeps the original
                    // order, so links that are not the first link of a QP2 come first. For
                    // example, [L1 (first of QP2), L2, L3] becomes [L2, L3, L1].
                    return new ConnectionResult(links.OrderBy(link => link.IsFirstLinkOfQP2), result.ConnectionErrorCode);
                }
                else if (links.Count > 0 && ((LinkConnection)connectionType).LinkType.IsMyRoomLink())
                {
                    // For link types where IsMyRoomLink holds, the enclosure's links are reversed,
                    // so [L1, L2, L3] becomes [L3, L2, L1]. Power-assignment types are tested
                    // first and never reach this reversal.
                    return new ConnectionResult(result.Connections.OfType<Link>().Reverse(), result.ConnectionErrorCode);
                }

                return result;
            }

            ConnectionErrorCode errorCode = ConnectionErrorCode.IncompatibleConnection;
            List<IConnection> connections = new List<IConnection>();
            switch (domainObject.ObjectType)
            {
                case Infrastructure.DomainObjectFramework.ObjectType.Processor:
                    connections = this.GetConnectionsForProcessor(domainObject, linkType);
                    // An empty list is ambiguous here. If the processor has any link node
                    // compatible with the type, all such links were filtered out and the result
                    // becomes MaxLimitExceeded; with no compatible node it stays
                    // IncompatibleConnection.
                    if (connections.Count() == 0)
                    {
                        Processor processor = (Processor)domainObject;
                        if (processor.GetLinkNodes().Any(linkNode => linkNode.IsCompatibleWithLinkType(linkType)))
                        {
                            errorCode = ConnectionErrorCode.MaxLimitExceeded;
                        }
                    }
                    break;
                // These device types are offered only the link they are already assigned to, via
                // GetConnectionsForDevice.
                case Infrastructure.DomainObjectFramework.ObjectType.KeypadModel:
                case Infrastructure.DomainObjectFramework.ObjectType.ShadeModel:
                case Infrastructure.DomainObjectFramework.ObjectType.PendantModel:
                case Infrastructure.DomainObjectFramework.ObjectType.ISSBoard:
                case Infrastructure.DomainObjectFramework.ObjectType.LinePowerSupply:
                case Infrastructure.DomainObjectFramework.ObjectType.LineConditioner:
                    connections = this.GetConnectionsForDevice(domainObject, linkType);
                    break;
                case Infrastructure.DomainObjectFramework.ObjectType.SmartLamp:
                    connections = this.GetConnectionsForSmartLamp(domainObject, linkType);
                    break;
            }

            // Object types not listed in the switch keep an empty list and IncompatibleConnection;
            // MaxLimitExceeded is only ever set while the list is empty, so it never survives
            // alongside connections.
            if (connections.Count() > 0)
            {
                errorCode = ConnectionErrorCode.NoError;
            }

            return new ConnectionResult(connections, errorCode);
        }

        /// <summary>
        /// getting link connection for the given device
        /// </summary>
        /// <param name="domainObject">The device</param>
        /// <param name="linkType">The link type</param>
        /// <returns>Link connections for the same</returns>
        private List<IConnection> GetConnectionsForDevice(ProjectDomainObjectBase domainObject, LinkType linkType)
        {
            DomainDeviceBase device = (DomainDeviceBase)domainObject;
            List<IConnection> links = new List<IConnection>();

            // Canceling the connection to the link when the parent is processor.
            if (device.BelridorParent is Enclosure enclosure)
            {
                // A device in an enclosure that contains a processor gets no link at all, so its
                // result is IncompatibleConnection.
                if (enclosure.GetEnclosureDevices().Any(d => d.IsProcessor))
                {
                    return links;
                }
            }

            // The device's link to its communications master is preferred; only when that is null
            // does the first power supply link association supply the link.
            Link linkAssignment = device.LinkToCommunicationsMasterDevice;
            if (linkAssignment == null && device.ObservablePowerSupplyLinkAssociations.Count > 0)
            {
                linkAssignment = device.ObservablePowerSupplyLinkAssociations.First().LinkAssignedTo;
            }

            // The link must match the requested type exactly. It is then offered if its type
            // allows connections beyond the connection owner, or, for owner-only types, if the
            // link has a first repeater on a CCA link and the device model is a hybrid repeater.
            if (linkAssignment != null && linkAssignment.LinkInfo.LinkType == linkType)
            {
                if (!linkAssignment.LinkInfo.LinkType.SupportConnectionWithConnectionOwnerOnly() ||
                    (linkAssignment.GetFirstRepeaterOnCCALink() != null && device.ModelInfo.IsHybridRepeater()))
                {
                    links.Add(linkAssignment);
                }
            }

            return links;
        }

        /// <summary>
        /// to get the connection list for processor
        /// </summary>
        /// <param name="domainObject">the domain object i.e processor</param>
        /// <param name="linkType">the link type</param>
        /// <returns>the links the processor can connect to</returns>
        private List<IConnection> GetConnectionsForProcessor(ProjectDomainObjectBase domainObject, LinkType linkType)
        {
            Processor processor = (Processor)domainObject;
            IEnumerable<LinkNode> linkNodes = null;
            List<IConnection> links = new List<IConnection>();
            // ToList makes a separate list, so the Reverse below changes only the search order,
            // not the processor's own nodes.
            List<LinkNode> allLinkNodes = processor.GetLinkNodes().ToList();

            // In a HomeRunStyleLTPanel the nodes are searched last to first, which also reverses
            // the order of the returned links.
            if (processor.ParentEnclosureType == EnclosureType.HomeRunStyleLTPanel)
            {
                allLinkNodes.Reverse();
            }

            // Three rules apply in turn: wireless types first, then any type except
            // ECOSYSTEMSERIALLINK in a QS DIN-rail panel, then all remaining wired cases. In the
            // DIN-rail rule a compatible link qualifies only if it is not the DIN-rail processor's
            // first link and every node on it is compatible and inside the processor's enclosure.
            if (linkType.IsWirelessLinkConnection())
            {
                if (linkType.IsRFLink())
                {
                    // For RF types a node qualifies if it owns its link and is compatible, and
                    // either its link has exactly one device or the node's own link type is RF.
                    linkNodes = allLinkNodes.Where(linkNode =>
                       linkNode.LinkNodeInfo.IsLinkOwner
                       && linkNode.IsCompatibleWithLinkType(linkType)
                       && (linkNode.LinkAssignedTo.DevicesOnLink.Count == 1 || linkNode.LinkType.IsRFLink()));
                }
                else
                {
                    // Other wireless types need only a compatible node that owns its link.
                    linkNodes = allLinkNodes.Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.IsCompatibleWithLinkType(linkType));
                }
            }
            else if (processor.ParentEnclosureType.IsQSDinRailPanel() && linkType != LinkType.ECOSYSTEMSERIALLINK)
            {
                //link should contains all devices that are inside panel and link must be inside panel
                linkNodes = allLinkNodes.Where(linkNode => linkNode.IsCompatibleWithLinkType(linkType) && !linkNode.LinkAssignedTo.IsDinRailProcessorFirstLink
                                            && linkNode.LinkAssignedTo.ObservableAssignedLinkNodes.All(ln => ln.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Enclosure) == processor.BelridorParent && ln.IsCompatibleWithLinkType(linkType)));
            }
            else
            {
                // Wired links that hold only link-owner nodes are kept here and appended after the
                // populated links, so links that already carry devices are offered first. For
                // example, nodes on A (owner only) and B (owner plus an in-panel keypad) yield [B,
                // A].
                List<Link> connectedLinks = new List<Link>();
                foreach (LinkNode linkNode in allLinkNodes)
                {
                    Link link = linkNode.LinkAssignedTo;
                    // A link is skipped when its node is incompatible, or when any power supply
                    // associated with it lies in an enclosure other than the processor's parent.
                    if (!linkNode.IsCompatibleWithLinkType(linkType) || this.IsAnyExternalPowerSupplyAssigned(link, processor.BelridorParent))
                    {
                        continue;
                    }

                    // When the link carries non-owner nodes, every node on it must be compatible
                    // and either inside the processor's enclosure or on a shade enclosure device;
                    // one node failing this drops the link.
                    if (link.ObservableAssignedLinkNodes.Any(ln => !ln.LinkNodeInfo.IsLinkOwner))
                    {
                        //link should contains all devices that are inside panel and link must be inside panel.
                        if (link.ObservableAssignedLinkNodes.All(ln => this.IsCompatibleAndInsideThePanel(ln, processor.BelridorParent, linkType) || this.IsShadeAndCompatible(ln, linkType)))
                        {
                            links.Add(link);
                        }
                    }
                    else
                    {
                        connectedLinks.Add(link);
                    }
                }

                links.AddRange(connectedLinks);
                // The wired branch returns here, so the loop below only collects links for the
                // wireless and DIN-rail branches.
                return links;
            }

            // Each matching node contributes its assigned link, in node order.
            foreach (LinkNode linkNode in linkNodes)
            {
                links.Add(linkNode.LinkAssignedTo);
            }

            return links;
        }

        /// <summary>
        /// getting the link connection for the given sl
        /// </summary>
        /// <param name="domainObject">The device</param>
        /// <param name="linkType">The link Type</param>
        /// <returns>Link connections for the same</returns>
        private List<IConnection> GetConnectionsForSmartLamp(ProjectDomainObjectBase domainObject, LinkType linkType)
        {
            SmartLamp smartLamp = (SmartLamp)domainObject;
            List<IConnection> links = new List<IConnection>();

            // The lamp is offered only the link its own link node is on, and only when that link
            // has exactly the requested type.
            Link linkAssignment = smartLamp.LinkNode.LinkAssignedTo;

            if (linkAssignment != null && linkAssignment.LinkInfo.LinkType == linkType)
            {
                links.Add(linkAssignment);
            }

            return links;
        }

        /// <summary>
        /// to check whether the link node is compatiable with targer or not LinkType of shades connecting to non Qs devices
        /// </summary>
        /// <param name="linkNode">the link Node</param>
        /// <param name="targetLinkType">target link type</param>
        /// <returns>the link Node is compatible or not</returns>
        private bool IsShadeAndCompatible(LinkNode linkNode, LinkType targetLinkType)
        {
            // Lets nodes on shade enclosure devices stay on a link even when they lie outside the
            // processor's panel; the node's parent is treated as a DomainDeviceBase.
            return (linkNode.IsCompatibleWithLinkType(targetLinkType) && (linkNode.BelridorParent as DomainDeviceBase).IsShadeEnclosureDevice());
        }

        /// <summary>
        /// to check whether the link node is compatiable with targer or not inside the panel
        /// </summary>
        /// <param name="linkNode">the link Node</param>
        /// <param name="parentEnc">the Parent of Enclosure</param>
        /// <param name="targetLinkType">target link type</param>
        /// <returns>the link Node is compatible or not</returns>
        private bool IsCompatibleAndInsideThePanel(LinkNode linkNode, DomainObjectBase parentEnc, LinkType targetLinkType)
        {
            // The node's nearest enclosure ancestor is compared with the processor's parent by
            // reference.
            return linkNode.IsCompatibleWithLinkType(targetLinkType) && linkNode.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Enclosure) == parentEnc;
        }

        /// <summary>
        /// To check whether external power supply assigned with link and not inside the panel
        /// </summary>
        /// <param name="link">the Link</param>
        /// <param name="parentEnc">the Parent of Enclosure</param>
        /// <returns>true if any external power supply is assigned to link</returns>
        private bool IsAnyExternalPowerSupplyAssigned(Link link, DomainObjectBase parentEnc)
        {
            // True when at least one power supply associated with the link has a nearest enclosure
            // other than the processor's parent; a link with no associations is never excluded by
            // this test.
            return link.PowerSupplyLinkAssociations.Count > 0 && link.PowerSupplyLinkAssociations.Any(psa => psa.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Enclosure) != parentEnc);
        }
    }
}
