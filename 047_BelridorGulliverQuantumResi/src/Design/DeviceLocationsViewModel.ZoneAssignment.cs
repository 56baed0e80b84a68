/*
 * Assigns, unassigns and cuts zone assignments on the wall device slots of the view model.
 * AssignZone takes a slot placeholder and the current SelectedZone, asks before replacing a
 * different zone, and rolls back or retries when a business rule throws a PreValidationException,
 * sometimes recursing after changing the zone's emergency mode or the device model. Cut commands
 * put a slot on the shared Clipboard singleton and watch it, so the clipboard is cleared once that
 * slot's AssignedZone changes. Every AssignZone call, however it ends, publishes an
 * AssignMoveLoadSet UI communication event, and the CanExecute methods decide whether cut and
 * unassign are offered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    ///  Contains the device location view model.
    /// </summary>
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Methods
        /// <summary>
        /// Assigns the zone.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="assignmentType">Type of the assignment.</param>
        private void AssignZone(object parameter, AssignmentType assignmentType)
        {
            #region Local Variables
            // Holds the zone being assigned so the outer handler can restore SelectedZone after
            // the inner path has cleared it.
            ZoneModelView selectedZoneModelView = null;
            ZoneControlUIPlaceHolder zoneControlUIPlaceHolder = parameter as ZoneControlUIPlaceHolder;
            DeviceModelViewBase deviceModelView = null;
            // Stays at the enum's default value when the parameter is not a placeholder, so the
            // switch below then takes the default branch.
            DeviceClass deviceClass = default(DeviceClass);
            #endregion

            // Any return inside this try, including a declined prompt, still runs the finally
            // block and publishes the event.
            try
            {
                if (zoneControlUIPlaceHolder != null)
                {
                    deviceModelView = zoneControlUIPlaceHolder.DeviceModelView;
                    deviceClass = (DeviceClass)deviceModelView.LinkDeviceType;
                }
                // Nothing is assigned without both a placeholder and a selected zone, but the
                // finally block still publishes.
                if (zoneControlUIPlaceHolder != null && SelectedZone != null)
                {
                    ZoneControlUIModelView zoneControlUIModelView = zoneControlUIPlaceHolder.ZoneControlUIModelView;

                    // The prompt appears only when the slot already holds another zone; an empty
                    // slot, or one already holding SelectedZone, goes on silently.
                    if (zoneControlUIModelView != null && zoneControlUIModelView.AssignedZone != SelectedZone && zoneControlUIModelView.AssignedZone != null)
                    {
                        if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18N_0450_DEVICE_ASSIGNED_TO_ANOTHER_ZONE), CustomDialogIcons.Question, null, true) == CustomDialogResults.No)
                        {
                            return;
                        }
                    }

                    // A cut slot from a remote device is emptied first when the target can take
                    // its zone, which also clears the clipboard through cutObject_PropertyChanged.
                    ZoneControlUIModelView clipboardObject = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneControlUIModelView;
                    if (clipboardObject != null && clipboardObject.ParentControlStationDeviceType.IsRemoteDevice() && zoneControlUIPlaceHolder.ZoneControlUIModelView.CanAssignZone(clipboardObject.AssignedZone, false))
                    {
                        clipboardObject.UnassignZone(false);
                    }

                    // Thermostat and SeeTemp keypad devices only get a warning here; the
                    // assignment still goes ahead.
                    if (deviceClass.IsDeviceClassForPalladiomThermostat() || deviceClass.IsSeeTempKeypad())
                    {
                        ShowWarningIfHvacZoneNotAssignedOnProcessor(SelectedZone as HVACZoneModelView);
                    }

                    switch (deviceClass)
                    {
                        //PowPak and VCRX handles single zone assignment
                        case DeviceClass.PowPak:
                        // These device classes always use the first slot of the device, whichever
                        // placeholder was clicked, and SelectedZone stays selected afterwards.
                        case DeviceClass.VCRX:
                            deviceModelView.ZoneControlUIModelViewCollection[0].AssignZone(SelectedZone);
                            RefreshSuccessfulAssignment(SelectedZone);
                            RaiseCanExecuteZoneCommands();
                            break;

                        default:
                            // A slot that already holds SelectedZone is skipped, so nothing is
                            // reassigned, but the move to the next remote device below still runs.
                            if (zoneControlUIModelView != null && zoneControlUIModelView.AssignedZone != SelectedZone)
                            {
                                ZoneModelView zoneModelView = zoneControlUIModelView.AssignedZone;
                                // Snapshot of the slots that held the slot's old zone, taken with
                                // ToList before AssignZone changes that collection; the catch uses
                                // it to put the old zone back. It is null when the slot was empty.
                                var zoneControlUIModelViewCollectionCopy = zoneModelView?.AssociatedZoneControlUIModelViewCollection.ToList();

                                try
                                {
                                    // Recorded before the assignment so the outer Maestro handler
                                    // can restore the zone after SelectedZone is set to null
                                    // below.
                                    selectedZoneModelView = selectedZone;

                                    //// All the Assignment of the Zone should be made only once as of the Processor architecture. therefore call the assignzone only ones
                                    //// any roll back steps should be made here.
                                    QuantumResiUtilities.SetPhaseControl(zoneControlUIPlaceHolder.DeviceModelView.ModelInfo, SelectedZone.FirstSwitchLegModelView);
                                    // Per the comment above, AssignZone is called once; a rule
                                    // failure surfaces as a PreValidationException handled in the
                                    // catch below.
                                    zoneControlUIModelView.AssignZone(SelectedZone);
                                    var parentDevice = (ControlStationDeviceModelView)zoneControlUIModelView.ParentModelView;
                                    // Over the fixture limit the assignment is kept; only the flag
                                    // is cleared, and nothing in the code shown sets it back to
                                    // true.
                                    if (parentDevice.IsMaestroOccupancy10VDimmer && SelectedZone.LoadType.IsZeroToTenVoltLoad() && SelectedZone.TotalFixtureQuantity > FixtureQuantityLimitForZeroTenVoltLoadsForMaestroDimmer)
                                    {
                                        isFixtureQtyNotExceedingOnZeroToTenVoltDimmers = false;
                                    }
                                    // SelectedZone is cleared only after a successful assignment,
                                    // so the next assignment needs a fresh selection.
                                    RefreshSuccessfulAssignment(SelectedZone);
                                    SelectedZone = null;
                                    RaiseCanExecuteZoneCommands();
                                }
                                catch (PreValidationException preValidationException)
                                {
                                    // Decides whether the exception is handled here by the
                                    // unassign-and-retry path or rolled back and rethrown.
                                    bool isAssignedToTargetDevice = false;
                                    if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERR_HW_MISMATCH_DEVICECLASS_SWITCHLEGS)
                                    {
                                        // The retry is offered only when none of the zone's
                                        // assigned switch legs is an integrated control switch
                                        // leg.
                                        if (SelectedZone.GetAssignedSwitchLegModelViews().All(swl => !swl.IsIntegratedControlSwitchleg))
                                        {
                                            // The flag is set only when the user agrees, so a No
                                            // answer still runs the rollback and rethrow below.
                                            isAssignedToTargetDevice = UnassignPartiallyAssignedZoneAndAssignToTargetDevice(parameter, assignmentType);
                                        }
                                    }
                                    if (!isAssignedToTargetDevice)
                                    {
                                        // Rollback: empty the slot, then give the old zone back to
                                        // each snapshot slot that is now empty, restoring the
                                        // state before the attempt.
                                        zoneControlUIModelView.UnassignZone(false);
                                        if (zoneModelView != null)
                                        {
                                            foreach (ZoneControlUIModelView zoneControlUIModelViewCollectionCopyItem in zoneControlUIModelViewCollectionCopy)
                                            {
                                                if (zoneControlUIModelViewCollectionCopyItem.AssignedZone == null)
                                                    zoneControlUIModelViewCollectionCopyItem.AssignZone(zoneModelView);
                                            }
                                        }
                                        // Rethrown to the outer catch so the error dialogs and
                                        // model-change handling there still apply.
                                        throw;
                                    }
                                }
                            }
                            // Moves the selection to the next remote device, so repeated
                            // assignments step through the devices.
                            UpdateZoneControlUIPlaceHolderAfterAssignDeviceToRemoteDevice(deviceModelView, true);
                            break;
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                // These two rule errors can be resolved by changing the remote Maestro model
                // number.
                if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERR_MAESTROWCL_BLACKBANDED ||
                    preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERR_RETROMAESTROWCL_1zone_NotSupported)
                {
                    // ChangeRemoteMaestroModelNumber is called with true first; only when that
                    // returns true is the slot emptied and the change made by the second call.
                    if ((deviceModelView as ControlStationDeviceModelView).ChangeRemoteMaestroModelNumber(preValidationException.BusinessRulesErrorCodeEnum, true))
                    {
                        zoneControlUIPlaceHolder.ZoneControlUIModelView.UnassignZone(false);
                        if ((deviceModelView as ControlStationDeviceModelView).ChangeRemoteMaestroModelNumber(preValidationException.BusinessRulesErrorCodeEnum))
                        {
                            (deviceModelView.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                            // Passing false keeps the index of the same device, so
                            // SelectedZoneControlUIPlaceHolder points at that device's refreshed
                            // placeholder before the retry.
                            UpdateZoneControlUIPlaceHolderAfterAssignDeviceToRemoteDevice(deviceModelView, false);
                            SelectedZone = selectedZoneModelView;
                            // Recursive retry with the restored zone on the changed model;
                            // UnFilteredAssignment makes any further failure show its dialog.
                            AssignZone(SelectedZoneControlUIPlaceHolder, AssignmentType.UnFilteredAssignment);
                        }
                    }
                    else if ((assignmentType == default(AssignmentType) || assignmentType == AssignmentType.UnFilteredAssignment))
                    {
                        // With the default type or UnFilteredAssignment, a declined or failed
                        // model change shows the rule message.
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                }
                else if (assignmentType == default(AssignmentType) || assignmentType == AssignmentType.UnFilteredAssignment)
                {
                    // Both radio errors are handled by making the load an emergency load or by
                    // clearing its emergency mode.
                    if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERR_RADIO_NO_SUPPORT_TRIAC_ZONE ||
                        preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERR_RADIO_ZONE_NOT_SUPPORTED_FOR_CONTROL_STATION_DEVICES)
                    {
                        // Non-remote slots on the device that hold a zone on a triac switch leg
                        // controller.
                        var triacZones = zoneControlUIPlaceHolder.DeviceModelView.ZoneControlUIModelViewCollection.Where(p => !p.IsRemoteZone && p.AssignedZone != null && p.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo.IsTriacSwitchLegController).ToList();
                        // True when the device has no such triac zones; it picks which of the two
                        // validation messages is shown.
                        bool availableZones = triacZones.Count == 0;

                        // A null EmergencyModeType counts as false here.
                        if (SelectedZone.EmergencyModeType.GetValueOrDefault())
                        {
                            if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18N_9968_NON_CRITICAL_DEVICE_LOAD_1), CustomDialogIcons.Question) == CustomDialogResults.OK)
                            {
                                // On OK the device's emergency setting for its non-eco zones is
                                // changed with false and -1, the zone's emergency mode is cleared,
                                // and the assignment is retried unfiltered.
                                zoneControlUIPlaceHolder.DeviceModelView.ChangeEmergencyForAssignedNonEcoZonesCommand(false, -1);
                                SelectedZone.EmergencyModeType = false;
                                AssignZone(zoneControlUIPlaceHolder, AssignmentType.UnFilteredAssignment);
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            // Used only in the non-emergency-controller branch below.
                            I18NStringKey message = availableZones == true ? I18NStringKey.I18N_0135_ASSIGN_ECO_LOAD_VALIDATION_AUTOASSIGN : I18NStringKey.I18N_9795_ASSIGN_ECO_LOAD_VALIDATION_AUTOASSIGN;
                            if (zoneControlUIPlaceHolder.DeviceModelView.IsEmergencyController)
                            {
                                // On an emergency controller the user picks between two actions;
                                // only Yes connects the zone, otherwise nothing is assigned and
                                // the code falls through to the rethrow check.
                                if (MessageDialogService.ShowDualStateMessageBox(languageManager.GetString(I18NStringKey.I18N_8349_PORTED_DESIGNER_MESSAGE_BOX_LOAD_IS_UPIDUABLE_TO_CONNECT_1), languageManager.GetString(I18NStringKey.I18N_3985_QUANTUM_DESIGNER_FOR_INCORRECT_NORMAL_LOAD_Q_IN_3_LEAD_EC_3), languageManager.GetString(I18NStringKey.I18N_4513_CONNECT_AS_CRITICAL_LOAD), languageManager.GetString(I18NStringKey.I18N_3976_MOVE_TO_EC4_ZONE), CustomDialogIcons.Question) == DualStateDialogResult.Button1)
                                {
                                    ConnectAsEmergencyLoad(zoneControlUIPlaceHolder);
                                }
                            }
                            else
                            {
                                // Cancel returns at once and skips the rethrow check below; the
                                // finally block still publishes.
                                if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(message), CustomDialogIcons.Question) == CustomDialogResults.OK)
                                {
                                    ConnectAsEmergencyLoad(zoneControlUIPlaceHolder);
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                    }
                    else if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ERR_RAQ_RADIO_NO_SUPPORT_ECO_ZONE_ASSIGNMENT_TO_CONTROL_STATION_DEVICE)
                    {
                        // On OK the zone's emergency mode is cleared and it is assigned to the
                        // slot directly, without another pass through the rule handling in
                        // AssignZone.
                        if (MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18N_22241_ASSIGN_ECO_LOAD_TO_CONTROL_STATION_DEVICE_IN_RADIO), CustomDialogIcons.Question) == CustomDialogResults.OK)
                        {
                            SelectedZone.EmergencyModeType = false;
                            zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignZone(SelectedZone);
                            RefreshSuccessfulAssignment(SelectedZone);
                        }
                    }
                    else
                    {
                        // Any other rule error is only shown to the user.
                        MessageDialogService.ShowError(preValidationException.Message);
                    }
                }
                // Rethrows for FilteredMultipleAssignment and the default type, so callers of
                // those see the error; UnFilteredAssignment and other types end here. The default
                // type thus both shows a dialog and rethrows.
                if (assignmentType == AssignmentType.FilteredMultipleAssignment || assignmentType == default(AssignmentType))
                {
                    throw;
                }
            }
            finally
            {
                //Publish the UICommunication Event with AssignMoveLoadSet;
                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet);
                // Published in the finally block, so listeners hear about every attempt, whether
                // it succeeded, was declined or failed.
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
            }
        }

        /// <summary>
        /// Switches the device's assigned non-eco zones with true and 100, moves the selected zone
        /// off its first current slot, marks it as an emergency zone and assigns it to the
        /// placeholder's slot.
        /// </summary>
        private void ConnectAsEmergencyLoad(ZoneControlUIPlaceHolder zoneControlUIPlaceHolder)
        {
            zoneControlUIPlaceHolder.DeviceModelView.ChangeEmergencyForAssignedNonEcoZonesCommand(true, 100);
            // Only the first associated slot is emptied; a zone with no slots skips this step.
            if (SelectedZone.AssociatedZoneControlUIModelViewCollection.Count > 0)
            {
                SelectedZone.AssociatedZoneControlUIModelViewCollection[0].UnassignZone(false);
            }
            SelectedZone.EmergencyModeType = true;
            zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignZone(SelectedZone);
            RefreshSuccessfulAssignment(SelectedZone);
        }

        /// <summary>
        /// On Yes, empties every switch leg assignment of the zone, repeats AssignZone with the
        /// same arguments and returns true; on No nothing changes and false is returned.
        /// </summary>
        private bool UnassignPartiallyAssignedZoneAndAssignToTargetDevice(object parameter, AssignmentType assignmentType)
        {
            if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18N_5209_LOAD_IS_PARTIALLY_ASSIGN_TO_STATION_DO_YOU_WISH_TO_UNASSIGN_1_ZN_UNASSIGN_AND_CONTINUE_RESSING), CustomDialogIcons.Question, null, true) == CustomDialogResults.Yes)
            {
                UnassignAllSwitchLegAssignedForZone();
                AssignZone(parameter, assignmentType);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the zone control UI placeholder after assign device to remote device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="moveToNextDevice">if set to <c>true</c> [move to next device].</param>
        private void UpdateZoneControlUIPlaceHolderAfterAssignDeviceToRemoteDevice(DeviceModelViewBase device, bool moveToNextDevice)
        {
            // The link type is cast to ControlStationDeviceType here, while AssignZone casts the
            // same value to DeviceClass.
            ControlStationDeviceType deviceType = (ControlStationDeviceType)device.LinkDeviceType;

            // Only remote Maestro and remote Darter devices move the selection; other devices
            // leave it unchanged.
            if (deviceType.IsRemoteMaestro() || deviceType.IsRemoteDarter())
            {
                ControlStationModelView parentDevice = device.ParentModelView as ControlStationModelView;

                if (parentDevice != null)
                {
                    int nextIndex;
                    if (moveToNextDevice)
                    {
                        // Example: a device at index 2 of four gives index 3; at the last index 3
                        // it gives 4, which finds no device. A device not in the list gives -1 + 1
                        // = 0, the first device.
                        nextIndex = parentDevice.FilteredAllRemoteMaestroDevicesCollection.IndexOf(device) + 1;
                    }
                    else
                    {
                        // Keeps the same device; if it is not in the list, -1 finds no device and
                        // the selection stays.
                        nextIndex = parentDevice.FilteredAllRemoteMaestroDevicesCollection.IndexOf(device);
                    }

                    // Get Next Device
                    DeviceModelViewBase nextDevice = parentDevice.FilteredAllRemoteMaestroDevicesCollection.ElementAtOrDefault(nextIndex);

                    if (nextDevice != null)
                    {
                        // Single throws unless exactly one placeholder belongs to the found
                        // device.
                        SelectedZoneControlUIPlaceHolder = parentDevice.AllDevicesZoneControlUIPlaceHolderCollection.Single(p => p.DeviceModelView == nextDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Unassigns the zone.
        /// </summary>
        /// <param name="parameter">The parameter to unassign a zone.</param>
        private void UnassignZone(object parameter)
        {
            // Accepts a slot placeholder or an HVAC slot view model; any other object does
            // nothing.
            if (parameter != null)
            {
                ZoneControlUIPlaceHolder zoneControlUIPlaceHolder = parameter as ZoneControlUIPlaceHolder;
                ZoneControlUIModelView zoneControlUIModelView = null;

                if (zoneControlUIPlaceHolder != null)
                {
                    zoneControlUIModelView = zoneControlUIPlaceHolder.ZoneControlUIModelView;
                }
                else if (parameter is HVACZoneControlUIModelView)
                {
                    zoneControlUIModelView = parameter as HVACZoneControlUIModelView;
                }
                if (zoneControlUIModelView != null)
                {
                    // The zone is kept before unassigning because the event below needs it once
                    // the slot is empty.
                    ZoneModelView zoneModelView = zoneControlUIModelView.AssignedZone;

                    // Hybrid SeeTouch, Dart hybrid and wallbox power module devices pass true to
                    // UnassignZone only for RadioRa3 products; every other case passes false.
                    if (SelectedCSDModelView != null && (SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridSeeTouchKeypad() || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsDartHybridkeypad() || SelectedCSDModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsWallboxPowerModule()))
                    {
                        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                        {
                            zoneControlUIModelView.UnassignZone(true);
                        }
                        else
                        {
                            zoneControlUIModelView.UnassignZone(false);
                        }
                    }                  
                    else
                    {
                        zoneControlUIModelView.UnassignZone(false);
                    }

                    //Fire the event that we have successfully moved a load.
                    FireSuccessfulUnassignmentEvent(zoneModelView);

                    //Ticket#156167_Clear Clipboard after unassign all the devices
                    ApplicationViewModel.ClearClipboardForObject(zoneControlUIModelView);

                    // Refreshes the commands after the clipboard is cleared and the slot emptied,
                    // so cut and unassign are no longer offered for the emptied slot.
                    RaiseCanExecuteZoneCommands();

                    // After the unassign this normally passes false; the next call passes the slot
                    // itself.
                    FireFilterChangedEvent(zoneControlUIModelView.AssignedZone != null, QuantumResiUIContext.DefineControls);
                    FireFilterChangedEvent(zoneControlUIModelView, QuantumResiUIContext.DefineControls);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute unassign zone] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute unassign zone] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanExecuteUnassignZone(object parameter)
        {
            // Unassign and cut use the same check, so a slot that can be cut can also be
            // unassigned.
            return CanExecuteCutorUnassignZone(parameter);
        }

        private bool CanExecuteCutorUnassignZone(object parameter)
        {
            bool retVal = false;

            // True only when the selected placeholder holds a slot with an assigned zone on a
            // device that is not a receptacle control station device; the parameter is not used.
            if (SelectedZoneControlUIPlaceHolder != null &&
                SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null &&
                SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null &&
                !(SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView.ParentModelView is ReceptacleControlStationDeviceModelView))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Cuts the zone.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CutZone(object parameter)
        {
            // The listener leaves the slot cut before, which this cut replaces on the clipboard.
            base.RemovePropertyChangeListener(Singleton<Clipboard>.Instance.CurrentClipboardObject as INotifyPropertyChanged, cutObject_PropertyChanged);
            //Add it to the clipboard.
            Singleton<Clipboard>.Instance.SetData(SelectedZoneControlUIPlaceHolder.ZoneControlUIModelView, UIContext);
            // The clipboard object is read back, so the listener is attached to whatever the
            // clipboard actually holds.
            ZoneControlUIModelView clipboardObject = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneControlUIModelView;

            // As Explictly Added events to the Model view while creating the pasted object hence RemoveProertyChangeListener added.
            // ITflex#:175521 - Not able to paste a cut zone control UI pertaining to window shades device onto the control stations.
            base.RemovePropertyChangeListener(clipboardObject, cutObject_PropertyChanged);
            // Removing before adding keeps a single subscription when the same slot is cut more
            // than once.
            base.AddPropertyChangeListener(clipboardObject, cutObject_PropertyChanged);
        }

        /// <summary>
        /// Cuts the HVAC zone.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void CutHVACZone(object parameter)
        {
            // The listener leaves the slot cut before, which this cut replaces on the clipboard.
            base.RemovePropertyChangeListener(Singleton<Clipboard>.Instance.CurrentClipboardObject as INotifyPropertyChanged, cutObject_PropertyChanged);
            //Add it to the clipboard.
            Singleton<Clipboard>.Instance.SetData(parameter as HVACZoneControlUIModelView, UIContext);
            // Same steps as CutZone, but the slot comes from the parameter rather than the
            // selected placeholder.
            HVACZoneControlUIModelView clipboardObject = Singleton<Clipboard>.Instance.CurrentClipboardObject as HVACZoneControlUIModelView;

            // As Explictly Added events to the Model view while creating the pasted object hence RemoveProertyChangeListener added.
            // ITflex#:175521 - Not able to paste a cut zone control UI pertaining to window shades device onto the control stations.
            base.RemovePropertyChangeListener(clipboardObject, cutObject_PropertyChanged);
            // Remove-then-add keeps a single subscription, as in CutZone.
            base.AddPropertyChangeListener(clipboardObject, cutObject_PropertyChanged);
        }

        /// <summary>
        /// Handles the PropertyChanged event of the cutObject control.
        /// </summary>
        /// <param name="e">PropertyChangeEventArgs instance containing the event data.</param>
        private void cutObject_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Clear ClipBoard when cut object is assigned to control
            if (e.Value.PropertyName == "AssignedZone")
            {
                // The clipboard and the listener are cleared only if this slot is still on the
                // clipboard; a slot replaced there by a later cut only refreshes the commands.
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject == e.Sender)
                {
                    RemovePropertyChangeListener(e.Sender as INotifyPropertyChanged, cutObject_PropertyChanged);
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
                RaiseCanExecuteZoneCommands();
            }

        }

        /// <summary>
        /// Determines whether this instance [can execute cut HVAC zone] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute cut HVAC zone] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCutHVACZone(object parameter)
        {
            // HVAC cut is offered only when HVAC zone auto-assignment is not supported and the
            // slot has an assigned zone.
            bool retVal = false;
            if (!IsHVACZoneAutoAssignmentSupported)
            {
                HVACZoneControlUIModelView hvacZoneControlUIModelView = parameter as HVACZoneControlUIModelView;

                if (hvacZoneControlUIModelView != null && hvacZoneControlUIModelView.AssignedZone != null)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Determines whether this instance [can execute cut zone].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute cut zone] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanExecuteCut(object parameter)
        {
            // Same rule as unassign: the selected placeholder must hold an assigned zone on a
            // device that is not a receptacle control station device.
            return CanExecuteCutorUnassignZone(parameter);
        }
        #endregion
    }
}
