/*
 * Assigns the child sensors of a sensor group to the sensor connections of ballast devices in the
 * selected enclosure, and handles clicks on modular panel slots and screwless-panel warnings. Each
 * sensor-group entry point first builds a map from every child sensor to the connection it would
 * occupy. It then checks whether those targets are occupied and asks the user to confirm replacing
 * sensors. It clears conflicting sensors through UnassignSensorsOfSensorGroupFromSensorConnections
 * and places the group through AssignSensorsOfSensorGroupOnSensorConnections or
 * AssignSensorGroupSensors, firing unassignment and refresh notifications as it goes. Slot clicks
 * store the clicked position, which GetModelInfoAtClickedPosition later reads to fill the event
 * that opens the available-components popup.
 */
using Autofac.Features.Metadata;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel that defines the business logic behavior for the user interface associated with 
    /// in Design Mode - Equipment Locations Page
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Sensor Group Context Menu

        /// <summary>
        /// Assigns sensors of a sensor group to the sensor connections of an existing ballast
        /// and returns whether the sensors have been assigned to the sensor connections or not
        /// </summary>
        private bool AssignSensorGroupToSensorConnections(SensorConnectionModelViewBase sensorConnectionModelView, SensorGroupModelView sensorGroup)
        {
            // Both the connection and its owning device are needed because the target map is built
            // from the device; if either is missing the method returns false without showing a
            // dialog or an error.
            if (sensorConnectionModelView == null || sensorConnectionModelView.DeviceModelView == null)
            {
                return false;
            }

            // isFindAssignmentStatusSuccessful becomes true when no targets can be resolved or
            // when DeviceUtils reports it, and in both cases the method ends by showing the
            // ballast-not-selected error instead of assigning.
            bool isAllSensorGroupMembersAssigned = false;
            bool isFindAssignmentStatusSuccessful = false;

            // Pairs each child sensor of the group with the connection it would go onto; the keys
            // drive every later unassign and assign loop, and a null result means no target was
            // found.
            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection =
                    sensorConnectionModelView.DeviceModelView.GetSensorConnectionsForSensorGroup(sensorGroup, sensorConnectionModelView, false);

            if (sensorConnectionModelViewCollection == null) /// Sensor Connection not found
            {
                isFindAssignmentStatusSuccessful = true;
            }

            if (!isFindAssignmentStatusSuccessful)
            {
                // These two single device types take the QSM path, which judges occupancy from the
                // clicked connection itself rather than through DeviceUtils.
                if ((EnclosureDeviceType)sensorConnectionModelView.DeviceModelView.DeviceType == EnclosureDeviceType.PowPakSingleTypeOne || 
                    (EnclosureDeviceType)sensorConnectionModelView.DeviceModelView.DeviceType == EnclosureDeviceType.RadioPowrXlGatewaySingle)
                {
                    isAllSensorGroupMembersAssigned = AssignSensorGroupToSensorConnectionsOfQSM(sensorConnectionModelViewCollection, sensorConnectionModelView);
                }
                else
                {
                    bool isIRSensorConnectionAssigned = false;
                    bool isDaylightSensorConnectionAssigned = false;

                    // DeviceUtils sets the two ref flags to say whether the daylight and IR
                    // targets are already occupied; a true return skips all dialogs and leads to
                    // the error below.
                    isFindAssignmentStatusSuccessful = DeviceUtils.FindAssignmentStatusOfIRAndDaylightSensorsOnSensorConnection(
                                                       sensorConnectionModelViewCollection, ref isDaylightSensorConnectionAssigned, ref isIRSensorConnectionAssigned);

                    if (!isFindAssignmentStatusSuccessful)
                    {
                        bool canAssignToSensorConnection = false;
                        EnclosureDeviceModelView ballastView = sensorConnectionModelView.BallastOfSensorConnection;
                        // ShowDialogsForSensorGroup asks the user only when a target is occupied;
                        // with both flags false it returns None without showing anything.
                        CustomDialogResults dialogResult = ShowDialogsForSensorGroup(isDaylightSensorConnectionAssigned, isIRSensorConnectionAssigned);
                        
                        // Yes clears the occupied targets only when the ballast exists and passes
                        // the HasMoreThan16DaylightSensorsProgrammed check; otherwise
                        // canAssignToSensorConnection stays false and AssignSensorGroupSensors
                        // takes its fallback branch.
                        if (dialogResult == CustomDialogResults.Yes)
                        {
                            if (ballastView != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(ballastView, SensorTypes.LightLevel))
                            {
                                canAssignToSensorConnection =
                                        UnassignSensorsOfSensorGroupFromSensorConnections(sensorConnectionModelViewCollection);
                            }
                        }
                        else if (dialogResult == CustomDialogResults.Cancel)
                        {
                            // Cancel can only come from the three-button dialog, shown when just
                            // the IR target is occupied, and it stops here with nothing changed.
                            return false;
                        }
                        else if (!isDaylightSensorConnectionAssigned && !isIRSensorConnectionAssigned)
                        {
                            // None (nothing occupied) lets the whole group be placed; a No on an
                            // occupied target leaves canAssignToSensorConnection false.
                            canAssignToSensorConnection = true;
                        }

                        // Example: the IR target is occupied, the daylight target is free, and the
                        // user answers No. canAssign is false and the daylight flag is false, so
                        // AssignSensorGroupSensors detaches the group's sensors and places only
                        // the non-IR ones, leaving the occupied IR connection as it was.
                        isAllSensorGroupMembersAssigned =
                         AssignSensorGroupSensors(canAssignToSensorConnection, isDaylightSensorConnectionAssigned,  sensorConnectionModelViewCollection, sensorConnectionModelView);
                    }
                }
            }

            if (isFindAssignmentStatusSuccessful)
            {
                string errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeyConstants.Error_BallastNotSelected);
                MessageDialogService.ShowError(errorMessage);
            }

            return isAllSensorGroupMembersAssigned;
        }

        /// <summary>
        /// Show Dialogs for Sensor Group
        /// </summary>
        /// <param name="isDaylightSensorConnectionAssigned">Check if Daylight SensorConnection is assigned or not</param>
        /// <param name="isIRSensorConnectionAssigned">Check if IR SensorConnection is assigned or not</param>
        /// <returns> CustomDialogResults</returns>
        private CustomDialogResults ShowDialogsForSensorGroup(bool isDaylightSensorConnectionAssigned, bool isIRSensorConnectionAssigned)
        {
            // None is returned when neither target is occupied, and callers treat it the same as
            // not being asked.
            CustomDialogResults customDialogResults = CustomDialogResults.None;
            if (isDaylightSensorConnectionAssigned || isIRSensorConnectionAssigned)
            {
                // When only IR is occupied, the user gets Yes/No/Cancel, so No can still place the
                // daylight sensors. When the daylight target is occupied, with or without IR, the
                // user gets only Yes/No.
                if (isIRSensorConnectionAssigned && !isDaylightSensorConnectionAssigned)
                {
                    // show override sensor group message
                    string overrideDaylightAndIRSensorGroupMessage =
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeyConstants.OverrideIRSensorGroupSensorWithDaylightSensorGroupMessage);
                    customDialogResults = MessageDialogService.ShowYesNoCancel(overrideDaylightAndIRSensorGroupMessage, CustomDialogIcons.Warning);
                }
                else
                {
                    // show override sensor group message
                    string overrideDaylightSensorGroupMessage =
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeyConstants.OverrideSensorGroup);
                    customDialogResults = MessageDialogService.ShowYesNo(overrideDaylightSensorGroupMessage, CustomDialogIcons.Warning);
                }
            }
            return customDialogResults;
        }

        /// <summary>
        /// Assigns sensors of a sensor group to the sensor connections of a ballast of the selected enclosure.
        /// QuantumResi stores the sensor connections with daylight sensors in the first ballast
        /// and the sensor connections with IR sensors in a second ballast. 
        ///
        /// This function will try to find a Ballast which can accommodate the sensorGroup's childSensors
        /// on its daylight and IR Sensor Connections. If no such ballast is found it will try to find
        /// a ballast with available daylight Sensor Connections and assign the sensorGroup's childSensors there.
        ///
        /// Returns True if the sensors have been assigned to the sensor connections of a ballast
        /// Returns False when:
        /// 1. no ballast with available sensor connections is found
        /// 2. the ballast's sensor connections cannot take in more sensors 
        /// </summary>
        private bool AssignSensorGroupToNewBallastSensorConnections(SensorGroupModelView sensorGroup)
        {
            // The first search requires a ballast with both a free daylight connection and a free
            // IR connection.
            List<SensorTypes> sensorInfos = new List<SensorTypes>()
                                                {
                                                    SensorTypes.LightLevel,
                                                    SensorTypes.Infrared
                                                };

            // The search always starts from the enclosure's first device and casts
            // SelectedAccessor to BallastInputAccessor, so the enclosure must hold at least one
            // device and the selected accessor must be that type.
            EnclosureDeviceModelView preferredBallast =
                        SelectedEnclosureModelView.DeviceModelViewCollection[0].GetBallastWithAvailableSensorConnections(sensorInfos,
                                                                                                                        ((BallastInputAccessor)SelectedEnclosureModelView.SelectedAccessor).AssociatedLink);

            if (preferredBallast != null)
            {
                // If the preferred ballast fails this check, the method returns false without
                // trying the daylight-only fallback.
                if (DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(preferredBallast, SensorTypes.LightLevel))
                {
                    Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection =
                            new Dictionary<SensorModelView, SensorConnectionModelViewBase>();

                    // Each child sensor is matched to the compatible connection for its sensor
                    // type on the device that owns the ballast's first connection.
                    foreach (SensorModelView sensorModelView in sensorGroup.ChildSensors)
                    {
                        SensorConnectionModelViewBase compatibleSensorConnection =
                                preferredBallast.SensorConnectionModelViewCollection[0].DeviceModelView.
                                 GetCompatibleSensorConnection(preferredBallast.SensorConnectionModelViewCollection[0], sensorModelView.SensorInfo.SensorTypes);

                        sensorConnectionModelViewCollection.Add(sensorModelView, compatibleSensorConnection);
                    }
                    // Sensors still sitting on other connections are detached by this helper
                    // before the group is placed.
                    return AssignSensorsOfSensorGroupOnSensorConnections(sensorConnectionModelViewCollection);
                }
            }
            else
            {
                // The fallback drops IR from the required types so that a ballast with only a free
                // daylight connection qualifies. The group then goes through the full interactive
                // path starting from that ballast's first connection.
                sensorInfos.Remove(SensorTypes.Infrared);

                preferredBallast =
                        SelectedEnclosureModelView.DeviceModelViewCollection[0].GetBallastWithAvailableSensorConnections(
                                                    sensorInfos, ((BallastInputAccessor)SelectedEnclosureModelView.SelectedAccessor).AssociatedLink);
                
                if (preferredBallast != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(preferredBallast, SensorTypes.LightLevel))
                {
                    return AssignSensorGroupToSensorConnections(preferredBallast.SensorConnectionModelViewCollection[0], sensorGroup);
                }
            }

            return false;
        }

        /// <summary>
        /// Method to assign sensors of the sensor group
        /// </summary>
        private bool AssignSensorGroupSensors(
            bool canAssignSensors, bool isDaylightSensorConnectionAssigned,
            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection, SensorConnectionModelViewBase sensorConnectionModelView)
        {
            // There are three outcomes. If assignment is allowed, the whole map is placed. If the
            // daylight target is occupied and assignment is not allowed, nothing changes and false
            // is returned. Otherwise the group is cleared and its non-IR sensors are placed.
            bool isAllSensorGroupMembersAssigned = false;

            if (canAssignSensors)
            {
                isAllSensorGroupMembersAssigned = AssignSensorsOfSensorGroupOnSensorConnections(sensorConnectionModelViewCollection);
            }
            else if (!isDaylightSensorConnectionAssigned)
            {
                // The first pass detaches every group sensor from wherever it currently sits, so
                // the second pass never leaves a sensor on two connections.
                foreach (SensorModelView sensor in sensorConnectionModelViewCollection.Keys)
                {
                    if (sensor.SensorConnectionAssignedTo != null)
                    {
                        sensor.SensorConnectionAssignedTo.UnassignSensor(sensor);
                        FireSuccessfulUnassignmentEvent(sensor);
                    }
                }

                foreach (SensorModelView sensor in sensorConnectionModelViewCollection.Keys)
                {
                    // IR sensors are skipped here because their target is occupied or the
                    // replacement was declined.
                    if (sensor.SensorInfo.SensorTypes != SensorTypes.Infrared)
                    {
                        // For the two single device types, every non-IR sensor goes onto the
                        // clicked connection's own slot. Other devices use the slot mapped for
                        // each sensor. Index is 1-based, hence the minus one.
                        if ((EnclosureDeviceType)sensorConnectionModelView.DeviceModelView.DeviceType == EnclosureDeviceType.PowPakSingleTypeOne || 
                            (EnclosureDeviceType)sensorConnectionModelView.DeviceModelView.DeviceType == EnclosureDeviceType.RadioPowrXlGatewaySingle)
                        {
                            sensorConnectionModelView.DeviceModelView.SensorConnectionModelViewCollection[sensorConnectionModelView.Index - 1].
                                            AssignSensor(sensor);
                        }
                        else
                        {
                            sensorConnectionModelView.DeviceModelView.SensorConnectionModelViewCollection[sensorConnectionModelViewCollection[sensor].Index - 1].
                                            AssignSensor(sensor);
                        }
                        // Returns true once at least one non-IR sensor is placed; a group made
                        // only of IR sensors returns false.
                        isAllSensorGroupMembersAssigned = true;
                    }
                }
            }

            return isAllSensorGroupMembersAssigned;
        }      

        /// <summary>
        /// Assigns sensors of a sensor group to the sensor connections of a ballast on a given sensor connection
        /// </summary>
        private bool AssignSensorsOfSensorGroupOnSensorConnections(Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection)
        {
            bool isAllSensorGroupMembersAssigned = false;
            List<SensorModelView> sensorsToAssign = new List<SensorModelView>();
            bool hasUnassignedSensors = false;

            // sensorsToAssign starts with every key that has no connection yet; the else branch
            // below adds only keys that are missing, so the set stays the same.
            sensorsToAssign.AddRange(sensorConnectionModelViewCollection.Keys.Where(sensor => sensor.SensorConnectionAssignedTo == null));

            foreach (SensorModelView sensor in sensorConnectionModelViewCollection.Keys)
            {
                if (sensor.SensorConnectionAssignedTo != null)
                {
                    // Previously assigned sensors are detached first, and hasUnassignedSensors
                    // records that at least one moved.
                    sensor.SensorConnectionAssignedTo.UnassignSensor(sensor);
                    FireSuccessfulUnassignmentEvent(sensor);
                    hasUnassignedSensors = true;
                }
                else
                {
                    if (!sensorsToAssign.Contains(sensor))
                    {
                        sensorsToAssign.Add(sensor);
                    }
                }
            }

            foreach (SensorModelView sensor in sensorConnectionModelViewCollection.Keys)
            {
                // Every key is placed, both the sensors detached above and the ones that had no
                // connection yet.
                if (hasUnassignedSensors || sensorsToAssign.Count > 0)
                {
                    // The real slot is looked up on the owning device by the mapped connection's
                    // 1-based Index, so every map value must be non-null with Index of at least 1.
                    sensorConnectionModelViewCollection[sensor].DeviceModelView.SensorConnectionModelViewCollection[sensorConnectionModelViewCollection[sensor].Index - 1].
                                      AssignSensor(sensor);

                    // Each placed sensor is refreshed in the view, and the result is true if at
                    // least one sensor was placed.
                    RefreshSuccessfulAssignment(sensor);
                    isAllSensorGroupMembersAssigned = true;
                }
            }

            return isAllSensorGroupMembersAssigned;
        }

        private bool AssignSensorGroupToSensorConnectionsOfQSM(Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection,
                                                              SensorConnectionModelViewBase sensorConnectionModelView)
        {
            bool isAllSensorGroupMembersAssigned = false;
            bool isDaylightSensorConnectionAssigned = false;
            bool isIRSensorConnectionAssigned = false;
            bool isSensorGroupInPowPak = false;

            // A clicked connection that already holds any sensor counts as an occupied daylight
            // target, and the per-sensor scan is skipped.
            if (sensorConnectionModelView.SensorModelViewCollection.Count != 0)
            {
                isDaylightSensorConnectionAssigned = true;
            }
            else
            {
                foreach (KeyValuePair<SensorModelView, SensorConnectionModelViewBase> sensorConnectionSet in
                         sensorConnectionModelViewCollection)
                {
                    // A null target means the group cannot be placed on this device, which leads
                    // to the error below instead of a dialog.
                    if (sensorConnectionSet.Value == null)
                    {
                        isSensorGroupInPowPak = true;
                    }
                    else if (sensorConnectionSet.Value.SensorModelViewCollection.Count != 0 &&
                             (sensorConnectionSet.Key.SensorInfo.SensorTypes == SensorTypes.LightLevel &&
                             sensorConnectionSet.Value != sensorConnectionModelView || 
                             sensorConnectionSet.Key.SensorInfo.SensorTypes == SensorTypes.Infrared))
                    {
                        isIRSensorConnectionAssigned = true;
                        break;
                    }
                }
            }

            if (!isSensorGroupInPowPak)
            {
                bool canAssignToSensorConnection = false;
                CustomDialogResults dialogResult =
                        ShowDialogsForSensorGroup(isDaylightSensorConnectionAssigned, isIRSensorConnectionAssigned);

                // Unlike the non-QSM path, Yes clears the targets here without the ballast check.
                if (dialogResult == CustomDialogResults.Yes)
                {
                    canAssignToSensorConnection =
                        UnassignSensorsOfSensorGroupFromSensorConnections(sensorConnectionModelViewCollection);
                }
                else if (dialogResult == CustomDialogResults.Cancel)
                {
                    return false;
                }
                else if (!isDaylightSensorConnectionAssigned && !isIRSensorConnectionAssigned)
                {
                    canAssignToSensorConnection = true;
                }

                if (canAssignToSensorConnection)
                {
                    isAllSensorGroupMembersAssigned = AssignSensorsOfSensorGroupOnSensorConnections(sensorConnectionModelViewCollection);
                }
                else if (!isDaylightSensorConnectionAssigned)
                {
                    // With the daylight target free but assignment not allowed, the group is
                    // cleared and every non-IR sensor goes onto the clicked connection's own slot.
                    foreach (SensorModelView sensor in sensorConnectionModelViewCollection.Keys)
                    {
                        if (sensor.SensorConnectionAssignedTo != null)
                        {
                            sensor.SensorConnectionAssignedTo.UnassignSensor(sensor);
                            FireSuccessfulUnassignmentEvent(sensor);
                        }
                    }

                    foreach (SensorModelView sensor in sensorConnectionModelViewCollection.Keys)
                    {
                        if (sensor.SensorInfo.SensorTypes != SensorTypes.Infrared)
                        {
                            sensorConnectionModelView.DeviceModelView.SensorConnectionModelViewCollection[sensorConnectionModelView.Index - 1].
                                 AssignSensor(sensor);
                            isAllSensorGroupMembersAssigned = true;
                        }
                    }
                }
            }
            else
            {
                string errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeyConstants.Error_BallastNotSelected);
                MessageDialogService.ShowError(errorMessage);
            }

            return isAllSensorGroupMembersAssigned;
        }

        /// <summary>
        /// Assigns the sensor to the device sensor association, after confirming the override
        /// of a sensor that is already associated
        /// </summary>
        private bool AssignTempSensorToDeviceSensorAssociation(
                DeviceSensorAssociationModelView deviceSensorAssociationModelView, SensorModelView sensorModelView)
        {
            bool isSensorAssigned = false;
            // Nothing happens unless the association already has a sensor, and in that case false
            // is returned.
            if (deviceSensorAssociationModelView.AssociatedSensor != null)
            {
                // Assignment proceeds at once when the association's current sensor has no
                // associations. If that sensor has some, the user must confirm the override first.
                bool IsDeviceSensorAssociationAssigned = deviceSensorAssociationModelView.AssociatedSensor.DeviceSensorAssociationModelViewCollection.Count == 0;
                if (deviceSensorAssociationModelView.AssociatedSensor.DeviceSensorAssociationModelViewCollection.Count > 0 && ConfirmOverrideAlreadyAssignedSensor())
                {                

                    // Fire unassignment event
                    if (deviceSensorAssociationModelView.AssociatedSensor != null)
                    {
                        SensorModelView sensor = deviceSensorAssociationModelView.AssociatedSensor;
                        // The old sensor is detached from this association before the new one is
                        // attached, so the association never points at two sensors.
                        sensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView);
                        FireSuccessfulUnassignmentEvent(sensor);
                    }

                    // Make sure the sensor is in a state where it can attempt to connect
                    IsDeviceSensorAssociationAssigned = true;
                }


                if (IsDeviceSensorAssociationAssigned)
                {
                    // Only the new sensor's first existing association is dropped before the new
                    // one is assigned.
                    if (sensorModelView.DeviceSensorAssociationModelViewCollection.Count > 0)
                    {
                        sensorModelView.UnassignDeviceSensorAssociation(sensorModelView.DeviceSensorAssociationModelViewCollection[0]);
                        FireSuccessfulUnassignmentEvent(sensorModelView);
                    }

                    sensorModelView.AssignDeviceSensorAssociation(deviceSensorAssociationModelView);
                    RefreshSuccessfulAssignment(sensorModelView);

                    isSensorAssigned = true;
                }
            }

            return isSensorAssigned;
        }


        private bool UnassignSensorsOfSensorGroupFromSensorConnections(
            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection)
        {
            // Only the first sensor on each target connection is examined, and only if it is
            // actually assigned somewhere.
            foreach (SensorConnectionModelViewBase sensorConnectionModelView in sensorConnectionModelViewCollection.Values)
            {
                if (sensorConnectionModelView.SensorModelViewCollection.Count > 0 && 
                    sensorConnectionModelView.SensorModelViewCollection[0].SensorConnectionAssignedTo != null)
                {
                    if (sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel)
                    {
                        // Daylight sensors are removed through UnAssignSensor with a placeholder
                        // for the connection. Other sensor types are detached directly and then
                        // reported.
                        UnAssignSensor(new WiredDevicePlaceholder(sensorConnectionModelView, null));
                    }
                    else
                    {
                        SensorModelView sensor = sensorConnectionModelView.SensorModelViewCollection[0];
                        sensorConnectionModelView.UnassignSensor(sensor);

                        FireSuccessfulUnassignmentEvent(sensor);
                    }
                }
            }
            // Always returns true, so a Yes answer that reaches this call always lets assignment
            // go ahead.
            return true;
        }

        /// <summary>
        /// Assigns the sensorGroup to sensor connections of a ballast which is next to the sensorConnection
        /// </summary>
        /// <param name="sensorConnectionModelView"></param>
        /// <param name="sensorGroup"></param>
        private bool AssignSensorGroupToBallastSensorConnections(SensorConnectionModelViewBase sensorConnectionModelView, SensorGroupModelView sensorGroup)
        {
            // A connection without a device returns false silently, with no error shown.
            if (sensorConnectionModelView.DeviceModelView == null)
            {
                return false;
            }

            bool isAllSensorGroupMembersAssigned = false;
            bool isFindAssignmentStatusSuccessful = false;
            

            Dictionary<SensorModelView, SensorConnectionModelViewBase> sensorConnectionModelViewCollection =
                    sensorConnectionModelView.DeviceModelView.GetSensorConnectionsForSensorGroup(sensorGroup, sensorConnectionModelView, false);

            // A PreValidationException raised anywhere below is shown as an error, and the method
            // then returns false.
            try
            {

                if (sensorConnectionModelViewCollection == null) /// Sensor Connection not found
                {
                    isFindAssignmentStatusSuccessful = true;
                }

                if (!isFindAssignmentStatusSuccessful)
                {

                    bool isIRSensorConnectionAssigned = false;
                    bool isDaylightSensorConnectionAssigned = false;
                    
                    isFindAssignmentStatusSuccessful =
                        DeviceUtils.FindAssignmentStatusOfIRAndDaylightSensorsOnSensorConnection(
                            sensorConnectionModelViewCollection, ref isDaylightSensorConnectionAssigned,
                            ref isIRSensorConnectionAssigned);

                    // This entry point continues only when the daylight target is already
                    // occupied; otherwise it returns false without asking.
                    if (!isDaylightSensorConnectionAssigned)
                    {
                        return false;
                    }

                    if (!isFindAssignmentStatusSuccessful)
                    {
                        bool canAssignSensors = false;
                        EnclosureDeviceModelView ballastView = sensorConnectionModelView.BallastOfSensorConnection;
                        CustomDialogResults userDecisionDialogResults = CustomDialogResults.None;
                        if (isDaylightSensorConnectionAssigned || isIRSensorConnectionAssigned)
                        {
                            // Reads the clicked connection's first sensor, so the connection must
                            // hold at least one. A dialog is offered only when that sensor is
                            // daylight or IR.
                            if(sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.LightLevel
                               || sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes == SensorTypes.Infrared)
                            {
                                userDecisionDialogResults =
                                        DeviceUtils.ShowDialogsForSensorGroupOnBallastSensorConnection(isDaylightSensorConnectionAssigned, isIRSensorConnectionAssigned);

                                // Yes clears the targets only when the ballast exists and passes
                                // the HasMoreThan16DaylightSensorsProgrammed check.
                                if (userDecisionDialogResults == CustomDialogResults.Yes)
                                {
                                    if (ballastView != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(ballastView, SensorTypes.LightLevel))
                                    {
                                        canAssignSensors = UnassignSensorsOfSensorGroupFromSensorConnections(sensorConnectionModelViewCollection);
                                    }
                                }
                                
                                else if (userDecisionDialogResults == CustomDialogResults.Cancel ||
                                        (userDecisionDialogResults == CustomDialogResults.No &&
                                         sensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes ==
                                         SensorTypes.LightLevel)
                                    )
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Any other sensor type on the clicked connection ends here with
                                // false.
                                DeviceUtils.GetErrorMessageForSensorMaxLimitOnSensorConnection(sensorGroup.ChildSensors.ElementAt(0).SensorInfo.SensorTypes);
                                return false;
                            }
                        }
                        else if (ConfirmOverrideAlreadyAssignedSensor())
                        {
                            if (ballastView != null && DeviceUtils.HasMoreThan16DaylightSensorsProgrammed(ballastView, SensorTypes.LightLevel))
                            {
                                SensorModelView sensorToUnAssign = sensorConnectionModelView.SensorModelViewCollection[0];
                                sensorConnectionModelView.UnassignSensor(sensorToUnAssign);
                                FireSuccessfulUnassignmentEvent(sensorToUnAssign);                               
                                canAssignSensors = true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        // The daylight flag is always true at this point, so
                        // AssignSensorGroupSensors never takes its fallback branch from this call.
                        // Only a Yes that cleared the targets assigns anything.
                        isAllSensorGroupMembersAssigned =
                            AssignSensorGroupSensors(canAssignSensors, isDaylightSensorConnectionAssigned, sensorConnectionModelViewCollection,
                              sensorConnectionModelView);
                    }
                }

                // Set when the target map was null or when DeviceUtils reported it. Either way,
                // the ballast-not-selected error is shown.
                if (isFindAssignmentStatusSuccessful)
                {
                    string errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeyConstants.Error_BallastNotSelected);
                    MessageDialogService.ShowError(errorMessage);
                }
            }
            catch (PreValidationException pe)
            {
                MessageDialogService.ShowError(pe.Message);
            }

            return isAllSensorGroupMembersAssigned;
        }

        #endregion
        
        public ICommand ShowAvailableComponentPopupCommand
        {
            get;
            private set;
        }

        public ICommand DeleteModularPanelDeviceCommand { get; private set; }

        public ICommand ZoneAssignmentModifiedCommand { get; private set;}

        /// <summary>
        /// Written by OnModularPanelPositionClicked and read by GetModelInfoAtClickedPosition, so
        /// it must be set before that lookup runs.
        /// </summary>
        private int ModularPanelClickPosition { get; set; }

        private void OnModularPanelPositionClicked(int positionNumber)
        {
            // Stored before the lookups because GetModelInfoAtClickedPosition reads this property
            // rather than taking the position as an argument.
            ModularPanelClickPosition = positionNumber;

            EnclosureDevicePositionInfo enclosureDevicePositionInfoAtPosition = null;

            foreach (EnclosureDevicePositionInfo enclosureDevicePositionInfo in
                    SelectedEnclosureModelView.EnclosureDevicePositionInfos)
            {
                // The first slot info whose position number matches the click is used.
                if (enclosureDevicePositionInfo.EnclosureDevicePositionNumber == ModularPanelClickPosition)
                {
                    enclosureDevicePositionInfoAtPosition = enclosureDevicePositionInfo;
                    break;
                }
            }

            // A click on a number with no slot info does nothing, and the popup state is left
            // unchanged.
            if (enclosureDevicePositionInfoAtPosition == null)
            {
                return;
            }

            // Slots that offer no model infos are ignored, so the popup opens only when there is
            // something to choose.
            if (enclosureDevicePositionInfoAtPosition.ModelInfos.Count > 0)
            {
                // The event carries the slot info and the model currently installed at that
                // position, which is null for an empty slot.
                var param = new UICommunicationEventArgs(QuantumResiUIContext.AvailableComponentsPopUp, (UICommunicationType)QuantumResiUICommunicationType.ModularPanelSlotClicked, enclosureDevicePositionInfoAtPosition, GetModelInfoAtClickedPosition());
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(param);
                // The popup flag is set only after the event is published.
                IsAvailableComponentsPopupOpen = true;
            }
            
        }

   
        private ModelInfo GetModelInfoAtClickedPosition()
        {
            // Returns the ModelInfo of the device installed at the stored click position, or null
            // when that slot is empty.
            EnclosureDeviceModelView enclosureDeviceModelView = GetEnclosureDeviceAtPosition(selectedEnclosureModelView, ModularPanelClickPosition);
            
            if (enclosureDeviceModelView != null)
            {
                return enclosureDeviceModelView.ModelInfo;
            }
            
            return null;       
        }

        /// <summary>
        /// Scans the enclosure's devices in order and returns the first whose Position equals the
        /// requested number, or null when none match.
        /// </summary>
        private static EnclosureDeviceModelView GetEnclosureDeviceAtPosition(EnclosureModelView enclosure, int position)
        {
            foreach (EnclosureDeviceModelView device in enclosure.DeviceModelViewCollection)
            {
                if (device.Position == position)
                {
                    return device;
                }
            }

            return null;        
        }

      
        /// <summary>
        /// This method will be called only when Relay RPM is added to Screwless BreakerPanel
        /// </summary>  
        private bool ShouldRelayRPMAddedOnBreakerPanel(ModelInfo modelInfo)
        {
            // Defaults to true, so any component other than relays, or any enclosure not in the
            // listed kits, is added without a prompt.
            bool canAdd = true;
            if(modelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.RelayRpm)
            {
                ModelAppearanceType.PNLKits currentOrderAppearance = (ModelAppearanceType.PNLKits)this.SelectedEnclosureModelView.ModelAppearance;
                // Only these four screwless kit appearances prompt. OK lets the add continue and
                // Cancel blocks it.
                if(currentOrderAppearance is ModelAppearanceType.PNLKits.SlImI_BP6B_4_TRSm or ModelAppearanceType.PNLKits.SLIMII_BP6B_4_TRSmBf or
                                             ModelAppearanceType.PNLKits.SLIMII_BP6B_8_TRSmBf or ModelAppearanceType.PNLKits.SlImI_BP6B_8_TRSM)
                {
                    string warning = VisualIdManager.GetManager().GetString(I18NStringKeyConstants.QPO_ScrewlessNotCompatible);
                    if (MessageDialogService.ShowOkCancel(warning, CustomDialogIcons.Question) == CustomDialogResults.Cancel)
                    {
                        canAdd = false;
                    }
                }
            }

            return canAdd;
        }

        /// <summary>
        /// Prompt if user is trying to add a 0-10V Multi-feed on a ScrewLess PCKit
        /// For reference: US20534220
        /// </summary>
        /// <param name="modelInfo"></param>
        private bool ShouldZeroToTenMultiFeedAddedOnBreakerPanel(ModelInfo modelInfo)
        {
            bool canAdd = true;
            // Same pattern as the relay check, but for the 0-10V multi-feed component type.
            if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType ==EnclosureDeviceSecondaryType.MultiFeed0_10DRP)
            {
                ModelAppearanceType.PNLKits currentOrderAppearance = (ModelAppearanceType.PNLKits)this.SelectedEnclosureModelView.ModelAppearance;

                // Only these two kit appearances prompt. Cancel returns false and OK keeps the
                // default of true.
                if (currentOrderAppearance is ModelAppearanceType.PNLKits.SLIMII_BP6B_4_TRSm or ModelAppearanceType.PNLKits.SLIMII_BP6B_8_TRSM)
                {
                    string warning = VisualIdManager.GetManager().GetString(I18NStringKeyConstants.Panel_Enclosure_Selection_0_10V_ScrewlessMessage);
                    if (MessageDialogService.ShowOkCancel(warning, CustomDialogIcons.Question) == CustomDialogResults.Cancel)
                    {
                        canAdd = false;
                    }
                }
            }

            return canAdd;
        }
       
      }
}
