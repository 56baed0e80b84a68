/*
 * Handles three jobs in the assignment popup: removing a remote area from the selected sensor,
 * range selection of assignable items across leaf areas, and creating a new zone whose settings
 * follow the selected output row. Selection state is shared through lastSelectedObject (the range
 * anchor), SelectedAssignableObjects and the per-UIContext IsSelected flags. Every selection pass
 * clears the earlier selection and then rebuilds it. CloseAssignmentView resets that state and
 * publishes a close event. CanAddNewZone gates AddNewZoneInSelectedArea, which works out load
 * type, voltage, feed, AFCI and emergency mode from selectedRow, calls a create helper and then
 * assigns the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews.Interfaces;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class AssignmentViewModel : TreeViewModel
    {
        #region Methods

        /// <summary>
        /// Removes the given area from the selected row's remote areas. SelectedRow must be a
        /// SensorModelView, because the direct cast throws otherwise and only
        /// PreValidationException is caught. Arguments that are not areas are ignored.
        /// </summary>
        private void UnassignAreaFromSensor(DomainObjectModelViewBase modelView)
        {
            try
            {
                var selectedAreaModelView = modelView as AreaModelView;
                if (selectedAreaModelView != null)
                {
                    var sensorModelView = (SensorModelView)SelectedRow;
                    sensorModelView.UnassignRemoteAreaAssociation(selectedAreaModelView.Area);
                    // Close the popup once the sensor has no remote areas left.
                    if (!sensorModelView.RemoteAreasCollection.Any())
                        CloseAssignmentView(null);
                }
            }
            catch (PreValidationException ex)
            {
                // A failed pre-validation is logged and the popup is closed instead of rethrowing,
                // so the view never stays open in a half-updated state.
                Log.LogError(ex, "Sensor Un-Assignment aborted");
                CloseAssignmentView(null);
            }
        }

        /// <summary>
        /// Passes true for isUpdateLastSelectedObject. Given the check at the end of the overload,
        /// this leaves lastSelectedObject unchanged, so the range anchor stays where it was.
        /// </summary>
        private void MultipleSelection(object parameter)
        {
            MultipleSelection(parameter, true);
        }

        /// <summary>
        /// Runs the range selection only when the clicked item and the anchor are both areas or
        /// both non-areas. Mixing an area with an item does nothing here.
        /// </summary>
        private void SelectMultipleAndRetainPreviousSelection(object parameter)
        {
            var currentSelectedObject = parameter as AreaModelView;
            var lastSelectedObjec = lastSelectedObject as AreaModelView;
            if ((currentSelectedObject != null && lastSelectedObjec != null) || (currentSelectedObject == null && lastSelectedObjec == null))
                MultipleSelection(parameter, true);
        }
        /// <summary>
        /// Rebuilds the selection from the anchor (lastSelectedObject) to the clicked item.
        /// lastSelectedObject is reassigned only when isUpdateLastSelectedObject is false, and both
        /// callers shown pass true.
        /// </summary>
        private void MultipleSelection(object parameter, bool isUpdateLastSelectedObject)
        {
            var selectedModelView = parameter as DomainObjectModelViewBase;
            if (selectedModelView != null)
            {
                // A non-area item is located within its nearest ancestor area, and that area's
                // filtered list decides whether the click counts.
                if (selectedModelView.ObjectType != ObjectType.Area)
                {
                    AreaModelView selectedAreaModelView = GetParentAreaModelView(selectedModelView);
                    // Multi-level switch-leg mode is turned on when either the anchor or the
                    // clicked item uses it.
                    bool isMultilevelSwitchlegSelectionEnabled = IsMultiLevelHierarchyUsedForSwitchLegForSelection(lastSelectedObject);
                    if (!isMultilevelSwitchlegSelectionEnabled)
                        isMultilevelSwitchlegSelectionEnabled = IsMultiLevelHierarchyUsedForSwitchLegForSelection(selectedModelView);
                    bool isAssignableObjectVisible = false;
                    // In multi-level mode a switch leg counts as visible when its associated zone
                    // is in the area's filtered list. Otherwise the check falls back to the leg
                    // itself.
                    if (selectedModelView.ObjectType == ObjectType.SwitchLeg && isMultilevelSwitchlegSelectionEnabled)
                    {
                        var zone = ((SwitchLegModelView)selectedModelView).AssociatedZone;
                        isAssignableObjectVisible = selectedAreaModelView.FilteredAssignableObjectCollection.Contains(zone);
                    }
                    if (!isAssignableObjectVisible)
                    {
                        isAssignableObjectVisible = selectedAreaModelView.FilteredAssignableObjectCollection.Contains(selectedModelView);
                    }

                    // Items that are not visible in the area's filtered list leave the selection
                    // untouched. The property-changed event at the end is still raised.
                    if (isAssignableObjectVisible)
                    {
                        DeselectAllPreviouslySelectedDevices();
                        // With a non-area anchor, everything between the anchor and the click is
                        // selected. With an area anchor, the clicked item is just added. A range
                        // is built only when the item sits in a leaf area.
                        if (!(lastSelectedObject is AreaModelView))
                        {
                            if (selectedAreaModelView != null && selectedAreaModelView.IsLeaf)
                            {
                                List<DomainObjectModelViewBase> assignableObjects = null;
                                // Collects the assignable items of every leaf area under the root,
                                // then expands each zone into its assignable switch legs. Example:
                                // leaf A holds zone Z with legs L1 and L2, and leaf B holds leg
                                // L3, giving L1, L2, L3 as the range source.
                                if (isMultilevelSwitchlegSelectionEnabled && ((lastSelectedObject?.ObjectType == ObjectType.SwitchLeg
                                    || selectedModelView?.ObjectType == ObjectType.SwitchLeg)))
                                {
                                    assignableObjects = (from areaModelView
                                                        in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas()
                                                         from assignableObjectModelView
                                                         in areaModelView.AssignableItemsCollection
                                                         select assignableObjectModelView).OfType<DomainObjectModelViewBase>().ToList();

                                    // Items that are neither zones nor switch legs become null
                                    // through the as-cast, and OfType drops them.
                                    assignableObjects = (from assignableObjectModelView
                                                         in assignableObjects
                                                         from switchLeg
                                                          in assignableObjectModelView is ZoneModelView ?
                                                             ((ZoneModelView)assignableObjectModelView).AssignableSwitchLegModelViewCollection.ToList() :
                                                             new List<SwitchLegModelView> { assignableObjectModelView as SwitchLegModelView }
                                                         select switchLeg).OfType<DomainObjectModelViewBase>().ToList();
                                }
                                else if (!selectedAreaModelView.FilteredAssignableObjectCollection.Contains(lastSelectedObject))
                                {
                                    // When the anchor is not in this area's filtered list, the
                                    // range can cross areas. The source list is therefore the
                                    // filtered items of all leaf areas, in the order
                                    // GetAllLeafAreas returns them.
                                    assignableObjects = (from areaModelView
                                                        in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas()
                                                         from assignableObjectModelView
                                                         in areaModelView.FilteredAssignableObjectCollection
                                                         select assignableObjectModelView).ToList();
                                }
                                else
                                {
                                    // When the anchor is in the same area, that area's own
                                    // filtered list is the range source.
                                    assignableObjects = selectedAreaModelView.FilteredAssignableObjectCollection;
                                }
                                if (assignableObjects != null)
                                {
                                    SelectAllAssignableObjectsInBetween(assignableObjects, lastSelectedObject, selectedModelView);
                                }

                                // After the leaf items are selected, the selection is reflected up
                                // the area hierarchy.
                                SelectAreaHiearchyForSelectedLeafAreas();
                            }
                        }
                        else
                        {
                            selectedModelView.IsSelected[UIContext] = true;
                            SelectedAssignableObjects.Add(selectedModelView);
                        }
                        if (!isUpdateLastSelectedObject)
                        {
                            lastSelectedObject = selectedModelView;
                        }
                    }
                }
                else
                {
                    // Clicking an area clears the selection first. With no area anchor, every
                    // device in that area is selected. With an area anchor, the devices in the
                    // areas between the two are selected.
                    DeselectAllPreviouslySelectedDevices();

                    AreaModelView currentSelectedObject = (AreaModelView)selectedModelView;
                    AreaModelView lastSelectedObjec = lastSelectedObject as AreaModelView;
                    if (lastSelectedObjec == null)// Just Area is selected
                    {
                        SelectAllDevicesInArea(currentSelectedObject);
                    }
                    else //intermediate area is selected
                    {
                        SelectAllDevicesInBetweenAreas(currentSelectedObject, lastSelectedObjec);
                        SelectAreaHiearchyForSelectedLeafAreas();
                    }
                    if (!isUpdateLastSelectedObject)
                    {
                        lastSelectedObject = currentSelectedObject;
                    }
                }
            }
            // Raised on every call, even when the parameter is not a model view or nothing
            // changed, so bindings always re-read the value.
            RaisePropertyChangedEvent("IsMultipleObjectsSelected");
        }

        /// <summary>
        /// Walks up ParentModelView one level per call until it reaches an AreaModelView. It
        /// expects every item passed in to have an area ancestor.
        /// </summary>
        protected AreaModelView GetParentAreaModelView(DomainObjectModelViewBase selectedModelView)
        {
            AreaModelView selectedAreaModelView = selectedModelView.ParentModelView as AreaModelView;
            if (selectedAreaModelView == null)
            {
                selectedAreaModelView = GetParentAreaModelView(selectedModelView.ParentModelView);
            }
            return selectedAreaModelView;
        }

        /// <summary>
        /// Clears the anchor so the next selection starts fresh. It then deselects everything,
        /// resets the target type and closes the named popup view. Finally it publishes
        /// CloseAssignmentViewPopup for this UIContext so other listeners can react.
        /// </summary>
        protected virtual void CloseAssignmentView(object parameter)
        {
            IsPopupOpened = false;
            lastSelectedObject = null;
            DeselectAllPreviouslySelectedDevices();
            TargetAssignmentType = AssignmentTypeEnum.Undefined;
            ClosePopupView("AssignmentView");

            var uiCommonEvent = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CloseAssignmentViewPopup);
            EventMessenger.PublishUICommunicationEvent(uiCommonEvent);
        }

        public ICommand AddNewZoneCommand { get; private set; }

        /// <summary>
        /// Rules, in order. A switch-leg controller is refused when the target type is
        /// UnitBallasts, buttons or sensors, when PowerModule is its only load type, or when its
        /// enclosure or station is blocked; otherwise it is allowed if it has a device. A
        /// zone-control UI is allowed when its assigned controller has at least one load type. A
        /// link is allowed for ballast link types unless the target is one of those three types.
        /// </summary>
        public bool CanAddNewZone
        {
            get
            {
                var switchLegControllerModelView = selectedRow as SwitchLegControllerModelView;

                if (switchLegControllerModelView != null)
                {
                    if (TargetAssignmentType == AssignmentTypeEnum.UnitBallasts || TargetAssignmentType == AssignmentTypeEnum.buttons ||
                        TargetAssignmentType == AssignmentTypeEnum.sensors)
                        return false;

                    // A controller without a device falls through to the later checks. None of
                    // them match a controller, so the result is false.
                    if (switchLegControllerModelView.DeviceModelView != null)
                    {
                        var enclosureModelView = ((DomainObjectModelViewBase)switchLegControllerModelView.DeviceModelView).ParentModelView as EnclosureModelView;
                        var controlStationModelView = ((DomainObjectModelViewBase)switchLegControllerModelView.DeviceModelView).ParentModelView as ControlStationModelView;

                        // Example: a list holding only PowerModule returns false, while a list
                        // holding PowerModule plus another type continues to the next check.
                        if (switchLegControllerModelView.ControllableLoadTypeList != null && switchLegControllerModelView.ControllableLoadTypeList.Count == 1 && switchLegControllerModelView.ControllableLoadTypeList.Contains(LoadType.PowerModule))
                            return false;

                        if (CanNotAddNewZoneForDevice(enclosureModelView, controlStationModelView))
                            return false;

                        return true;
                    }
                }
              
                var zoneControlUIModelView = selectedRow as ZoneControlUIModelView;
                if (zoneControlUIModelView != null && zoneControlUIModelView.AssignedSwitchLegControllerModelView != null && zoneControlUIModelView.AssignedSwitchLegControllerModelView.ControllableLoadTypeList != null 
                    && zoneControlUIModelView.AssignedSwitchLegControllerModelView.ControllableLoadTypeList.Count > 0)
                    return true;

                var linkModelView = selectedRow as LinkModelView;
                if (linkModelView != null )
                {
                    if( TargetAssignmentType == AssignmentTypeEnum.UnitBallasts || TargetAssignmentType == AssignmentTypeEnum.buttons ||
                        TargetAssignmentType == AssignmentTypeEnum.sensors)
                        return false;

                    if (linkModelView.LinkType.IsLinkTypeBallast())
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True means a zone may not be added. Enclosures are blocked when they are a
        /// GreenPowerGateway and the target is not PowerConsumingDevice, when they are link
        /// enclosures, or when their device type matches the listed one. For a control station,
        /// only the type of its first device decides, blocking thermostats.
        /// </summary>
        private bool CanNotAddNewZoneForDevice(EnclosureModelView enclosure, ControlStationModelView controlStation)
        {
            if (enclosure != null)
            {
                if ((enclosure.EnclosureType == EnclosureType.GreenPowerGateway && targetAssignmentType != AssignmentTypeEnum.PowerConsumingDevice
                    || enclosure.EnclosureType == EnclosureType.LinkEnclosure) || enclosure?.EnclosureDeviceInfo?.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.OblaniaLAM)
                    return true;
            }

            if (controlStation != null)
                return ((Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType)controlStation.DeviceModelViewCollection[0].DeviceType).IsThermostat();
            return false;
        }

        /// <summary>
        /// Does nothing without a SelectedArea. Each branch of the switch on selectedRow fills in
        /// defaults that the later steps apply to the new zone.
        /// </summary>
        private void AddNewZoneInSelectedArea(object parameter)
        {

            LoadType loadType = LoadType.None;
            DeviceModelViewBase enclosureDeviceModelView = null;
            VoltageTypes voltageType = VoltageTypes.NA;
            var availableVoltages = ProjectModelView.GetInstance.AvailableVoltages;
            var sameFeedRequired = false;
            var hasHPSensor = false;
            var isAFCIRequired = false;
            if (SelectedArea != null)
            {
                var intensityLoadTypeCollection = from list in ApplicationViewModel.Instance.GetIntensityLoadTypesWithDisplayString()
                                                  select list.Value;

                switch (selectedRow)
                {
                    // Applies only when the controller's parent is an enclosure device. A power
                    // panel forces its own supported voltage. Any other case picks a voltage
                    // compatible with the project's available voltages and the default load type.
                    case SwitchLegControllerModelView switchLegControllerModelView:
                        if (switchLegControllerModelView.ParentModelView is EnclosureDeviceModelView)
                        {
                            enclosureDeviceModelView = switchLegControllerModelView.ParentModelView as EnclosureDeviceModelView;
                            sameFeedRequired = enclosureDeviceModelView.SameFeedRequired;
                            var enclosureModelView = enclosureDeviceModelView.ParentModelView as EnclosureModelView;
                            isAFCIRequired = enclosureModelView != null && enclosureModelView.IsAFCIRPMPanel;
                            loadType = DevicePropertiesHelper.GetDefaultLoadType(switchLegControllerModelView);
                            if (enclosureModelView != null && enclosureModelView.EnclosureType.IsAPowerPanel())
                                voltageType = (VoltageTypes)((EnclosureModelView)enclosureDeviceModelView.ParentModelView).PowerPanelModelSolution.SupportedVoltage;
                            else
                                voltageType = GetCompatibleVoltage(availableVoltages, switchLegControllerModelView, loadType);
                        }
                        break;
                    // Applies only when a controller is assigned and the parent is a
                    // control-station device. The voltage comes from that assigned controller.
                    case ZoneControlUIModelView zoneControlUIModelView:
                        if (zoneControlUIModelView.AssignedSwitchLegControllerModelView != null && zoneControlUIModelView.ParentModelView is ControlStationDeviceModelView)
                        {
                            enclosureDeviceModelView = zoneControlUIModelView.ParentModelView as ControlStationDeviceModelView;
                            sameFeedRequired = enclosureDeviceModelView.SameFeedRequired;
                            loadType = DevicePropertiesHelper.GetDefaultLoadType(zoneControlUIModelView);
                            voltageType = GetCompatibleVoltage(availableVoltages, zoneControlUIModelView.AssignedSwitchLegControllerModelView, loadType);
                        }
                        break;
                    // Uses the first compatible load type as the default and passes the full list
                    // for a product-specific choice. With no compatible types, loadType stays None
                    // and nothing is created.
                    case LinkModelView linkModelView:
                        var compitableLoadTypes = linkModelView.LinkType.GetCompatibleLoadTypeForBallastLinkType();
                        if (compitableLoadTypes.Any())
                            loadType = DefaultLoadHelper.GetLoadTypeForCurrentProduct(compitableLoadTypes.First(), compitableLoadTypes.ToList());
                        enclosureDeviceModelView = linkModelView.OwnerLinkNode.ParentModelView as DeviceModelViewBase;
                        break;
                }
                // In an area excluded from the view, a controllable load needs the user's
                // confirmation, and declining aborts before anything is created.
                if (SelectedArea.IsAreaExcludedFromVue())
                {
                    if (ExcludedAreaFromVueHelper.IsLoadTypeControllable(loadType) && !ExcludedAreaFromVueHelper.GetUserResponse())
                        return;
                }

                // A None load type ends here without effect. This happens, for example, for a
                // controller whose parent is not an enclosure device.
                if (loadType != LoadType.None)
                {
                    // HVAC zones go through their own helpers, depending on whether the device is
                    // an enclosure device or a control-station device. For any other device, such
                    // as a link, nothing is created.
                    if (loadType == LoadType.GenericHVAC)
                    {
                        if (enclosureDeviceModelView is EnclosureDeviceModelView)
                        {
                            AssignItems(AddNewHVACZone(), true);
                        }
                        else if (enclosureDeviceModelView is ControlStationDeviceModelView)
                        {
                            AddAndAssignNewHVACZone();
                        }
                    }
                    else
                    {
                        string sameFeed = null;
                        // Copies the feed of the first same-feed controller that already has an
                        // assigned switch leg, so the new leg shares that feed. If none has one,
                        // sameFeed stays null and no feed is set.
                        if (enclosureDeviceModelView != null && sameFeedRequired)
                        {
                            var sameFeedZoneModel = enclosureDeviceModelView.SwitchLegControllersForWhichSameFeedIsRequired;
                            if (sameFeedZoneModel.Count > 0)
                            {
                                var availableSwitchlegController = sameFeedZoneModel.FirstOrDefault(swlc => swlc.AssignedSwitchLeg != null);
                                sameFeed = availableSwitchlegController?.AssignedSwitchLeg.Feed;
                            }
                        }
                        // hasHPSensor becomes true when the device has an association with a
                        // high-power sensor, or when the first non-smart assigned leg is in
                        // emergency mode. For LP dimming panels, the legs come from every dimmer
                        // pack in the panel instead of only this device's local legs.
                        if (enclosureDeviceModelView != null && loadType.SupportsEmergencyMode())
                        {
                            var assignedSwitchLegs = enclosureDeviceModelView.LocallyAssignedSwitchLegs.Where(swl => !swl.IsSmartLoad);
                            var isLocallyAssignedLpDimmingZone = enclosureDeviceModelView.DeviceSensorAssociationModelViewCollection.Any(association => association.AssociatedSensor != null && (association.AssociatedSensor.SensorInfo.SensorTypes & SensorTypes.HighPowerSensor) != 0);
                            if (enclosureDeviceModelView.ParentModelView is EnclosureModelView && ((EnclosureModelView)enclosureDeviceModelView.ParentModelView).IsLPDimmingPanel)
                            {
                                assignedSwitchLegs = ((EnclosureModelView)enclosureDeviceModelView.ParentModelView).DeviceModelViewCollection.Where(enclosureDevice =>
                                    enclosureDevice.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DimmerPack).SelectMany(enclosureDevice => enclosureDevice.AssignedSwitchLegs).Where(swl => !swl.IsSmartLoad);
                            }
                            hasHPSensor = isLocallyAssignedLpDimmingZone | (assignedSwitchLegs.Any() && assignedSwitchLegs.First().EmergencyModeType);
                        }

                        ZoneModelView gweNewZone = null;
                        try
                        {
                            // Load types outside the intensity list go to the white-tune helper or
                            // the linear/smart-lamp helper. A type that matches neither leaves
                            // gweNewZone null, so nothing is assigned.
                            if (!intensityLoadTypeCollection.Any(value => value == loadType))
                            {
                                if (loadType.IsIntensityLoadTypeOnlyForWhiteTune())
                                {
                                    gweNewZone = AddWhiteTuningLoad(loadType, voltageType);
                                }
                                else if (loadType.IsOblaniaLinearOrSmartLamp())
                                {
                                    gweNewZone = AddOblaniaLoad(loadType, voltageType, enclosureDeviceModelView != null ? enclosureDeviceModelView.ModelInfo.IsKitKatPowerSupply() : false);
                                }

                            }
                            else
                            {
                                gweNewZone = AddNewZoneAndLoad(loadType, voltageType, enclosureDeviceModelView);
                            }
                            // The feed and AFCI apply to the zone's last assigned switch leg,
                            // which is the leg just added. Emergency mode is only raised, never
                            // cleared: a true value stays true.
                            if (gweNewZone != null)
                            {
                                if (sameFeed != null)
                                    gweNewZone.GetAssignedSwitchLegModelViews().Last().Feed = sameFeed;

                                if (isAFCIRequired)
                                {
                                    gweNewZone.GetAssignedSwitchLegModelViews().Last().AFCI = true;
                                }
                                if (!gweNewZone.EmergencyModeType.GetValueOrDefault())
                                {
                                    gweNewZone.EmergencyModeType = hasHPSensor;
                                }

                                // Zone targets and zone-control UI rows get the zone itself.
                                // Controller and link rows get the zone's last zonable item.
                                if (TargetAssignmentType == AssignmentTypeEnum.Zones)
                                    Assign(gweNewZone);
                                else if (selectedRow is SwitchLegControllerModelView || selectedRow is LinkModelView)
                                    Assign(gweNewZone.AssociatedZonableModelViewCollection.Last());
                                else if (selectedRow is ZoneControlUIModelView)
                                    Assign(gweNewZone);
                            }
                        }
                        catch (PreValidationException exception)
                        {
                            // Pre-validation failures are shown to the user as an error dialog
                            // instead of being thrown.
                            MessageDialogService.ShowError(exception.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For an enclosure device that supports only one zone, the zone and load type of its last
        /// assigned switch leg are reused, so a new leg is added to that zone. Emitters always get
        /// a new emitter, and its zone is returned. Otherwise a zone is created when none was
        /// reused, and a switch leg is added, with the voltage passed only when it is not NA.
        /// </summary>
        private ZoneModelView AddNewZoneAndLoad(LoadType loadType, VoltageTypes voltage, DeviceModelViewBase device)
        {
            var zone = (ZoneModelView)null;

            if (device is EnclosureDeviceModelView enclosureDeviceModelView && SupportsOnlyOneZone(enclosureDeviceModelView.EnclosureDeviceType))
            {
                var zoneControlUIModelView = enclosureDeviceModelView.AssignedSwitchLegs.LastOrDefault();
                if (zoneControlUIModelView != null)
                {
                    zone = zoneControlUIModelView.AssociatedZone;
                    loadType = zoneControlUIModelView.LoadType;
                }
            }

            if (loadType == LoadType.Emitter)
            {
                zone = SelectedArea.AddNewEmitterModelView().AssociatedZone;
            }
            else
            {
                if (zone == null)
                { zone = SelectedArea.AddNewZoneModelView(); }
                var sw = (voltage == VoltageTypes.NA) ?
                                             zone.AddNewSwitchLegAndAssign(loadType) :
                                             zone.AddNewSwitchLegAndAssign(loadType, voltage, 0);
            }

            return zone;
        }

        #endregion Methods

    }
}
