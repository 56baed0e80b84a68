/*
 * Keeps a live model of one area that has no child areas, built from its zones, devices, sensors,
 * control stations, shade groups and scenes. Most derived lists and counts are built on first
 * read, with a null field or int.MinValue meaning "not yet computed". The collection-changed and
 * property-changed handlers then keep them current, changing counts by plus or minus one and
 * raising notifications on this area and its ancestor areas. Scene level, delay and fade summaries
 * are rebuilt from this area's own objects, then the non-leaf ancestors recompute theirs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews
{
    internal partial class LeafAreaModelView : AreaModelViewBase
    {
        #region Members

        /// <summary>
        /// Built on the first read of SwitchLegsNotAssociatedWithZone from the switch legs whose
        /// AssociatedZone is null at that moment.
        /// </summary>
        private ObservableCollection<SwitchLegModelView> switchLegsNotAssociatedWithZone;
        /// <summary>
        /// Each of these two preset assignments has a setter that moves this area's PropertyChanged
        /// listener from the old assignment to the new one. Deleting the current assignment
        /// therefore clears the property.
        /// </summary>
        private PresetAssignmentModelView hyperionModePresetAssignment;
        private PresetAssignmentModelView hyperionStatePresetAssignment;
        /// <summary>
        /// The lazily built lists below stay null until their property is first read. After that,
        /// the add and remove handlers edit them in place through the properties, which build them
        /// first if needed.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> tempSensorsModelViewCollection;
        private ObservableCollection<DeviceModelViewBase> deviceModelViewCollectionWithoutHVACComponents;
        private ObservableCollection<DomainObjectModelViewBase> hvacDeviceGroupModelViewCollection;
        /// <summary>
        /// Arrays of source collections handed to FilteredCollection. In a leaf area each array
        /// holds just this area's own collection, except the device array, which holds one
        /// collection per device group.
        /// </summary>
        private ObservableCollection<SensorBaseModelView>[] descendentSensorCollections;
        private ObservableCollection<ControlStationModelView>[] descendentControlStationCollections;
        private ObservableCollection<DeviceModelViewBase>[] descendentDevicesCollections;
        private ObservableCollection<ZoneModelView> hvacZonesCollection;
        private ObservableCollection<ZoneModelView> shadesCollection;
        private ObservableCollection<SwitchLegModelView> nonShadeZoneSwitchLegModelViews;
        private ObservableCollection<FixtureAssignmentModelView> nonShadeFixtureAssignmentModelViews;
        private ObservableCollection<FixtureAssignmentUI> nonShadeFixtureAssignmentUIs;
        private ObservableCollection<SensorEventHandlerModelView> sensorModeManagerCollection;
        /// <summary>
        /// Maps an occupancy scene number to the area scene that produced it. A fixed 65280 key
        /// mapped to null is inserted first. The field stays null while there is no scene
        /// controller.
        /// </summary>
        private ObservableDictionary<int, SceneModelView> occupancyScenesDictionary;
        private CompositeCollection roomViewerCompositeCollection;
        private ObservableCollection<DomainObjectModelViewBase> quickTestDeviceSensorCollection;
        private bool isDescendantAssignableObjectExist;
        /// <summary>
        /// The assigned counts below are written by outside code; each setter raises its change
        /// only when the stored value actually differs.
        /// </summary>
        private int assignedWiredDimmerCount;
        private int assignedTempSensorCount;
        private int assignedSeeTempKeypadCount;
        private int assignedZoneObjectCount;
        private int assignedSensorObjectCount;
        private int assignedSwitchLegObjectCount;
        private int numberOfAssignedDevices;
        private int numberOfSensorsActivatedOnQSM;
        private int numberOfSensorsAssignedOnQSM;
        private int numberOfActivatedBallasts;
        private int numberOfAssignedBallasts;
        private int numberOfActivatedDevices;
        /// <summary>
        /// Copied from the runtime object whenever it reports NumberOfDeviceFailure. The public
        /// property adds the not-in-database device count on top of it.
        /// </summary>
        private uint numberOfDeviceFailure;
        /// <summary>
        /// A new area starts out included in the BOM.
        /// </summary>
        private bool isCheckedForBOM = true;
        private SceneControllerModelView sceneController;
        private AreaTemplateModelView associatedAreaTemplate;

        #endregion

        #region Properties

        public override ObservableCollection<DomainObjectModelViewBase> QuickTestDeviceSensorCollection
        {
            get
            {
                // On first read, the list is seeded from devices and then from free-standing
                // sensors. Later, UpdateQuickTestDevices and the sensor handlers edit it in place
                // rather than rebuilding it.
                if (this.quickTestDeviceSensorCollection == null)
                {
                    this.quickTestDeviceSensorCollection = new ObservableCollection<DomainObjectModelViewBase>();

                    // A device that passes the quick-test check is listed itself. A device that
                    // only carries an occupancy sensor is listed through that sensor instead.
                    foreach (var device in DeviceModelViewCollection)
                    {
                        if (CheckIfQuickTestDevice(device))
                        {
                            this.quickTestDeviceSensorCollection.Add(device);
                        }
                        else if (CheckIfQuickTestDeviceWithOccupancySensor(device))
                        {
                            var occupancySensor = GetOccupancySensor(device);
                            if (occupancySensor != null)
                            {
                                // Subscribes to this device's sensor-collection changes before its
                                // occupancy sensor is listed.
                                this.SubscribeForPalladiomThermostatSensorCollectionChange(device);
                                this.quickTestDeviceSensorCollection.Add(occupancySensor);
                            }
                        }
                    }

                    // Free-standing sensors are appended after the devices, and only when they
                    // pass the occupancy-sensor check.
                    foreach (var sensor in SensorModelViewCollection)
                    {
                        if (CheckIfOccupancySensor(sensor))
                        {
                            this.quickTestDeviceSensorCollection.Add(sensor);
                        }
                    }
                }

                return this.quickTestDeviceSensorCollection;
            }
        }

        public override ObservableCollection<IntegrationCommandSystem> IntegrationCommandSystemCollection
        {
            get
            {
                // Deferred query over third-party devices that have a command set. Every Any call
                // below re-runs it, so it always reflects the current commands.
                var integrationCommandModelView = DeviceModelViewCollection
                    .OfType<ThirdPartyDeviceModelView>()
                    .Where(device => device.RefCommandSet != null)
                    .SelectMany(device => device.RefCommandSet.IntegrationCommandModelViewCollection);

                // Each command-system type other than None is reconciled against the area. A type
                // is added when some command's UserFormattedString maps to it and the area lacks
                // it. It is removed when the area holds it but no command maps to it. Example:
                // commands mapping only to type A, with the area holding B, gives A added and B
                // removed. So every read of this property may edit the Area before it returns.
                foreach (IntegrationCommandSystemType integrationCommandSystemType in Enum.GetValues(typeof(IntegrationCommandSystemType)))
                {
                    if (integrationCommandSystemType != IntegrationCommandSystemType.None)
                    {
                        if (!ContainsCommandSystemType(integrationCommandSystemType) && integrationCommandModelView.Any(command => IntegrationCommandSystemTypeExtension.GetIntegrationCommandSystemType(command.UserFormattedString) == integrationCommandSystemType))
                        {
                            this.Area.AddIntegrationCommandSystem(integrationCommandSystemType);
                        }
                        else if (ContainsCommandSystemType(integrationCommandSystemType) && !integrationCommandModelView.Any(command => IntegrationCommandSystemTypeExtension.GetIntegrationCommandSystemType(command.UserFormattedString) == integrationCommandSystemType))
                        {
                            this.Area.RemoveIntegrationCommandSystem(integrationCommandSystemType);
                        }
                    }
                }

                // Returns a fresh copy each time, so a binding that re-reads after a change
                // notification gets a new collection object.
                return new ObservableCollection<IntegrationCommandSystem>(this.Area.ObservableIntegrationCommandSystemParameters);
            }
        }
        /// <summary>
        /// Collection of SensorEventHandlerModelView. SensorEventHandlerModelView is an association created by
        /// ControlStationSensorDevice that represents its role with sensor in thermostat mode.
        /// </summary>
        public override ObservableCollection<SensorEventHandlerModelView> SensorModeManagerCollection
        {
            // Built once, on first read, by GetSensorModeManagerCollection. After that, adding or
            // removing a thermostat-mode device edits it in place.
            get
            {
                if (this.sensorModeManagerCollection == null)
                {
                    this.sensorModeManagerCollection = GetSensorModeManagerCollection();
                }

                return this.sensorModeManagerCollection;
            }
        }

        public override bool HasCustomizedLoads
        {
            get
            {
                // One customized switch leg, emitter or smart-lamp emitter is enough for the whole
                // area to report customized loads. The value is evaluated fresh on every read.
                return this.SwitchLegModelViewCollection.Any(swMV => swMV.IsCustomized)
                    || this.EmitterModelViewCollection.Any(emitter => emitter.Emitter.IsCustomized)
                    || this.SmartLampModelViewCollection.Any(sl => sl.EmitterModelView.IsCustomized);
            }
        }

        public override bool IsCheckedForBOM
        {
            get { return this.isCheckedForBOM; }

            // Unlike the count setters, this one raises IsCheckedForBOM even when the value is
            // unchanged.
            set
            {
                this.isCheckedForBOM = value;
                OnPropertyChanged("IsCheckedForBOM");
            }
        }

        public override ObservableDictionary<int, SceneModelView> OccupancyScenesDictionary
        {
            get
            {
                // FillOccupancyScenesDictionary leaves the field null when there is no scene
                // controller. The getter may then return null, and it tries again on the next
                // read.
                if (this.occupancyScenesDictionary == null)
                {
                    this.FillOccupancyScenesDictionary();
                }

                return this.occupancyScenesDictionary;
            }
        }

        public override CompositeCollection RoomViewerCompositeCollection
        {
            get
            {
                if (this.roomViewerCompositeCollection == null)
                {
                    // The field is set before LoadCompositeCollectionRoomViewer runs because that
                    // method adds through this property. If the field were still null, the getter
                    // would re-enter and build a second composite.
                    this.roomViewerCompositeCollection = new CompositeCollection();
                    this.LoadCompositeCollectionRoomViewer();
                }

                return this.roomViewerCompositeCollection;
            }
        }

        public override ICountable DescendantDevices
        {
            get
            {
                if (this.descendantDevices == null)
                {
                    // Counts integrable devices across every device group's collection. The
                    // count-change handler is attached once, when the filtered collection is
                    // created.
                    this.descendantDevices = new FilteredCollection<DeviceModelViewBase>(DescendantDevicesFilter, DescendentDevicesCollections);

                    this.descendantDevices.PropertyChanged
                        += this.DescendantDeviceWithoutHvacComponentCountChanged;
                }

                return this.descendantDevices;
            }
        }

        public override int DescendantUnassignedPluginPowerSupplyCount
        {
            get
            {
                // int.MinValue marks the value as not yet computed. The first read seeds it from
                // UnassignedPluginPowerSupply, and later changes arrive through the setter.
                if (this.descendantUnassignedPluginPowerSupplyCount == int.MinValue)
                {
                    this.descendantUnassignedPluginPowerSupplyCount = this.UnassignedPluginPowerSupply;
                }

                return this.descendantUnassignedPluginPowerSupplyCount;
            }

            set
            {
                // Notifies only on an actual change, so writing the same count again is silent.
                if (this.descendantUnassignedPluginPowerSupplyCount != value)
                {
                    this.descendantUnassignedPluginPowerSupplyCount = value;
                    OnPropertyChanged("DescendantUnassignedPluginPowerSupplyCount");
                }
            }
        }

        public override int DescendantAthenaProcessorAssignedObjectCount
        {
            get
            {
                // Uses the same int.MinValue marker; the initializer fills the field on first
                // read.
                if (this.descendantAthenaProcessorAssignedObjectCount == int.MinValue)
                {
                    IntializeDescendantAthenaProcessorAssignedObjectCount();
                }

                return this.descendantAthenaProcessorAssignedObjectCount;
            }

            set
            {
                if (this.descendantAthenaProcessorAssignedObjectCount != value)
                {
                    this.descendantAthenaProcessorAssignedObjectCount = value;
                    OnPropertyChanged("DescendantAthenaProcessorAssignedObjectCount");
                }
            }
        }

        public override ICountable DescendantControlStations
        {
            get
            {
                if (this.descendantControlStations == null)
                {
                    // Every control station of this area is included. The filter argument is null
                    // and the only source is ControlStationModelViewCollection.
                    this.descendantControlStations = new FilteredCollection<ControlStationModelView>(null, DescendentControlStationCollections);
                }

                return this.descendantControlStations;
            }
        }

        public override ICountable DescendantShadeGroups
        {
            get
            {
                if (this.descendantShadeGroups == null)
                {
                    // Keeps shade groups whose communication type is not manual.
                    this.descendantShadeGroups = new FilteredCollection<ShadeGroupModelView>(DescendantNonManualShadeGroupsFilter, DescendentShadeGroupCollections);
                }

                return this.descendantShadeGroups;
            }
        }

        /// <summary>
        /// Contains shade group collection only for venetian and sawdust shade.
        /// </summary>
        public override ICountable DescendantShadeGroupsVenetianandSawDust
        {
            get
            {
                if (this.descendantShadeGroupsVenetianandSawDust == null)
                {
                    // Keeps shade groups whose shade type passes IsNLOProgrammingSupported.
                    this.descendantShadeGroupsVenetianandSawDust = new FilteredCollection<ShadeGroupModelView>(DescendantVenetianAndSawDustShadeGroupsFilter, DescendentShadeGroupCollections);
                }

                return this.descendantShadeGroupsVenetianandSawDust;
            }
        }

        public override ICountable DescendantInstanceAndNormalAreasShadeGroups
        {
            get
            {
                if (this.descendantInstanceAndNormalAreasShadeGroups == null)
                {
                    // Uses the same filter and sources as DescendantShadeGroups but is held in its
                    // own field. With no child areas, both give the same members.
                    this.descendantInstanceAndNormalAreasShadeGroups = new FilteredCollection<ShadeGroupModelView>(DescendantNonManualShadeGroupsFilter, DescendentShadeGroupCollections);
                }

                return this.descendantInstanceAndNormalAreasShadeGroups;
            }
        }

        /// <summary>
        /// Bases class does not implement DescendantShadeGroupsCollection.Hence added Dummy implementation here.
        /// </summary>
        public override FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollection
        {
            get
            {
                // The as cast yields null if DescendantShadeGroups holds some other ICountable
                // type. shadeGroupModelView_PropertyChanged tests for that null before using the
                // result.
                return this.DescendantShadeGroups as FilteredCollection<ShadeGroupModelView>;
            }
        }

        /// <summary>
        /// Bases class does not implement DescendantShadeGroupsCollectionForVenetianandSawDust.Hence added Dummy implementation here.
        /// </summary>
        public override FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollectionForVenetianandSawDust
        {
            get
            {
                return this.DescendantShadeGroupsVenetianandSawDust as FilteredCollection<ShadeGroupModelView>;
            }
        }

        public override int DescendantNonInstanceAreaShadeGroupCollectionCount
        {
            get
            {
                // Reads the count of non-manual shade groups straight from the filtered
                // collection.
                return this.DescendantShadeGroups.Count;
            }
        }

        public override ICountable DescendantWiredDimmers
        {
            get
            {
                if (this.descendantWiredDimmers == null)
                {
                    // Counts devices accepted by IsWiredDimmerWithLinkNode, across all device
                    // groups.
                    this.descendantWiredDimmers = new FilteredCollection<DeviceModelViewBase>(DescendantWiredDimmersFilter, DescendentDevicesCollections);
                }

                return this.descendantWiredDimmers;
            }
        }

        public override bool IsDescendantAssignableObjectExist
        {
            get
            {
                return this.isDescendantAssignableObjectExist;
            }
            set
            {
                // Every write, even of the same value, raises the change on this area and on each
                // ancestor up to the root.
                this.isDescendantAssignableObjectExist = value;
                this.RaisePropertyChangedRecursivelyTillRootArea("IsDescendantAssignableObjectExist");
            }
        }

        public override int AssignedWiredDimmerCount
        {
            get
            {
                return this.assignedWiredDimmerCount;
            }
            // Like the other assigned-count setters below, raises the change only when the stored
            // value actually differs.
            set
            {
                if (this.assignedWiredDimmerCount != value)
                {
                    this.assignedWiredDimmerCount = value;
                    OnPropertyChanged("AssignedWiredDimmerCount");
                }
            }
        }

        public override int AssignedTempSensorCount
        {
            get
            {
                return this.assignedTempSensorCount;
            }
            set
            {
                if (this.assignedTempSensorCount != value)
                {
                    this.assignedTempSensorCount = value;
                    OnPropertyChanged("AssignedTempSensorCount");
                }
            }
        }

        public override int AssignedSeeTempKeypadCount
        {
            get
            {
                return this.assignedSeeTempKeypadCount;
            }
            set
            {
                if (this.assignedSeeTempKeypadCount != value)
                {
                    this.assignedSeeTempKeypadCount = value;
                    OnPropertyChanged("AssignedSeeTempKeypadCount");
                }
            }
        }

        public override int AssignedZoneObjectCount
        {
            get
            {
                return this.assignedZoneObjectCount;
            }
            set
            {
                if (this.assignedZoneObjectCount != value)
                {
                    this.assignedZoneObjectCount = value;
                    OnPropertyChanged("AssignedZoneObjectCount");
                }
            }
        }

        public override int AssignedSensorObjectCount
        {
            get
            {
                return this.assignedSensorObjectCount;
            }
            set
            {
                if (this.assignedSensorObjectCount != value)
                {
                    this.assignedSensorObjectCount = value;
                    OnPropertyChanged("AssignedSensorObjectCount");
                }
            }
        }

        public override int AssignedSwitchLegObjectCount
        {
            get
            {
                return this.assignedSwitchLegObjectCount;
            }
            set
            {
                if (this.assignedSwitchLegObjectCount != value)
                {
                    this.assignedSwitchLegObjectCount = value;
                    OnPropertyChanged("AssignedSwitchLegObjectCount");
                }
            }
        }

        public override ICountable DescendantSeeTempKeypads
        {
            get
            {
                if (this.descendantSeeTempKeypads == null)
                {
                    // Counts devices whose class is ControlStationNoSensor or
                    // ControlStationAssignableAsThermostat. It shares its count-change handler
                    // with DescendantDevices.
                    this.descendantSeeTempKeypads = new FilteredCollection<DeviceModelViewBase>(DescendantSeeTempKeypadsFilter, DescendentDevicesCollections);

                    this.descendantSeeTempKeypads.PropertyChanged += this.DescendantDeviceWithoutHvacComponentCountChanged;
                }

                return this.descendantSeeTempKeypads;
            }
        }

        public override int DescendantAssignedShadesCount
        {
            get
            {
                if (this.descendantAssignedShadesCount == int.MinValue)
                {
                    // On first read, counts the shade zones whose first assigned switch leg sits
                    // on a controller whose device is fed from a power-supply output. Example:
                    // three shades, two of them on such devices, gives 2. First() requires every
                    // shade zone to have at least one assigned switch leg.
                    this.descendantAssignedShadesCount = 0;

                    this.descendantAssignedShadesCount = this.ShadesCollection
                        .Where(p => p.GetAssignedSwitchLegModelViews().First().SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo != null)
                        .Count();
                }

                return this.descendantAssignedShadesCount;
            }

            set
            {
                if (this.descendantAssignedShadesCount != value)
                {
                    this.descendantAssignedShadesCount = value;
                    OnPropertyChanged("DescendantAssignedShadesCount");
                }
            }
        }

        public override ObservableCollection<ZoneModelView> HVACZonesCollection
        {
            get
            {
                // Built from the zones whose ControlType is HeatingVentilationAirConditioning. After that,
                // zoneModelView_PropertyChanged and the zone collection handler add and remove
                // members as control types change.
                if (this.hvacZonesCollection == null)
                {
                    this.hvacZonesCollection = new ObservableCollection<ZoneModelView>();
                    foreach (ZoneModelView child in this.ZoneModelViewCollection)
                    {
                        if (child.ControlType == ControlType.HeatingVentilationAirConditioning)
                        {
                            this.hvacZonesCollection.Add(child);
                        }
                    }
                }

                return this.hvacZonesCollection;
            }
        }

        public override ObservableCollection<SensorBaseModelView> DescendantDaylightingSensors
        {
            get
            {
                // Seeded from the sensors reporting IsDaylightSensor. The device and sensor add
                // and remove handlers then keep it current, each checking Contains to avoid
                // duplicates.
                if (this.descendantDaylightingSensors == null)
                {
                    this.descendantDaylightingSensors = new ObservableCollection<SensorBaseModelView>();

                    foreach (SensorBaseModelView sensor in this.SensorsAndCSDSensorsModelViewCollection)
                    {
                        if (sensor.IsDaylightSensor)
                        {
                            this.descendantDaylightingSensors.Add(sensor);
                        }
                    }
                }

                return this.descendantDaylightingSensors;
            }
        }

        public override ICountable DescendantSensorsForSensorReport
        {
            get
            {
                if (this.descendantSensorsForSensorReport == null)
                {
                    // Only ControlStationSensorModelViewCollection is searched.
                    // DescendantSensorReportFilter keeps the qualifying sensors and sensor groups,
                    // plus control stations that have device sensors (see FilterSensor and
                    // FilterControlStation).
                    this.descendantSensorsForSensorReport = new FilteredCollection<DomainObjectModelViewBase>(
                                                                this.DescendantSensorReportFilter,
                                                                new[] { this.ControlStationSensorModelViewCollection });
                }

                return this.descendantSensorsForSensorReport;
            }
        }

        public override ObservableCollection<SwitchLegModelView> SwitchLegsNotAssociatedWithZone
        {
            get
            {
                // A snapshot taken on first read. It lists the switch legs that had no associated
                // zone at that time.
                if (this.switchLegsNotAssociatedWithZone == null)
                {
                    this.switchLegsNotAssociatedWithZone = new ObservableCollection<SwitchLegModelView>();
                    foreach (SwitchLegModelView switchLeg in this.SwitchLegModelViewCollection)
                    {
                        if (switchLeg.AssociatedZone == null)
                        {
                            this.switchLegsNotAssociatedWithZone.Add(switchLeg);
                        }
                    }
                }

                return this.switchLegsNotAssociatedWithZone;
            }
        }

        /// <summary>
        /// Gets or sets the hyperion mode preset assignment of the area
        /// </summary>
        public override PresetAssignmentModelView HyperionModePresetAssignment
        {
            get
            {
                return this.hyperionModePresetAssignment;
            }
            set
            {
                if (this.hyperionModePresetAssignment != value)
                {
                    // The old assignment's listener is removed before the field changes, and the
                    // new one is attached afterwards. Only the current assignment can therefore
                    // clear this property when it is deleted. Setting null just detaches.
                    this.RemovePropertyChangeListenerForHyperionModePresetAssignment();
                    this.hyperionModePresetAssignment = value;
                    this.AddPropertyChangeListenerForHyperionModePresetAssignment();
                    this.OnPropertyChanged("HyperionModePresetAssignment");
                }
            }
        }

        /// <summary>
        /// Gets or sets the hyperion state preset assignment of the area
        /// </summary>
        public override PresetAssignmentModelView HyperionStatePresetAssignment
        {
            get
            {
                return this.hyperionStatePresetAssignment;
            }
            set
            {
                if (this.hyperionStatePresetAssignment != value)
                {
                    // Same listener swap as the mode assignment. Deleting the current state
                    // assignment resets this property to null and its active count to 0.
                    this.RemovePropertyChangeListenerForHyperionStatePresetAssignment();
                    this.hyperionStatePresetAssignment = value;
                    this.AddPropertyChangeListenerForHyperionStatePresetAssignment();
                    this.OnPropertyChanged("HyperionStatePresetAssignment");
                }
            }
        }

        /// <summary>
        /// Gets the TempSensorsModelViewCollection
        /// </summary>
        public override ObservableCollection<DeviceModelViewBase> TempSensorsModelViewCollection
        {
            get
            {
                if (this.tempSensorsModelViewCollection == null)
                {
                    // Built once from the ThermostatHvac devices of every group. The device add
                    // and remove helpers edit it afterwards.
                    this.tempSensorsModelViewCollection = GetTemperatureSensors();
                }

                return this.tempSensorsModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the DeviceModelViewCollectionWithoutHVACComponents
        /// </summary>
        public override ObservableCollection<DeviceModelViewBase> DeviceModelViewCollectionWithoutHVACComponents
        {
            get
            {
                if (this.deviceModelViewCollectionWithoutHVACComponents == null)
                {
                    // Built once from the devices whose DeviceClassType passes
                    // IsTemperatureDeviceIntegrable. The device add and remove helpers edit it
                    // afterwards.
                    this.deviceModelViewCollectionWithoutHVACComponents = this.GetDeviceModelViewCollectionWithoutHVACComponents();
                }

                return this.deviceModelViewCollectionWithoutHVACComponents;
            }
        }

        public override ICountable DescendantProgrammableDevices
        {
            get
            {
                if (this.descendantProgrammableDevices == null)
                {
                    // Counts devices accepted by DescendantProgrammableDeviceFilter, across all
                    // device groups.
                    this.descendantProgrammableDevices = new FilteredCollection<DeviceModelViewBase>(DescendantProgrammableDeviceFilter, DescendentDevicesCollections);
                }

                return this.descendantProgrammableDevices;
            }
        }

        public override ICountable DescendantOnlyZones
        {
            get
            {
                if (this.descendantOnlyZones == null)
                {
                    // Keeps zones with a default-zone control type other than Undefined.
                    this.descendantOnlyZones = new FilteredCollection<ZoneModelView>(DescendantOnlyZonesFilter, DescendentZoneCollections);
                }

                return this.descendantOnlyZones;
            }
        }

        public override ICountable DescendantAreaScenes
        {
            get
            {
                if (this.descendantAreaScenes == null)
                {
                    // No filter, and the only source is this area's own scene collection.
                    this.descendantAreaScenes = new FilteredCollection<SceneModelView>(null, new[] { SceneModelViewCollection });
                }

                return this.descendantAreaScenes;
            }
        }

        public override ICountable DescendantMotorLoadZones
        {
            get
            {
                if (this.descendantMotorLoadZones == null)
                {
                    // Each zone filter below is a single control-type test run over this area's
                    // own zone collection.
                    this.descendantMotorLoadZones = new FilteredCollection<ZoneModelView>(DescendantMotorLoadZonesFilter, DescendentZoneCollections);
                }

                return this.descendantMotorLoadZones;
            }
        }

        public override ICountable DescendantDimmedZones
        {
            get
            {
                if (this.descendantDimmedZones == null)
                {
                    this.descendantDimmedZones = new FilteredCollection<ZoneModelView>(DescendantDimmedZonesFilter, DescendentZoneCollections);
                }

                return this.descendantDimmedZones;
            }
        }

        public override ICountable DescendantContactClosuresZones
        {
            get
            {
                if (this.descendantContactClosuresZones == null)
                {
                    this.descendantContactClosuresZones = new FilteredCollection<ZoneModelView>(DescendantContactClosuresZonesFilter, DescendentZoneCollections);
                }

                return this.descendantContactClosuresZones;
            }
        }

        public override ICountable DescendantAllDMXIntegrationZones
        {
            get
            {
                if (this.descendantAllDMXIntegrationZones == null)
                {
                    this.descendantAllDMXIntegrationZones = new FilteredCollection<ZoneModelView>(DescendantAllDMXIntegrationZonesFilter, DescendentZoneCollections);
                }

                return this.descendantAllDMXIntegrationZones;
            }
        }

        public override ICountable DescendantAllReceptacleZones
        {
            get
            {
                if (this.descendantReceptaclesZones == null)
                {
                    this.descendantReceptaclesZones = new FilteredCollection<ZoneModelView>(DescendantReceptacleZonesFilter, DescendentZoneCollections);
                }

                return this.descendantReceptaclesZones;
            }
        }

        public override int DescendantHvacComponentCount
        {
            get
            {
                // On first read this is the number of HVAC zones plus the integrable
                // ThermostatHvac devices. Example: two HVAC zones and one integrable thermostat
                // give 3. Later changes arrive through UpdateDescendantHvacComponentCount.
                if (this.descendantHvacComponentCount == int.MinValue)
                {
                    this.descendantHvacComponentCount = 0;

                    this.descendantHvacComponentCount += this.HVACZonesCollection.Count;

                    this.descendantHvacComponentCount += this.DeviceModelViewCollection
                        .Where(p => p.IsIntegrableDevice && p.DeviceClassType == DeviceClass.ThermostatHvac).Count();
                }

                return this.descendantHvacComponentCount;
            }

            set
            {
                if (this.descendantHvacComponentCount != value)
                {
                    this.descendantHvacComponentCount = value;
                    // Every change also raises the device-without-HVAC count.
                    OnPropertyChanged("DescendantHvacComponentCount");
                    OnPropertyChanged("DescendantDeviceWithoutHvacComponentCount");
                }
            }
        }

        public override int DescendantThermostatModeComponentCount
        {
            get
            {
                if (this.descendantThermostatModeComponentCount == int.MinValue)
                {
                    // Seeded from SensorModeManagerCollection, which builds that collection on
                    // first use if it does not exist yet.
                    this.descendantThermostatModeComponentCount = 0;

                    this.descendantThermostatModeComponentCount += this.SensorModeManagerCollection.Count;
                }

                return this.descendantThermostatModeComponentCount;
            }

            set
            {
                if (this.descendantThermostatModeComponentCount != value)
                {
                    this.descendantThermostatModeComponentCount = value;
                    OnPropertyChanged("DescendantThermostatModeComponentCount");
                }
            }
        }

        public override int DescendantAssignableControlThirdPartyDeviceCount
        {
            get
            {
                // Counts third-party devices whose enclosure type is ControlThirdPartyDevice and
                // that report IsAssignableThirdPartyDevice.
                if (this.descendantAssignableControlThirdPartyDeviceCount == int.MinValue)
                {
                    this.descendantAssignableControlThirdPartyDeviceCount = 0;

                    foreach (var device in this.DeviceModelViewCollection)
                    {
                        if (device is ThirdPartyDeviceModelView thirdPartyDeviceModelView 
                            && thirdPartyDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlThirdPartyDevice
                            && thirdPartyDeviceModelView.IsAssignableThirdPartyDevice)
                        {
                            this.descendantAssignableControlThirdPartyDeviceCount++;
                        }
                    }
                }

                return this.descendantAssignableControlThirdPartyDeviceCount;
            }

            set
            {
                if (this.descendantAssignableControlThirdPartyDeviceCount != value)
                {
                    this.descendantAssignableControlThirdPartyDeviceCount = value;
                    OnPropertyChanged("DescendantAssignableControlThirdPartyDeviceCount");
                }
            }
        }

        public override int DescendantAssignableSensorAssociationCount
        {
            get
            {
                // Not cached: it is summed from every HVAC zone on each read.
                return this.ZoneModelViewCollection.OfType<HVACZoneModelView>().Sum(zone => zone.DescendantAssignableSensorAssociationCount);
            }
        }

        public override int DescendantControlDeviceCount
        {
            get
            {
                // Counts devices whose control type can be assigned and that are lockable.
                // UpdateDeviceObjectCount adjusts this count only after this first computation has
                // replaced the int.MinValue marker.
                if (this.descendantControlDeviceCount == int.MinValue)
                {
                    this.descendantControlDeviceCount = 0;

                    this.descendantControlDeviceCount = this.DeviceModelViewCollection
                        .Where(device => device.ControlType.IsControlTypeCanBeAssignable() && device.IsDeviceLockable)
                        .Count();
                }

                return this.descendantControlDeviceCount;
            }

            set
            {
                if (this.descendantControlDeviceCount != value)
                {
                    this.descendantControlDeviceCount = value;
                    OnPropertyChanged("DescendantControlDeviceCount");
                }
            }
        }

        public override ObservableCollection<DomainObjectModelViewBase> HvacDeviceGroupModelViewCollection
        {
            get
            {
                if (this.hvacDeviceGroupModelViewCollection == null)
                {
                    // Built once from the device groups that report an HVAC controller. Thermostat
                    // add and remove then edit it through AddHVACDeviceGroupToCollection and
                    // RemoveHVACDeviceGroupToCollection.
                    this.hvacDeviceGroupModelViewCollection = this.CreateHvacDeviceGroupModelViewCollection();
                }

                return this.hvacDeviceGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Shared Preset ModelView Collection
        /// </summary>
        public override ObservableCollection<PresetModelView> SharedPresetModelViewCollection
        {
            get
            {
                // With no child areas, the shared presets are simply this area's own preset
                // collection. TemplateAndNormalSharedSceneCollection returns that same object.
                return this.PresetModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Template and Normal Shared Scene Collection
        /// </summary>
        public override ObservableCollection<PresetModelView> TemplateAndNormalSharedSceneCollection
        {
            get
            {
                return this.PresetModelViewCollection;
            }
        }

        public override ObservableCollection<ZoneModelView> ShadesCollection
        {
            get
            {
                // Collects zones whose control type is a shade control type. Removing a zone drops
                // it from this list.
                if (this.shadesCollection == null)
                {
                    this.shadesCollection = new ObservableCollection<ZoneModelView>();
                    foreach (ZoneModelView child in this.ZoneModelViewCollection)
                    {
                        if (child.ControlType.IsShadeControlType())
                        {
                            this.shadesCollection.Add(child);
                        }
                    }
                }
                return this.shadesCollection;
            }
        }

        public override ObservableCollection<SwitchLegModelView> NonShadeZoneSwitchLegModelViews
        {
            get
            {
                // Collects switch legs whose control type is a default-zone control type.
                if (this.nonShadeZoneSwitchLegModelViews == null)
                {
                    this.nonShadeZoneSwitchLegModelViews = new ObservableCollection<SwitchLegModelView>();
                    foreach (SwitchLegModelView child in this.SwitchLegModelViewCollection)
                    {
                        if (child.ControlType.IsDefaultZoneControlType())
                        {
                            this.nonShadeZoneSwitchLegModelViews.Add(child);
                        }
                    }
                }
                return this.nonShadeZoneSwitchLegModelViews;
            }
        }

        public override ObservableCollection<SmartLampModelView> SmartLampModelViews
        {
            get
            {
                return this.SmartLampModelViewCollection;
            }
        }

        #endregion

        #region Function

        void FixtureAssignmentMV_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to AssignedFixture rebuilds the fixture rows for the owning switch leg and
            // re-raises both customization flags. A grouping change only re-raises the row list so
            // its grouping refreshes.
            if (e.PropertyName == "AssignedFixture")
            {
                // Expects the sender to be a FixtureAssignmentModelView whose parent is a switch
                // leg.
                SwitchLegModelView switchLegMV = (sender as FixtureAssignmentModelView).ParentModelView as SwitchLegModelView;
                AddRemoveFixtureAssignmentUIs(switchLegMV);
                switchLegMV.OnPropertyChanged("IsCustomized");
                this.OnPropertyChanged("HasCustomizedLoads");
            }
            else if (e.PropertyName == "FixtureTypeAndQtyGroupingProperty")
            {
                this.OnPropertyChanged("NonShadeFixtureAssignmentUIs");
            }
        }

        private void AddRemoveFixtureAssignmentUIs(SwitchLegModelView switchLegMV)
        {
            // For each pair of switch-leg group and fixture assignment, first drops the row keyed
            // by the assignment's own Id. It then adds a row keyed by the group Id in two cases:
            // the fixture belongs to the group's fixture group, or the assignment has fewer rows
            // than NumberOfFixtures and the group does not exclude the fixture. Example:
            // NumberOfFixtures 2 with three groups that have no fixture group gives rows for the
            // first two groups only. ToList takes a snapshot of the groups first.
            foreach (SwitchLegGroupModelView switchLegGroupMV in switchLegMV.AssociatedSwitchLegGroupModelViews.ToList())
            {
                foreach (FixtureAssignmentModelView fixtureAssignmentMV in switchLegMV.AssociatedFixtureAssignmentModelViewCollection)
                {
                    // A row whose Id equals the assignment's own Id is the ungrouped row. It is
                    // removed so that group-keyed rows can take its place.
                    if (NonShadeFixtureAssignmentUIs.Any(FAUI => FAUI.FixtureAssignmentModelView == fixtureAssignmentMV
                                   && FAUI.Id == fixtureAssignmentMV.Id))
                    {
                        FixtureAssignmentUI fixtureAssignmentUI = NonShadeFixtureAssignmentUIs.FirstOrDefault(FAUI => FAUI.FixtureAssignmentModelView == fixtureAssignmentMV
                                               && FAUI.Id == fixtureAssignmentMV.Id);
                        NonShadeFixtureAssignmentUIs.Remove(fixtureAssignmentUI);

                    }

                    // Skips the pair when a row for this assignment and this group already exists.
                    if (!NonShadeFixtureAssignmentUIs.Any(FAUI => FAUI.FixtureAssignmentModelView == fixtureAssignmentMV
                                   && FAUI.Id == switchLegGroupMV.Id))
                    {
                        if (fixtureAssignmentMV.AssignedFixtureModelView.AssociatedFixtureGroup != null
                            && switchLegGroupMV.AssociatedFixtureGroup != null
                            && fixtureAssignmentMV.AssignedFixtureModelView.AssociatedFixtureGroup.FixtureGroup
                                == switchLegGroupMV.AssociatedFixtureGroup.FixtureGroup)
                        {
                            this.NonShadeFixtureAssignmentUIs.Add(new FixtureAssignmentUI(
                                 fixtureAssignmentMV, switchLegGroupMV.Id));
                        }
                        else if (fixtureAssignmentMV.NumberOfFixtures > this.NonShadeFixtureAssignmentUIs.Count(faui => faui.FixtureAssignmentModelView == fixtureAssignmentMV))
                        {
                            if (switchLegGroupMV.AssociatedFixtureGroup == null ||
                                fixtureAssignmentMV.AssignedFixtureModelView.AssociatedFixtureGroup == null ||
                                switchLegGroupMV.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Contains(fixtureAssignmentMV.AssignedFixtureModelView))
                            {
                                this.NonShadeFixtureAssignmentUIs.Add(new FixtureAssignmentUI(
                                    fixtureAssignmentMV, switchLegGroupMV.Id));
                            }
                        }
                    }
                }
            }
        }

        public override ObservableCollection<FixtureAssignmentUI> NonShadeFixtureAssignmentUIs
        {
            get
            {
                // On first read, builds one row for each switch-leg group whose fixture group
                // contains the assigned fixture. When no group matches, it builds a single row
                // keyed by the assignment's own Id. Example: a fixture in groups 7 and 9 gives
                // rows (A, 7) and (A, 9); a fixture in neither gives one row (A, A.Id).
                if (this.nonShadeFixtureAssignmentUIs == null)
                {
                    this.nonShadeFixtureAssignmentUIs = new ObservableCollection<FixtureAssignmentUI>();

                    foreach (FixtureAssignmentModelView fixtureAssignmentMV in NonShadeFixtureAssignmentModelViews)
                    {
                        // Deferred query, evaluated again by both the Any check and the foreach.
                        IEnumerable<uint> switchLegGroupIds = fixtureAssignmentMV.SwitchLegModelView.AssociatedSwitchLegGroupModelViews
                                                        .Where(swlgMV => swlgMV.AssociatedFixtureGroup != null &&
                                                        swlgMV.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Contains(fixtureAssignmentMV.AssignedFixtureModelView))
                                                        .Select(SWLG => SWLG.Id);

                        if (switchLegGroupIds.Any())
                        {
                            foreach (uint id in switchLegGroupIds)
                            {
                                this.nonShadeFixtureAssignmentUIs.Add(new FixtureAssignmentUI(fixtureAssignmentMV, id));
                            }
                        }
                        else
                        {
                            this.nonShadeFixtureAssignmentUIs.Add(new FixtureAssignmentUI(fixtureAssignmentMV, fixtureAssignmentMV.Id));
                        }
                    }
                }

                return this.nonShadeFixtureAssignmentUIs;
            }
        }

        public override int NumberOfAssignedDevices
        {
            get { return this.numberOfAssignedDevices; }
            set
            {
                if (this.numberOfAssignedDevices != value)
                {
                    this.numberOfAssignedDevices = value;

                    this.OnPropertyChanged("NumberOfAssignedDevices");
                }
            }
        }

        public override int NumberOfSensorsActivatedOnQSM
        {
            get { return this.numberOfSensorsActivatedOnQSM; }
            set
            {
                if (this.numberOfSensorsActivatedOnQSM != value)
                {
                    this.numberOfSensorsActivatedOnQSM = value;

                    this.OnPropertyChanged("NumberOfSensorsActivatedOnQSM");
                }
            }
        }

        public override int NumberOfSensorsAssignedOnQSM
        {
            get { return this.numberOfSensorsAssignedOnQSM; }
            set
            {
                if (this.numberOfSensorsAssignedOnQSM != value)
                {
                    this.numberOfSensorsAssignedOnQSM = value;

                    this.OnPropertyChanged("NumberOfSensorsAssignedOnQSM");
                }
            }
        }

        public override int NumberOfActivatedBallasts
        {
            get { return this.numberOfActivatedBallasts; }
            set
            {
                if (this.numberOfActivatedBallasts != value)
                {
                    this.numberOfActivatedBallasts = value;

                    this.OnPropertyChanged("NumberOfActivatedBallasts");
                }
            }
        }

        public override int NumberOfAssignedBallasts
        {
            get { return this.numberOfAssignedBallasts; }
            set
            {
                if (this.numberOfAssignedBallasts != value)
                {
                    this.numberOfAssignedBallasts = value;
                    this.OnPropertyChanged("NumberOfAssignedBallasts");
                }
            }
        }

        public override int NumberOfActivatedDevices
        {
            get { return this.numberOfActivatedDevices; }
            set
            {
                if (this.numberOfActivatedDevices != value)
                {
                    this.numberOfActivatedDevices = value;
                    this.OnPropertyChanged("NumberOfActivatedDevices");
                }
            }
        }

        public override SceneControllerModelView SceneController
        {
            get
            {
                // Runs InitializeSceneController on every read before returning the field.
                this.InitializeSceneController();
                return this.sceneController;
            }
        }

        /// <summary>
        /// Points the scene controller field at the model view of the area's current scene
        /// controller (none when the area has none), and raises SceneController when it changed.
        /// </summary>
        private void InitializeSceneController()
        {
            var domainSceneController = this.Area.SceneController;
            var sceneControllerModelView = domainSceneController != null ? ModelViewCache.GetModelView<SceneControllerModelView>(domainSceneController) : null;
            if (this.sceneController != sceneControllerModelView)
            {
                this.sceneController = sceneControllerModelView;
                this.OnPropertyChanged("SceneController");
            }
        }

        public override uint NumberOfDeviceFailure
        {
            get
            {
                // Adds the count of devices missing from the database to the failure count copied
                // from the runtime object. The int is cast to uint.
                return this.numberOfDeviceFailure + (uint)this.NotInDatabaseDevicesCount;
            }
        }

        public override AreaTemplateModelView AssociatedAreaTemplate
        {
            get
            {
                // Resolves the template lazily from the model view cache when the Area has one.
                // Each handler is detached before it is attached, so there is still only one
                // subscription if this branch runs again after the field was cleared.
                if (this.associatedAreaTemplate == null && this.Area.AssociatedAreaTemplate != null)
                {
                    this.associatedAreaTemplate = ModelViewCache.GetModelView<AreaTemplateModelView>(this.Area.AssociatedAreaTemplate);
                    this.OnPropertyChanging(new BelridorPropertyChangingEventArgs("AssociatedAreaTemplate", null, this.associatedAreaTemplate));
                    this.associatedAreaTemplate.AreaTemplate.PropertyChanged -= this.AreaTemplate_PropertyChanged;
                    this.associatedAreaTemplate.AreaTemplate.PropertyChanged += this.AreaTemplate_PropertyChanged;
                    this.associatedAreaTemplate.AreaTemplate.ObservableAssignedAreas.CollectionChanged -= this.ObservableAssignedAreas_CollectionChanged;
                    this.associatedAreaTemplate.AreaTemplate.ObservableAssignedAreas.CollectionChanged += this.ObservableAssignedAreas_CollectionChanged;
                }

                return this.associatedAreaTemplate;
            }
            set
            {
                if (this.associatedAreaTemplate != value)
                {
                    // The handlers are detached from the old template before the swap and attached
                    // to the new one afterwards. Only the current template's deletion or
                    // reassignment can then clear this link. The changing event carries both the
                    // old and the new value.
                    if (this.associatedAreaTemplate != null)
                    {
                        this.associatedAreaTemplate.AreaTemplate.PropertyChanged -= this.AreaTemplate_PropertyChanged;
                        this.associatedAreaTemplate.AreaTemplate.ObservableAssignedAreas.CollectionChanged -= this.ObservableAssignedAreas_CollectionChanged;
                    }

                    var oldAssociatedAreaTemplate = this.associatedAreaTemplate;
                    this.associatedAreaTemplate = value;
                    this.OnPropertyChanging(new BelridorPropertyChangingEventArgs("AssociatedAreaTemplate", oldAssociatedAreaTemplate, this.associatedAreaTemplate));

                    if (this.associatedAreaTemplate != null)
                    {
                        this.associatedAreaTemplate.AreaTemplate.PropertyChanged += this.AreaTemplate_PropertyChanged;
                        this.associatedAreaTemplate.AreaTemplate.ObservableAssignedAreas.CollectionChanged += this.ObservableAssignedAreas_CollectionChanged;
                    }

                    this.RaisePropertyChangedEvent("AssociatedAreaTemplate");
                }
            }
        }

        public override int DescendantDeviceWithoutHvacComponentCount
        {
            get
            {
                // Counts only the integrable entries of the without-HVAC device list, on every
                // read.
                return this.DeviceModelViewCollectionWithoutHVACComponents.Where(p => p.IsIntegrableDevice).Count();
            }

            set
            {
                // The setter ignores the value and only raises the change. Bindings then re-read
                // the computed getter.
                this.OnPropertyChanged("DescendantDeviceWithoutHvacComponentCount");
            }
        }

        public override int DescendantSequenceCount
        {
            get
            {
                return this.AllAvailableSequenceModelView.Count;
            }

            set
            {
                // Same notify-only setter as DescendantDeviceWithoutHvacComponentCount; the count
                // itself always comes from AllAvailableSequenceModelView.
                this.OnPropertyChanged("DescendantSequenceCount");
            }
        }

        public override bool HasVenetianShades
        {
            get
            {
                return this.CheckVenetianShades();
            }
        }

        public override bool HasSensorProgrammableForSensorMode
        {
            get
            {
                // Stops at the first control-station sensor that is programmable for sensor mode.
                var hasSensorProgrammableForSensorMode = false;
                foreach (DomainObjectModelViewBase sensor in this.ControlStationSensorModelViewCollection)
                {
                    if (sensor.IsProgrammableForSensorMode)
                    {
                        hasSensorProgrammableForSensorMode = true;
                        break;
                    }
                }

                return hasSensorProgrammableForSensorMode;
            }
        }

        public override bool HasAnyProgrammableDevicesExceptUnprogrammedDimmers
        {
            get
            {
                // True when some programmable device group holds more than unprogrammed dimmers.
                return this.ProgrammableDeviceCollection.OfType<DeviceGroupModelViewBase>().Any(device => !device.HasOnlyUnprogrammedDimmer);
            }
        }

        public override int DescendantDaylightingRegionNotCalibratedCount
        {
            get
            {
                return this.DaylightingRegionsNotCalibrated.Count;
            }
        }

        public override bool IsDaylightingAreaOrContainsDaylightingArea()
        {
            // A leaf area is a daylighting area exactly when its own DaylightingType is not NoDaylighting.
            return (DaylightingType != DaylightingType.NoDaylighting);
        }

        public override bool? HasSwitchLegGroupWithMultipleZone
        {
            get
            {
                // True when some switch-leg group holds switch legs from more than one distinct
                // zone; a null AssociatedZone counts as a value of its own. Example: legs in zone
                // A, zone A and no zone give two distinct values, so the result is true. Never
                // returns null.
                if (this.SwitchLegGroupModelViewCollection
                    .Any(swlg => swlg.AssociatedSwitchLegModelViews
                                                    .Select(swlc => swlc.AssociatedZone).Distinct().Count() > 1))
                {
                    return true;
                }

                return false;
            }
        }

        public override bool? AreAllChildProcessorSystemSelected
        {
            get
            {
                // With no child processor systems this is always false, and writes are ignored.
                return false;
            }
            set
            {
                return;
            }
        }

        public override int DescendantLeafAreaCount
        {
            get
            {
                // As Leaf area deos not contain any child area,we are returing 0.
                return 0;
            }
            set
            {
                //As Leaf area deos not contain any child area,nothing to do.
            }
        }

        public override int InstanceAndNonTemplatedAreaLeafAreaCount
        {
            get
            {
                // As Leaf area deos not contain any child area,we are returing 0.
                return 0;
            }
            set
            {
                //As Leaf area deos not contain any child area,nothing to do.
            }
        }

        protected override ObservableCollection<SwitchLegModelView>[] DescendentSwitchLegCollections
        {
            get
            {
                // Wraps this area's own switch legs in a one-element array, the source shape the
                // filtered collections expect.
                if (this.descendentSwitchLegCollections == null)
                {
                    this.descendentSwitchLegCollections = new ObservableCollection<SwitchLegModelView>[1];
                    this.descendentSwitchLegCollections[0] = this.SwitchLegModelViewCollection;
                }

                return this.descendentSwitchLegCollections;
            }
        }

        protected override ObservableCollection<ZoneModelView>[] DescendentZoneCollections
        {
            get
            {
                if (this.descendentZoneCollections == null)
                {
                    this.descendentZoneCollections = new ObservableCollection<ZoneModelView>[1];
                    this.descendentZoneCollections[0] = this.ZoneModelViewCollection;
                }

                return this.descendentZoneCollections;
            }
        }

        public override int DescendantEngravableButtonKitCount
        {
            get
            {
                // Sums the button-kit counts of all stations on every read.
                return this.ControlStationModelViewCollection.Sum(p => p.NumberOfEngravableButtonKits);
            }
        }

        public override int PalladiomKeypadsCount
        {
            get { return this.ControlStationModelViewCollection.Count(p => p.IsPalladiomKeypad); }
        }

        public override int PreEngravedPalladiomKeypadsCount
        {
            // Reads the first device of each control station, so every station must hold at least
            // one device.
            get { return this.ControlStationModelViewCollection.Count(p => p.DeviceModelViewCollection[0].PropertiesModelView.PalladiomEngravingOrderStyle == EngravingOrderStyle.PreEngraved); }
        }

        public override int DescendantOrderedEngravableButtonKitCount
        {
            get
            {
                return this.ControlStationModelViewCollection.Sum(p => p.NumberOfOrderedButtonKits);
            }
        }

        public override int CreditsRedeemedOnEngravingDescendantButtonKits
        {
            get
            {
                return this.ControlStationModelViewCollection.Sum(p => p.CreditsRedeemedOnEngravingButtonKits);
            }
        }

        public override int DescendantEngravableFaceplateCount
        {
            get
            {
                return this.ControlStationModelViewCollection
                        .Where(controlStation =>
                        {
                            // A station counts when it shows locations without engraving, or hides
                            // them but is itself shown in the engraving view. It must then also
                            // allow a faceplate order and be supported in the engraving report.
                            if (!controlStation.HideDeviceLocationsWithoutEngraving || (controlStation.HideDeviceLocationsWithoutEngraving && controlStation.IsControlStationShownInEngravingView))
                            {
                                if (controlStation.CanOrderFaceplate)
                                {
                                    return controlStation.IsSupportedInEngravingReport;
                                }
                            }

                            return false;
                        }).Count();
            }
        }

        public override int DescendantOrderedEngravableFaceplateCount
        {
            get
            {
                return this.ControlStationModelViewCollection
                        .Where(controlStation =>
                        {
                            // Same visibility test as DescendantEngravableFaceplateCount, and the
                            // faceplate must also already be ordered.
                            if (!controlStation.HideDeviceLocationsWithoutEngraving || (controlStation.HideDeviceLocationsWithoutEngraving && controlStation.IsControlStationShownInEngravingView))
                            {
                                if (controlStation.IsSupportedInEngravingReport && controlStation.CanOrderFaceplate)
                                {
                                    return controlStation.IsFaceplateOrderedForEngraving;
                                }
                            }

                            return false;
                        }).Count();
            }
        }

        public override int DescendantEthernetDevices
        {
            get
            {
                // Counts device groups, not devices: a group with any Ethernet-assignable device
                // counts once.
                return this.DeviceGroupModelViewCollection.Count(deviceGroup => deviceGroup.DeviceModelViewCollection.FirstOrDefault(device => EthernetModelView.IsAssignableOnEthernet(device)) != null);
            }
        }

        public override int DescendantAssignedEthernetDevices
        {
            get
            {
                // Same per-group counting, using the assigned-on-Ethernet check instead.
                return this.DeviceGroupModelViewCollection.Count(enclosure => enclosure.DeviceModelViewCollection.Any(device => EthernetModelView.IsAssignedOnEthernet(device)));
            }
        }

        private ObservableCollection<SensorBaseModelView>[] DescendentSensorCollections
        {
            get
            {
                if (this.descendentSensorCollections == null)
                {
                    // Cached one-element array. DisposeDescendentCountProperties clears it, so it
                    // is rebuilt on the next read.
                    this.descendentSensorCollections = new ObservableCollection<SensorBaseModelView>[1];
                    this.descendentSensorCollections[0] = this.SensorModelViewCollection;
                }

                return this.descendentSensorCollections;
            }
        }

        private ObservableCollection<ControlStationModelView>[] DescendentControlStationCollections
        {
            get
            {
                if (this.descendentControlStationCollections == null)
                {
                    this.descendentControlStationCollections = new ObservableCollection<ControlStationModelView>[1];
                    this.descendentControlStationCollections[0] = this.ControlStationModelViewCollection;
                }

                return this.descendentControlStationCollections;
            }
        }

        private ObservableCollection<DeviceModelViewBase>[] DescendentDevicesCollections
        {
            get
            {
                if (this.descendentDevicesCollections == null)
                {
                    // Holds one entry per device group that exists at first read. Groups added
                    // later are covered only after the array is cleared and rebuilt.
                    int count = this.DeviceGroupModelViewCollection.Count;
                    this.descendentDevicesCollections = new ObservableCollection<DeviceModelViewBase>[count];
                    for (int i = 0; i < count; i++)
                    {
                        this.descendentDevicesCollections[i] = this.DeviceGroupModelViewCollection[i].DeviceModelViewCollection;
                    }
                }

                return this.descendentDevicesCollections;
            }
        }

        public override ObservableCollection<ShadeGroupModelView>[] DescendentShadeGroupCollections
        {
            get
            {
                if (this.descendentShadeGroupCollections == null)
                {
                    this.descendentShadeGroupCollections = new ObservableCollection<ShadeGroupModelView>[1];
                    this.descendentShadeGroupCollections[0] = this.ShadeGroupModelViewCollection;
                }

                return this.descendentShadeGroupCollections;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// All setup is done by the base constructor from the essential state.
        /// </summary>
        public LeafAreaModelView(AreaEssentialState essentialState)
            : base(essentialState)
        {
        }

        #endregion

        #region Event Handling

        private void SequenceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handles only Add and Remove. For each sequence, the sequence count changes and is
            // raised up to the root. The integration-ID count changes only for sequences that have
            // an integration ID.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (SequenceModelView sequenceModelView in e.NewItems)
                    {
                        if (sequenceModelView.HasIntegrationId)
                        {
                            this.UpdateIntegrationIDSequenceCount(1, sequenceModelView.Id);
                        }
                        this.UpdateDescendantSequenceCount(1);
                        this.RaisePropertyChangedRecursivelyTillRootArea("DescendantSequenceCount");
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (SequenceModelView sequenceModelView in e.OldItems)
                    {
                        if (sequenceModelView.HasIntegrationId)
                        {
                            this.UpdateIntegrationIDSequenceCount(-1, sequenceModelView.Id);
                        }
                        this.UpdateDescendantSequenceCount(-1);
                        this.RaisePropertyChangedRecursivelyTillRootArea("DescendantSequenceCount");
                    }

                    break;
            }
        }

        /// <summary>
        /// A control station device's sensors join this area's occupancy sensor count as they
        /// are added to or removed from it.
        /// </summary>
        private void SubscribeForPalladiomThermostatSensorCollectionChange(DeviceModelViewBase device)
        {
            if (device is ControlStationDeviceModelView controlStationDevice)
            {
                controlStationDevice.SensorModelViewCollection.CollectionChanged -= this.SensorDeviceModelViewCollection_CollectionChanged;
                controlStationDevice.SensorModelViewCollection.CollectionChanged += this.SensorDeviceModelViewCollection_CollectionChanged;
            }
        }

        private void SensorDeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reads only the first item of the event. For an occupancy sensor, the count is
            // updated before the occupancy type and the dependent properties, so the type logic
            // sees the new count.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (CheckIfOccupancySensor(e.NewItems[0] as SensorModelView))
                    {
                        this.UpdateOccupancySensorCount(1);
                        this.ChangeSelectedOccupancyType();
                        this.UpdateOccupancySensorRelatedProperties();
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (CheckIfOccupancySensor(e.OldItems[0] as SensorModelView))
                    {
                        this.UpdateOccupancySensorCount(-1);
                        this.ChangeSelectedOccupancyType();
                        this.UpdateOccupancySensorRelatedProperties();
                    }

                    break;
            }
        }

        private void SmartLampModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reads only the first item; the helper receives true for Add and false for Remove.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.UpdateAssignableAndAssignedItemCountonLink(e.NewItems[0] as SmartLampModelView, true);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.UpdateAssignableAndAssignedItemCountonLink(e.OldItems[0] as SmartLampModelView, false);
                    break;
            }
        }

        /// <summary>
        /// Event handler for changes in the EmitterModelViewCollection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EmitterModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding and removing an emitter both can change HasCustomizedLoads and the load
            // totals, so both actions share one path.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    {
                        this.OnPropertyChanged("HasCustomizedLoads");

                        this.UpdateDescendentLoadProperties();
                        break;
                    }
            }
        }

        private void UpdateAssignableAndAssignedItemCountonLink(SmartLampModelView smartLamp, bool isAdded)
        {
            // Uses +1 for an added lamp and -1 for a removed one. A lamp with a link node counts
            // as assignable on a link. It counts as assigned too only when that node's
            // LinkAssignedTo is set.
            var count = isAdded ? 1 : -1;
            this.AddRemovePropertyChange(smartLamp, isAdded);
            if (smartLamp.LinkNodeModelView != null)
            {
                this.UpdateLinkAssignablePowerPanelObjectCount(count);
                if (smartLamp.LinkNodeModelView.LinkAssignedTo != null)
                {
                    this.UpdateLinkAssignedPowerPanelObjectCount(count);
                }
            }
        }

        private void daylightingRegionModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On add, the handler is detached before it is attached, so a region added again is
            // still subscribed once. On remove, the handler is detached.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    DaylightingRegionModelView model = e.NewItems[0] as DaylightingRegionModelView;
                    model.PropertyChanged -= this.DaylightingRegion_PropertyChanged;
                    model.PropertyChanged += this.DaylightingRegion_PropertyChanged;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    (e.OldItems[0] as DaylightingRegionModelView).PropertyChanged -= this.DaylightingRegion_PropertyChanged;
                    break;
            }
        }

        #endregion

        #region override Function

        /// <summary>
        /// Used to update Overall Status of leaf areas
        /// </summary>
        public new void UpdateStatus()
        {
            base.UpdateStatus();
            // The base status is computed first. Any not-in-database device then overrides it with
            // DbNotInSync.
            if (this.NotInDatabaseDevicesCount > 0)
            {
                this.DeviceResponseState = DeviceResponseStateEnum.DbNotInSync;
            }
        }

        /// <summary>
        /// Used to update Overall Status of leaf areas without ballasts
        /// </summary>
        public new void UpdateStatusWithoutBallasts()
        {
            base.UpdateStatusWithoutBallasts();
            if (this.NotInDatabaseDevicesCount > 0)
            {
                this.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.DevicesNotInDatabase;
            }

            // Overrides are applied in order, so an enclosure with a busy processor wins over the
            // not-in-database state.
            if (this.EnclosureModelViewCollection.Any(enclosureModelView => enclosureModelView.CanEnclosureHaveProcessors && enclosureModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ProcessorBusy))
            {
                this.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ProcessorBusy;
            }
        }

        private bool ContainsCommandSystemType(IntegrationCommandSystemType integrationCommandSystemType)
        {
            // True when the area already holds a command-system entry of the given type.
            return this.Area.ObservableIntegrationCommandSystemParameters.Any(integrationCommandSystem => integrationCommandSystem.CommandSystemType == integrationCommandSystemType);
        }

        private void UpdateSensorAndCSDSensorCollection()
        {
            // Re-raises the combined sensor list and then the occupancy-sensor properties.
            this.OnPropertyChanged("SensorsAndCSDSensorsModelViewCollection");
            this.RaiseOccupancySensorPropertyChange();
        }

        private void UpdateOccupancySensorRelatedProperties(SensorBaseModelView sensorModelView = null)
        {
            // Raises the sensor counts and the combined sensor list. The occupancy group is
            // refreshed, and default settings are reapplied for the given sensor, only when the
            // area has an occupancy group.
            this.OnPropertyChanged("OccupancySensorCount");
            this.OnPropertyChanged("VacancySensorCount");
            this.OnPropertyChanged("DoesAreaHaveOccupancyVacancySensor");
            this.OnPropertyChanged("OccupancySensorParticipatingInAreaOccupancyCount");
            this.UpdateSensorAndCSDSensorCollection();

            if (this.OccupancyGroupModelView != null)
            {
                this.OccupancyGroupModelView.RefreshSensorDependentProperties();
                this.AreaOccupancySettings.UpdateSettingsWithDefaultValues(sensorModelView);
            }
        }

        private void UpdateDeviceTotalAndActiveCountProperties(DeviceModelViewBase deviceModelView, bool isAddCount)
        {
            // The total control-device count always moves by the delta. The active count moves
            // only for devices with a preset assignment. Each ancestor then recomputes its active
            // count as the sum over its child areas, walking ParentModelView until it is no longer
            // an area.
            var count = isAddCount ? 1 : -1;
            this.UpdateDeviceObjectCount(count);

            if (deviceModelView.AssociatedPresetAssignmentModelView != null)
            {
                this.DescendantActiveControlDeviceCount += count;

                if (!this.IsRoot)
                {
                    AreaModelView parenAreaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area).ParentAreaModelView;
                    while (parenAreaModelView != null)
                    {
                        AreaModelView nodeLeve = parenAreaModelView;
                        nodeLeve.DescendantActiveControlDeviceCount = nodeLeve.AreaModelViewCollection.Sum(p => p.DescendantActiveControlDeviceCount);
                        parenAreaModelView = nodeLeve.ParentModelView as AreaModelView;
                    }
                }
            }
        }

        private void UpdateDeviceObjectCount(int updateCount)
        {
            // Skipped while the count is still int.MinValue: the getter computes the full value
            // later, and adding to the marker would give a wrong count. Otherwise this area and
            // every ancestor, including the root, get the same delta. Example: +1 on a leaf under
            // a building under the root increments all three.
            if (this.descendantControlDeviceCount != int.MinValue)
            {
                this.DescendantControlDeviceCount += updateCount;

                if (!this.IsRoot)
                {
                    AreaModelView parenAreaModelView = this.ParentAreaModelView;
                    while (parenAreaModelView != null)
                    {
                        parenAreaModelView.DescendantControlDeviceCount += updateCount;
                        parenAreaModelView = !parenAreaModelView.IsRoot ? parenAreaModelView.ParentAreaModelView : null;
                    }
                }
            }
        }

        private void UpdateSelectedRowIndexForLeafArea()
        {
            // Gathers daylightable loads from switch legs, smart-lamp emitters and emitters; Union
            // drops duplicates. Each load that is in a gain group passes that group's sort order
            // to UpdateSelectedRowIndex.
            foreach (var daylightableModelView in this.SwitchLegModelViewCollection.OfType<IDaylightableModelView>()
                .Union(this.SmartLampModelViewCollection.Select(mv => mv.EmitterModelView)
                        .OfType<IDaylightableModelView>())
                .Union(this.EmitterModelViewCollection.OfType<IDaylightableModelView>()))
            {
                if (daylightableModelView.GainGroupAssignedTo != null)
                {
                    var sortOrder = daylightableModelView.GainGroupAssignedTo.SortOrder;
                    this.UpdateSelectedRowIndex(sortOrder);
                }
            }
        }

        private void UpdateLevelValueForAreaFromZoneModelViewCollection(AssignObjectType assignObjectType)
        {
            // Looks up the control types this assign-object type covers; a null set means every
            // zone is considered. The load-type summaries are reset to Unknown first, so only the
            // zones visited below set them.
            var controlTypes = AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[assignObjectType];
            this.SetAssignedLoadType(AssignLoadType.Unknown);
            this.AssignedContactClosureType = AssignLoadType.Unknown;
            this.AssignedFanLoadType = AssignLoadType.Unknown;

            foreach (ZoneModelView zoneModelView in this.ZoneModelViewCollection)
            {
                if (controlTypes == null || controlTypes.Contains(zoneModelView.ControlType))
                {
                    // Only zones with an applicable level assignment produce a display value. The
                    // load-type updates further down still run for zones without one.
                    if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.AssociatedPresetAssignmentModelView.IsLevelPropertyApplicable())
                    {
                        var levelValue = string.Empty;

                        switch (zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType)
                        {
                            case AssignmentCommandType.LightingSetLevel:
                                // For zones that are not colour tunable, Level is shown as a
                                // percent. For colour-tunable zones, Level is treated as a colour
                                // temperature and shown in kelvin.
                                if ((zoneModelView.ControlType != ControlType.ColorTunable))
                                {
                                    levelValue = I18NUtilities.ConvertToPercentString(zoneModelView.AssociatedPresetAssignmentModelView.Level, false);
                                }
                                else
                                {
                                    levelValue = I18NUtilities.ConvertToKelvinString((uint)zoneModelView.AssociatedPresetAssignmentModelView.Level);
                                }

                                break;

                            case AssignmentCommandType.LightingSetChromacityColor:
                                // Single requires exactly one parameter matching both the command
                                // and the level.
                                levelValue = zoneModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection.Single(val => (val.DisplayObjectCommand == zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType) && (val.DisplayValue == zoneModelView.AssociatedPresetAssignmentModelView.Level)).DisplayString;
                                break;

                            case AssignmentCommandType.LightingSetChromacityFadeTime:
                                // The fixed value 65280 is shown with the text from the parameter
                                // list. Any other value is shown as a percent.
                                if (zoneModelView.AssociatedPresetAssignmentModelView.Level == 65280)
                                {
                                    levelValue = zoneModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection.Single(val => (val.DisplayObjectCommand == zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType) && (val.DisplayValue == zoneModelView.AssociatedPresetAssignmentModelView.Level)).DisplayString;
                                }
                                else
                                {
                                    levelValue = I18NUtilities.ConvertToPercentString(zoneModelView.AssociatedPresetAssignmentModelView.Level, false);
                                }
                                break;

                            case AssignmentCommandType.LightingSetFadeTime:
                            case AssignmentCommandType.LightingGoToLevelFade:
                            case AssignmentCommandType.LightingGoToLevelPercentage:
                                // Takes the first parameter whose value and command both match;
                                // First requires such a parameter to exist.
                                levelValue = zoneModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection.First(val => val.DisplayValue == zoneModelView.AssociatedPresetAssignmentModelView.Level &&
                                    val.DisplayObjectCommand == zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType).DisplayString;
                                break;
                            default:
                                // Every other command is looked up in the shared reference table
                                // by control type, command and level.
                                levelValue = ControlTypeCommandTypeParameterTypeReference.Instance.GetDisplayParameterStringByDisplayValue(zoneModelView.ControlType, zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType, zoneModelView.AssociatedPresetAssignmentModelView.Level);
                                break;
                        }

                        ParameterValueDisplayObject paramValueDisplayObject;
                        // A restore level is flagged when both bits of mask 6 are set in
                        // LevelOptions. Example: options 7 give 7 & 6 = 6, so restore; options 4
                        // give 4, so not. A restore level is shown with the RestoreLevel text and
                        // the raw options value instead of the computed level.
                        var isRestoreLevel = ((zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions
                            & 6) == 6);

                        if (isRestoreLevel)
                        {
                            paramValueDisplayObject
                                = new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.RestoreLevel, null), zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions, AssignmentCommandType.LightingSetFadeTime);
                        }
                        else
                        {
                            paramValueDisplayObject
                                = new ParameterValueDisplayObject(levelValue, zoneModelView.AssociatedPresetAssignmentModelView.Level, zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType);
                        }

                        // Routes the display object to its summary. Dimmed, motor, variable-speed
                        // fan and pulsed contact-closure zones go to the level summary, and
                        // switched, maintained contact-closure, fan and receptacle zones to the
                        // switched summary; restore levels use the restore variants. Colour
                        // tunable goes to colour temperature, chroma to colour level.
                        switch (zoneModelView.ControlType)
                        {
                            case ControlType.Dimmed:
                            case ControlType.OpenCloseStop:
                            case ControlType.FanSpeed:
                            case ControlType.ContactClosurePulsed:
                                if (isRestoreLevel)
                                {
                                    this.UpdateRestoreLevelValue(paramValueDisplayObject);
                                }
                                else
                                {
                                    this.UpdateLevelValue(paramValueDisplayObject);
                                }

                                break;
                            case ControlType.ColorTunable:
                                this.UpdateColorTempValue(paramValueDisplayObject);
                                break;
                            case ControlType chromaControlType when chromaControlType.IsChromaZoneControlType():
                                this.UpdateColorLevelValue(paramValueDisplayObject);
                                break;
                            case ControlType.Switched:
                            case ControlType.ContactClosureMaintained:
                            case ControlType.FanExhaust:
                            case ControlType.ReceptacleSwitch:
                                if (isRestoreLevel)
                                {
                                    this.UpdateRestoreSwitchedLevelValue(paramValueDisplayObject);
                                }
                                else
                                {
                                    this.UpdateSwitchedLevelValue(paramValueDisplayObject);
                                }

                                break;
                            case ControlType.DMX1ChannelIntegration:
                                this.UpdateLevelValue(paramValueDisplayObject);
                                break;
                            case ControlType.VenetianZone:
                                this.UpdateLevelValue(paramValueDisplayObject);
                                break;
                            case ControlType.VenetianZoneNLO:
                                this.UpdateLevelValue(paramValueDisplayObject);
                                break;
                            case ControlType.VenetianZoneNLO2:
                                this.UpdateLevelValue(paramValueDisplayObject);
                                break;
                            case ControlType.VenetianZoneNLO3:
                                this.UpdateLevelValue(paramValueDisplayObject);
                                break;
                        }
                    }

                    // When the area has active zones of this kind, only zones with a preset
                    // assignment shape the assigned load type. When it has none, every zone of the
                    // kind does. Example: two dimmed zones, one assigned, with an active count of
                    // 1: only the assigned zone counts.
                    if (zoneModelView.ControlType == ControlType.Dimmed || zoneModelView.ControlType == ControlType.ColorTunable || zoneModelView.ControlType == ControlType.Switched || zoneModelView.ControlType.IsChromaZoneControlType())
                    {
                        if ((this.DescendantActiveZoneObjectCount > 0 && zoneModelView.AssociatedPresetAssignmentModelView != null) || this.DescendantActiveZoneObjectCount == 0)
                        {
                            this.UpdateAssignedLoadTypeForZones(zoneModelView);
                        }
                    }

                    if (zoneModelView.ControlType == ControlType.ReceptacleSwitch)
                    {
                        if ((this.DescendantActiveReceptacleZoneObjectCount > 0 && zoneModelView.AssociatedPresetAssignmentModelView != null) || this.DescendantActiveReceptacleZoneObjectCount == 0)
                        {
                            this.UpdateAssignedLoadTypeForZones(zoneModelView);
                        }
                    }

                    if (zoneModelView.ControlType == ControlType.DMX1ChannelIntegration)
                    {
                        if ((this.DescendantActiveDMXIntegrationZoneObjectCount > 0 && zoneModelView.AssociatedPresetAssignmentModelView != null) || this.DescendantActiveDMXIntegrationZoneObjectCount == 0)
                        {
                            this.UpdateAssignedLoadTypeForZones(zoneModelView);
                        }
                    }

                    if (zoneModelView.ControlType == ControlType.FanExhaust || zoneModelView.ControlType == ControlType.FanSpeed)
                    {
                        if ((this.DescendantActiveFanLoadZoneObjectCount > 0 && zoneModelView.AssociatedPresetAssignmentModelView != null) || this.DescendantActiveFanLoadZoneObjectCount == 0)
                        {
                            this.UpdateAssignedFanLoadTypeForZones(zoneModelView);
                        }
                    }
                }
            }

            // Contact-closure zones are summarised together: all of them when none is active,
            // otherwise only those with a preset assignment.
            if (this.ZoneModelViewCollection.Any(zone => zone.ControlType.IsCCOControlType()))
            {
                IEnumerable<ZoneModelView> zoneModelViewCollection = this.ZoneModelViewCollection;
                if (this.DescendantActiveContactClosuresZoneObjectCount > 0)
                {
                    zoneModelViewCollection = this.ZoneModelViewCollection
                            .Where(zone => zone.ControlType.IsCCOControlType() && zone.AssociatedPresetAssignmentModelView != null);
                }

                this.UpdateAssignedContactClosureTypeForZones(zoneModelViewCollection);
            }

            // The assigned-load-type summary is refreshed once, after every zone has been visited.
            this.RefreshModelViewData("AssignedLoadType");
        }

        private void UpdateLevelValueForAreaFromShadeGroupModelViewCollection()
        {
            // For each shade group with an assignment, the first parameter matching its level and
            // command becomes the displayed value. Groups with no match add nothing.
            foreach (ShadeGroupModelView shadeGroupModelView in this.ShadeGroupModelViewCollection)
            {
                if (shadeGroupModelView.AssociatedPresetAssignmentModelView != null)
                {
                    ParameterValueDisplayObject paramValueDisplayObject = null;
                    foreach (ParameterValueDisplayObject param in shadeGroupModelView.AssociatedPresetAssignmentModelView.LevelParameterCollection)
                    {
                        if (shadeGroupModelView.AssociatedPresetAssignmentModelView.Level == param.DisplayValue &&
                            shadeGroupModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType == param.DisplayObjectCommand)
                        {
                            paramValueDisplayObject = param;
                            break;
                        }
                    }

                    if (paramValueDisplayObject != null)
                    {
                        this.UpdateLevelValue(paramValueDisplayObject);
                    }
                }
            }
        }

        private void UpdateLevelValueForAreaFromDeviceSensorAssociationModelViewCollection()
        {
            // Only HVAC zones driven by a third-party controller with at least one active sensor
            // association contribute. Each association that has an assignment adds its matching
            // level parameter.
            foreach (var hvacZone in this.DescendantAllHvacZones.OfType<HVACZoneModelView>().Where(zone => zone.AssignedController is ThirdPartyDeviceModelView && zone.DescendantActiveSensorAssociationCount > 0))
            {
                foreach (var sensorAssociation in (hvacZone.AssignedController as ThirdPartyDeviceModelView).DeviceSensorAssociationModelViewCollection)
                {
                    if (sensorAssociation.AssociatedPresetAssignmentModelView != null)
                    {
                        ParameterValueDisplayObject paramValueDisplayObject = null;
                        foreach (ParameterValueDisplayObject param in sensorAssociation.AssociatedPresetAssignmentModelView.LevelParameterCollection)
                        {
                            if (sensorAssociation.AssociatedPresetAssignmentModelView.Level == param.DisplayValue &&
                                sensorAssociation.AssociatedPresetAssignmentModelView.AssignmentCommandType == param.DisplayObjectCommand)
                            {
                                paramValueDisplayObject = param;
                                break;
                            }
                        }

                        if (paramValueDisplayObject != null)
                        {
                            this.UpdateLevelValue(paramValueDisplayObject);
                        }
                    }
                }
            }
        }

        private void UpdateLevelValueForAreaFromDeviceModelViewCollection()
        {
            var paramValueDisplayObject = default(ParameterValueDisplayObject);
            foreach (DeviceModelViewBase device in this.DeviceModelViewCollection)
            {
                // Each device with a preset assignment passes its matching level parameter to
                // UpdateLevelValue.
                if (device.AssociatedPresetAssignmentModelView != null)
                {
                    paramValueDisplayObject = null;
                    foreach (ParameterValueDisplayObject param in device.AssociatedPresetAssignmentModelView.LevelParameterCollection)
                    {
                        if (device.AssociatedPresetAssignmentModelView.Level == param.DisplayValue &&
                            device.AssociatedPresetAssignmentModelView.AssignmentCommandType == param.DisplayObjectCommand)
                        {
                            paramValueDisplayObject = param;
                            break;
                        }
                    }

                    if (paramValueDisplayObject != null)
                    {
                        this.UpdateLevelValue(paramValueDisplayObject);
                    }
                }
            }
        }

        private void ChangeSelectedOccupancyType()
        {
            // Exactly one participating sensor. A lone vacancy sensor forces Occupancy, with a
            // grace period when rollback is supported. A lone occupancy sensor in the default
            // group forces Automatic. Example: 0 occupancy and 1 vacancy gives Occupancy. Any
            // other total goes to UpdateOccupancyTypeBasedOnSensorParticipation.
            if (this.OccupancySensorParticipatingInAreaOccupancyCount + this.VacancySensorCount == 1)
            {
                if (VacancySensorCount == 1)
                {
                    this.OccupancyGroupModelView.OccupancyProgrammingType = OccupancyProgrammingType.Occupancy;

                    if (GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported())
                    {
                        this.OccupancyGroupModelView.GracePeriod = true;
                    }
                }
                else if (OccupancySensorParticipatingInAreaOccupancyCount == 1 && this.OccupancyGroupModelView.IsDefaultGroup)
                {
                    this.OccupancyGroupModelView.OccupancyProgrammingType = OccupancyProgrammingType.Automatic;
                }

                this.OnPropertyChanged("OccupancyProgrammingType");
            }
            else
            {
                this.UpdateOccupancyTypeBasedOnSensorParticipation();
            }
        }

        private void UpdateOccupancyTypeBasedOnSensorParticipation()
        {
            var occupancySensorsParticpatingInAreaOccupancellyCount = this.OccupancySensorParticipatingInAreaOccupancyCount;
            var vacancySensorCountValue = this.VacancySensorCount;
            // No sensors and no rollback support selects Automatic. Only vacancy sensors selects
            // Occupancy. Any other mix keeps the current type. Example: 0 occupancy and 2 vacancy
            // gives Occupancy.
            if (occupancySensorsParticpatingInAreaOccupancellyCount + vacancySensorCountValue == 0 && !GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported())
            {
                this.OccupancyGroupModelView.OccupancyProgrammingType = OccupancyProgrammingType.Automatic;

            }
            else if (occupancySensorsParticpatingInAreaOccupancellyCount == 0 && vacancySensorCountValue > 0)
            {
                this.OccupancyGroupModelView.OccupancyProgrammingType = OccupancyProgrammingType.Occupancy;
            }
        }

        private ObservableCollection<DomainObjectModelViewBase> CreateHvacDeviceGroupModelViewCollection()
        {
            var hvacDeviceGroupModelViewCollection = new ObservableCollection<DomainObjectModelViewBase>();
            // Keeps, in group order, the device groups that report an HVAC controller.
            foreach (var deviceGroupModelView in this.DeviceGroupModelViewCollection)
            {
                if (deviceGroupModelView.HasHvacController)
                {
                    hvacDeviceGroupModelViewCollection.Add(deviceGroupModelView);
                }
            }

            return hvacDeviceGroupModelViewCollection;
        }

        private void zoneModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ZoneModelView zoneModelView = sender as ZoneModelView;
            // A LoadType or ControlType change that makes a zone an HVAC zone moves it from
            // ZonesCollection to HVACZonesCollection. The two property names pass false and true
            // respectively to the integration-ID count update.
            if (e.PropertyName == "LoadType")
            {
                if (zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                {
                    if (!this.HVACZonesCollection.Contains(zoneModelView))
                    {
                        this.HVACZonesCollection.Add(zoneModelView);
                    }

                    if (this.ZonesCollection.Contains(zoneModelView))
                    {
                        this.ZonesCollection.Remove(zoneModelView);
                    }

                    this.UpdateZoneAndHVACZoneDescendantIntegrationIDCount(zoneModelView, false);
                    return;
                }
            }
            else if (e.PropertyName == "ControlType")
            {
                // Walks from this area's cached model view up through each ParentModelView that is
                // an area, so every ancestor refreshes its zone-derived values.
                for (AreaModelView areaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area); areaModelView != null; areaModelView = areaModelView.ParentModelView as AreaModelView)
                {
                    areaModelView.UpdateDescendentZoneProperties();
                }

                if (zoneModelView.ControlType == ControlType.HeatingVentilationAirConditioning)
                {
                    if (!this.HVACZonesCollection.Contains(zoneModelView))
                    {
                        this.HVACZonesCollection.Add(zoneModelView);
                    }

                    if (this.ZonesCollection.Contains(zoneModelView))
                    {
                        this.ZonesCollection.Remove(zoneModelView);
                    }

                    this.UpdateZoneAndHVACZoneDescendantIntegrationIDCount(zoneModelView, true);
                    return;
                }
            }
            else if (e.PropertyName == "IsZoneAssignedOnDMXInputLink" || e.PropertyName == "IsDeleted")
            {
                // Deletion, or a change in DMX input-link assignment, re-runs
                // InitializeSceneController.
                this.InitializeSceneController();
            }
            else if (e.PropertyName == "AssignedFixtureModelView")
            {
                for (AreaModelView areaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area); areaModelView != null; areaModelView = areaModelView.ParentModelView as AreaModelView)
                {
                    areaModelView.UpdateDescendentZoneProperties();
                }
            }
            else if (e.PropertyName == "SetpointType")
            {
                for (AreaModelView areaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area); areaModelView != null; areaModelView = areaModelView.ParentModelView as AreaModelView)
                {
                    areaModelView.UpdateDescendantHVACZoneProperties();
                }
            }
            else if (e.PropertyName == "AssociatedZoneControlUICollectionChange")
            {
                // This area and then each ancestor dispose their filtered collections.
                for (AreaModelView areaModelView = ModelViewCache.GetModelView<AreaModelView>(this.Area); areaModelView != null; areaModelView = areaModelView.ParentModelView as AreaModelView)
                {
                    areaModelView.DisposeFilteredCollections();
                }
            }
        }

        private void sensorModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A sensor model change reapplies the default occupancy settings for that sensor; a
            // door change re-raises the door properties.
            if (e.PropertyName == "ModelInfo")
            {
                SensorModelView sensorModelView = sender as SensorModelView;
                this.AreaOccupancySettings.UpdateSettingsWithDefaultValues(sensorModelView);
            }

            if (e.PropertyName == "AssociatedDoor")
            {
                this.RefreshDoorDependentProperties();
            }
        }

        private void ObservableAssignedAreas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When this Area is removed from its template's assigned areas, the link is cleared
            // through the setter, which also detaches both template handlers.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(this.Area))
            {
                this.AssociatedAreaTemplate = null;
            }
        }

        private void AreaTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DomainObjectBase areaTemplate = sender as DomainObjectBase;
            if (e.PropertyName == "IsDeleted")
            {
                // Only a deleted AreaTemplate object triggers this. For a template that is not a
                // function template, its model view is also evicted from the cache before the link
                // is cleared.
                if (areaTemplate != null && areaTemplate.IsDeleted && areaTemplate.ObjectType == ObjectType.AreaTemplate)
                {
                    if (!this.associatedAreaTemplate.IsAreaFunctionTemplate)
                    {
                        ModelViewCache.GetModelView<AreaTemplateModelView>(areaTemplate);
                        ModelViewCache.Remove(this.associatedAreaTemplate);
                    }

                    this.AssociatedAreaTemplate = null;
                }
            }
        }

        private bool CheckVenetianShades()
        {
            // Returns true as soon as one shade zone belongs to a shade group of type Venetian.
            foreach (ZoneModelView zone in this.ZoneModelViewCollection)
            {
                ShadeZoneModelView shadeZoneModelView = zone as ShadeZoneModelView;
                if (shadeZoneModelView != null && shadeZoneModelView.ShadeGroupAssignedTo != null && shadeZoneModelView.ShadeGroupAssignedTo.ShadeType == ShadeType.VenetianBlinds)
                {
                    return true;
                }
            }

            return false;
        }

        private void RemovePropertyChangeListenerForHyperionStatePresetAssignment()
        {
            // Each remove and add helper pair is null-safe, so the setters can swap between null
            // and an assignment in either direction.
            if (this.hyperionStatePresetAssignment != null)
            {
                this.hyperionStatePresetAssignment.PropertyChanged -= this.HyperionStatePresetAssignment_PropertyChanged;
            }
        }

        private void AddPropertyChangeListenerForHyperionStatePresetAssignment()
        {
            if (this.hyperionStatePresetAssignment != null)
            {
                this.hyperionStatePresetAssignment.PropertyChanged += this.HyperionStatePresetAssignment_PropertyChanged;
            }
        }

        private void RemovePropertyChangeListenerForHyperionModePresetAssignment()
        {
            if (this.hyperionModePresetAssignment != null)
            {
                this.hyperionModePresetAssignment.PropertyChanged -= this.HyperionModePresetAssignment_PropertyChanged;
            }
        }

        private void AddPropertyChangeListenerForHyperionModePresetAssignment()
        {
            if (this.hyperionModePresetAssignment != null)
            {
                this.hyperionModePresetAssignment.PropertyChanged += this.HyperionModePresetAssignment_PropertyChanged;
            }
        }

        private void HyperionStatePresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Deleting the assignment clears it through the setter, which detaches this handler,
            // and zeroes the active state count.
            if (e.PropertyName == "IsDeleted")
            {
                this.HyperionStatePresetAssignment = null;
                this.DescendantActiveHyperionStateCount = 0;
            }
        }

        private void HyperionModePresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted")
            {
                this.HyperionModePresetAssignment = null;
                this.DescendantActiveHyperionModeCount = 0;
            }
        }

        /// <summary>
        /// Load the Composite Collection for  Room Viewer
        /// </summary>
        private void LoadCompositeCollectionRoomViewer()
        {
            // The device groups go in as one container, followed by a single add-new placeholder,
            // so the placeholder always appears after the groups.
            CollectionContainer deviceGroupCompositeCollection = new CollectionContainer();
            deviceGroupCompositeCollection.Collection = this.DeviceGroupModelViewCollection;
            this.RoomViewerCompositeCollection.Add(deviceGroupCompositeCollection);
            this.RoomViewerCompositeCollection.Add(new AddNewDeviceLocationModelView());
        }

        /// <summary>
        /// Creates a device collection without HVAC components
        /// </summary>
        /// <returns>list of devices without hvac components</returns>
        private ObservableCollection<DeviceModelViewBase> GetDeviceModelViewCollectionWithoutHVACComponents()
        {
            // Walks every device of every group and keeps those whose class passes
            // IsTemperatureDeviceIntegrable.
            ObservableCollection<DeviceModelViewBase> deviceModelViewListWithoutHVACComponents = new ObservableCollection<DeviceModelViewBase>();

            foreach (DeviceGroupModelViewBase deviceGroupModelView in this.DeviceGroupModelViewCollection)
            {
                foreach (DeviceModelViewBase deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                {
                    if (deviceModelView.DeviceClassType.IsTemperatureDeviceIntegrable())
                    {
                        deviceModelViewListWithoutHVACComponents.Add(deviceModelView);
                    }
                }
            }

            return deviceModelViewListWithoutHVACComponents;
        }

        /// <summary>
        /// Gets the list of temperature sensors of the area
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<DeviceModelViewBase> GetTemperatureSensors()
        {
            // Walks every device of every group and keeps those whose class is ThermostatHvac.
            ObservableCollection<DeviceModelViewBase> tempSensorCollection = new ObservableCollection<DeviceModelViewBase>();
            foreach (DeviceGroupModelViewBase deviceGroupModelView in this.DeviceGroupModelViewCollection)
            {
                foreach (DeviceModelViewBase deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                {
                    if (deviceModelView.DeviceClassType == DeviceClass.ThermostatHvac)
                    {
                        tempSensorCollection.Add(deviceModelView);
                    }
                }
            }

            return tempSensorCollection;
        }

        private void RecreateTemplateProgrammingControllingWarehouseAreaScene(DeviceModelViewBase deviceModelView)
        {
            // A warehouse area skips the rebuild. Otherwise, each area-scene template button group
            // whose buttons drive a warehouse-area scene has its template assignments and
            // programming cleared and a new assignment added for this area. Presets are then
            // created once for the device if any group changed.
            AreaModelView areaModelView = (AreaModelView)deviceModelView.GetAncestorObject(ObjectType.Area);
            if (areaModelView.Area.IsWarehouseArea)
            {
                return;
            }

            bool presetCreated = false;

            // Recreate all template button programming to scenes for current area.
            foreach (ButtonGroupModelView buttonGroupModelView in deviceModelView.ChildButtonGroupModelViewCollection)
            {
                AreaSceneButtonGroupTemplateModelView areaSceneButtonGroupTemplateModelView = buttonGroupModelView.ButtonGroupTemplateModelView as AreaSceneButtonGroupTemplateModelView;
                if (areaSceneButtonGroupTemplateModelView != null)
                {
                    if (buttonGroupModelView.KeypadButtonModelViewCollection.Any(this.IsButtonControllingWarehouseAreaScene))
                    {
                        areaSceneButtonGroupTemplateModelView.AreaSceneButtonGroupTemplate.ClearTemplateAssignmentsAndButtonProgrammingModels();
                        areaSceneButtonGroupTemplateModelView.AreaSceneButtonGroupTemplate.AddNewTemplateAssignment(this.Area);
                        presetCreated = true;
                    }
                }
            }

            if (presetCreated)
            {
                deviceModelView.CreatePresetsForButtonGroupTemplate();
            }
        }

        private bool IsButtonControllingWarehouseAreaScene(KeypadButtonModelView keypadButton)
        {
            // A button with no programming never counts. Otherwise any assignment in any non-null
            // preset of its containers is tested.
            if (keypadButton.ProgrammingModelView == null)
            {
                return false;
            }

            return keypadButton.ProgrammingModelView.PresetContainerModelViewCollection.Where(presetContainer => presetContainer.Preset != null).SelectMany(presetContainer => presetContainer.Preset.PresetAssignmentModelViewCollection).Any(this.IsAreaSceneAssignmentOnWarehouseArea);
        }

        private bool IsAreaSceneAssignmentOnWarehouseArea(PresetAssignmentModelView presetAssignment)
        {
            // Only an area assignment with the LightingGoToLevel command in the area-scene command
            // group qualifies, and its target must be a warehouse area.
            if (presetAssignment.AssignableObjectType != AssignObjectType.Area || presetAssignment.AssignmentCommandType != AssignmentCommandType.LightingGoToLevel
                || presetAssignment.AssignmentCommandGroup != AssignmentCommandGroup.AreaScene)
            {
                return false;
            }

            AreaModelView areaModelView = presetAssignment.AssignableObjectModelView as AreaModelView;
            return areaModelView != null && areaModelView.Area.IsWarehouseArea;
        }

        private void UpdateThermostatModePropertiesOnDeviceAdd(DeviceModelViewBase deviceModelView)
        {
            // The event handler is added only when the thermostat-mode list already exists. If it
            // has not been built yet, its first build picks the device up, so adding it here would
            // list it twice.
            this.UpdateSensorAndCSDSensorCollection();
            SensorBaseModelView sensorModelView = ((ControlStationDeviceModelView)deviceModelView).SensorModelView;
            if (sensorModelView.SensorTypes == SensorTypes.Thermostat && this.sensorModeManagerCollection != null)
            {
                this.SensorModeManagerCollection.Add(sensorModelView.SensorEventHandlerModelView);
                if (!sensorModelView.SensorEventHandlerModelView.HasIntegrationId)
                {
                    sensorModelView.SensorEventHandlerModelView.HasIntegrationId = true;
                }

                this.UpdateDescendantThermostatModeCount(1);
                this.UpdateIntegrationIDThermostatModeCount(1, sensorModelView.SensorEventHandlerModelView.Id);
            }
        }

        private void UpdateThermostatModePropertiesOnDeviceRemove(DeviceModelViewBase oldDevice)
        {
            this.UpdateSensorAndCSDSensorCollection();
            SensorBaseModelView sensorModelView = ((ControlStationDeviceModelView)oldDevice).SensorModelView;
            // Removal reads SensorModeManagerCollection, building it if needed, then drops the
            // handler and decrements both counts.
            if (sensorModelView.SensorTypes == SensorTypes.Thermostat)
            {
                this.SensorModeManagerCollection.Remove(sensorModelView.SensorEventHandlerModelView);
                this.UpdateDescendantThermostatModeCount(-1);
                this.UpdateIntegrationIDThermostatModeCount(-1, sensorModelView.SensorEventHandlerModelView.Id);
            }

            if (AreaModelView.CheckIfOccupancySensor(oldDevice))
            {
                this.UpdateOccupancySensorRelatedProperties();
            }
        }

        private void SetupAreaForLinkAssignment(DeviceModelViewBase device)
        {
            // A responsible device with no link node, or whose link type supports power
            // assignment, raises the link-assigned object count. Any other responsible device
            // raises the power-panel count.
            this.AddPropertyChangeAndUpdateAssignableObjectCount(device);
            if (AreaModelView.IsDeviceResponsibleForLinkAssignment(device))
            {
                if (device.LinkNodeResponsibleForLinkAssignment == null || device.LinkNodeResponsibleForLinkAssignment.LinkType.SupportsPowerAssignment())
                {
                    UpdateLinkAssignedQSObjectCount(1);
                }
                else
                {
                    this.UpdateLinkAssignedPowerPanelObjectCount(1);
                }
            }
        }

        private void AddPlugInPowerSupplyDevice(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            // Only plug-in power supplies that do not feed a shade count as unassigned. The remove
            // helper uses the same test, so adds and removes balance.
            if (enclosureDeviceModelView.IsPluginPowerSupply && !enclosureDeviceModelView.IsPowerSupplyDeviceProvidingPowerToShade)
            {
                this.UpdateUnassignedPluginPowerSupplyCount(1);
            }
        }

        private void RemovePlugInPowerSupplyDevice(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            if (enclosureDeviceModelView.IsPluginPowerSupply && !enclosureDeviceModelView.IsPowerSupplyDeviceProvidingPowerToShade)
            {
                this.UpdateUnassignedPluginPowerSupplyCount(-1);
            }
        }

        private void DeviceModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handles only Add and Remove, and only the first item of each. On Add, the device is
            // mirrored into this area's lists before the link, engraving, occupancy, thermostat,
            // HVAC and count updates, so those updates see it present. Presets for button-group
            // templates are skipped while a paste is running.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    DeviceModelViewBase newDevice = e.NewItems[0] as DeviceModelViewBase;
                    this.SubscribeForPalladiomThermostatSensorCollectionChange(newDevice);
                    AddDeviceToDeviceModelViewCollection(newDevice);
                    if (!ProjectModelView.PasteCommandInProgress)
                    {
                        newDevice.CreatePresetsForButtonGroupTemplate();
                    }

                    this.SetupAreaForLinkAssignment(newDevice);

                    ControlStationModelView deviceParentModelView = newDevice.ParentModelView as ControlStationModelView;
                    if (deviceParentModelView != null)
                    {
                        deviceParentModelView.UpdateIsControlStationShownInEngravingView();
                    }

                    this.AddPropertyChangeAndUpdateEngravableDeviceCount(newDevice);

                    if (AreaModelView.CheckIfOccupancySensor(newDevice))
                    {
                        this.ChangeSelectedOccupancyType();
                        this.UpdateOccupancySensorRelatedProperties();
                    }

                    if (newDevice.IsThermostat)
                    {
                        this.AddHVACDeviceGroupToCollection(newDevice.ParentModelView as DeviceGroupModelViewBase, null);
                    }

                    ControlStationDeviceModelView controlStationDevice = newDevice as ControlStationDeviceModelView;
                    if (controlStationDevice != null && controlStationDevice.SensorModelView != null)
                    {
                        this.UpdateThermostatModePropertiesOnDeviceAdd(newDevice);
                    }

                    if (newDevice.DeviceClassType == DeviceClass.ThermostatHvac)
                    {
                        this.UpdateDescendantHvacComponentCount(1);
                    }

                    // Passes the whole NewItems list to the keypad and temperature-sensor
                    // assigned-count update.
                    this.UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(e.NewItems.Cast<DeviceModelViewBase>(),
                        true);

                    if (this.AssignedProcessorModelView != null)
                    {
                        this.AssignedProcessorModelView.OnPropertyChanged("AssignedNonRepeaterDevicesCount");
                    }

                    if (EthernetModelView.IsAssignableOnEthernet(newDevice))
                    {
                        RaisePropertyChangedRecursivelyTillRootArea("DescendantEthernetDevices");
                    }

                    if (newDevice.IsShade && newDevice.IsActivated)
                    {
                        UpdateTheNumberOfActivatedShades(1);
                    }

                    // Only assignable, lockable devices count here, the same condition the
                    // DescendantControlDeviceCount getter uses.
                    if (newDevice.ControlType.IsControlTypeCanBeAssignable() && newDevice.IsDeviceLockable)
                    {
                        UpdateDeviceTotalAndActiveCountProperties(newDevice, true);
                    }

                    // On add, integration-ID counts cover only devices that have an ID and whose
                    // class passes IsTemperatureDeviceIntegrable.
                    if (newDevice.HasIntegrationId && newDevice.DeviceClassType.IsTemperatureDeviceIntegrable())
                    {
                        UpdateIntegrationIDDeviceCount(1, newDevice.Id);
                        UpdateDescendantWithoutHvacComponentCount(1);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    DeviceModelViewBase oldDevice = e.OldItems[0] as DeviceModelViewBase;
                    // Remove undoes the mirroring first, then link assignment and engraving, then
                    // the occupancy, thermostat, HVAC and count updates.
                    RemoveDeviceFromDeviceModelViewCollection(oldDevice);
                    this.RefreshAreaForLinkAssignment(oldDevice);

                    this.RemovePropertyChangeAndUpdateEngravableDeviceCount(oldDevice);

                    if (AreaModelView.CheckIfOccupancySensor(oldDevice))
                    {
                        this.UpdateOccupancyTypeBasedOnSensorParticipation();
                    }

                    if (oldDevice.IsThermostat)
                    {
                        this.RemoveHVACDeviceGroupToCollection(oldDevice.ParentModelView as DeviceGroupModelViewBase);
                    }

                    ControlStationDeviceModelView oldControlStationDevice = oldDevice as ControlStationDeviceModelView;
                    if (oldControlStationDevice != null && oldControlStationDevice.SensorModelView != null)
                    {
                        this.UpdateThermostatModePropertiesOnDeviceRemove(oldDevice);
                    }
                    else
                    {
                        EnclosureDeviceModelView enclosureDeviceModelView = oldDevice as EnclosureDeviceModelView;
                        if (enclosureDeviceModelView != null && enclosureDeviceModelView.SensorModelView != null)
                        {
                            this.UpdateSensorAndCSDSensorCollection();
                        }
                    }

                    if (oldDevice.DeviceClassType == DeviceClass.ThermostatHvac)
                    {
                        this.UpdateDescendantHvacComponentCount(-1);
                    }

                    this.UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(e.OldItems.Cast<DeviceModelViewBase>(), false);

                    if (this.AssignedProcessorModelView != null)
                    {
                        this.AssignedProcessorModelView.OnPropertyChanged("AssignedNonRepeaterDevicesCount");
                    }

                    // On remove, a ThermostatHvac device with an ID lowers the HVAC-component ID
                    // count. A GreenMode device changes nothing. Any other device lowers both the
                    // device ID count and the without-HVAC count.
                    if (oldDevice.HasIntegrationId)
                    {
                        if (oldDevice.DeviceClassType == DeviceClass.ThermostatHvac)
                        {
                            this.UpdateIntegrationIDHVACComponentCount(-1, oldDevice.Id);
                        }
                        else if (oldDevice.DeviceClassType != DeviceClass.GreenMode)
                        {
                            this.UpdateIntegrationIDDeviceCount(-1, oldDevice.Id);
                            this.UpdateDescendantWithoutHvacComponentCount(-1);
                        }
                    }

                    if (oldDevice.IsShade && oldDevice.IsActivated)
                    {
                        this.UpdateTheNumberOfActivatedShades(-1);
                    }

                    if (EthernetModelView.IsAssignableOnEthernet(oldDevice))
                    {
                        RaisePropertyChangedRecursivelyTillRootArea("DescendantEthernetDevices");
                    }

                    // Assignable third-party control devices use their own total and active
                    // update. Other assignable control types use the shared device update.
                    if (oldDevice.EnclosureDeviceInfo != null && oldDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ControlThirdPartyDevice && ((ThirdPartyDeviceModelView)oldDevice).IsAssignableThirdPartyDevice)
                    {
                        this.UpdateThirdPartyDeviceTotalAndActiveCountProperties(oldDevice, false);
                    }
                    else if (oldDevice.ControlType.IsControlTypeCanBeAssignable() && oldDevice.IsDeviceLockable)
                    {
                        this.UpdateDeviceTotalAndActiveCountProperties(oldDevice, false);
                    }

                    break;
            }

            // These run after every event, including actions the switch does not handle.
            this.OnPropertyChanged("DoesAreaContainsDevicesForWhichIntegrationCannotRemove");
            this.RecalculateDoesAreaContainsDevicesForWhichIntegrationCannotRemove();
            this.ResetProgrammableDevicesExceptUnprogrammedDimmers();
            this.UpdateIfAllDevicesAreCompletelyEngraved();
        }

        private void ThermostatSensorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the removal of an occupancy or vacancy sensor from a device's sensor collection
            // takes it off the quick-test list.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                SensorModelView sensorModelView = e.OldItems[0] as SensorModelView;
                if (sensorModelView != null && sensorModelView.IsOccVacSensor)
                {
                    this.UpdateQuickTestDevices(sensorModelView, false);
                }
            }
        }

        private void AddHVACDeviceGroupToCollection(DeviceGroupModelViewBase deviceGroupModelViewBase, int? index)
        {
            if (!this.HvacDeviceGroupModelViewCollection.Contains(deviceGroupModelViewBase))
            {
                // A null, zero, negative or out-of-range index appends. Only indexes 1 through
                // Count - 1 insert. Example: index 0 appends rather than inserting at the front.
                if (index == null || index >= this.HvacDeviceGroupModelViewCollection.Count || index <= 0)
                {
                    this.HvacDeviceGroupModelViewCollection.Add(deviceGroupModelViewBase);
                }
                else
                {
                    this.HvacDeviceGroupModelViewCollection.Insert((int)index, deviceGroupModelViewBase);
                }
            }
        }

        private void RemoveHVACDeviceGroupToCollection(DeviceGroupModelViewBase deviceGroupModelViewBase)
        {
            if (this.HvacDeviceGroupModelViewCollection.Contains(deviceGroupModelViewBase))
            {
                this.HvacDeviceGroupModelViewCollection.Remove(deviceGroupModelViewBase);
            }
        }

        private void AddDeviceToDeviceModelViewCollection(DeviceModelViewBase device)
        {
            // Every list here is guarded by Contains, so calling this again for the same device
            // changes nothing.
            if (!this.DeviceModelViewCollection.Contains(device))
            {
                this.DeviceModelViewCollection.Add(device);
                this.OnPropertyChanged("DeviceModelViewCollection");
                if (device is ThirdPartyDeviceModelView thirdPartyDeviceModelView)
                {
                    // For a third-party device, the command set, each child command and the device
                    // itself are watched, so command edits and command-set swaps refresh
                    // IntegrationCommandSystemCollection.
                    IntegrationCommandSet integrationCommandSet = thirdPartyDeviceModelView.ThirdPartyDevice.RefCommandSet;
                    if (integrationCommandSet != null)
                    {
                        integrationCommandSet.PropertyChanged += this.integrationCommandSet_PropertyChanged;
                        integrationCommandSet.GetChildIntegrationCommands().ForEach(integrationCommand => integrationCommand.PropertyChanged += this.integrationCommand_PropertyChanged);
                    }

                    device.PropertyChanged += this.device_PropertyChanged;
                    this.OnPropertyChanged("IntegrationCommandSystemCollection");
                }

                this.RaisePropertyChangedEvent("EngravableDeviceModelViewCollection");
                // A quick-test device is listed itself. A device that only carries an occupancy
                // sensor is listed through that sensor, matching how the lazy build seeds the
                // list.
                if (AreaModelView.CheckIfQuickTestDevice(device) && !this.QuickTestDeviceSensorCollection.Contains(device))
                {
                    this.UpdateQuickTestDevices(device, true);
                }
                else if (CheckIfQuickTestDeviceWithOccupancySensor(device))
                {
                    var sensor = GetOccupancySensor(device);
                    if (sensor != null)
                    {
                        this.UpdateQuickTestDevices(sensor, true);
                    }
                }
            }

            if (device.DeviceClassType.IsTemperatureDeviceIntegrable() && !this.DeviceModelViewCollectionWithoutHVACComponents.Contains(device))
            {
                this.DeviceModelViewCollectionWithoutHVACComponents.Add(device);
                this.OnPropertyChanged("DeviceModelViewCollectionWithoutHVACComponents");
                RaisePropertyChangedRecursivelyTillRootArea("DescendantDeviceWithoutHvacComponentCount");
            }

            if (device.DeviceClassType == DeviceClass.ThermostatHvac && !this.TempSensorsModelViewCollection.Contains(device))
            {
                this.TempSensorsModelViewCollection.Add(device);
                this.OnPropertyChanged("TempSensorsModelViewCollection");
            }

            // Every device that is not a ballast is offered for communication-link assignment.
            if (!device.IsBallast && !this.AssignmentOnCommunicationLinkSupportedDevices.Contains(device))
            {
                this.AssignmentOnCommunicationLinkSupportedDevices.Add(device);
                this.OnPropertyChanged("AssignmentOnCommunicationLinkSupportedDevices");
            }

            var controlStationModelView = device as ControlStationDeviceModelView;
            if (controlStationModelView != null && controlStationModelView.IsDaylightingSensor)
            {
                if (!this.DescendantDaylightingSensors.Contains(controlStationModelView.SensorModelView))
                {
                    this.DescendantDaylightingSensors.Add(controlStationModelView.SensorModelView);
                    this.OnPropertyChanged("DescendantDaylightingSensors");
                }
            }

            // Raised after any device addition, because the daylighting sensor list may have
            // changed.
            this.RaisePropertyChangedRecursivelyTillRootArea("IsDaylightingArea");
        }

        private void UpdateQuickTestDevices(DomainObjectModelViewBase device, bool add)
        {
            // Both branches check Contains first, so adding twice or removing an absent item is
            // silent.
            if (add && !this.QuickTestDeviceSensorCollection.Contains(device))
            {
                this.QuickTestDeviceSensorCollection.Add(device);
                this.OnPropertyChanged("QuickTestDeviceSensorCollection");
            }
            else if (!add && this.QuickTestDeviceSensorCollection.Contains(device))
            {
                this.QuickTestDeviceSensorCollection.Remove(device);
                this.OnPropertyChanged("QuickTestDeviceSensorCollection");
            }
        }

        private void integrationCommandSet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var set = sender as IntegrationCommandSet;
            // A deleted command set is unsubscribed. A change to its programmable commands
            // re-subscribes, so newly added commands are watched too.
            if (e.PropertyName == "IsDeleted")
            {
                this.SubscribeIntegrationCommandSet(set, false);
                this.OnPropertyChanged("IntegrationCommandSystemCollection");
            }
            else if (e.PropertyName == "ProgrammableIntegrationCommands")
            {
                this.SubscribeIntegrationCommandSet(set, true);
                this.OnPropertyChanged("IntegrationCommandSystemCollection");
            }
        }

        private void integrationCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A formatted-string change can move a command to another command-system type, so the
            // list is re-raised along with the door properties.
            if (e.PropertyName == "UserFormattedString")
            {
                this.OnPropertyChanged("IntegrationCommandSystemCollection");
                this.RefreshDoorDependentProperties();
            }

            if (e.PropertyName == "CommandDirection")
            {
                this.RefreshDoorDependentProperties();
            }
        }

        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The device's new command set is subscribed and the command-system list is re-raised.
            if (e.PropertyName == "RefCommandSet")
            {
                ThirdPartyDeviceModelView device = sender as ThirdPartyDeviceModelView;
                if (device != null)
                {
                    IntegrationCommandSet set = device.ThirdPartyDevice.RefCommandSet;
                    this.SubscribeIntegrationCommandSet(set, true);
                }

                this.OnPropertyChanged("IntegrationCommandSystemCollection");
            }
        }

        private void RemoveDeviceFromDeviceModelViewCollection(DeviceModelViewBase device)
        {
            // Mirror of AddDeviceToDeviceModelViewCollection. Each list removal is guarded by
            // Contains, and the third-party subscriptions are released.
            if (this.DeviceModelViewCollection.Contains(device))
            {
                this.DeviceModelViewCollection.Remove(device);
                this.OnPropertyChanged("DeviceModelViewCollection");
                this.SubscribeIntegrationCommand(device, false);
                this.RaisePropertyChangedEvent("EngravableDeviceModelViewCollection");
                if (AreaModelView.CheckIfQuickTestDevice(device))
                {
                    this.UpdateQuickTestDevices(device, false);
                }
                else if (CheckIfQuickTestDeviceWithOccupancySensor(device))
                {
                    var sensor = GetOccupancySensor(device);
                    if (sensor != null)
                    {
                        this.UpdateQuickTestDevices(sensor, false);
                    }
                }
            }

            if (device.DeviceClassType.IsTemperatureDeviceIntegrable() && this.DeviceModelViewCollectionWithoutHVACComponents.Contains(device))
            {
                this.DeviceModelViewCollectionWithoutHVACComponents.Remove(device);
                this.OnPropertyChanged("DeviceModelViewCollectionWithoutHVACComponents");
            }

            if (device.DeviceClassType == DeviceClass.ThermostatHvac && this.TempSensorsModelViewCollection.Contains(device))
            {
                this.TempSensorsModelViewCollection.Remove(device);
                this.OnPropertyChanged("TempSensorsModelViewCollection");
            }

            if (!device.IsBallast && this.AssignmentOnCommunicationLinkSupportedDevices.Contains(device))
            {
                this.AssignmentOnCommunicationLinkSupportedDevices.Remove(device);
                this.OnPropertyChanged("AssignmentOnCommunicationLinkSupportedDevices");
            }

            var controlStationModelView = device as ControlStationDeviceModelView;
            if (controlStationModelView != null && controlStationModelView.IsDaylightingSensor)
            {
                if (this.DescendantDaylightingSensors.Contains(controlStationModelView.SensorModelView))
                {
                    this.DescendantDaylightingSensors.Remove(controlStationModelView.SensorModelView);
                    this.OnPropertyChanged("DescendantDaylightingSensors");
                }
            }

            this.RaisePropertyChangedRecursivelyTillRootArea("IsDaylightingArea");
        }

        private void ZoneModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // addZone stays true unless the Remove branch runs. It chooses which item list
            // supplies the zone for the load-type count at the end.
            bool addZone = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var zoneAdded = e.NewItems[0] as ZoneModelView;
                    this.UpdateZoneAndShadeCollection(zoneAdded);
                    zoneAdded.PropertyChanged += this.zoneModelView_PropertyChanged;
                    ProjectModelView.RecalculateHasUserAssignableObjects();
                    this.ZoneLayerModelViewCollection.AddZone(zoneAdded);
                    this.UpdateZoneAndHVACZoneDescendantIntegrationIDCount(zoneAdded, true);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var zoneRemoved = e.OldItems[0] as ZoneModelView;
                    // After a removal, the assigned-zone count is recomputed from scratch as the
                    // zones with at least one zone-control UI.
                    this.AssignedZoneObjectCount = this.ZoneModelViewCollection.Where(zoneModelView => zoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0).ToList().Count;
                    ProjectModelView.RecalculateHasUserAssignableObjects();
                    this.ZoneLayerModelViewCollection.RemoveZone(zoneRemoved);
                    zoneRemoved.PropertyChanged -= this.zoneModelView_PropertyChanged;

                    // The removed zone is taken out of the first of the general, HVAC or shade
                    // lists that holds it. An HVAC zone also has its BACnet flag cleared.
                    if (this.ZonesCollection.Contains(zoneRemoved))
                    {
                        this.ZonesCollection.Remove(zoneRemoved);
                    }
                    else if (this.HVACZonesCollection.Contains(zoneRemoved))
                    {
                        if (zoneRemoved.HasBACNetId)
                        {
                            zoneRemoved.HasBACNetId = false;
                        }

                        this.HVACZonesCollection.Remove(zoneRemoved);
                    }
                    else if (this.ShadesCollection.Contains(zoneRemoved))
                    {
                        this.ShadesCollection.Remove(zoneRemoved);
                    }

                    this.UpdateZoneAndHVACZoneDescendantIntegrationIDCount(zoneRemoved, false);
                    addZone = false;
                    break;
            }

            ZoneModelView firstOrDefaultZoneModelView = addZone ? e.NewItems[0] as ZoneModelView : e.OldItems[0] as ZoneModelView;
            // Zones of Undefined control type are skipped for the load-type count on both add and
            // remove.
            if (firstOrDefaultZoneModelView.ControlType != ControlType.Undefined)
            {
                this.UpdateLoadTypeCount(firstOrDefaultZoneModelView, firstOrDefaultZoneModelView.ControlType, addZone);
            }
        }

        private void AssociatedFixtureAssignmentModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Added assignments join the non-shade list and get rows. Their handler is
                    // detached before it is attached, so a repeated add still leaves one
                    // subscription.
                    foreach (FixtureAssignmentModelView fixtureAssignmentMV in e.NewItems.OfType<FixtureAssignmentModelView>())
                    {
                        if (!this.NonShadeFixtureAssignmentModelViews.Contains(fixtureAssignmentMV))
                        {
                            this.NonShadeFixtureAssignmentModelViews.Add(fixtureAssignmentMV);
                        }

                        this.UpdateNonShadeFixtureAssignmenUIs(fixtureAssignmentMV, true);
                        fixtureAssignmentMV.PropertyChanged -= this.FixtureAssignmentMV_PropertyChanged;
                        fixtureAssignmentMV.PropertyChanged += this.FixtureAssignmentMV_PropertyChanged;
                    }

                    this.OnPropertyChanged("HasSwitchLegGroupWithMultipleZone");
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Removed assignments leave the list, lose their rows and are unsubscribed.
                    foreach (FixtureAssignmentModelView fixtureAssignmentMV in e.OldItems.OfType<FixtureAssignmentModelView>())
                    {
                        if (this.NonShadeFixtureAssignmentModelViews.Contains(fixtureAssignmentMV))
                        {
                            this.NonShadeFixtureAssignmentModelViews.Remove(fixtureAssignmentMV);
                        }

                        this.UpdateNonShadeFixtureAssignmenUIs(fixtureAssignmentMV, false);
                        fixtureAssignmentMV.PropertyChanged -= this.FixtureAssignmentMV_PropertyChanged;
                    }

                    break;
            }
        }

        private ObservableCollection<SensorEventHandlerModelView> GetSensorModeManagerCollection()
        {
            ObservableCollection<SensorEventHandlerModelView> sensorModeManagerCollection = new ObservableCollection<SensorEventHandlerModelView>();

            // Two passes: first collect the control-station devices of class
            // ControlStationWithSensor, then keep each one's sensor event handler when it has one.
            ObservableCollection<ControlStationDeviceModelView> deviceList = new ObservableCollection<ControlStationDeviceModelView>();

            foreach (DeviceGroupModelViewBase deviceGroupModelView in this.DeviceGroupModelViewCollection)
            {
                foreach (DeviceModelViewBase deviceModelViewBase in deviceGroupModelView.DeviceModelViewCollection)
                {
                    ControlStationDeviceModelView csdModelView = deviceModelViewBase as ControlStationDeviceModelView;
                    if (deviceModelViewBase.DeviceClassType == DeviceClass.ControlStationWithSensor && csdModelView != null)
                    {
                        deviceList.Add(csdModelView);
                    }
                }
            }

            foreach (ControlStationDeviceModelView device in deviceList)
            {
                if (device.SensorModelView.SensorEventHandlerModelView != null)
                {
                    sensorModeManagerCollection.Add(device.SensorModelView.SensorEventHandlerModelView);
                }
            }

            return sensorModeManagerCollection;
        }

        /// <summary>
        /// Event handler for changes in the ObservableAssignedSwitchLegGroupSwitchLegAssociations collection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObservableAssignedSwitchLegGroupSwitchLegAssociations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SwitchLegGroupSwitchLegAssociation switchLegGroupSwitchLegAssociation = null;
            SwitchLegModelView switchLegMV = null;
            // On Add, the non-shade switch leg named by the association has its rows rebuilt. On
            // Remove, each row keyed by the group's Id whose assignment no longer lists that group
            // is dropped if the assignment has other rows. Otherwise it is rekeyed to the
            // assignment's own Id, so every assignment keeps at least one row. Example: assignment
            // A with rows for groups 7 and 9 loses row 7; with only row 7, that row becomes (A,
            // A.Id).
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    switchLegGroupSwitchLegAssociation = e.NewItems[0] as SwitchLegGroupSwitchLegAssociation;
                    SwitchLegGroup switchLegGroup = switchLegGroupSwitchLegAssociation.BelridorParent as SwitchLegGroup;
                    switchLegMV = this.NonShadeZoneSwitchLegModelViews.FirstOrDefault(item => item.SwitchLeg == switchLegGroupSwitchLegAssociation.AssociatedSwitchLeg);

                    if (switchLegMV != null)
                    {
                        this.AddRemoveFixtureAssignmentUIs(switchLegMV);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    switchLegGroupSwitchLegAssociation = e.OldItems[0] as SwitchLegGroupSwitchLegAssociation;
                    switchLegGroup = switchLegGroupSwitchLegAssociation.BelridorParent as SwitchLegGroup;

                    foreach (FixtureAssignmentUI FixtureAssignmentUI in this.NonShadeFixtureAssignmentUIs
                        .Where(FAUI => FAUI.Id == switchLegGroup.Id).ToList())
                    {
                        if (!FixtureAssignmentUI.FixtureAssignmentModelView.FixtureAssignment.AssociatedSwitchLegGroups.Contains(switchLegGroup))
                        {
                            if (this.NonShadeFixtureAssignmentUIs.Count(faUI => faUI.FixtureAssignmentModelView.Equals(FixtureAssignmentUI.FixtureAssignmentModelView)) > 1)
                            {
                                this.NonShadeFixtureAssignmentUIs.Remove(FixtureAssignmentUI);
                            }
                            else
                            {
                                FixtureAssignmentUI.Id = FixtureAssignmentUI.FixtureAssignmentModelView.Id;
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Updates the NonShadeFixtureAssignmentUIs for NonShadeFixtureAssignmentMV
        /// </summary>
        /// <param name="fixtureAssignmentMV"></param>
        /// <param name="add"></param>
        private void UpdateNonShadeFixtureAssignmenUIs(FixtureAssignmentModelView fixtureAssignmentMV, bool add)
        {
            // Adding gives one row per matching switch-leg group, or one row keyed by the
            // assignment's own Id. Adding goes through AddNonShadeFixtureAssignmentUI, so existing
            // rows are never duplicated. Removing drops every row of the assignment keyed by one
            // of its switch leg's groups or by its own Id. The list is re-raised either way.
            if (add)
            {
                var switchLegGroupIds = fixtureAssignmentMV.SwitchLegModelView.AssociatedSwitchLegGroupModelViews
                                        .Where(swlgMV => swlgMV.AssociatedFixtureGroup != null &&
                                        swlgMV.AssociatedFixtureGroup.AssociatedFixtureModelViewCollection.Contains(fixtureAssignmentMV.AssignedFixtureModelView))
                                        .Select(SWLG => SWLG.Id);

                if (switchLegGroupIds.Any())
                {
                    foreach (uint id in switchLegGroupIds)
                    {
                        this.AddNonShadeFixtureAssignmentUI(fixtureAssignmentMV, id);
                    }
                }
                else
                {
                    this.AddNonShadeFixtureAssignmentUI(fixtureAssignmentMV, fixtureAssignmentMV.Id);
                }
            }
            else
            {
                foreach (FixtureAssignmentUI FAUI in this.NonShadeFixtureAssignmentUIs
                        .Where(FAUI => FAUI.FixtureAssignmentModelView == fixtureAssignmentMV
                                            && (fixtureAssignmentMV.SwitchLegModelView.AssociatedSwitchLegGroupModelViews.Any(SwitchLegGroupMV => SwitchLegGroupMV.Id == FAUI.Id) || FAUI.Id == fixtureAssignmentMV.Id)).ToList())
                {
                    this.NonShadeFixtureAssignmentUIs.Remove(FAUI);
                }
            }

            this.RaisePropertyChangedEvent("NonShadeFixtureAssignmentUIs");
        }

        private void AddNonShadeFixtureAssignmentUI(FixtureAssignmentModelView fixtureAssignmentMV, uint id)
        {
            // A row is identified by the assignment together with the Id, so the same assignment
            // can appear under several group Ids.
            if (!this.NonShadeFixtureAssignmentUIs.Any(FAUI => FAUI.FixtureAssignmentModelView == fixtureAssignmentMV
                                        && FAUI.Id == id))
            {
                this.NonShadeFixtureAssignmentUIs.Add(new FixtureAssignmentUI(fixtureAssignmentMV, id));
            }
        }

        /// <summary>
        /// Resets the DescendantSensorAssignedSwitchLegCount for the given daylightableModelView
        /// </summary>
        /// <param name="daylightableModelView"></param>
        public override void ResetDescendantSensorAssignedSwitchLegCountProperty(IDaylightableModelView daylightableModelView)
        {
            // Recomputed from scratch as the switch legs, smart-lamp emitters and emitters that
            // sit in a gain group. Example: two switch legs, one lamp and no emitters in groups
            // give 3. The given load's zone, when there is one, then updates its own count.
            this.DescendantSensorAssignedSwitchLegCount = this.SwitchLegModelViewCollection.Count(p => p.GainGroupAssignedTo != null);

            this.DescendantSensorAssignedSwitchLegCount += this.SmartLampModelViewCollection.Select(lamp => lamp.EmitterModelView).Count(emitter => emitter.GainGroupAssignedTo != null);

            this.DescendantSensorAssignedSwitchLegCount += this.EmitterModelViewCollection.Count(emitter => emitter.GainGroupAssignedTo != null);

            IZonableModelView zonableModelView = daylightableModelView as IZonableModelView;
            if (zonableModelView != null)
            {
                if (zonableModelView.AssociatedZone != null)
                {
                    zonableModelView.AssociatedZone.UpdateDescendantSensorAssignedDaylightableCountProperty();
                }
            }
        }

        /// <summary>
        /// Resets the DescendantInFixtureDaylightingZonableCount Property
        /// </summary>
        public override void ResetDescendantInFixtureDaylightingZonableCountProperty()
        {
            // Recomputed from scratch over the daylightable loads that support in-fixture
            // daylighting.
            this.DescendantInFixtureDaylightingZonableCount = this.GetDaylightableLoads().Count(dl => dl.SupportsInFixtureDaylighting());
        }

        /// <summary>
        /// Resets the DescendantInFixtureDaylightingProgrammedZonableCount Property
        /// </summary>
        public override void ResetDescendantInFixtureDaylightingProgrammedZonableCountProperty()
        {
            // Recomputed from scratch over the daylightable loads already set to the InFixture
            // design type.
            this.DescendantInFixtureDaylightingProgrammedZonableCount = this.GetDaylightableLoads().Count(dl => dl.DaylightingDesignType == DaylightingDesignType.InternalSensor);
        }

        /// <summary>
        /// Resets the DescendantDaliGroupAssignedZonableCount for the given zonableModelView
        /// </summary>
        /// <param name="zonableModelView"></param>
        public override void ResetDescendantDaliGroupAssignedZonableCountProperty(IZonableModelView zonableModelView)
        {
            // Recomputed from scratch from the switch legs and emitters assigned to any DALI
            // group; smart lamps are not part of this total.
            this.DescendantDaliGroupAssignedZonableCount = 0;

            this.DescendantDaliGroupAssignedZonableCount += this.SwitchLegModelViewCollection.Count(switchLeg => switchLeg.IsLoadAssignedToAnyDAliGroup);
            this.DescendantDaliGroupAssignedZonableCount += this.EmitterModelViewCollection.Count(emitter => emitter.IsLoadAssignedToAnyDAliGroup);

            if (zonableModelView != null)
            {
                if (zonableModelView.AssociatedZone != null)
                {
                    zonableModelView.AssociatedZone.UpdateDescendantDaliGroupAssignedZonableCountProperty();
                }
            }
        }

        /// <summary>
        /// To update the properties of LeafArea zone model view,when the NonShagdeZoneSwitchLegModelViews,is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NonShadeZoneSwitchLegModelViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the non-shade switch-leg list can change whether auto-detect or LED
            // loads exist, so that flag is re-raised.
            this.OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
        }

        private void ShadeGroupModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Template areas strip integration IDs from added shade groups instead of counting
            // them. Other areas count the IDs on add, and removals decrement for every group still
            // holding an ID. Totals and touch shade-group counts refresh after any action.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ShadeGroupModelView shadeGroupModelView in e.NewItems)
                    {
                        shadeGroupModelView.PropertyChanged += this.shadeGroupModelView_PropertyChanged;
                        if (shadeGroupModelView.HasIntegrationId)
                        {
                            if (IsTemplateArea)
                            {
                                shadeGroupModelView.HasIntegrationId = false;
                            }
                            else
                            {
                                this.UpdateIntegrationIDShadeGroupCount(1, shadeGroupModelView.Id);
                            }
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (ShadeGroupModelView shadeGroupModelView in e.OldItems)
                    {
                        shadeGroupModelView.PropertyChanged -= this.shadeGroupModelView_PropertyChanged;
                        if (shadeGroupModelView.HasIntegrationId)
                        {
                            this.UpdateIntegrationIDShadeGroupCount(-1, shadeGroupModelView.Id);
                        }
                    }

                    break;
            }

            this.UpdateShadeTotalAndActiveCountProperties();
            this.UpdateTouchShadeGroupCountProperty();
        }

        private void ControlStationSensorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding and removing a control-station sensor both re-raise the sensor-mode
            // properties.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.FireSensorModeProperties();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        this.FireSensorModeProperties();
                        break;
                    }
            }
        }

        private void Enclosure_DeviceModelViewCollectionChanged_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The processor and power-supply counts move by one per enclosure device, and the same
            // tests run on add and remove so the counts stay balanced. On add, power-supply link
            // tracking is attached after the plug-in count; on remove, it is detached before.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (EnclosureDeviceModelView enclosureDeviceModelView in e.NewItems)
                        {
                            if (enclosureDeviceModelView.IsQuantumProcessor)
                            {
                                this.UpdateTheCountOfDescendantQuantumProcessors(1);
                                this.UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(1);
                            }

                            // The as cast runs only after IsProcessor is true, so the device must
                            // be a ProcessorModelView at that point.
                            if (enclosureDeviceModelView.IsProcessor && (enclosureDeviceModelView as ProcessorModelView).EnclosureType.IsAthenaProcessor())
                            {
                                this.UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(1);
                            }

                            this.AddPlugInPowerSupplyDevice(enclosureDeviceModelView);
                            this.AddPowerSupplyLinkAssociationCollectionChange(enclosureDeviceModelView);
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (EnclosureDeviceModelView enclosureDeviceModelView in e.OldItems)
                        {
                            if (enclosureDeviceModelView.IsQuantumProcessor)
                            {
                                this.UpdateTheCountOfDescendantQuantumProcessors(-1);
                                this.UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(-1);
                            }

                            if (enclosureDeviceModelView.IsProcessor && (enclosureDeviceModelView as ProcessorModelView).EnclosureType.IsAthenaProcessor())
                            {
                                this.UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(-1);
                            }

                            this.RemovePowerSupplyLinkAssociationCollectionChange(enclosureDeviceModelView);
                            this.RemovePlugInPowerSupplyDevice(enclosureDeviceModelView);
                        }

                        break;
                    }
            }
        }

        private void ControlStationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and remove update the assigned keypad counts and the shade-group count, then
            // refresh the engraving-dependent properties.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(e.NewItems.Cast<ControlStationModelView>(), true);
                    this.AddPropertyChangeAndUpdateDescendantShadeGroupCount(e.NewItems[0] as ControlStationModelView);
                    this.RefreshControlStationDependentProperties();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(e.OldItems.Cast<ControlStationModelView>(), false);
                    this.RemovePropertyChangeAndUpdateDescendantShadeGroupCount(e.OldItems[0] as ControlStationModelView);
                    this.RefreshControlStationDependentProperties();
                    break;
            }
        }

        private void RefreshDoorDependentProperties()
        {
            this.OnPropertyChanged("ChildDoors");
            this.OnPropertyChanged("DescendantDoorObjectCount");
        }

        private void RefreshControlStationDependentProperties()
        {
            // Re-raises the engraving counts, spell-error flags and keypad counts, pushes the kit
            // counts to the ancestors, and re-runs InitializeSceneController.
            this.OnPropertyChanged("DescendantEngravableButtonKitCount");
            this.OnPropertyChanged("DescendantOrderedEngravableButtonKitCount");
            this.OnPropertyChanged("DescendantEngravableFaceplateCount");
            this.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
            this.UpdateButtonKitsOrdered();
            this.UpdateIfAllDevicesAreCompletelyEngraved();
            this.OnPropertyChanged("HasSpellErrors");
            this.OnPropertyChanged("HasFaceplateEngravingSpellErrors");
            this.OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
            this.OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
            this.OnPropertyChanged("PalladiomKeypadsCount");
            this.OnPropertyChanged("PreEngravedPalladiomKeypadsCount");
            this.InitializeSceneController();
        }

        internal override void UpdateButtonKitsOrdered()
        {
            // Walks upward from the parent and stops before the root, so the root area is not
            // notified.
            for (AreaModelView parentAreaModelView = this.ParentAreaModelView; !parentAreaModelView.IsRoot; parentAreaModelView = parentAreaModelView.ParentAreaModelView)
            {
                parentAreaModelView.OnPropertyChanged("DescendantEngravableButtonKitCount");
                parentAreaModelView.OnPropertyChanged("PalladiomKeypadsCount");
                parentAreaModelView.OnPropertyChanged("PreEngravedPalladiomKeypadsCount");
                parentAreaModelView.OnPropertyChanged("DescendantOrderedEngravableButtonKitCount");
                parentAreaModelView.OnPropertyChanged("PalladiomKeypadsCount");
            }
        }

        internal override void UpdateFaceplateOrdered()
        {
            // This area raises only the ordered count; ancestors below the root raise both
            // faceplate totals.
            this.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
            for (AreaModelView parentAreaModelView = this.ParentAreaModelView; !parentAreaModelView.IsRoot; parentAreaModelView = parentAreaModelView.ParentAreaModelView)
            {
                parentAreaModelView.OnPropertyChanged("DescendantEngravableFaceplateCount");
                parentAreaModelView.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
            }
        }

        public override void UpdateEngravingView()
        {
            // This area is refreshed and set up first, then each ancestor below the root repeats
            // the same steps, so a parent recomputes after its child.
            this.RefreshAreaForEngraving();

            this.SetupAreaForEngraving();

            this.OnPropertyChanged("IsControlStationArchitecturalGlassColorChanged");
            this.OnPropertyChanged("DescendantEngravableFaceplateCount");
            this.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
            this.OnPropertyChanged("DescendantEngravableButtonKitCount");
            this.OnPropertyChanged("DescendantOrderedEngravableButtonKitCount");
            this.UpdateIfAllDevicesAreCompletelyEngraved();
            this.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
            this.OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
            this.OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
            this.OnPropertyChanged("PalladiomKeypadsCount");
            this.OnPropertyChanged("PreEngravedPalladiomKeypadsCount");
            for (AreaModelView parentAreaModelView = this.ParentAreaModelView; !parentAreaModelView.IsRoot; parentAreaModelView = parentAreaModelView.ParentAreaModelView)
            {
                parentAreaModelView.RefreshAreaForEngraving();
                parentAreaModelView.SetupAreaForEngraving();
                parentAreaModelView.OnPropertyChanged("DescendantEngravableFaceplateCount");
                parentAreaModelView.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
                parentAreaModelView.OnPropertyChanged("DescendantEngravableButtonKitCount");
                parentAreaModelView.OnPropertyChanged("DescendantOrderedEngravableButtonKitCount");
                parentAreaModelView.UpdateIfAllDevicesAreCompletelyEngraved();
                parentAreaModelView.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
                parentAreaModelView.OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
                parentAreaModelView.OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
                parentAreaModelView.OnPropertyChanged("PalladiomKeypadsCount");
                parentAreaModelView.OnPropertyChanged("PreEngravedPalladiomKeypadsCount");
            }
        }

        private void RemovePropertyChangeAndUpdateDescendantShadeGroupCount(ControlStationModelView controlStationModelView)
        {
            // Detaches from the station and recomputes the shade-group count from scratch rather
            // than decrementing it.
            controlStationModelView.PropertyChanged -= this.ControlStationModelView_PropertyChanged;
            this.DescendantShadeGroupCount = this.GetDescendantShadeGroupCount();
        }

        private void SensorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handles the first item of Add and Remove. Occupancy sensors update counts and
            // quick-test membership, and the occupancy type changes only when IsLeaf is true.
            // Daylight sensors join or leave DescendantDaylightingSensors. The sensor handler is
            // attached last on add and detached first on remove.
            SensorBaseModelView sensor = null;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    sensor = e.NewItems[0] as SensorBaseModelView;
                    if (CheckIfOccupancySensor(sensor))
                    {
                        this.UpdateOccupancySensorCount(1);
                        this.UpdateOccupancySensorRelatedProperties(sensor);
                        if (this.IsLeaf)
                        {
                            this.ChangeSelectedOccupancyType();
                        }

                        if (!QuickTestDeviceSensorCollection.Contains(sensor))
                        {
                            QuickTestDeviceSensorCollection.Add(sensor);
                            this.OnPropertyChanged("QuickTestDeviceSensorCollection");
                        }
                    }

                    this.UpdateSensorAndCSDSensorCollection();
                    this.UpdateAssignedSensorObjectCount();
                    this.ResetProgrammableDevicesExceptUnprogrammedDimmers();
                    if (sensor.SensorTypes.IsDayLightSensor())
                    {
                        if (!this.DescendantDaylightingSensors.Contains(sensor))
                        {
                            this.DescendantDaylightingSensors.Add(sensor);
                            this.OnPropertyChanged("DescendantDaylightingSensors");
                        }
                    }

                    sensor.PropertyChanged += this.sensorModelView_PropertyChanged;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    sensor = e.OldItems[0] as SensorBaseModelView;
                    sensor.PropertyChanged -= this.sensorModelView_PropertyChanged;
                    if (CheckIfOccupancySensor(sensor))
                    {
                        this.UpdateOccupancySensorCount(-1);
                        this.UpdateOccupancySensorRelatedProperties(sensor);
                        if (this.IsLeaf)
                        {
                            this.UpdateOccupancyTypeBasedOnSensorParticipation();
                        }

                        QuickTestDeviceSensorCollection.Remove(sensor);
                        this.OnPropertyChanged("QuickTestDeviceSensorCollection");
                    }

                    this.UpdateSensorAndCSDSensorCollection();
                    this.UpdateAssignedSensorObjectCount();
                    if (sensor.SensorTypes.IsDayLightSensor())
                    {
                        if (this.DescendantDaylightingSensors.Contains(sensor))
                        {
                            this.DescendantDaylightingSensors.Remove(sensor);
                            this.OnPropertyChanged("DescendantDaylightingSensors");
                        }
                    }

                    this.ResetProgrammableDevicesExceptUnprogrammedDimmers();
                    break;
            }

            // Raised for every sensor event, since the daylighting sensors may have changed.
            this.RaisePropertyChangedRecursivelyTillRootArea("IsDaylightingArea");
        }

        private void FillOccupancyScenesDictionary()
        {
            // Built only when a scene controller exists. The 65280 key, mapped to null, is
            // inserted first. Each scene is then mapped by its occupancy scene number, and the
            // first scene with a given number wins. Reading OccupancyScenesDictionary inside the
            // loop does not rebuild it, because the field is already set.
            if (SceneController != null)
            {
                this.occupancyScenesDictionary = new ObservableDictionary<int, SceneModelView>();
                this.occupancyScenesDictionary.Add(65280, null);
                foreach (var sceneModelView in this.SceneController.SceneModelViewCollection)
                {
                    var occupancySceneNumeber = (int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)sceneModelView.Number);
                    if (!this.OccupancyScenesDictionary.ContainsKey(occupancySceneNumeber))
                    {
                        this.occupancyScenesDictionary.Add(occupancySceneNumeber, sceneModelView);
                    }
                }
            }
        }

        private void SceneModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps the dictionary in step with the scene list; reading the property may build it
            // first. Removing a daylighting scene turns DaylightingAlwaysEnabled on.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    SceneModelView addedScene = (SceneModelView)e.NewItems[0];
                    var addedSceneNumber = (int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)addedScene.Number);
                    if (!this.OccupancyScenesDictionary.ContainsKey(addedSceneNumber))
                    {
                        this.OccupancyScenesDictionary.Add((int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)addedScene.Number), addedScene);
                    }

                    this.AreaOccupancySettings.UpdateAreaScenesCollections();

                    break;

                case NotifyCollectionChangedAction.Remove:
                    SceneModelView removedScene = (SceneModelView)e.OldItems[0];
                    var removedSceneNumber = (int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)removedScene.Number);
                    if (this.OccupancyScenesDictionary.ContainsKey(removedSceneNumber))
                    {
                        this.OccupancyScenesDictionary.Remove((int)OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)removedScene.Number));
                    }

                    this.AreaOccupancySettings.UpdateAreaScenesCollections();

                    if (removedScene.IsDaylightingScene)
                    {
                        this.DaylightingAlwaysEnabled = true;
                    }

                    break;
            }
        }

        private void RecalculateDoesAreaContainsDevicesForWhichIntegrationCannotRemove()
        {
            // Only when the parent is an area, each ancestor below the root re-raises the flag;
            // the root is not notified.
            if (this.ParentModelView is AreaModelView)
            {
                for (AreaModelView parentAreaModelView = this.ParentAreaModelView; !parentAreaModelView.IsRoot; parentAreaModelView = parentAreaModelView.ParentAreaModelView)
                {
                    parentAreaModelView.OnPropertyChanged("DoesAreaContainsDevicesForWhichIntegrationCannotRemove");
                }
            }
        }

        private bool DescendantNonManualShadeGroupsFilter(ShadeGroupModelView shadeGroupModelView)
        {
            // The filters below are the predicates given to the FilteredCollection instances
            // above; each tests one object at a time.
            return !shadeGroupModelView.ShadeCommunicationType.IsManualShade();
        }

        private bool DescendantVenetianAndSawDustShadeGroupsFilter(ShadeGroupModelView shadeGroupModelView)
        {
            return shadeGroupModelView.ShadeType.IsNLOProgrammingSupported();
        }

        private bool DescendantSensorReportFilter(DomainObjectModelViewBase devicemodelView)
        {
            return this.FilterSensor(devicemodelView) || this.FilterControlStation(devicemodelView);
        }

        private bool FilterSensor(DomainObjectModelViewBase domainObjectModelView)
        {
            var hasPassed = false;

            var sensorModelView = domainObjectModelView as SensorModelView;
            if (sensorModelView != null)
            {
                // A sensor passes unless it is the infrared-eye type, a partition sensor, a time
                // clock, or an occupancy sensor excluded from area occupancy. A sensor group
                // passes unless it is a daylight sensor kept out of daylighting. Any other object
                // fails here.
                hasPassed = !sensorModelView.IsQSInfraredEyeSensor
                    && !sensorModelView.SensorTypes.IsPartitionSensor() && sensorModelView.SensorTypes != SensorTypes.TimeClock
                    && !((sensorModelView.Sensor as OccupancySensor)?.DoesnotParticipateInAreaOccupancy ?? false);
            }
            else
            {
                var sensorGroupMV = domainObjectModelView as SensorGroupModelView;
                if (sensorGroupMV != null)
                {
                    hasPassed = !sensorGroupMV.IsDaylightSensorNotParticipatingInDaylighting;
                }
            }

            return hasPassed;
        }

        private bool FilterControlStation(DomainObjectModelViewBase domainObjectModelView)
        {
            var csB = domainObjectModelView as ControlStationModelView;
            // A control station passes when at least one of its devices not flagged by
            // IsPalladiomThermostat carries a sensor.
            return csB != null ? csB.DeviceModelViewCollection.Where(csd => !csd.IsPalladiomThermostat).SelectMany(csd => csd.SensorModelViewCollection).Any() : false;
        }

        private bool DescendantMotorLoadZonesFilter(object zonemodelView)
        {
            if (((ZoneModelView)zonemodelView).ControlType == ControlType.OpenCloseStop)
            {
                return true;
            }

            return false;
        }

        private bool DescendantOnlyZonesFilter(ZoneModelView zoneModelView)
        {
            return zoneModelView.ControlType.IsDefaultZoneControlType() && zoneModelView.ControlType != ControlType.Undefined;
        }

        private bool DescendantAllDMXIntegrationZonesFilter(object zonemodelView)
        {
            return ((ZoneModelView)zonemodelView).ControlType == ControlType.DMX1ChannelIntegration;
        }

        private bool DescendantDevicesFilter(object devicemodelView)
        {
            return (devicemodelView as DeviceModelViewBase).IsIntegrableDevice;
        }

        private bool DescendantSeeTempKeypadsFilter(object devicemodelView)
        {
            var deviceModelView = devicemodelView as DeviceModelViewBase;
            // Keeps the two keypad device classes that can show temperature.
            return deviceModelView.DeviceClassType == DeviceClass.ControlStationNoSensor || deviceModelView.DeviceClassType == DeviceClass.ControlStationAssignableAsThermostat;
        }

        private bool DescendantWiredDimmersFilter(object devicemodelView)
        {
            return AreaModelView.IsWiredDimmerWithLinkNode(devicemodelView as DeviceModelViewBase);
        }

        private bool DescendantContactClosuresZonesFilter(object zonemodelView)
        {
            ZoneModelView zone = (ZoneModelView)zonemodelView;
            if (zone.ControlType == ControlType.ContactClosureMaintained || zone.ControlType == ControlType.ContactClosurePulsed)
            {
                return true;
            }

            return false;
        }

        private bool DescendantDimmedZonesFilter(object zonemodelView)
        {
            if (((ZoneModelView)zonemodelView).ControlType == ControlType.Dimmed)
            {
                return true;
            }

            return false;
        }

        private void UpdateDelayValueForAreaFromZoneModelViewCollection()
        {
            // Zone delays count only when delay is enabled on the assignment. Shade-group delays
            // below count whenever an assignment exists.
            foreach (ZoneModelView zoneModelView in this.ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null)
                {
                    if (zoneModelView.AssociatedPresetAssignmentModelView.IsDelayEnabled)
                    {
                        UpdateDelayValue(zoneModelView.AssociatedPresetAssignmentModelView.Delay);
                    }
                }
            }
        }

        private void UpdateDelayValueForAreaFromShadeGroupModelViewCollection()
        {
            foreach (ShadeGroupModelView shadeGroupModelView in this.ShadeGroupModelViewCollection)
            {
                if (shadeGroupModelView.AssociatedPresetAssignmentModelView != null)
                {
                    UpdateDelayValue(shadeGroupModelView.AssociatedPresetAssignmentModelView.Delay);
                }
            }
        }

        private void UpdateFadeValueForAreaFromZoneModelViewCollection()
        {
            // Fades count only for dimmed, chroma, switched-lighting and venetian-type zones;
            // other zone types are skipped.
            foreach (ZoneModelView zoneModelView in this.ZoneModelViewCollection)
            {
                if (zoneModelView.AssociatedPresetAssignmentModelView != null)
                {
                    switch (zoneModelView.ControlType)
                    {
                        case ControlType.Dimmed:
                        case ControlType chromaControlType when chromaControlType.IsChromaZoneControlType():
                        case ControlType.DMX1ChannelIntegration:
                        case ControlType.VenetianZone:
                        case ControlType.VenetianZoneNLO:
                        case ControlType.VenetianZoneNLO2:
                        case ControlType.VenetianZoneNLO3:
                            this.UpdateFadeValue(zoneModelView.AssociatedPresetAssignmentModelView.Fade);
                            break;
                    }
                }
            }
        }

        private void UpdateFadeValueForAreaFromShadeGroupModelViewCollection()
        {
            foreach (ShadeGroupModelView shadeGroupModelView in this.ShadeGroupModelViewCollection)
            {
                if (shadeGroupModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.UpdateFadeValue(shadeGroupModelView.AssociatedPresetAssignmentModelView.Fade);
                }
            }
        }

        private void SubscribeIntegrationCommand(DeviceModelViewBase device, bool subscribe)
        {
            // Only third-party devices are affected. Subscribing detaches the device handler
            // before attaching it, and the command-system list is re-raised either way.
            if (device is ThirdPartyDeviceModelView thirdPartyDevice)
            {
                var set = thirdPartyDevice.ThirdPartyDevice.RefCommandSet;
                if (subscribe)
                {
                    this.SubscribeIntegrationCommandSet(set, true);
                    device.PropertyChanged -= this.device_PropertyChanged;
                    device.PropertyChanged += this.device_PropertyChanged;
                }
                else
                {
                    this.SubscribeIntegrationCommandSet(set, false);
                    device.PropertyChanged -= this.device_PropertyChanged;
                }

                this.OnPropertyChanged("IntegrationCommandSystemCollection");
            }
        }

        internal override void SubscribeIntegrationCommandSet(IntegrationCommandSet integrationCommandSet, bool subscribe)
        {
            // Subscribing detaches first, so a repeated call for the same set still leaves one
            // handler per command and one on the set. A null set is ignored.
            if (integrationCommandSet != null)
            {
                if (subscribe)
                {
                    integrationCommandSet.GetChildIntegrationCommands().ForEach(integrationCommand => integrationCommand.PropertyChanged -= this.integrationCommand_PropertyChanged);
                    integrationCommandSet.GetChildIntegrationCommands().ForEach(integrationCommand => integrationCommand.PropertyChanged += this.integrationCommand_PropertyChanged);

                    integrationCommandSet.PropertyChanged -= this.integrationCommandSet_PropertyChanged;
                    integrationCommandSet.PropertyChanged += this.integrationCommandSet_PropertyChanged;
                }
                else
                {
                    integrationCommandSet.GetChildIntegrationCommands().ForEach(integrationCommand => integrationCommand.PropertyChanged -= this.integrationCommand_PropertyChanged);
                    integrationCommandSet.PropertyChanged -= this.integrationCommandSet_PropertyChanged;
                }
            }
        }

        protected override int OccupancySensorCountOnStart
        {
            get
            {
                // Starts from the base count and adds every sensor and every device that passes
                // the occupancy-sensor check.
                int sensorCount = base.OccupancySensorCountOnStart;
                foreach (SensorBaseModelView sensorModelView in this.SensorModelViewCollection)
                {
                    if (CheckIfOccupancySensor(sensorModelView))
                    {
                        sensorCount++;
                    }
                }

                foreach (DeviceModelViewBase deviceModelView in this.DeviceModelViewCollection)
                {
                    if (CheckIfOccupancySensor(deviceModelView))
                    {
                        sensorCount++;
                    }
                }

                return sensorCount;
            }
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handles this area's own property changes, then always passes the event on to the
            // base.
            switch (e.PropertyName)
            {
                case "HasIntegrationId":
                    // Tells the parent to add or remove this area in its integration-ID count.
                    this.ParentAreaModelView.UpdateIntegrationIDAreaCount(this.HasIntegrationId ? 1 : -1, this.Id);
                    break;
                case "ResponseRecievedForAllConnectedDevices":
                    UpdateStatus();
                    break;
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    UpdateStatusWithoutBallasts();
                    break;
                case "ResponseReceivedForAllConnectedBallasts":
                    this.UpdateStatusForBallasts();
                    break;
                case "NumberOfDeviceFailure":
                    // Keeps a local copy of the runtime failure count for the
                    // NumberOfDeviceFailure getter.
                    this.numberOfDeviceFailure = this.AreaRuntimeDomainObject.NumberOfDeviceFailure;
                    break;
                case "SelectedScene":
                    this.CurrentRealTimeStatus = RealTimeStatus.Responding;
                    break;

                case "HasBACNetId":
                    // Only an area whose parent is an area reports its BACnet ID.
                    if (!(this.ParentModelView is AreaModelView))
                    {
                        break;
                    }

                    this.ParentAreaModelView.UpdateCountOfAreaHavingBACnetId(this.HasBACNetId ? 1 : -1, this.Id);

                    break;
                case "IsDeleted":
                    // For certain product types and for areas that are not regions, deletion
                    // removes this area's integration-ID and BACnet contributions from the parent.
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !IsRegion)
                    {
                        if (this.HasIntegrationId)
                        {
                            this.ParentAreaModelView.UpdateIntegrationIDAreaCount(-1, this.Id);
                        }

                        if (this.HasBACNetId)
                        {
                            this.ParentAreaModelView.UpdateCountOfAreaHavingBACnetId(-1, this.Id);
                        }
                    }

                    break;
            }

            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// This method is used to update level value on area on selecting scene.
        /// </summary>
        /// <param name="assignmentCommandType"> the assignmentCommandType of the presetassignment</param>
        /// <param name="presetAssignmentModelView">presetAssignmentModelView</param>
        public override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Reads RuntimeDomainObject and discards the result, so only what the getter does on
            // the way matters.
            _ = this.RuntimeDomainObject;
            if (assignmentCommandType == AssignmentCommandType.LightingGoToLevel)
            {
                // Only the go-to-level command is handled. The scene number comes from the
                // assignment's level parameter, and Single then needs exactly one controller scene
                // with that number.
                var scenenumber = presetAssignmentModelView.PresetAssignment.ObservableAssignmentCommandParameters
                                                                                  .Where(p => p.ParameterType == LevelCommandParameterType)
                                                                                  .Select(p => p.ParameterValue)
                                                                                  .SingleOrDefault();
                SceneModelView currSceneModelView = this.SceneController.SceneModelViewCollection.Where(prop => prop.Number == scenenumber).Single();

                // The area starts as not responding. It becomes responding only if every
                // assignment's target reports Responding or None after its own update. Example:
                // three targets with one not responding leave the area not responding.
                this.CurrentRealTimeStatus = RealTimeStatus.NotResponding;

                bool status = true;
                foreach (var temp in currSceneModelView.PresetAssignmentModelViewCollection)
                {
                    temp.AssignableObjectModelView.UpdatePresetAssignmentLevelInRealTime(temp.AssignmentCommandType, temp);
                    status &= temp.AssignableObjectModelView.CurrentRealTimeStatus == RealTimeStatus.Responding || temp.AssignableObjectModelView.CurrentRealTimeStatus == RealTimeStatus.None;
                }

                if (status)
                {
                    this.CurrentRealTimeStatus = RealTimeStatus.Responding;
                }
            }
        }

        protected override bool ContainsDevicesForWhichIntegrationCannotRemove()
        {
            // Returns false as soon as any integrable device can have its integration ID removed;
            // otherwise the base decides.
            foreach (var deviceGroupModelView in this.DeviceGroupModelViewCollection)
            {
                foreach (var deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                {
                    if (deviceModelView.CanRemoveIntegrationId && deviceModelView.IsIntegrableDevice)
                    {
                        return false;
                    }
                }
            }

            return base.ContainsDevicesForWhichIntegrationCannotRemove();
        }

        protected override int GetCountOfDescendantProcessors(AreaModelView areaModelView)
        {
            // Counts the processors in this area's enclosures that can hold them; the area
            // argument is not used.
            int numberOfProcessorForArea = 0;
            foreach (var enclosureModelView in this.EnclosureModelViewCollection)
            {
                if (enclosureModelView.CanEnclosureHaveProcessors)
                {
                    numberOfProcessorForArea += enclosureModelView.ProcessorModelViewCollection.Count;
                }
            }

            return numberOfProcessorForArea;
        }

        protected override int GetCountOfDescendantProcessorsForInstanceAndNormalAreas(AreaModelView areaModelView)
        {
            return this.GetCountOfDescendantProcessors(areaModelView);
        }

        protected override int GetCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(AreaModelView areaModelView)
        {
            // An enclosure adds its processors only when every one of them passes the
            // processor-type check, so mixed enclosures add nothing. An enclosure with no
            // processors passes All but adds 0.
            int numberOfAthenaProcessors = 0;
            foreach (var enclosureModelView in this.EnclosureModelViewCollection)
            {
                if (enclosureModelView.CanEnclosureHaveProcessors)
                {
                    if (enclosureModelView.ProcessorModelViewCollection.All(p => p.EnclosureType.IsAthenaProcessor()))
                    {
                        numberOfAthenaProcessors += enclosureModelView.ProcessorModelViewCollection.Count;
                    }
                }
            }

            return numberOfAthenaProcessors;
        }

        public override void RefreshESNDALIDeviceState()
        {
            // True when any enclosure of the area has a DALI device assigned on a link.
            IsAnyESNDALIAssignedOnLink = this.EnclosureModelViewCollection.Any(enclosure => enclosure.IsAnyESNDALIAssignedOnLink);
        }

        internal override void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
        {
            // Stores the value, then pushes it to the parent. If any sibling area holds a
            // different value, the parent gets null, the mixed state; otherwise the parent gets
            // the same value. Example: siblings true and false with value true give the parent
            // null.
            this.isSelectedForDaliParameterExtraction = value;
            if (this.ParentAreaModelView.AreaModelViewCollection.Any(area => area != this && area.IsSelectedForExtractingDaliParameter != value))
            {
                this.ParentAreaModelView.SetIsSelectedForExtractingDaliParameterForParent(null);
            }
            else
            {
                this.ParentAreaModelView.SetIsSelectedForExtractingDaliParameterForParent(value);
            }

            this.OnPropertyChanged("IsSelectedForExtractingDaliParameter");
        }

        internal override void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
        {
            // Pushes the value down only to enclosures reporting IsAnyESNDALIAssignedOnLink.
            this.isSelectedForDaliParameterExtraction = value;

            this.EnclosureModelViewCollection.Where(e => e.IsAnyESNDALIAssignedOnLink).ToList().ForEach(enclosure => enclosure.SetIsSelectedForExtractingDaliParameterForChild(value));

            this.OnPropertyChanged("IsSelectedForExtractingDaliParameter");
        }

        public override void UpdateSelectedRowIndexForArea()
        {
            this.UpdateSelectedRowIndexForLeafArea();
        }

        public override List<SwitchLegModelView> AllSwitchLegsModelViewList
        {
            get
            {
                return this.SwitchLegModelViewCollection.ToList();
            }
        }

        public override void UpdateLevelValueForAllAreas(AssignObjectType assignObjectType)
        {
            // Most cases reset this area's summary, rebuild it from its own objects of that kind,
            // then have the non-leaf ancestors recompute. The area, target set-point, BACnet HVAC
            // and state cases skip the reset and go straight to the ancestor or all-area updates.
            switch (assignObjectType)
            {
                case AssignObjectType.Area:
                    this.UpdateSceneLevelValueForAllNonLeafAreas();
                    break;

                case AssignObjectType.Zone:
                case AssignObjectType.Cco:
                case AssignObjectType.DetailedHVAC:
                case AssignObjectType.ReceptacleZone:
                case AssignObjectType.DmxIntegrationZone:
                    {
                        this.ResetLevelValue();
                        this.UpdateLevelValueForAreaFromZoneModelViewCollection(assignObjectType);
                        this.UpdateLevelValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.ShadeGroup:
                    {
                        this.ResetLevelValue();
                        this.UpdateLevelValueForAreaFromShadeGroupModelViewCollection();
                        this.UpdateLevelValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.EcoSystemDevice:
                    {
                        this.ResetLevelValue();
                        this.UpdateLevelValueForAreaFromDeviceSensorAssociationModelViewCollection();
                        this.UpdateLevelValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.DeviceLocation:
                    {
                        this.ResetLevelValue();
                        this.UpdateLevelValueForAreaFromDeviceModelViewCollection();
                        this.UpdateLevelValueForAllNonLeafAreas();
                        break;
                    }
                case AssignObjectType.OccupancyGroups:
                    {
                        this.ResetLevelValue();
                        this.UpdateOccupancyStateValueForAllAreas();
                        this.UpdateOccupiedLevelValueForAllAreas();
                        this.UpdateUnoccupiedLevelValuesForAllAreas();
                        break;
                    }
                case AssignObjectType.OccupancySchedule:
                    {
                        this.ResetLevelValue();
                        this.UpdateNLOStateValueForAllAreas();
                        break;
                    }
                case AssignObjectType.HvacBacNetZone:
                    {
                        this.UpdateNegativeDeltaValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        this.UpdatePositiveDeltaValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        this.UpdateHeatSetPointValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        this.UpdateCoolSetPointValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        this.UpdateHvacScheduleStateValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        this.UpdateAdjustDeltaValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        this.UpdateAdjustSetPointsValueForAllAreas(AssignObjectType.HvacBacNetZone);
                        break;
                    }
                case AssignObjectType.TargetSetPoint:
                    {
                        this.UpdateTargetSetPointLevelValueForAllNonLeafAreas();
                        break;
                    }
                case AssignObjectType.HyperionState:
                    {
                        UpdateHyperionStateValueForAllAreas();
                        this.UpdateHyperionModeValueForAllAreas();
                        break;
                    }
            }
        }

        public override void UpdateOccupancyStateValueForAllAreas()
        {
            this.UpdateOccupancyStateValueForAllNonLeafAreas();
        }

        public override void UpdateNLOStateValueForAllAreas()
        {
            this.UpdateNLOStateValueForLeafAndNonLeafAreas();
        }

        public override void UpdateOccupiedLevelValueForAllAreas()
        {
            this.UpdateOccupiedLevelValuesForAllNonLeafAreas();
        }

        public override void UpdateUnoccupiedLevelValuesForAllAreas()
        {
            this.UpdateUnoccupiedLevelValuesForAllNonLeafAreas();
        }

        public override void UpdateLockedLevelValueForAllAreas(AssignObjectType assignObjectType)
        {
            // Locked levels follow the same reset, rebuild and propagate order, for zones and
            // device locations only.
            switch (assignObjectType)
            {
                case AssignObjectType.Zone:
                    {
                        this.ResetLockedLevelValue();
                        this.UpdateLockedLevelValueForAreaFromZoneModelViewCollection();
                        this.UpdateLockedLevelValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.DeviceLocation:
                    {
                        this.ResetLockedLevelValue();
                        this.UpdateLockedLevelValueForAreaFromDeviceModelViewCollection();
                        this.UpdateLockedLevelValueForAllNonLeafAreas();
                        break;
                    }
            }
        }

        public override void UpdateDelayValueForAllAreas(AssignObjectType assignObjectType)
        {
            // FanLoad has a delay case here but no level case, so fan delays are collected from
            // the zones.
            switch (assignObjectType)
            {
                case AssignObjectType.Area:
                    this.UpdateSceneDelayValueForAllNonLeafAreas();
                    break;
                case AssignObjectType.Zone:
                case AssignObjectType.FanLoad:
                case AssignObjectType.Cco:
                case AssignObjectType.DetailedHVAC:
                case AssignObjectType.ReceptacleZone:
                case AssignObjectType.DmxIntegrationZone:
                    {
                        this.ResetDelayValue();
                        this.UpdateDelayValueForAreaFromZoneModelViewCollection();
                        this.UpdateDelayValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.ShadeGroup:
                    {
                        this.ResetDelayValue();
                        this.UpdateDelayValueForAreaFromShadeGroupModelViewCollection();
                        this.UpdateDelayValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.HyperionState:
                    {
                        this.ResetDelayValue();
                        // When an assignment is missing, null is passed as its delay.
                        int? hyperionModeDelay = this.HyperionModePresetAssignment == null ? (int?)null : this.HyperionModePresetAssignment.Delay;
                        int? hyperionStateDelay = this.HyperionStatePresetAssignment == null ? (int?)null : this.HyperionStatePresetAssignment.Delay;
                        this.UpdateDelayValue(hyperionModeDelay);
                        this.UpdateDelayValue(hyperionStateDelay);
                        this.UpdateDelayValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.TargetSetPoint:
                    {
                        this.UpdateDelayInTargetSetPointValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.DeviceLocation:
                    {
                        this.ResetDelayValue();
                        this.UpdateDelayValueForAreaFromDeviceModelViewCollection();
                        this.UpdateDelayValueForAllNonLeafAreas();
                        break;
                    }
            }
        }

        private void UpdateDelayValueForAreaFromDeviceModelViewCollection()
        {
            // Every device with an assignment contributes its delay, without a delay-enabled
            // check.
            foreach (DeviceModelViewBase deviceModelView in this.DeviceModelViewCollection)
            {
                if (deviceModelView.AssociatedPresetAssignmentModelView != null)
                {
                    this.UpdateDelayValue(deviceModelView.AssociatedPresetAssignmentModelView.Delay);
                }
            }
        }

        public override void ResetIntegrationId(ObjectType objectType)
        {
            bool add = false;
            // IsIntegrationIdExists must have a value. When it is true, the integration IDs are
            // reset with add set to true.
            if (this.IsIntegrationIdExists.Value)
            {
                add = true;
            }

            AreaModelView.ResetIntegrationIdsForIntegrableObject(ModelViewCache.GetModelView<AreaModelView>(this.Area), objectType, add);
        }

        public override void ResetIntegrationId(ObjectType objectType, bool value)
        {
            AreaModelView.ResetIntegrationIdsForIntegrableObject(ModelViewCache.GetModelView<AreaModelView>(this.Area), objectType, value);
        }

        public override void ResetIntegrationIdForHvacComponent(bool value)
        {
            AreaModelView.ResetIntegrationIdForHVACComponent(ModelViewCache.GetModelView<AreaModelView>(this.Area), value);
        }

        public override void UpdateFadeValueForAllAreas(AssignObjectType assignObjectType)
        {
            // Only the area, zone, detailed HVAC and shade-group types produce fades; every other
            // type does nothing.
            switch (assignObjectType)
            {
                case AssignObjectType.Area:
                    this.UpdateSceneFadeValueForAllNonLeafAreas();
                    break;
                case AssignObjectType.Zone:
                case AssignObjectType.DetailedHVAC:
                    {
                        this.ResetFadeValue();
                        this.UpdateFadeValueForAreaFromZoneModelViewCollection();
                        this.UpdateFadeValueForAllNonLeafAreas();
                        break;
                    }

                case AssignObjectType.ShadeGroup:
                    {
                        this.ResetFadeValue();
                        this.UpdateFadeValueForAreaFromShadeGroupModelViewCollection();
                        this.UpdateFadeValueForAllNonLeafAreas();
                        break;
                    }

                default:
                    break;
            }
        }

        public override List<ZoneModelView> AllZoneModelViewList
        {
            get
            {
                return this.ZoneModelViewCollection.ToList();
            }
        }

        public override List<DeviceModelViewBase> AllDevices
        {
            get
            {
                return this.DeviceModelViewCollection.ToList();
            }
        }

        public override List<DeviceModelViewBase> AllAssignableOnCommunicationLink
        {
            get
            {
                return this.AssignmentOnCommunicationLinkSupportedDevices.ToList();
            }
        }

        public override void SetupAreaForEngraving()
        {
            // Both engraving helpers pass this area itself as the target of the shared
            // implementation.
            this.SetupAreaForEngraving(this);
        }

        public override void RefreshAreaForEngraving()
        {
            this.RefreshAreaForEngraving(this);
        }

        public override void UpdateDescendantsPropertiesForAreas()
        {
            // Updates this area's counts and notifications, then, for each ancestor below the
            // root, disposes its filtered collections and re-raises its counts.
            this.UpdateDescendantCountOnCollectionChange();
            this.RaiseDescendentCountPropertiesChanged();
            this.RaiseProgrammingDependentProperties();

            // Need to do this for all non leaf areas of the leaf area.
            for (AreaModelView parentAreaModelView = this.ParentAreaModelView; !parentAreaModelView.IsRoot; parentAreaModelView = parentAreaModelView.ParentAreaModelView)
            {
                parentAreaModelView.DisposeFilteredCollections();
                parentAreaModelView.RaiseDescendentCountPropertiesChanged();
                parentAreaModelView.RaiseProgrammingDependentProperties();
            }
        }

        public override void DisposeDescendentCountProperties()
        {
            // After the base clears its caches, the source arrays held by this class are cleared,
            // so they are rebuilt from the current collections on the next read.
            base.DisposeDescendentCountProperties();
            this.descendentShadeGroupCollections = null;
            this.descendentControlStationCollections = null;
            this.descendentSensorCollections = null;
        }

        private void shadeGroupModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch first checks that the matching filtered collection exists before
            // refreshing the dependent counts.
            if (e.PropertyName == "ShadeCommunicationType")
            {
                if (this.DescendantShadeGroupsCollection != null)
                {
                    this.UpdateDescendentShadeSwitchLegProperties();
                    this.UpdateShadeTotalAndActiveCountProperties();
                }
            }

            if (e.PropertyName == "HasNLOProgramming")
            {
                if (this.DescendantShadeGroupsCollectionForVenetianandSawDust != null)
                {
                    this.UpdateShadeGroupsCollectionForVenetianandSawDust();
                    this.UpdateNLOProgrammedShadeGroupsCollectionForVenetianandSawDust();
                }
            }
        }
        #endregion

        public override int TotalAssignableObjectAssignedOnBallastLink(AssignObjectType assignObjectType, ObservableCollection<ZoneModelView> assignedZonesOnBallastLink)
        {
            // For Area, returns 1 when any listed zone belongs to this area, else 0. For Zone,
            // returns how many listed zones belong here. Example: zones from this area, this area
            // and another area give 1 for Area and 2 for Zone. Any other type returns 0.
            int numberOfAssignableObjectAssignedOnBallastLink = 0;
            switch (assignObjectType)
            {
                case AssignObjectType.Area:
                    List<AreaModelView> areasContainingZonesAssignedOnBallastLink = new List<AreaModelView>();
                    foreach (ZoneModelView zone in assignedZonesOnBallastLink)
                    {
                        areasContainingZonesAssignedOnBallastLink.Add(zone.AreaModelView);
                    }

                    if (areasContainingZonesAssignedOnBallastLink.Any(area => area.Id == this.Id))
                    {
                        numberOfAssignableObjectAssignedOnBallastLink = 1;
                    }
                    break;

                case AssignObjectType.Zone:
                    numberOfAssignableObjectAssignedOnBallastLink = assignedZonesOnBallastLink.Where(zone => zone.AreaModelView.Id == this.Id).Count();
                    break;
            }

            return numberOfAssignableObjectAssignedOnBallastLink;
        }

        public override void UpdateIfAllDevicesAreCompletelyEngraved()
        {
            // Counts the stations visible in the engraving view and how many of them are fully
            // engraved; equal counts mean complete. With no visible stations both counts are 0, so
            // the area counts as complete. The parent is then told to recompute.
            int count = 0;
            int numberofCS = 0;
            foreach (ControlStationModelView controlStation in this.ControlStationModelViewCollection)
            {
                if (!controlStation.HideDeviceLocationsWithoutEngraving || (controlStation.HideDeviceLocationsWithoutEngraving && controlStation.IsControlStationShownInEngravingView))
                {
                    numberofCS++;
                    if (controlStation.IsChildDevicesEngravedCompletely)
                    {
                        count++;
                    }
                }
            }

            if (count == numberofCS)
            {
                this.IsChildDevicesEngravedCompletely = true;
            }
            else
            {
                this.IsChildDevicesEngravedCompletely = false;
            }

            this.ParentAreaModelView.UpdateIfAllDevicesAreCompletelyEngraved();
        }

        public override void UpdateIfAllDevicesAreCompletelyFaceplateEngraved()
        {
            // Unlike the button check, every station counts here regardless of engraving-view
            // visibility. An area with no stations is complete.
            int count = 0;

            foreach (ControlStationModelView controlStation in this.ControlStationModelViewCollection)
            {
                if (controlStation.IsFaceplateEngravedCompletely)
                {
                    count++;
                }
            }

            if (count == this.ControlStationModelViewCollection.Count)
            {
                this.IsFaceplateEngravedCompletely = true;
            }
            else
            {
                this.IsFaceplateEngravedCompletely = false;
            }

            this.ParentAreaModelView.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
            this.OnPropertyChanged("DescendantEngravableFaceplateCount");
            this.OnPropertyChanged("DescendantOrderedEngravableFaceplateCount");
        }

        /// <summary>
        /// Disposes filtered and other properies released when UnloadDescendants is called.
        /// </summary>
        public override void DisposeDescendantDeviceProperties()
        {
            // Clears this class's per-group device array before the base disposal. If the array
            // was filled again meanwhile, it is emptied and dropped after, so the next read
            // rebuilds it from the current groups.
            this.descendentDevicesCollections = null;
            base.DisposeDescendantDeviceProperties();
            if (this.descendentDevicesCollections != null)
            {
                Array.Clear(this.descendentDevicesCollections, 0, this.descendentDevicesCollections.Length);
                this.descendentDevicesCollections = null;
            }
        }
    }
}
