/*
 * Finds the ballast link that a selected enclosure device, switch leg or emitter can attach to for
 * a given connection type. Enclosures are handed to the enclosure's own child-device lookup, and
 * the get-all flag picks between its all and free variants. Every other object is sent by
 * ObjectType to one helper, which returns a list of candidate links. The result is NoError when
 * that list has any links and IncompatibleConnection otherwise, so this provider never reports
 * MaxLimitExceeded. For a single-zone controller device, the lookup can also change the link type
 * of the device's own link, so a query may alter the model.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class BallastLinkConnectionProvider : ILinkConnectionProvider
    {
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, false);
        }

        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, true);
        }

        /// <summary>
        /// getAllConnections only matters for enclosures; the three helpers ignore it and return
        /// the same links either way.
        /// </summary>
        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject, ConnectionType connectionType, bool getAllConnections)
        {
            Enclosure enclosure = domainObject as Enclosure;
            if (enclosure != null)
            {
                if (getAllConnections)
                {
                    return enclosure.GetAllConnectionForChildDevice(connectionType);
                }

                return enclosure.GetConnectionForChildDevice(connectionType);
            }

            var connectionErrorCode = ConnectionErrorCode.IncompatibleConnection;
            var connections = new List<IConnection>();
            // Any other ObjectType leaves the list empty, which gives IncompatibleConnection.
            switch (domainObject.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                    connections = GetConnectionsForEnclosureDevice(domainObject, connectionType);
                    break;
                case ObjectType.SwitchLeg:
                    connections = GetConnectionsForSwitchLeg(domainObject, connectionType);
                    break;
                case ObjectType.Emitter:
                    connections = GetConnectionsForEmitter(domainObject, connectionType);
                    break;
            }

            if (connections.Count() > 0)
            {
                connectionErrorCode = ConnectionErrorCode.NoError;
            }

            return new ConnectionResult(connections, connectionErrorCode);
        }

        /// <summary>
        /// A switch leg's ballast link is offered in two cases: its load type does not support
        /// zoning, or it does but the leg's zone has no locally assigned zone control UI. A zone
        /// with such a UI yields no link. The link must also list the requested connection type.
        /// </summary>
        private List<IConnection> GetConnectionsForSwitchLeg(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            var connections = new List<IConnection>();
            var switchLeg = (SwitchLeg)domainObject;
            var link = switchLeg.AssociatedBallastLink;

            if (!switchLeg.LoadType.DoesLoadTypeSupportZoning())
            {
                if (link != null && link.ConnectionTypes.Any(conn => conn.Equals(connectionType)))
                {
                    connections.Add(link);
                }
            }
            else if (!(switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.LocallyAssignedZoneControlUI != null))
            {
                if (link != null && link.ConnectionTypes.Any(conn => conn.Equals(connectionType)))
                {
                    connections.Add(link);
                }
            }

            return connections;
        }

        private List<IConnection> GetConnectionsForEmitter(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            var connections = new List<IConnection>();
            var emitter = (Emitter)domainObject;
            var link = emitter.AssociatedBallastLink;
            if (link != null && link.ConnectionTypes.Any(conn => conn.Equals(connectionType)))
            {
                connections.Add(link);
            }

            return connections;
        }

        /// <summary>
        /// Returns the links assigned to the device's owner link nodes for the link type taken from
        /// the connection. The connection must be a LinkConnection for the cast to succeed.
        /// </summary>
        private List<IConnection> GetConnectionsForEnclosureDevice(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            var connections = new List<IConnection>();
            var device = (DomainDeviceBase)domainObject;
            var linkType = ((LinkConnection)connectionType).LinkType;
            // This runs when a single-zone controller device owns no node of the requested link
            // type yet. Its owning node that is compatible and already on a link is looked up. If
            // that link holds no device other than this one, the link is switched to the requested
            // type, so the second GetOwnerLinkNodes call below can find it. A link shared with
            // other devices is left unchanged.
            if (device.ModelInfo.IsPowPakEcoSingleZoneControllerDevice() && !device.GetOwnerLinkNodes(linkType).Any())
            {
                var ecoLinkNode = device.GetLinkNodes().FirstOrDefault(ln => ln.LinkNodeInfo.IsLinkOwner &&
                    ln.IsCompatibleWithLinkType(linkType) &&
                    ln.LinkAssignedTo != null);
                if (ecoLinkNode != null && !ecoLinkNode.LinkAssignedTo.DevicesOnLink.Any(d => d != device))
                {
                    ecoLinkNode.LinkAssignedTo.ChangeLinkTypeofLink(linkType);
                }
            }

            // OfType drops null LinkAssignedTo values as well as any link that is not an
            // IConnection.
            connections.AddRange(device.GetOwnerLinkNodes(linkType).Select(ln => ln.LinkAssignedTo).OfType<IConnection>());
            return connections;
        }
    }
}
