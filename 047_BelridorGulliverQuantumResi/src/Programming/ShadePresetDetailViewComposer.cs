/*
 * Composes the shade preset detail view with its view model and resolves the view through the
 * service locator by its type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ShadePresetDetailViewComposer : ViewComposer
    {
        public ShadePresetDetailViewComposer(ShadePresetDetailViewModel shadePresetDetailViewModel) : base(shadePresetDetailViewModel)
        {
           
        }

		protected override IView CreateView()
		{
		    // The view is resolved by type here instead of being constructed directly.
		    return ServiceLocator.GetView(typeof(ShadePresetDetailView));
		}
    }
}
