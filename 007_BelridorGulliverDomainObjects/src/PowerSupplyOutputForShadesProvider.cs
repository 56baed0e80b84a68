/*
 * Offers a device's child power supply outputs as connection targets, without checking the device
 * type first. An enclosure defers to its own child-device lookup, choosing the first-available or
 * all form from the flag passed by the two public methods.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for powerSupplyOutput
    /// </summary>
    public class PowerSupplyOutputForShadesProvider : IOutputConnectionProvider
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
            // The flag matters only here; for devices both public methods return the same list.
            if (domainObject is Enclosure Enclousre)
            {
                if (getAllConnections)
                {
                    return Enclousre.GetAllConnectionForChildDevice(connectionType);
                }

                return Enclousre.GetConnectionForChildDevice(connectionType);
            }

            ConnectionErrorCode errorCode = ConnectionErrorCode.IncompatibleConnection;
            List<IConnection> connections = new List<IConnection>();
            // An object that is not a DomainDeviceBase gives null here and goes straight to an
            // empty IncompatibleConnection result.
            DomainDeviceBase domainDevice = domainObject as DomainDeviceBase;
            if (domainDevice != null)
            {
                // Every child output is listed whether or not it is already in use. The result is
                // therefore either NoError with outputs or IncompatibleConnection with none, never
                // MaxLimitExceeded.
                connections.AddRange(domainDevice.GetChildPowerSupplyOutput());
                if (connections.Count() > 0)
                {
                    errorCode = ConnectionErrorCode.NoError;
                }
            }

            return new ConnectionResult(connections, errorCode);
        }
    }
}
