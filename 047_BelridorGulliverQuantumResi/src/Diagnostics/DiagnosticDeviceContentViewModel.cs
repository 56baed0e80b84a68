/*
 * Keeps the Diagnostics tab's device content in step with the rest of the application. When the
 * Diagnostics main tab is about to be selected, it refreshes the IPL versions of processor systems
 * with activated processors. During the refresh it shows a ping progress bar and publishes a
 * modal-dialog blocker. This is skipped when the last action reported by the diagnostics action
 * selector is DiagnoseClearConnectTypeXLoads. It also re-raises IsCommunicationModeOffline
 * whenever the application reports a communication mode change. The progress bar is created and
 * disposed through the Dispatcher, while the version update itself runs on the thread that handled
 * the tab event.
 */
using System;
using System.Text;
using System.Windows.Threading;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq.Expressions;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// ViewModel for the DiagnosticContent (used in the Diagnostics tab)
    /// </summary>
    public class DiagnosticDeviceContentViewModel : ViewModelBase
    {
        #region Member Variables

        /// <summary>
        /// Holds the last non-null action from the diagnostics action selector, and holds no action
        /// until the first selector event arrives; OnDiagnosticTabSelected compares it to decide
        /// whether to skip the version refresh.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public DiagnosticDeviceContentViewModel()
        {

        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Configure Commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
        }

        /// <summary>
        /// Configure Event Subscriptions
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are registered first. The tab filter below tests Data with
            // "is" before casting, so selection events that carry other payloads are ignored
            // instead of throwing an invalid cast.
            base.ConfigureEventSubscriptions();
            // Listen for communication mode change event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => args.UIContext == UIContext.Application);

            // Listen for before object selection event to perform re-checks
            SubscribeToEvent<BeforeObjectSelectionEvent, UIEventArgs>(OnDiagnosticTabSelected, 
                args => args.UIContext == UIContext.Application && 
                    args.Data is ApplicationMainTab && 
                    (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);

            // Listen for diagnostics action selection changed 
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }

        /// <summary>
        /// On Dispose
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }

        /// <summary>
        /// on before diagnostic tab selected
        /// </summary>
        /// <param name="obj">ui event arguments</param>
        private void OnDiagnosticTabSelected(UIEventArgs obj)
        {
            // With DiagnoseClearConnectTypeXLoads as the current action, nothing in this handler
            // runs: no progress bar, no modal blocker and no version update.
            if (currentDiagnosticsAction != DiagnosticsAction.DiagnoseClearConnectTypeXLoads)
            {
                // Declared outside the lambda so the instance created on the dispatcher thread can
                // be handed to DisposeProgressBar after the update.
                ProcessorSystemPingProgressBar processorSystemPingProgressBar = null;
                // Dispatcher.Invoke waits for the delegate to finish, so the bar is already
                // registered and shown before the modal blocker is published and the update
                // starts.
                Dispatcher.Invoke((Action) (() =>
                {
                    processorSystemPingProgressBar = new ProcessorSystemPingProgressBar();
                    // The bar's text comes from the localized string reader, using the
                    // strProjectConvert_Popup_Message key.
                    ShowProgressBar(processorSystemPingProgressBar, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.strProjectConvert_Popup_Message));
                }));

                // open a modal dialog blocker so the user does not interact while the versions are being updated
                var modalDialogArgs = new UICommunicationEventArgs(UICommunicationType.ShowingModalDialog);
                // This ShowingModalDialog message is paired with the ClearModalDialog message
                // published after the update; the two must stay balanced, or the blocker stays up.
                this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(modalDialogArgs);

                try
                {
                    // update processor IPL versions
                    ProcessorVersionManager.UpdateIPLVersionForProcessorSystemsWithActivatedProcessors();
                }
                finally
                {
                    // Disposal waits for the update call to return, so the bar receives every
                    // increment and completion event raised during the update.
                    Dispatcher.Invoke((Action)(() => DisposeProgressBar(processorSystemPingProgressBar)));

                    // The blocker is cleared only after the progress bar has been disposed and the
                    // cursor restored.
                    modalDialogArgs = new UICommunicationEventArgs(UICommunicationType.ClearModalDialog);
                    this.EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(modalDialogArgs);
                }
            }

        }

        /// <summary>
        /// Diagnostics action changed
        /// </summary>
        /// <param name="eventArgs">ui event arguments</param>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            // A null action is ignored, so the previously stored action stays in effect.
            if (eventArgs.Data != null)
            {
                currentDiagnosticsAction = eventArgs.Data;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the application is running in offline mode
        /// </summary>
        public static bool IsCommunicationModeOffline
        {
            get
            {
                // The configured mode string is compared with the name of TransferMode.Offline,
                // ignoring case ordinally; "offline" and "OFFLINE" both give true.
                // Nothing is cached, so every read reflects the current configuration.
                return String.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        /// <summary>
        /// on Communication Mode Change
        /// </summary>
        /// <param name="args">ui event arguments</param>
        private void OnCommunicationModeChange(UIEventArgs args)
        {
            if (args != null)
            {
                // Raising the change by name makes bindings re-read the configuration-backed
                // property. A null argument raises nothing.
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }

        /// <summary>
        /// Show progress bar
        /// </summary>
        /// <param name="progressBar">progress bar</param>
        /// <param name="message">Progress bar message</param>
        private void ShowProgressBar(ProgressBar progressBar, string message)
        {
            // The bar is registered with the application view model before it is initialized with
            // its message; then the wait cursor is set.
            ApplicationViewModel.Instance.InitializeProgressBar(progressBar);
            progressBar.Initialize(message);
            UtilityFunctions.SetWaitCursor();
        }

        private void DisposeProgressBar(ProgressBar progressBar)
        {
            // Undoes ShowProgressBar: unregisters the bar from the application view model and
            // restores the default cursor.
            ApplicationViewModel.Instance.DisposeProgressBar(progressBar);
            UtilityFunctions.SetDefaultCursor();
        }
        #endregion
    }
}
