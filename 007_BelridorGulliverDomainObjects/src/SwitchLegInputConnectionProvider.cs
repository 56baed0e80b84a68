/*
 * Finds the sensor inputs a switch leg can be connected to and whether they are free. A switch leg
 * on a link draws on the sensor connections of the enclosure device that holds its zonable
 * controller. A stairwell load draws on that device's sensor associations. GetConnections keeps
 * only unused inputs and GetAllConnections keeps all matching ones; a shared helper then turns the
 * filtered list into NoError or MaxLimitExceeded.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for SwitchLegs
    /// </summary>
    public class SwitchLegInputConnectionProvider : IInputConnectionProvider
    {
        /// <summary>
        /// Method to get the connections between switch leg and sensors.
        /// </summary>
        /// <param name="domainObject">switch leg</param>
        /// <param name="connectionType">The connection type</param>
        /// <returns>The connection available</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            return this.GetConnectionResult(domainObject, connectionType, false);
        }

        /// <summary>
        /// Method to get all the connections between switch leg and sensors
        /// </summary>
        /// <param name="domainObject">switch leg</param>
        /// <param name="connectionType">The connection type</param>
        /// <returns>The connections available</returns>
        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType)
        {
            return this.GetConnectionResult(domainObject, connectionType, true);
        }

        /// <summary>
        /// The method will return the sensor connections available for the switch leg
        /// with the error code describing the result.
        /// </summary>
        /// <param name="domainObject">The propagated Domain Object.</param>
        /// <param name="connectionType">the type of connection to look for</param>
        /// <param name="getAllConnections">flag to decide if all connections are required or just the first available connection</param>
        /// <returns>ConnectionResult containing the sensor connections</returns>
        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject, Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType, bool getAllConnections)
        {
            // The object must be a SwitchLeg; the direct cast throws for anything else.
            SwitchLeg switchLeg = (SwitchLeg)domainObject;
            ConnectionErrorCode errorCode = ConnectionErrorCode.IncompatibleConnection;
            IEnumerable<IConnection> connections = new List<IConnection>();
            // The link case is tested first, so a switch leg that is both on a link and a
            // stairwell load uses the sensor connections.
            if (switchLeg.IsAssignedToLink)
            {
                // The zonable controller's parent must be an EnclosureDevice, again enforced by a
                // direct cast.
                EnclosureDevice enclosureDevice = (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                connections = this.GetValidSensorConnectionsForDevice(enclosureDevice);
                // Connections that do not offer the requested type are dropped; if none remain,
                // the code stays IncompatibleConnection rather than MaxLimitExceeded.
                connections = connections.Where(sc => sc.ConnectionTypes.Contains(connectionType)).OfType<IConnection>();
                if (connections.Count() > 0)
                {
                    // A connection is free when no sensors are assigned to it, and
                    // getAllConnections keeps every match. With three matching inputs, two of them
                    // assigned, GetConnections gives one input and NoError. With all three
                    // assigned it gives none and MaxLimitExceeded, while GetAllConnections still
                    // returns all three with NoError.
                    connections = connections.Where(sc => (((SensorConnection)sc).GetAssignedSensors().Count == 0) || getAllConnections);
                    errorCode = this.GetErrorCodeForAvailableConnections(connections);
                }
            }
            else if (switchLeg.IsStairwellLoad)
            {
                DomainDeviceBase domainDeviceBase = (DomainDeviceBase)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                connections = domainDeviceBase.GetDeviceSensorAssociations().Where(dsa => dsa.ConnectionTypes.Contains(connectionType)).OfType<IConnection>();
                if (connections.Count() > 0)
                {
                    // Here a free association is one with no associated sensor.
                    connections = connections.Where(dsa => getAllConnections || ((DeviceSensorAssociation)dsa).AssociatedSensor == null);
                    errorCode = this.GetErrorCodeForAvailableConnections(connections);
                }
            }

            // A switch leg that is neither on a link nor a stairwell load returns an empty list
            // with IncompatibleConnection.
            return new ConnectionResult(connections, errorCode);
        }

        /// <summary>
        /// to get the error code for the available connections
        /// If available connections then no error else max limit exceeds
        /// </summary>
        /// <param name="connections">the connections </param>
        /// <returns>the error code</returns>
        private ConnectionErrorCode GetErrorCodeForAvailableConnections(IEnumerable<IConnection> connections)
        {
            // Count enumerates the deferred filters built above, so their predicates run here and
            // again whenever the returned sequence is read.
            if (connections.Count() > 0)
            {
                return ConnectionErrorCode.NoError;
            }

            return ConnectionErrorCode.MaxLimitExceeded;
        }

        /// <summary>
        /// to get the sensor conecctions based on the device's communications master
        /// </summary>
        /// <param name="device">the device</param>
        /// <returns>collection of IConnection</returns>
        private IEnumerable<IConnection> GetValidSensorConnectionsForDevice(DomainDeviceBase device)
        {
            List<IConnection> connections = new List<IConnection>();
            // Sensor connections are offered only when the communications master has no enclosure
            // device info or its enclosure device type is not IsPowPak. Otherwise none are
            // offered, which ends as IncompatibleConnection.
            if (device.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo == null || !device.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPak())
            {
                connections.AddRange(device.GetSensorConnections().OfType<IConnection>());
            }

            return connections;
        }
    }
}
