/*
 * Exposes whether the configured communication mode is offline, and raises a change notification
 * for that value when an application-level CommunicationModePropertyChanged event arrives.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActivateViewModel : ViewModelBase
    {
        protected override void ConfigureCommands()
        {
            // Adds nothing beyond the base commands.
            base.ConfigureCommands();
        }


        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events whose UIContext is UIContext.Application.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnCommunicationModeChange, (UICommunicationType)QuantumResiUICommunicationType.CommunicationModePropertyChanged,
                args => args.UIContext == UIContext.Application);
        }

        /// <summary>
        /// The value is recomputed on every read, with a case-insensitive ordinal
        /// comparison against the enum name. For example, "OFFLINE" matches "Offline" and gives
        /// true.
        /// </summary>
        public static bool IsCommunicationModeOffline => string.Compare(GulliverConfiguration.Instance.CommunicationMode, TransferMode.Offline.ToString(),
                                                                 StringComparison.OrdinalIgnoreCase) == 0;

        public void OnCommunicationModeChange(UIEventArgs args)
        {
            // Null arguments raise no notification.
            if(args != null)
                RaisePropertyChangedEvent(nameof(IsCommunicationModeOffline));
        }
    }
}
