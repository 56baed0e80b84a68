/*
 * Picks the IConnectionProvider to use for a given connection type and domain object.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IConnectionProviderFactory
    {
        IConnectionProvider GetProvider(Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType, ProjectDomainObjectBase domainObject);
    }
}
