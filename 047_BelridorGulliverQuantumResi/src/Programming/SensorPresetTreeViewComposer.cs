/*
 * Composes the shadow sensor tree. It passes the base the sensor tree model, the view name and the
 * three shared scene popup keys, which are the same strings that
 * SensorAssignableObjectTreeViewModel returns. It creates the view by resolving
 * SensorAssignableObjectTreeView through the service locator under the current ViewName.
 */
using Belridor.Gulliver.QuantumResi.Common;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class SensorPresetTreeViewComposer : SharedSceneAssignableObjectTreeViewComposer
	{
		#region Constructors

		public SensorPresetTreeViewComposer(SensorAssignableObjectTreeViewModel assignableObjectTreeViewModel)
			: base(assignableObjectTreeViewModel
            , "SensorPresetAssignmentTreeAndGridViewRegion"
            , "ShareSceneInShadowSensorKey"
            , "NoSharedSceneAlertInShadowSensorKey"
            , "UseSharedSceneViewInShadowSensorKey")
		{
            
		}
        
		#endregion

		#region SharedSceneAssignableObjectTreeViewComposer Overrides

		/// <summary>
		/// The view is resolved under this composer's ViewName, so any rename made by another
		/// composer also changes which view instance is fetched.
		/// </summary>
		protected override IView CreateView()
		{
			return this.ServiceLocator.GetView(typeof(SensorAssignableObjectTreeView), this.ViewName);
		}
		#endregion 
	}
}
