/*
 * Keeps an area's statistics consistent along the area tree and drives several cross-object
 * updates. Handlers on the area, its domain object, control stations, engravable devices,
 * power-supply links and daylighting regions turn property and collection changes into signed
 * increments on descendant counters, or into recomputed sums that walk up through
 * ParentAreaModelView to the root. Zone duplication asks the domain object for copies in this area
 * and only then fetches their model views, so the domain copy exists before its view is requested.
 * Firmware-upgrade selections flow down recursively through child areas and enclosures, while a
 * parent's checkbox takes the shared value, or null when the relevant sibling areas disagree.
 */
#pragma warning disable 169
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Windows;
using System;
using System.Windows.Controls;

namespace Belridor.Gulliver.ModelViews
{

    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport,
     IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>,
    IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>,
    ISharedSceneParentModelView
    {
        #region Area filtering

        /// <summary>
        /// Returns true when at least one zone in AllZoneModelViewList has the given control type,
        /// and at least one zone either sits in an area whose DescendantActiveZoneObjectCount is
        /// zero or has that type and a preset assignment. The two Any calls are independent, so the
        /// matching zone and the active zone may be different zones. An empty list yields false.
        /// </summary>
        private bool AreZonesOfControlTypePresent(ControlType controlType)
        {
            var allZones = AllZoneModelViewList;
            return allZones.Any(zone => zone.ControlType == controlType) // some zones of the control type
                && allZones.Any(zone => zone.AreaModelView.DescendantActiveZoneObjectCount == 0
                    || (zone.ControlType == controlType && zone.AssociatedPresetAssignmentModelView != null)); // some of the zone of the control type present in this area are active
        }

        /// <summary>
        /// Same two-part test as AreZonesOfControlTypePresent, but only for chroma control types,
        /// and a zone counts as active through HasProgramming instead of a preset assignment. Any
        /// other control type returns false without reading the zone list.
        /// </summary>
        private bool AreChromaZonesofControlTypePresent(ControlType controlType)
        {
            if (controlType.IsChromaZoneControlType())
            {
                var allZones = AllZoneModelViewList;
                return allZones.Any(zone => zone.ControlType == controlType) // some zones of the control type
                    && allZones.Any(zone => zone.AreaModelView.DescendantActiveChromaZoneObjectCount == 0
                        || (zone.ControlType == controlType && zone.HasProgramming)); // some of the zone of the control type present in this area are active
            }

            return false;
        }

        #endregion Area filtering

        #region HVAC Shades

        /// <summary>
        /// Collects single-set-point HVAC zones whose first assigned switch leg is attached to a
        /// controller. Zones with no switch legs are dropped by the Any check before First runs, so
        /// First is never called on an empty sequence here.
        /// </summary>
        private List<ZoneModelView> GetAllAssignedPhantomHVACZones()
        {
            return DescendantAllSingleSetPointHvacZones.Values.Where(zone => zone.GetAssignedSwitchLegModelViews().Any() && zone.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo != null).ToList();
        }

        /// <summary>
        /// Maps each zone's first switch leg to its controller's parent, keeps only device model
        /// views and removes duplicates, so a device serving several zones appears once. Every
        /// input zone must meet the GetAllAssignedPhantomHVACZones condition, because First and
        /// SwitchLegControllerAssignedTo are used here without checks.
        /// </summary>
        private static List<DeviceModelViewBase> GetAllDevicesWithPhantomHVACZonesAssigned(List<ZoneModelView> assignedHVACZones)
        {
            return assignedHVACZones.Select(zone => zone.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.ParentModelView).OfType<DeviceModelViewBase>().Distinct().ToList();
        }

        /// <summary>
        /// Points every device in the group back at that group, so each device's
        /// DeviceGroupModelView matches the collection that holds it.
        /// </summary>
        private static void UpdateDeviceGroupModelViewForDeviceModelView(DeviceGroupModelViewBase deviceGroupModelView)
        {
            foreach (var deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
            {
                deviceModelView.DeviceGroupModelView = deviceGroupModelView;
            }
        }

        #endregion HVAC Shades

        #region Selected Row Property

        /// <summary>
        /// Clears the row selection by storing int.MinValue, which no real row index can equal, and
        /// flags the index as varying.
        /// </summary>
        public void ResetSelectedRowIndex()
        {
            this.SelectedRowIndex = int.MinValue;
            this.IsVaryingRowIndex = true;
        }

        #endregion Selected Row Property

        #region ModelView Update Count Methods

        /// <summary>
        /// Creates duplicateCount copies of the source's domain object inside this area. It returns
        /// one model view per copy, taken from ModelViewCache in the order the domain layer
        /// produced the copies.
        /// </summary>
        public IEnumerable<T> DuplicateObject<T>(T sourceObjectModelView, int duplicateCount) where T : DomainObjectModelViewBase
        {
            var newObjects = new List<T>();

            foreach (var dupObject in sourceObjectModelView.DomainObject.DuplicateObjects(this.Area, duplicateCount))
            {
                var dupObjectModelView = ModelViewCache.GetModelView<T>(dupObject);
                newObjects.Add(dupObjectModelView);
            }

            return newObjects;
        }

        /// <summary>
        /// Zone variant of DuplicateObject. Views come from this area's ZoneModelViewCollection
        /// rather than the global cache, and each copy is prepared for link assignment before it is
        /// returned.
        /// </summary>
        private IEnumerable<ZoneModelView> DuplicateZone(ZoneModelView sourceZoneModelView, int duplicateCount)
        {
            var newZoneModelViews = new List<ZoneModelView>();

            foreach (Zone dupZone in sourceZoneModelView.Zone.DuplicateObjects(this.Area, duplicateCount))
            {
                var dupZoneModelView = this.ZoneModelViewCollection.GetModelView(dupZone);
                dupZoneModelView.SetUpZoneForLinkAssignment();
                newZoneModelViews.Add(dupZoneModelView);
            }

            // Raised once after all copies exist rather than once per copy.
            OnPropertyChanged("ZonesCollection");

            return newZoneModelViews;
        }

        /// <summary>
        /// Duplicates a shade zone and, when the source belongs to a shade group, assigns every
        /// copy to that same group before fetching its view.
        /// </summary>
        private IEnumerable<ShadeZoneModelView> DuplicateShadeZone(ShadeZoneModelView sourceZoneModelView, int duplicateCount)
        {
            var newShadeZoneModelViews = new List<ShadeZoneModelView>();

            // ToList materializes all copies first, so the group assignment below does not run
            // while the duplication sequence is still being enumerated.
            foreach (var dupShadeZone in sourceZoneModelView.ShadeZone.DuplicateObjects(this.Area, duplicateCount).Cast<ShadeZone>().ToList())
            {
                if (sourceZoneModelView.ShadeZone.ShadeGroupAssignedTo != null)
                {
                    sourceZoneModelView.ShadeZone.ShadeGroupAssignedTo.AssignZone(dupShadeZone);
                }

                // The as cast yields null for a view that is not a ShadeZoneModelView, and that
                // null is added to the result unchanged.
                var dupShadeZoneModelView = this.ZoneModelViewCollection.GetModelView(dupShadeZone) as ShadeZoneModelView;
                newShadeZoneModelViews.Add(dupShadeZoneModelView);
            }

            return newShadeZoneModelViews;
        }

        #endregion ModelView Update Count Methods

        #region Event handlers

        /// <summary>
        /// Reacts to the area's own domain properties: occupancy group assignment and the two
        /// daylighting settings.
        /// </summary>
        private void Area_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OccupancyGroupAssignedTo":
                    // Reset in both branches, so a removed or replaced group never leaves the
                    // previous group's view behind.
                    this.OccupancyGroupModelView = null;

                    if (Area.OccupancyGroupAssignedTo != null)
                    {
                        AreaOccupancySettings.OnPropertyChanged("OccupancyGroupName");
                        OnPropertyChanged("OccupancyGroupModelView");
                    }
                    else
                    {
                        // With no occupancy group left, the name and view notifications are
                        // still raised so bindings show the removal.
                        AreaOccupancySettings.OnPropertyChanged("OccupancyGroupName");
                        OnPropertyChanged("OccupancyGroupModelView");
                    }
                    break;

                case "DaylightingDesignType":
                    // Only the design type affects IsDaylightingArea, so only this case raises it.
                    // Both daylighting cases recompute the dimming area count.
                    OnPropertyChanged("IsDaylightingArea");
                    RecalculateDescendantDimmingDaylightingAreaCount();
                    break;

                case "DaylightingType":
                    RecalculateDescendantDimmingDaylightingAreaCount();
                    break;
            }
        }

