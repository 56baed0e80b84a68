/*
 * Written for the build: the equipment screen's assignment loops call SelectNextAssignment after
 * each item, and the first commit declares it nowhere for this class. It does what the device
 * screen's and the link tree's SelectNextAssignment do (DeviceLocationsViewModel.SelectNextAssignment.cs,
 * LinkAssignableItemsTreeViewModel): starting at the given entry, it scans the list that holds it
 * once round, wrapping at the end, and selects the first free entry, returning false when none is
 * free. What counts as free is what the callers test before advancing; the new entry is selected
 * through the same setter or Update handler that the view's own selection goes through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel
    {
        private bool SelectNextAssignment(object currentSelection)
        {
            var accessor = this.SelectedEnclosureModelView?.SelectedAccessor;
            var innerAccessor = (accessor as CompositeAccessor)?.SelectedAccessor;
            var wiredAccessor = (innerAccessor ?? accessor) as WiredInputSensorAccessor;
            var placeholders = wiredAccessor?.WiredInputSensorConnectionCollection?.Select(pair => pair.Value).ToList();

            switch (currentSelection)
            {
                case EnclosureAssignment enclosureAssignment:
                    var enclosure = this.SelectedEnclosureModelView;
                    var assignmentLists = new IEnumerable<EnclosureAssignment>[] { enclosure?.EnclosureAssignmentCollection, enclosure?.EnclosureAssignmentsOnLoop1, enclosure?.EnclosureAssignmentsOnLoop2, enclosure?.EnclosureAssignmentCollectionForDRPM };
                    return this.SelectNextFree(assignmentLists.FirstOrDefault(list => list != null && list.Contains(enclosureAssignment)), enclosureAssignment,
                        entry => !entry.IsDivider && (entry.Assignment == null || entry.Assignment.AssignedSwitchLeg == null), entry => this.SelectedEnclosureAssignment = entry);

                case SwitchLegControllerModelView switchLegController:
                    var controllerLists = new IEnumerable<SwitchLegControllerModelView>[] { ((innerAccessor ?? accessor) as DMXChannelSwitchLegAccessor)?.ChannelSwitchLegController,
                        (accessor as DMXCompositeChannelSwitchLegAccessor)?.ChannelSwitchLegController, ((innerAccessor ?? accessor) as EnclosureSwitchLegControllerAccessor)?.SwitchLegControllerModelViewCollection,
                        (switchLegController.ParentModelView as DeviceModelViewBase)?.SwitchLegControllerModelViewCollection };
                    Action<SwitchLegControllerModelView> selectController = switchLegController is ChannelSwitchLegControllerModelView ? controller => this.UpdateDMXChannelSwitchLegController(controller)
                        : switchLegController == this.selectedSwitchLegControllerForCoolMaster ? controller => this.UpdateSelectedSwitchLegControllerForCoolMaster(controller)
                        : controller => this.SelectedSwitchLegController = controller;
                    return this.SelectNextFree(controllerLists.FirstOrDefault(list => list != null && list.Contains(switchLegController)), switchLegController,
                        controller => !(controller is ChannelSwitchLegControllerModelView channel && channel.IsDivider) && controller.AssignedSwitchLeg == null, selectController);

                case PowerSupplyOutputModelView powerSupplyOutput:
                    return this.SelectNextFree((powerSupplyOutput.ParentModelView as DeviceModelViewBase)?.PowerSupplyOutputModelViewCollection, powerSupplyOutput,
                        output => output.AssignedPowerDrawnDevices.Count == 0, this.UpdateSelectedShade);

                case DeviceSensorAssociationModelView deviceSensorAssociation:
                    Action<DeviceSensorAssociationModelView> selectAssociation = deviceSensorAssociation == this.selectedDeviceSensorAssociationForRFTempSensors
                        ? association => this.UpdateSelectedDeviceSensorAssociationForRFTempSensors(association) : association => this.UpdateSelectedDeviceSensorAssociation(association);
                    return this.SelectNextFree((deviceSensorAssociation.ParentModelView as DeviceModelViewBase)?.DeviceSensorAssociationModelViewCollection, deviceSensorAssociation,
                        association => association.AssociatedSensor == null, selectAssociation);

                case WiredDevicePlaceholder wiredDevicePlaceholder:
                    return this.SelectNextFree(placeholders, wiredDevicePlaceholder, IsFreeWiredDevicePlaceholder, this.SetWiredDevicePlaceholder);

                case SensorConnectionModelViewBase sensorConnection:
                    // A wired input's connection is scanned among the accessor's placeholders;
                    // any other connection among its device's connections.
                    var placeholder = placeholders?.FirstOrDefault(entry => entry.SensorConnectionModelViewBase == sensorConnection);
                    if (placeholder != null)
                    {
                        return this.SelectNextFree(placeholders, placeholder, IsFreeWiredDevicePlaceholder, this.SetWiredDevicePlaceholder);
                    }

                    return this.SelectNextFree((sensorConnection.ParentModelView as DeviceModelViewBase)?.SensorConnectionModelViewCollection, sensorConnection,
                        connection => connection.SensorModelViewCollection.Count == 0, this.SetWiredDevicePlaceholder);

                case DeviceAssignment deviceAssignment:
                    var deviceAssignments = ((innerAccessor ?? accessor) as WiredDimmerAccessor)?.DeviceAssignmentCollection ?? ((innerAccessor ?? accessor) as QedShadeAccessor)?.DeviceAssignmentCollection;
                    return this.SelectNextFree(deviceAssignments, deviceAssignment, entry => !entry.IsDivider && entry.Assignment == null, this.UpdateSelectedDeviceAssignment);

                case PoEPortModelView poEPort:
                    return this.SelectNextFree((poEPort.ParentModelView as PoESwitchModelView)?.PoEPortModelViewCollection, poEPort,
                        port => port.AssignedPoEPortConnectable == null && port.CanConnectToPoEPort, port => this.SelectedPoEPort = port);

                default:
                    return false;
            }
        }

        private static bool IsFreeWiredDevicePlaceholder(WiredDevicePlaceholder placeholder)
        {
            return !placeholder.HasSensorConnection && !placeholder.HasAssociatedSensor;
        }

        /// <summary>
        /// Scans once round from the current entry (or from the first, when the list does not hold
        /// it), moves the UIContext selection flag from the current entry to the first free one
        /// and hands that one to select.
        /// </summary>
        private bool SelectNextFree<T>(IEnumerable<T> entries, T current, Func<T, bool> isFree, Action<T> select) where T : ModelViewBase
        {
            var list = entries?.ToList() ?? new List<T>();
            int start = Math.Max(list.IndexOf(current), 0);
            for (int offset = 0; offset < list.Count; offset++)
            {
                T candidate = list[(start + offset) % list.Count];
                if (isFree(candidate))
                {
                    current.IsSelected[this.UIContext] = false;
                    select(candidate);
                    candidate.IsSelected[this.UIContext] = true;
                    return true;
                }
            }

            return false;
        }
    }
}
