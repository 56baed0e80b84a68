/*
 * Finds the links a thermostat control station owns for the requested link type; any other object
 * gets an empty IncompatibleConnection result. The get-all call returns every owned link. The
 * plain call keeps only links with room for another node. The limit is three nodes when the device
 * is set up for split zone and two otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class HVACControllerLinkConnectionProvider : ILinkConnectionProvider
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
            var connectionErrorCode = ConnectionErrorCode.IncompatibleConnection;
            var connections = new List<IConnection>();
            if (domainObject is ControlStationDevice device && device.IsPalladiomThermostat)
            {
                if (getAllConnections)
                {
                    connections.AddRange(device.GetOwnerLinkNodes((connectionType as LinkConnection).LinkType)
                                               .Select(ln => ln.LinkAssignedTo)
                                               .OfType<IConnection>());
                }
                else
                {
                    // For example, in split zone a link with two assigned nodes passes and one
                    // with three is dropped. Without split zone, a link with two assigned nodes is
                    // dropped.
                    var maxDeviceCountOnLink = device.IsConfiguredForSplitZone ? 3 : 2;
                    connections.AddRange(device.GetOwnerLinkNodes((connectionType as LinkConnection).LinkType)
                                               .Select(ln => ln.LinkAssignedTo)
                                               .Where(ln => ln.GetAssignedLinkNodes().Count < maxDeviceCountOnLink)
                                               .OfType<IConnection>());
                    // MaxLimitExceeded stands when all owned links are full or when none is owned;
                    // the check below overrides it as soon as one link is left. In the get-all
                    // path, an empty list stays IncompatibleConnection.
                    connectionErrorCode = ConnectionErrorCode.MaxLimitExceeded;
                }

                if (connections.Any())
                {
                    connectionErrorCode = ConnectionErrorCode.NoError;
                }
            }

            return new ConnectionResult(connections, connectionErrorCode);
        }
    }
}
