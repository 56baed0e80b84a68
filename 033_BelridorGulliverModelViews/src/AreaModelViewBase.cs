/*
 * Keeps the state behind one area node of the design tree. That state is three things: cached
 * totals of descendant objects, lazily built filtered views of descendant zones and devices, and
 * per-parameter pairs of a shared value with an "is varying" flag. Most totals begin at the
 * int.MinValue marker, are calculated on first read, and are then moved by deltas that handlers
 * push from the changed area through ParentAreaModelView to the root. Child collections live in
 * the AreaEssentialState given to the constructor, so it must exist before InitializeMyself runs.
 * InitializeMyself hooks events, seeds the scene values and then fills the initial counts.
 * OnDispose and the Dispose/Reset helpers drop cached views so the next read rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;


namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Abstract base shared by concrete area view models. The virtual members
    /// DescendentZoneCollections, DescendentSwitchLegCollections, OnInitializeMyself and the
    /// GetCountOfDescendant... methods return null, do nothing, or return 0 here, so a derived
    /// class decides what data those steps see.
    /// </summary>
    public abstract class AreaModelViewBase : AreaModelView
    {
        #region Fields
        /// <summary>
        /// Plain counters of assigned and activated ballasts, devices and QSM sensors. Their
        /// setters only store the value and notify; they never forward a change to the parent area.
        /// </summary>
        private int numberOfActivatedBallasts;
        private int numberOfAssignedDevices;
        private int numberOfActivatedDevices;
        private int numberOfAssignedBallasts;
        private int numberOfSensorsAssignedOnQSM;
        private int numberOfSensorsActivatedOnQSM;
        private bool isAnyESNDALiAssignedOnLink;
        /// <summary>
        /// Protected so the SetIsSelectedForExtractingDaliParameterFor... helpers can write it. The
        /// public setter never assigns it directly; it only hands the coerced value to those
        /// helpers.
        /// </summary>
        protected bool? isSelectedForDaliParameterExtraction;
        /// <summary>
        /// Lazily created views over DescendentZoneCollections. A null field means "not built yet".
        /// DisposeFilteredCollections disposes and nulls them, and the next getter call builds a
        /// fresh view.
        /// </summary>
        private FilteredCollection<ZoneModelView> descendantAllZones;
        private FilteredCollection<ZoneModelView> descendantAllHvacZones;
        private FilteredCollection<ZoneModelView> descendantAllSpectrumZones;
        /// <summary>
        /// ICountable caches of descendant objects, also null until built.
        /// DisposeDescendantDeviceProperties and DisposeDescendentCountProperties dispose them and
        /// set them back to null so the next reader rebuilds them from the current tree.
        /// </summary>
        protected ICountable descendantControlStations;
        protected ICountable descendantShadeGroups;
        protected ICountable descendantShadeGroupsVenetianandSawDust;
        protected ICountable descendantInstanceAndNormalAreasShadeGroups;
        private FilteredCollection<ZoneModelView> descendantAllSingleSetPointHvacZones;
        /// <summary>
        /// Backing store for AssignableItemsCollection, created empty on first read when nothing
        /// has been assigned through the setter.
        /// </summary>
        private ObservableCollection<object> assignableItemsCollection;
        protected ICountable descendantSeeTempKeypads;
        protected ICountable descendantCeilingDevices;
        private int assignedZoneObjectCount;
        private int assignedSwitchLegObjectCount;
        private int assignedSensorObjectCount;
        private int assignedSeeTempKeypadCount;
        private int assignedTempSensorCount;
        private int assignedWiredDimmerCount;
        private int descendantActivatedShadeCount;
        private AreaOccupancySettings areaOccupancySettings;
        /// <summary>
        /// Built on first read of ProgrammableDeviceCollection. It is later edited in place by the
        /// processor and device handlers and is set to null in OnDispose.
        /// </summary>
        private DomainObjectModelViewBase.ProgrammableGroupModelViewCollection programmableDeviceGroupsCollection;
        /// <summary>
        /// Snapshot list derived from ProgrammableDeviceCollection.
        /// ResetProgrammableDevicesExceptUnprogrammedDimmers sets it back to null, which makes the
        /// getter rebuild it on the next read.
        /// </summary>
        private List<DomainObjectModelViewBase> programmableDevicesExceptUnProgrammedDimmers;
        private bool? isIntegrationIdExists;
        private bool? adjustDeltaValues;
        private bool? adjustTarget;
        private bool? adjustSetpoints;
        private FilteredCollection<ZoneModelView> descendantDimmedAndSwitchedZones;
        private FilteredCollection<ZoneModelView> descendantFanLoadZones;
        private FilteredCollection<ZoneModelView> descendantZones;
        private FilteredCollection<ZoneModelView> descendantSecurityModeProgrammableZones;
        private FilteredCollection<IDaylightableModelView> descendantLightingDaylightables;
        private FilteredCollection<IZonableModelView> descendantEmergencyZonables;
        private FilteredCollection<ZoneModelView> descendantReceptacleZones;
        protected ICountable descendantDimmedAndSwitchedZonesOnBallast;
        protected ICountable descendantWiredDimmers;
        protected ICountable descendantProgrammableDevices;
        protected ICountable descendantOnlyZones;
        protected ICountable descendantAreaScenes;
        protected ICountable descendantMotorLoadZones;
        protected ICountable descendantDimmedZones;
        protected ICountable descendantContactClosuresZones;
        protected ICountable descendantAllDMXIntegrationZones;
        protected ObservableCollection<SensorBaseModelView> descendantDaylightingSensors;
        protected ICountable descendantReceptaclesZones;
        protected ICountable descendantSensorsForSensorReport;
        protected ObservableCollection<PresetModelView> templateAndNormalSharedSceneCollection;
        protected ObservableCollection<PresetModelView> sharedPresetModelViewCollection;
        /// <summary>
        /// From here the fields mostly come in pairs: a value that the children have in common, and
        /// a bool that is true when the children disagree. InitializeMyself sets many of them to
        /// "varying" with no value for nested areas.
        /// </summary>
        private AssignmentCommandType motorDirectionValue;
        private bool isVaryingMotorDirectionValue;
        private ParameterValueDisplayObject occupancyStateValue;
        private ParameterValueDisplayObject nloStateValue;
        private bool isVaryingOccupancyState;
        private bool isVaryingNLOState;
        private ParameterValueDisplayObject occupiedLevelValue;
        private bool isVaryingOccupiedLevelValue;
        private ParameterValueDisplayObject restoreLevelValueForSwitchedLoads;
        private bool isVaryingRestoreLevelForSwitchedLoads;
        private ParameterValueDisplayObject restoreLevelValue;
        private bool isVaryingRestoreLevelValue;
        private bool isVaryingSwitchedLevelValue;
        private ParameterValueDisplayObject switchedLevelValue;
        private bool isVaryingTrimValue;
        private ParameterValueDisplayObject trimValue;
        private ParameterValueDisplayObject unoccupiedLevelValue;
        private bool isVaryingUnoccupiedLevelValue;
        private ParameterValueDisplayObject colorLevelValue;
        private ParameterValueDisplayObject colorTempLevelValue;
        private bool isVaryingRowIndex;
        private ParameterValueDisplayObject lockedLevelValue;
        private bool isVaryingLockedLevelValue;
        private ParameterValueDisplayObject levelValue;
        private bool isVaryingLevelValue;
        private ParameterValueDisplayObject hyperionStateValue;
        private bool isVaryingHyperionState;
        private ParameterValueDisplayObject hyperionModeValue;
        private bool isVaryingHyperionMode;
        private ParameterValueDisplayObject hvacScheduleStateValue;
        private bool isVaryingHvacScheduleStateValue;
        /// <summary>
        /// Nullable integers for fade, delay, setpoint and delta values. Null here means no common
        /// value is known, which is what InitializeMyself seeds for nested areas.
        /// </summary>
        private int? negativeDeltaValue;
        private int? heatSetPointValue;
        private bool isVaryingHeatSetPointValue;
        private ParameterValueDisplayObject greenOffsetValue;
        private bool isVaryingGreenOffsetValue;
        private int? fadeValue;
        private bool isVaryingFadeValue;
        private int? delayValue;
        private bool isVaryingDelayValue;
        private int? positiveDeltaValue;
        private int? coolSetPointValue;
        private bool isVaryingCoolSetPointValue;
        private bool isVaryingAdjustSetpoints;
        private bool isVaryingColorLevelValue;
        private bool isVaryingColorTempLevelValue;
        /// <summary>
        /// Chroma values compared by IsColorUnaffected against int.MinValue. A null value never
        /// equals int.MinValue in a lifted nullable comparison, so null and int.MinValue mean
        /// different things for that check.
        /// </summary>
        private int? cie1931X;
        private int? cie1931Y;
        private int? cctValue;
        private int? vibrancy;
        private int? colorSwatchTemplateId;
        private int? warmDimCurveId;
        private int? naturalShowObjectId;
        private int? kaleidoDisplayID;
        private bool? isAutoVibrancyOn;
        private bool isVaryingCIE1931XValues;
        private bool isVaryingCIE1931YValues;
        private bool isVaryingCCTValues;
        private bool isVaryingVibrancyValues;
        private bool isVaryingColorSwatchTemplateIDValues;
        private bool isVaryingAutoVibrancyValues;
        private bool isVaryingWarmDimCurveIdValues;
        private bool isVaryingNaturalShowObjectIdValues;
        private bool isVaryingKaleidoDisplayIDValues;
        /// <summary>
        /// Totals that begin at 0 and are changed only through their property setters. None of
        /// these setters forwards the change upward; callers that need ancestor totals adjust each
        /// level themselves.
        /// </summary>
        private int descendantTouchScreenShadeGroupUICount;
        private int descendantTouchScreenZoneUICount;
        private int descendantTemplateActiveLeafAreaCount;
        private int descendantTemplateActiveShadeGroupCount;
        private int descendantTemplateActiveZoneObjectCount;
        private int descendantIntegrationIDZoneCount;
        private int descendantIntegrationIDAreaSceneCount;
        private int descendantIntegrationIDShadeGroupCount;
        private int descendantIntegrationIDPartitionWallsCount;
        private int descendantIntegrationIDHvacComponentCount;
        private int descendantIntegrationIDThermostatModeComponentCount;
        private int descendantIntegrationIDDeviceCount;
        private int descendantIntegrationIDSequenceCount;
        private int descendantIntegrationIDAreaCount;
        private int descendantActiveShadeGroupCount;
        private int descendantActiveNloProgrammedShadeGroupCount;
        private int descendantSensorAssignedSwitchLegCount;
        private int descendantInFixtureDaylightingProgrammedZonableCount;
        private int descendantInFixtureDaylightingZonableCount;
        private int descendantDaliGroupAssignedZonableCount;
        private int descendantActiveContactClosuresZoneObjectCount;
        private int descendantActiveControlDeviceCount;
        private int descendantActiveControlThirdPartyDeviceCount;
        private int descendantActiveSensorAssociationCount;
        private int descendantActiveDMXIntegrationZoneObjectCount;
        private int descendantActiveFanLoadZoneObjectCount;
        private int descendantActiveHvacZoneObjectCount;
        private int descendantActiveHyperionModeCount;
        private int descendantActiveHyperionStateCount;
        private int descendantActiveLeafAreaCount;
        private int descendantActiveMotorLoadZoneObjectCount;
        private int descendantActiveOccGroupCount;
        private int descendantActiveOccGroupWithOccupiedLevelAssignments;
        private int descendantActiveOccGroupWithUnoccupiedLevelAssignments;
        private int descendantActivePartitionWallCount;
        private int descendantActiveZoneObjectCount;
        private int descendantActiveReceptacleZoneCount;
        protected int descendantActiveDimmingDaylightingAreasCount;
        private int? targetSetPoint;
        private bool? isAllSensorDataLoggingEnabled;
        private int descendantActiveSpectrumZoneCount;
        private int descendantAreasHavingBACnetIDCount;
        /// <summary>
        /// Lazy filtered view over DeviceModelViewCollection, built by
        /// EngravableDeviceModelViewCollection with EngravableDevicesFilter.
        /// </summary>
        private ICountable engravableDeviceModelViewCollection;
        private int descendantOrderedEngravedDeviceCount;
        private int descendantOrderedEngravableDeviceCount;
        private int descendantEngravableDeviceCount;
        private int descendantEngravedDeviceCount;
        private bool isControlStationArchitecturalGlassColorChanged;
        private int descendantShadeGroupCount;
        private int descendantLinkAssignableQSObjectCount;
        private int descendantLinkAssignablePowerPanelObjectCount;
        private int descendantLinkAssignableStandaloneDeviceCount;
        private int descendantLinkAssignedQSObjectCount;
        private int descendantLinkAssignedPowerPanelObjectCount;
        private int descendantLinkAssignedStandaloneDeviceCount;
        private bool? isFirmwareUpgradeRequested;
        private bool? isDeviceFirmwareUpgradeRequested;
        private int notInDatabaseDevicesCount;
        private OccupancyGroupModelView occupancyGroupModelView;
        private DaylightingGroupModelView daylightingGroupModelView;
        /// <summary>
        /// Arrays holding one collection per kind of descendant object. Both dispose helpers set
        /// them to null so derived getters can rebuild them.
        /// </summary>
        protected ObservableCollection<ZoneModelView>[] descendentZoneCollections;
        protected ObservableCollection<SceneModelView>[] descendentAreaSceneCollection;
        protected ObservableCollection<SwitchLegModelView>[] descendentSwitchLegCollections;
        protected ObservableCollection<ShadeGroupModelView>[] descendentShadeGroupCollections;
        /// <summary>
        /// Created empty on first read of IntegrableObjectIDs; each entry maps an object type to a
        /// list of ids.
        /// </summary>
        private Dictionary<IntegrableObjectType, List<uint>> integrableObjectIDs;
        /// <summary>
        /// Left null until DescendantOrderedEngravableDeviceCount is first read. That getter then
        /// calls UpdateDescendantOrderedEngravableDeviceCount(0) to build it.
        /// </summary>
        private Dictionary<uint, bool> descendantOrderedEngravableDevices;
        private FilteredCollection<DaylightingRegionModelView> notCalibratedDaylightingRegions;
        protected ICountable descendantDevices;
        private bool isMarkedForDeleted;
        /// <summary>
        /// Starts as an empty list, so FilteredAssignableObjectCollection is never null unless a
        /// caller assigns null through its setter.
        /// </summary>
        private List<DomainObjectModelViewBase> filteredAssignableObjectCollection = new List<DomainObjectModelViewBase>();
        /// <summary>
        /// int.MinValue marks a count that has not been calculated yet. Getters that see it
        /// calculate from scratch, while the Update... methods leave the count alone until then.
        /// The sentinel stops deltas from being added to a value that was never filled in.
        /// </summary>
        protected int descendantAssignedShadesCount = int.MinValue;
        private int selectedRowIndex = int.MinValue;
        private int descendantSensorObjectCount = int.MinValue;
        private int descendantPartitionWallCount = int.MinValue;
        protected int descendantControlDeviceCount = int.MinValue;
        protected int descendantAssignableControlThirdPartyDeviceCount = int.MinValue;
        protected int descendantHvacComponentCount = int.MinValue;
        protected int descendantThermostatModeComponentCount = int.MinValue;
        protected int descendantDimmingDaylightingAreasCount = int.MinValue;
        protected int descendantAthenaProcessorAssignedObjectCount = int.MinValue;
        /// <summary>
        /// Engraving state starts as "fully engraved" and "not ordered" until the recalculation
        /// methods or the protected setters change it.
        /// </summary>
        private bool isChildDevicesEngravedCompletely = true;
        private bool isFaceplateEngravedCompletely = true;
        private bool? areAllChildDevicesOrderedForEngraving = false;
        private int descendantProcessorCount = int.MinValue;
        private int descendantProcessorsCountForInstanceAndNormalAreas = int.MinValue;
        private int descendantAthenaProcessorsCountForInstanceAndNormalAreas = int.MinValue;
        /// <summary>
        /// Ids of descendant areas that have a BACnet ID, along with three dictionaries keyed by
        /// device id that track the engravable, engraved and ordered-engraved devices below this
        /// area.
        /// </summary>
        private List<uint> idCollectionOfAreasHavingBACnetID = new List<uint>();
        private Dictionary<uint, bool> descendantEngravableDevices = new Dictionary<uint, bool>();
        private Dictionary<uint, bool> descendantEngravedDevices = new Dictionary<uint, bool>();
        private Dictionary<uint, bool> descendantOrderedEngravedDevices = new Dictionary<uint, bool>();
        protected int descendantUnassignedPluginPowerSupplyCount = int.MinValue;
        #endregion

        /// <summary>
        /// The constructor only stores the essential state. Everything else is set up later in
        /// InitializeMyself.
        /// </summary>
        protected AreaModelViewBase(AreaEssentialState essentialState)
        {
            // Must be assigned before anything else touches the object, because
            // HookEssentialPropertyChangedEvents and every child-collection property read
            // EssentialState.
            EssentialState = essentialState;
        }

        #region IModelView Implementation
        /// <summary>
        /// Order matters here. Events on the essential state are hooked first, then base
        /// initialization runs, then the branch that depends on the parent kind. After that,
        /// derived setup runs through OnInitializeMyself, and only then are the initial counts
        /// filled in, because those counts enumerate collections that derived classes provide.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // Attaches EssentialState_PropertyChanged. OnDispose removes the same handler through
            // UnhookEssentialPropertyChangedEvents.
            HookEssentialPropertyChangedEvents();

            base.InitializeMyself(domainObject);

            // Only an area nested under another area seeds scene values, watches its own property
            // changes and reports its IDs to the parent. An area directly under the domain instead
            // stores the parent as its DomainModelView.
            if (ParentModelView.ObjectType == ObjectType.Area)
            {
                if (domainObject != null)
                {
                    // Every shared scene value starts as varying with no value, so nothing is
                    // shown as common until children are compared. KaleidoDisplayID is the
                    // exception: it starts at int.MinValue and not varying. Since the other chroma
                    // values are null, IsColorUnaffected reads false right after this seeding.
                    this.isVaryingAdjustSetpoints = true;
                    this.isVaryingColorLevelValue = true;
                    this.isVaryingColorTempLevelValue = true;
                    this.isVaryingCoolSetPointValue = true;
                    this.coolSetPointValue = null;
                    this.isVaryingDelayValue = true;
                    this.delayValue = null;
                    this.isVaryingFadeValue = true;
                    this.fadeValue = null;
                    this.isVaryingGreenOffsetValue = true;
                    this.greenOffsetValue = null;
                    this.negativeDeltaValue = null;
                    this.positiveDeltaValue = null;
                    this.isVaryingHeatSetPointValue = true;
                    this.heatSetPointValue = null;
                    this.isVaryingHvacScheduleStateValue = true;
                    this.hvacScheduleStateValue = null;
                    this.isVaryingLevelValue = true;
                    this.levelValue = null;
                    this.lockedLevelValue = null;
                    this.isVaryingLockedLevelValue = true;
                    this.isVaryingSwitchedLevelValue = true;
                    this.switchedLevelValue = null;
                    this.isVaryingTrimValue = true;
                    this.trimValue = null;
                    this.cie1931X = null;
                    this.cie1931Y = null;
                    this.vibrancy = null;
                    this.colorSwatchTemplateId = null;
                    this.isAutoVibrancyOn = null;
                    this.isVaryingCIE1931XValues = true;
                    this.isVaryingCIE1931YValues = true;
                    this.isVaryingCCTValues = true;
                    this.isVaryingVibrancyValues = true;
                    this.isVaryingAutoVibrancyValues = true;
                    this.isVaryingColorSwatchTemplateIDValues = true;
                    this.isVaryingWarmDimCurveIdValues = true;
                    this.isVaryingNaturalShowObjectIdValues = true;
                    this.kaleidoDisplayID = int.MinValue;
                    this.isVaryingKaleidoDisplayIDValues = false;

                    // The area listens to its own PropertyChanged only in this branch. The handler
                    // reports preset-assignment changes to the parent area and passes name and
                    // path changes down to its descendants.
                    this.PropertyChanged += new PropertyChangedEventHandler(AreaModelView_PropertyChanged);
                    // An area that already has an integration ID, or a BACnet ID, counts itself
                    // once in its parent when it is created. Each call passes +1 and this area's
                    // Id.
                    if (HasIntegrationId)
                    {
                        ParentAreaModelView.UpdateIntegrationIDAreaCount(1, Id);
                    }
                    if (HasBACNetId)
                    {
                        ParentAreaModelView.UpdateCountOfAreaHavingBACnetId(1, Id);
                    }
                }
            }
            else
            {
                // For a top-level area the parent is the domain view. Later notifications such as
                // DoesQuantumOrViveProcessorExists go to this stored DomainModelView, which stays
                // null when the parent is neither an area nor a DomainModelView.
                if (ParentModelView is DomainModelView)
                {
                    this.DomainModelView = (DomainModelView)this.ParentModelView;
                }
            }
            // Derived setup runs here, before the count initializers below. Those initializers
            // read DescendentSwitchLegCollections and other collections that a derived class may
            // still need to prepare.
            OnInitializeMyself();
            // Initial values for the selected gain-group row, the sensor-assigned switch legs,
            // in-fixture daylighting, DALI group assignments, active NLO areas and the
            // Athena-processor-assigned objects.
            InitializeSelectedRowIndexAndDescendantSensorAssignedSwitchLegCountForArea();
            InitializeDescendantInFixtureDaylightingCountsForArea();
            InitializeDescendantDaliGroupAssignedZonableCountForArea();
            InitializeDescendantNLOAreasCountForArea();
            IntializeDescendantAthenaProcessorAssignedObjectCount();
        }

        /// <summary>
        /// Resets the count to 0 before calculating, so any read of the field during
        /// CalculateDescendantAthenaProcessor(true) sees 0 rather than the int.MinValue sentinel.
        /// The calculated result then replaces it.
        /// </summary>
        protected virtual void IntializeDescendantAthenaProcessorAssignedObjectCount()
        {
            descendantAthenaProcessorAssignedObjectCount = 0;
            descendantAthenaProcessorAssignedObjectCount = CalculateDescendantAthenaProcessor(true);
        }

        /// <summary>
        /// Empty by default. Derived classes override it to add their own setup at the point
        /// InitializeMyself reaches it.
        /// </summary>
        protected virtual void OnInitializeMyself()
        {
        }

        /// <summary>
        /// Subscribes EssentialState_PropertyChanged, which is empty here; derived classes override
        /// it to react to changes in the shared child collections.
        /// </summary>
        private void HookEssentialPropertyChangedEvents()
        {
            EssentialState.PropertyChanged += new PropertyChangedEventHandler(EssentialState_PropertyChanged);
        }

        private void UnhookEssentialPropertyChangedEvents()
        {
            EssentialState.PropertyChanged -= new PropertyChangedEventHandler(EssentialState_PropertyChanged);
        }

        protected virtual void EssentialState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #region Overrides
        /// <summary>
        /// Subscribes to the template named by ColorSwatchTemplateID. A missing value or
        /// int.MinValue means "no template". If Fetch returns null for the id, nothing is
        /// subscribed.
        /// </summary>
        private void HookColorSwatchTemplatePropertyChangedEvents()
        {
            if (ColorSwatchTemplateID.HasValue && ColorSwatchTemplateID.Value != int.MinValue)
            {
                ColorSwatchTemplate ct = ColorSwatchTemplate.Fetch((uint)ColorSwatchTemplateID.Value);
                if (ct != null)
                {
                    ct.PropertyChanged += new PropertyChangedEventHandler(ColorSwatchTemplate_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Looks the template up by the current ColorSwatchTemplateID. For that reason it has to
        /// run while the property still holds the id the handler was attached to, which is why the
        /// ColorSwatchTemplateID setter calls it before assigning the new id.
        /// </summary>
        private void UnhookColorSwatchTemplatePropertyChangedEvents()
        {
            if (ColorSwatchTemplateID.HasValue && ColorSwatchTemplateID.Value != int.MinValue)
            {
                ColorSwatchTemplate ct = ColorSwatchTemplate.Fetch((uint)ColorSwatchTemplateID.Value);
                if (ct != null)
                {
                    ct.PropertyChanged -= new PropertyChangedEventHandler(ColorSwatchTemplate_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Tear-down runs in this order: the area's own handlers and caches, the handlers on
        /// daylighting regions, the essential-state hook, the descendant caches of this area and
        /// every ancestor, and the filtered views. Base cleanup runs last.
        /// </summary>
        protected override void OnDispose()
        {
            this.PropertyChanged -= new PropertyChangedEventHandler(AreaModelView_PropertyChanged);
            UnhookColorSwatchTemplatePropertyChangedEvents();
            programmableDeviceGroupsCollection = null;

            // DaylightingRegionsNotCalibrated attaches DaylightingRegion_PropertyChanged to every
            // region. Those handlers are removed here so the regions stop calling back into a
            // disposed area.
            foreach (DaylightingRegionModelView daylightingRegionModelView in this.DaylightingRegionModelViewCollection)
            {
                daylightingRegionModelView.PropertyChanged -= new PropertyChangedEventHandler(DaylightingRegion_PropertyChanged);
            }
            UnhookEssentialPropertyChangedEvents();
            // Ancestor caches also cover this area's objects. They are disposed too, and rebuild
            // without this area the next time they are read.
            DisposeDescendantDevicePropertiesUptoRootArea();
            DisposeFilteredCollections();

            base.OnDispose();
        }
        #endregion Overrides

        #endregion

        #region Properties
        #region Non-Modelviews
        public override int NumberOfSensorsAssignedOnQSM
        {
            get
            {
                return numberOfSensorsAssignedOnQSM;
            }
            set
            {
                if (numberOfSensorsAssignedOnQSM != value)
                {
                    numberOfSensorsAssignedOnQSM = value;
                    OnPropertyChanged("NumberOfSensorsAssignedOnQSM");
                }
            }
        }
        public override int NumberOfSensorsActivatedOnQSM
        {
            get
            {
                return numberOfSensorsActivatedOnQSM;
            }
            set
            {
                if (numberOfSensorsActivatedOnQSM != value)
                {
                    numberOfSensorsActivatedOnQSM = value;
                    OnPropertyChanged("NumberOfSensorsActivatedOnQSM");
                }
            }
        }
        /// <summary>
        /// A change here does more than notify: unless this is the root, the parent's
        /// RefreshESNDALIDeviceState is called so the state above can be re-evaluated.
        /// </summary>
        public override bool IsAnyESNDALIAssignedOnLink
        {
            get
            {
                return isAnyESNDALiAssignedOnLink;
            }
            set
            {
                if (isAnyESNDALiAssignedOnLink != value)
                {
                    isAnyESNDALiAssignedOnLink = value;
                    OnPropertyChanged("IsAnyESNDALIAssignedOnLink");
                    if (!this.IsRoot)
                        this.ParentAreaModelView.RefreshESNDALIDeviceState();
                }
            }
        }

        /// <summary>
        /// The getter returns the protected tri-state field. The setter pushes a value down to
        /// children and up to the parent instead of storing it directly.
        /// </summary>
        public override bool? IsSelectedForExtractingDaliParameter
        {
            get
            {
                return isSelectedForDaliParameterExtraction;
            }

            set
            {
                // A null value from a three-state check box is treated as false. Children are
                // updated first, then the parent.
                if (value == null)
                    value = false;

                SetIsSelectedForExtractingDaliParameterForChild(value);
                SetIsSelectedForExtractingDaliParameterForParent(value);

            }
        }

        public override int NumberOfAssignedBallasts
        {
            get
            {
                return numberOfAssignedBallasts;
            }
            set
            {
                if (numberOfAssignedBallasts != value)
                {
                    numberOfAssignedBallasts = value;
                    OnPropertyChanged("NumberOfAssignedBallasts");
                }
            }
        }

        public override int NumberOfActivatedDevices
        {
            get
            {
                return numberOfActivatedDevices;
            }
            set
            {
                if (numberOfActivatedDevices != value)
                {
                    numberOfActivatedDevices = value;
                    OnPropertyChanged("NumberOfActivatedDevices");
                }
            }
        }
        public override int NumberOfAssignedDevices
        {
            get
            {
                return numberOfAssignedDevices;
            }
            set
            {
                if (numberOfAssignedDevices != value)
                {
                    numberOfAssignedDevices = value;
                    OnPropertyChanged("NumberOfAssignedDevices");
                }
            }
        }

        public override int NumberOfActivatedBallasts
        {
            get
            {
                return numberOfActivatedBallasts;
            }
            set
            {
                if (numberOfActivatedBallasts != value)
                {
                    numberOfActivatedBallasts = value;
                    OnPropertyChanged("NumberOfActivatedBallasts");
                }
            }
        }

        /// <summary>
        /// Each of these getters builds its view on first use over DescendentZoneCollections with a
        /// dedicated filter, and returns the same instance afterwards until a dispose helper clears
        /// it.
        /// </summary>
        public override FilteredCollection<ZoneModelView> DescendantAllZones
        {
            get
            {
                if (descendantAllZones == null)
                    descendantAllZones = new FilteredCollection<ZoneModelView>(DescendantAllZonesFilter, DescendentZoneCollections);
                return descendantAllZones;
            }
        }
        public override FilteredCollection<ZoneModelView> DescendantAllHvacZones
        {
            get
            {
                if (descendantAllHvacZones == null)
                    descendantAllHvacZones = new FilteredCollection<ZoneModelView>(DescendantAllHvacZonesFilter, DescendentZoneCollections);
                return descendantAllHvacZones;
            }
        }

        public override FilteredCollection<ZoneModelView> DescendantAllSingleSetPointHvacZones
        {
            get
            {
                if (descendantAllSingleSetPointHvacZones == null)
                    descendantAllSingleSetPointHvacZones = new FilteredCollection<ZoneModelView>(DescendantAllSingleSetPointHvacZonesFilter, DescendentZoneCollections);
                return descendantAllSingleSetPointHvacZones;
            }
        }

        /// <summary>
        /// Created empty on first read. The setter replaces the whole collection and raises the
        /// change even when the same instance is assigned again.
        /// </summary>
        public override ObservableCollection<object> AssignableItemsCollection
        {
            get
            {
                if (assignableItemsCollection == null)
                    assignableItemsCollection = new ObservableCollection<object>();
                return assignableItemsCollection;
            }
            set
            {
                assignableItemsCollection = value;
                RaisePropertyChangedEvent("AssignableItemsCollection");
            }
        }

        /// <summary>
        /// Plain get/set with no notification. Callers that replace the list must refresh any
        /// binding themselves.
        /// </summary>
        public override List<DomainObjectModelViewBase> FilteredAssignableObjectCollection
        {
            get
            {
                return filteredAssignableObjectCollection;
            }
            set
            {
                filteredAssignableObjectCollection = value;
            }
        }

        /// <summary>
        /// Assigned-object counters with change-only notification. A caller that sets the same
        /// value again raises nothing.
        /// </summary>
        public override int AssignedWiredDimmerCount
        {
            get { return assignedWiredDimmerCount; }

            set
            {
                if (assignedWiredDimmerCount != value)
                {
                    assignedWiredDimmerCount = value;
                    OnPropertyChanged("AssignedWiredDimmerCount");
                }
            }
        }

        public override int AssignedTempSensorCount
        {
            get { return assignedTempSensorCount; }

            set
            {
                if (assignedTempSensorCount != value)
                {
                    assignedTempSensorCount = value;
                    OnPropertyChanged("AssignedTempSensorCount");
                }
            }
        }

        public override int AssignedSeeTempKeypadCount
        {
            get { return assignedSeeTempKeypadCount; }
            set
            {
                if (assignedSeeTempKeypadCount != value)
                {
                    assignedSeeTempKeypadCount = value;
                    OnPropertyChanged("AssignedSeeTempKeypadCount");
                }
            }
        }

        public override int AssignedSensorObjectCount
        {
            get { return assignedSensorObjectCount; }

            set
            {
                if (assignedSensorObjectCount != value)
                {
                    assignedSensorObjectCount = value;
                    OnPropertyChanged("AssignedSensorObjectCount");
                }
            }
        }

        public override int AssignedSwitchLegObjectCount
        {
            get { return assignedSwitchLegObjectCount; }

            set
            {
                if (assignedSwitchLegObjectCount != value)
                {
                    assignedSwitchLegObjectCount = value;
                    OnPropertyChanged("AssignedSwitchLegObjectCount");
                }
            }
        }

        public override int AssignedZoneObjectCount
        {
            get
            {
                return assignedZoneObjectCount;
            }
            set
            {
                if (assignedZoneObjectCount != value)
                {
                    assignedZoneObjectCount = value;
                    OnPropertyChanged("AssignedZoneObjectCount");
                }
            }
        }

        /// <summary>
        /// Shade count with change-only notification. It is not pushed to the parent area.
        /// </summary>
        public override int DescendantActivatedShadeCount
        {
            get { return descendantActivatedShadeCount; }
            set
            {
                if (descendantActivatedShadeCount != value)
                {
                    descendantActivatedShadeCount = value;
                    OnPropertyChanged("DescendantActivatedShadeCount");
                }
            }
        }

        /// <summary>
        /// Evaluated on every read: true when at least one activated shade has a type whose
        /// ShadeTypeInfo reports IsIHASupported. An area with no activated shades gives false.
        /// </summary>
        public override bool IsRoomVisibleForIHA
        {
            get
            {
                return ShadesCollection.Where((shade) =>
                    shade.IsActivated && ShadeTypeInfo.Fetch((uint)shade.ShadeType).IsIHASupported).Any();
            }
        }

        /// <summary>
        /// Built on first read for the model view that ModelViewCache returns for Area. After that,
        /// Processor_PropertyChanged and device_PropertyChanged add and remove device groups in it
        /// directly.
        /// </summary>
        public override DomainObjectModelViewBase.ProgrammableGroupModelViewCollection ProgrammableDeviceCollection
        {
            get
            {
                if (programmableDeviceGroupsCollection == null)
                {
                    programmableDeviceGroupsCollection = new DomainObjectModelViewBase.ProgrammableGroupModelViewCollection(ModelViewCache.GetModelView<AreaModelView>(Area));
                }
                return programmableDeviceGroupsCollection;
            }
        }

        /// <summary>
        /// Combines three sources: switch legs, the emitter of each smart lamp, and the emitters
        /// themselves. Only items whose SupportsDaylighting returns true are kept.
        /// </summary>
        public override FilteredCollection<IDaylightableModelView> DescendantLightingDaylightables
        {
            get
            {
                if (descendantLightingDaylightables == null)
                {
                    descendantLightingDaylightables = new FilteredCollection<IDaylightableModelView>(DescendantDaylightableFilter,
                                                                                                     this.SwitchLegModelViewCollection,
                                                                                                     this.SmartLampModelViewCollection.Select((lamp) => lamp.EmitterModelView).OfType<IDaylightableModelView>(),
                                                                                                     this.EmitterModelViewCollection.OfType<IDaylightableModelView>()
                                                                                                    );
                }
                return descendantLightingDaylightables;
            }
        }

        /// <summary>
        /// Switch legs and emitters, kept when SupportsDaliEmergencyTest is true.
        /// </summary>
        public override FilteredCollection<IZonableModelView> DescendantEmergencyZonables
        {
            get
            {
                if (descendantEmergencyZonables == null)
                {
                    descendantEmergencyZonables = new FilteredCollection<IZonableModelView>(DescendantEmergencyZonablesFilter,
                                                                                                     this.SwitchLegModelViewCollection.OfType<IZonableModelView>(), this.EmitterModelViewCollection.OfType<IZonableModelView>()
                                                                                                    );
                }
                return descendantEmergencyZonables;
            }
        }

        public override FilteredCollection<ZoneModelView> DescendantZones
        {
            get
            {
                if (descendantZones == null)
                {
                    descendantZones = new FilteredCollection<ZoneModelView>(DescendentZonesFilter, DescendentZoneCollections);
                }
                return descendantZones;
            }
        }

        public override FilteredCollection<ZoneModelView> DescendantSecurityModeProgrammableZones
        {
            get
            {
                if (descendantSecurityModeProgrammableZones == null)
                {
                    descendantSecurityModeProgrammableZones = new FilteredCollection<ZoneModelView>(DescendantSecurityModeProgrammableZonesFilter, DescendentZoneCollections);
                }
                return descendantSecurityModeProgrammableZones;
            }
        }

        public override FilteredCollection<ZoneModelView> DescendantReceptacleZones
        {
            get
            {
                if (descendantReceptacleZones == null)
                {
                    descendantReceptacleZones = new FilteredCollection<ZoneModelView>(DescendantReceptacleZonesFilter, DescendentZoneCollections);
                }
                return descendantReceptacleZones;
            }
        }

        public override FilteredCollection<ZoneModelView> DescendantFanLoadZones
        {
            get
            {
                if (descendantFanLoadZones == null)
                {
                    descendantFanLoadZones = new FilteredCollection<ZoneModelView>(DescendantFanLoadZonesFilter, DescendentZoneCollections);
                }
                return descendantFanLoadZones;
            }
        }

        /// <summary>
        /// Built once from ProgrammableDeviceCollection. Entries that are not
        /// DeviceGroupModelViewBase are always kept, and a group is left out only when
        /// HasOnlyUnprogrammedDimmer is true. The result is a snapshot: later additions to the
        /// source do not appear until ResetProgrammableDevicesExceptUnprogrammedDimmers clears it.
        /// </summary>
        public override List<DomainObjectModelViewBase> ProgrammableDevicesExceptUnprogrammedDimmers
        {
            get
            {
                if (programmableDevicesExceptUnProgrammedDimmers == null)
                {
                    programmableDevicesExceptUnProgrammedDimmers = new List<DomainObjectModelViewBase>();

                    foreach (DomainObjectModelViewBase domainObjectModelViewBase in this.ProgrammableDeviceCollection)
                    {
                        DeviceGroupModelViewBase deviceGroupModelViewBase = domainObjectModelViewBase as DeviceGroupModelViewBase;

                        if (deviceGroupModelViewBase == null || !deviceGroupModelViewBase.HasOnlyUnprogrammedDimmer)
                        {
                            programmableDevicesExceptUnProgrammedDimmers.Add(domainObjectModelViewBase);
                        }
                    }
                }
                return programmableDevicesExceptUnProgrammedDimmers;
            }
        }

        public override bool? IsIntegrationIdExists
        {
            get { return this.isIntegrationIdExists; }
            set
            {
                if (this.isIntegrationIdExists != value)
                {
                    this.isIntegrationIdExists = value;
                    OnPropertyChanged("IsIntegrationIdExists");
                }
            }
        }

        /// <summary>
        /// Tri-state flags with change-only notification. Null can stand for children that
        /// disagree, because the type allows it.
        /// </summary>
        public override bool? AdjustSetPoints
        {
            get { return this.adjustSetpoints; }
            set
            {
                if (this.adjustSetpoints != value)
                {
                    this.adjustSetpoints = value;
                    OnPropertyChanged("AdjustSetPoints");
                }
            }
        }

        public override bool? AdjustDeltaValues
        {
            get { return this.adjustDeltaValues; }
            set
            {
                if (this.adjustDeltaValues != value)
                {
                    this.adjustDeltaValues = value;
                    OnPropertyChanged("AdjustDeltaValues");
                }
            }
        }

        public override bool? AdjustTarget
        {
            get { return this.adjustTarget; }
            set
            {
                if (this.adjustTarget != value)
                {
                    this.adjustTarget = value;
                    OnPropertyChanged("AdjustTarget");
                }
            }
        }

        /// <summary>
        /// Starts at int.MinValue. During initialization ResetSelectedRowIndex runs first, and
        /// UpdateSelectedRowIndex is then called with the SortOrder of each assigned gain group.
        /// </summary>
        public override int SelectedRowIndex
        {
            get { return selectedRowIndex; }
            set
            {
                if (selectedRowIndex != value)
                {
                    selectedRowIndex = value;
                    OnPropertyChanged("SelectedRowIndex");
                }
            }
        }


        /// <summary>
        /// Built on first read for the cached area view. Occupancy group settings are initialized
        /// before the subscription, so the first values are read before change handling starts.
        /// </summary>
        public override AreaOccupancySettings AreaOccupancySettings
        {
            get
            {
                if (areaOccupancySettings == null)
                {
                    areaOccupancySettings = new AreaOccupancySettings(ModelViewCache.GetModelView<AreaModelView>(Area));
                    areaOccupancySettings.InitializeOccupancyGroupSettings();
                    areaOccupancySettings.SubscribeFromOccupancyGroupPropertyChanged();
                }

                return areaOccupancySettings;
            }
        }

        /// <summary>
        /// Rebuilt on read when it is missing, or when the number of items in Values differs from
        /// the total number of zones across DescendentZoneCollections. For example, with
        /// collections of 3 and 2 zones, the existing view is kept only while Values holds 5 items;
        /// otherwise a new view is created.
        /// </summary>
        public override FilteredCollection<ZoneModelView> DescendantDimmedAndSwitchedZones
        {
            get
            {
                if (this.descendantDimmedAndSwitchedZones == null || this.descendantDimmedAndSwitchedZones.Values.Count != this.DescendentZoneCollections.Sum((zone) => zone.Count()))
                    descendantDimmedAndSwitchedZones = new FilteredCollection<ZoneModelView>(DescendantDimmedAndSwitchedZonesFilter, DescendentZoneCollections);
                return descendantDimmedAndSwitchedZones;
            }
        }

        public override bool IsVaryingRowIndex
        {
            get
            {
                return isVaryingRowIndex;
            }
            set
            {
                if (isVaryingRowIndex != value)
                {
                    isVaryingRowIndex = value;
                    RaisePropertyChangedEvent("IsVaryingRowIndex");
                }
            }
        }

        /// <summary>
        /// Shared scene-level values. Each is paired with an IsVarying... flag that says the child
        /// items differ for that parameter.
        /// </summary>
        public override ParameterValueDisplayObject ColorLevelValue
        {
            get
            {
                return colorLevelValue;
            }
            set
            {
                if (colorLevelValue != value)
                {
                    colorLevelValue = value;
                    OnPropertyChanged("ColorLevelValue");
                }
            }
        }

        /// <summary>
        /// The setter stores and notifies on every assignment, including when the same value is
        /// assigned again.
        /// </summary>
        public override ParameterValueDisplayObject ColorTempLevelValue
        {
            get
            {
                return colorTempLevelValue;
            }
            set
            {
                colorTempLevelValue = value;
                OnPropertyChanged("ColorTempLevelValue");
            }
        }

        public override bool IsVaryingUnoccupiedLevel
        {
            get
            {
                return isVaryingUnoccupiedLevelValue;
            }
            set
            {
                if (isVaryingUnoccupiedLevelValue != value)
                {
                    isVaryingUnoccupiedLevelValue = value;
                    RaisePropertyChangedEvent("IsVaryingUnoccupiedLevel");
                }
            }
        }

        public override ParameterValueDisplayObject UnoccupiedLevelValue
        {
            get
            {
                return unoccupiedLevelValue;
            }
            set
            {
                if (unoccupiedLevelValue != value)
                {
                    unoccupiedLevelValue = value;
                    OnPropertyChanged("UnoccupiedLevelValue");
                }
            }
        }

        public override ParameterValueDisplayObject TrimValue
        {
            get
            {
                return trimValue;
            }
            set
            {
                if (trimValue != value)
                {
                    trimValue = value;
                    OnPropertyChanged("TrimValue");
                }
            }
        }

        public override bool IsVaryingTrimValue
        {
            get
            {
                return isVaryingTrimValue;
            }
            set
            {
                if (isVaryingTrimValue != value)
                {
                    isVaryingTrimValue = value;
                    OnPropertyChanged("IsVaryingTrimValue");
                }
            }
        }

        public override ParameterValueDisplayObject SwitchedLevelValue
        {
            get
            {
                return switchedLevelValue;
            }
            set
            {
                if (switchedLevelValue != value)
                {
                    switchedLevelValue = value;
                    OnPropertyChanged("SwitchedLevelValue");
                }
            }
        }
        public override bool IsVaryingSwitchedLevelValue
        {
            get
            {
                return isVaryingSwitchedLevelValue;
            }
            set
            {
                if (isVaryingSwitchedLevelValue != value)
                {
                    isVaryingSwitchedLevelValue = value;
                    OnPropertyChanged("IsVaryingSwitchedLevelValue");
                }
            }
        }

        public override bool IsVaryingRestoreLevelValue
        {
            get
            {
                return isVaryingRestoreLevelValue;
            }
            set
            {
                if (isVaryingRestoreLevelValue != value)
                {
                    isVaryingRestoreLevelValue = value;
                    OnPropertyChanged("IsVaryingRestoreLevelValue");
                }
            }
        }

        public override ParameterValueDisplayObject RestoreLevelValue
        {
            get
            {
                return restoreLevelValue;
            }
            set
            {
                if (restoreLevelValue != value)
                {
                    restoreLevelValue = value;
                    OnPropertyChanged("RestoreLevelValue");
                }
            }
        }


        public override bool IsVaryingRestoreLevelForSwitchedLoads
        {
            get
            {
                return isVaryingRestoreLevelForSwitchedLoads;
            }
            set
            {
                if (isVaryingRestoreLevelForSwitchedLoads != value)
                {
                    isVaryingRestoreLevelForSwitchedLoads = value;
                    OnPropertyChanged("IsVaryingRestoreLevelForSwitchedLoads");
                }
            }
        }

        public override ParameterValueDisplayObject RestoreLevelValueForSwitchedLoads
        {
            get
            {
                return restoreLevelValueForSwitchedLoads;
            }
            set
            {
                if (restoreLevelValueForSwitchedLoads != value)
                {
                    restoreLevelValueForSwitchedLoads = value;
                    OnPropertyChanged("RestoreLevelValueForSwitchedLoads");
                }
            }
        }


        public override bool IsVaryingOccupiedLevel
        {
            get
            {
                return isVaryingOccupiedLevelValue;
            }
            set
            {
                if (isVaryingOccupiedLevelValue != value)
                {
                    isVaryingOccupiedLevelValue = value;
                    RaisePropertyChangedEvent("IsVaryingOccupiedLevel");
                }
            }
        }

        public override ParameterValueDisplayObject OccupiedLevelValue
        {
            get
            {
                return occupiedLevelValue;
            }
            set
            {
                if (occupiedLevelValue != value)
                {
                    occupiedLevelValue = value;
                    OnPropertyChanged("OccupiedLevelValue");
                }
            }
        }

        public override bool IsVaryingOccupancyState
        {
            get
            {
                return isVaryingOccupancyState;
            }
            set
            {
                if (isVaryingOccupancyState != value)
                {
                    isVaryingOccupancyState = value;
                    RaisePropertyChangedEvent("IsVaryingOccupancyState");
                }
            }
        }

        public override bool IsVaryingNLOState
        {
            get
            {
                return isVaryingNLOState;
            }
            set
            {
                if (isVaryingNLOState != value)
                {
                    isVaryingNLOState = value;
                    RaisePropertyChangedEvent("IsVaryingNLOState");
                }
            }
        }

        /// <summary>
        /// These occupancy and NLO values notify through RaisePropertyChangedEvent, while most
        /// neighbouring properties use OnPropertyChanged.
        /// </summary>
        public override ParameterValueDisplayObject OccupancyState
        {
            get
            {
                return occupancyStateValue;
            }
            set
            {
                if (occupancyStateValue != value)
                {
                    occupancyStateValue = value;
                    RaisePropertyChangedEvent("OccupancyState");
                }
            }
        }

        public override ParameterValueDisplayObject NLOState
        {
            get
            {
                return nloStateValue;
            }
            set
            {
                if (nloStateValue != value)
                {
                    nloStateValue = value;
                    RaisePropertyChangedEvent("NLOState");
                }
            }
        }


        public override AssignmentCommandType MotorDirectionValue
        {
            get
            {
                return motorDirectionValue;
            }
            set
            {
                if (motorDirectionValue != value)
                {
                    motorDirectionValue = value;
                    OnPropertyChanged("MotorDirectionValue");
                }
            }
        }

        public override bool IsVaryingMotorDirectionValue
        {
            get
            {
                return isVaryingMotorDirectionValue;
            }
            set
            {
                if (isVaryingMotorDirectionValue != value)
                {
                    isVaryingMotorDirectionValue = value;
                    OnPropertyChanged("IsVaryingMotorDirectionValue");
                }
            }
        }
        public override ParameterValueDisplayObject LockedLevelValue
        {
            get
            {
                return lockedLevelValue;
            }
            set
            {
                if (lockedLevelValue != value)
                {
                    lockedLevelValue = value;
                    OnPropertyChanged("LockedLevelValue");
                }
            }
        }

        public override bool IsVaryingLockedLevelValue
        {
            get
            {
                return isVaryingLockedLevelValue;
            }
            set
            {
                if (isVaryingLockedLevelValue != value)
                {
                    isVaryingLockedLevelValue = value;
                    OnPropertyChanged("IsVaryingLockedLevelValue");
                }
            }
        }

        public override ParameterValueDisplayObject LevelValue
        {
            get
            {
                return levelValue;
            }
            set
            {
                if (levelValue != value)
                {
                    levelValue = value;
                    OnPropertyChanged("LevelValue");
                }
            }
        }

        public override bool IsVaryingLevelValue
        {
            get
            {
                return isVaryingLevelValue;
            }
            set
            {
                if (isVaryingLevelValue != value)
                {
                    isVaryingLevelValue = value;
                    OnPropertyChanged("IsVaryingLevelValue");
                }

            }
        }

        public override ParameterValueDisplayObject HyperionStateValue
        {
            get
            {
                return hyperionStateValue;
            }
            set
            {
                if (hyperionStateValue != value)
                {
                    hyperionStateValue = value;
                    OnPropertyChanged("HyperionStateValue");
                }
            }
        }

        public override bool IsVaryingHyperionStateValue
        {
            get
            {
                return isVaryingHyperionState;
            }
            set
            {
                if (isVaryingHyperionState != value)
                {
                    isVaryingHyperionState = value;
                    RaisePropertyChangedEvent("IsVaryingHyperionStateValue");
                }
            }
        }

        public override ParameterValueDisplayObject HyperionModeValue
        {
            get
            {
                return hyperionModeValue;
            }
            set
            {
                if (hyperionModeValue != value)
                {
                    hyperionModeValue = value;
                    OnPropertyChanged("HyperionModeValue");
                }
            }
        }

        public override bool IsVaryingHyperionModeValue
        {
            get
            {
                return isVaryingHyperionMode;
            }
            set
            {
                if (isVaryingHyperionMode != value)
                {
                    isVaryingHyperionMode = value;
                    RaisePropertyChangedEvent("IsVaryingHyperionModeValue");
                }
            }
        }

        public override ParameterValueDisplayObject HvacScheduleStateValue
        {
            get
            {
                return hvacScheduleStateValue;
            }
            set
            {
                if (hvacScheduleStateValue != value)
                {
                    hvacScheduleStateValue = value;
                    OnPropertyChanged("HvacScheduleStateValue");
                }
            }
        }

        public override bool IsVaryingHvacScheduleStateValue
        {
            get
            {
                return isVaryingHvacScheduleStateValue;
            }
            set
            {
                if (isVaryingHvacScheduleStateValue != value)
                {
                    isVaryingHvacScheduleStateValue = value;
                    OnPropertyChanged("IsVaryingHvacScheduleStateValue");
                }
            }
        }

        /// <summary>
        /// Setpoint, delta, fade and delay values are nullable integers. Null is what
        /// InitializeMyself seeds to mean "no common value".
        /// </summary>
        public override int? HeatSetPointValue
        {
            get
            {
                return heatSetPointValue;
            }
            set
            {
                if (heatSetPointValue != value)
                {
                    heatSetPointValue = value;
                    OnPropertyChanged("HeatSetPointValue");
                }
            }
        }

        public override bool IsVaryingHeatSetPointValue
        {
            get
            {
                return isVaryingHeatSetPointValue;
            }
            set
            {
                if (isVaryingHeatSetPointValue != value)
                {
                    isVaryingHeatSetPointValue = value;
                    OnPropertyChanged("IsVaryingHeatSetPointValue");
                }
            }
        }

        public override int? NegativeDeltaValue
        {
            get
            {
                return negativeDeltaValue;
            }
            set
            {
                if (negativeDeltaValue != value)
                {
                    negativeDeltaValue = value;
                    OnPropertyChanged("NegativeDeltaValue");
                }
            }
        }

        public override ParameterValueDisplayObject GreenOffsetValue
        {
            get { return this.greenOffsetValue; }
            set
            {
                if (this.greenOffsetValue != value)
                {
                    this.greenOffsetValue = value;
                    OnPropertyChanged("GreenOffsetValue");
                }
            }
        }

        public override bool IsVaryingGreenOffsetValue
        {
            get { return this.isVaryingGreenOffsetValue; }
            set
            {
                if (this.isVaryingGreenOffsetValue != value)
                {
                    this.isVaryingGreenOffsetValue = value;
                    OnPropertyChanged("IsVaryingGreenOffsetValue");
                }
            }
        }

        public override int? FadeValue
        {
            get
            {
                return fadeValue;
            }
            set
            {
                if (fadeValue != value)
                {
                    fadeValue = value;
                    OnPropertyChanged("FadeValue");
                }
            }
        }

        public override bool IsVaryingFadeValue
        {
            get
            {
                return isVaryingFadeValue;
            }
            set
            {
                if (isVaryingFadeValue != value)
                {
                    isVaryingFadeValue = value;
                    OnPropertyChanged("IsVaryingFadeValue");
                }
            }
        }

        public override int? DelayValue
        {
            get
            {
                return delayValue;
            }
            set
            {
                if (delayValue != value)
                {
                    delayValue = value;
                    OnPropertyChanged("DelayValue");
                }
            }
        }

        public override bool IsVaryingDelayValue
        {
            get
            {
                return isVaryingDelayValue;
            }
            set
            {
                if (isVaryingDelayValue != value)
                {
                    isVaryingDelayValue = value;
                    OnPropertyChanged("IsVaryingDelayValue");
                }
            }
        }

        public override int? CoolSetPointValue
        {
            get
            {
                return coolSetPointValue;
            }
            set
            {
                if (coolSetPointValue != value)
                {
                    coolSetPointValue = value;
                    OnPropertyChanged("CoolSetPointValue");
                }
            }
        }

        public override bool IsVaryingCoolSetPointValue
        {
            get
            {
                return isVaryingCoolSetPointValue;
            }
            set
            {
                if (isVaryingCoolSetPointValue != value)
                {
                    isVaryingCoolSetPointValue = value;
                    OnPropertyChanged("IsVaryingCoolSetPointValue");
                }
            }
        }

        public override bool IsVaryingColorLevelValue
        {
            get
            {
                return isVaryingColorLevelValue;
            }
            set
            {
                if (isVaryingColorLevelValue != value)
                {
                    isVaryingColorLevelValue = value;
                    OnPropertyChanged("IsVaryingColorLevelValue");
                }
            }
        }

        public override bool IsVaryingColorTempLevelValue
        {
            get
            {
                return isVaryingColorTempLevelValue;
            }
            set
            {
                if (isVaryingColorTempLevelValue != value)
                {
                    isVaryingColorTempLevelValue = value;
                    OnPropertyChanged("IsVaryingColorTempLevelValue");
                }
            }
        }

        public override bool IsVaryingAdjustSetPoints
        {
            get
            {
                return isVaryingAdjustSetpoints;
            }
            set
            {
                if (isVaryingAdjustSetpoints != value)
                {
                    isVaryingAdjustSetpoints = value;
                    OnPropertyChanged("IsVaryingAdjustSetPoints");
                }
            }
        }

        public override int? PositiveDeltaValue
        {
            get
            {
                return positiveDeltaValue;
            }
            set
            {
                if (positiveDeltaValue != value)
                {
                    positiveDeltaValue = value;
                    OnPropertyChanged("PositiveDeltaValue");
                }
            }
        }

        public override int? TargetSetPoint
        {
            get
            {
                return targetSetPoint;
            }
            set
            {
                if (targetSetPoint != value)
                {
                    targetSetPoint = value;
                    OnPropertyChanged("TargetSetPoint");
                }
            }
        }

        /// <summary>
        /// Each chroma value also raises IsColorUnaffected, because that property is computed from
        /// these values on every read.
        /// </summary>
        public override int? CIE1931X
        {
            get
            {
                return cie1931X;
            }
            set
            {
                if (cie1931X != value)
                {
                    cie1931X = value;
                    OnPropertyChanged("CIE1931X");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        public override int? CIE1931Y
        {
            get
            {
                return cie1931Y;
            }
            set
            {
                if (cie1931Y != value)
                {
                    cie1931Y = value;
                    OnPropertyChanged("CIE1931Y");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        public override int? CCTValue
        {
            get
            {
                return cctValue;
            }
            set
            {
                if (cctValue != value)
                {
                    cctValue = value;
                    OnPropertyChanged("CCTValue");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        public override int? Vibrancy
        {
            get
            {
                return vibrancy;
            }
            set
            {
                if (vibrancy != value)
                {
                    vibrancy = value;
                    OnPropertyChanged("Vibrancy");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        /// <summary>
        /// The template subscription follows the id. The old template is unhooked while the old id
        /// is still stored, then the new id is stored and its template hooked. Doing it in the
        /// other order would unhook the new template and leave the old one attached.
        /// </summary>
        public override int? ColorSwatchTemplateID
        {
            get
            {
                return colorSwatchTemplateId;
            }
            set
            {
                if (colorSwatchTemplateId != value)
                {
                    UnhookColorSwatchTemplatePropertyChangedEvents();
                    colorSwatchTemplateId = value;
                    HookColorSwatchTemplatePropertyChangedEvents();
                    OnPropertyChanged("ColorSwatchTemplateID");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        public override int? NaturalShowObjectId
        {
            get
            {
                return naturalShowObjectId;
            }
            set
            {
                if (naturalShowObjectId != value)
                {
                    naturalShowObjectId = value;
                    OnPropertyChanged("NaturalShowObjectId");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        /// <summary>
        /// Writes are ignored while the KaleidoDisplay feature flag is off. The value then stays
        /// where InitializeMyself left it, which is int.MinValue for nested areas.
        /// </summary>
        public override int? KaleidoDisplayID//kaleido
        {
            get
            {
                return kaleidoDisplayID;
            }
            set
            {
                if (FeatureFlagType.KaleidoDisplay.IsFeatureFlagEnabled())
                {
                    
                    if (kaleidoDisplayID != value)
                    {
                        kaleidoDisplayID = value;
                        OnPropertyChanged("KaleidoDisplayID");
                        OnPropertyChanged("IsColorUnaffected");
                    }
                }
            }
        }

        public override int? WarmDimCurveId
        {
            get
            {
                return warmDimCurveId;
            }
            set
            {
                if (warmDimCurveId != value)
                {
                    warmDimCurveId = value;
                    OnPropertyChanged("WarmDimCurveId");
                    OnPropertyChanged("IsColorUnaffected");
                }
            }
        }

        public override bool? IsAutoVibrancyOn
        {
            get
            {
                return isAutoVibrancyOn;
            }
            set
            {
                if (isAutoVibrancyOn != value)
                {
                    isAutoVibrancyOn = value;
                    OnPropertyChanged("IsAutoVibrancyOn");
                }
            }
        }

        /// <summary>
        /// True when any chroma varying flag is set. The individual setters raise this combined
        /// name rather than their own; IsVaryingCCTValues raises its own name as well.
        /// </summary>
        public override bool IsVaryingChromaProperties
        {
            get { return this.IsVaryingCIE1931XValues || this.IsVaryingCIE1931YValues || this.IsVaryingVibrancyValues || this.IsVaryingColorSwatchTemplateIDValues || this.IsVaryingAutoVibrancyValues || this.IsVaryingCCTValues || this.IsVaryingWarmDimCurveIdValues || this.IsVaryingNaturalShowObjectIdValues || IsVaryingKaleidoDisplayIDValues; }
        }

        public override bool IsVaryingCIE1931XValues
        {
            get
            {
                return isVaryingCIE1931XValues;
            }
            set
            {
                if (isVaryingCIE1931XValues != value)
                {
                    isVaryingCIE1931XValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingCIE1931YValues
        {
            get
            {
                return isVaryingCIE1931YValues;
            }
            set
            {
                if (isVaryingCIE1931YValues != value)
                {
                    isVaryingCIE1931YValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingCCTValues
        {
            get
            {
                return isVaryingCCTValues;
            }
            set
            {
                if (isVaryingCCTValues != value)
                {
                    isVaryingCCTValues = value;
                    OnPropertyChanged("IsVaryingCCTValues");
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingVibrancyValues
        {
            get
            {
                return isVaryingVibrancyValues;
            }
            set
            {
                if (isVaryingVibrancyValues != value)
                {
                    isVaryingVibrancyValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingAutoVibrancyValues
        {
            get
            {
                return isVaryingAutoVibrancyValues;
            }
            set
            {
                if (isVaryingAutoVibrancyValues != value)
                {
                    isVaryingAutoVibrancyValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingColorSwatchTemplateIDValues
        {
            get
            {
                return isVaryingColorSwatchTemplateIDValues;
            }
            set
            {
                if (isVaryingColorSwatchTemplateIDValues != value)
                {
                    isVaryingColorSwatchTemplateIDValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingWarmDimCurveIdValues
        {
            get
            {
                return isVaryingWarmDimCurveIdValues;
            }
            set
            {
                if (isVaryingWarmDimCurveIdValues != value)
                {
                    isVaryingWarmDimCurveIdValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }

        public override bool IsVaryingNaturalShowObjectIdValues
        {
            get
            {
                return isVaryingNaturalShowObjectIdValues;
            }
            set
            {
                if (isVaryingNaturalShowObjectIdValues != value)
                {
                    isVaryingNaturalShowObjectIdValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }
        /// <summary>
        /// Like KaleidoDisplayID, the flag can change only while the KaleidoDisplay feature flag is
        /// on. Otherwise it keeps its current value.
        /// </summary>
        public override bool IsVaryingKaleidoDisplayIDValues
        {
            get
            {
                return isVaryingKaleidoDisplayIDValues;
            }
            set
            {
                if (FeatureFlagType.KaleidoDisplay.IsFeatureFlagEnabled() && isVaryingKaleidoDisplayIDValues != value)
                {
                    isVaryingKaleidoDisplayIDValues = value;
                    OnPropertyChanged("IsVaryingChromaProperties");
                }
            }
        }


        /// <summary>
        /// True only when all eight chroma values equal int.MinValue. For example, if seven equal
        /// int.MinValue and Vibrancy is null, the result is false, because a lifted comparison of
        /// null with int.MinValue is false.
        /// </summary>
        public override bool IsColorUnaffected
        {
            get 
            {
                if (CIE1931X == int.MinValue && CIE1931Y == int.MinValue && CCTValue == int.MinValue && WarmDimCurveId == int.MinValue && Vibrancy == int.MinValue && ColorSwatchTemplateID == int.MinValue && NaturalShowObjectId == int.MinValue && KaleidoDisplayID == int.MinValue)
                    return true;
                return false; 
            }
        }

        /// <summary>
        /// Taken from OccupancySensorCountOnStart the first time it is read while still at the
        /// sentinel. After that, UpdateOccupancySensorCount moves it by deltas.
        /// </summary>
        public override int DescendantSensorObjectCount
        {
            get 
            {
                if (descendantSensorObjectCount == int.MinValue)
                    descendantSensorObjectCount = OccupancySensorCountOnStart;
                return descendantSensorObjectCount; 
            }
            set
            {
                if (descendantSensorObjectCount != value)
                {
                    descendantSensorObjectCount = value;
                    OnPropertyChanged("DescendantSensorObjectCount");
                }
            }
        }

        /// <summary>
        /// Counted from ChildDoors on every read; there is no cached field.
        /// </summary>
        public override int DescendantDoorObjectCount
        {
            get
            {
                return this.ChildDoors.Count();
            }
        }

        /// <summary>
        /// Seeded from DimmingAreaCountOnStart on first read, in the same way as the sensor count.
        /// </summary>
        public override int DescendantDimmingDaylightingAreasCount
        {
            get
            {
                if (descendantDimmingDaylightingAreasCount == int.MinValue)
                {
                    descendantDimmingDaylightingAreasCount = DimmingAreaCountOnStart;
                }
                return descendantDimmingDaylightingAreasCount;
            }
            set
            {
                if (descendantDimmingDaylightingAreasCount != value)
                {
                    descendantDimmingDaylightingAreasCount = value;
                    OnPropertyChanged("DescendantDimmingDaylightingAreasCount");
                }
            }
        }

        public override int DescendantTouchScreenShadeGroupUICount
        {
            get { return this.descendantTouchScreenShadeGroupUICount; }
            set
            {
                if (this.descendantTouchScreenShadeGroupUICount != value)
                {
                    this.descendantTouchScreenShadeGroupUICount = value;
                    OnPropertyChanged("DescendantTouchScreenShadeGroupUICount");
                }
            }
        }

        public override int DescendantTouchScreenZoneUICount
        {
            get { return this.descendantTouchScreenZoneUICount; }
            set
            {
                if (this.descendantTouchScreenZoneUICount != value)
                {
                    this.descendantTouchScreenZoneUICount = value;
                    OnPropertyChanged("DescendantTouchScreenZoneUICount");
                }
            }
        }

        public override int DescendantTemplateActiveLeafAreaCount
        {
            get { return this.descendantTemplateActiveLeafAreaCount; }
            set
            {
                if (this.descendantTemplateActiveLeafAreaCount != value)
                {
                    this.descendantTemplateActiveLeafAreaCount = value;
                    OnPropertyChanged("DescendantTemplateActiveLeafAreaCount");
                }
            }
        }

        public override int DescendantTemplateActiveShadeGroupCount
        {
            get { return this.descendantTemplateActiveShadeGroupCount; }
            set
            {
                if (this.descendantTemplateActiveShadeGroupCount != value)
                {
                    this.descendantTemplateActiveShadeGroupCount = value;
                    OnPropertyChanged("DescendantTemplateActiveShadeGroupCount");
                }
            }
        }

        public override int DescendantTemplateActiveZoneObjectCount
        {
            get { return this.descendantTemplateActiveZoneObjectCount; }
            set
            {
                if (this.descendantTemplateActiveZoneObjectCount != value)
                {
                    this.descendantTemplateActiveZoneObjectCount = value;
                    OnPropertyChanged("DescendantTemplateActiveZoneObjectCount");
                }
            }
        }

        public override int DescendantActiveReceptacleZoneObjectCount
        {
            get { return this.descendantActiveReceptacleZoneCount; }
            set
            {
                if (this.descendantActiveReceptacleZoneCount != value)
                {
                    this.descendantActiveReceptacleZoneCount = value;
                    OnPropertyChanged("DescendantActiveReceptacleZoneObjectCount");
                }
            }
        }

        /// <summary>
        /// Calculated on first read. A partitioned area counts its own walls. Any other area sums
        /// its children's DescendantPartitionWallCount, and each child lazily does the same. For
        /// example, children with 2 and 0 walls give 2 here; the value is cached until the setter
        /// or the sentinel changes it.
        /// </summary>
        public override int DescendantPartitionWallCount
        {
            get
            {
                if (descendantPartitionWallCount == int.MinValue)
                {
                    descendantPartitionWallCount = 0;
                    if (IsPartitioned)
                    {
                        descendantPartitionWallCount = this.PartitionWallModelViewCollection.Count;
                    }
                    else
                    {
                        foreach (AreaModelView childAreaMV in this.AreaModelViewCollection)
                        {
                            descendantPartitionWallCount += childAreaMV.DescendantPartitionWallCount;
                        }
                    }
                }
                return descendantPartitionWallCount;
            }
            set
            {
                if (descendantPartitionWallCount != value)
                {
                    descendantPartitionWallCount = value;
                    OnPropertyChanged("DescendantPartitionWallCount");
                }
            }
        }

        public override int DescendantIntegrationIDZoneCount
        {
            get
            {
                return descendantIntegrationIDZoneCount;
            }
            set
            {
                if (descendantIntegrationIDZoneCount != value)
                {
                    descendantIntegrationIDZoneCount = value;
                    OnPropertyChanged("DescendantIntegrationIDZoneCount");
                }
            }
        }

        public override int DescendantIntegrationIDAreaSceneCount
        {
            get
            {
                return descendantIntegrationIDAreaSceneCount;
            }
            set
            {
                if (descendantIntegrationIDAreaSceneCount != value)
                {
                    descendantIntegrationIDAreaSceneCount = value;
                    OnPropertyChanged("DescendantIntegrationIDAreaSceneCount");
                }
            }
        }

        public override int DescendantIntegrationIDShadeGroupCount
        {
            get
            {
                return descendantIntegrationIDShadeGroupCount;
            }
            set
            {
                if (descendantIntegrationIDShadeGroupCount != value)
                {
                    descendantIntegrationIDShadeGroupCount = value;
                    OnPropertyChanged("DescendantIntegrationIDShadeGroupCount");
                }
            }
        }

        public override int DescendantIntegrationIDPartitionWallsCount
        {
            get
            {
                return descendantIntegrationIDPartitionWallsCount;
            }
            set
            {
                if (descendantIntegrationIDPartitionWallsCount != value)
                {
                    descendantIntegrationIDPartitionWallsCount = value;
                    OnPropertyChanged("DescendantIntegrationIDPartitionWallsCount");
                }
            }
        }

        /// <summary>
        /// Returns the raw field with no lazy calculation, so it reads int.MinValue until another
        /// code path fills the count.
        /// </summary>
        public override int DescendantHvacComponentCountReadOnly
        {
            get
            {
                return this.descendantHvacComponentCount;
            }
        }

        public override int DescendantThermostatModeComponentCountReadOnly
        {
            get
            {
                return this.descendantThermostatModeComponentCount;
            }
        }

        public override int DescendantIntegrationIDHvacComponentCount
        {
            get
            {
                return this.descendantIntegrationIDHvacComponentCount;
            }
            set
            {
                if (this.descendantIntegrationIDHvacComponentCount != value)
                {
                    this.descendantIntegrationIDHvacComponentCount = value;
                    OnPropertyChanged("DescendantIntegrationIDHvacComponentCount");
                }
            }
        }

        public override int DescendantIntegrationIDThermostatModeComponentCount
        {
            get
            {
                return this.descendantIntegrationIDThermostatModeComponentCount;
            }
            set
            {
                if (this.descendantIntegrationIDThermostatModeComponentCount != value)
                {
                    this.descendantIntegrationIDThermostatModeComponentCount = value;
                    OnPropertyChanged("DescendantIntegrationIDThermostatModeComponentCount");
                }
            }
        }

        public override int DescendantIntegrationIDDeviceCount
        {
            get
            {
                return descendantIntegrationIDDeviceCount;
            }
            set
            {
                if (descendantIntegrationIDDeviceCount != value)
                {
                    descendantIntegrationIDDeviceCount = value;
                    OnPropertyChanged("DescendantIntegrationIDDeviceCount");
                }
            }
        }

        public override int DescendantIntegrationIDSequenceCount
        {
            get
            {
                return descendantIntegrationIDSequenceCount;
            }
            set
            {
                if (descendantIntegrationIDSequenceCount != value)
                {
                    descendantIntegrationIDSequenceCount = value;
                    OnPropertyChanged("DescendantIntegrationIDSequenceCount");
                }
            }
        }

        /// <summary>
        /// Negative values are ignored, but the change notification is still raised. For example,
        /// at 0, assigning -1 leaves 0 and raises DescendantIntegrationIDAreaCount.
        /// </summary>
        public override int DescendantIntegrationIDAreaCount
        {
            get
            {
                return descendantIntegrationIDAreaCount;
            }
            set
            {
                if (descendantIntegrationIDAreaCount != value)
                {
                    if (value >= 0)
                    {
                        descendantIntegrationIDAreaCount = value;
                    }
                    OnPropertyChanged("DescendantIntegrationIDAreaCount");
                }
            }
        }

        /// <summary>
        /// The dependent chroma, dimmed-and-switched and security-mode counts are raised
        /// asynchronously at Render priority, after the main notification has been handled.
        /// </summary>
        public override int DescendantActiveZoneObjectCount
        {
            get
            {
                return descendantActiveZoneObjectCount;
            }
            set
            {
                if (descendantActiveZoneObjectCount != value)
                {
                    descendantActiveZoneObjectCount = value;
                    OnPropertyChanged("DescendantActiveZoneObjectCount");
                    RaisePropertyChangedEventAsync("DescendantActiveChromaZoneObjectCount", DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("DescendantActiveDimmedAndSwitchedZoneObjectCount", DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("DescendantActiveSecurityModeProgrammableZoneCount", DispatcherPriority.Render);
                }
            }
        }

        public override int DescendantActivePartitionWallCount
        {
            get
            {
                return descendantActivePartitionWallCount;
            }
            set
            {
                if (descendantActivePartitionWallCount != value)
                {
                    descendantActivePartitionWallCount = value;
                    OnPropertyChanged("DescendantActivePartitionWallCount");
                }
            }
        }

        /// <summary>
        /// Always moves the parent by the difference, with no equality check. For example, a child
        /// going from 2 to 5 adds 3 to its parent, whose own setter adds 3 to the grandparent, and
        /// so on up to the root. Assigning the same value again propagates 0 and still notifies.
        /// </summary>
        public override int DescendantActiveOccGroupWithUnoccupiedLevelAssignments
        {
            get
            {
                return descendantActiveOccGroupWithUnoccupiedLevelAssignments;
            }
            set
            {
                int delta = value - descendantActiveOccGroupWithUnoccupiedLevelAssignments;
                descendantActiveOccGroupWithUnoccupiedLevelAssignments = value;
                if (!IsRoot)
                {
                    ParentAreaModelView.DescendantActiveOccGroupWithUnoccupiedLevelAssignments += delta;
                }
                RaisePropertyChangedEvent("DescendantActiveOccGroupWithUnoccupiedLevelAssignments");
            }
        }

        public override int DescendantActiveOccGroupWithOccupiedLevelAssignments
        {
            get
            {
                return descendantActiveOccGroupWithOccupiedLevelAssignments;
            }
            set
            {
                int delta = value - descendantActiveOccGroupWithOccupiedLevelAssignments;
                descendantActiveOccGroupWithOccupiedLevelAssignments = value;
                if (!IsRoot)
                {
                    ParentAreaModelView.DescendantActiveOccGroupWithOccupiedLevelAssignments += delta;
                }
                RaisePropertyChangedEvent("DescendantActiveOccGroupWithOccupiedLevelAssignments");
            }
        }

        public override int DescendantActiveOccGroupCount
        {
            get
            {
                return descendantActiveOccGroupCount;
            }
            set
            {
                if (descendantActiveOccGroupCount != value)
                {
                    descendantActiveOccGroupCount = value;
                    OnPropertyChanged("DescendantActiveOccGroupCount");
                }
            }
        }

        public override int DescendantActiveMotorLoadZoneObjectCount
        {
            get
            {
                return descendantActiveMotorLoadZoneObjectCount;
            }
            set
            {
                if (descendantActiveMotorLoadZoneObjectCount != value)
                {
                    descendantActiveMotorLoadZoneObjectCount = value;
                    OnPropertyChanged("DescendantActiveMotorLoadZoneObjectCount");
                }
            }
        }

        public override int DescendantActiveLeafAreaCount
        {
            get
            {
                return descendantActiveLeafAreaCount;
            }
            set
            {
                if (descendantActiveLeafAreaCount != value)
                {
                    descendantActiveLeafAreaCount = value;
                    OnPropertyChanged("DescendantActiveLeafAreaCount");
                }
            }
        }

        /// <summary>
        /// Unlike the occupancy-group counts, this and the mode count pass a delta upward only when
        /// the value actually changes. Each ancestor's setter repeats the step up to the root.
        /// </summary>
        public override int DescendantActiveHyperionStateCount
        {
            get
            {
                return descendantActiveHyperionStateCount;
            }
            set
            {
                if (descendantActiveHyperionStateCount != value)
                {
                    var delta = value - descendantActiveHyperionStateCount;
                    descendantActiveHyperionStateCount = value;

                    if (!IsRoot)
                    {
                        ParentAreaModelView.DescendantActiveHyperionStateCount += delta;
                    }

                    OnPropertyChanged("DescendantActiveHyperionStateCount");
                }
            }
        }

        public override int DescendantActiveHyperionModeCount
        {
            get
            {
                return descendantActiveHyperionModeCount;
            }
            set
            {
                if (descendantActiveHyperionModeCount != value)
                {
                    var delta = value - descendantActiveHyperionModeCount;
                    descendantActiveHyperionModeCount = value;

                    if (!IsRoot)
                    {
                        ParentAreaModelView.DescendantActiveHyperionModeCount += delta;
                    }

                    OnPropertyChanged("DescendantActiveHyperionModeCount");
                }
            }
        }

        /// <summary>
        /// Also raises DescendantActiveSingleSetPointHvacZoneCount asynchronously at Render
        /// priority, as that count depends on the same zones.
        /// </summary>
        public override int DescendantActiveHvacZoneObjectCount
        {
            get
            {
                return descendantActiveHvacZoneObjectCount;
            }
            set
            {
                if (descendantActiveHvacZoneObjectCount != value)
                {
                    descendantActiveHvacZoneObjectCount = value;
                    OnPropertyChanged("DescendantActiveHvacZoneObjectCount");
                    RaisePropertyChangedEventAsync("DescendantActiveSingleSetPointHvacZoneCount", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Recounted on every read from DescendantAllZones: zones of type ChromaZone that have a
        /// preset assignment.
        /// </summary>
        public override int DescendantActiveChromaZoneObjectCount
        {
            get
            {
                return this.DescendantAllZones.Count(zone => zone.ObjectType == ObjectType.ChromaZone && zone.AssociatedPresetAssignmentModelView != null);
            }
        }

        public override int DescendantActiveFanLoadZoneObjectCount
        {
            get
            {
                return this.descendantActiveFanLoadZoneObjectCount;
            }
            set
            {
                if (this.descendantActiveFanLoadZoneObjectCount != value)
                {
                    this.descendantActiveFanLoadZoneObjectCount = value;
                    OnPropertyChanged("DescendantActiveFanLoadZoneObjectCount");
                }
            }
        }

        public override int DescendantActiveDMXIntegrationZoneObjectCount
        {
            get
            {
                return descendantActiveDMXIntegrationZoneObjectCount;
            }
            set
            {
                if (descendantActiveDMXIntegrationZoneObjectCount != value)
                {
                    descendantActiveDMXIntegrationZoneObjectCount = value;
                    OnPropertyChanged("DescendantActiveDMXIntegrationZoneObjectCount");
                }
            }
        }

        public override int DescendantActiveControlThirdPartyDeviceCount
        {
            get
            {
                return descendantActiveControlThirdPartyDeviceCount;
            }
            set
            {
                if (descendantActiveControlThirdPartyDeviceCount != value)
                {
                    descendantActiveControlThirdPartyDeviceCount = value;
                    OnPropertyChanged("DescendantActiveControlThirdPartyDeviceCount");
                }
            }
        }

        public override int DescendantActiveSensorAssociationCount
        {
            get
            {
                return descendantActiveSensorAssociationCount;
            }
            set
            {
                if (descendantActiveSensorAssociationCount != value)
                {
                    descendantActiveSensorAssociationCount = value;
                    OnPropertyChanged("DescendantActiveSensorAssociationCount");
                }
            }
        }

        public override int DescendantActiveControlDeviceCount
        {
            get
            {
                return descendantActiveControlDeviceCount;
            }
            set
            {
                if (descendantActiveControlDeviceCount != value)
                {
                    descendantActiveControlDeviceCount = value;
                    OnPropertyChanged("DescendantActiveControlDeviceCount");
                }
            }
        }

        public override int DescendantActiveContactClosuresZoneObjectCount
        {
            get
            {
                return descendantActiveContactClosuresZoneObjectCount;
            }
            set
            {
                if (descendantActiveContactClosuresZoneObjectCount != value)
                {
                    descendantActiveContactClosuresZoneObjectCount = value;
                    OnPropertyChanged("DescendantActiveContactClosuresZoneObjectCount");
                }
            }
        }

        public override int DescendantActiveShadeGroupCount
        {
            get
            {
                return this.descendantActiveShadeGroupCount;
            }
            set
            {
                if (this.descendantActiveShadeGroupCount != value)
                {
                    this.descendantActiveShadeGroupCount = value;
                    OnPropertyChanged("DescendantActiveShadeGroupCount");
                }
            }
        }

        public override int DescendantActiveNLOProgrammedShadeGroupCount
        {
            get
            {
                return this.descendantActiveNloProgrammedShadeGroupCount;
            }
            set
            {
                if (this.descendantActiveNloProgrammedShadeGroupCount != value)
                {
                    this.descendantActiveNloProgrammedShadeGroupCount = value;
                    OnPropertyChanged("DescendantActiveNLOProgrammedShadeGroupCount");
                }
            }
        }

        public override int DescendantSensorAssignedSwitchLegCount
        {
            get
            {
                return descendantSensorAssignedSwitchLegCount;
            }
            set
            {
                if (descendantSensorAssignedSwitchLegCount != value)
                {
                    descendantSensorAssignedSwitchLegCount = value;
                    OnPropertyChanged("DescendantSensorAssignedSwitchLegCount");
                }
            }
        }

        public override int DescendantInFixtureDaylightingZonableCount
        {
            get
            {
                return descendantInFixtureDaylightingZonableCount;
            }
            set
            {
                if (descendantInFixtureDaylightingZonableCount != value)
                {
                    descendantInFixtureDaylightingZonableCount = value;
                    OnPropertyChanged("DescendantInFixtureDaylightingZonableCount");
                }
            }
        }

        public override int DescendantInFixtureDaylightingProgrammedZonableCount
        {
            get
            {
                return descendantInFixtureDaylightingProgrammedZonableCount;
            }
            set
            {
                if (descendantInFixtureDaylightingProgrammedZonableCount != value)
                {
                    descendantInFixtureDaylightingProgrammedZonableCount = value;
                    OnPropertyChanged("DescendantInFixtureDaylightingProgrammedZonableCount");
                }
            }
        }

        public override int DescendantDaliGroupAssignedZonableCount
        {
            get
            {
                return descendantDaliGroupAssignedZonableCount;

            }
            set
            {
                if (descendantDaliGroupAssignedZonableCount != value)
                {
                    descendantDaliGroupAssignedZonableCount = value;
                    OnPropertyChanged("DescendantDaliGroupAssignedZonableCount");
                }
            }
        }

        public override int DescendantActiveDimmingDaylightingAreasCount
        {
            get
            {
                return descendantActiveDimmingDaylightingAreasCount;
            }
            set
            {
                if (descendantActiveDimmingDaylightingAreasCount != value)
                {
                    descendantActiveDimmingDaylightingAreasCount = value;
                    OnPropertyChanged("DescendantActiveDimmingDaylightingAreasCount");
                }
            }
        }

        public override int DescendantActiveSpectrumZoneCount
        {
            get
            {
                return descendantActiveSpectrumZoneCount;
            }
            set
            {
                if (descendantActiveSpectrumZoneCount != value)
                {
                    descendantActiveSpectrumZoneCount = value;
                    OnPropertyChanged("DescendantActiveSpectrumZoneCount");
                }
            }
        }

        public override bool? IsAllSensorDataLoggingEnabled
        {
            get
            {
                return this.isAllSensorDataLoggingEnabled;
            }
            set
            {
                if (this.isAllSensorDataLoggingEnabled != value)
                {
                    this.isAllSensorDataLoggingEnabled = value;
                    OnPropertyChanged("IsAllSensorDataLoggingEnabled");
                }
            }
        }

        /// <summary>
        /// Negative values are ignored, but the notification still fires, the same guard as the
        /// integration ID area count.
        /// </summary>
        public override int DescendantAreasHavingBACnetIDCount
        {
            get
            {
                return descendantAreasHavingBACnetIDCount;
            }
            set
            {
                if (descendantAreasHavingBACnetIDCount != value)
                {
                    if (value >= 0)
                    {
                        descendantAreasHavingBACnetIDCount = value;
                    }

                    OnPropertyChanged("DescendantAreasHavingBACnetIDCount");
                }
            }
        }

        /// <summary>
        /// Built lazily over DeviceModelViewCollection with EngravableDevicesFilter.
        /// </summary>
        public override ICountable EngravableDeviceModelViewCollection
        {
            get
            {
                if (engravableDeviceModelViewCollection == null)
                    engravableDeviceModelViewCollection = new FilteredCollection<DeviceModelViewBase>(EngravableDevicesFilter,
                                                                                                   this.DeviceModelViewCollection);
                return engravableDeviceModelViewCollection;
            }
        }

        public override int DescendantOrderedEngravedDeviceCount
        {
            get
            {
                return descendantOrderedEngravedDeviceCount;
            }
            set
            {
                if (descendantOrderedEngravedDeviceCount != value)
                {
                    if (value >= 0)
                    {
                        descendantOrderedEngravedDeviceCount = value;
                    }

                    OnPropertyChanged("DescendantOrderedEngravedDeviceCount");
                }
            }
        }

        /// <summary>
        /// The first read builds the ordered-engravable dictionary by calling
        /// UpdateDescendantOrderedEngravableDeviceCount with a delta of 0, which then supplies the
        /// count.
        /// </summary>
        public override int DescendantOrderedEngravableDeviceCount
        {
            get
            {
                if (this.descendantOrderedEngravableDevices == null)
                    this.UpdateDescendantOrderedEngravableDeviceCount(0, 0);

                return descendantOrderedEngravableDeviceCount;
            }
            set
            {
                if (descendantOrderedEngravableDeviceCount != value)
                {
                    if (value >= 0)
                    {
                        descendantOrderedEngravableDeviceCount = value;
                    }

                    OnPropertyChanged("DescendantOrderedEngravableDeviceCount");
                }
            }
        }

        public override int DescendantEngravableDeviceCount
        {
            get
            {
                return descendantEngravableDeviceCount;
            }
            set
            {
                if (descendantEngravableDeviceCount != value)
                {
                    if (value >= 0)
                    {
                        descendantEngravableDeviceCount = value;
                    }
                    OnPropertyChanged("DescendantEngravableDeviceCount");
                }
            }
        }

        public override int DescendantEngravedDeviceCount
        {
            get
            {
                return descendantEngravedDeviceCount;
            }
            set
            {
                if (descendantEngravedDeviceCount != value)
                {
                    if (value >= 0)
                    {
                        descendantEngravedDeviceCount = value;
                    }
                    OnPropertyChanged("DescendantEngravedDeviceCount");
                }
            }
        }

        /// <summary>
        /// The protected setter notifies on every assignment and also raises the spell-error
        /// properties that combine this flag.
        /// </summary>
        public override bool IsChildDevicesEngravedCompletely
        {
            get
            {
                return isChildDevicesEngravedCompletely;
            }
            protected set
            {
                isChildDevicesEngravedCompletely = value;
                OnPropertyChanged("IsChildDevicesEngravedCompletely");
                OnPropertyChanged("HasSpellErrors");
                OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
            }
        }

        public override bool IsControlStationArchitecturalGlassColorChanged
        {
            get
            {
                return isControlStationArchitecturalGlassColorChanged;
            }
            protected set
            {
                isControlStationArchitecturalGlassColorChanged = value;
                OnPropertyChanged("IsControlStationArchitecturalGlassColorChanged");
            }
        }

        public override bool IsFaceplateEngravedCompletely
        {
            get
            {
                return isFaceplateEngravedCompletely;
            }
            protected set
            {
                isFaceplateEngravedCompletely = value;
                OnPropertyChanged("IsFaceplateEngravedCompletely");
                OnPropertyChanged("HasFaceplateEngravingSpellErrors");
                OnPropertyChanged("HasSpellErrorsORMissingCompleteFaceplateEngraving");
            }
        }

        /// <summary>
        /// True when engraving is incomplete or any spell error exists below this area.
        /// </summary>
        public override bool HasSpellErrorsORMissingCompleteEngraving
        {
            get
            {
                return (!IsChildDevicesEngravedCompletely || HasSpellErrors);
            }
        }

        public override bool HasSpellErrorsORMissingCompleteFaceplateEngraving
        {
            get
            {
                return (!IsFaceplateEngravedCompletely || HasFaceplateEngravingSpellErrors);
            }
        }

        /// <summary>
        /// A leaf area asks its control stations. Any other area asks its child areas, which repeat
        /// the check, so the answer comes from every leaf below. The check is evaluated fresh on
        /// each read.
        /// </summary>
        public override bool HasSpellErrors
        {
            get
            {
                if (IsLeaf)
                {
                    // Return if any control station has spell errors
                    return ControlStationModelViewCollection.Any((controlStation) => controlStation.HasSpellErrors);
                }
                else
                {
                    // Return if any child area has spell errors
                    return AreaModelViewCollection.Any((area) => area.HasSpellErrors);
                }
            }
        }

        public override bool HasFaceplateEngravingSpellErrors
        {
            get
            {
                if (IsLeaf)
                {
                    // Return if any control station has spell errors
                    return ControlStationModelViewCollection.Any((controlStation) => controlStation.HasFaceplateEngravingSpellErrors);
                }
                else
                {
                    // Return if any child area has spell errors
                    return AreaModelViewCollection.Any((area) => area.HasFaceplateEngravingSpellErrors);
                }
            }
        }

        public override bool? AreAllChildDevicesOrderedForEngraving
        {
            get
            {
                return this.areAllChildDevicesOrderedForEngraving;
            }
            set
            {
                if (this.areAllChildDevicesOrderedForEngraving != value)
                {
                    this.areAllChildDevicesOrderedForEngraving = value;
                    OnPropertyChanged("AreAllChildDevicesOrderedForEngraving");
                }
            }
        }

        /// <summary>
        /// Stores and notifies on every assignment, without comparing against the old value.
        /// </summary>
        public override int DescendantShadeGroupCount
        {
            get { return this.descendantShadeGroupCount; }
            set
            {
                this.descendantShadeGroupCount = value;
                OnPropertyChanged("DescendantShadeGroupCount");
            }
        }

        /// <summary>
        /// Each assignable or assigned link count also raises the aggregate
        /// DescendantLinkAssignableObjectCount or DescendantLinkAssignedObjectCount, which derive
        /// from these parts.
        /// </summary>
        public override int DescendantLinkAssignableQSObjectCount
        {
            get
            {
                return descendantLinkAssignableQSObjectCount;
            }
            set
            {
                if (descendantLinkAssignableQSObjectCount != value)
                {
                    descendantLinkAssignableQSObjectCount = value;
                    OnPropertyChanged("DescendantLinkAssignableQSObjectCount");
                    OnPropertyChanged("DescendantLinkAssignableObjectCount");
                }
            }
        }

        public override int DescendantLinkAssignablePowerPanelObjectCount
        {
            get
            {
                return descendantLinkAssignablePowerPanelObjectCount;
            }
            set
            {
                if (descendantLinkAssignablePowerPanelObjectCount != value)
                {
                    descendantLinkAssignablePowerPanelObjectCount = value;
                    OnPropertyChanged("DescendantLinkAssignablePowerPanelObjectCount");
                    OnPropertyChanged("DescendantLinkAssignableObjectCount");
                }
            }
        }

        public override int DescendantLinkAssignableStandaloneDeviceCount
        {
            get { return this.descendantLinkAssignableStandaloneDeviceCount; }
            set
            {
                if (this.descendantLinkAssignableStandaloneDeviceCount != value)
                {
                    this.descendantLinkAssignableStandaloneDeviceCount = value;
                    OnPropertyChanged("DescendantLinkAssignableStandaloneDeviceCount");
                    OnPropertyChanged("DescendantLinkAssignableObjectCount");
                }
            }
        }

        public override int DescendantLinkAssignedQSObjectCount
        {
            get
            {
                return descendantLinkAssignedQSObjectCount;
            }
            set
            {
                if (descendantLinkAssignedQSObjectCount != value)
                {
                    descendantLinkAssignedQSObjectCount = value;
                    OnPropertyChanged("DescendantLinkAssignedQSObjectCount");
                    OnPropertyChanged("DescendantLinkAssignedObjectCount");
                }
            }
        }

        public override int DescendantLinkAssignedPowerPanelObjectCount
        {
            get
            {
                return descendantLinkAssignedPowerPanelObjectCount;
            }
            set
            {
                if (descendantLinkAssignedPowerPanelObjectCount != value)
                {
                    descendantLinkAssignedPowerPanelObjectCount = value;
                    OnPropertyChanged("DescendantLinkAssignedPowerPanelObjectCount");
                    OnPropertyChanged("DescendantLinkAssignedObjectCount");
                }
            }
        }

        public override int DescendantLinkAssignedStandaloneDeviceCount
        {
            get { return this.descendantLinkAssignedStandaloneDeviceCount; }
            set
            {
                if (descendantLinkAssignedStandaloneDeviceCount != value)
                {
                    descendantLinkAssignedStandaloneDeviceCount = value;
                    OnPropertyChanged("DescendantLinkAssignedStandaloneDeviceCount");
                    OnPropertyChanged("DescendantLinkAssignedObjectCount");
                }
            }
        }

        /// <summary>
        /// Adjusts an AreaModelView computed property potentially avoiding unnecessary recomputation
        /// and ensuring PropertyChanged notifications are only emitted if values actually change.
        /// </summary>
        private static int AdjustComputedCount(
            ref int field,
            Func<int> calculate,
            Action<int> set,
            int delta)
        {
            // When the field is still int.MinValue, calculate() supplies the value and the delta
            // is not added to it. Otherwise the delta is added. For example, a field of 3 with a
            // delta of 2 gives 5, while an unset field with a delta of 2 gives whatever
            // calculate() returns.
            int result = field == int.MinValue ? calculate() : field + delta;

            // A delta of 0 comes from the property getter. In that case the result is written
            // straight into the field with no notification, so reading a value never raises
            // PropertyChanged. Non-zero deltas go through the property setter, which notifies.
            if (delta == 0)
                field = result;
            else
                set(result);

            return result;
        }

        /// <summary>
        /// Binds the generic helper to the processor-count field, the derived calculation, and the
        /// DescendantProcessorCount setter.
        /// </summary>
        private int AdjustDescendantProcessorCount(int delta = 0)
        {
            return AdjustComputedCount(
                ref descendantProcessorCount,
                () => GetCountOfDescendantProcessors(ModelViewCache.GetModelView<AreaModelView>(Area)),
                val => DescendantProcessorCount = val,
                delta);
        }

        /// <summary>
        /// Reading calls the helper with a delta of 0, which either returns the cached value or
        /// calculates it once. Writing notifies the DomainModelView as well, when one was stored.
        /// </summary>
        public override int DescendantProcessorCount
        {
            get
            {
                return AdjustDescendantProcessorCount();
            }
            set
            {
                if (SetProperty(ref this.descendantProcessorCount, value, "DescendantProcessorCount"))
                {
                    DomainModelView?.OnPropertyChanged(nameof(DomainModelView.DoesQuantumOrViveProcessorExists));
                }
            }
        }

        /// <summary>
        /// Applies the delta here and then in every ancestor up to the root. An ancestor that has
        /// not yet calculated its count computes it fresh instead of adding, as AdjustComputedCount
        /// does.
        /// </summary>
        public override void UpdateTheCountOfDescendantQuantumProcessors(int updateCount)
        {
            AdjustDescendantProcessorCount(updateCount);
            if (!IsRoot)
            {
                this.ParentAreaModelView.UpdateTheCountOfDescendantQuantumProcessors(updateCount);
            }
        }

        private int AdjustDescendantProcessorsCountForInstanceAndNormalAreas(int delta = 0)
        {
            return AdjustComputedCount(
                ref descendantProcessorsCountForInstanceAndNormalAreas,
                () => GetCountOfDescendantProcessorsForInstanceAndNormalAreas(ModelViewCache.GetModelView<AreaModelView>(Area)),
                val => DescendantProcessorsCountForInstanceAndNormalAreas = val,
                delta);
        }

        public override int DescendantProcessorsCountForInstanceAndNormalAreas
        {
            get
            {
                return AdjustDescendantProcessorsCountForInstanceAndNormalAreas();
            }
            set
            {
                if (SetProperty(ref this.descendantProcessorsCountForInstanceAndNormalAreas, value, "DescendantProcessorsCountForInstanceAndNormalAreas"))
                {
                    DomainModelView?.OnPropertyChanged(nameof(DomainModelView.DoesQuantumOrViveProcessorExists));
                }
            }
        }

        /// <summary>
        /// Same upward walk for the count limited to instance and normal areas.
        /// </summary>
        public override void UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(int updateCount)
        {
            AdjustDescendantProcessorsCountForInstanceAndNormalAreas(updateCount);
            if (!IsRoot)
            {
                this.ParentAreaModelView.UpdateTheCountOfDescendantProcessorsForInstanceAndNormalAreas(updateCount);
            }
        }

        public override void UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(int updateCount)
        {
            AdjustDescendantAthenaProcessorsCountForInstanceAndNormalAreas(updateCount);
            if (!IsRoot)
            {
                this.ParentAreaModelView.UpdateTheCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(updateCount);
            }
        }

        private int AdjustDescendantAthenaProcessorsCountForInstanceAndNormalAreas(int delta = 0)
        {
            return AdjustComputedCount(
                ref descendantAthenaProcessorsCountForInstanceAndNormalAreas,
                () => GetCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(ModelViewCache.GetModelView<AreaModelView>(Area)),
                val => DescendantAthenaProcessorsCountForInstanceAndNormalAreas = val,
                delta);
        }

        /// <summary>
        /// Unlike the other two processor counts, this setter does not notify the DomainModelView
        /// when the value changes.
        /// </summary>
        public override int DescendantAthenaProcessorsCountForInstanceAndNormalAreas
        {
            get
            {
                return AdjustDescendantAthenaProcessorsCountForInstanceAndNormalAreas();
            }
            set
            {
                SetProperty(ref this.descendantAthenaProcessorsCountForInstanceAndNormalAreas, value, "DescendantAthenaProcessorsCountForInstanceAndNormalAreas");
            }
        }

        /// <summary>
        /// A change is stored, then pushed down to the child areas of the cached area view, then up
        /// to the parent. The device-level flag below follows the same order.
        /// </summary>
        public override bool? IsFirmwareUpgradeRequested
        {
            get
            {
                return this.isFirmwareUpgradeRequested;
            }
            set
            {
                if (this.isFirmwareUpgradeRequested != value)
                {
                    this.isFirmwareUpgradeRequested = value;
                    OnPropertyChanged("IsFirmwareUpgradeRequested");

                    // Upon changing is FW Upgrade, The parent area also should get selected for Firmware Upgrade
                    this.UpdateFirmwareUpgradeCheckedForChildAreas(ModelViewCache.GetModelView<AreaModelView>(Area), value);
                    this.UpdateParentAreaFirmwareUpgradeChecked(value);
                }
            }
        }

        public override bool? IsDeviceFirmwareUpgradeRequested
        {
            get
            {
                return this.isDeviceFirmwareUpgradeRequested;
            }
            set
            {
                if (this.isDeviceFirmwareUpgradeRequested != value)
                {
                    this.isDeviceFirmwareUpgradeRequested = value;
                    OnPropertyChanged("IsDeviceFirmwareUpgradeRequested");

                    // Upon changing is FW Upgrade, The parent area also should get selected for Firmware Upgrade
                    this.UpdateDeviceFirmwareUpgradeCheckedForChildAreas(ModelViewCache.GetModelView<AreaModelView>(Area), value);
                    this.UpdateParentAreaDeviceFirmwareUpgradeChecked(value);
                }
            }
        }

        /// <summary>
        /// Resolved lazily from Area.OccupancyGroupAssignedTo. Both that lazy path and the setter
        /// call ResubscribeAreaPropertyChange so subscriptions follow the current group.
        /// </summary>
        public override OccupancyGroupModelView OccupancyGroupModelView
        {
            get
            {
                if (occupancyGroupModelView == null && Area.OccupancyGroupAssignedTo != null)
                {
                    occupancyGroupModelView = ModelViewCache.GetModelView<OccupancyGroupModelView>(Area.OccupancyGroupAssignedTo);
                    ResubscribeAreaPropertyChange();
                }

                return occupancyGroupModelView;
            }
            set
            {
                if (occupancyGroupModelView != value)
                {
                    occupancyGroupModelView = value;
                    ResubscribeAreaPropertyChange();
                    OnPropertyChanged("OccupancyGroupModelView");
                }
            }
        }

        /// <summary>
        /// Same lazy resolution and resubscription for the daylighting group.
        /// </summary>
        public override DaylightingGroupModelView DaylightingGroupModelView
        {
            get
            {
                if (daylightingGroupModelView == null && Area.DaylightingGroupAssignedTo != null)
                {
                    daylightingGroupModelView = ModelViewCache.GetModelView<DaylightingGroupModelView>(Area.DaylightingGroupAssignedTo);
                    ResubscribeAreaPropertyChange();
                }

                return daylightingGroupModelView;
            }
            set
            {
                if (daylightingGroupModelView != value)
                {
                    daylightingGroupModelView = value;
                    ResubscribeAreaPropertyChange();
                    OnPropertyChanged("DaylightingGroupModelView");
                }
            }
        }

        /// <summary>
        /// Stores the count but notifies under the name NumberOfDeviceFailure, so bindings to that
        /// name refresh.
        /// </summary>
        public override int NotInDatabaseDevicesCount
        {
            get
            {
                return this.notInDatabaseDevicesCount;
            }
            set
            {
                if (value != this.notInDatabaseDevicesCount)
                {
                    this.notInDatabaseDevicesCount = value;
                    OnPropertyChanged("NumberOfDeviceFailure");
                }
            }
        }

        public override Dictionary<IntegrableObjectType, List<uint>> IntegrableObjectIDs
        {
            get
            {
                if (this.integrableObjectIDs == null)
                {
                    this.integrableObjectIDs = new Dictionary<IntegrableObjectType, List<uint>>();
                }

                return this.integrableObjectIDs;
            }
        }

        public override List<uint> IdCollectionOfAreasHavingBACnetID
        {
            get { return this.idCollectionOfAreasHavingBACnetID; }
        }

        public override Dictionary<uint, bool> DescendantEngravedDevices
        {
            get { return this.descendantEngravedDevices; }
        }

        public override Dictionary<uint, bool> DescendantEngravableDevices
        {
            get { return this.descendantEngravableDevices; }
        }

        public override Dictionary<uint, bool> DescendantOrderedEngravedDevices
        {
            get { return this.descendantOrderedEngravedDevices; }
        }

        /// <summary>
        /// The setter compares dictionary references, so only assigning a different instance raises
        /// the change.
        /// </summary>
        public override Dictionary<uint, bool> DescendantOrderedEngravableDevices
        {
            get { return this.descendantOrderedEngravableDevices; }
            set
            {
                if (this.descendantOrderedEngravableDevices != value)
                {
                    this.descendantOrderedEngravableDevices = value;
                    OnPropertyChanged("DescendantOrderedEngravableDevices");
                }
            }
        }

        /// <summary>
        /// Built once over DaylightingRegionModelViewCollection with IsVerificationRequired as the
        /// filter. Each region's handler is removed and then added, so a region is subscribed
        /// exactly once. OnDispose removes these handlers.
        /// </summary>
        public override FilteredCollection<DaylightingRegionModelView> DaylightingRegionsNotCalibrated
        {
            get
            {
                if (notCalibratedDaylightingRegions == null)
                {
                    notCalibratedDaylightingRegions = new FilteredCollection<DaylightingRegionModelView>((region) => region.IsVerificationRequired, this.DaylightingRegionModelViewCollection);

                    foreach (DaylightingRegionModelView daylightingRegionModelView in this.DaylightingRegionModelViewCollection)
                    {
                        daylightingRegionModelView.PropertyChanged -= new PropertyChangedEventHandler(DaylightingRegion_PropertyChanged);
                        daylightingRegionModelView.PropertyChanged += new PropertyChangedEventHandler(DaylightingRegion_PropertyChanged);
                    }
                }

                return notCalibratedDaylightingRegions;
            }
        }

        /// <summary>
        /// Assigning this cascades to every child area through its own setter, so a whole subtree
        /// is marked in one call. There is no change check and no notification.
        /// </summary>
        public override bool IsMarkedForDeleted
        {
            get
            {
                return this.isMarkedForDeleted;
            }
            set
            {
                this.isMarkedForDeleted = value;

                foreach (AreaModelView item in this.AreaModelViewCollection)
                {
                    item.IsMarkedForDeleted = this.isMarkedForDeleted;
                }
            }
        }

        #endregion

        #region ModelViews

        /// <summary>
        /// The base returns null, and derived classes supply the per-kind arrays. Filtered views
        /// and the initialization loops enumerate these arrays, and a foreach over a null array
        /// throws, so a derived area must provide them.
        /// </summary>
        protected virtual ObservableCollection<ZoneModelView>[] DescendentZoneCollections { get { return null; } }
        protected virtual ObservableCollection<SwitchLegModelView>[] DescendentSwitchLegCollections { get { return null; } }

        /// <summary>
        /// Holder of all child collections. The collection properties below only forward to it.
        /// </summary>
        private AreaEssentialState EssentialState { get; set; }

        /// <summary>
        /// Each collection property forwards to EssentialState without caching, so it always
        /// returns the essential state's current instance.
        /// </summary>
        public override TelnetPortAreaAssociationModelViewCollection TelnetPortAreaAssociationModelViewCollection
        {
            get
            {
                return EssentialState.TelnetPortAreaAssociationModelViewCollection;
            }
        }

        public override PartitionWallModelViewCollection PartitionWallModelViewCollection
        {
            get
            {
                return EssentialState.PartitionWallModelViewCollection;
            }
        }

        public override IntegrationPortAreaAssociationModelViewCollection IntegrationPortAreaAssociationModelViewCollection
        {
            get
            {
                return EssentialState.IntegrationPortAreaAssociationModelViewCollection;
            }
        }


        public override DaylightingRegionModelViewCollection DaylightingRegionModelViewCollection
        {
            get
            {
                return EssentialState.DaylightingRegionModelViewCollection;
            }
        }


        public override ControlStationSensorModelViewCollection ControlStationSensorModelViewCollection
        {
            get
            {
                return EssentialState.ControlStationSensorModelViewCollection;
            }
        }

        public override DeviceGroupModelViewCollection DeviceGroupModelViewCollection
        {
            get
            {
                return EssentialState.DeviceGroupModelViewCollection;
            }
        }

        public override ObservableCollection<DeviceModelViewBase> DeviceModelViewCollection
        {
            get
            {
                return EssentialState.DeviceModelViewCollection;
            }
        }

        public override ObservableCollection<DeviceModelViewBase> AssignmentOnCommunicationLinkSupportedDevices
        {
            get
            {
                return EssentialState.AssignmentOnCommunicationLinkSupportedDevices;
            }
        }

        public override ZoneModelViewCollection ZoneModelViewCollection
        {
            get
            {
                return EssentialState.ZoneModelViewCollection;
            }
        }

        public override ZoneLayerModelViewCollection ZoneLayerModelViewCollection
        {
            get
            {
                return EssentialState.ZoneLayerModelViewCollection;
            }
        }

        public override SceneModelViewCollection SceneModelViewCollection
        {
            get
            {
                return EssentialState.SceneModelViewCollection;
            }
        }


        public override ObservableFilteredCollection<ZoneModelView> OblaniaZoneModelViewCollection
        {
            get
            {
                return EssentialState.OblaniaZoneModelViewCollection;
            }
        }
        public override ObservableCollection<ZoneModelView> ZonesCollection
        {
            get
            {
                return EssentialState.ZonesCollection;
            }
        }

        public override LineItemModelViewCollection LineItemModelViewCollection
        {
            get
            {
                return EssentialState.LineItemModelViewCollection;
            }
        }

        public override EnclosureModelViewCollection EnclosureModelViewCollection
        {
            get
            {
                return EssentialState.EnclosureModelViewCollection;
            }
        }

        public override ObservableFilteredCollection<EnclosureModelView> EnclosureMVCollectionFilteredOnLinkType
        {
            get
            {
                return EssentialState.EnclosureMVCollectionFilteredOnLinkType;
            }
        }

        public override ControlStationModelViewCollection ControlStationModelViewCollection
        {
            get
            {
                return EssentialState.ControlStationModelViewCollection;
            }
        }

        public override SensorBaseModelViewCollection SensorModelViewCollection
        {
            get
            {
                return EssentialState.SensorModelViewCollection;
            }
        }
        public override SwitchLegModelViewCollection SwitchLegModelViewCollection
        {
            get
            {
                return EssentialState.SwitchLegModelViewCollection;
            }
        }
        public override SmartLampModelViewCollection SmartLampModelViewCollection
        {
            get
            {
                return EssentialState.SmartLampModelViewCollection;
            }
        }

        /// <summary>
        /// Loading of smart lamps and emitters is delegated to the essential state, which owns
        /// those collections.
        /// </summary>
        internal override void LoadSmartLampCollection()
        {
            EssentialState.LoadSmartLampCollection();
        }

        public override EmitterModelViewCollection EmitterModelViewCollection
        {
            get
            {
                return EssentialState.EmitterModelViewCollection;
            }
        }
        internal override void LoadEmitterCollection()
        {
            EssentialState.LoadEmitterCollection();
        }
        public override SwitchLegGroupModelViewCollection SwitchLegGroupModelViewCollection
        {
            get
            {
                return EssentialState.SwitchLegGroupModelViewCollection;
            }
        }


        public override ShadeGroupModelViewCollection ShadeGroupModelViewCollection
        {
            get
            {
                return EssentialState.ShadeGroupModelViewCollection;
            }
        }


        public override ProcessorSystemModelViewCollection ProcessorSystemModelViewCollection
        {
            get
            {
                return EssentialState.ProcessorSystemModelViewCollection;
            }
        }

        public override AreaModelViewCollection AreaModelViewCollection
        {
            get
            {
                return EssentialState.AreaModelViewCollection;
            }
        }

        public override ObservableFilteredCollection<AreaModelView> AreaMVCollectionFilteredOnEnclosures
        {

            get
            {
                return EssentialState.AreaMVCollectionFilteredOnEnclosures;
            }
        }

        public override SequenceModelViewCollection SequenceModelViewCollection
        {
            get
            {
                return EssentialState.SequenceModelViewCollection;
            }
        }

        public override ObservableFilteredCollection<AreaModelView> TemplatedAndNonTemplatedAreaCollection
        {
            get
            {
                return EssentialState.TemplatedAndNonTemplatedAreaCollection;
            }
        }
        public override ObservableFilteredCollection<AreaModelView> InstanceAndNonTemplatedAreaCollection
        {
            get
            {
                return EssentialState.InstanceAndNonTemplatedAreaCollection;
            }
        }

        public override ObservableFilteredCollection<AreaModelView> NormalAreaCollection
        {
            get
            {
                return EssentialState.NormalAreaCollection;
            }
        }

        public override PresetModelViewCollection PresetModelViewCollection
        {
            get
            {
                return EssentialState.PresetModelViewCollection;
            }
        }
        #endregion
        #endregion

        #region AreaModelView Members
        /// <summary>
        /// Runs only for areas whose parent is an area, because that is the only case where
        /// InitializeMyself subscribes it.
        /// </summary>
        void AreaModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AssociatedPresetAssignmentModelView":
                    // The subscription condition guarantees that the parent is an AreaModelView
                    // here, so the cast yields the parent.
                    AreaModelView parentArea = this.ParentModelView as AreaModelView;
                    int count = 0;

                    // Gaining a preset assignment counts +1 in the parent's active area total, and
                    // losing it counts -1.
                    if (this.AssociatedPresetAssignmentModelView == null)
                        count = -1;
                    else
                        count = 1;
                    parentArea.UpdateTheActiveAssignableObjectCount(count, AssignObjectType.Area);
                    break;
                // A renamed or moved area changes the path of everything below it. Child areas,
                // the devices of control stations and enclosures, and the smart lamps are all told
                // to refresh FullPathWithoutRootArea.
                case "Name":
                case "FullPathWithoutRootArea":
                    this.AreaModelViewCollection.ToList().ForEach(area => area.NotifyPropertyChange("FullPathWithoutRootArea"));

                    this.ControlStationModelViewCollection.SelectMany(controlStation => controlStation.DeviceModelViewCollection)
                        .ToList().ForEach(device => device.NotifyPropertyChange("FullPathWithoutRootArea"));

                    this.EnclosureModelViewCollection.SelectMany(enclosure => enclosure.DeviceModelViewCollection)
                        .ToList().ForEach(device => device.NotifyPropertyChange("FullPathWithoutRootArea"));

                    // Power supply outputs are notified only for enclosures that contain at least
                    // one device.
                    this.EnclosureModelViewCollection.Where(enclosure => enclosure.DeviceModelViewCollection.Count > 0).SelectMany(enclosure => enclosure.PowerSupplyOutputConnections)
                        .ToList().ForEach(powerSupply => powerSupply.NotifyPropertyChange("FullPathWithoutRootArea"));

                    this.SmartLampModelViewCollection.ForEach(sl => sl.NotifyPropertyChange("FullPathWithoutRootArea"));
                    break;
                // A change of occupancy group assignment triggers a full recount of active
                // occupancy groups rather than a delta.
                case "OccupancyGroupAssignedTo":
                    RecalculateDescendantActiveOccGroupCount();
                    break;
                default:
                    break;
            }
        }

        #region Events Subscribing and Subscribers
        /// <summary>
        /// Changes to the color or name of the followed template are shown as a change of
        /// ColorSwatchTemplateID, so views bound to the id redraw.
        /// </summary>
        protected void ColorSwatchTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CIE1931X":
                case "CIE1931Y":
                case "CCTColor":
                case "Name":
                    OnPropertyChanged("ColorSwatchTemplateID");
                    break;
                // Unhooking looks the template up by the current id. It detaches this handler only
                // while ColorSwatchTemplateID still names the template being deleted.
                case "IsDeleted":
                    UnhookColorSwatchTemplatePropertyChangedEvents();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Link assignment changes are raised on every ancestor area, because the link-assigned
        /// totals are aggregated up the tree.
        /// </summary>
        private void PowerSupplyLinkAssociationModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LinkAssignedTo":
                    RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignedQSObjectCount");
                    RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignedPowerPanelObjectCount");
                    RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignedObjectCount");
                    break;
                // A deleted association detaches this handler from itself, so it does not call
                // back after removal.
                case "IsDeleted":
                    PowerSupplyLinkAssociationModelView powerSupplyLinkAssociationModelView = sender as PowerSupplyLinkAssociationModelView;
                    powerSupplyLinkAssociationModelView.PropertyChanged -= new PropertyChangedEventHandler(PowerSupplyLinkAssociationModelView_PropertyChanged);
                    break;
            }
        }

        /// <summary>
        /// Reacts to processor changes that affect the programmable device groups and the
        /// processor-assigned object count. Senders that are not ProcessorModelView are ignored.
        /// </summary>
        private void Processor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProcessorModelView processorMV = sender as ProcessorModelView;
            if (processorMV != null)
            {
                switch (e.PropertyName)
                {
                    // When the processor gains or loses support for this programming, its device
                    // group is added to or removed from ProgrammableDeviceCollection. The caches
                    // that depend on that collection are then reset.
                    case "IsVingCardProgrammingSupported":
                        if (processorMV.IsVingCardProgrammingSupported)
                            this.ProgrammableDeviceCollection.Add(processorMV.DeviceGroupModelView);
                        else if (!processorMV.IsVingCardProgrammingSupported)
                            this.ProgrammableDeviceCollection.Remove(processorMV.DeviceGroupModelView);

                        // Descendant device caches are reset up to the root, and the filtered
                        // programmable list is cleared. Then bindings to the affected collections
                        // are told to refresh.
                        ResetDescendantDevicePropertiesUptoRootArea();
                        ResetProgrammableDevicesExceptUnprogrammedDimmers();
                        RaisePropertyChangedEvent("ProgrammableDeviceGroupsCollection");
                        processorMV.DeviceGroupModelView.OnPropertyChanged("HasProgrammableDevices");
                        RaisePropertyChangedEvent("DeviceModelViewCollectionWithoutHVACComponents");
                        RaisePropertyChangedEvent("AssignmentOnCommunicationLinkSupportedDevices");
                        break;
                    // Assigning a processor system adds 1 to the processor-assigned object count,
                    // and clearing it subtracts 1.
                    case "AssignedProcessorSystemModelView":
                        if (processorMV.AssignedProcessorSystemModelView != null)
                            UpdateProcessorAssignedObjectCount(1);
                        else
                            UpdateProcessorAssignedObjectCount(-1);
                        break;
                    // A deleted processor detaches this handler. If it was still assigned to a
                    // processor system, it takes back its 1 from the count.
                    case "IsDeleted":
                        processorMV.PropertyChanged -= new PropertyChangedEventHandler(Processor_PropertyChanged);
                        if (processorMV.AssignedProcessorSystemModelView != null)
                            UpdateProcessorAssignedObjectCount(-1);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// +1 (re)subscribes the device handler, with the removal first so the device is subscribed
        /// only once. -1 unsubscribes it. Any other non-zero value leaves the subscription alone
        /// but still updates the count, and 0 does nothing at all.
        /// </summary>
        public override void AddRemovePropertyChangeAndUpdateAssignableObjectCount(DeviceModelViewBase device, int countToUpdate)
        {
            if (countToUpdate != 0)
            {
                if (countToUpdate == 1)
                {
                    device.PropertyChanged -= new PropertyChangedEventHandler(device_PropertyChanged);
                    device.PropertyChanged += new PropertyChangedEventHandler(device_PropertyChanged);
                }
                else if (countToUpdate == -1)
                    device.PropertyChanged -= new PropertyChangedEventHandler(device_PropertyChanged);
                UpdateLinkAssignableObjectCount(device, countToUpdate);
            }
        }

        /// <summary>
        /// A smart lamp's link assignment moves the power-panel assigned count by one, based on
        /// whether its link node now has a LinkAssignedTo.
        /// </summary>
        private void smartLamp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsAssignedToLink":
                    {
                        if ((sender as SmartLampModelView).LinkNodeModelView.LinkAssignedTo != null)
                            UpdateLinkAssignedPowerPanelObjectCount(1);
                        else
                            UpdateLinkAssignedPowerPanelObjectCount(-1);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Watches the individual devices that this area tracks for link assignment, load
        /// assignment and programmable-device membership.
        /// </summary>
        private void device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsAssignedToLink":
                    {
                        DeviceModelViewBase deviceMV = sender as DeviceModelViewBase;
                        // QED shades, QP4 devices, DMX control station devices, and third-party
                        // devices that cannot be assigned to a processor link are never counted as
                        // link-assigned.
                        if (!AreaModelView.IsQedShade(deviceMV) && !deviceMV.IsQP4Device && !(deviceMV is DMXControlStationDeviceModelView)
                            && (!(deviceMV is ThirdPartyDeviceModelView) || (deviceMV as ThirdPartyDeviceModelView).CanBeAssignedToProcessorLink))
                        {
                            if (deviceMV.IsAssignedToLink)
                                UpdateLinkAssignedObjectCount(deviceMV, 1);
                            else
                                UpdateLinkAssignedObjectCount(deviceMV, -1);
                        }
                    }
                    break;
                // Only load control station devices matter here. Devices of other kinds fall
                // through without any change.
                case "AssignedTo":
                    {
                        LoadControlStationDeviceModelView loadControlStationDevice = sender as LoadControlStationDeviceModelView;
                        if (loadControlStationDevice != null)
                        {
                            // When every zone of the device has a switch leg assigned, the device
                            // stops counting as link-assignable (-1); otherwise it counts (+1). A
                            // device with no zones makes All return true, so it takes the -1 path.
                            if (loadControlStationDevice.DeviceZoneModelViewCollection.All(zone => zone.IsAnySwitchLegAssignedForZone))
                                UpdateLinkAssignableObjectCount(loadControlStationDevice, -1);
                            else
                                UpdateLinkAssignableObjectCount(loadControlStationDevice, 1);
                        }
                    }
                    break;
                // A change of model, sensor association or responsible link node can change which
                // link counts a device belongs to.
                case "ModelInfo":
                case "DeviceSensorAssociationModelViewCollection":
                case "LinkNodeResponsibleForLinkAssignment":
                    {
                        // Re-evaluate supported QS object count.
                        DomainObjectModelViewBase ParentMV = this;
                        // Walks this area and each ancestor while the parent is still an area,
                        // asking each to re-raise the three link-assignable counts.
                        while (ParentMV is AreaModelView)
                        {
                            ParentMV.OnPropertyChanged("DescendantLinkAssignableQSObjectCount");
                            ParentMV.OnPropertyChanged("DescendantLinkAssignablePowerPanelObjectCount");
                            ParentMV.OnPropertyChanged("DescendantLinkAssignableObjectCount");
                            ParentMV = ParentMV.ParentModelView;
                        }

                        // Update programmable device groups.
                        DeviceModelViewBase deviceMV = sender as DeviceModelViewBase;
                        // Only load devices take part in programmable device groups. A group is
                        // added once when the device becomes programmable, and removed only when
                        // no device in it is programmable any more.
                        if (deviceMV.DeviceClassType == DeviceClass.Load)
                        {
                            if (deviceMV.IsProgrammableDevice)
                            {
                                if (!this.ProgrammableDeviceCollection.Contains(deviceMV.DeviceGroupModelView))
                                    this.ProgrammableDeviceCollection.Add(deviceMV.DeviceGroupModelView);
                            }
                            else if (deviceMV.DeviceGroupModelView.DeviceModelViewCollection.All((device) => device.IsProgrammableDevice != true))
                                this.ProgrammableDeviceCollection.Remove(deviceMV.DeviceGroupModelView);

                            ResetDescendantDevicePropertiesUptoRootArea();
                            ResetProgrammableDevicesExceptUnprogrammedDimmers();
                            RaisePropertyChangedEvent("ProgrammableDeviceGroupsCollection");
                            deviceMV.DeviceGroupModelView.OnPropertyChanged("HasProgrammableDevices");
                            RaisePropertyChangedEvent("DeviceModelViewCollectionWithoutHVACComponents");
                            RaisePropertyChangedEvent("AssignmentOnCommunicationLinkSupportedDevices");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tracks third-party devices and other Ethernet devices: their assignability, their
        /// responsible link node and their processor assignment.
        /// </summary>
        private void ethernetDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsAssignableThirdPartyDevice":
                    {
                        var thirdPartyDeviceModelView = (ThirdPartyDeviceModelView)sender;
                        // Only devices whose enclosure device type is ThirdPartyInterface change
                        // the total and active third-party counts.
                        if (thirdPartyDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ThirdPartyInterface)
                        {
                            if (thirdPartyDeviceModelView.IsAssignableThirdPartyDevice)
                                UpdateThirdPartyDeviceTotalAndActiveCountProperties(thirdPartyDeviceModelView, true);
                            else
                                UpdateThirdPartyDeviceTotalAndActiveCountProperties(thirdPartyDeviceModelView, false);
                        }
                    }
                    break;
                case "LinkNodeResponsibleForLinkAssignment":
                    {
                        var thirdPartyDeviceModelView = (ThirdPartyDeviceModelView)sender;
                        // With no responsible link node, the device handler is detached. With one,
                        // it is re-attached exactly once through remove-then-add. In both cases
                        // the Ethernet device totals are raised up to the root.
                        if (thirdPartyDeviceModelView.LinkNodeResponsibleForLinkAssignment == null)
                        {
                            thirdPartyDeviceModelView.PropertyChanged -= new PropertyChangedEventHandler(device_PropertyChanged);
                        }
                        else
                        {
                            thirdPartyDeviceModelView.PropertyChanged -= new PropertyChangedEventHandler(device_PropertyChanged);
                            thirdPartyDeviceModelView.PropertyChanged += new PropertyChangedEventHandler(device_PropertyChanged);
                        }
                        RaisePropertyChangedRecursivelyTillRootArea("DescendantEthernetDevices");
                    }
                    break;
                case "ProcessorAssignedTo":
                    RaisePropertyChangedRecursivelyTillRootArea("DescendantAssignedEthernetDevices");
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Each Add or Remove moves the QS assigned count by one and attaches or detaches the
        /// handler for the first changed item only. Other actions, such as Reset, change nothing.
        /// </summary>
        void AnyPowerSupplyLinkAssociationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        UpdateLinkAssignedQSObjectCount(1);
                        PowerSupplyLinkAssociationModelView powerSupplyLinkAssociationModelView = e.NewItems[0] as PowerSupplyLinkAssociationModelView;
                        powerSupplyLinkAssociationModelView.PropertyChanged += new PropertyChangedEventHandler(PowerSupplyLinkAssociationModelView_PropertyChanged);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        UpdateLinkAssignedQSObjectCount(-1);
                        PowerSupplyLinkAssociationModelView powerSupplyLinkAssociationModelView = e.OldItems[0] as PowerSupplyLinkAssociationModelView;
                        powerSupplyLinkAssociationModelView.PropertyChanged -= new PropertyChangedEventHandler(PowerSupplyLinkAssociationModelView_PropertyChanged);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Filter Delegates
        /// <summary>
        /// Filter predicates used by the lazy daylighting and emergency views.
        /// </summary>
        private bool DescendantDaylightableFilter(IDaylightableModelView daylightableModelView)
        {
            return daylightableModelView.SupportsDaylighting();
        }
        private bool DescendantEmergencyZonablesFilter(IZonableModelView zonableModelView)
        {
            return zonableModelView.SupportsDaliEmergencyTest;
        }
        #endregion

        /// <summary>
        /// Recomputed from scratch: the selected row index is reset, then every switch leg and
        /// emitter that has a gain group assigned raises the row index through
        /// UpdateSelectedRowIndex and adds one to the sensor-assigned count.
        /// </summary>
        private void InitializeSelectedRowIndexAndDescendantSensorAssignedSwitchLegCountForArea()
        {
            ResetSelectedRowIndex();
            descendantSensorAssignedSwitchLegCount = 0;
            foreach (ObservableCollection<SwitchLegModelView> collection in this.DescendentSwitchLegCollections)
            {
                foreach (SwitchLegModelView slmv in collection)
                {
                    if (slmv.GainGroupAssignedTo != null)
                    {
                        int rowIndex = slmv.GainGroupAssignedTo.SortOrder;
                        UpdateSelectedRowIndex(rowIndex);
                        descendantSensorAssignedSwitchLegCount++;
                    }
                }
            }

            // Emitters come from two sources, the smart lamps and the emitter collection. Union
            // drops repeated entries, so an emitter found in both is counted once.
            foreach (EmitterModelView emitter in this.SmartLampModelViewCollection.Select((lamp) => lamp.EmitterModelView).Union(this.EmitterModelViewCollection))
            {
                if (emitter.GainGroupAssignedTo != null)
                {
                    int rowIndex = emitter.GainGroupAssignedTo.SortOrder;
                    UpdateSelectedRowIndex(rowIndex);
                    descendantSensorAssignedSwitchLegCount++;
                }
            }
        }

        /// <summary>
        /// Both counts come from GetDaylightableLoads. The first counts loads that support
        /// in-fixture daylighting; the second counts loads already set to InternalSensor design.
        /// </summary>
        private void InitializeDescendantInFixtureDaylightingCountsForArea()
        {
            descendantInFixtureDaylightingZonableCount = GetDaylightableLoads().Count((dl) => dl.SupportsInFixtureDaylighting());
            descendantInFixtureDaylightingProgrammedZonableCount = GetDaylightableLoads().Count((dl) => dl.DaylightingDesignType == DaylightingDesignType.InternalSensor);
        }

        /// <summary>
        /// Loads from GetDaliEmergencyProgrammingLoads are counted when they are assigned to any
        /// DALI group.
        /// </summary>
        private void InitializeDescendantDaliGroupAssignedZonableCountForArea()
        {
            descendantDaliGroupAssignedZonableCount = 0;
            descendantDaliGroupAssignedZonableCount = GetDaliEmergencyProgrammingLoads().Count((zonableMV) => zonableMV.IsLoadAssignedToAnyDAliGroup);
        }

        /// <summary>
        /// Counts child leaf areas that have an NLO assigned whose NaturalLightOptimizer also has a
        /// preset assignment.
        /// </summary>
        private void InitializeDescendantNLOAreasCountForArea()
        {
            DescendantActiveNLOAreasCount = ChildLeafAreaModelViewList.Where(area => area.HasAssignedNLO && area.NaturalLightOptimizer.AssociatedPresetAssignmentModelView != null).Count();
        }

        /// <summary>
        /// True for an enclosure device whose enclosure type is EntelechyServerNode and whose first
        /// available option carries optional model info. The check assumes the option collection
        /// has at least one entry.
        /// </summary>
        private static bool IsTelneriaEliAssignedOnESN(DeviceModelViewBase device)
        {
            bool isTELNERIAEliAssigned = false;
            EnclosureDeviceModelView enclosureDevice = device as EnclosureDeviceModelView;
            if (enclosureDevice != null && enclosureDevice.ModelInfo != null && enclosureDevice.ModelInfo.EnclosureInfo != null
                && enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.EntelechyServerNode && enclosureDevice.AvailableOptionModelViewCollection[0].AvailableOptionalModelInfo != null)
            {
                isTELNERIAEliAssigned = true;
            }
            return isTELNERIAEliAssigned;
        }

        /// <summary>
        /// Disposes the cached device views and sets them back to null. Count handlers are detached
        /// before disposal. The control device count goes back to the sentinel, so the next read
        /// recalculates it.
        /// </summary>
        public override void DisposeDescendantDeviceProperties()
        {
            if (descendantProgrammableDevices != null)
            {
                descendantProgrammableDevices.Dispose();
                descendantProgrammableDevices = null;
            }
            if(descendantSeeTempKeypads != null)
            {
                (descendantSeeTempKeypads as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(DescendantDeviceWithoutHvacComponentCountChanged);
                descendantSeeTempKeypads.Dispose();
                descendantSeeTempKeypads = null;
            }
            if (descendantDevices != null)
            {
                (descendantDevices as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(DescendantDeviceWithoutHvacComponentCountChanged);
                descendantDevices.Dispose();
                descendantDevices = null;
            }
            if(descendantControlDeviceCount != int.MinValue)
            {  
                descendantControlDeviceCount = int.MinValue;
            }
        }

        /// <summary>
        /// Disposal followed by notification, so bindings read the rebuilt values.
        /// </summary>
        public override void ResetDescendantDeviceProperties()
        {
            DisposeDescendantDeviceProperties();
            RaiseDescendantDevicePropertiesChanged();
        }

        /// <summary>
        /// Clears device and count caches in this area and then in each ancestor, including the
        /// root. For example, disposing a leaf under a floor under the root clears three areas.
        /// </summary>
        private void DisposeDescendantDevicePropertiesUptoRootArea()
        {
            DisposeDescendantDeviceProperties();
            DisposeDescendentCountProperties();
            AreaModelView areaModelView = this;
            while (!areaModelView.IsRoot)
            {
                areaModelView = areaModelView.ParentAreaModelView;
                areaModelView.DisposeDescendantDeviceProperties();
                areaModelView.DisposeDescendentCountProperties();
            }
        }

        /// <summary>
        /// Same upward walk for device properties, but with notification, for changes that do not
        /// remove the area.
        /// </summary>
        protected void ResetDescendantDevicePropertiesUptoRootArea()
        {
            ResetDescendantDeviceProperties();
            AreaModelView areaModelView = this;
            while (!areaModelView.IsRoot)
            {
                areaModelView = areaModelView.ParentAreaModelView;
                areaModelView.ResetDescendantDeviceProperties();
            }
        }

        /// <summary>
        /// Drops the descendant arrays so derived getters rebuild them, and disposes each cached
        /// count view, setting it back to null.
        /// </summary>
        public override void DisposeDescendentCountProperties()
        {
            this.descendentZoneCollections = null;
            this.descendentSwitchLegCollections = null;
            if (descendantDimmedZones != null)
            {
                descendantDimmedZones.Dispose();
                descendantDimmedZones = null;
            }
            if (descendantContactClosuresZones != null)
            {
                descendantContactClosuresZones.Dispose();
                descendantContactClosuresZones = null;
            }
            if (descendantMotorLoadZones != null)
            {
                descendantMotorLoadZones.Dispose();
                descendantMotorLoadZones = null;
            }
            if (descendantShadeGroups != null)
            {
                descendantShadeGroups.Dispose();
                descendantShadeGroups = null;
            }
            if (descendantShadeGroupsVenetianandSawDust != null)
            {
                descendantShadeGroupsVenetianandSawDust.Dispose();
                descendantShadeGroupsVenetianandSawDust = null;
            }
            if (descendantInstanceAndNormalAreasShadeGroups != null)
            {
                descendantInstanceAndNormalAreasShadeGroups.Dispose();
                descendantInstanceAndNormalAreasShadeGroups = null;
            }
            if (descendantOnlyZones != null)
            {
                descendantOnlyZones.Dispose();
                descendantOnlyZones = null;
            }
            if (descendantAreaScenes != null)
            {
                descendantAreaScenes.Dispose();
                descendantAreaScenes = null;
            }
            if (descendantCeilingDevices != null)
            {
                descendantCeilingDevices.Dispose();
                descendantCeilingDevices = null;
            }
            if (descendantAllDMXIntegrationZones != null)
            {
                descendantAllDMXIntegrationZones.Dispose();
                descendantAllDMXIntegrationZones = null;
            }
            if (descendantControlStations != null)
            {
                descendantControlStations.Dispose();
                descendantControlStations = null;
            }
            if (descendantSensorsForSensorReport != null)
            {
                descendantSensorsForSensorReport.Dispose();
                descendantSensorsForSensorReport = null;
            }
        }

        /// <summary>
        /// Drops the descendant arrays and disposes the lazily created filtered views. The matching
        /// getters recreate them on their next read.
        /// </summary>
        public override void DisposeFilteredCollections()
        {
            this.descendentZoneCollections = null;
            this.descendentSwitchLegCollections = null;
            if (descendantAllHvacZones != null)
            {
                descendantAllHvacZones.Dispose();
                descendantAllHvacZones = null;
            }
            if (descendantLightingDaylightables != null)
            {
                descendantLightingDaylightables.Dispose();
                descendantLightingDaylightables = null;
            }
            if (descendantEmergencyZonables != null)
            {
                descendantEmergencyZonables.Dispose();
                descendantEmergencyZonables = null;
            }

            if (descendantZones != null)
            {
                descendantZones.Dispose();
                descendantZones = null;
            }

            if(descendantSecurityModeProgrammableZones != null)
            {
                descendantSecurityModeProgrammableZones.Dispose();
                descendantSecurityModeProgrammableZones = null;
            }
            
            if (descendantFanLoadZones != null)
            {
                descendantFanLoadZones.Dispose();
                descendantFanLoadZones = null;
            }
            if (descendantAllSingleSetPointHvacZones != null)
            {
                descendantAllSingleSetPointHvacZones.Dispose();
                descendantAllSingleSetPointHvacZones = null;
            }
            if (descendantAllZones != null)
            {
                descendantAllZones.Dispose();
                descendantAllZones = null;
            }
            if (descendantDimmedAndSwitchedZones != null)
            {
                descendantDimmedAndSwitchedZones.Dispose();
                descendantDimmedAndSwitchedZones = null;
            }
            if (descendantReceptacleZones != null)
            {
                descendantReceptacleZones.Dispose();
                descendantReceptacleZones= null;
            }
            // These three are typed as ObservableCollection. Each is disposed only if the runtime
            // instance implements IDisposable, and is then dropped either way.
            if (this.templateAndNormalSharedSceneCollection != null)
            {
                if (this.templateAndNormalSharedSceneCollection is IDisposable)
                {
                    ((IDisposable)templateAndNormalSharedSceneCollection).Dispose();
                }
                this.templateAndNormalSharedSceneCollection = null;
            }
            if (this.descendantDaylightingSensors!= null)
            {
                if (this.descendantDaylightingSensors is IDisposable)
                {
                    ((IDisposable)descendantDaylightingSensors).Dispose();
                }
                this.descendantDaylightingSensors = null;
            }
            if (this.sharedPresetModelViewCollection != null)
            {
                if (this.sharedPresetModelViewCollection is IDisposable)
                {
                    ((IDisposable)sharedPresetModelViewCollection).Dispose();
                }
                this.sharedPresetModelViewCollection = null;
            }
            if (descendantAllSpectrumZones != null)
            {
                descendantAllSpectrumZones.Dispose();
                descendantAllSpectrumZones = null;
            }
        }

        /// <summary>
        /// Stops tracking the device's link assignability. If the device is responsible for link
        /// assignment, it is also taken out of the link-assigned count.
        /// </summary>
        protected void RefreshAreaForLinkAssignment(DeviceModelViewBase device)
        {
            //Reset value descendantLinkAssignableQSObjectCount and descendantLinkAssignedQSObjectCount, 
            //as number of devices with out PowerSupply submodule installed has changed. 
            RemovePropertyChangeAndUpdateAssignableObjectCount(device);
            if (AreaModelView.IsDeviceResponsibleForLinkAssignment(device))
            {
                UpdateLinkAssignedObjectCount(device, -1);
            }
        }

        /// <summary>
        /// Collects locked-level or restore-level values from every zone with a preset assignment
        /// whose control type supports locking. DMX loads are skipped.
        /// </summary>
        protected void UpdateLockedLevelValueForAreaFromZoneModelViewCollection()
        {
            foreach (ZoneModelView zoneModelView in ZoneModelViewCollection)
            {
                if(zoneModelView.LoadType.IsDMXLoad())
                    continue;

                if (zoneModelView.AssociatedPresetAssignmentModelView != null)
                {
                    if (zoneModelView.ControlType.DoesSupportLockingOptions())
                    {
                        ParameterValueDisplayObject lockedLevelValue = null;
                        // A bit test. The option matches when LevelOptions contains every bit of
                        // OFF_UNAFFECTED_WithResetFadeDelay, even if other bits are also set.
                        if ((zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions & (int)InfoObjects.ReferenceInfo.Enums.GoToLevelOption.OFF_UNAFFECTED_WithResetFadeDelay) == ((int)InfoObjects.ReferenceInfo.Enums.GoToLevelOption.OFF_UNAFFECTED_WithResetFadeDelay))
                        {
                            lockedLevelValue = new ParameterValueDisplayObject(BelridorEnum.GetValueString(InfoObjects.ReferenceInfo.Enums.GoToLevelOption.OFF_UNAFFECTED_WithResetFadeDelay, null), zoneModelView.AssociatedPresetAssignmentModelView.LevelOptions, AssignmentCommandType.LockedLevel);
                            // For that option, switched loads update the switched restore level
                            // and all other loads update the restore level. The locked level is
                            // not updated in this case.
                            if (zoneModelView.LoadType.IsLoadTypeSwitched())
                            {
                                UpdateRestoreSwitchedLevelValue(lockedLevelValue);
                            }
                            else
                            {
                                UpdateRestoreLevelValue(lockedLevelValue);
                            }
                        }
                        else
                        {
                            // Otherwise the entry whose display value equals the assignment's
                            // LockedLevel is passed on. If no entry matches, null is passed.
                            lockedLevelValue = zoneModelView.AssociatedPresetAssignmentModelView.LockedLevelParameterValueCollection.FirstOrDefault(p => p.DisplayValue == zoneModelView.AssociatedPresetAssignmentModelView.LockedLevel);
                            UpdateLockedLevelValue(lockedLevelValue);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// For each device with a preset assignment, looks up the locked-level entry matching its
        /// LockedLevel and passes the match on, with false as the second argument.
        /// </summary>
        protected void UpdateLockedLevelValueForAreaFromDeviceModelViewCollection()
        {
            ParameterValueDisplayObject lockedLevelValue = null;
            foreach (DeviceModelViewBase device in DeviceModelViewCollection)
            {
                PresetAssignmentModelView pam = device.AssociatedPresetAssignmentModelView;
                if (pam != null)
                {
                    lockedLevelValue = null;
                    foreach (ParameterValueDisplayObject parameterValueDisplayObject in pam.LockedLevelParameterValueCollection)
                    {
                        if (pam.LockedLevel == parameterValueDisplayObject.DisplayValue)
                        {
                            lockedLevelValue = parameterValueDisplayObject;
                            break;
                        }
                    }

                    if (lockedLevelValue != null)
                        UpdateLockedLevelValue(lockedLevelValue, false);
                }
            }
        }

        /// <summary>
        /// The total third-party count always changes by one. The active count changes only for
        /// devices that have a preset assignment.
        /// </summary>
        protected void UpdateThirdPartyDeviceTotalAndActiveCountProperties(DeviceModelViewBase deviceModelView, bool isAddCount)
        {
            int count = isAddCount ? 1 : -1;

            UpdateThirdPartyDeviceObjectCount(count);
            if (deviceModelView.AssociatedPresetAssignmentModelView != null)
            {
                DescendantActiveControlThirdPartyDeviceCount = isAddCount ? DescendantActiveControlThirdPartyDeviceCount + 1 : DescendantActiveControlThirdPartyDeviceCount - 1;
                if (!IsRoot)
                {
                    // Ancestors are not moved by a delta. Each recomputes its active count as the
                    // sum of its child areas' counts, walking up while the parent is an area. For
                    // example, children at 1 and 2 give their parent 3, whatever the parent held
                    // before.
                    DomainObjectModelViewBase parent = ModelViewCache.GetModelView<AreaModelView>(Area).ParentAreaModelView;
                    while (parent is AreaModelView)
                    {
                        AreaModelView parentArea = parent as AreaModelView;
                        AreaModelViewCollection pc = parentArea.AreaModelViewCollection;
                        parentArea.DescendantActiveControlThirdPartyDeviceCount = pc.Sum(p => p.DescendantActiveControlThirdPartyDeviceCount);

                        parent = parentArea.ParentModelView;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same delta to this area and every ancestor up to and including the root.
        /// </summary>
        private void UpdateThirdPartyDeviceObjectCount(int updateCount)
        {
            UpdateThirdPartyDeviceCount(updateCount);
            if (!IsRoot)
            {
                AreaModelView parentArea = ParentAreaModelView;
                while (parentArea != null)
                {
                    parentArea.UpdateThirdPartyDeviceCount(updateCount);
                    parentArea = parentArea.IsRoot ? null : parentArea.ParentAreaModelView;
                }
            }
        }

        /// <summary>
        /// Adjusted only after the count has been calculated. While it is still at the sentinel,
        /// the first read will calculate the full value anyway.
        /// </summary>
        public override void UpdateThirdPartyDeviceCount(int updateCount)
        {
            if (descendantAssignableControlThirdPartyDeviceCount != int.MinValue)
                DescendantAssignableControlThirdPartyDeviceCount = DescendantAssignableControlThirdPartyDeviceCount + updateCount;
        }

        /// <summary>
        /// Groups that have programmable devices and no RF motion sensors are kept, with DRDevice
        /// groups first. OrderByDescending is stable, so groups keep their source order within each
        /// of the two sets.
        /// </summary>
        protected ObservableCollection<DeviceGroupModelViewBase> CreateProgrammableDeviceGroupsCollection()
        {
            ObservableCollection<DeviceGroupModelViewBase> programmableDevicesViewModelCollection = new ObservableCollection<DeviceGroupModelViewBase>();

            IOrderedEnumerable<DeviceGroupModelViewBase> sortedProgrammableDevices = from devices in DeviceGroupModelViewCollection
                                                                                     where devices.HasProgrammableDevices
                                                                                     && !devices.HasRFMotionSensors
                                                                                     orderby devices.ObjectType == ObjectType.DRDevice descending
                                                                                     select devices;

            foreach (DeviceGroupModelViewBase programmableDeviceMV in sortedProgrammableDevices)
            {
                programmableDevicesViewModelCollection.Add(programmableDeviceMV);
            }
            return programmableDevicesViewModelCollection;
        }

        /// <summary>
        /// Always removes the handler first, so a lamp is never subscribed twice; it is re-added
        /// only when isAdded is true.
        /// </summary>
        protected void AddRemovePropertyChange(SmartLampModelView smartLamp, bool isAdded)
        {
            smartLamp.PropertyChanged -= new PropertyChangedEventHandler(smartLamp_PropertyChanged);
            if (isAdded)
            {
                smartLamp.PropertyChanged += new PropertyChangedEventHandler(smartLamp_PropertyChanged);
            }
        }

        /// <summary>
        /// A DIN rail power supply that is part of a DIN rail panel is not counted; every other
        /// device is.
        /// </summary>
        private static bool ShouldUpdateCountForPowerSupplyDevice(DeviceModelViewBase device)
        {
            EnclosureDeviceModelView enclosureDeviceModelView = device as EnclosureDeviceModelView;
            if (enclosureDeviceModelView != null && enclosureDeviceModelView.IsDinRailPowerSupplyPartOfDinRailPanel)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds 1 for each sensor in the collection that CheckIfOccupancySensor accepts.
        /// </summary>
        private void UpdateOccupencySensorCount(SensorModelViewCollection sensorCollection)
        {
            sensorCollection.ForEach((sensor) =>
            {
                if (CheckIfOccupancySensor(sensor))
                {
                    UpdateOccupancySensorCount(1);
                }
            });
        }

        /// <summary>
        /// Skipped when this area is an instance area. Otherwise every control station's shade
        /// groups are counted, and every device of every device group is registered as engravable
        /// in the given area.
        /// </summary>
        protected void SetupAreaForEngraving(AreaModelView area)
        {
            if (!this.IsInstanceArea)
            {
                foreach (DeviceGroupModelViewBase childDeviceGroup in area.DeviceGroupModelViewCollection)
                {
                    ControlStationModelView controlStation = childDeviceGroup as ControlStationModelView;

                    if (controlStation != null)
                    {
                        AddPropertyChangeAndUpdateDescendantShadeGroupCount(controlStation);
                    }

                    foreach (DeviceModelViewBase device in childDeviceGroup.DeviceModelViewCollection)
                    {
                        area.AddPropertyChangeAndUpdateEngravableDeviceCount(device);
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of SetupAreaForEngraving: each device of the given area stops being tracked
        /// for engraving. It is skipped for instance areas.
        /// </summary>
        protected void RefreshAreaForEngraving(AreaModelView area)
        {
            if (!this.IsInstanceArea)
            {
                foreach (DeviceGroupModelViewBase childDeviceGroup in area.DeviceGroupModelViewCollection)
                {
                    foreach (DeviceModelViewBase device in childDeviceGroup.DeviceModelViewCollection)
                    {
                        area.RemovePropertyChangeAndUpdateEngravableDeviceCount(device);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Notify that domain object is changed
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Handles domain-object changes, then always passes the event to the base handler.
            switch (e.PropertyName)
            {
                // Gaining or losing an integration ID moves the parent's area count by one, with
                // this area's Id.
                case "HasIntegrationId":
                    {
                        AreaModelView parentArea = ParentAreaModelView;
                        if (HasIntegrationId)
                        {
                            parentArea.UpdateIntegrationIDAreaCount(1, Id);
                        }
                        else
                        {
                            parentArea.UpdateIntegrationIDAreaCount(-1, Id);
                        }

                        break;
                    }

                case "ResponseRecievedForAllConnectedDevices":
                    {
                        UpdateStatus();
                        break;
                    }

                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    {
                        UpdateStatusWithoutBallasts();
                        break;
                    }


                case "ResponseReceivedForAllConnectedBallasts":
                    {
                        UpdateStatusForBallasts();
                        break;
                    }

                // Selecting a scene marks the area as responding for real-time status.
                case "SelectedScene":
                    {
                        CurrentRealTimeStatus = RealTimeStatus.Responding;
                        break;
                    }

                // BACnet ID changes are reported only when the parent is an area. A top-level area
                // has no area total to update.
                case "HasBACNetId":
                    if (this.ParentModelView is AreaModelView)
                    {
                        AreaModelView parentArea = ParentAreaModelView;
                        if (this.HasBACNetId)
                        {
                            parentArea.UpdateCountOfAreaHavingBACnetId(1, Id);
                        }
                        else
                        {
                            parentArea.UpdateCountOfAreaHavingBACnetId(-1, Id);
                        }
                    }
                    break;

                default:
                    break;
            }

            base.DomainObject_PropertyChanged(sender, e);
        }
        /// <summary>
        /// Raises the sensor-mode property here and in every ancestor up to the root.
        /// </summary>
        public override void FireSensorModeProperties()
        {
            OnPropertyChanged("HasSensorProgrammableForSensorMode");
            if (!IsRoot)
            {
                ParentAreaModelView.FireSensorModeProperties();
            }
        }

        /// <summary>
        /// Raises the spell-error properties here and up to the root, because HasSpellErrors on
        /// each ancestor is computed from its children.
        /// </summary>
        public override void UpdateSpellErrorsProperties()
        {
            OnPropertyChanged("HasSpellErrors");
            OnPropertyChanged("HasSpellErrorsORMissingCompleteEngraving");
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateSpellErrorsProperties();
            }
        }

        /// <summary>
        /// Notifies this area and its ancestors, then clears the cached list so the next read
        /// rebuilds it.
        /// </summary>
        public override void ResetProgrammableDevicesExceptUnprogrammedDimmers()
        {
            RaisePropertyChangedEvent("HasAnyProgrammableDevicesExceptUnprogrammedDimmers");
            if (this.ParentModelView is AreaModelView)
            {
                // The loop stops when it reaches the root, so the root itself is not notified by
                // this loop.
                for (AreaModelView rootArea = ParentAreaModelView; !rootArea.IsRoot; rootArea = rootArea.ParentAreaModelView)
                {
                    rootArea.OnPropertyChanged("HasAnyProgrammableDevicesExceptUnprogrammedDimmers");
                }
            }
            programmableDevicesExceptUnProgrammedDimmers = null;
        }

        /// <summary>
        /// Marks this area and its subtree as deleted before the base deletion. One extra step
        /// applies when a region is deleted under certain conditions: the domain has more than
        /// one processor system, the parent has none, and this region is the parent's only
        /// child. After deletion, an ancestor's child order is adjusted in that case.
        /// </summary>
        public override void Delete()
        {
            AreaModelView parentArea = this.ParentModelView as AreaModelView;
            AreaModelView raisePropertyChangeArea = null;
            bool needUpdateProcessor = false;
            this.IsMarkedForDeleted = true;

            if (this.IsRegion && this.DomainModelView.AllProcessorSystemModelViewCollection.Count > 1 && parentArea.ProcessorSystemModelViewCollection.Count == 0
                && parentArea.AreaModelViewCollection.Count == 1)
            {
                needUpdateProcessor = true;
                raisePropertyChangeArea = parentArea;
                // Climbs from the parent until an area with more than one processor system is
                // found. That area's child areas are the ones reordered after the delete.
                if (this.DomainModelView.GetAllProcessorSystemModelViewCollection(raisePropertyChangeArea).Count <= 1)
                {
                    do
                    {
                        raisePropertyChangeArea = raisePropertyChangeArea.ParentAreaModelView;
                    } while (this.DomainModelView.GetAllProcessorSystemModelViewCollection(raisePropertyChangeArea).Count <= 1);
                }
            }
            base.Delete();

            // Moves the root area of the found area's last processor system to the position given
            // by its CustomSortOrder.
            if (needUpdateProcessor)
            {
                ProcessorSystemModelView psmv = raisePropertyChangeArea.ProcessorSystemModelViewCollection[raisePropertyChangeArea.ProcessorSystemModelViewCollection.Count - 1];
                AreaModelViewCollection amvCollection = raisePropertyChangeArea.AreaModelViewCollection;
                amvCollection.Move(amvCollection.IndexOf(psmv.RootAreaModelView), psmv.RootAreaModelView.CustomSortOrder);
            }
        }

        /// <summary>
        /// Equal counts give true, zero ordered gives false, and anything in between gives null.
        /// For example, 5 of 5 is true, 0 of 5 is false, and 2 of 5 is null. With no engravable
        /// devices at all (0 of 0), the equality check comes first, so the result is true.
        /// </summary>
        public override void RecalculateAreAllDevicesOrderedForEngraving()
        {
            if (this.DescendantEngravableDeviceCount == this.DescendantOrderedEngravableDeviceCount)
            {
                this.areAllChildDevicesOrderedForEngraving = true;
            }
            else if (this.DescendantOrderedEngravableDeviceCount == 0)
            {
                this.areAllChildDevicesOrderedForEngraving = false;
            }
            else
            {
                this.areAllChildDevicesOrderedForEngraving = null;
            }

            OnPropertyChanged("AreAllChildDevicesOrderedForEngraving");
        }

        /// <summary>
        /// This area changes only if its count was already calculated. The delta is still passed to
        /// every ancestor, each of which applies the same rule.
        /// </summary>
        public override void UpdateOccupancySensorCount(int updateCount)
        {
            if (descendantSensorObjectCount != int.MinValue)
                DescendantSensorObjectCount = DescendantSensorObjectCount + updateCount;

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateOccupancySensorCount(updateCount);
            }
        }

        /// <summary>
        /// Defaults return 0. Derived areas override them to supply the processor counts that
        /// AdjustComputedCount uses on first read.
        /// </summary>
        protected virtual int GetCountOfDescendantProcessors(AreaModelView areaModelView)
        {
            return 0;
        }

        protected virtual int GetCountOfDescendantProcessorsForInstanceAndNormalAreas(AreaModelView areaModelView)
        {
            return 0;
        }

        protected virtual int GetCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(AreaModelView areaModelView)
        {
            return 0;
        }
    }
}
