/*
 * Pairs an EngravingViewModel with its view, which it gets from the service locator as an
 * EngravingView.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.UIFramework.WpfCore;

    public class EngravingViewComposer : ViewComposer
    {
        protected override IView CreateView()
        {
            return this.ServiceLocator.GetView(typeof(EngravingView));
        }

        public EngravingViewComposer(EngravingViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
