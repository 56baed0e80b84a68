/*
 * Maps each known output connection to its provider by comparing it against the OutputConnection
 * values. Load and CCOLoad share LoadOutputConnectionProvider, while plain and shade power supply
 * outputs get different providers.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides <see cref="IConnectionProvider"/>. 
    /// </summary>
    public class OutputConnectionProviderFactory : IConnectionProviderFactory
    {
        /// <summary>
        /// Returns concrete <see cref="IConnectionProvider"/>.
        /// </summary>
        /// <param name="connectionType">Represents ConnectionType.</param>
        /// <param name="domainObject">Represents Domain Object.</param>
        /// <returns>Returns instance of concrete connection provider.</returns>
        public IConnectionProvider GetProvider(ConnectionType connectionType, ProjectDomainObjectBase domainObject)
        {
            IConnectionProvider connectionProvider = null;
            // The as cast gives null for a type that is not an OutputConnection. A value that
            // matches none of the comparisons below leaves the result null.
            OutputConnection outputConnection = connectionType as OutputConnection;
            if (outputConnection == OutputConnection.NonEcoDaliZone)
            {
                connectionProvider = new NonEcoDaliZoneOutputConnectionProvider();
            }
            else if (outputConnection == OutputConnection.EcoDaliZone)
            {
                connectionProvider = new EcoDaliZoneOutputConnectionProvider();
            }
            else if (outputConnection == OutputConnection.Load || outputConnection == OutputConnection.CCOLoad)
            {
                connectionProvider = new LoadOutputConnectionProvider();
            }
            else if (outputConnection == OutputConnection.PowerSupplyOutput)
            {
                connectionProvider = new PowerSupplyOutputConnectionProvider();
            }
            else if (outputConnection == OutputConnection.ShadePowerSupplyOutput)
            {
                connectionProvider = new PowerSupplyOutputForShadesProvider();
            }
            else if (outputConnection == OutputConnection.RemoteZone)
            {
                connectionProvider = new RemoteZoneConnectionProvider();
            }
            return connectionProvider;
        }
    }
}
