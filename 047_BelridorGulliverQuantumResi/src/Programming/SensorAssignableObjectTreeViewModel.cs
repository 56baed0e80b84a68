/*
 * Holds the tree model for shadow sensor programming. When the application's Program main tab is
 * selected, it marks the current area as selected before the shared tree logic runs. It also
 * supplies the shadow sensor popup keys used for shared scenes, and leaves shared scene support to
 * CanSupportSharedScene.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;


namespace Belridor.Gulliver.QuantumResi.Programming
{
	public class SensorAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
	{
		#region Constructors

		public SensorAssignableObjectTreeViewModel()
		{
        }

		#endregion

		#region AssignableObjectTreeViewModel Overrides

		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// Only an Application-context event whose data is ApplicationMainTab.Program leads to
			// the tab handling. The type test comes before the cast, so other data never throws
			// here.
			if (eventArguments.UIContext == UIContext.Application
				&& eventArguments.Data is ApplicationMainTab
				&& (ApplicationMainTab)eventArguments.Data == ApplicationMainTab.Program)
				OnProgramMainTabSelected(eventArguments);

			// The base handling runs for every event, including Program tab events, and it always
			// runs after the tab handling above.
			base.OnObjectSelected(eventArguments);
		}
        
        #endregion

        #region Shared Scene Support
        
        public override bool IsSharedSceneSupported
        {
            get { return CanSupportSharedScene(); }
        }
        
        /// <summary>
        /// These three keys must match the strings that SensorPresetTreeViewComposer passes to its
        /// base constructor.
        /// </summary>
        protected override string GetKeyForShareScenePopUp()
        {
            return "ShareSceneInShadowSensorKey";
        }
        
        protected override string GetKeyForNoSharedSceneAlertPopUp()
        {
            return "NoSharedSceneAlertInShadowSensorKey";
        }
        
        protected override string GetKeyForUseSharedSceneViewPopUp()
        {
            return "UseSharedSceneViewInShadowSensorKey";
        }
        
        protected override void OnProgramMainTabSelected(UIEventArgs eventArguments)
        {
            // The flag is set before delegating, so the base tab handling already sees the current
            // area as selected.
            IsCurrentAreaSelected = true;
            base.OnProgramMainTabSelected(eventArguments);
        }
        #endregion
    }
}
