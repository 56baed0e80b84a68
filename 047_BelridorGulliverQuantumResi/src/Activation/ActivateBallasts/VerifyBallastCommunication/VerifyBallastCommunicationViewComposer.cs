/*
 * Pairs the ballast communication view model with its view. The base ViewComposer receives the
 * view model, and CreateView gets the matching view from ServiceLocator by type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.VerifyBallastCommunication
{
    public class VerifyBallastCommunicationViewComposer : ViewComposer
    {
        public VerifyBallastCommunicationViewComposer(VerifyBallastCommunicationViewModel verifyBallastCommunicationViewModel) : base(verifyBallastCommunicationViewModel) { }

        /// <summary>
        /// Creates the view.
        /// </summary>
        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(VerifyBallastCommunicationView));
        }
    }
}
