/*
 * Returns the links an enclosure device owns for the link type carried in the connection, which
 * must be a LinkConnection. Enclosures defer to their child-device lookup, and any other object
 * type gets an empty list. Owned links come from the device's owner link nodes, and OfType drops
 * nodes that are not assigned to a link. The result is NoError when at least one link is found and
 * IncompatibleConnection otherwise, and the get-all flag only matters for enclosures.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ESNWirelessSetUpLinkConnectionProvider : ILinkConnectionProvider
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
            if (domainObject.ObjectType == ObjectType.EnclosureDevice)
            {
                var device = (DomainDeviceBase)domainObject;
                connections.AddRange(device.GetOwnerLinkNodes(((LinkConnection)connectionType).LinkType).Select(ln => ln.LinkAssignedTo).OfType<IConnection>());
            }

            if (connections.Count() > 0)
            {
                connectionErrorCode = ConnectionErrorCode.NoError;
            }

            return new ConnectionResult(connections, connectionErrorCode);
        }
    }
}
