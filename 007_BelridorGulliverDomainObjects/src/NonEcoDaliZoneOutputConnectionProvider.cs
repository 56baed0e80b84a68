/*
 * Lists the zone controls that a keypad, pendant or ISS board device can offer as outputs, leaving
 * out any tied to a shared switch leg, and reports whether any of them is still free. An enclosure
 * is not examined here; its own child-device lookup answers instead, in its first-available or
 * all-connections form. For a device, GetConnectionResult clears the shared flag,
 * GetConnectionsForControlStationDevice fills the list and sets the flag, and the result code is
 * then read from that flag. Both steps must run in that order within the same call.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for non Eco Dali Panel Enclosure
    /// </summary>
    public class NonEcoDaliZoneOutputConnectionProvider : IOutputConnectionProvider
    {
        /// <summary>
        /// whether any zone is still free
        /// </summary>
        private bool isAnyFreeConnectionAvailable = false;

        /// <summary>
        /// getting the firstavailable connection of the domain Device
        /// </summary>
        /// <param name="domainObject">the domain Object</param>
        /// <param name="connectionType">the connection type</param>
        /// <returns>the result of the connection</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            // Passes false, which only matters in the enclosure branch; for devices both public
            // methods return the same list.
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
            // Enclosures are answered by their own child-device lookup, so the zone-control
            // rules below never apply to them and the flag is left untouched.
            if (domainObject is Enclosure enclosure)
            {
                if (getAllConnections)
                {
                    return enclosure.GetAllConnectionForChildDevice(connectionType);
                }

                return enclosure.GetConnectionForChildDevice(connectionType);
            }

            ConnectionErrorCode errorCode = ConnectionErrorCode.IncompatibleConnection;
            List<IConnection> connections = new List<IConnection>();
            // The flag is instance state that outlives a call, so it is cleared before each device
            // lookup and set again only when the control-station branch runs.
            this.isAnyFreeConnectionAvailable = false;
            // Only ISS boards, keypads and pendants are examined; any other object type leaves the
            // list empty and the result IncompatibleConnection.
            switch (domainObject.ObjectType)
            {
                case Infrastructure.DomainObjectFramework.ObjectType.ISSBoard:
                case Infrastructure.DomainObjectFramework.ObjectType.KeypadModel:
                case Infrastructure.DomainObjectFramework.ObjectType.PendantModel:
                    connections = this.GetConnectionsForControlStationDevice(domainObject);
                    break;
            }

            if (connections.Count() > 0)
            {
                // With zone controls present, the code is NoError if at least one is free and
                // MaxLimitExceeded if all are taken. For example, three listed controls that all
                // have zones assigned give MaxLimitExceeded, and all three are still returned.
                errorCode = this.isAnyFreeConnectionAvailable ? ConnectionErrorCode.NoError : ConnectionErrorCode.MaxLimitExceeded;
            }

            return new ConnectionResult(connections, errorCode);
        }

        /// <summary>
        /// getting link connection for the given device
        /// </summary>
        /// <param name="domainObject">The device</param>
        /// <returns>Link connections for the same</returns>
        private List<IConnection> GetConnectionsForControlStationDevice(ProjectDomainObjectBase domainObject)
        {
            DomainDeviceBase dominDevices = domainObject as DomainDeviceBase;
            List<IConnection> connections = new List<IConnection>();

            //We are not allowing zone control to connect to switch leg if it is associated with switch leg either shared andunshared.
            //Shared switch leg cannot have anyt connections.
            IEnumerable<ZoneControlUI> zoneonControlUIs = dominDevices.ObservableZoneControlUIs.Where(zcui => zcui.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType != Gulliver.InfoObjects.ModelInfo.ZoneControlUISwitchLegControllerAssociationTypes.SharedSwitchLegZoneControlUIAssociation);
            // Every non-shared zone control is listed, taken or free; free ones are not filtered
            // here, only counted on the next line.
            connections.AddRange(zoneonControlUIs.OfType<ZoneControlUI>());
            // A control counts as free only when it has no assigned zone and is not a remote zone.
            // A device whose listed controls are all remote zones therefore still ends in
            // MaxLimitExceeded.
            this.isAnyFreeConnectionAvailable = (zoneonControlUIs.Count(zci => zci.AssignedZone == null && zci.IsRemoteZone == false) > 0);
            return connections;
        }
    }
}
