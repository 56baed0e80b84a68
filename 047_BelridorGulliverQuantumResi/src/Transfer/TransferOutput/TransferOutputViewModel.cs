/*
 * Lets the user choose how much network transfer logging to keep. Initialize fills a mode-to-label
 * dictionary for the choices. Choosing one publishes a SetNetworkWriterLoggingMode event and
 * closes the pop-up. When that event is published for the Transfer context, it comes back through
 * this view model's subscription and updates the NetworkWriterLoggingMode property. The current
 * mode is therefore changed by the event, not by the command directly.
 */
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure;
using I18N = Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferOutput
{
    /// <summary>
    /// ViewModel for Transfer Output dialog window
    /// </summary>
    public class TransferOutputViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Current mode, changed only through the property setter.
        /// </summary>
        private NetworkWriterLoggingMode networkWriterLoggingMode;
        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        private Dictionary<NetworkWriterLoggingMode, string> transferOutputModeCollection;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether setting network writer logging modes.
        /// </summary>
        /// <value>Network Writer Logging Mode.</value>
        public NetworkWriterLoggingMode NetworkWriterLoggingMode
        {
            get
            {
                return this.networkWriterLoggingMode;
            }

            set
            {
                // Raises the change event only when the value differs, so re-publishing the
                // current mode leaves bindings untouched.
                if (value != this.networkWriterLoggingMode)
                {
                    this.networkWriterLoggingMode = value;
                    this.RaisePropertyChangedEvent("NetworkWriterLoggingMode");
                }
            }
        }

        /// <summary>
        /// Gets the CloseDetailsDialogCommand command to close dialog from details window.
        /// </summary>
        public ICommand CloseTransferOutputDialogCommand { get; private set; }

        /// <summary>
        /// Gets Dictionary object of network writer logging modes.
        /// </summary>
        public Dictionary<NetworkWriterLoggingMode, string> TransferOutputModeCollection
        {
            get { return this.transferOutputModeCollection; }
        }
        /// <summary>
        /// Gets the SetNetworkWriterLoggingModeCommand command to update take network writer logging mode and close dialog window.
        /// </summary>
        public ICommand SetNetworkWriterLoggingModeCommand { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes view model.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Runs after base initialization, so the dictionary is ready once Initialize returns.
            this.PopulateNetworkWriterLoggingModeDictionary();
        }

        /// <summary>
        /// Setup commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands end by closing the "TransferOutputKey" pop-up; only the first one
            // publishes a mode.
            this.SetNetworkWriterLoggingModeCommand = new DelegateCommand<object>(this.PublishNetworkWriterLoggingModeAndClosePopUp);
            this.CloseTransferOutputDialogCommand = new DelegateCommand<object>(this.CloseTransferOutputDialog);
        }

        /// <summary>
        /// Setup event subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The filter admits only Transfer-context events whose data is a
            // NetworkWriterLoggingMode, which makes the cast in the handler valid.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.SetNetworkWriterLoggingMode, QuantumResiUICommunicationType.SetNetworkWriterLoggingMode,
               (args) => args.UIContext == UIContext.Transfer && args.Data is NetworkWriterLoggingMode);
        }

        #region Network Writer Logging Mode handlers
        private void SetNetworkWriterLoggingMode(UICommunicationEventArgs args)
        {
            // Goes through the property, so bindings are notified if the mode changed.
            this.NetworkWriterLoggingMode = (NetworkWriterLoggingMode)args.Data;
        }

        /// <summary>
        /// Method handles set network writer logging mode command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void PublishNetworkWriterLoggingModeAndClosePopUp(object parameter)
        {
            // Other parameter types are ignored, and the pop-up stays open.
            if (parameter != null && parameter is NetworkWriterLoggingMode)
            {
                // The property is not set here. It changes when the published event comes back
                // through the subscription, and only if this view model's context is Transfer.
                var eventParams = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.SetNetworkWriterLoggingMode, (NetworkWriterLoggingMode)parameter);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventParams);
                this.ClosePopupView("TransferOutputKey");
            }
        }

        /// <summary>
        /// Method handles Closing of the Popup window on CloseDetailsDialogCommand.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CloseTransferOutputDialog(object parameter)
        {
            this.ClosePopupView("TransferOutputKey");
        }
        #endregion

        private void PopulateNetworkWriterLoggingModeDictionary()
        {
            this.transferOutputModeCollection = new Dictionary<NetworkWriterLoggingMode, string>();
            // Enum.GetValues walks every defined mode; a mode without a case below gets no entry,
            // so the dictionary can hold fewer items than the enum has values.
            foreach (NetworkWriterLoggingMode networkWriterMode in Enum.GetValues(typeof(NetworkWriterLoggingMode)))
            {
                switch (networkWriterMode)
                {
                    case NetworkWriterLoggingMode.None:
                        // Labels are localized strings looked up by key through languageManager.
                        transferOutputModeCollection[networkWriterMode] = languageManager.GetString(I18N.I18NStringKey.QuantumResiTransfer_TransferOutput_NetworkLogModeNone);
                        break;
                    case NetworkWriterLoggingMode.SaveToFile:
                        // SaveToFile is shown with the transfer summary text.
                        transferOutputModeCollection[networkWriterMode] = languageManager.GetString(I18N.I18NStringKey.QuantumResiTransfer_TransferOutput_NetworkLogModeTransferSummary);
                        break;                    
                    case NetworkWriterLoggingMode.DeltaLogs:
                        transferOutputModeCollection[networkWriterMode] = languageManager.GetString(I18N.I18NStringKey.QuantumResiTransfer_TransferOutput_NetworkLogModeDeltaLogs);
                        break;
                    case NetworkWriterLoggingMode.FullLogs:
                        transferOutputModeCollection[networkWriterMode] = languageManager.GetString(I18N.I18NStringKey.QuantumResiTransfer_TransferOutput_NetworkLogModeFullLogs);
                        break;
                    // Unlisted modes are skipped rather than given a fallback label.
                    default:
                        break;
                }
            }
        }
        #endregion //  Methods  
    }
}
