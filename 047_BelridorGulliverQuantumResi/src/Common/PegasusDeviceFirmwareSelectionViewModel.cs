/*
 * Specializes the shared firmware-selection screen for the Pegasus device family. It sets the
 * upgrade type after base initialization, supplies the device firmware file filter, reports
 * device-package upload as supported, and reads its version from the device firmware package
 * information that FirmwareFileProvider holds. The manual upload option becomes visible either
 * when the open-Pegasus-upgrade-view UI event arrives or when the bound command runs, and nothing
 * here hides it again. Property changes on the package information are routed so that a
 * device-package change refreshes Version and every other change goes to the base handling.
 */
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This is the view model that deals with the firmware selection for Pegasus upgrade.
    /// </summary>
    public class PegasusDeviceFirmwareSelectionViewModel : FirmwareSelectionViewModelBase
    {
        /// <summary>
        /// A display label and a pattern separated by a bar; GetFirmwareFileFilter returns it
        /// unchanged.
        /// </summary>
        internal const string DeviceFirmwareFileFilter = "Belridor Firmware File|belridor_device_firmware";
        private bool canShowManualUploadFileOption;

        /// <summary>
        /// Defines property to be bound to load custom firmware manually in firmware selection view.
        /// </summary>
        public ICommand ShowManualUploadFileOptionCommand { get; private set; }

        /// <summary>
        /// Defines Property to decide CustomFirmwareFileComboBox visibility
        /// </summary>
        public bool CanShowManualUploadFileOption
        {
            get { return canShowManualUploadFileOption; }
            set
            {
                // Notifies only on a real change, so when the view event and the command both set
                // true, the binding hears about it once.
                if (canShowManualUploadFileOption != value)
                {
                    canShowManualUploadFileOption = value;
                    OnPropertyChanged(nameof(CanShowManualUploadFileOption));
                }
            }
        }

        /// <summary>
        /// Get the version of the Pegasus Device Firmware.
        /// </summary>
        public override string Version
        {
            // Read through on every access rather than cached, so bindings pick up the current
            // package version whenever Version is announced as changed.
            get { return FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.FirmwarePackageVersion; }
        }

        #region DelegateCommands

        /// <summary>
        /// Configure the DelegateCommands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first; this override only adds the manual-upload
            // command.
            base.ConfigureCommands();

            ShowManualUploadFileOptionCommand = new DelegateCommand<object>(ShowManualUploadFileOption);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Initialize the ViewModel.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
           
            // Assigned after base.Initialize, so this value is the one left in place even if the
            // base assigns its own.
            FirmwareUpgradeType = FirmwareUpgradeType.PegasusDevicesFirmwareUpgrade;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Get the firmware file filter string.
        /// </summary>
        /// <returns>Firmware file filter string</returns>
        internal override string GetFirmwareFileFilter()
        {
            return DeviceFirmwareFileFilter;
        }

        /// <summary>
        /// Method to check whether device package upload is supported or not.
        /// </summary>
        /// <returns>Returns true if device package is supported, else returns false.</returns>
        internal override bool IsDevicePackageUploadSupported()
        {
            // Always true for this device family.
            return true;
        }

        #endregion
        /// <summary>
        /// Configure the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only the OpenPegasusDevicesFirmwareUpgradeView message is handled here, and the
            // handler ignores the message data.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPegasusDevicesFirmwareUpgradeViewLoaded, (UICommunicationType)QuantumResiUICommunicationType.OpenPegasusDevicesFirmwareUpgradeView);
        }

        /// <summary>
        /// Method to handle the property changed of firmware package information
        /// </summary>
        /// <param name="e">Property changed event args</param>
        /// <remarks>
        /// This is an overridden method, and we override this method to handle
        /// both DeviceFirmware and main firmware version.
        /// </remarks>
        protected override void FirmwarePackageInformation_PropertyChanged(PropertyChangeEventArgs e)
        {
            // A device-package change only needs Version refreshed, so it bypasses the base; any
            // other property name goes to the base handler.
            if (e.Value.PropertyName == nameof(FirmwarePackageInformation.DeviceFirmwarePackageInformation))
            {
                OnPropertyChanged(nameof(Version));
            }
            else
            {
                base.FirmwarePackageInformation_PropertyChanged(e);
            }
        }

        #region Event receiver and DelegateCommands

        /// <summary>
        /// Load the Pegasus device firmware upgrade
        /// </summary>
        /// <param name="args">Event arguments that is passed to the event subscriber</param>
        private void OnPegasusDevicesFirmwareUpgradeViewLoaded(UICommunicationEventArgs args)
        {
            CanShowManualUploadFileOption = true;
        }

        /// <summary>
        /// The command parameter is not used.
        /// </summary>
        private void ShowManualUploadFileOption(object obj)
        {
            CanShowManualUploadFileOption = true;
        }

        #endregion
    }
}
