/*
 * Builds the bindable lists of items that a selected model view may be assigned to within an area.
 * Each instance holds a delegate. The object-type constructor wraps ApplyFilterForObjectTypes,
 * which puts sub-areas and then zones, switch legs, shades, sensors or enclosures into one
 * composite collection. The FilterArgs path runs through FilterCompatibleObjectsForArea. It looks
 * up a filter method in a static map, keyed first by the exact runtime type of the selected object
 * and then by the target assignment type. It runs that method, sorts the result by name and puts
 * the area list in front. FilterShadeGroup and the no-match branch also rewrite the area's
 * FilteredAssignableObjectCollection, so that list follows the most recent filter run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This is a collection of functions that will be called to filter zone/fixture devices down inside of an area.  This
    /// logic is being driven out of the zone model view and fixture assignment model view.
    /// </summary>
    /// <CreationHistory date="May 9, 2006">
    /// </CreationHistory>
    public partial class InputOutputOptionFilter : TypeSafeEnum
    {
        /// <summary>
        /// Two-level lookup from the exact runtime type of a selected object, then the target
        /// assignment type, to the filter method run with the FilterArgs. It stays null until the
        /// first read of ObjectTypeToFilterMethodMap fills it.
        /// </summary>
        private static Dictionary<Type, IDictionary<AssignmentTypeEnum, filterMethod>> objectTypeToFilterMethodMap;

        /// <value>
        /// Gets the filter method.
        /// </value>
        public Func<AreaModelView, CompositeCollection> Filter
        {
            get; private set;
        }

        /// <summary>
        /// Set only by the FilterArgs constructor. Instances built by the other constructors leave
        /// it null, just as this constructor leaves Filter and ObjectTypes null.
        /// </summary>
        public Func<FilterArgs, CompositeCollection> CommonFilter
        {
            get; private set;
        }

        /// <value>
        /// Gets the object types.
        /// </value>
        public ObjectType[] ObjectTypes
        {
            get; private set;
        }

        /// <summary>
        /// Every read goes through here, so the map is built on first use and then reused for the
        /// life of the process.
        /// </summary>
        private static Dictionary<Type, IDictionary<AssignmentTypeEnum, filterMethod>> ObjectTypeToFilterMethodMap
        {
            get
            {
                if (objectTypeToFilterMethodMap == null)
                {
                    PopuplateObjectTypeToFilterMethodMap();
                }
                return objectTypeToFilterMethodMap;
            }
        }

        /// <summary>
        /// The inner null check makes a second call a no-op, so entries are never added twice. A
        /// repeated Add of the same type key would throw.
        /// </summary>
        private static void PopuplateObjectTypeToFilterMethodMap()
        {
            if (objectTypeToFilterMethodMap == null)
            {
                objectTypeToFilterMethodMap = new Dictionary<Type, IDictionary<AssignmentTypeEnum, filterMethod>>();
                Dictionary<AssignmentTypeEnum, filterMethod> dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                // Several assignment types can share one method. For switch leg controllers,
                // ZonesWithSwitchLegs, ZonesWithAssociatedSwitchLegs and Ballast all resolve to
                // FilterZonesWithSwitchLegs.
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterSwitchLegs);
                dictionary.Add(AssignmentTypeEnum.ZonesWithSwitchLegs, FilterZonesWithSwitchLegs);
                dictionary.Add(AssignmentTypeEnum.Zones, FilterZonesWithoutSwitchlegs);
                dictionary.Add(AssignmentTypeEnum.ZonesWithAssociatedSwitchLegs, FilterZonesWithSwitchLegs);
                dictionary.Add(AssignmentTypeEnum.Ballast, FilterZonesWithSwitchLegs);
                dictionary.Add(AssignmentTypeEnum.DaylightSensor, FilterWiredDaylightSensors);
                dictionary.Add(AssignmentTypeEnum.OccupancySensor, FilterWiredOccupancySensors);
                dictionary.Add(AssignmentTypeEnum.PicoIRSensor, FilterInfraredSensorsAndPicoAndEcoKeypads);
                dictionary.Add(AssignmentTypeEnum.ThirdPartyHVACZones, FilterThirdPartyHVACZones);
                dictionary.Add(AssignmentTypeEnum.ThirdPartySeeTempDevices, FilterSwitchLegs);
                objectTypeToFilterMethodMap.Add(typeof(SwitchLegControllerModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterSensors);
                // Lookups use the exact runtime type with no base-class fallback, so this entry
                // matches only objects whose type is exactly SensorConnectionModelViewBase.
                // Derived connection types need their own entries, as below.
                objectTypeToFilterMethodMap.Add(typeof(SensorConnectionModelViewBase), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterWiredDaylightSensors);
                dictionary.Add(AssignmentTypeEnum.BallastSensor, FilterSensorsForBallast);
                objectTypeToFilterMethodMap.Add(typeof(DaylightingSensorConnectionModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterInfraredSensorsAndPicoAndEcoKeypads);
                dictionary.Add(AssignmentTypeEnum.BallastSensor, FilterSensorsForBallast);
                objectTypeToFilterMethodMap.Add(typeof(InfraredSensorConnectionModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterSensors);
                dictionary.Add(AssignmentTypeEnum.OccupancySensor, FilterSensors);
                dictionary.Add(AssignmentTypeEnum.BallastSensor, FilterSensorsForBallast);
                dictionary.Add(AssignmentTypeEnum.SensorsForSameInput, FilterSensorsForSameInput);
                dictionary.Add(AssignmentTypeEnum.MomentarySwitchSensor, FilterSensors);
                objectTypeToFilterMethodMap.Add(typeof(ContactClosureInputSensorConnectionModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterLinkNodes);
                dictionary.Add(AssignmentTypeEnum.Ballast, FilterZonesWithSwitchLegs);
                dictionary.Add(AssignmentTypeEnum.ZonesForLink, FilterZonesForLinkNode);
                dictionary.Add(AssignmentTypeEnum.PalladiomThermostatControllers, FilterPalladiomThermostatControllers);
                dictionary.Add(AssignmentTypeEnum.ZonesWithAssociatedLoads, FilterZonables);
                // For link model views, the Unknown target lists link nodes, while the other keys
                // narrow to zones, zonables, thermostat controllers or ballasts.
                objectTypeToFilterMethodMap.Add(typeof(LinkModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterShades);
                objectTypeToFilterMethodMap.Add(typeof(PowerSupplyOutputModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterWirelessSensors);
                dictionary.Add(AssignmentTypeEnum.ThirdPartySeeTempDevices, FilterWirelessSensors);
                objectTypeToFilterMethodMap.Add(typeof(DeviceSensorAssociationModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterQSMWirelessSensors);
                objectTypeToFilterMethodMap.Add(typeof(SensorSensorConnectionAssociationModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterSwitchLegs);
                dictionary.Add(AssignmentTypeEnum.ZonesWithSwitchLegs, FilterZonesWithSwitchLegs);
                objectTypeToFilterMethodMap.Add(typeof(ChannelSwitchLegControllerModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>();
                dictionary.Add(AssignmentTypeEnum.Unknown, FilterZones);
                dictionary.Add(AssignmentTypeEnum.ZonesForLink, FilterZonesForLinkNode);
                objectTypeToFilterMethodMap.Add(typeof(ZoneControlUIModelView), dictionary);
                
                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Unknown, FilterShadeGroup},
                    { AssignmentTypeEnum.Area, FilterAreasForPhotoCellSensor },
                };
                objectTypeToFilterMethodMap.Add(typeof(SensorModelView), dictionary);
                
                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Unknown, FilterShadeGroup}
                };
                objectTypeToFilterMethodMap.Add(typeof(SensorGroupModelView), dictionary);

                // Integration ports and button groups register only the Area target. Any other
                // target type fails ContainsCompatibleFilter and takes the clearing branch in
                // FilterCompatibleObjectsForArea.
                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Area, FilterAreasForNWK}
                };
                objectTypeToFilterMethodMap.Add(typeof(IntegrationPortModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Area, FilterAreasForButtonGroup}
                };
                objectTypeToFilterMethodMap.Add(typeof(ButtonGroupModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Unknown, FilterAllHVACZones},
                    { AssignmentTypeEnum.ThirdPartySeeTempDevices, FilterSwitchLegs},
                    { AssignmentTypeEnum.ThirdPartyHVACZones, FilterThirdPartyHVACZones },
                };
                objectTypeToFilterMethodMap.Add(typeof(HVACZoneControlUIModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Unknown, FilterZones },
                };
                objectTypeToFilterMethodMap.Add(typeof(SliderZoneControlUIModelView), dictionary);

                // This reuses the same dictionary instance registered for
                // SliderZoneControlUIModelView. Adding a key to it later would change both slider
                // and DMX channel controls.
                objectTypeToFilterMethodMap.Add(typeof(DMXChannelZoneControlUIModelView), dictionary);

                dictionary = new Dictionary<AssignmentTypeEnum, filterMethod>()
                {
                    { AssignmentTypeEnum.Unknown, FilterPoEConnectables},
                    { AssignmentTypeEnum.PoEConnection, FilterPoEConnectables},
                };
                objectTypeToFilterMethodMap.Add(typeof(PoEPortModelView), dictionary);
            }
        }

        /// <summary>
        /// Used for filters defined purely by object types. The lambda captures the array, so
        /// Filter always reflects the types given here.
        /// </summary>
        private InputOutputOptionFilter(params ObjectType[] objectTypes)
        {
            ObjectTypes = objectTypes;
            // Filter is invoked per area. Nothing is computed until a caller passes an
            // AreaModelView.
            Filter = t => ApplyFilterForObjectTypes(t, objectTypes);
        }

        private InputOutputOptionFilter(Func<AreaModelView, CompositeCollection> filter)
        {
            Filter = filter;
        }

        private InputOutputOptionFilter(Func<FilterArgs, CompositeCollection> filter)
        {
            CommonFilter = filter;
        }

        /// <summary>
        /// Applies the filter - narrows down the devices from the selected area to ones of the object types.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <param name="objectTypes">The object types.</param>
        /// <returns></returns>
        /// <CreationHistory date="May 9, 2006" />
        private static CompositeCollection ApplyFilterForObjectTypes(AreaModelView area, ObjectType[] objectTypes)
        {
            // It stays null when the area or the type list is null, and callers then receive null
            // rather than an empty collection.
            CompositeCollection combinedListOfObjectsForBindingViewSource = null;
            if (area != null && objectTypes != null)
            {
                List<IEnumerable> enumerableLists = new List<IEnumerable>();
                // Sub-areas always come first, so they appear even when no object type matches or
                // the type list is empty.
                enumerableLists.Add(area.AreaModelViewCollection);
                IEnumerable enumerable = null;
                foreach (ObjectType objectType in objectTypes)
                {
                    // The reset stops a type that is not handled below from re-adding the previous
                    // type's enumerable.
                    enumerable = null;
                    switch (objectType)
                    {
                        case ObjectType.Zone:
                            // Ordinary zones only: shade, DMX slider and HVAC load types and
                            // stairwell zones are left out. Shade zones are covered by
                            // ShadeZone instead.
                            enumerable = area.ZoneModelViewCollection.Where(zoneModelView => zoneModelView.LoadType.IsShadeLoadType() == false && zoneModelView.LoadType != LoadType.DMXChannelSlider && zoneModelView.LoadType != LoadType.HVAC && !zoneModelView.IsStairwellLoadZone);
                            break;
                        case ObjectType.SwitchLeg:
                            // Switch legs under RadioPowrDali control, shade loads and legs whose
                            // assigned fixture is a stairwell fixture are excluded.
                            enumerable = area.SwitchLegModelViewCollection.Where(switchLegModelView => switchLegModelView.LoadType.IsShadeLoadType() == false && switchLegModelView.ControlType != ControlType.RadioPowrDali && switchLegModelView.FixtureAssignmentModelView.AssignedFixtureModelView.IsStairwellFixture == false);
                            break;
                        case ObjectType.ShadeZone:
                            enumerable = area.ZoneModelViewCollection.Where(zoneModelView => zoneModelView.LoadType.IsShadeLoadType() == true);
                            break;
                        case ObjectType.ShadeGroup:
                            enumerable = area.ShadeGroupModelViewCollection;
                            break;
                        // Both sensor types yield the same sensor list, so passing both in one
                        // filter adds the sensors twice.
                        case ObjectType.OccupancySensor:
                        case ObjectType.Sensor:
                            // For these product types only sensors whose parent is the area itself
                            // are offered. For example, a sensor parented by some other model view
                            // is dropped here but kept for other products.
                            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                            {
                                enumerable = area.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView => sensorModelView.ParentModelView is AreaModelView);
                            }
                            else
                            {
                                enumerable = area.SensorsAndCSDSensorsModelViewCollection;
                            }
                            break;
                        case ObjectType.Enclosure:
                            enumerable = area.EnclosureModelViewCollection;
                            break;
                    }
                    if (enumerable != null)
                    {
                        enumerableLists.Add(enumerable);
                    }
                }
                // The Where queries are passed along unevaluated, so the zone and switch leg
                // conditions are checked whenever the composite is enumerated.
                combinedListOfObjectsForBindingViewSource = CreateCompositeCollection(enumerableLists);
            }

            return combinedListOfObjectsForBindingViewSource;
        }

        /// <summary>
        /// Filters the various see-temp channels.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns></returns>
        /// <CreationHistory date="5/19/2016" />
        private static CompositeCollection FilterSeeTemps(AreaModelView area)
        {
            // Flattens every device of every control station in the area and keeps only the two
            // see-temp device classes.
            IEnumerable seeTemps = area.ControlStationModelViewCollection
                .SelectMany(t => t.DeviceModelViewCollection)
                .Where(d => d.DeviceClassType == DeviceClass.RadioRa3ExpSeeTemp || d.DeviceClassType == DeviceClass.Ra3ExpHrSeeTemp);
            // Same layout as the object-type filters: sub-areas first, then the matching devices.
            return CreateCompositeCollection(new List<IEnumerable>() { area.AreaModelViewCollection, seeTemps });
        }

        /// <summary>
        /// Filters the compatible objects for area type which holds object assigned to.
        /// </summary>
        /// <param name="args">The selected object.</param>
        /// <returns></returns>
        /// <CreationHistory date="July 14, 2010" />
        private static CompositeCollection FilterCompatibleObjectsForArea(FilterArgs args)
        {
            AreaModelView area = args.Area;
            IEnumerable compatibleObjects = null;
            // The cast is null for selected objects that are not domain model views. Those take
            // the second half of the condition below, which only needs them to be non-null.
            DomainObjectModelViewBase assignedMultipleAssignableObject = args.SelectedObject as DomainObjectModelViewBase;
            ModelViewBase assignableObject = args.SelectedObject;
            // A domain object passes if it has no parent or is not deleted, so a deleted object
            // with no parent still passes. ContainsCompatibleFilter is evaluated last, so it never
            // sees a null SelectedObject.
            if (((assignedMultipleAssignableObject != null && (assignedMultipleAssignableObject.ParentModelView == null || !assignedMultipleAssignableObject.IsDeleted))
                || (assignedMultipleAssignableObject == null && assignableObject != null))
                && ContainsCompatibleFilter(args))
            {
                // Both indexers are known to hit because ContainsCompatibleFilter confirmed the
                // type key and the assignment-type key.
                compatibleObjects = ObjectTypeToFilterMethodMap[args.SelectedObject.GetType()][args.TargetAssignmentType](args);

                // Sort compatible objects unless they are areas
                if (compatibleObjects != null && compatibleObjects.OfType<AreaModelView>().Count() == 0)
                {
                    // Only DomainObjectModelViewBase items survive this step, so any other item
                    // returned by a filter method is dropped from the sorted result.
                    List<DomainObjectModelViewBase> sortableObjects = compatibleObjects.OfType<DomainObjectModelViewBase>().ToList();
                    // Two-argument string.Compare is culture-sensitive and orders a null name
                    // before any non-null name.
                    sortableObjects.Sort((x, y) => string.Compare(GetSortName(x), GetSortName(y)));
                    compatibleObjects = sortableObjects;
                }
            }
            else
            {
                // Clear any previously filtered assignable objects of the area
                if (area != null && area.FilteredAssignableObjectCollection != null && area.FilteredAssignableObjectCollection.Count > 0)
                {
                    // Emptying the area's list ensures no result from an earlier selection remains
                    // for a selection that has no matching filter.
                    area.FilteredAssignableObjectCollection.Clear();
                }
            }
            List<IEnumerable> enumerableLists = new List<IEnumerable>();
            if (args.TargetAssignmentType != AssignmentTypeEnum.Area)
                enumerableLists.Add(area.TemplatedAndNonTemplatedAreaCollection);
            // With the Area target on a leaf area, neither list is added and the composite is
            // built from an empty list. For example, target Area with IsLeaf true gives no entries
            // at all. A null compatibleObjects from the clearing branch is still added here.
            if(args.TargetAssignmentType != AssignmentTypeEnum.Area || !area.IsLeaf)
                enumerableLists.Add(compatibleObjects);

            return CreateCompositeCollection(enumerableLists);
        }

        /// <summary>
        /// Contains the compatible filter.
        /// </summary>
        /// <param name="filterArgs">The filter args.</param>
        /// <returns></returns>
        private static bool ContainsCompatibleFilter(FilterArgs filterArgs)
        {
            // The type key is checked before indexing the inner map, so a type with no entry
            // returns false rather than throwing.
            return ObjectTypeToFilterMethodMap.ContainsKey(filterArgs.SelectedObject.GetType()) && ObjectTypeToFilterMethodMap[filterArgs.SelectedObject.GetType()].ContainsKey(filterArgs.TargetAssignmentType);
        }

        /// <summary>
        /// Filters the shade groups of the area that are compatible with the selected sensor for the given display mode.
        /// </summary>
        /// <param name="args">The filter args.</param>
        /// <returns></returns>
        private static IEnumerable FilterShadeGroup(FilterArgs args)
        {
            AreaModelView area = args.Area;
            // The cast is null when the selected object is not a SensorBaseModelView. The
            // association check in the raise modes then compares each association's
            // SensorAssignedTo with null.
            SensorBaseModelView sensorModelView = args.SelectedObject as SensorBaseModelView;
            // Both lists start empty, so a display mode not handled below returns nothing and
            // stores an empty list for leaf areas.
            var shadeGroups = new List<DomainObjectModelViewBase>();
            var compatibleShadeGroups = new List<DomainObjectModelViewBase>();

            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.AllowRaiseOnly:
                case AssignmentDisplayMode.AllowRaiseLowerOnly:
                    // Groups with no communication type are excluded, as are groups already
                    // associated with this particular sensor. Groups tied to other sensors remain.
                    shadeGroups = area.ShadeGroupModelViewCollection
                        .Where(shadeGroup => shadeGroup.ShadeCommunicationType != ShadeCommunicationType.None && !shadeGroup.ShadeGroupSensorAssociationModelViewCollection.Any(shadeGroupSensorAssociationModelView => shadeGroupSensorAssociationModelView.SensorAssignedTo == sensorModelView)).Cast<DomainObjectModelViewBase>().ToList();
                    // In the raise modes the returned list and the stored list are the same list
                    // instance.
                    compatibleShadeGroups = shadeGroups;
                    break;
                case AssignmentDisplayMode.AllowLowerOnly:
                case AssignmentDisplayMode.AllowRaiseLowerExceptFavoritePosition:
                    // The returned list holds every non-manual group, but the stored list below is
                    // narrower: it holds only groups that have a communication type and no sensor
                    // association at all. For example, a non-manual group with one association is
                    // returned but not stored.
                    compatibleShadeGroups = area.ShadeGroupModelViewCollection.Where(shadeGroup => !shadeGroup.ShadeCommunicationType.IsManualShade()).Cast<DomainObjectModelViewBase>().ToList();

                    shadeGroups = area.ShadeGroupModelViewCollection
                        .Where(
                            shadeGroup => shadeGroup.ShadeCommunicationType != ShadeCommunicationType.None && 
                                shadeGroup.ShadeGroupSensorAssociationModelViewCollection.Count == 0
                        ).Cast<DomainObjectModelViewBase>().ToList();
                    break;
            }

            // For leaf areas the filtered list is stored even when it is empty.
            if(area.IsLeaf)
                area.FilteredAssignableObjectCollection = shadeGroups;
            return compatibleShadeGroups;
        }

        /// <summary>
        /// Filters switch legs based on link model view.
        /// </summary>
        /// <param name="linkModelView">The link model view.</param>
        /// <param name="switchLegs">The switch legs.</param>
        /// <returns></returns>
        /// <CreationHistory date="July 14, 2010" />
        private static List<SwitchLegModelView> FilterSwitchLegBasedOnLinkModelView(LinkModelView linkModelView, List<SwitchLegModelView> switchLegs)
        {
            // Input order is kept, and each switch leg is added at most once.
            List<SwitchLegModelView> filteredSwitchLegs = new List<SwitchLegModelView>();
            foreach (SwitchLegModelView switchLegModelView in switchLegs)
            {
                // A switch leg must pass the link's assignment check and must not be controlled
                // through an auto-added communications device.
                if (switchLegModelView.CanAssignToLink(linkModelView, null).IsValid && !DoesSwitchlegHasAutoAddedDevice(switchLegModelView))
                {
                    filteredSwitchLegs.Add(switchLegModelView);
                }
            }
            return filteredSwitchLegs;
        }

        private static bool DoesSwitchlegHasAutoAddedDevice(SwitchLegModelView switchLegModelView)
        {
            // It returns false as soon as the assigned controller or its communications master is
            // missing, so unassigned switch legs are never excluded by this check.
            return switchLegModelView.SwitchLeg.ZonableControllerAssignedTo != null &&
                    switchLegModelView.SwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice != null &&
                    switchLegModelView.SwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.IsAutoAddedWithLoad;
        }

        /// <summary>
        /// Filters switch legs based on the switch leg controllers.
        /// </summary>
        /// <param name="switchLegControllers">The switch leg controllers.</param>
        /// <param name="switchLegs">The switch legs.</param>
        /// <returns></returns>
        /// <CreationHistory date="July 14, 2010" />
        private static List<SwitchLegModelView> FilterSwitchLegBasedOnSwitchLegController(List<SwitchLegControllerModelView> switchLegControllers, List<SwitchLegModelView> switchLegs)
        {
            List<SwitchLegModelView> filteredSwitchLegs = new List<SwitchLegModelView>();
            foreach (SwitchLegModelView switchLegModelView in switchLegs)
            {
                // The auto-added check runs first, so those switch legs are skipped before any
                // controller is consulted.
                if(!DoesSwitchlegHasAutoAddedDevice(switchLegModelView))
                {
                    // One accepting controller is enough. With an empty controller list no switch
                    // leg is kept.
                    foreach (SwitchLegControllerModelView zonableControllerModelView in switchLegControllers)
                    {
                        if (zonableControllerModelView.CanAssignSwitchLeg(switchLegModelView, false))
                        {
                            filteredSwitchLegs.Add(switchLegModelView);
                            // The break stops a switch leg from being added once per accepting
                            // controller.
                            break;
                        }
                    }
                }
            }
            return filteredSwitchLegs;
        }
    }        
}
