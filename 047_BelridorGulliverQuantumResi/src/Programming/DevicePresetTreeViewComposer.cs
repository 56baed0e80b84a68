/*
 * Builds the device preset tree by passing the base composer its region name and three resource
 * keys, and creates a DeviceAssignableObjectTreeView named after ViewName.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DevicePresetTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
    {
        #region Constructors and Destructors

        public DevicePresetTreeViewComposer(DeviceAssignableObjectTreeViewModel assignableObjectTreeViewModel)
            : base(assignableObjectTreeViewModel, "DevicePresetAssignmentTreeAndGridViewRegion", "ShareSceneInDevicePresetKey", "NoSharedSceneAlertInDevicePresetKey", "UseSharedSceneViewInDevicePresetKey")
        {
        }

        protected override IView CreateView()
        {
            // The view is resolved through ServiceLocator by type, using the composer's current
            // ViewName.
            return ServiceLocator.GetView(typeof(DeviceAssignableObjectTreeView), ViewName);
        }
        #endregion
    }
}
