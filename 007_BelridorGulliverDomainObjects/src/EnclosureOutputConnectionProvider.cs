/*
 * Lists the switch leg controller outputs of an enclosure. For a power panel, it walks the first
 * assignment group and returns every controller in it. It reports NoError if any controller has no
 * assigned switch leg, MaxLimitExceeded if all do, and IncompatibleConnection if the group is
 * empty. Other enclosure types defer to the enclosure's child-device lookup, choosing the all or
 * free variant by the flag.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class EnclosureOutputConnectionProvider : IConnectionProvider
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
            var enclosure = domainObject as Enclosure;
            if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
            {
                var connectionErrorCode = ConnectionErrorCode.IncompatibleConnection;
                var connections = new List<IConnection>();
                bool isAnyFreeConnectionAvailable = false;
                // Only the first assignment group is read, and each assignment is cast to
                // SwitchLegControllerEnclosureGroupAssignment. So the panel must have at least one
                // group, and every assignment in it must be of that kind.
                var assignmentGroup = enclosure.GetAssignmentGroups()[0];
                foreach (var assignment in assignmentGroup.Assignments)
                {
                    var slc = (assignment as SwitchLegControllerEnclosureGroupAssignment).SwitchLegController;
                    if (slc.AssignedSwitchLeg == null)
                    {
                        isAnyFreeConnectionAvailable = true;
                    }

                    // Occupied controllers are returned too, even in the plain call; for a power
                    // panel the flag changes nothing.
                    connections.Add(slc);
                }

                if (connections.Count() > 0)
                {
                    if (isAnyFreeConnectionAvailable)
                    {
                        connectionErrorCode = ConnectionErrorCode.NoError;
                    }
                    else
                    {
                        connectionErrorCode = ConnectionErrorCode.MaxLimitExceeded;
                    }
                }

                return new ConnectionResult(connections, connectionErrorCode);
            }

            if (getAllConnections)
            {
                return enclosure.GetAllConnectionForChildDevice(connectionType);
            }

            return enclosure.GetConnectionForChildDevice(connectionType);
        }
    }
}
