/*
 * Written for the build: the keypad configuration screen (DynamicKeypadConfigurationMainViewComposer) places this
 * composer in its detail region, and the first commit lacks it. As the left-nav composer beside it, it hands the
 * detail view model to the base ViewComposer and resolves the detail view by type through the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DynamicKeypadConfigurationDetailViewComposer : ViewComposer
    {
        public DynamicKeypadConfigurationDetailViewComposer(DynamicKeypadConfigurationDetailViewModel configurationDetailViewModel)
            : base(configurationDetailViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(DynamicKeypadConfigurationDetailView));
        }
    }
}
