/*
 * Composes the Hyperion advanced screen: the view model goes to the base ViewComposer, and
 * CreateView resolves the view by type through ServiceLocator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HyperionAdvancedViewComposer : ViewComposer
    {
        public HyperionAdvancedViewComposer(HyperionAdvancedViewModel hyperionAdvancedViewModel) : base(hyperionAdvancedViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(HyperionAdvancedView));
        }
    }
}
