/*
 * Picks the link connection provider from the LinkType of a LinkConnection. Other connection types
 * and LinkType.None return null.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides <see cref="IConnectionProvider"/>. 
    /// </summary>
    public class LinkConnectionProviderFactory : IConnectionProviderFactory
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
            if (connectionType is LinkConnection linkConnection && linkConnection.LinkType != LinkType.None)
            {
                // Ballast link types get the ballast provider unless the object is a
                // ControlStationDevice. In that case the later checks run instead.
                if (linkConnection.LinkType.IsLinkTypeBallast() && !(domainObject is ControlStationDevice))
                {
                    connectionProvider = new BallastLinkConnectionProvider();
                }
                else if (linkConnection.LinkType.IsOwnerLess())
                {
                    connectionProvider = new DomainLinkConnectionProvider();
                }
                else if (linkConnection.LinkType.IsHomeWorksAthenaProcessorLink())
                {
                    connectionProvider = new ProcessorLinkConnectionProvider();
                }
                else if (linkConnection.LinkType == LinkType.ESNWirelessSetUp)
                {
                    connectionProvider = new ESNWirelessSetUpLinkConnectionProvider();
                }
                else if (linkConnection.LinkType == LinkType.HVAC_CONTROLLER)
                {
                    connectionProvider = new HVACControllerLinkConnectionProvider();
                }
            }
            return connectionProvider;
        }
    }
}
