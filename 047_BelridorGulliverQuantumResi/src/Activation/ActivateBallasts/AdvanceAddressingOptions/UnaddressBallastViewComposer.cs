/*
 * Builds the un-addressing screen. The constructor passes an UnaddressBallastViewModel to the
 * ViewComposer base, and CreateView gets an UnaddressBallastView from the ServiceLocator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class UnaddressBallastViewComposer : ViewComposer
    {
        public UnaddressBallastViewComposer(UnaddressBallastViewModel unaddressBallastViewModel)
            : base(unaddressBallastViewModel)
        {

        }

        protected override Belridor.Gulliver.UIFramework.WpfCore.IView CreateView()
        {
            return ServiceLocator.GetView(typeof(UnaddressBallastView));
        }
    }
}
