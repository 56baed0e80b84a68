/*
 * Assigns the selected switch legs, shade zones and sensors to whatever target position is
 * currently selected in the equipment-locations view, advancing the selection after each item. The
 * bulk switch-leg entry point brackets the work in BeginAssignment and EndAssignment and sends it
 * to one of four loops, depending on which selection is set: DMX channel controller, switch-leg
 * controller, load link or enclosure assignment. Each loop stores the pending item in a shared
 * field (loadToBeAssigned, zoneToBeAssigned, SensorToBeAssigned), calls an assign helper, clears
 * the field and then calls SelectNextAssignment. A false result from that call ends the loop.
 * Business-rule failures arrive as PreValidationException and are handled per item. Sensor groups
 * are assigned all-or-nothing and rolled back on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Control = System.Windows.Controls.Control;
using Keyboard = System.Windows.Input.Keyboard;
using Task = System.Threading.Tasks.Task;
using UserControl = System.Windows.Controls.UserControl;
using Cursors = System.Windows.Input.Cursors;
using Key = System.Windows.Input.Key;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region EnclosureAssignment        

        /// <summary>
        /// Assigns each switch leg to SelectedEnclosureAssignment and moves the selection on, using
        /// rules specific to the enclosure type. Returns false only when the selection could not be
        /// advanced. A cancelled TVM prompt or a reported business-rule error also stops the loop,
        /// but the result stays true.
        /// </summary>
        private bool AssignSwitchLegs(List<SwitchLegModelView> switchLegs)
       {
            var isSuccessfulAssignment = true;
            // Guards the TVM prompt so it appears at most once per call: after the user accepts
            // it, later legs skip the check entirely.
            bool isStopped = false; 
            foreach (var switchLeg in switchLegs)
            {
                try
                {
                    // The lowercase field is set here, and the LoadToBeAssigned property is
                    // cleared after AddLoad, so every iteration overwrites the pending load before
                    // it is assigned.
                    loadToBeAssigned = switchLeg;
                    if (!isStopped)
                    {
                        // The not-recommended check runs only when some device in the selected
                        // enclosure is flagged IsTVMKit; every device is cast to
                        // EnclosureDeviceModelView for that test.
                        if (SelectedEnclosureModelView.DeviceModelViewCollection.Any(device => ((EnclosureDeviceModelView)device).IsTVMKit))
                        {
                            // Warns only when all of these hold: the selected position is device
                            // position 7, its controller has a compatible TVM interface that
                            // controls this leg's load type, and the same load type can also be
                            // driven without TVM (see
                            // GetCompatibleLoadsForSwitchLegControllerSupportedWithOutTVM).
                            if (SelectedEnclosureAssignment != null && SelectedEnclosureAssignment.DevicePosition == 7
                                && SelectedEnclosureAssignment.Assignment != null && SelectedEnclosureAssignment.Assignment.SwitchLegControllerInfo.GetCompatibleTVMInterface() != null
                                && SelectedEnclosureAssignment.Assignment.SwitchLegControllerInfo.GetCompatibleTVMInterface().LoadInterfaceInfo.ControllableLoadTypeList.Contains(switchLeg.LoadType)
                                && GetCompatibleLoadsForSwitchLegControllerSupportedWithOutTVM(SelectedEnclosureAssignment.Assignment).Contains(switchLeg.LoadType))
                            {
                                // Cancel clears the pending load and stops the whole loop before
                                // AddLoad, so this leg and every later leg stay unassigned.
                                if (MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.MessageBox_TVMNotRecommendedTitle), CustomDialogIcons.Warning, ViewModelBase.languageManager.GetString(I18NStringKey.Btn_Ok)) == CustomDialogResults.Cancel)
                                {
                                    loadToBeAssigned = null;
                                    break;
                                }
                                // OK lets this leg proceed and suppresses the prompt for the
                                // remaining legs.
                                isStopped = true;
                            }
                        }
                    }
                    // Uses the class-level assignmentType, which is not derived from the size of
                    // this list.
                    AddLoad(SelectedEnclosureAssignment, assignmentType);
                    LoadToBeAssigned = null;
                    if (SelectedEnclosureModelView.EnclosureType == EnclosureType.PowPakCenter)
                    {
                        // Reads the secondary device type of the enclosure device that owns the
                        // position just filled, so free positions are counted only on devices of
                        // that same type.
                        EnclosureDeviceSecondaryType secondaryType = ((EnclosureDeviceModelView)((DomainObjectModelViewBase)SelectedEnclosureAssignment.Assignment).ParentModelView).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType;

                        // Example: two free positions remain on devices of this secondary type,
                        // and three legs are given. After leg 1 one free position remains, so the
                        // selection advances. After leg 2 none remain, so the else branch tries
                        // one advance and breaks, and leg 3 is not assigned.
                        if (SelectedEnclosureModelView.EnclosureAssignmentCollection.Where(p => (!p.IsDivider) && (p.Assignment.AssignedSwitchLeg == null) && ((EnclosureDeviceModelView)((DomainObjectModelViewBase)p.Assignment).ParentModelView).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == secondaryType).ToList().Count > 0)
                        {
                            SelectNextAssignment(SelectedEnclosureAssignment);
                        }
                        else
                        {
                            // After the last matching position is filled, the loop stops whether
                            // or not the advance succeeds; only a failed advance reports false.
                            if (!SelectNextAssignment(SelectedEnclosureAssignment))
                            {
                                isSuccessfulAssignment = false;
                            }
                            break;
                        }
                    }
                    else if (SelectedEnclosureModelView.EnclosureType == EnclosureType.ControlStationPark && SelectedEnclosureModelView.IsCompositeAccessorSelected)
                    {
                        // For a control station park with a composite accessor, the advance starts
                        // after the last assignment of the selected DRPM switch-leg accessor, not
                        // after the current position. The list must be non-empty.
                        List<EnclosureAssignment> switchLegAssignments = ((SwitchLegAccessorForDRPM)((CompositeAccessor)(SelectedEnclosureModelView.SelectedAccessor)).SelectedAccessor).EnclosureAssignments;
                        EnclosureAssignment lastSwitchLegAssignment = switchLegAssignments[switchLegAssignments.Count - 1];
                        if (!SelectNextAssignment(lastSwitchLegAssignment))
                        {
                            isSuccessfulAssignment = false;
                            break;
                        }
                    }
                    else if (SelectedEnclosureModelView.IsESNDevice)
                    {
                        // Barcode daylight receivers of these device classes (Aurora only when the
                        // configured product type is not EPF) advance from the second-to-last
                        // assignment of the loop that holds the current position. That loop
                        // therefore needs at least two entries.
                        if ((int)SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == (int)DeviceClass.BarcodeDaylightReceiver_9085
                            || (int)SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == (int)DeviceClass.BarcodeDaylightReceiver_24_7
                            || (int)SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == (int)DeviceClass.BarcodeDaylightReceiver_NLLSelector
                            || ((int)SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == (int)DeviceClass.BarcodeDaylightReceiver_Aurora && Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType != ProductType.EPF))
                        {
                            EnclosureAssignment enclosureAssignment = null;
                            // A current position that is not on loop 1 is taken to be on loop 2.
                            if (SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.Contains(SelectedEnclosureAssignment))
                            {
                                enclosureAssignment = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1[SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.Count - 2];
                            }
                            else
                            {
                                enclosureAssignment = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2[SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2.Count - 2];
                            }
                            if (!SelectNextAssignment(enclosureAssignment))
                            {
                                isSuccessfulAssignment = false;
                                break;
                            }
                        }
                        else if (!SelectNextAssignment(SelectedEnclosureAssignment))
                        {
                            isSuccessfulAssignment = false;
                            break;
                        }
                    }
                    else if (!SelectNextAssignment(SelectedEnclosureAssignment))
                    {
                         isSuccessfulAssignment = false;
                         break;
                    }
                }
                catch (PreValidationException e)
                {
                    // Only a maximum-load error during single assignment, or a controller-full
                    // error during filtered multiple assignment, shows a message and stops. Any
                    // other PreValidationException is swallowed. Because the selection was not
                    // advanced, the next leg is tried against the same position.
                    if (((e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaximumLoadAssignmentExceeded || e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaximumLoadAssignmentExceededForDRPM) && assignmentType == AssignmentType.FilteredSingleAssignment) ||
                        (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaximumLoadsAssignedForSwitchLegController && assignmentType == AssignmentType.FilteredMultipleAssignment))
                    {
                       MessageDialogService.ShowError(e.Message);
                        break;
                    }
                }
            }

            if (isSuccessfulAssignment)
            {
                // Marks the resulting position as selected in the current UI context, so the view
                // highlights where assignment stopped.
                SelectedEnclosureAssignment.IsSelected[UIContext] = true;
            }
            return isSuccessfulAssignment;
        }

        /// <summary>
        /// Collects the load types a controller can drive without a TVM interface. It starts from a
        /// copy of the controller's own ControllableLoadTypeList and unions in the list of every
        /// non-null, non-TVM compatible interface, with duplicates removed. Example: controller
        /// {A}, a TVM interface {B} and another interface {A, C} give {A, C}. With no
        /// SwitchLegControllerInfo, or an empty interface list, only the copy is returned.
        /// </summary>
        private static List<LoadType> GetCompatibleLoadsForSwitchLegControllerSupportedWithOutTVM(SwitchLegControllerModelView switchLegController)
        {
            var loadTypeList = switchLegController.ControllableLoadTypeList.ToList();
            if (switchLegController.SwitchLegControllerInfo != null && switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList.Count > 0)
            {
                int interfaceCount = switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList.Count;
                for (int count = 0; count < interfaceCount; count++)
                {
                    if (switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[count] != null && switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[count].LoadInterfaceInfo != null
                        && !(switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[count].LoadInterfaceInfo.InterfaceType.IsTVMInterface()))
                    {
                        loadTypeList = loadTypeList.Union(switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[count].LoadInterfaceInfo.ControllableLoadTypeList).ToList();
                    }
                }
            }
            return loadTypeList;
        }

        /// <summary>
        /// Assigns each switch leg to selectedSwitchLegController and advances after each one. A
        /// PreValidationException shows no dialog: it clears areAllObjectsAssigned and the loop
        /// goes on with the next leg at the same position. The result is false only when an advance
        /// fails.
        /// </summary>
        private bool AssignSwitchLegsOnSwitchLegControllers(List<SwitchLegModelView> switchLegs)
        {
            var isSuccessfulAssignment = true;
            foreach (SwitchLegModelView switchLeg in switchLegs)
            {
                try
                {
                    loadToBeAssigned = switchLeg;
                    AddLoad(selectedSwitchLegController, assignmentType);
                    LoadToBeAssigned = null;
                    if (!SelectNextAssignment(selectedSwitchLegController))
                    {
                         isSuccessfulAssignment = false;
                         break;
                    }
                }
                catch (PreValidationException)
                {
                    areAllObjectsAssigned = false;
                }
            }


            if (isSuccessfulAssignment)
            {
                SelectedSwitchLegController.IsSelected[UIContext] = true;
            }

            return isSuccessfulAssignment;
        }


        /// <summary>
        /// Runs one bulk switch-leg assignment between BeginAssignment and EndAssignment. The first
        /// non-null target wins, in this order: DMX channel controller, switch-leg controller, load
        /// link, enclosure assignment. With none selected, nothing is assigned and false is
        /// returned. SelectedEnclosureModelView is read before dispatch, so it must be set even for
        /// DMX and link targets.
        /// </summary>
        private bool AssignSwitchLegs(List<SwitchLegModelView> switchLegs, bool resetSelectedEnclosureAssignment)
        {
            // Captured before the loops so that, when the caller asks for it, the accessor
            // selected at the start can be put back afterwards.
            var selectedAccessor = SelectedEnclosureModelView.SelectedAccessor;
            var successfulBulkAssignment = false;
            this.BeginAssignment();
            if (selectedChannelSwitchLegControllerModelView != null)
            {
                successfulBulkAssignment = AssignSwitchLegsToDMX(switchLegs);
            }
            else if (selectedSwitchLegController != null)
            {
                successfulBulkAssignment = AssignSwitchLegsOnSwitchLegControllers(switchLegs);
            }
            else if (SelectedLoadLinkAssignment != null)
            {
                successfulBulkAssignment = AssignSwitchLegsOnLink(switchLegs);
            }
            else if (SelectedEnclosureAssignment != null)
            {
                successfulBulkAssignment = AssignSwitchLegs(switchLegs);
            }
            // When the PowPak enclosure needs its warning, the fixture-quantity flag is cleared
            // before EndAssignment runs.
            if (SelectedEnclosureModelView.IsWarningMessageRequiredForPowPak)
                isFixtureQtyNotExceedingOnPowPak = false;
            this.EndAssignment();
            if (resetSelectedEnclosureAssignment)
            {
                SelectedEnclosureModelView.SelectedAccessor = selectedAccessor;
            }
            return successfulBulkAssignment;
        }

        /// <summary>
        /// Assigns each switch leg directly to the link of the selected load-link assignment,
        /// refreshes it, then moves to the next link assignment. A failed advance does not stop the
        /// loop; the returned value is the result of the last advance performed. Only a
        /// controller-full error shows a message and stops; other PreValidationExceptions are
        /// skipped.
        /// </summary>
        private bool AssignSwitchLegsOnLink(List<SwitchLegModelView> switchLegs)
        {
            var isSuccessfulAssignment = true;

            foreach (var switchLeg in switchLegs)
            {
                try
                {
                    switchLeg.AssignToLink(SelectedLoadLinkAssignment.LinkModelView, null);
                    this.RefreshSuccessfulAssignment(switchLeg);
                    isSuccessfulAssignment = SelectNextLoadLinkAssignment();
                }
                catch (PreValidationException e)
                {
                    if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaximumLoadsAssignedForSwitchLegController)
                    {
                        this.MessageDialogService.ShowError(e.Message);
                        break;
                    }
                }
            }

            return isSuccessfulAssignment;
        }
        #endregion EnclosureAssignment

        #region ZoneAssignment        

         /// <summary>
         /// Assigns each zone to the selected power-supply output. The local assignmentType counts
         /// as multiple when more than one zone is given, and it hides the class field. An empty
         /// list returns true. Exceptions from AssignShade are not caught here.
         /// </summary>
         private bool AssignShadeZones(List<ShadeZoneModelView> shadeZones)
        {
            AssignmentType assignmentType = shadeZones.Count > 1 ? AssignmentType.FilteredMultipleAssignment : AssignmentType.FilteredSingleAssignment;
            foreach (ShadeZoneModelView shadeZone in shadeZones)
            {
                zoneToBeAssigned = shadeZone;
                AssignShade(selectedPowerSupplyOutputModelView, assignmentType);
                zoneToBeAssigned = null;
                // The selection advances only when an output is selected and it now powers at
                // least one device. Otherwise the next zone targets the same output.
                if (selectedPowerSupplyOutputModelView != null && selectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices.Count > 0)
                {
                    if (!SelectNextAssignment(selectedPowerSupplyOutputModelView))
                    {
                        // The first failed advance returns false and leaves the remaining zones
                        // unassigned.
                        return false;
                    }
                }
            }

            return true;
        }

        #endregion

        #region Sensor Assignment
        
        /// <summary>
        /// Assigns every child sensor of the group to successive free device sensor associations on
        /// the first device of a PowerPak or QSM enclosure, or to none at all. Outside that case,
        /// or with no child sensors, the loop does nothing, so the method returns false without a
        /// prompt and with nothing to undo.
        /// </summary>
        private bool AssignSensorGroup(SensorGroupModelView sensorGroup)
        {
            bool isNoSensorFound = false;
            bool isSuccessfulWirelessAssignment = false;
            var lstSensorAssignedToAreaSensor = new List<SensorModelView>();
            foreach (SensorModelView sensor in sensorGroup.ChildSensors)
            {
                if (SelectedEnclosureModelView.EnclosureType.IsPowerPakOrQSM() && !(SelectedEnclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor))
                {
                    // Finds the next free association on the first device that accepts this
                    // sensor's types. If there is none, the whole group is reported as not
                    // assignable.
                    var nextDsaToBeAssigned = SelectedEnclosureModelView.DeviceModelViewCollection[0].GetNextAvailableDeviceSensorAssociation(sensor.SensorInfo.SensorTypes);
                    if (nextDsaToBeAssigned == null)
                    {
                        isNoSensorFound = true;
                        break;
                    }
                    SensorToBeAssigned = sensor;
                    isSuccessfulWirelessAssignment = AssignWirelessSensorForSensorGroup(nextDsaToBeAssigned, sensorGroup);
                    if (!isSuccessfulWirelessAssignment)
                    {
                        break;
                    }

                    // Recorded before the advance, so an advance that fails still rolls this
                    // sensor back.
                    lstSensorAssignedToAreaSensor.Add(sensor);
                    SensorToBeAssigned = null;
                    // A failed advance is treated like a missing association, which triggers
                    // rollback and the prompt.
                    if (!SelectNextAssignment(nextDsaToBeAssigned))
                    {
                        isNoSensorFound = true;
                        break;
                    }                    
                }
            }
            // On any failure, each sensor already assigned has its first device sensor association
            // removed. The prompt is shown only when a free association or next position was
            // missing, not when the wireless assignment itself failed.
            if (!isSuccessfulWirelessAssignment || isNoSensorFound)
            {
                foreach (var item in lstSensorAssignedToAreaSensor)
                {
                    item.UnassignDeviceSensorAssociation(item.DeviceSensorAssociationModelViewCollection[0]);
                } 
                if (isNoSensorFound)
                {
                    this.PromptSensorGroupCannotBeAssigned(sensorGroup);
                }
            }
            else
            {
                // Only after every child succeeds is the group linked to its sensor connection and
                // refreshed.
                AssignWirelessSensorToSensorConnection(sensorGroup);
                this.RefreshSuccessfulAssignment(sensorGroup);
            }
            return !isNoSensorFound && isSuccessfulWirelessAssignment;
        }

        /// <summary>
        /// Dispatches a mixed selection of sensors and sensor groups, stopping at the first item
        /// that fails. Count() enumerates the sequence once for the multiple-selection flag, and
        /// the foreach enumerates it again.
        /// </summary>
        private bool AssignSensorBase(IEnumerable<SensorBaseModelView> sensorBaseList)
        {
            bool isMultipleSelection = sensorBaseList.Count() > 1;
            bool isAssignmentSuccessful = false;
            // Only the last SensorModelView counts as the last sensor. AssignSensor uses this to
            // decide when some wired targets advance the selection.
            SensorModelView lastSensor = sensorBaseList.OfType<SensorModelView>().LastOrDefault();
            bool isSuccessfulSensorModelViewAssignment = false;
            
            foreach (var item in sensorBaseList)
            {
                switch (item.ObjectType)
                {
                    case ObjectType.Sensor:
                    case ObjectType.FixtureSensor:
                        isAssignmentSuccessful = AssignSensor(
                            isMultipleSelection, item as SensorModelView, item.Equals(lastSensor));
                        isSuccessfulSensorModelViewAssignment = isAssignmentSuccessful;
                        break;
                    case ObjectType.SensorGroup:
                        isAssignmentSuccessful = AssignSensorGroup(item as SensorGroupModelView);
                        // After a group, the returned flag is true whatever the group's own
                        // result; the group result still controls whether the loop stops.
                        isSuccessfulSensorModelViewAssignment = true;
                        break;
                }

                // Items of any other ObjectType leave the previous item's result in place; as the
                // first item, they end the loop at once because the initial value is false.
                if (!isAssignmentSuccessful)
                {
                    break;
                }
            }
            return isSuccessfulSensorModelViewAssignment;
        }

        /// <summary>
        /// Method to check whether the sensor connection available or not.
        /// Checks whether the sensor type is supported by the sensor connection or not.
        /// </summary>
        private bool IsSensorConnectionAvailable(SensorTypes type)
        {
            // A connection with no DomainModelView counts as available whatever its type.
            // Otherwise it must have no sensor associations, and its SensorTypes flags must share
            // a bit with type. Example: flags 0b0110 and type 0b0010 give 0b0010, which is greater
            // than 0, so the connection is available.
            return SelectedEnclosureDeviceModelView.SensorConnectionModelViewCollection.Any(sc => ((sc.DomainModelView == null)
                || (((sc.SensorSensorConnectionAssociationModelViewCollection.Count == 0) && ((sc.SensorConnectionDetailInfo.SensorTypes & type) > 0)))));
        }

        /// <summary>
        /// Assigns one sensor to the target that fits the selected enclosure and accessor. It
        /// returns false to stop the caller's loop when the target is full or no next position
        /// exists, and true otherwise. When continueMultipleAssignment is already false, it does
        /// nothing and returns true.
        /// </summary>
        private bool AssignSensor(bool isMultipleSelection, SensorModelView sensor, bool isLastSensor)
        {
            if (continueMultipleAssignment)
            {
                // This branch covers PowerPak or QSM enclosures, and enclosures whose selected
                // component is a ControlPointInterface device.
                if (SelectedEnclosureModelView.EnclosureType.IsPowerPakOrQSM() || (SelectedEnclosureModelView.DeviceModelViewCollection.Any() && SelectedEnclosureModelView.SelectedComponent is EnclosureDeviceModelView &&
                    ((EnclosureDeviceModelView)SelectedEnclosureModelView.SelectedComponent).DeviceClassType == DeviceClass.ControlPointInterface))
                {
                    if (SelectedEnclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor)
                    {
                        // Read before assigning. A placeholder that already held a sensor keeps
                        // taking sensors while CanAssignMoreSensors allows. An empty one advances
                        // the selection after its first sensor, provided
                        // continueMultipleAssignment is still true after the assign call.
                        var hasSensor = selectedWiredDevicePlaceHolder.SensorModelViewCollection.Count > 0;
                        SensorToBeAssigned = sensor;
                        AssignSensor(selectedWiredDevicePlaceHolder);
                        this.SensorToBeAssigned = null;
                        if ((hasSensor && !CanAssignMoreSensors) || (!hasSensor && continueMultipleAssignment && !SelectNextAssignment(selectedWiredDevicePlaceHolder)))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // The first device's first sensor goes to the selected sensor connection.
                        // After that, sensors go to the selected device sensor association,
                        // checking for a free matching association only during multiple selection.
                        if (SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Count == 0)
                        {
                            this.SensorToBeAssigned = sensor;
                            AssignWirelessSensor(selectedSensorConnection);
                            this.SensorToBeAssigned = null;
                            if (!SelectNextAssignment(selectedSensorConnection))
                            {
                                return false;
                            }
                        }
                        else if (!isMultipleSelection || (SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Count != 0
                            && (SelectedEnclosureModelView.DeviceModelViewCollection[0].GetNextAvailableDeviceSensorAssociation(sensor.SensorInfo.SensorTypes) != null)))
                        {
                            this.SensorToBeAssigned = sensor;
                            AssignWirelessSensor(selectedDeviceSensorAssociation);
                            this.SensorToBeAssigned = null;
                            if (!SelectNextAssignment(selectedDeviceSensorAssociation))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // With no free association, the sensor is skipped, the matching
                            // not-all-assigned flag is cleared (the QSM flag for BP enclosures),
                            // and true is returned so the caller moves on to the next sensor.
                            if (SelectedEnclosureModelView.EnclosureType == EnclosureType.BP)
                            {
                                areAllObjectsAssignedOnQSM = false;
                            }
                            else
                            {
                                areAllObjectsAssigned = false;
                            }
                        }
                    }
                }
                else
                {
                    this.SensorToBeAssigned = sensor;

                    // This branch covers PoE embedded interfaces, control station parks, and QS
                    // DIN-rail panels whose selected component is a QSWP luminaire driver and
                    // lensing device.
                    if (SelectedEnclosureModelView.EnclosureType == EnclosureType.PowPakPoEEmbeddedInterface
                    || SelectedEnclosureModelView.EnclosureType == EnclosureType.ControlStationPark
                    || (SelectedEnclosureModelView.EnclosureType.IsQSDinRailPanel()
                    && (SelectedEnclosureModelView.SelectedComponent is EnclosureDeviceModelView && ((EnclosureDeviceModelView)SelectedEnclosureModelView.SelectedComponent).EnclosureDeviceType == EnclosureDeviceType.QSWPLuminaireDriverAndLensing))
                    )
                    {
                        if (SelectedEnclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor || SelectedEnclosureModelView.SelectedAccessor is BallastInputAccessor
                            || SelectedEnclosureModelView.SelectedInputOutputOption == InputOutputOptionType.Input)
                        {
                            this.SensorToBeAssigned = sensor;
                            if (SelectedEnclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor || SelectedEnclosureModelView.SelectedInputOutputOption == InputOutputOptionType.Input)
                            {
                                // Occupancy is judged from selectedSensorConnection, while the
                                // sensor is assigned to selectedWiredDevicePlaceHolder.
                                bool hasSensor = false;
                                if (selectedSensorConnection != null && selectedSensorConnection.SensorModelViewCollection.Count > 0)
                                {
                                    hasSensor = true;
                                }

                                // In a multiple selection with the WiredAndWirelessInput target,
                                // the selection advances as it does for a single sensor. For other
                                // targets every sensor is assigned without a per-sensor advance,
                                // and the selection advances once, after the last sensor.
                                if (isMultipleSelection)
                                {

                                    if (TargetAssignmentType == AssignmentTypeEnum.WiredAndWirelessInput)
                                    {
                                        AssignSensor(selectedWiredDevicePlaceHolder);
                                        if ((hasSensor && !CanAssignMoreSensors) || (!hasSensor && !SelectNextAssignment(selectedWiredDevicePlaceHolder)))
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        this.AssignSensorWithoutSelectingNextRow();
                                        if (isLastSensor && !SelectNextAssignment(selectedWiredDevicePlaceHolder))
                                        {
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    AssignSensor(selectedWiredDevicePlaceHolder);
                                    if ((hasSensor && !CanAssignMoreSensors) || (!hasSensor && !SelectNextAssignment(selectedWiredDevicePlaceHolder)))
                                    {
                                        return false;
                                    }
                                }

                            } 
                            else   
                            {
                                    // For a ballast input, the key is null and only the selected
                                    // sensor connection is passed; the selection then advances
                                    // from that connection.
                                    AssignBallastSensor(new KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(null, this.selectedSensorConnection));
                                    if (!SelectNextAssignment(selectedSensorConnection))
                                    {
                                        return false;
                                    }
                             }
                            
                        }
                        else
                        {
                            // For a switch-leg accessor, the sensor goes to the ballast on the
                            // selected enclosure assignment, and the selection advances from that
                            // assignment. A failed assignment returns before the pending sensor is
                            // cleared.
                            if (!AssignSensorToBallastOnSwitchLegAccessor(this.SelectedEnclosureAssignment))
                            {
                                return false;
                            }
                            this.SensorToBeAssigned = null;
                            if (!SelectNextAssignment(this.SelectedEnclosureAssignment))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (SelectedEnclosureModelView.EnclosureType == EnclosureType.WPH
                        || SelectedEnclosureModelView.EnclosureType.IsEmergencyPanel())//Ready make
                        {
                            if (SelectedEnclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor)
                            {
                                this.AssignSensor(this.selectedWiredDevicePlaceHolder);
                                // The selection advances after the last sensor, or once the
                                // placeholder holds a sensor or connection. Otherwise the next
                                // sensor targets the same placeholder.
                                bool hasSensor = this.selectedWiredDevicePlaceHolder.HasAssociatedSensor || this.selectedWiredDevicePlaceHolder.HasSensorConnection;
                                if (isLastSensor || hasSensor)
                                {
                                    if (!SelectNextAssignment(selectedWiredDevicePlaceHolder))
                                    {
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                if (!AssignSensorToBallastOnSwitchLegAccessor(this.SelectedEnclosureAssignment))
                                {
                                    return false;
                                }
                                this.SensorToBeAssigned = null;
                                if (!SelectNextAssignment(this.SelectedEnclosureAssignment))
                                {
                                    return false;
                                }
                            }
                        }
                        else if (SelectedEnclosureModelView.IsResidentialHVAC)
                        {
                            // Residential HVAC assignment is left entirely to
                            // AssignTemperatureSensors, which takes no sensor argument.
                            if (!AssignTemperatureSensors())
                                return false;
                        }
                        else               //Retrofit
                        {
                            // A failed connection assignment stops the loop. On success the sensor
                            // is refreshed and advanced with the same full-placeholder rule as the
                            // other wired paths, where only the WiredAndWirelessInput target can
                            // count as already occupied.
                            if (AssignSensorToSensorConnection(selectedWiredDevicePlaceHolder))
                            {
                                if (continueMultipleAssignment)
                                {
                                    var hasSensor = false;
                                    if (TargetAssignmentType == AssignmentTypeEnum.WiredAndWirelessInput && selectedSensorConnection != null && selectedSensorConnection.SensorModelViewCollection.Count > 0)
                                    {
                                        hasSensor = true;
                                    }

                                    this.RefreshSuccessfulAssignment(SensorToBeAssigned);

                                    if ((hasSensor && !CanAssignMoreSensors) || (!hasSensor && !SelectNextAssignment(selectedWiredDevicePlaceHolder)))
                                    {
                                        return false;
                                    }

                                }
                            }
                            else
                            {
                                return false;
                            }
                            this.SensorToBeAssigned = null;
                        }
                    }
                }
            }
            // Reaching here means the caller may go on with the next sensor, including when the
            // sensor was skipped or continueMultipleAssignment was off.
            return true;
        }

        #endregion Sensor Assignment
   }
}
