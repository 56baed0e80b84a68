/*
 * Shared base for firmware selection view models that fronts the FirmwareFileProvider singleton.
 * It exposes the provider's status, version, date and error as bindable properties and re-raises
 * each provider property change as its own. Four commands start a download, upload a file picked
 * in a dialog, toggle a more-options popup and open the firmware details page, and all four turn
 * off while the provider reports InProgress. When DownloadStatus changes, the commands are
 * re-queried and a FirmwareFileDownloadEvent is published in this UIContext, which the wizard uses
 * to lock navigation. Derived classes supply the dialog filter and whether device packages may be
 * uploaded.
 */
using System.Windows.Input;

using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>Handle all the firmware file download and upload</summary>
    public abstract class FirmwareSelectionViewModelBase : ViewModelBase
    {
        #region Private Constants

        /// <summary>
        /// Firmware download link .
        /// </summary>
        private const string FirmwareUrl = "www.firmware-info.example";

        #endregion
        #region Private Properties

        /// <summary>
        /// Backing field for FirmwareUpgradeType, which derived classes set in Initialize.
        /// </summary>
        private FirmwareUpgradeType firmwareUpgradeType;
        /// <summary>keeps track whether the more option menu is opened or not.</summary>
        private bool isShowMoreOptionsPopupOpened;

        #endregion

        #region Commands

        /// <summary>Gets the CheckForLatestFirmwareCommand command.</summary>
        /// <value>The CheckForLatestFirmwareCommand command.</value>
        public ICommand CheckForLatestFirmwareCommand { get; private set; }

        /// <summary>Gets the UploadFirmwareCommand command.</summary>
        /// <value>The UploadFirmwareCommand command.</value>
        public ICommand UploadFirmwareCommand { get; private set; }
        
        /// <summary>Gets the ShowHideMoreOptions command.</summary>
        /// <value>The ShowHideMoreOptions command.</value>
        public ICommand ShowHideMoreOptionsCommand { get; private set; }
        
        /// <summary>Gets the ShowDetailsOfFirmware command.</summary>
        /// <value>The ShowDetailsOfFirmware command.</value>
        public ICommand ShowDetailsOfFirmwareCommand { get; private set; }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the FirmwareUpgradeType.
        /// </summary>
        /// <value>
        /// The FirmwareUpgradeType.
        /// </value>
        public FirmwareUpgradeType FirmwareUpgradeType
        {
            get { return firmwareUpgradeType; }
            protected set
            {
                if(firmwareUpgradeType != value)
                {
                    firmwareUpgradeType = value;
                    OnPropertyChanged("FirmwareUpgradeType");
                }
            }
        }

        /// <summary>Gets the error message.</summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            // These read-only properties read straight from the provider and hold no state. Their
            // bindings refresh because provider change events are re-raised under the same
            // property names.
            get { return FirmwareFileProvider.Instance.ErrorMessage; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is manual upload or not.
        /// </summary>
        public bool IsManualUpload
        {
            get { return FirmwareFileProvider.Instance.IsManualUpload; }
        }

        /// <summary>Gets the download status.</summary>
        /// <value>The download status.</value>
        public DownloadStatus DownloadStatus
        {
            get { return FirmwareFileProvider.Instance.DownloadStatus; }
        }

        /// <summary>Gets the version.</summary>
        /// <value>The version.</value>
        public virtual string Version
        {
            // Virtual so a derived view model can report another version string.
            get { return FirmwareFileProvider.Instance.FirmwarePackageInformation.Version; }
        }
        /// <summary>Gets the download date.</summary>
        /// <value>The download date.</value>
        public string DownloadDate
        {
            // The date is formatted with the current culture's short date pattern.
            get { return FirmwareFileProvider.Instance.FirmwarePackageInformation.DownloadDate.ToShortDateString(); }
        }
        /// <summary>Gets or sets IsShowMoreOptionsPopupOpened.</summary>
        /// <value>IsShowMoreOptionsPopupOpened.</value>
        public bool IsShowMoreOptionsPopupOpened
        {
            get { return isShowMoreOptionsPopupOpened; }
            set
            {
                // Compares through the getter, which returns the backing field, so only real
                // changes notify.
                if(IsShowMoreOptionsPopupOpened != value)
                {
                    isShowMoreOptionsPopupOpened = value;
                    OnPropertyChanged("IsShowMoreOptionsPopupOpened");
                }
            }
        }

        #endregion
        #region ViewModelBase Overrides

        /// <summary>Initializes the view model data. Resets all data to default.</summary>
        public override void Initialize()
        {
            base.Initialize();
            // Listening to both the provider and its package information lets their changes
            // surface as this view model's own notifications.
            AddPropertyChangeListener(FirmwareFileProvider.Instance, FirmwareFileProvider_PropertyChanged);
            AddPropertyChangeListener(FirmwareFileProvider.Instance.FirmwarePackageInformation, FirmwarePackageInformation_PropertyChanged);
        }

        /// <summary>Configures commands that the user controls in the view would trigger.</summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // All four commands share one CanExecute, so they always turn on and off together.
            CheckForLatestFirmwareCommand = new DelegateCommand<object>(CheckForLatestFirmware, CanExecuteFirmwareCommand);
            UploadFirmwareCommand = new DelegateCommand<object>(UploadFirmware, CanExecuteFirmwareCommand);
            ShowHideMoreOptionsCommand = new DelegateCommand<object>(ShowHideMoreOptions, CanExecuteFirmwareCommand);
            ShowDetailsOfFirmwareCommand = new DelegateCommand<object>(ShowDetailsOfFirmware, CanExecuteFirmwareCommand);
        }

        #endregion
        #region Virtual Functions

        /// <summary>
        /// Action that gets called when checkForLatestfirmware command is triggered.
        /// </summary>
        /// <param name="parameter">parameter.</param>
        private void CheckForLatestFirmware(object parameter)
        {
            // Closes the popup and then starts the download. The provider's status changes then
            // drive command and navigation state.
            IsShowMoreOptionsPopupOpened = false;
            FirmwareFileProvider.Instance.DownloadFirmwareFile();
        }

        /// <summary>
        /// Action that gets called when uploadfirmware command is triggered.
        /// </summary>
        /// <param name="parameter">parameter.</param>
        private void UploadFirmware(object parameter)
        {
            IOpenFileService openFileService = ServiceLocator.Instance.GetOpenFileService();
            IsShowMoreOptionsPopupOpened = false;
            openFileService.Filter = GetFirmwareFileFilter();
            var result = openFileService.ShowDialog();
            // ShowDialog returns a nullable bool, and only an explicit true starts the upload;
            // null or false does nothing.
            if(result.HasValue && result.Value)
            {
                // The derived class decides the second argument, whether device packages are
                // accepted.
                FirmwareFileProvider.Instance.UploadFirmwareFile(openFileService.FileName, IsDevicePackageUploadSupported());
            }
        }

        /// <summary>
        /// Action that gets called when show/hide more option is triggered.
        /// </summary>
        /// <param name="parameter">parameter.</param>
        private void ShowHideMoreOptions(object parameter)
        {
           IsShowMoreOptionsPopupOpened = !IsShowMoreOptionsPopupOpened;
        }

        /// <summary>
        /// Action that gets called when show details of firmware is triggered.
        /// </summary>
        /// <param name="parameter">parameter.</param>
        private void ShowDetailsOfFirmware(object parameter)
        {
            IsShowMoreOptionsPopupOpened = false;
            // Closes the popup and then opens the details address through the shared utility.
            QuantumResiUtilities.StartProcessWithURL(FirmwareUrl, null);
        }
        
        /// <summary>
        /// Action that gets called when Firmware file is download or upload or download is triggered.
        /// </summary>
        /// <param name="sender">parameter.</param>
        /// <returns>bool whether the link should be enable or not.</returns>
        internal bool CanExecuteFirmwareCommand(object sender)
        {
            // Only InProgress turns the commands off; every other status turns them on.
            return !(DownloadStatus == DownloadStatus.InProgress);
        }

        #endregion
        #region Event Handlers

        /// <summary> Handles FirmwarePackageInformation_PropertyChanged event of firmware package request.</summary>
        /// <param name="e">The e.</param>
        protected virtual void FirmwarePackageInformation_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Re-raises the package property under the same name. It is virtual so subclasses can
            // add handling.
            OnPropertyChanged(e.Value.PropertyName);
        }

        /// <summary>Handles property change event for firmware provider.</summary>
        /// <param name="e">The property change event arguments.</param>
        private void FirmwareFileProvider_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Re-raised first, so bound properties such as DownloadStatus refresh before the
            // commands are re-queried.
            OnPropertyChanged(e.Value.PropertyName);
            if(e.Value.PropertyName == "DownloadStatus")
            {
                RaiseCanExecuteChanged(CheckForLatestFirmwareCommand);
                RaiseCanExecuteChanged(UploadFirmwareCommand);
                RaiseCanExecuteChanged(ShowHideMoreOptionsCommand);
                RaiseCanExecuteChanged(ShowDetailsOfFirmwareCommand);
                // The new status travels as Data in this UIContext. The wizard handles it only
                // with a DownloadStatus payload and a matching context.
                var eventArgs = new UICommunicationEventArgs(UIContext,
                  QuantumResiUICommunicationType.FirmwareFileDownloadEvent, DownloadStatus);
                EventMessenger.PublishUICommunicationEvent(eventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Decides what is passed to UploadFirmwareFile as its second argument.
        /// </summary>
        internal abstract bool IsDevicePackageUploadSupported();
        /// <summary>
        /// Used as the filter of the open-file dialog.
        /// </summary>
        internal abstract string GetFirmwareFileFilter();
    }
}
