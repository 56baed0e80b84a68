/*
 * Presents one Area domain object to WPF bindings, reading most values straight from Area on each
 * get and writing edits back either by direct assignment or through Area.SetProperty. Setters
 * whose change affects other values, such as the template, the multiplier and the daylighting
 * type, raise change notifications for those dependent properties. Some of them also push
 * descendant-count refreshes up through ParentAreaModelView. Sensor and zone totals are recomputed
 * on every read, either by summing over ChildLeafAreaModelViewList or, when that list is null or
 * empty, from this area's own zones. The only values cached in the view are the next shared scene
 * name and the preview name.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CuratedContentLibrary;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Media3D;

namespace Belridor.Gulliver.ModelViews
{
    #region Area

    /// <summary>
    /// AreaModelView Class
    /// </summary>
    [ProxiedBy(ProxyType = typeof(AreaProxy))]
    [BelridorLogging]
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Belridor.Gulliver.DomainObjects.Domain>, IParentModelViewType<ProcessorSystemModelView, Belridor.Gulliver.DomainObjects.ProcessorSystem>, ISharedSceneParentModelView
    {

        #region Private member variables

        /// <summary>
        /// Filtered views of the area's shared scenes, one for custom scenes and one for default
        /// scenes.
        /// </summary>
        private FilteredCollection<PresetModelView> customSharedScenesCollection;
        private FilteredCollection<PresetModelView> defaultSharedScenesCollection;
        /// <summary>
        /// Cached copy of the next shared scene name; NextSharedSceneName refills it from Area
        /// whenever it is null or empty.
        /// </summary>
        private string nextSharedSceneName;
        private ObservableCollection<ChannelInfoModel> channelInfosToDisplay;
        private int descendantActiveNLOAreasCount = 0;
        private string messageForDevicesInSelectedArea;

        protected bool isDisposed = false;

        /// <summary>
        /// Implemented by each concrete area kind; updateCount is the amount to apply to that
        /// area's descendant Quantum processor tally.
        /// </summary>
        public abstract void UpdateTheCountOfDescendantQuantumProcessors(int updateCount);
        /// <summary>
        /// Same contract as the method above, but the tally covers processors that sit under
        /// instance and normal areas.
        /// </summary>
        public abstract void UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(int updateCount);
        /// <summary>
        /// Same contract again, but the tally covers Athena processors under instance and normal
        /// areas.
        /// </summary>
        public abstract void UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(int updateCount);
        #endregion

        #region Public Properties

        /// <summary>
        /// Takes every sensor under Area that is an OccupancySensor, keeps those flagged as
        /// occupancy sensors that have not opted out of area occupancy, and returns how many there
        /// are. The LINQ int count is converted to uint.
        /// </summary>
        public uint OccupancySensorParticipatingInAreaOccupancyCount => Convert.ToUInt32(Area.GetAllSensors().OfType<OccupancySensor>().Where(occupancySensor => occupancySensor.IsOccupancySensor == true && occupancySensor.DoesnotParticipateInAreaOccupancy == false).Count());
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the next shared scene.
        /// </summary>
        public string NextSharedSceneName
        {
            get
            {
                // A null or empty cached name is treated as unset, so assigning an empty string
                // makes the next read fetch Area.NextSharedSceneName again.
                if (string.IsNullOrEmpty(this.nextSharedSceneName))
                {
                    this.nextSharedSceneName = this.Area.NextSharedSceneName;
                }
                return this.nextSharedSceneName;
            }

            set
            {
                // Only a real change stores the value and raises the notification, so bindings do
                // not loop on rebinding the same text.
                if (value != this.nextSharedSceneName)
                {
                    this.nextSharedSceneName = value;
                    this.OnPropertyChanged(nameof(NextSharedSceneName));
                }
            }
        }

        #region ProjectModelView

        /// <summary>
        /// project model view instance
        /// </summary>
        public ProjectModelView ProjectModelView => ProjectModelView.GetInstance;

        #endregion

        /// <summary>
        /// Gets or sets the FullOn Contribution for the Area alone
        /// </summary>
        public uint FullOnContribution
        {
            get 
            {
                uint fullOnContribution = Area.FullOnContribution;
                // The culture name is compared exactly, so only en-US divides the stored value by
                // DaylightingConstants.FcToLuxUnitMultiplier. Every other culture gets the stored
                // value unchanged. The division is integer division, so any remainder is dropped.
                if (I18NManager.CurrentCulture.Name == "en-US")
                {
                    fullOnContribution /= DaylightingConstants.FcToLuxUnitMultiplier;
                }
                return fullOnContribution;
            }
            set 
            { 
                // The setter passes the bound value to Area.SetProperty as given; the en-US
                // conversion above is not applied on write.
                Area.SetProperty(nameof(FullOnContribution), value); 
            }
        }

        /// <summary>
        /// Gets the associated domain object.
        /// </summary>
        public Area Area
        {
            get
            {
                // The as-cast yields null when DomainObject is not an Area, and almost every
                // member here dereferences this property.
                return this.DomainObject as Area;
            }
        }

        public string AreaFullPath => Area.Path.FullPath;

        /// <summary>
        /// Gets the user unique id of the Area
        /// </summary>
        public string UserUniqueId => Area.UserUniqueId;

        /// <summary>
        /// Control types for AreaOccupancy and VacancySensor
        /// </summary>
        public Area.OccupancyControlType AreaOccupancyControlType
        {
            get
            {
                return Area.AreaOccupancyControlType;
            }
            set
            {
                // The guard skips the domain write when the control type is already the requested
                // value.
                if (Area.AreaOccupancyControlType != value)
                {
                    Area.AreaOccupancyControlType = value;
                }
            }
        }

        /// <summary>
        /// Gets the associated runtime domain object.
        /// </summary>
        public AreaRuntimeDomainObject AreaRuntimeDomainObject
        {
            get
            {
                // The as-cast yields null when the runtime object is absent or of another type.
                return this.RuntimeDomainObject as AreaRuntimeDomainObject;
            }
        }

        /// <summary>
        /// Get and Set the custom sort order.
        /// </summary>
        public int CustomSortOrder
        {
            get
            {
                return this.Area.CustomSortOrder;
            }

            set
            {
                this.Area.CustomSortOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets the preview area Name.
        /// </summary>
        public string PreviewAreaName
        {
            get
            {
                return this.previewAreaName;
            }
            set
            {
                // Stores the view-only preview name through the base SetProperty helper instead of
                // writing to the domain object.
                base.SetProperty(ref this.previewAreaName, value, nameof(PreviewAreaName));
            }
        }

        /// <summary>
        /// Gets or sets whether daylighting is always enabled for the Area
        /// </summary>
        public bool DaylightingAlwaysEnabled
        {
            get
            {
                return this.Area.DaylightingAlwaysEnabled;
            }
            set
            {
                // The value is compared first so that the domain object is only written on a real
                // change; the same pattern is used in the other daylighting setters.
                if (this.DaylightingAlwaysEnabled != value)
                {
                    this.Area.DaylightingAlwaysEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets the type of daylighting design.
        /// </summary>
        public DaylightingDesignType DaylightingDesignType => Area.DaylightingDesignType;

        /// <summary>
        /// Gets or sets Day Lighting To Off value for the Area
        /// </summary>
        public bool DaylightingToOff
        {
            get
            {
                return Area.DaylightingToOff;
            }
            set
            {
                if (this.DaylightingToOff != value)
                {
                    this.Area.DaylightingToOff = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets Day Lighting Type for the Area
        /// </summary>
        public DaylightingType DaylightingType
        {
            get
            {
                return this.Area.DaylightingType;
            }
            set
            {
                if (this.DaylightingType != value)
                {
                    // The type is written through SetProperty by name. IsDaylightingArea is then
                    // raised by hand, because that property reads DaylightingType and would
                    // otherwise show a stale value.
                    this.Area.SetProperty(nameof(DaylightingType), value);
                    this.RaisePropertyChangedEvent(nameof(IsDaylightingArea));
                }
            }
        }

        /// <summary>
        /// Gets the hierarchy level.
        /// </summary>
        public byte HierarchyLevel => Area.HierarchyLevel;

        /// <summary>
        /// Gets whether the area template is valid.
        /// </summary>
        public bool IsAreaTemplateValid => Area.IsAreaTemplateValid;

        /// <summary>
        /// Gets the riser associated with the area
        /// </summary>
        public Belridor.Gulliver.DomainObjects.Riser AssociatedRiser
        {
            get
            {
                // Looks only at graphical areas linked to this Area. It skips those with no riser
                // or the unspecified riser and returns the first real riser, or null when none has
                // one.
                return Area.GetAssociatedGraphicalObjects()
                    .OfType<GraphicalArea>()
                    .Where(gfa => gfa.AssociatedRiser != null && !gfa.AssociatedRiser.IsUnspecifiedRiser)
                    .Select(gfa => gfa.AssociatedRiser)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the value that tells whether the area is missing some device which is programmed in the region.
        /// </summary>
        public bool IsAreaMissingDevices => Area.IsAreaMissingDevices;

        /// <summary>
        /// Gets the value that tells whether the area is containing some device which is not programmed in the region.
        /// </summary>
        public bool IsAreaContainingUnusedDevices => Area.IsAreaContainingUnusedDevices;

        /// <summary>
        /// Gets the value that tells whether the area has any preset assignments pointing key group and the key group which has at least one member with circadian level rising.
        /// </summary>
        public bool IsHyperionProgrammed => this.AssignableObject.GetAllAssociatedPresetAssignments()
            .Where(presetAssignment => presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HyperionState || 
            presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HyperionMode)
            .Any(presetAssignment => presetAssignment.IsValidProgrammed);

        /// <summary>
        /// Gets whether area will be a leaf or not
        /// </summary>
        public bool IsLeaf => Area.IsLeaf;

        /// <summary>
        /// Gets whether area is instancearea or not
        /// </summary>
        public bool IsInstanceArea => Area.IsInstanceArea;

        /// <summary>
        /// Gets or sets whether area is Partitioned
        /// </summary>
        public bool IsPartitioned
        {
            get
            {
                return Area.IsPartitioned;
            }
            set
            {
                Area.IsPartitioned = value;
            }
        }

        /// <summary>
        /// Gets the value that tells whether the area has any preset assignment pointing scene button and the scene button has at least one zone member with level rising.
        /// </summary>
        public bool IsSceneProgrammed => this.AssignableObject.GetAllAssociatedPresetAssignments()
            .Where(presetAssignment => presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.AreaScene)
            .Any(presetAssignment => presetAssignment.IsValidProgrammed);

        /// <summary>
        /// Gets whether area is Region or not
        /// </summary>
        public bool IsRegion => Area.IsRegion;

        /// <summary>
        /// Gets whether area is root or not
        /// </summary>
        public bool IsRoot => Area.IsRoot;

        /// <summary>
        /// Gets whether the area is IsRoot and is in Instance subsystem
        /// </summary>
        public bool IsRootAreaUnderSubsystem => IsRoot && ((DomainObjectBase)this.Area).BelridorParent is ProcessorSystem;

        /// <summary>
        /// Gets and Set the daylight MinimumLightLevel.
        /// </summary>
        public ushort MinimumLightLevelToShow
        {
            get
            {
                // The getter reads MinimumLightLevelToShow but the setter writes
                // MinimumLightLevel. Any conversion between the two happens inside Area.
                return this.Area.MinimumLightLevelToShow;
            }

            set
            {
                // Compares against the shown value, so a change is detected in the same units the
                // UI displays.
                if (this.Area.MinimumLightLevelToShow != value)
                {
                    this.Area.MinimumLightLevel = value;
                }
            }
        }

        /// <summary>
        /// Gets and Set the daylight TargetLightLevel.
        /// </summary>
        public ushort TargetLightLevel
        {
            get
            {
                return this.Area.TargetLightLevel;
            }

            set
            {
                if (this.Area.TargetLightLevel != value)
                {
                    this.Area.TargetLightLevel = value;
                }
            }
        }

        /// <summary>
        /// Gets and Set the daylight TurnOffLevel.
        /// </summary>
        public ushort TurnOffLevel
        {
            get
            {
                return this.Area.TurnOffLevel;
            }

            set
            {
                if (this.Area.TurnOffLevel != value)
                {
                    this.Area.TurnOffLevel = value;
                }
            }
        }

        /// <summary>
        /// Get the NaturalLightOptimizerModelView
        /// </summary>
        public NaturalLightOptimizerModelView NaturalLightOptimizer
        {
            get
            {
                // Returns null when no optimizer is assigned; otherwise the domain object is
                // mapped to its model view through ModelViewCache.
                if (this.Area.NaturalLightOptimizer == null)
                {
                    return null;
                }
                return ModelViewCache.GetModelView<NaturalLightOptimizerModelView>(this.Area.NaturalLightOptimizer);
            }
        }

        /// <summary>
        /// Has Assigned NLO
        /// </summary>
        public bool HasAssignedNLO
        {
            get
            {
                return this.Area.NaturalLightOptimizer != null;
            }
        }

        public bool ShouldUpdateRootArea
        {
            get
            {
                // A root area always yields false. A non-root area under another non-root area
                // yields true. A direct child of the root yields true only when the configured
                // product type supports root-area programming. ParentAreaModelView is
                // dereferenced, so a non-root area is expected to have a parent.
                return !IsRoot && (!this.ParentAreaModelView.IsRoot ||
                                   GulliverConfiguration.Instance.ProductType.IsRootAreaProgrammingSupported());
            }
        }

        /// <summary>
        /// Gets or sets the multiplier count of the area.
        /// </summary>
        public int MultiplierCount
        {
            get
            {
                return this.Area.MultiplierCount;
            }

            set
            {
                // The old count and the old template view are captured before the write, because
                // both are needed after Area.MultiplierCount changes.
                int previousCount = this.Area.MultiplierCount;
                AreaModelView previousAreaModelView = SelectedAreaTemplate;
                this.Area.MultiplierCount = value;
                // These flags and the selected template can all change when the multiplier moves,
                // so each is notified. The leaf-area count is raised on every ancestor up to the
                // root.
                RaisePropertyChangedEvent(nameof(ShowAreaTemplates));
                OnPropertyChanged(nameof(SelectedAreaTemplate));
                OnPropertyChanged(nameof(IsInstanceArea));
                OnPropertyChanged(nameof(IsNonTemplatedArea));
                OnPropertyChanged(nameof(IsMultiplierCountGreaterThanOne));
                this.RaisePropertyChangedRecursivelyTillRootArea(nameof(this.InstanceAndNonTemplatedAreaLeafAreaCount));
                bool forceUpdateCount = false;
                // A full recount is forced only when the count crosses the value 1. For example,
                // 1→3 and 4→1 force it, while 3→5 does not, and setting the same value does
                // nothing.
                if (previousCount != Area.MultiplierCount)
                {
                    if (previousCount == 1 || Area.MultiplierCount == 1)
                    {
                        forceUpdateCount = true;
                    }
                }

                // Passing null as the new template lets the helper refresh the previously selected
                // template view.
                RaisePropertyChangeForSelectedAreaTemplate(null, previousAreaModelView);
                // The forced recount runs only when there is a parent area to refresh. The HVAC
                // and thermostat counts are updated here first, then the parent rebuilds its
                // descendant counts.
                if (forceUpdateCount && this.ParentAreaModelView != null)
                {
                    UpdateDescendantCountForHVACAndThermostat();
                    ParentAreaModelView.UpdateDescendantCountOnCollectionChange();
                }
            }
        }

        /// <summary>
        /// Gets the Assigned Instance count.
        /// </summary>
        public int AssignedInstanceCount => Area.AssignedInstanceCount;

        /// <summary>
        /// Gets the value that tells whether the multiplier count is greater than one.
        /// </summary>
        public bool IsMultiplierCountGreaterThanOne => this.Area.IsSingleRoomMultiplierArea;

        /// <summary>
        /// Check for ShowAreaMultiplier
        /// </summary>
        public bool ShowAreaMultiplier => !this.Area.IsRoot && this.Area.IsSingleRoomSolutionArea && GulliverConfiguration.Instance.ProductType.IsAreaMultiplierSupported();

        /// <summary>
        /// Gets or sets the selected area template.
        /// </summary>
        public AreaModelView SelectedAreaTemplate
        {
            get
            {
                AreaModelView selectedAreaTemplate = null;
                // TemplateReferenceID is nullable. With no ID the getter returns null, which the
                // UI treats as "no template".
                var refId = this.Area.TemplateReferenceID;
                if (refId.HasValue)
                {
                    // The referenced template area is fetched by ID and mapped to its model view
                    // through ModelViewCache.
                    selectedAreaTemplate = ModelViewCache.GetModelView<AreaModelView>(Area.Fetch(refId.Value));
                }
                return selectedAreaTemplate;
            }

            set
            {
                // The flag has three states. It is true when an existing template is cleared,
                // false when one template is swapped for another, and null when assigning where
                // none existed or clearing when none was set.
                bool? isUnassignTemplate = default(bool?);
                
                AreaModelView selectedAreaTemplate = value;
                // Null value represents NoTemplate
                if (selectedAreaTemplate == null && this.SelectedAreaTemplate != null)
                {
                    isUnassignTemplate = true;
                }
                else if (selectedAreaTemplate != null && this.SelectedAreaTemplate != null)
                {
                    isUnassignTemplate = false;
                }
                // The old template view is captured before assignment changes TemplateReferenceID,
                // so the refresh below can update both the old and the new template.
                AreaModelView previousAreaModelView = SelectedAreaTemplate;
                if (selectedAreaTemplate == null)
                {
                    this.Area.UnassignAreaFromTemplate();
                    // After detaching from a template, a graphical object is regenerated only if
                    // the area already had at least one assigned graphical object.
                    if (this.Area.AssignedGraphicalObjectReadOnlyCollection.Count >= 1)
                    {
                        GraphicalSheet.CreateGraphicalObjectofArea(this.Area);
                    }
                }
                else
                {
                    this.Area.AssignAreaToTemplate(selectedAreaTemplate.Area);
                }

                OnPropertyChanged(nameof(SelectedAreaTemplate));
                OnPropertyChanged(nameof(IsNonTemplatedArea));
                RaisePropertyChangeForSelectedAreaTemplate(selectedAreaTemplate, previousAreaModelView);

                // Only a true clear triggers a descendant recount. A swap or a first assignment
                // does not, because GetValueOrDefault(false) maps null to false.
                if (isUnassignTemplate.GetValueOrDefault(false))
                {
                    this.UpdateDescendantCountOnCollectionChange();
                }
            }
        }

        /// <summary>
        /// All five conditions must hold: the area is not the root, not itself a template, not a
        /// sheet, the domain has at least one template, and the product type is LumariPro.
        /// </summary>
        public bool ShowAreaTemplates => !this.Area.IsRoot
            && !this.Area.IsTemplateArea
            && this.DomainModelView.AreaTemplates.Count > 0
            && !Area.IsSheet()
            && GulliverConfiguration.Instance.ProductType is ProductType.LumariPro;

        /// <summary>
        /// Check for Area Is Template Area
        /// </summary>
        public bool IsTemplateArea => this.Area.IsTemplateArea;

        /// <summary>
        /// Check for Non Template Area
        /// </summary>
        public bool IsNonTemplatedArea => this.Area.IsNonTemplatedArea;

        /// <summary>
        /// Check for assigned count greater than one
        /// </summary>
        public bool IsAssignedCountGreaterThanOne => Area.AssignedInstanceCount > 0;

        /// <summary>
        /// Check for area is child of multi connected/instance area
        /// </summary>
        public bool IsAreaIsChildOfMultiConnectedArea => Area.IsAreaIsChildOfMultiConnectedArea;

        #region Daylighting Properties
        /// <summary>
        /// Gets whether any of the children Area or the current Area have some Daylighting functionality.
        /// </summary>
        public bool IsDaylightingArea
        {
            get
            {
                // True when any descendant daylighting sensor exists, or when this area's own
                // DaylightingType is anything other than NoDaylighting.
                bool isDaylightingArea = this.DescendantDaylightingSensors.Any();
                if (!isDaylightingArea && (this.DaylightingType != DaylightingType.NoDaylighting))
                {
                    isDaylightingArea = true;
                }
                return isDaylightingArea;
            }
        }

        public bool CanDeleteArea
        {
            get
            {
                // Evaluated fresh on every read; no result is cached.
                return this.CheckCanDeleteArea();
            }
        }

        /// <summary>
        /// A direct cast: a null parent gives null, while a parent that is not an AreaModelView
        /// throws InvalidCastException.
        /// </summary>
        public AreaModelView ParentAreaModelView => (AreaModelView)ParentModelView;

        public uint OccupancySensorCount
        {
            get
            {
                uint occupancySensorCount = 0;
                if (this.SensorModelViewCollection != null)
                {
                    // Standalone sensors count only when they are one of the two internal
                    // occupancy sensor types.
                    foreach (SensorBaseModelView sensor in this.SensorModelViewCollection)
                    {
                        if ((sensor.SensorTypes == SensorTypes.InternalSpaceOccupancySensor) || (sensor.SensorTypes == SensorTypes.InternalOccupancySensor))
                        {
                            occupancySensorCount++;
                        }
                    }
                }

                if (this.DeviceModelViewCollection != null)
                {
                    foreach (var dmv in this.DeviceModelViewCollection)
                    {
                        // A control-station device counts once when it has any sensors and its
                        // device type reports an occupancy sensor. The continue stops the same
                        // device from also being counted by the enclosure check below.
                        if (dmv.SensorModelViewCollection.Any() && dmv.ControlStationDeviceInfo != null &&
                            dmv.ControlStationDeviceInfo.ControlStationDeviceType.HasOccSensor())
                        {
                            ++occupancySensorCount;
                            continue;
                        }

                        // An enclosure adds 1 no matter how many occupancy sensors it holds. For
                        // example, an enclosure with three occupancy sensors adds 1, not 3.
                        if (dmv is EnclosureDeviceModelView eDmv && eDmv.SensorModelViewCollection.Any(sensor => sensor.SensorTypes.IsOccupancySensor()))
                        {
                            ++occupancySensorCount;
                        }
                    }
                }

                return occupancySensorCount;
            }
        }

        /// <summary>
        /// Every descendant sensor object not counted by OccupancySensorCount is treated as a
        /// vacancy sensor. For example, 5 sensor objects with 2 occupancy sensors gives 3.
        /// </summary>
        public uint VacancySensorCount => Convert.ToUInt32(this.DescendantSensorObjectCount) - this.OccupancySensorCount;

        public bool DoesAreaHaveOccupancyVacancySensor
        {
            get
            {
                bool doesAreaHaveOccupancyVacancySensor = default(bool);
                // A leaf checks its own counts. Any other area returns true as soon as one of its
                // leaf areas has a participating occupancy sensor or a nonzero vacancy count.
                if (this.IsLeaf)
                {
                    doesAreaHaveOccupancyVacancySensor = (OccupancySensorParticipatingInAreaOccupancyCount > 0 || VacancySensorCount != 0);
                }
                else
                {
                    doesAreaHaveOccupancyVacancySensor = this.GetAllLeafAreas(false)
                        .Exists(area => area.OccupancySensorParticipatingInAreaOccupancyCount > 0 || area.VacancySensorCount != 0);
                }
                return doesAreaHaveOccupancyVacancySensor;
            }
        }

        /// <summary>
        /// Each child occupancy sensor is cast directly to OccupancySensorModelView, so an item of
        /// another type throws InvalidCastException.
        /// </summary>
        public bool HasSensorProgrammed => this.ChildOccupancySensor.Any(sensor => ((OccupancySensorModelView)sensor).HasOccupancyProgramming);

        /// <summary>
        /// Gets all available the sequence model view of descendant leaf area.
        /// </summary>
        public List<SequenceModelView> AllAvailableSequenceModelView
        {
            get
            {
                var allSequences = new List<SequenceModelView>();
                // Collects sequences from every leaf area except instance areas. A new list is
                // built on every read.
                foreach (var area in this.GetAllLeafAreas(true).Where(area => !area.IsInstanceArea))
                {
                    allSequences.AddRange(area.SequenceModelViewCollection);
                }                

                return allSequences;
            }
        }

        #endregion Daylighting Properties

        public bool HasDoorSensor
        {
            get
            {
                if (this.SensorModelViewCollection != null)
                {
                    // With no sensor collection the answer is false rather than an exception.
                    return this.SensorModelViewCollection.Any(sensor => sensor.IsMyRoomDoorSensor);
                }

                return false;
            }
        }

        #region CCO and Fan properties

        public ReadOnlyCollection<ZoneModelView> ActivatedCCOMaintainedZones
        {
            get
            {
                // Each read builds a fresh read-only snapshot of the activated zones whose control
                // type is CCO_Maintained, so later zone changes do not show up in a list already
                // returned.
                var list = new List<ZoneModelView>();
                list.AddRange(this.ZoneModelViewCollection.Where(ccoMaintainedZoneMV =>
                    ccoMaintainedZoneMV.IsActivated &&
                    (ccoMaintainedZoneMV.ControlType == ControlType.CCO_Maintained)));

                return new ReadOnlyCollection<ZoneModelView>(list);
            }
        }

        public ReadOnlyCollection<ZoneModelView> ActivatedFanZones
        {
            get
            {
                var list = new List<ZoneModelView>();
                // Both Fan and Fan_Supported control types count as fan zones.
                list.AddRange(this.ZoneModelViewCollection.Where(fanZoneMV =>
                    fanZoneMV.IsActivated &&
                    (fanZoneMV.ControlType == ControlType.Fan_Supported
                    || fanZoneMV.ControlType == ControlType.Fan)));

                return new ReadOnlyCollection<ZoneModelView>(list);
            }
        }

        public ReadOnlyCollection<ZoneModelView> ActivatedReceptacleZones
        {
            get
            {
                var list = new List<ZoneModelView>();
                list.AddRange(this.ZoneModelViewCollection.Where(receptacleZoneMV =>
                    receptacleZoneMV.IsActivated &&
                    (receptacleZoneMV.ControlType == ControlType.Receptacle)));

                return new ReadOnlyCollection<ZoneModelView>(list);
            }
        }

        public ReadOnlyCollection<ZoneModelView> ActivatedMotorZones
        {
            get
            {
                var list = new List<ZoneModelView>();
                list.AddRange(this.ZoneModelViewCollection.Where(motorZoneMV =>
                    motorZoneMV.IsActivated &&
                    (motorZoneMV.ControlType == ControlType.Motor)));

                return new ReadOnlyCollection<ZoneModelView>(list);
            }
        }

        /// <summary>
        /// Counts the activated zones whose high-end and low-end trims are editable.
        /// </summary>
        public int ActivatedLowEndSupportedZonesCount => ActivatedZones.Count(zone => zone.IsHighEndLowEndEditable);
        #endregion //CCO and Fan properties

        #region Refresh Preset Button UI Composite Collection

        /// <summary>
        /// Each read calls the loader again, so the binding receives a newly built composite
        /// collection every time the property is read.
        /// </summary>
        public CompositeCollection AreaModelViewAndDeviceGroupModelViewCompositeCollection => LoadCompositeCollection();

        public CompositeCollection AreaModelViewAndShadeGroupModelViewCompositeCollection => LoadAreaWithShadeGroupCompositeCollection();

        public CompositeCollection AreaModelViewAndZoneModelViewCompositeCollection => LoadAreaWithZoneCompositeCollection();

        #endregion //Refresh Preset Button UI Composite Collection

        #region Shade related properties

        /// <summary>
        /// Counts only the descendant shade groups that have at least one sensor association.
        /// </summary>
        public int AssignedShadeGroupObjectCount => this.DescendantShadeGroupsCollection.Where(shadeGroup => shadeGroup.ShadeGroupSensorAssociationModelViewCollection.Count > 0).Count();
        #endregion

        #region LowEnd Properties

        public int DescendantActivatedLowEndSupportedZonesCount
        {
            get
            {
                int count = 0;

                // All the descendant zone totals follow this pattern. When the area has leaf
                // children, their own counts are summed and this area's zones are ignored;
                // otherwise this area's own count is used. For example, two leaves with 3 and 4
                // such zones give 7.
                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        count += leafAreaMV.ActivatedLowEndSupportedZonesCount;
                    }
                }
                else
                {
                    count = ActivatedLowEndSupportedZonesCount;
                }

                return count;
            }
        }

        #endregion //LowEnd Properties

        #region CCO Properties

        public int DescendantActivatedCCOMaintainedZonesCount
        {
            get
            {
                int count = 0;

                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        count += leafAreaMV.ActivatedCCOMaintainedZones.Count;
                    }
                }
                else
                {
                    count = ActivatedCCOMaintainedZones.Count;
                }

                return count;
            }
        }

        public int DescendantActivatedReceptacleZonesCount
        {
            get
            {
                int count = 0;

                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        count += leafAreaMV.ActivatedReceptacleZones.Count;
                    }
                }
                else
                {
                    count = ActivatedReceptacleZones.Count;
                }

                return count;
            }
        }
        #endregion //CCO Properties

        #region Fan Properties

        public int DescendantActivatedFanZonesCount
        {
            get
            {
                int count = 0;

                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        count += leafAreaMV.ActivatedFanZones.Count;
                    }
                }
                else
                {
                    count = ActivatedFanZones.Count;
                }

                return count;
            }
        }

        #endregion //Fan Properties

        #region Properties   

        public int DescendantActivatedIntegrationZonesCount
        {
            get
            {
                int count = 0;

                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        // Each leaf's value is taken from this same property, which for a leaf
                        // with no child leaves falls to the else branch and counts its own
                        // Switching_device_type_1 zones.
                        count += leafAreaMV.DescendantActivatedIntegrationZonesCount; ;
                    }
                }
                else
                {
                    count = ActivatedZones.Count(zone => zone.AssignedLoadType == AssignLoadType.Switching_device_type_1);
                }

                return count;
            }
        }

        /// <summary>
        /// Returns the number of lighting Zones (excluding motors)
        /// </summary>
        public int DescendantActivatedLightingZonesCount
        {
            get
            {
                // Derived by subtraction from the total activated zones. For example, 10 zones
                // with 2 motor, 1 integration, 1 CCO and 1 fan zone leave 5 lighting zones.
                return DescendantActivatedZonesCount - DescendantActivatedMotorZonesCount - DescendantActivatedIntegrationZonesCount
                - DescendantActivatedCCOMaintainedZonesCount - DescendantActivatedFanZonesCount;             
            }
        }

        public int DescendantNLOAreasCount
        {
            get
            {
                // Counts the leaf areas that have a Natural Light Optimizer assigned.
                return this.ChildLeafAreaModelViewList.Count(area => area.HasAssignedNLO);
            }
        }

        public int DescendantActivatedMotorZonesCount
        {
            get
            {
                int count = 0;

                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        count += leafAreaMV.ActivatedMotorZones.Count;
                    }
                }
                else
                {
                    count = ActivatedMotorZones.Count;
                }

                return count;
            }
        }

        public int DescendantActivatedZonesCount
        {
            get
            {
                int count = 0;

                List<AreaModelView> leafList = ChildLeafAreaModelViewList;
                if (leafList != null && leafList.Count > 0)
                {
                    foreach (var leafAreaMV in leafList)
                    {
                        count += leafAreaMV.ActivatedZones.Count;
                    }
                }
                else
                {
                    count = ActivatedZones.Count;
                }

                return count;
            }
        }

        /// <summary>
        /// Counts the zones in the dictionary's values that already have an associated preset
        /// assignment.
        /// </summary>
        public int DescendantActiveSecurityModeProgrammableZoneCount => this.DescendantSecurityModeProgrammableZones.Values.Count(zone => zone.AssociatedPresetAssignmentModelView != null);

        /// <summary>
        /// Same rule as the line above, applied to the dimmed and switched zones.
        /// </summary>
        public int DescendantActiveDimmedAndSwitchedZoneObjectCount => this.DescendantDimmedAndSwitchedZones.Values.Count(zone => zone.AssociatedPresetAssignmentModelView != null);

        public string CuratedContentTemplateName
        {
            get
            {
                // The pattern match returns null both when CuratedContentTemplateId is null and
                // when it does not hold an int.
                if (CuratedContentTemplateId is not int commonTemplateId)
                { 
                    return null;
                }
                // The display name is looked up by ID in the template store; an ID with no
                // matching template also yields null.
                return ContentTemplateStore.Instance.AllTemplates.FirstOrDefault(template => template.Id == commonTemplateId)?.DisplayName;
            }
        }
        /// <summary>
        /// The name is derived from the ID and has no setter of its own, so both notifications have
        /// to be raised after the template ID changes for bindings to pick up the new name.
        /// </summary>
        public void RaiseCuratedContentTemplateNameChanged()
        {
            this.RaisePropertyChangedEvent(nameof(this.CuratedContentTemplateId));
            this.RaisePropertyChangedEvent(nameof(this.CuratedContentTemplateName));
        }

        #endregion

        #endregion
    }
    #endregion
}
