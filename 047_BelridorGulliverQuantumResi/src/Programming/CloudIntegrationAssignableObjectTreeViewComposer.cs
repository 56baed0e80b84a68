/*
 * Sets up the shared-scene assignable-object tree for cloud integration. It passes the base
 * composer a view name and three pop-up keys, which match the keys returned by
 * CloudIntegrationAssignableObjectTreeViewModel. CreateView then resolves the tree view through
 * the service locator under that view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CloudIntegrationAssignableObjectTreeViewComposer : Belridor.Gulliver.QuantumResi.Common.SharedSceneAssignableObjectTreeViewComposer
    {
        public CloudIntegrationAssignableObjectTreeViewComposer(CloudIntegrationAssignableObjectTreeViewModel assignableObjectTreeViewModel) : base(assignableObjectTreeViewModel, "CloudIntegrationPresetAssignmentTreeAndGridView", "ShareSceneInCloudIntegration", "NoSharedSceneAlertInCloudIntegration", "UseSharedSceneViewInCloudIntegration")
        {
        }

        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(CloudIntegrationAssignableObjectsTreeView), this.ViewName);
        }
    }
}
