/*
 * Backs the channel picker of the data sync step. The selected BLEDataSyncChannel is pushed out as
 * an activation event for the Oblania context, and the step's composer turns it into the matching
 * child view. The move-on command publishes a request for the processor sync step on the same
 * event channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class SyncDataWithAppViewModel : ViewModelBase
    {
        #region Fields
        private BLEDataSyncChannel bLEDataSyncChannel;
        #endregion

        #region Properties
        public BLEDataSyncChannel BLEDataSyncChannel
        {
            get
            {
                return this.bLEDataSyncChannel;
            }
            set
            {
                // Only a real change raises the property event and publishes. Reassigning the
                // current value does nothing, and the field starts at the enum's default value.
                if (this.bLEDataSyncChannel != value)
                {
                    this.bLEDataSyncChannel = value;
                    RaisePropertyChangedEvent("BLEDataSyncChannel");
                    // The event carries the new channel as its data, which is what the composer
                    // checks for before swapping views.
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, this.bLEDataSyncChannel);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                }
            }
        }
        #endregion

        #region Private Fields

        private IEnumerable<BLEDataSyncChannel> availableDataSyncChannels;

        #endregion

        #region Public Properties

        public IEnumerable<BLEDataSyncChannel> AvailableDataSyncChannels
        {
            get
            {
                return this.availableDataSyncChannels;
            }

            private set
            {
                this.availableDataSyncChannels = value;
            }
        }

        public bool IsNewCcaCcxDeviceActivationScreenEnabled
        {
            get
            {
                // Re-reads the feature flag on every get; nothing is cached.
                return FeatureFlagType.NewCcaCcxDeviceActivationScreen.IsFeatureFlagEnabled();
            }
        }

        #endregion

        #region Step Navigation Methods

        public override void Initialize()
        {
            base.Initialize();
            // Lists every member of BLEDataSyncChannel, ordered by underlying value, as the
            // picker's items.
            this.AvailableDataSyncChannels = Enum.GetValues(typeof(BLEDataSyncChannel)).Cast<BLEDataSyncChannel>();
            // Defaults the picker to USB transfer. This goes through the setter, so it publishes
            // only if USB is not already the field's value.
            this.BLEDataSyncChannel = BLEDataSyncChannel.USBFileTransfer;
        }

        #region Commands

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.MoveToProcessorSyncViewCommand = new DelegateCommand<object>(MoveToProcessorSyncView);
        }

        public ICommand MoveToProcessorSyncViewCommand { get; private set; }

        private void MoveToProcessorSyncView(object obj)
        {
            // Publishes a task value rather than a channel, so the composer's channel handler
            // ignores it.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, BLEActivateTask.SyncWithProcessor);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }
        #endregion
        #endregion
    }
}
