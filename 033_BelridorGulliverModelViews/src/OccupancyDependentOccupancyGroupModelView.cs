/*
 * Links an occupancy group to a group that depends on it, and resolves both ends of the domain
 * link into occupancy group model views through ModelViewCache.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.ModelViews
{
    public class OccupancyDependentOccupancyGroupModelView : DomainObjectModelViewBase, IParentModelViewType<OccupancyGroupModelView, OccupancyGroup>
    {
        internal OccupancyDependentOccupancyGroup OccupancyDependentOccupancyGroup => (OccupancyDependentOccupancyGroup)DomainObject;
        /// <summary>
        /// Resolved from the cache on first read and kept from then on, so each instance does the
        /// lookup only once.
        /// </summary>
        private OccupancyGroupModelView dependentOccupancyGroupModelView;
        public OccupancyGroupModelView DependentOccupancyGroupModelView
        {
            get
            {
                if (dependentOccupancyGroupModelView == null)
                {
                    dependentOccupancyGroupModelView = ModelViewCache.GetModelView<OccupancyGroupModelView>(OccupancyDependentOccupancyGroup.DependentOccupancyGroup);
                }
                return dependentOccupancyGroupModelView;
            }
        }
        /// <summary>
        /// Uses the same resolve-on-first-read pattern as the dependent group, applied to the
        /// link's ParentOccupancyGroup.
        /// </summary>
        private OccupancyGroupModelView parentOccupancyGroupModelView;
        public OccupancyGroupModelView ParentOccupancyGroupModelView
        {
            get
            {
                if (parentOccupancyGroupModelView == null)
                {
                    parentOccupancyGroupModelView = ModelViewCache.GetModelView<OccupancyGroupModelView>(OccupancyDependentOccupancyGroup.ParentOccupancyGroup);
                }
                return parentOccupancyGroupModelView;
            }
        }
    }
}
