/*
 * Chooses the connection provider for a connection type and the object being connected. Input,
 * link and output types are recognized by their Parent and passed to a new sub-factory of that
 * family. Daylight and PowerOverEthernet are matched by the type itself. Each call creates a new
 * sub-factory and passes the domain object through to it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides <see cref="IConnectionProvider"/>. 
    /// </summary>
    public class ConnectionProviderFactory : Singleton<ConnectionProviderFactory>
    {
        #region Constructors/Finalizer

        /// <summary>
        /// Prevents a default instance of the <see cref="ConnectionProviderFactory" /> class from being created.
        /// </summary>
        private ConnectionProviderFactory()
        {
        }

        #endregion Constructors/Finalizer

        #region Methods

        /// <summary>
        /// Gives concrete <see cref="IConnectionProvider"/>.
        /// </summary>
        /// <param name="connectionType">Represents ConnectionType.</param>
        /// <param name="domainObject">Represents Domain Object.</param>
        /// <returns>Returns instance of concrete connection provider.</returns>
        public IConnectionProvider GetConnectionProvider(ConnectionType connectionType, ProjectDomainObjectBase domainObject)
        {
            IConnectionProvider connectionProvider = null;
            // The Parent checks come first, so Daylight and PowerOverEthernet reach their branches
            // only when their Parent is not Input, Link or Output. A type that matches no branch,
            // or one the chosen sub-factory rejects, returns null.
            if (connectionType.Parent == ConnectionType.Input)
            {
                connectionProvider = new InputConnectionProviderFactory().GetProvider(connectionType, domainObject);
            }
            else if (connectionType.Parent == ConnectionType.Link)
            {
                connectionProvider = new LinkConnectionProviderFactory().GetProvider(connectionType, domainObject);
            }
            else if (connectionType.Parent == ConnectionType.Output)
            {
                connectionProvider = new OutputConnectionProviderFactory().GetProvider(connectionType, domainObject);
            }
            else if (connectionType == ConnectionType.Daylight)
            {
                connectionProvider = new DaylightConnectionProviderFactory().GetProvider(connectionType, domainObject);
            }
            else if (connectionType == ConnectionType.PowerOverEthernet)
            {
                connectionProvider = new PoEConnectionProviderFactory().GetProvider(connectionType, domainObject);
            }

            return connectionProvider;
        }
        #endregion Methods
    }
}
