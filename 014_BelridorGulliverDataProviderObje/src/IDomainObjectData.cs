/*
 * Adds the name, optional parent, sort order and change counter shared by data objects built from
 * domain objects. Its provider contract names the single domain object type a provider reads.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public interface IDomainObjectData : IDataObject
    {
        string Name { get; }
        /// <summary>
        /// Nullable here, so a missing parent is null rather than zero.
        /// </summary>
        long? ParentID { get; }
        long? ParentType { get; }
        long SortOrder { get; }
        /// <summary>
        /// Etag is the counter incremented on update which shall be used to determine changes between two states
        /// </summary>
        long? Etag { get; }
    }

    internal interface IDomainObjectDataProvider : IDataProvider
    {
        ObjectType SourceDomainObjectType { get;  }
    }
}
