/*
 * Picks the input connection provider from the object being connected and the sensor types of the
 * input connection. Any type that is not an InputConnection returns null.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

using ConnectionType = Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides <see cref="IConnectionProvider"/>. 
    /// </summary>
    public class InputConnectionProviderFactory : IConnectionProviderFactory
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
            if (connectionType is InputConnection)
            {
                InputConnection inputConnection = (InputConnection)connectionType;
                // A switch leg always gets SwitchLegInputConnectionProvider, whatever its sensor
                // types are.
                if (domainObject.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.SwitchLeg)
                {
                    connectionProvider = new SwitchLegInputConnectionProvider();
                }
                else if (inputConnection.SensorTypes.IsWired())
                {
                    connectionProvider = new WiredInputConnectionProvider();
                }
                else if (inputConnection.SensorTypes.IsEmergency())
                {
                    connectionProvider = new EmergencyInputConnectionProvider();
                }
                else if (inputConnection.SensorTypes.IsWireless())
                {
                    connectionProvider = new WirelessInputConnectionProvider();
                }
            }
            return connectionProvider;
        }
    }
}
