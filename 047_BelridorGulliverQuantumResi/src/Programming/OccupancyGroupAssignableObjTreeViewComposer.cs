/*
 * Supplies the standard occupancy group tree to the shared-scene tree machinery, with a view name
 * and three resource keys passed to the base. The view is resolved by type and by the current
 * ViewName.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class OccupancyGroupAssignableObjTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {
        public OccupancyGroupAssignableObjTreeViewComposer(OccupancyGroupAssignableObjTreeViewModel assignableObjectTreeViewModel)
            : base(assignableObjectTreeViewModel, "OccupancyGroupAssignmentTreeAndGridView",
                 "ShareSceneInOccupancyGroupKey",
                "NoSharedSceneAlertInOccupancyGroupKey",
                "UseSharedSceneViewInOccupancyGroupKey")
        {
        }

        protected override IView CreateView()
        {
            // The view name may be replaced later by OccupancyGroupTreeAndGridViewComposer, which
            // changes the registration that is resolved here.
            return this.ServiceLocator.GetView(typeof(OccupancyAssignableObjectTreeView), this.ViewName);
        }
    }
}
