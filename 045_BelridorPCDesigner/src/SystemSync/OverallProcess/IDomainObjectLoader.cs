/*
 * Contract for fetching project domain objects by numeric id or string Xid, and for finding or
 * creating the foster parent area.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    public interface IDomainObjectLoader
    {
        ProjectDomainObjectBase Fetch(uint id, ObjectType objectType);
        ProjectDomainObjectBase FetchXid(string id, ObjectType objectType);
        Area GetOrNewFosterParentArea();
        Area FirstOrDefaultFosterParentArea();
    }
}
