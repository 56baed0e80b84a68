/*
 * Handles assigning and removing loads on the equipment screen. Selecting a channel output records
 * it, updates the filter and the selected row, and refreshes the remove, cut and paste commands.
 * RemoveLoad takes a panel slot, an output controller or a link assignment. It unassigns the load
 * through ApplicationViewModel, clears linked infrared presets and stale clipboard contents, and
 * sends one emergency notice when needed. A load can go to an output controller, after voltage,
 * panel, extra-module and replacement checks, or onto a control link, after link-capacity checks,
 * with old link addresses carried over for some device kinds.
 */
#region " Using "

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.Caching;
using System.Net.Sockets;
using System.Net.Security;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Design;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Win32;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

#endregion

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Contains MVVM Aware commands that make up exposed behavior
    /// </summary>
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        #region Functions

        /// <summary>
        /// Command handler for choosing a channel output. The parameter is cast with as, so any
        /// other type becomes null and leaves nothing selected.
        /// </summary>
        private void UpdateDMXChannelSwitchLegController(object parameter)
        {
            ChannelSwitchLegControllerModelView switchLegController = parameter as ChannelSwitchLegControllerModelView;
            // The choice is accepted when no enclosure device is selected, when the selected
            // device owns the controller, or when any device of the selected enclosure owns it.
            // Otherwise the call does nothing at all, not even a command refresh.
            if (SelectedEnclosureDeviceModelView == null ||
                (SelectedEnclosureDeviceModelView != null && SelectedEnclosureDeviceModelView.SwitchLegControllerModelViewCollection.Contains(switchLegController)) ||
                (SelectedEnclosureModelView != null && SelectedEnclosureModelView.DeviceModelViewCollection != null && SelectedEnclosureModelView.DeviceModelViewCollection.Any((DeviceModelViewBase device) => device.SwitchLegControllerModelViewCollection.Contains(switchLegController))))
            {

                selectedChannelSwitchLegControllerModelView = switchLegController;

                // The filter flag is true only for a real output, not a divider row, that already
                // carries a load. A divider row or an empty output gives false.
                FireFilterChangedEvent(selectedChannelSwitchLegControllerModelView != null && !selectedChannelSwitchLegControllerModelView.IsDivider && selectedChannelSwitchLegControllerModelView.AssignedSwitchLeg != null, QuantumResiUIContext.DefineEquipment);

                // Divider rows are never made the selected row.
                if (selectedChannelSwitchLegControllerModelView != null && !selectedChannelSwitchLegControllerModelView.IsDivider)
                {
                    SetSelectedRow(selectedChannelSwitchLegControllerModelView);
                }

                // Refreshed after the selection changes so the remove, cut, paste and
                // where-programmed commands re-evaluate.
                RemoveLoadCommand.RaiseCanExecuteChanged();
                CutLoadCommand.RaiseCanExecuteChanged();
                PasteLoadCommand.RaiseCanExecuteChanged();
                RaiseCanExecuteChanged(OpenWhereProgrammedWindowCommand);
            }
        }

        /// <summary>
        /// Decides by parameter type. Any other type, including null, gives false.
        /// </summary>
        private bool CanRemoveLoad(object parameter)
        {
            bool result = false;
            if (parameter is EnclosureAssignment)
            {
                // For a panel slot the parameter itself is not inspected. The result is true if
                // any currently selected slot has a controller with a load, so a single loaded
                // slot enables removal for the whole selection.
                foreach (var enclosureAssignment in selectedAssignments)
                {
                    if (enclosureAssignment.Assignment != null && enclosureAssignment.Assignment.AssignedSwitchLeg != null)
                    {
                        result = true;
                        break;
                    }
                }
            }
            else if (parameter is SwitchLegControllerModelView)
            {
                // An output controller can be removed only while a load is assigned to it.
                var switchLegController = parameter as SwitchLegControllerModelView;
                result = switchLegController.AssignedSwitchLeg != null;
            }
            else if (parameter is ILoadLinkAssignment)
            {
                // A link assignment counts as removable when it holds a load view.
                var loadLinkAssignment = parameter as ILoadLinkAssignment;
                result = loadLinkAssignment.LoadModelView != null;
            }
            return result;
        }

        private bool CanRemoveMonitoredArea(object parameter)
        {
            bool result = false;
            // True only when the association currently points at an area. Null gives false.
            if (parameter != null && (parameter as IntegrationPortAreaAssociationModelView).AreaModelViewAssignedTo != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Removes the area from an integration-port association and reports the removed area
        /// through the unassignment event.
        /// </summary>
        private void RemoveMonitoredArea(object parameter)
        {
            try
            {
                var integrationPortAssignment = parameter as IntegrationPortAreaAssociationModelView;

                if (integrationPortAssignment != null)
                {
                    // Read before Delete so the event can still report the area that was attached.
                    var deletedArea = integrationPortAssignment.AreaModelViewAssignedTo;
                    integrationPortAssignment.Delete();
                    FireSuccessfulUnassignmentEvent(deletedArea);
                }

                // The clipboard is cleared only when it holds this very association, so a cut of
                // the removed association does not stay in the clipboard.
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is IntegrationPortAreaAssociationModelView && Singleton<Clipboard>.Instance.CurrentClipboardObject == parameter)
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }

                // Cut and paste depend on the association and the clipboard, so both are refreshed
                // after the change.
                CutMonitoredAreaCommand.RaiseCanExecuteChanged();
                PasteMonitoredAreaCommand.RaiseCanExecuteChanged();

                // This command may be unset, hence the null check.
                if (SelectedMonitoredAreaToBeRemovedCommand != null)
                    SelectedMonitoredAreaToBeRemovedCommand.RaiseCanExecuteChanged();

            }
            catch (PreValidationException ex)
            {
                // A validation failure from Delete is shown as an error dialog, and the clipboard
                // and command refresh above are then skipped.
                MessageDialogService.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// A panel slot (EnclosureAssignment) removes the loads of every selected slot. An output
        /// controller removes its own load, and a link assignment removes its load view. Any other
        /// type only reaches the clipboard check at the end.
        /// </summary>
        private void RemoveLoad(object parameter)
        {
            try
            {
                SwitchLegControllerModelView switchLegController = null;
                // Set if any removed load is in emergency mode, so one notification is sent after
                // all removals rather than one per slot.
                bool isEmergencySwitchLeg = false;
               
                if (parameter is EnclosureAssignment)
                {
                    EnclosureAssignment enclosureAssignment = null;
                    // Iterates a snapshot taken with ToList, so changes made to
                    // selectedAssignments while loads are unassigned do not affect the loop.
                    foreach (EnclosureAssignment assignment in selectedAssignments.ToList())
                    {
                        switchLegController = assignment.Assignment;
                        // Only the first sensor of the occupancy connection is reported as
                        // unassigned together with the load.
                        SensorModelView sensor = null;
                        if (assignment.OccupancySensorConnection != null && assignment.OccupancySensorConnection.SensorModelViewCollection.Count > 0)
                            sensor = assignment.OccupancySensorConnection.SensorModelViewCollection[0];

                        // Ends up holding the last slot of the selection, which is the slot
                        // reselected after the loop.
                        enclosureAssignment = assignment;

                        if (switchLegController != null && switchLegController.AssignedSwitchLeg != null )
                        {
                            if (switchLegController.AssignedSwitchLeg.EmergencyModeType)
                                isEmergencySwitchLeg = true;
                            // Kept in a local so the preset cleanup and both events use the same
                            // load that was unassigned.
                            var switchLegModelViewForUnAssignment = switchLegController.AssignedSwitchLeg;
                            ApplicationViewModel.UnAssignObject(switchLegModelViewForUnAssignment);
                            // Clears infrared presets that depended on this load's zone for every
                            // slot at the same device position.
                            RemoveIRPresetOnSwitchLegUnAssignment(assignment, switchLegModelViewForUnAssignment);
                            FireSuccessfulUnassignmentEvent(switchLegModelViewForUnAssignment);
                            if (sensor != null)
                                FireSuccessfulUnassignmentEvent(sensor);
                        }
                        // Runs for every slot, empty ones included.
                        RaiseCanExecuteForEnclosureAssignment();
                    }

                    // Reselection happens only when the enclosure's first device is not one of the
                    // excluded device classes tested here. The last slot must also still belong to
                    // the selected enclosure, and the available-components popup must be closed.
                    if ((SelectedEnclosureModelView != null) && (SelectedEnclosureModelView.DeviceModelViewCollection.Count > 0) && !SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType.IsHomeWorksDali() && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType != DeviceClass.QuantumHighDensityTenV && 
                        SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType != DeviceClass.QuantumHighDensityDali && SelectedEnclosureModelView.DeviceModelViewCollection[0].DeviceClassType != DeviceClass.QuantumHighDensityDim && SelectedEnclosureModelView.EnclosureAssignmentCollection.Contains(enclosureAssignment) && !isAvailableComponentsPopupOpen)
                    {
                        if (enclosureAssignment!=null)
                         HandleSelectionForEnclosureAssignment(enclosureAssignment);
                    }
                }
                else
                {
                    // Both casts are tried, and an output controller takes precedence over a link
                    // assignment.
                    switchLegController = parameter as SwitchLegControllerModelView;

                    ILoadLinkAssignment loadLinkAssignment = parameter as ILoadLinkAssignment;
                    if (switchLegController != null)
                    {
                        // A controller with no device or no load is still selected and the filter
                        // is refreshed below, but nothing is unassigned.
                        if (switchLegController.DeviceModelView != null && switchLegController.AssignedSwitchLeg != null)
                        {

                            if (switchLegController.AssignedSwitchLeg.EmergencyModeType)
                                isEmergencySwitchLeg = true;

                            var switchLegModelViewForUnAssignment = switchLegController.AssignedSwitchLeg;
                            ApplicationViewModel.UnAssignObject(switchLegModelViewForUnAssignment);
                            FireSuccessfulUnassignmentEvent(switchLegModelViewForUnAssignment);
                        }
                        SetSelectedRow(switchLegController);
                        // Read after the unassignment, so the flag reports whether a load is still
                        // on the controller.
                        FireFilterChangedEvent(switchLegController.AssignedSwitchLeg != null, QuantumResiUIContext.DefineEquipment);
                        
                    }
                    else if (loadLinkAssignment != null)
                    {
                        // Link assignments are unassigned through their load view. This path does
                        // no emergency check and no preset cleanup.
                        ApplicationViewModel.UnAssignObject(loadLinkAssignment.LoadModelView);

                        FireSuccessfulUnassignmentEvent(loadLinkAssignment.LoadModelView);
                    }
                }
                // Published once, after all removals, whenever any removed load was in emergency
                // mode.
                if (isEmergencySwitchLeg)
                {
                    UICommunicationEventArgs uiCommunicationArgs = new UICommunicationEventArgs(
                   (UICommunicationType)QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);

                    EventMessenger.PublishUICommunicationEvent(uiCommunicationArgs);
                }

            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }

            // The clipboard checks sit outside the try, so they also run after a validation error.
            // A cut slot is cleared only if it is among the selected slots. A cut load view is
            // always cleared, whichever load was removed.
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is EnclosureAssignment)
            {
                if (selectedAssignments.Contains(Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureAssignment))
                {
                    Singleton<Clipboard>.Instance.ClearClipboard();
                }
            }
            else if (Singleton<Clipboard>.Instance.CurrentClipboardObject is SwitchLegModelView)
            {
                Singleton<Clipboard>.Instance.ClearClipboard();
            }
        }
        #region Private Method
        /// <summary>
        /// Clears infrared preset assignments that depended on the removed load's zone, for every
        /// slot that shares the removed slot's device position. It reads
        /// SelectedEnclosureModelView, so an enclosure must be selected.
        /// </summary>
        private void RemoveIRPresetOnSwitchLegUnAssignment(EnclosureAssignment assignment, SwitchLegModelView switchLeg)
        {
            if (assignment != null && switchLeg != null && switchLeg.AssociatedZone != null)
            {
                // Collects the infrared connection of each slot at that position. Slots without
                // one give null entries, which are skipped below.
                var irConnections = SelectedEnclosureModelView.EnclosureAssignmentCollection.Where( (x) => { return x.DevicePosition == assignment.DevicePosition; }).Select((p) => p.InfraredSensorConnection);
                if (irConnections != null)
                {
                    foreach (InfraredSensorConnectionModelView irConnection in irConnections)
                    {
                        if (irConnection != null)
                        {
                            foreach (SensorModelView irSensor in irConnection.SensorModelViewCollection)
                            {
                                // The lighting-control type comes from the sensor's parent device
                                // and decides which preset is cleared.
                                var irCtrlType = InfraredSensorConnectionModelView.GetLightingControlTypeIfSensorConnectionOnBallast(irSensor.ParentModelView as ControlStationDeviceModelView);

                                if (irCtrlType == InfraredSensorConnectionLightingControlType.Ballast && irConnection.BallastLink != null)
                                {
                                    // For ballast-controlled sensors, the area-level preset is
                                    // kept while the ballast link still drives any zone of that
                                    // area. If another zone of the same area stays on the link,
                                    // nothing is removed.
                                    var zonewithIR = irConnection.BallastLink.AssignedZoneNodes.Any((zone) => switchLeg.AssociatedZone.AreaModelView.ZoneModelViewCollection.Contains(zone));
                                    if (!zonewithIR)
                                    {
                                        irConnection.RemoveIRPresetAssignment(switchLeg.AssociatedZone.AreaModelView);
                                    }
                                }
                                else if (irCtrlType == InfraredSensorConnectionLightingControlType.Loadcontroller)
                                {
                                    // For load-controller sensors, the preset is removed for the
                                    // zone itself.
                                    irConnection.RemoveIRPresetAssignment(switchLeg.AssociatedZone);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Default overload, which passes true so the extra-module prompt is shown.
        /// </summary>
        private void AssignSwitchLegToSwitchLegController(object enclosureAssignment, SwitchLegModelView switchLeg)
        {
            AssignSwitchLegToSwitchLegController(enclosureAssignment, switchLeg, true);

        }

        /// <summary>
        /// Assign switch leg to switch leg controller
        /// </summary>
        /// <param name="assignment">EnclosureAssignment or ChannelSwitchLegControllerModelView</param>
        private void AssignSwitchLegToSwitchLegController(object assignment, SwitchLegModelView switchLeg, bool shouldShowMessageForExtraTVM)
        {
            // Checks run in order, and any failure returns with no change. First the load voltage
            // is checked against the power panel, skipped when all voltages are set for demo mode.
            // Then come panel-specific validation, the optional extra-module prompt, and
            // confirmation to replace an existing load.
            SwitchLegControllerModelView switchLegController;
            // Captured before assignment, so dropping a load onto the controller it already uses
            // changes nothing.
            var originalSwitchLegController = switchLeg.SwitchLegControllerAssignedTo;
            var enclosureAssignment = assignment as EnclosureAssignment;
            if (enclosureAssignment != null)
            {
                switchLegController = enclosureAssignment.Assignment;
            }
            else
            {
                switchLegController = assignment as ChannelSwitchLegControllerModelView;
            }
            // The load voltage, cast to int, must appear in the panel's supported list. A load
            // whose voltage is missing from that list is refused with an error.
            if (!Project.IsAllVoltagesSetForDemoMode() && SelectedEnclosureModelView != null && SelectedEnclosureModelView.EnclosureType == EnclosureType.QT_SLCI_PPM && !SelectedEnclosureModelView.PowerPanelModelSolution.VoltagesSupportedByPowerPanel.Contains((int)switchLeg.Voltage))
            {
                MessageDialogService.ShowError("Voltage of Load is not compatible");
                return;
            }
            if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.IsXPPanel && !DevicePropertiesChangeHandler.CheckValidationForXPPanel(switchLegController, switchLeg))
            {
                return;
            }
            // Cancel in the module prompt aborts, and any other result continues.
            if (shouldShowMessageForExtraTVM && DevicePropertiesChangeHandler.ShowMessageForExtraTenVoltModule(switchLegController, switchLeg.ZoneParameters) == CustomDialogResults.Cancel)
            {
                return;
            }

            // Replacing a controller's existing load needs a Yes. No leaves both loads where they
            // were.
            if (switchLegController.AssignedSwitchLeg!=null)
            { 
                if (this.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.gl_qrg_il_warnLoadAssignmentDeletion_mv, I18NManager.CurrentUICulture), CustomDialogIcons.Question, null, true) == CustomDialogResults.No)
                    return;
            }

            if (originalSwitchLegController != switchLegController)
            {
                // Phase control is set from the target device's model before the load is attached.
                QuantumResiUtilities.SetPhaseControl(switchLegController.DeviceModelView.ModelInfo, switchLeg);
                switchLegController.AssignSwitchLeg(switchLeg);
                RefreshSuccessfulAssignment(switchLeg);
                var zone = switchLeg.AssociatedZone;
                // After a successful move, the zone's local zone controls are unassigned and
                // remote ones are kept. The condition rechecks that the load actually landed on
                // this controller.
                if (zone != null && switchLeg.SwitchLegControllerAssignedTo == switchLegController && zone.AssociatedZoneControlUIModelViewCollection.Count > 0)
                {
                    var zControls = zone.AssociatedZoneControlUIModelViewCollection.Where((a) => !a.IsRemoteZone);
                    foreach (var zControl in zControls)
                    {
                        zControl.UnassignZone(false);
                    }
                }
            }
        }
        /// <summary>
        /// Puts a load on a control-link slot. If the business rule fails, its exception is thrown,
        /// so callers must handle it. The method returns early when the load is already on this
        /// slot's controller or the user declines replacement.
        /// </summary>
        void AssignSwitchLegToLink(EnclosureAssignment enclosureAssignment, SwitchLegModelView switchLeg)
        {
            BusinessRuleValidationResult result = switchLeg.CanAssignToLink(enclosureAssignment.LinkModelView, null);
            if (result.IsValid)
            {
                SwitchLegControllerModelView oldSwitchLegControllerModelView = switchLeg.SwitchLegControllerAssignedTo;
                SwitchLegControllerModelView control = enclosureAssignment.Assignment;
                // Set only for the device kind tested below, so the replaced load's link address
                // can be handed to the new load.
                uint? addressOnLink = null;
                if (control != null)
                {
                    if (control == oldSwitchLegControllerModelView)
                    {
                        return;
                    }

                    SwitchLegModelView oldSwitchLegModelView = enclosureAssignment.Assignment.AssignedSwitchLeg;
                    if (oldSwitchLegModelView != null)
                    {
                        if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.gl_qrg_il_warnLoadAssignmentDeletion_mv, null), CustomDialogIcons.Question, null, true) == CustomDialogResults.No)
                            return;

                        if (SelectedEnclosureModelView != null && SelectedEnclosureModelView.IsEcoDaliDevice)
                        {
                            addressOnLink = oldSwitchLegModelView.SwitchLegControllerAssignedTo.DeviceModelView.LinkNodeResponsibleForLinkAssignment.AddressOnLink;
                        }

                        // The replaced load leaves the link only after the user confirms.
                        oldSwitchLegModelView.UnassignFromLink();
                    }
                }

                // Position of the load's old slot, filled only when the load moves within the same
                // device and link.
                int? addressIndex = null;

                if (oldSwitchLegControllerModelView != null)
                {
                    // For these enclosure kinds, link-capacity checks decide whether the load may
                    // leave its old link. For other kinds it simply leaves.
                    if (SelectedEnclosureModelView != null && (SelectedEnclosureModelView.IsEcoDaliDevice || SelectedEnclosureModelView.EnclosureType == EnclosureType.DaliEcoSuite))
                    {
                        var controlStation = GetAssociatedDeviceToSwitchLegController(oldSwitchLegControllerModelView) as EnclosureDeviceModelView;
                        if (controlStation != null && controlStation == SelectedEnclosureDeviceModelView && oldSwitchLegControllerModelView.DeviceModelView.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo == enclosureAssignment.LinkModelView)
                        {
                            var assignment = SelectedEnclosureModelView.GetEnclosureAssignmentsOnLoop(enclosureAssignment.LinkModelView).FirstOrDefault(p => p.Assignment == oldSwitchLegControllerModelView);
                            // The old controller's position in its group becomes the address index
                            // passed on below.
                            addressIndex = (int)assignment.AssignmentIndexInGroup;
                        }

                        // Both limits must pass before the load leaves its old link, so a refused
                        // move keeps the load where it was.
                        if (IsMaximumNumberOfSwitchlegOnLinkAssigned(enclosureAssignment) == false)
                        {
                            if (IsMaximumNumberOfZonesOnLinkAssigned(enclosureAssignment, switchLeg) == false)
                            {
                                switchLeg.UnassignFromLink();
                            }
                            else
                            {
                                MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.gl_qrg_live_MaxZonesLinkAssigned));
                                return;
                            }
                        }
                        else
                        {
                            MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.gl_qrg_live_MaxSwitchLegsLinkAssigned));
                            return;
                        }
                    }
                    else
                    {
                        switchLeg.UnassignFromLink();
                    }
                }


                // Device kinds tested here go through the address-preserving ESN path. All others
                // are assigned directly at the slot's index.
                if (SelectedEnclosureModelView != null && (SelectedEnclosureModelView.IsEcoDaliDevice || ((EnclosureDeviceModelView)SelectedEnclosureModelView.SelectedComponent).DeviceClassType.IsDeviceClassForESN() || (SelectedEnclosureModelView.IsCompositeAccessorSelected && SelectedEnclosureDeviceModelView.DeviceClassType.IsDeviceClassForESN())))
                {
                    AssignSwitchLegToLinkForESN(enclosureAssignment, switchLeg, addressOnLink, addressIndex);
                }
                else
                {
                     switchLeg.AssignToLink(enclosureAssignment.LinkModelView, enclosureAssignment.AssignmentIndexInGroup);
                    RefreshSuccessfulAssignment(switchLeg);
                }
            }
            else
            {
                // Rethrows the rule's validation exception. Nothing has been changed at this
                // point.
                throw result.ValidationException;
            }
        }
        private static bool IsMaximumNumberOfSwitchlegOnLinkAssigned(EnclosureAssignment enclosureAssignment)
        {
            // True only when the link holds more nodes than its device maximum. With a maximum of
            // 64, 64 nodes gives false and 65 gives true.
            if (enclosureAssignment.LinkModelView.LinkNodeModelViewCollection.Count > enclosureAssignment.LinkModelView.MaximumNumberOfDevices)
            {
                return true;
            }
            return false;
        }
        private bool IsMaximumNumberOfZonesOnLinkAssigned(EnclosureAssignment enclosureAssignment, SwitchLegModelView switchLeg)
        {
            // True only for the tested device class, when the link's zone count equals its load
            // maximum and the load's zone is not yet on the link. A load whose zone is already
            // present never counts as over the limit.
            if (SelectedEnclosureDeviceModelView.DeviceClassType.IsHomeWorksDali() && enclosureAssignment.LinkModelView.AssignedZoneNodes.Count == enclosureAssignment.LinkModelView.MaximumNumberOfSwitchlegs && !enclosureAssignment.LinkModelView.AssignedZoneNodes.Contains(switchLeg.AssociatedZone))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
