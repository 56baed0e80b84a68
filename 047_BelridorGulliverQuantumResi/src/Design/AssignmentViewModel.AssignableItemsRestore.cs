/*
 * Filters and restores the items offered in the assignment popup. When an item is unassigned, the
 * event handler sends it through CanAddToAssignableItems, which decides from the selected row's
 * object type, its device type and TargetAssignmentType whether the item may be offered again.
 * AddUnassignedItemToAssignableItemsList then puts it back into its parent area's full
 * AssignableItemsCollection. It also inserts it into the displayed
 * FilteredAssignableObjectCollection at a position that keeps the full list's order. Loads that
 * belong to a zone are listed under that zone instead, with switch legs and emitters kept in
 * per-zone collections. An area joins its parent's list when it gains its first assignable child
 * and leaves when its last child goes, and other handlers record the selected row's assignment
 * flag and the target assignment type that this filtering reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel for Assignment View
    /// </summary>
    public partial class AssignmentViewModel : TreeViewModel
    {
        /// <summary>
        /// Starts from ViewStateManager's IsAssignedItemShownInAssignmentView value rather than
        /// from a fixed default.
        /// </summary>
        private bool showAssigned = ViewStateManager.Instance.IsAssignedItemShownInAssignmentView;
        private List<DomainObjectModelViewBase> selectedAssignableObjects = new List<DomainObjectModelViewBase>();
        private List<AreaModelView> selectedAreas = new List<AreaModelView>();
        private bool isFreshApplicationInstanceCreated = true;

        /// <summary>
        /// The new modifier hides an inherited Log member, so calls in this class use the
        /// AssignmentViewModel-typed logger.
        /// </summary>
        private static new ILogger<AssignmentViewModel> Log => BelridorLogging<AssignmentViewModel>.Log;

        /// <summary>
        /// Takes a zone out of both the displayed and the full list of its area. The displayed list
        /// may be null and is checked first, while the full list is assumed to exist. Each removal
        /// is guarded by Contains, so passing a zone that is not listed changes nothing.
        /// </summary>
        private static void RemoveZoneFromAreaCollection(ZoneModelView zoneModelView, AreaModelView parentAreaModelView)
        {
            if (parentAreaModelView.FilteredAssignableObjectCollection != null && parentAreaModelView.FilteredAssignableObjectCollection.Contains(zoneModelView))
            {
                parentAreaModelView.FilteredAssignableObjectCollection.Remove(zoneModelView);
            }

            if (parentAreaModelView.AssignableItemsCollection.Contains(zoneModelView))
            {
                parentAreaModelView.AssignableItemsCollection.Remove(zoneModelView);
            }
        }

        /// <summary>
        /// Adds the item to its parent area's full list, then recurses upward only when that list
        /// holds exactly one entry, meaning the area has just gained its first assignable child and
        /// must itself show in its own parent. Example: a zone added to empty area A under area B
        /// brings A's count to 1, so A is added to B; if B's count then becomes 1, B is added to
        /// its parent. It stops at the first parent that is not an AreaModelView.
        /// </summary>
        private void AddParentAreaIfAssignableChilAreaExist(DomainObjectModelViewBase assignedItem)
        {
            var parentArea = assignedItem.ParentModelView as AreaModelView;
            if (parentArea != null)
            {
                if (!parentArea.AssignableItemsCollection.Contains(assignedItem))
                {
                    parentArea.AssignableItemsCollection.Add(assignedItem);
                }

                if (parentArea.AssignableItemsCollection.Count == 1)
                {
                    AddParentAreaIfAssignableChilAreaExist(parentArea);
                }
            }
        }

        /// <summary>
        /// Mirror of the add path: removes the item, and when the parent area's list is left empty,
        /// removes that area from its own parent in turn, climbing until an area still has other
        /// children.
        /// </summary>
        private void RemoveParentAreaIfNoAssignableChilAreaExist(DomainObjectModelViewBase assignedItem)
        {
            var parentArea = assignedItem.ParentModelView as AreaModelView;
            if (parentArea != null)
            {
                parentArea.AssignableItemsCollection.Remove(assignedItem);
                if (parentArea.AssignableItemsCollection.Count == 0)
                {
                    RemoveParentAreaIfNoAssignableChilAreaExist(parentArea);
                }
            }
        }

        /// <summary>
        /// Decides whether an assigned item may leave the offered lists. The result starts true,
        /// and only the button-row and wireless-sensor branches below can change it.
        /// </summary>
        private bool CanRemoveFromAssignableItems(DomainObjectModelViewBase assignedItem)
        {
            var canRemove = true;

            var sensor = assignedItem as SensorModelView;
            // The pattern match also rejects a null selectedRow, so a null row falls to the sensor
            // branch.
            if (selectedRow is ZoneControlUIModelView zoneControlUIModelView && zoneControlUIModelView.DeviceModelView != null)
            {
                if (zoneControlUIModelView.DeviceModelView is ControlStationDeviceModelView controlStationDeviceModelView)
                {
                    var controlStationDeviceType = (ControlStationDeviceType)controlStationDeviceModelView.DeviceType;
                    if (controlStationDeviceType.IsRemoteDimmerOrSwitch())
                    {
                        // Uses the negation of the zone filter: a zone the filter would accept for
                        // this remote dimmer or switch stays offered, and anything it rejects may
                        // be removed. Returning here skips the device-type switch below.
                        canRemove = !InputOutputOptionFilter.CanZoneBeAssignedOnRemoteDimmerAndSwitch(assignedItem as ZoneModelView, controlStationDeviceType);
                        return canRemove;
                    }

                    // Device types not listed keep the default true.
                    switch (controlStationDeviceType)
                    {
                        case ControlStationDeviceType.HWI:
                        case ControlStationDeviceType.HWQS:
                        case ControlStationDeviceType.C2PicoXSeriesTabletop:
                            // No buttons can be unassigned from HWI and HWQS. Removing buttons are allowed.
                            canRemove = false;
                            break;
                    }
                }
            }
            else if (canRemove && sensor != null && sensor.SensorInfo.SensorTypes.IsWireless())
            {
                // The check narrows only while assigned items are shown and the selected row is a
                // device-sensor association with a DeviceModelViewBase parent. The wireless sensor
                // then counts as removable only if that device already has an association whose
                // AssociatedSensor equals it. In every other case the result stays true.
                if (ShowAssigned)
                {
                    var deviceSensorAssociationModelView = selectedRow as DeviceSensorAssociationModelView;
                    if (deviceSensorAssociationModelView != null)
                    {
                        var deviceModelViewBase = deviceSensorAssociationModelView.ParentModelView as DeviceModelViewBase;
                        if (deviceModelViewBase != null)
                        {
                            canRemove = deviceModelViewBase.DeviceSensorAssociationModelViewCollection.Any(association => association.AssociatedSensor == sensor);
                        }
                    }
                }
            }

            return canRemove;
        }

        /// <summary>
        /// With no selected row everything is allowed. Otherwise the
        /// infrared-sensor-of-ceiling-device check gives the first result, and each case below may
        /// overwrite it. Most cases only lower it to false, but the remote dimmer and HWI/HWQS
        /// branches replace it outright.
        /// </summary>
        private bool CanAddToAssignableItems(DomainObjectModelViewBase assignedItem)
        {
            var canAdd = true;

            if (selectedRow != null)
            {
                canAdd = !AssignmentHelper.IsInfraredSensorOfCeilingDevice(assignedItem);
                switch (selectedRow.ObjectType)
                {
                    case ObjectType.ZoneControlUI:
                        // Direct cast, so a row reporting this ObjectType that is not a
                        // ZoneControlUIModelView throws InvalidCastException.
                        var zoneControlUIModelView = (ZoneControlUIModelView)selectedRow;

                        if (zoneControlUIModelView.DeviceModelView != null && zoneControlUIModelView.DeviceModelView is ControlStationDeviceModelView)
                        {
                            var controlStationDeviceType = (ControlStationDeviceType)zoneControlUIModelView.DeviceModelView.DeviceType;
                            if (controlStationDeviceType.IsRemoteDimmerOrSwitch())
                            {
                                // Replaces the earlier infrared result entirely with the zone
                                // filter's answer for this device type.
                                canAdd = InputOutputOptionFilter.CanZoneBeAssignedOnRemoteDimmerAndSwitch(assignedItem as ZoneModelView, controlStationDeviceType);
                            }
                            else
                            {
                                switch (controlStationDeviceType)
                                {
                                    case ControlStationDeviceType.HWI:
                                    case ControlStationDeviceType.HWQS:
                                        // Buttons can be assigned for HWI and HWQS if there is not link as that button already exist. So assign all the buttons of HWI and HWQS without checking
                                        canAdd = true;
                                        break;
                                }
                            }
                        }

                        break;
                    // Emitters are never accepted on a contact closure input. Sensors, and items
                    // with object type value 325, are refused only when the connection already
                    // holds a sensor and the new one differs from the first in both SensorTypes
                    // and IsRelay. Example: first sensor non-relay of type X, new relay sensor of
                    // type Y, refused; same type but a different relay flag, allowed.
                    case ObjectType.ContactClosureInputSensorConnection:
                        if (assignedItem.ObjectType == ObjectType.Emitter)
                        {
                            canAdd = false;
                        }
                        else if (assignedItem.ObjectType == ObjectType.Sensor || (int)assignedItem.ObjectType == 325)
                        {
                            var sensorModelView = assignedItem as SensorModelView;
                            var contactClosureInputSensorConnectionModelView = selectedRow as ContactClosureInputSensorConnectionModelView;
                            if (contactClosureInputSensorConnectionModelView.SensorModelViewCollection.Count > 0 &&
                                contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.SensorTypes != sensorModelView.SensorInfo.SensorTypes && sensorModelView.SensorInfo.IsRelay != contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].SensorInfo.IsRelay)
                            {
                                canAdd = false;
                            }
                        }

                        break;
                    case ObjectType.THERMOSTAT:

                        // Items with object type value 211 are cast to HVACZoneModelView. Unless
                        // the parent control station type passes the thermostat check below, they
                        // are offered only while no controller is assigned to them.
                        if ((int)assignedItem.ObjectType == 211)
                        {
                            var hvacZoneModelView = assignedItem as HVACZoneModelView;
                            var thermostatModelView = ((HVACZoneControlUIModelView)selectedRow).ParentControlStationDeviceType;
                            if (!thermostatModelView.IsPalladiomThermostat())
                            {
                                canAdd = hvacZoneModelView.AssignedController == null;
                            }
                        }

                        break;

                    // Each check below can only set false, so their order does not change the
                    // result.
                    case ObjectType.LoadController:

                        if (assignedItem.ObjectType == ObjectType.Emitter)
                        {
                            // Emitters are kept out when a load controller is collecting daylight
                            // sensors, vacancy sensors or remotes.
                            if (TargetAssignmentType == AssignmentTypeEnum.DaylightSensor || TargetAssignmentType == AssignmentTypeEnum.VacancySensors || TargetAssignmentType == AssignmentTypeEnum.Remotes)
                            {
                                canAdd = false;
                            }
                        }

                        // A sensor passes only when it matches the target kind. Example: with
                        // target VacancySensors, a wired occupancy/vacancy sensor passes, but a
                        // wired daylight sensor is refused. Under any other target, every sensor
                        // and general-purpose input sensor is refused.
                        if (assignedItem.ObjectType == ObjectType.Sensor || assignedItem.ObjectType == ObjectType.GeneralPurposeInputSensor)
                        {
                            if ((TargetAssignmentType == AssignmentTypeEnum.VacancySensors && AssignmentHelper.IsWiredOccupancyVacancySensor(assignedItem)) ||
                                (TargetAssignmentType == AssignmentTypeEnum.DaylightSensor && AssignmentHelper.IsWiredDaylightSensor(assignedItem)) ||
                                (TargetAssignmentType == AssignmentTypeEnum.Remotes && AssignmentHelper.IsInfraredSensorOrPicoOrEcoKeypads(assignedItem)))
                            {
                                // No Action
                            }
                            else
                            {
                                canAdd = false;
                            }
                        }

                        if (assignedItem.ObjectType == ObjectType.Zone)
                        {
                            if (TargetAssignmentType == AssignmentTypeEnum.AssignedZones)
                            {
                                canAdd = false;
                            }
                        }

                        // Items with object type value 211 are refused for
                        // ProgramZoneForEnergyCodes. For AssignedZones they are refused when the
                        // first of the zone's assigned switch legs already has a controller.
                        // First() throws InvalidOperationException if the zone has no assigned
                        // switch legs, and the direct cast throws for a non-zone.
                        if ((int)assignedItem.ObjectType == 211)
                        {
                            if (TargetAssignmentType == AssignmentTypeEnum.ProgramZoneForEnergyCodes)
                            {
                                canAdd = false;
                            }
                            else if (TargetAssignmentType == AssignmentTypeEnum.AssignedZones && ((ZoneModelView)assignedItem).GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo != null)
                            {
                                canAdd = false;
                            }
                        }

                        break;

                    case ObjectType.SensorGroup:
                        // Same first-switch-leg controller rule as for load controllers, applied
                        // regardless of target type.
                        if ((int)assignedItem.ObjectType == 211)
                        {
                            if (((ZoneModelView)assignedItem).GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo != null)
                            {
                                canAdd = false;
                            }
                        }

                        break;

                    case ObjectType.Loads:
                        // Same sensor-kind rule as for load controllers.
                        if (assignedItem.ObjectType == ObjectType.Sensor || assignedItem.ObjectType == ObjectType.GeneralPurposeInputSensor)
                        {
                            if ((TargetAssignmentType == AssignmentTypeEnum.VacancySensors && AssignmentHelper.IsWiredOccupancyVacancySensor(assignedItem)) ||
                                (TargetAssignmentType == AssignmentTypeEnum.DaylightSensor && AssignmentHelper.IsWiredDaylightSensor(assignedItem)) ||
                                (TargetAssignmentType == AssignmentTypeEnum.Remotes && AssignmentHelper.IsInfraredSensorOrPicoOrEcoKeypads(assignedItem)))
                            {
                                // No Action
                            }
                            else
                            {
                                canAdd = false;
                            }
                        }

                        // Emitters are refused unless the target is SelectedZones,
                        // RelatedSwitchLegs or the zero value, which UpdateTargetType stores when
                        // no usable type arrives.
                        if (assignedItem.ObjectType == ObjectType.Emitter &&
                            TargetAssignmentType != AssignmentTypeEnum.SelectedZones && TargetAssignmentType != AssignmentTypeEnum.RelatedSwitchLegs
                            && TargetAssignmentType != 0)
                        {
                            canAdd = false;
                        }

                        break;
                }
            }

            return canAdd;
        }

        private void UpdateAssignableItemsAfterUnAssignment(UICommunicationEventArgs uiEventArgs)
        {
            // Unassignment events are ignored while the popup is closed. The event data must be a
            // DomainObjectModelViewBase, otherwise the cast throws.
            if (isPopupOpened)
            {
                var unAssignedItem = (DomainObjectModelViewBase)uiEventArgs.Data;
                AddUnassignedItemToAssignableItemsList(unAssignedItem);
            }
        }

        /// <summary>
        /// Gets the index on which item needs to be inserted.
        /// </summary>
        /// <param name="modelView">The model view.</param>
        /// <returns>Index</returns>
        private int GetIndexOnWhichItemNeedsToBeInserted(DomainObjectModelViewBase modelView)
        {
            // Defaults to appending at the end of the displayed list. In ByArea mode, for an item
            // already in the full list, it walks back through the full list to the nearest earlier
            // item that is displayed and inserts right after it. An item at full-list position 0
            // goes first. Example: full [A,B,C,D], displayed [A,D]; inserting C checks B (absent),
            // then A (index 0), giving index 1 and [A,C,D]. If no earlier item is displayed, the
            // index stays at the end.
            var parentArea = GetParentAreaModelView(modelView);

            int index = parentArea.FilteredAssignableObjectCollection.Count;
            if (SelectedDisplayMode == AssignmentDisplayMode.ByArea && parentArea.AssignableItemsCollection.Contains(modelView))
            {
                int modelIndex = parentArea.AssignableItemsCollection.IndexOf(modelView);
                if (modelIndex == 0)
                {
                    index = 0;
                }
                else
                {
                    for (int i = modelIndex - 1; i >= 0; i--)
                    {
                        if (parentArea.FilteredAssignableObjectCollection.Contains(parentArea.AssignableItemsCollection[i] as DomainObjectModelViewBase))
                        {
                            index = parentArea.FilteredAssignableObjectCollection.IndexOf(parentArea.AssignableItemsCollection[i] as DomainObjectModelViewBase);
                            index++;

                            break;
                        }
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Adds the item to assignable items list.
        /// </summary>
        /// <param name="modelView">The model view.</param>
        private void AddUnassignedItemToAssignableItemsList(DomainObjectModelViewBase modelView)
        {
            // Uses one canAdd result for both lists. The full list changes only when the item is
            // absent and allowed. Areas propagate upward; zoned loads under a multi-level
            // hierarchy go under their zone; an item whose parent sensor group has
            // AllSensorsAssignedOnSameDevice is represented by that group; anything else is added
            // as itself.
            var canAdd = CanAddToAssignableItems(modelView);
            var parentArea = GetParentAreaModelView(modelView);
            var isMultiLevelHierarchyUsedForLoad = IsMultiLevelHierarchyUsedForLoad(modelView, parentArea);
            var emitterModelView = modelView.ParentModelView as SensorGroupModelView;

            if (!parentArea.AssignableItemsCollection.Contains(modelView) & canAdd)
            {
                var assignedZonableObject = modelView as IZonableModelView;
                if (modelView is AreaModelView)
                {
                    AddParentAreaIfAssignableChilAreaExist(modelView);
                }
                else
                {
                    if ((isMultiLevelHierarchyUsedForLoad || IsMultiLevelHierarchyUsed()) &&
                        assignedZonableObject != null && assignedZonableObject.AssociatedZone != null)
                    {
                        // Passing true also puts the zone into the area's displayed list.
                        AddLoadToZoneAndArea(assignedZonableObject, parentArea, true);
                    }
                    else if (emitterModelView != null && emitterModelView.AllSensorsAssignedOnSameDevice)
                    {
                        if (!parentArea.AssignableItemsCollection.Contains(modelView.ParentModelView))
                        {
                            parentArea.AssignableItemsCollection.Add(modelView.ParentModelView);
                        }
                    }
                    else
                    {
                        parentArea.AssignableItemsCollection.Add(modelView);
                    }
                }

                // Runs after any change to the full list so the area's descendant flag reflects
                // the new contents.
                UpdateDescendantAssignableObjectExist(parentArea);
            }

            // Switch-leg items, and items with object type value 316, may need their zone's
            // displayed switch-leg list refilled when the load hierarchy applies.
            if (isMultiLevelHierarchyUsedForLoad)
            {
                if (modelView.ObjectType == ObjectType.SwitchLeg || (int)modelView.ObjectType == 316)
                {
                    UpdateFilteredSwitchLegForZone((modelView as IZonableModelView)?.AssociatedZone);
                }
            }

            // The sensor group, not the single item, is inserted into the displayed list, and only
            // once. The insertion index is computed for the group itself.
            if (emitterModelView != null && emitterModelView.AllSensorsAssignedOnSameDevice)
            {
                if (!parentArea.FilteredAssignableObjectCollection.Contains(modelView.ParentModelView))
                {
                    parentArea.FilteredAssignableObjectCollection.Insert(GetIndexOnWhichItemNeedsToBeInserted(modelView.ParentModelView), modelView.ParentModelView);
                    RaisePropertyChangedEvent("SelectedRow");
                }
            }
            else if ((!IsMultiLevelHierarchyUsedForLoad(modelView, parentArea) || (modelView.ObjectType != ObjectType.Emitter && (int)modelView.ObjectType != 315)) &&
                        !parentArea.FilteredAssignableObjectCollection.Contains(modelView) & canAdd)
            {
                parentArea.FilteredAssignableObjectCollection.Insert(GetIndexOnWhichItemNeedsToBeInserted(modelView), modelView);
                RaisePropertyChangedEvent("SelectedRow");
            }

            // Raised on every call, even when nothing was added, so display-mode bindings refresh.
            RaisePropertyChangedEvent(nameof(this.SelectedDisplayMode));
        }

        /// <summary>
        /// Copies every assignable switch leg into the zone's displayed list, but only when that
        /// list exists and is empty, so a partly filled list is never duplicated. Non-zone input
        /// does nothing.
        /// </summary>
        private static void UpdateFilteredSwitchLegForZone(DomainObjectModelViewBase domainObjectModelViewBase)
        {
            var zoneModelView = domainObjectModelViewBase as ZoneModelView;
            if (zoneModelView != null && zoneModelView.AssignableSwitchLegModelViewCollection != null && zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null &&
                zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Count == 0)
            {
                foreach (var item in zoneModelView.AssignableSwitchLegModelViewCollection)
                {
                    zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Add(item);
                }
            }
        }

        /// <summary>
        /// Keeps the switch leg in the zone's assignable list, creating the list if needed. The
        /// displayed list holds only legs without a controller: an unassigned leg is added, and a
        /// leg with a controller is removed. When that list is missing it is still created, so the
        /// Any() check below never reads null.
        /// </summary>
        private static void AddSwitchLegToZoneAndArea(SwitchLegModelView switchLegModelView, ZoneModelView zoneModelView)
        {
            if (zoneModelView.AssignableSwitchLegModelViewCollection != null)
            {
                if (!zoneModelView.AssignableSwitchLegModelViewCollection.Contains(switchLegModelView))
                {
                    zoneModelView.AssignableSwitchLegModelViewCollection.Add(switchLegModelView);
                }
            }
            else
            {
                zoneModelView.AssignableSwitchLegModelViewCollection = new System.Collections.ObjectModel.ObservableCollection<SwitchLegModelView>() { switchLegModelView };
            }

            if (switchLegModelView.SwitchLegControllerAssignedTo == null)
            {
                // This is a zone so update available load collection otherwise assigned load collection
                if (zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null)
                {
                    if (!zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Contains(switchLegModelView))
                    {
                        zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Add(switchLegModelView);
                    }
                }
                else
                {
                    zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection = new System.Collections.ObjectModel.ObservableCollection<SwitchLegModelView>() { switchLegModelView };
                }
            }
            else
            {
                if (zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null && zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Contains(switchLegModelView))
                {
                    zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Remove(switchLegModelView);
                }

                if (zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection == null)
                {
                    zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection = new System.Collections.ObjectModel.ObservableCollection<SwitchLegModelView>();
                }
            }

            // The zone's AreaModelView is assumed non-null.
            var parentArea = zoneModelView.AreaModelView;

            // Remove Zone only when zone is not assigned any SwitchLeg(Load).
            if (parentArea.FilteredAssignableObjectCollection.Contains(zoneModelView) && !zoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Any())
            {
                parentArea.FilteredAssignableObjectCollection.Remove(zoneModelView);
            }
        }

        /// <summary>
        /// Does nothing when the load has no associated zone. Otherwise the zone joins the area's
        /// full list, and the load is filed in the zone's emitter or switch-leg collection. The
        /// displayed list gains the zone only when addToFilteredCollection is true.
        /// </summary>
        private static void AddLoadToZoneAndArea(IZonableModelView zonableModelView, AreaModelView parentAreaModelView, bool addToFilteredCollection)
        {
            var assignedZone = zonableModelView.AssociatedZone;
            if (assignedZone != null)
            {
                if (!parentAreaModelView.AssignableItemsCollection.Contains(assignedZone))
                {
                    parentAreaModelView.AssignableItemsCollection.Add(assignedZone);
                }

                if (assignedZone is ChromaZoneModelView chromaZoneModelView)
                {
                    // Assigning Chroma Emitter to Chroma Zone
                    var chromaEmitter = zonableModelView as EmitterModelView;

                    // Create and Add Emitter collection to zone
                    if (chromaZoneModelView.AssignableEmitterModelViewCollection == null)
                    {
                        chromaZoneModelView.AssignableEmitterModelViewCollection = new System.Collections.ObjectModel.ObservableCollection<EmitterModelView>() { chromaEmitter };
                    }
                    else if (!chromaZoneModelView.AssignableEmitterModelViewCollection.Contains(chromaEmitter))
                    {
                        chromaZoneModelView.AssignableEmitterModelViewCollection.Add(chromaEmitter);
                    }

                    // Remove Chroma Zone by checking whether all the corresponding emitters for that zone has the Controller assigned
                    if (chromaZoneModelView.AssignableEmitterModelViewCollection.All(e => e.EmitterControllerModelView != null))
                    {
                        parentAreaModelView.FilteredAssignableObjectCollection.Remove(chromaZoneModelView);
                    }
                }
                else
                {
                    // Any other zone type files the load as a switch leg.
                    AddSwitchLegToZoneAndArea(zonableModelView as SwitchLegModelView, assignedZone);
                }

                // Add the Zone
                if (!parentAreaModelView.AssignableItemsCollection.Contains(assignedZone))
                {
                    parentAreaModelView.AssignableItemsCollection.Add(assignedZone);
                }

                if (addToFilteredCollection && !parentAreaModelView.FilteredAssignableObjectCollection.Contains(assignedZone))
                {
                    parentAreaModelView.FilteredAssignableObjectCollection.Add(assignedZone);
                }
            }
        }

        /// <summary>
        /// Convenience overload that updates only the full lists and per-zone collections, never
        /// the area's displayed list.
        /// </summary>
        private static void AddLoadToZoneAndArea(IZonableModelView zonableModelView, AreaModelView parentAreaModelVeiw)
        {
            AddLoadToZoneAndArea(zonableModelView, parentAreaModelVeiw, false);
        }

        private void SelectedRowChanged(UICommunicationEventArgs uiEventArgs)
        {
            // Only events from this view's UI context update the flag. The data must be a boxed
            // bool, otherwise the unboxing cast throws.
            if (currentUIContext == uiEventArgs.UIContext)
            {
                IsObjectAssignedOnSelectedRow = (bool)uiEventArgs.Data;
            }
        }

        /// <summary>
        /// Null data leaves the target at 0. A boxed AssignmentTypeEnum or a boxed value of its
        /// underlying integer type unboxes normally. Any other payload, such as a string, throws
        /// InvalidCastException, which is caught, and the target again ends as 0.
        /// </summary>
        private void UpdateTargetType(UICommunicationEventArgs uiEventArgs)
        {
            AssignmentTypeEnum assignmentType = 0;
            if (uiEventArgs.Data != null)
            {
                try
                {
                    assignmentType = (AssignmentTypeEnum)uiEventArgs.Data;
                }
                catch (InvalidCastException)
                {
                    TargetAssignmentType = 0;
                }
            }

            TargetAssignmentType = assignmentType;
        }
    }
}
