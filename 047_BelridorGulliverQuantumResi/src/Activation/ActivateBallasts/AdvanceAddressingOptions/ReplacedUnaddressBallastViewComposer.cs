/*
 * Pairs ReplacedUnaddressBallastViewModel with its view by handing the view model to the
 * ViewComposer base. CreateView asks ServiceLocator for a ReplacedUnaddressBallastView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class ReplacedUnaddressBallastViewComposer : ViewComposer
    {
        #region Constructors

        public ReplacedUnaddressBallastViewComposer(ReplacedUnaddressBallastViewModel replacedUnaddressBallastViewModel) : base(replacedUnaddressBallastViewModel)
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(ReplacedUnaddressBallastView));
        }

        #endregion Protected Methods
    }
}
