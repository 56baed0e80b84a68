/*
 * Turns menu choices into actions: processor and device firmware upgrades, homeowner-edit sync,
 * cloud import and bulk operations, shade limit and speed settings, and cut, copy and paste. Each
 * command pairs a Can predicate, which reads shared shell state such as ProjectExists,
 * IsProjectLoading and the flags in selectedEditOptions, with an execute method. Most execute
 * methods call PrepareDialog with a view key, then publish a UICommunicationEvent through
 * EventMessenger, then call ShowViewAsModalDialog with a localized title, always in that order.
 * Cloud work starts on a background task and returns at once. The DMX and DPM upgrade options
 * appear only when a walk down from the leaf areas to assigned devices finds a device of a
 * matching enclosure type.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.SyncFramework;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;
using Directory = System.IO.Directory;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public partial class ShellViewModel : ViewModelBase, ISupportFileConsumer
    {
        private bool CanShowFirmwareUpgradeView(object commandargs)
        {
            // Every condition must hold, so an open file operation, a disabled menu or a popup
            // that has not loaded yet each disables the firmware upgrade view on its own.
            return ProjectExists && !FileOperationInProgress && IsMenuEnabled && IsFirmwareUpdatePopupLoaded;
        }

        public ICommand UpdateProcessorFirmwareCommand { get; private set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change. CanUpdateProcessorFirmware reads this flag.
        /// </summary>
        public bool IsUpdateProcessorFirmwareLoaded
        {
            get => isUpdateProcessorFirmwareLoaded;
            set
            {
                isUpdateProcessorFirmwareLoaded = value;
                OnPropertyChanged(nameof(IsUpdateProcessorFirmwareLoaded));
            }
        }

        private bool CanUpdateProcessorFirmware(object parameter)
        {
            // The product type must pass IsQuantumOrMyRoomOrHWQSOrRadioRa3, the firmware view must
            // be loaded and the user must have access to the current product; a project alone is
            // not enough.
            return ProjectExists
                   && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3()
                   && IsUpdateProcessorFirmwareLoaded && IsUserAccessAllowedForCurrentProduct;
        }

        private void UpdateProcessorFirmware(object parameter)
        {
            // Starts false, so an exception from ResetProperties or from reading the package
            // information leaves it false and the user sees the error message instead of the
            // wizard.
            var isFirmwarePackageAvailable = false;
            try
            {
                // ResetProperties runs on every call, before FirmwarePackageInformation is read.
                FirmwareFileProvider.Instance.ResetProperties();
                // A package counts as available only when the information is non-null and its
                // Version is neither null nor empty; either gap leads to the error branch.
                isFirmwarePackageAvailable = FirmwareFileProvider.Instance.FirmwarePackageInformation != null &&
                                             !string.IsNullOrEmpty(FirmwareFileProvider.Instance.FirmwarePackageInformation
                                                 .Version);
            }
            catch (Exception exp)
            {
                // The exception is logged and not rethrown, so the command always ends in either
                // the wizard or the error dialog.
                Log.LogError(exp);
            }
            if(isFirmwarePackageAvailable)
            {
                // The wizard dialog is prepared first, the open event is published under UIContext
                // next, and the modal window is shown last.
                var dialogHandle = PrepareDialog("ProcessorsOSUpgradeKey");
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard));
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString((I18NStringKey)32792));
            }
            else
            {
                MessageDialogService.ShowError(languageManager
                    .GetString((I18NStringKey)33063));
            }
        }

        public ICommand SyncHomeownersEditCommand { get; private set; }

        private bool CanSyncHomeownersEdit(object parameter)
        {
            // Sync needs online communication mode and at least one activated processor in the
            // project.
            return ProjectExists && IsCommunicationModeOnline && ProjectModelView.GetInstance.IsAnyProcessorActivated;
        }

        private void SyncHomeownersEdit(object parameter)
        {
            // The task is discarded, so the command returns at once and this method never awaits
            // it or inspects its outcome.
            _ = Task.Run(() =>
            {
                ProjectSyncHelper.Instance.StartProjectSyncProcess(true);
            });
        }

        public ICommand GenesisImportCommand { get; private set; }

        public ICommand ShowOnPremPackageDialogCommand { get; private set; }

        public ICommand ShowDeletePlacesOnServerDialogCommand { get; private set; }

        private bool CanGenesisImport(object parameter)
        {
            // The feature flag is checked first. When it is off, the command stays disabled
            // whatever the project and connection state.
            return FeatureFlagServiceProvider.FeatureFlagType.IS_PLACE_GENESIS_MIGRATION_ENABLED.IsFeatureFlagEnabled() &&
                   ProjectExists && IsConnectedToInternet;
        }

        private void GenesisImport(object parameter)
        {
            // Each run creates a new GenesisProjectHelper, awaits StartGenesisSync on a pool
            // thread and only logs the result; nothing is reported back to the UI here.
            _ = Task.Run(async () =>
             {
                 var genesisProjectHelper = new GenesisProjectHelper();
                 var genesisSyncResult = await genesisProjectHelper.StartGenesisSync();
                 Log.LogInformation("Genesis Import completed with result: {Result}", genesisSyncResult);
             });
        }

        private void ShowOnPremPackageDialog(object obj)
        {
            // Same prepare, publish, show order as the other dialogs, but the title comes from
            // BelridorI18NReader instead of the languageManager field.
            var dialogHandle = PrepareDialog("OnPremPackageDialog");
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenOnPremPackageDialog));
            ShowViewAsModalDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance()
                .GetString((I18NStringKey)37753));
        }

        /// <summary>
        /// Handles a bulk-operation request event and passes args.Data unchanged both to the dialog
        /// open event and to the title lookup.
        /// </summary>
        private void OnXCBulkOperationRequested(UICommunicationEventArgs args)
        {
            var dialogHandle = PrepareDialog("XCBulkOperationDialog");
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.OpenXCBulkOperationDialog, args.Data));
            ShowViewAsModalDialog(dialogHandle, GetXCBulkOperationDialogTitle(args.Data));
        }

        private static string GetXCBulkOperationDialogTitle(object bulkOperationDto)
        {
            // Data must be a boxed (PlaceFirstMessageTypeEnum, BulkUploadDto) tuple. Any other
            // type throws InvalidCastException, and null throws NullReferenceException on
            // unboxing. Only Item1 chooses the title.
            switch ((((TelsaTra.PlaceFirstMessageTypeEnum, BulkUploadDto))bulkOperationDto).Item1)
            {
                case TelsaTra.PlaceFirstMessageTypeEnum.ScheduledQsOsOtaFirmwareUpgrade:
                    return "Bulk QS Firmware Upgrade";
                case TelsaTra.PlaceFirstMessageTypeEnum.XCQSV3DeviceMigration:
                    // This key is a string converted to I18NStringKey, while the default case uses
                    // a numeric key.
                    return languageManager.GetString((I18NStringKey)"bulkMigrationToBelridorConnect.dialog.title");
                // Any message type not matched above gets the generic bulk-operation title.
                default:
                    return languageManager.GetString((I18NStringKey)38009);
            }
        }

        private void ShowDeletePlacesOnServerDialog(object obj)
        {
            // Unlike the other dialogs, no event is published between preparing and showing this
            // one.
            var dialogHandle = PrepareDialog("DeletePlacesOnServerView");
            ShowViewAsModalDialog(dialogHandle, languageManager.GetString((I18NStringKey)38059));
        }

        public ICommand QSGOSUpgradeCommand { get; private set; }

        private bool CanShowQSGOSUpgradeView(object commandargs)
        {
            // The helper singleton decides whether a QSG OS upgrade applies. The command also
            // stays off while a project is loading.
            return ProjectExists && Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.CanUpgradeQSGOS()
            && !IsProjectLoading;
        }

        private void DisplayQSGOSUpgradeTool(object param)
        {
            // Display and CloseQSGUpgradeTool both go through the same Singleton instance, so the
            // tool they open and close is the same object.
            Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.DisplayQSGOSUpgradeToolPopUp();
        }

        private void CloseQSGUpgradeTool()
        {
            Singleton<GraficEyeFirmwareUpgradeToolHelper>.Instance.CloseQSGUpgradeTool();
        }

        public ICommand DMXOSUpgradeCommand { get; private set; }

        private List<AreaModelView> GetAllLeafAreas()
        {
            // Starts from the root area of the currently selected root area parent.
            var landAreaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            // Takes the top-level areas that are leaves, plus the entries in
            // ChildLeafAreaModelViewList of each top-level non-leaf, and Union drops duplicates.
            // Example: top level A (leaf) and B (non-leaf listing B1 and B2) gives A, B1, B2.
            return landAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf)
                .Union(landAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p =>
                    p.ChildLeafAreaModelViewList)).ToList();
        }

        private DeviceModelViewBase DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType enclosureDeviceType)
        {
            // Walks leaf areas, then enclosures, processors, link nodes, their LinkAssignedTo,
            // assigned device nodes and finally device model views. It returns the first
            // DeviceModelViewBase whose enclosure device type matches, or null when none does. A
            // FiveChannelDMX device matches whether or not it is activated; every other type must
            // also be activated. Callers test the result for null.
            return GetAllLeafAreas()
                .SelectMany(p => p.EnclosureModelViewCollection).SelectMany(q => q.ProcessorModelViewCollection)
                .SelectMany(r => r.LinkNodeModelViewCollection).Select(p => p.LinkAssignedTo)
                .SelectMany(q => q.AssignedDeviceNodes).Select(s => s.DeviceModelView)
                .OfType<DeviceModelViewBase>().FirstOrDefault(device =>
                    device != null && device.EnclosureDeviceInfo != null &&
                    device.EnclosureDeviceInfo.EnclosureDeviceType == enclosureDeviceType &&
                    (enclosureDeviceType == EnclosureDeviceType.FiveChannelDMX || device.IsActivated));
        }

        private bool NeedUpgradedInstuctionForDMX()
        {
            // Because this is the DMX type, an unactivated five-channel DMX device is enough to
            // enable the option.
            var dmxModelView = DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.FiveChannelDMX);
            return dmxModelView != null;
        }

        private bool CanShowDMXUpgradeOption(object commandargs)
        {
            // ProjectExists is tested first, so the device tree is not walked when no project is
            // open.
            return ProjectExists &&
                   NeedUpgradedInstuctionForDMX() && !IsProjectLoading;
        }

        /// <summary>
        /// The ShowDMXOSUpgradePopUp method.
        /// </summary>
        /// <param name="param">The param<see cref="object" /></param>
        private void ShowDMXOSUpgradePopUp(object param)
        {
            // When there is no root area, nothing is prepared or shown.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView != null)
            {
                var childView = PrepareDialog("FirmwareUpgradeMainViewKey");
                // Replaces whatever list the shared DomainModelView held before with this single
                // class. The list is set before the open event is published, and the event asks
                // for WithoutDeviceTypeSelection mode.
                ProjectModelView.GetInstance.DomainModelView.DeviceTypesToBeUpgraded = new List<DeviceClass>
                        { DeviceClass.GREEN_MODE_SELECT, };
                var uiCommunicationEventArgs = new UICommunicationEventArgs(
                    QuantumResiUIContext.FirmwareUpgrade,
                    QuantumResiUICommunicationType.OpeningFirmwareUpgradeDialog,
                    FirmwareUpgradeScreenMode.WithoutDeviceTypeSelection);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                // Uses the same upgradeProcessorFirmwareString title as the DPM upgrade.
                ShowViewAsModalDialog(childView, languageManager.GetString(upgradeProcessorFirmwareString));
            }
        }

        public ICommand DPMOSUpgradeCommand { get; private set; }

        /// <summary>
        /// The ShowDPMOSUpgradePopup method.
        /// </summary>
        /// <param name="param">The param<see cref="object" /></param>
        private void ShowDPMOSUpgradePopup(object param)
        {
            // Same flow as the DMX upgrade: nothing happens without a root area.
            if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView != null)
            {
                var childView = PrepareDialog("FirmwareUpgradeMainViewKey");
                // A fixed list of DPM, task remote, tabletop and wall-mount device classes
                // replaces any earlier list before the event is published.
                ProjectModelView.GetInstance.DomainModelView.DeviceTypesToBeUpgraded = new List<DeviceClass>
                {
                    DeviceClass.QSDPM_Gen_3_TASK_REMOTE,
                    DeviceClass.SHADE_8_BUTTON_TASK_REMOTE,
                    DeviceClass.QSDPM_5_BUTTON_TABLETOP_REMOTE_WHITE,
                    DeviceClass.QSDPM_5_BUTTON_TABLETOP_REMOTE_BLACK,
                    DeviceClass.SHADE_8_BUTTON_TABLETOP_TASK_WHITE,
                    DeviceClass.SHADE_LINEAR_BUTTON_TABLETOP_TASK_WHITE,
                    DeviceClass.QS_DPM_5_BUTTON_LIGHTING_WALL_MOUNT_REMOTE,
                    DeviceClass.GRAFIK_EYE_4CHANNEL_MODULE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_SHADE_TABLETOP_WHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_SHADE_TABLETOP_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_LIGHTING_TABLETOP_WHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_LIGHTING_TABLETOP_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_SHADE_TABLETOP_WHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_SHADE_TABLETOP_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_LIGHTING_TABLETOP_WHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_LIGHTING_TABLETOP_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_COMPLEX_SHADE_TABLETOP_WHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_COMPLEX_SHADE_TABLETOP_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_COMPLEX_LIGHTING_TABLETOP_WHITE,
                    DeviceClass.PHANTOM_DPM_8_BUTTON_COMPLEX_LIGHTING_TABLETOP_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_SHADE_WALLMOUNT_WHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_SHADE_WALLMOUNT_ALMOND,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_SHADE_WALLMOUNT_GRAPHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_LIGHTING_WALLMOUNT_WHITE,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_LIGHTING_WALLMOUNT_ALMOND,
                    DeviceClass.PHANTOM_DPM_5_BUTTON_LIGHTING_WALLMOUNT_GRAPHITE
                };
                // The screen mode is WithoutDeviceTypeSelection, as in the DMX path, so this
                // upgrade runs with the preset list above.
                var uiCommunicationEventArgs = new UICommunicationEventArgs(
                    QuantumResiUIContext.FirmwareUpgrade,
                    QuantumResiUICommunicationType.OpeningFirmwareUpgradeDialog,
                    FirmwareUpgradeScreenMode.WithoutDeviceTypeSelection);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                ShowViewAsModalDialog(childView, languageManager.GetString(upgradeProcessorFirmwareString));
            }
        }

        private bool NeedUpgradedInstuctionForDPM()
        {
            // All eight enclosure types are searched, each with a full tree walk, before the
            // result is combined; none of them is the DMX type, so each match must be an activated
            // device.
            var dpmRa3ModelView =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.RadioRa3FiveButtonLightingDisplay);
            var dpmHWQSModelView =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.HWQSFiveButtonLightingDisplay);
            var dpmHWQSModelView8ButtonComplex =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.hwqs8buttoncomplexlightingdisplay);
            var dpmHWQSModelView5ButtonComplex =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.hwqs5buttoncomplexlightingdisplay);
            var dpmHWQSModelView5ButtonComplexShade =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.hwqs5buttoncomplexshadedisplay);
            var dpmHWQSModelViewShade =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.HWQSFiveButtonShadeDisplay);
            var dpmRa3View =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.RadioRa3WallmountKeypad);
            var dpmPhantomModelView =
                DoesThisEnclosureDeviceTypeNeedUpgrade(EnclosureDeviceType.RadioRa35BtnLighting);
            // True when any one lookup found a device. Example: a project whose only match is an
            // activated RadioRa3WallmountKeypad device still enables the DPM option.
            return dpmRa3ModelView != null || dpmHWQSModelView != null || dpmHWQSModelView8ButtonComplex != null ||
                   dpmHWQSModelView5ButtonComplex != null ||
                   dpmHWQSModelView5ButtonComplexShade != null || dpmHWQSModelViewShade != null
                   || dpmRa3View != null || dpmPhantomModelView != null;
        }

        private bool CanShowDPMUpgradeOption(object commandargs)
        {
            return ProjectExists &&
                   NeedUpgradedInstuctionForDPM() && !IsProjectLoading;
        }

        public ICommand SetShadeLimitsCommand { get; private set; }

        private bool CanSetShadeLimits(object parameter)
        {
            // Shade limits and speed alignment share one rule, so both menu items always turn on
            // and off together.
            return CanSetShadeLimitsOrSpeedAlignment();
        }

        private bool CanSetShadeLimitsOrSpeedAlignment()
        {
            // Needs a project, the remote limit or IHA setting enabled, and at least one activated
            // processor. After that, an area check follows.
            var returnValue = ProjectExists && IsRemoteLimitOrIHASettingEnabled &&
                              ProjectModelView.GetInstance.IsAnyProcessorActivated;
            if (returnValue)
            {
                // Scans RootAreaModelView.ChildLeafAreaModelViewList rather than GetAllLeafAreas.
                // Example: counts of 0, 0 and 2 return true at the third area.
                foreach (AreaModelView landModelView in RootAreaModelView.ChildLeafAreaModelViewList)
                {
                    if (landModelView.DescendantActivatedShadeCount >= 1)
                    {
                        return true;
                    }
                }

                // Reached only when the preconditions held but no listed area has any activated
                // shade, so the command stays disabled.
                returnValue = false;
            }

            return returnValue;
        }

        private void SetShadeLimits(object parameter)
        {
            // The handle from PrepareDialog is not kept and no modal show follows here; only the
            // event is published afterwards.
            PrepareDialog("RemoteLimitsDialogView");
            var uiCommunicationEventArgs =
                new UICommunicationEventArgs(UICommunicationType.OpenRemoteLimitSetDialog);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        public ICommand SetShadeSpeedAlignmentCommand { get; private set; }

        private bool CanSetShadeSpeedAlignment(object parameter)
        {
            return CanSetShadeLimitsOrSpeedAlignment();
        }

        private void SetShadeSpeedAlignment(object parameter)
        {
            // Same pattern as SetShadeLimits, with a different view key and the QuantumResi
            // communication type.
            PrepareDialog("RemoteIHADialogView");
            var uiCommunicationEventArgs =
                new UICommunicationEventArgs(QuantumResiUICommunicationType.OpenRemoteIHADialog);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        public ICommand CutCommand { get; private set; }

        private bool CanExecuteCut(object parameter)
        {
            // selectedEditOptions holds the edit actions the current selection allows. HasFlag
            // requires every bit of EditOption.Cut, and cutting is also off while a project loads.
            if (ProjectExists && selectedEditOptions.HasFlag(EditOption.Cut) && !IsProjectLoading)
            {
                return true;
            }

            return false;
        }

        private void Cut(object parameter)
        {
            // The event is tagged with currentlySelectedUIContext, and the command parameter is
            // passed through unchanged as its data.
            var uiCommunicationEventArgs =
                new UICommunicationEventArgs(currentlySelectedUIContext, QuantumResiUICommunicationType.CutObject,
                                             parameter);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        public ICommand CopyCommand { get; private set; }

        private bool CanExecuteCopy(object parameter)
        {
            // Same gating as cut, using the Copy flag.
            if (ProjectExists && selectedEditOptions.HasFlag(EditOption.Copy) && !IsProjectLoading)
            {
                return true;
            }

            return false;
        }

        private void Copy(object parameter)
        {
            UICommunicationEventArgs uiCommunicationEventArgs =
                new UICommunicationEventArgs(currentlySelectedUIContext, QuantumResiUICommunicationType.CopyObject,
                                             parameter);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        public ICommand PasteCommand { get; private set; }

        private bool CanExecutePaste(object parameter)
        {
            // Paste needs a clipboard object captured in the same UI context that is selected now,
            // plus the Paste flag. Unlike cut and copy, it does not test ProjectExists or
            // IsProjectLoading.
            if (null != Singleton<Clipboard>.Instance.CurrentClipboardObject &&
                Singleton<Clipboard>.Instance.CurrentUIContext == currentlySelectedUIContext &&
                selectedEditOptions.HasFlag(EditOption.Paste))
            {
                return true;
            }

            return false;
        }

        private void Paste(object parameter)
        {
            // Like cut and copy, the paste event goes to the current context, and the command
            // parameter is its data.
            UICommunicationEventArgs uiCommunicationEventArgs =
                new UICommunicationEventArgs(currentlySelectedUIContext, QuantumResiUICommunicationType.PasteObject,
                                             parameter);
            EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
        }

        public ICommand ShowPasteSpecialPopupCommand { get; private set; }

        private bool CanExecuteShowPasteSpecialPopup(object parameter)
        {
            // Also requires that the clipboard object is not marked cut for the current context.
            // IsCut is indexed by UI context. The cast means the clipboard object must be a
            // ModelViewBase, and it is evaluated only after the earlier conditions pass.
            if (null != Singleton<Clipboard>.Instance.CurrentClipboardObject &&
                Singleton<Clipboard>.Instance.CurrentUIContext == currentlySelectedUIContext &&
                selectedEditOptions.HasFlag(EditOption.PasteSpecial) &&
                !((ModelViewBase)Singleton<Clipboard>.Instance.CurrentClipboardObject).IsCut[currentlySelectedUIContext])
            {
                return true;
            }

            return false;
        }
    }
}
