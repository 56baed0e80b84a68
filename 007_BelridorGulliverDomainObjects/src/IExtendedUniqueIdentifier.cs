/*
 * Written for the build: ProjectDomainObjectBase implements this interface and the merge of two project
 * databases finds objects through it, but the first commit declares it nowhere. Its one member is the
 * extended object id (xid) that ProjectDomainObjectBase holds.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>An object known by an extended object id (xid).</summary>
    public interface IExtendedUniqueIdentifier
    {
        string Xid { get; }
    }
}
