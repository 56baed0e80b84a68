/*
 * Moves the selection to the next free slot after an assignment, and picks the sensor connection
 * row to show as selected. SelectNextAssignment looks at the runtime type of the current
 * selection. For zone placeholders it asks GetZoneControlUIsFromSelectedAccesors for the list
 * behind the control station's selected accessor. Wired and ballast sensor connections, shade
 * group associations and wireless assignments each have their own branch. Each branch turns off
 * the old item's IsSelected flag for UIContext before it selects the new one.
 * GetRowForSensorConnectionIfAvaialable separately picks the sensor connection row to show and
 * marks it selected.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Shapes = System.Windows.Shapes;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel for accessing and checking Device Location Modelviews like zone, sensors and contolstation..
    /// </summary>
    public partial class DeviceLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Selects the next unassigned zone control, sensor connection, shade group or wireless
        /// assignment that follows the current selection.
        /// </summary>
        /// <param name="currentSelection">Current Selection namely zone,sensor,shadegroup,box etc</param>
        /// <returns>boolean for next selection done</returns>
        private bool SelectNextAssignment(ModelViewBase currentSelection)
        {
            // Starts false and is set by whichever branch matches the selection's type, so the
            // method returns false when no branch finds a free slot.
            bool isSelectionDone = false;

            // Zone Mapping
            var zoneControlUIPlaceHolder = currentSelection as ZoneControlUIPlaceHolder;
            // Cast once here and reused by the wired and wireless branches below as well as the
            // zone branch.
            var controlStation = this.selectedDeviceModelView as ControlStationModelView;
            if (zoneControlUIPlaceHolder != null && this.selectedDeviceModelView != null)
            {
                // The scan starts from the placeholder stored in the field, not from the
                // placeholder passed in.
                ZoneControlUIPlaceHolder zoneControlUIToSelect = this.selectedZoneControlUIPlaceHolder;
                var zoneControlCollection = GetZoneControlUIsFromSelectedAccesors();

                // Null means the selected accessor is none of the types
                // GetZoneControlUIsFromSelectedAccesors knows, so the scan falls back to every
                // zone control placeholder on the station.
                if (zoneControlCollection == null)
                {
                    zoneControlCollection = controlStation.AllDevicesZoneControlUIPlaceHolderCollection.ToList();
                }

                var zoneControlUICount = zoneControlCollection.Count;
                if (zoneControlUIToSelect != null && zoneControlUICount > 0)
                {
                    // The stored placeholder may be a different object from the one in the fresh
                    // list, so it is matched again by its ZoneControlUIModelView. SingleOrDefault
                    // throws if two entries share that model view.
                    zoneControlUIToSelect = zoneControlCollection.SingleOrDefault(
                        p => p.ZoneControlUIModelView == zoneControlUIToSelect.ZoneControlUIModelView);
                    // IndexOf gives -1 when no entry matched. The first pass then only moves index
                    // to 0, so the scan starts at the first entry and checks one entry fewer.
                    var index = zoneControlCollection.IndexOf(zoneControlUIToSelect);
                    // Circular scan that tries at most count entries and wraps from the end to the
                    // start. Example with 4 entries, starting at index 2, where entries 2 and 3
                    // have zones and entry 0 is free: index goes 2 to 3, wraps to 0, and stops
                    // there.
                    for (int i = 0; i < zoneControlUICount; i++)
                    {
                        // A slot is free only when it has a ZoneControlUIModelView and that model
                        // view has no AssignedZone.
                        if (index >= 0 && zoneControlCollection[index].ZoneControlUIModelView != null && zoneControlCollection[index].ZoneControlUIModelView.AssignedZone == null)
                        {
                            isSelectionDone = true;
                            break;
                        }
                        else 
                        {
                            if (index == zoneControlUICount - 1) //last one, so go back to first one
                            {
                                index = -1;
                            }
                            index++;
                        }
                    }

                    if (isSelectionDone)
                    {
                        // If every entry is taken, the selection is left unchanged and the method
                        // reports false.
                        SelectedZoneControlUIPlaceHolder = zoneControlCollection[index];
                    }
                }
            }

            // Wired Mapping
            var sensorConnection = currentSelection as SensorConnectionModelViewBase;
            if (sensorConnection != null)
            {
                var selectedConnection = sensorConnection;
                // Stays 0 when the selected accessor is not a wired input accessor, which keeps
                // the wired scan below from running.
                int wiredDeviceCount = 0;
                var inputAccessor = controlStation.SelectedAccessor as WiredInputSensorAccessor;
                if (inputAccessor != null)
                {
                    wiredDeviceCount = inputAccessor.WiredInputSensorConnectionCollection.Count;
                }
                
                BallastInputAccessor ballastInputAccessor = controlStation.SelectedAccessor as BallastInputAccessor;
                if (ballastInputAccessor != null)
                {
                    // For ballast inputs, the accessor's own availability flag decides the result
                    // instead of a scan.
                    isSelectionDone = ballastInputAccessor.IsSensorConnectionAvailable;
                    if (isSelectionDone)
                    {
                        if (selectedConnection.ParentModelView != null)
                        {
                            // The old connection is deselected only when it still has a parent
                            // model view.
                            selectedConnection.IsSelected[UIContext] = false;
                        }

                        // Picks the first ballast connection whose key is null. First throws if
                        // there is no such entry.
                        SelectedSensorConnectionModelView = ballastInputAccessor.BallastSensorConnections.First(pair => pair.Key == null).Value;
                        // Finds the pair whose Value is the connection now held in
                        // selectedSensorConnectionModelView, so the ballast pair selection matches
                        // the connection selection.
                        SelectedBallastSensorConnection = ballastInputAccessor.BallastSensorConnections.FirstOrDefault
                          (connection => connection.Value == selectedSensorConnectionModelView);
                    }
                }
                else if (selectedConnection != null && wiredDeviceCount > 0)
                  {
                    // Last throws if no pair wraps the selected connection. If several do, the
                    // scan starts from the last of them.
                    var connectionPair = inputAccessor.WiredInputSensorConnectionCollection.Last(p =>
                        p.Value.SensorConnectionModelViewBase == selectedConnection);

                    var index = inputAccessor.WiredInputSensorConnectionCollection.IndexOf(connectionPair);

                    for (int i = 0; i < wiredDeviceCount; i++)
                    {
                        // Same circular scan as the zone branch, but a slot counts as free when
                        // IsSensorAssignedOnWiredDevicePlaceHolder returns false for its value.
                        if (index >= 0 && !IsSensorAssignedOnWiredDevicePlaceHolder(
                                inputAccessor.WiredInputSensorConnectionCollection[index].Value))
                        {
                            isSelectionDone = true;
                            break;
                        }
                        else
                        {
                            if (index == wiredDeviceCount - 1) //last one, so go back to first one
                            {
                                index = -1;
                            }
                            index++;
                        }
                    }

                    if (isSelectionDone)
                    {
                        var wiredInputSensorAccessor = controlStation.SelectedAccessor as WiredInputSensorAccessor;
                        if (wiredInputSensorAccessor != null)
                        {
                            // Deselects the connection held in the field and selects the found
                            // row's value. Then it stores that row's
                            // SensorConnectionModelViewBase, so the field and the flags stay in
                            // step.
                            this.selectedSensorConnection.IsSelected[this.UIContext] = false;
                            wiredInputSensorAccessor.WiredInputSensorConnectionCollection[index].Value.IsSelected[this.UIContext] = true;
                            this.selectedSensorConnection = wiredInputSensorAccessor.WiredInputSensorConnectionCollection[index].Value.SensorConnectionModelViewBase;
                        }
                    }
                }
              }

            // Shade Group Mapping
            var shadeGroupSensorAssociation = currentSelection as ShadeGroupSensorAssociationModelView;
            if (shadeGroupSensorAssociation != null)
            {
                // Only sensor and sensor group devices take part here, which lets the next line
                // cast to SensorBaseModelView.
                if (this.SelectedDeviceModelView is SensorModelView || this.SelectedDeviceModelView is SensorGroupModelView)
                {
                    var sensorBaseModelView = this.SelectedDeviceModelView as SensorBaseModelView;
                    if (sensorBaseModelView.DoesSensorSupportAccessors())
                    {
                        // First throws when the sensor supports accessors but has none of type
                        // ShadeGroupOutputAccessor.
                        var shadeGroupOutputAccessor = sensorBaseModelView.Accessors.First(accessor => accessor is ShadeGroupOutputAccessor) as ShadeGroupOutputAccessor;
                        // The accessor itself chooses the next shade group after the given
                        // association.
                        this.SelectedShadeGroupAssignment = shadeGroupOutputAccessor.SetNextSelectedShadeGroup(shadeGroupSensorAssociation);

                        // The shade group result is true only when the returned assignment's Value
                        // is null.
                        isSelectionDone = this.SelectedShadeGroupAssignment.Value == null;
                    }
                }
            }

            if (currentSelection is WirelessSensorAssignment)
            {
                var wirelessSensorAssignments = GetWirelessSensorAssignments(controlStation);

                var wirelessAssignment = (WirelessSensorAssignment)currentSelection;
                // Counts distinct devices, so the loop runs at most once per device.
                var rows = wirelessSensorAssignments.Select(assignment => assignment.Device).Distinct().Count();
                int currentRow = wirelessAssignment.DeviceIndex;
                WirelessSensorAssignment newSelectedWirelessSensorAssignment = null;
                for (int i = 0; i < rows; i++)
                {
                    // Takes the first assignment in the current row whose Value has no
                    // DomainModelView.
                    newSelectedWirelessSensorAssignment = wirelessSensorAssignments.FirstOrDefault(
                        assignment => assignment.DeviceIndex == currentRow &&
                                      assignment.Value.DomainModelView == null);

                    if (newSelectedWirelessSensorAssignment != null)
                    {
                        isSelectionDone = true;
                        break;
                    }
                    else
                    {
                        // When currentRow equals the row count, the scan wraps to the DeviceIndex
                        // of the first assignment in the list; otherwise it moves to the next row.
                        if (currentRow == rows) //last one, so go back to first one
                        {
                            currentRow = wirelessSensorAssignments.First().DeviceIndex;
                        }
                        else
                        {
                            currentRow++;
                        }
                    }
                }

                if (isSelectionDone)
                {
                    // Deselects the previous device and sensor association before the new wireless
                    // assignment becomes the selection.
                    this.selectedDeviceSensorAssociation.IsSelected[this.UIContext] = false;
                    this.SelectedWirelessSensorAssignment = newSelectedWirelessSensorAssignment;
                }
            }

            return isSelectionDone;
        }

        /// <summary>
        /// Gets the zone control ui from selected accesors.
        /// </summary>
        /// <returns>Return collection of Zone Control ui</returns>
        private List<ZoneControlUIPlaceHolder> GetZoneControlUIsFromSelectedAccesors()
        {
            // Returns null for anything that is not a control station, and SelectNextAssignment
            // treats null as the signal to fall back.
            var controlStationModelView = selectedDeviceModelView as ControlStationModelView;

            // Stays null when the selected accessor matches none of the four types below or its
            // collection is null.
            List<ZoneControlUIPlaceHolder> zoneControlCollection = null;

            if (controlStationModelView != null)
            {
                DeviceZoneOutputAccessor deviceZoneOutputAccessor =
                    controlStationModelView.SelectedAccessor as DeviceZoneOutputAccessor;

                if (deviceZoneOutputAccessor != null && deviceZoneOutputAccessor.DeviceZoneOutputCollection != null)
                {
                    // ToList copies the entries into a new list, so SelectNextAssignment can use
                    // IndexOf and index access on one fixed snapshot.
                    zoneControlCollection = deviceZoneOutputAccessor.DeviceZoneOutputCollection.ToList();
                }

                ControlStationZoneControlUIAccessor zoneControlUIAccessor =
                    controlStationModelView.SelectedAccessor as ControlStationZoneControlUIAccessor;

                // Each check below overwrites the result, so if the accessor matched more than one
                // of these types, the last match wins.
                if (zoneControlUIAccessor != null && zoneControlUIAccessor.AllDevicesZoneControlUIPlaceHolderCollection != null)
                {
                    zoneControlCollection = zoneControlUIAccessor.AllDevicesZoneControlUIPlaceHolderCollection.ToList();
                }

                RemoteMaestrosZoneOutputAccessor maestroZoneOutputAccessor = 
                    controlStationModelView.SelectedAccessor as RemoteMaestrosZoneOutputAccessor;

                if (maestroZoneOutputAccessor != null && maestroZoneOutputAccessor.MaestroZoneOutputCollection != null) 
                {
                    zoneControlCollection = maestroZoneOutputAccessor.MaestroZoneOutputCollection.ToList();
                }

                GrafikTSliderOutputAccessor grafikTSliderOutputAccessor =
                    controlStationModelView.SelectedAccessor as GrafikTSliderOutputAccessor;

                if (grafikTSliderOutputAccessor != null)
                {
                    zoneControlCollection = grafikTSliderOutputAccessor.DeviceZoneOutputCollection.ToList();
                }

            }
            return zoneControlCollection;
        }

        /// <summary>
        /// Gets the row for sensor connection if avaialable for multichannel pseudo controlstation & set it as selected,if none is selected set first sensor connection as selected
        /// </summary>
        /// <param name="wiredInputSensorAccessor">The wired input sensor accessor.</param>
        /// <returns>The sensor connection set as selected, or null if there is none.</returns>
        private object GetRowForSensorConnectionIfAvaialable(WiredInputSensorAccessor wiredInputSensorAccessor)
        {
            // The method returns null when the station has no devices, no accessor was passed, or
            // the accessor has no connections.
            var controlStation = this.SelectedDeviceModelView as ControlStationModelView;
            if (!controlStation.DeviceModelViewCollection.AnyAndNotNull() || wiredInputSensorAccessor == null ||
                !wiredInputSensorAccessor.WiredInputSensorConnectionCollection.AnyAndNotNull())
                return null;

            // Pairs each connection with its position and takes the last one that is selected in
            // UIContext (TryGet gives false if the flag was never set) or is at position 0.
            // Example: with rows 0 to 3 and row 2 selected, rows 0 and 2 qualify and row 2 is
            // chosen; with none selected only row 0 qualifies.
            var wiredModelView = wiredInputSensorAccessor.WiredInputSensorConnectionCollection.Select(
                (item, index) => new {Item = item, Index = index}).Last(
                    pair =>
                    pair.Item.Value.SensorConnectionModelViewBase.IsSelected.TryGet(UIContext, false) ||
                    pair.Index == 0).Item.Value;

            // Setting the flag makes the first row selected when nothing was; a row that was
            // already selected stays selected.
            wiredModelView.SensorConnectionModelViewBase.IsSelected[this.UIContext] = true;

            // Returns the connection model view, not the collection item, typed as object.
            return wiredModelView.SensorConnectionModelViewBase;
        }
    }
}
