/*
 * View model that reacts when the diagnostics action selector picks sensor reading: it raises a
 * busy flag, prepares the terminal window dialog, announces the window opening in the Diagnostics
 * context, shows it modeless, then clears the flag and announces the window closed. The busy flag
 * is a bindable property that notifies only on real changes. No other state is kept.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    [ValidProductTypesAttribute(ProductTypes = new[] { ProductType.Quantum, ProductType.QSQuantumWired })]
    public class DiagnosticsSensorReadingViewModel : ViewModelBase
    {
       
        #region Properties

        private bool isBusyIndicatorVisible;
        public bool IsBusyIndicatorVisible
        {
            get
            {
                return isBusyIndicatorVisible;
            }
            set
            {
                // Skipping equal values keeps bindings from receiving redundant change
                // notifications.
                if (isBusyIndicatorVisible != value)
                {
                    isBusyIndicatorVisible = value;
                    OnPropertyChanged("IsBusyIndicatorVisible");
                }
            }
        }

        #endregion Properties


        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions are kept before the action selector handler is added.
            base.ConfigureEventSubscriptions();

            // Subscribes the event to change Diagnostics View's right panel
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged, null);
        }

        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> args)
        {
            // Any other action, or no action, is ignored and leaves the busy flag untouched.
            if (args.Data != null && args.Data == DiagnosticsAction.SensorReading)
            {
                //Show Busy indicator
                IsBusyIndicatorVisible = true;

                // The dialog handle is obtained before the opening event is published; the order
                // is prepare, announce, show.
                DialogHandle dialogHandle = PrepareDialog("TerminalWindowMainViewKey");

                //Publish Event to open Terminal Window in Diagnostics mode
                UICommunicationEventArgs terminalWindowArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.TerminalWindowOpening, UIContext.Diagnostics);
                EventMessenger.PublishUICommunicationEvent(terminalWindowArgs);

                ShowViewAsModelessDialog(dialogHandle, languageManager.GetString(I18NStringKey.DiagnosticsActionSensorReadingTerminalWindowTitle));
                
                //Hide Busy indicator once Terminal window is opened
                IsBusyIndicatorVisible = false;

                //Publish Event to switch Terminal Window off
                terminalWindowArgs = new UICommunicationEventArgs(QuantumResiUICommunicationType.TerminalWindowClosed);
                // Unlike the opening event, the closing event carries no UIContext.
                EventMessenger.PublishUICommunicationEvent(terminalWindowArgs); 
            }
        }
    }
}
