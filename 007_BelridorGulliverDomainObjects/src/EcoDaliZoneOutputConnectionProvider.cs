/*
 * Works out which zone control UI points a control station, cable device, local-PC-associated
 * device or switch leg can be tied to. Points whose association type is locally assigned are left
 * out, and enclosures defer to their child-device lookup. Each helper sets the shared
 * isAnyFreeConnectionAvailable field, which GetConnectionResult resets first and reads afterwards.
 * It picks NoError when a free point exists and MaxLimitExceeded when every returned point is
 * taken; an empty list stays IncompatibleConnection. Because that field lives on the instance,
 * calls on one instance must not overlap.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class EcoDaliZoneOutputConnectionProvider : IOutputConnectionProvider
    {
        /// <summary>
        /// The helpers write this and GetConnectionResult reads it straight after; it carries no
        /// meaning between calls.
        /// </summary>
        private bool isAnyFreeConnectionAvailable;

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
            // Reset so that a leftover true from an earlier call, or an object type no helper
            // handles, cannot report NoError.
            isAnyFreeConnectionAvailable = false;
            switch (domainObject.ObjectType)
            {
                case ObjectType.LocalPcAssociatedDevice:
                case ObjectType.PowLinCableDevice:
                case ObjectType.ControlStationDevice:
                    connections = GetConnectionsForControlStationDevice(domainObject, connectionType);
                    break;
                case ObjectType.SwitchLeg:
                    connections = GetConnectionsForSwitchLeg(domainObject, connectionType, getAllConnections);
                    break;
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

        /// <summary>
        /// A switch leg is offered a point only when it has a ballast link and a zone with at least
        /// one assigned zone control UI. The candidate points belong to the device that parents the
        /// first such UI, not to the leg itself.
        /// </summary>
        private List<IConnection> GetConnectionsForSwitchLeg(ProjectDomainObjectBase domainObject, ConnectionType connectionType, bool getAllConnections)
        {
            var switchLeg = (SwitchLeg)domainObject;
            var connections = new List<IConnection>();
            if (switchLeg.AssociatedZone != null)
            {
                var assignedZoneControlUI = switchLeg.AssociatedZone.GetAssignedZoneControlUIs();
                if (assignedZoneControlUI.Count() > 0 && switchLeg.AssociatedBallastLink != null)
                {
                    var ecoDaliZoneControlUIpoints = (assignedZoneControlUI.First().BelridorParent as DomainDeviceBase).ObservableZoneControlUIs
                           .Where(zcui => zcui.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType != ZoneControlUISwitchLegControllerAssociationTypes.LocallyAssigned);
                    // The free point is the first one with no zone. If none is free, the plain
                    // lookup returns nothing, which gives IncompatibleConnection. The get-all
                    // lookup returns the first point instead, so the result becomes
                    // MaxLimitExceeded. For example, a device with two non-local points that both
                    // have zones gives one point in get-all mode and none otherwise.
                    var connection = ecoDaliZoneControlUIpoints.FirstOrDefault(zoneControlUI => zoneControlUI.AssignedZone == null);
                    isAnyFreeConnectionAvailable = connection != null ? true : false;
                    if (isAnyFreeConnectionAvailable)
                    {
                        connections.Add(connection);
                    }
                    else if (getAllConnections && ecoDaliZoneControlUIpoints.Count() > 0)
                    {
                        connections.Add(ecoDaliZoneControlUIpoints.First());
                    }
                }
            }

            return connections;
        }

        /// <summary>
        /// Returns every non-local point, free or not; only the free flag set below reflects
        /// whether one can still be used.
        /// </summary>
        private List<IConnection> GetConnectionsForControlStationDevice(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            var device = (DomainDeviceBase)domainObject;
            var connections = new List<IConnection>();
            var zones = device.ObservableZoneControlUIs.Where(zcui => zcui.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType != ZoneControlUISwitchLegControllerAssociationTypes.LocallyAssigned);
            connections.AddRange(zones.OfType<IConnection>());
            // A remote zone point is not counted as free even when it has no zone assigned. So a
            // device whose only unzoned points are remote reports MaxLimitExceeded.
            isAnyFreeConnectionAvailable = zones.Count(zci => zci.AssignedZone == null && !zci.IsRemoteZone) > 0;
            return connections;
        }
    }
}
