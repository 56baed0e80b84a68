/*
 * Works out which sensor connections or device sensor associations a wireless input device, or an
 * enclosure, can take for one connection type, and which status to report. GetConnections and
 * GetAllConnections both go through GetConnectionResult, which forwards enclosures to their own
 * lookups. For a device, it uses the device's sensor associations when there are any, otherwise
 * its sensor connections. An item counts as free only when nothing is attached to it.
 * GetErrorCodeForAvailableConnections turns the free subset into NoError or MaxLimitExceeded.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Input connection provider for wireless device.
    /// </summary>
    public class WirelessInputConnectionProvider : IInputConnectionProvider
    {
        /// <summary>
        /// Get the connection for device for button
        /// </summary>
        /// <param name="domainObject">Input device</param>
        /// <param name="connectionType">Input connection type</param>
        /// <returns>Return list of connections for device and connection type</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return GetConnectionResult(domainObject, connectionType, false);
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
            // This stays IncompatibleConnection for non-devices, for Quantum sensors under a
            // Quantum or MyRoom product, and when nothing offers the requested type.
            var connectionResponse = ConnectionErrorCode.IncompatibleConnection;
            IEnumerable<IConnection> connections = new List<IConnection>();
            IEnumerable<IConnection> validConnections = new List<IConnection>();
            if (enclosure != null)
            {
                if(getAllConnections)
                {
                    return enclosure.GetAllConnectionForChildDevice(connectionType);
                }

                //Breaker Panel, DIN Panel, Connection Enclosure, Quantum Hub, Quantum Panel, EcoSystem Panel
                //For wireless devices, we cannot assign them directly to breaker panels or Din panels or ecosystem panels
                return enclosure.GetConnectionForChildDevice(connectionType);
            }

            if (domainObject is DomainDeviceBase)
            {
                var device = (DomainDeviceBase)domainObject;

                //If we are a MyRoom or Quantum license - Sensor assignment is reversed from wired
                //- ESN devices only may have one association since Sensors can't have full associations - can't be a QSWC unless it's a Dual Relay module - cannot be QSPS
                //- Specific Array sensor types are still required for arrays.  
                if (device.DeviceFamilyType == DeviceFamily.QuantumSensor &&
                    GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    // Both lists are still empty here, so these sensors get no connections whether
                    // or not all connections were requested.
                    return new ConnectionResult(connections, connectionResponse);
                }

                // A device with any associations is answered from them alone. It never falls back
                // to its sensor connections, even when no association matches the type.
                if (device.GetDeviceSensorAssociations().Count > 0)
                {
                    connections = device.GetDeviceSensorAssociations().Where(dsa => dsa.ConnectionTypes.Contains(connectionType)).OfType<IConnection>();
                    if(connections.Count() > 0)
                    {
                        // An association is free only while AssociatedSensor is null.
                        validConnections = connections.Where(dsa => ((DeviceSensorAssociation)dsa).AssociatedSensor == null);
                        connectionResponse = GetErrorCodeForAvailableConnections(validConnections);    
                    }                    
                }
                else
                {
                   connections = device.GetSensorConnections().Where(sc => sc.ConnectionTypes.Contains(connectionType)).OfType<IConnection>();
                    if(connections.Count() > 0)
                    {  
                        // Unlike the wired rule, a sensor connection counts as free only with zero
                        // assigned sensors; sharing is never considered.
                        validConnections = connections.Where(sc => ((SensorConnection)sc).GetAssignedSensors().Count == 0); 
                        connectionResponse = GetErrorCodeForAvailableConnections(validConnections);             
                    }
                }
                // When the type matched nothing, both lists are empty, so either branch returns an
                // empty list.
                if(!getAllConnections)
                {
                    connections = validConnections;
                }
            }
            return new ConnectionResult(connections, connectionResponse);
        }

        /// <summary>
        /// Gets the relevant connection error code for a list of connections
        /// </summary>
        /// <param name="connections">A list of connections</param>
        /// <returns>The error code</returns>
        private ConnectionErrorCode GetErrorCodeForAvailableConnections(IEnumerable<IConnection> connections)
        {
            // This is only called after at least one item matched the type, so an empty free set
            // means every matching item is occupied.
            if (connections.Count() > 0)
            {
                return ConnectionErrorCode.NoError;
            }
            else
            {
                return ConnectionErrorCode.MaxLimitExceeded;
            }
        }
    }
}
