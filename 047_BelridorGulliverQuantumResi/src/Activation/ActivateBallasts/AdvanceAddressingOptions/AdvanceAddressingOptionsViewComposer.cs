/*
 * Pairs AdvanceAddressingOptionsViewModel with its view. The view model goes to the ViewComposer
 * base, and CreateView obtains an AdvanceAddressingOptionsView from ServiceLocator when the view
 * is needed.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class AdvanceAddressingOptionsViewComposer : ViewComposer
    {
        #region Constructors

        public AdvanceAddressingOptionsViewComposer(AdvanceAddressingOptionsViewModel advanceAddressingOptionsViewModel) : base(advanceAddressingOptionsViewModel)
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(AdvanceAddressingOptionsView));
        }

        #endregion Protected Methods
    }
}
