/*
 * Holds the project-wide settings for occupancy, daylighting, emergency testing, shades and
 * addressing as fields that are loaded from one database row. Setters either assign the field and
 * call RaisePropertyChangeAndMarkDirty, or hand the name and value to SetProperty. Each child list
 * or single-child holder is built on first access with this Domain as owner and a name, then
 * filled by Fetch, so reading a property can run a query. The static Fetch and
 * CreateNewIfNotInCacheElseReturnCachedVersion share one path that checks pending deletions, then
 * the cache, then the database. AddNewChildInternal sends creation to the list that owns each
 * object type, and DeleteDescendants removes children in a fixed order.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The root of the domain level object model.  A Domain is used to contain all other domain level objects and to dictate configuration wide attributes, if any.
    /// </summary>
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        /// <summary>
        /// Stored as a byte in the DLPropertiesDefinitionLevel column and cast back on load. The
        /// numbers do not follow the nesting of rooms, areas and the domain (AREA is 3, DOMAIN is
        /// 2), so comparing members by size does not rank them by scope.
        /// </summary>
        public enum DaylightingDefinitionLevel
        {
            //Daylight Property is defined at ROOM Level
            ROOM = 1,
            //Daylight Property is defined at DOMAIN Level
            DOMAIN = 2,
            //Daylight Property is defined at AREA Level
            AREA = 3,
            // members named by 007, written here; numbers not in the first commit
            AT_THIS_NODE = 4
        }


        /// <summary>
        /// Returns the observable read-only contents of ChildTimeClockModes rather than the list
        /// itself, so callers can bind and read but not add or remove through this property.
        /// </summary>
        public BelridorObservableReadOnlyCollection<TimeClockMode> ObservableTimeClockModes
        {
            get
            {
                return ChildTimeClockModes.GetObservableContents();
            }
        }

        /// <summary>
        /// Read-only observable view over ChildFacades; the first read builds and fetches the
        /// facade list.
        /// </summary>
        public BelridorObservableReadOnlyCollection<Facade> ObservableFacades
        {
            get
            {
                return ChildFacades.GetObservableContents();

            }
        }
        /// <summary>
        /// Lazy pattern shared by every Child... list and single-child holder below: the first read
        /// builds the object with this Domain as owner and a name, then Fetch loads its rows. The
        /// field keeps the instance, so later reads reuse it and skip the database.
        /// </summary>
        private IRControlGroupList ChildIRControlGroups
        {
            get
            {
                if (childIRControlGroups == null)
                {
                    childIRControlGroups = new IRControlGroupList(this, "ChildIRControlGroups");
                    childIRControlGroups.Fetch();
                }
                return childIRControlGroups;
            }
        }

        /// <summary>
        /// Takes the first domain mode of type Emergency and returns null when there is none. The
        /// as cast also gives null if that first entry is not a DomainEmergencyMode, and any
        /// further Emergency modes are ignored.
        /// </summary>
        public DomainEmergencyMode DomainEmergencyMode
        {
            get
            {
                List<DomainMode> domainModes = ChildDomainModes.GetDomainModesOfCertainType(ModeType.Emergency);
                if (domainModes.Count == 0) { return null; }

                return domainModes[0] as DomainEmergencyMode;
            }
        }

        /// <summary>
        /// Same lookup as DomainEmergencyMode but for ModeType.NightLight, with the same two cases
        /// that return null.
        /// </summary>
        public DomainNightLightMode DomainNightlightMode
        {
            get
            {
                List<DomainMode> domainModes = ChildDomainModes.GetDomainModesOfCertainType(ModeType.NightLight);
                if (domainModes.Count == 0) { return null; }

                return domainModes[0] as DomainNightLightMode;
            }
        }

        /// <summary>
        /// Unwraps the lazily fetched single-child holder below; this property has no setter.
        /// </summary>
        public DeviceFirmwareUpdateSchedule DeviceFirmwareUpdateSchedule
        {
            get { return DeviceFirmwareUpdateScheduleSingleChild.Value; }
        }
        private DeviceFirmwareUpdateScheduleSingleChild DeviceFirmwareUpdateScheduleSingleChild
        {
            get
            {
                if (deviceFirmwareUpdateScheduleSingleChild == null)
                {
                    deviceFirmwareUpdateScheduleSingleChild = new DeviceFirmwareUpdateScheduleSingleChild(this, "DeviceFirmwareUpdateScheduleSingleChild");
                    deviceFirmwareUpdateScheduleSingleChild.Fetch();
                }
                return deviceFirmwareUpdateScheduleSingleChild;
            }
        }

        #region Boolean Properties Relatated To Daylighting Groups

        /// <summary>
        /// True when at least one daylighting group is not the default group, and false for an
        /// empty list or one holding only the default group. The loop does not stop at the first
        /// match, so every group is visited. Example: groups [default, G1, G2] give true.
        /// </summary>
        public bool IsChildAreasGroupedForDaylighting
        {
            get
            {
                bool isChildAreasGroupedForDaylighting = false;
                foreach (DaylightingGroup group in GetChildDaylightingGroups())
                {
                    if (!group.IsDefaultGroup)
                    { isChildAreasGroupedForDaylighting = true; }
                }
                return isChildAreasGroupedForDaylighting;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Backs DomainEmergencyMode, DomainNightlightMode and the mode cases of
        /// AddNewChildInternal, so any of them can trigger its first fetch.
        /// </summary>
        private DomainModeList ChildDomainModes
        {
            get
            {
                if (childDomainModes == null)
                {
                    childDomainModes = new DomainModeList(this, "ChildDomainModes");
                    childDomainModes.Fetch();
                }
                return childDomainModes;
            }
        }
        /// <summary>
        /// Used by AddNewChildInternal for ObjectType.OccupancyGroup, and emptied by
        /// DeleteDescendants only when the hierarchy is not processor-system based.
        /// </summary>
        private OccupancyGroupList ChildOccupancyGroups
        {
            get
            {
                if (childOccupancyGroups == null)
                {
                    childOccupancyGroups = new OccupancyGroupList(this, "ChildOccupancyGroups");
                    childOccupancyGroups.Fetch();
                }
                return childOccupancyGroups;
            }
        }

        #endregion

        #region Public Methods, Properties and Fields

                
        /// <summary>
        /// Only members of Domain can assign it. The setter raises a change and marks the object
        /// dirty only when the value differs, so assigning the same level again leaves the Domain
        /// clean.
        /// </summary>
        public int OccupiedLevel
        {
            get
            {
                return occupiedLevel;
            }
            private set
            {
                if (occupiedLevel != value)
                {
                    occupiedLevel = value;                    
                    RaisePropertyChangeAndMarkDirty("OccupiedLevel");
                }
            }
        }

        /// <summary>
        /// Same change-guarded private setter as OccupiedLevel: an equal value raises no event and
        /// marks nothing dirty.
        /// </summary>
        public int UnoccupiedLevel
        {
            get
            {
                return unoccupiedLevel;
            }
            private set
            {
                if (unoccupiedLevel != value)
                {
                    unoccupiedLevel = value;                    
                    RaisePropertyChangeAndMarkDirty("UnoccupiedLevel");
                }
            }

        }

        /// <summary>
        /// The setter never assigns gracePeriod itself. It hands the name and value to SetProperty
        /// and skips that call when the value is unchanged.
        /// </summary>
        public bool GracePeriod
        {

            get
            {
                return gracePeriod;
            }
            set
            {
                if (gracePeriod != value)
                {
                    SetProperty("GracePeriod", value);
                }
            }
        }

        
        /// <summary>
        /// Static and read from the configured product type each time it is used. It is not stored
        /// on the Domain and does not follow the GracePeriod instance property.
        /// </summary>
        public static bool DefaultOccupancyGroupGracePeriod
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsGracePeriodEnabledByDefault();
            }
        }

        /// <summary>
        /// Same pattern as GracePeriod: nothing happens if the value is unchanged, and otherwise
        /// the write goes to SetProperty.
        /// </summary>
        public bool PreCondition
        {
            get
            {
                return preCondition;
            }
            set
            {
                if (preCondition != value)
                {
                    SetProperty("PreCondition", value);
                }
            }
        }

        /// <summary>
        /// Private setter using the direct assign-and-notify pattern, so code outside Domain can
        /// only read the timeout.
        /// </summary>
        public int SensorTimeout
        {
            get
            {
                return sensorTimeout;
            }
            
            private set
            {
                if (sensorTimeout != value)
                {
                    sensorTimeout = value;                    
                    RaisePropertyChangeAndMarkDirty("SensorTimeout");
                }
            }
        }

        /// <summary>
        /// Publicly settable with no range check, so any int, including zero or a negative value,
        /// is stored and marks the Domain dirty when it differs.
        /// </summary>
        public int AfterHoursTimeout
        {
            get
            {
                return afterHoursTimeout;
            }
            set
            {
                if (afterHoursTimeout != value)
                {
                    afterHoursTimeout = value;                   
                    RaisePropertyChangeAndMarkDirty("AfterHoursTimeout");
                }
            }
        }
        /// <summary>
        /// Same unchecked, change-guarded setter as AfterHoursTimeout.
        /// </summary>
        public int WarningLevelTimeout
        {
            get
            {
                return warningLevelTimeout;
            }
            set
            {
                if (warningLevelTimeout != value)
                {
                    warningLevelTimeout = value;                    
                    RaisePropertyChangeAndMarkDirty("WarningLevelTimeout");
                }
            }
        }

        /// <summary>
        /// Stored as given with no bounds check. A change reaches the database through the dirty
        /// flag that RaisePropertyChangeAndMarkDirty sets.
        /// </summary>
        public int BaseAddress
        {
            get
            {
                return baseAddress;
            }
            set
            {
                if (baseAddress != value)
                {
                    baseAddress = value;                    
                    RaisePropertyChangeAndMarkDirty("BaseAddress");
                }
            }
        }
        public bool IsBACNetSettingEnabled
        {
            get
            {
                return isBACNetSettingEnabled;
            }
            set
            {
                if (isBACNetSettingEnabled != value)
                {
                    isBACNetSettingEnabled = value;
                    RaisePropertyChangeAndMarkDirty("IsBACNetSettingEnabled");
                }
            }
        }
        /// <summary>
        /// Loaded from the OccGroupsWithGlobalValues column; only Domain members can change it, and
        /// they mark the object dirty when they do.
        /// </summary>
        public bool AllOccupancyGroupsHaveGlobalValue
        {
            get
            {
                return allOccupancyGroupsHaveGlobalValue;
            }
            private set
            {
                if (allOccupancyGroupsHaveGlobalValue != value)
                {
                    allOccupancyGroupsHaveGlobalValue = value;                    
                    RaisePropertyChangeAndMarkDirty("AllOccupancyGroupsHaveGlobalValue");
                }
            }
        }

        /// <summary>
        /// The holder is named with the product type's project message instead of a fixed string,
        /// so the name depends on the product configured when it is first built.
        /// </summary>
        private RootAreaSingleChild RootAreaSingleChild
        {
            get
            {
                if (rootAreaSingleChild == null)
                {
                    string rootAreaName = GulliverConfiguration.Instance.ProductType.GetProjectMessage();
                    rootAreaSingleChild = new RootAreaSingleChild(this, rootAreaName);
                    rootAreaSingleChild.Fetch();
                }
                return rootAreaSingleChild;
            }
        }

        /// <summary>
        /// Never returns null: if the fetched holder has no value, it throws a minor
        /// BelridorException with the RootAreaNotFound key. The holder is read twice, but it is kept
        /// after the first access, so only one fetch runs.
        /// </summary>
        public Area RootArea
        {
            get
            {
                if (RootAreaSingleChild.Value == null)
                {
                    throw new BelridorException(I18NStringKey.RootAreaNotFound, ExceptionSeverity.Minor);
                }
                return RootAreaSingleChild.Value;
            }
        }


        /// <summary>
        /// There is no equality check here, so every assignment reaches SetProperty, even one with
        /// the current value. The same applies to the SetProperty-only setters that follow.
        /// </summary>
        public bool IsEmergencyGroupDefinitionAutomatic
        {
            get
            {
                return isEmergencyGroupDefinitionAutomatic;
            }
            set
            {
                SetProperty("IsEmergencyGroupDefinitionAutomatic", value);
            }
        }

        public bool SeenzaCompatibilityMode
        {
            get
            {
                return seenzaCompatibilityMode;
            }
            set
            {
                SetProperty("SeenzaCompatibilityMode", value);
            }
        }

        /// <summary>
        /// The field is loaded by casting a stored byte, so a byte outside the enum becomes an
        /// unnamed EmergencyTestRecurrence value rather than an error.
        /// </summary>
        public EmergencyTestRecurrence FunctionTestRecurrence
        {
            get
            {
                return functionTestRecurrence;
            }
            set
            {
                SetProperty("FunctionTestRecurrence", value);
            }
        }

        public EmergencyTestRecurrence DurationTestRecurrence
        {
            get
            {
                return durationTestRecurrence;
            }
            set
            {
                SetProperty("DurationTestRecurrence", value);
            }
        }

        public EmergencyProlongTimeEnum DaliEmergencyProlongTime
        {
            get
            {
                return daliEmergencyProlongTime;
            }
            set
            {
                SetProperty("DaliEmergencyProlongTime", value);
            }
        }

        /// <summary>
        /// A ushort, so the value runs from 0 to 65535; on load it is read with GetNotNullUInt16.
        /// </summary>
        public ushort DaliEmergencyDurationTestTimeout
        {
            get
            {
                return daliEmergencyDurationTestTimeout;
            }
            set
            {
                SetProperty("DaliEmergencyDurationTestTimeout", value);
            }
        }

        public ushort DaliEmergencyFunctionTestTimeout
        {
            get
            {
                return daliEmergencyFunctionTestTimeout;
            }
            set
            {
                SetProperty("DaliEmergencyFunctionTestTimeout", value);
            }
        }

        /// <summary>
        /// Reads the value of the system time clock holder, which is fetched on first access.
        /// </summary>
        public TimeClock DaliEmergencyTestingSystemTimeclock 
        {
            get
            {
                return SystemTimeClockSingleChild.Value;
            }
             
            private set
            {
                daliEmergencyTestingSystemTimeclock = value;
            }
        }

        
        /// <summary>
        /// Recomputed on every read. The field is reset to false and then set to true at the first
        /// test group with any assigned switch leg controllers, where the loop breaks. Example:
        /// groups with 0, 0 and 3 controllers stop at the third and give true; an empty group list
        /// gives false.
        /// </summary>
        public bool DoDaliEmergencyTestGroupsHaveAssignedDaliEmergencySWLC
        {
            get
            {
                doDaliEmergencyTestGroupsHaveAssignedDaliEmergencySWLC = false;
                foreach (DaliEmergencyTestGroup daliEmergencyTestGroup in GetChildDaliEmergencyTestGroups())
                {
                    if (daliEmergencyTestGroup.GetAssignedDaliEmergencySwitchLegControllers().Count > 0)
                    {
                        doDaliEmergencyTestGroupsHaveAssignedDaliEmergencySWLC = true;
                        break;
                    }
                }
                return doDaliEmergencyTestGroupsHaveAssignedDaliEmergencySWLC;
            }
        }
                        
        /// <summary>
        /// Emptied in DeleteDescendants only for domains not using the processor-system hierarchy.
        /// </summary>
        private LinkList ChildLinks
        {
            get
            {
                if (childLinks == null)
                {
                    childLinks = new LinkList(this, "ChildLinks");
                    childLinks.Fetch();
                }
                return childLinks;
            }
        }

        private DaylightingGroupList ChildDaylightingGroups
        {
            get
            {
                if (childDaylightingGroups == null)
                {
                    childDaylightingGroups = new DaylightingGroupList(this, "ChildDaylightingGroups");
                    childDaylightingGroups.Fetch();
                }
                return childDaylightingGroups;
            }
        }

        private ProcessorSystemList ChildProcessorSystems
        {
            get
            {
                if (childProcessorSystems == null)
                {
                    childProcessorSystems = new ProcessorSystemList(this, "ChildProcessorSystems");
                    childProcessorSystems.Fetch();
                }
                return childProcessorSystems;
            }
        }

        private DaylightingSetPointDefinitionList ChildDaylightingSetPointDefinitions
        {
            get
            {
                if (childDaylightingSetPointDefinitions == null)
                {
                    childDaylightingSetPointDefinitions = new DaylightingSetPointDefinitionList(this, "ChildDaylightingSetPointDefinitions");
                    childDaylightingSetPointDefinitions.Fetch();
                }
                
                return childDaylightingSetPointDefinitions;
            }
        }

        /// <summary>
        /// Public, unlike most child lists here, so callers can use the TimeClockList directly.
        /// ObservableTimeClocks wraps this same lazily fetched instance.
        /// </summary>
        public TimeClockList ChildTimeClocks
        {
            get
            {
                if (childTimeClocks == null)
                {
                    childTimeClocks = new TimeClockList(this, "ChildTimeClocks");
                    childTimeClocks.Fetch();

                }
                return childTimeClocks;
            }
        }
        private NaturalLightOptimizerShowList ChildNaturalLightOptimizerShows
        {
            get
            {
                if (childNaturalLightOptimizerShows == null)
                {
                    childNaturalLightOptimizerShows = new NaturalLightOptimizerShowList(this, "ChildNaturalLightOptimizerShows");
                    childNaturalLightOptimizerShows.Fetch();
                }
                return childNaturalLightOptimizerShows;
            }
        }
        /// <summary>
        /// Public and shared with ObservableFacades; both go through the same instance, which is
        /// fetched once.
        /// </summary>
        public FacadeList ChildFacades
        {
            get
            {
                if (childFacades == null)
                {
                    childFacades = new FacadeList(this, "ChildFacades");
                    childFacades.Fetch();
                }
                return childFacades;
            }
        }

        /// <summary>
        /// Backs ObservableNaturalLightOptimizers; DeleteDescendants clears it for every Domain.
        /// </summary>
        private NaturalLightOptimizerList ChildNaturalLightOptimizer
        {
            get
            {
                if (childNaturalLightOptimizer == null)
                {
                    childNaturalLightOptimizer = new NaturalLightOptimizerList(this, "ChilNaturalLightOptimizer");
                    childNaturalLightOptimizer.Fetch();
                }
                return childNaturalLightOptimizer;
            }
        }

        public BelridorObservableReadOnlyCollection<TimeClock> ObservableTimeClocks
        {
            get
            {
                return ChildTimeClocks.GetObservableContents();
            }
        }




        /// <summary>
        /// The internal setter lets code in the same assembly flag the set points as out of sync;
        /// only a real change marks the Domain dirty.
        /// </summary>
        public bool SetPointsInSync
        {
            get { return setPointsInSync; }
            internal set
            {
                if (setPointsInSync != value)
                {

                    setPointsInSync = value;                    
                    RaisePropertyChangeAndMarkDirty("SetPointsInSync");
                }
            }
        }

        private SpaceTypeList ChildSpaceTypes
        {
            get
            {
                if (childSpaceTypes == null)
                {
                    childSpaceTypes = new SpaceTypeList(this, "ChildSpaceTypes");
                    childSpaceTypes.Fetch();
                }
                return childSpaceTypes;
            }
        }

        /// <summary>
        /// Observable read-only view of the space type list, which is built and fetched on first
        /// read.
        /// </summary>
        public BelridorObservableReadOnlyCollection<SpaceType> ObservableSpaceTypes
        {
            get
            {
                return ChildSpaceTypes.GetObservableContents();
            }
        }

        /// <summary>
        /// List of regular Domain level Presets.
        /// </summary>
        private PresetList GlobalPresets
        {
            get
            {
                if (globalPresets == null)
                {
                    // Both preset lists belong to the same owner but are split by PresetType.
                    // AddNewChildInternal adds ObjectType.Preset only to this Regular list.
                    globalPresets = new PresetList(this, "ChildPresets", PresetType.Regular  );
                    globalPresets.Fetch();
                }
                return globalPresets;
            }
        }
        /// <summary>
        /// List of Macro Domain level Presets.
        /// </summary>
        private PresetList MacroPresets
        {
            get
            {
                if (macroPresets == null)
                {
                    // Macro presets are loaded separately under their own name; neither
                    // AddNewChildInternal nor DeleteDescendants uses this list.
                    macroPresets = new PresetList(this, "ChildMacroPresets",  PresetType.Macro);
                    macroPresets.Fetch();
                }
                return macroPresets;
            }
        }

        /// <summary>
        /// Emptied in DeleteDescendants for every Domain, whatever its hierarchy.
        /// </summary>
        private ProgrammingModelList GlobalProgrammingModels
        {
            get
            {
                if (globalProgrammingModels == null)
                {
                    globalProgrammingModels = new ProgrammingModelList(this, "GlobalProgrammingModels");
                    globalProgrammingModels.Fetch();
                }
                return globalProgrammingModels;
            }
        }

        /// <summary>
        /// Defaults QS Shades To StopIfMoving or StartingNewPosition.
        /// If true, default is StopIfMoving.
        /// If false, default is StartingNewPosition.
        /// </summary>
        public bool StopQSShadesIfMoving
        {
            get
            {
                return stopQSShadesIfMoving;
            }
            set
            {
                SetProperty("StopQSShadesIfMoving", value);
            }
        }

        public bool EcoSystemLimitedRestrike
        {
            get
            {
                return ecoSystemLimitedRestrike;
            }
            set
            {
                SetProperty("EcoSystemLimitedRestrike", value);
            }
        }

        /// <summary>
        /// A byte, so the delay runs from 0 to 255; it goes to SetProperty without a range check.
        /// </summary>
        public byte FailureNotificationDelay
        {
            get
            {
                return failureNotificationDelay;
            }
            set
            {
                SetProperty("FailureNotificationDelay", value);
            }
        }
        public bool DaylightingAlwaysEnabled
        {
            get
            {
                return daylightingAlwaysEnabled;
            }
            set
            {
                SetProperty("DaylightingAlwaysEnabled", value);
            }
        }

        public bool DaylightingToOff
        {
            get
            {
                return daylightingToOff;
            }
            set
            {
                SetProperty("DaylightingToOff", value);
            }
        }

        /// <summary>
        /// Saved as a byte; see the numbering note on DaylightingDefinitionLevel.
        /// </summary>
        public DaylightingDefinitionLevel DaylightingPropertiesDefinitionLevel
        {
            get
            {
                return daylightingPropertiesDefinitionLevel;
            }
            set
            {
                SetProperty("DaylightingPropertiesDefinitionLevel", value);
            }
            
        }

        /// <summary>
        /// Seeded lazily: the first read takes the next id from IdFetcher and keeps it without
        /// marking the Domain dirty. The internal setter marks dirty when no value is held yet or
        /// the value differs, so an assignment made before any read always marks dirty, even if it
        /// equals the id IdFetcher would have given.
        /// </summary>
        public uint NextObjectId
        {
            get
            {
                if (!nextObjectId.HasValue)
                {
                    nextObjectId = IdFetcher.GetFetcher().NextId();
                }
                return nextObjectId.Value;
            }
            internal set
            {
                if (!nextObjectId.HasValue || nextObjectId.Value != value)
                {
                    nextObjectId = value;
                    RaisePropertyChangeAndMarkDirty("NextObjectId");
                }
            }
        }

        /// <summary> 
        /// Number of GCU in the project. 
        /// </summary> 
        public uint? GCUCount
        {
            // While gcuCount has no value, each read calls InitializeGCUCountFromDatabase. If the
            // field is still null afterwards, null is returned and the next read queries again.
            get
            {
                if (!gcuCount.HasValue)
                {
                    InitializeGCUCountFromDatabase();
                }
                return gcuCount;
            }
            set
            {


                // Accepts null and goes to SetProperty without an equality check.
                SetProperty("GCUCount", value);
            }
        }
        /// <summary>
        /// The list is constructed with the name HyperionShadowSettings, not with the property's
        /// own name.
        /// </summary>
        private HyperionOverrideSettingsList ChildHyperionOverrideSettings
        {
            get
            {
                if (childHyperionOverrideSettings == null)
                {
                    childHyperionOverrideSettings = new HyperionOverrideSettingsList(this, "HyperionShadowSettings");
                    childHyperionOverrideSettings.Fetch();
                }
                return childHyperionOverrideSettings;
            }
        }
        internal BelridorObservableReadOnlyCollection<HyperionOverrideSettings> ObservableHyperionOverrideSettings
        {
            get
            {
                return ChildHyperionOverrideSettings.GetObservableContents();
            }
        }
        #endregion

        /// <summary>
        /// Created once per Domain on first read and reused afterwards; both return paths give back
        /// the same field.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeDomain == null)
                {
                    runtimeDomain = new DomainRuntimeDomainObject(this);
                    return runtimeDomain;
                }
                return runtimeDomain;
            }
        }

        /// <summary>
        /// Named from the localized SystemTimeClockName string when first accessed, so the name is
        /// whatever stringManager resolves at that moment.
        /// </summary>
        private SystemTimeClockSingleChild SystemTimeClockSingleChild
        {
            get
            {
                if(systemTimeClockSingleChild == null)
                {
                    systemTimeClockSingleChild = new SystemTimeClockSingleChild(this,
                        stringManager.GetString(I18NStringKey.SystemTimeClockName));
                    systemTimeClockSingleChild.Fetch();
                }
                return systemTimeClockSingleChild;
            }
        }
        private HyperionInfoSingleChild HyperionInfoSingleChild
        {
            get
            {
                if (hyperionInfoSingleChild == null)
                {
                    hyperionInfoSingleChild = new HyperionInfoSingleChild(this,
                        stringManager.GetString(I18NStringKey.HyperionInfoName));
                    hyperionInfoSingleChild.Fetch();
                }
                return hyperionInfoSingleChild;
            }
        }
        /// <summary>
        /// Reading fetches the holder first. Writing replaces the holder's value only when it
        /// differs under !=, and then raises a change and marks the Domain dirty.
        /// </summary>
        public HyperionInfo HyperionInfo
        {
            get
            {
                return HyperionInfoSingleChild.Value;
            }
            set
            {
                if (HyperionInfoSingleChild.Value != value)
                {
                    HyperionInfoSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("HyperionInfo");
                }
            }
        }
        #region private

        /// <summary>
        /// A single list holds both plain and shade sequences; AddNewChildInternal passes the
        /// object type through so the list can tell them apart.
        /// </summary>
        private SequenceList ChildSequences
        {
            get
            {
                if (childSequences == null)
                {
                    childSequences = new SequenceList(this, "ChildSequences");
                    childSequences.Fetch();
                }
                return childSequences;
            }
        }

        private DaliEmergencyTestGroupList ChildDaliEmergencyTestGroups
        {
            get
            {
                if (childDaliEmergencyTestGroups == null)
                {
                    childDaliEmergencyTestGroups = new DaliEmergencyTestGroupList(this, "ChildDaliEmergencyTestGroups");
                    childDaliEmergencyTestGroups.Fetch();
                }
                return childDaliEmergencyTestGroups;
            }
        }
       
        private VariableList ChildVariables
        {
            get
            {
                if (childVariables == null)
                {
                    childVariables = new VariableList(this, "ChildVariables");
                    childVariables.Fetch();
                }
                return childVariables;
            }
        }

        /// <summary>
        /// Named from the localized multiple-selection text when first accessed.
        /// </summary>
        private DummyFacingDirectionSingleChild DummyFacingDirectionSingleChild
        {
            get
            {
                if (dummyFacingDirectionForIndicatingMultiple == null)
                {
                    dummyFacingDirectionForIndicatingMultiple = new DummyFacingDirectionSingleChild(this,
                        stringManager.GetString(I18NStringKey.MultipleSelectionText));
                    dummyFacingDirectionForIndicatingMultiple.Fetch();
                }
                return dummyFacingDirectionForIndicatingMultiple;
            }
        }
        #endregion
        public FacingDirection DummyFacingDirection
        {
            get
            {
                return DummyFacingDirectionSingleChild.Value;
            }
            // to supress the warning, PM want this to be used by the undo system. 
#pragma warning disable
            private set
            {
                if (DummyFacingDirectionSingleChild.Value != value)
                {
                    DummyFacingDirectionSingleChild.Set(value);
                }
            }
#pragma warning restore
        }
        #region Internal methods

        public BelridorObservableReadOnlyCollection<NaturalLightOptimizer> ObservableNaturalLightOptimizers
        {
            get
            {
                return ChildNaturalLightOptimizer.GetObservableContents();
            }
        }
        #endregion 

        /// <summary>
        /// Calls GetTemplates on every read and keeps no result.
        /// </summary>
        public List<Area> AreaTemplates
        {
            get
            {
                return GetTemplates();
            }
        }

        /// <summary>
        /// Goes straight to the constructor; unlike Fetch, it checks neither DeleteManager nor the
        /// cache.
        /// </summary>
        internal static Domain Create(string name, Project parent)
        {
            return new Domain(name, parent);
        }

        /// <summary>
        /// Reads DomainID from the current row and uses the shared fetch path. The rest of the row
        /// is used only when no cached Domain with that id exists.
        /// </summary>
        internal static Domain CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return Fetchinternal(GetDomainIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches by id with no reader, so a cache miss runs the sel_Domain query.
        /// </summary>
        public static Domain Fetch(uint id)
        {
            return Fetchinternal(id, null);
        }

        /// <summary>
        /// Order matters: an id held by DeleteManager returns null before the cache is consulted,
        /// so a Domain pending deletion is not handed out again from the cache. On a miss a blank
        /// Domain is filled from the given reader or, when there is none, from the database, and
        /// InitializeFromDatabase then adds it to the cache.
        /// </summary>
        private static Domain Fetchinternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.Domain, id))
            {
                return null;
            }
            Domain domain = Cache.GetCache().Get(ObjectType.Domain, id) as Domain;
            if (domain == null)
            {
                domain = new Domain();
                if (reader == null)
                {
                    domain.DBFetch(id);
                }
                else
                {
                    domain.InitializeFromDatabase(reader);
                }
                // Runs only for a Domain just built here and only under the processor-system
                // hierarchy; a cache hit never reaches this call.
                if (domain.IsUsingProcessorSystemBasedHierarchy)
                {
                    domain.UpdateTimeclockforVacationMode();
                }
            }
            // Cache hits and newly loaded objects both go through ValidateAndReturn.
            return ValidateAndReturn<Domain>(domain);
        }

        /// <summary>
        /// Takes .Value of the DomainID column without a null check, so the row must carry an id.
        /// </summary>
        public static uint GetDomainIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("DomainID").Value;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_Domain"))
            {
                provider.Add("@InpDomainID", (uint?)id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Events stay suppressed while fields are assigned directly, bypassing the setters, so
        /// loading raises no change notifications and does not mark the object dirty. The parent is
        /// a lazy reference resolved later through Project.Fetch, not loaded here.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            id = GetDomainIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectID"),
                new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Project.Fetch)));
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            setPointsInSync = reader.GetBool("SetPointsInSync");
            occupiedLevel = reader.GetNotNullInt32("OccupiedLevel");
            unoccupiedLevel = reader.GetNotNullInt32("UnoccupiedLevel");
            gracePeriod = reader.GetBool("GracePeriod");
            preCondition = reader.GetBool("PreCondition");
            sensorTimeout = reader.GetNotNullInt32("SensorTimeout");
            afterHoursTimeout = reader.GetNotNullInt32("AfterHoursTimeout");
            warningLevelTimeout = reader.GetNotNullInt32("WarningLevelTimeout");
            allOccupancyGroupsHaveGlobalValue = reader.GetBool("OccGroupsWithGlobalValues");
            stopQSShadesIfMoving = reader.GetBool("StopQSShadesIfMoving");
            daylightingAlwaysEnabled = reader.GetBool("DaylightingAlwaysEnabled");
            daylightingToOff = reader.GetBool("DaylightingToOff");
            // Bytes are cast straight to the enum types with no validation; an undefined byte
            // becomes an unnamed member value.
            daylightingPropertiesDefinitionLevel = (DaylightingDefinitionLevel)reader.GetByte("DLPropertiesDefinitionLevel");
            needsTransfer = reader.GetBool("NeedsTransfer");
            baseAddress = reader.GetNotNullInt32("BaseAddress");
            isBACNetSettingEnabled = reader.GetBool("IsBACNetSettingEnabled");
            isEmergencyGroupDefinitionAutomatic = reader.GetBool("IsEmergencyGrpDefAutomatic");
            functionTestRecurrence = (EmergencyTestRecurrence)reader.GetByte("FunctionTestRecurrence");
            durationTestRecurrence = (EmergencyTestRecurrence)reader.GetByte("DurationTestRecurrence");
            daliEmergencyProlongTime = (EmergencyProlongTimeEnum)reader.GetByte("DaliEmergencyProlongTime");
            ecoSystemLimitedRestrike = reader.GetBool("EcoSystemLimitedRestrike");
            failureNotificationDelay = reader.GetByte("FailureNotificationDelay");
            seenzaCompatibilityMode = reader.GetBool("SeenzaCompatibilityMode");
            daliEmergencyDurationTestTimeout = reader.GetNotNullUInt16("DaliEmergencyDurationTestTimeout");
            daliEmergencyFunctionTestTimeout = reader.GetNotNullUInt16("DaliEmergencyFunctionTestTimeout");
            // MarkOld follows every assignment, so the loaded values count as the stored state.
            MarkOld();
            SuppressEvent = false;
            // Added to the cache only after events are turned back on; later fetches of this id
            // return this same instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Every property used here builds and fetches its list first if that has not happened yet,
        /// so deleting can run queries. Under the processor-system hierarchy the guarded block is
        /// skipped and those children are kept, while everything after it is still removed.
        /// </summary>
        protected override void DeleteDescendants()
        {
            if (!IsUsingProcessorSystemBasedHierarchy)
            {
                // Single-child holders are emptied with Clear, and lists use DeleteAll.
                RootAreaSingleChild.Clear();
                ChildLinks.DeleteAll();
                ChildOccupancyGroups.DeleteAll();
                ChildDaylightingGroups.DeleteAll();
                ChildProcessorSystems.DeleteAll();
                ChildDaylightingSetPointDefinitions.DeleteAll();
                ChildIRControlGroups.DeleteAll();
                ChildSequences.DeleteAll();
                ChildVariables.DeleteAll();
            }
            // From here on, removal runs for every Domain whatever its hierarchy.
            GlobalProgrammingModels.DeleteAll();
            ChildTimeClocks.DeleteAll();
            ChildDomainModes.DeleteAll();
            HyperionInfoSingleChild.Clear();
            ChildDaliEmergencyTestGroups.DeleteAll();
            ChildNaturalLightOptimizerShows.DeleteAll();
            ChildTimeClockModes.DeleteAll();
            ChildFacades.DeleteAll();
            ChildNaturalLightOptimizer.Clear();
            ChildHyperionOverrideSettings.DeleteAll();
            ChildUserAreaAlertConfigurations.DeleteAll();
            ChildIntegrationCommandSets.DeleteAll();
            DummyFacingDirectionSingleChild.Clear();
            ChildSpaceTypes.DeleteAll();
            DeviceFirmwareUpdateScheduleSingleChild.Clear();
        }

        /// <summary>
        /// Passes this Domain to the association resolver and returns its list of issue details.
        /// </summary>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Generic so the caller picks the concrete settings subtype; the new item goes into the
        /// lazily fetched override list.
        /// </summary>
        internal HyperionOverrideSettings AddNewHyperionOverrideSettingsInternal<HOS>() where HOS : HyperionOverrideSettings
        {
            return ChildHyperionOverrideSettings.AddNew<HOS>();
        }

        /// <summary>
        /// Maps a child type to the list that owns it, fetching that list on first use before
        /// adding. Example: ObjectType.ShadeSequence leads to
        /// ChildSequences.AddNew(ObjectType.ShadeSequence), the same list that Sequence uses.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.OccupancyGroup:
                    return ChildOccupancyGroups.AddNew();
                case ObjectType.ProcessorSystem:
                    return ChildProcessorSystems.AddNew();
                case ObjectType.DaylightingGroup:
                    return ChildDaylightingGroups.AddNew();
                case ObjectType.Preset:
                    return GlobalPresets.AddNew();
                case ObjectType.DaylightingSetPointDefinition:
                    return ChildDaylightingSetPointDefinitions.AddNew();
                case ObjectType.TimeClock:
                    return ChildTimeClocks.AddNew();
                case ObjectType.IRControlGroup:
                    return ChildIRControlGroups.AddNew();
                case ObjectType.Sequence:
                case ObjectType.ShadeSequence:
                    return ChildSequences.AddNew(childObjectType);
                case ObjectType.DaliEmergencyTestGroup:
                    return ChildDaliEmergencyTestGroups.AddNew();
                case ObjectType.Variable:
                    return ChildVariables.AddNew();
                case ObjectType.UserAreaAlertConfiguration:
                    return ChildUserAreaAlertConfigurations.AddNew();
                case ObjectType.IntegrationCommandSet:
                    return ChildIntegrationCommandSets.AddNew();
                // Both mode types share ChildDomainModes, with the type passed through unchanged.
                case ObjectType.DomainEmergencyMode:
                case ObjectType.DomainNightLightMode:
                    return ChildDomainModes.AddNew(childObjectType);
                default:
                    // Any type not listed above raises an invalid-argument exception that names
                    // Domain, even when Domain holds a collection of that kind, such as facades.
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, new object[] { typeof(Domain).ToString() });
            }
        }
    }
}
