/*
 * Pairs AboutViewModel with an AboutView that the service locator resolves when the view is
 * created.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class AboutViewComposer : ViewComposer
	{
		public AboutViewComposer(AboutViewModel aboutViewModel) : base(aboutViewModel)
		{
		}

		protected override IView CreateView()
		{
			return ServiceLocator.GetView(typeof(AboutView));
		}
	}
}
