/*
 * Decides which sensor connections a wired input device, or an enclosure, can be linked to for one
 * connection type, and which status to report. Both public methods go through GetConnectionResult
 * and differ only in whether occupied connections are filtered out. Enclosures are handed straight
 * to their own lookup methods. For a device, a helper first narrows its sensor connections by
 * module kind and enclosure type. A type filter and an assignability test then choose between
 * NoError, MaxLimitExceeded and IncompatibleConnection. The class holds no state, so calls may
 * come in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Input connection provider for wired device.
    /// </summary>
    public class WiredInputConnectionProvider : IInputConnectionProvider
    {
        /// <summary>
        /// Get the connections for device for button
        /// </summary>
        /// <param name="domainObject">Input device</param>
        /// <param name="connectionType">Input connection type</param>
        /// <returns>Return list of connections for device and connection type</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, false); //false will cause GetConnectionResult to use the FirstOrDefault sensor assigned to that connection it
        }

        /// <summary>
        /// Get all the connections for device for button
        /// </summary>
        /// <param name="domainObject">Input device</param>
        /// <param name="connectionType">Input connection type</param>
        /// <returns>Return list of connections for device and connection type</returns>
        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, true);
        }

        /// <summary>
        /// Get connections for input device
        /// </summary>
        /// <param name="domainObject">Domain object</param>
        /// <param name="connectionType">Connection type</param>
        /// <param name="getAllConnections">get all connections for device selected or not</param>
        /// <returns>Connection result</returns>
        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject, ConnectionType connectionType, bool getAllConnections)
        {
            var enclosure = domainObject as Enclosure;
            // IncompatibleConnection is the default and remains when the object is neither an
            // enclosure nor a device, or when no sensor connection offers the requested type.
            var connectionResponse = ConnectionErrorCode.IncompatibleConnection;
            var connections = new List<IConnection>();
            if (enclosure != null)
            {
                // Enclosures answer for themselves, so none of the wired device rules below apply
                // to them.
                if(getAllConnections)
                {
                    return enclosure.GetAllConnectionForChildDevice(connectionType);
                }

                //Breaker Panel, DIN Panel, Connection Enclosure, Quantum Hub, Quantum Panel, EcoSystem Panel
                return enclosure.GetConnectionForChildDevice(connectionType);
            }


            if (domainObject is DomainDeviceBase device)
            {
                //this method will get all available sensor connections or device sensor associations for the device (and ignore which one is connected to the connection)
                //will show the right connection type and no assignments available message where necessary
                connectionResponse = ConnectionErrorCode.IncompatibleConnection;
                // This is empty for ESN modules of a DIN rail panel and for occupancy RF daylight
                // sensor control stations, so those devices always end with an empty list and
                // IncompatibleConnection.
                var validSensorConnectionResultConnections = GetValidSensorConnectionsForParentSensorConnections(device);
                //Form all the validSensorConnectionResultConnections show 
                validSensorConnectionResultConnections = validSensorConnectionResultConnections.Where(sc => sc.ConnectionTypes.Contains(connectionType));
                // The Where queries are deferred, so each Count() here and below runs the filters
                // again over the device's current sensor connections.
                if (validSensorConnectionResultConnections.Count() > 0)
                {
                    // A connection stays assignable when it has no sensor yet, or when its first
                    // assigned sensor allows sharing and HasAssignMoreSensorLimitExceed is true;
                    // only the first sensor's flag is checked. For example, an empty connection
                    // passes, but one holding a sensor that disallows sharing is dropped.
                    var sensorConnectionsWithSensorsThatCanBeAssigned = validSensorConnectionResultConnections.Where(sc =>
                    {
                        // The cast expects every item to be a SensorConnection; any other
                        // IConnection would throw InvalidCastException here.
                        var sensorConnection = (SensorConnection)sc;
                        var firstSensorConnected = sensorConnection.GetAssignedSensors().FirstOrDefault();
                        if (firstSensorConnected == null ||
                            (firstSensorConnected.CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton &&
                            sensorConnection.HasAssignMoreSensorLimitExceed))
                        {
                            return true;
                        }
                        return false;
                    });
                    // At least one type-matched connection exists at this point, so an empty
                    // assignable set means all are taken: the result is MaxLimitExceeded, not
                    // IncompatibleConnection.
                    if (sensorConnectionsWithSensorsThatCanBeAssigned.Count() > 0)
                    {
                        connectionResponse = ConnectionErrorCode.NoError;
                    }
                    else
                    {
                        connectionResponse = ConnectionErrorCode.MaxLimitExceeded;
                    }
                    // GetAllConnections keeps the full type-matched list but still reports the
                    // status computed from the assignable subset.
                    if(!getAllConnections)
                    {
                        validSensorConnectionResultConnections = sensorConnectionsWithSensorsThatCanBeAssigned;
                    }
                }
                return new ConnectionResult(validSensorConnectionResultConnections, connectionResponse);
            }
            // Neither an enclosure nor a device: the result is an empty list with
            // IncompatibleConnection.
            return new ConnectionResult(connections, connectionResponse);
        }

        /// <summary>
        /// Gets the sensor connections (and 'NONE Sensor' selector) for the device
        /// Based on if the device is allowed to be assigned to a sensor connection or not
        /// Also based on the device's family
        /// </summary>
        /// <param name="device">The device that attempts to be assigned to a sensor connection</param>
        /// <returns>a list of available connection</returns>
        private IEnumerable<IConnection> GetValidSensorConnectionsForParentSensorConnections(DomainDeviceBase device)
        {
            //ESN module
            if (!device.IsESNModuleOfDinRailPanel)
            {
                //CCI modules or assembly - not for the sensors themselves
                if (!(device.ModelInfo.ControlStationDeviceInfo is not null && device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsOccypancyRFDaylightSensor()))
                {
                    //FC is not allowed to attach to DIN Panel, CL series - we hide those associations to avoid having to delete those connection and design change to that arch as of 12/22/2022
                    if (device.ModelInfo.EnclosureDeviceInfo is not null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.HideCCIAssignment())
                    {
                        // The flag test (x & F) == F is applied to both bits. A connection typed
                        // Occupancy | Daylight is dropped, while one with only
                        // Occupancy is kept.
                        return device.GetSensorConnections()
                             .Where(sc => !((sc.SensorConnectionDetailInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy &&
                             (sc.SensorConnectionDetailInfo.SensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel))
                             .OfType<IConnection>();
                    }
                    // No hidden-assignment rule applies to this enclosure type, so every sensor
                    // connection is offered.
                    return device.GetSensorConnections().OfType<IConnection>();
                }
            }
            // ESN modules of a DIN rail panel and occupancy RF daylight control stations get no
            // sensor connections at all.
            return new List<SensorConnection>();
        }
    }
}
