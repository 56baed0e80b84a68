/*
 * Exposes the id of the occupancy group that an occupancy-dependent occupancy group object points
 * to through DependentOccupancyGroup. GetDefaultID resolves that link.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class OccupancyDependentOccupancyGroupData : DataObjectBase
    {
        private OccupancyDependentOccupancyGroup dependentOccupancyGroup;

        public OccupancyDependentOccupancyGroupData(IDomainObject dependentOccupancyGroup) : base(dependentOccupancyGroup)
        {
            // `this.` is needed because the constructor parameter has the same name as the field.
            // The `as` cast gives null for any other object type.
            this.dependentOccupancyGroup = dependentOccupancyGroup as OccupancyDependentOccupancyGroup;
        }

        public long OccupancyDependentOccupancyGroupID
        {
            get
            {
                // Passes the linked group object itself to GetDefaultID, which returns the long
                // exported here.
                return GetDefaultID(dependentOccupancyGroup.DependentOccupancyGroup);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    dependentOccupancyGroup = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
