/*
 * Always returns a new DaylightConnectionProvider; neither the connection type nor the domain
 * object changes the choice.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides <see cref="IConnectionProvider"/>. 
    /// </summary>
    public class DaylightConnectionProviderFactory : IConnectionProviderFactory
    {
        /// <summary>
        /// Returns concrete <see cref="IConnectionProvider"/>.
        /// </summary>
        /// <param name="connectionType">Represents ConnectionType.</param>
        /// <param name="domainObject">Represents Domain Object.</param>
        /// <returns>Returns instance of concrete connection provider.</returns>
        public IConnectionProvider GetProvider(ConnectionType connectionType, ProjectDomainObjectBase domainObject)
        {
            // A new provider is made on every call, so no provider state is shared between calls.
            return new DaylightConnectionProvider();
        }
    }
}