        /// <summary>
        /// Runs the base handling first, then forwards template-state changes up the tree.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            if (e.PropertyName == "IsAreaTemplateValid" || e.PropertyName == "IsInstanceArea" || e.PropertyName == "IsTemplateArea")
            {
                if (!this.IsRoot)
                {
                    // Re-raising starts at the parent, because this view has already received the
                    // event from its own domain object. The root has no parent to notify.
                    this.ParentAreaModelView.RaisePropertyChangedRecursivelyTillRootArea(e.PropertyName);
                }

                if (e.PropertyName == "IsAreaTemplateValid")
                {
                    // A validity change also affects IsAreaMissingDevices, and that one is raised
                    // starting at this area itself.
                    this.RaisePropertyChangedRecursivelyTillRootArea("IsAreaMissingDevices");
                }
            }
            else if (e.PropertyName == "TemplateUsedID")
            {
                OnPropertyChanged("SelectedAreaTemplate");
            }
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps a single registration, so calling this repeatedly
        /// does not stack handlers or handle each event twice.
        /// </summary>
        protected void ResubscribeAreaPropertyChange()
        {
            UnSubscribeAreaPropertyChange();
            SubscribeAreaPropertyChange();
        }

        /// <summary>
        /// Adding a power-supply link association uses up one unassigned plug-in power supply, so
        /// the count drops by one, and removal gives it back. Replace, Move and Reset actions leave
        /// the count unchanged.
        /// </summary>
        protected void PowerSupplyLinkAssociationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    UpdateUnassignedPluginPowerSupplyCount(-1);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    UpdateUnassignedPluginPowerSupplyCount(1);
                    break;
            }
        }

        /// <summary>
        /// Follows a plug-in power supply's link associations, so that assigning it to a link
        /// updates the area's count of unassigned plug-in power supplies.
        /// </summary>
        protected void AddPowerSupplyLinkAssociationCollectionChange(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            enclosureDeviceModelView.PowerSupplyLinkAssociationModelViewCollection.CollectionChanged += PowerSupplyLinkAssociationModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Stops following the power supply's link associations.
        /// </summary>
        protected void RemovePowerSupplyLinkAssociationCollectionChange(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            enclosureDeviceModelView.PowerSupplyLinkAssociationModelViewCollection.CollectionChanged -= PowerSupplyLinkAssociationModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Keeps the ordered and engraved counters in step with one control-station device. The
        /// counters are keyed by device Id.
        /// </summary>
        private void engravable_Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast with as and used without a null check, so this handler relies on
            // being attached only to control-station devices.
            var controlStationDevice = sender as ControlStationDeviceModelView;

            if (e.PropertyName == "IsDeviceOrderedForEngraving")
            {
                // A null order flag counts as not ordered, so a change to null takes the decrement
                // path.
                if (controlStationDevice.IsDeviceOrderedForEngraving.HasValue && controlStationDevice.IsDeviceOrderedForEngraving.Value)
                {
                    // For example, when a device that already carries an engraving code becomes
                    // ordered, both ordered counts rise by 1. Clearing the order later lowers both
                    // by 1.
                    UpdateDescendantOrderedEngravableDeviceCount(1, controlStationDevice.Id);

                    if (controlStationDevice.AppliedEngravingCode != EngravingCodeType.NONE)
                    {
                        UpdateDescendantOrderedEngravedDeviceCount(1, controlStationDevice.Id);
                    }
                }
                else
                {
                    UpdateDescendantOrderedEngravableDeviceCount(-1, controlStationDevice.Id);

                    if (controlStationDevice.AppliedEngravingCode != EngravingCodeType.NONE)
                    {
                        UpdateDescendantOrderedEngravedDeviceCount(-1, controlStationDevice.Id);
                    }
                }
            }
            else if (e.PropertyName == "AppliedEngravingCode")
            {
                // Read once so both branches use the same order state. The engraved count always
                // changes here, while the ordered-engraved count changes only for ordered devices.
                bool isOrderedForEngraving = controlStationDevice.IsDeviceOrderedForEngraving.HasValue && controlStationDevice.IsDeviceOrderedForEngraving.Value;

                if (controlStationDevice.AppliedEngravingCode != EngravingCodeType.NONE)
                {
                    UpdateDescendantEngravedDeviceCount(1, controlStationDevice.Id);

                    if (isOrderedForEngraving)
                    {
                        UpdateDescendantOrderedEngravedDeviceCount(1, controlStationDevice.Id);
                    }
                }
                else
                {
                    UpdateDescendantEngravedDeviceCount(-1, controlStationDevice.Id);

                    if (isOrderedForEngraving)
                    {
                        UpdateDescendantOrderedEngravedDeviceCount(-1, controlStationDevice.Id);
                    }
                }
            }
        }

        //Adds an Event handler for a Device's PropertyChanged event.
        public void AddPropertyChangeAndUpdateEngravableDeviceCount(DeviceModelViewBase device)
        {
            // If single device enclosure, Group Migration (or) Control Station,
            if ((device.ParentModelView is ControlStationModelView) && (device.ParentModelView as ControlStationModelView).IsSingleChildDeviceEngravable)
            {
                // Removing before adding guarantees exactly one registration, so a second call for
                // the same device does not double-count later property changes.
                device.PropertyChanged -= new PropertyChangedEventHandler(engravable_Device_PropertyChanged);
                device.PropertyChanged += new PropertyChangedEventHandler(engravable_Device_PropertyChanged);

                // Seeds the counters from the device's current state, because the handler only
                // sees later changes. Every such device counts as engravable, and engraved ones
                // also count as engraved. A device counts as ordered only when the order flag is
                // initialized and holds true.
                UpdateDescendantEngravableDeviceCount(1, device.Id);

                // A device under such a control station is treated as a
                // ControlStationDeviceModelView. The property reads below do not check the cast
                // result for null.
                var controlStationDeviceModelView = device as ControlStationDeviceModelView;

                if (controlStationDeviceModelView.IsEngraved)
                {
                    UpdateDescendantEngravedDeviceCount(1, device.Id);
                }

                if (controlStationDeviceModelView.IsDeviceOrderedForEngravingInitialized)
                {
                    if (controlStationDeviceModelView.IsDeviceOrderedForEngraving.HasValue)
                    {
                        if (controlStationDeviceModelView.IsDeviceOrderedForEngraving.Value)
                        {
                            UpdateDescendantOrderedEngravableDeviceCount(1, device.Id);

                            if (controlStationDeviceModelView.IsEngraved)
                            {
                                UpdateDescendantOrderedEngravedDeviceCount(1, device.Id);
                            }
                        }
                    }
                }
            }
        }

        //Remove the PropertyChanged Eventhandler for the device engraving.
        public void RemovePropertyChangeAndUpdateEngravableDeviceCount(DeviceModelViewBase device)
        {
            //Checks if the device has already been deleted or not
            if (DescendantEngravableDevices.ContainsKey(device.Id))
            {
                device.PropertyChanged -= new PropertyChangedEventHandler(engravable_Device_PropertyChanged);

                // Undoes each count the device contributed. Every keyed collection is checked
                // first, so a counter drops only for a device it actually holds.
                UpdateDescendantEngravableDeviceCount(-1, device.Id);

                //Check if that keypad was previously ordered for engraving or not
                if (DescendantOrderedEngravableDeviceCount > 0 && DescendantOrderedEngravableDevices.ContainsKey(device.Id))
                {
                    UpdateDescendantOrderedEngravableDeviceCount(-1, device.Id);
                }

                //Check if that keypad was previously ordered for engraving and engraved or not
                if (DescendantOrderedEngravedDevices.ContainsKey(device.Id))
                {
                    UpdateDescendantOrderedEngravedDeviceCount(-1, device.Id);
                }

                //Check if that keypad was previously engraved or not
                if (DescendantEngravedDevices.ContainsKey(device.Id))
                {
                    UpdateDescendantEngravedDeviceCount(-1, device.Id);
                }
            }
        }

        /// <summary>
        /// Subscribes to the control station exactly once and recomputes the shade group total from
        /// scratch instead of adding an increment, so a repeated call cannot inflate the count.
        /// </summary>
        protected void AddPropertyChangeAndUpdateDescendantShadeGroupCount(ControlStationModelView controlStationModelView)
        {
            controlStationModelView.PropertyChanged -= new PropertyChangedEventHandler(ControlStationModelView_PropertyChanged);
            controlStationModelView.PropertyChanged += new PropertyChangedEventHandler(ControlStationModelView_PropertyChanged);

            DescendantShadeGroupCount = GetDescendantShadeGroupCount();
        }

        /// <summary>
        /// A ShadeGroupCount change triggers a full re-sum over the control stations. The dimmer
        /// warning change only needs DescendantLinkAssignableObjectCount to be re-read by bindings.
        /// </summary>
        protected void ControlStationModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShadeGroupCount")
            {
                DescendantShadeGroupCount = GetDescendantShadeGroupCount();
            }

            if (e.PropertyName == "IsWarningMessageRequiredForGrafikTDimmer")
            {
                OnPropertyChanged("DescendantLinkAssignableObjectCount");
            }
        }

        /// <summary>
        /// Sums ShadeGroupCount over this area's control stations and gives 0 when there are none.
        /// For example, stations with 2, 0 and 3 groups give 5.
        /// </summary>
        protected int GetDescendantShadeGroupCount()
        {
            return ControlStationModelViewCollection.Sum(CS => CS.ShadeGroupCount);
        }

        //Handles a daylighting region's PropertyChanged event.
        protected void DaylightingRegion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both calibration state and the first sensor feed the not-calibrated tally, so a
                // change to either refreshes the region and recounts.
                case "IsCalibrated":
                case "Sensor1":
                    // Updating the not calibrated daylighting regions count when calibration react on. In other case, resaving file and some parameter changed or regions added.
                    DaylightingRegionsNotCalibrated.UpdateProperties();
                    // Runs after the refresh on the previous line, so the count is taken from the
                    // updated properties.
                    UpdateDaylightingRegionNotCalibratedCount();
                    break;
            }
        }

        #endregion Event handlers

        /// <summary>
        /// A selection change can alter the assignment count of both the new and the previous
        /// template, so both raise IsAssignedCountGreaterThanOne. Either one may be null, for
        /// example on the first selection.
        /// </summary>
        protected static void RaisePropertyChangeForSelectedAreaTemplate(AreaModelView selectedAreaTemplate, AreaModelView previousSelectedAreaTemplate)
        {
            if (selectedAreaTemplate != null) selectedAreaTemplate.RaisePropertyChangedEvent("IsAssignedCountGreaterThanOne");
            if (previousSelectedAreaTemplate != null) previousSelectedAreaTemplate.RaisePropertyChangedEvent("IsAssignedCountGreaterThanOne");
        }

        #region Zone Filters for Area Functional Locking

        /// <summary>
        /// Accepts dimmed, switched, non-dimmed, high-speed conventional and chroma zones. The
        /// argument must be a ZoneModelView, or the direct cast throws.
        /// </summary>
        protected bool DescendentZonesFilter(object zone)
        {
            ZoneModelView zoneModelView = (ZoneModelView)zone;
            return (zoneModelView.ControlType == ControlType.Dimmed
                || zoneModelView.ControlType == ControlType.Switched
                || zoneModelView.ControlType == ControlType.NonDimmedLoad
                || zoneModelView.ControlType == ControlType.HighSpeedConventional
                || zoneModelView.ControlType.IsChromaZoneControlType());
        }

        protected bool DescendantSecurityModeProgrammableZonesFilter(ZoneModelView zoneModelView)
        {
            return zoneModelView.CanApplySecurityModeProgramming;
        }

        /// <summary>
        /// Same set as DescendentZonesFilter except high-speed conventional, and it takes a typed
        /// ZoneModelView instead of an object.
        /// </summary>
        protected bool DescendantDimmedAndSwitchedZonesFilter(ZoneModelView zoneModelView)
        {
            return (zoneModelView.ControlType == ControlType.Dimmed
                || zoneModelView.ControlType == ControlType.Switched
                || zoneModelView.ControlType == ControlType.NonDimmedLoad
                || zoneModelView.ControlType.IsChromaZoneControlType());
        }

        /// <summary>
        /// Accepts both fan load control types.
        /// </summary>
        protected bool DescendantFanLoadZonesFilter(object zone)
        {
            ZoneModelView zoneModelView = (ZoneModelView)zone;
            return (zoneModelView.ControlType == ControlType.FanSpeed || zoneModelView.ControlType == ControlType.FanExhaust);
        }

        protected bool DescendantReceptacleZonesFilter(object zoneModelView)
        {
            return (((ZoneModelView)zoneModelView).ControlType == ControlType.ReceptacleSwitch);
        }

        protected bool DescendantAllHvacZonesFilter(object zone)
        {
            return (((ZoneModelView)zone).ControlType == ControlType.HeatingVentilationAirConditioning);
        }

        protected bool DescendantAllSingleSetPointHvacZonesFilter(object zone)
        {
            // Because && short-circuits, the cast to HVACZoneModelView only runs for
            // HeatingVentilationAirConditioning zones.
            return (((ZoneModelView)zone).ControlType == ControlType.HeatingVentilationAirConditioning && ((HVACZoneModelView)zone).DoesSupportSingleSetPoint);
        }

        protected bool DescendantAllZonesFilter(object zone)
        {
            ZoneModelView zoneModelView = (ZoneModelView)zone;
            // Accepts every zone except shades, NoControl and ReceptacleSwitch, so HVAC, fan and
            // lighting zones all pass.
            return !(zoneModelView.ControlType.IsShadeControlType() || zoneModelView.ControlType == ControlType.NoControl || zoneModelView.ControlType == ControlType.ReceptacleSwitch);
        }

        protected bool EngravableDevicesFilter(object deviceModelView)
        {
            //excluding Phantom keypads, Power Entry Interface Keypad and added filter for "Box" product type.
            //Power Entry Interface Keypad excluding now becuase, Design center also excluding this device
            DeviceModelViewBase device = deviceModelView as DeviceModelViewBase;
            // A device must meet all five conditions. The argument must be a DeviceModelViewBase,
            // because the as result is used directly.
            return device.IsEngravingSupported && device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != (ControlStationDeviceType.PowerEntryInterfaceKeypad)
                && !device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPhantomKeypad() && device.DeviceClassType != DeviceClass.Box && device.ModelInfo.IsShadeTableTopSupportEngraving;
        }

        /// <summary>
        /// Relays any change from the source as a DescendantDeviceWithoutHvacComponentCount
        /// notification, whichever property changed.
        /// </summary>
        protected void DescendantDeviceWithoutHvacComponentCountChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("DescendantDeviceWithoutHvacComponentCount");
        }

        protected bool DescendantProgrammableDeviceFilter(object deviceModelView)
        {
            DeviceModelViewBase deviceModelviewBase = deviceModelView as DeviceModelViewBase;
            // Excluded for PICO with sensor module (PJ2-4) and package devices (Task #63418)
            if (deviceModelviewBase != null && deviceModelviewBase.ControlStationDeviceInfo != null && deviceModelviewBase.IsPICO
                    && deviceModelviewBase.ControlStationDeviceInfo.ModelInfo.SensorInfoList.Count > 0)
            {
                // Devices that have control-station info, are flagged IsPICO and whose model
                // lists at least one sensor are rejected before the programmable check.
                return false;
            }

            // Every other argument is cast directly to IProgrammableGroup, so it must implement
            // that interface.
            return ((IProgrammableGroup)deviceModelView).IsProgrammableDevice;
        }

        #endregion Zone Filters for Area Functional Locking

        #region Firmware Upgrade Support

        /// <summary>
        /// Pushes a definite firmware-upgrade choice down the tree: to the area, to its
        /// processor-capable enclosures, then recursively to each child area found through links. A
        /// null value means mixed state and is not propagated, so an indeterminate checkbox never
        /// overwrites its children.
        /// </summary>
        protected void UpdateFirmwareUpgradeCheckedForChildAreas(AreaModelView areaModelView, bool? valueToBeSet)
        {
            if (valueToBeSet.HasValue)
            {
                areaModelView.IsFirmwareUpgradeRequested = valueToBeSet;
                UpdateEnclosureModelViewsForFirmwareUpgradeChecked(areaModelView, valueToBeSet);
                var childAreaModelViews = areaModelView.GetAreaMVCollectionBasedOnLinks();

                foreach (var childAreaModelView in childAreaModelViews)
                {
                    UpdateFirmwareUpgradeCheckedForChildAreas(childAreaModelView, valueToBeSet);
                }
            }
        }

        /// <summary>
        /// Only enclosures that can host processors take the value. The others keep their current
        /// setting.
        /// </summary>
        protected static void UpdateEnclosureModelViewsForFirmwareUpgradeChecked(AreaModelView areaModelView, bool? valueToBeSet)
        {
            var enclosureModelViews = areaModelView.GetChildEnclosureCollectionBasedOnLinks();

            foreach (var enclosureModelView in enclosureModelViews)
            {
                if (enclosureModelView.CanEnclosureHaveProcessors)
                {
                    enclosureModelView.IsFirmwareUpgradeRequested = valueToBeSet;
                }
            }
        }

        /// <summary>
        /// Derives the parent's three-state checkbox from this area's new value. The areas that the
        /// parent's link-based collection returns, other than this one and only those with
        /// processors, are compared in turn. The first one whose request differs sets the parent to
        /// null and ends the scan. For example, areas with processors at true and false leave the
        /// parent null, while all true sets it to true.
        /// </summary>
        protected void UpdateParentAreaFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            if (this.ParentModelView is AreaModelView)
            {
                var allParentAreaModelView = ParentAreaModelView.GetAreaMVCollectionBasedOnLinks();

                foreach (var parentAreaModelView in allParentAreaModelView)
                {
                    if ((this.AreaModelView != parentAreaModelView) && (parentAreaModelView.DescendantProcessorCount != 0))
                    {
                        if (parentAreaModelView.IsFirmwareUpgradeRequested != valueToBeSet)
                        {
                            ParentAreaModelView.IsFirmwareUpgradeRequested = null;
                            return;
                        }
                    }
                }

                ParentAreaModelView.IsFirmwareUpgradeRequested = valueToBeSet;
            }
        }

        /// <summary>
        /// Device-firmware counterpart of UpdateFirmwareUpgradeCheckedForChildAreas. It descends
        /// through AreaModelViewCollection instead of the link-based area collection, and a null
        /// value again stops propagation.
        /// </summary>
        protected void UpdateDeviceFirmwareUpgradeCheckedForChildAreas(AreaModelView areaModelView, bool? valueToBeSet)
        {
            if (valueToBeSet.HasValue)
            {
                areaModelView.IsDeviceFirmwareUpgradeRequested = valueToBeSet;
                UpdateEnclosureModelViewsForDeviceFirmwareUpgradeChecked(areaModelView, valueToBeSet);
                var childAreaModelViews = areaModelView.AreaModelViewCollection;

                foreach (var childAreaModelView in childAreaModelViews)
                {
                    UpdateDeviceFirmwareUpgradeCheckedForChildAreas(childAreaModelView, valueToBeSet);
                }
            }
        }

        /// <summary>
        /// An enclosure takes the value only if it can have processors and at least one of its
        /// processors has a link node shown in the device firmware tool.
        /// </summary>
        protected static void UpdateEnclosureModelViewsForDeviceFirmwareUpgradeChecked(AreaModelView areaModelView, bool? valueToBeSet)
        {
            var enclosureModelViews = areaModelView.EnclosureModelViewCollection;

            foreach (var enclosureModelView in enclosureModelViews)
            {
                if (enclosureModelView.CanEnclosureHaveProcessors)
                {
                    if (enclosureModelView.ProcessorModelViewCollection.Any(processorModelView => processorModelView.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.ShowLinkNodeInDeviceFirmwareTool)))
                    {
                        enclosureModelView.IsDeviceFirmwareUpgradeRequested = valueToBeSet;
                    }
                }
            }
        }

        /// <summary>
        /// Same mixed-state rule as UpdateParentAreaFirmwareUpgradeChecked. Here a sibling is
        /// compared only if one of its enclosures has a processor with a link node shown in the
        /// device firmware tool.
        /// </summary>
        protected void UpdateParentAreaDeviceFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            if (this.ParentModelView is AreaModelView)
            {
                var allParentAreaModelView = ParentAreaModelView.AreaModelViewCollection;

                foreach (var parentAreaModelView in allParentAreaModelView)
                {
                    if ((this.AreaModelView != parentAreaModelView) && (parentAreaModelView.AllEnclosureModelViews.Any(enclosureModelView => enclosureModelView.CanEnclosureHaveProcessors
                         && enclosureModelView.ProcessorModelViewCollection.Any(processorModelView => processorModelView.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.ShowLinkNodeInDeviceFirmwareTool)))))
                    {
                        if (parentAreaModelView.IsDeviceFirmwareUpgradeRequested != valueToBeSet)
                        {
                            ParentAreaModelView.IsDeviceFirmwareUpgradeRequested = null;
                            return;
                        }
                    }
                }

                ParentAreaModelView.IsDeviceFirmwareUpgradeRequested = valueToBeSet;
            }
        }

        #endregion Firmware Upgrade Support

        #region Area Statistics Support

        /// <summary>
        /// Starting value for the occupancy sensor statistic. The base returns 0, and derived views
        /// may override it.
        /// </summary>
        protected virtual int OccupancySensorCountOnStart
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Counts leaf areas whose daylighting type is Dimming. The false argument is passed to
        /// GetAllLeafAreas unchanged.
        /// </summary>
        protected virtual int DimmingAreaCountOnStart
        {
            get
            {
                return GetAllLeafAreas(false).Count(area => area.DaylightingType == DaylightingType.Dimming);
            }
        }

        /// <summary>
        /// Adds updateCount to this area and to every ancestor up to and including the root. The
        /// whole update is skipped while this area's count holds int.MinValue. For example, adding
        /// one wall to a grandchild area raises its count, its parent's and the root's by 1 each.
        /// </summary>
        private void UpdatePartitionWallCount(int updateCount)
        {
            if (DescendantPartitionWallCount != int.MinValue)
            {
                DescendantPartitionWallCount += updateCount;

                if (!this.IsRoot)
                {
                    var parentArea = this.ParentAreaModelView;
                    while (parentArea != null)
                    {
                        parentArea.DescendantPartitionWallCount += updateCount;
                        parentArea = parentArea.IsRoot ? null : parentArea.ParentAreaModelView;
                    }
                }
            }
        }

        /// <summary>
        /// The total count moves by one along the ancestor chain in the chosen direction. The
        /// active count changes only for walls that have a preset assignment.
        /// </summary>
        protected void UpdatePartitionWallTotalAndActiveCountProperties(PartitionWallModelView partitionWallModelView, bool isAddCount)
        {
            int countModifier = isAddCount ? 1 : -1;

            UpdatePartitionWallCount(countModifier);

            if (partitionWallModelView.AssociatedPresetAssignmentModelView != null)
            {
                DescendantActivePartitionWallCount += countModifier;

                if (!this.IsRoot)
                {
                    // The parent is found through this area's cached view. Each ancestor's active
                    // count is then rebuilt as the sum over its child areas rather than
                    // incremented, and the loop ends once ParentModelView is no longer an area.
                    var parentAreaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;

                    while (parentAreaModelView != null)
                    {
                        var areaModelViewCollection = (parentAreaModelView as AreaModelView).AreaModelViewCollection;
                        (parentAreaModelView as AreaModelView).DescendantActivePartitionWallCount = areaModelViewCollection.Sum(p => p.DescendantActivePartitionWallCount);
                        parentAreaModelView = parentAreaModelView.ParentModelView as AreaModelView;
                    }
                }
            }
        }

        /// <summary>
        /// Recounts this area's shade groups that have a touchscreen zone, then rebuilds each
        /// ancestor's count as the sum over its child areas. For example, children holding 1 and 2
        /// such groups give their parent 3.
        /// </summary>
        protected void UpdateTouchShadeGroupCountProperty()
        {
            DescendantTouchScreenShadeGroupUICount = 0;
            int count = 0;
            foreach (var shadeGroupModelView in this.ShadeGroupModelViewCollection)
            {
                if (shadeGroupModelView.CurrentTouchScreenZone != null)
                {
                    count += 1;
                }
            }
            DescendantTouchScreenShadeGroupUICount = count;
            if (!this.IsRoot)
            {
                DomainObjectModelViewBase parentAreaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;

                while (parentAreaModelView is AreaModelView)
                {
                    var parentArea = parentAreaModelView as AreaModelView;
                    var areaModelViewCollection = parentArea.AreaModelViewCollection;
                    parentArea.DescendantTouchScreenShadeGroupUICount = areaModelViewCollection.Sum(p => p.DescendantTouchScreenShadeGroupUICount);
                    // The walk continues until ParentModelView is not an AreaModelView, which ends
                    // the loop above the topmost area.
                    parentAreaModelView = parentArea.ParentModelView;
                }
            }
        }

        /// <summary>
        /// Only zones with an integration ID are counted, and shades never are. An HVAC zone counts
        /// as an HVAC component rather than a zone. When one is added, one is taken off the zone
        /// count and one added to the component count. When one is removed, only the component
        /// count drops.
        /// </summary>
        protected void UpdateZoneAndHVACZoneDescendantIntegrationIDCount(ZoneModelView zoneModelView, bool isValueAdded)
        {
            if (zoneModelView.HasIntegrationId)
            {
                if (zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                {
                    //For HVAC Zone, Remove the Old Count and update the New Count
                    if (isValueAdded) UpdateIntegrationIDZoneCount(-1, zoneModelView.Id);
                    UpdateIntegrationIDHVACComponentCount(isValueAdded ? 1 : -1, zoneModelView.Id);
                }
                else if (!zoneModelView.ControlType.IsShadeControlType())
                {
                    //For Normal Zone, Add/Delete the new/old Count
                    UpdateIntegrationIDZoneCount(isValueAdded ? 1 : -1, zoneModelView.Id);
                }
            }
        }

        /// <summary>
        /// Recounts the shade groups that have a preset assignment, then rebuilds ancestor totals
        /// as sums over child areas, using the same upward walk as
        /// UpdateTouchShadeGroupCountProperty.
        /// </summary>
        protected void UpdateShadeTotalAndActiveCountProperties()
        {
            int activeCount = 0;
            foreach (var shadeGroupModelView in this.ShadeGroupModelViewCollection)
            {
                if (shadeGroupModelView.AssociatedPresetAssignmentModelView != null)
                {
                    activeCount += 1;
                }
            }

            //Updating Active Count.
            DescendantActiveShadeGroupCount = activeCount;
            if (!this.IsRoot)
            {
                DomainObjectModelViewBase parentAreaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;

                while (parentAreaModelView is AreaModelView)
                {
                    var parentArea = parentAreaModelView as AreaModelView;
                    var areaModelViewCollection = parentArea.AreaModelViewCollection;
                    parentArea.DescendantActiveShadeGroupCount = areaModelViewCollection.Sum(p => p.DescendantActiveShadeGroupCount);
                    parentAreaModelView = parentArea.ParentModelView;
                }
            }
        }

        #endregion Area Statistics Support
    }
}
