/*
 * Finds the power supply outputs a device can take power from; an enclosure defers to its own
 * child-device lookup in first-available or all form. A device already assigned to an output that
 * needs a T-tap link is offered that single output. Failing that, a QS shade or cellular shade
 * power supply offers its own child outputs. Every other device gets nothing.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for powerSupply
    /// </summary>
    public class PowerSupplyOutputConnectionProvider : IOutputConnectionProvider
    {
        /// <summary>
        /// getting the firstavailable connection of the domain Device
        /// </summary>
        /// <param name="domainObject">the domain Object</param>
        /// <param name="connectionType">the connection type</param>
        /// <returns>the result of the connection</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            // The false flag matters only for enclosures; for devices both public methods build
            // the same list.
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
            // Enclosures are answered by their own child-device lookup, so the device rules
            // below never apply to them.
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
            DomainDeviceBase domainDevice = domainObject as DomainDeviceBase;
            if (domainDevice != null)
            {
                //In case of EQ Button RKs and Shades the Ouputs are from the Powersuppy_Output table.
                if (domainDevice.PowerSupplyOutputAssignedTo != null && domainDevice.PowerSupplyOutputAssignedTo.RequiresTTapLink)
                {
                    connections.Add(domainDevice.PowerSupplyOutputAssignedTo);
                }
                else if (domainDevice.IsQSShadePowerSupply || domainDevice.IsCellularShadePowerSupply)
                {
                    // A shade power supply offers all of its child outputs, with no check on
                    // whether an output is already used.
                    connections.AddRange(domainDevice.GetChildPowerSupplyOutput());
                }

                // Any other device, or an object that is not a DomainDeviceBase, ends with an
                // empty list and IncompatibleConnection; this provider never reports
                // MaxLimitExceeded.
                if (connections.Count() > 0)
                {
                    errorCode = ConnectionErrorCode.NoError;
                }
            }

            return new ConnectionResult(connections, errorCode);
        }
    }
}
