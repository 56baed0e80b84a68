/*
 * Pastes a cut or copied keypad, a single keypad device or a sensor into the selected area's
 * device list, choosing the path by what the clipboard holds and whether it was cut.
 * PasteDeviceLocation is the entry point. In the engraving-copy context it sends the object to the
 * engraving paste methods. Otherwise it validates, sets the shared
 * ProjectModelView.PasteCommandInProgress flag, and calls Paste either directly or through
 * QuantumResiUtilities.AddDeviceToNextProcessor. Paste moves or copies the object and moves linked
 * zones first, recording them in zonesMovedCollection so that a PreValidationException can move
 * them back to the source area.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Collections.ObjectModel;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Collections.Concurrent;
    
    
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.Quote.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.DomainObjects;
    using DomainObjects = Belridor.Gulliver.DomainObjects;
    using Models = Belridor.Gulliver.ModelViews;

    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Executed when the paste device location command is invoked.
        /// </summary>
        private void PasteDeviceLocation(object parameter)
        {
            // The clipboard object is read once and passed to both Paste and the completion event,
            // so both use the same object even after Paste clears the clipboard on a cut.
            IContextAware cutObject = Clipboard.Instance.CurrentClipboardObject;
            // In the engraving-copy context only engraving data is pasted. Any other object type
            // falls through and does nothing, and the flag and completion event are skipped.
            if (Clipboard.Instance.CurrentUIContext == QuantumResiUIContext.CopyEngraving)
            {
                // A whole keypad and a single keypad device use different engraving paste methods,
                // and each return ends the command before the normal paste path.
                if (cutObject is ControlStationModelView)
                {
                    this.PasteDeviceLocationEngravingData(parameter);
                    return;
                }
                if (cutObject is ControlStationDeviceModelView)
                {
                    this.PasteEngravingData(parameter);
                    return;
                }
            }
            else
            {
                // The try/finally resets the in-progress flag even if validation, a dialog or the
                // paste throws; Paste also resets it in its own finally.
                try
                {
                    ApplicationViewModel mainViewModel = ApplicationViewModel.Instance;
                    // When validation fails, nothing is pasted and no completion event is
                    // published.
                    if (mainViewModel.ValidateCanExecutePasteOperation(QuantumResiI18NStringKey.MessagePasteInsideNonFinalCopy))
                    {
                        // For an excluded target area and a controllable clipboard device, the
                        // user must confirm. Declining returns before any state changes, and the
                        // finally still clears the flag.
                        if (this.SelectedArea.IsAreaExcludedFromVue() && ExcludedAreaFromVueHelper.IsDeviceControllable(this.SelectedModelInfo) && !ExcludedAreaFromVueHelper.GetUserResponse())
                        {
                            return;
                        }

                        // Set before the paste so that code reading
                        // ProjectModelView.PasteCommandInProgress sees a paste running. Both this
                        // finally and Paste's finally set it back to false.
                        ProjectModelView.PasteCommandInProgress = true;
                        // Closing the assignment popup and refreshing the copy-programming
                        // clipboard data both happen before Paste, on every paste that passed
                        // validation and the excluded-area check.
                        this.ClosePopupView("AssignmentView");
                        this.UpdateClipboardForCopyProgramming();

                        // With auto-assignment, Paste is handed to AddDeviceToNextProcessor as a
                        // callback together with the clipboard object; otherwise it runs directly.
                        // In the auto-assignment case, Paste rethrows non-colour
                        // PreValidationExceptions instead of showing them.
                        if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                        {
                            QuantumResiUtilities.AddDeviceToNextProcessor(new Action<IContextAware>(this.Paste), cutObject);
                        }
                        else
                        {
                            this.Paste(cutObject);
                        }

                        // The completion event is published after Paste returns, even when Paste
                        // returned early or showed an error. It is skipped only when an exception
                        // escapes Paste.
                        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.PasteDeviceCompleted, cutObject);
                        this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                    }
                }
                finally
                {
                    ProjectModelView.PasteCommandInProgress = false;
                }
            }
        }

        /// <summary>
        /// Called by the command to paste the cut object
        /// </summary>
        /// <param name="cutObject">The object that was cut</param>
        private void Paste(IContextAware cutObject)
        {
            // result marks a completed paste. Only when it is true is the clipboard cleared after
            // a cut, the selection moved, and pending copy/paste exceptions shown.
            bool result = false;
            // isCut is read for this view's UI context and decides between moving the original
            // object and pasting a copy of it.
            bool isCut = cutObject.IsCut[this.UIContext];
            // csModelView holds the keypad that received a cut device, so the catch block can
            // delete it when it is left empty after a limit error.
            ControlStationModelView csModelView = null;

            // sourceAreaModelView and zonesMovedCollection together let the catch block return the
            // zones moved into this area. The collection stays empty for sensors and for copies.
            AreaModelView sourceAreaModelView = null;
            Collection<ZoneModelView> zonesMovedCollection = new Collection<ZoneModelView>();

            try
            {
                // First branch handles a single device taken off a keypad. It is moved when cut
                // and pasted as a copy otherwise, either into an empty cell or onto the selected
                // keypad.
                if (cutObject is ControlStationDeviceModelView)
                {
                    ControlStationModelView parentControlStationModelView = (cutObject as ControlStationDeviceModelView).ParentModelView as ControlStationModelView;
                    ControlStationDeviceModelView sourceMvt = cutObject as ControlStationDeviceModelView;
                    // targetMvt starts as the source device and is replaced by the device that
                    // lands on the target keypad, so the later option check looks at the device
                    // actually in the target.
                    ControlStationDeviceModelView targetMvt = sourceMvt;
                    sourceAreaModelView = parentControlStationModelView.AreaModelView;
                    // reassignColors becomes true when FetchModelCorrespondingToFaceplateStyle
                    // finds a model matching the target keypad's faceplate style. The placed
                    // device then receives the target keypad's colour.
                    bool reassignColors = false;
                    if (parentControlStationModelView != null && isCut)
                    {
                        // Empty cell: linked zones move first so they already sit in this area
                        // when the device moves. A wall dimmer whose slider zones are not
                        // unassigned stops the paste with result still false.
                        if (this.SelectedDeviceModelView == null)
                        {
                            // Drop the selected ControlStationDevice to the empty location.
                            this.MoveAssociatedZoneOfHVAC(parentControlStationModelView);
                            this.MoveAssociatedZoneForControlStationDevice(sourceMvt, zonesMovedCollection);
                            if (parentControlStationModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.WallDimmer && !this.UnassignAssociatedZoneOfSlider(parentControlStationModelView))
                            {
                                return;
                            }

                            // MoveControlStationDevice returns the keypad that now holds the
                            // device, and that keypad is kept for the limit-error cleanup in the
                            // catch block.
                            csModelView = this.SelectedArea.MoveControlStationDevice(cutObject as ControlStationDeviceModelView);
                            result = true;
                        }
                        else if (this.SelectedDeviceModelView is ControlStationModelView)
                        {
                            // Drop the selected ControlStationDevice to the existing loadi.
                            csModelView = this.SelectedDeviceModelView as ControlStationModelView;
                            // The target keypad's first device is kept so its available options
                            // can be compared with the incoming device's options.
                            ControlStationDeviceModelView targetDevice = (ControlStationDeviceModelView)csModelView.DeviceModelViewCollection[0];
                            // The target keypad's colour is captured before the move because it is
                            // reapplied to the moved device when reassignColors is true.
                            ColorInfo selectedColor = csModelView.ColorInfo;
                            var modelViewWithEqvColor = this.FetchModelCorrespondingToFaceplateStyle(sourceMvt.ControlStationDeviceInfo, csModelView);
                            reassignColors = modelViewWithEqvColor != null;
                            this.MoveAssociatedZoneForControlStationDevice(sourceMvt, zonesMovedCollection);
                            // The colour prompt appears only when IsColorUpdateRequired reports a
                            // colour change for the incoming model, or for the equivalent-colour
                            // model if one was found. Cancel skips the move and leaves result
                            // false.
                            if (!IsColorUpdateRequired(csModelView, modelViewWithEqvColor ?? sourceMvt.ModelInfo) || this.MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.QRE_ColorChangeDialogMessage), CustomDialogIcons.Warning, null) == CustomDialogResults.OK)
                            {
                                // MoveDevice's return value decides whether this move counts as a
                                // completed paste.
                                result = this.MoveDevice(sourceMvt, csModelView, -1);
                                if (reassignColors)
                                {
                                    // The moved device is read as the last entry in the target
                                    // keypad's device list.
                                    targetMvt = (ControlStationDeviceModelView)csModelView.DeviceModelViewCollection.Last();
                                    SetColorInfo(targetMvt, selectedColor);
                                }

                                // When an international keypad's available options differ from
                                // those of the target's first device, UpdateAvailableOptions
                                // brings them into line.
                                if (sourceMvt.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad()
                                    && this.AreTaregtAndSouceUsingDifferentAvailableOptions(sourceMvt, targetDevice))
                                {
                                    this.UpdateAvailableOptions(sourceMvt, targetDevice);
                                }
                            }
                        }

                        // After a cut, a source keypad left with no devices is deleted. This runs
                        // for both empty-cell and existing-keypad targets.
                        if (parentControlStationModelView.DeviceModelViewCollection.Count == 0)
                        {
                            parentControlStationModelView.Delete();
                        }
                    }
                    else if (this.SelectedDeviceModelView == null)
                    {
                        // Copy & Paste
                        this.SelectedArea.PasteDevice(cutObject as ControlStationDeviceModelView);
                        // Pasting a copied device into an empty cell always counts as completed
                        // once PasteDevice returns without throwing.
                        result = true;
                    }
                    else if (this.SelectedDeviceModelView is ControlStationModelView)
                    {
                        // Copy & Paste the ControlStationDevice to the existing loads.
                        ControlStationModelView targetCSModelView = (ControlStationModelView)this.SelectedDeviceModelView;
                        // The first device of the target keypad serves as the reference for the
                        // available-options comparison further down.
                        ControlStationDeviceModelView targetDevice = (ControlStationDeviceModelView)targetCSModelView.DeviceModelViewCollection[0];
                        ColorInfo selectedColor = targetCSModelView.ColorInfo;
                        // This try only rethrows PreValidationException unchanged, so the
                        // exception still reaches the outer catch with its zone rollback and error
                        // handling.
                        try
                        {
                            var modelViewWithEqvColor = this.FetchModelCorrespondingToFaceplateStyle(sourceMvt.ControlStationDeviceInfo, targetCSModelView);
                            reassignColors = modelViewWithEqvColor != null;
                            if (!IsColorUpdateRequired(targetCSModelView, modelViewWithEqvColor ?? sourceMvt.ModelInfo) || this.MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.QRE_ColorChangeDialogMessage), CustomDialogIcons.Warning, null) == CustomDialogResults.OK)
                            {
                                // PasteDevice adds a copy while the source stays where it is, and
                                // the copy is read as the last device of the target keypad.
                                targetCSModelView.PasteDevice(sourceMvt);
                                targetMvt = (ControlStationDeviceModelView)targetCSModelView.DeviceModelViewCollection.Last();
                                if (reassignColors)
                                {
                                    SetColorInfo(targetMvt, selectedColor);
                                }

                                result = true;
                            }
                        }
                        catch (PreValidationException)
                        {
                            throw;
                        }

                        // This runs whether or not the user accepted the colour change. When the
                        // change was cancelled, targetMvt is still the source device.
                        if (targetMvt.ControlStationDeviceInfo.DeviceClassType.IsInternationalKeypad()
                                && this.AreTaregtAndSouceUsingDifferentAvailableOptions(targetMvt, targetDevice))
                        {
                            this.UpdateAvailableOptions(targetMvt, targetDevice);
                        }
                    }
                }
                else
                {
                    // Second branch handles a whole keypad or a sensor, moved on cut and copied
                    // otherwise. Every case that does not return early ends with result set to
                    // true.
                    if (cutObject is ControlStationModelView)
                    {
                        ControlStationModelView sourceCSModelView = cutObject as ControlStationModelView;
                        sourceAreaModelView = sourceCSModelView.AreaModelView;

                        // A copied 4-gang keypad with pedestal is refused with an error and
                        // nothing changes. Cutting one is still allowed.
                        if (!isCut && sourceCSModelView.Is4GangPicoWithPedestal)
                        {
                            MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(QuantumResiI18NStringKey.PedestalCannotBePasted), false);
                            return;
                        }

                        if (sourceCSModelView != null && isCut)
                        {
                            // Empty cell: the cut keypad goes to the end of the area's keypad
                            // list, using the current count as its index.
                            if (this.SelectedDeviceModelView == null)
                            {
                                // Drop the selected ControlStation to the empty location.
                                this.MoveAssociatedZoneOfHVAC(sourceCSModelView);
                                this.MoveAssociatedZoneForControlStation(sourceCSModelView, zonesMovedCollection);
                                if (sourceCSModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.WallDimmer && !this.UnassignAssociatedZoneOfSlider(sourceCSModelView))
                                {
                                    return;
                                }

                                // The thermostat zone's BACnet state is sampled before the move so
                                // that InformUser can compare it with the state after the move.
                                bool bacNetOnSourcePT = this.IsBACnetAssignedToHVACZone(sourceCSModelView);
                                this.SelectedArea.MoveDeviceGroup(this.SelectedArea.ControlStationModelViewCollection.Count, sourceCSModelView);
                                this.InformUser(bacNetOnSourcePT, sourceCSModelView);

                                // After the move, the first accessor, if there is one, becomes the
                                // selected accessor.
                                if (sourceCSModelView.Accessors.Count > 0)
                                {
                                    sourceCSModelView.SelectedAccessor = sourceCSModelView.Accessors[0];
                                }
                            }
                            else
                            {
                                // Occupied cell: the selected device's position in the combined
                                // keypad-and-sensor list is turned by GetDeviceLocation into the
                                // index passed to MoveDeviceGroup. Afterwards the moved keypad is
                                // put at the selected position.
                                DomainObjectModelViewBase selectedDevice = this.SelectedDeviceModelView;
                                int currentIndex = this.SelectedArea.ControlStationSensorModelViewCollection.IndexOf(selectedDevice);
                                int newIndex = this.GetDeviceLocation(currentIndex, typeof(ControlStationModelView));
                                this.MoveAssociatedZoneOfHVAC(sourceCSModelView);
                                this.MoveAssociatedZoneForControlStation(sourceCSModelView, zonesMovedCollection);
                                if (sourceCSModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.WallDimmer && !this.UnassignAssociatedZoneOfSlider(sourceCSModelView))
                                {
                                    return;
                                }

                                this.SelectedArea.MoveDeviceGroup(newIndex, sourceCSModelView);
                                this.UpdateAreaDevicesCollectionSortOrder(sourceCSModelView, currentIndex);
                            }
                        }
                        else if (this.SelectedDeviceModelView is ControlStationModelView)
                        {
                            // Paste the ControlStation to the existing CSContainer location.
                            this.SelectedArea.PasteDeviceLocation(cutObject as ControlStationModelView, (ControlStationModelView)this.SelectedDeviceModelView);
                        }
                        else
                        {
                            // Copy & Paste
                            this.SelectedArea.PasteDeviceLocation(cutObject as ControlStationModelView, null);
                        }
                    }
                    else if (cutObject is SensorGroupModelView || cutObject is SensorModelView)
                    {
                        // Sensor groups and single sensors share the SensorBaseModelView path. A
                        // cut moves the sensor base, and a copy pastes a new one.
                        SensorBaseModelView sourceSB = cutObject as SensorBaseModelView;
                        if (sourceSB != null && isCut)
                        {
                            if (this.SelectedDeviceModelView == null)
                            {
                                // Drop the selected SensorBase to the empty location.
                                this.SelectedArea.MoveSensorBase(0, sourceSB);
                            }
                            else
                            {
                                DomainObjectModelViewBase selectedDevice = this.SelectedDeviceModelView;
                                int currentIndex = this.SelectedArea.ControlStationSensorModelViewCollection.IndexOf(selectedDevice);
                                // Uses the same position mapping as for keypads, asking
                                // GetDeviceLocation for an index of the sensor-base type.
                                int newIndex = this.GetDeviceLocation(currentIndex, typeof(SensorBaseModelView));

                                this.SelectedArea.MoveSensorBase(newIndex, sourceSB);
                                this.UpdateAreaDevicesCollectionSortOrder(sourceSB, currentIndex);
                            }
                        }
                        else
                        {
                            // Copy & Paste
                            this.SelectedArea.PasteSensorBase(cutObject as SensorBaseModelView);
                            result = true;
                        }
                    }

                    // Every keypad or sensor path that gets here counts as a completed paste,
                    // including cut moves that set no result of their own.
                    result = true;
                }

                if (result)
                {
                    // Only a cut clears the clipboard, so a copied object can be pasted again.
                    if (isCut)
                    {
                        Clipboard.Instance.ClearClipboard();
                    }

                    // Empty cell selected, set it to the drop target.
                    if (this.SelectedDeviceModelView == null)
                    {
                        // When the drop target was an empty cell, the selection follows the pasted
                        // object. A single device selects its parent keypad, while keypads and
                        // sensors select themselves.
                        DomainObjectModelViewBase originalMvt = cutObject as DomainObjectModelViewBase;
                        if (originalMvt != null)
                        {
                            // Sometimes, for the Cut & Paste action, the selected area during drop is different from the control stations area
                            AreaModelView areaOfPastedControlStation = originalMvt.GetAncestorObject(ObjectType.Area) as AreaModelView;
                            // For a copy, the clipboard object is still the original, so it is
                            // selected only if it already lies in the selected area. For a cut,
                            // the original is the moved object and is always selected.
                            if (isCut || this.SelectedArea.Equals(areaOfPastedControlStation))
                            {
                                if (originalMvt is ControlStationDeviceModelView)
                                {
                                    this.SelectedDeviceModelView = originalMvt.ParentModelView;
                                }
                                else if (originalMvt is ControlStationModelView
                                        || originalMvt is SensorModelView || originalMvt is SensorGroupModelView)
                                {
                                    this.SelectedDeviceModelView = originalMvt;
                                }
                            }
                        }
                    }

                    // Non-fatal errors gathered by ClipboardContext during the paste are shown
                    // together in one message and then cleared, so they do not carry over to the
                    // next paste.
                    if (Infrastructure.GuiFramework.ClipboardContext.Instance.CopyPasteExceptions.Count > 0)
                    {
                        this.MessageDialogService.ShowError(Infrastructure.GuiFramework.ClipboardContext.Instance.GetMessageForAllExceptions(), false);
                        Infrastructure.GuiFramework.ClipboardContext.Instance.CopyPasteExceptions.Clear();
                    }
                }
            }
            catch (PreValidationException br)
            {
                // Rollback: each zone moved in during this paste is moved back to the source area,
                // at the index equal to that area's current zone count minus one.
                if (sourceAreaModelView != null)
                {
                    foreach (ZoneModelView movedZone in zonesMovedCollection)
                    {
                        sourceAreaModelView.MoveZone(sourceAreaModelView.ZoneModelViewCollection.Count - 1, movedZone);
                    }
                }

                // For the listed limit errors, a keypad left empty after a device move is deleted
                // and the method returns. Other errors, and keypads that still have devices, go on
                // to the checks below.
                if (br.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ExceedsMaxECO
                    || br.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ExceedsMaxQsWSCLimit
                    || br.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ExceedsMaxQsWSAreaLimit)
                {
                    if (csModelView != null)
                    {
                        if (csModelView.DeviceModelViewCollection.Count == 0)
                        {
                            csModelView.Delete();
                            return;
                        }
                    }
                }

                // An invalid colour error is resolved through rentable spaces. The occupancy
                // sensor comes from the first device of a pasted keypad, or is the clipboard
                // object itself for a single sensor; First throws if that device has no occupancy
                // sensor.
                if (br.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.InvalidColorSelection)
                {
                    SensorModelView sensorModelView = null;
                    ControlStationModelView csMV = cutObject as ControlStationModelView;
                    if (csMV != null)
                    {
                        sensorModelView = csMV.DeviceModelViewCollection[0].SensorModelViewCollection.First(sensor => sensor.ObjectType == ObjectType.OccupancySensor);
                    }
                    else
                    {
                        sensorModelView = cutObject as SensorModelView;
                    }

                    // Lists only the rentable spaces the sensor needs disabled that are not linked
                    // to the selected area. For example, spaces A and B checked against an area
                    // linked to B list just A, after a newline.
                    var rsNotPresent = sensorModelView.GetRentableSpacesToDisableGPD().Except(this.SelectedArea.Area.GetAssociatedRentableSpaces());
                    string namesOfRentableSpaces = "\n" + string.Join(", ", rsNotPresent.Select(rs => rs.Name));
                    // On Continue, presence detection is disabled for those spaces and Paste runs
                    // again with the same object. Cancel ends the paste.
                    if (this.MessageDialogService.ShowContinueCancel(br.Message + namesOfRentableSpaces, null, CustomDialogProminentButton.Cancel, CustomDialogIcons.Information) == CustomDialogResults.Continue)
                    {
                        RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rsNotPresent);
                        this.Paste(cutObject);
                    }
                }
                else
                {
                    // With auto-assignment, the exception is rethrown to whoever invoked the
                    // callback given to AddDeviceToNextProcessor. Otherwise its message is shown
                    // here.
                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
                    {
                        throw;
                    }

                    this.MessageDialogService.ShowError(br.Message, false);
                }
            }
            finally
            {
                // Runs on every exit, including early returns, so the flag is cleared and
                // RaiseProcessorLinkUpdateEvent fires once per Paste call, including each colour
                // retry.
                ProjectModelView.PasteCommandInProgress = false;
                QuantumResiUtilities.RaiseProcessorLinkUpdateEvent();
            }
        }

        /// <summary>
        /// Updates the current areas devices SortOrder property and control station CollectionSortOrder and programmable collection SortOrder property.
        /// </summary>
        /// <param name="modelView">The model view which changes location</param>
        /// <param name="index">Current index</param>
        private void UpdateAreaDevicesCollectionSortOrder(DomainObjectModelViewBase modelView, int index)
        {
            // UpdateIndexTo places the moved object at the index the selected device held, and
            // then the programmable device collection's sort order is refreshed.
            this.SelectedArea.ControlStationSensorModelViewCollection.UpdateIndexTo(modelView, index);
            this.SelectedArea.ProgrammableDeviceCollection.UpdateSortOrder();
        }

        /// <summary>
        /// This help method prompts the user to confirm the deletion when a wall dimmer's slider device is being cut or copied-pasted to the
        /// areas lobby. If the user chooses to proceed, call the UnassignMainSlidertoBrightness method in ControlStationDeviceModelView to
        /// unassign the sliders asociated zone.
        /// </summary>
        /// <param name="csModelView">The source ControlStationModelView.</param>
        /// <returns>True if the slider has no asociated zone, or if the user chooses to proceed with the unassignment is successful; false otherwise.</returns>
        private bool UnassignAssociatedZoneOfSlider(ControlStationModelView csModelView)
        {
            // Returns false without a prompt unless the keypad's first device is a wall dimmer and
            // the keypad belongs to another area. Within the same area nothing is unassigned, and
            // the caller stops the paste.
            bool canCutPaste = false;
            if (csModelView.DeviceModelViewCollection.Count > 0 && csModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.WallDimmer && csModelView.ParentModelView != this.SelectedArea)
            {
                bool preserveZones = false;
                var buttonResult = CustomDialogResults.None;
                var sliders = csModelView.DeviceModelViewCollection[0].ZoneControlUIModelViewCollection;
                // The user is asked at most once, at the first slider with a zone. Yes unassigns
                // that slider and every later assigned one with preserveZones false, and No
                // returns false before any slider changes.
                for (int i = 0; i < sliders.Count; i++)
                {
                    if (sliders[i].AssignedZone != null)
                    {
                        if (buttonResult == CustomDialogResults.None)
                        {
                            buttonResult = this.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(QuantumResiI18NStringKey.UnassignAssociatedZone, CultureInfo.CurrentUICulture), CustomDialogIcons.Information, null, true);
                            if (buttonResult == CustomDialogResults.Yes)
                            {
                                canCutPaste = true;
                            }
                            else
                            {
                                return canCutPaste;
                            }
                        }

                        sliders[i].UnassignZone(preserveZones);
                    }
                }

                // Reached after a Yes or when no slider had a zone, so both cases allow the paste.
                canCutPaste = true;
            }

            return canCutPaste;
        }

        /// <summary>
        /// True only when the keypad yields a thermostat zone, that zone's first associated zone
        /// control is not remote, and the zone has a BACnet id. First throws if the zone has no
        /// associated zone controls.
        /// </summary>
        private bool IsBACnetAssignedToHVACZone(ControlStationModelView controlStationModelView)
        {
            bool bacNetIdExistsOnSourcePT = false;
            ZoneModelView hvacZone = this.GetPalladiomThermostatHVACZone(controlStationModelView);
            if (hvacZone != null)
            {
                bacNetIdExistsOnSourcePT = !hvacZone.AssociatedZoneControlUIModelViewCollection.First().IsRemoteZone && hvacZone.HasBACNetId;
            }

            return bacNetIdExistsOnSourcePT;
        }

        private ZoneModelView GetPalladiomThermostatHVACZone(ControlStationModelView controlStationModelView)
        {
            ZoneModelView hvacZone = null;
            // Only a keypad whose first device has the thermostat class yields a zone, taken from
            // that device's first zone control. Otherwise, or when nothing is assigned, the result
            // is null.
            if (controlStationModelView.DeviceModelViewCollection.Count > 0 && controlStationModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.PalladiomThermostat)
            {
                hvacZone = controlStationModelView.DeviceModelViewCollection.First().ZoneControlUIModelViewCollection.First().AssignedZone;
            }

            return hvacZone;
        }

        /// <summary>
        /// Compares the BACnet state from before the move with the state after it. When the zone
        /// had an id before and none after, an information message naming the zone is shown.
        /// </summary>
        private void InformUser(bool bacNetIdExistsBeforeMove, ControlStationModelView controlStationModelView)
        {
            if (bacNetIdExistsBeforeMove)
            {
                bool bacNetIDExistsOnTargetPT = this.IsBACnetAssignedToHVACZone(controlStationModelView);
                var hvacZone = this.GetPalladiomThermostatHVACZone(controlStationModelView);
                if (!bacNetIDExistsOnTargetPT && hvacZone != null)
                {
                    this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(QuantumResiI18NStringKey.PalladiomThermostatBACnetRetainedInformationMessage, hvacZone.Name), null, false);
                }
            }
        }

        private void MoveAssociatedZoneOfHVAC(ControlStationModelView csModelView)
        {
            // For an EnclosedLEDSwitch keypad from another area, the zone linked to its first
            // switch leg is moved into the selected area. This move is not recorded in
            // zonesMovedCollection, so Paste's catch block leaves it in the selected area.
            if (csModelView.DeviceModelViewCollection.Count > 0 && csModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.EnclosedLEDSwitch)
            {
                if (csModelView.ParentModelView != this.SelectedArea)
                {
                    var switchLeg = csModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0];
                    var associatedZone = switchLeg.AssociatedZone;
                    if (associatedZone != null)
                    {
                        this.SelectedArea.MoveZone(associatedZone);
                    }
                }
            }
        }

        private void MoveAssociatedZoneForControlStation(ControlStationModelView csModelView, Collection<ZoneModelView> zonesMovedCollection)
        {
            // Only when the configured product type passes this check are zones moved for every
            // device of the keypad, each move adding to zonesMovedCollection. For other product
            // types nothing moves.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                foreach (ControlStationDeviceModelView deviceMC in csModelView.DeviceModelViewCollection)
                {
                    this.MoveAssociatedZoneForControlStationDevice(deviceMC, zonesMovedCollection);
                }
            }
        }
    }
}
