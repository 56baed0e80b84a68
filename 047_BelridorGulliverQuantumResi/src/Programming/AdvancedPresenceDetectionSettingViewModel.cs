/*
 * Holds the state of the advanced presence detection settings popup. An ObjectSelectedEvent
 * carrying a rentable space in the matching UI context sets the selected space, attaches listeners
 * to its presence detection groups and their association collections, and publishes the space's
 * associated areas through Areas. The toggle and reset commands add or delete associations between
 * indicators (control station devices, doors, occupancy groups) and the selected space, and each
 * change raises the Areas notification so bound views re-evaluate. Nothing changes until a space
 * has been selected, and disposal clears the map lists and detaches the listeners.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Linq;
using System;
namespace Belridor.Gulliver.QuantumResi.Programming
{
    [BelridorLogging]
    public class AdvancedPresenceDetectionSettingViewModel : ViewModelBase
    {
        #region Variables
        /// <summary>
        /// List of available reference areas for user to select. Filteration based on Filters are taken care at view
        /// </summary>        
        private IEnumerable<Area> areas = new List<Area>();

        /// <summary>
        /// Built on the first read of KeypadsMapCollection and null until then, which OnDispose
        /// allows for; the same holds for the two fields below.
        /// </summary>
        private List<ItemTypeChildrenMap> keypadsMapCollection;

        private List<ItemTypeChildrenMap> sensorMapCollection;

        private List<ItemTypeChildrenMap> occupancyGroupMapCollection;

        /// <summary>
        /// Assigned only by OnAdvancedPresenceDetectionSettingsSelected; while it is null, toggle
        /// and reset leave all associations untouched.
        /// </summary>
        private RentableSpace selectedRentableSpace;
        #endregion

        private static ILogger<AdvancedPresenceDetectionSettingViewModel> Log => BelridorLogging<AdvancedPresenceDetectionSettingViewModel>.Log;

        #region Commands configuration
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The toggle command takes a list of parameters, while close and reset take a single
            // object that only reset inspects.
            AdvancePresenceDetectionSettingsCloseCommand = new DelegateCommand<object>(CloseAdvancePresenceDetectionSettingsView);
            ToggleParticipationInGPDCommand = new DelegateCommand<IList<object>>(ToggleParticipationInGPD);
            ResetToDefaultCommand = new DelegateCommand<object>(ResetToDefault);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// List of available reference areas for user to select. Filteration based on Filters are taken care at view
        /// </summary>    
        public IEnumerable<Area> Areas
        {
            get => areas;
            // Raising the notification here lets bound tree grids rebuild when the areas of a
            // newly selected space are assigned.
            private set 
            {
                areas = value;
                OnPropertyChanged(nameof(Areas));
            }
        }

        /// <summary>
        /// The selected rentable space.
        /// </summary>
        public RentableSpace SelectedRentableSpace => selectedRentableSpace;

        /// <summary>
        /// Tells the tree grid how to walk from an area to its child areas and control stations,
        /// and from a control station to its devices; the list is built once and then reused.
        /// </summary>
        public IEnumerable<ItemTypeChildrenMap> KeypadsMapCollection
        {
            get
            {
                if (keypadsMapCollection == null)
                {
                    keypadsMapCollection = new List<ItemTypeChildrenMap>()
                    {
                        new ItemTypeChildrenMap() {Type = typeof(Area), ChildrenProperty = nameof(Area.ObservableAreas)},
                        new ItemTypeChildrenMap() { Type = typeof(Area), ChildrenProperty = nameof(Area.ObservableControlStations) },
                        new ItemTypeChildrenMap() { Type = typeof(ControlStation), ChildrenProperty = nameof(ControlStation.ObservableControlStationDevices) }
                };
                }
                return keypadsMapCollection;
            }
        }

        /// <summary>
        /// The door sensor tree walks only from areas to child areas and doors.
        /// </summary>
        public IEnumerable<ItemTypeChildrenMap> SensorMapCollection
        {
            get
            {
                if (sensorMapCollection == null)
                {
                    sensorMapCollection = new List<ItemTypeChildrenMap>()
                    {
                        new ItemTypeChildrenMap() {Type = typeof(Area), ChildrenProperty = nameof(Area.ObservableAreas)},
                        new ItemTypeChildrenMap() { Type = typeof(Area), ChildrenProperty = nameof(Area.ObservableDoors) }
                };
                }
                return sensorMapCollection;
            }
        }

        /// <summary>
        /// The occupancy group tree holds nested areas only, with no leaf items under them.
        /// </summary>
        public IEnumerable<ItemTypeChildrenMap> OccupancyGroupMapCollection
        {
            get
            {
                if (occupancyGroupMapCollection == null)
                {
                    occupancyGroupMapCollection = new List<ItemTypeChildrenMap>()
                    {
                        new ItemTypeChildrenMap() {Type = typeof(Area), ChildrenProperty = nameof(Area.ObservableAreas)}
                };
                }
                return occupancyGroupMapCollection;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Gets the command to close the view.
        /// </summary>
        public ICommand AdvancePresenceDetectionSettingsCloseCommand { get; private set; }

        /// <summary>
        /// Gets the command to toggle the participation of an item in presence detection.
        /// </summary>
        public ICommand ToggleParticipationInGPDCommand { get; private set; }
        /// <summary>
        /// Gets the command to reset to active area on or off for the selected pd groups.
        /// </summary>
        public ICommand ResetToDefaultCommand { get; private set; }
        #endregion

        #region Subscribe to events

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events raised in the AdvancedPresenceDetectionSettings
            // context whose data is a RentableSpace, so the handler can cast without further
            // checks.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAdvancedPresenceDetectionSettingsSelected, args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.AdvancedPresenceDetectionSettings && ((UIEventArgs<object>)args).Data is RentableSpace);
        }
        #endregion

        /// <summary>
        /// Detaches the listeners from the currently selected space, which stays assigned, after
        /// emptying whichever map lists were created.
        /// </summary>
        protected override void OnDispose()
        {
            ClearCollection(keypadsMapCollection);
            ClearCollection(sensorMapCollection);
            ClearCollection(occupancyGroupMapCollection);
            UnHookCollectionChanged();
        }


        #region Reset to default
        /// <summary>
        /// Resets the PD group associations of an indicator type to default.
        /// </summary>
        /// <param name="parameter">parameter</param>
        private void ResetToDefault(object parameter)
        {
            Log.LogInformation("AdvancedPresenceDetectionSettingViewModel | ResetToDefault started ");
            // Any parameter that is not a PDGroupIndicatorType ends the reset with no changes.
            if (parameter is PDGroupIndicatorType pDGroupIndicatorType == false)
            {
                return;
            }

            // All association edits below run inside the block returned by DisableBlock, and the
            // using statement disposes it once every leaf area has been processed.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                foreach (var area in Areas)
                {
                    // Of the areas that GetAllChildAreas returns, only leaf areas are reset.
                    foreach (var childArea in area.GetAllChildAreas(true))
                    {
                        if (childArea.IsLeaf)
                        {
                            AddPDGroupAssociationForAllIndicatorsIfNotPresent(pDGroupIndicatorType, childArea);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Adds the PD Group association for the pd group switch, which need to contribute for presence detection.
        /// </summary>
        /// <param name="pDGroupIndicatorType">Type of the p d group indicator.</param>
        /// <param name="area">The area.</param>
        private void AddPDGroupAssociationForAllIndicatorsIfNotPresent(PDGroupIndicatorType pDGroupIndicatorType, Area area)
        {
            // A null selected space makes the whole reset a no-op for this area.
            var rentableSpace = selectedRentableSpace;

            if (rentableSpace == null)
            {
                return;
            }

            // Keypad example: a device that contributes by default and has no association gets
            // one; a device that does not contribute by default but has an association loses it; a
            // default device that already has an association is left as it is.
            switch (pDGroupIndicatorType)
            {
                case PDGroupIndicatorType.Keypads:
                    foreach (var controlStationDevice in area.ObservableControlStations.SelectMany(cs => cs.ObservableControlStationDevices))
                    {
                        if (IsAssociationNeeded(controlStationDevice, rentableSpace))
                        {
                            rentableSpace.AddNewPDGroupPDIndicatorAssociation(controlStationDevice);
                        }
                        else if (!controlStationDevice.ShouldContributeToPresenceDetectionByDefault
                            && rentableSpace.IsAnyAssociationPresentForPDIndicator(controlStationDevice))
                        {
                            rentableSpace.DeletePDGroupPDIndicatorAssociation(controlStationDevice);
                        }
                    }
                    break;
                case PDGroupIndicatorType.DoorSensors:
                    ResetAssociationToDefaultForDoor(area, rentableSpace);
                    break;
                case PDGroupIndicatorType.OccupancyGroups:
                    // For occupancy groups the reset only adds associations and never deletes one.
                    // An area with no assigned group returns early and skips the NotifyAreaChange
                    // call.
                    var occupancyGroup = area.OccupancyGroupAssignedTo;
                    if (occupancyGroup is null)
                    {
                        return;
                    }
                    if (IsAssociationNeeded(occupancyGroup, rentableSpace))
                    {
                        Log.LogInformation("AdvancedPresenceDetectionSettingViewModel | Adding new association for occupancy group with Id:  {OccupancyGroupId}", occupancyGroup.Id);
                        rentableSpace.AddNewPDGroupPDIndicatorAssociation(occupancyGroup);
                    }
                    break;
                default:
                    break;
            }
            // Runs once for each leaf area processed, so a reset over many leaves raises the Areas
            // notification many times.
            NotifyAreaChange();
        }

        /// <summary>
        /// Uses the same add-or-delete rule as the keypad case in the reset switch, with each
        /// change logged with the door's Id.
        /// </summary>
        private void ResetAssociationToDefaultForDoor(Area area, RentableSpace rentableSpace)
        {
            foreach (var door in area.ObservableDoors)
            {
                if (IsAssociationNeeded(door, rentableSpace))
                {
                    Log.LogInformation("AdvancedPresenceDetectionSettingViewModel | Adding new association for door with Id:  {DoorId}", door.Id);
                    rentableSpace.AddNewPDGroupPDIndicatorAssociation(door);
                }
                else if (!door.ShouldContributeToPresenceDetectionByDefault
                    && rentableSpace.IsAnyAssociationPresentForPDIndicator(door))
                {
                    Log.LogInformation("AdvancedPresenceDetectionSettingViewModel | Deleting existing association for door with Id:  {DoorId}", door.Id);
                    rentableSpace.DeletePDGroupPDIndicatorAssociation(door);
                }
            }
        }

        /// <summary>
        /// True only when the indicator contributes by default and the space has no association for
        /// it yet, so repeating a reset adds no duplicates.
        /// </summary>
        private bool IsAssociationNeeded(IPresenceDetectionGroupIndicator pdIndicator, RentableSpace rentableSpace)
        {
            return pdIndicator.ShouldContributeToPresenceDetectionByDefault
                && !rentableSpace.IsAnyAssociationPresentForPDIndicator(pdIndicator);
        }
        #endregion

        #region TogglePresenceDetectionForPDIndicator
        /// <summary>
        /// Toggle PD group associaton for for a pdIndicator.
        /// </summary>
        /// <param name="parameters">parameters</param>
        private void ToggleParticipationInGPD(IList<object> parameters)
        {
            Log.LogInformation("AdvancedPresenceDetectionSettingViewModel | ToggleParticipationInGPD started ");

            // Expected layout: [0] is the clicked item, [1] is the indicator type and [2] is its
            // current checked state; a shorter list, a null item or a missing type ends the
            // command.
            if (parameters.Count < 3 || parameters[0] == null || parameters[1] is PDGroupIndicatorType == false)
            {
                return;
            }
            PDGroupIndicatorType type = (PDGroupIndicatorType)parameters[1];
            // The new state is the inverse of the current one: true gives false (remove), while
            // false, null or a non-bool gives true (add).
            bool value = (parameters[2] as bool?) != true;
            // A control station applies the value to all of its devices. Only the area case uses
            // the indicator type, to choose which items under the area are changed.
            switch (parameters[0])
            {
                case ControlStation controlStation:
                    foreach (var controlStationDevice in controlStation.ObservableControlStationDevices)
                    {
                        TogglePresenceDetectionForPDIndicator(controlStationDevice, value);
                    }
                    break;
                case ControlStationDevice controlStationDevice:
                    TogglePresenceDetectionForPDIndicator(controlStationDevice, value);
                    break;
                case Door door:
                    TogglePresenceDetectionForPDIndicator(door, value);
                    break;
                case Area rootArea:
                    SetValueForArea(rootArea, type, value);
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Applies one absolute value to every indicator of the chosen type in each area that
        /// GetAllChildAreas returns, leaf or not. Items already in the target state are skipped
        /// inside TogglePresenceDetectionForPDIndicator.
        /// </summary>
        private void SetValueForArea(Area rootArea, PDGroupIndicatorType type, bool value)
        {
            foreach (var area in rootArea.GetAllChildAreas(true))
            {
                switch (type)
                {
                    case PDGroupIndicatorType.Keypads:
                        foreach (var controlStationDevice in area.ObservableControlStations.SelectMany(cs => cs.ObservableControlStationDevices))
                        {
                            TogglePresenceDetectionForPDIndicator(controlStationDevice, value);
                        }
                        break;
                    case PDGroupIndicatorType.DoorSensors:
                        foreach (var door in area.ObservableDoors)
                        {
                            TogglePresenceDetectionForPDIndicator(door, value);
                        }
                        break;
                    case PDGroupIndicatorType.OccupancyGroups:
                        var occupancyGroup = area.OccupancyGroupAssignedTo;
                        if (occupancyGroup != null)
                        {
                            TogglePresenceDetectionForPDIndicator(occupancyGroup, value);
                        }
                        break;
                    default:
                        break;
                }
            }
            NotifyAreaChange();
        }

        /// <summary>
        /// Sets the state rather than flipping it: the desired value is compared with whether any
        /// association exists, so with value true and no association one is added, and with value
        /// true and an existing association nothing happens.
        /// </summary>
        private void TogglePresenceDetectionForPDIndicator(IPresenceDetectionGroupIndicator pdIndicator, bool value)
        {
            Log.LogInformation("AdvancedPresenceDetectionSettingViewModel | Toggle PresenceDetection For pdIndicator started");
            if (selectedRentableSpace == null)
            {
                return;
            }
            var hasPDGroupAssociation = selectedRentableSpace.IsAnyAssociationPresentForPDIndicator(pdIndicator);
            if (value == hasPDGroupAssociation)
            {
                return;
            }


            if (hasPDGroupAssociation == false)
            {
                selectedRentableSpace.AddNewPDGroupPDIndicatorAssociation(pdIndicator);
            }
            else
            {
                // A delete that a business rule refuses throws PreValidationException, which is
                // shown as an error dialog; other exception types are not caught here.
                try
                {
                    selectedRentableSpace.DeletePDGroupPDIndicatorAssociation(pdIndicator);
                }
                catch (PreValidationException preValidationException)
                {
                    var message = preValidationException.Message;
                    if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DELETE_OCCUPANCY_GROUP_RELATION_WITH_SCHEDULED_EVENT_NOT_ALLOWED)
                    {
                        // For this error code the space name is appended to the message text.
                        message += selectedRentableSpace.Name;
                    }
                    MessageDialogService.ShowError(message);
                }
            }
            // Also runs after a refused delete.
            NotifyAreaChange();
        }

        #endregion

        /// <summary>
        /// Areas keeps the same list instance; only the change notification is raised, so bindings
        /// re-read it.
        /// </summary>
        private void NotifyAreaChange()
        {
            // NofityPropertyChanged is causing reevluation of converter DataValidatorStatusColoringConverter, This performance heavy. 
            // hence we are calling for OnPropertyChanged insted of NofityPropertyChanged. 
            OnPropertyChanged(nameof(Areas));
        }

        #region Collectionchange sub handling

        /// <summary>
        /// Any change to the group collection triggers a refresh. Association listeners are
        /// attached to the groups present at the moment of hooking.
        /// </summary>
        private void HookCollectionChanged()
        {
            if (selectedRentableSpace != null)
            {
                AddCollectionChangeListener(selectedRentableSpace.ObservablePresenceDetectionGroups, RefreshPDGroupIndicators);
                foreach (var presenceDetectionGroup in selectedRentableSpace.ObservablePresenceDetectionGroups)
                {
                    AddCollectionChangeListener(presenceDetectionGroup.ObservablePDGroupPDIndicatorAssociations, RefreshPDGroupIndicators);
                }
            }
        }

        /// <summary>
        /// Must run while the old space is still selected so that its listeners, not the new
        /// space's, are removed.
        /// </summary>
        private void UnHookCollectionChanged()
        {
            if (selectedRentableSpace != null)
            {
                RemoveCollectionChangeListener(selectedRentableSpace.ObservablePresenceDetectionGroups, RefreshPDGroupIndicators);
                foreach (var pdGroup in selectedRentableSpace.ObservablePresenceDetectionGroups)
                {
                    RemoveCollectionChangeListener(pdGroup.ObservablePDGroupPDIndicatorAssociations, RefreshPDGroupIndicators);
                }
            }
        }
        /// <summary>
        /// The event details are ignored; every change just re-raises the Areas notification.
        /// </summary>
        private void RefreshPDGroupIndicators(CollectionChangeEventArgs eventArgs)
        {
            NotifyAreaChange();
        }

        #endregion

        #region Event handling methods

        /// <summary>
        /// Handles the <see cref="ObjectSelectedEvent"/> event.
        /// </summary>
        /// <param name="args">The event data for the <see cref="ObjectSelectedEvent"/> event.</param>
        private void OnAdvancedPresenceDetectionSettingsSelected(UIEventArgs args)
        {
            var rentableSpace = ((UIEventArgs<object>)args).Data as RentableSpace;

            if (rentableSpace is null)
            {
                return;
            }

            // The order matters: listeners come off the old space before the field is replaced,
            // and then go onto the new one.
            UnHookCollectionChanged();
            selectedRentableSpace = rentableSpace;
            HookCollectionChanged();

            var areas = new List<Area>();
            // Null associations and associations without an area are skipped. A new list is
            // assigned so that the Areas setter raises its notification.
            foreach (RentableSpaceAreaAssociation rentableSpaceAreaAssociation in selectedRentableSpace.ObservableRentableSpaceAreaAssociations)
            {
                if (rentableSpaceAreaAssociation?.AssociatedArea != null)
                {
                    areas.Add(rentableSpaceAreaAssociation.AssociatedArea);
                }
            }

            Areas = areas;
        }


        /// <summary>
        /// Closes the Advanced presence detection settings.
        /// </summary>
        /// <param name="parameter">The parameters from the handler.</param>
        private void CloseAdvancePresenceDetectionSettingsView(object parameter)
        {
            // The popup is found by the view name string, so renaming the view breaks closing.
            ClosePopupView("AdvancedPresenceDetectionSettingView");
        }

        /// <summary>
        /// A map list that was never built stays null and is skipped.
        /// </summary>
        private void ClearCollection(List<ItemTypeChildrenMap> collection)
        {
            if (collection != null)
            {
                collection.Clear();
            }
        }
        #endregion



    }
}
