/*
 * Handles slot-level editing of a modular panel. It adds or replaces a module picked from the
 * available-components popup, deletes, cuts and pastes modules through the shared clipboard
 * singleton, and assigns a pending shade zone to a power-supply output. Every slot command looks
 * up the device through GetEnclosureDeviceAtPosition on the selected enclosure. A processor that
 * must be deactivated first is refused with an error before any confirmation is shown. After adds,
 * replaces and deletes, a filter-changed event is fired whose flag depends on whether the panel
 * still holds channel switch-leg or seeTouch modules. The Is...Available queries return null when
 * the action does not apply to the slot, and true or false otherwise.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Runs when a model is chosen from the components popup. It places the model at
        /// ModularPanelClickPosition, closes the popup whether or not anything was added, and only
        /// on success moves the selection to the new module.
        /// </summary>
        private void OnModelInfoSelected(UIEventArgs uiEventArgs)
        {
            ModelInfo selectedDevice = (ModelInfo)((UIEventArgs<object>)uiEventArgs).Data;

            // If either guard returns false, the method returns before
            // IsAvailableComponentsPopupOpen is cleared, so the popup stays open and nothing is
            // added.
            if (!ShouldRelayRPMAddedOnBreakerPanel(selectedDevice) || !ShouldZeroToTenMultiFeedAddedOnBreakerPanel(selectedDevice))
            {
                return;
            }

            bool isDeviceAdded = AddOrReplaceDeviceInModularPanel(selectedDevice, ModularPanelClickPosition);
            IsAvailableComponentsPopupOpen = false;
            if (isDeviceAdded)
            {
                // A divider entry can share the clicked position with the module's own assignment.
                // It is excluded so that the selection lands on the module row.
                EnclosureAssignment enclosureAssignment =
                    SelectedEnclosureModelView.EnclosureAssignmentCollection.FirstOrDefault(
                        t => t.DevicePosition == ModularPanelClickPosition &&
                             t.IsDivider == false);
                if (enclosureAssignment != null)
                {
                    SelectedEnclosureAssignment = enclosureAssignment;
                }

                // For a mounting-rail model, the selection goes to the first switch-leg controller
                // of the panel's channel switch-leg container instead of an assignment row.
                if (selectedDevice.EnclosureInfo != null && selectedDevice.EnclosureInfo.EnclosureType == EnclosureType.LCB_Mounting_Rail)
                {
                    EnclosureDeviceModelView channelSwitchLegContainer = SelectedEnclosureModelView.DeviceModelViewCollection
                        .Where(p => p.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ChanSwitchLegCont).FirstOrDefault() as EnclosureDeviceModelView;
                    selectedChannelSwitchLegControllerModelView = channelSwitchLegContainer.SwitchLegControllerModelViewCollection[0] as ChannelSwitchLegControllerModelView;
                }
                else if (SelectedEnclosureAssignment != null)
                {
                    SetSelectedRow(SelectedEnclosureAssignment.Assignment);
                }

                // In a PNL kit, adding any module that is not a non-wire-landing board hands off
                // to HandleNonWireLandingBoardCase, which may remove the wire-landing board.
                if (SelectedEnclosureModelView.ModelAppearance is ModelAppearanceType.PNLKits &&
                    selectedDevice.FamilyCategoryInfoList[0].FamilyCategoryType !=
                    FamilyCategoryType.NonWireLandingBoard)
                {
                    HandleNonWireLandingBoardCase();
                }
            }
        }

        /// <summary>
        /// Deletes the panel's wire-landing board only when the clicked slot is the first slot that
        /// accepts a wire-landing board. A click at any other position leaves the board in place.
        /// </summary>
        private void HandleNonWireLandingBoardCase()
        {
            if (ModularPanelClickPosition == GetFirstSlotNumberWireLandingBoardOfPNL8(SelectedEnclosureModelView.ModelInfo))
            {
                DeviceModelViewBase wireLandingBoardDevice =
                    SelectedEnclosureModelView.DeviceModelViewCollection.FirstOrDefault(
                        device =>
                            device.ModelInfo.FamilyCategoryInfoList[0].FamilyType ==
                            FamilyType.WireLandingBoard);
                // When the panel holds no wire-landing board device, FirstOrDefault yields null
                // and nothing is deleted.
                wireLandingBoardDevice?.Delete();
            }
        }

        /// <summary>
        /// Walks the enclosure's position infos in order and returns the number of the first
        /// position that accepts more than one model, at least one of them a wire-landing board.
        /// First throws InvalidOperationException if no position qualifies.
        /// </summary>
        private static int GetFirstSlotNumberWireLandingBoardOfPNL8(ModelInfo pnl8ModelInfo)
        {
            int firstSlotNumberOfWLB = pnl8ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.First(
                devicePosition => devicePosition.ModelInfos.Count > 1 && devicePosition.ModelInfos.FirstOrDefault(
                    modelinfo => modelinfo.FamilyCategoryInfoList[0].FamilyType ==
                                 FamilyType.WireLandingBoard) != null).EnclosureDevicePositionNumber;

            return firstSlotNumberOfWLB;
        }

        /// <summary>
        /// Returns true only when the new component was actually added. A non-modular enclosure
        /// returns false at once, skipping the accessor sync and the filter event. Choosing the
        /// same ModelInfo that already sits in the slot adds nothing but still runs both.
        /// </summary>
        private bool AddOrReplaceDeviceInModularPanel(ModelInfo newModelInfo, int position)
        {
            bool isDeviceAdded = false;
            ClosePopupView("AssignmentView");

            if (SelectedEnclosureModelView.IsModularPanel == false)
            {
                return isDeviceAdded;
            }

            EnclosureDeviceModelView currentDevice = GetEnclosureDeviceAtPosition(selectedEnclosureModelView, position);
            try
            {
                if (currentDevice == null)
                {
                    SelectedEnclosureModelView.AddNewComponent(newModelInfo, position);
                    // AddNewComponent leaves the new module as the enclosure's SelectedComponent,
                    // which becomes the selected device here.
                    SelectedEnclosureDeviceModelView = SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                    isDeviceAdded = true;
                }
                else if (currentDevice.ModelInfo != newModelInfo)
                {
                    bool continueReplace = true;
                    // An active processor blocks the replace with an error, and the user is never
                    // asked to confirm.
                    if (currentDevice.IsProcessor && (currentDevice as ProcessorModelView).ShouldDeactivateBeforeDeletion())
                    {
                        MessageDialogService.ShowError(
                            languageManager.GetString(I18NStringKey.QcProcessorCantDeleteWhileActive));
                        continueReplace = false;
                    }
                    else
                    {
                        var msgResult = MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.AreYouSureReplaceModule),
                                CustomDialogIcons.QuestionMark);
                        continueReplace = (msgResult == CustomDialogResults.Yes);
                    }
                    if (continueReplace)
                    {
                        try
                        {
                            // For MyRoom DIN-rail panels, the predictive add runs before the old
                            // module is deleted. A PreValidationException from it ends the replace
                            // with the current module untouched and false returned.
                            if (SelectedEnclosureModelView.ModelInfo.IsMyRoomDinRailPanel())
                            {
                                SelectedEnclosureModelView.AddNewDeviceInPredictiveMode(newModelInfo, position);
                            }
                        }
                        catch (PreValidationException ex)
                        {
                            MessageDialogService.ShowError(ex.Message);
                            return isDeviceAdded;
                        }

                        // The new module is added only after the old one is deleted, including a
                        // delete that goes through the ProcessorReplaceError confirmation in
                        // DeleteEnclosureDevice. A declined or failed delete leaves the slot as it
                        // was.
                        if (DeleteEnclosureDevice(currentDevice))
                        {
                            SelectedEnclosureModelView.AddNewComponent(newModelInfo, position);
                            isDeviceAdded = true;
                        }
                    }
                }
                // After the change, the enclosure's selected accessor is brought back to the
                // equipment tab item when it points to a different type.
                if (SelectedEnclosureModelView.SelectedAccessor != null && ((InputOutputAccessor)SelectedEnclosureModelView.SelectedAccessor).Type != SelectedEquipmentTabItem)
                {
                    SelectedEnclosureModelView.SelectedAccessor = SelectedEquipmentTabItem;
                }
            }
            catch (PreValidationException e)
            {
                // An exception from AddNewComponent leaves isDeviceAdded false. If the exception
                // comes after a successful delete, the old module stays deleted.
                MessageDialogService.ShowError(e.Message);
            }

            // The filter flag is the inverse of DoesModularPanelSupportNewZoneFunctionality, so a
            // panel with no channel switch-leg or seeTouch modules passes true.
            FireFilterChangedEvent(!DoesModularPanelSupportNewZoneFunctionality(), QuantumResiUIContext.DefineEquipment);
            return isDeviceAdded;
        }

        /// <summary>
        /// Returns true when the panel holds at least one ChanSwitchLegCont, SeeTouch or
        /// PhantomTwoBtnSeeTouch device. It returns false for a null selection or an empty panel.
        /// </summary>
        private bool DoesModularPanelSupportNewZoneFunctionality()
        {
            if (SelectedEnclosureModelView != null &&
                SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
            {
                var doesModularPanelHaveEqAndSeeTouchModules = SelectedEnclosureModelView.DeviceModelViewCollection.Where(p =>
                    p.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ChanSwitchLegCont
                    || p.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SeeTouch
                    || p.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PhantomTwoBtnSeeTouch).Count();
                if (doesModularPanelHaveEqAndSeeTouchModules > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty slot is ignored. Otherwise the call goes to the overload that takes the device
        /// itself.
        /// </summary>
        public void OpenWhereProgrammedWindow(int positionNumber)
        {
            EnclosureDeviceModelView currentDevice = GetEnclosureDeviceAtPosition(selectedEnclosureModelView, positionNumber);
            if (currentDevice != null)
            {
                OpenWhereProgrammedWindow(currentDevice);
            }
        }

        /// <summary>
        /// ESN eco devices are sent to a modal confirmation popup. All other devices get a
        /// delete/cancel prompt and are deleted here. A non-modular or null enclosure does nothing.
        /// </summary>
        public void DeleteModularPanelDevice(int positionNumber)
        {
            if (SelectedEnclosureModelView != null &&
                SelectedEnclosureModelView.IsModularPanel)
            {
                EnclosureDeviceModelView currentDevice = GetEnclosureDeviceAtPosition(selectedEnclosureModelView, positionNumber);
                if (currentDevice != null)
                {
                    if (currentDevice.EnclosureDeviceInfo
                        .EnclosureDeviceType.IsEsnEcoDevice())
                    {
                        DialogHandle deleteModuleConfirmationHandle = PrepareDialog("DeleteModuleConfirmationPopupView");
                        var modelData = new object[] { SelectedEnclosureModelView, currentDevice };
                        var uiCommunicationPopupEventArgs = new UICommunicationEventArgs(
                            QuantumResiUIContext.EquipmentLocations,
                            (UICommunicationType)QuantumResiUICommunicationType
                                .OpenDeleteModuleConfirmationPopup, modelData);
                        // This branch does not delete anything itself. The popup receives the
                        // enclosure and the device in modelData through the published event, and
                        // is then shown modally.
                        EventMessenger.PublishUICommunicationEvent(uiCommunicationPopupEventArgs);

                        ShowViewAsModalDialog(deleteModuleConfirmationHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LocationDeleteModuleConfirmation), false);
                    }
                    else
                    {
                        bool deleteModule = true;
                        if (currentDevice.IsProcessor &&
                            (currentDevice as ProcessorModelView).ShouldDeactivateBeforeDeletion())
                        {
                            MessageDialogService.ShowError(
                                languageManager.GetString(I18NStringKey.QcProcessorCantDeleteWhileActive));
                            deleteModule = false;
                        }
                        else
                        {
                            // Deletion goes ahead only when the user picks Delete. Any other
                            // result, such as cancel, keeps the module.
                            deleteModule = (MessageDialogService.ShowDeleteCancel(VisualIdManager.GetManager().GetString(I18NStringKey.LocationDeleteModule), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete);
                        }
                        if (deleteModule)
                        {
                            DeleteEnclosureDevice(currentDevice);
                        }
                    }
                    // The filter event fires even when the user declined or the delete failed, so
                    // the zone filter always reflects the panel's current contents.
                    FireFilterChangedEvent(!DoesModularPanelSupportNewZoneFunctionality(), QuantumResiUIContext.DefineEquipment);
                }
            }
        }

        /// <summary>
        /// Returns true when device.Delete completes, either at once or after the user accepts a
        /// ProcessorReplaceError prompt. Any other PreValidationException is swallowed and returns
        /// false. The clipboard is checked before the delete is attempted, so it can be cleared
        /// even if the delete fails.
        /// </summary>
        private bool DeleteEnclosureDevice(EnclosureDeviceModelView device)
        {
            bool result = false;
            ClosePopupView("AssignmentView");
            ClearClipBoardForDeletedDevice(device);
            try
            {
                device.Delete();
                result = true;
            }
            catch (PreValidationException ex)
            {
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ProcessorReplaceError)
                {
                    var result1 = MessageDialogService.ShowYesNo(ex.Message,
                        CustomDialogIcons.QuestionMark);
                    if (result1 == CustomDialogResults.Yes)
                    {
                        // Once the user agrees, the adjacent processor, if any, releases its extra
                        // Ethernet devices and the delete is retried. An exception from this retry
                        // is not caught here.
                        var eth = (device as ProcessorModelView).AdjacentProcessor;
                        eth?.UnassignExtraEthernetDevices(5);
                        device.Delete();
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clears the clipboard only when it holds an EnclosureAssignment whose switch leg belongs
        /// to the device being deleted. It then refreshes the paste command's CanExecute. A cut
        /// module on the clipboard is not affected.
        /// </summary>
        private void ClearClipBoardForDeletedDevice(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null &&
                Singleton<Clipboard>.Instance.CurrentClipboardObject is EnclosureAssignment)
            {
                EnclosureAssignment currentAssignment = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureAssignment;
                if (enclosureDeviceModelView.AssignedSwitchLegs.Contains(currentAssignment.Assignment.AssignedSwitchLeg))
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                    ((DelegateCommand<object>)PasteEnclosureAssignmentCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Cutting only records the device and this UIContext on the clipboard. The module stays in
        /// its slot until PasteModularPanelDevice moves it.
        /// </summary>
        public void CutModularPanelDevice(int positionNumber)
        {
            if (SelectedEnclosureModelView.IsModularPanel)
            {
                EnclosureDeviceModelView currentDevice = GetEnclosureDeviceAtPosition(selectedEnclosureModelView, positionNumber);
                if (currentDevice != null)
                {
                    Singleton<Clipboard>.Instance.SetData(currentDevice, this.UIContext);
                }
            }
        }

        /// <summary>
        /// Moves the clipboard module into the given slot. PasteCommandInProgress is set for the
        /// whole operation and reset in finally, even when MoveDevice throws.
        /// </summary>
        public void PasteModularPanelDevice(UInt32 positionNumber)
        {
            try
            {
                ProjectModelView.PasteCommandInProgress = true;
                if (SelectedEnclosureModelView.IsModularPanel)
                {
                    ClosePopupView("AssignmentView");

                    EnclosureDeviceModelView clipboardDevice = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureDeviceModelView;
                    if (clipboardDevice != null)
                    {

                        // In a PNL kit, pasting anything other than a wire-landing board into
                        // position 10 first deletes whatever module sits in EnclosureSlot13.
                        if (SelectedEnclosureModelView.ModelAppearance != null && SelectedEnclosureModelView.ModelAppearance is ModelAppearanceType.PNLKits &&
                            positionNumber == 10 && (EnclosureDeviceType)clipboardDevice.DeviceType != EnclosureDeviceType.WireLandingBoard)
                        {
                            EnclosureDeviceModelView enclosureDeviceModelView = GetEnclosureDeviceAtPosition(selectedEnclosureModelView, EnclosureSlot13);
                            if (enclosureDeviceModelView != null)
                            {
                                enclosureDeviceModelView.Delete();
                            }
                        }

                        // The target position is set on the device before MoveDevice reads it.
                        // Clearing the clipboard afterwards means a cut module can be pasted only
                        // once.
                        clipboardDevice.Position = positionNumber;
                        SelectedEnclosureModelView.MoveDevice(clipboardDevice);
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// True when the clipboard holds an enclosure device and the slot's position info lists a
        /// model of the same device type. For example, a cut SeeTouch module and a slot whose
        /// ModelInfos include a SeeTouch model give true. A non-device clipboard gives false.
        /// </summary>
        private bool IsCompatibleSlot(int position)
        {
            bool compatibleSlot = false;
            EnclosureDeviceModelView currentDevice = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureDeviceModelView;
            if (currentDevice != null)
            {
                compatibleSlot = SelectedEnclosureModelView.EnclosureDevicePositionInfos.SingleOrDefault(
                            positionInfo => positionInfo.EnclosureDevicePositionNumber ==
                            position).ModelInfos.Any(modelInfo => modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == currentDevice.EnclosureDeviceType);
            }
            return compatibleSlot;
        }

        /// <summary>
        /// Returns null when the slot is occupied or the clipboard does not hold an enclosure
        /// device. Otherwise it returns true or false according to slot compatibility.
        /// </summary>
        public bool? IsPasteAvailable(int position)
        {
            bool? isEnabled = null;
            if (GetEnclosureDeviceAtPosition(SelectedEnclosureModelView, position) == null && Singleton<Clipboard>.Instance.CurrentClipboardObject is EnclosureDeviceModelView)
            {
                isEnabled = IsCompatibleSlot(position);
            }
            return isEnabled;
        }

        /// <summary>
        /// Either feature flag alone is enough to show the advanced settings.
        /// </summary>
        public bool ShowAdvancedSetting => FeatureFlagType.IsLocalPowerManagementEnabled.IsFeatureFlagEnabled() || FeatureFlagType.IsShadeConfigSettingsEnabled.IsFeatureFlagEnabled();

        /// <summary>
        /// Returns true only for an occupied slot whose device is a legacy switch-leg controller or
        /// has an assignable control type, while IsWhereProgrammedCommandAllowed holds. Every other
        /// case returns null, never false.
        /// </summary>
        public bool? IsWhereProgrammedAvailable(int position)
        {
            bool? isEnabled = null;
            EnclosureDeviceModelView currentDevice = GetEnclosureDeviceAtPosition(SelectedEnclosureModelView, position);
            if (currentDevice != null)
            {
                if (currentDevice.EnclosureDeviceType == EnclosureDeviceType.LegacySwitchLegCont ||
                    currentDevice.ControlType.IsControlTypeCanBeAssignable())
                {
                    if (IsWhereProgrammedCommandAllowed)
                    {
                        isEnabled = true;
                    }
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Returns true for an occupied slot and null for an empty one.
        /// </summary>
        public bool? IsCutAvailable(int position)
        {
            bool? isEnabled = null;
            if (GetEnclosureDeviceAtPosition(SelectedEnclosureModelView, position) != null)
            {
                isEnabled = true;
            }
            return isEnabled;
        }

        /// <summary>
        /// A DIN-rail power supply can be deleted only while power supplies outnumber processors in
        /// the LV16. With 3 supplies and 2 processors it returns true, with 2 and 2 it returns
        /// false. Any other occupied slot returns true.
        /// </summary>
        public bool? IsDeleteAvailable(int position)
        {
            bool? isEnabled = null;
            EnclosureDeviceModelView currentDevice = GetEnclosureDeviceAtPosition(SelectedEnclosureModelView, position);
            if (currentDevice != null)
            {
                isEnabled = true;
                if (currentDevice.EnclosureDeviceType.IsDinRailPowerSupply())
                {
                    isEnabled = SelectedEnclosureModelView.NumberOfPowerSuppliesInLV16 > SelectedEnclosureModelView.NumberOfProcessorInLV16;
                }
            }
            return isEnabled;
        }

        /// <summary>
        /// Uses UnFilteredAssignment as the assignment type.
        /// </summary>
        private void AssignShade(PowerSupplyOutputModelView SelectedPowerSupplyOutputModelView)
        {
            AssignShade(SelectedPowerSupplyOutputModelView, AssignmentType.UnFilteredAssignment);
        }

        /// <summary>
        /// Records the chosen output, then assigns only when the pending zone has a shade load
        /// type. The target device comes from the controller of the zone's first assigned switch
        /// leg. The finally block always clears ZoneToBeAssigned and publishes AssignMoveLoadSet,
        /// even when nothing was assigned or an exception escapes.
        /// </summary>
        private void AssignShade(PowerSupplyOutputModelView SelectedPowerSupplyOutputModelView, AssignmentType assignmentType)
        {
            try
            {
                selectedPowerSupplyOutputModelView = SelectedPowerSupplyOutputModelView;
                if (zoneToBeAssigned != null && zoneToBeAssigned.LoadType.IsShadeLoadType())
                {
                    DeviceModelViewBase device = ZoneToBeAssigned.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView;
                    AssignShadeToPowerSupply(SelectedPowerSupplyOutputModelView, device, assignmentType);
                }
                RaiseCanExecuteEventForShadeCommands();
            }
            finally
            {
                ZoneToBeAssigned = null;
                var uiCommunicationEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);
                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
            }
        }
    }
}
