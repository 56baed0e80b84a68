/*
 * Serves as the parent-side facade of an area model view for programming, counting, moving,
 * pasting and adding child items. Programming lookups resolve the area to its leaf areas, or to
 * itself when it is a leaf, and return the first item of the requested kind that is programmed, or
 * null. Power-supply and Athena processor counts read only the devices inside this area's own
 * enclosures. Every move, paste and add method first calls the domain Area (or the domain object's
 * PasteObjectIn) and only then asks the matching model-view collection for the view of the
 * affected object, so that order must be kept. The HVAC set-point check recurses through child
 * areas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <content>
    /// Parent collection methods
    /// </content>
    public abstract partial class AreaModelView
        : IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>,
            IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
    {
        #region program property helpers for floor category

        /// <summary>
        /// Gets the first programmed assignable item
        /// </summary>
        /// <param name="assignObject">
        /// The type
        /// </param>
        /// <returns>
        /// DomainObjectModelViewBase instance
        /// </returns>
        public DomainObjectModelViewBase GetProgrammedAssignableItem(AssignObjectType assignObject)
        {
            // Holds the areas searched by most cases below: either just this area or all its leaf
            // areas, so the switch can treat both shapes alike.
            List<AreaModelView> leafAreas;
            IDomainObjectModelView domain = null;

            // A leaf area searches only itself; the view is taken from ModelViewCache for this
            // Area rather than using `this`, and wrapped in a one-item list.
            if (IsLeaf)
            {
                leafAreas = new List<AreaModelView>
                                {
                                    ModelViewCache.GetModelView<AreaModelView>(Area)
                                };
            }
            else
            {
                // A non-leaf area searches every leaf area beneath it; the false argument is
                // passed through to GetAllLeafAreas unchanged.
                leafAreas = GetAllLeafAreas(false);
            }

            // Each case keeps the first match in collection order, or null; an AssignObjectType
            // with no case here leaves domain null, so the method returns null.
            switch (assignObject)
            {
                // These zone-like kinds match zones whose ControlType is in the entry for
                // assignObject in AssignObjectTypeToControlTypesDictionary, so that dictionary
                // must hold an entry for each of them; among those zones the first with
                // IsProgrammed set wins.
                case AssignObjectType.Zone:
                case AssignObjectType.Preset:
                case AssignObjectType.ZoneModeOverride:
                case AssignObjectType.AlternateZone:
                case AssignObjectType.FadePreset:
                    domain =
                        leafAreas.SelectMany(area => area.ZonesCollection).Where(
                            zoneModelView =>
                            AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[
                                assignObject].Contains(
                                    zoneModelView.ControlType)).FirstOrDefault(assignableItem => assignableItem.IsProgrammed);
                    break;
                // Zonemap uses exactly the same control-type filter and IsProgrammed test as the
                // zone-like kinds above, kept as its own case.
                case AssignObjectType.Zonemap:
                    domain =
                        leafAreas.SelectMany(area => area.ZonesCollection).Where(
                            zoneModelView =>
                            AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[
                                assignObject].Contains(
                                    zoneModelView.ControlType)).FirstOrDefault(assignableItem => assignableItem.IsProgrammed);
                    break;
                // Scene and Hyperion test a flag on the leaf area itself, so the match returned
                // here is an AreaModelView rather than a child item.
                case AssignObjectType.Scene:
                    domain = leafAreas.FirstOrDefault(assignableItem => assignableItem.IsSceneProgrammed);
                    break;
                case AssignObjectType.Hyperion:
                    domain = leafAreas.FirstOrDefault(assignableItem => assignableItem.IsHyperionProgrammed);
                    break;
                // Searches shade groups across all leaf areas and returns the first programmed
                // one.
                case AssignObjectType.ShadeGroup:
                    domain = leafAreas.SelectMany(area => area.ShadeGroupModelViewCollection)
                        .FirstOrDefault(assignableItem => assignableItem.IsProgrammed);
                    break;
                // Shades are found in ZoneModelViewCollection rather than ZonesCollection and are
                // matched on the fixed Shade control type instead of the dictionary lookup used
                // for zones.
                case AssignObjectType.Shade:
                    domain =
                        leafAreas.SelectMany(area => area.ZoneModelViewCollection).Where(
                            zoneModelView =>
                            zoneModelView.ControlType.Equals(Infrastructure.DomainObjectFramework.ControlType.Shade) &&
                            zoneModelView.IsProgrammed).FirstOrDefault();
                    break;
                // Only devices flagged as controllable third-party devices and also programmed
                // qualify.
                case AssignObjectType.EwebThirdPartyDevice:
                    domain =
                        leafAreas.SelectMany(area => area.DeviceModelViewCollection).Where(
                            deviceModelView => deviceModelView.IsControllableThirdPartyDevice
                                && deviceModelView.IsProgrammed).FirstOrDefault();
                    break;
                // A device qualifies when its ControlType passes IsControlTypeCanBeAssignable and
                // it is programmed; both conditions are tested inside FirstOrDefault.
                case AssignObjectType.DeviceSet:
                    domain = leafAreas.SelectMany(area => area.DeviceModelViewCollection).FirstOrDefault(
                        device => device.ControlType.IsControlTypeCanBeAssignable() && device.IsProgrammed);
                    break;
                // Partition walls ignore leafAreas: a partitioned area checks only its own walls,
                // otherwise the walls of all non-leaf areas are searched via AllNonLeafAreas.
                case AssignObjectType.PartitionWall:
                    domain = IsPartitioned
                        ? PartitionWallModelViewCollection.FirstOrDefault(device => device.IsProgrammed)
                        : AllNonLeafAreas.SelectMany(p => p.PartitionWallModelViewCollection).FirstOrDefault(
                        device => device.IsProgrammed);
                    break;
                // Returns the leaf area whose occupancy group view is programmed, not the
                // occupancy group itself.
                case AssignObjectType.Occupancy:
                    domain = leafAreas.FirstOrDefault(area => area.OccupancyGroupModelView.IsProgrammed);
                    break;
                // HasAssignedNLO is tested first, so NaturalLightOptimizer is read only for areas
                // that have one assigned, thanks to && short-circuiting.
                case AssignObjectType.NaturalLightOptimizer:
                    domain = leafAreas.FirstOrDefault(area => area.HasAssignedNLO && area.NaturalLightOptimizer.IsProgrammed);
                    break;
                // ApplyPreset matches on IsAppliedOnProgramming rather than IsProgrammed, and
                // searches presets across all leaf areas.
                case AssignObjectType.ApplyPreset:
                    domain = leafAreas.SelectMany(area => area.PresetModelViewCollection)
                        .FirstOrDefault(presetModelView => presetModelView.IsAppliedOnProgramming);
                    break;
                // OfType drops every device that is not a ThirdPartyDeviceModelView; a device
                // matches when any one of its sensor associations is programmed, and the device,
                // not the association, is returned.
                case AssignObjectType.ThirdPartySensorDevice:
                    domain = leafAreas.SelectMany(area => area.DeviceModelViewCollection)
                        .OfType<ThirdPartyDeviceModelView>()
                        .FirstOrDefault(device =>
                            device.DeviceSensorAssociationModelViewCollection.Any(dsa => dsa.IsProgrammed));
                    break;
            }

            // The as cast yields null both when no case matched and when the match is not a
            // DomainObjectModelViewBase.
            return domain as DomainObjectModelViewBase;
        }

        #endregion

        #region methods inherited from IParentModelView

        /// <summary>
        /// Counts plug-in power supplies among this area's enclosure devices that neither power a
        /// shade nor have any power supply link association. Example: three plug-in supplies, one
        /// powering a shade and one with a link, give 1.
        /// </summary>
        public int UnassignedPluginPowerSupply
        {
            get
            {
                // Flattens every enclosure's devices and keeps only EnclosureDeviceModelView
                // instances; devices of other view types are never counted.
                var enclosureModelViews =
                    EnclosureModelViewCollection.SelectMany(p => p.DeviceModelViewCollection)
                        .OfType<EnclosureDeviceModelView>();
                return enclosureModelViews.Where(
                        p => p.IsPluginPowerSupply && !p.IsPowerSupplyDeviceProvidingPowerToShade && p.PowerSupplyLinkAssociationModelViewCollection.Count == 0)
                    .Count();
            }
        }

        /// <summary>
        /// Reads only this area's own enclosures. With getAssignedProcessorCount true it counts
        /// ProcessorModelView devices of an Athena enclosure type that have an assigned processor
        /// system; with false it counts all Athena processors among EnclosureDeviceModelView
        /// devices.
        /// </summary>
        public int CalculateDescendantAthenaProcessor(bool getAssignedProcessorCount)
        {
            if (getAssignedProcessorCount)
            {
                // The assigned count reads EnclosureType from the processor view, while the total
                // count below reads it through ModelInfo.EnclosureInfo; the two counts use
                // different paths to the enclosure type.
                return EnclosureModelViewCollection.SelectMany(p => p.DeviceModelViewCollection)
                        .OfType<ProcessorModelView>()
                        .Where(
                            p => p.IsProcessor && p.EnclosureType.IsAthenaProcessor() &&
                                 p.AssignedProcessorSystemModelView != null)
                        .Count();
            }
            // Example: two Athena processors, one assigned to a processor system, give 1 with the
            // flag set and 2 without.
            return EnclosureModelViewCollection.SelectMany(p => p.DeviceModelViewCollection)
                    .OfType<EnclosureDeviceModelView>()
                    .Where(
                        p => p.IsProcessor && p.ModelInfo.EnclosureInfo.EnclosureType.IsAthenaProcessor())
                    .Count();
        }

        /// <summary>
        /// Returns true only when every child area, recursively, and every HVAC zone below with an
        /// associated preset assignment report the given set-point value; an area with no children
        /// and no such zones returns true.
        /// </summary>
        public bool GetVaryingAvailableSetPointValueForHVACZones(AvailableSetPointValueForHVACZones value)
        {
            // Starts at true so that empty collections count as uniform; any mismatch turns it
            // false.
            bool result = true;
            foreach (AreaModelView area in AreaModelViewCollection)
            {
                // Recurses into each child area; the first child that is not uniform stops this
                // loop.
                if (!area.GetVaryingAvailableSetPointValueForHVACZones(value))
                {
                    result = false;
                    break;
                }
            }

            // This loop still runs after a child mismatch, but it can only set result to false
            // again, so the outcome is unchanged. Zones without a preset assignment are skipped.
            foreach (ZoneModelView zone in DescendantAllHvacZones.Where(zone => zone.AssociatedPresetAssignmentModelView != null))
            {
                // Zones that are not HVACZoneModelView instances become null here and are ignored,
                // so they never affect the result.
                HVACZoneModelView hvacZone = zone as HVACZoneModelView;
                if (hvacZone != null)
                {
                    if (hvacZone.AvailableSetPointValueForHVACZones != value)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get the zone with the specified number
        /// </summary>
        /// <param name="numberToSearch">The number to search.</param>
        /// <returns>The matching non-shade zone, or null</returns>
        public ZoneModelView GetZoneByZoneNumber(uint numberToSearch)
        {
            // Stays null when no zone carries the number.
            ZoneModelView resultZone = null;
            // Zones with a shade load type are excluded, so a shade that shares the number is
            // never returned.
            IEnumerable<ZoneModelView> zoneModelViews = ZoneModelViewCollection.Where(x => !x.LoadType.IsShadeLoadType());

            // The first zone in collection order with the number wins; any later duplicates are
            // ignored.
            foreach (ZoneModelView zoneModelView in zoneModelViews)
            {
                if (zoneModelView.ZoneNumber == (numberToSearch))
                {
                    resultZone = zoneModelView;
                    break;
                }
            }

            return resultZone;
        }

        /// <summary>
        /// Gets the filtered zones.
        /// </summary>
        /// <param name="controlTypes">The control types.</param>
        /// <returns>
        /// A filtered zone collection
        /// </returns>
        public ReadOnlyCollection<ZoneModelView> GetZonesOfControlTypes(ICollection<ControlType> controlTypes)
        {
            // Builds a new list on each call, keeping ZonesCollection order; an empty controlTypes
            // collection yields an empty result.
            List<ZoneModelView> zones = new List<ZoneModelView>();
            foreach (ZoneModelView zone in ZonesCollection)
            {
                if (controlTypes.Contains(zone.ControlType))
                {
                    zones.Add(zone);
                }
            }

            // The read-only wrapper over a fresh list keeps callers from adding to or removing
            // from the returned zones.
            return zones.AsReadOnly();
        }

        #endregion IParentModelView methods

        /// <summary>
        /// Moves the device group.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>
        /// Returns the Child Model View (that is moved)
        /// </returns>
        public DeviceGroupModelViewBase MoveDeviceGroup(DeviceGroupModelViewBase child)
        {
            // Only control stations and enclosures are moved in the domain; any other device group
            // kind skips the domain move but is still looked up and updated below.
            if (child is ControlStationModelView)
            {
                Area.MoveControlStation(((ControlStationModelView)child).ControlStation);
            }
            else if (child is EnclosureModelView)
            {
                Area.MoveEnclosure(((EnclosureModelView)child).Enclosure);
                // Only an enclosure move raises CanDeleteArea, so bindings on that property
                // refresh after enclosures leave or enter the area.
                OnPropertyChanged("CanDeleteArea");
            }

            // The view is looked up only after the domain move and then passed to
            // UpdateDeviceGroupModelViewForDeviceModelView before it is returned.
            DeviceGroupModelViewBase deviceModelView = DeviceGroupModelViewCollection.FindModelView(child);
            UpdateDeviceGroupModelViewForDeviceModelView(deviceModelView);
            return deviceModelView;
        }

        /// <summary>
        /// Moves the device group.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child.</param>
        /// <returns>
        /// Returns the Child Model View (that is moved)
        /// </returns>
        public DeviceGroupModelViewBase MoveDeviceGroup(int index, DeviceGroupModelViewBase child)
        {
            // Same flow as the overload above, with the target index passed through to the domain
            // move.
            if (child is ControlStationModelView)
            {
                Area.MoveControlStation(index, ((ControlStationModelView)child).ControlStation);
            }
            else if (child is EnclosureModelView)
            {
                Area.MoveEnclosure(index, ((EnclosureModelView)child).Enclosure);
                OnPropertyChanged("CanDeleteArea");
            }

            DeviceGroupModelViewBase deviceModelView = DeviceGroupModelViewCollection.FindModelView(child);
            UpdateDeviceGroupModelViewForDeviceModelView(deviceModelView);
            return deviceModelView;
        }

        /// <summary>
        /// Moves the control station device.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>
        /// Current Parent
        /// </returns>
        public ControlStationModelView MoveControlStationDevice(ControlStationDeviceModelView child)
        {
            // Returns the view of the device's parent control station, not the device's own view.
            Area.MoveControlStationDevice(child.ControlStationDevice);
            return ControlStationModelViewCollection.FindModelView(child.ParentModelView);
        }

        /// <summary>
        /// Moves the sensor.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child.</param>
        /// <returns>
        /// The child moved (as new type)
        /// </returns>
        public SensorBaseModelView MoveSensor(int index, SensorModelView child)
        {
            // Moves the domain Sensor, then finds the child's view in SensorModelViewCollection
            // and returns it typed as SensorBaseModelView.
            Area.MoveSensor(index, child.Sensor);
            return SensorModelViewCollection.FindModelView(child);
        }

        /// <summary>
        /// Moves the SensorBase.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child.</param>
        /// <returns>
        /// The child moved (as new type)
        /// </returns>
        public SensorBaseModelView MoveSensorBase(int index, SensorBaseModelView child)
        {
            // Same as MoveSensor, but passes the SensorBase of any sensor view instead of
            // requiring a SensorModelView.
            Area.MoveSensor(index, child.SensorBase);
            return SensorModelViewCollection.FindModelView(child);
        }

        /// <summary>
        /// Moves the zone.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child.</param>
        /// <returns>Zone model view instance</returns>
        public ZoneModelView MoveZone(int index, ZoneModelView child)
        {
            // Index form: the domain move places the zone at index before the view is looked up.
            Area.MoveZone(index, child.Zone);
            return ZoneModelViewCollection.FindModelView(child);
        }

        /// <summary>
        /// Moves the zone.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>Zone model view instance</returns>
        public ZoneModelView MoveZone(ZoneModelView child)
        {
            // Form without an index; where the zone lands is left to Area.MoveZone.
            Area.MoveZone(child.Zone);
            return ZoneModelViewCollection.FindModelView(child);
        }

        /// <summary>
        /// Moves the Shade.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>Zone model view instance</returns>
        public ZoneModelView MoveShade(ShadeZoneModelView child)
        {
            // Shade zones are moved through the shade-specific domain call but are looked up in
            // the ordinary zone view collection.
            Area.MoveShade(child.ShadeZone);
            return ZoneModelViewCollection.FindModelView(child);
        }

        /// <summary>
        /// Moves the ShadeGroup.
        /// </summary>
        /// <param name="shadeGroup">The shadeGroup.</param>
        /// <returns>shade group model view instance.</returns>
        public ShadeGroupModelView MoveShadeGroup(ShadeGroupModelView shadeGroup)
        {
            // Moves the domain shade group, then finds its view in ShadeGroupModelViewCollection.
            Area.MoveShadeGroup(shadeGroup.ShadeGroup);
            return ShadeGroupModelViewCollection.FindModelView(shadeGroup);
        }

        /// <summary>
        /// Moves the ShadeGroup.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="shadeGroup">The shadeGroup.</param>
        /// <returns>shade group model view instance.</returns>
        public ShadeGroupModelView MoveShadeGroup(int index, ShadeGroupModelView shadeGroup)
        {
            // Index form of the shade group move.
            Area.MoveShadeGroup(index, shadeGroup.ShadeGroup);
            return ShadeGroupModelViewCollection.FindModelView(shadeGroup);
        }

        /// <summary>
        /// Moves the switch leg.
        /// </summary>
        /// <param name="switchLegModelView">The switchLeg model view.</param>
        /// <returns>Switch Leg model view instance.</returns>
        public SwitchLegModelView MoveSwitchLeg(SwitchLegModelView switchLegModelView)
        {
            // Moves the domain switch leg, then finds its view in SwitchLegModelViewCollection.
            Area.MoveSwitchLeg(switchLegModelView.SwitchLeg);
            return SwitchLegModelViewCollection.FindModelView(switchLegModelView);
        }

        public void MoveZonablesToZone(IList<IZonableModelView> zonableModelViews, ZoneModelView zoneModelView)
        {
            // zoneModelView may be null; the null-conditional then passes a null zone to the
            // domain call. ToList materializes the zonables before the domain call runs.
            Area.MoveZonablesToZone(zonableModelViews.Select(swl => swl.Zonable).ToList(), zoneModelView?.Zone);
        }

        public void MoveSmartLamps(IEnumerable<SmartLampModelView> smartLampModelViews)
        {
            // Passes a lazy projection, so the SmartLamp properties are read only when
            // Area.MoveSmartLamps enumerates it.
            Area.MoveSmartLamps(smartLampModelViews.Select(smartLampModelView => smartLampModelView.SmartLamp));
        }

        /// <summary>
        /// Moves the switch leg.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="switchLegModelView">The switchLeg model view.</param>
        /// <returns>Switch Leg model view instance.</returns>
        public SwitchLegModelView MoveSwitchLeg(int index, SwitchLegModelView switchLegModelView)
        {
            // Index form of the switch leg move.
            Area.MoveSwitchLeg(index, switchLegModelView.SwitchLeg);
            return SwitchLegModelViewCollection.FindModelView(switchLegModelView);
        }

        /// <summary>
        /// Moves the switch leg group.
        /// </summary>
        /// <param name="switchLegGroupModelView">The switchLeg model view.</param>
        /// <returns>Switch Leg model view instance.</returns>
        public SwitchLegGroupModelView MoveSwitchLegGroup(SwitchLegGroupModelView switchLegGroupModelView)
        {
            // Moves the domain switch leg group, then finds its view in
            // SwitchLegGroupModelViewCollection.
            Area.MoveSwitchLegGroup(switchLegGroupModelView.SwitchLegGroup);
            return SwitchLegGroupModelViewCollection.FindModelView(switchLegGroupModelView);
        }

        public SmartLampModelView MoveSmartLamp(SmartLampModelView smartLampModelView)
        {
            // Moves the domain smart lamp, then finds its view in SmartLampModelViewCollection.
            Area.MoveSmartLamp(smartLampModelView.SmartLamp);
            return SmartLampModelViewCollection.FindModelView(smartLampModelView);
        }

        public LineItemModelView MoveLineItem(LineItemModelView lineItemModelView)
        {
            // Moves the domain line item, then finds its view in LineItemModelViewCollection.
            Area.MoveLineItem(lineItemModelView.LineItem);
            return LineItemModelViewCollection.FindModelView(lineItemModelView);
        }

        /// <summary>
        /// Pastes the shade group.
        /// </summary>
        /// <param name="cutShadeGroupModelView">The cut shade group model view.</param>
        /// <returns>ShadeGroupModelView</returns>
        public ShadeGroupModelView PasteShadeGroup(ShadeGroupModelView cutShadeGroupModelView)
        {
            // PasteObjectIn returns the pasted domain object, which is cast back to ShadeGroup;
            // its view comes from GetModelView rather than the FindModelView used by the move
            // methods.
            ShadeGroup pastedShadeGroup =
                (ShadeGroup)cutShadeGroupModelView.ShadeGroup.PasteObjectIn(Area);
            return ShadeGroupModelViewCollection.GetModelView(pastedShadeGroup);
        }

        /// <summary>
        /// Paste ShadeZone to the area
        /// </summary>
        /// <param name="sourceZoneModelView">Shade Zone ModelView </param>
        /// <returns>Shade zone Model View</returns>
        public ShadeZoneModelView PasteShadeZone(ShadeZoneModelView sourceZoneModelView)
        {
            // Shade zones are pasted through Area.PasteShadeZone instead of PasteObjectIn; the as
            // cast returns null if the view found is not a ShadeZoneModelView.
            ShadeZone pastedZone = Area.PasteShadeZone(sourceZoneModelView.ShadeZone);
            return ZoneModelViewCollection.GetModelView(pastedZone) as ShadeZoneModelView;
        }

        /// <summary>
        /// Pastes the switch leg.
        /// </summary>
        /// <param name="sourceSwitchLegModelView">The source switch leg model view.</param>
        /// <returns>SwitchLegModelView</returns>
        public SwitchLegModelView PasteSwitchLeg(SwitchLegModelView sourceSwitchLegModelView)
        {
            // The pasted result is cast to SwitchLeg before its view is looked up.
            SwitchLeg pastedSwitchLeg =
                (SwitchLeg)sourceSwitchLegModelView.SwitchLeg.PasteObjectIn(Area);
            return SwitchLegModelViewCollection.GetModelView(pastedSwitchLeg);
        }

        public T PasteAreaChild<T>(T childToPaste) where T : DomainObjectModelViewBase
        {
            // The generic form resolves the pasted object's view through ModelViewCache instead of
            // a typed collection, so T must match the view type the cache holds for that object.
            return ModelViewCache.GetModelView<T>(childToPaste.DomainObject.PasteObjectIn(Area));
        }

        /// <summary>
        /// Pastes the zone.
        /// </summary>
        /// <param name="sourceZoneModelView">The source zone model view.</param>
        /// <returns>Zone Model View</returns>
        public ZoneModelView PasteZone(ZoneModelView sourceZoneModelView)
        {
            Zone pastedZone = (Zone)sourceZoneModelView.Zone.PasteObjectIn(Area);
            var zoneModelView = ZoneModelViewCollection.GetModelView(pastedZone);
            // Unlike the other paste methods, a pasted zone is also prepared for link assignment
            // before it is returned.
            zoneModelView.SetUpZoneForLinkAssignment();
            return zoneModelView;
        }

        /// <summary>
        /// Pastes the switch leg group.
        /// </summary>
        /// <param name="sourceSwitchLegGroupModelView">The source switch leg group model view.</param>
        /// <returns>SwitchLeg Group model view</returns>
        public SwitchLegGroupModelView PasteSwitchLegGroup(SwitchLegGroupModelView sourceSwitchLegGroupModelView)
        {
            // The pasted result is cast to SwitchLegGroup before its view is looked up.
            SwitchLegGroup pastedSLG =
                (SwitchLegGroup)sourceSwitchLegGroupModelView.SwitchLegGroup.PasteObjectIn(Area);
            return SwitchLegGroupModelViewCollection.GetModelView(pastedSLG);
        }

        /// <summary>
        /// Pastes the Smart Lamp.
        /// </summary>
        /// <param name="sourceSmartLampModelView">The source smart lamp model view.</param>
        /// <returns>Smart lamp model view.</returns>
        public SmartLampModelView PasteSmartLamp(SmartLampModelView sourceSmartLampModelView)
        {
            // The pasted result is cast to SmartLamp before its view is looked up.
            SmartLamp pastedSL =
                (SmartLamp)sourceSmartLampModelView.SmartLamp.PasteObjectIn(Area);
            return SmartLampModelViewCollection.GetModelView(pastedSL);
        }

        public void ResetDelayValue()
        {
            // Marks the delay as varying before clearing it, so the null DelayValue reads as mixed
            // values rather than a single chosen one.
            IsVaryingDelayValue = true;
            DelayValue = null;
        }

        /// <summary>
        /// Adds the new ControlStation.
        /// </summary>
        /// <param name="controlStationModelView">The control station model view.</param>
        /// <returns> the control station model</returns>
        public ControlStationModelView AddNewControlStation(ControlStationModelView controlStationModelView)
        {
            // Adds the given view's ControlStation to the area and returns the view resolved for
            // the object the domain call returns.
            return ControlStationModelViewCollection.GetModelView(Area.AddNewControlStation(controlStationModelView.ControlStation));
        }

        /// <summary>
        /// Adds the new control station.
        /// </summary>
        /// <returns>the control station model</returns>
        public ControlStationModelView AddNewControlStation()
        {
            // Adds a control station with no index, name or model info given; the domain call
            // decides its defaults.
            return ControlStationModelViewCollection.GetModelView(Area.AddNewControlStation());
        }

        /// <summary>
        /// Adds the new control station.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>the control station model</returns>
        public ControlStationModelView AddNewControlStation(int index)
        {
            // Adds a control station at the given index.
            return ControlStationModelViewCollection.GetModelView(Area.AddNewControlStation(index));
        }

        /// <summary>
        /// Adds a new ControlStation.
        /// </summary>
        /// <param name="index"> The index.</param>
        /// <param name="modelInfo"> The ModelInfo.</param>
        /// <returns> the control station model</returns>
        public ControlStationModelView AddNewControlStation(int index, ModelInfo modelInfo)
        {
            // Adds a control station at the given index using the supplied model info.
            return ControlStationModelViewCollection.GetModelView(Area.AddNewControlStation(index, modelInfo));
        }

        /// <summary>
        /// Adds the new daylighting region.
        /// </summary>
        /// <returns> the daylighting region model</returns>
        public DaylightingRegionModelView AddNewDaylightingRegion()
        {
            // Adds a daylighting region to the area and returns its view.
            return DaylightingRegionModelViewCollection.GetModelView(Area.AddNewDaylightingRegion());
        }

        /// <summary>
        /// The new DeviceGroup.
        /// </summary>
        /// <param name="modelInfo">The ModelInfo.</param>
        /// <returns>
        /// Returns the newly added ModelView.
        /// </returns>
        public DeviceGroupModelViewBase AddNewDeviceGroup(ModelInfo modelInfo)
        {
            // Delegates with an empty name, leaving the final name to GetValidatedName in the
            // overload.
            return AddNewDeviceGroup(modelInfo, string.Empty);
        }

        /// <summary>
        /// Adds device group model view to the specified index.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="index">index to insert.</param>
        /// <returns>Device group model view.</returns>
        public DeviceGroupModelViewBase AddNewDeviceGroup(ModelInfo modelInfo, int index)
        {
            // Delegates with an empty name and the target index.
            return AddNewDeviceGroup(modelInfo, string.Empty, index);
        }

        /// <summary>
        /// Adds new device group with specified color info.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="colorInfo">The color info.</param>
        /// <returns>Device group model view.</returns>
        public DeviceGroupModelViewBase AddNewDeviceGroup(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            // Stays null when the model info describes neither a control station nor an enclosure.
            DeviceGroupModelViewBase deviceGroup = null;

            deviceGroup = AddNewDeviceGroup(modelInfo, string.Empty);

            // The colour is applied only when a group was created; with nothing created, null is
            // returned and colorInfo is dropped.
            if (deviceGroup != null)
            {
                deviceGroup.ColorInfo = colorInfo;
            }

            return deviceGroup;
        }

        /// <summary>
        /// The new DeviceGroup.
        /// </summary>
        /// <param name="modelInfo">The ModelInfo.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// Returns the newly added ModelView.
        /// </returns>
        public DeviceGroupModelViewBase AddNewDeviceGroup(ModelInfo modelInfo, string name)
        {
            DeviceGroupModelViewBase returnObject = null;
            // Control station info is checked first, so model info holding both kinds creates a
            // control station; for control stations only the validated name reaches the domain,
            // not modelInfo.
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                returnObject =
                    DeviceGroupModelViewCollection.GetModelView(Area.AddNewControlStation(GetValidatedName(name)));
            }
            else if (modelInfo.EnclosureInfo != null || modelInfo.EnclosureDeviceInfo != null)
            {
                // Enclosure info or enclosure device info both lead to a new enclosure, created
                // from the validated name and the model info.
                returnObject =
                    DeviceGroupModelViewCollection.GetModelView(
                        Area.AddNewEnclosure(GetValidatedName(name), modelInfo));
            }

            // Null when modelInfo carries neither control station nor enclosure information.
            return returnObject;
        }

        /// <summary>
        /// Adds new device group to the specified index.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="name">The name.</param>
        /// <param name="index">The index to insert.</param>
        /// <returns>Device group model view.</returns>
        public DeviceGroupModelViewBase AddNewDeviceGroup(ModelInfo modelInfo, string name, int index)
        {
            // Same selection as the overload above, with the index passed to both domain add
            // calls.
            DeviceGroupModelViewBase returnObject = null;
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                returnObject =
                    DeviceGroupModelViewCollection.GetModelView(Area.AddNewControlStation(index, GetValidatedName(name)));
            }
            else if (modelInfo.EnclosureInfo != null || modelInfo.EnclosureDeviceInfo != null)
            {
                returnObject =
                    DeviceGroupModelViewCollection.GetModelView(
                        Area.AddNewEnclosure(index, GetValidatedName(name), modelInfo));
            }

            return returnObject;
        }

        /// <summary>
        /// The new LineItemModelView.
        /// </summary>
        /// <returns>
        /// Returns the newly added ModelView.
        /// </returns>
        public LineItemModelView AddNewLineItemModelView()
        {
            // Adds a line item with no name given.
            return LineItemModelViewCollection.GetModelView(Area.AddNewLineItem());
        }

        /// <summary>
        /// The new LineItemModelView.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// Returns the newly added ModelView.
        /// </returns>
        public LineItemModelView AddNewLineItemModelView(string name)
        {
            // Unlike device groups, the name is passed to the domain without GetValidatedName.
            return LineItemModelViewCollection.GetModelView(Area.AddNewLineItem(name));
        }

        /// <summary>
        /// Adds the new partition wall model view.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns> the partition wall model</returns>
        public PartitionWallModelView AddNewPartitionWallModelView(string name)
        {
            // The name goes through GetValidatedName before the wall is added; the parameterless
            // overload passes an empty string.
            return PartitionWallModelViewCollection.GetModelView(Area.AddNewPartitionWall(GetValidatedName(name)));
        }

        /// <summary>
        /// Adds the new partition wall model view.
        /// </summary>
        /// <returns> the partition wall model</returns>
        public PartitionWallModelView AddNewPartitionWallModelView()
        {
            return AddNewPartitionWallModelView(string.Empty);
        }

        /// <summary>
        /// Adds the new ProcessorSystem.
        /// </summary>
        /// <returns> the processorSystem</returns>
        public ProcessorSystemModelView AddNewProcessorSystem()
        {
            // Adds a processor system to the area and returns its view.
            return ProcessorSystemModelViewCollection.GetModelView(Area.AddNewProcessorSystem());
        }

        /// <summary>
        /// The new EmitterModelView.
        /// </summary>
        /// <returns>
        /// Returns the newly added ModelView.
        /// </returns>
        public EmitterModelView AddNewEmitterModelView()
        {
            // Adds an emitter with no fixture or zone given.
            return EmitterModelViewCollection.GetModelView(Area.AddNewEmitter());
        }

        /// <summary>
        /// Adds new emitter model view.
        /// </summary>
        /// <param name="name">Name of the emitter.</param>
        /// <param name="zoneModelView">The zone model view.</param>
        /// <returns>Newly created emitter.</returns>
        public EmitterModelView AddNewEmitterModelView(string name, ZoneModelView zoneModelView)
        {
            // zoneModelView must be non-null and its Zone a ChromaZone, otherwise the dereference
            // or the cast throws before any emitter is added.
            return EmitterModelViewCollection.GetModelView(Area.AddNewEmitter(name, (ChromaZone)zoneModelView.Zone));
        }

        /// <summary>
        /// Adds new emitters with the specified fixture model view.
        /// </summary>
        /// <param name="fixtureModelView">The fixture model view.</param>
        /// <returns>Newly created emitter.</returns>
        public EmitterModelView AddNewEmitterModelView(FixtureModelView fixtureModelView)
        {
            // Adds an emitter for the given fixture with no zone.
            return EmitterModelViewCollection.GetModelView(Area.AddNewEmitter(fixtureModelView.Fixture));
        }

        /// <summary>
        /// Adds new emitters with the specified fixture model view and zone.
        /// </summary>
        /// <param name="fixtureModelView">The fixture model view.</param>
        /// <param name="zoneModelView">The zone model view.</param>
        /// <returns>Newly created emitter.</returns>
        public EmitterModelView AddNewEmitterModelView(FixtureModelView fixtureModelView, ZoneModelView zoneModelView)
        {
            // Same ChromaZone cast rule as the named overload; the true argument is passed through
            // to Area.AddNewEmitter unchanged.
            return EmitterModelViewCollection.GetModelView(Area.AddNewEmitter(fixtureModelView.Fixture, (ChromaZone)zoneModelView.Zone, true));
        }

        /// <summary>
        /// Adds the new base sensor model view.
        /// </summary>
        /// <param name="modelInfo">The Model Info.</param>
        /// <returns> the sensor base model</returns>
        public SensorBaseModelView AddNewSensorModelView(ModelInfo modelInfo)
        {
            // The domain call adds a SensorBase built from the model info; its view is returned
            // from SensorModelViewCollection typed as SensorBaseModelView.
            return (SensorModelViewCollection.GetModelView(Area.AddNewSensorBase(modelInfo)));
        }
    }
}
