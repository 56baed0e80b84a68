/*
 * Exposes a rentable space's extended object ID and the ID of its master processor.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class RentableSpaceData: DataObjectBase
    {
        private readonly RentableSpace rentableSpace;
        public RentableSpaceData(IDomainObject domainObject): base(domainObject)
        {
            rentableSpace = domainObject as RentableSpace;
        }
        public string ExtendedObjectID { get => rentableSpace.Xid; }

        /// <summary>
        /// Reads MasterProcessorId.Value, so the rentable space must have a master processor ID
        /// set.
        /// </summary>
        public long PrimaryProcID { get => GetDefaultValue(rentableSpace.MasterProcessorId.Value); }
    }
}
