/*
 * Wizard page that shows the activation app name and QR codes built from the configured iOS and
 * Android links. It toggles the download instructions, which collapse whenever the sync success
 * status is shown. A bool UI communication event sets that status, and clearing the
 * "DownloadActivationAppView" modal dialog resets it, which expands the instructions again. Finish
 * closes the popup.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ExternalLibraries;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class DownloadActivationAppViewModel : WizardViewModel
    {
        /// <summary>
        /// Both QR codes are built on first read and then cached for the life of the view model.
        /// </summary>
        private object appleAppQRCode;
        private object androidAppQRCode;

        /// <summary>
        /// Defaults are no sync success status and expanded instructions.
        /// </summary>
        private bool isSyncSuccessStatusRequired = false;
        private bool expandAppDownloadInstructions = true;

        public BLEActivateTask BLEActivateTask
        {
            get
            {
                return BLEActivateTask.AppDownload;
            }
        }

        public string BLEActivationAppName
        {
            get
            {
                return Singleton<GulliverConfigurationForBLEActivation>.Instance.BleActivationAppName;
            }
        }

        public object AppleAppQRCode
        {
            get
            {
                if (appleAppQRCode == null)
                {
                    // The iOS code is cropped to the 75 by 75 region starting at pixel 13,13 of
                    // the generated bitmap, while the Android code is used uncropped.
                    appleAppQRCode = new CroppedBitmap(QRCodeProviderManager.Instance.QRCodeProvider.GetQRCodeBitmapSource(Singleton<GulliverConfigurationForBLEActivation>.Instance.BleActivationiOSAppLink), new Int32Rect(13, 13, 75, 75));
                }

                return appleAppQRCode;
            }
        }

        public object AndroidAppQRCode
        {
            get
            {
                if (androidAppQRCode == null)
                {
                    androidAppQRCode = QRCodeProviderManager.Instance.QRCodeProvider.GetQRCodeBitmapSource(Singleton<GulliverConfigurationForBLEActivation>.Instance.BleActivationAndroidAppLink);
                }

                return androidAppQRCode;
            }
        }

        public bool IsSyncSuccessStatusRequired
        {
            get
            {
                return isSyncSuccessStatusRequired;
            }

            private set
            {
                if (isSyncSuccessStatusRequired != value)
                {
                    isSyncSuccessStatusRequired = value;

                    RaisePropertyChangedEvent("IsSyncSuccessStatusRequired");

                    // Showing the success status collapses the instructions, and clearing it
                    // expands them again.
                    ExpandAppDownloadInstructions = !isSyncSuccessStatusRequired;

                    // IsUnactivatedPegasusDevicePresent is computed on every read, so its binding
                    // refreshes only when this notification is raised here.
                    RaisePropertyChangedEvent("IsUnactivatedPegasusDevicePresent");
                }
            }
        }

        public bool IsUnactivatedPegasusDevicePresent
        {
            get
            {
                // True if any unclaimed Pegasus device has its link node assigned to a link.
                return Common.QuantumResiUtilities.GetUnclaimedPegasusDevices().Any(device => device.BleapLinkNode.LinkAssignedTo != null);
            }
        }

        public bool ExpandAppDownloadInstructions
        {
            get
            {
                return expandAppDownloadInstructions;
            }

            private set
            {
                if (expandAppDownloadInstructions != value)
                {
                    expandAppDownloadInstructions = value;

                    RaisePropertyChangedEvent("ExpandAppDownloadInstructions");
                }
            }
        }

        public ICommand ToggleExpandAppDownloadInstructionsCommand { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(UpdateSyncSuccessMessageDisplayStatus, (UICommunicationType)QuantumResiUICommunicationType.UpdateSyncSuccessDisplayStatusForAppDownload);

            // The filter compares the cleared dialog's name, so closing any other modal dialog
            // leaves the status alone.
            this.SubscribeToUICommunicationEvent<ModalDialogOpenClose>((uiArgs) => OnAppDownloadPopupClosed(uiArgs), UICommunicationType.ClearModalDialog, (args) => args.Data?.ToString() == "DownloadActivationAppView");
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ToggleExpandAppDownloadInstructionsCommand = new DelegateCommand<object>(ToggleExpandAppDownloadInstructions);
        }

        private void ToggleExpandAppDownloadInstructions(object obj)
        {
            ExpandAppDownloadInstructions = !ExpandAppDownloadInstructions;
        }

        private void OnAppDownloadPopupClosed(UICommunicationEventArgs obj)
        {
            // Resetting the status here also expands the instructions through the property setter.
            IsSyncSuccessStatusRequired = false;
        }

        protected override void Finish(object parameter)
        {
            ClosePopupView("DownloadActivationAppView");
        }

        private void UpdateSyncSuccessMessageDisplayStatus(UICommunicationEventArgs args)
        {
            // Null arguments and non-bool payloads are ignored, leaving the status unchanged.
            if (args != null && (args.Data is bool))
            {
                IsSyncSuccessStatusRequired = (bool)args.Data;
            }
        }
    }
}
