/*
 * Removes the link between a chosen item and the selected device row in the assignment tree,
 * choosing a path by the item's runtime type and the selected row's type. UnassignLoad is the
 * entry point. Wireless sensors and sensor groups shared by more than one device go through a
 * modal dialog, and device groups detach PoE port links. Every other item clears matching
 * clipboard entries, runs UpdateSelectedRowAssignment, does a type-specific removal, then runs
 * AgainUpdateSelectedRowAssignment. Afterwards the item goes back to the assignable list unless a
 * dialog path found it still linked, SelectedRow change is raised, and a filter event may be
 * published. UnassignAreaFromButtonGroup and UnassignAreaFromNWK remove an area when the target
 * assignment type is UnAssignButtonFromButtonGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using DomainType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class AssignmentViewModel : TreeViewModel
    {
        #region Methods

        /// <summary>
        /// Command handler whose parameter must be a DomainObjectModelViewBase, since the cast
        /// throws InvalidCastException otherwise. It reads SelectedRow, TargetAssignmentType and
        /// the clipboard shared with the rest of the view model.
        /// </summary>
        private void UnassignLoad(object parameter)
        {
            // Starts true, so every path returns the item to the assignable list by default. Only
            // the dialog paths can turn it off, when the item is still linked to the selected row
            // after the dialog.
            bool isMarkedForUnassigned = true;

            // Set only where the removal changes what the selected row's filter should show. It
            // triggers a FilterCriteriaChanged event at the end.
            var isOtherButtonRemoveOrUpdateFilterCriteria = false;
            var modelView = (DomainObjectModelViewBase)parameter;
            // Both clipboard reads happen before any unassignment, so later comparisons use the
            // clipboard as it was when the command started. Each is null when the clipboard holds
            // another type.
            var deviceSensorAssociation = Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceSensorAssociationModelView;
            var clipboardSensorSensorConnectionAssociationModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as SensorSensorConnectionAssociationModelView;

            // Counts the places this sensor is used: every device association plus each
            // sensor-connection association whose connection sits under a different parent than
            // the sensor. Example: two device associations and one connection on another parent
            // give 3; a connection under the sensor's own parent adds nothing.
            int deviceSensorAssocCount = 0;
            if (modelView is SensorModelView)
            {
                deviceSensorAssocCount = ((SensorModelView)modelView).DeviceSensorAssociationModelViewCollection.Count + ((SensorBaseModelView)(SensorModelView)modelView).SensorSensorConnectionAssociationCollection.Where(sc => !(sc.AssociatedSensorConnection).ParentModelView.Equals(modelView.ParentModelView)).Count();
            }

            // Only wireless sensors used in more than one place get the dialog. A wireless sensor
            // with a count of 1 falls through to the generic path below.
            if (modelView is SensorModelView && ((SensorBaseModelView)(SensorModelView)modelView).SensorTypes.IsWireless() && deviceSensorAssocCount > 1)
            {
                // The communication event is published before the dialog is shown so the dialog's
                // view receives the sensor. The checks below run after ShowViewAsModalDialog
                // returns and look at which links remain.
                var dialogHandle = PrepareDialog("UnassignWirelessSensorView");
                var communicationEvent = new UICommunicationEventArgs(QuantumResiUIContext.AssignMoveLoadPopUp, QuantumResiUICommunicationType.UnAssignSensorOnMultipleDevices, (SensorModelView)modelView);
                EventMessenger.PublishUICommunicationEvent(communicationEvent);
                ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(QuantumResiI18NStringKeys.UnassignSensor), false);

                // If the selected device still has an association with this sensor, or the sensor
                // still has a connection association on another parent, the item is still
                // assigned. In that case it must not be put back in the assignable list.
                if (SelectedRow != null && SelectedRow is DeviceSensorAssociationModelView)
                {
                    if (((DeviceModelViewBase)SelectedRow.ParentModelView).DeviceSensorAssociationModelViewCollection.FirstOrDefault(deviceSensorAssociationModelView => deviceSensorAssociationModelView.AssociatedSensor == modelView) != null || ((SensorBaseModelView)(SensorModelView)modelView).SensorSensorConnectionAssociationCollection.Where(sc => !(sc.AssociatedSensorConnection).ParentModelView.Equals(modelView.ParentModelView)).Count() > 0)
                    {
                        isMarkedForUnassigned = false;
                    }
                }
                // For a selected sensor-connection association, searches the first device of its
                // enclosure for any connection association whose parent is this sensor; a match
                // means the link survived the dialog. The cast and index 0 require the associated
                // device group to be an enclosure with at least one device.
                if (SelectedRow != null && SelectedRow is SensorSensorConnectionAssociationModelView && (((SensorSensorConnectionAssociationModelView)SelectedRow).AssociatedDeviceGroup as EnclosureModelView).DeviceModelViewCollection[0].SensorConnectionModelViewCollection.Any(connection => connection.SensorSensorConnectionAssociationModelViewCollection.FirstOrDefault(association => (association.ParentModelView == modelView)) != null))
                {
                    isMarkedForUnassigned = false;
                }
            }
            else if (modelView is SensorGroupModelView && ((SensorGroupModelView)modelView).DeviceSensorAssociationModelView.Count() > 1)
            {
                // Sensor groups with more than one device association use the same dialog and
                // event, passing the group instead of a single sensor.
                var dialogHandle = PrepareDialog("UnassignWirelessSensorView");
                UICommunicationEventArgs communicationEvent;
                communicationEvent = new UICommunicationEventArgs(QuantumResiUIContext.AssignMoveLoadPopUp, QuantumResiUICommunicationType.UnAssignSensorOnMultipleDevices, (SensorGroupModelView)modelView);
                EventMessenger.PublishUICommunicationEvent(communicationEvent);
                ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(QuantumResiI18NStringKeys.UnassignSensor), false);

                // Only the group's first child sensor is compared with the selected row's parent
                // device. If it is still associated there, the group stays off the assignable
                // list.
                if (SelectedRow != null && ((DeviceModelViewBase)SelectedRow.ParentModelView).DeviceSensorAssociationModelViewCollection.FirstOrDefault(deviceSensorAssociationModelView => deviceSensorAssociationModelView.AssociatedSensor == ((SensorGroupModelView)modelView).ChildSensors.FirstOrDefault()) != null) { isMarkedForUnassigned = false; };
            }
            else if (modelView is DeviceGroupModelViewBase)
            {
                // The selected row is taken as a PoE port, and deviceGroupModelView is the device
                // that owns it. That device is the side whose link is removed.
                var poePortModelView = SelectedRow as PoEPortModelView;
                var deviceGroupModelView = poePortModelView.ParentDeviceModelView;

                if (modelView is EnclosureModelView)
                {
                    var enclosureModelView = modelView as EnclosureModelView;
                    // An enclosure without child PoE ports is linked through its first processor,
                    // so the processor's assigned port is asked to release it.
                    if (!((DeviceGroupModelViewBase)enclosureModelView).AllChildPoEPortModelViewCollection.Any())
                    {
                        enclosureModelView.ProcessorModelViewCollection[0].PoEPortAssignedTo.UnassignPoEPortConnectable(enclosureModelView.ProcessorModelViewCollection[0]);
                    }
                    else
                    {
                        // Scans ports that have a link in either direction and removes the first
                        // one connecting to the selected port's device, whether the enclosure's
                        // port is the connectable or the host. The break stops after one removal,
                        // so only a single link to that device is undone even if several exist.
                        foreach (var poePort in ((DeviceGroupModelViewBase)enclosureModelView).AllChildPoEPortModelViewCollection.Where(port => port.PoEPortAssignedTo != null || port.AssignedPoEPortConnectable != null))
                        {
                            if (poePort.PoEPortAssignedTo != null && poePort.PoEPortAssignedTo.ParentDeviceModelView.Equals(deviceGroupModelView))
                            {
                                poePort.PoEPortAssignedTo.UnassignPoEPortConnectable(poePort);
                                break;
                            }

                            if (poePort.AssignedPoEPortConnectable != null && poePort.AssignedPoEPortConnectable.ParentDeviceModelView.Equals(deviceGroupModelView))
                            {
                                poePort.UnassignPoEPortConnectable(poePort.AssignedPoEPortConnectable);
                                break;
                            }
                        }
                    }

                    // Both sides raise AvailablePoEPorts so their bound lists of free ports
                    // refresh after the link is gone.
                    deviceGroupModelView.OnPropertyChanged("AvailablePoEPorts");
                    enclosureModelView.OnPropertyChanged("AvailablePoEPorts");
                }
                else if (modelView is ControlStationModelView)
                {
                    var controlStationModelView = modelView as ControlStationModelView;
                    // A control station is connected through its first device, which must be a
                    // ControlStationDeviceModelView with an assigned port.
                    var controlStationDeviceModelView = ((ControlStationModelView)modelView).DeviceModelViewCollection[0] as ControlStationDeviceModelView;
                    controlStationDeviceModelView.PoEPortAssignedTo.UnassignPoEPortConnectable(controlStationDeviceModelView);
                    deviceGroupModelView.OnPropertyChanged("AvailablePoEPorts");
                    controlStationModelView.OnPropertyChanged("AssignedTo");
                }

                // PoE unassignments always return the item to the assignable list. The selected
                // port counts as still occupied when it can no longer accept a connection after
                // the removal.
                isMarkedForUnassigned = true;
                IsObjectAssignedOnSelectedRow = (SelectedRow as PoEPortModelView).CanConnectToPoEPort ? false : true;
            }
            else
            {
                // Read before any removal runs, so the remote-zone check below uses the row as it
                // was when the command started.
                var assignedZoneControlUIModelView = selectedRow as ZoneControlUIModelView;
                // Clears the clipboard when it holds an association or connection association
                // pointing at the item being removed. This keeps the clipboard from referring to a
                // link that is being taken away.
                if (deviceSensorAssociation != null && modelView.Equals(deviceSensorAssociation.AssociatedSensor))
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }

                if (clipboardSensorSensorConnectionAssociationModelView != null && modelView.Equals(clipboardSensorSensorConnectionAssociationModelView.ParentModelView))
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }

                // UpdateSelectedRowAssignment runs before the type-specific removal and
                // AgainUpdateSelectedRowAssignment after it, bracketing the change on the selected
                // row.
                UpdateSelectedRowAssignment(modelView);

                // In button-group mode the item is an area, and the selected row's type picks the
                // owner: a button group, a sensor, or otherwise an integration port.
                if (TargetAssignmentType == AssignmentTypeEnum.UnAssignButtonFromButtonGroup)
                {
                    if (SelectedRow is ButtonGroupModelView)
                    {
                        UnassignAreaFromButtonGroup(modelView);
                    }
                    else if (SelectedRow is SensorModelView)
                    {
                        UnassignAreaFromSensor(modelView);
                    }
                    else
                    {
                        UnassignAreaFromNWK(modelView);
                    }
                }
                else if (modelView is ZoneModelView && assignedZoneControlUIModelView != null && assignedZoneControlUIModelView.IsRemoteZone)
                {
                    // For a remote zone, the selected control decides which zone controls are
                    // unassigned together. Occupancy sensor controls under the same parent go
                    // together, as do all tunable white controllers; otherwise it is every remote
                    // control that is neither of those. Example: removing the zone from one
                    // ordinary remote control also removes it from every other ordinary remote
                    // control.
                    var zoneModelView = modelView as ZoneModelView;
                    List<ZoneControlUIModelView> associatedZoneControlUIModelViews = new List<ZoneControlUIModelView>();
                    if (assignedZoneControlUIModelView.ParentControlStationDeviceType == ControlStationDeviceType.OccupancySensor)
                    {
                        associatedZoneControlUIModelViews = zoneModelView.AssociatedZoneControlUIModelViewCollection
                            .Where(associatedZoneControlUI => associatedZoneControlUI.ParentModelView == assignedZoneControlUIModelView.ParentModelView).ToList();
                    }
                    else if (assignedZoneControlUIModelView.ObjectType == DomainType.TunableWhiteZoneController)
                    {
                        associatedZoneControlUIModelViews = zoneModelView.AssociatedZoneControlUIModelViewCollection
                            .Where(associatedZoneControlUI => associatedZoneControlUI.ObjectType == DomainType.TunableWhiteZoneController).ToList();
                    }
                    else
                    {
                        associatedZoneControlUIModelViews = zoneModelView.AssociatedZoneControlUIModelViewCollection.Where(associatedZoneControlUI =>
                                    associatedZoneControlUI.IsRemoteZone
                                    && associatedZoneControlUI.ObjectType != DomainType.TunableWhiteZoneController
                                    && associatedZoneControlUI.ParentControlStationDeviceType != ControlStationDeviceType.OccupancySensor).ToList();
                    }

                    foreach (var associatedZoneControlUIModelView in associatedZoneControlUIModelViews)
                    {
                        // UnassignZone is called with false for each control. The clipboard is
                        // cleared of the zone once, after all controls are done.
                        associatedZoneControlUIModelView.UnassignZone(false);
                    }
                    ApplicationViewModel.ClearClipboardForObject(zoneModelView);
                }
                else if (modelView is ShadeGroupModelView && SelectedRow is SensorBaseModelView)
                {
                    // A shade group assigned to a sensor row is detached by removing only the
                    // group's association with that sensor.
                    var shadeGroup = modelView as ShadeGroupModelView;
                    var sensor = SelectedRow as SensorBaseModelView;
                    shadeGroup.UnassignShadeGroupSensorAssociation(sensor);
                }
                else if (modelView is HVACZoneModelView && SelectedRow is HVACZoneControlUIModelView)
                {
                    var hvacZoneModelView = modelView as HVACZoneModelView;
                    // Only the first thermostat-type control linked to the HVAC zone is
                    // unassigned. If none is linked, nothing happens and the clipboard is left
                    // alone.
                    var assignedHVACZoneControlUIModelView = hvacZoneModelView.AssociatedZoneControlUIModelViewCollection.FirstOrDefault(associatedZoneControlUI => associatedZoneControlUI.ParentControlStationDeviceType.IsPalladiomThermostat());
                    if (assignedHVACZoneControlUIModelView != null)
                    {
                        assignedHVACZoneControlUIModelView.UnassignZone(false);
                        ApplicationViewModel.ClearClipboardForObject(hvacZoneModelView);
                    }
                }
                else if (modelView is SensorModelView && SelectedRow is DeviceSensorAssociationModelView
                    && ((((SensorModelView)modelView).SensorTypes == SensorTypes.Thermostat) || (modelView.ParentModelView is ControlStationDeviceModelView && ((ControlStationDeviceModelView)modelView.ParentModelView).IsHWQSPalladiomThermostat))
                    && ((SelectedRow as DeviceSensorAssociationModelView).ParentModelView as ThirdPartyDeviceModelView) != null
                    && ((SelectedRow as DeviceSensorAssociationModelView).ParentModelView as ThirdPartyDeviceModelView).IsResidentialHVAC)
                {
                    // Applies to thermostat sensors selected on a residential HVAC third-party
                    // device. It finds this sensor's association on that device and removes it
                    // from the sensor side.
                    var associatedDeviceSensorAssociation = ((DeviceModelViewBase)(SelectedRow as DeviceSensorAssociationModelView).ParentModelView as ThirdPartyDeviceModelView).DeviceSensorAssociationModelViewCollection.Where(sa => sa.AssociatedSensor == modelView)
                    .FirstOrDefault();
                    if (associatedDeviceSensorAssociation != null)
                    {
                        (modelView as SensorModelView).UnassignDeviceSensorAssociation(associatedDeviceSensorAssociation);
                        // Requests a filter refresh and sets the shared resetSelectedRowAssignment
                        // flag, which makes the row show as unassigned after
                        // AgainUpdateSelectedRowAssignment.
                        isOtherButtonRemoveOrUpdateFilterCriteria = true;
                        resetSelectedRowAssignment = true;
                    }
                }
                else
                {
                    // All other items go through the application view model's general
                    // unassignment.
                    ApplicationViewModel.UnAssignObject(modelView);
                    var swCtrl = SelectedRow as ChannelSwitchLegControllerModelView;
                    if (swCtrl != null &&
                        swCtrl.DeviceModelView != null &&
                        swCtrl.DeviceModelView.ModelInfo.IsDMXOutputDevice())
                    {
                        // Removing a load from a DMX output device publishes a dedicated event in
                        // the current UI context.
                        var communicationEvent = new UICommunicationEventArgs(currentUIContext, QuantumResiUICommunicationType.UnassignDMXoutputLoad);
                        EventMessenger.PublishUICommunicationEvent(communicationEvent);
                    }
                    else if (SelectedRow is ContactClosureInputSensorConnectionModelView && (SelectedRow as ContactClosureInputSensorConnectionModelView).SensorModelViewCollection.Count == 0)
                    {
                        // A contact closure input left with no sensors changes what the filter
                        // should list.
                        isOtherButtonRemoveOrUpdateFilterCriteria = true;
                    }
                }

                AgainUpdateSelectedRowAssignment(modelView);
                // Forces the row to show as unassigned when the thermostat path removed its
                // association.
                if (resetSelectedRowAssignment)
                {
                    IsObjectAssignedOnSelectedRow = false;
                }
            }

            if (isMarkedForUnassigned)
            {
                // Handles a switch leg whose zone has assignable legs. If none of them is attached
                // to a controller any more, all of them return to the assignable list together;
                // otherwise only this leg does. Example: with legs A and B, removing A while B is
                // still on a controller adds only A.
                var switchLegModelView = modelView as SwitchLegModelView;
                if (switchLegModelView != null && switchLegModelView.AssociatedZone != null && switchLegModelView.AssociatedZone.AssignableSwitchLegModelViewCollection != null)
                {
                    if (switchLegModelView.AssociatedZone.AssignableSwitchLegModelViewCollection.Any(swlModelView => swlModelView.SwitchLegControllerAssignedTo != null) == false)
                    {
                        foreach (var swlModelView in switchLegModelView.AssociatedZone.AssignableSwitchLegModelViewCollection)
                        {
                            AddUnassignedItemToAssignableItemsList(swlModelView);
                        }
                    }
                    else
                    {
                        AddUnassignedItemToAssignableItemsList(modelView);
                    }
                }
                else
                {
                    AddUnassignedItemToAssignableItemsList(modelView);
                }
            }

            // Raised on every path so bindings on the selected row refresh, even when nothing was
            // returned to the list.
            RaisePropertyChangedEvent("SelectedRow");

            if (isOtherButtonRemoveOrUpdateFilterCriteria)
            {
                // Published after the SelectedRow notification, with the selected row as its
                // payload.
                var communicationEvent = new UICommunicationEventArgs(currentUIContext, QuantumResiUICommunicationType.FilterCriteriaChanged, SelectedRow);
                EventMessenger.PublishUICommunicationEvent(communicationEvent);
            }
        }

        /// <summary>
        /// integrationPortAreaAssociation holds the area being removed, and the selected row must
        /// be an IntegrationPortModelView. The first association on that port pointing at the area
        /// is deleted. Non-area items and areas without an association do nothing.
        /// </summary>
        private void UnassignAreaFromNWK(DomainObjectModelViewBase modelView)
        {
            var integrationPortAreaAssociation = modelView as AreaModelView;
            if (integrationPortAreaAssociation != null)
            {
                var integrationportAreaAssociation = ((IntegrationPortModelView)SelectedRow).IntegrationPortAreaAssociationModelViewCollection.Where(p => p.AreaModelViewAssignedTo == integrationPortAreaAssociation).FirstOrDefault();
                if (integrationportAreaAssociation != null)
                {
                    integrationportAreaAssociation.Delete();
                }
            }
        }

        /// <summary>
        /// Removes an area from the selected button group and closes the assignment view when it
        /// was the group's last area.
        /// </summary>
        private void UnassignAreaFromButtonGroup(DomainObjectModelViewBase modelView)
        {
            try
            {
                var assignableAreaModelView = modelView as AreaModelView;
                if (assignableAreaModelView != null)
                {
                    var toBeUnassignedArea = assignableAreaModelView.Area;

                    // The count is taken before removal, so a value of 1 means the group now has
                    // no areas. Example: with areas X and Y the count is 2 and the view stays
                    // open; with X alone it is 1 and the view closes.
                    int assignedAreaCount = ((ButtonGroupModelView)SelectedRow).ControlAreasCollection.Count();
                    ((ButtonGroupModelView)SelectedRow).UnassignControlAreaFromButtonGroup(toBeUnassignedArea);

                    if (assignedAreaCount == 1)
                    {
                        CloseAssignmentView(null);
                    }
                }
            }
            catch (PreValidationException exp)
            {
                // A PreValidationException from the removal is logged and the view is closed
                // instead of letting the exception propagate. Other exception types are not caught
                // here.
                Microsoft.Extensions.Logging.LoggerExtensions.LogError((Microsoft.Extensions.Logging.ILogger)Log, (Exception)exp, "Device Assignment aborted", Array.Empty<object>());

                CloseAssignmentView(null);
            }
        }
        #endregion Methods
    }
}
