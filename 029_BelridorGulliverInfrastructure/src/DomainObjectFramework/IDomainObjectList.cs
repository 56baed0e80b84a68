/*
 * Contract for a list of domain objects that can remove a child, detach an item without deleting
 * it, and refresh its sort order.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public interface IDomainObjectList
    {
        void RemoveChild(IDomainObject child);
        void RemoveItemWithoutDelete(IDomainObject item, bool suppressListchangedEvent);
        void UpdateSortOrder();
    }
}
