/*
 * Handles the assignment side of the equipment-locations view model: it places switch legs on a
 * link at a free or given address, tracks which load, zone, sensor, sensor group or control
 * station is waiting to be assigned, and clears that item when the move popup cancels it. It also
 * chooses the target assignment type for the selected enclosure from its device class, enclosure
 * type, selected input/output option and product type, then applies a PoE switch override last.
 * Selection handlers copy the selected enclosure assignments into the shared list, promote the
 * first one when it matches the selected device, and ask commands to re-evaluate whether they can
 * run. The pending-item properties set here are read later, when an assignment runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using MessageBox = System.Windows.MessageBox;
using AthenaDeviceClassType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Assignment methods
        /// <summary>
        /// Assigns the switch leg to link for non-proximity ESNs.
        /// </summary>
        /// <param name="enclosureAssignment"></param>
        /// <param name="switchLeg"></param>
        /// <param name="addressOnLoop">null if it is a device address else the address of the load</param>
        /// <param name="indexOfEnclosureAssignmentAlreadyAssigned"></param>
        private void AssignSwitchLegToLinkForESN(EnclosureAssignment enclosureAssignment, SwitchLegModelView switchLeg, uint? addressOnLoop, int? indexOfEnclosureAssignmentAlreadyAssigned)
        {
            // The index is read before the switch leg moves, so it is the assignment's position in
            // its group before any reordering.
            int addressInGroup = (int)enclosureAssignment.AssignmentIndexInGroup;
            // The maximum check comes first, so a full link shows an error and the switch leg is
            // never assigned to it.
            if (IsMaximumNumberOfSwitchlegOnLinkAssigned(enclosureAssignment))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.CannotAssignMaximumSwitchLegReached), false);
                return;
            }

            // A given load address is used as is; without one, the switch leg gets a device
            // address computed from the link's current nodes.
            if (addressOnLoop != null)
            {
                switchLeg.AssignToLink(enclosureAssignment.LinkModelView, addressOnLoop);
            }
            else
            {
                // Nodes with no address are skipped, and the taken addresses are passed with the
                // bounds 1 and the link's MaximumNumberOfDevices, so the chosen number stays in
                // that range.
                ushort addressOfDevice = CollectionUtilities.GetNextAvailableNumber(enclosureAssignment.LinkModelView.LinkNodeModelViewCollection.Where(p => p.AddressOnLink != null).Select(p => (ushort)p.AddressOnLink.Value).ToList().ToArray(), 1, (ushort)enclosureAssignment.LinkModelView.MaximumNumberOfDevices);
                switchLeg.AssignToLink(enclosureAssignment.LinkModelView, (uint?)(addressOfDevice));
            }

            //In case where any enclosure assignment between current and assigned is unassigned, then the addressInGroup for that assignment should be reduced by 1.
            if (indexOfEnclosureAssignmentAlreadyAssigned != null && addressInGroup > indexOfEnclosureAssignmentAlreadyAssigned)
            {
                // For example, if the assignment already taken has index 2 and the current one has
                // index 5, the group address used below becomes 4, because one slot before it has
                // been freed.
                addressInGroup -= 1;
            }

            // Each assignment returned after the controller is placed gets the pending sensor on
            // its occupancy sensor connection when both exist. It is then refreshed and marked
            // selected in this view's UI context, so the new result is what the user sees.
            this.SelectedEnclosureModelView.AssignSwitchLegControllerToAssignmentAndResetAddressInGroup(addressInGroup, enclosureAssignment, switchLeg.SwitchLegControllerAssignedTo).ForEach(enclosureAssignmentNew =>
            {
                if (SensorToBeAssigned != null
                                   && enclosureAssignmentNew.OccupancySensorConnection != null)
                {
                    this.AssignSensorToBallastSensorConnection(enclosureAssignmentNew.OccupancySensorConnection, SensorToBeAssigned);
                }

                this.RefreshSuccessfulAssignment(enclosureAssignmentNew.Assignment.AssignedSwitchLeg);
                enclosureAssignmentNew.IsSelected[this.UIContext] = true;
            });
        }

        /// <summary>
        /// Gets the device model view assigned to switch leg controller.
        /// </summary>
        /// <param name="switchLegController">The switch leg controller.</param>
        /// <returns></returns>
        private DeviceModelViewBase GetAssociatedDeviceToSwitchLegController(SwitchLegControllerModelView switchLegController)
        {
            // Follows the controller's device to the link it is assigned to and returns the device
            // of that link's owner node; First throws if no node on the link is marked as owner.
            return (DeviceModelViewBase)switchLegController.DeviceModelView.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo.LinkNodeModelViewCollection.First(p => p.IsLinkOwner).DeviceModelView;
        }

        /// <summary>
        /// Called when [load selected].
        /// </summary>
        /// <param name="uiEventArgs">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs{T}" /> instance containing the event data.</param>
        private void OnLoadSelected(UIEventArgs uiEventArgs)
        {
            // Only one pending field is set per event, for whichever type the data matches first,
            // and the other pending items keep their values.
            if (uiEventArgs.Data is SwitchLegModelView switchLeg)
            {
                this.LoadToBeAssigned = switchLeg;
            }
            else if (uiEventArgs.Data is ZoneModelView zone)
            {
                this.ZoneToBeAssigned = zone;
            }
            else if (uiEventArgs.Data is SensorModelView sensor)
            {
                this.SensorToBeAssigned = sensor;
            }
            else if (uiEventArgs.Data is SensorGroupModelView sensorGroup && sensorGroup.IsSensorChildOfCeilingDevice)
            {
                this.SensorGroupWithSecondarySensorToBeAssigned = sensorGroup;
            }
            else if (uiEventArgs.Data is ControlStationDeviceModelView device)
            {
                this.ControlStationDeviceToBeAssigned = device;
            }
        }

        /// <summary>
        /// Called when [load cancellation].
        /// </summary>
        /// <param name="args">The <see cref="UIEventArgs"/> instance containing the event data.</param>
        private void OnLoadCancellation(UIEventArgs args)
        {
            // Cancellations from any other UI context are ignored, and a data type with no case
            // falls through the default and changes nothing.
            if (args.UIContext == QuantumResiUIContext.AssignMoveLoadPopUp)
            {
                switch (args.Data)
                {
                    case SwitchLegModelView switchLeg: OnLoadCancellation(switchLeg); break;
                    case ZoneModelView zone: OnZoneCancellation(zone); break;
                    case SensorModelView sensor: OnSensorCancellation(sensor); break;
                    case ControlStationDeviceModelView device: OnControlStationDeviceCancellation(device); break;
                    case SensorGroupModelView sensorGroup: OnSensorGroupCancellation(sensorGroup); break;
                    default: break;
                }
            }
        }

        /// <summary>
        /// Called when [load cancellation].
        /// </summary>
        /// <param name="switchLeg">The switch leg.</param>
        private void OnLoadCancellation(SwitchLegModelView switchLeg)
        {
            // The pending load is cleared only when it is the item being cancelled, so cancelling
            // a different load keeps the current choice.
            if (this.LoadToBeAssigned != null && this.LoadToBeAssigned == switchLeg)
            {
                this.LoadToBeAssigned = null;
            }
        }

        /// <summary>
        /// Called when [zone cancellation].
        /// </summary>
        /// <param name="zone">The zone.</param>
        private void OnZoneCancellation(ZoneModelView zone)
        {
            // Clears the pending zone only when the cancelled zone is that same zone.
            if (this.ZoneToBeAssigned != null && this.ZoneToBeAssigned == zone)
            {
                this.ZoneToBeAssigned = null;
            }
        }

        /// <summary>
        /// Called when [sensor cancellation].
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        private void OnSensorCancellation(SensorModelView sensor)
        {
            // Clears the pending sensor only when the cancelled sensor is that same sensor.
            if (this.SensorToBeAssigned != null && this.SensorToBeAssigned == sensor)
            {
                this.SensorToBeAssigned = null;
            }
        }

        /// <summary>
        /// Called when [sensorGroup cancellation].
        /// </summary>
        /// <param name="sensorGroup">The sensorGroup.</param>
        private void OnSensorGroupCancellation(SensorGroupModelView sensorGroup)
        {
            // Mirrors the selection rule: only ceiling-device sensor groups were ever made
            // pending, so only those can be cleared here.
            if (sensorGroup.IsSensorChildOfCeilingDevice && this.SensorGroupWithSecondarySensorToBeAssigned != null && this.SensorGroupWithSecondarySensorToBeAssigned == sensorGroup)
            {
                this.SensorGroupWithSecondarySensorToBeAssigned = null;
            }
        }

        /// <summary>
        /// Called when [control station device cancellation].
        /// </summary>
        /// <param name="device">The device.</param>
        private void OnControlStationDeviceCancellation(ControlStationDeviceModelView device)
        {
            // Clears the pending control station device only when the cancelled device is that
            // same device.
            if (this.ControlStationDeviceToBeAssigned != null && this.ControlStationDeviceToBeAssigned == device)
            {
                this.ControlStationDeviceToBeAssigned = null;
            }
        }
        #endregion Assignment methods

        /// <summary>
        /// Updates the selected row.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UpdateSelectedRow(object parameter)
        {
            // A null parameter, or a product type that fails the configured check, leaves the row
            // filter unchanged.
            if (parameter != null && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                this.SetSelectedRow(this.FetchRowTypeForSelectedTab(parameter));
            }
        }

        /// <summary>
        /// Sets the selected row.
        /// </summary>
        /// <param name="p">The p.</param>
        private void SetSelectedRow(object p)
        {
            // The row is applied by firing a filter-changed event in the DefineEquipment context,
            // not by setting a property.
            this.FireFilterChangedEvent(p, QuantumResiUIContext.DefineEquipment);
        }

        /// <summary>
        /// Updates the target assignment type for enclosure.
        /// </summary>
        /// <param name="enclosureModelView">The enclosure model view.</param>
        private void UpdateTargetAssignmentTypeForEnclosure(EnclosureModelView enclosureModelView)
        {
            // A null enclosure falls to the else branch at the end, which sets Unknown as the
            // default.
            if (enclosureModelView != null)
            {
                // An enclosure with no devices skips the whole decision chain, and only the PoE
                // switch check below can change the target type.
                if (enclosureModelView.DeviceModelViewCollection.Count > 0)
                {
                    //QSE-CI-PS-10 single PcAssigned DaliNode PsuPortHubV2 is assigned standalone to Root link but enclosure mode set to ESN
                    //so prioritizing DaliNode PcAssigned assignment type over ESN
                    var enclosureDevice = enclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                    // This check runs before the HVAC and product-type branches, so a universal
                    // DALI ESN device class always gives PcAssigned, even when the enclosure is in
                    // ESN mode.
                    if (enclosureDevice != null && enclosureDevice.DeviceClassType.IsUniversalEsnDali())
                    {
                        this.UpdateTargetAssignmentType(AssignmentTypeEnum.PcAssigned);
                    }
                    else if (IsEligibleForHVACTargetAssignmentUpdate(enclosureModelView))
                    {
                        UpdateTargetAssignmentTypeForHVACBasedOnSelectedOption(enclosureModelView);
                    }
                    else if (!CurrentProductType.IsQuantumResiOrRadioRa3())
                    {
                        var enclosureDeviceS = enclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                        // Because && binds tighter than ||, any of the listed enclosure types is
                        // enough for this branch on its own, and an ESN device class is needed
                        // only when the enclosure type is not in the list.
                        if (enclosureDeviceS != null && enclosureDeviceS.DeviceClassType.IsDeviceClassForESN() || ((enclosureModelView.EnclosureType == EnclosureType.VirtualEsn) || (enclosureModelView.EnclosureType == EnclosureType.ETherNetESN) || (enclosureModelView.EnclosureType == EnclosureType.RFIsolator) || (enclosureModelView.EnclosureType == EnclosureType.RFSwitchLegGateway) || (enclosureModelView.EnclosureType == EnclosureType.ETherNetESNGateway)))
                        {
                            AssignmentTypeEnum enclosureDeviceAssignment = AssignmentTypeEnum.ESN;
                            // Sensor accessors on an ESN enclosure switch the target from ESN to
                            // Unknown.
                            if (enclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor
                                || enclosureModelView.SelectedInputOutputOption is SensorAccessorForDeviceSensorAssociation)
                            {
                                enclosureDeviceAssignment = AssignmentTypeEnum.Unknown;
                            }

                            this.UpdateTargetAssignmentType(enclosureDeviceAssignment);
                        }
                        else
                        {
                            var enclosureDeviceTG = enclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                            // The device class is compared as an int against the
                            // OccupancyCategoryElementGroup value; a match gives DeviceGroup.
                            if (enclosureDeviceTG != null && (int)enclosureDeviceTG.DeviceClassType == ((int)AthenaDeviceClassType.OccupancyCategoryElementGroup))
                            {
                                this.UpdateTargetAssignmentType(AssignmentTypeEnum.DeviceGroup);
                            }
                            else
                            {
                                var enclosureDeviceCD = enclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                                // For ceiling devices and power panels, an Input option or a wired
                                // input sensor gives Unknown; every other option gives Zones.
                                if ((enclosureDeviceCD != null && (int)enclosureDeviceCD.DeviceClassType == ((int)AthenaDeviceClassType.CeilingDevice)) || EnclosureTypeExtensionMethods.IsAPowerPanel(enclosureModelView.EnclosureType))
                                {
                                    AssignmentTypeEnum enclosureDeviceAssignment = enclosureModelView.SelectedInputOutputOption == InputOutputOptionType.Input || enclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor ? AssignmentTypeEnum.Unknown : AssignmentTypeEnum.Zones;
                                    this.UpdateTargetAssignmentType(enclosureDeviceAssignment);
                                }
                                else
                                {
                                    var enclosureDeviceRelay = enclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                                    // A relay defaults to Zones. It becomes Unknown on an input
                                    // option, on a wired input sensor, or when some device has a
                                    // partition sensor and some device is assigned on a ThirdLink
                                    // link.
                                    if (enclosureDeviceRelay != null && (int)enclosureDeviceRelay.DeviceClassType == ((int)AthenaDeviceClassType.Relay))
                                    {
                                        AssignmentTypeEnum enclosureDeviceRelayDefaultAssignment = AssignmentTypeEnum.Zones;
                                        if (enclosureModelView.SelectedInputOutputOption == InputOutputOptionType.Input
                                            || enclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor
                                            || (enclosureModelView.DeviceModelViewCollection.Any(deviceModelView => deviceModelView.IsPartitionSensorAssigned)
                                            && enclosureModelView.DeviceModelViewCollection.Any(deviceModelView => deviceModelView.IsAssignedToLink && deviceModelView.LinkToCommunicationsMasterDevice.LinkType == LinkType.ThirdLink)))
                                        {
                                            enclosureDeviceRelayDefaultAssignment = AssignmentTypeEnum.Unknown;
                                        }

                                        // A device-group function accessor overrides the relay
                                        // default, but only when the enclosure has at least one
                                        // button group.
                                        if (enclosureModelView.SelectedInputOutputOption is DeviceGroupFunctionAccessor
                                            && enclosureModelView.AllButtonGroupCollection.Count > 0)
                                        {
                                            this.UpdateTargetAssignmentType(AssignmentTypeEnum.DeviceGroup);
                                        }
                                        else
                                        {
                                            this.UpdateTargetAssignmentType(enclosureDeviceRelayDefaultAssignment);
                                        }
                                    }
                                    else if (enclosureModelView.SelectedComponent?.ComponentModelInfo.EnclosureInfo != null && enclosureModelView.SelectedComponent.ComponentModelInfo.EnclosureInfo.EnclosureType == EnclosureType.AccessoryDim)
                                    {
                                        // For AccessoryDim the steps run in order and later ones
                                        // win: PhantomOccupancySensorConnection, then Zones for the
                                        // matching product types, then the input-option overrides
                                        // below.
                                        AssignmentTypeEnum assignmentType = AssignmentTypeEnum.PhantomOccupancySensorConnection;
                                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                                        {
                                            assignmentType = AssignmentTypeEnum.Zones;
                                        }
                                        if (enclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor)
                                        {
                                            // With a wired input sensor, a SwitchLegController
                                            // component gives BallastSensor and any
                                            // other device class gives Unknown.
                                            assignmentType = ((EnclosureDeviceModelView)enclosureModelView.SelectedComponent).DeviceClassType == AthenaDeviceClassType.SwitchLegController ? AssignmentTypeEnum.BallastSensor : AssignmentTypeEnum.Unknown;
                                        }
                                        else if (enclosureModelView.SelectedInputOutputOption == InputOutputOptionType.Input)
                                        {
                                            assignmentType = AssignmentTypeEnum.Unknown;
                                        }
                                        this.UpdateTargetAssignmentType(assignmentType);
                                    }
                                    else if (EnclosureTypeExtensionMethods.IsPowerPak(enclosureModelView.EnclosureType))
                                    {
                                        InputOutputAccessor selectedAccessor = enclosureModelView.SelectedAccessor as InputOutputAccessor;
                                        // Trace of the nested conditional: CCO, Relay or Output
                                        // gives PhantomOccupancySensorConnection on a fixture
                                        // controller and Relay otherwise; Link gives ThirdLink;
                                        // any other accessor type gives Unknown.
                                        this.UpdateTargetAssignmentType(selectedAccessor.Type == InputOutputOptionType.CCO || selectedAccessor.Type == InputOutputOptionType.Relay || selectedAccessor.Type == InputOutputOptionType.Output ? EnclosureTypeExtensionMethods.IsPowerPakFixtureController(enclosureModelView.EnclosureType) ? AssignmentTypeEnum.PhantomOccupancySensorConnection : AssignmentTypeEnum.Relay : selectedAccessor.Type == InputOutputOptionType.Link ? AssignmentTypeEnum.ThirdLink : AssignmentTypeEnum.Unknown);
                                    }
                                    else if (enclosureModelView.EnclosureType == EnclosureType.KeypadThreeButton && enclosureModelView.SelectedInputOutputOption is WiredInputSensorAccessor)
                                    {
                                        this.UpdateTargetAssignmentType(AssignmentTypeEnum.BallastSensor);
                                    }
                                    else
                                    {
                                        // Every enclosure not matched above gets Unknown in this
                                        // product branch.
                                        this.UpdateTargetAssignmentType(AssignmentTypeEnum.Unknown);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the product type passes the check at the top of the chain;
                        // an ESN device class gives ESN unless the enclosure is an
                        // ElectronicTrimDimmer whose selected accessor is not composite.
                        var enclosureDeviceG = enclosureModelView.SelectedComponent as EnclosureDeviceModelView;
                        if (enclosureDeviceG != null && enclosureDeviceG.DeviceClassType.IsDeviceClassForESN()
                            && (enclosureModelView.EnclosureType != EnclosureType.ElectronicTrimDimmer || enclosureModelView.SelectedAccessor is CompositeAccessor))
                        {
                            this.UpdateTargetAssignmentType(AssignmentTypeEnum.ESN);
                        }
                        else if (EnclosureTypeExtensionMethods.IsAPowerPanel(enclosureModelView.EnclosureType))
                        {
                            this.UpdateTargetAssignmentType(AssignmentTypeEnum.Zones);
                        }
                        else if (enclosureModelView.EnclosureDeviceInfo != null && enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TouchPanelDevice)
                        {
                            this.UpdateTargetAssignmentType(AssignmentTypeEnum.ControlStation);
                        }
                        else if (enclosureModelView.EnclosureDeviceInfo != null && enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HVACController && (enclosureModelView.SelectedInputOutputOption == InputOutputOptionType.PhantomHVACZoneOutput || (enclosureModelView.SelectedInputOutputOption is HVACTempSensorAccessor && (enclosureModelView.SelectedInputOutputOption as HVACTempSensorAccessor).Type == InputOutputOptionType.PhantomHVACZoneOutput)))
                        {
                            this.UpdateTargetAssignmentType(AssignmentTypeEnum.PhantomHVACZoneOutput);
                        }
                        else if (enclosureModelView.EnclosureDeviceInfo == null || enclosureModelView.SelectedInputOutputOption == InputOutputOptionType.HVACSeeTempSensorsInput || enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.HVACController || (enclosureModelView.DeviceModelViewCollection.Count > 0 && enclosureModelView.SelectedComponent != null && (int)((EnclosureDeviceModelView)enclosureModelView.SelectedComponent).ObjectType == 202 && (enclosureModelView.SelectedComponent as ThirdPartyDeviceModelView).IsModbusDevice))
                        {
                            this.UpdateTargetAssignmentType(AssignmentTypeEnum.Unknown);
                        }
                    }
                }

                // This runs after the chain above, so an enclosure with PoE switches gets
                // CloudADOPORadReAssignment whatever was chosen before. For a QS DIN rail panel,
                // this happens only when a PoE switch itself is the selected component.
                if (enclosureModelView.PoESwitchModelViewCollection.Any() && (!enclosureModelView.IsQSDinRailPanel || enclosureModelView.SelectedComponent is PoESwitchModelView))
                {
                    UpdateTargetAssignmentType(AssignmentTypeEnum.CloudADOPORadReAssignment);
                    return;
                }
            }
            else
            {
                this.UpdateTargetAssignmentType(AssignmentTypeEnum.Unknown);
            }
        }

        /// <summary>
        /// The result depends on the current TargetAssignmentType: once it is ControlStation, HVAC
        /// enclosures skip this path and go through the product-type branches instead. An empty
        /// device collection short-circuits the Modbus test.
        /// </summary>
        private bool IsEligibleForHVACTargetAssignmentUpdate(EnclosureModelView enclosureModelView)
        {
            return enclosureModelView.EnclosureDeviceInfo != null && enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HVACController && enclosureModelView.SelectedInputOutputOption != InputOutputOptionType.HVACSeeTempSensorsInput
                && (enclosureModelView.DeviceModelViewCollection.Count == 0 || (enclosureModelView.SelectedComponent as ThirdPartyDeviceModelView)?.IsModbusDevice != true)
                && TargetAssignmentType != AssignmentTypeEnum.ControlStation;
        }

        private void UpdateTargetAssignmentTypeForHVACBasedOnSelectedOption(EnclosureModelView enclosureModelView)
        {
            // The selected option is read as a temperature-sensor accessor; any other option gives
            // null and falls to the phantom zone output branch.
            var selectedAccessor = enclosureModelView.SelectedInputOutputOption as HVACTempSensorAccessor;
            if (selectedAccessor != null && selectedAccessor.Type == InputOutputOptionType.HVACControllerTempSensors)
            {
                this.UpdateTargetAssignmentType(AssignmentTypeEnum.ControlStation);
            }
            else if (TargetAssignmentType != AssignmentTypeEnum.PhantomHVACZoneOutput)
            {
                this.UpdateTargetAssignmentType(AssignmentTypeEnum.PhantomHVACZoneOutput);
            }
        }

        /// <summary>
        /// Updates the selected assignments.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UpdateSelectedAssignments(IList parameter)
        {
            // The shared list is cleared first, so a null parameter leaves no assignments selected
            // and skips the command refresh below.
            this.selectedAssignments.Clear();

            if (parameter != null)
            {
                // The typed foreach casts each item, so every element of the list must be an
                // EnclosureAssignment.
                foreach (EnclosureAssignment selectedAssignment in parameter)
                {
                    this.selectedAssignments.Add(selectedAssignment);
                }

                bool shouldUpdate = true;

                // When the first selected assignment is not yet in the selected switch-leg
                // accessor's assignments, SelectedEnclosureAssignment keeps its old value; the
                // list itself is still replaced.
                if (this.selectedAssignments.Count > 0 && this.SelectedEnclosureModelView != null &&
                this.SelectedEnclosureModelView.SelectedAccessor is SwitchLegAccessor &&
                !((SwitchLegAccessor)this.SelectedEnclosureModelView.SelectedAccessor).EnclosureAssignments.Contains(this.selectedAssignments[0]))
                {
                    //   This is followed so as to wait till accessor is changed and devicemodel
                    //     view is updated before updating equipment locations viewmodel.
                    shouldUpdate = false;
                }

                if (shouldUpdate && this.selectedAssignments.Count > 0)
                {
                    // The first selected assignment is promoted when its device equals the
                    // selected enclosure device, or when either the assignment or the selected
                    // device is null.
                    if (this.selectedAssignments[0].Assignment != null && this.selectedEnclosureDeviceModelView != null && this.SelectedEnclosureDeviceModelView.Equals(this.selectedAssignments[0].Assignment.DeviceModelView) ||
                    (this.selectedAssignments[0].Assignment == null || this.selectedEnclosureDeviceModelView == null))
                    {
                        this.SelectedEnclosureAssignment = this.selectedAssignments[0];
                    }
                }
                // Command state is refreshed even when the promotion was deferred, because the
                // selected list has changed either way.
                this.RaiseCanExecuteForEnclosureAssignment();
            }
        }

        private void UpdateCutPasteTempSensors(IList selectedSensorCount)
        {
            // An empty selection raises nothing; otherwise the cut, paste and unassign commands
            // are told to re-query whether they can run.
            if (selectedSensorCount.Count > 0)
            {
                ((DelegateCommand<object>)CutTempSensorCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)PasteTempSensorCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)UnAssignSeeTempSensorCommand).RaiseCanExecuteChanged();
            }
        }

        private void UpdateCutPasteSeeTempKeypad(IList selectedSeeTempKeypadCount)
        {
            // Same pattern as the temperature sensors, and it also refreshes
            // UnAssignSeeTempSensorCommand, which both selections share.
            if (selectedSeeTempKeypadCount.Count > 0)
            {
                ((DelegateCommand<object>)CutSeeTempKeypadCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)PasteSeeTempKeypadCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)UnAssignSeeTempSensorCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Are some not all switch leg assigned for zone.
        /// </summary>
        /// <returns></returns>
        private bool AreSomeNotAllSwitchLegAssignedForZone()
        {
            // ZoneToBeAssigned must be set before this is called, because it is dereferenced
            // without a null check.
            int Count = 0;
            foreach (SwitchLegModelView switchLeg in this.ZoneToBeAssigned.GetAssignedSwitchLegModelViews())
            {
                if (switchLeg.SwitchLegControllerAssignedTo != null)
                {
                    Count += 1;
                }
            }
            // True only for a partial assignment: with 3 switch legs and 2 that have controllers,
            // it returns true; with 0 or with all 3, it returns false. An empty zone gives false.
            if (Count != this.ZoneToBeAssigned.GetAssignedSwitchLegModelViews().Count() && Count != 0)
                return true;
            return false;
        }
    }
}
