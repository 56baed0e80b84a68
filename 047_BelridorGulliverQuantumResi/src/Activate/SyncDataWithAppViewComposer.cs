/*
 * Composes the data sync step by placing both file-transfer child views in one shared region and
 * letting activation events decide which one is shown. A channel change published by the step's
 * view model for the Oblania context, or an activation method for the CCA/CCX context, is mapped
 * to a view name and activated in that region. The download and password dialogs are registered as
 * pop-ups so these views can navigate to them.
 */
using Belridor.Gulliver.QuantumResi.Activation.ActivateOblaniaDevices.ActivateOblaniaDevicesLeftView.BLEActivationSteps;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class SyncDataWithAppViewComposer : CompositeViewComposer<SyncDataWithAppView>
    {
        #region Constructors

        public SyncDataWithAppViewComposer(
                                           SyncDataWithAppViewModel syncDataWithAppView,
                                           ViewComposer<ManualFileTransferViewModel, ManualFileTransferView> manualFileTransferViewComposer,
                                           ViewComposer<UsbFileTransferViewModel, UsbFileTransferView> usbFileTransferViewComposer)
            : base(syncDataWithAppView)
        {
            // Both composers share one region, and the ViewName set right after each add is the
            // key that ActivateViewInRegion looks up later, so these strings must match the ones
            // used in the switch cases below.
            AddViewComposerToRegion("BLEActivationDataSyncStepRegion", usbFileTransferViewComposer);
            usbFileTransferViewComposer.ViewName = "UsbFileTransferView";
            AddViewComposerToRegion("BLEActivationDataSyncStepRegion", manualFileTransferViewComposer);
            manualFileTransferViewComposer.ViewName = "ManualFileTransferView";

            // inter view navigation
            RegisterViewAsPopUp<DownloadActivationAppViewModel, DownloadActivationAppView>("DownloadActivationAppView");
            RegisterViewAsPopUp<BleapPasswordPopupViewModel, BleapPasswordPopupView>("BleapPasswordPopupView");
        }

        #endregion

        #region Implementation

        protected override void ConfigureEventSubscriptions()
        {
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents);
        }

        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            // Both the context and the data type must match. Other payloads on this channel fall
            // through with no effect, such as the BLEActivateTask sent when moving to the
            // processor sync step.
            if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevices && args.Data is BLEDataSyncChannel)
            {
                var dataSyncChannel = (BLEDataSyncChannel)args.Data;
                OnOblaniaDataSyncChannelChanged(dataSyncChannel);
            }
            else if (args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices && args.Data is ActivationMethodForCCX)
            {
                var dataSyncChannel = (ActivationMethodForCCX)args.Data;
                OnCcxActivationMethodChanged(dataSyncChannel);
            }
        }

        private void OnOblaniaDataSyncChannelChanged(BLEDataSyncChannel channel)
        {
            // Enum values without a case leave whichever view is currently active in the region.
            switch (channel)
            {
                case BLEDataSyncChannel.USBFileTransfer:
                    this.ActivateViewInRegion("BLEActivationDataSyncStepRegion", "UsbFileTransferView");
                    break;
                case BLEDataSyncChannel.ManualFileTransfer:
                    this.ActivateViewInRegion("BLEActivationDataSyncStepRegion", "ManualFileTransferView");
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping as the Oblania handler: USB sync shows the USB view and manual
        /// transfer shows the manual view, so both device families reuse the same two child views.
        /// </summary>
        private void OnCcxActivationMethodChanged(ActivationMethodForCCX channel)
        {
            switch (channel)
            {
                case ActivationMethodForCCX.UsingUSBSync:
                    this.ActivateViewInRegion("BLEActivationDataSyncStepRegion", "UsbFileTransferView");
                    break;
                case ActivationMethodForCCX.UsingManualFileTransfer:
                    this.ActivateViewInRegion("BLEActivationDataSyncStepRegion", "ManualFileTransferView");
                    break;
            }
        }

        #endregion
    }
}
