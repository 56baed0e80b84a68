/*
 * Builds the standalone QS work area from a design composer supplied by the caller, rather than
 * from the standard tab set. It adds two integration pop-ups and supplies its own content view.
 */
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class StandaloneQSClassicContentViewComposer : ClassicContentViewComposer
	{
		public StandaloneQSClassicContentViewComposer(ClassicContentViewModel contentViewModel, DesignViewComposer designViewComposer) : base(contentViewModel)
		{
			// The design composer is placed straight into the named DesignRegion, so no standard
			// tabs are registered here.
			AddViewComposerToRegion("DesignRegion", designViewComposer);
			RegisterViewAsPopUp<ConfigureIntegrationMainViewComposer>("ConfigureIntegrationMainView");
			RegisterViewAsPopUp<ConfigureBACnetIntegrationMainViewComposer>("ConfigureBACnetIntegrationMainView");
		}
		protected override void RegisterTabSelectEvents()
		{
			/*
			 * NO-OP
			 * Prevent ClassicContentViewComposer from registering base's TabSelect events. 
			 */
		}
		protected override void UnregisterTabSelectEvents()
		{
			/*
			 * NO-OP
			 * Prevent ClassicContentViewComposer from unregistering base's TabSelect events. 
			 */
		}
		/// <summary>
		/// The view is resolved by type and by the key "StandaloneQSClassicContentView", which the
		/// locator must be able to match.
		/// </summary>
		protected override IView CreateView() => ServiceLocator.GetView(typeof(StandaloneQSClassicContentView), "StandaloneQSClassicContentView");
	}
}
