/*
 * Pairs LoadBoostPercentageViewModel with a view that ServiceLocator resolves by type when the
 * base composer asks for it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LoadBoostPercentageViewComposer : ViewComposer
    {
        public LoadBoostPercentageViewComposer(LoadBoostPercentageViewModel loadBoostPercentageViewModel)
            : base(loadBoostPercentageViewModel)
        {

        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(LoadBoostPercentageView));
        }
    }
}
