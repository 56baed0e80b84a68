/*
 * Backs the channel-change dialog with two visibility flags, each with a derived "finished"
 * counterpart, that follow the UI communication events CcxChannelChangeManager raises around
 * processor provisioning and device firmware checks. StartFetchingProcStatus publishes the Started
 * event, fetches the strategy for the link, and stores it; storing a changed strategy publishes
 * ProvisioningProcessorsEnded. It then refreshes firmware status for the link's single processor.
 * An activation change to ProcessorActivationStateChanging clears the strategy, which publishes
 * the Ended event again.
 */
using Belridor.Gulliver.QuantumResi.Design;
using System.Windows;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Activate;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// The inherited base supplies UIContext, EventMessenger, the subscription helpers and
    /// RefreshFirmwareStatus used here.
    /// </summary>
    public class CcxChannelChangeViewModel: ProcessorFirmwareUpgradeViewModelBase
    {
        private ICcxChannelChangeStrategy channelChangeStrategy;
        private readonly IAppMonitor appMonitor;

        private Visibility showCheckingProcConnection = Visibility.Collapsed;
        private Visibility showCheckingDeviceFirmware = Visibility.Collapsed;
        
        public CcxChannelChangeViewModel(IAppMonitor appMonitor = null)
        {
            this.appMonitor = appMonitor;
        }

        /// <summary>
        /// Both names are raised because ShowCheckingProcConnectionFinished is derived from this
        /// field.
        /// </summary>
        public Visibility ShowCheckingProcConnection
        {
            get { return showCheckingProcConnection; }
            set
            {
                if (showCheckingProcConnection != value)
                {
                    showCheckingProcConnection = value;
                    RaisePropertyChangedEvent("ShowCheckingProcConnection");
                    RaisePropertyChangedEvent("ShowCheckingProcConnectionFinished");
                }
            }
        }

        /// <summary>
        /// Raises its own name and the derived Finished name together, as
        /// ShowCheckingProcConnection does.
        /// </summary>
        public Visibility ShowCheckingDeviceFirmware
        {
            get { return showCheckingDeviceFirmware; }
            set
            {
                if (showCheckingDeviceFirmware != value)
                {
                    showCheckingDeviceFirmware = value;
                    RaisePropertyChangedEvent("ShowCheckingDeviceFirmware");
                    RaisePropertyChangedEvent("ShowCheckingDeviceFirmwareFinished");
                }
            }
        }
        
        /// <summary>
        /// Visible whenever the flag is anything but Visible, so Hidden also counts as finished.
        /// </summary>
        public Visibility ShowCheckingProcConnectionFinished => (showCheckingProcConnection != Visibility.Visible)?Visibility.Visible:Visibility.Collapsed;

        public Visibility ShowCheckingDeviceFirmwareFinished => (showCheckingDeviceFirmware != Visibility.Visible)?Visibility.Visible:Visibility.Collapsed;
        
        /// <summary>
        /// Any change, including a reset to null, publishes ProvisioningProcessorsEnded; setting
        /// the same instance again publishes nothing.
        /// </summary>
        public ICcxChannelChangeStrategy ChannelChangeStrategy
        {
            get => channelChangeStrategy;
            set
            {
                if (channelChangeStrategy != value)
                {
                    channelChangeStrategy = value;
                    RaisePropertyChangedEvent(nameof(ChannelChangeStrategy));
                    RaiseCheckProcEvent(UICommunicationType.ProvisioningProcessorsEnded);
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Started and Ended map directly onto Visible and Collapsed; no counting is kept, so
            // one Ended collapses the indicator however many Started events came before.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => ShowCheckingProcConnection = Visibility.Visible, UICommunicationType.ProvisioningProcessorsStarted);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => ShowCheckingProcConnection = Visibility.Collapsed, UICommunicationType.ProvisioningProcessorsEnded);
            // The filter lets only ActivationState payloads through, so the cast in
            // OnProcessorActivationStateChangedEvent always succeeds.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProcessorActivationStateChangedEvent, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, args => args.Data is ActivationState);
            
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => ShowCheckingDeviceFirmware = Visibility.Visible, UICommunicationType.CheckingDeviceFirmwareStarted);
            
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => ShowCheckingDeviceFirmware = Visibility.Collapsed, UICommunicationType.CheckingDeviceFirmwareEnded);
        }

        /// <summary>
        /// Publishes with this view model's UIContext, using the same event types the subscriptions
        /// above listen for.
        /// </summary>
        public void RaiseCheckProcEvent(UICommunicationType uiCommunicationType)
        {
            var uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, uiCommunicationType);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
        }

        /// <summary>
        /// The strategy is assigned before the firmware refresh, so the Ended event fires once the
        /// factory returns.
        /// </summary>
        public async Task StartFetchingProcStatus(PegasusLinkModelView pegasusLinkModelView)
        {
            RaiseCheckProcEvent(UICommunicationType.ProvisioningProcessorsStarted);
            ChannelChangeStrategy = await CcxChannelChangeStrategyFactory.GetStrategyAsync(pegasusLinkModelView.PegasusLink, appMonitor);
            RefreshFirmwareStatus(new List<ProcessorModelView>(1) { pegasusLinkModelView.ProcessorModelView });
        }
        
        /// <summary>
        /// Only ProcessorActivationStateChanging clears the strategy; other activation states leave
        /// it as it is.
        /// </summary>
        private void OnProcessorActivationStateChangedEvent(UICommunicationEventArgs args)
        {
            if ((ActivationState)args.Data == ActivationState.ProcessorActivationStateChanging)
            {
                ChannelChangeStrategy = null;
            }
        }

    }

    /// <summary>
    /// Pairs a ChannelInfo with a preference string; it holds data only and has no logic.
    /// </summary>
    internal class CcxChannelItem
    {
        public ChannelInfo ChannelInfo { get; set; }
        public string Preference { get; set; }
    }

}
