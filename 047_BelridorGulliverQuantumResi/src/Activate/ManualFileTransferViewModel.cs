/*
 * Drives the manual activation-data transfer path as steps named Export, AfterExport and Import.
 * Export first checks for link-assigned devices and shows a password popup. When that popup comes
 * back through activation events, the project is written as a password-protected .sbleap file by
 * IBleapDataConfigurator. Import reads a .bleap file chosen by the user and marks the selected
 * link's devices as accepted before the import. It then shows a success popup, publishes
 * ManualOrUSBFileTransferSuccessful and logs the activated devices. A change of activation action,
 * sync channel or CCX activation method resets the flow to Export.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Services = Belridor.Gulliver.UIFramework.WpfCore.Services;
using Utils = Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ManualFileTransferViewModel : BleapFileTransferViewModelBase
    {
        #region Commands

        public ICommand ExportConfigurationDataCommand { get; private set; }
        public ICommand ExportConfigurationDataCommandWithPassword { get; private set; }
        public ICommand ImportConfigurationDataCommand { get; private set; }

        public ICommand ClosePopupCommand { get; private set; }

        #endregion Commands

        #region DataMembers

        /// <summary>
        /// Import opens only .bleap files while export writes .sbleap files, so an exported file is
        /// never offered to this import dialog.
        /// </summary>
        private const string importDataFileFilter = "Belridor Fixture Activation Files|*.bleap";
        private const string exportDataFileFilter = "Belridor Fixture Activation Files|*.sbleap";
        /// <summary>
        /// Public base text placed between the project name and a timestamp in the suggested export
        /// file name.
        /// </summary>
        public const string defaultFilename = "Belridor Project Oblania Fixtures";
        private const string importDataFileExtension = ".bleap";
        private const string exportDataFileExtension = ".sbleap";
        /// <summary>
        /// Changed by the next and previous commands and set back to Export by ResetViewState.
        /// </summary>
        private ClaimDataSyncStep currentClaimDataSyncStep;
        private Func<string, FrameworkElement> dynamicMessageContentResolver;
        /// <summary>
        /// Holds only the import-success popup so ClosePopup and OnDispose can close it; null when
        /// none is open.
        /// </summary>
        private IDynamicPopupView popup = null;

        #endregion DataMembers

        #region Properties

        /// <summary>
        /// Supplied from outside; CreatePopupForGivenContent uses it to build the
        /// "ImportSuccessful" content.
        /// </summary>
        public Func<string, FrameworkElement> DynamicMessageContentResolver
        {
            get
            {
                return dynamicMessageContentResolver;
            }
            set
            {
                dynamicMessageContentResolver = value;
            }
        }

        public ClaimDataSyncStep CurrentClaimDataSyncStep
        {
            get
            {
                return currentClaimDataSyncStep;
            }
            set
            {
                // Both validity properties are derived from the step, so they are announced
                // together with it.
                if (currentClaimDataSyncStep != value)
                {
                    currentClaimDataSyncStep = value;
                    this.RaisePropertyChangedEvent("CurrentClaimDataSyncStep");
                    this.RaisePropertyChangedEvent("IsPreviousStepValid");
                    this.RaisePropertyChangedEvent("IsNextStepValid");
                }
            }
        }

        /// <summary>
        /// False only on Export; IsNextStepValid is false only on Import.
        /// </summary>
        public bool IsPreviousStepValid
        {
            get
            {
                return CurrentClaimDataSyncStep != ClaimDataSyncStep.Export;
            }
        }

        public bool IsNextStepValid
        {
            get
            {
                return CurrentClaimDataSyncStep !=ClaimDataSyncStep.Import;
            }
        }

        public string BLEActivationAppName
        {
            get
            {
                // Read from the configuration singleton on every get, with no change notification.
                return Singleton<GulliverConfigurationForBLEActivation>.Instance.BleActivationAppName;
            }
        }

        #endregion Properties

        #region Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.ExportConfigurationDataCommand = new DelegateCommand<object>(ExportConfigurationData);
            // This command expects a UICommunicationEventArgs carrying the password popup view
            // model, the same argument that OnActivationEvents passes.
            this.ExportConfigurationDataCommandWithPassword = new DelegateCommand<object>(ExportConfigurationDataWithPassword);
            this.ImportConfigurationDataCommand = new DelegateCommand<object>(ImportConfigurationData);
            this.ClosePopupCommand = new DelegateCommand<object>(ClosePopup);
        }

        //triggerred from PasswordPopup when user clicks "Next" button
        protected override void OnActivationEvents(UICommunicationEventArgs args)
        {
            // Base handling runs first. Then only events from an activate context whose payload is
            // the password popup view model start the export, and the whole args object is
            // forwarded because the export reads Data from it.
            base.OnActivationEvents(args);
            if (QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext)
                && args.Data is BleapPasswordPopupViewModel popupVM)
            {
                ExportConfigurationDataWithPassword(args);
            }
        }

        private void ClosePopup(object obj)
        {
            // The field is cleared after closing, so a second call, for example from OnDispose,
            // does nothing.
            if (popup != null)
            {
                popup.ClosePopup();
                popup = null;
            }
        }

        private void ExportConfigurationData(object obj)
        {
            // Without a link-assigned device, no password is asked for and an error is shown
            // instead; with one, the password popup opens as a modal dialog.
            if (IsLinkAssignedDevicePresent())
            {
                var vm = PrepareDialog("BleapPasswordPopupView");
                ShowViewAsModalDialog(vm, languageManager.GetString(I18NStringKey.BLEAP_PASSWORD_POPUP_SUCCESS_DESCRIPTION), false, null);
            }
            else
            {
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.LINK_COMMUNICATION_POTENTIAL_CAUSE_DESCRIPTION), false);
            }
        }

        // Triggered after user enters password
        private void ExportConfigurationDataWithPassword(object obj)
        {
            // Needs obj to be UICommunicationEventArgs whose Data is a
            // BleapPasswordPopupViewModel, or the casts throw.
            var randomBleapPassword = ((BleapPasswordPopupViewModel)((UICommunicationEventArgs)obj).Data).RandomBleapPassword;
            // The invariant-culture timestamp has its slashes turned into hyphens and colons into
            // dots, because neither character is allowed in Windows file names; for example
            // 12:30:05 becomes 12.30.05.
            string defaultFileName = $"{Project.Fetch().Name} - {defaultFilename} {DateTime.Now.ToString(I18NManager.InvariantCulture).Replace("/", "-").Replace(":", ".")}";
            string targetFile = Utils.UtilityFunctions.GetFileNameFromFileService(exportDataFileFilter, defaultFileName, true, exportDataFileExtension);

            // A null or empty result from the save dialog ends the method without exporting or
            // messaging.
            if (!string.IsNullOrEmpty(targetFile))
            {
                // Write access is checked before the wait cursor and busy indicator are shown, so
                // a refusal returns with the cursor unchanged.
                var result = Utils.UtilityFunctions.HasWriteAccessToFolder(targetFile);
                if (!result.Result)
                {
                    this.MessageDialogService.ShowError(result.Message);
                    return;
                }

                Utils.UtilityFunctions.SetWaitCursor();
                try
                {
                    BusyAnimationIndicator.BusyText = languageManager.GetString(I18NStringKey.EXPORTING_ACTIVATION_FEEDBACK_MESSAGE);
                    // The indicator instance is disposed when Export returns or throws, before the
                    // success message appears.
                    using (BusyAnimationIndicator.Instance)
                    {
                        Singleton<Utils.ServiceLocator>.Instance.Get<Belridor.Gulliver.BLEActivation.IBleapDataConfigurator>().Export(targetFile, randomBleapPassword);
                    }
                    this.MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.EXPORT_ACTIVATION_SUCCESS_MESSAGE));
                    DaldeVoUtilities.LogAppCenterEvent("BLEAP Manually Exported");
                }
                catch (Belridor.Gulliver.BLEActivation.BleapException bleapException)
                {
                    this.MessageDialogService.ShowError(bleapException.Message);
                }
                catch
                {
                    this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.EXPORT_ACTIVATION_ERROR_MESSAGE));
                }
                // Runs after either catch, so the cursor is restored whether or not the export
                // succeeded.
                Utils.UtilityFunctions.SetDefaultCursor();
            }
        }

        private void ImportConfigurationData(object obj)
        {
            UIFramework.WpfCore.Services.IOpenFileService openFileService = Singleton<Utils.ServiceLocator>.Instance.GetOpenFileService();
            openFileService.Filter = importDataFileFilter;
            var dialogResult = openFileService.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true counts as a chosen file.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                string sourceFile = openFileService.FileName;
                // If the extension check or the read-access check fails, nothing is imported and
                // no message is shown here.
                if (Utils.UtilityFunctions.ValidateFileName(sourceFile, true, importDataFileExtension) &&
                    Utils.UtilityFunctions.HasReadAccessToFolder(sourceFile))
                {
                    Utils.UtilityFunctions.SetWaitCursor();
                    try
                    {
                        BusyAnimationIndicator.BusyText = languageManager.GetString(I18NStringKey.IMPORTING_ACTIVATION_FEEDBACK_MESSAGE);
                        using (BusyAnimationIndicator.Instance)
                        {
                            // With no link selected, no statuses are changed and the file is still
                            // imported.
                            if (SelectedProcessorLinkNode != null)
                            {
                                // Before import, set the production state of the selected link/processor and its child devices to "Activated"
                                SelectedProcessorLinkNode.DeviceNodesOnAssignedLinkFiltered
                                    .Select(device => device.ActivatableParentModelView)
                                    .ForEach(device => device.DeviceStatus = Belridor.Gulliver.ModelViews.DeviceActivationStates.ActivatedAccepted);
                            }

                            Singleton<Utils.ServiceLocator>.Instance.Get<Belridor.Gulliver.BLEActivation.IBleapDataConfigurator>().Import(sourceFile);
                        }
                        // The same call also runs in the BleapException handler, so it happens on
                        // both the success path and the failure path.
                        ResetDeviceStatusForLamps();
                        // Stored in the field so ClosePopup and OnDispose can close this popup
                        // later.
                        popup = DialogService.CreatePopupForGivenContent(DynamicMessageContentResolver, "ImportSuccessful", languageManager.GetString(I18NStringKey.NEXT_BUTTON_POPUP_BUTTON)/*"Next"*/);
                        popup.ShowDialogPopup();
                        // Published without a UI context after the success popup is shown.
                        var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ManualOrUSBFileTransferSuccessful);
                        this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                        DaldeVoUtilities.LogAppCenterEvent("BLEAP Manually Imported");
                        // Fetches the configurator again to log the devices the import just
                        // activated, together with its activatable-object analytics.
                        var bleapDataConfigurator = Singleton<Utils.ServiceLocator>.Instance.Get<Belridor.Gulliver.BLEActivation.IBleapDataConfigurator>();
                        ActivateDevicesLogging.Instance.LogActivationActivity(bleapDataConfigurator.GetRecentlyActivatedDevices(),
                            bleapDataConfigurator.GetActivatableObjectAnalytics());

                    }
                    catch (Belridor.Gulliver.BLEActivation.BleapException bleapException)
                    {
                        ResetDeviceStatusForLamps();
                        this.MessageDialogService.ShowError(bleapException.Message);
                    }
                    catch (Exception exception)
                    {
                        ResetDeviceStatusForLamps();
                        this.MessageDialogService.ShowError(exception.Message);
                    }
                    Utils.UtilityFunctions.SetDefaultCursor();
                }
            }
        }

        /// <summary>
        /// Go to next step
        /// </summary>
        protected override void ProceedToNextStep(object obj)
        {
            // Export advances only when a link-assigned device exists, and AfterExport always
            // advances. On Import the default branch does nothing, so Next has no effect there.
            switch (CurrentClaimDataSyncStep)
            {
                case ClaimDataSyncStep.Export:
                    if (IsLinkAssignedDevicePresent())
                    {
                        this.CurrentClaimDataSyncStep = CurrentClaimDataSyncStep.GetNextStep();
                    }
                    else
                    {
                        this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.LINK_COMMUNICATION_POTENTIAL_CAUSE_DESCRIPTION), false);
                    }
                    break;
                case ClaimDataSyncStep.AfterExport:
                    this.CurrentClaimDataSyncStep = CurrentClaimDataSyncStep.GetNextStep();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Go to previous step
        /// </summary>
        protected override void ProceedToPreviousStep(object obj)
        {
            // From Export the flow leaves this screen by publishing the AppDownload task. The step
            // is still moved back afterwards by GetPreviousStep.
            if (CurrentClaimDataSyncStep == ClaimDataSyncStep.Export)
            {
                var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, BLEActivateTask.AppDownload);
                this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }

            this.CurrentClaimDataSyncStep = CurrentClaimDataSyncStep.GetPreviousStep();
        }

        protected override void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            // The new action is stored before the reset so the step restarts under the current
            // action.
            this.CurrentActivationAction = (ActivateAction)args.Data;
            ResetViewState();
        }

        protected override void OnOblaniaDataSyncChannelChanged(UICommunicationEventArgs obj)
        {
            ResetViewState();
        }

        protected override void OnActivationMethodForCcxChanged(UICommunicationEventArgs obj)
        {
            ResetViewState();
        }

        protected override void ResetViewState()
        {
            // Every external change of action, channel or CCX method lands here, so the flow
            // always restarts at Export.
            this.CurrentClaimDataSyncStep = ClaimDataSyncStep.Export;
        }

        protected override void OnDispose()
        {
            // Closes any open import-success popup so it does not outlive this view model.
            ClosePopup(null);
        }

        #endregion Methods
    }
}
