/*
 * Builds, for one area in the assignment view, the list of candidate objects offered for a
 * selected input or output. In several cases it also stores a narrowed copy on the area's
 * FilteredAssignableObjectCollection. The FilterArgs-based methods switch on the display mode: the
 * two plain modes drop objects already assigned, while the two edit modes keep them. The area-only
 * methods join the area's child areas and the matching devices into one CompositeCollection
 * through CreateCompositeCollection, with child areas always first. The static instances at the
 * end bind either an ObjectType set or an area lambda to a named filter, and FilterArgs carries
 * the area, mode, selected object and target assignment type into the methods.
 */
namespace Belridor.Gulliver.ModelViews
{
    using Belridor.Gulliver.Infrastructure.Utilities;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using System.Windows;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Types;
    using Belridor.Gulliver.ModelViews.Utilities;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Filters for the input and output assignment options.
    /// </summary>
    public partial class InputOutputOptionFilter : TypeSafeEnum
    {
        /// <summary>
        /// Signature of the FilterArgs-based filters in this class; their List results and lazy
        /// IEnumerable results all fit its non-generic IEnumerable return type.
        /// </summary>
        private delegate IEnumerable filterMethod(FilterArgs args);

        /// <summary>
        /// Filters the occupancy sensors for the same input.
        /// </summary>
        /// <param name="args">The net work filter arguments.</param>
        /// <returns>The list of filtered elements.</returns>
        private static List<SensorBaseModelView> FilterOccupancySensorsForSameInput(FilterArgs args)
        {
            // Becomes true when any sensor already on the selected input is a third-party
            // occupancy sensor, and that decides which branch of the switch below runs.
            bool isThirdPartySensor = false;

            AreaModelView areaModelView = args.Area;
            List<SensorBaseModelView> filteredSensorList = new List<SensorBaseModelView>();
            // The selected object must be a contact-closure input connection holding at least one
            // sensor, because the code below reads its collection and indexes element 0 without
            // checks.
            ContactClosureInputSensorConnectionModelView contactClosureInputSensorConnectionModelView = args.SelectedObject as ContactClosureInputSensorConnectionModelView;
            
            // Any returns false for an empty collection, so the flag stays false in that case.
            if (contactClosureInputSensorConnectionModelView.SensorModelViewCollection.Any(sensorModelView => sensorModelView.IsThirdPartyOccSensor == true))
                {
                isThirdPartySensor = true;

                }

            // Display modes other than these four leave the list empty. Worked example: the first
            // sensor on the input is a relay, and the area holds S1 (relay, OccOnly, unassigned),
            // S2 (relay, OccOnly, assigned) and S3 (non-relay, OccOnly). If all three pass the
            // power-supply check, AByC yields [S1] and AByCEdit yields [S1, S2].
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.AByC:
                case AssignmentDisplayMode.CByA:
                    // When a third-party sensor is on the input, the plain modes offer nothing and
                    // the empty list from above is returned.
                    if (isThirdPartySensor != true)
                    {
                    // A candidate must match the first sensor's IsRelay value, be occupancy-only,
                    // not yet be assigned, not be third-party, and pass
                    // IsSensorAllowedWhenPowerSupplyNotAvailable for this input.
                    filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                    sensorModelView.IsRelay == contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].IsRelay  &&
                                               sensorModelView.SensorTypes == SensorTypes.OccOnly &&
                                                !sensorModelView.IsSensorConnectionAssigned &&
                                               !sensorModelView.IsThirdPartyOccSensor && IsSensorAllowedWhenPowerSupplyNotAvailable(contactClosureInputSensorConnectionModelView, sensorModelView)
                                      ).ToList();
                    }
                break; 
                case AssignmentDisplayMode.CByAEdit:
                case AssignmentDisplayMode.AByCEdit:
                    if (isThirdPartySensor != true)
                    {                                                                    
                        // These are the plain-mode rules without the IsSensorConnectionAssigned
                        // test, so sensors that are already assigned stay in the list while
                        // editing.
                        filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                                sensorModelView.IsRelay == contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].IsRelay &&
                                               sensorModelView.SensorTypes == SensorTypes.OccOnly &&
                                               !sensorModelView.IsThirdPartyOccSensor && IsSensorAllowedWhenPowerSupplyNotAvailable(contactClosureInputSensorConnectionModelView, sensorModelView)
                                      ).ToList();                     
                }
                else
                {                    
                        // For a third-party input in edit mode, the only candidate is the input's
                        // own first sensor, matched with ==. It is kept only if it is
                        // occupancy-only and appears in this area's collection.
                        filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                             sensorModelView == contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0]  &&
                                               sensorModelView.SensorTypes == SensorTypes.OccOnly
                                      ).ToList();                   
                }
                break;
            }

            // Only leaf areas get a stored collection, and it keeps just the candidates whose
            // SensorConnectionAssignedTo is null. Non-leaf areas keep whatever collection they
            // had. In the example above, the edit-mode result keeps S2, but the stored collection
            // drops it if its SensorConnectionAssignedTo is set.
            if (areaModelView.IsLeaf)
            {
                areaModelView.FilteredAssignableObjectCollection =
                    filteredSensorList.OfType<DomainObjectModelViewBase>().Where(sensor =>
                        ((sensor as SensorModelView).SensorConnectionAssignedTo == null)).ToList();
            }

            return filteredSensorList;
        }

        /// <summary>
        /// Filters the photocell sensors for the same input.
        /// </summary>
        /// <param name="args">The net work filter args.</param>
        /// <returns>The list of filtered elements.</returns>
        private static List<SensorBaseModelView> FilterPhotoCellSensorForSameInput(FilterArgs args)
        {
            AreaModelView areaModelView = args.Area;
            List<SensorBaseModelView> filteredSensorList = new List<SensorBaseModelView>();
            // Like the occupancy filter, this needs a contact-closure input connection with at
            // least one sensor.
            var selectedObj = args.SelectedObject as ContactClosureInputSensorConnectionModelView;
            var firstSensor = selectedObj.SensorModelViewCollection[0];
            // The first sensor's door-sensor flag picks the group: every candidate must share that
            // flag, so flagged and unflagged outdoor photocells are never offered together for one
            // input.
            bool isMyRoomUndercabinetSensor = firstSensor.IsMyRoomDoorSensor;

            // The plain modes also require the candidate to be unassigned, while the edit modes
            // keep assigned photocells. Any other mode returns the empty list.
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.AByC:
                case AssignmentDisplayMode.CByA:
                    if (isMyRoomUndercabinetSensor)
                    {
                        filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                sensorModelView.IsOutdoorPhotoCellSensor &&
                                            !sensorModelView.IsSensorConnectionAssigned && sensorModelView.IsMyRoomDoorSensor
                                  ).ToList();
                    }
                    else
                    {
                        filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                sensorModelView.IsOutdoorPhotoCellSensor &&
                                            !sensorModelView.IsSensorConnectionAssigned && !sensorModelView.IsMyRoomDoorSensor
                                  ).ToList();
                    }
                break;

                case AssignmentDisplayMode.CByAEdit:
                case AssignmentDisplayMode.AByCEdit:
                    {
                        if (isMyRoomUndercabinetSensor)
                        {
                            filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                    sensorModelView.IsOutdoorPhotoCellSensor && sensorModelView.IsMyRoomDoorSensor
                                    ).ToList();
                        }
                        else
                        {
                            filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                    sensorModelView.IsOutdoorPhotoCellSensor && !sensorModelView.IsMyRoomDoorSensor
                                    ).ToList();
                        }
                    }
                break;
            }

            // This is the same leaf-only narrowing as the occupancy filter: unassigned candidates
            // become the area's stored collection.
            if (areaModelView.IsLeaf)
            {
                areaModelView.FilteredAssignableObjectCollection =
                    filteredSensorList.OfType<DomainObjectModelViewBase>().Where(sensor =>
                        ((sensor as SensorModelView).SensorConnectionAssignedTo == null)).ToList();
            }

            return filteredSensorList;
        }

        /// <summary>
        /// Filters the areas.
        /// </summary>
        /// <param name="args">The filter arguments.</param>
        /// <returns>The filtered list.</returns>
        private static IEnumerable FilterAreasForPhotoCellSensor(FilterArgs args)
        {
            AreaModelView areaModelView = args.Area;
            // Excluding assigned areas
            List<AreaModelView> filteredAssignableObjectModelViewCollection = null;
            // The default result is every child area. A leaf area in the plain modes still returns
            // this when it is already a remote area of the sensor.
            filteredAssignableObjectModelViewCollection = areaModelView.AreaModelViewCollection.ToList();
            // SelectedObject must be a SensorModelView. Its RemoteAreasCollection lists the areas
            // already linked, and each area is compared by its Area.
            SensorModelView sensorModelView = args.SelectedObject as SensorModelView;
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.AByC:
                case AssignmentDisplayMode.CByA:
                    {
                        if (!areaModelView.IsLeaf)
                        {
                            // In a non-leaf area, non-leaf children always stay in the list. Leaf
                            // children are dropped when their Area is already among the sensor's
                            // remote areas. Example: children A (leaf, remote), B (leaf) and C
                            // (non-leaf) give [B, C].
                            filteredAssignableObjectModelViewCollection = areaModelView.AreaModelViewCollection.Where(a => (a.IsLeaf == false) || (a.IsLeaf == true && !sensorModelView.RemoteAreasCollection.Any(ra => ra == a.Area))).ToList();
                        }
                        else
                        {
                            // A leaf area offers only itself, and only when it is not yet a remote
                            // area. IsDescendantAssignableObjectExist records which case applied.
                            if (!sensorModelView.RemoteAreasCollection.Any(ra => ra == areaModelView.Area))
                            {
                                filteredAssignableObjectModelViewCollection = new List<AreaModelView>() { areaModelView };
                                areaModelView.IsDescendantAssignableObjectExist = true;
                            }
                            else
                            {
                                areaModelView.IsDescendantAssignableObjectExist = false;
                            }
                        }

                        break;
                    }

                // The edit modes skip the remote-area test and return all children, or the leaf
                // area itself.
                case AssignmentDisplayMode.CByAEdit:
                case AssignmentDisplayMode.AByCEdit:
                    {
                        if (!areaModelView.IsLeaf)
                        {
                            filteredAssignableObjectModelViewCollection = areaModelView.AreaModelViewCollection.ToList();
                        }
                        else
                        {
                            filteredAssignableObjectModelViewCollection = new List<AreaModelView>() { areaModelView };
                        }

                        break;
                    }
            }

            // For non-leaf areas in every mode, the stored collection holds only leaf children
            // that are not yet remote. In the example above it is [B], while the edit-mode result
            // is [A, B, C].
            if (!areaModelView.IsLeaf)
            {
                areaModelView.FilteredAssignableObjectCollection =
                    filteredAssignableObjectModelViewCollection.Where(a => a.IsLeaf == true && !sensorModelView.RemoteAreasCollection.Any(ra => ra == a.Area)).ToList().Cast<DomainObjectModelViewBase>().ToList();
            }

            // The result is the list of areas built in the switch, which can differ from the
            // collection stored above.
            return filteredAssignableObjectModelViewCollection;
        }
        /// <summary>
        /// Filters the infrared sensors and keypads.
        /// </summary>
        /// <param name="args">The filter args.</param>
        /// <returns>The filtered result</returns>
        private static IEnumerable FilterInfraredSensorsAndPicoAndEcoKeypads(FilterArgs args)
        {
            AreaModelView areaModelView = args.Area;
            IEnumerable filteredSensorList = new List<SensorModelView>();
            // Sensors are listed only when SwitchLegControllerHaveSensorConnection accepts the
            // selected object for the target assignment type. Otherwise the empty list is returned
            // and the area's stored collection is cleared.
            if (SwitchLegControllerHaveSensorConnection(args.SelectedObject, args.TargetAssignmentType))
            {
                switch (args.DisplayMode)
                {
                    case AssignmentDisplayMode.AByC:
                    case AssignmentDisplayMode.CByA:
                        // The result stays a lazy query, so the returned sequence re-reads the
                        // area's collection each time it is enumerated. The plain modes also
                        // require the sensor to be unassigned.
                        filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                    AssignmentHelper.CheckIfDeviceContainsInfraredSensor(sensorModelView) &&
                                                    !sensorModelView.IsSensorConnectionAssigned);
                        break;
                    case AssignmentDisplayMode.CByAEdit:
                    case AssignmentDisplayMode.AByCEdit:
                        filteredSensorList = areaModelView.SensorsAndCSDSensorsModelViewCollection.Where(sensorModelView =>
                                                   AssignmentHelper.CheckIfDeviceContainsInfraredSensor(sensorModelView));
                        break;

                }
                // Leaf areas store a materialized copy of the candidates that have no
                // SensorConnectionAssignedTo.
                if (areaModelView.IsLeaf)
                {
                    areaModelView.FilteredAssignableObjectCollection =
                        filteredSensorList.OfType<DomainObjectModelViewBase>().Where(sensor =>
                            ((sensor as SensorModelView).SensorConnectionAssignedTo == null)).ToList();
                }
            }
            else
            {
                areaModelView.FilteredAssignableObjectCollection = new List<DomainObjectModelViewBase>();
            }

            return filteredSensorList;
        }

        /// <summary>
        /// Filters the wireless QSM sensors.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns> The filtered result</returns>
        private static CompositeCollection FilterWirelessQSMSensors(AreaModelView area)
        {
            var collections = new List<IEnumerable>();
            IEnumerable occSensors;

            // For the product types matched by this configuration check, only sensors typed Occ,
            // Mixed or SKYDuel under a ControlStationDeviceModelView are kept. That device must
            // have no link nodes, or its first link node must have no LinkAssignedTo. Every other
            // product type gets all sensors in the area, unfiltered.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                occSensors = (area.SensorsAndCSDSensorsModelViewCollection.Where(p =>
               {
                   return (
                       (p.SensorTypes == SensorTypes.Occ || p.SensorTypes == SensorTypes.Mixed || p.SensorTypes == SensorTypes.SKYDuel) &&
                       p.ParentModelView is ControlStationDeviceModelView &&
                       ((((ControlStationDeviceModelView)(p.ParentModelView)).LinkNodeModelViewCollection.Count == 0) ||
                         (((ControlStationDeviceModelView)(p.ParentModelView)).LinkNodeModelViewCollection.Count != 0 &&
                           ((ControlStationDeviceModelView)p.ParentModelView).LinkNodeModelViewCollection[0].LinkAssignedTo == null))
                   );
               }));
            }
            else
            {
                occSensors = area.SensorsAndCSDSensorsModelViewCollection;
            }


            // Child areas are added first, so they are listed ahead of the sensors. The area's
            // stored collection is not changed here.
            collections.Add(area.AreaModelViewCollection);

            collections.Add(occSensors);

            return CreateCompositeCollection(collections);

        }

        /// <summary>
        /// Filters the momentary switches.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The filtered result</returns>
        private static List<SensorBaseModelView> FilterMomentarySwitches(AreaModelView area)
        {
            // OfType drops sensor objects that are not SensorModelView before the test runs, and
            // ToList<SensorBaseModelView> widens the element type back to the base class.
            List<SensorBaseModelView> filteredSensorList = area.SensorsAndCSDSensorsModelViewCollection.OfType<SensorModelView>().Where(sensorModelView =>
                    sensorModelView.IsMomentarySwitchSensor &&
                    (sensorModelView.SensorConnectionAssignedTo == null)).ToList<SensorBaseModelView>();

            // Leaf areas store the same items, because the list already holds only sensors with no
            // SensorConnectionAssignedTo.
            if (area.IsLeaf)
            {
                area.FilteredAssignableObjectCollection =
                    filteredSensorList.OfType<DomainObjectModelViewBase>().Where(sensor =>
                        ((sensor as SensorModelView).SensorConnectionAssignedTo == null)).ToList();
            }

            return filteredSensorList;
        }

        /// <summary>
        /// Filters the wired dimmers.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The filtered result.</returns>
        private static CompositeCollection FilterWiredDimmers(AreaModelView area)
        {
            // Walks every device of every control station in the area and keeps those whose
            // ModelInfo has a ControlStationDeviceInfo of type WiredDimmer and at least one link
            // node. The null test on ControlStationDeviceInfo comes first, so DeviceType is never
            // read from null. The query is lazy.
            IEnumerable dimmers = area.ControlStationModelViewCollection.SelectMany(t => t.DeviceModelViewCollection).Where(d => d.ModelInfo.ControlStationDeviceInfo != null && d.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.WiredDimmer && d.LinkNodeModelViewCollection.Count != 0);

            var collections = new List<IEnumerable>();
            collections.Add(area.AreaModelViewCollection);
            collections.Add(dimmers);

            // Child areas come before the dimmers, and the area's stored collection is left
            // unchanged.
            return CreateCompositeCollection(collections);
        }

        /// <summary>
        /// Filters the rf temperature sensors.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The filtered result.</returns>
        private static CompositeCollection FilterRFTemperatureSensors(AreaModelView area)
        {
            // Uses the same walk over control station devices, keeping those whose DeviceClassType
            // is Temperature, with no test of assignment or link state.
            IEnumerable tempSensors = area.ControlStationModelViewCollection.SelectMany(t => t.DeviceModelViewCollection).
                Where(d => d.DeviceClassType == DeviceClass.Temperature);

            var collections = new List<IEnumerable>();
            collections.Add(area.AreaModelViewCollection);
            collections.Add(tempSensors);

            return CreateCompositeCollection(collections);
        }

        /// <summary>
        /// Filters the areas.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        /// <returns> The list of Areas</returns>
        private static CompositeCollection FilterAreas(AreaModelView areaModelView)
        {
            // Passing an empty list produces a CompositeCollection with no containers.
            var collections = new List<IEnumerable>();
            return CreateCompositeCollection(collections);
        }

        /// <summary>
        /// Gets the Sort name.
        /// </summary>
        /// <param name="domvBase">The DOMVBase object.</param>
        /// <returns>The string.</returns>
        private static string GetSortName(DomainObjectModelViewBase domvBase)
        {
            // Name is the fallback for any object that none of the branches below match.
            string sortName = domvBase.Name;
            var constrolStationDeviceModelView = domvBase as SensorModelView;
            // The variable holds the SensorModelView cast despite its name. A sensor whose parent
            // is a SensorGroupModelView with HasSecondarySensor sorts under the group's name, and
            // other sensors sort under DisplayName. Third-party devices sort under their parent's
            // name, and control station devices under DisplayName. The sensor test comes first, so
            // a SensorModelView never reaches the later branches.
            if (constrolStationDeviceModelView != null && constrolStationDeviceModelView.ParentModelView is SensorGroupModelView && ((SensorGroupModelView)constrolStationDeviceModelView.ParentModelView).HasSecondarySensor)
            {
                sortName = constrolStationDeviceModelView.ParentModelView.Name;
            }
            else if (constrolStationDeviceModelView != null)
            {
                sortName = constrolStationDeviceModelView.DisplayName;
            }
            else if (domvBase is ThirdPartyDeviceModelView)
            { sortName = domvBase.ParentModelView.Name; }
            else
            {
                var controlStationDeviceModelView = domvBase as ControlStationDeviceModelView;
                if (controlStationDeviceModelView != null)
                {
                    sortName = controlStationDeviceModelView.DisplayName;
                }
            }

            return sortName;
        }

        /// <summary>
        /// Creates the collection.
        /// </summary>
        /// <param name="collections">The collections.</param>
        private static CompositeCollection CreateCompositeCollection(List<IEnumerable> collections)
        {
            // Each source collection is wrapped in a CollectionContainer in list order, so the
            // items appear grouped by source in that order. The containers reference the sources
            // rather than copying them, and an empty input list gives an empty composite.
            var comp = new CompositeCollection();
            foreach (var c in collections)
            {
                CollectionContainer cc = new CollectionContainer();
                cc.Collection = c;
                comp.Add(cc);
            }

            return comp;
        }

        /// <summary>
        /// Each named filter wraps either a set of ObjectType values or a lambda that takes an
        /// AreaModelView and returns that area's option list.
        /// </summary>
        public static InputOutputOptionFilter ZoneFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.Zone });

        public static InputOutputOptionFilter WiredDimmersFilter = new InputOutputOptionFilter(t => FilterWiredDimmers(t));

        public static InputOutputOptionFilter SensorAndCeilingDeviceFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.Sensor, ObjectType.CeilingDevice });

        public static InputOutputOptionFilter WirelessQSMSensors = new InputOutputOptionFilter(t => FilterWirelessQSMSensors(t));

        public static InputOutputOptionFilter SwitchLegFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.SwitchLeg });

        public static InputOutputOptionFilter ShadeZoneFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.ShadeZone });

        public static InputOutputOptionFilter ShadeGroupFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.ShadeGroup });

        public static InputOutputOptionFilter SensorFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.Sensor });

        public static InputOutputOptionFilter SeeTempFilter = new InputOutputOptionFilter(t => FilterSeeTemps(t));

        public static InputOutputOptionFilter GenericFilter = new InputOutputOptionFilter(t => FilterCompatibleObjectsForArea(t));

        public static InputOutputOptionFilter TempSensorFilter = new InputOutputOptionFilter(t => FilterRFTemperatureSensors(t));

        public static InputOutputOptionFilter AreaFilter = new InputOutputOptionFilter(t => FilterAreas(t));

        public static InputOutputOptionFilter PoEConnectableFilter = new InputOutputOptionFilter(new ObjectType[] { ObjectType.Powerpack });
	}

    /// <summary>
    /// Network Filter Arguments.
    /// </summary>
	public class FilterArgs
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="FilterArgs"/> class.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        /// <param name="assignmentDisplayMode">Display mode.</param>
        /// <param name="domainObjectModelViewBase">The domain object model view base.</param>
        /// <param name="assignmentType">Assignment type.</param>
        public FilterArgs(AreaModelView areaModelView, AssignmentDisplayMode assignmentDisplayMode, ModelViewBase domainObjectModelViewBase, AssignmentTypeEnum assignmentType)
        {
            // All four properties are set only in these constructors. The three-argument forms
            // pass Unknown as the assignment type, and ZoneModelView stays null unless a
            // zone-based constructor ran.
            this.Area = areaModelView;
            this.DisplayMode = assignmentDisplayMode;
            this.SelectedObject = domainObjectModelViewBase;
            this.TargetAssignmentType = assignmentType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterArgs"/> class.
        /// </summary>
        /// <param name="areaModelView">The area model view.</param>
        /// <param name="assignmentDisplayMode">The display mode.</param>
        /// <param name="domainObjectModelViewBase">The domain object model view base.</param>
        public FilterArgs(AreaModelView areaModelView, AssignmentDisplayMode assignmentDisplayMode, ModelViewBase domainObjectModelViewBase)
            : this(areaModelView, assignmentDisplayMode, domainObjectModelViewBase, AssignmentTypeEnum.Unknown)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterArgs"/> class.
        /// </summary>
        /// <param name="zoneModelView">The zone model view.</param>
        /// <param name="assignmentDisplayMode">The display mode.</param>
        /// <param name="domainObjectModelViewBase">The domain object model view base.</param>
        public FilterArgs(ZoneModelView zoneModelView, AssignmentDisplayMode assignmentDisplayMode, ModelViewBase domainObjectModelViewBase)
            : this(zoneModelView.AreaModelView, assignmentDisplayMode, domainObjectModelViewBase, AssignmentTypeEnum.Unknown)
        {
            // The area is read from the zone's AreaModelView, so the zone must not be null. The
            // zone itself is stored after the chained constructor has filled the other properties.
            this.ZoneModelView = zoneModelView;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterArgs"/> class.
        /// </summary>
        /// <param name="zoneModelView">The zone model view.</param>
        /// <param name="assignmentDisplayMode">The dispaly mode.</param>
        /// <param name="domainObjectModelViewBase">The domain object model.</param>
        /// <param name="assignmentType">assignment type.</param>
        public FilterArgs(ZoneModelView zoneModelView, AssignmentDisplayMode assignmentDisplayMode, ModelViewBase domainObjectModelViewBase, AssignmentTypeEnum assignmentType)
            : this(zoneModelView.AreaModelView, assignmentDisplayMode, domainObjectModelViewBase, assignmentType)
        {
            // Works like the three-argument zone constructor, but keeps the caller's assignment
            // type.
            this.ZoneModelView = zoneModelView;
        }

        /// <summary>
        /// Gets the area.
        /// </summary>
        /// <value>
        /// The designed area.
        /// </value>
        public AreaModelView Area { get; private set; }

        /// <summary>
        /// Gets the display mode.
        /// </summary>
        /// <value>
        /// The display mode.
        /// </value>
        public AssignmentDisplayMode DisplayMode { get; private set; }

        /// <summary>
        /// Gets the selected object.
        /// </summary>
        /// <value>
        /// The selected object.
        /// </value>
        public ModelViewBase SelectedObject { get; private set; }

        /// <summary>
        /// Gets the type of the target assignment.
        /// </summary>
        /// <value>
        /// The type of the target assignment.
        /// </value>
        public AssignmentTypeEnum TargetAssignmentType { get; private set; }

        /// <summary>
        /// Gets the zone model view.
        /// </summary>
        /// <value>
        /// The zone model view.
        /// </value>
        public ZoneModelView ZoneModelView { get; private set; }
    }
}
