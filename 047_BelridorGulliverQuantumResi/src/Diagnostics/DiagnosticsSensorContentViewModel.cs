/*
 * Tells the sensor tab whether the tool is working offline by comparing the configured
 * communication mode with the name of TransferMode.Offline. The value is worked out afresh on
 * every read. When an application-context communication-mode-changed event arrives, the view model
 * raises a change notification so that bindings read it again.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsSensorContentViewModel : ViewModelBase
    {
        public bool IsCommunicationModeOffline
        {
            get
            {
                // Ignores case ordinally, so "offline" and "OFFLINE" both give
                // true; a null mode sorts before the text and gives false.
                return string.Compare(
                    GulliverConfiguration.Instance.CommunicationMode,
                    TransferMode.Offline.ToString(),
                    StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events raised in the Application context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged,
                args => args.UIContext == UIContext.Application, false);
        }

        private void OnCommunicationModeChange(UIEventArgs args)
        {
            // A null argument is ignored and raises no notification.
            if (args != null)
            {
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }
    }
}
