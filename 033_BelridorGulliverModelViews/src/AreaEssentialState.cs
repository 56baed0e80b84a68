/*
 * Builds and caches, for one area, the view-model collections the UI binds to: child areas, zones,
 * devices, control stations, sensors, shades, scenes, presets and port associations. Each property
 * builds its collection on first read from the owning area's observable domain collections, then
 * raises a change notification so bindings pick up the new instance. Later reads return the cached
 * instance. Filtered views wrap these base collections with the predicate methods near the end of
 * the class, so reading a filtered view also builds its source. UpdateForAreaStateChange
 * re-announces only collections already built, Unload empties them in place, and Dispose empties
 * them and drops the references.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Essential states to load and show area related properties.
    /// Self contained object.
    /// </summary>
    public class AreaEssentialState : NotifiableDependencyObjectBase, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// The owning area model view. Every getter reads ownerMV.Area, so a null owner is accepted
        /// by the constructor but fails on the first property read.
        /// </summary>
        private readonly AreaModelView ownerMV;
        /// <summary>
        /// Snapshot of the zones whose control type is a default zone control type, filled once by
        /// ZonesCollection.
        /// </summary>
        private ObservableCollection<ZoneModelView> zonesCollection;
        private ObservableCollection<ZoneModelView> spectrumZoneCollection;
        private ObservableCollection<DeviceModelViewBase> deviceModelViewCollection;
        /// <summary>
        /// Cached list of the devices that are not ballasts, built once from the device collection
        /// by AssignmentOnCommunicationLinkSupportedDevices.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> nonBallastDeviceModelViewColleciton;
        private AreaModelViewCollection areaModelViewCollection;
        private ProcessorSystemModelViewCollection processorSystemModelViewCollection;
        private PartitionWallModelViewCollection partitionWallModelViewCollection;
        private ControlStationModelViewCollection controlStationModelViewCollection;
        private SensorBaseModelViewCollection sensorModelViewCollection;
        private SwitchLegModelViewCollection switchLegModelViewCollection;
        private SmartLampModelViewCollection smartLampModelViewCollection;
        private SwitchLegGroupModelViewCollection switchLegGroupModelViewCollection;
        private ZoneModelViewCollection zoneModelViewCollection;
        private SceneModelViewCollection sceneModelViewCollection;
        private ObservableFilteredCollection<ZoneModelView> oblaniaZoneModelViewCollection;
        private SequenceModelViewCollection sequenceModelViewCollection;
        private EnclosureModelViewCollection enclosureModelViewCollection;
        /// <summary>
        /// Both filtered views use DomainModelViewCollectionFilter, and each one's result feeds the
        /// other's test on the next level of the area tree.
        /// </summary>
        private ObservableFilteredCollection<EnclosureModelView> enclosureMVCollectionFilteredOnLinkType;
        private ObservableFilteredCollection<AreaModelView> areaMVCollectionFilteredOnEnclosures;
        private ShadeGroupModelViewCollection shadeGroupModelViewCollection;
        private LineItemModelViewCollection lineItemModelViewCollection;
        private TelnetPortAreaAssociationModelViewCollection telnetPortAreaAssociationModelViewCollection;
        private IntegrationPortAreaAssociationModelViewCollection integrationPortAreaAssociationModelViewCollection;
        private DaylightingRegionModelViewCollection daylightingRegionModelViewCollection;
        private DeviceGroupModelViewCollection deviceGroupModelViewCollection;
        private ControlStationSensorModelViewCollection controlStationSensorModelViewCollection;
        /// <summary>
        /// Filtered views over AreaModelViewCollection. Each uses its own predicate to keep or drop
        /// child areas by their instance and template flags.
        /// </summary>
        private ObservableFilteredCollection<AreaModelView> templatedAndNonTemplatedAreaCollection;
        private ObservableFilteredCollection<AreaModelView> instanceAndNonTemplatedAreaCollection;
        private ObservableFilteredCollection<AreaModelView> normalAreaCollection;
        private PresetModelViewCollection presetModelViewCollection;
        private EmitterModelViewCollection emitterModelViewCollection;
        private ZoneLayerModelViewCollection zoneLayerModelViewCollection;
        #endregion

        /// <summary>
        /// Only stores the owner; no collection is built here. The area's domain collections are
        /// first touched when a property is first read.
        /// </summary>
        public AreaEssentialState(AreaModelView ownerMV)
        {
            this.ownerMV = ownerMV;
        }

        #region Public Properties

        /// <summary>
        /// Gets the area model view model collection.
        /// </summary>
        /// <value>
        /// The area model view collection.
        /// </value>
        public AreaModelViewCollection AreaModelViewCollection
        {
            get
            {
                // The first read builds the collection over the area's child areas and announces
                // it. The notification is raised inside the getter, but a binding that re-reads
                // gets the cached instance, so the read does not repeat without end.
                if (areaModelViewCollection == null)
                {
                    areaModelViewCollection = new AreaModelViewCollection(ownerMV.Area.ObservableAreas,ownerMV);
                    OnPropertyChanged("AreaModelViewCollection");
                }

                return areaModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the partition wall model view collection.
        /// </summary>
        /// <value>
        /// The partition wall model view collection.
        /// </value>
        public PartitionWallModelViewCollection PartitionWallModelViewCollection
        {
            get
            {
                if (partitionWallModelViewCollection == null)
                {
                    // Same lazy pattern as the other getters: the source is the area's observable
                    // partition walls, and the owner is passed along with it.
                    partitionWallModelViewCollection = new PartitionWallModelViewCollection(ownerMV.Area.ObservablePartitionWalls, ownerMV);
                    OnPropertyChanged("PartitionWallModelViewCollection");
                }

                return partitionWallModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the processor system model view collection; a system added to it brings its root
        /// area into the area collection (ProcessorSystemModelViewCollection_CollectionChanged).
        /// </summary>
        public ProcessorSystemModelViewCollection ProcessorSystemModelViewCollection
        {
            get
            {
                if (processorSystemModelViewCollection == null)
                {
                    processorSystemModelViewCollection = new ProcessorSystemModelViewCollection(ownerMV.Area.ObservableProcessorSystems, ownerMV);
                    processorSystemModelViewCollection.CollectionChanged += ProcessorSystemModelViewCollection_CollectionChanged;
                    OnPropertyChanged("ProcessorSystemModelViewCollection");
                }

                return processorSystemModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the controlstation model view model collection.
        /// </summary>
        /// <value>
        /// The controlstation model view collection.
        /// </value>
        public ControlStationModelViewCollection ControlStationModelViewCollection
        {
            get
            {
               // Built from the area's observable control stations. Unload and Dispose both clear
               // this collection.
               if (controlStationModelViewCollection == null)
                {
                    controlStationModelViewCollection = new ControlStationModelViewCollection(ownerMV.Area.ObservableControlStations, ownerMV);
                    OnPropertyChanged("ControlStationModelViewCollection");
                }

                return controlStationModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the controlstation sensor model view model collection.
        /// </summary>
        /// <value>
        /// The controlstation sensor model view collection.
        /// </value>
        public ControlStationSensorModelViewCollection ControlStationSensorModelViewCollection
        {
            get
            {
                if (controlStationSensorModelViewCollection == null)
                {
                    // Unlike its neighbours, this collection gets only the owner model view and no
                    // observable area collection.
                    controlStationSensorModelViewCollection = new ControlStationSensorModelViewCollection(ownerMV);
                    OnPropertyChanged("ControlStationSensorModelViewCollection");
                }

                return controlStationSensorModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the sensor model view model collection.
        /// </summary>
        /// <value>
        /// The sensor model view collection.
        /// </value>
        public SensorBaseModelViewCollection SensorModelViewCollection
        {
            get
            {
                if (sensorModelViewCollection == null)
                {
                    // The source is the area's observable sensors; the notification name matches
                    // the property name, SensorModelViewCollection.
                    sensorModelViewCollection = new SensorBaseModelViewCollection(ownerMV.Area.ObservableSensors, ownerMV);
                    OnPropertyChanged("SensorModelViewCollection");
                }

                return sensorModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the switch leg model view model collection.
        /// </summary>
        /// <value>
        /// The switch leg model view collection.
        /// </value>
        public SwitchLegModelViewCollection SwitchLegModelViewCollection
        {
            get
            {
                if (switchLegModelViewCollection == null)
                {
                    switchLegModelViewCollection = new SwitchLegModelViewCollection(ownerMV.Area.ObservableSwitchLegs, ownerMV);
                    OnPropertyChanged("SwitchLegModelViewCollection");
                }

                return switchLegModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Smart Lamp model view model collection.
        /// </summary>
        /// <value>
        /// The Smart Lamp model view collection.
        /// </value>
        public SmartLampModelViewCollection SmartLampModelViewCollection
        {
            get
            {
                // The internal loader lets callers in the same assembly build the collection and
                // raise its notification without reading the property.
                LoadSmartLampCollection();
                return smartLampModelViewCollection;
            }
        }

        internal void LoadSmartLampCollection()
        {
            if (smartLampModelViewCollection == null)
            {
                smartLampModelViewCollection = new SmartLampModelViewCollection(ownerMV.Area.ObservableSmartLamps, ownerMV);
                OnPropertyChanged("SmartLampModelViewCollection");
            }
        }

        /// <summary>
        /// Emitter model view collection
        /// </summary>
        public EmitterModelViewCollection EmitterModelViewCollection
        {
            get
            {
                // Same split as the smart lamp collection: LoadEmitterCollection builds the
                // collection over the area's emitters on demand.
                LoadEmitterCollection();
                return emitterModelViewCollection;
            }
        }

        internal void LoadEmitterCollection()
        {
            if (emitterModelViewCollection == null)
            {
                emitterModelViewCollection = new EmitterModelViewCollection(ownerMV.Area.ObservableEmitters, ownerMV);
                OnPropertyChanged("EmitterModelViewCollection");
            }
        }

        /// <summary>
        /// Gets the SwitchLegGroup model view model collection.
        /// </summary>
        /// <value>
        /// The SwitchLegGroup model view collection.
        /// </value>
        public SwitchLegGroupModelViewCollection SwitchLegGroupModelViewCollection
        {
            get
            {
                if (switchLegGroupModelViewCollection == null)
                {
                    // Built over the area's switch leg groups. UpdateForAreaStateChange
                    // re-announces it only after this first build.
                    switchLegGroupModelViewCollection = new SwitchLegGroupModelViewCollection(ownerMV.Area.ObservableSwitchLegGroups, ownerMV);
                    OnPropertyChanged("SwitchLegGroupModelViewCollection");
                }

                return switchLegGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the daylighting region model view collection.
        /// </summary>
        public DaylightingRegionModelViewCollection DaylightingRegionModelViewCollection
        {
            get
            {
                if (daylightingRegionModelViewCollection == null)
                {
                    // Source is the area's observable daylighting regions; the first read
                    // announces the new instance.
                    daylightingRegionModelViewCollection = new DaylightingRegionModelViewCollection(ownerMV.Area.ObservableDaylightingRegions, ownerMV);
                    OnPropertyChanged("DaylightingRegionModelViewCollection");
                }

                return daylightingRegionModelViewCollection;
            }
        }

        public EnclosureModelViewCollection EnclosureModelViewCollection
        {
            get
            {
                if (enclosureModelViewCollection == null)
                {
                    // Once built, this collection is also the source for
                    // EnclosureMVCollectionFilteredOnLinkType below.
                    enclosureModelViewCollection = new EnclosureModelViewCollection(ownerMV.Area.ObservableEnclosures, ownerMV);
                    OnPropertyChanged("EnclosureModelViewCollection");
                }

                return enclosureModelViewCollection;
            }
        }

        /// <summary>
        /// Filtered collection, used for binding in UI
        /// </summary>
        public ObservableFilteredCollection<EnclosureModelView> EnclosureMVCollectionFilteredOnLinkType
        {
            get
            {
                if (enclosureMVCollectionFilteredOnLinkType == null)
                {
                    // Keeps enclosures that pass DomainModelViewCollectionFilter. The string
                    // argument equals the name of the enclosure property that the predicate reads.
                    // No notification is raised when this view is built.
                    enclosureMVCollectionFilteredOnLinkType = new ObservableFilteredCollection<EnclosureModelView>(DomainModelViewCollectionFilter, EnclosureModelViewCollection, "ProcessorModelViewCollectionFilteredOnLinkType");
                }

                return enclosureMVCollectionFilteredOnLinkType;
            }
        }

        /// <summary>
        /// Filtered collection, used for binding in UI
        /// </summary>
        public ObservableFilteredCollection<AreaModelView> AreaMVCollectionFilteredOnEnclosures
        {
            get
            {
                if (areaMVCollectionFilteredOnEnclosures == null)
                {
                    // Keeps child areas that pass DomainModelViewCollectionFilter and passes the
                    // string ChildProcessorCollection as given. Reading this view first forces
                    // AreaModelViewCollection to be built.
                    areaMVCollectionFilteredOnEnclosures = new ObservableFilteredCollection<AreaModelView>(DomainModelViewCollectionFilter, AreaModelViewCollection, "ChildProcessorCollection");
                }

                return areaMVCollectionFilteredOnEnclosures;
            }
        }

        /// <summary>
        /// DeviceGroup model view model collection.
        /// </summary>
        /// <value>
        /// The DeviceGroup model view collection.
        /// </value>
        public DeviceGroupModelViewCollection DeviceGroupModelViewCollection
        {
            get
            {
                if (deviceGroupModelViewCollection == null)
                {
                    // Reads DeviceGroupCollection once, which assembles a fresh list of the area's
                    // enclosures and control stations. The resulting model view collection is
                    // cached from then on.
                    deviceGroupModelViewCollection = new DeviceGroupModelViewCollection(this.DeviceGroupCollection, ownerMV);
                    OnPropertyChanged("DeviceGroupModelViewCollection");
                }

                return deviceGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Integration Port Area Association collection.
        /// </summary>
        /// <value>
        /// The Integration Port Area Association collection.
        /// </value>
        public IntegrationPortAreaAssociationModelViewCollection IntegrationPortAreaAssociationModelViewCollection
        {
            get
            {
                if (integrationPortAreaAssociationModelViewCollection == null)
                {
                    // Source is the area's assigned integration port associations rather than
                    // every association.
                    integrationPortAreaAssociationModelViewCollection = new IntegrationPortAreaAssociationModelViewCollection(ownerMV.Area.ObservableAssignedIntegrationPortAreaAssociations, ownerMV);
                    OnPropertyChanged("IntegrationPortAreaAssociationModelViewCollection");
                }

                return integrationPortAreaAssociationModelViewCollection;
            }
        }    
        /// <summary>
        /// Gets the Line Item model view collection.
        /// </summary>
        public LineItemModelViewCollection LineItemModelViewCollection
        {
            get
            {
                if (lineItemModelViewCollection == null)
                {
                    // Built over the area's observable line items and cleared by Unload like the
                    // other domain-backed collections.
                    lineItemModelViewCollection = new LineItemModelViewCollection(ownerMV.Area.ObservableLineItems, ownerMV);
                    OnPropertyChanged("LineItemModelViewCollection");
                }

                return lineItemModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Shade Group model view collection.
        /// </summary>
        public ShadeGroupModelViewCollection ShadeGroupModelViewCollection
        {
            get
            {
                if (shadeGroupModelViewCollection == null)
                {
                    // Source is the area's observable shade groups.
                    shadeGroupModelViewCollection = new ShadeGroupModelViewCollection(ownerMV.Area.ObservableShadeGroups, ownerMV);
                    OnPropertyChanged("ShadeGroupModelViewCollection");
                }

                return shadeGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the zones collection for system zones.
        /// </summary>
        /// <value>
        /// The zones collection.
        /// </value>
        public ObservableCollection<ZoneModelView> ZonesCollection
        {
            get
            {
                if (zonesCollection == null)
                {
                    // Filled once by scanning ZoneModelViewCollection, which is built if needed.
                    // Nothing in this class adds or removes zones here later, so zones added to
                    // the area afterwards do not appear until a new instance is made.
                    zonesCollection = new ObservableCollection<ZoneModelView>();
                    //Add system zones to the collection.
                    foreach (ZoneModelView zone in ZoneModelViewCollection)
                    {
                        if (zone.ControlType.IsDefaultZoneControlType())
                        {
                            zonesCollection.Add(zone);
                        }
                    }
                    OnPropertyChanged("ZonesCollection");
                }
                return zonesCollection;
            }
        }

        /// <summary>
        /// Gets the Telnet Port Area Association model view collection.
        /// </summary>
        public TelnetPortAreaAssociationModelViewCollection TelnetPortAreaAssociationModelViewCollection
        {
            get
            {
                if (telnetPortAreaAssociationModelViewCollection == null)
                {
                    // Source is the area's assigned telnet port associations.
                    telnetPortAreaAssociationModelViewCollection = new TelnetPortAreaAssociationModelViewCollection(ownerMV.Area.ObservableAssignedTelnetPortAreaAssociations, ownerMV);
                    OnPropertyChanged("TelnetPortAreaAssociationModelViewCollection");
                }

                return telnetPortAreaAssociationModelViewCollection;
            }
        }

        /// <summary>
        /// Zone ModelView Collection
        /// </summary>
        public ZoneModelViewCollection ZoneModelViewCollection
        {
            get
            {
                if (zoneModelViewCollection == null)
                {
                    // This zone collection feeds ZonesCollection, the layer collection and the
                    // filtered zone view, so reading any of those builds it first.
                    zoneModelViewCollection = new ZoneModelViewCollection(ownerMV.Area.ObservableZones, ownerMV);
                    OnPropertyChanged("ZoneModelViewCollection");

                }

                return zoneModelViewCollection;
            }
        }

        /// <summary>
        /// Zone layer Collection
        /// </summary>
        public ZoneLayerModelViewCollection ZoneLayerModelViewCollection
        {
            get
            {
                if (zoneLayerModelViewCollection == null)
                {
                    // Built over ZoneModelViewCollection rather than a domain collection, so a
                    // first read also builds the zone collection.
                    zoneLayerModelViewCollection = new ZoneLayerModelViewCollection(ZoneModelViewCollection);
                    OnPropertyChanged("ZoneLayerModelViewCollection");

                }

                return zoneLayerModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the scene model view collection.
        /// </summary>
        /// <value>
        /// The scene model view collection.
        /// </value>
        public SceneModelViewCollection SceneModelViewCollection
        {
            get
            {
                if (sceneModelViewCollection == null)
                {
                    // Scenes come from the area's scene controller rather than directly from the
                    // area.
                    sceneModelViewCollection = new SceneModelViewCollection(ownerMV.Area.SceneController.ObservableScenes, ownerMV);
                    OnPropertyChanged("SceneModelViewCollection");
                }
                return sceneModelViewCollection;
            }
        }

        /// <summary>
        /// Oblania Lights model view model collection
        /// </summary>
        public ObservableFilteredCollection<ZoneModelView> OblaniaZoneModelViewCollection
        {
            get
            {
                if (oblaniaZoneModelViewCollection == null)
                {
                    // Keeps only zones of the single control type tested by the zone filter
                    // method. The string names ControlType, the property that predicate reads.
                    oblaniaZoneModelViewCollection = new ObservableFilteredCollection<ZoneModelView>(OblaniaZoneFilter, ZoneModelViewCollection, "ControlType");
                }

                return oblaniaZoneModelViewCollection;
            }
        }

        public SequenceModelViewCollection SequenceModelViewCollection
        {
            get
            {
                if (sequenceModelViewCollection == null)
                {
                    // Source is the area's observable sequences; the first read announces the new
                    // instance.
                    sequenceModelViewCollection = new SequenceModelViewCollection(ownerMV.Area.ObservableSequences, ownerMV);
                    OnPropertyChanged("SequenceModelViewCollection");
                }
                return sequenceModelViewCollection;
            }
        }

        /// <summary>
        /// Builds a new read-only collection on every read: all enclosures of the area first, then
        /// all control stations, with the area and the name DeviceGroups passed along. This order
        /// fixes the device order later. For example, enclosures E1 and E2 and station S give E1,
        /// E2, S.
        /// </summary>
        BelridorObservableReadOnlyCollection<ProjectDomainObjectBase> DeviceGroupCollection
        {
            get
            {
                List<ProjectDomainObjectBase> _allDevices = new List<ProjectDomainObjectBase>();
                foreach (Enclosure _enclosure in ownerMV.Area.GetEnclosures())
                {
                    _allDevices.Add(_enclosure);
                }

                foreach (ControlStation _controlStation in ownerMV.Area.GetControlStations())
                {
                    _allDevices.Add(_controlStation);
                }

                return new BelridorObservableReadOnlyCollection<ProjectDomainObjectBase>(_allDevices, ownerMV.Area, "DeviceGroups");
            }
        }

        #region Device Collection

        /// <summary>
        /// Gets the device model view model collection.
        /// </summary>
        /// <value>
        /// The device model view collection.
        /// </value>
        public ObservableCollection<DeviceModelViewBase> DeviceModelViewCollection
        {
            get
            {
                if (deviceModelViewCollection == null)
                {
                    // Flattens the device groups into one list. It also announces
                    // AssignmentOnCommunicationLinkSupportedDevices, since that list is derived
                    // from this one.
                    deviceModelViewCollection = GetDeviceModelViewCollection();
                    OnPropertyChanged("DeviceModelViewCollection");
                    RaisePropertyChangedEvent("AssignmentOnCommunicationLinkSupportedDevices");
                }
                return deviceModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the assignable device model view model collection.
        /// </summary>
        /// <value>
        /// The Assignable device model view collection.
        /// </value>
        public ObservableCollection<DeviceModelViewBase> AssignmentOnCommunicationLinkSupportedDevices
        {
            get
            {
                ObservableCollection<DeviceModelViewBase> _assignableDeviceModelViewCollection = new ObservableCollection<DeviceModelViewBase>();
                // On first read, copies every non-ballast device from DeviceModelViewCollection,
                // building it if needed. For example, devices D1 (ballast), D2 and D3 give D2, D3.
                // The result is cached and is not refreshed when devices change.
                if (nonBallastDeviceModelViewColleciton == null)
                {
                    foreach (DeviceModelViewBase _device in DeviceModelViewCollection)
                    {
                        if (!_device.IsBallast)
                        {
                            _assignableDeviceModelViewCollection.Add(_device);
                        }
                    }
                    nonBallastDeviceModelViewColleciton = _assignableDeviceModelViewCollection;
                    OnPropertyChanged("AssignmentOnCommunicationLinkSupportedDevices");
                }

                return nonBallastDeviceModelViewColleciton;

            }
        }

        /// <summary>
        /// Gets the templated and non templated area collection.
        /// </summary>
        public ObservableFilteredCollection<AreaModelView> TemplatedAndNonTemplatedAreaCollection
        {
            get
            {
                if (templatedAndNonTemplatedAreaCollection == null)
                {
                    // Drops areas that hold only instance areas; see NonInstanceAreaFilter. The
                    // string names IsInstanceArea, the flag that filter tests.
                    templatedAndNonTemplatedAreaCollection = new ObservableFilteredCollection<AreaModelView>(NonInstanceAreaFilter, AreaModelViewCollection, "IsInstanceArea");
                }

                return templatedAndNonTemplatedAreaCollection;
            }
        }

        /// <summary>
        /// Gets the instance and non templated area collection.
        /// </summary>
        public ObservableFilteredCollection<AreaModelView> InstanceAndNonTemplatedAreaCollection
        {
            get
            {
                if (instanceAndNonTemplatedAreaCollection == null)
                {
                    // Drops areas that hold only template areas, using
                    // InstanceAndNonTemplatedAreaFilter. The string names IsTemplateArea.
                    instanceAndNonTemplatedAreaCollection = new ObservableFilteredCollection<AreaModelView>(InstanceAndNonTemplatedAreaFilter, AreaModelViewCollection, "IsTemplateArea");
                }

                return instanceAndNonTemplatedAreaCollection;
            }
        }

        /// <summary>
        /// Gets the normal area collection.
        /// </summary>
        public ObservableFilteredCollection<AreaModelView> NormalAreaCollection
        {
            get
            {
                if (normalAreaCollection == null)
                {
                    // Keeps areas that are, or contain, a non-templated area. Both flag names
                    // IsInstanceArea and IsTemplateArea are passed.
                    normalAreaCollection = new ObservableFilteredCollection<AreaModelView>(NormalAreaFilter, AreaModelViewCollection, "IsInstanceArea", "IsTemplateArea");
                }

                return normalAreaCollection;
            }
        }

        /// <summary>
        /// Gets the preset model view model collection.
        /// </summary>
        /// <value>
        /// The preset model view collection.
        /// </value>
        public PresetModelViewCollection PresetModelViewCollection
        {
            get
            {
                if (presetModelViewCollection == null)
                {
                    // Built over the area's observable presets and cached like the other
                    // collections.
                    presetModelViewCollection = new PresetModelViewCollection(ownerMV.Area.ObservablePresets, ownerMV);
                }

                return presetModelViewCollection;
            }
        }

        #endregion Device Collection

        #endregion Public Properties

        #region Event Handler

        private void ProcessorSystemModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ProcessorSystemModelView procesorSystem in e.NewItems)
                    {
                        areaModelViewCollection.Add(procesorSystem.RootAreaModelView);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ProcessorSystemModelView procesorSystem in e.OldItems)
                    {
                        areaModelViewCollection.Remove(procesorSystem.RootAreaModelView);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shared predicate for enclosure and area items; any other type returns false. An
        /// enclosure passes if at least one processor in its filtered processor view is not
        /// deleted. An area with child areas passes if its own filtered area view is non-empty; a
        /// leaf area passes if its filtered enclosure view is non-empty. For example, area A with
        /// leaf child B, where B holds enclosure E with one live processor: E passes, so B passes,
        /// so A passes.
        /// </summary>
        private bool DomainModelViewCollectionFilter(object modelView)
        {
            var result = false;
            var enclosureMV = modelView as EnclosureModelView;
            if (enclosureMV != null)
            {
                // An enclosure whose filtered processors are all deleted, or that has none, fails
                // here.
                if (enclosureMV.ProcessorModelViewCollectionFilteredOnLinkType.Any(proc => !proc.IsDeleted))
                {
                    result = true;
                }
            }
            else
            {
                var areaMV = modelView as AreaModelView;
                if (areaMV != null)
                {
                    // The child-area count decides the test. An area with children is judged only
                    // by its filtered children, never by its own enclosures.
                    if (areaMV.AreaModelViewCollection.Count > 0)
                    {
                        if (areaMV.AreaMVCollectionFilteredOnEnclosures.Any())
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        if (areaMV.EnclosureMVCollectionFilteredOnLinkType.Any())
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }
        #endregion Event Handler 

        #region Methods
        /// <summary>
        /// Walks DeviceGroupModelViewCollection, building it if needed, and copies each group's
        /// devices in group order. There is no duplicate check, so a device listed in two groups
        /// appears twice.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> GetDeviceModelViewCollection()
        {
            ObservableCollection<DeviceModelViewBase> areaSelectiveDeviceModelViewCollection = new ObservableCollection<DeviceModelViewBase>();

            foreach (DeviceGroupModelViewBase deviceGroupMV in DeviceGroupModelViewCollection)
            {
                foreach (DeviceModelViewBase dmv in deviceGroupMV.DeviceModelViewCollection)
                {
                    areaSelectiveDeviceModelViewCollection.Add(dmv);
                }
            }
            return areaSelectiveDeviceModelViewCollection;
        }

        /// <summary>
        /// Returns false, which drops the area, for a leaf instance area or for a branch whose
        /// leaves are all instance areas. All is true on an empty sequence, so a branch with no
        /// leaves is dropped too. For example, a branch with leaves L1 (instance) and L2 (not
        /// instance) gives All false, and the branch is kept.
        /// </summary>
        protected bool NonInstanceAreaFilter(AreaModelView areaModelView)
        {
            var modelView = areaModelView;
            var isFiltered = true;
            if ((!modelView.IsLeaf && modelView.GetAllLeafAreas(false).All(a => a.IsInstanceArea)) ||
                (modelView.IsLeaf && modelView.IsInstanceArea))
            {
                isFiltered = false;
            }
            return isFiltered;
        }

        /// <summary>
        /// True only for the one control type compared; zones of any other type are left out of the
        /// filtered zone view.
        /// </summary>
        protected bool OblaniaZoneFilter(ZoneModelView zoneModelView)
        {
            return zoneModelView.ControlType == ControlType.ConstantOblaniaTW;
        }

        /// <summary>
        /// Mirrors NonInstanceAreaFilter using IsTemplateArea. A leaf template area is dropped. A
        /// branch with one template leaf and one plain leaf is kept, because not all of its leaves
        /// are templates.
        /// </summary>
        protected bool InstanceAndNonTemplatedAreaFilter(AreaModelView areaModelView)
        {
            var modelView = areaModelView;
            var isFiltered = true;
            if ((!modelView.IsLeaf && modelView.GetAllLeafAreas(false).All(a => a.IsTemplateArea)) ||
                (modelView.IsLeaf && modelView.IsTemplateArea))
            {
                isFiltered = false;
            }
            return isFiltered;
        }
        /// <summary>
        /// Keeps an area only if it, or at least one of its leaves, is non-templated. Any is false
        /// on an empty sequence, so a branch with no leaves is dropped. For example, a branch with
        /// leaves T (template) and N (non-templated) gives Any true, and the branch is kept.
        /// </summary>
        private bool NormalAreaFilter(AreaModelView areaModelView)
        {
            var modelView = areaModelView;
            var isFiltered = true;
            if ((!modelView.IsLeaf && !modelView.GetAllLeafAreas(false).Any(a => a.IsNonTemplatedArea)) ||
                (modelView.IsLeaf && !modelView.IsNonTemplatedArea))
            {
                isFiltered = false;
            }
            return isFiltered;
        }

        /// <summary>
        /// Raises notifications only for collections already built. A binding that hears a property
        /// change re-reads that property, so announcing an unbuilt collection would build it for
        /// nothing.
        /// </summary>
        public void UpdateForAreaStateChange()
        {
            if (areaModelViewCollection != null)
            {
                RaisePropertyChangedEvent("AreaModelViewCollection");
            }

            if (processorSystemModelViewCollection != null)
            {
                RaisePropertyChangedEvent("ProcessorSystemModelViewCollection");
            }

            if (partitionWallModelViewCollection != null)
            {
                RaisePropertyChangedEvent("PartitionWallModelViewCollection");
            }

            if (controlStationModelViewCollection != null)
            {
                RaisePropertyChangedEvent("ControlStationModelViewCollection");
            }

            if (controlStationSensorModelViewCollection != null)
            {
                RaisePropertyChangedEvent("ControlStationSensorModelViewCollection");
            }

            if (sensorModelViewCollection != null)
            {
                RaisePropertyChangedEvent("SensorModelViewCollection");
            }

            if (switchLegModelViewCollection != null)
            {
                RaisePropertyChangedEvent("SwitchLegModelViewCollection");
            }

            if (switchLegGroupModelViewCollection != null)
            {
                RaisePropertyChangedEvent("SwitchLegGroupModelViewCollection");
            }

            if (daylightingRegionModelViewCollection != null)
            {
                RaisePropertyChangedEvent("DaylightingRegionModelViewCollection");
            }

            if (enclosureModelViewCollection != null)
            {
                RaisePropertyChangedEvent("EnclosureModelViewCollection");
            }

            if (deviceGroupModelViewCollection != null)
            {
                RaisePropertyChangedEvent("DeviceGroupModelViewCollection");
            }

            if (integrationPortAreaAssociationModelViewCollection != null)
            {
                RaisePropertyChangedEvent("IntegrationPortAreaAssociationModelViewCollection");
            }

            if (lineItemModelViewCollection != null)
            {
                RaisePropertyChangedEvent("LineItemModelViewCollection");
            }

            if (shadeGroupModelViewCollection != null)
            {
                RaisePropertyChangedEvent("ShadeGroupModelViewCollection");
            }

            if (zonesCollection != null)
            {
                RaisePropertyChangedEvent("ZonesCollection");
            }

            if (telnetPortAreaAssociationModelViewCollection != null)
            {
                RaisePropertyChangedEvent("TelnetPortAreaAssociationModelViewCollection");
            }

            if (zoneModelViewCollection != null)
            {
                RaisePropertyChangedEvent("ZoneModelViewCollection");
            }
            if (deviceModelViewCollection != null)
            {
                RaisePropertyChangedEvent("DeviceModelViewCollection");
            }

            if (nonBallastDeviceModelViewColleciton != null)
            {
                RaisePropertyChangedEvent("AssignmentOnCommunicationLinkSupportedDevices");
            }

            if (templatedAndNonTemplatedAreaCollection != null)
            {
                RaisePropertyChangedEvent("TemplatedAndNonTemplatedAreaCollection");
            }

            if (instanceAndNonTemplatedAreaCollection != null)
            {
                RaisePropertyChangedEvent("InstanceAndNonTemplatedAreaCollection");
            }

            if (spectrumZoneCollection != null)
            {
                RaisePropertyChangedEvent("SpectrumZoneCollection");
            }

            if (smartLampModelViewCollection != null)
            {
                RaisePropertyChangedEvent("SmartLampModelViewCollection");
            }

            if (emitterModelViewCollection != null)
            {
                RaisePropertyChangedEvent("EmitterModelViewCollection");
            }
        }

        /// <summary>
        /// Empties each built collection with ClearCollection but keeps the reference. Later reads
        /// then return the same cleared instance instead of rebuilding from the area.
        /// AreaModelViewCollection is cleared only by Dispose.
        /// </summary>
        public void Unload()
        {
            if (controlStationModelViewCollection != null)
            {
                controlStationModelViewCollection.ClearCollection();
            }
            if (daylightingRegionModelViewCollection != null)
            {
                daylightingRegionModelViewCollection.ClearCollection();
            }
            if (deviceGroupModelViewCollection != null)
            {
                deviceGroupModelViewCollection.ClearCollection();
            }
            if (enclosureModelViewCollection != null)
            {
                enclosureModelViewCollection.ClearCollection();
            }
            if (integrationPortAreaAssociationModelViewCollection != null)
            {
                integrationPortAreaAssociationModelViewCollection.ClearCollection();
            }
            if (lineItemModelViewCollection != null)
            {
                lineItemModelViewCollection.ClearCollection();
            }
            if (partitionWallModelViewCollection != null)
            {
                partitionWallModelViewCollection.ClearCollection();
            }
            if (processorSystemModelViewCollection != null)
            {
                processorSystemModelViewCollection.ClearCollection();
            }
            if (sensorModelViewCollection != null)
            {
                sensorModelViewCollection.ClearCollection();
            }
            if (shadeGroupModelViewCollection != null)
            {
                shadeGroupModelViewCollection.ClearCollection();
            }
            if (switchLegModelViewCollection != null)
            {
                switchLegModelViewCollection.ClearCollection();
            }
            if (switchLegGroupModelViewCollection != null)
            {
                switchLegGroupModelViewCollection.ClearCollection();
            }
            if (telnetPortAreaAssociationModelViewCollection != null)
            {
                telnetPortAreaAssociationModelViewCollection.ClearCollection();
            }
            if (zoneModelViewCollection != null)
            {
                zoneModelViewCollection.ClearCollection();
            }
        }

        #endregion Methods

        #region IDispose

        /// <summary>
        /// Set after the first Dispose(true) run, so later Dispose calls do nothing.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Releases the collections held by this object.
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: run managed cleanup once, then skip finalization.
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears and releases all the collections of current object.
        /// </summary>
        /// <param name="isDisposing"></param>
        private void Dispose(bool isDisposing)
        {
            // Guard against repeated disposal; a second call falls straight through.
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    //Just dis-attach collection with Area.
                    Unload();
                    // Unload has already cleared the other built collections; the child-area
                    // collection is cleared here, then every reference is nulled. Because the
                    // getters test for null, a property read after Dispose builds a new collection
                    // from ownerMV.Area instead of failing.
                    if (areaModelViewCollection != null)
                    {
                        areaModelViewCollection.ClearCollection();
                        areaModelViewCollection = null;
                    }
                    if (smartLampModelViewCollection != null)
                    {
                        smartLampModelViewCollection.ClearCollection();
                    }
                    if (emitterModelViewCollection != null)
                    {
                        emitterModelViewCollection.ClearCollection();
                    }
                    if (sceneModelViewCollection != null)
                    {
                        sceneModelViewCollection.ClearCollection();
                    }
                    if (sequenceModelViewCollection != null)
                    {
                        sequenceModelViewCollection.ClearCollection();
                    }
                    if (presetModelViewCollection != null)
                    {
                        presetModelViewCollection.ClearCollection();
                    }
                    controlStationModelViewCollection = null;
                    controlStationSensorModelViewCollection = null;
                    daylightingRegionModelViewCollection = null;
                    deviceGroupModelViewCollection = null;
                    enclosureModelViewCollection = null;
                    integrationPortAreaAssociationModelViewCollection = null;
                    lineItemModelViewCollection = null;
                    partitionWallModelViewCollection = null;
                    processorSystemModelViewCollection = null;
                    sensorModelViewCollection = null;
                    shadeGroupModelViewCollection = null;
                    switchLegModelViewCollection = null;
                    switchLegGroupModelViewCollection = null;
                    telnetPortAreaAssociationModelViewCollection = null;
                    zoneModelViewCollection = null;
                    zonesCollection = null;
                    spectrumZoneCollection = null;
                    templatedAndNonTemplatedAreaCollection = null;
                    instanceAndNonTemplatedAreaCollection = null;
                    normalAreaCollection = null;
                    smartLampModelViewCollection = null;
                    emitterModelViewCollection = null;
                    sceneModelViewCollection = null;
                    sequenceModelViewCollection = null;
                    presetModelViewCollection = null;
                    zoneLayerModelViewCollection = null;
                    oblaniaZoneModelViewCollection = null;
                    enclosureMVCollectionFilteredOnLinkType = null;
                    areaMVCollectionFilteredOnEnclosures = null;
                    deviceModelViewCollection = null;
                    nonBallastDeviceModelViewColleciton = null;
                }                
                isDisposed = true;
            }
        }

        #endregion IDispose
    }
}
