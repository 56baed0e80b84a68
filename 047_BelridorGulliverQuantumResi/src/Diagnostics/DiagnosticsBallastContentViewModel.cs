/*
 * Tells the ballast diagnostics view whether the tool is in offline communication mode. The flag
 * is read from the global configuration on every get and never cached. A communication-mode change
 * event raises a property change so that bindings read it again.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DiagnosticsBallastContentViewModel : ViewModelBase
    {
        #region Properties
        public bool IsCommunicationModeOffline
        {
            get
            {
                // Case-insensitive comparison, so a configured "offline" or "OFFLINE" both match
                // the Offline name.
                return string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(),
                    StringComparison.OrdinalIgnoreCase) == 0;
            }
        }

        #endregion

        #region Initialization

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events whose UIContext is the application-wide context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange,
                QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => args.UIContext == UIContext.Application, false);
        }

        #endregion

        #region Event Handlers

        private void OnCommunicationModeChange(UIEventArgs args)
        {
            if (args != null)
            {
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }

        #endregion
    }
}
