/*
 * Offers a device's zone controls that are tied to a shared switch leg, the complement of the
 * non-shared list given to control stations. Enclosures defer to their own child-device lookup in
 * first-available or all form. For a device, the flag from the two public entry points has no
 * effect.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for ZoneControlUIs
    /// </summary>
    public class RemoteZoneConnectionProvider : IOutputConnectionProvider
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
            if (domainObject is Enclosure Enclousre)
            {
                if (getAllConnections)
                {
                    // Only this enclosure branch distinguishes all connections from the first
                    // available one.
                    return Enclousre.GetAllConnectionForChildDevice(connectionType);
                }

                return Enclousre.GetConnectionForChildDevice(connectionType);
            }

            ConnectionErrorCode errorCode = ConnectionErrorCode.IncompatibleConnection;
            List<IConnection> connections = new List<IConnection>();
            // Any DomainDeviceBase is examined, whatever its object type; other objects yield an
            // empty list and IncompatibleConnection.
            if (domainObject is DomainDeviceBase)
            {
                DomainDeviceBase dominDevices = (DomainDeviceBase)domainObject;

                // Only the association type is checked, not assigned zones, so taken controls are
                // listed too and the result is never MaxLimitExceeded.
                connections.AddRange(dominDevices.ObservableZoneControlUIs.Where(zcui => zcui.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType == ZoneControlUISwitchLegControllerAssociationTypes.SharedSwitchLegZoneControlUIAssociation).OfType<ZoneControlUI>());
            }

            // For example, a keypad with two shared-switch-leg controls and one ordinary control
            // returns the two shared ones with NoError.
            if (connections.Any())
            {
                errorCode = ConnectionErrorCode.NoError;
            }

            return new ConnectionResult(connections, errorCode);
        }
    }
}
