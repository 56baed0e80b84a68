/*
 * Assigns sensors to the sensor inputs of control stations and ballasts, checking each step with
 * the user through MessageDialogService. The first AssignSensorToSensorConnection overload carries
 * two flags, askBeforeReplacement and continueAssignment, through a fixed series of checks: type
 * compatibility, keypad limits, replacing a present sensor, resetting programming, the Functions
 * tab warning, and area occupancy or daylight programming loss. The final assignment happens when
 * either flag is still true. The second overload moves a sensor between connections, and the group
 * method spreads a sensor group over a ballast's free inputs. Several dialog results are also
 * written to the shared ContinueMultipleAssignment property.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// When nothing is selected in the Design context, selects the first zone control
        /// placeholder that belongs to selectedCSDModelView and the first of its sensor
        /// connections, so the screen always has something selected for the current device.
        /// </summary>
        private void SelectZoneControlUIPlaceHoldersAndSensorConnectionsOfCurrentCSD()
        {
            // ContainsContext is checked before the Design indexer is read, so only entries that
            // actually hold a Design selection value count as selected.
            List<SensorConnectionModelViewBase> selectedSensorConnectionMVs = selectedCSDModelView.SensorConnectionModelViewCollection.Where(sensorConnection => sensorConnection.IsSelected.ContainsContext(UIContext.Design)
                                                                                                                                        && sensorConnection.IsSelected[UIContext.Design]).ToList();

            List<ZoneControlUIPlaceHolder> selectedZoneControlUIPlaceHolders = selectedCSDModelView.ControlStationModelView.AllDevicesZoneControlUIPlaceHolderCollection.Where(zoneControl => zoneControl.IsSelected.ContainsContext(UIContext.Design) && zoneControl.IsSelected[UIContext.Design]).ToList();
            if (selectedSensorConnectionMVs.Count == 0 && selectedZoneControlUIPlaceHolders.Count == 0)
            {
                // Stops at the first placeholder whose device is the selected CSD, so only one
                // placeholder is selected even when several match.
                foreach (var item in selectedCSDModelView.ControlStationModelView.AllDevicesZoneControlUIPlaceHolderCollection)
                {
                    if (item.DeviceModelView == selectedCSDModelView)
                    {
                        item.IsSelected[UIContext.Design] = true;
                        break;
                    }
                }
                // The unconditional break means only the first sensor connection is selected; an
                // empty collection leaves no connection selected.
                foreach (var sensorConnection in selectedCSDModelView.SensorConnectionModelViewCollection)
                {
                    sensorConnection.IsSelected[UIContext.Design] = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Asks the user for confirmation before device is unassigned from a standalone link
        /// </summary>
        /// <returns></returns>
        private bool AskBeforeDeviceUnassignmentFromStandaloneLink(SensorConnectionModelViewBase sensorConnectionModelView)
        {
            // Returns true only when the user chooses Ok. The device is then unassigned through
            // its link's UnassignLinkNode, using the node that owns the link assignment. Cancel
            // leaves the link untouched.
            bool isDeviceUnassigned = false;
            var unassignMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnassignFromCurrentLinkToAssignSensorConnection, CultureInfo.CurrentUICulture);
            if (MessageDialogService.ShowOkCancel(unassignMessage, CustomDialogIcons.Alert, null) == CustomDialogResults.OK)
            {
                DeviceModelViewBase deviceMV = sensorConnectionModelView.DeviceModelView;
                deviceMV.LinkToCommunicationsMasterDevice.UnassignLinkNode(deviceMV.LinkNodeResponsibleForLinkAssignment);
                isDeviceUnassigned = true;
            }
            return isDeviceUnassigned;
        }

        /// <summary>
        /// Checks if it is possible to assign selected sensor to selected sensor connection and assigns sensor if possible
        /// </summary>
        /// <param name="sensorModelView"></param>
        /// <returns></returns>
        private AssignmentStatus AssignSensorToSensorConnection(SensorConnectionModelViewBase sensorConnectionModelView, SensorModelView sensorModelView, SensorModelView alreadyAssignedSensor = null)
        {
            // Stays UnSuccessful unless the final assignment step runs. It becomes
            // UnSuccessfulWithConfirmationMessage when the user declines a programming-reset or
            // warning dialog.
            AssignmentStatus assignmentStatus = AssignmentStatus.UnSuccessful;
            if (sensorConnectionModelView.DeviceModelView != null)
            {
                bool continueAssignment = true;

                // SensorTypes is used as a bit set: any shared flag counts as compatible. For
                // example, a connection that accepts Daylight and Infrared accepts a Daylight
                // sensor, because the AND is non-zero.
                if ((sensorConnectionModelView.SensorConnectionDetailInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > 0)
                {
                    // Starts true only for an empty connection. Later steps set it back to true
                    // after a confirmed replacement or reset, or clear it when the user declines.
                    // Together with continueAssignment, it decides the final assignment.
                    bool askBeforeReplacement = sensorConnectionModelView.SensorModelViewCollection.Count == 0;
                    ControlStationDeviceModelView controlStation = sensorConnectionModelView.ParentModelView as ControlStationDeviceModelView;

                    if (controlStation != null && controlStation.IsKeypad)
                    {
                        // Outside QuantumResi and RadioRa3 product types, a keypad rejects a
                        // sensor that reports it cannot take more sensors. Both flags are cleared,
                        // so the rest of the method only shows further dialogs and never assigns.
                        if (!sensorModelView.CanAssignMoreSensor && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                        {
                            MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.KeypadDoesntSupportMoreThanOneOccupancySensorError, null), false);
                            continueAssignment = askBeforeReplacement = false;
                        }

                        // Custom QS keypads skip this check. For other keypads that cannot take
                        // this sensor type, the user must agree to unassign the device from its
                        // standalone link before assignment can continue.
                        if (!controlStation.IsCustomQSKeypad && !controlStation.CanAssignSensor(sensorModelView.SensorInfo.SensorTypes))
                        {
                            if (!AskBeforeDeviceUnassignmentFromStandaloneLink(sensorConnectionModelView))
                            {
                                continueAssignment = askBeforeReplacement = false;
                            }
                        }
                    }

                    string silentAssignmentMessage = string.Empty;
                    CustomDialogResults dialogResult = CustomDialogResults.None;

                    // Runs only when the connection already holds sensors and no earlier check
                    // stopped the flow. The message is set here even when no dialog ends up shown,
                    // and the reset step below depends on that.
                    if (sensorConnectionModelView.SensorModelViewCollection.Any() && continueAssignment)
                    {
                        silentAssignmentMessage = languageManager.GetString(I18NStringKey.AssignmentwillreplaceexistingSensorAreYouSureyouwanttocontinue,CultureInfo.CurrentUICulture);
                        // MyRoom sensors never add the programming-reset warning to the
                        // replacement prompt. Other sensors add it only when the connection has
                        // programming.
                        if (sensorModelView.SensorInfo.SensorTypes != SensorTypes.MyRoom
                            && sensorConnectionModelView.ProgrammingModelView != null
                            && sensorConnectionModelView.ProgrammingModelView.IsProgrammed())
                        {
                            silentAssignmentMessage += languageManager.GetString(I18NStringKey.ChangingDeviceWillResetDeviceProgramming, CultureInfo.CurrentUICulture);
                        }

                        // Reassigning a sensor already on this connection is refused when the
                        // first sensor is occupancy, a MyRoom door sensor or MyRoom. Otherwise it
                        // is treated as a confirmed Yes without a prompt.
                        if (sensorConnectionModelView.SensorModelViewCollection.Contains(sensorModelView))
                        {
                            if (sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.Occupancy ||
                                    sensorConnectionModelView.SensorModelViewCollection[0].IsMyRoomDoorSensor ||
                                    sensorConnectionModelView.SensorModelViewCollection[0].SensorTypes == SensorTypes.MyRoom)
                            {
                                MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnableToAssignAnotherSensor, null), false);
                                dialogResult = CustomDialogResults.Cancel;
                            }
                            else
                            {
                                dialogResult = CustomDialogResults.Yes;
                            }
                        }
                        else if ((sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes != SensorTypes.Occupancy &&
                                    ((sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes & SensorTypes.MyRoomDoor) == 0)) ||
                                    alreadyAssignedSensor != null)
                        {
                            dialogResult = MessageDialogService.ShowYesNo(silentAssignmentMessage, CustomDialogIcons.Alert);
                        }
                        if (dialogResult == CustomDialogResults.Yes)
                        {
                            // Only the first sensor's type is checked. A daylight first sensor
                            // goes through the view model's own UnassignSensor, which receives the
                            // whole connection; other cases unassign sensors directly on the
                            // connection.
                            if (sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel)
                            {
                                UnassignSensor(sensorConnectionModelView);
                            }
                            else if (alreadyAssignedSensor != null)
                            {
                                // If the replaced sensor's type differs from the new one, or the
                                // new sensor is a third-party occupancy sensor, every sensor on
                                // the connection is removed. Otherwise only alreadyAssignedSensor
                                // is removed.
                                if (alreadyAssignedSensor.SensorInfo.SensorTypes != sensorModelView.SensorInfo.SensorTypes || (sensorModelView.IsThirdPartyOccSensor))
                                {
                                    IList<SensorModelView> sensorConnectionSensors = new List<SensorModelView>();
                                    //Adding this to get all the sensors assigned to this sensorconnection.
                                    //Because iterating through the real collection results in 'Collection was changed' exception as we are unassigning inside the for loop.
                                    foreach (SensorModelView item in sensorConnectionModelView.SensorModelViewCollection)
                                    {
                                        sensorConnectionSensors.Add(item);
                                    }
                                    foreach (SensorModelView item in sensorConnectionSensors)
                                    {
                                        sensorConnectionModelView.UnassignSensor(item);
                                    }
                                }
                                else
                                {
                                    sensorConnectionModelView.UnassignSensor(alreadyAssignedSensor);
                                }
                            }
                            else
                            {
                                // With no specific sensor to replace, only the first sensor on the
                                // connection is removed.
                                sensorConnectionModelView.UnassignSensor(sensorConnectionModelView.SensorModelViewCollection[0]);
                            }
                            askBeforeReplacement = true;
                        }
                        else if (dialogResult == CustomDialogResults.Cancel)
                        {
                            continueAssignment = askBeforeReplacement = false;
                        }
                    }

                    // MyRoom sensors skip the programming-reset step, and so does a connection
                    // whose first sensor is a MyRoom door sensor.
                    if (sensorModelView.SensorInfo.SensorTypes != SensorTypes.MyRoom)
                    {
                        if ((sensorConnectionModelView.SensorModelViewCollection.Count <= 0) || (!sensorConnectionModelView.SensorModelViewCollection[0].IsMyRoomDoorSensor))
                        {
                            // The check uses the collection as it stands after any unassignment
                            // above, so an emptied connection always gets here.
                            if (continueAssignment && sensorConnectionModelView.ProgrammingModelView != null && sensorConnectionModelView.ProgrammingModelView.IsProgrammed())
                            {
                                bool replacementConfirmed = askBeforeReplacement;
                                askBeforeReplacement = false;
                                dialogResult = CustomDialogResults.Yes;
                                // If the replacement above was confirmed, silentAssignmentMessage is
                                // already non-empty, so the reset is taken as confirmed and no
                                // second dialog is shown. Otherwise the user sees a separate
                                // reset prompt.
                                if (string.IsNullOrEmpty(silentAssignmentMessage) || !replacementConfirmed)
                                {
                                    silentAssignmentMessage = languageManager.GetString(I18NStringKey.ChangingDeviceWillResetDeviceProgramming, null);
                                    dialogResult = MessageDialogService.ShowYesNo(silentAssignmentMessage, CustomDialogIcons.Alert);
                                }
                                if (dialogResult == CustomDialogResults.Yes)
                                {
                                    sensorConnectionModelView.ProgrammingModelView.Reset();
                                    askBeforeReplacement = true;
                                }
                                else
                                {
                                    continueAssignment = false;
                                    // A declined reset records
                                    // UnSuccessfulWithConfirmationMessage. askBeforeReplacement
                                    // was cleared just above, so the final assignment step is
                                    // skipped.
                                    assignmentStatus = AssignmentStatus.UnSuccessfulWithConfirmationMessage;
                                }
                            }
                        }
                    }
                    // The parent is used both for the Functions tab check and as the control
                    // station passed to the programming-loss helpers below.
                    DeviceModelViewBase deviceMV = sensorConnectionModelView.ParentModelView as DeviceModelViewBase;
                    // The warning appears only when every condition holds: Functions tab support,
                    // the MyRoom flag on the sensor, the flow still continuing, the device having
                    // button groups, the device not being a QSWireless2SceneDimmer, and the first
                    // button group's template Id not being 70u.
                    if (GulliverConfiguration.Instance.ProductType.IsFunctionsTabSupported()
                        && (sensorModelView.SensorInfo.SensorTypes & SensorTypes.MyRoom) == SensorTypes.MyRoom
                        && askBeforeReplacement && continueAssignment
                        && deviceMV.ChildButtonGroupModelViewCollection.Count > 0
                        && deviceMV.ModelInfo.FamilyCategoryInfoList[0].FamilyType != FamilyType.QSWireless2SceneDimmer
                        && deviceMV.ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo.Id != 70u
                        )
                    {
                        // The Ok or Cancel answer sets both local flags and
                        // ContinueMultipleAssignment, so declining stops this assignment and also
                        // records the refusal on the shared property.
                        askBeforeReplacement = MessageDialogService.ShowOkCancel(ViewModelBase.languageManager.GetString(I18NStringKey.AssigningSensorPopUpMessage, null), CustomDialogIcons.AttentionNew, ViewModelBase.languageManager.GetString(I18NStringKey.WarningHeader, null)) == CustomDialogResults.OK;
                        ContinueMultipleAssignment = askBeforeReplacement;
                        continueAssignment = askBeforeReplacement;
                        if (!continueAssignment)
                        {
                            assignmentStatus = AssignmentStatus.UnSuccessfulWithConfirmationMessage;
                        }
                    }

                    // Tracks whether the area occupancy dialog was shown, so the daylight dialog
                    // below is never shown in the same call.
                    bool isAreaOccupancyConfirmationShown = false;
                    if (askBeforeReplacement && continueAssignment)
                    {
                        // The sensor is passed as OccupancySensorModelView, so non-occupancy
                        // sensors reach the helper as null. A dialog appears only when the helper
                        // reports deletion and returns a message.
                        var (isAreaOccupancyProgrammingDeleted, areaOccupancySilentAssignmentMessage) = QuantumResiUtilities.CanAreaOccupancyProgrammingDeletedOnAssignment(deviceMV as ControlStationDeviceModelView, sensorModelView as OccupancySensorModelView);

                        if(isAreaOccupancyProgrammingDeleted && areaOccupancySilentAssignmentMessage != null)
                        {
                            // Continue keeps assignment going; Cancel, the prominent button, stops
                            // it and records UnSuccessfulWithConfirmationMessage.
                            askBeforeReplacement = MessageDialogService.ShowContinueCancel(areaOccupancySilentAssignmentMessage, ViewModelBase.languageManager.GetString(I18NStringKey.WarningHeader, null), CustomDialogProminentButton.Cancel, CustomDialogIcons.AttentionNew) == CustomDialogResults.Continue;
                            ContinueMultipleAssignment = askBeforeReplacement;
                            continueAssignment = askBeforeReplacement;
                            if (!askBeforeReplacement)
                            {
                                assignmentStatus = AssignmentStatus.UnSuccessfulWithConfirmationMessage;
                            }
                            isAreaOccupancyConfirmationShown = true;
                        }

                    }

                    // Runs only for daylight sensors when askBeforeReplacement is still true and
                    // no area occupancy dialog appeared.
                    if (!isAreaOccupancyConfirmationShown && askBeforeReplacement && ((SensorBaseModelView)sensorModelView).IsDaylightSensor)
                    {
                        var (isDaylightProgrammingDeleted, daylightSilentAssignmentMessage) = QuantumResiUtilities.CanDaylightProgrammingDeletedOnAssignment(deviceMV as ControlStationDeviceModelView, sensorModelView);
                        if(isDaylightProgrammingDeleted && daylightSilentAssignmentMessage != null)
                        {
                            askBeforeReplacement = MessageDialogService.ShowContinueCancel(daylightSilentAssignmentMessage, ViewModelBase.languageManager.GetString(I18NStringKey.WarningHeader, null), CustomDialogProminentButton.Cancel, CustomDialogIcons.AttentionNew) == CustomDialogResults.Continue;
                            // continueAssignment and ContinueMultipleAssignment are always cleared
                            // here, so after this dialog the final step runs only if the user
                            // chose Continue.
                            ContinueMultipleAssignment = false;
                            continueAssignment = false;
                            if (!askBeforeReplacement)
                            {
                                assignmentStatus = AssignmentStatus.UnSuccessfulWithConfirmationMessage;
                            }
                        }
                    }

                    // Either flag is enough. For example, an occupied occupancy connection left
                    // with dialogResult None still has continueAssignment true, so AssignSensor
                    // runs while askBeforeReplacement is false.
                    if (askBeforeReplacement || continueAssignment)
                    {
                        sensorConnectionModelView.AssignSensor(sensorModelView);
                        // RefreshSuccessfulAssignment runs only after a real assignment. Every
                        // path that skips it leaves the status unsuccessful.
                        RefreshSuccessfulAssignment(sensorModelView);
                        assignmentStatus = AssignmentStatus.Successful;
                    }
                }
                else
                {
                    string sensorNotSupportedErrorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.TheProgrammingModelDoesNotSupportThisSensorPleaseSelectAnotherDeviceMessage, null);
                    MessageDialogService.ShowError(sensorNotSupportedErrorMessage, false);
                }
            }
            else if (selectedCSDModelView != null && !selectedCSDModelView.AssignToNextAvailableSensorConnection(sensorModelView))
            {
                string sensorNotSupportedErrorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.TheProgrammingModelDoesNotSupportThisSensorPleaseSelectAnotherDeviceMessage, null);
                MessageDialogService.ShowError(sensorNotSupportedErrorMessage, false);
            }
            return assignmentStatus;
        }

        /// <summary>
        /// Moves a sensor from oldSensorConnectionModelView to a new connection and returns true
        /// only when AssignSensor was called. When the new connection has sensors, the old
        /// connection must also have at least one, because index 0 of both is read.
        /// </summary>
        private bool AssignSensorToSensorConnection(SensorConnectionModelViewBase newSensorConnectionModelView, SensorConnectionModelViewBase oldSensorConnectionModelView, SensorModelView sensorModelView)
        {
            bool isAssigned = false;
            if (newSensorConnectionModelView != null && newSensorConnectionModelView.DeviceModelView != null)
            {
                if ((newSensorConnectionModelView.SensorConnectionDetailInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > 0)
                {
                    // Starts true only when the target connection is empty. A non-empty target can
                    // still continue if the user confirms clearing the old connection.
                    bool continueAssignment = newSensorConnectionModelView.SensorModelViewCollection.Count == 0;
                    string silentAssignmentMessage = string.Empty;

                    if (newSensorConnectionModelView.SensorModelViewCollection.Count > 0)
                    {
                        // Only the first sensors' types are compared. If they match, the user is
                        // asked to clear the old connection; if they differ, the method returns
                        // false with no dialog from this method.
                        if (oldSensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == newSensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes)
                        {
                            continueAssignment = UnassignBallastSensorAfterConfirmation(oldSensorConnectionModelView);
                        }
                        else
                        {
                            DeviceUtils.GetErrorMessageForSensorMaxLimitOnSensorConnection(sensorModelView.SensorInfo.SensorTypes);
                            return false;
                        }
                    }
                    else if (newSensorConnectionModelView.SensorModelViewCollection.Count == 0 && oldSensorConnectionModelView.SensorModelViewCollection.Count > 0)
                    {
                        continueAssignment = UnassignBallastSensorAfterConfirmation(oldSensorConnectionModelView);
                    }
                    else if (sensorModelView.SensorInfo.SensorTypes != SensorTypes.MyRoom
                        && newSensorConnectionModelView.ProgrammingModelView != null && newSensorConnectionModelView.ProgrammingModelView.IsProgrammed())
                    {
                        continueAssignment = false;
                        silentAssignmentMessage = ViewModelBase.languageManager.GetString(I18NStringKey.ChangingDeviceWillResetDeviceProgramming, null);
                        if (MessageDialogService.ShowYesNo(silentAssignmentMessage, CustomDialogIcons.Alert) == CustomDialogResults.Yes)
                        {
                            newSensorConnectionModelView.ProgrammingModelView.Reset();
                            continueAssignment = true;
                        }
                    }

                    if (continueAssignment)
                    {
                        newSensorConnectionModelView.AssignSensor(sensorModelView);
                        isAssigned = true;
                    }
                }
                else
                {
                    string sensorNotSupportedErrorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.TheProgrammingModelDoesNotSupportThisSensorPleaseSelectAnotherDeviceMessage, null);
                    MessageDialogService.ShowError(sensorNotSupportedErrorMessage, false);
                }
            }
            else if (selectedCSDModelView != null && !selectedCSDModelView.AssignToNextAvailableSensorConnection(sensorModelView))
            {
                string sensorNotSupportedErrorMessage = ViewModelBase.languageManager.GetString(I18NStringKey.TheProgrammingModelDoesNotSupportThisSensorPleaseSelectAnotherDeviceMessage, null);
                MessageDialogService.ShowError(sensorNotSupportedErrorMessage, false);
            }
            return isAssigned;
        }

        /// <summary>
        /// Asks once whether to replace the existing sensor, then removes the first sensor on the
        /// given connection and returns true; No returns false and changes nothing. The collection
        /// must not be empty, because index 0 is read before removal.
        /// </summary>
        private bool UnassignBallastSensorAfterConfirmation(SensorConnectionModelViewBase sensorConnectionMV)
        {
            string confirmationMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AssignmentwillreplaceexistingSensorAreYouSureyouwanttocontinue, null);

            if (MessageDialogService.ShowYesNo(confirmationMessage, CustomDialogIcons.Alert) == CustomDialogResults.Yes)
            {
                // A daylight first sensor goes through the view model's UnassignSensor, which
                // takes the whole connection. Any other type is removed from the connection
                // directly.
                if (sensorConnectionMV.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel)
                {
                    UnassignSensor(sensorConnectionMV);
                }
                else
                {
                    sensorConnectionMV.UnassignSensor(sensorConnectionMV.SensorModelViewCollection[0]);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when one of the two group helpers below reports success. A missing
        /// device group, an empty group, no suitable ballast, or a failed
        /// HasMoreThan16DaylightSensorsProgrammed check all return false.
        /// </summary>
        private bool AssignSensorGroupToNewBallastSensorConnections(SensorGroupModelView sensorGroupModelView)
        {
            // The first search asks for a ballast with free Daylight and Infrared inputs. If none
            // is found, Infrared is dropped and a Daylight-only ballast is tried.
            List<SensorTypes> sensorTypes = new List<SensorTypes>();
            sensorTypes.Add(SensorTypes.LightLevel);
            sensorTypes.Add(SensorTypes.Infrared);

            DeviceGroupModelViewBase deviceGroup = SelectedDeviceModelView as DeviceGroupModelViewBase;
            if (deviceGroup != null && deviceGroup.DeviceModelViewCollection != null && deviceGroup.DeviceModelViewCollection.Count > 0)
            {
                // Only the first device of the selected group, quantitySet, is searched for a
                // ballast.
                DeviceModelViewBase quantitySet = deviceGroup.DeviceModelViewCollection[0];
                EnclosureDeviceModelView ballastInEnclosure = quantitySet.GetBallastWithAvailableSensorConnections(sensorTypes);
                if (ballastInEnclosure != null)
                {
                    if (DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(ballastInEnclosure, SensorTypes.LightLevel))
                    {
                        // Each child sensor is mapped to a connection found through the first
                        // connection's device for that sensor's type. Dictionary.Add throws if the
                        // same sensor appears twice in ChildSensors.
                        Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorGroupCompatibleConnection = new Dictionary<SensorModelView, SensorConnectionModelViewBase>();
                        foreach (SensorModelView sensor in sensorGroupModelView.ChildSensors)
                        {
                            SensorConnectionModelViewBase compatibleSensorConnection = ballastInEnclosure.SensorConnectionModelViewCollection[0].DeviceModelView.GetCompatibleSensorConnection(ballastInEnclosure.SensorConnectionModelViewCollection[0], sensor.SensorInfo.SensorTypes);
                            sensorGroupCompatibleConnection.Add(sensor, compatibleSensorConnection);
                        }
                        return AssignSensorsOfSensorGroupOnSensorConnections(sensorGroupCompatibleConnection);
                    }
                }
                else
                {
                    // In the Daylight-only case the whole group is handed to
                    // AssignSensorGroupToSensorConnections, starting from the ballast's first
                    // sensor connection rather than a per-sensor mapping.
                    sensorTypes.Remove(SensorTypes.Infrared);
                    ballastInEnclosure = quantitySet.GetBallastWithAvailableSensorConnections(sensorTypes);
                    if (ballastInEnclosure != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(ballastInEnclosure, SensorTypes.LightLevel))
                    {
                        return AssignSensorGroupToSensorConnections(ballastInEnclosure.SensorConnectionModelViewCollection[0], sensorGroupModelView);
                    }
                }
            }
            return false;
        }
    }
}
