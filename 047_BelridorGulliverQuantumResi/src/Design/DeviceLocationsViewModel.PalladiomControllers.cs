/*
 * Manages zone assignment on control stations and the third-party controllers linked to a
 * Palladiom thermostat's Modbus link. Commands pass these handlers a zone control, a placeholder
 * or a link node. Each handler works from SelectedCSDModelView and its ModbusLinkNode, changes
 * assignments through the model views or ApplicationViewModel, then fires filter-changed and
 * unassignment events and re-raises CanExecuteChanged so bound commands refresh. Cut and paste
 * share the singleton Clipboard, which only accepts pastes when its UIContext is this view's own.
 * Business-rule failures arrive as PreValidationException, and the shared ClipboardContext list of
 * handled exceptions is emptied around each assignment so only that attempt's warnings are
 * reported.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Linq;
    using System.Text;
    using Belridor.Gulliver.CommonWpfControls;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Microsoft.Extensions.Logging;

    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Resolved from BelridorLogging on every access rather than stored in the instance.
        /// </summary>
        private static ILogger<DeviceLocationsViewModel> Log => BelridorLogging<DeviceLocationsViewModel>.Log;

        private bool isExpanded = true;

        private bool isForDeviceLocations = true;

        /// <summary>
        /// The localized configuration name shown in the replace-controller confirmation when a
        /// controller is newly assigned or pasted onto an empty link.
        /// </summary>
        private readonly string CompanionConfiguration = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.HVACCompanionConfiguration);

        /// <summary>
        /// The configuration name used instead of CompanionConfiguration when a paste replaces a
        /// controller that already occupies the destination link.
        /// </summary>
        private readonly string MasterConfiguration = languageManager.GetString(Infrastructure.I18N.I18NStringKey.HVACMasterConfiguration);

        /// <summary>
        /// False when the global preference is missing, otherwise its stored value, which is
        /// unboxed and so must hold a bool.
        /// </summary>
        private bool deviceColumnNameVisiblityStatus = PreferenceManagerModelView.GetInstance.GetGlobalPreference(Infrastructure.Utilities.PreferenceInfoType.TreeViewDeviceColumnsNamevisibility) != null && (bool)PreferenceManagerModelView.GetInstance.GetGlobalPreference(Infrastructure.Utilities.PreferenceInfoType.TreeViewDeviceColumnsNamevisibility).PreferenceValue;

        /// <summary>
        /// Returns true only when the user picks OK in the warning dialog; any other dialog result
        /// gives false.
        /// </summary>
        private bool ConfirmationForClearCustomProgramming()
        {
            bool result = false;

            CustomDialogResults customDialogResults = this.MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.ClearingCustomProgrammingConfirmationMessage), CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey.ConfirmSelectionPromptHeader));
            if (customDialogResults == CustomDialogResults.OK)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The parameter is either a zone control or a placeholder wrapping one; any other type
        /// fails on the placeholder cast below.
        /// </summary>
        private void UnAssignHvacLoad(object parameter)
        {

            ZoneControlUIModelView zoneControlUIModelView = parameter as ZoneControlUIModelView;
            if (zoneControlUIModelView == null)
            {
                zoneControlUIModelView = (parameter as ZoneControlUIPlaceHolder).ZoneControlUIModelView;
            }

            var assignedHVACZone = zoneControlUIModelView.AssignedZone as HVACZoneModelView;
            // Nothing happens when the control has no zone or its zone is not an HVAC zone.
            if (assignedHVACZone != null)
            {
                // While the assignment popup is open, every zone control sharing this zone reports
                // an unassignment and the filter is refreshed before the zone is removed.
                if (!this.IsAssignmentViewPopupClosed)
                {
                    assignedHVACZone.AssociatedZoneControlUIModelViewCollection.ToList().
                                       ForEach(zoneControlUI => FireSuccessfulUnassignmentEvent(zoneControlUI.AssignedZone));
                    this.FireFilterChangedEvent(zoneControlUIModelView, QuantumResiUIContext.DefineControls);
                }
                zoneControlUIModelView.UnassignZone();
                if (!this.IsAssignmentViewPopupClosed)
                {
                    // After unassigning, the popup filter gets whether the control still has a
                    // zone, then the control itself, so its lists show the new state.
                    this.FireFilterChangedEvent(zoneControlUIModelView.AssignedZone != null, QuantumResiUIContext.DefineControls);
                    this.FireFilterChangedEvent(zoneControlUIModelView, QuantumResiUIContext.DefineControls);
                }
                // Raised whether or not the popup is open, so other views always learn the zone
                // was released.
                FireSuccessfulUnassignmentEvent(assignedHVACZone);
            }
        }
        /// <summary>
        /// Always false when zones are auto-assigned; otherwise true only for a zone control on a
        /// ControlStationDeviceModelView that currently has a zone.
        /// </summary>
        private bool CanUnAssignHvacLoad(object parameter)
        {
            bool canExecute = false;
            if (!IsHVACZoneAutoAssignmentSupported)
            {
                ZoneControlUIModelView zoneControlUIModelView = parameter as ZoneControlUIModelView;
                if (zoneControlUIModelView == null)
                {
                    zoneControlUIModelView = (parameter as ZoneControlUIPlaceHolder)?.ZoneControlUIModelView;
                }

                // The null-conditional lets a placeholder without a zone control yield false
                // instead of throwing.
                var CSD = zoneControlUIModelView?.DeviceModelView as ControlStationDeviceModelView;
                if (zoneControlUIModelView != null && CSD != null && zoneControlUIModelView.AssignedZone != null)
                {
                    canExecute = true;
                }
            }
            return canExecute;
        }
        /// <summary>
        /// Returns true when the controller was assigned, even if warnings were shown afterwards;
        /// returns false on a rule failure or when no Palladiom thermostat is selected.
        /// </summary>
        private bool AssignControllersOnPalladiomThermostat(DeviceModelViewBase thirdPartyDevice)
        {

            bool result = false;
            // If SelectedCSDModelView is null, the null-conditional gives a null bool, negating it
            // stays null, and ?? turns it into true, so the method returns false.
            if (!SelectedCSDModelView?.DeviceClassType.IsDeviceClassForPalladiomThermostat() ?? true)
            {
                return result;
            }
            // Emptied first so only exceptions handled during this assignment are reported below.
            ClipboardContext.Instance.HandledPreValidationExceptions.Clear();
            try
            {
                this.AssignControllerOnThermostatLink(thirdPartyDevice, this.CompanionConfiguration);
                this.RaiseCanExecuteCommandsForPalladiomThermostatController();
                this.RefreshSuccessfulAssignment(thirdPartyDevice);
                result = true;

                // Assignment can succeed while rules still record handled warnings. Link-related
                // codes share one message and the zone-count code adds another, separated by a
                // blank line when both occur.
                var secondConfigPreValidationException = ClipboardContext.Instance.HandledPreValidationExceptions.FirstOrDefault(p => p.BusinessRulesErrorCodeEnum == Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.PalladiomHVACBothControllerLinksAssigned
                                                                                                                                    || p.BusinessRulesErrorCodeEnum == Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.MaxThirdPartyDeviceOnLink
                                                                                                                                    || p.BusinessRulesErrorCodeEnum == Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.LinkProtocolMismatch);
                var alreadyExistingHVACZonePreValidationException = ClipboardContext.Instance.HandledPreValidationExceptions.FirstOrDefault(p => p.BusinessRulesErrorCodeEnum == Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.ZoneTypeCountExceededOnControlStation);
                var messages = new StringBuilder();
                if (secondConfigPreValidationException != null)
                {
                    messages.AppendLine(secondConfigPreValidationException.Message);
                }

                if (alreadyExistingHVACZonePreValidationException != null)
                {
                    if (messages.Length > 0)
                    {
                        messages.AppendLine();
                    }
                    messages.AppendLine(alreadyExistingHVACZonePreValidationException.Message);
                }

                if (messages.Length > 0)
                {
                    this.MessageDialogService.ShowInformation(messages.ToString());
                }
            }
            catch (PreValidationException pve)
            {
                // ValidLinkAssignments is swallowed without a dialog; any other rule failure is
                // shown as an error and the result stays false.
                if (pve.BusinessRulesErrorCodeEnum != Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.ValidLinkAssignments)
                {
                    MessageDialogService.ShowError(pve.Message);
                }
            }
            // Emptied again so the shared list starts empty for the next operation.
            ClipboardContext.Instance.HandledPreValidationExceptions.Clear();
            return result;
        }

        /// <summary>
        /// Tries to put the device on the selected thermostat's Modbus link. If both controller
        /// links are already taken, it asks whether to replace the zone held in the affected slot
        /// and retries once. Every other outcome rethrows the original exception to the caller.
        /// </summary>
        private void AssignControllerOnThermostatLink(DeviceModelViewBase thirdPartyDevice, string currentConfiguration)
        {

            try
            {
                thirdPartyDevice.AssignDeviceToLink(SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo, true);
            }
            catch (PreValidationException pve1)
            {
                if (pve1.BusinessRulesErrorCodeEnum == Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.PalladiomHVACBothControllerLinksAssigned)
                {

                    HVACZoneModelView assignedHVACZone = null;
                    // With a split zone, the link placeholder selected in the Design context
                    // decides the slot. A SplitZoneCool placeholder targets the cool-only zone
                    // control; any other placeholder targets the other zone control.
                    if (SelectedCSDModelView.IsConfiguredForSplitZone)
                    {
                        var palladiomModbusAccessor = (SelectedCSDModelView.ParentModelView as ControlStationModelView).SelectedAccessor as PalladiomModbusAccessor;
                        var linkAssignementPlaceholder = palladiomModbusAccessor.LinkAssignments.FirstOrDefault(la => la.IsSelected[UIContext.Design]);
                        if (linkAssignementPlaceholder.ZoneConfigurationType == ZoneConfigurationTypes.SplitZoneCool)
                        {
                            assignedHVACZone = SelectedCSDModelView.ZoneControlUIModelViewCollection.FirstOrDefault(zcui => zcui.IsConfiguredOnlyForCoolZone).AssignedZone as HVACZoneModelView;
                        }
                        else
                        {
                            assignedHVACZone = SelectedCSDModelView.ZoneControlUIModelViewCollection.FirstOrDefault(zcui => !zcui.IsConfiguredOnlyForCoolZone).AssignedZone as HVACZoneModelView;
                        }
                    }
                    else
                    {
                        // Without a split zone, only the first zone control's zone can be
                        // displaced.
                        assignedHVACZone = SelectedCSDModelView.ZoneControlUIModelViewCollection.First().AssignedZone as HVACZoneModelView;
                    }
                    // The prompt names the configuration, the zone being displaced and the
                    // device's first assigned zone, so the device must have at least one. With no
                    // zone to displace, no prompt is shown and the exception is rethrown.
                    if (assignedHVACZone != null && this.MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.ChangeModbusHVACConfig, currentConfiguration, assignedHVACZone.Name
                                                                                        , thirdPartyDevice.AssignedZones[0].Name), CustomDialogIcons.Warning, null) == CustomDialogResults.OK)
                    {
                        if (SelectedCSDModelView.IsConfiguredForSplitZone)
                        {
                            // The zone control is found by the zone chosen above, so the split
                            // slot that was asked about is the one cleared.
                            SelectedCSDModelView.ZoneControlUIModelViewCollection.First(zcui => zcui.AssignedZone == assignedHVACZone).UnassignZone();
                        }
                        else
                        {

                            SelectedCSDModelView.ZoneControlUIModelViewCollection.First().UnassignZone();
                        }

                        // A second rule failure from this retry is not caught here and reaches the
                        // caller.
                        thirdPartyDevice.AssignDeviceToLink(SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo, true);
                    }
                    else
                    {
                        throw;
                    }
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Only records the placeholder and this UIContext on the clipboard; nothing is unassigned
        /// until a paste moves the controller.
        /// </summary>
        private void CutPalladiomController(object parameter)
        {
            var linkAssignementPlaceholder = parameter as LinkAssignmentPlaceholder;
            if (linkAssignementPlaceholder != null)
            {
                Singleton<Clipboard>.Instance.SetData(linkAssignementPlaceholder, this.UIContext);
            }
        }

        /// <summary>
        /// True only when zones are not auto-assigned and the placeholder actually holds a link.
        /// </summary>
        private bool CanUnAssignPalladiomController(object parameter)
        {
            bool canExecute = false;
            if (!IsHVACZoneAutoAssignmentSupported)
            {
                canExecute = parameter is LinkAssignmentPlaceholder && (parameter as LinkAssignmentPlaceholder).AssignedLink != null;
            }
            return canExecute;
        }

        /// <summary>
        /// Removes the controller on the placeholder's link. Any exception is shown as an error,
        /// and the unassignment event and command refresh are then skipped.
        /// </summary>
        private void UnAssignPalladiomController(object parameter)
        {
            var linkAssignementPlaceholder = parameter as LinkAssignmentPlaceholder;

            if (linkAssignementPlaceholder != null && linkAssignementPlaceholder.AssignedLink != null)
            {
                var deviceModelView = linkAssignementPlaceholder.AssignedLink.DeviceModelView as DeviceModelViewBase;

                if (deviceModelView != null)
                {
                    try
                    {
                        ApplicationViewModel.UnAssignObject(deviceModelView);
                        this.FireSuccessfulUnassignmentEvent(deviceModelView);
                        this.RaiseCanExecuteCommandsForPalladiomThermostatController();
                    }
                    catch (System.Exception ex)
                    {

                        this.MessageDialogService.ShowError(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the selected device is a control station using a PalladiomModbusAccessor;
        /// otherwise the call does nothing.
        /// </summary>
        private void UpdateSelectedLinkNode(object parameter)
        {
            var parentModelView = selectedDeviceModelView as ControlStationModelView;
            if (parentModelView != null && parentModelView.SelectedAccessor is PalladiomModbusAccessor)
            {
                LinkNodeModelView linkNodeModelView = null;

                if (parameter is LinkNodeModelView)
                {
                    linkNodeModelView = parameter as LinkNodeModelView;
                }
                else if (parameter is LinkAssignmentPlaceholder)
                {
                    linkNodeModelView = (parameter as LinkAssignmentPlaceholder).AssignedLink;
                    // For an HWQS Palladiom thermostat, the popup filter first gets the
                    // thermostat's own link.
                    if (SelectedCSDModelView.IsHWQSPalladiomThermostat)
                    {
                        this.FireFilterChangedEvent(SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo, QuantumResiUIContext.DefineControls);
                    }
                }

                // The boolean filter reports whether a link is selected; a placeholder with no
                // assigned link gives false.
                if (linkNodeModelView != null)
                {
                    this.FireFilterChangedEvent(true, QuantumResiUIContext.DefineControls);
                }
                else
                {
                    this.FireFilterChangedEvent(false, QuantumResiUIContext.DefineControls);
                }

                this.RaiseEventToUpdateTargetAssignmentType(AssignmentTypeEnum.PalladiomController);
                this.RaiseCanExecuteCommandsForPalladiomThermostatController();
            }
        }

        /// <summary>
        /// The casts require all three commands to be DelegateCommand&lt;object&gt; instances.
        /// </summary>
        private void RaiseCanExecuteCommandsForPalladiomThermostatController()
        {
            ((DelegateCommand<object>)this.UnAssignPalladiomControllerCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.CutPalladiomControllerCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.PastePalladiomControllerCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The parameter must be a LinkAssignmentPlaceholder. Pasting requires a placeholder cut in
        /// this UIContext and no auto-assignment. The zone configuration types must match, so a
        /// cool-slot controller only goes to a cool slot. The copied link must still exist, be
        /// assigned and hold a pasteable third-party device. The selected station's link must
        /// differ from the copied link's current one, so a controller cannot be pasted back onto
        /// the thermostat it already sits on.
        /// </summary>
        private bool CanPastePalladiomController(object parameter)
        {
            if (ReferenceEquals(Singleton<Clipboard>.Instance.CurrentUIContext, this.UIContext)
                && !IsHVACZoneAutoAssignmentSupported && Singleton<Clipboard>.Instance.CurrentClipboardObject is LinkAssignmentPlaceholder)
            {
                var copiedLinkNode = (Singleton<Clipboard>.Instance.CurrentClipboardObject as LinkAssignmentPlaceholder).AssignedLink;
                var destinationLinkNode = parameter as LinkAssignmentPlaceholder;
                if (destinationLinkNode != null && (Singleton<Clipboard>.Instance.CurrentClipboardObject as LinkAssignmentPlaceholder).ZoneConfigurationType == destinationLinkNode.ZoneConfigurationType
                    && copiedLinkNode != null && !copiedLinkNode.IsDeleted
                    && copiedLinkNode.LinkAssignedTo != null
                    && copiedLinkNode.DeviceModelView is ThirdPartyDeviceModelView
                    && SelectedCSDModelView != null && (copiedLinkNode.DeviceModelView as ThirdPartyDeviceModelView).CanBePastedOnThermostatHVACControllerLink(SelectedCSDModelView)
                    && SelectedCSDModelView.ModbusLinkNode != null && SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo != copiedLinkNode.LinkAssignedTo)
                {
                    return true;
                }
            }
            return false;
        }

        private void PastePalladiomController(object parameter)
        {

            // The outer finally resets PasteCommandInProgress on every exit, including the early
            // returns.
            try
            {

                if (!SelectedCSDModelView?.DeviceClassType.IsDeviceClassForPalladiomThermostat() ?? true)
                {
                    return;
                }

                var copiedLinkNode = (Singleton<Clipboard>.Instance.CurrentClipboardObject as LinkAssignmentPlaceholder).AssignedLink;
                var copiedThermostat = copiedLinkNode.DeviceModelView as DeviceModelViewBase;

                if (copiedLinkNode == null)
                {
                    return;
                }

                ProjectModelView.PasteCommandInProgress = true;

                // The popup is closed before the confirmation dialog appears.
                this.ClosePopupView("AssignmentView");
                var destinationLinkNode = (parameter as LinkAssignmentPlaceholder).AssignedLink;
                // Returning on No leaves the clipboard content in place, since this return
                // comes before the inner try.
                if (destinationLinkNode != null) //replace existing
                {
                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PasteRPHInHVACConfiguration), CustomDialogIcons.Warning, null, true) == CustomDialogResults.No)
                    {
                        return;
                    }
                }

                // Remembered so a failed paste can put the controller back where it was.
                var oldLinkOfCopiedNode = copiedLinkNode.LinkAssignedTo;

                try
                {

                    // An empty destination uses the companion name; replacing an existing
                    // controller switches to the master name.
                    var currentConfiguration = CompanionConfiguration;
                    if (destinationLinkNode != null)
                    {
                        // The destination controller is removed first to free the slot, then the
                        // copied controller is detached from its old link before being assigned
                        // here.
                        ApplicationViewModel.UnAssignObject(destinationLinkNode.DeviceModelView as DeviceModelViewBase);
                        currentConfiguration = MasterConfiguration;
                    }
                    ApplicationViewModel.UnAssignObject(copiedThermostat);
                    AssignControllerOnThermostatLink(copiedThermostat, currentConfiguration);
                    RaiseCanExecuteCommandsForPalladiomThermostatController();
                }

                catch (PreValidationException pve)
                {
                    // Rollback: a controller left on this thermostat's link is removed, and one
                    // that ended on some other link goes back to its old link. A replaced
                    // destination controller is then reassigned to the thermostat.
                    if (copiedLinkNode.LinkAssignedTo == SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo)
                    {
                        ApplicationViewModel.UnAssignObject(copiedThermostat);
                    }
                    else if (copiedLinkNode.LinkAssignedTo != oldLinkOfCopiedNode)
                    {
                        copiedThermostat.AssignDeviceToLink(oldLinkOfCopiedNode, true);
                    }

                    if (destinationLinkNode != null)
                    {
                        (destinationLinkNode.DeviceModelView as DeviceModelViewBase).AssignDeviceToLink(SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo, true);
                    }

                    if (pve.BusinessRulesErrorCodeEnum != Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.ValidLinkAssignments)
                    {
                        MessageDialogService.ShowError(pve.Message);
                    }
                }
                finally
                {
                    // The clipboard is emptied after any paste attempt that got past the
                    // confirmation, whether it succeeded or not.
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }

        /// <summary>
        /// The parameter must be a DeviceGroupModelViewBase, or the cast throws. The list is built
        /// before the view is flagged open, so the view opens with its content.
        /// </summary>
        private void ShowThermostatConfigurationView(object parameter)
        {
            this.SelectedDeviceGroupModelView = (DeviceGroupModelViewBase)parameter;
            this.BuildItemSource();
            this.IsThermostatConfigurationViewOpen = true;
        }

        private void CloseThermostatConfigurationView(object parameter)
        {
            this.IsThermostatConfigurationViewOpen = false;
        }

        /// <summary>
        /// Filled only for a control station with a single HWQS Palladiom thermostat, using the
        /// zones its zone controls hold. Zone controls without a zone are skipped, and any other
        /// group leaves the list empty.
        /// </summary>
        private void BuildItemSource()
        {
            this.ItemSource.Clear();
            if (this.SelectedDeviceGroupModelView is ControlStationModelView)
            {
                var controlStationModelView = this.SelectedDeviceGroupModelView as ControlStationModelView;
                if (controlStationModelView.DeviceGroupHasOneDevice && controlStationModelView.DeviceModelViewCollection[0].IsHWQSPalladiomThermostat)
                {
                    foreach (var zoneControlUIModelView in controlStationModelView.DeviceModelViewCollection[0].ZoneControlUIModelViewCollection)
                    {
                        if (zoneControlUIModelView.AssignedZone != null)
                        {
                            this.ItemSource.Add(zoneControlUIModelView.AssignedZone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts data whose runtime type is exactly this class, so subclasses are rejected, or
        /// any ControlStationModelView.
        /// </summary>
        private bool CanAcceptDraggedData(DragDropEventArgs args)
        {
            return args.DragDropData.Data.GetType() == this.GetType()
                || args.DragDropData.Data is ControlStationModelView;
        }

        /// <summary>
        /// Reference equality: an event whose context is equal in value but is a different object
        /// is ignored.
        /// </summary>
        private bool IsEventForOwnUIContext1(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        private bool IsEventForOwnUIContext2(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        private bool IsEventForOwnUIContext3(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        private bool IsEventForOwnUIContext4(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        private bool IsEventForOwnUIContext5(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        private bool IsEventForOwnUIContext6(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        private bool IsEventForOwnUIContext7(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }

        /// <summary>
        /// Same filter as the seven above; each passes only events raised with this exact context
        /// object.
        /// </summary>
        private bool IsEventForOwnUIContext8(UICommunicationEventArgs args)
        {
            return ReferenceEquals(args.UIContext, this.UIContext);
        }
    }
}
