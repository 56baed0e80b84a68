/*
 * Supplies the HWQS occupancy group tree to the shared-scene tree machinery, passing a view name
 * and three resource keys to the base. The view is resolved by type and by the current ViewName.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSOccupancyGroupAssignableObjTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {
        public HWQSOccupancyGroupAssignableObjTreeViewComposer(HWQSOccupancyGroupAssignableObjTreeViewModel assignableObjectTreeViewModel)
            : base(assignableObjectTreeViewModel, "OccupancyGroupAssignmentTreeAndGridView",
                 "ShareSceneInOccupancyGroupKey",
                "NoSharedSceneAlertInOccupancyGroupKey",
                "UseSharedSceneViewInOccupancyGroupKey")
        {
        }

        protected override IView CreateView()
        {
            // ViewName picks the view registration, so a name set by the tree-and-grid composer
            // changes which view is resolved.
            return this.ServiceLocator.GetView(typeof(HWQSOccupancyAssignableObjectTreeView), this.ViewName);
        }
    }
}
