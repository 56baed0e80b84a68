/*
 * Builds TransferView from its view model, places the input and details composers into named
 * regions, and registers the transfer output pop-up.
 */
using Belridor.Gulliver.QuantumResi.Transfer.TransferDetails;
using Belridor.Gulliver.QuantumResi.Transfer.TransferInput;
using Belridor.Gulliver.QuantumResi.Transfer.TransferOutput;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// Class that composes TransferView
    /// </summary>
    public class TransferViewComposer : CompositeViewComposer<TransferView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferViewComposer" /> class.
        /// </summary>
        /// <param name="transferViewModel">The transfer view model.</param>
        /// <param name="transferInputViewComposer">Transfer Input View Composer</param>
        /// <param name="transferDetailsViewComposer">Transfer Details View Composer</param>
        public TransferViewComposer(TransferViewModel transferViewModel, TransferInputViewComposer transferInputViewComposer, TransferDetailsViewComposer transferDetailsViewComposer)
            : base(transferViewModel)
        {
            this.AddViewComposerToRegion("TransferInputRegion", transferInputViewComposer);
            this.AddViewComposerToRegion("TransferDetailsRegion", transferDetailsViewComposer);
            // "TransferOutputKey" is the same key TransferOutputViewModel passes to ClosePopupView
            // to close this pop-up.
            this.RegisterViewAsPopUp<TransferOutputViewComposer>("TransferOutputKey", null);
        }
    }
}
