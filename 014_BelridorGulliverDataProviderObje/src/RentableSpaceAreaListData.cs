/*
 * Represents one link between a rentable space and an area as a pair of object IDs, taking the
 * space from the association's BelridorParent and the area from AssociatedArea.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class RentableSpaceAreaListData: DataObjectBase
    {
        /// <summary>
        /// Readonly and never cleared, since this class does not override Dispose; it must hold a
        /// RentableSpaceAreaAssociation for the getters to work.
        /// </summary>
        private readonly RentableSpaceAreaAssociation rentableSpaceAreaAssociation ;
        public RentableSpaceAreaListData(IDomainObject domainObject): base(domainObject)
        {
            rentableSpaceAreaAssociation = domainObject as RentableSpaceAreaAssociation;
        }

        public long RentableSpaceObjectID { get => rentableSpaceAreaAssociation.BelridorParent.Id; }

        public long AreaObjectID { get => rentableSpaceAreaAssociation.AssociatedArea.Id; }
    }
}
