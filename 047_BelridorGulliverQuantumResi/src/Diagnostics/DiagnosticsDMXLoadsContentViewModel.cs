/*
 * Backs the outer DMX loads content view with one bindable flag, IsCommunicationModeOffline, which
 * is read from configuration on every get. It listens for communication mode changes in the
 * Application context and raises a change notification, so bindings re-read the flag.
 */
using System;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// ViewModel for the DiagnosticsDMXLoadsContent view
    /// </summary>
    public class DiagnosticsDMXLoadsContentViewModel : ViewModelBase
    {
        #region Public Properties

        public bool IsCommunicationModeOffline
        {
            get
            {
                // Matches the configured mode against the TransferMode.Offline name, ignoring case
                // ordinally; any other string, including one naming a different
                // mode, gives false.
                return String.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(), StringComparison.OrdinalIgnoreCase) == 0;
            }
        }
         #endregion

        /// <summary>
        /// Configure eventing
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Listen for communication mode change event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCommunicationModeChange, (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged, args => args.UIContext == UIContext.Application);
        }

        /// <summary>
        /// on Communication Mode Change
        /// </summary>
        /// <param name="args">ui event arguments</param>
        private void OnCommunicationModeChange(UIEventArgs args)
        {
            if (args != null)
            {
                // A null argument raises nothing; otherwise the notification alone is enough,
                // because the getter holds no cached value.
                RaisePropertyChangedEvent("IsCommunicationModeOffline");
            }
        }

    }
}
