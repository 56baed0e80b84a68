/*
 * Contract for objects nested inside their own type; it gives their depth and tests their
 * ancestry.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public interface ISelfRecursive
    {
        byte HierarchyLevel { get; }
        bool IsDescendantOf(IDomainObject possibleParent);
    }
}
