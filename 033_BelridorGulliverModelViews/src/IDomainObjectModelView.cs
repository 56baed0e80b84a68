/*
 * Core contract for a model view that wraps a domain object. It supplies identity, a deletion flag
 * and an index. Initialize binds the domain object, Unload releases the object from memory, and an
 * ancestor can be looked up by object type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface provides all the domain object model view functionality.
    /// </summary>
    public interface IDomainObjectModelView : INotifyPropertyChanged
    {
        uint Id { get; }

        /// <summary>
        /// Indicates whether this DomainObject has been deleted.
        /// </summary>
        bool IsDeleted { get; }

        int Index { get; }

        void Initialize(DomainObjectBase domainObject);

        /// <summary>
        /// Call when object not needed in memory.
        /// </summary>
        void Unload();

        DomainObjectModelViewBase GetAncestorObject(ObjectType objectType);
    }
}
