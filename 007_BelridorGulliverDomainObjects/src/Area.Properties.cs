/*
 * Models one area in a tree of areas and exposes its daylighting, partitioning, night-light and
 * emergency modes, Hyperion override settings, template and multiplier state, BACnet id,
 * rentable-space links and processor assignment. Most child lists and single children are built on
 * first access and fetched once, then cached in fields, so reading a property can trigger a load.
 * Many getters change behaviour with the area's position: regions hide daylighting values, leaf
 * areas read Hyperion values from their settings container, and the root forwards its name to the
 * project. The association fetch methods suppress events and restore the area's clean state, so
 * loading never leaves pending changes. Changing the multiplier turns an area into a template or
 * back and pushes the template id and multiplier down to every leaf area below it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is an area domain object
    /// </summary>
    public partial class Area :
        AssignableObjectBase,
        ISelfRecursive,
        IAssociationObject<Area, OccupancyGroup>,
        IAssociationObject<Area, DaylightingGroup>,
        IAssociationObject<Area, Processor>,
        IAssociationObject<Area, NaturalLightOptimizer>,
        IAssociationObject<Area, AreaTemplate>,
        IComponent,
        IAssociationObject<Area, GraphicalSheet>,
        ILampSettingsContainerOwner,
        IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
        IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
        IAreaBasedAssignableObject,
        ISpaceType,
        IObjectActivationState,
        ISharedSceneParent,
        IGloballyUniquelyIdentifiable,
        IBelridorCloudSyncable,
        IMyProjectSyncable,
        IInstanceDataProvider<AreaInstanceData>
    {
        #region Properties
        /// <summary>
        /// Creates the sensor-settings single child on first access, titled with the localized
        /// SensorSettings string, and fetches it once; later reads reuse the cached instance, so
        /// SensorSettings never fetches twice.
        /// </summary>
        private SensorSettingsSingleChild SensorSettingsSingleChild
        {
            get
            {
                if (sensorSettingsSingleChild == null)
                {
                    sensorSettingsSingleChild = new SensorSettingsSingleChild(this, VisualIdManager.GetManager().GetString(I18NStringKey.SensorSettings));
                    sensorSettingsSingleChild.Fetch();
                }
                return sensorSettingsSingleChild;
            }
        }

        /// <summary>
        /// Same lazy pattern as the sensor settings: the template single child is built and fetched
        /// on first use and cached, and both ChildAreaTemplate and AssociatedAreaTemplate read
        /// through it.
        /// </summary>
        private AreaTemplateSingleChild AreaTemplateSingleChild
        {
            get
            {
                if (areaTemplateSingleChild == null)
                {
                    areaTemplateSingleChild = new AreaTemplateSingleChild(this, "AreaTemplate");
                    areaTemplateSingleChild.Fetch();
                }
                return areaTemplateSingleChild;
            }
        }

        /// <summary>
        /// Gets or sets the scene controller.
        /// </summary>
        /// <value>
        /// The scene controller.
        /// </value>
        public SceneController SceneController
        {
            get
            {
                return this.SceneControllerSingleChild.Value;
            }
            set
            {
                // Assigning the controller that is already set does nothing, so no change event is
                // raised and the area is not marked dirty.
                if (this.SceneControllerSingleChild.Value != value)
                {
                    this.SceneControllerSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("SceneController");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensor settings.
        /// </summary>
        /// <value>
        /// The sensor settings.
        /// </value>
        public SensorSettings SensorSettings
        {
            get
            {
                return SensorSettingsSingleChild.Value;
            }
            set
            {
                // This setter uses Replace rather than Set and raises only OnPropertyChanged,
                // unlike the scene controller and template setters, which call
                // RaisePropertyChangeAndMarkDirty.
                if (SensorSettingsSingleChild.Value != value)
                {
                    SensorSettingsSingleChild.Replace(value);
                    OnPropertyChanged("SensorSettings");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Area Template.
        /// </summary>
        /// <value>
        /// The Area Template.
        /// </value>
        public AreaTemplate ChildAreaTemplate
        {
            get
            {
                return AreaTemplateSingleChild.Value;
            }
            set
            {
                if (AreaTemplateSingleChild.Value != value)
                {
                    AreaTemplateSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("ChildAreaTemplate");
                }
            }
        }

        /// <summary>Gets the child daylighting regions.</summary>
        /// <value>The child daylighting regions.</value>
        private DaylightingRegionList ChildDaylightingRegions
        {
            get
            {
                // Regions are created and fetched on first access; the DaylightingType setter and
                // TurnOffLevel both go through this property, so either can cause the first fetch.
                if (childDaylightingRegions == null)
                {
                    childDaylightingRegions = new DaylightingRegionList(this, "ChildDaylightingRegions");
                    childDaylightingRegions.Fetch();
                }
                return childDaylightingRegions;
            }
        }

        /// <summary>
        /// Gets the type of the daylighting design.
        /// </summary>
        /// <value>
        /// The type of the daylighting design.
        /// </value>
        public DaylightingDesignType DaylightingDesignType
        {
            get
            {
                // Region areas always report NoDaylighting whatever the stored field holds; only
                // non-region areas expose daylightingDesignType.
                if (IsRegion)
                {
                    return DaylightingDesignType.NoDaylighting;
                }
                else
                {
                    return daylightingDesignType;
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the daylighting.
        /// </summary>
        /// <value>
        /// The type of the daylighting.
        /// </value>
        public DaylightingType DaylightingType
        {
            get
            {
                if (IsRegion)
                {
                    return DaylightingType.NoDaylighting;
                }
                else
                {
                    return daylightingType;
                }
            }

            internal set
            {
                // Region areas cannot change their daylighting type: the getter hides the stored
                // value for them and this setter throws instead of writing it.
                if (IsRegion)
                {
                    throw new NotSupportedException("DaylightingType cannot be accessed for region areas");
                }
                else
                {
                    if (daylightingType != value)
                    {
                        daylightingType = value;
                        // Every type change first deletes all existing daylighting regions, so no
                        // region survives a change; new ones are added only for the
                        // external-sensor design.
                        ChildDaylightingRegions.DeleteAll();

                        // The backing field is compared here; this path is reached only for
                        // non-region areas, where field and property agree. An ExternalSensor
                        // design gets two fresh regions, while a NoDaylighting design overwrites
                        // the requested type with NoDaylighting, yet the change event below is
                        // still raised.
                        if (daylightingDesignType == DaylightingDesignType.ExternalSensor)
                        {
                            AddNewDaylightingRegion();
                            AddNewDaylightingRegion();
                        }
                        else if (daylightingDesignType == DaylightingDesignType.NoDaylighting)
                        {
                            daylightingType = DaylightingType.NoDaylighting;
                        }

                        RaisePropertyChangeAndMarkDirty("DaylightingType");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the processor to which this area is assigned
        /// </summary>
        /// <value>
        /// The processor to which this area is assigned.
        /// </value>
        public Processor ProcessorAssignedTo
        {
            get
            {
                // With no lazy reference yet there is no assignment, so null is returned without
                // creating a reference.
                return (processorAssignedTo != null) ? processorAssignedTo.Value : null;
            }
            private set
            {
                // The existing lazy reference is reused when present, and the processor is wrapped
                // in a new ReferenceLazyLoad only on the first assignment; assigning null later
                // keeps the wrapper and stores null in it.
                if (processorAssignedTo != null)
                {
                    processorAssignedTo.Value = value;
                }
                else
                {
                    processorAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Processor>(value);
                }
            }
        }

        /// <summary>Gets the child daylighting set point level assignments.</summary>
        /// <value>The child daylighting set point level assignments.</value>
        private DaylightingSetPointLevelAssignmentList ChildDaylightingSetPointLevelAssignments
        {
            get
            {
                if (childDaylightingSetPointLevelAssignments == null)
                {
                    childDaylightingSetPointLevelAssignments = new DaylightingSetPointLevelAssignmentList(this, "ChildDaylightingSetPointLevelAssignments");
                    childDaylightingSetPointLevelAssignments.Fetch();
                }
                return childDaylightingSetPointLevelAssignments;
            }
        }

        /// <summary>
        /// Gets or sets the target light level.
        /// </summary>
        /// <value>The target light level.</value>
        public ushort TargetLightLevel
        {
            get
            {
                // When set-point level assignments exist, the first assignment's level is returned
                // and the stored targetLightLevel is ignored; otherwise the stored value is passed
                // through GetValueForUIAccordingToCurrentCulture and cast to ushort.
                if (ChildDaylightingSetPointLevelAssignments.Count > 0)
                {
                    return ChildDaylightingSetPointLevelAssignments[0].TargetLightLevel;
                }
                else
                {
                    return (ushort)GetValueForUIAccordingToCurrentCulture(targetLightLevel);
                }
            }

            set
            {
                // The getter prefers the first set-point assignment whenever one exists, whatever
                // value is written here.
                SetProperty("TargetLightLevel", value);
            }
        }

        /// <summary>
        /// Gets or sets the turn off level.
        /// </summary>
        /// <value>The turn off level.</value>
        public ushort TurnOffLevel
        {
            get
            {
                // Both counts are checked so the [0] lookups cannot go out of range. The level
                // comes from the first gain group of the first region: a hysteresis of 20 plus a
                // MinimumLightLevelToShow of 10 yields 30.
                if (ChildDaylightingRegions.Count > 0 && ChildDaylightingRegions[0].ObservableGainGroups.Count > 0)
                {
                    return (ushort)(ChildDaylightingRegions[0].ObservableGainGroups[0].Hysteresis + MinimumLightLevelToShow);
                }
                else
                {
                    // Without regions or gain groups the stored turnOffLevel is used. Only the
                    // exact culture name en-US divides it by
                    // DaylightingConstants.FcToLuxUnitMultiplier before the cast; any other
                    // culture, including other English ones, gets the stored value unchanged.
                    ushort tempTurnOffLevel = 0;
                    if (I18NManager.CurrentCulture.Name == "en-US")
                    {
                        tempTurnOffLevel = (ushort)(turnOffLevel / DaylightingConstants.FcToLuxUnitMultiplier);
                    }
                    else
                    {
                        tempTurnOffLevel = turnOffLevel;
                    }

                    return tempTurnOffLevel;
                }
            }

            set
            {
                SetProperty("TurnOffLevel", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [nighttime daylight commissioning done].
        /// </summary>
        /// <value><c>true</c> if [nighttime daylight commissioning done]; otherwise, <c>false</c>.</value>
        public bool NighttimeDaylightCommissioningDone
        {
            get
            {
                return nighttimeDaylightCommissioningDone;
            }

            internal set
            {
                // Equal values are ignored, so repeating a commissioning update does not mark the
                // area dirty.
                if (nighttimeDaylightCommissioningDone != value)
                {
                    nighttimeDaylightCommissioningDone = value;
                    this.RaisePropertyChangeAndMarkDirty("NighttimeDaylightCommissioningDone");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [daytime daylight commissioning done].
        /// </summary>
        /// <value><c>true</c> if [daytime daylight commissioning done]; otherwise, <c>false</c>.</value>
        public bool DaytimeDaylightCommissioningDone
        {
            get
            {
                return daytimeDaylightCommissioningDone;
            }

            internal set
            {
                // Same change guard as the nighttime flag: only a real change raises the event and
                // marks the area dirty.
                if (daytimeDaylightCommissioningDone != value)
                {
                    daytimeDaylightCommissioningDone = value;
                    RaisePropertyChangeAndMarkDirty("DaytimeDaylightCommissioningDone");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is region.
        /// </summary>
        /// <value><c>true</c> if this instance is region; otherwise, <c>false</c>.</value>
        public bool IsRegion
        {
            get
            {
                return isRegion;
            }

            private set
            {
                // Only a real change raises IsRegion and marks dirty; the daylighting getters and
                // setter switch behaviour on this flag.
                if (value != isRegion)
                {
                    isRegion = value;
                    RaisePropertyChangeAndMarkDirty("IsRegion");
                }
            }
        }

        /// <summary>
        /// User defined property used for customer specific sort ordering.
        /// </summary>
        public int CustomSortOrder
        {
            get
            {
                return customSortOrder;
            }

            set
            {
                SetProperty("CustomSortOrder", value);
            }
        }

        /// <summary>
        /// Gets the type of the control.
        /// </summary>
        /// <value>The type of the control.</value>
        public override ControlType ControlType
        {
            get
            {
                // Every area reports AreaController, whether it is a region, a leaf or the root.
                return ControlType.AreaController;
            }
        }

        /// <summary>
        /// Gets Runtime Domain Object.
        /// </summary>
        /// <value>The runtime object.</value>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // The runtime wrapper is built once per area on first access and reused
                // afterwards.
                if (runtimeArea == null)
                {
                    runtimeArea = new AreaRuntimeDomainObject(this);
                }
                return runtimeArea;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                // An unchanged name skips both branches, so neither a project rename nor a
                // property change occurs.
                if (base.Name != value)
                {
                    // Renaming the root area renames the owning project, found through
                    // GetAncestorObject; SetProperty is not called for the root here.
                    if (IsRoot)
                    {
                        Project project = (Project)this.GetAncestorObject(ObjectType.Project);
                        project.Name = value;
                    }
                    else
                    {
                        SetProperty("Name", value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets nightLightMode
        /// </summary>
        /// <value>The nightLightMode.</value>
        public NightLightMode NightLightMode
        {
            get
            {
                // Reading this is not free of side effects: GetModeOfThisType adds a night-light
                // mode when the area has none. EmergencyMode behaves the same way.
                return (NightLightMode)GetModeOfThisType(ObjectType.NightLightMode);
            }
        }

        /// <summary>
        /// Gets Emergency mode.
        /// </summary>
        /// <value>The Emergency mode.</value>
        public EmergencyMode EmergencyMode
        {
            get
            {
                return (EmergencyMode)GetModeOfThisType(ObjectType.EmergencyMode);
            }
        }

        /// <summary>
        /// Determines whether [is night light follows emergency].
        /// </summary>
        internal byte IsNightLightFollowsEmergency()
        {
            byte returnval = 0;
            // Regions short-circuit to 0 before NightLightMode is read, so no mode child is
            // created for them; otherwise the mode's SetNightLightsToSameAsEmergencyLights value
            // is passed through Convert.ToByte.
            if (!IsRegion && NightLightMode != null)
            {
                returnval = Convert.ToByte(this.NightLightMode.SetNightLightsToSameAsEmergencyLights);
            }

            return returnval;
        }

        /// <summary>
        /// Gets the hyperion settings id
        /// </summary>
        internal uint? GetHyperionSettingsId()
        {
            uint? id = null;

            // An id is returned only for leaf areas with a facing direction, and reading
            // FacingDirection here can trigger its lazy re-evaluation; every other area gets null.
            if (IsLeaf && FacingDirection != null)
            {
                id = HyperionSettingsId;
            }
            return id;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Gets the mode of this type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        private AreaMode GetModeOfThisType(ObjectType objectType)
        {
            AreaMode areaModeToReturn;
            List<AreaMode> areaModes;

            ModeType modeType;
            // Only the night-light and emergency object types map to a ModeType; any other type
            // throws BelridorException with the not-supported-mode key.
            switch (objectType)
            {
                case ObjectType.NightLightMode:
                    modeType = ModeType.NightLight;
                    break;

                case ObjectType.EmergencyMode:
                    modeType = ModeType.Emergency;
                    break;

                default:
                    throw new BelridorException(I18NStringKey.ExceptionNotASupportedModeType);
            }

            areaModes = ChildAreaModes.GetAreaModesOfCertainType(modeType);
            // When several modes of the type exist the first one wins; when none exist one is
            // created through AddNewAreaMode, which is how the public mode getters add children.
            if (areaModes.Count == 0)
            {
                areaModeToReturn = AddNewAreaMode(objectType);
            }
            else
            {
                areaModeToReturn = areaModes[0];
            }

            return areaModeToReturn;
        }
        #endregion

        #region PartitionType

        public bool IsPartitioned
        {
            get
            {
                return isPartitioned;
            }

            set
            {
                // The flag is stored through SetProperty; PartitionType reads it directly, and the
                // direct child areas read it through IsPartitionedSubArea.
                SetProperty("IsPartitioned", value);
            }
        }

        /// <summary>
        /// Returns true if this area is a sub area and has its parent area marked as Partitioned.
        /// </summary>
        internal bool IsPartitionedSubArea
        {
            get
            {
                // Only the direct parent is checked: a grandchild of a partitioned area counts as
                // a partitioned sub area only if its own parent is partitioned.
                return BelridorParent is Area && ((Area)BelridorParent).IsPartitioned;
            }
        }

        /// <summary>
        /// Returns the partition type of this area. If it's not a Partitioned area and not a sub area of a partitioned area returns PartitionType.Unknown.
        /// </summary>        
        internal PartitionType PartitionType
        {
            get
            {
                PartitionType partitionType = PartitionType.Unknown;
                // Partitioned areas and their direct children always get SceneChaining;
                // ZoneChaining is OR'd in only when the project preference is
                // ZoneControlConnectedAreaOnly, giving SceneChaining | ZoneChaining. All other
                // areas stay Unknown.
                if (IsPartitioned || IsPartitionedSubArea)
                {
                        partitionType = PartitionType.SceneChaining;
                        PreferenceDomainObjectBase partitionZoneChainingTypePreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PartitionZoneChainingType, PreferenceTypes.Project);
                        // The preference value is turned into text and passed to Enum.Parse, which
                        // throws ArgumentException when the text matches no
                        // PartitionZoneChainingType member name or number; a missing preference
                        // leaves SceneChaining alone.
                        if (partitionZoneChainingTypePreference != null &&
                            ((PartitionZoneChainingType)(Enum.Parse(typeof(PartitionZoneChainingType), partitionZoneChainingTypePreference.PreferenceValue.ToString()))) ==
                            PartitionZoneChainingType.ZoneControlConnectedAreaOnly)
                        {
                            partitionType |= PartitionType.ZoneChaining;
                        }
                }

                return partitionType;
            }
        }

        private PartitionWallList ChildPartitionWalls
        {
            get
            {
                // Partition walls are created and fetched on first access and cached for later
                // reads.
                if (childPartitionWalls == null)
                {
                    childPartitionWalls = new PartitionWallList(this, "ChildPartitionWalls");
                    childPartitionWalls.Fetch();
                }
                return childPartitionWalls;
            }
        }
        #endregion PartitionType

        #region Loadshed properties
        /// <summary>
        /// Gets or sets the active target set point.
        /// </summary>
        /// <value>The active target set point.</value>
        public DaylightingSetPointDefinition ActiveTargetSetPoint
        {
            get
            {
                return activeTargetSetPoint;
            }
            protected set
            {
                // Only this class and subclasses can set the active set point; an unchanged value
                // raises nothing and leaves the dirty state alone.
                if (activeTargetSetPoint != value)
                {
                    activeTargetSetPoint = value;
                    RaisePropertyChangeAndMarkDirty("ActiveTargetSetPoint");
                }
            }
        }

        /// <summary>Gets the child shade groups.</summary>
        /// <value>The child shade groups.</value>
        private ShadeGroupList ChildShadeGroups
        {
            get
            {
                // Shade groups follow the same create-then-fetch-once pattern as the other child
                // lists.
                if (childShadeGroups == null)
                {
                    childShadeGroups = new ShadeGroupList(this, "ChildShadeGroups");
                    childShadeGroups.Fetch();
                }
                return childShadeGroups;
            }
        }
        #endregion Loadshed properties

        #region Private Properties

        /// <summary>
        /// Represents the in-memory constructor of the Line Item collection for this area.
        /// </summary>
        /// <value>The container for the Line Item items.</value>
        private LineItemList ChildLineItems
        {
            get
            {
                // Line items are created and fetched once on first access, then served from the
                // field.
                if (childLineItems == null)
                {
                    childLineItems = new LineItemList(this, "ChildLineItems");
                    childLineItems.Fetch();
                }
                return childLineItems;
            }
        }

        /// <summary>Represents the in-memory constructor of the emitters for this area.</summary>
        /// <value>The container for the emitters.</value>
        private EmitterList ChildEmitters
        {
            get
            {
                // Unlike the other child lists, Fetch is not called after construction here.
                if (childEmitters == null)
                {
                    childEmitters = new EmitterList(this, "ChildEmitters");
                }
                return childEmitters;
            }
        }

        private HvacZoneAreaAssociationList ChildHvacZoneAreaAssociations
        {
            get
            {
                // HVAC zone associations load lazily on first access; the public
                // GetChildHvacZoneAreaAssociations goes through this property and so can trigger
                // the fetch.
                if (childHvacZoneAreaAssociation == null)
                {
                    childHvacZoneAreaAssociation = new HvacZoneAreaAssociationList(this, "ChildHvacZoneAreaAssociations");
                    childHvacZoneAreaAssociation.Fetch();
                }
                return childHvacZoneAreaAssociation;
            }
        }

        /// <summary>
        /// Method to modify UI broker call for accessing ChildHvacZoneAreaAssociations to GetChildHvacZoneAreaAssociations
        /// without this altering would throw an error as ChildHvacZoneAreaAssociations is private
        /// </summary>
        public ReadOnlyCollection<HvacZoneAreaAssociation> GetChildHvacZoneAreaAssociations()
        {
            // Callers receive a ReadOnlyCollection, so they cannot add or remove associations
            // through it.
            return ChildHvacZoneAreaAssociations.GetContents();
        }
        #endregion

        #region Private properties

        /// <summary>
        /// Load shed allowed
        /// </summary>
        public bool LoadShedAllowed
        {
            get
            {
                return loadShedAllowed;
            }
            private set
            {
                // A real change raises LoadShedAllowed and marks the area dirty; only this class
                // can set it.
                if (loadShedAllowed != value)
                {
                    loadShedAllowed = value;
                    RaisePropertyChangeAndMarkDirty("LoadShedAllowed");
                }
            }
        }

        /// <summary>
        /// Goal load shed amount in watts
        /// </summary>
        public uint GoalLoadShedAmount
        {
            get
            {
                return goalLoadShedAmount;
            }
            private set
            {
                // Same guard for the goal amount: equal values raise nothing and do not mark the
                // area dirty.
                if (goalLoadShedAmount != value)
                {
                    goalLoadShedAmount = value;
                    RaisePropertyChangeAndMarkDirty("GoalLoadShedAmount");
                }
            }
        }
        #endregion

        #region area template
        /// <summary>
        /// Gets the associated area template
        /// </summary>
        public AreaTemplate AssociatedAreaTemplate
        {
            get
            {
                // The lazily loaded association takes precedence; the child template is returned
                // only when no associated template is set.
                if (LazyLoadedAssociatedAreaTemplate != null)
                {
                    return LazyLoadedAssociatedAreaTemplate;
                }
                else
                {
                    return ChildAreaTemplate;
                }
            }
        }

        /// <summary>
        /// Lazyloaded associated area template of this instance area/template
        /// </summary>
        /// <value>The associated areaTemplate.</value>
        private AreaTemplate LazyLoadedAssociatedAreaTemplate
        {
            get
            {
                // A null wrapper means no associated template, so null is returned without
                // creating a reference.
                return (associatedAreaTemplate != null) ? associatedAreaTemplate.Value : null;
            }

            set
            {
                // The existing lazy reference is reused; a new ReferenceLazyLoad is created only
                // on the first assignment.
                if (associatedAreaTemplate != null)
                {
                    associatedAreaTemplate.Value = value;
                }
                else
                {
                    associatedAreaTemplate = new ReferenceLazyLoad<uint, ObjectType, AreaTemplate>(value);
                }
            }
        }

        #endregion

        /// <summary>
        /// The associated graphical floor plan
        /// </summary>        
        public GraphicalSheet AssociatedGraphicalFloorPlan
        {
            get
            {
                // Returns null when no sheet reference has been created yet.
                return (lazyLoadedAssociatedGraphicalSheet == null) ? null : lazyLoadedAssociatedGraphicalSheet.Value;
            }

            private set
            {
                // Same reuse-or-wrap pattern as the other lazy references: the wrapper is created
                // only on the first assignment.
                if (lazyLoadedAssociatedGraphicalSheet != null)
                {
                    lazyLoadedAssociatedGraphicalSheet.Value = value;
                }
                else
                {
                    lazyLoadedAssociatedGraphicalSheet = new ReferenceLazyLoad<uint, ObjectType, GraphicalSheet>(value);
                }
            }
        }
        #region Hyperion Settings Properties

        internal HyperionSettingProperties.AreaHyperionSettingsContainer AreaHyperionSettings
        {
            get
            {
                // The settings container is created on first access and bound to this area;
                // HyperionSettings, HyperionSettingsId and the leaf case of
                // UseDefaultProjectSettings all read through it.
                if (hyperionSettings == null)
                    hyperionSettings = new HyperionSettingProperties.AreaHyperionSettingsContainer(this);
                return hyperionSettings;
            }
        }

        /// <summary>
        /// HyperionSettingsId
        /// </summary>
        public uint HyperionSettingsId
        {
            get { return AreaHyperionSettings.Settings.Id; }
            set
            {
                RaisePropertyChangeAndMarkDirty("HyperionSettingsId");
            }
        }

        /// <summary>
        /// Hyperion settings
        /// </summary>
        public HyperionSettingProperties.IAreaHyperionSettings HyperionSettings
        {
            get { return AreaHyperionSettings; }
        }

        public bool UseDefaultProjectSettings
        {
            get
            {
                // Leaf areas read the flag from their Hyperion settings container, other areas
                // from the local field. The setter writes only the local field and raises a change
                // without marking the area dirty.
                if (IsLeaf)
                {
                    return AreaHyperionSettings.UseDefaultSettings;
                }
                return useDefaultProjectSettings;
            }
            set
            {
                useDefaultProjectSettings = value;
                OnPropertyChanged("UseDefaultProjectSettings");
            }
        }

        public ushort? ManualOverrideFixedValueProperty
        {
            get
            {
                // OverrideTime is converted to ushort. ushort.MaxValue works as a marker: when it
                // is found, the last remembered fixed value is returned in its place.
                ushort overridetime = Convert.ToUInt16(this.HyperionSettings.OverrideTime);
                if (overridetime == ushort.MaxValue)
                    return manualOverrideFixedValueProperty;

                return overridetime;

            }
            set
            {
                // Every value is written to OverrideTime, but only values other than
                // ushort.MaxValue are remembered. For example, setting 30 and then ushort.MaxValue
                // leaves the marker in OverrideTime while the getter still returns 30.
                this.HyperionSettings.OverrideTime = value;
                if (value != ushort.MaxValue)
                    manualOverrideFixedValueProperty = value;
                OnPropertyChanged("ManualOverrideFixedValueProperty");
            }
        }

        private void SetDefaultProjectSettings()
        {
            bool useDefaultSetting = this.AreaHyperionSettings.UseDefaultSettings;
            Area parentArea = this;

            while (parentArea != Project.Fetch().GetDomains()[0].RootArea)
            {
                parentArea = parentArea.BelridorParent as Area;
            }
        }
        #endregion Hyperion Settings Properties

        /// <summary>
        /// Facing direction
        /// </summary>
        public FacingDirection FacingDirection
        {
            get
            {
                // A null direction is recomputed on read without raising a change event; if the
                // result is still null, the next read tries again.
                if (facingDirection == null)
                {
                    ReevaluateFacingDirectionWithoutRaisingPropertyChanged();
                }

                return facingDirection;
            }
            set
            {
                SetProperty("FacingDirection", value);
            }
        }

        /// <summary>
        /// Gets the list of DALI emergency switch legs assigned on the link.
        /// </summary>
        public ReadOnlyCollection<SwitchLeg> DaliEmergencySwitchLegsAssignedOnLink
        {
            get
            {
                // The list is rebuilt by GetDaliEmergencySwitchLegsAssignedOnLink on every read
                // and is not cached.
                return GetDaliEmergencySwitchLegsAssignedOnLink();
            }
        }
       
        /// <summary>
        /// Gets or sets a value indicating whether this area has a valid BACnet id.
        /// </summary>
        public override bool HasBACNetId
        {
            get
            {
                // The getter derives the flag from the BACnet id manager's check of the current
                // BACNetId; the setter goes through SetProperty and is used by SetBACNetId between
                // BeginEdit and EndEdit.
                return BACNetIdManager.GetManager().IsBACNetIdValid(this.BACNetId);
            }
            set
            {
                SetProperty("HasBACNetId", value);
            }

        }

       internal AssociationList<RentableSpaceAreaAssociation, Area> AssignedRentableSpaceAreaAssociations
        {
            get
            {
                // Associations load on first access through
                // FetchAssignedRentableSpaceAreaAssociations; IsAssociatedWithRentableSpace and
                // GetRoomLevelArea depend on this property.
                if (assignedRentableSpaceAreaAssociations == null)
                {
                    FetchAssignedRentableSpaceAreaAssociations();
                }
                return assignedRentableSpaceAreaAssociations;
            }
        }
        
        #region Fetch functions

        #region OcTime
        /// <summary>
        /// FetchTimeclockAssignableObjectAssociationsForThisArea
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisArea()
        {
            bool isDirty = false;
            // Events are suppressed while the list is built and items are assigned, and the
            // caller's original SuppressEvent value is put back at the end.
            bool oldState = SuppressEvent;
            SuppressEvent = true;
            // The dirty state is captured before loading so the area can be returned to clean
            // afterwards when loading was its only change.
            isDirty = IsDirty;

            // Each call replaces any earlier list with a new one; areas that are still new get an
            // empty list without a database query.
            timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");
            if (!IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj"))
                {
                    db.Add("@InpAssignableObjectAssignedToID", Id);
                    IBelridorDataReader dataReader = db.ExecuteReader();
                    while (dataReader.Read())
                    {
                        //Creates domainObject (if new instance) or returns the pre-existing instance of domainObject from cache.
                        TimeclockAssignableObjectAssociation item = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);

                        // The item's dirty flag is read before AssignItemInternal, and items that
                        // were clean are marked clean again, so assignment alone leaves no pending
                        // change; MarkOld flags every loaded item as already stored.
                        bool tempDirtyFlag = item.IsDirty;
                        AssignItemInternal(item);
                        if (tempDirtyFlag == false)
                        {
                            //sets status to clean
                            item.MarkClean();
                        }
                        item.MarkOld();
                    }
                }
            }
            if (isDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = oldState;
        }
        #endregion OcTime

        #region IP & IO
        //IP Settings
        /// <summary>
        /// Fetch IntegrationPortAssociations for this Area.
        /// </summary>
        private void FetchIntegrationPortAssociationsForThisArea()
        {
            // Integration port associations load with the same pattern as the timeclock fetch:
            // events suppressed, list replaced, rows read only for stored areas, clean states
            // restored.
            bool isDirty = false;
            bool oldState = SuppressEvent;
            SuppressEvent = true;
            isDirty = IsDirty;

            integrationportAreaAssociations = new AssociationList<IntegrationPortAreaAssociation, Area>(this, "IntegrationPortAreaAssociations");
            if (!IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_IntegrationPortAssnByArea"))
                {
                    db.Add("@InpAreaAssociatedToID", Id);
                    IBelridorDataReader dataReader = db.ExecuteReader();
                    while (dataReader.Read())
                    {
                        //Creates domainObject (if new instance) or returns the pre-existing instance of domainObject from cache.
                        IntegrationPortAreaAssociation item = IntegrationPortAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);

                        // Clean items are returned to clean after assignment, and every loaded
                        // item is marked old, as in the timeclock fetch.
                        bool tempDirtyFlag = item.IsDirty;
                        AssignItemInternal(item);
                        if (tempDirtyFlag == false)
                        {
                            //sets status to clean
                            item.MarkClean();
                        }
                        item.MarkOld();
                    }
                }
            }
            if (isDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = oldState;
        }
        #endregion IP & IO

        #region TelnetPort

        //Telnet Settings
        /// <summary>
        /// Fetch TelnetPortAssociations for this Area.
        /// </summary>
        private void FetchTelnetPortAssociationsForThisArea()
        {
            // Telnet port associations load the same way, keyed by this area's Id through
            // @InpAreaAssociatedToID.
            bool isDirty = false;
            bool oldState = SuppressEvent;
            SuppressEvent = true;
            isDirty = IsDirty;

            telnetPortAreaAssociations = new AssociationList<TelnetPortAreaAssociation, Area>(this, "TelnetPortAreaAssociations");
            if (!IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_TelnetPortAreaAssnForArea"))
                {
                    db.Add("@InpAreaAssociatedToID", Id);
                    IBelridorDataReader dataReader = db.ExecuteReader();
                    while (dataReader.Read())
                    {
                        //Creates domainObject (if new instance) or returns the pre-existing instance of domainObject from cache.
                        TelnetPortAreaAssociation item = TelnetPortAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);

                        bool tempDirtyFlag = item.IsDirty;
                        AssignItemInternal(item);
                        if (tempDirtyFlag == false)
                        {
                            //sets status to clean
                            item.MarkClean();
                        }
                        item.MarkOld();
                    }
                }
            }
            if (isDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = oldState;
        }
        #endregion

        #region Partitioned Area
        /// <summary>
        /// FetchPartitionWallAssociationsForThisArea
        /// </summary>
        private void FetchPartitionWallAssociationsForThisArea()
        {
            //fetches PartitionWall associations for this area.
            bool isDirty = false;
            // Partition wall associations use the same suppress-and-restore load, keyed by
            // @InpAreaID.
            bool oldState = SuppressEvent;
            SuppressEvent = true;
            isDirty = IsDirty;

            partitionWallAreaAssociations = new AssociationList<PartitionWallAreaAssociation, Area>(this, "PartitionWallAreaAssociations");
            if (!IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_PWallAreaAssnForArea"))
                {
                    db.Add("@InpAreaID", Id);
                    IBelridorDataReader dataReader = db.ExecuteReader();
                    while (dataReader.Read())
                    {
                        //Creates domainObject (if new instance) or returns the pre-existing instance of domainObject from cache.
                        PartitionWallAreaAssociation item = PartitionWallAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);

                        bool tempDirtyFlag = item.IsDirty;
                        // Items are added with LoadItemInternal here, where the other fetches use
                        // AssignItemInternal; the clean-state restore around it is the same.
                        LoadItemInternal(item);
                        if (tempDirtyFlag == false)
                        {
                            //sets status to clean
                            item.MarkClean();
                        }
                        item.MarkOld();
                    }
                }
            }
            if (isDirty == false)
            {
                MarkClean();
            }
            SuppressEvent = oldState;
        }
        #endregion Partitioned Area
        #endregion

        #region Private Methods
        private void AssignAllProcessorsOfEnclosure(Enclosure enclosure)
        {
            ReadOnlyCollection<ProcessorSystem> processorSystems = this.Domain.GetChildProcessorSystems();
            // Processors are assigned when the product type allows automatic assignment, or when
            // the domain has exactly one processor system and every processor in the enclosure is
            // an Athena processor type.
            if (GulliverConfiguration.Instance.ProductType.CanAutoAssignProcessor() ||
                    (processorSystems.Count == 1 && enclosure.ObservableProcessors.All(p => p.EnclosureType.IsAthenaProcessor())))
            {
                ProcessorSystem processorSystem = processorSystems[0];
                BelridorObservableReadOnlyCollection<Processor> processors = enclosure.ObservableProcessors;

                // If the count of assigned processors along with the newly added processors does not exceed the limit, assign all the processors
                // under the enclosure. This is needed to ensure that fewer control stations are omitted while exporting the design in the GRAFIK Eye® platform
                if (processorSystem.GetAssignedProcessors().Count + processors.Count <= processorSystem.MaximumProcessorsAllowed)
                {
                    foreach (Processor processor in processors)
                    {
                        // A number is requested on each pass, after any assignment made earlier in
                        // the loop; processors already in this system keep their address and are
                        // skipped.
                        uint nextAvailableProcessorNumberInSystem = processorSystem.GetNextAvailableProcessorNumberInSystem();
                        if (processor.ProcessorSystemAssignedTo != processorSystem)
                        {
                            processor.AddressOfProcessorInSystemOneBased = nextAvailableProcessorNumberInSystem;
                            processorSystem.AssignProcessor(processor);

                            // A static address is generated only for processors with DHCP off and
                            // no address; existing addresses are kept.
                            if (!processor.DHCPEnabled && processor.IPAddress == null)
                            {
                                processor.IPAddress = processor.GenerateStaticIPAddress();
                            }
                        }
                    }
                }
            }
        }


        internal void RaisePropertyChangedRecursivelyTillRootArea(string propertyName)
        {
            // The event is raised on this area first, then on each ancestor in turn. The climb
            // stops at the root or at the first area whose SuppressEvent is set; that area still
            // raises on itself.
            RaisePropertyChange(propertyName);
            if (!IsRoot && !SuppressEvent)
            {
                (this.BelridorParent as Area).RaisePropertyChangedRecursivelyTillRootArea(propertyName);
            }
        }
        internal void RaiseIsAreaTemplateValidRecursively(bool previousValue)
        {
            // The caller passes the value read before its change, and the root-ward notification
            // happens only when the current value differs from it.
            if (this.IsAreaTemplateValid != previousValue)
            {
                RaisePropertyChangedRecursivelyTillRootArea("IsAreaTemplateValid");
            }
        }
        /// <summary>
        /// Handles the DMX input devices.
        /// </summary>
        /// <param name="enclosure">The enclosure.</param>
        private void HandleDMXInputDevices(Enclosure enclosure)
        {
            // Every DMX link of every processor in the enclosure is scanned; only the first
            // DMXControlStationDevice on a link has its parent control station moved, and links
            // without one are skipped.
            foreach (Processor processor in enclosure.ObservableProcessors)
            {
                foreach (LinkNode node in processor.GetLinkNodes())
                {
                    if (node.LinkType == LinkType.DMX)
                    {
                        DMXControlStationDevice dmxControlStation = node.LinkAssignedTo.DevicesOnLink.FirstOrDefault(x => x is DMXControlStationDevice) as DMXControlStationDevice;
                        if (dmxControlStation != null)
                        {
                            MoveControlStation(dmxControlStation.BelridorParent as ControlStation);
                        }
                    }
                }
            }
        }

        private void OnMultiplierCountChanged(int? oldValue, int newValue)
        {
            // Crossing upward makes the area a template: going from 1 to 3 unassigns it from any
            // template, sets TemplateID to its own Id and clears its BACnet id.
            if(newValue > 1 && (oldValue == null || oldValue <= 1))
            {
                UnassignAreaFromTemplate();
                TemplateID = Id;
                OnAreaChangedToTemplate();
                
            }
            else if(oldValue != null && oldValue > 1 && newValue < 2)
            {
                // Crossing back down, for example 3 to 1, clears TemplateID; leaf areas also get
                // their BACnet id, sensor integration ids and HVAC zone names restored. A change
                // such as 3 to 5 takes neither branch.
                TemplateID = null;
                if (IsLeaf)
                {
                    SetBACNetId(true);
                    this.GetAllSensorModeManagers().ForEach(sensorModeManager => sensorModeManager.SetIntegrationId(true));
                    UpdateHVACZoneNamesForCurrentAndChildAreas();
                }
            }
            // Assigning new TemplateID & MultiplierCount to each leaf area under new/old parent areas. 
            AssignTemplateIDAndMultiplierToChildAreas(TemplateID, multiplierCount);
            
            // IsTemplateArea is raised on every call, including changes that cross neither
            // threshold.
            OnPropertyChanged("IsTemplateArea");
        }

        private void OnAreaChangedToTemplate()
        {
            // Template areas have their BACnet id cleared; the downward path restores it with
            // SetBACNetId(true).
            SetBACNetId(false);
        }

        private void SetBACNetId(bool hasBACNetId)
        {
            // The HasBACNetId write is bracketed by BeginEdit and EndEdit on the shared BACnet id
            // manager.
            BACNetIdManager.GetManager().BeginEdit();
            HasBACNetId = hasBACNetId;
            BACNetIdManager.GetManager().EndEdit();
        }

        private void UpdateHVACZoneNamesForCurrentAndChildAreas()
        {
            // The project's HVAC zones are fetched once and passed to this area and to every leaf
            // area below it.
            List<Zone> allConfiguredProjectZones = Project.Fetch().GetAllHVACZonesInProject();
            UpdateHVACZoneName(allConfiguredProjectZones);
            foreach (Area childArea in GetAllLeafAreas(false))
            {
                childArea.UpdateHVACZoneName(allConfiguredProjectZones);
            }
        }
        /// <summary>
        /// Assigns template ID to child leaf areas.
        /// </summary>
        /// <param name="templateIDToAssign">Template ID to be assigned to child leaf areas</param>
        /// <param name="multiplierCountToAssign">Multiplier count to be assigned to child leaf areas</param>
        private void AssignTemplateIDAndMultiplierToChildAreas(uint? templateIDToAssign, int multiplierCountToAssign)
        {
            // Every leaf area gets both values, overwriting whatever multiplier and template id it
            // held before.
            List<Area> childAreasToAssignTemplateID = GetAllLeafAreas(false);
            foreach (Area childArea in childAreasToAssignTemplateID)
            {
                childArea.MultiplierCount = multiplierCountToAssign;
                childArea.TemplateID = templateIDToAssign;
            }
        }
        private ObjectType GetSensorObjectType(ModelInfo modelInfo)
        {
            // Sensor is the default, and the type the area's add-child switch takes; it is chosen
            // again when the model has first sensor info whose types are occupancy or vacancy.
            ObjectType sensorType = ObjectType.Sensor;
            if (modelInfo.FirstSensorInfo != null && modelInfo.FirstSensorInfo.SensorTypes.IsOccVacSensor())
            {
                sensorType = ObjectType.Sensor;
            }
            return sensorType;
        }
        #endregion
        #region Rentable Space Support

        /// <summary>
        /// Determines whether this instance is non-templated
        /// </summary>
        public bool IsNonTemplatedArea
        {
            get
            {
                // An area counts as non-templated only when it is neither a template area nor an
                // instance area.
                return !IsTemplateArea && !IsInstanceArea;
            }
        }

        public bool IsAssociatedWithRentableSpace
        {
            get
            {
                // Any association at all counts, and reading this can trigger the lazy association
                // fetch.
                return AssignedRentableSpaceAreaAssociations.Any();
            }
        }

        public Area GetRoomLevelArea()
        {
            Area roomLevelArea;
            // The root never has a room level. Otherwise the nearest area with a rentable-space
            // association is found by walking up: for a desk area under room R, where R has an
            // association, the result is R. If no area below the root has one, the walk ends at
            // the root and returns null.
            if (IsRoot)
            {
                roomLevelArea = null;
            }
            else
            {
                if (IsAssociatedWithRentableSpace)
                {
                    roomLevelArea = this;
                }
                else
                {
                    roomLevelArea = (GetAncestorObject(ObjectType.Area) as Area).GetRoomLevelArea();
                }
            }
                
            return roomLevelArea;
        }

        private static void HandleRoomLevelAreaIfNeeded(string rootAreaName)
        {
            // Every rentable-space association is loaded into the cache before being read back;
            // the root name is copied only when exactly one exists, and zero or several leave all
            // names untouched.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.RentableSpaceAreaAssociation);
            var rentableSpaceAreaAssociationCollection = CacheManager.GetAll(ObjectType.RentableSpaceAreaAssociation);
            if(rentableSpaceAreaAssociationCollection.Count == 1)
            {
                //Exactly one Rentable space is associated with "Area" Corresponding to Name given in "Design" tab at time of creation.
                RentableSpaceAreaAssociation roomAssociatedWithRentableSpace = rentableSpaceAreaAssociationCollection.First() as RentableSpaceAreaAssociation;
                roomAssociatedWithRentableSpace.AssociatedArea.Name = rootAreaName;
            }
        }
        #endregion
    }
}
