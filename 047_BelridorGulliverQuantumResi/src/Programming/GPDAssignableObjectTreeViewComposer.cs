/*
 * Composer for the GPD assignable-object tree. It hands the base its view model plus fixed keys:
 * the parent tree-and-grid view name and three shared-scene pop-up keys.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDAssignableObjectTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {
        public GPDAssignableObjectTreeViewComposer(GPDAssignableObjectTreeViewModel assignableObjectTreeViewModel) : 
            base(assignableObjectTreeViewModel, 
                "GPDPresetAssignmentTreeAndGridView",
                "ShareSceneInGPD",
                "NoSharedSceneAlertInGPD",
                "UseSharedSceneViewInGPD")
        {
        }

        protected override IView CreateView()
        {
            // Always asks for a GPDAssignableObjectsTreeView under the current ViewName, which
            // GPDTreeAndGridViewComposer sets.
            return ServiceLocator.GetView(typeof(GPDAssignableObjectsTreeView), ViewName);
        }
    }
}
