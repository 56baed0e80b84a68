/*
 * Finds the PoE ports that a device or enclosure can be wired to by collecting the ports of every
 * PoE switch in the governing enclosure. Both public entry points ignore the connection type and
 * the first/all distinction, so they always give the same result.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// To provide connection relation for PoE
    /// </summary>
    public class PoEConnectionProvider : IConnectionProvider
    {
        /// <summary>
        /// Method to get the connections between PoESwitch.
        /// </summary>
        /// <param name="domainObject">parent enclosure</param>
        /// <param name="connectionType">The connection type</param>
        /// <returns>The connection available</returns>
        public ConnectionResult GetConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return this.GetConnectionResult(domainObject);
        }

        /// <summary>
        /// Method to get all the connections between PoESwitch
        /// </summary>
        /// <param name="domainObject">parent enclosure</param>
        /// <param name="connectionType">The connection type</param>
        /// <returns>The connections available</returns>
        public ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject, ConnectionType connectionType)
        {
            return this.GetConnectionResult(domainObject);
        }

        /// <summary>
        /// to get the result by passing the passed domain object is Enclosure
        /// </summary>
        /// <param name="domainObject">the domain object</param>
        /// <returns>the result of connection</returns>
        private ConnectionResult GetConnectionResult(ProjectDomainObjectBase domainObject)
        {
            // Ignoring the masterenclosure from device
            Enclosure enclosure = domainObject as Enclosure;
            // A device is resolved to its nearest enclosure ancestor; if none is found, the result
            // stays IncompatibleConnection with an empty list.
            if (enclosure == null)
            {
                enclosure = domainObject.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Enclosure) as Enclosure;
            }

            IEnumerable<IConnection> connections = new List<IConnection>();
            ConnectionErrorCode errorCode = ConnectionErrorCode.IncompatibleConnection;
            if (enclosure != null)
            {
                // Ports are offered only if at least one switch has a type that can own
                // connections. Otherwise the enclosure counts as incompatible even if its switches
                // have ports.
                bool zonableControllersAvailable = enclosure.ObservablePoESwitches.Any(poESwitch => poESwitch.SwitchType.CanBeConnectionOwner());
                if (zonableControllersAvailable)
                {
                    // Once one switch qualifies, ports are gathered from every switch in the
                    // enclosure, not only from the qualifying ones. This is a deferred LINQ query,
                    // evaluated again each time it is enumerated.
                    connections = enclosure.ObservablePoESwitches.SelectMany(poESwitch => poESwitch.GetPoEPorts());
                    if (connections.Any())
                    {
                        errorCode = ConnectionErrorCode.NoError;
                    }
                    else
                    {
                        // A connection-owning switch exists but yields no ports, which is reported
                        // as the limit being reached rather than as incompatibility.
                        errorCode = ConnectionErrorCode.MaxLimitExceeded;
                    }
                }
            }

            return new ConnectionResult(connections, errorCode);
        }
    }
}
