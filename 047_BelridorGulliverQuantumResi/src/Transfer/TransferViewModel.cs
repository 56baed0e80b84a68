/*
 * View model of the main transfer window. Its only behaviour of its own is a command that asks,
 * through the event messenger, for the transfer output pop-up to be opened.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Transfer.TransferOutput;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// ViewModel for Transfer window
    /// </summary>
    public class TransferViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets the OpenTransferOutputDialog command to open dialog for transfer output.
        /// </summary>
        public ICommand OpenTransferOutputDialog { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Setup UI commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Created after base.ConfigureCommands so the base commands are set up first; the
            // command parameter is ignored.
            this.OpenTransferOutputDialog = new DelegateCommand<object>(this.OpenTransferOutputWindow);
        }

        /// <summary>
        /// Initializes view model.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// The Command to open  the transfer output
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        private void OpenTransferOutputWindow(object parameter)
        {
            // The request is published only when the product type check returns false; otherwise
            // the command does nothing.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                // The view model does not open the pop-up itself. It publishes an event tagged
                // with its UI context and OpenTransferOutputPopUp for a listener to act on.
                var eventParams = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.OpenTransferOutputPopUp);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventParams);
            }
        }
        #endregion
    }
}
