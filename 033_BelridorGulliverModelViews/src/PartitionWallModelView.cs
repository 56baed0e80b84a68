/*
 * Presents a partition wall between two areas. The wall's first adjacent area is exposed as
 * MainAreaModelView and its second as AdjacentAreaModelView, both resolved through ModelViewCache.
 * The view keeps the owning area's count of partition walls with integration IDs current: it adds
 * 1 at initialization if the wall has an ID, then adds 1 or subtracts 1 whenever HasIntegrationId
 * changes.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public class PartitionWallModelView : AssignableObjectModelViewBase, IParentModelViewType<AreaModelView, Area>
    {
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            if (HasIntegrationId)
            {
                // Counts this wall once when it starts out with an ID. The wall's Id is passed
                // along with the delta.
                AreaModelView.UpdateIntegrationIDPartitionWallsCount(1,Id);
            }
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            if (e.PropertyName == "HasIntegrationId")
            {
                // The delta follows the new value: gaining an ID adds 1 and losing it subtracts 1,
                // which keeps the area's total in step with the count made at initialization.
                AreaModelView.UpdateIntegrationIDPartitionWallsCount(HasIntegrationId ? 1 : -1,Id);
            }
        }

        public PartitionWall PartitionWall
        {
            get { return (PartitionWall)DomainObject; }
        }

        public AreaModelView AdjacentAreaModelView
        {
            get
            {
                return PartitionWall.AdjacentArea2 != null ? ModelViewCache.GetModelView<AreaModelView>(PartitionWall.AdjacentArea2) : null;
            }
            // Writes the given view's domain Area into AdjacentArea2. The getter maps it back
            // through the cache and returns null when it is unset.
            set
            {
                PartitionWall.AdjacentArea2 = value.Area;
            }
        }

        public AreaModelView MainAreaModelView
        {
            get
            {
                return PartitionWall.AdjacentArea1 != null ? ModelViewCache.GetModelView<AreaModelView>(PartitionWall.AdjacentArea1) : null;
            }
            set
            {
                PartitionWall.AdjacentArea1 = value.Area;
            }
        }
    }
}
