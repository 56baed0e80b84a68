/*
 * Handles editing actions in the device-location editor for grouped sensors, zone fixtures, I/O
 * options, and cut/copy. When a sensor group is dropped on a controller or ballast sensor
 * connection, each group sensor is mapped to a target connection and the drop is refused with an
 * error if any of them already sits on a processor connection. Otherwise the user is asked whether
 * to move daylight or occupancy sensors that are already assigned, and AssignSensorGroupSensors
 * then detaches and reattaches the sensors. Changing a zone's fixture goes through stairwell and
 * ecosystem confirmations, and a PreValidationException from a business rule is recovered by
 * adapting the fixture or the remote controls. The remaining methods list a station's or sensor's
 * input/output option types and route cut/copy payloads by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Unity;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using LG3= Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Windows.Themes;
using System.Collections.Concurrent;
using System.Threading.Tasks.Dataflow;
using Belridor.Gulliver.QuantumResi;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Represents the view model the device location editor for the cable runs view.
    /// </summary>
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Properties

        /// <summary >
        /// Assign the sensor group to sensor connections
        /// </summary>
        /// <param name="sensorConnectionModelView">Represents sensor connection model view object</param>
        /// <param name="sensorGroupModelView">Represents sensor group model view object</param>
        private bool AssignSensorGroupToSensorConnections(SensorConnectionModelViewBase sensorConnectionModelView, SensorGroupModelView sensorGroupModelView)
        {
            // Handles a sensor group dropped on a controller sensor connection. It maps each
            // sensor to a target connection, asks whether to move sensors that are already
            // assigned, and hands the decision to AssignSensorGroupSensors. Returns true only when
            // at least one sensor was assigned.
            bool isSensorsAssigned = false;
            bool isAnySensorAssignedToProcessor = false;

            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection;
            // Maps each sensor of the group to the connection it should land on. A null map means
            // the group cannot be placed here, and the method returns false without prompting.
            sensorConnectionModelViewCollection = sensorConnectionModelView.DeviceModelView.GetSensorConnectionsForSensorGroup(sensorGroupModelView, sensorConnectionModelView, false);

            if (sensorConnectionModelViewCollection != null)
            {
                bool isDaylightSensorConnectionAssigned = false;
                bool isIRSensorConnectionAssigned = false;

                // The out flags tell whether the daylight and occupancy (IR) connections are
                // already taken. A true return value stops all assignment and triggers the drop
                // error at the end.
                isAnySensorAssignedToProcessor = DeviceUtils.FindAssignmentStatusOfIRAndDaylightSensorsOnSensorConnection(sensorConnectionModelViewCollection, ref isDaylightSensorConnectionAssigned, ref isIRSensorConnectionAssigned);

                if (!isAnySensorAssignedToProcessor)
                {
                    bool canAssignSensors = false;

                    EnclosureDeviceModelView currentBallast = sensorConnectionModelView.BallastOfSensorConnection;

                    // With neither connection taken, the dialog helper returns None without
                    // prompting, so the final else runs and assignment is allowed. For example, a
                    // controller with both flags false goes straight to
                    // AssignSensorsOfSensorGroupOnSensorConnections.
                    CustomDialogResults dialogResult = ShowDialogsForSensorGroup(isDaylightSensorConnectionAssigned, isIRSensorConnectionAssigned);

                    if (dialogResult == CustomDialogResults.Yes)
                    {
                        // Yes frees the group's current connections only when the ballast is known
                        // and HasMoreThan16DaylightSensorsProgrammed reports true. In any other
                        // Yes case canAssignSensors stays false and AssignSensorGroupSensors
                        // decides from the daylight flag alone.
                        if (currentBallast != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(currentBallast, SensorTypes.LightLevel))
                        {
                            canAssignSensors = UnassignSensorsOfSensorGroupFromSensorConnections(sensorConnectionModelViewCollection);
                        }
                    }
                    else if (dialogResult == CustomDialogResults.Cancel) 
                    {
                        // Do not assign the sensor group, just return.
                        return false;
                    }
                    else
                    { 
                        // No and None both land here; the full assignment proceeds only when
                        // nothing is taken.
                        if (!isDaylightSensorConnectionAssigned && !isIRSensorConnectionAssigned)
                        {
                            canAssignSensors = true;
                        }
                    }
                    isSensorsAssigned = AssignSensorGroupSensors(canAssignSensors, isDaylightSensorConnectionAssigned, sensorConnectionModelViewCollection, sensorConnectionModelView);
                }
            }

            // Sits outside the branch above, so the error appears whenever a processor assignment
            // was reported, and the method then returns false.
            if (isAnySensorAssignedToProcessor)
            {
                string messageEx = languageManager.GetString(I18NStringKey.QRI_Phrase_DeviceLocationDropError);

                MessageDialogService.ShowError(messageEx);
            }

            return isSensorsAssigned;
        }

        /// <summary >
        /// Assign the sensor group to ballast sensor connections
        /// </summary>
        /// <param name="sensorConnectionModelView">Represents sensor connection model view object</param>
        /// <param name="sensorGroupModelView">Represents sensor group model view object</param>
        private bool AssignSensorGroupToBallastSensorConnections(SensorConnectionModelViewBase sensorConnectionModelView, SensorGroupModelView sensorGroupModelView)
        {
            // Ballast variant of the sensor-group drop, using the same mapping and processor
            // check. An untaken daylight connection must first pass CanAssignCeilingOnBallast, and
            // the prompts depend on the type of the sensor already on the drop target. A
            // PreValidationException from any step is shown as an error and the method returns
            // false.
            bool isSensorsAssigned = false;
            bool isAnySensorAssignedToProcessor = false;

            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection;
            sensorConnectionModelViewCollection = sensorConnectionModelView.DeviceModelView.GetSensorConnectionsForSensorGroup(sensorGroupModelView, sensorConnectionModelView, false);

            try
            {
                if (sensorConnectionModelViewCollection != null)
                {
                    bool isDaylightSensorConnectionAssigned = false;
                    bool isIRSensorConnectionAssigned = false;

                    isAnySensorAssignedToProcessor = DeviceUtils.FindAssignmentStatusOfIRAndDaylightSensorsOnSensorConnection(sensorConnectionModelViewCollection, ref isDaylightSensorConnectionAssigned, ref isIRSensorConnectionAssigned);

                    // This runs before the processor check, so a refused ceiling check returns
                    // false without showing the drop error.
                    if (!isDaylightSensorConnectionAssigned)
                    {
                        if (!CanAssignCeilingOnBallast())
                        {
                            return false;
                        }
                    }

                    if (!isAnySensorAssignedToProcessor)
                    {
                        bool canAssignSensors = false;
                        // None is kept when no prompt is shown, as on the confirmation path below.
                        CustomDialogResults dialogResult = CustomDialogResults.None;

                        EnclosureDeviceModelView currentBallast = sensorConnectionModelView.BallastOfSensorConnection;

                        // Both operands are plain bools, so the non-short-circuit OR gives the
                        // same result as ||.
                        if (isDaylightSensorConnectionAssigned | isIRSensorConnectionAssigned)
                        {
                            // Daylight sensor connection is assigned to processor, prompt the user to unassign and proceed with new assignment
                            if (sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel || sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.EvolveDaylight)
                            {
                                // The drop target's first sensor is indexed here, so this path
                                // expects the connection to already hold a sensor. Only Daylight
                                // and EvolveDaylight targets get this prompt; any other type takes
                                // the max-limit path below.
                                dialogResult = DeviceUtils.ShowDialogsForSensorGroupOnBallastSensorConnection(isDaylightSensorConnectionAssigned, isIRSensorConnectionAssigned);

                                // A No answer returns false for a Daylight target. For an
                                // EvolveDaylight target it falls through with canAssignSensors
                                // false, so AssignSensorGroupSensors decides from the daylight
                                // flag.
                                if (dialogResult == CustomDialogResults.Yes)
                                {
                                    // As in the controller variant, Yes frees the group's
                                    // connections only when the ballast is known and over its
                                    // daylight limit.
                                    if (currentBallast != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(currentBallast, SensorTypes.LightLevel))
                                    {
                                        canAssignSensors = UnassignSensorsOfSensorGroupFromSensorConnections(sensorConnectionModelViewCollection);
                                    }
                                }
                                else if (dialogResult == CustomDialogResults.Cancel ||
                                    (dialogResult == CustomDialogResults.No && sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel))
                                {
                                    // Do not assign the sensor group, just return.
                                    return false;
                                }
                            }
                            else
                            {
                                // Sensor max limit is reached already on processor, just return to avoid assignment of more sensors.
                                DeviceUtils.GetErrorMessageForSensorMaxLimitOnSensorConnection(sensorGroupModelView.ChildSensors.ElementAt(0).SensorInfo.SensorTypes);
                                return false;
                            }
                        }
                        else
                        {
                            // Daylight sensor connection is not assigned to anything, need to confirm before proceed
                            if (ConfirmSensorAssignment())
                            {
                                // If the user confirms but the ballast is not over its daylight
                                // limit, canAssignSensors stays false. Because the daylight flag
                                // is false here, AssignSensorGroupSensors still detaches the group
                                // and reattaches every non-EvolveDaylight sensor.
                                if (currentBallast != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(currentBallast, SensorTypes.LightLevel))
                                {
                                    //Yes by default happens when there is only one daylight sensor on loop and max ballast limit already reached, unassign the daylight sensor here.
                                    sensorConnectionModelView.UnassignSensor(sensorConnectionModelView.SensorModelViewCollection[0]);
                                    // Freeing the target's first sensor makes room, so the whole
                                    // group then goes through
                                    // AssignSensorsOfSensorGroupOnSensorConnections.
                                    canAssignSensors = true;
                                }
                            }
                            else
                            {
                                // Do not assign the sensor group, just return.
                                return false;

                            }
                        }
                        isSensorsAssigned = AssignSensorGroupSensors(canAssignSensors, isDaylightSensorConnectionAssigned, sensorConnectionModelViewCollection, sensorConnectionModelView);
                    }
                }
            }
            catch (PreValidationException lpex)
            {
                // isSensorsAssigned is still false here because the assignment result never came
                // back.
                MessageDialogService.ShowError(lpex.Message);
            }

            // This check sits outside the try, so it also runs after a caught
            // PreValidationException.
            if (isAnySensorAssignedToProcessor)
            {
                string messageEx = languageManager.GetString(I18NStringKey.QRI_Phrase_DeviceLocationDropError);
                MessageDialogService.ShowError(messageEx);
            }

            return isSensorsAssigned;
        }

        /// <summary >
        /// Assign the sensors of sensor group to common sensor connections
        /// </summary>
        /// <param name="canAssignSensors">Represents if alignment of sensors is possible</param>
        /// <param name="isDaylightSensorConnectionAssigned">Represents the daylight sensor connection assigned in the group.</param>
        /// <param name="sensorConnectionModelViewCollection">Represents the sensor connection model view collection</param>
        /// <param name="sensorConnectionModelView">Represents the sensor connection model view where the sensor group is being dropped</param>
        private bool AssignSensorGroupSensors(bool canAssignSensors, bool isDaylightSensorConnectionAssigned, Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection, SensorConnectionModelViewBase sensorConnectionModelView)
        {
            // There are three outcomes. A full group assignment happens when canAssignSensors is
            // true, and a detach-and-reattach happens when the daylight connection is untaken.
            // Otherwise nothing changes and false is returned.
            bool isSensorsAssigned = false;

            if (canAssignSensors)
            {
                //Assign the sensors of sensor group on same sensor connections
                isSensorsAssigned = AssignSensorsOfSensorGroupOnSensorConnections(sensorConnectionModelViewCollection);
            }
            else if (!isDaylightSensorConnectionAssigned)
            {
                //If daylight is assigned to different connection, do not unassign sensors of sensor group
                //from the sensor connections where they are already present, instead unassign and assign only
                //IR daylight sensor connections from the sensor group.

                foreach (SensorModelView sensorModelView in sensorConnectionModelViewCollection.Keys)
                {
                    //Unassign the sensor from sensor connection if assigned.
                    if (sensorModelView.SensorConnectionAssignedTo != null)
                    {
                        // All group sensors are detached first, so the reassignment loop below
                        // never finds a sensor still attached elsewhere.
                        sensorModelView.SensorConnectionAssignedTo.UnassignSensor(sensorModelView);
                    }
                }
                foreach (SensorModelView sensorModelView in sensorConnectionModelViewCollection.Keys)
                {
                    // EvolveDaylight sensors are skipped, so after this path they have no
                    // connection at all.
                    if (sensorModelView.SensorInfo.SensorTypes != SensorTypes.EvolveDaylight)
                    {
                        // The mapped connection's Index is 1-based while the device collection is
                        // 0-based, so a mapped Index of 2 selects
                        // SensorConnectionModelViewCollection[1]. The device used is the drop
                        // target's, not the mapped connection's.
                        sensorConnectionModelView.DeviceModelView.SensorConnectionModelViewCollection[sensorConnectionModelViewCollection[sensorModelView].Index - 1].AssignSensor(sensorModelView);
                        isSensorsAssigned = true;
                    }
                }
            }
            return isSensorsAssigned;
        }

        /// <summary >
        /// Unassign sensors of SensorGroup from sensor connections
        /// </summary>
        /// <param name="sensorConnectionModelViewCollection">Represents the sensor connection model view collection</param>
        private bool UnassignSensorsOfSensorGroupFromSensorConnections(Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection)
        {
            // Only the first sensor of each mapped connection is examined, and only when it is
            // currently attached to a connection.
            foreach (SensorConnectionModelViewBase scModelView in sensorConnectionModelViewCollection.Values)
            {
                if (scModelView.SensorModelViewCollection.Count > 0 && scModelView.SensorModelViewCollection[0].SensorConnectionAssignedTo != null)
                {
                    if (scModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel)
                    {
                        // Daylight sensors are detached through this class's UnassignSensor for
                        // the whole connection. Other types are detached directly and announced
                        // with FireSuccessfulUnassignmentEvent.
                        UnassignSensor(scModelView);
                    }
                    else
                    {
                        SensorModelView sensorModelView = scModelView.SensorModelViewCollection[0];
                        scModelView.UnassignSensor(sensorModelView);
                        FireSuccessfulUnassignmentEvent(sensorModelView);
                    }
                }
            }
            // This always returns true, so callers that reach it always go on to the full group
            // assignment.
            return true;
        }

        /// <summary >
        /// Assign sensors of SensorGroup on sensor connections
        /// </summary>
        /// <param name="sensorConnectionModelViewCollection">Represents the sensor connection model view collection</param>
        private bool AssignSensorsOfSensorGroupOnSensorConnections(Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection)
        {
            bool isSensorsAssigned = false;

            List<SensorModelView> sensorModelViewList = new List<SensorModelView>();

            // Snapshot of the sensors that are free on entry, taken before the loop below detaches
            // the others.
            sensorModelViewList.AddRange(sensorConnectionModelViewCollection.Keys.Where(sensor => (sensor.SensorConnectionAssignedTo == null)));

            bool isRehomed = false;
            foreach (SensorModelView sensorModelView in sensorConnectionModelViewCollection.Keys)
            {
                if (sensorModelView.SensorConnectionAssignedTo != null)
                {
                    sensorModelView.SensorConnectionAssignedTo.UnassignSensor(sensorModelView);
                    // isRehomed records that at least one group sensor was moved off an existing
                    // connection.
                    isRehomed = true;
                }
            }
            foreach (SensorModelView sensorModelView in sensorConnectionModelViewCollection.Keys)
            {
                // Every sensor is assigned, both the ones rehomed above and the ones that were
                // free on entry. For example, with A attached and B, C free, all three are placed.
                if (isRehomed || sensorModelViewList.Count > 0)
                {
                    // Uses the mapped connection's own device and converts its 1-based Index to a
                    // position in that device's collection.
                    sensorConnectionModelViewCollection[sensorModelView].DeviceModelView.SensorConnectionModelViewCollection[sensorConnectionModelViewCollection[sensorModelView].Index - 1].AssignSensor(sensorModelView);
                    isSensorsAssigned = true;
                }
            }
            return isSensorsAssigned;
        }

        /// <summary>
        /// Shows the Dialogs for SensorGroup
        /// </summary>
        /// <param name="isDaylightSensorConnectionAssigned">IsDaylightSensorConnectionAssigned</param>
        /// <param name="isIRSensorConnectionAssigned">IsIRSensorConnectionAssigned</param>
        private CustomDialogResults ShowDialogsForSensorGroup(bool isDaylightSensorConnectionAssigned, bool isIRSensorConnectionAssigned)
        {
            // Returns None without prompting when neither connection is taken, and callers treat
            // None like No. An occupancy-only conflict offers Yes/No/Cancel, while any daylight
            // conflict offers only Yes/No, so Cancel can only come back in the occupancy case.
            CustomDialogResults dialogResult = CustomDialogResults.None;

            if (isDaylightSensorConnectionAssigned | isIRSensorConnectionAssigned)
            {
                //Queston: "Any sensors that are assigned to the processor occupancy sensor connections will be unassigned, proceed?"
                if (isIRSensorConnectionAssigned && !isDaylightSensorConnectionAssigned)
                {
                    //if IR sensors are assigned to a processor and Daylight sensor connection is free showing one time dialog.
                    string messageToDisplay = languageManager.GetString(I18NStringKey.QRI_Phrase_UnassignOccupancySensorsText);
                    dialogResult = MessageDialogService.ShowYesNoCancel(messageToDisplay, CustomDialogIcons.Information);
                }
                else if (isDaylightSensorConnectionAssigned)
                {
                    //If daylight sensors are assigned to a processor show Daylight specific dialog.
                    //Queston: "Any sensors that are assigned to the processor daylight sensor connection will be unassigned, proceed?"
                    string messageToDisplay = languageManager.GetString(I18NStringKey.QRI_Phrase_UnassignDaylightSensorsText);
                    dialogResult = MessageDialogService.ShowYesNo(messageToDisplay, CustomDialogIcons.Information);
                }
            }

            return dialogResult;
        }

        /// <summary>
        /// Edits the fixture.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void EditFixture(object parameter, ZoneModelView assignedZone)
        {
            // If parameter is empty, returning.
            if (parameter == null || ((parameter is string) && String.IsNullOrEmpty((string)parameter)))
            {
                // A null or empty string means no selection, so the zone is left untouched.
                return;
            }

            // Any other parameter, such as a non-empty string, leaves assignFixture null, which
            // below clears the zone's fixture without confirmation.
            FixtureModelView assignFixture = null;

            if (parameter is FixtureModelView)
            {
                assignFixture = parameter as FixtureModelView;
            }
            else if (parameter is FixtureGroupModelView)
            {
                // A fixture group is applied through its first associated fixture, and First
                // requires the group to be non-empty.
                assignFixture = ((FixtureGroupModelView)parameter).AssociatedFixtureModelViewCollection.First();
            }
            try
            {
                //There is presently no way to change only the zone led part number into the stairwell version
                //(or vice versa with a simple change fixture), if the user wishes to change from non-stairwell
                //to a stairwell they must delete and start over. Added check to see if we are moving from
                //stairwell to non-stairwell and give the user a warning
                if (assignedZone != null && assignedZone.FirstSwitchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.IsStairwellFixture && (assignFixture == null || !assignFixture.IsStairwellFixture))
                {
                    // The warning appears when the zone holds a stairwell fixture and the new
                    // choice is none or a non-stairwell fixture. The check reads the fixture
                    // through the zone's first switch leg, so that chain must be populated.
                    MessageDialogService.ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QRI_Phrase_StairwellWarning), CustomDialogIcons.Information);
                }

                //Do not confirm if the fixture is none
                if (assignFixture != null)
                {

                    // ConfirmBeforeChangingFixture can veto the change, in which case the zone
                    // keeps its current fixture.
                    if (ConfirmBeforeChangingFixture(assignFixture, assignedZone))
                    {
                        assignedZone.AssignedFixtureModelView = assignFixture;
                    }
                }
                else
                {
                    // Clearing the fixture skips all confirmation.
                    assignedZone.AssignedFixtureModelView = assignFixture;
                }
            }
            catch (PreValidationException exception)
            {
                // The catch retries the change in a form the failed business rule accepts, or
                // shows the rule's message.
                if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MixedBallastNotAllowedOnSamePhase)
                {
                    // On Yes, the first assigned switch leg's fixture assignment is converted
                    // through MakeFixtureChangeCompatible; No leaves the zone unchanged.
                    if ((assignFixture != null) && CustomDialogResults.Yes == MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.QRI_Variable_MixingFixtureOrAppliance, assignFixture.Name), CustomDialogIcons.Information, default(string), true))
                    {
                        //First leg's fixture assignment model view
                        Belridor.Gulliver.ModelViews.SwitchLegModelView firstLeg = assignedZone.GetAssignedSwitchLegModelViews().First<Belridor.Gulliver.ModelViews.SwitchLegModelView>();

                        //Need to convert at Fixture assignment model view
                        firstLeg.FixtureAssignmentModelView.MakeFixtureChangeCompatible(assignFixture);
                    }
                }
                else if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SpecialCompatibleDimmersNotAllowedOnSamePhase || exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SpecialCompatibleSwitchingNotAllowedOnSamePhase)
                {
                    //list of remote control station
                    List<ControlStationDeviceModelView> deviceModelList = assignedZone.GetRemoteDimmerOrSwitches(exception.BusinessRulesErrorCodeEnum);

                    // The zone's remote dimmers or switches are what conflict with the same-phase
                    // rule; if none are found, the error is shown instead.
                    if (deviceModelList.Count > 0)
                    {
                        foreach (ControlStationDeviceModelView deviceModelView in deviceModelList)
                        {
                            //unassign remote from zone
                            deviceModelView.ZoneControlUIModelViewCollection[0].UnassignZone(false);
                            // Each remote is detached from the zone before its model number
                            // changes, so the retried assignment below no longer meets the
                            // conflicting remotes.
                            deviceModelView.ChangeRemoteMaestroModelNumber(exception.BusinessRulesErrorCodeEnum);
                        }

                        //now this will work as per the rule
                        assignedZone.AssignedFixtureModelView = assignFixture;

                        // Each remote is reattached after the fixture is set and its station's
                        // placeholder collection is refreshed. The parent is cast with as and then
                        // used, so it must be a ControlStationModelView.
                        foreach (ControlStationDeviceModelView deviceModelView in deviceModelList)
                        {
                            //In this case most of the time control zone ui zero index and first index is available so not calling CreateControlZonesUserInterface.
                            deviceModelView.ZoneControlUIModelViewCollection[0].AssignZone(assignedZone);
                            (deviceModelView.ParentModelView as ControlStationModelView).UpdateAllDevicesZoneControlUIPlaceHolderCollection();
                        }
                    }
                    else
                    {
                        MessageDialogService.ShowError(exception.Message);
                    }
                }
                else
                {
                    MessageDialogService.ShowError(exception.Message);
                }
            }
        }

        /// <summary>
        /// Confirms the before changing fixture change.
        /// </summary>
        /// <param name="fixtureModelView">The fixture model view.</param>
        /// <returns></returns>
        private bool ConfirmBeforeChangingFixture(FixtureModelView fixtureModelView, ZoneModelView assignedZone)
        {
            // Defaults to proceeding. It asks only when the selected station's first device has an
            // ecosystem link and IsZoneChangedFromMulitipleFixtureToSingleFixtureOnly reports true
            // for the fixture's load type and its default ballast. SelectedDeviceModelView is cast
            // directly, so a control station must be selected.
            bool proceed = true;

            if (((ControlStationModelView)this.SelectedDeviceModelView).DeviceModelViewCollection[0].FirstEcoSystemLinkOfDevice != null
                && IsZoneChangedFromMulitipleFixtureToSingleFixtureOnly(fixtureModelView.LoadType, BallastCalculator.GetDefaultBallastForLoadType(fixtureModelView.LoadType), assignedZone))
            {
                CustomDialogResults dialogResult = MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.QRI_Phrase_ChangingFixtureToSingleFixtureToMultipleFixture, assignedZone.Name), CustomDialogIcons.Information);
                // Only an explicit No cancels the change.
                if (dialogResult == CustomDialogResults.No)
                {
                    proceed = false;
                }
            }
            return proceed;
        }

        /// <summary>
        /// method to test whether the parameters provided meets the criteria for assigning the fixture to the floor plan zone.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="zoneControlUIPlaceHolder"></param>
        /// <returns></returns>
        bool IsFixtureValueChanged(object parameter, ZoneControlUIPlaceHolder zoneControlUIPlaceHolder)
        {
            // Returns true when the new value would change the zone. A zone with nothing assigned,
            // or with no fixture, always accepts.
            FixtureModelView assignedFixtureModelView = null;
            if (zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null)
            {
                assignedFixtureModelView = zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone.AssignedFixtureModelView;
            }
            bool canAssign = assignedFixtureModelView == null ? true : false;
            if (!canAssign)
            {
                if (parameter is string)
                {
                    // A string parameter counts as a change only when the current fixture is
                    // user-defined.
                    canAssign = zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone.AssignedFixtureModelView.IsUserDefined;
                }
                else if (parameter is FixtureModelView)
                {
                    FixtureModelView fixtureModelView = parameter as FixtureModelView;
                    // This is a reference comparison, so choosing the fixture already on the zone
                    // gives false.
                    canAssign = zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone.AssignedFixtureModelView != fixtureModelView;
                }
                else if (parameter is FixtureGroupModelView)
                {
                    FixtureGroupModelView fixtureGroupModelView = parameter as FixtureGroupModelView;
                    // A group counts as a change only when it does not contain the current
                    // fixture; for example, a group of X and Y against a zone holding Y gives
                    // false.
                    canAssign = !fixtureGroupModelView.AssociatedFixtureModelViewCollection.Contains(zoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone.AssignedFixtureModelView);
                }
            }

            // Any other parameter type on a zone with a fixture leaves canAssign false.
            return canAssign;
        }

        /// <summary>
        /// Gets the input output options for control station.
        /// </summary>
        /// <param name="controlStation">The control station.</param>
        /// <returns></returns>
        public IList<InputOutputOptionType> GetInputOutputOptions(ControlStationModelView controlStation)
        {
            // Outputs are added first, then inputs. An empty list comes back for a null or deleted
            // station or one with no devices.
            IList<InputOutputOptionType> optionTypes = new List<InputOutputOptionType>();
            if (controlStation != null && !controlStation.IsDeleted && controlStation.DeviceModelViewCollection.Count > 0)
            {
                // Output accessors are those sharing InputOutputOptionType.Output's ParentType,
                // and Distinct drops repeated types.
                IList<InputOutputOptionType> outputOptions = controlStation.Accessors.Where(p => p.Type.ParentType == InputOutputOptionType.Output.ParentType).Select(p => p.Type).Distinct().ToList();

                if (outputOptions.Count > 0)
                {
                    outputOptions.ToList().ForEach(p => optionTypes.Add(p));
                }
                //Adding the IO options for control stations like keypad, wireless switch, etc.
                else if (controlStation.DeviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo != null &&
                    controlStation.DeviceModelViewCollection[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.ApolloInBallast)
                {
                    // With no output accessors, a generic Output is offered unless the first
                    // device has no ControlStationDeviceInfo or is ApolloInBallast.
                    optionTypes.Add(InputOutputOptionType.Output);
                }

                IList<InputOutputOptionType> inputOptions = controlStation.Accessors.Where(p => p.Type.ParentType == InputOutputOptionType.Input.ParentType).Select(p => p.Type).Distinct().ToList();

                // Specific input accessor types take priority, and the generic Input is used only
                // when contact-closure input connections exist without input accessors. For
                // example, a keypad station with no accessors and two contact-closure connections
                // yields Output, then Input.
                if (controlStation.AllContactClosureInputSensorConnectionCollection.Count > 0 || inputOptions.Count > 0)
                {
                    //Input needs to be added only if you have input options provided
                    //or we have replica accessors however don't have accessor
                    if (inputOptions.Count > 0)
                    {
                        inputOptions.ToList().ForEach(p => optionTypes.Add(p));
                    }
                    else
                    {
                        optionTypes.Add(InputOutputOptionType.Input);
                    }
                }
            }
            return optionTypes;
        }

        /// <summary>
        /// Gets the input output options for sensor.
        /// </summary>
        /// <param name="sensorModelView">The sensor.</param>
        /// <returns></returns>
        public static IList<InputOutputOptionType> GetInputOutputOptions(SensorBaseModelView sensorModelView)
        {
            // Unlike the station overload, every distinct accessor type is returned without
            // splitting into outputs and inputs. A sensor without accessor support gives an empty
            // list.
            IList<InputOutputOptionType> optionTypes = new List<InputOutputOptionType>();
            if (sensorModelView != null && sensorModelView.DoesSensorSupportAccessors())
            {
                IList<InputOutputOptionType> outputOptions = sensorModelView.Accessors.Select(p => p.Type).Distinct().ToList();

                if (outputOptions.Count > 0)
                {
                    outputOptions.ToList().ForEach(p => optionTypes.Add(p));
                }
            }
            return optionTypes;
        }

        /// <summary>
        /// Stations and sensors are cut as whole locations and a single station device as a device;
        /// any other payload is ignored.
        /// </summary>
        private void CutDeviceOrDeviceLocation(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ControlStationModelView || eventArgs.Data is SensorBaseModelView)
            {
                CutDeviceLocation(eventArgs.Data);
            }
            else if (eventArgs.Data is ControlStationDeviceModelView)
            {
                CutDevice(eventArgs.Data);
            }
        }

        /// <summary>
        /// Same routing as the cut handler: stations and sensors are copied as locations, station
        /// devices as devices, and anything else is ignored.
        /// </summary>
        private void CopyDeviceOrDeviceLocation(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ControlStationModelView || eventArgs.Data is SensorBaseModelView)
            {
                CopyDeviceLocation(eventArgs.Data);
            }
            else if (eventArgs.Data is ControlStationDeviceModelView)
            {
                CopyDevice(eventArgs.Data);
            }
        }
        #endregion Properties
    }
}
