/*
 * Pairs TransferInputViewModel with TransferInputView; TransferViewComposer places it in the input
 * region of the transfer window.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferInput
{
    /// <summary>
    /// Class that composes TransferInputView
    /// </summary>
    public class TransferInputViewComposer : ViewComposer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferInputViewComposer" /> class.
        /// </summary>
        /// <param name="transferInputViewModel">The transfer input view model.</param>
        public TransferInputViewComposer(TransferInputViewModel transferInputViewModel)
            : base(transferInputViewModel)
        {
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>IView</returns>
        protected override IView CreateView()
        {
            // The view is resolved from the service locator by its type and ViewName rather than
            // constructed here.
            return this.ServiceLocator.GetView(typeof(TransferInputView), ViewName);
        }
    }
}
