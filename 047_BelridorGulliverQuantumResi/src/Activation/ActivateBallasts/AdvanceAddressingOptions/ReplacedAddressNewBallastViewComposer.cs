/*
 * Pairs ReplacedAddressNewBallastViewModel with its view. The view model goes to the ViewComposer
 * base, and CreateView asks ServiceLocator for a ReplacedAddressNewBallastView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class ReplacedAddressNewBallastViewComposer : ViewComposer
    {
        #region Constructors

        public ReplacedAddressNewBallastViewComposer(ReplacedAddressNewBallastViewModel addressNewBallastViewModel) : base(addressNewBallastViewModel)
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ReplacedAddressNewBallastView));
        }

        #endregion Protected Methods
    }
}
