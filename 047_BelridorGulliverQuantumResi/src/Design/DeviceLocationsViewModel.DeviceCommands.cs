/*
 * Runs the device-locations screen's delete, cut, copy and paste commands for control-station
 * devices, and updates the HVAC operating modes and fan speeds a zone supports. Every command
 * sends a slider station to the location-level helper for its parent station. Cut and copy put the
 * device on the shared Clipboard singleton, tagged with this screen's UIContext, then refresh the
 * paste commands' CanExecute. Paste and paste-special read that clipboard object and choose move
 * or duplicate from its IsCut flag for this context, then fit colour, faceplate model and
 * available options to the destination station. Both paste paths set
 * ProjectModelView.PasteCommandInProgress while they run and afterwards report the copy-paste
 * exceptions gathered by ClipboardContext.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design;

public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
{
    #region Command Invokers
    /// <summary>
    /// Deletes the device given as the command parameter after a confirmation that depends on what
    /// kind of device it is. A PreValidationException raised during deletion is shown as an error
    /// dialog and goes no further.
    /// </summary>
    private void DeleteDevice(object parameter)
    {
        try
        {
            // The assignment popup is closed before any dialog is shown or anything is removed.
            ClosePopupView("AssignmentView");
            // A slider station is treated as a whole location: its parent station is deleted and
            // the method returns at once, so the processor-link event at the end is not raised for
            // it.
            if (parameter is SliderControlStationDeviceModelView)
            {
                var sliderControlStationDeviceModelView = parameter as SliderControlStationDeviceModelView;
                DeleteDeviceLocation(sliderControlStationDeviceModelView.ParentModelView);
                return;
            }
            else if (parameter is ControlStationDeviceModelView)
            {
                // Starts as true, so each confirmation branch below only has to clear it when the
                // user picks Cancel.
                bool isDeleteConfirmed = true;
                var controlStationDeviceModelView = parameter as ControlStationDeviceModelView;
                bool shouldDeleteAssociatedZones = false;
                // Stops at the first zone control whose zone should be deleted and that is not
                // remote, so remote zones never bring up the zone prompt. Example: the first
                // control is remote and deletable, the second is local and not deletable, so the
                // flag stays false.
                if (controlStationDeviceModelView.ZoneControlUIModelViewCollection != null)
                {
                    for (int i = 0; i < controlStationDeviceModelView.ZoneControlUIModelViewCollection.Count; i++)
                    {
                        if (ShouldDeleteAssociatedZone(controlStationDeviceModelView.ZoneControlUIModelViewCollection[i])
                            && !controlStationDeviceModelView.ZoneControlUIModelViewCollection[i].IsRemoteZone)
                        {
                            shouldDeleteAssociatedZones = true;
                            break;
                        }
                    }
                }

                if (shouldDeleteAssociatedZones)
                {
                    // The zone prompt replaces the ordinary confirmation, and its return value
                    // alone decides whether the device is deleted.
                    isDeleteConfirmed = ShowMessageAndDeleteAssignedZonesIfRequired(false, controlStationDeviceModelView.ZoneControlUIModelViewCollection.ToList());
                }
                else if (controlStationDeviceModelView.IsPalladiomKeypad || controlStationDeviceModelView.IsArchitecturalReceptacle)
                {
                    // Palladiom keypads and architectural receptacles get their own message, with
                    // Cancel as the prominent button.
                    if (MessageDialogService.ShowDeleteCancel(
                        ViewModelBase.languageManager.GetString(I18NStringKey.Location_Delete_Device_Confirm_Message_When_DesignTypeIsPalladiomKeypad),
                        CustomDialogProminentButton.Cancel) == CustomDialogResults.Cancel)
                    {
                        isDeleteConfirmed = false;
                    }
                }
                else if (controlStationDeviceModelView.IsPalladiomThermostat)
                {
                    // The thermostat message is built from the device name, while the fallback
                    // below fills the same message key with the full model number.
                    if (MessageDialogService.ShowDeleteCancel(
                        ViewModelBase.languageManager.GetString(I18NStringKey.Location_Delete_Device_Confirm_Palladiom_DevicesWithLoads,
                        controlStationDeviceModelView.DeviceName),
                        CustomDialogProminentButton.Cancel) == CustomDialogResults.Cancel)
                    {
                        isDeleteConfirmed = false;
                    }
                }
                else if (MessageDialogService.ShowDeleteCancel(
                        ViewModelBase.languageManager.GetString(I18NStringKey.Location_Delete_Device_Confirm_Palladiom_DevicesWithLoads,
                        controlStationDeviceModelView.ModelInfo.GetFullBelridorModelNumber()),
                        CustomDialogProminentButton.Cancel) == CustomDialogResults.Cancel)
                {
                    isDeleteConfirmed = false;
                }

                if (isDeleteConfirmed)
                {
                    // Captured before the device is deleted, so the parent station can be checked
                    // for emptiness afterwards.
                    ControlStationModelView parentCSModelView = (ControlStationModelView)controlStationDeviceModelView.ParentModelView;
                    bool raiseControlStationDeleteEvent = false;
                    // Whether to raise the deleted event is decided now, because these properties
                    // are read from the device while it still exists.
                    if (controlStationDeviceModelView.IsQResiDimmerOrZeroToTenPowerPak
                        || controlStationDeviceModelView.IsFanSpeedController
                        || controlStationDeviceModelView.CanBacklightBrightnessBeChanged)
                    {
                        raiseControlStationDeleteEvent = true;
                    }

                    // AddressOnLink stays null unless it is filled below, and that null is the
                    // test used after deletion.
                    WiredDimmerAssignedLinkInfo deviceLinkInfo = new();

                    // Only a NonAutomaticHoldingFixture whose first link node is assigned to a
                    // link records that link and address. The Count check keeps an empty node
                    // collection from being indexed.
                    if (controlStationDeviceModelView.ControlStationDeviceInfo != null
                        && controlStationDeviceModelView.ControlStationDeviceInfo.DeviceType == DeviceType.NonAutomaticHoldingFixture
                        && controlStationDeviceModelView.LinkNodeModelViewCollection.Count > 0
                        && controlStationDeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
                    {
                        deviceLinkInfo.AddressOnLink = controlStationDeviceModelView.LinkNodeModelViewCollection[0].AddressOnLink;
                        deviceLinkInfo.Link = controlStationDeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo;
                    }

                    // The link info has to be read before this call, because it comes from the
                    // device's own link nodes.
                    controlStationDeviceModelView.Delete();

                    // After deletion, the address the fixture held on its link is passed back to
                    // the unassigned devices on that link.
                    if (deviceLinkInfo.AddressOnLink is not null)
                    {
                        ApplicationViewModel.UpdateAddressOnLinkForUnassignedDevices(deviceLinkInfo.Link, deviceLinkInfo.AddressOnLink);
                    }

                    if (raiseControlStationDeleteEvent)
                    {
                        RaiseControlStationDeletedEvent();
                    }

                    // A station left with no devices is deleted as well, unless it is already
                    // deleted. If the station stays, only the availability of location paste is
                    // checked again.
                    if (parentCSModelView.DeviceModelViewCollection.Count == 0 && !parentCSModelView.IsDeleted)
                    {
                        parentCSModelView.Delete();
                    }
                    else
                    {
                        RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);
                    }

                    // Selection is cleared once the selected area has no control stations or
                    // sensors left.
                    if (SelectedArea.ControlStationSensorModelViewCollection.Count == 0)
                    {
                        SelectedDeviceModelView = null;
                    }
                }
            }

            // Raised for every parameter that is not a slider, including when the user cancelled
            // or the parameter matched neither type.
            RaiseProcessorLinkUpdateEvent();
        }

        catch (PreValidationException ex)
        {
            MessageDialogService.ShowError(ex.Message);
        }
    }

    /// <summary>
    /// Cuts a device. A slider station cuts its parent location; any other control-station device
    /// goes on the clipboard as itself. Unlike CopyDevice it does not reset the object's IsCut
    /// flag, and PasteDevice reads that flag to decide between moving and duplicating.
    /// </summary>
    private void CutDevice(object parameter)
    {
        if (parameter is SliderControlStationDeviceModelView)
        {
            var sliderControlStationDeviceModelView = parameter as SliderControlStationDeviceModelView;
            CutDeviceLocation(sliderControlStationDeviceModelView.ParentModelView);
        }
        else if (parameter is ControlStationDeviceModelView)
        {

            Clipboard.Instance.SetData(parameter as DomainObjectModelViewBase, UIContext);
            // Marks the clipboard content as a device to be pasted with its programming.
            ClipboardContext.Instance.Options.Add(PasteTypes.Device, true);

            // Raise CanExecuteChanged event so that CanExcecute is called again
            RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);

            RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);

            RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);

            // Publishes ObjectSelectedEvent with the current edit options, so listeners refresh
            // their edit state after the clipboard changes.
            var eventParams = new UIEventArgs(UIContext, GetEditOptions());
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventParams);
        }
    }

    /// <summary>
    /// Copies a device. It follows the same path as CutDevice, but it sets IsCut for this UIContext
    /// to false so that a later paste duplicates the device, and it sets isForDeviceLocations to
    /// false.
    /// </summary>
    private void CopyDevice(object parameter)
    {
        if (parameter is SliderControlStationDeviceModelView)
        {
            var sliderControlStationDeviceModelView = parameter as SliderControlStationDeviceModelView;
            CopyDeviceLocation(sliderControlStationDeviceModelView.ParentModelView);
        }
        else if (parameter is ControlStationDeviceModelView)
        {
            Clipboard.Instance.SetData(parameter as DomainObjectModelViewBase, UIContext);
            ClipboardContext.Instance.Options.Add(PasteTypes.Device, true);
            (parameter as DomainObjectModelViewBase).IsCut[UIContext] = false;

            isForDeviceLocations = false;

            // Raise CanExecuteChanged event so that CanExcecute is called again
            RaiseCanExecuteChanged(PasteDeviceOrEngravingCommand);

            RaiseCanExecuteChanged(PasteDeviceLocationOrEngravingCommand);

            RaiseCanExecuteChanged(ShowPasteSpecialDeviceLocationPopupCommand);

            var eventParams = new UIEventArgs(UIContext, GetEditOptions());
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventParams);
        }
    }

    /// <summary>
    /// Enables paste when the clipboard was filled in this screen's context with a device or a
    /// station and the selected area is a leaf. Otherwise the result falls back to whether
    /// engraving data can be pasted. Example: a device copied in another context, with no engraving
    /// to paste, gives false.
    /// </summary>
    private bool CanExecutePasteDevice(object sender)
    {
        if (Clipboard.Instance.CurrentUIContext == UIContext)
        {
            if (
            (Clipboard.Instance.CurrentClipboardObject is ControlStationDeviceModelView ||
            Clipboard.Instance.CurrentClipboardObject is ControlStationModelView)
            && SelectedArea != null && SelectedArea.IsLeaf)
            {
                return true;
            }
        }

        if (CanExecutePasteEngravingData(sender))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Engraving clipboard content goes to PasteEngravingData before any location validation. Any
    /// other paste runs only if ValidateCanExecutePasteOperation accepts it for a Location.
    /// </summary>
    private void PasteDevice(object parameter)
    {
        if (Clipboard.Instance.CurrentUIContext == QuantumResiUIContext.CopyEngraving)
        {
            PasteEngravingData(parameter);
            return;
        }

        if (ApplicationViewModel.Instance.ValidateCanExecutePasteOperation(I18NStringKey.Location))
        {
            try
            {
                // A slider station pastes at location level. Its return comes before
                // PasteCommandInProgress is set, and the finally block still resets the flag to
                // false.
                if (parameter is SliderControlStationDeviceModelView)
                {
                    var sliderControlStationDeviceModelView = parameter as SliderControlStationDeviceModelView;
                    PasteDeviceLocation(sliderControlStationDeviceModelView.ParentModelView);
                    return;
                }

                ProjectModelView.PasteCommandInProgress = true;
                ClosePopupView("AssignmentView");
                // Read before UpdateClipboardForCopyProgramming, so the code below works on the
                // object that was on the clipboard when the paste began.
                var currentClipboardObject = Clipboard.Instance.CurrentClipboardObject;
                UpdateClipboardForCopyProgramming();

                if (parameter is ControlStationDeviceModelView)
                {
                    bool updateRequired = false;
                    // A cut source means move the device and empty the clipboard. A copied source
                    // means duplicate it and keep the clipboard for further pastes.
                    bool leaveClipBoardEmpty = currentClipboardObject.IsCut[UIContext];
                    bool useDifferentClipboardObj = false;
                    if (currentClipboardObject is ControlStationDeviceModelView)
                    {
                        var sourceCSModelView = (currentClipboardObject as ControlStationDeviceModelView).ParentModelView as ControlStationModelView;
                        int indexOfParameterInDestinationCSModelView = 0;
                        var destinationDeviceModelViewParam = parameter as ControlStationDeviceModelView;
                        var destinationCSModelView = destinationDeviceModelViewParam.ControlStationModelView;
                        // Position of the target device in its station. A moved device is inserted
                        // at this index and then read back from it.
                        indexOfParameterInDestinationCSModelView = destinationCSModelView.DeviceModelViewCollection.IndexOf(destinationDeviceModelViewParam);
                        var sourceDeviceModelView = currentClipboardObject as ControlStationDeviceModelView;
                        // The station's first device, not necessarily the target, is the reference
                        // for faceplate style and available options.
                        var destinationDeviceModelView = destinationCSModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView;
                        var pastedDeviceModelView = sourceDeviceModelView;
                        FaceplateSystem unusedFaceplateStyle = destinationDeviceModelView.PropertiesModelView.FaceplateStyle;
                        ColorInfo colorInfoForPasting = destinationCSModelView.ColorInfo;
                        
                        // Non-null when the destination's faceplate style calls for a different
                        // model. That case then applies the destination station's colour to the
                        // pasted device.
                        ModelInfo modelInfoForPasting = FetchModelCorrespondingToFaceplateStyle(sourceDeviceModelView.ControlStationDeviceInfo, destinationCSModelView);
                        useDifferentClipboardObj = modelInfoForPasting != null;
                        bool result = true;
                        
                        // The warning appears only when the model being pasted would change the
                        // station's colour; that model is the faceplate-matched one if found, else
                        // the source's own. Cancel skips the paste, but the source-station cleanup
                        // and the selection below still run.
                        if (!IsColorUpdateRequired(destinationCSModelView, modelInfoForPasting ?? sourceDeviceModelView.ModelInfo)
                            || MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Common_LocationChangeWarningOnPaste), CustomDialogIcons.Warning, null) == CustomDialogResults.OK)
                        {
                            if (leaveClipBoardEmpty)
                            {
                                result = MoveDevice(sourceDeviceModelView, destinationCSModelView, indexOfParameterInDestinationCSModelView);
                                // After a move the device is read back at the target index. After
                                // a copy, PasteDevice appends, so the new device is last.
                                pastedDeviceModelView = destinationCSModelView.DeviceModelViewCollection[indexOfParameterInDestinationCSModelView] as ControlStationDeviceModelView;
                            }
                            else
                            {
                                destinationCSModelView.PasteDevice(sourceDeviceModelView);
                                pastedDeviceModelView = destinationCSModelView.DeviceModelViewCollection.Last() as ControlStationDeviceModelView;
                            }

                            if (useDifferentClipboardObj)
                            {
                                SetColorInfo(pastedDeviceModelView, colorInfoForPasting);
                            }
                            // An international keypad whose available options differ from those of
                            // the reference device is brought in line with it.
                            if (pastedDeviceModelView.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() &&
                            AreTaregtAndSouceUsingDifferentAvailableOptions(pastedDeviceModelView, destinationDeviceModelView))
                            {
                                UpdateAvailableOptions(pastedDeviceModelView, destinationDeviceModelView);
                            }
                            // For a copy, result stays true. For a move it is MoveDevice's return
                            // value, so a failed move skips clearing the clipboard and reporting
                            // exceptions.
                            if (result)
                            {
                                updateRequired = true;
                            }
                        }

                        // A move can leave the source station empty, and then that station is
                        // deleted. A copy leaves the source device in place.
                        if (sourceCSModelView.DeviceModelViewCollection.Count == 0)
                        {
                            sourceCSModelView.Delete();
                        }

                        // Selection is set from the source device object and its model info.
                        SetDeviceAsSelected(sourceDeviceModelView, sourceDeviceModelView.ModelInfo);
                    }

                    else if (currentClipboardObject is ControlStationModelView)
                    {
                        // A cut station is moved through the station of the selected device. A
                        // copied station is pasted into the area, next to the selected station if
                        // one is selected.
                        if (leaveClipBoardEmpty)
                        {
                            MoveControlStation(SelectedCSDModelView.ControlStationModelView);
                        }
                        else
                        {
                            if (SelectedDeviceModelView is ControlStationModelView)
                            {
                                SelectedArea.PasteDeviceLocation(currentClipboardObject as ControlStationModelView, SelectedDeviceModelView as ControlStationModelView);
                            }
                            else
                            {
                                SelectedArea.PasteDeviceLocation(currentClipboardObject as ControlStationModelView, null);
                            }
                        }
                        // A station paste always counts as done, so clearing and error reporting
                        // follow.
                        updateRequired = true;
                    }
                    if (updateRequired)
                    {
                        if (leaveClipBoardEmpty)
                        {
                            Clipboard.Instance.ClearClipboard();
                        }

                        // Errors gathered during pasting are shown together in one dialog and then
                        // cleared, so they are not shown again on the next paste.
                        if (ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
                        {
                            MessageDialogService.ShowError(ClipboardContext.Instance.GetMessageForAllExceptions());
                            ClipboardContext.Instance.CopyPasteExceptions.Clear();
                        }
                    }
                }
            }
            catch (PreValidationException ex)
            {
                // A device that cannot be auto-assigned on its link gets its own handling. Any
                // other pre-validation failure is shown as its message.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DeviceConnectedToLinkerNotSLSMainLinkPreValidation)
                {
                    QuantumResiUtilities.HandleCannotAutoAssignDeviceOnLinkPreValidationException(ex);
                }
                else
                {
                    MessageDialogService.ShowError(ex.Message);
                }
            }
            finally
            {
                // Reset in finally, so the flag is false even after an exception.
                ProjectModelView.PasteCommandInProgress = false;
            }
        }
    }

    /// <summary>
    /// Pastes from the paste-special popup. Before pasting, the chosen preferences are written into
    /// the clipboard for stations and for devices. When the selection is not one of the handled
    /// kinds, nothing is pasted and isPastingFinished stays false.
    /// </summary>
    private void PasteSpecialDeviceLocation(object parameter)
    {
        ControlStationModelView newControlStationModelView = null;
        try
        {
            ProjectModelView.PasteCommandInProgress = true;
            bool isPastingFinished = false;
            ClosePopupView("AssignmentView");
            var currentClipboardObject = Clipboard.Instance.CurrentClipboardObject;

            if (currentClipboardObject is ControlStationModelView)
            {
                var controlStationModelViewParam = currentClipboardObject as ControlStationModelView;
                // A four-gang Pico with pedestal is refused with an error and an early return. The
                // finally block still runs, but the popup close and preference removal after the
                // try do not.
                if (controlStationModelViewParam.Is4GangPicoWithPedestal)
                {
                    MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.RemovePromptCopyPasteProgrammingAction));
                    return;
                }
                UpdateClipboardWithCSPreferences();

                if (controlStationModelViewParam != null)
                {
                    // With a station selected, the copy goes next to it. With a sensor, a sensor
                    // group or nothing selected, it goes into the area.
                    if (SelectedDeviceModelView is ControlStationModelView)
                    {
                        SelectedArea.PasteDeviceLocation(controlStationModelViewParam, SelectedDeviceModelView as ControlStationModelView);
                        isPastingFinished = true;
                    }
                    else if (SelectedDeviceModelView is SensorModelView || SelectedDeviceModelView is SensorGroupModelView || SelectedDeviceModelView == null)
                    {
                        SelectedArea.PasteDeviceLocation(controlStationModelViewParam, null);
                        isPastingFinished = true;
                    }
                }
            }

            if (currentClipboardObject is ControlStationDeviceModelView)
            {
                var controlStationDeviceModelViewParam = currentClipboardObject as ControlStationDeviceModelView;
                UpdateClipboardWithDevicePreferences();

                if (controlStationDeviceModelViewParam != null)
                {
                    // With nothing selected, the device goes straight into the area. With a
                    // station selected, it is added to that station after the same colour and
                    // faceplate checks as PasteDevice.
                    if (SelectedDeviceModelView == null)
                    {
                        SelectedArea.PasteDevice(controlStationDeviceModelViewParam);
                        isPastingFinished = true;
                    }
                    else if (SelectedDeviceModelView is ControlStationModelView)
                    {
                        var destinationParentCSModelView = SelectedDeviceModelView as ControlStationModelView;
                        var destinationDeviceModelView = destinationParentCSModelView.DeviceModelViewCollection[0] as ControlStationDeviceModelView;
                        var sourceDeviceModelView = controlStationDeviceModelViewParam;
                        ColorInfo colorInfoForPasting = destinationParentCSModelView.ColorInfo;
                        ModelInfo modelInfoForPasting = FetchModelCorrespondingToFaceplateStyle(sourceDeviceModelView.ControlStationDeviceInfo, destinationParentCSModelView);
                        bool useDifferentClipboardObj = modelInfoForPasting != null;
                        if (!IsColorUpdateRequired(destinationParentCSModelView, modelInfoForPasting ?? sourceDeviceModelView.ModelInfo)
                        || MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Common_LocationChangeWarningOnPaste), CustomDialogIcons.Warning, null) == CustomDialogResults.OK)
                        {
                            destinationParentCSModelView.PasteDevice(sourceDeviceModelView);
                            isPastingFinished = true;
                            // PasteDevice appends, so the station's last device is the one just
                            // pasted.
                            var destinationDeviceModelViewParam = (ControlStationDeviceModelView)destinationParentCSModelView.DeviceModelViewCollection.Last();
                            if (useDifferentClipboardObj)
                            {
                                SetColorInfo(destinationDeviceModelViewParam, colorInfoForPasting);
                            }
                            if (destinationDeviceModelViewParam.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad() &&
                            AreTaregtAndSouceUsingDifferentAvailableOptions(destinationDeviceModelViewParam, destinationDeviceModelView))
                            {
                                UpdateAvailableOptions(destinationDeviceModelViewParam, destinationDeviceModelView);
                            }
                        }
                    }
                }
            }

            // Cut content is pasted once and then the clipboard is emptied.
            if (isPastingFinished && Clipboard.Instance.CurrentClipboardObject.IsCut[UIContext])
            {
                Clipboard.Instance.ClearClipboard();
            }

            // If nothing was selected, selection is taken from the clipboard object: the parent
            // station of a device, or the station itself.
            if (isPastingFinished && SelectedDeviceModelView == null)
            {
                if (currentClipboardObject is ControlStationDeviceModelView)
                {
                    SelectedDeviceModelView = (currentClipboardObject as ControlStationDeviceModelView).ParentModelView;
                }
                else if (currentClipboardObject is ControlStationModelView)
                {
                    SelectedDeviceModelView = currentClipboardObject as DomainObjectModelViewBase;
                }
            }

            if (ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
            {
                MessageDialogService.ShowError(ClipboardContext.Instance.GetMessageForAllExceptions());
                ClipboardContext.Instance.CopyPasteExceptions.Clear();
            }
        }
        catch (PreValidationException ex)
        {
            // The new station is removed only when the Pico group limit was exceeded and the
            // station has no devices.
            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NumberOfPicosInGroupGreaterThanLimit
            && newControlStationModelView != null
            && newControlStationModelView.DeviceModelViewCollection.Count == 0)
            {
                newControlStationModelView.Delete();
            }
            MessageDialogService.ShowError(ex.Message);
        }
        finally
        {
            ProjectModelView.PasteCommandInProgress = false;
        }
        // The popup is closed whether the paste succeeded, failed validation or pasted nothing.
        ClosePopupView("PasteSpecialDeviceLocationView");
        // For copied content, the preferences written into the clipboard are removed again, so
        // later pastes of the same object do not carry them.
        if (Clipboard.Instance.CurrentClipboardObject != null && !Clipboard.Instance.CurrentClipboardObject.IsCut[UIContext])
        {
            RemoveClipboardWithCSPreferences();
            RemoveClipboardWithDevicePreferences();
        }
    }

    /// <summary>
    /// Expects a List&lt;object&gt; whose first item is a SwitchLegControllerModelView or a
    /// ZoneControlUIModelView and whose second is an OperatingModes value. The casts throw on any
    /// other shape. If no zone is found, nothing changes.
    /// </summary>
    private void UpdateSupportedOperatingModes(object parameters)
    {
        List<object> values = (List<object>)parameters;
        ZoneModelView selectedZoneModelView = null;
        if (values[0] is SwitchLegControllerModelView)
        {
            selectedZoneModelView = (values[0] as SwitchLegControllerModelView).AssociatedZone;
        }
        if (values[0] is ZoneControlUIModelView)
        {
            selectedZoneModelView = (values[0] as ZoneControlUIModelView).AssignedZone;
        }
        if (selectedZoneModelView != null)
        {
            selectedZoneModelView.UpdateSupportedOperatingModes((OperatingModes)values[1]);
        }
    }

    /// <summary>
    /// Works like UpdateSupportedOperatingModes, but the second item must be a FanSpeeds value,
    /// which is applied to the resolved zone.
    /// </summary>
    private void UpdateSupportedFanSpeeds(object parameters)
    {
        List<object> values = (List<object>)parameters;
        ZoneModelView selectedZoneModelView = null;
        if (values[0] is SwitchLegControllerModelView)
        {
            selectedZoneModelView = (values[0] as SwitchLegControllerModelView).AssociatedZone;
        }
        if (values[0] is ZoneControlUIModelView)
        {
            selectedZoneModelView = (values[0] as ZoneControlUIModelView).AssignedZone;
        }
        if (selectedZoneModelView != null)
        {
            selectedZoneModelView.UpdateSupportedFanSpeeds((FanSpeeds)values[1]);
        }
    }
    #endregion Command Invokers

}
