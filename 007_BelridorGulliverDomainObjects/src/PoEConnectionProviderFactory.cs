/*
 * Always returns a new PoEConnectionProvider; both the connection type and the domain object are
 * ignored.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides <see cref="IConnectionProvider"/>. 
    /// </summary>
    public class PoEConnectionProviderFactory : IConnectionProviderFactory
    {
        /// <summary>
        /// Returns concrete <see cref="IConnectionProvider"/>.
        /// </summary>
        /// <param name="connectionType">Represents ConnectionType.</param>
        /// <param name="domainObject">Represents Domain Object.</param>
        /// <returns>Returns instance of concrete connection provider.</returns>
        public IConnectionProvider GetProvider(ConnectionType connectionType, ProjectDomainObjectBase domainObject)
        {
            // Each call makes a new provider, so no state carries over between calls.
            return new PoEConnectionProvider();
        }
    }
}
