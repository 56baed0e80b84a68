/*
 * Resolves which row to select when the user switches to an input or output tab of the selected
 * enclosure. The tab arrives either as an InputOutputOptionType value or as an accessor that
 * carries its own Type, and that type chooses one branch of a long if/else chain. Before
 * branching, the per-tab selection fields are reset. Each branch then takes the first suitable row
 * from SelectedEnclosureModelView, usually marks it selected in UIContext, and works out whether
 * it is already assigned. The assignment flag is always passed to FireFilterChangedEvent for the
 * DefineEquipment context before the row, or null, is returned.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Returns the row object for the tab described by parameter, or null when the tab type
        /// matches no branch or the enclosure has no matching row. The object's runtime type
        /// depends on the branch: a link model view, switch-leg controller, sensor connection,
        /// power supply output, button group, PoE port and so on. That is why the return type is
        /// object.
        /// </summary>
        private object FetchRowTypeForSelectedTab(object parameter)
        {
            // isAssigned and rowType start as false and null, and a branch sets them only when it
            // finds a row. A branch whose guards all fail therefore still raises the filter event,
            // with false, and returns null.
            var isAssigned = false;
            object rowType = null;
            // When parameter is an InputOutputOptionType it is used directly. For an accessor
            // parameter this cast yields null, and the type is taken from the accessor below.
            var selectedType = parameter as InputOutputOptionType;
            InputOutputAccessor selectedLoadAccessor = null;

            // Both casts store into the same InputOutputAccessor variable, so a
            // WiredInputSensorAccessor is kept as the load accessor just like any other accessor.
            // A parameter that is neither kind of accessor leaves selectedLoadAccessor null.
            if (parameter is WiredInputSensorAccessor)
            {
                selectedLoadAccessor = parameter as WiredInputSensorAccessor;
            }
            else
            {
                selectedLoadAccessor = parameter as InputOutputAccessor;
            }

            // An accessor's own Type replaces the result of the enum cast. For a bare enum
            // parameter selectedLoadAccessor is null, and selectedType keeps the enum value.
            if (selectedLoadAccessor != null)
            {
                selectedType = selectedLoadAccessor.Type;
            }

            // The previous wired placeholder is deselected in UIContext before its field is nulled
            // further down, so its row loses its highlight in the view and not only its reference
            // here.
            if (selectedWiredDevicePlaceHolder != null)
            {
                selectedWiredDevicePlaceHolder.IsSelected[UIContext] = false;
            }
            // Clear all selections
            selectedPowerSupplyOutputModelView = null;
            // These fields are nulled without touching the rows' own IsSelected flags.
            // SelectedEnclosureAssignment, SelectedZoneAssignment and SelectedPoEPort are not
            // reset here; they change only in the branches that assign them.
            selectedChannelSwitchLegControllerModelView = null;
            selectedDeviceSensorAssociation = null;
            // The RF temperature sensor association is both deselected and cleared. It is the
            // counterpart of the two HVAC temperature sensor branches, which set this field and
            // mark it selected.
            if (selectedDeviceSensorAssociationForRFTempSensors != null)
            {
                selectedDeviceSensorAssociationForRFTempSensors.IsSelected[UIContext] = false;
                selectedDeviceSensorAssociationForRFTempSensors = null;
            }
            selectedSensorConnection = null;
            selectedWiredDevicePlaceHolder = null;
            selectedDeviceAssignment = null;
            selectedSwitchLegControllerForCoolMaster = null;
            selectedSwitchLegController = null;
            selectedWirelessSensorAssignment = null;
            selectedLoadLinkAssignment = null;
            if (selectedType == InputOutputOptionType.SwitchLegOutput || selectedType == InputOutputOptionType.PowerPanelOutput)
            {
                // Because && binds tighter than ||, there are two alternatives. One is a
                // non-phantom enclosure with at least one enclosure assignment; the other is a
                // phantom power pack with a selected enclosure device.
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureType != EnclosureType.PhantomPowerPack && SelectedEnclosureModelView.EnclosureAssignmentCollection != null && SelectedEnclosureModelView.EnclosureAssignmentCollection.Count > 0 ||
                    (SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureType == EnclosureType.PhantomPowerPack && SelectedEnclosureDeviceModelView != null))
                {
                    if (SelectedEnclosureModelView.DeviceModelViewCollection.Count == 0)
                    {
                        Log.LogInformation("EquipmentLocationsViewModel.FetchRowTypeForSelectedTab() called for SelectedEnclosureModelView: {EnclosureModelView}", SelectedEnclosureModelView.ToString());
                    }

                    // Selection on the first enclosure device's assignments is cleared before a
                    // new row is marked, so the previously chosen assignment does not stay
                    // highlighted next to the new one.
                    if (SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                    {
                        ClearSelectionOfEnclosureAssignment(SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView);
                    }
                    // Divider rows are skipped, and the first real assignment becomes the
                    // selection. If every row is a divider, nothing is selected and rowType stays
                    // null.
                    SelectedEnclosureAssignment = SelectedEnclosureModelView.EnclosureAssignmentCollection.FirstOrDefault(p => p.IsDivider == false);
                    if (SelectedEnclosureAssignment != null)
                    {
                        SelectedEnclosureAssignment.IsSelected[UIContext] = true;
                        // The returned row is the wrapper's Assignment object, not the wrapper
                        // itself. It counts as assigned once a switch leg is attached to that
                        // Assignment.
                        rowType = SelectedEnclosureAssignment.Assignment;
                        if (rowType != null)
                        {
                            isAssigned = ((SelectedEnclosureAssignment.Assignment.AssignedSwitchLeg != null));
                        }
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.OutputLoop1 || selectedType == InputOutputOptionType.OutputLoop2 || selectedType == InputOutputOptionType.OutputLoop || selectedType == InputOutputOptionType.Link)
            {
                // Loop and link tabs read their rows from the enclosure's currently selected
                // accessor. If that accessor is not an EnclosureZonesAccessor, board is null and
                // the result stays null.
                var board = SelectedEnclosureModelView.SelectedAccessor as EnclosureZonesAccessor;
                if (SelectedEnclosureModelView != null && board != null)
                {
                    // ToList takes a snapshot before the loop clears flags on the current loop's
                    // rows. ContainsContext is checked before the indexer, so only rows that
                    // already hold a flag for UIContext are read and reset.
                    board.ZoneAssignmentsForCurrentLoop.ToList().ForEach(zoneAssignment =>
                    {
                        if (zoneAssignment.IsSelected.ContainsContext(UIContext) && zoneAssignment.IsSelected[UIContext])
                        {
                            zoneAssignment.IsSelected[UIContext] = false;
                        }
                    });

                    // The first zone assignment of the current loop becomes
                    // SelectedZoneAssignment; this code does not mark it selected. Its
                    // LinkModelView is the returned row, and it counts as assigned when
                    // AssignZoneModelView is set.
                    var zoneAssignment = board.ZoneAssignmentsForCurrentLoop.FirstOrDefault();
                    if (zoneAssignment != null)
                    {
                        SelectedZoneAssignment = zoneAssignment;
                        rowType = zoneAssignment.LinkModelView;
                        if (rowType != null)
                        {
                            isAssigned = (zoneAssignment.AssignZoneModelView != null);
                        }
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.Loop1)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1 != null && SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.Count > 0)
                {
                    // Loop 1 accepts only non-divider rows whose link node's parent is the
                    // enclosure's SelectedComponent. An enclosure holding several components
                    // therefore yields the first row of the component in focus.
                    var assignment = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop1.FirstOrDefault(p => p.IsDivider == false && p.LinkModelView.OwnerLinkNode.ParentModelView == SelectedEnclosureModelView.SelectedComponent);
                    if (assignment != null && assignment.LinkModelView != null)
                    {
                        rowType = assignment.LinkModelView;
                        // For loop rows the assigned state comes from IsRowAssignedOnESN rather
                        // than from a property on the row. The row is not marked IsSelected here;
                        // it only becomes SelectedEnclosureAssignment.
                        isAssigned = IsRowAssignedOnESN(assignment);
                        SelectedEnclosureAssignment = assignment;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.Loop2)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2 != null && SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2.Count > 0)
                {
                    // Unlike Loop 1, Loop 2 takes the first non-divider row without matching it
                    // against the selected component.
                    var assignment = SelectedEnclosureModelView.EnclosureAssignmentsOnLoop2.FirstOrDefault(p => p.IsDivider == false);
                    if (assignment != null && assignment.LinkModelView != null)
                    {
                        rowType = assignment.LinkModelView;
                        isAssigned = IsRowAssignedOnESN(assignment);
                        SelectedEnclosureAssignment = assignment;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.Loop3
                || selectedType == InputOutputOptionType.Loop4
                || selectedType == InputOutputOptionType.Loop5
                || selectedType == InputOutputOptionType.Loop6
                || selectedType == InputOutputOptionType.Loop7
                || selectedType == InputOutputOptionType.Loop8)
            {
                // Loops 3 to 8 are delegated to SetEnclosureAssignmentForQp2Loops. It receives
                // isAssigned and rowType by reference, together with the load accessor, so it can
                // write its result straight into this method's locals.
                SetEnclosureAssignmentForQp2Loops(ref isAssigned, ref rowType, selectedLoadAccessor);
            }
            else if (selectedType == InputOutputOptionType.CompositeOutput)
            {
                // A composite tab wraps its own inner SelectedAccessor.
                // FetchRowTypeForLoadAccessor resolves the row for that inner accessor and sets
                // isAssigned by reference. A parameter that is not a CompositeAccessor gives null.
                var accessor = selectedLoadAccessor as CompositeAccessor;
                if (SelectedEnclosureModelView != null && accessor != null)
                {
                    rowType = FetchRowTypeForLoadAccessor(accessor.SelectedAccessor, ref isAssigned);
                }
            }
            else if (selectedType == InputOutputOptionType.Input)
            {
                if (SelectedEnclosureModelView != null)
                {
                    // Earlier placeholder selections are cleared through
                    // ClearSelectionOfWiredDevicePlaceholder before the first input row is chosen.
                    ClearSelectionOfWiredDevicePlaceholder();
                    var accessor = SelectedEnclosureModelView.Accessors.OfType<WiredInputSensorAccessor>().FirstOrDefault();
                    // On DIN rail panel enclosure types this lookup replaces the first one. The
                    // wired input accessor is then taken from the selected component, cast to
                    // EnclosureDeviceModelView, instead of from the enclosure itself.
                    if (SelectedEnclosureModelView.EnclosureType.IsQSDinRailPanel())
                    {
                        accessor = (SelectedEnclosureModelView.SelectedComponent as EnclosureDeviceModelView).Accessors.OfType<WiredInputSensorAccessor>().FirstOrDefault();
                    }

                    if (accessor != null && accessor.WiredInputSensorConnectionCollection != null && accessor.WiredInputSensorConnectionCollection.Count > 0)
                    {
                        // The first connection entry supplies the row: its sensor connection if it
                        // has one, otherwise its device sensor association. The same placeholder
                        // is stored and highlighted, so the next call to this method can deselect
                        // it at the top.
                        rowType = (object)accessor.WiredInputSensorConnectionCollection[0].Value.SensorConnectionModelViewBase ?? accessor.WiredInputSensorConnectionCollection[0].Value.DeviceSensorAssociationModelView;

                        selectedWiredDevicePlaceHolder = accessor.WiredInputSensorConnectionCollection[0].Value;
                        selectedWiredDevicePlaceHolder.IsSelected[UIContext] = true;

                        // An input counts as assigned when its placeholder has either an
                        // associated sensor or a sensor connection.
                        isAssigned = selectedWiredDevicePlaceHolder.HasAssociatedSensor || selectedWiredDevicePlaceHolder.HasSensorConnection;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.WiredSensors)
            {
                // A DIN rail panel is recognised either by the enclosure type or by the class of
                // the enclosure's first device. Such panels read their wired sensors from the
                // wired input accessor; other enclosures read from InputSensorConnections.
                if (SelectedEnclosureModelView.EnclosureType == EnclosureType.QSDinRailPanel ||
                    SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.QsdinRailPanel)
                {
                    if (SelectedEnclosureModelView.Accessors != null && SelectedEnclosureModelView.Accessors.Count > 0 && SelectedEnclosureModelView.Accessors.OfType<WiredInputSensorAccessor>().Count() > 0)
                    {
                        var accessor = SelectedEnclosureModelView.Accessors.OfType<WiredInputSensorAccessor>().FirstOrDefault();
                        if (accessor != null && accessor.WiredInputSensorConnectionCollection != null && accessor.WiredInputSensorConnectionCollection.Count > 0)
                        {
                            // Every placeholder of the accessor is deselected before the first one
                            // is marked, so within this accessor only one wired sensor row stays
                            // highlighted.
                            foreach (var keyValue in accessor.WiredInputSensorConnectionCollection)
                            {
                                keyValue.Value.IsSelected[UIContext] = false;
                            }

                            rowType = accessor.WiredInputSensorConnectionCollection[0].Value.SensorConnectionModelViewBase;
                            selectedWiredDevicePlaceHolder = accessor.WiredInputSensorConnectionCollection[0].Value;
                            selectedWiredDevicePlaceHolder.IsSelected[UIContext] = true;
                            // Here a row counts as assigned when its SensorModelViewCollection
                            // holds at least one sensor. This is a different test from the one the
                            // Input branch uses.
                            isAssigned = selectedWiredDevicePlaceHolder.SensorModelViewCollection.Count > 0;
                        }
                    }
                }
                else if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.InputSensorConnections != null && SelectedEnclosureModelView.InputSensorConnections.Count > 0)
                {
                    // For other enclosures the first input sensor connection is returned without
                    // being marked selected. It counts as assigned when its sensor collection is
                    // non-empty.
                    if (SelectedEnclosureModelView.InputSensorConnections[0].Value != null)
                    {
                        rowType = SelectedEnclosureModelView.InputSensorConnections[0].Value.SensorConnectionModelViewBase;
                        isAssigned = (SelectedEnclosureModelView.InputSensorConnections[0].Value.SensorConnectionModelViewBase.SensorModelViewCollection.Count > 0);
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.BallastSensorInput || selectedType == InputOutputOptionType.BallastSensorInput1 || selectedType == InputOutputOptionType.BallastSensorInput2)
            {
                // All three ballast sensor input tabs resolve to the same row: the first ballast
                // sensor connection of the enclosure.
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.BallastSensorConnections != null && SelectedEnclosureModelView.BallastSensorConnections.Count > 0)
                {
                    if (SelectedEnclosureModelView.BallastSensorConnections[0].Value != null)
                    {
                        rowType = SelectedEnclosureModelView.BallastSensorConnections[0].Value;

                        // The connection value goes into selectedSensorConnection and the whole
                        // entry into SelectedBallastSensorConnection. It is highlighted only when
                        // it has a ParentModelView, and the same test sets isAssigned. An
                        // unassigned connection is therefore returned without a highlight.
                        selectedSensorConnection = SelectedEnclosureModelView.BallastSensorConnections[0].Value;
                        SelectedBallastSensorConnection = SelectedEnclosureModelView.BallastSensorConnections[0];
                        if (selectedSensorConnection.ParentModelView != null)
                        {
                            selectedSensorConnection.IsSelected[UIContext] = true;
                        }

                        isAssigned = (selectedSensorConnection.ParentModelView != null);
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.DMXSwitchLegOutput || selectedType == InputOutputOptionType.CompositeDMXSwitchLegOutput)
            {
                // Both DMX tabs take the first device of DeviceClassType.AbInteg in the enclosure.
                // The row is that device's first switch-leg controller.
                if (SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                {
                    //DMX
                    var deviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection.Where(p => p.DeviceClassType == DeviceClass.AbInteg).ToList().FirstOrDefault();
                    if (deviceModelView != null && deviceModelView.SwitchLegControllerModelViewCollection != null && deviceModelView.SwitchLegControllerModelViewCollection.Count > 0)
                    {
                        rowType = deviceModelView.SwitchLegControllerModelViewCollection[0];
                        // Only a ChannelSwitchLegControllerModelView is stored, highlighted and
                        // evaluated. Any other controller type is still returned, but isAssigned
                        // stays false.
                        var channelSwitchLegControllerModelView = rowType as ChannelSwitchLegControllerModelView;
                        if (channelSwitchLegControllerModelView != null)
                        {
                            selectedChannelSwitchLegControllerModelView = channelSwitchLegControllerModelView;
                            // When the chosen channel already has a switch leg,
                            // ClearSelectionOfChannelSwitchLegControllers is called with that
                            // controller before it is marked selected.
                            if (selectedChannelSwitchLegControllerModelView.AssignedSwitchLeg != null)
                            {
                                ClearSelectionOfChannelSwitchLegControllers(deviceModelView.SwitchLegControllerModelViewCollection[0]);
                            }


                            if (selectedChannelSwitchLegControllerModelView != null)
                            {
                                selectedChannelSwitchLegControllerModelView.IsSelected[UIContext] = true;
                                isAssigned = (selectedChannelSwitchLegControllerModelView.AssignedSwitchLeg != null);
                            }
                        }
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.Output || selectedType == InputOutputOptionType.CCO || selectedType == InputOutputOptionType.Relay)
            {
                // For a relay enclosure type whose selected accessor is a switch-leg controller
                // accessor, the row is that accessor's first controller. Otherwise it is the first
                // controller of the first device. Each path sets rowType and
                // SelectedSwitchLegController in one chained assignment.
                if (SelectedEnclosureModelView.EnclosureType.IsPowPakRelay() && SelectedEnclosureModelView.SelectedAccessor is EnclosureSwitchLegControllerAccessor)
                {
                    if ((SelectedEnclosureModelView.SelectedAccessor as EnclosureSwitchLegControllerAccessor).SwitchLegControllerModelViewCollection.Count == 0)
                    {
                        Log.LogInformation("EquipmentLocationsViewModel.FetchRowTypeForSelectedTab() called for SelectedEnclosureModelView: {EnclosureModelView}", SelectedEnclosureModelView.ToString());
                    }
                    rowType = SelectedSwitchLegController = (SelectedEnclosureModelView.SelectedAccessor as EnclosureSwitchLegControllerAccessor).SwitchLegControllerModelViewCollection.FirstOrDefault();
                }
                else if (SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                {
                    var deviceModel = SelectedEnclosureModelView.DeviceModelViewCollection.FirstOrDefault();
                    if (deviceModel.SwitchLegControllerModelViewCollection.Count > 0)
                    {
                        rowType =
                            SelectedSwitchLegController =
                                deviceModel.SwitchLegControllerModelViewCollection[0];
                    }
                }

                // The highlight and the assigned test run whenever SelectedSwitchLegController is
                // non-null after the lookups above. A controller counts as assigned when a switch
                // leg is attached.
                if (SelectedSwitchLegController != null)
                {
                    SelectedSwitchLegController.IsSelected[UIContext] = true;
                    isAssigned =
                        (SelectedSwitchLegController.AssignedSwitchLeg !=
                         null);
                }

            }
            else if (selectedType == InputOutputOptionType.WirelessSensors)
            {
                // Wireless sensor rows require the first device to have at least one device sensor
                // association.
                if (SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 &&
                    SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection != null
                    && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Count > 0)
                {
                    var assignments = GetWirelessSensorAssignments(SelectedEnclosureModelView);
                    if (assignments.Count > 0)
                    {
                        // The first wireless sensor assignment without a DomainModelView is
                        // preferred, which is the first free slot. When every slot is taken, the
                        // last one is used. Example: with three entries where only the second
                        // lacks a DomainModelView, the second is chosen; with all three filled,
                        // the third.
                        SelectedWirelessSensorAssignment =
                            assignments.FirstOrDefault(
                                assignment => assignment.Value.DomainModelView == null);

                        if (SelectedWirelessSensorAssignment == null)
                        {
                            SelectedWirelessSensorAssignment = assignments.Last();
                        }

                        // The returned row is the last device sensor association of the first
                        // device, whichever assignment was chosen above. The highlight and
                        // isAssigned are then read from selectedDeviceSensorAssociation.
                        rowType =
                            SelectedEnclosureModelView.DeviceModelViewCollection[0]
                                .DeviceSensorAssociationModelViewCollection.Last();
                        selectedDeviceSensorAssociation.IsSelected[UIContext] = true;
                        isAssigned = (selectedDeviceSensorAssociation.DomainModelView != null);
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.WirelessQSMSensors)
            {
                if (SelectedEnclosureModelView.DeviceModelViewCollection != null &&
                    SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 &&
                    SelectedEnclosureModelView.DeviceModelViewCollection[0].SensorConnectionModelViewCollection != null &&
                    SelectedEnclosureModelView.DeviceModelViewCollection[0].SensorConnectionModelViewCollection.Count > 0)
                {
                    // This branch continues only when at least one sensor connection on the first
                    // device has a wireless sensor type.
                    if (SelectedEnclosureModelView.DeviceModelViewCollection[0].SensorConnectionModelViewCollection.Any(
                        currentSensorConnection => currentSensorConnection.SensorConnectionDetailInfo.SensorTypes.IsWireless()))
                    {
                        var assignments = GetWirelessSensorConnectionAssignments(SelectedEnclosureModelView);
                        if (assignments.Count > 0)
                        {
                            // This uses the same free-slot rule as the wireless sensor branch: the
                            // first assignment without a DomainModelView, otherwise the last one.
                            SelectedWirelessSensorConnectionAssignment =
                                assignments.FirstOrDefault(
                                    assignment => assignment.Value.DomainModelView == null);

                            if (selectedWirelessSensorConnectionAssignment == null)
                            {
                                SelectedWirelessSensorConnectionAssignment = assignments.Last();
                            }

                            // The returned row is a new SensorSensorConnectionAssociationModelView
                            // built for the enclosure. The highlighted connection is the chosen
                            // assignment's Value, and it counts as assigned when it has a
                            // DomainModelView.
                            rowType = new SensorSensorConnectionAssociationModelView(SelectedEnclosureModelView);
                            selectedSensorConnection = SelectedWirelessSensorConnectionAssignment.Value;
                            selectedSensorConnection.IsSelected[UIContext] = true;
                            isAssigned = (selectedSensorConnection.DomainModelView != null);
                        }
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.ShadeOutput)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0)
                {
                    if (SelectedEnclosureModelView.PowerSupplyOutputConnections.Count == 0)
                    {
                        Log.LogInformation("EquipmentLocationsViewModel.FetchRowTypeForSelectedTab() called for SelectedEnclosureModelView: {EnclosureModelView}", SelectedEnclosureModelView.ToString());
                    }

                    // The first power supply output connection is the row. It is cast to
                    // PowerSupplyOutputModelView and highlighted, and it counts as assigned when
                    // AssignedPowerDrawnDevices lists at least one device.
                    if (SelectedEnclosureModelView.PowerSupplyOutputConnections.Count > 0)
                    {
                        rowType = SelectedEnclosureModelView.PowerSupplyOutputConnections[0];
                        selectedPowerSupplyOutputModelView = rowType as PowerSupplyOutputModelView;
                        selectedPowerSupplyOutputModelView.IsSelected[UIContext] = true;
                        isAssigned = selectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices != null && selectedPowerSupplyOutputModelView.AssignedPowerDrawnDevices.Count > 0;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.Maestro)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.Accessors.Count > 0)
                {
                    // Dimmer rows come only from the enclosure's first accessor, and only when
                    // that accessor is a WiredDimmerAccessor. The first device assignment is
                    // stored and highlighted, but its LinkModelView is what gets returned.
                    var selectedWiredDimmerAccessor = (SelectedEnclosureModelView.Accessors[0] as WiredDimmerAccessor);
                    if (selectedWiredDimmerAccessor != null && selectedWiredDimmerAccessor.DeviceAssignmentCollection != null && selectedWiredDimmerAccessor.DeviceAssignmentCollection.Count > 0)
                    {
                        rowType = (SelectedEnclosureModelView.Accessors[0] as WiredDimmerAccessor).DeviceAssignmentCollection[0].LinkModelView;
                        selectedDeviceAssignment = (SelectedEnclosureModelView.Accessors[0] as WiredDimmerAccessor).DeviceAssignmentCollection[0];
                        selectedDeviceAssignment.IsSelected[UIContext] = true;
                        isAssigned = selectedDeviceAssignment.Assignment != null;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.QedShade)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.Accessors.Count > 0)
                {
                    // The shade accessor follows the same pattern: the first device assignment is
                    // selected, its LinkModelView is returned, and the row counts as assigned when
                    // Assignment is set.
                    var selectedQedShadeAccessor = (SelectedEnclosureModelView.Accessors[0] as QedShadeAccessor);
                    if (selectedQedShadeAccessor != null && selectedQedShadeAccessor.DeviceAssignmentCollection != null && selectedQedShadeAccessor.DeviceAssignmentCollection.Count > 0)
                    {
                        selectedDeviceAssignment = selectedQedShadeAccessor.DeviceAssignmentCollection[0];
                        rowType = selectedDeviceAssignment.LinkModelView;
                        selectedDeviceAssignment.IsSelected[UIContext] = true;
                        isAssigned = selectedDeviceAssignment.Assignment != null;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.HVACSeeTempSensorsInput)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Count > 0)
                {
                    // The first device's first sensor association becomes the RF temperature
                    // sensor selection. The reset at the top of this method deselects it again on
                    // the next call.
                    selectedDeviceSensorAssociationForRFTempSensors = SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection[0];
                    selectedDeviceSensorAssociationForRFTempSensors.IsSelected[UIContext] = true;
                    rowType = selectedDeviceSensorAssociationForRFTempSensors;
                    isAssigned = selectedDeviceSensorAssociationForRFTempSensors.AssociatedSensor != null;
                }
            }
            else if (selectedType == InputOutputOptionType.HVACControllerTempSensors)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection.Count > 0)
                {
                    // Controller temperature sensors are offered only when the first device, cast
                    // to ThirdPartyDeviceModelView, reports no slab sensor. Otherwise nothing is
                    // selected and null is returned.
                    if ((SelectedEnclosureModelView.DeviceModelViewCollection[0] as ThirdPartyDeviceModelView).HasSlabSensor == false)
                    {
                        selectedDeviceSensorAssociationForRFTempSensors = SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceSensorAssociationModelViewCollection[0];
                        selectedDeviceSensorAssociationForRFTempSensors.IsSelected[UIContext] = true;
                        rowType = selectedDeviceSensorAssociationForRFTempSensors;
                        isAssigned = selectedDeviceSensorAssociationForRFTempSensors.AssociatedSensor != null;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.HVACZoneOutput)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection.Count > 0)
                {
                    // The first switch-leg controller of the first device is the zone row. It
                    // counts as assigned only when it has an associated zone with at least one
                    // zone control UI entry.
                    rowType = SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0];
                    selectedSwitchLegControllerForCoolMaster = rowType as SwitchLegControllerModelView;
                    if (selectedSwitchLegControllerForCoolMaster != null)
                    {
                        selectedSwitchLegControllerForCoolMaster.IsSelected[UIContext] = true;
                        isAssigned = selectedSwitchLegControllerForCoolMaster.AssociatedZone != null && selectedSwitchLegControllerForCoolMaster.AssociatedZone.AssociatedZoneControlUIModelViewCollection != null && selectedSwitchLegControllerForCoolMaster.AssociatedZone.AssociatedZoneControlUIModelViewCollection.Count > 0;
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.PhantomHVACZoneOutput)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection.Count > 0)
                {
                    rowType = SelectedEnclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0];
                    selectedSwitchLegControllerForCoolMaster = rowType as SwitchLegControllerModelView;
                    if (selectedSwitchLegControllerForCoolMaster != null)
                    {
                        selectedSwitchLegControllerForCoolMaster.IsSelected[UIContext] = true;
                        // For phantom zone outputs the assigned test depends on
                        // TargetAssignmentType. A zone target checks for an associated zone, a
                        // port target always reports unassigned, and any other target leaves
                        // isAssigned false.
                        if (this.TargetAssignmentType == AssignmentTypeEnum.PhantomHVACZone)
                        {
                            isAssigned = (selectedSwitchLegControllerForCoolMaster.AssociatedZone != null);
                        }
                        else if (this.TargetAssignmentType == AssignmentTypeEnum.PhantomHVACPort)
                        {
                            isAssigned = false;
                        }
                    }
                }
            }
            else if (selectedType == InputOutputOptionType.MonitoredAreasOutput)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0 && SelectedEnclosureModelView.DeviceModelViewCollection[0].IntegrationPortModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection[0].IntegrationPortModelViewCollection.Count > 0)
                {
                    // The monitored areas, function and PoE branches return a row without setting
                    // isAssigned. The filter event for these tabs is therefore always raised with
                    // false.
                    rowType = SelectedEnclosureModelView.DeviceModelViewCollection[0].IntegrationPortModelViewCollection[0];
                }
            }
            else if (selectedType == InputOutputOptionType.Function)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.AllButtonGroupCollection.Count > 0)
                {
                    // A function tab returns the enclosure's first button group, with no selection
                    // flag set.
                    rowType = SelectedEnclosureModelView.AllButtonGroupCollection[0];
                }
            }
            else if (selectedType == InputOutputOptionType.PoEConnection)
            {
                if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.PoESwitchModelViewCollection.Any())
                {
                    // The first available PoE port is preferred. When none is available, the first
                    // of all child PoE ports is used instead.
                    SelectedPoEPort = SelectedEnclosureModelView.AvailablePoEPorts.FirstOrDefault();
                    if (SelectedPoEPort == null)
                    {
                        SelectedPoEPort = SelectedEnclosureModelView.AllChildPoEPortModelViewCollection.First();
                    }
                    rowType = SelectedPoEPort;
                }
            }
            else if (selectedType == InputOutputOptionType.LoadLinkOutput)
            {
                // Load-link outputs pass the original accessor to FetchRowTypeForLoadAccessor,
                // which sets isAssigned by reference. For a bare enum parameter that accessor is
                // null.
                rowType = FetchRowTypeForLoadAccessor(selectedLoadAccessor, ref isAssigned);
            }

            // The filter event fires for every tab, including types that match no branch. The
            // view's assigned filter thus always reflects this pass before the row is returned.
            FireFilterChangedEvent(isAssigned, QuantumResiUIContext.DefineEquipment);

            return rowType;
        }
    }
}
