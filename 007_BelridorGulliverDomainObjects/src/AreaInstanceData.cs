/*
 * Holds an area's import snapshot. It looks the live area up by Id and treats the root area as
 * always passing the XID check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaInstanceData : InstanceData
    {
        public uint? BACnetId { get; set; }

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return Area.Fetch(Id);
        }

        public override bool ValidateXid(ProjectDomainObjectBase domainObject)
        {
            var area = domainObject as Area;

            // The root area passes whatever XId is stored. Any other area falls back to the exact
            // XID comparison in the base class.
            return area.IsRoot || base.ValidateXid(area);
        }
    }
}
