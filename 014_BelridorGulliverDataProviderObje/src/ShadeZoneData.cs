/*
 * Adds one value to zone data: the ID of the shade group that a shade zone is assigned to, read
 * through GetDefaultID.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeZoneData: ZoneData
    {
        private ShadeZone shadeZone;
        public ShadeZoneData(IDomainObject domainObject) : base(domainObject)
        {
            // The domain object must be a ShadeZone, because an as-cast of anything else leaves
            // the field null and the getter then throws.
            shadeZone = domainObject as ShadeZone;
        }

        public Int64 AssignedShadeGroupID
        {
            get { return GetDefaultID(shadeZone.ShadeGroupAssignedTo); }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    shadeZone = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
