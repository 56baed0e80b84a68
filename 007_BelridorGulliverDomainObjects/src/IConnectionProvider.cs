/*
 * Offers the same two connection queries as IConnectionOwner, but for a domain object passed in,
 * so the logic can live outside that object.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IConnectionProvider
    {
        ConnectionResult GetConnections(ProjectDomainObjectBase domainObject,
            Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType);

        ConnectionResult GetAllConnections(ProjectDomainObjectBase domainObject,
            Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType);
    }
}
