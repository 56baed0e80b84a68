/*
 * Handles the equipment-location list commands for the area in SelectedArea. It moves an enclosure
 * taken from the clipboard, switches enclosures between edit and evaluate mode, opens the
 * properties, advanced-settings and colour-table dialogs, and deletes enclosures. Selection
 * messages from other views set SelectedArea or the selected family-category placeholder, and
 * every list operation then reads SelectedArea's enclosure collection. Deletion asks for
 * confirmation in a way that depends on the enclosure kind, can also delete the zones of the
 * enclosure's first device, and recovers from two business-rule exceptions by offering a
 * corrective step and then deleting again. After each successful delete,
 * SelectEnclosureAfterDeletion picks a visible neighbour by position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Move the equipment location view.
        /// </summary>
        /// <param name="enclosureModelView">The enclosure model view.</param>
        private void MoveEquipmentLocation(EnclosureModelView enclosureModelView)
        {
            // Target position handed to MoveDeviceGroup, which is either the drop target's index
            // or the end of the list.
            int index;
            // Stays -1 when the drop is at the end of the list, and IndexOf also gives -1 when the
            // clipboard enclosure is not in SelectedArea, for example when it comes from another
            // area.
            int modelViewToMoveIndex = -1;
            // The enclosure being moved always comes from the clipboard; the parameter is only the
            // drop target, and null means the end of the list.
            var enclosureObjectToMove = Singleton<Clipboard>.Instance.CurrentClipboardObject as EnclosureModelView;
            if (enclosureModelView != null)
            {
                // The target's current position in SelectedArea before anything is moved.
                index = SelectedArea.EnclosureModelViewCollection.IndexOf(enclosureModelView);
                modelViewToMoveIndex = SelectedArea.EnclosureModelViewCollection.IndexOf(enclosureObjectToMove);
                // Only when the moved enclosure sits above the target in the same list is the
                // index lowered by one. For example, moving from 1 onto 4 passes 3 to
                // MoveDeviceGroup, while moving from 4 onto 1, or from another area (source -1),
                // keeps the target index.
                if (index > modelViewToMoveIndex && index > 0 && modelViewToMoveIndex >= 0)
                {
                    index--;
                }
            }
            else
            {
                // If moving equipment to the end of the list then add it after the last item,
                // which we can safely get by counting the number of items in the collection.
                index = SelectedArea.EnclosureModelViewCollection.Count;
            }

            // A zone move is considered only when the enclosure has devices and its parent is not
            // SelectedArea, and the first device decides which zone goes with it.
            if (enclosureObjectToMove.DeviceModelViewCollection.Count > 0 && enclosureObjectToMove.ParentModelView != SelectedArea)
            {
                // If the selected object was in a different Zone then make sure they know that they're changing zones
                if (enclosureObjectToMove.DeviceModelViewCollection[0].DeviceClassType == DeviceClass.SwitchLegController)
                {
                    // For a switch-leg controller, the zone comes from the first enclosure
                    // assignment, so the enclosure needs at least one assignment here.
                    SelectedArea.MoveZone(enclosureObjectToMove.EnclosureAssignmentCollection[0].Assignment.AssociatedZone);
                }
                else if (enclosureObjectToMove.IsResidentialHVAC)
                {
                    // For residential HVAC, the zone comes from the first switch-leg controller of
                    // the first device instead.
                    SelectedArea.MoveZone(enclosureObjectToMove.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssociatedZone);
                }
            }

            // Places the enclosure at the computed index in SelectedArea, whether it came from
            // this area or from another.
            SelectedArea.MoveDeviceGroup(index,
                enclosureObjectToMove);

            // Only a reorder within the same area that changes position resets the accessor to the
            // first one, and only if the enclosure has any accessors.
            if (modelViewToMoveIndex != -1 && modelViewToMoveIndex != index)
            {
                if (enclosureObjectToMove.Accessors.Count > 0)
                {
                    enclosureObjectToMove.SelectedAccessor = enclosureObjectToMove.Accessors[0];
                }
            }

            // An existing selection is kept, and the moved enclosure is selected only when nothing
            // was selected before.
            if (SelectedEnclosureModelView == null)
            {
                SelectedEnclosureModelView = enclosureObjectToMove;
            }
        }

        /// <summary>
        /// On Object Selected message.
        /// </summary>
        /// <param name="args">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventArgs"/> instance containing the event data.</param>
        private void OnObjectSelected(UIEventArgs args)
        {
            // Routes selection messages by UI context and data type. Each earlier match returns at
            // once, so placeholder and model-info selections never reach the area check.
            if (args.UIContext == QuantumResiUIContext.DefineEquipment &&
                args.Data is FamilyCategoryPlaceholderModelView)
            {
                this.OnFamilyCategoryPlaceholderSelected(args);
                return;
            }

            if (args.UIContext == QuantumResiUIContext.AvailableComponentsPopUp && args.Data is ModelInfo)
            {
                // Model-info selections from the available-components popup go to
                // OnModelInfoSelected and stop here.
                this.OnModelInfoSelected(args); 
                return;
            }

            // Handle the MessengerEvent from UIContext.Design and 
            // the Model Object is an AreaModelView Navigational Item..
            // This is the navigational item (file) selected
            if (args.UIContext == UIContext.Design
                && args.Data is AreaModelView)
            {
                // A design-context area selection replaces SelectedArea, which all move, delete
                // and reselect logic then reads.
                OnAreaSelected(args);
            }
        }

        /// <summary>
        /// The cast is not checked here; it relies on OnObjectSelected having tested that Data is
        /// an AreaModelView.
        /// </summary>
        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            // update the AreaModelViewService with the current AreaModelView
            SelectedArea = (AreaModelView)uiEventArgs.Data;
        }

        /// <summary>
        /// A FamilyCategoryPlaceholder was selected.
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void OnFamilyCategoryPlaceholderSelected(UIEventArgs uiEventArgs)
        {
            // The cast relies on the type test already done in OnObjectSelected.
            this.SelectedFamilyCategoryPlaceholder = (FamilyCategoryPlaceholderModelView)uiEventArgs.Data;
        }

        /// <summary>
        /// A FamilyCategoryPlaceholder was deSelected.
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void OnFamilyCategoryPlaceholderDeSelected(UIEventArgs uiEventArgs)
        {
            // Clears the placeholder whatever the event carries.
            this.SelectedFamilyCategoryPlaceholder = null;
        }

        /// <summary>
        /// Invoke the device type for editing.  This occurs typically
        /// when an item is dragged from the library folder to the design
        /// area.  This puts the Device Type into edit mode for some 
        /// identification tasks (first).
        /// </summary>
        /// <param name="enclosureModelView">The enclosure model view.</param>
        private void EditEquipmentLocation(EnclosureModelView enclosureModelView)
        {
            // A null enclosure is ignored, which leaves both the selection and every mode
            // unchanged.
            if (enclosureModelView != null)
            {
                this.SelectedEnclosureModelView = enclosureModelView;
                // The enclosure is selected before it enters edit mode, so the item being edited
                // is also the selected one.
                enclosureModelView.Mode = ModelViewModes.Edit; 
            }            
        }

        /// <summary>
        /// Open View Properties for a device.         
        /// </summary>
        /// <param name="enclosureModelView">The enclosureModelView to View Properties for.</param>
        private void ShowEnclosurePopup(EnclosureModelView enclosureModelView, string popupKey, UIContext uiContext, string title)
        {
            // Common path for the properties, advanced-settings and colour-table commands, and a
            // null enclosure opens nothing.
            if (enclosureModelView != null)
            {
                // Gets the handle that ShowViewAsModalDialog opens below, and popupKey decides
                // which view it is.
                var popupKeyToUse = PrepareDialog(popupKey);

                SelectedEnclosureModelView = enclosureModelView;
                // Set the current device directly so that it's synched up with what's displayed.
                var eventArgs = new UIEventArgs(uiContext, SelectedEnclosureModelView);
                // The event carries the dialog's own context, such as EquipmentLocationProperties,
                // and OnObjectSelected in this class acts on none of these contexts.
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);

                // Opened only after the selection and the event, so the enclosure is already
                // published when the modal dialog appears.
                ShowViewAsModalDialog(popupKeyToUse, title);
            }
        }

        /// <summary>
        /// Open View Properties for a device.
        /// </summary>
        /// <param name="enclosureModelView">The enclosureModelView to View Properties for.</param>
        private void ViewEquipmentLocationProperty(EnclosureModelView enclosureModelView)
        {
            // The view key, the UI context and the localized title must belong to the same dialog.
            ShowEnclosurePopup(enclosureModelView, "EquipmentLocationPropertiesView", QuantumResiUIContext.EquipmentLocationProperties, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EquipmentLocationProperties));
        }

        #region
        /// <summary>
        /// Open View Advanced Settings for Equipment Location.
        /// </summary>
        /// <param name="enclosureModelView">The enclosureModelView to View Properties for.</param>
        private void OpenAdvancedSettingsView(EnclosureModelView enclosureModelView)
        {
            // Same flow as the properties dialog, with the advanced-settings view, context and
            // title.
            ShowEnclosurePopup(enclosureModelView, "EquipmentAdvancedSettingsView", QuantumResiUIContext.EquipmentAdvancedSettings, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EquipmentAdvancedSettings));
        }
        #endregion

#region eDIN
        /// <summary>
        /// To edit the color table for a DMX Device.
        /// </summary>
        /// <param name="enclosureModelView"></param>
        private void ViewEquipmentLocationEditColorTable(EnclosureModelView enclosureModelView)
        {
            // Opens the colour-table view for the enclosure through the same
            // selection-event-then-modal flow.
            ShowEnclosurePopup(enclosureModelView, "DMXColorTableView", QuantumResiUIContext.DMXColorTable, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EnclosureDMXColorTable));
        }
#endregion eDIN

        /// <summary>
        /// Update the device.
        /// </summary>
        /// <param name="enclosureModelView">The enclosure model view.</param>
        private void UpdateEquipmentLocation(EnclosureModelView enclosureModelView)
        {
            if (enclosureModelView != null)
            {
                // Evaluate mode ends the edit mode set by EditEquipmentLocation, and a null
                // enclosure is ignored.
                enclosureModelView.Mode = ModelViewModes.Evaluate; ;
            }
        }

        /// <summary>
        /// Determines whether a device can be deleted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private bool CanDeleteEquipmentLocation(EnclosureModelView sender)
        {
            // Any explicit sender enables the command, even one already marked deleted; without
            // one, a selected enclosure that is not deleted is needed.
            if (sender != null || (SelectedEnclosureModelView != null && !SelectedEnclosureModelView.IsDeleted))
            {
                return true;
            }

            return false;
        }

        private void DeleteEquipmentLocation(EnclosureModelView enclosureModelView)
        {
            // The assignment popup is closed first, even when nothing is deleted afterwards.
            ClosePopupView(ViewNames.AssignmentView);
            if (enclosureModelView == null)
            {
                // A command without a parameter falls back to the current selection.
                enclosureModelView = SelectedEnclosureModelView;
            }

            if (enclosureModelView != null)
            {
                // Keep track of the previous selection so that after the item has been deleted
                // we can try to select the next item, or the previous item if doing a multiple delete
                var indexToSelectAfterMultipleDelete = SelectedArea.EnclosureModelViewCollection.ToList().FindIndex(p => p == enclosureModelView);
                // The count before deletion lets SelectEnclosureAfterDeletion tell one removed
                // item from several by comparing it with the count afterwards.
                int count = SelectedArea.EnclosureModelViewCollection.Count;

                // An enclosure that is not in SelectedArea's list is left alone, with no dialog
                // and no deletion.
                if (indexToSelectAfterMultipleDelete >= 0)
                {
                    try
                    {

                        // Cancel is the default, so the ECO-device and active-processor branches
                        // below never delete here; only Button2 or Button1 goes on to delete.
                        var showMessageBoxResult = TriStateDialogResult.Button3;
                        // Zigbee 110V enclosures and fake BACnet HVAC controllers get a three-way
                        // choice instead of a plain confirmation.
                        if (enclosureModelView.EnclosureType == EnclosureType.Zigbee110V || enclosureModelView.EnclosureDeviceInfo?.EnclosureDeviceType.IsFakeBacnetHvacController() == true)
                        {
                            string message = ViewModelBase.languageManager.GetString(I18NStringKey.ClimatePlusDeletionMessage);

                            // The result drives the later steps: Button2 (delete zones) also deletes
                            // the first device's zones, Button1 (delete only) deletes only the
                            // enclosure, and Button3 (cancel) stops.
                            showMessageBoxResult = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                                message, 
                                ViewModelBase.languageManager.GetString(I18NStringKey.DeleteZones),
                                ViewModelBase.languageManager.GetString(I18NStringKey.DeleteOnly),
                                ViewModelBase.languageManager.GetString(I18NStringKey.DeleteSeveralNodesMixedDialogDeleteZonesText),
                                ViewModelBase.languageManager.GetString(I18NStringKey.HSP_Cancel),
                                CustomDialogIcons.Exclamation,
                                450);
                        }
                        else if ((GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ||
                                GulliverConfiguration.Instance.ProductType == ProductType.RadioRaL) &&
                                enclosureModelView.EnclosureDeviceInfo != null && enclosureModelView.EnclosureDeviceInfo.EnclosureDeviceType.IsEsnEcoDevice())
                        {
                            // For ECO devices under the listed product types, deletion is handed
                            // to a separate confirmation popup, and this method deletes nothing on
                            // this path.
                            DialogHandle popupKeyToUseDeleteModuleConfirmation = DialogService.PrepareDialog("DeleteModuleConfirmationPopupView");
                            // The enclosure and its first device are published to the popup before
                            // it is shown, so DeviceModelViewCollection must not be empty here.
                            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.EquipmentLocations, QuantumResiUICommunicationType.OpenDeleteModuleConfirmationPopup, enclosureModelView, enclosureModelView.DeviceModelViewCollection[0]);
                            EventMessenger.PublishUICommunicationEvent(eventArgs);
                            ShowViewAsModalDialog(popupKeyToUseDeleteModuleConfirmation, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EquipmentAdvancedSettings));
                        }
                        else if (enclosureModelView.ProcessorModelViewCollection.Any(processor => processor.ShouldDeactivateBeforeDeletion()))
                        {
                            // HWdev-13684 Prevent deletion of active devices
                            string message = VisualIdManager.GetManager().GetString(I18NStringKey.ClearConnectDeviceRemovedMessage);
                            // Modular panels name each processor that must be deactivated, while
                            // other enclosures get the general message.
                            if (enclosureModelView.IsModularPanel)
                            {
                                StringBuilder devices = new StringBuilder();
                                foreach (var proc in enclosureModelView.ProcessorModelViewCollection.Where(proc => proc.ShouldDeactivateBeforeDeletion()))
                                {
                                    // One processor name per line is inserted into the message.
                                    devices.AppendLine(proc.ProcessorName);
                                }

                                message = VisualIdManager.GetManager().GetString(I18NStringKey.ClearConnectModularDeviceRemovedMessage, enclosureModelView.Name, devices);
                            }

                            // Only shows the error, and the result stays Cancel, so nothing is
                            // deleted.
                            MessageDialogService.ShowError(message);
                        }
                        else if (MessageDialogService.ShowDeleteCancel(string.Format(VisualIdManager.GetManager().GetString(I18NStringKey.EnclosureWarningDelete), enclosureModelView.Name), CustomDialogProminentButton.Cancel) == CustomDialogResults.Delete)
                        {
                            // A plain confirmation gives Button1, but wall-station keypads give
                            // Button2, so deleting a keypad also deletes its first device's zones.
                            showMessageBoxResult = TriStateDialogResult.Button1;
                            if (enclosureModelView.EnclosureType == EnclosureType.WallStationKeypad)
                                showMessageBoxResult = TriStateDialogResult.Button2;
                        }

                        // Reached with Button2 or Button1 from any of the confirmation paths above.
                        if (showMessageBoxResult != TriStateDialogResult.Button3)
                        {
                            bool shouldContinue = true;
                            // Hub types with activated devices need a second confirmation, and
                            // Cancel there ends the delete without removing anything.
                            if(enclosureModelView.ModelInfo.EnclosureInfo.EnclosureType.IsClearConnectTypeXHub() && enclosureModelView.NumberOfActivatedDevices > 0)
                            {
                                if(MessageDialogService.ShowContinueCancel(VisualIdManager.GetManager().GetString(I18NStringKey.ClearConnectModularDeviceRemoveSubpanelMessage), ViewModelBase.languageManager.GetString(I18NStringKey.ClearConnectDeviceTypeNotSupportedTitle)) == CustomDialogResults.Cancel)
                                    shouldContinue = false;
                            }

                            if(shouldContinue)
                            {
                                // Store on the stack the Floorplan Zone, 
                                List <ZoneModelView> deletedZoneList = null;

                                // The zones are collected from the first device's switch-leg
                                // controllers before the enclosure is deleted, and only for Button2.
                                if (showMessageBoxResult == TriStateDialogResult.Button2)
                                {
                                    deletedZoneList = enclosureModelView.DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection.Select(x => x.AssociatedZone).ToList();
                                }

                                foreach (EnclosureDeviceModelView device in enclosureModelView.DeviceModelViewCollection)
                                {
                                    // Each device goes through ClearClipBoardForDeletedDevice
                                    // before the enclosure itself is deleted.
                                    this.ClearClipBoardForDeletedDevice(device);
                                }

                                // If this throws PreValidationException, the zone deletion, the
                                // emergency-load message and the reselect below are skipped and
                                // the catch handles it.
                                enclosureModelView.Delete();

                                if (deletedZoneList != null)
                                {
                                    foreach (var zoneModelView in deletedZoneList)
                                    {
                                        // Null zone entries are skipped.
                                        zoneModelView?.DeleteZoneAndAssociatedZonables();
                                    }
                                }

                                //HMP-5703 , When deleting modules or ECO-S devices that control loads, send a message to 
                                // set the emergency load bitfield on the remaining devices.
                                if (enclosureModelView.EnclosureType.IsQuantumOrPhoenixProc() ||
                                    enclosureModelView.EnclosureType == EnclosureType.Abf18HUwp ||
                                    enclosureModelView.EnclosureType == EnclosureType.BelridorEliSensor ||
                                    enclosureModelView.EnclosureType == EnclosureType.Herkulex8Ch) 
                                {
                                    // After deleting processors or the listed load-controlling
                                    // types, a message with no target object is sent about the
                                    // emergency load on the remaining devices.
                                    UICommunicationEventArgs eventArgsForESNLoad = new UICommunicationEventArgs(QuantumResiUICommunicationType.EmergencyLoadAssignedOnDevice);
                                    EventMessenger.PublishUICommunicationEvent(eventArgsForESNLoad);
                                }
                                // Passes the index and count taken before deletion, not the
                                // current ones.
                                SelectEnclosureAfterDeletion(indexToSelectAfterMultipleDelete, count);
                            }
                        }

                        // MD_137_GUL-4214, MD_138_GUL-4215
                        this.RaiseProcessorLinkUpdateEvent();
                    }
                    catch (PreValidationException exception)
                    {
                        // Unplanned power on an activated processor: the user can choose to
                        // unplug, and any other answer leaves the enclosure in place.
                        if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ClearConnectProcessorActivationUnplannedPower)
                        {
                            if (MessageDialogService.ShowYesNo(exception.Message, CustomDialogIcons.Exclamation, null, true) == CustomDialogResults.Yes)
                            {
                                // For each first processor in this enclosure, the remaining
                                // processors of its system, those outside this enclosure, get a
                                // new first processor whose Ethernet devices beyond five (the
                                // per-processor maximum the area tree's delete also uses) are
                                // unassigned.
                                foreach (var procesorItem in enclosureModelView.ProcessorModelViewCollection.Where(processor => processor.IsFirstProcessor))
                                {
                                    var deviceList = procesorItem.AssignedProcessorSystemModelView.ProcessorModelViewCollection.ToList();
                                    deviceList = deviceList.Except(enclosureModelView.ProcessorModelViewCollection).ToList();

                                    // With no other processors left in the system, there is
                                    // nothing to unassign.
                                    if (deviceList.Count > 0)
                                    {
                                        ProcessorSystemModelView.GetFirstProcessor(deviceList).UnassignExtraEthernetDevices(5);
                                    }
                                }

                                // This retry only deletes; the clipboard clearing, zone removal
                                // and emergency-load message of the main path are not repeated.
                                enclosureModelView.Delete();                                
                                SelectEnclosureAfterDeletion(indexToSelectAfterMultipleDelete, count);
                            }
                        }
                        else if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.RentableSpacesAssociatedWithPresenceDetectionRuleET3Reset)
                        {
                            // Routers supply their own rentable spaces, while other enclosures
                            // take them from the door assigned to their third-party device.
                            var rentableSpaces = new List<RentableSpace>();
                            if (enclosureModelView.EnclosureType == EnclosureType.Router)
                            {
                                rentableSpaces.AddRange(enclosureModelView.GetRentableSpacesToDisableGPD());
                            }
                            else
                            {
                                rentableSpaces.AddRange(enclosureModelView.ThirdPartyDevice.GetAssignedDoor().GetRentableSpacesToDisableGPD());
                            }

                            // The names go on a new line after the rule message, for example
                            // "\nSuite A, Suite B".
                            string rentableSpacesNames = $"\n{string.Join(", ", rentableSpaces.Select(rs => rs.Name))}";

                            // For a GPD (& Ignite), a dialog is used, as opposed to a web page. Additional information is needed to
                            // from the backend layer. As it currently stands, there is no way to pass dynamic data through a web page.
                            if (MessageDialogService.ShowContinueCancel($"{exception.Message}{rentableSpacesNames}") == CustomDialogResults.Continue)
                            {
                                // Presence detection is turned off for those spaces before the
                                // delete is tried again.
                                RentableSpace.DisablePresenceDetectionForAssociatedRentableSpaces(rentableSpaces);

                                enclosureModelView.Delete();
                                SelectEnclosureAfterDeletion(indexToSelectAfterMultipleDelete, count);
                            }
                        }
                        else
                        {
                            // Any other rule error is only reported, and the enclosure stays in
                            // place.
                            MessageDialogService.ShowError(exception.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the enclosure to select from the position of the deleted item and the list size
        /// before deletion; only items that IsEnclosureVisibleOnEquipmentLocations accepts are
        /// chosen.
        /// </summary>
        private void SelectEnclosureAfterDeletion(int index, int collectionCountBeforeDeletion)
        {
            // An empty list clears the selection.
            if (SelectedArea.EnclosureModelViewCollection.Count == 0)
            {
                SelectedEnclosureModelView = null;
            }
            else
            {

                // Set only when a visible item is found; otherwise SelectEnclosure is never
                // called.
                var foundItemToScrollTo = false;

                var indexToSelectAfterMultipleDelete = 0;

                // A drop of more than one item counts as a multiple delete: 10 before and 7 after
                // gives 10 > 8, but 10 before and 9 after gives 10 > 10, which is false.
                if (collectionCountBeforeDeletion > (SelectedArea.EnclosureModelViewCollection.Count + 1))
                {
                    // If more than one item was selected and deleted, try to select the item that
                    // is level with the starting point of the vertical scroll bar
                    if (index < SelectedArea.EnclosureModelViewCollection.Count)
                    {
                        // Search up from the index
                        for (int i = index; i >= 0; i--)
                        {
                            // The multiple-delete search upward includes the starting index
                            // itself.
                            if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(SelectedArea.EnclosureModelViewCollection[i]))
                            {
                                foundItemToScrollTo = true;
                                indexToSelectAfterMultipleDelete = i;
                                break;
                            }
                        }

                        // If still haven't found one, look further down the list
                        if (!foundItemToScrollTo)
                        {
                            for (int i = index; i < SelectedArea.EnclosureModelViewCollection.Count; i++)
                            {
                                // Downward fallback from the starting index when nothing at or
                                // above it is visible.
                                if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(SelectedArea.EnclosureModelViewCollection[i]))
                                {
                                    foundItemToScrollTo = true;
                                    indexToSelectAfterMultipleDelete = i;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Search up from the index
                        for (int i = ((index - collectionCountBeforeDeletion) + SelectedArea.EnclosureModelViewCollection.Count); i >= 0; i--)
                        {

                            // The start is shifted by the number removed: index 8, 10 before and 7
                            // after start the search at 8 - 10 + 7 = 5.
                            if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(SelectedArea.EnclosureModelViewCollection[i]))
                            {
                                foundItemToScrollTo = true;
                                indexToSelectAfterMultipleDelete = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // If only one item was deleted, try to select the one before it
                    for (int i = index - 1; i >= 0; i--)
                    {
                        // A single delete first tries the items above it: deleting at 3 checks 2,
                        // 1 and 0.
                        if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(SelectedArea.EnclosureModelViewCollection[i]))
                        {
                            foundItemToScrollTo = true;
                            indexToSelectAfterMultipleDelete = i;
                            break;
                        }
                    }

                    // If still haven't found one, look further down the list
                    if (!foundItemToScrollTo)
                    {
                        // Index 3 now holds the item that followed the deleted one, so the
                        // fallback search starts there and goes down.
                        for (int i = index; i < SelectedArea.EnclosureModelViewCollection.Count; i++)
                        {
                            if (EquipmentLocationsUtility.IsEnclosureVisibleOnEquipmentLocations(SelectedArea.EnclosureModelViewCollection[i]))
                            {
                                foundItemToScrollTo = true;
                                indexToSelectAfterMultipleDelete = i;
                                break;
                            }
                        }
                    }
                }

                // If found an item to select after the deletion, then highlight it,
                // otherwise leave the selection empty
                if (foundItemToScrollTo)
                {
                    // Only a visible item found by the searches is selected through
                    // SelectEnclosure.
                    SelectEnclosure(SelectedArea.EnclosureModelViewCollection[indexToSelectAfterMultipleDelete]);
                }
            }
        }

        /// <summary>
        /// Raising AssignedTo refreshes the displayed value, and a null enclosure still sets
        /// DeviceWhichAssignedInfoIsDisplaying, clearing it.
        /// </summary>
        private void ShowAssignedToPopup(EnclosureModelView enclosure)
        {
            if (enclosure != null)
            {
                enclosure.OnPropertyChanged("AssignedTo");
            }

            DeviceWhichAssignedInfoIsDisplaying = enclosure;
        }

        private void UpdateAssignedToPopupValue(EnclosureModelView enclosure)
        {
            // There is no null check, so callers must pass an enclosure.
            enclosure.OnPropertyChanged("AssignedTo");
        }
    }
}
