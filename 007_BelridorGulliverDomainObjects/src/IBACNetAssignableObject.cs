/*
 * Contract for objects carrying an optional BACnet id: BACNetId is a nullable uint kept beside a
 * separate HasBACNetId flag, and an object may point to another through BACNetIdReference.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IBACNetAssignableObject
    {
        #region Properties
        uint Id { get; }

        uint? BACNetId { get; set; }

        bool HasBACNetId { get; set; }

        ObjectType ObjectType { get; }

        IBACNetAssignableObject BACNetIdReference { get; set; }

        ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects { get; }

        ObjectType BacnetGroupObjectType { get; }

        #endregion
    }
}
