/*
 * Finds an ownerless link that a device already sits on and that fits the requested link type.
 * Enclosures defer to their child-device lookup. Local-PC-associated and enclosure devices take
 * the first assigned link whose nodes are all compatible with the link type, and keep it only if
 * that link's type is ownerless. At most one link is returned with NoError; every other case gives
 * IncompatibleConnection.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class DomainLinkConnectionProvider : ILinkConnectionProvider
    {
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, false);
        }

        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, true);
        }

        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject, ConnectionType connectionType, bool getAllConnections)
        {
            Enclosure enclosure = domainObject as Enclosure;
            // The link type is read before the enclosure check, so the connection type must be a
            // LinkConnection even for enclosures.
            var linkType = (connectionType as LinkConnection).LinkType;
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
            Link link;
            switch (domainObject.ObjectType)
            {
                case ObjectType.LocalPcAssociatedDevice:
                case ObjectType.EnclosureDevice:
                    // All over an empty node collection is true, so a link with no assigned nodes
                    // counts as compatible. Only the first matching link is tested for
                    // ownerlessness; a later ownerless link is not tried.
                    link = (domainObject as DomainDeviceBase).GetLinksAssignedTo().FirstOrDefault(l => l.ObservableAssignedLinkNodes.All(ln => ln.IsCompatibleWithLinkType(linkType)));

                    if (link != null && link.LinkInfo.LinkType.IsOwnerLess())
                    {
                        connections.Add(link);
                    }
                    else
                    {
                        connectionErrorCode = ConnectionErrorCode.IncompatibleConnection;
                    }

                    break;
            }
            if (connections.Count() > 0)
            {
                connectionErrorCode = ConnectionErrorCode.NoError;
            }

            return new ConnectionResult(connections, connectionErrorCode);
        }
    }
}
