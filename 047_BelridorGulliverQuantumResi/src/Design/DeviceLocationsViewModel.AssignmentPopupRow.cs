/*
 * Decides which row the assignment popup shows for the selected device location. It also sets the
 * selection state that goes with that row, and tells listeners through filter-changed events
 * whether the popup's filter applies. Design-action changes drive the flow: OnDesignActionSelected
 * first publishes the input/output options, and in the define-controls action
 * UpdateAssignmentPopupBasedOnSelectedDeviceModelView sends control stations and sensors to
 * FetchRowTypeForSelectedTab. That method fires a boolean filter event, and its caller then fires
 * a second filter event with the returned row. The remaining handlers keep the selected area,
 * family category placeholder, device location, expanded state and zone in step with UI events,
 * and one opens the fixture schedule dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Returns the popup row for the selected device, or null. The parameter may be an
        /// InputOutputOptionType, an InputOutputAccessor, a sensor accessor or the device itself.
        /// On every path it fires the filter-changed event with a flag that is true only when the
        /// chosen row has something assigned.
        /// </summary>
        private object FetchRowTypeForSelectedTab(object parameter)
        {
            // Stays false unless a branch below finds a row with content, so an unmatched option
            // gives a null row and a false filter.
            bool canFireFilter = false;
            object selectedRow = null;

            // Both wireless fields are cleared on each call, and only the wireless-sensor branch
            // sets them again, so an earlier choice never survives into another tab.
            selectedDeviceSensorAssociation = null;
            selectedWirelessSensorAssignment = null;

            var controlStationNode = SelectedDeviceModelView as ControlStationModelView;

            // Control stations branch on the resolved option type and on the selected accessor.
            // Any other device goes to the sensor handling in the else part.
            if (controlStationNode != null)
            {
                InputOutputOptionType inputOutputOption = parameter as InputOutputOptionType;

                // Resolution order is the parameter as an option type, then the accessor's Type,
                // then the station's SelectedInputOutputOption. If none of these is an option
                // type, the value stays null and only the accessor-based branches can match.
                if (inputOutputOption == null)
                {
                    InputOutputAccessor inputOutputAccessor = parameter as InputOutputAccessor;
                    if (inputOutputAccessor != null)
                        inputOutputOption = inputOutputAccessor.Type;
                    else
                        inputOutputOption = controlStationNode.SelectedInputOutputOption as InputOutputOptionType;
                }

                // Input and WiredSensors share one accessor. SingleOrDefault throws if the station
                // has more than one accessor of either type.
                if (inputOutputOption == InputOutputOptionType.Input || inputOutputOption == InputOutputOptionType.WiredSensors)
                {
                    var inputAccessor = controlStationNode.Accessors.SingleOrDefault(x => x.Type == InputOutputOptionType.Input ||
                     x.Type == InputOutputOptionType.WiredSensors) as WiredInputSensorAccessor;
                    
                    // The result is used as the selected connection only when it is a
                    // SensorConnectionModelViewBase. A row of any other type still goes back to
                    // the caller, with a false filter.
                    selectedRow = GetRowForSensorConnectionIfAvaialable(inputAccessor);
                    SensorConnectionModelViewBase connection = selectedRow as SensorConnectionModelViewBase;
                    if(connection != null)
                    {
                        SelectedSensorConnectionModelView = connection;
                        // The filter applies only when the connection already holds at least one
                        // sensor.
                        canFireFilter = connection.SensorModelViewCollection.Count > 0;
                    }

                }
                else if (inputOutputOption == InputOutputOptionType.MomentarySwitch)
                {
                    var momentaryInputAccessor = controlStationNode.Accessors.SingleOrDefault(x => x.Type == InputOutputOptionType.MomentarySwitch) as WiredInputSensorAccessor;

                    selectedRow = GetRowForSensorConnectionIfAvaialable(momentaryInputAccessor);

                    // Same sensor-count test as the Input branch, but
                    // SelectedSensorConnectionModelView is left unchanged here.
                    canFireFilter = selectedRow != null ? (selectedRow as SensorConnectionModelViewBase).SensorModelViewCollection.Count > 0: false;
                }
                else if (controlStationNode.SelectedAccessor is PalladiomModbusAccessor)
                {
                    // Needs a selected CSD with a Modbus link node. The row is then the link that
                    // node is assigned to.
                    if (SelectedCSDModelView != null && SelectedCSDModelView.ModbusLinkNode != null)
                    {
                        selectedRow = SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo;
                        // Looks for the link assignment selected in the Design context.
                        // ContainsContext is checked first so the indexer is read only for a
                        // context that exists.
                        LinkAssignmentPlaceholder ModbusLinkNode = (controlStationNode.SelectedAccessor as PalladiomModbusAccessor).LinkAssignments.FirstOrDefault(la => la.IsSelected.ContainsContext(UIContext.Design) && la.IsSelected[UIContext.Design]);

                        if (ModbusLinkNode != null)
                        {
                            // A selected assignment decides by whether it holds a link. With none
                            // selected, the else falls back to whether the link has any assigned
                            // device nodes.
                            canFireFilter = (ModbusLinkNode.AssignedLink != null);
                        }
                        else
                            canFireFilter = SelectedCSDModelView.ModbusLinkNode.LinkAssignedTo.AssignedDeviceNodes.Count > 0;
                    }
                }
                else if (controlStationNode.SelectedAccessor is BallastInputAccessor)
                {
                    BallastInputAccessor selectedAccessor = controlStationNode.SelectedAccessor as BallastInputAccessor;
                    // Ballast handling starts only when the first connection entry has a non-null
                    // value.
                    if (selectedAccessor.BallastSensorConnections.Count > 0)
                    {
                        if (selectedAccessor.BallastSensorConnections[0].Value != null)
                        {
                            // Takes the last entry selected in this UI context, and index 0 always
                            // passes the filter, so Last never throws. With three entries and
                            // entry 2 selected it picks 2; with none selected it picks 0.
                            KeyValuePair<SensorModelView, SensorConnectionModelViewBase> SelectedBallastSensorConnection =
                            selectedAccessor.BallastSensorConnections.Select((item, index) => new { Item = item, Index = index })
                                .Where((pair) => pair.Item.Value.IsSelected.TryGet(this.UIContext, false) || (pair.Index == 0))
                                .Select(pair => pair.Item)
                                .Last();

                            this.SelectedBallastSensorConnection = SelectedBallastSensorConnection;
                            // Writes the backing field rather than the
                            // SelectedSensorConnectionModelView property that the Input branch
                            // sets.
                            this.selectedSensorConnectionModelView = SelectedBallastSensorConnection.Value;
                            selectedRow = this.selectedSensorConnectionModelView;
                            // A connection with no parent is neither marked selected nor filtered
                            // on; the next line tests the same condition.
                            if (selectedSensorConnectionModelView.ParentModelView != null)
                            {
                                this.selectedSensorConnectionModelView.IsSelected[UIContext] = true;
                            }
                            canFireFilter = selectedSensorConnectionModelView.ParentModelView != null;
                        }
                    }
                }

                else if (controlStationNode.SelectedAccessor is HoneywellHVACOutputZoneAccessor
                    && controlStationNode.DeviceModelViewCollection != null && controlStationNode.DeviceModelViewCollection.Count > 0
                    && ((ControlStationDeviceType)controlStationNode.DeviceModelViewCollection[0].DeviceType).IsThermostat())
                {
                    // Only the first device of the thermostat station is examined. A switch leg is
                    // preferred over a zone control UI, and each supplies the associated zone.
                    ZoneModelView assocZone = null;
                    if (controlStationNode.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection.Count > 0)
                    {
                        SwitchLegControllerModelView switchLeg = controlStationNode.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0];
                        selectedRow = switchLeg;
                        assocZone = switchLeg.AssociatedZone;
                    }
                    else if (controlStationNode.DeviceModelViewCollection[0].ZoneControlUIModelViewCollection.Count > 0)
                    {
                        ZoneControlUIModelView zoneControlUIModelView = controlStationNode.DeviceModelViewCollection[0].ZoneControlUIModelViewCollection[0];
                        selectedRow = zoneControlUIModelView;
                        assocZone = zoneControlUIModelView.AssignedZone;
                        // Takes placeholder index 0 without a count check, so this path expects
                        // the station to have at least one placeholder.
                        SelectedZoneControlUIPlaceHolder = controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection[0];
                    }
                    // The filter applies when the zone exists and has at least one associated zone
                    // control UI.
                    canFireFilter = assocZone != null && assocZone.AssociatedZoneControlUIModelViewCollection != null && assocZone.AssociatedZoneControlUIModelViewCollection.Count > 0;
                }
                else if (inputOutputOption == InputOutputOptionType.GrafikEyeOutput || inputOutputOption == InputOutputOptionType.Output ||
                    inputOutputOption == InputOutputOptionType.RemoteMaestroOutput || inputOutputOption == InputOutputOptionType.StandaloneQSOutput ||
                    inputOutputOption == InputOutputOptionType.SliderOutput)
                {
                    // Picks the first placeholder that is selected in this context and has a zone
                    // control UI; otherwise the first one that has any.
                    if (controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection != null && controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection.Count > 0)
                    {
                        ZoneControlUIPlaceHolder selectedZCUIPH = controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection.FirstOrDefault(p => p.IsSelected.TryGet(this.UIContext, false) && p.ZoneControlUIModelView != null);
                        if (selectedZCUIPH == null)
                            selectedZCUIPH = controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection.FirstOrDefault(p => p.ZoneControlUIModelView != null);

                        ZoneControlUIPlaceHolder selectedPlaceholder = selectedZCUIPH;
                        if (selectedPlaceholder != null)
                        {
                            selectedRow = selectedPlaceholder.ZoneControlUIModelView;
                            // The placeholder and its zone control UI are both marked selected in
                            // this context. The filter then depends on whether a zone is assigned.
                            selectedPlaceholder.IsSelected[this.UIContext] = true;
                            selectedPlaceholder.ZoneControlUIModelView.IsSelected[this.UIContext] = true;
                            canFireFilter = selectedPlaceholder.ZoneControlUIModelView.AssignedZone != null;
                        }
                    }
                }
                else if (inputOutputOption == InputOutputOptionType.GrafikTSliderOutput)
                {
                    // Same selection rule as the output branch, limited to zone control UIs whose
                    // parent station type is GRAFIKT_eye_QS. Unlike that branch, there is no null
                    // or empty check on the collection.
                    ZoneControlUIPlaceHolder selectedZCUIPH = controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection.FirstOrDefault(p => p.IsSelected.TryGet(this.UIContext, false) && p.ZoneControlUIModelView != null && p.ZoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.GRAFIKT_eye_QS);
                    if (selectedZCUIPH == null)
                        selectedZCUIPH = controlStationNode.AllDevicesZoneControlUIPlaceHolderCollection.FirstOrDefault(p => p.ZoneControlUIModelView != null && p.ZoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.GRAFIKT_eye_QS);

                    ZoneControlUIPlaceHolder selectedPlaceholder = selectedZCUIPH;
                    if (selectedPlaceholder != null)
                    {
                        selectedRow = selectedPlaceholder.ZoneControlUIModelView;
                        selectedPlaceholder.IsSelected[this.UIContext] = true;
                        selectedPlaceholder.ZoneControlUIModelView.IsSelected[this.UIContext] = true;
                        canFireFilter = selectedPlaceholder.ZoneControlUIModelView.AssignedZone != null;
                    }
                }
                else if (inputOutputOption == InputOutputOptionType.WirelessSensors)
                {
                    if (controlStationNode.DeviceModelViewCollection != null && controlStationNode.DeviceModelViewCollection.Count > 0)
                    {
                        // Wireless sensors are looked up only when the station has at least one
                        // device.
                        List<WirelessSensorAssignment> wirelessSensorAssignments = GetWirelessSensorAssignments(controlStationNode);
                        if (wirelessSensorAssignments.Count > 0)
                        {
                            int lastIndex = wirelessSensorAssignments.Count - 1;

                            // First preference is an assignment selected in this context whose
                            // value has no domain model view yet. This local has the same name as
                            // the property assigned below.
                            WirelessSensorAssignment selectedWirelessSensorAssignment = wirelessSensorAssignments
                                .FirstOrDefault(assignment => assignment.Value.IsSelected.TryGet(this.UIContext, false) && assignment.Value.DomainModelView == null);

                            if (selectedWirelessSensorAssignment == null)
                            {
                                // Otherwise takes the first assignment without a domain model
                                // view, and the last index always qualifies so First never throws.
                                // With three assignments all filled it picks index 2; if only
                                // index 1 is empty it picks index 1.
                                selectedWirelessSensorAssignment = wirelessSensorAssignments.Select((item, index) => new { Item = item, Index = index })
                                            .Where((pair) => pair.Item.Value.DomainModelView == null || pair.Index == lastIndex)
                                            .Select(pair => pair.Item)
                                            .First();
                            }

                            SelectedWirelessSensorAssignment = selectedWirelessSensorAssignment;
                            selectedDeviceSensorAssociation = SelectedWirelessSensorAssignment.Value;

                            // The row is the device's first wireless sensor association, not the
                            // chosen assignment's value. First throws if the device has none.
                            selectedRow = SelectedWirelessSensorAssignment.Device.DeviceSensorAssociationModelViewCollection
                                .First(association => association.DeviceSensorAssociationInfo.SensorTypes.IsWireless());
                            selectedDeviceSensorAssociation.IsSelected[this.UIContext] = true;
                            // The filter applies only when the chosen association already has a
                            // domain model view. That happens when the fallback lands on the last,
                            // filled entry.
                            canFireFilter = selectedDeviceSensorAssociation.DomainModelView != null;
                        }
                    }
                }
                else if ((inputOutputOption == InputOutputOptionType.Function || controlStationNode.SelectedAccessor is DeviceGroupFunctionAccessor)
                    && controlStationNode.AllButtonGroupCollection.Count > 0
                    && this.selectedButtonGroup != null)
                {
                    // Needs the Function option or a device-group accessor, at least one button
                    // group, and a selected button group. The filter is then always on.
                    selectedRow = this.selectedButtonGroup;
                    canFireFilter = true;
                }
            }
            else
            {
                // Only supported sensors give a row. An outdoor photocell returns itself with the
                // filter on. With a shade group accessor, the filter depends on the selected shade
                // group assignment. Any other parameter returns null.
                if (SelectedDeviceModelView is SensorBaseModelView sensor)
                {
                    if (sensor.IsSensorTypeSupported())
                    {
                        if (sensor.IsOutdoorPhotoCellSensor)
                        {
                            selectedRow = SelectedDeviceModelView;
                            canFireFilter = true;
                        }
                        else if (parameter is ShadeGroupOutputAccessor)
                        {
                            selectedRow = SelectedDeviceModelView;
                            canFireFilter = SelectedShadeGroupAssignment.Value != null;
                        }
                    }
                }
            }

            // Fired on every path, so callers that fire again with the returned row send a second
            // filter event.
            this.FireFilterChangedEvent(canFireFilter, QuantumResiUIContext.DefineControls);
            return selectedRow;
        }

        /// <summary>
        /// Toggles the IsExpanded property of the device locations view.
        /// </summary>
        private void OnViewToggle(UICommunicationEventArgs parameter)
        {
            // Data is parsed as a bool and stored negated, so "true" sets isExpanded to false.
            // Unparseable data leaves it unchanged but still raises the change notification.
            bool parsedIsExpanded = false;
            if (parameter != null && bool.TryParse(parameter.Data.ToString(), out parsedIsExpanded))
            {
                isExpanded = !parsedIsExpanded;
            }
            RaisePropertyChangedEvent("IsExpanded");
        }

        private void OnEscapeKeyPressed(UICommunicationEventArgs parameter)
        {
            // Escape clears only the selected zone; device and area selections stay as they are.
            SelectedZone = null;
        }

        /// <summary>
        /// Callback function indicating an object selection change to the ViewModel in the wpf world.
        /// </summary>
        /// <param name="args">UIEventArgs object</param>
        private void OnObjectSelected(UIEventArgs args)
        {
            // Routes by UI context and data type together. Any other combination is ignored.
            if (args.UIContext == QuantumResiUIContext.DefineControls && args.Data is FamilyCategoryPlaceholderModelView)
            {
                OnFamilyCategoryPlaceholderSelected(args);
            }
            else if (args.UIContext == UIContext.Design && args.Data is AreaModelView)
            {
                OnAreaSelected(args);
            }
        }

        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            SelectedArea = (AreaModelView)uiEventArgs.Data;
        }

        /// <summary>
        /// Called when [design action selected].
        /// </summary>
        /// <param name="args">The <see cref="UIEventArgs{DesignAction}"/> instance containing the event data.</param>
        private void OnDesignActionSelected(UIEventArgs<DesignAction> args)
        {
            // Stored first because RaiseSelectedInputOutputOptionsEvent returns early unless the
            // current action is DefineControls.
            currentDesignAction = args.Data;

            #region FA

            RaiseSelectedInputOutputOptionsEvent();
            // The popup is refreshed only in the define-controls action, after the options event
            // has been published.
            if (currentDesignAction == DesignAction.DefineControls) UpdateAssignmentPopupBasedOnSelectedDeviceModelView();

            #endregion
        }

        /// <summary>
        /// Updates the assignment popup based on the selected device model view.
        /// </summary>
        private void UpdateAssignmentPopupBasedOnSelectedDeviceModelView()
        {
            var controlStationDeviceModelView = selectedDeviceModelView as ControlStationModelView;
            var sensorModelView = selectedDeviceModelView as SensorBaseModelView;

            if (controlStationDeviceModelView != null)
            {
                // A selected accessor takes precedence over the selected option as the parameter
                // for FetchRowTypeForSelectedTab.
                object selection = (controlStationDeviceModelView.SelectedAccessor != null) ? (object)controlStationDeviceModelView.SelectedAccessor : (object)controlStationDeviceModelView.SelectedInputOutputOption;

                UpdateTargetAssignmentType();

                // The returned row object becomes the filter value. This is the second filter
                // event, after the boolean one fired inside FetchRowTypeForSelectedTab.
                FireFilterChangedEvent(FetchRowTypeForSelectedTab(selection), QuantumResiUIContext.DefineControls);
            }
            else if (sensorModelView != null)
            {
                UpdateAssignmentPopupForSensor(sensorModelView);
            }
            else
            {
                // Any other device, or no selection, clears the filter with null.
                FireFilterChangedEvent(null, QuantumResiUIContext.DefineControls);
            }
        }

        /// <summary>
        /// Updates the assignment popup for sensor.
        /// </summary>
        /// <param name="sensorModelView">The sensor model view.</param>
        private void UpdateAssignmentPopupForSensor(SensorBaseModelView sensorModelView)
        {
            // Unsupported sensors clear the filter with null.
            if (sensorModelView.IsSensorTypeSupported())
            {
                if (sensorModelView.IsOutdoorPhotoCellSensor)
                {
                    UpdateTargetAssignmentType();
                    // For a photocell the device itself is passed, but
                    // FetchRowTypeForSelectedTab's photocell branch ignores its parameter.
                    FireFilterChangedEvent(FetchRowTypeForSelectedTab(selectedDeviceModelView), QuantumResiUIContext.DefineControls);
                }
                else
                    FireFilterChangedEvent(FetchRowTypeForSelectedTab((selectedDeviceModelView as SensorBaseModelView).SelectedAccessor), QuantumResiUIContext.DefineControls);
            }
            else
            {
                FireFilterChangedEvent(null, QuantumResiUIContext.DefineControls);
            }
        }

        /// <summary>
        /// Publishes an ObjectSelectedEvent whose data is the current accessor or option followed
        /// by the available options list.
        /// </summary>
        private void RaiseSelectedInputOutputOptionsEvent()
        {
            if (currentDesignAction != DesignAction.DefineControls) return;

            UIEventArgs statusArgs = null;
            if (selectedDeviceModelView is ControlStationModelView)
            {
                var controlStationDeviceModelView = selectedDeviceModelView as ControlStationModelView;
                IList<InputOutputOptionType> options = GetInputOutputOptions(controlStationDeviceModelView);

                if (controlStationDeviceModelView.SelectedAccessor != null)
                {
                    if (controlStationDeviceModelView.SelectedInputOutputOption == null)
                    {
                        // Seeds the option from the accessor, so FetchRowTypeForSelectedTab's last
                        // fallback for the option has a value to read.
                        controlStationDeviceModelView.SelectedInputOutputOption = controlStationDeviceModelView.SelectedAccessor;
                    }

                    statusArgs = new UIEventArgs(UIContext, new object[] { controlStationDeviceModelView.SelectedAccessor, options });
                }
                else if (options.Count > 0)
                {
                    if (controlStationDeviceModelView.SelectedInputOutputOption == null)
                    {
                        controlStationDeviceModelView.SelectedInputOutputOption = options[0];
                    }
                    // The event carries the station's selected option, which defaults to
                    // options[0] when none was set.
                    statusArgs = new UIEventArgs(UIContext, new object[] { controlStationDeviceModelView.SelectedInputOutputOption, options });
                }

            }
            else if (selectedDeviceModelView is SensorBaseModelView)
            {
                var sensorModelView = selectedDeviceModelView as SensorBaseModelView;
                // Sensors that do not support accessors publish nothing.
                if (sensorModelView.DoesSensorSupportAccessors())
                {
                    IList<InputOutputOptionType> options = GetInputOutputOptions(sensorModelView);
                    statusArgs = new UIEventArgs(UIContext, new object[] { sensorModelView.SelectedAccessor, options });
                }
            }

            // Nothing is published when no arguments were built, such as for a station with no
            // accessor and no options.
            if (statusArgs != null)
            {
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(statusArgs);
            }
        }

        /// <summary>
        /// Callback function from This message indicates a family category placecholder model view selection to the ViewModel in the wpf world.
        /// </summary>
        /// <param name="uiEventArgs">UIEventArgs object</param>
        private void OnFamilyCategoryPlaceholderSelected(UIEventArgs uiEventArgs)
        {
            SelectedFamilyCategoryPlaceholder = (FamilyCategoryPlaceholderModelView)uiEventArgs.Data;
        }

        /// <summary>
        /// Callback function from FamilyCategoryPlaceholderDeSelectedEvent. Called when any family category placecholder model view is deselected
        /// </summary>
        /// <param name="uiEventArgs">UIEventArgs object</param>
        private void OnFamilyCategoryPlaceholderDeSelected(UIEventArgs uiEventArgs)
        {
            SelectedFamilyCategoryPlaceholder = null;
        }

        /// <summary>
        /// Deselects the currently selected device location.
        /// </summary>
        /// <param name="modelView">The model view.</param>
        private void DeviceLocationDeSelected(object modelView)
        {
            if (SelectedDeviceModelView != null)
            {
                // Clears the selection flag in this context before dropping the reference, so the
                // view does not keep showing it as selected.
                SelectedDeviceModelView.IsSelected[UIContext] = false;
                SelectedDeviceModelView = null;
            }
        }

        /// <summary>
        /// Decides whether selected device can get deselected when there is device group navigation the process of assigned load.
        /// This function only applies to device group function assignment.
        /// </summary>
        private bool CanDeviceLocationDeSelected(object modelView)
        {
            // Deselection is blocked only while a button group is selected, the selected station's
            // accessor is a DeviceGroupFunctionAccessor, and the assignment popup is open.
            return (SelectedButtonGroup == null ||
                !((SelectedDeviceModelView is ControlStationModelView) &&
                ((ControlStationModelView)SelectedDeviceModelView).SelectedAccessor is DeviceGroupFunctionAccessor) ||
                IsAssignmentViewPopupClosed);
        }

        /// <summary>
        /// Show fixture popup windows
        /// </summary>
        private void EditFixturePopup(object parameter)
        {
            // Opens the fixture schedule dialog modally, titled with the localized fixture
            // schedule string.
            DialogHandle dialogHandle = PrepareDialog("FixtureSchedule");
            ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Fixture_Schedule_Window), false);
        }
    }
}
