/*
 * Models an occupancy group: the occupied, unoccupied and warning levels, the timeouts and flags
 * it keeps, and the areas, occupancy sensors, dependent-group links, timeclock links and PD
 * indicator links it is tied to. Instances come from Fetch or the reader-based factory. These
 * check the delete manager and the shared cache before InitializeFromDatabase fills a new object
 * from a row. Property writes go through SetProperty into SetPropertyInternal, which prevalidates
 * against the rules registered in the static constructor and then raises change events and marks
 * the object dirty. For transfer, CompileProcessorsToTransferTo gathers processor ids and
 * WriteProperties emits stored and processor-side values. The two cycle checks over dependent
 * groups share one static traversal list.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects {

    /// <summary>
    /// Areas are the member type handled by the group base class. Sensors, dependent-group links,
    /// timeclock links and PD indicator links are kept in extra association lists, which the
    /// AssignItemInternal, UnassignItemInternal and LoadItemInternal switches below dispatch to by
    /// ObjectType.
    /// </summary>
    public class OccupancyGroup : DomainObjectGroupBase<Area, OccupancyGroup>, IComponent, IAssignableObject, IProgrammableItem, IPresenceDetectionGroupIndicator, IAreaBasedAssignableObject {
        /// <summary>
        /// Every constructor except the ten-argument one starts the warning level at this value,
        /// and CreateWarningLevelProgrammingModel resets the level to it whenever a new warning
        /// model replaces the old one.
        /// </summary>
        public const int DefaultWarningLevelForAthena = 65300; //Warning level preset is disabled by default at the entity level.Thus hiding it by default.

        /// <summary>
        /// Associated areas.
        /// These are assigned to the group only if they are in auto control mode.
        /// </summary>
        private AssociationList<Area, OccupancyGroup> members;

        /// <summary>
        /// Associated occupancy groups.
        /// </summary>
        private OccupancyDependentOccupancyGroupList childOccupancyDependentOccupancyGroups;

        /// <summary>
        /// Associated occupancy sensors.
        /// These are direct only, not the ones in the associate areas.
        /// An occupancy sensor cannot be in two occ groups.
        /// </summary>
        private AssociationList<OccupancySensor, OccupancyGroup> associatedOccupacySensors;

        /// <summary>
        /// PD Group PD Indicator Association assigned to Occupancy Groups
        /// </summary>
        private AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> assignedPDGroupPDIndicatorAssociations;

        /// <summary>
        /// Written directly by InitializeFromDatabase and the field-setting constructors, otherwise
        /// through SetPropertyInternal. The value is checked against
        /// MinOccupancyLevel..MaxOccupancyLevel together with the list built by
        /// GetListOfValuesForOccupiedUnoccupiedLevel, and is converted by
        /// CalculateOccupancyProcessorLevel when written for the processor.
        /// </summary>
        private int occupiedLevel;

        /// <summary>
        /// Null means no manual timeout is set. UpdateInFixtureSensorTimeouts does nothing while it
        /// is null, InitializeFromDatabase reads it from a nullable column, and WriteProperties
        /// writes it as a nullable short.
        /// </summary>
        private int? sensorManualTimeout;

        /// <summary>
        /// Checked against MinSensorTimeout and MaxSensorTimeout (0 to 300) by the range rule. A
        /// change pushes the new value to in-fixture sensors through UpdateInFixtureSensorTimeouts.
        /// </summary>
        private int sensorTimeout;

        /// <summary>
        /// Uses the same validation list as the occupied level. Its default depends on the product
        /// type, see DefaultUnoccupiedLevel.
        /// </summary>
        private int unoccupiedLevel;

        /// <summary>
        /// Uses the same validation list as the occupied and unoccupied levels. It is written to
        /// the processor as a raw UInt16, with no processor-level conversion.
        /// </summary>
        private int warningLevel;

        /// <summary>
        /// Copied into the GracePeriod bit of occupancyFlags just before the flags are written.
        /// GetRetripVacancyPeriod also uses it to choose between 30 and the preference value.
        /// </summary>
        private bool gracePeriod;

        /// <summary>
        /// Forced back to false by SetPropertyOnOccupiedLevelChange whenever the occupied level
        /// becomes OccOff. It is also copied into the PreCondition bit of occupancyFlags before
        /// writing.
        /// </summary>
        private bool preCondition;

        /// <summary>
        /// Compared with MasterProcessorId in CommunicationsMasterDevice to decide whether the
        /// cached processor must be fetched again. WriteProperties writes it only while
        /// communicationsMasterDevice is non-null.
        /// </summary>
        private uint communicationsMasterDeviceId;
        /// <summary>
        /// Cached processor returned by CommunicationsMasterDevice. While it is null,
        /// WriteProperties writes a null CommunicationsMasterDeviceID.
        /// </summary>
        private DomainDeviceBase communicationsMasterDevice;

        /// <summary>
        /// Created on first read of RuntimeDomainObject and reused afterwards. LoadAllObjectsFromDB
        /// reads that property to force creation when the cache asks for runtime objects.
        /// </summary>
        private OccupancyGroupRuntimeDomainObject runtimeOccupancyGroup = null;

        /// <summary>
        /// Sent to the processor only when the member areas resolve to AfterHours or Both. In every
        /// other case GetAfterHoursTimeout writes 0.
        /// </summary>
        private int afterHoursTimeout;

        /// <summary>
        /// Limited to MinWarningLevelTimeout..MaxWarningLevelTimeout by the range rule and written
        /// as a byte.
        /// </summary>
        private int warningLevelTimeoutInMinutes;

        /// <summary>
        /// Occupancy flags represent the programming model of the occupancy group
        /// If both bits in the flag are set, join programmed to sensor
        /// If neither bit is set, join programmed to time clock
        /// If only one bit is set then it is Sensor Only or TimeClock Only
        /// Defult value: 0x00
        /// </summary>
        private OccupancyFlags occupancyFlags;

        /// <summary>
        /// Assigned TimeclockAssignableObjectAssociation
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;

        /// <summary>
        /// Associated occupancy groups.
        /// </summary>
        private AssociationList<OccupancyDependentOccupancyGroup, OccupancyGroup> dependentOccupancyGroupAssociations;

        /// <summary>
        /// Shared by every instance and by both walks. CheckCyclicDependency and
        /// CanBeAssignedToPrivate each clear it and seed it with the start group's id, so starting
        /// one walk discards whatever the previous walk left there.
        /// </summary>
        private static List<uint> traversedList = new List<uint>();

        /// <summary>
        /// Size of the list of valid occupied, unoccupied and warning levels:
        /// all OccupancyScenes values plus the vacancy active, occupied off and occupied on presets.
        /// </summary>
        private const int OccupancyLevelsTotalCount = 37;

        /// <summary>
        /// Set after LoadAllPresetAssignments has run its query once for a saved group, so later
        /// calls skip the database. Nothing in the class sets it back to false.
        /// </summary>
        private bool isAllPresetAssignmentsLoaded;

        /// <summary>
        /// Created on first access through the ProgrammingModelContainer property.
        /// CopySingleChildProperty reads this field directly so that pasting never creates a
        /// container on the target.
        /// </summary>
        private ProgrammingModelContainer programmingModelContainer;
        /// <summary>
        /// Holds the warning-level programming model separately from the main model. Only
        /// ObjectType.WarningLevelProgrammingModel requests are routed here by
        /// CreateProgrammingModelInternal.
        /// </summary>
        private ProgrammingModelContainer warningLevelProgrammingModelContainer;
        /// <summary>
        /// Setting it to Vacancy through the property also forces the occupied level to OccOff.
        /// UpdateOccupancyProgrammingType writes the field directly and skips that step.
        /// </summary>
        private OccupancyProgrammingType occupancyProgrammingType;

        /// <summary>
        /// WriteProperties always writes this value as the IntegrationID; no other value is ever
        /// written for that field.
        /// </summary>
        internal const uint IntegrationIdDefault = 0u;

        /// <summary>
        /// Created on first use by AssignableObjectHelper. It holds the subscribers of the two area
        /// events and receives the OnAreaAssociated and OnAreaUnAssociated calls.
        /// </summary>
        private AreaBasedAssignableObject assignableObjectHelper;

        /// <summary>
        /// Static constructor to register business rules.
        /// </summary>
        static OccupancyGroup() {

            // A static constructor runs once, before the first instance is made or a static member
            // is used. The rules therefore exist before any SetProperty call reaches PreValidate
            // in SetPropertyInternal.
            InitializeValidationRules();
        }

        /// <summary>
        /// Max SensorTimeout.
        /// </summary>
        public static int MaxSensorTimeout {
            get {
                return 300;
            }
        }

        /// <summary>
        /// Min SensorTimeout.
        /// </summary>
        public static int MinSensorTimeout {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Max AfterHoursTimeout.
        /// </summary>
        public static int MaxAfterHoursTimeout {
            get {
                // The limit of 255 equals the largest byte value, which lets GetAfterHoursTimeout
                // cast a validated timeout to a byte without losing digits.
                return 255;
            }
        }

        /// <summary>
        /// Minimum after hours value
        /// </summary>
        public static int MinAfterHoursTimeout {
            get {
                int minAfterHoursValue = 0;
                // For products that pass IsQuantumOrMyRoomProduct the minimum rises from 0 to 1,
                // so an after-hours timeout of 0 fails the range rule there while it passes for
                // other products.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) {
                    minAfterHoursValue = 1;
                }
                return minAfterHoursValue;
            }
        }

        /// <summary>
        /// Max WarningLevelTimeout.
        /// </summary>
        public static int MaxWarningLevelTimeout {
            get {
                // Together with the minimum from Domain, this bounds the WarningLevelTimeout rule.
                // The timeout is written to the processor as a byte.
                return 15;
            }
        }

        /// <summary>
        /// Min WarningLevelTimeout.
        /// </summary>
        public static int MinWarningLevelTimeout {
            get {
                // The lower bound is taken from Domain rather than fixed here, and
                // GetMinAndMaxWarningLevelTimeout pairs it with the maximum of 15.
                return Domain.MinWarningLevelTimeout;
            }
        }

        /// <summary>
        /// Min OccupancyLevel
        /// </summary>
        public static int MinOccupancyLevel {
            get {
                // Lower bound of the three level rules. Those rules also receive the list of
                // OccupancyScenes values, so levels are not limited to percentages.
                return 0;
            }
        }
        
        /// <summary>
        /// Max OccupancyLevel.
        /// </summary>
        public static int MaxOccupancyLevel {
            get {
                // Upper bound of the level range shared by the occupied, unoccupied and warning
                // rules.
                return 100;
            }
        }

        /// <summary>
        /// Default AfterHoursTimeout.
        /// </summary>
        public static int DefaultAfterHoursTimeout {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Default OccupancyControlType.
        /// </summary>
        public static Area.OccupancyControlType DefaultOccupancyControlType {
            get {
                // AfterHours is the result for every product type not named in the switch. The
                // four listed types fall through to one case and get None.
                Area.OccupancyControlType occupancyControlType = Area.OccupancyControlType.AfterHours;
                switch (GulliverConfiguration.Instance.ProductType) {
                    case ProductType.QS:
                    case ProductType.MyRoom:
                    case ProductType.QSRadio:
                    case ProductType.Quantum: {
                            occupancyControlType = Area.OccupancyControlType.None;
                            break;
                        }
                    default: {
                            break;
                        }
                }
                return occupancyControlType;
            }
        }

        /// <summary>
        /// Gets the FirstAssociatedArea.
        /// </summary>
        public Area FirstAssociatedArea {
            get {
                Area areaFirstAssociated = null;
                // GetMembers goes through the Members list, which is created and fetched on first
                // use. The result is null when the group has no areas.
                ReadOnlyCollection<Area> areas = this.GetMembers();
                if (areas != null && areas.Count > 0) {
                    areaFirstAssociated = areas[0];
                }
                return areaFirstAssociated;
            }
        }

        /// <summary>
        /// Gets the FirstAssociatedDomainObject.
        /// </summary>
        public DomainObjectBase FirstAssociatedDomainObject {
            get {
                // Directly assigned sensors take precedence. When any exists, the first sensor is
                // returned and the member areas are not consulted.
                if (this.GetAssociatedOccupancySensors().Count > 0) {
                    return this.GetAssociatedOccupancySensors()[0];
                }
                else {
                    return this.FirstAssociatedArea;
                }
            }
        }

        /// <summary> Gets the GetAssociatedArea.
        ///  Gets first associated occupancysensor parent else gets first associated area.
        /// </summary>
        /// <returns>Area.</returns>
        public Area GetAssociatedArea() {
            Area associatedArea = null;
            if (this.GetAssociatedOccupancySensors().Count > 0) {
                // The area is found by walking up from the first sensor's ancestors. The as-cast
                // yields null if the ancestor found is not an Area.
                associatedArea = this.GetAssociatedOccupancySensors()[0].GetAncestorObject(ObjectType.Area) as Area;
            }
            else {
                // Without direct sensors this falls back to the first member area, which is null
                // for a group with no members. Callers such as
                // ShouldContributeToPresenceDetectionByDefault then dereference it.
                associatedArea = this.FirstAssociatedArea;
            }
            return associatedArea;
        }

        /// <summary>
        ///  Gets the ProgrammingTypeForConditionalProgramming.
        /// </summary>
        /// <returns>OccupancyProgrammingType.</returns> 
        public OccupancyProgrammingType? ProgrammingTypeForConditionalProgramming {
            get {
                // Computed on every read from the associated area's sensors and control stations.
                // UpdateConditionsBasedOnOccupancyGroup raises the change event for it by hand,
                // since no setter exists.
                return this.GetProgrammingTypeForConditionalProgramming();
            } 
        }

        /// <summary>
        /// Default WarningLevelTimeout.
        /// </summary>
        public static int DefaultWarningLevelTimeout {
            get {
                // The default is taken from Domain, like the minimum warning timeout.
                return Domain.DefaultWarningLevelTimeout;
            }
        }

        /// <summary>
        /// Default SensorTimeout.
        /// </summary>
        public static int DefaultSensorTimeout {
            get {
                return 0; // minutes
            }
        }

        /// <summary>
        /// Default OccupiedLevel.
        /// </summary>
        public static int DefaultOccupiedLevel {
            get {
                return 65297;
            }
        }

        /// <summary>
        /// Default UnoccupiedLevel.
        /// </summary>
        public static int DefaultUnoccupiedLevel {
            get {
                // The fixed default applies only where IsQuantumOrMyRoomProduct holds. Every other
                // product starts at 0.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) {
                    return 65296;
                }
                return 0; // 0%
            }
        }

        /// <summary>
        /// Default value for grace period
        /// </summary>
        public static bool DefaultGracePeriod {
            get {
                // The grace period default comes from Domain and is used by every constructor and
                // the shorter Create overload.
                return Domain.DefaultOccupancyGroupGracePeriod; 
            }
        }

        /// <summary>
        /// Default value for pre condition
        /// </summary>
        public static bool DefaultPreCondition {
            get {
                return false;
            }
        }

        /// <summary>
        /// Hiding component number and storing in a local variable to improve performance.
        /// </summary>
        private UInt16 componentNumber = UInt16.MaxValue;

        /// <summary>
        /// Filled only through AddPresetAssignmentToAssociationList and
        /// RemovePresetAssignmentToAssociationList. GetAllAssociatedPresetAssignments returns this
        /// list itself, so callers see the live list rather than a copy.
        /// </summary>
        private List<PresetAssignment> associatedPresetAssignments = new List<PresetAssignment>();

        /// <summary>
        /// Default constructor
        /// </summary>
        private OccupancyGroup()
            : base() {
            // Fields are assigned directly instead of through the properties, so no validation,
            // change event or dirty mark occurs. FetchInternal uses this constructor before
            // InitializeFromDatabase overwrites these values.
            this.ObjectType = ObjectType.OccupancyGroup;
            this.occupiedLevel = OccupancyGroup.DefaultOccupiedLevel;
            this.sensorTimeout = OccupancyGroup.DefaultSensorTimeout;
            this.unoccupiedLevel = OccupancyGroup.DefaultUnoccupiedLevel;
            this.warningLevel = DefaultWarningLevelForAthena;
            this.afterHoursTimeout = OccupancyGroup.DefaultAfterHoursTimeout;
            this.warningLevelTimeoutInMinutes = OccupancyGroup.DefaultWarningLevelTimeout;
            this.gracePeriod = OccupancyGroup.DefaultGracePeriod;
            this.preCondition = OccupancyGroup.DefaultPreCondition;
        }

        /// <summary>
        /// Param constructor
        /// </summary>
        private OccupancyGroup(String name, ProjectDomainObjectBase belridorParent, int occupiedLevel, int timeout, int unoccupiedLevel, int afterHoursTimeout, int warningLevelTimeoutInMinutes)
            : base(ObjectType.OccupancyGroup, name, belridorParent) {
            // Values go through the property setters, so each is prevalidated, raises a change
            // event and marks the new group dirty. Fields still hold their type defaults here (0
            // or false), so the OccupiedLevel, GracePeriod and PreCondition setters skip
            // SetProperty when the argument equals that default.
            this.OccupiedLevel = occupiedLevel;
            this.SensorTimeout = timeout;
            this.UnoccupiedLevel = unoccupiedLevel;
            // The seven-argument form takes no warning level; it always starts at
            // DefaultWarningLevelForAthena.
            this.WarningLevel = DefaultWarningLevelForAthena;
            this.AfterHoursTimeout = afterHoursTimeout;
            this.WarningLevelTimeout = warningLevelTimeoutInMinutes;
            this.GracePeriod = DefaultGracePeriod;
            this.PreCondition = DefaultPreCondition;
        }

        /// <summary>
        /// Param constructor
        /// </summary>
        private OccupancyGroup(String name, ProjectDomainObjectBase belridorParent, int occupiedLevel, int timeout, int unoccupiedLevel, int warningLevel, int afterHoursTimeout, int warningLevelTimeoutInMinutes, bool gracePeriod, bool preCondition)
            : base(ObjectType.OccupancyGroup, name, belridorParent) {
            // Same setter path as the seven-argument constructor, but with caller-supplied warning
            // level, grace period and pre-condition. Both eight- and ten-argument Create overloads
            // end here.
            this.OccupiedLevel = occupiedLevel;
            this.SensorTimeout = timeout;
            this.UnoccupiedLevel = unoccupiedLevel;
            this.WarningLevel = warningLevel;
            this.AfterHoursTimeout = afterHoursTimeout;
            this.WarningLevelTimeout = warningLevelTimeoutInMinutes;
            this.GracePeriod = gracePeriod;
            this.PreCondition = preCondition;
        }

        /// <summary>
        /// Used by the two-argument Create. Like the default constructor it writes the default
        /// values straight into the fields, so the new group is neither validated nor notified for
        /// them.
        /// </summary>
        private OccupancyGroup(String name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.OccupancyGroup, name, belridorParent) {
            this.occupiedLevel = OccupancyGroup.DefaultOccupiedLevel;
            this.sensorTimeout = OccupancyGroup.DefaultSensorTimeout;
            this.unoccupiedLevel = OccupancyGroup.DefaultUnoccupiedLevel;
            this.warningLevel = DefaultWarningLevelForAthena;
            this.afterHoursTimeout = OccupancyGroup.DefaultAfterHoursTimeout;
            this.warningLevelTimeoutInMinutes = OccupancyGroup.DefaultWarningLevelTimeout;
            this.gracePeriod = OccupancyGroup.DefaultGracePeriod;
            this.preCondition = OccupancyGroup.DefaultPreCondition;
        }

        /// <summary>
        /// Gets if rollback is enabled and supported by product.
        /// </summary>
        public bool RollbackEnabled {
            get {
                        // Rollback is reported only when the product supports the feature and the
                        // group as a whole resolves to AfterHours. Both, Sensor or None all give
                        // false, as does a group with any direct sensor.
                        bool rollbackEnabled = false;
                        if (GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported()) {
                            rollbackEnabled = (this.AssociatedAreasControlType == AssociatedAreasControl.AfterHours);
                        }
                        return rollbackEnabled;
            }
        }

        /// <summary>
        /// Gets if the associated area are in before hours mode, after hours mode or both.
        /// This is based on each of the area's individual mode.
        /// </summary>
        public AssociatedAreasControl AssociatedAreasControlType {
            get {
                // Recomputed on every read by walking all member areas and checking the direct
                // sensors; nothing is cached. RollbackEnabled, ShouldCompile and
                // UpdateDefaultParametersForQMerge each trigger a full walk.
                return this.CalculateCurrentAssociatedAreasControlType();
            }
        }

        /// <summary>
        /// Gets or sets the OccupiedLevel.
        /// </summary>
        public int OccupiedLevel {
            get {
                return this.occupiedLevel;
            }
            set {
                // The early comparison means assigning the current value does not reach
                // SetProperty, so that value is neither prevalidated nor marked dirty again.
                if (this.occupiedLevel != value) {
                    this.SetProperty("OccupiedLevel", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Sensor Manual Timeout.
        /// </summary>
        public int? SensorManualTimeout {
            get { return this.sensorManualTimeout; }
            set {
                // The comparison is on the nullable, so null and any number count as different and
                // reach SetProperty.
                if (this.sensorManualTimeout != value) {
                    this.SetProperty("SensorManualTimeout", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SensorTimeout.
        /// </summary>
        public int SensorTimeout {
            get {
                return this.sensorTimeout;
            }
            set {
                // There is no early comparison here. SetPropertyInternal still skips the
                // notification when the value is unchanged, but prevalidation runs on every
                // assignment.
                this.SetProperty("SensorTimeout", value);
            }
        }

        internal AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> AssignedPDGroupPDIndicatorAssociations {
            get {
                // Fetched on first read for new groups. InitializeFromDatabase fetches it at load
                // time for stored groups, so for them this branch is normally skipped.
                if (this.assignedPDGroupPDIndicatorAssociations == null) {
                    FetchAssignedPDGroupPDIndicatorAssociations();
                }
                return this.assignedPDGroupPDIndicatorAssociations;
            }
        }

        /// <summary>
        /// Gets or sets the UnoccupiedLevel.
        /// </summary>
        public int UnoccupiedLevel {
            get {
                return this.unoccupiedLevel;
            }
            set {
                this.SetProperty("UnoccupiedLevel", value);
            }
        }

        /// <summary>
        /// Gets or sets the WarningLevel.
        /// </summary>
        public int WarningLevel {
            get {
                return this.warningLevel;
            }
            set {
                this.SetProperty("WarningLevel", value);
            }
        }

        /// <summary>
        /// Gets or sets the GracePeriod value
        /// </summary>
        public bool GracePeriod {
            get {
                return this.gracePeriod;
            }
            set {
                if (this.gracePeriod != value) {
                    this.SetProperty("GracePeriod", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the PreCondition value
        /// </summary>
        public bool PreCondition {
            get {
                return this.preCondition;
            }
            set {
                if (this.preCondition != value) {
                    this.SetProperty("PreCondition", value);
                }
            }
        }

        /// <summary>
        /// Gets the child OccupancyDependentOccupancyGroups.
        /// </summary>
        private OccupancyDependentOccupancyGroupList ChildOccupancyDependentOccupancyGroups {
            get {
                // Created and filled from the database once; later reads return the same list. The
                // cycle checks reach the database through this getter the first time they visit a
                // group.
                if (this.childOccupancyDependentOccupancyGroups == null) {
                    // The list is created with this group as owner before Fetch runs, so the fetch
                    // works against the list stored in the field.
                    this.childOccupancyDependentOccupancyGroups = new OccupancyDependentOccupancyGroupList(this, "ChildOccupancyDependentOccupancyGroups");
                    this.childOccupancyDependentOccupancyGroups.Fetch();
                }
                return this.childOccupancyDependentOccupancyGroups;
            }
        }

        /// <summary>
        /// Gets the RuntimeDomainObject
        /// </summary>
        public override Infrastructure.RuntimeDomainObjectFramework.IRuntimeDomainObject RuntimeDomainObject {
            get {
                // Created on the first read and reused afterwards, so every caller shares one
                // runtime object per group.
                if (this.runtimeOccupancyGroup == null) {
                    this.runtimeOccupancyGroup = new OccupancyGroupRuntimeDomainObject(this);
                }
                return this.runtimeOccupancyGroup;
            }
        }

        /// <summary>
        /// Load all occupancy dependent occupancygroup in database
        /// </summary>
        protected void LoadAllOccupancyDependentOccupancyGroup() {
            // New groups have no rows, so the query is skipped. DeleteInternal calls this first so
            // that the dependent-group links of a stored group are loaded before they are listed
            // and deleted.
            if (!this.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OccDependentOccGrpByOccGrp")) {
                    provider.Add("@InpDependentOccupancyGroupID", this.Id);
                    // The calling link id is passed as 0, the same value
                    // FetchOccupancyDependentOccupancyGroupAssociations uses with this procedure.
                    provider.Add("@CallingOccDependentOccGroupId", (byte)0);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read()) {
                        // Each link id returned is handed to
                        // OccupancyDependentOccupancyGroup.Fetch; the loop keeps no reference to
                        // the objects.
                        OccupancyDependentOccupancyGroup.Fetch(reader.GetNotNullUInt32("OccDependentOccGroupID"));
                    }
                }
            }
        }

        /// <summary>
        /// Gets an ObservableReadOnlyCollection of OccupancyDependentOccupancyGroups.
        /// </summary>
        /// <returns>ObservableReadOnlyCollection.</returns> 
        public ReadOnlyCollection<OccupancyDependentOccupancyGroup> GetChildOccupancyDependentOccupancyGroups() {
            // The cycle checks use this, so it triggers the lazy fetch of the child link list for
            // every group they visit.
            return this.ChildOccupancyDependentOccupancyGroups.GetContents();
        }

        /// <summary>
        /// This function checks if the OccupancyGroup should be compiled to the devices.
        /// Currently, we are excluding the OccupancyGroups without any sensors in it.
        /// </summary>
        /// <returns>ok, whether the OccupancyGroup should be compiled.</returns>
        internal bool ShouldCompile() {
            // The result is false only when CalculateCurrentAssociatedAreasControlType gives None,
            // which needs no direct sensor and no member area resolving to Sensor or AfterHours. A
            // group with only a direct sensor is therefore compiled even if its areas are empty.
            bool ok = true;
            if (this.AssociatedAreasControlType == AssociatedAreasControl.None) {
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Gets an ObservableReadOnlyCollection of OccupancyDependentOccupancyGroups.
        /// </summary>
        /// <returns>ObservableReadOnlyCollection.</returns>
        public BelridorObservableReadOnlyCollection<OccupancyDependentOccupancyGroup> GetOccupancyDependentOccupancyGroups() {
            // Unlike GetChildOccupancyDependentOccupancyGroups, this returns the observable view
            // of the same child list, so the UI can follow later changes.
            return this.ChildOccupancyDependentOccupancyGroups.GetObservableContents();
        }

        /// <summary>
        /// Gets the associated area.
        /// </summary>
        internal override AssociationList<Area, OccupancyGroup> Members {
            get {
                // InitializeFromDatabase builds this list for stored groups. Groups created in
                // memory build it here on first use.
                if (this.members == null) {
                    this.CreateAssociatedAreaList();
                }
                return this.members;
            }
        }

        /// <summary>
        /// Gets an ObservableReadOnlyCollection of associated areas.
        /// </summary>
        /// <returns>ObservableReadOnlyCollection.</returns> 
        public BelridorObservableReadOnlyCollection<Area> AssociatedMembers() {
            // Returns the observable view, so GetAssociatedAreas copies from it to hand out a
            // fixed snapshot.
            return this.Members.GetObservableContents();
        }

        /// <summary>
        /// Gets or sets the automatic off value in hours when control type is After Hours Timeout.
        /// </summary>
        public int AfterHoursTimeout {
            get { return this.afterHoursTimeout; }
            set {
                this.SetProperty("AfterHoursTimeout", value);
            }
        }

        /// <summary>
        /// Gets or sets the automatic off value in minutes when control type is warning control type.
        /// </summary>
        public int WarningLevelTimeout {
            get { return this.warningLevelTimeoutInMinutes; }
            set {
                this.SetProperty("WarningLevelTimeout", value);
            }
        }

        /// <summary>
        /// Get all assigned TimeclockAssignableObjectAssociation
        /// This is for impact check - when delete occupancy, clear these references
        /// </summary>
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> TimeclockAssignableObjectAssociations {
            // Fetched on first read. ClearTimeClockAssignableObjectAssociationsOnDelete relies on
            // this to find the timeclock links to delete.
            get {
                if (this.timeclockAssignableObjectAssociations == null) {
                    this.FetchTimeclockAssignableObjectAssociationsForThisOccupancyGroup();
                }
                return this.timeclockAssignableObjectAssociations;
            }
        }

        /// <summary>
        /// Gets the dependent Occupancygroup Associations.
        /// </summary>
        private AssociationList<OccupancyDependentOccupancyGroup, OccupancyGroup> OccupancyDependentOccupancyGroupAssociations {
            get {
                // Fetched on first read. DeleteInternal and CompileProcessorsToTransferTo both
                // iterate this list, and AssignItemInternal adds to it.
                if (this.dependentOccupancyGroupAssociations == null) {
                    this.FetchOccupancyDependentOccupancyGroupAssociations();
                }
                return this.dependentOccupancyGroupAssociations;
            }
        }

        /// <summary>
        /// Gets all OccupancyDependentOccupancyGroup associations
        /// </summary>
        public ReadOnlyCollection<OccupancyDependentOccupancyGroup> GetOccupancyDependentOccupancyGroupAssociations() {
            return this.OccupancyDependentOccupancyGroupAssociations.GetContents();
        }

        /// <summary>
        /// Gets all assigned TimeclockAssignableObjectAssociations
        /// </summary>
        public ReadOnlyCollection<TimeclockAssignableObjectAssociation> GetAssignedTimeclockAssignableObjectAssociations() {
            return this.TimeclockAssignableObjectAssociations.GetContents();
        }

        /// <summary>
        /// This is only used for occupancy sensors cross area assignment check
        /// </summary>
        internal AssociationList<OccupancySensor, OccupancyGroup> AssociatedOccupacySensors {
            get {
                // Created on first read with the clear handler and the fetch method.
                // InitializeFromDatabase creates it eagerly for stored groups.
                if (this.associatedOccupacySensors == null) {
                    this.CreateAssociatedOccupacySensorsList();
                }
                return this.associatedOccupacySensors;
            }
        }

        /// <summary>
        /// Gets a list of associated occupancy sensors to this occupancy group
        /// </summary>
        public BelridorObservableReadOnlyCollection<OccupancySensor> GetAssociatedOccupancySensors() {
            // Returns the observable view of the direct sensors, the list that
            // FirstAssociatedDomainObject, GetAssociatedArea and the in-fixture timeout update
            // read.
            return this.AssociatedOccupacySensors.GetObservableContents();
        }

        /// <summary>
        /// Create associated occupancy sensors
        /// </summary>
        private void CreateAssociatedOccupacySensorsList() {
            // The clear handler deletes this group when the sensor list is cleared. The fetch
            // method fills the list from the database when it is first needed.
            this.associatedOccupacySensors = new AssociationList<OccupancySensor, OccupancyGroup>(
                this, "AssociatedOccupacySensors",
                new OnItemsClearHandler<OccupancySensor>(this.OnAssociatedOccupancySensorClear),
                new AssociationBase<OccupancySensor, OccupancyGroup>.FetchItemsMethod(this.FetchOccupancySensorsForThisOccupancyGroup));
        }

        /// <summary>
        /// The delete call depends on why the list was cleared: when the affected sensor is itself
        /// deleted, Delete(false) is used; otherwise Delete() with no argument.
        /// </summary>
        private void OnAssociatedOccupancySensorClear(IDomainObject objectAffected) {
            if (objectAffected.IsDeleted) {
                this.Delete(false);
            }
            else {
                this.Delete();
            }
        }

        /// <summary>
        /// This method takes care of the assignment check.
        /// </summary>
        protected void FetchOccupancySensorsForThisOccupancyGroup() {
            // Despite its name, the variable records whether the group was dirty before loading.
            // When it was not, MarkClean at the end undoes any dirty mark that loading the sensors
            // caused.
            bool wasClean = false;
            wasClean = this.IsDirty;
            // New groups have no rows, so only the clean-state restore runs for them.
            if (!this.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OccupancySensorsForThisOccupancyGroup")) {
                    provider.Add("@InpOccupancyGroupID", this.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while (reader.Read()) {
                        // The factory returns the cached instance when one exists, so a sensor
                        // already in memory is reused. Null results are skipped.
                        Sensor sensor = Sensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (sensor != null) {
                            // Events are suppressed on the sensor only while it is loaded into the
                            // list and are switched back on right afterwards.
                            sensor.SuppressEvent = true;
                            this.LoadItemInternal(sensor);
                            sensor.SuppressEvent = false;
                        }
                    }
                }
            }

            if (!wasClean) {
                this.MarkClean();
            }
        }

        /// <summary>
        /// Fetches all assigned PDGroupPDIndicatorAssociations
        /// </summary>
        private void FetchAssignedPDGroupPDIndicatorAssociations() {
            // Same dirty-state pattern as the sensor fetch: the variable holds the earlier dirty
            // state, and MarkClean runs when the group was not dirty before.
            bool wasClean = this.IsDirty;
            // The list is rebuilt from scratch on each call, replacing any earlier list and its
            // contents.
            assignedPDGroupPDIndicatorAssociations = new AssociationList<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>(this, "PDGroupPDIndicatorAssociationsAssignedToAssociatedObjects");
            if (!IsNew) {

                // The lookup is keyed by this group's Id through the method that takes a device
                // id.
                List<PDGroupPDIndicatorAssociation> pdGroupPDIndicatorAssociations = PDGroupPDIndicatorAssociation.FetchPDGroupPDIndicatorAssociationsForADevice(Id);
                foreach (PDGroupPDIndicatorAssociation pdGrouPDIndicatorAssociation in pdGroupPDIndicatorAssociations) {

                    assignedPDGroupPDIndicatorAssociations.LoadItem(pdGrouPDIndicatorAssociation);
                }
            }

            if (!wasClean) {
                this.MarkClean();
            }
        }
        
        /// <summary>
        /// This contains the information about whether the OccGroup uses simple or advanced programming.
        /// </summary>
        private ProgrammingModelContainer ProgrammingModelContainer {
            get {
                if (this.programmingModelContainer == null) {
                    // Created on first use with this group as owner. Reading ProgrammingModel or
                    // clearing on delete is enough to create it.
                    programmingModelContainer = new ProgrammingModelContainer(this, "ProgrammingModel");
                }
                return this.programmingModelContainer;
            }
        }

        /// <summary>
        /// controls the programmingModel container's programmingmodel
        /// </summary>
        public ProgrammingModel ProgrammingModel {
            get {
                return this.ProgrammingModelContainer.ProgrammingModel;
            }
            set {
                // Only a different model updates the container and raises the change event, which
                // also marks the group dirty.
                if (this.ProgrammingModelContainer.ProgrammingModel != value) {
                    this.ProgrammingModelContainer.ProgrammingModel = value;
                    this.RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                }
            }
        }

        /// <summary>
        /// This contains the information about whether the OccGroup uses simple or advanced programming.
        /// </summary>
        private ProgrammingModelContainer WarningLevelProgrammingModelContainer {
            get {
                if (this.warningLevelProgrammingModelContainer == null) {
                    // Created on first use, separately from the main container, so the warning
                    // model can be replaced or cleared on its own.
                    warningLevelProgrammingModelContainer = new ProgrammingModelContainer(this, "WarningLevelProgrammingModelContainer");
                }
                return warningLevelProgrammingModelContainer;
            }
        }

        /// <summary>
        /// controls the programmingModel container's programmingmodel
        /// </summary>
        public ProgrammingModel WarningLevelProgrammingModel {
            get {
                return this.WarningLevelProgrammingModelContainer.ProgrammingModel;
            }
            set {
                // Same guard as ProgrammingModel. The change is reported under the
                // WarningLevelProgrammingModel name.
                if (this.WarningLevelProgrammingModelContainer.ProgrammingModel != value) {
                    this.WarningLevelProgrammingModelContainer.ProgrammingModel = value;
                    this.RaisePropertyChangeAndMarkDirty("WarningLevelProgrammingModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the OccupancyProgrammingType.
        /// </summary>
        public OccupancyProgrammingType OccupancyProgrammingType {
            get {
                return this.occupancyProgrammingType;
            }
            set {
                this.SetProperty("OccupancyProgrammingType", value);
            }
        }

        #region Presence Detection

        /// <summary>
        /// Gets Should Occupancy Group Contribute To Presence Detection By Default.
        /// </summary>
        public bool ShouldContributeToPresenceDetectionByDefault {
            get {
                // GetAssociatedArea must return an area here. It prefers the first direct sensor's
                // area and falls back to the first member, and is null for a group with neither.
                return (this.GetAssociatedArea().HasOccupancySensorParticipatingInAreaOccupancy()
                        || this.GetAssociatedArea().HasVacancySensor());
            }
        }
        #endregion

        /// <summary>
        /// Gets the AssociatedRentableSpace.
        /// </summary>
        public IEnumerable<RentableSpace> AssociatedRentableSpaces {
            get {
                // Like the presence-detection check, this depends on GetAssociatedArea returning
                // an area.
                return this.GetAssociatedArea().GetAssociatedRentableSpaces();
            }
        }

        /// <summary>
        /// Get the one instance of OccupancyGroup object.
        /// If in the cache, return the one in the cache,
        /// else query the database.
        /// Retrieve the OccupancyGroup from the project database
        /// based on the ID number
        /// </summary> 
        private static OccupancyGroup FetchInternal(uint id, IBelridorDataReader reader) {
            // A group queued for deletion is reported as absent, even while its object is still in
            // the cache.
            if (DeleteManager.IsContained(ObjectType.OccupancyGroup, id)) {
                return null;
            }
            ICache cache = Cache.GetCache();
            // A cache hit returns the existing instance, so one id always maps to one object while
            // it stays cached.
            OccupancyGroup retOccupancyGroup = cache.Get(ObjectType.OccupancyGroup, id) as OccupancyGroup;
            if (retOccupancyGroup == null) // not found
            {
                retOccupancyGroup = new OccupancyGroup();
                // With no reader the row is queried by id. With a reader, its current row is used,
                // as in LoadAllObjectsFromDB.
                if (reader == null) {
                    retOccupancyGroup.DBFetch(id);
                }
                else {
                    retOccupancyGroup.InitializeFromDatabase(reader);
                }
            }
            // ValidateAndReturn has the final say on which instance, if any, the caller receives.
            return DomainObjectBase.ValidateAndReturn<OccupancyGroup>(retOccupancyGroup);
        }

        /// <summary>
        /// Creates a new occupancy group.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <param name="occupiedLevel">The occupied level.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="unoccupiedLevel">The unoccupied level.</param>
        /// <param name="warningLevel">The warning level.</param>
        /// <param name="afterHoursTimeout">After hours timeout in hours.</param>
        /// <param name="warningLevelTimeoutInMinutes">Warning level timeout in minutes.</param>
        static internal OccupancyGroup Create(String name, ProjectDomainObjectBase belridorParent, int occupiedLevel, int timeout,
                                              int unoccupiedLevel, int warningLevel, int afterHoursTimeout, int warningLevelTimeoutInMinutes) {
            // Grace period and pre-condition take their defaults. Every other value passes through
            // the ten-argument constructor's setters and their validation.
            return new OccupancyGroup(name, belridorParent, occupiedLevel, timeout, unoccupiedLevel, warningLevel,
                 afterHoursTimeout, warningLevelTimeoutInMinutes, OccupancyGroup.DefaultGracePeriod, OccupancyGroup.DefaultPreCondition);
        }

        /// <summary>
        /// Creates a new occupancy group.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <param name="occupiedLevel">The occupied level.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="unoccupiedLevel">The unoccupied level.</param>
        /// <param name="warningLevel">The warning level.</param>
        /// <param name="afterHoursTimeout">After hours timeout in hours.</param>
        /// <param name="warningLevelTimeoutInMinutes">Warning level timeout in minutes.</param>
        /// <param name="gracePeriod">Grace period attribute</param>
        /// <param name="preCondition">Pre condition attribute</param>
        static internal OccupancyGroup Create(String name, ProjectDomainObjectBase belridorParent, int occupiedLevel, int timeout,
                                              int unoccupiedLevel, int warningLevel, int afterHoursTimeout, int warningLevelTimeoutInMinutes, bool gracePeriod, bool preCondition) {
            // All ten values go through the setters, so each one is prevalidated and marks the new
            // group dirty when it differs from the field default.
            return new OccupancyGroup(name, belridorParent, occupiedLevel, timeout, unoccupiedLevel, warningLevel, 
                afterHoursTimeout, warningLevelTimeoutInMinutes, gracePeriod, preCondition);
        }

        /// <summary>
        /// Creates a new occupancy group.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        static internal OccupancyGroup Create(String name, ProjectDomainObjectBase belridorParent) {
            // Uses the constructor that writes defaults straight into the fields, so the new group
            // is not validated for them.
            return new OccupancyGroup(name, belridorParent);
        }

        /// <summary>
        /// Gets a new or the cached instance of a DomainObject based on the id and the reader.
        /// </summary>
        /// <param name="reader">The data reader.</param>
        /// <returns>The OccupancyGroup.</returns>
        internal static OccupancyGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader) {
            // The id is read first so FetchInternal can check the delete manager and the cache
            // before using the row.
            uint id = GetOccupancyGroupIdFromReader(reader);
            return OccupancyGroup.FetchInternal(id, reader);
        }

        /// <summary>
        /// Retrieve all the areas from the project database
        /// that is assigned to this Occupancy Group.
        /// </summary>
        protected override void FetchGroupMembers() {
            // Called by the Members list through its fetch method rather than directly. Each row's
            // AreaID is resolved through Area.Fetch.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AreasAssignedToOccGroup")) {
                provider.Add("@InpOccupancyGroupAssignedToID", Id);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read()) {
                    // Area.Fetch can return null. Those rows are passed over, so the list holds
                    // only areas that could be resolved.
                    Area area = Area.Fetch(reader.GetNotNullUInt32("AreaID"));
                    //Guard if the object is deleted
                    if(area!= null) {
                        // LoadItemInternal routes an Area into Members.
                        LoadItemInternal(area);
                    }
                }
            }
        }

        /// <summary>
        /// Same clear handling as for sensors: Delete(false) when the affected area is deleted,
        /// plain Delete() otherwise.
        /// </summary>
        private void OnAssociatedAreaClear(IDomainObject objectAffected) {
            if (objectAffected.IsDeleted) {
                this.Delete(false);
            }
            else {
                this.Delete();
            }
        }

        private void CreateAssociatedAreaList() {
            // The list is named Areas, and its fetch method is FetchGroupMembers, which the base
            // class declares.
            this.members = new AssociationList<Area, OccupancyGroup>(
                this, "Areas",
                new OnItemsClearHandler<Area>(this.OnAssociatedAreaClear), 
                new AssociationBase<Area, OccupancyGroup>.FetchItemsMethod(this.FetchGroupMembers));
        }

        /// <summary>
        /// Get the OccupancyGroup with the given ID from the project data base.
        /// </summary>
        /// <param name="id">id of the OccupancyGroup.</param>
        /// <returns>OccupancyGroup if the ID was found in the database.</returns>
        public static OccupancyGroup Fetch(uint id) {
            // Passing no reader makes FetchInternal read the row by id through DBFetch on a cache
            // miss.
            return OccupancyGroup.FetchInternal(id, null);
        }

        /// <summary>
        /// Get OccupancyGroupId from data base reader
        /// </summary>
        /// <param name="reader">The data reader.</param>
        /// <returns>The OccupancyGroup id.</returns>
        public static uint GetOccupancyGroupIdFromReader(IBelridorDataReader reader) {
            // The nullable column value is cast to uint. A null OccupancyGroupID makes the cast
            // throw InvalidOperationException.
            return (uint)reader.GetUInt32("OccupancyGroupID");
        }

        /// <summary>
        /// Retrieve the OccupancyGroup with the given ID from the
        /// project database
        /// and initializes the new OccupancyGroup.
        /// Also adds the OccupancyGroup to the object cache.
        /// </summary>
        protected void DBFetch(uint id) {
            // If no row matches, InitializeFromDatabase is not called, so the object is not added
            // to the cache and keeps its constructor defaults.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OccupancyGroup")) {
                provider.Add("@InpOccupancyGroupID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read()) {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes this OccupancyGroup based on the BelridorDataReader passed in.
        /// </summary>
        /// <param name="reader">
        /// The data reader.
        /// </param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader) {
            // Events stay suppressed while fields are filled, so loading raises no change
            // notifications. Fields are written directly, bypassing validation.
            this.SuppressEvent = true;
            this.id = OccupancyGroup.GetOccupancyGroupIdFromReader(reader);
            uint whereUsedId = (uint)reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // The WhereUsed id is read first into a local and applied after the template fields,
            // before the name and levels.
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = (int)reader.GetNotNullInt32("SortOrder");
            this.occupiedLevel = reader.GetNotNullInt32("OccupiedLevel");
            this.sensorTimeout = (int)reader.GetNotNullInt32("SensorTimeout");
            this.unoccupiedLevel = (int)reader.GetNotNullInt32("UnoccupiedLevel");
            this.warningLevel = reader.GetNotNullInt32("WarningLevel");
            this.gracePeriod = reader.GetBool("GracePeriod");
            this.preCondition = reader.GetBool("PreCondition");
            this.isDefaultGroup = reader.GetBool("IsDefaultGroup");
            // SetParent accepts only the parent types in its switch. Any other stored type throws
            // InvalidParent while the row is being read.
            this.SetParent((ObjectType)reader.GetByte("ParentType"), reader.GetUInt32("ParentID"));
            this.afterHoursTimeout = (int)reader.GetNotNullInt32("AfterHoursTimeout");
            this.warningLevelTimeoutInMinutes = (int)reader.GetNotNullInt32("WarningLevelTimeoutInMinutes");
            // The manual timeout column can be null, which leaves the group with no manual
            // timeout.
            this.sensorManualTimeout = (int?)reader.GetInt32("SENSORMANUALTIMEOUT");
            this.occupancyProgrammingType = (OccupancyProgrammingType)reader.GetByte("OccupancyProgrammingType");
            // The object is marked old before events resume and before it enters the cache, so it
            // is cached already marked as stored.
            this.MarkOld();
            this.SuppressEvent = false;
            // The group is cached before its programming models are fetched, so any Fetch of this
            // id made during that work finds this instance instead of starting another load.
            Cache.GetCache().Add(this);
            // When a programming model id is stored and the product fails
            // IsQuantumOrMyRoomProduct, both stored levels are overwritten with OccOn. These
            // writes go to the fields only, so the group stays marked as stored.
            if (reader.GetUInt32("ProgrammingModelID").HasValue) {
                this.ProgrammingModelContainer.FetchProgrammingModel((uint)reader.GetUInt32("ProgrammingModelID"));
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) {    //MEN 5768 - Default occ group must behave as occupancy
                    //This is for the existing project upgrade or paste pre EMC projects
                    this.occupiedLevel = (int)OccupancyScenes.OccOn;
                    this.unoccupiedLevel = (int)OccupancyScenes.OccOn;
                }
            }
            // The warning model follows the same rule: for those products a stored warning model
            // forces the warning level to OccOn.
            if (reader.GetUInt32("WarningLevelProgrammingModelID").HasValue) {
                this.WarningLevelProgrammingModelContainer.FetchProgrammingModel((uint)reader.GetUInt32("WarningLevelProgrammingModelID"));
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) {   
                    //This is for the existing project upgrade or paste pre EMC projects
                    this.warningLevel = (int)OccupancyScenes.OccOn;
                }
            }

            // The area and sensor lists are created with their fetch methods rather than read
            // here. The PD indicator links are fetched straight away.
            this.CreateAssociatedAreaList();
            this.CreateAssociatedOccupacySensorsList();
            FetchAssignedPDGroupPDIndicatorAssociations();
        }

        /// <summary>
        /// This method deletes all the immediate descendants of the occupancy group and unsets the children object of each of the
        /// instances of the descendants using their instance specific methods.
        /// </summary>
        protected override void DeleteDescendants() {
            // Dependent-group children are deleted first. Reading the container properties creates
            // a container if none existed, so Clear always has one to act on.
            this.ChildOccupancyDependentOccupancyGroups.DeleteAll();
            //Clear the programming nodes because there might be stale impacted objects in the programming nodes. This needs to be cleared once after impact check is complete.
            this.ProgrammingModelContainer.Clear();
            this.WarningLevelProgrammingModelContainer.Clear();
        }

        /// <summary>
        /// This method deletes the occupancy group as well describendants of the occupancy group and unsets the children object of each of the
        /// instances of the descendants using their instance specific methods and the parentid of then being set to 0.
        /// </summary>
        protected override void DeleteInternal() {
            // Loads the dependent-group links that point at this group, then copies them into a
            // separate list. Each Delete can remove a link from the association list, and deleting
            // from a copy keeps the enumeration unaffected.
            this.LoadAllOccupancyDependentOccupancyGroup();
            List<OccupancyDependentOccupancyGroup> occupancyDependentOccupancyGroups = new List<OccupancyDependentOccupancyGroup>();
            occupancyDependentOccupancyGroups.AddRange(this.GetOccupancyDependentOccupancyGroupAssociations());
            foreach (OccupancyDependentOccupancyGroup occupancyDependentOccupancyGroup in occupancyDependentOccupancyGroups) {
                occupancyDependentOccupancyGroup.Delete();
            }

            //Clear TimeclockAssignableObjectAssociation. 
            this.ClearTimeClockAssignableObjectAssociationsOnDelete();

            //Clear PDGroupPDIndicatorAssociations.
            List<PDGroupPDIndicatorAssociation> pdGroupPDIndicatorAssociations = new List<PDGroupPDIndicatorAssociation>();
            // Copied for the same reason as the dependent-group links: deleting each association
            // can change the list being read.
            pdGroupPDIndicatorAssociations.AddRange(this.AssignedPDGroupPDIndicatorAssociations.GetContents());
            foreach (PDGroupPDIndicatorAssociation pdGroupPDIndicatorAssociation in pdGroupPDIndicatorAssociations) {
                pdGroupPDIndicatorAssociation.Delete();
            }
            // Preset assignments are loaded only once per object because of
            // isAllPresetAssignmentsLoaded. Template assignments are queried every time. Both
            // loads run before base.DeleteInternal.
            this.LoadAllPresetAssignments();
            this.LoadAllTemplateAssignments();
            //Call the base Delete
            base.DeleteInternal();
        }

        /// <summary>
        /// Deletes TimeclockAssignableObjectAssociation when Timeclock has been deleted
        /// Note: When Timeclock is deleted no change to the TimeclockAssignableObjectAssociation should occur; for user logs
        /// </summary>
        internal void ClearTimeClockAssignableObjectAssociationsOnDelete() {
            // A copy is taken before deleting, since deleting an association can remove it from
            // TimeclockAssignableObjectAssociations while it is being enumerated.
            List<TimeclockAssignableObjectAssociation> tmpTimeclockAssignableObjectAssociations = new List<TimeclockAssignableObjectAssociation>();
            tmpTimeclockAssignableObjectAssociations.AddRange(this.TimeclockAssignableObjectAssociations.GetContents());
            foreach (var item in tmpTimeclockAssignableObjectAssociations) {
                item.Delete();
            }
        }

        /// <summary>
        /// Clones the OccupancyGroup.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <returns>DomainObjectBase.</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {
            // Only an Area or an OccupancyGroup parent yields a target. For an area it is the
            // group already assigned to that area, so values are copied into an existing group
            // rather than into a new one.
            OccupancyGroup targetOccupancyGroup = null;
            switch (parent.ObjectType) {
                case ObjectType.Area: {
                    targetOccupancyGroup = ((Area)parent).OccupancyGroupAssignedTo;
                    break;
                    }
                case ObjectType.OccupancyGroup: {
                        targetOccupancyGroup = (OccupancyGroup)parent;
                        break;
                    }
            }
            // Copy following properties on clone: Occupied Level, Unoccupied Level, Warning Level, Auto Off Timeout,
            // Sensor Timeout, 
            if (targetOccupancyGroup != null) {
                // Any other parent type, or an area with no group, leaves the target null. Nothing
                // is copied and null is returned.
                this.CopySingleChildProperty(targetOccupancyGroup);
            }

            return targetOccupancyGroup;
        }

        /// <summary>
        /// Copies the single childe property to the target domain object.
        /// </summary>
        /// <param name="target">The target.</param>
        internal override void CopySingleChildProperty(DomainObjectBase target) {
                // The target must be an OccupancyGroup; any other object makes this cast throw
                // InvalidCastException.
                OccupancyGroup targetOccupancyGroup = (OccupancyGroup)target;

                //Copying Occupancy Group Property Internal.
                CopyOccupancyGroupPropertyInternal(targetOccupancyGroup);

                //Reaching the ultimate source occ grp
                OccupancyGroup sourceOccGrp = this;
                // The clipboard cache maps a group to the group it was pasted into. Each step
                // replaces the current group with the value stored under it. With entries A to B
                // and B to C, starting from A the loop ends at C, which has no entry.
                while (ClipboardContext.Instance.Cache.ContainsKey(sourceOccGrp)) {
                    sourceOccGrp = (OccupancyGroup)ClipboardContext.Instance.Cache[sourceOccGrp];
                }

                //Cloning Programming Model.
                if (sourceOccGrp.ProgrammingModel != null) {
                    // The model is skipped only when more than one option is present,
                    // InputOutputAssigned is among them, and it is not selected. With one option
                    // or none, the model is always pasted.
                    IDictionary<object, object> options = ClipboardContext.Instance.Options;

                    //Did not place this code inside if (options.Count > 1). Condition is to ensure we do not copy programming model incase Exclude - option is selected.
                    if ((options.Count > 1) && options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned) && !((PasteSpecialOption)options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected) {
                        //Do not paste into the source OccGroup level if Pasting Occupancy presets it is not selected.
                    }
                    else {
                        // Containers already on the target are cleared and the levels copied
                        // before PasteIn. A container that was never created is left alone, and
                        // the fields are read rather than the getters so none is created here.
                        if (targetOccupancyGroup.programmingModelContainer != null) {
                            targetOccupancyGroup.programmingModelContainer.Clear();
                            UpdateOccupiedAndUnOccupiedLevel(targetOccupancyGroup);
                        }
                        if(targetOccupancyGroup.warningLevelProgrammingModelContainer != null) {
                            targetOccupancyGroup.warningLevelProgrammingModelContainer.Clear();
                            UpdateWarningLevel(targetOccupancyGroup);
                        }
                        sourceOccGrp.ProgrammingModel.PasteIn(targetOccupancyGroup);
                    }
                    

                    // Records this pairing in the clipboard cache, where the loop above and
                    // CloneAssociations follow it later.
                    ClipboardContext.Instance.Cache.Add(sourceOccGrp, targetOccupancyGroup);

                }
                // Runs whether or not a model was pasted, so a dual-action model on the target
                // follows the programming type that was just copied.
                targetOccupancyGroup.AdjustOccupiedPresetForOccupancyProgrammingType();
        }

        private void UpdateOccupiedAndUnOccupiedLevel(OccupancyGroup targetOccGroup) {
            // Comparing first means an unchanged level causes no setter call and no prevalidation.
            if (this.OccupiedLevel != targetOccGroup.OccupiedLevel) {
                targetOccGroup.OccupiedLevel = this.OccupiedLevel;
            }
            if (this.UnoccupiedLevel != targetOccGroup.UnoccupiedLevel) {
                targetOccGroup.UnoccupiedLevel = this.UnoccupiedLevel;
            }
        }
        
        private void UpdateWarningLevel(OccupancyGroup targetOccGroup) {
            // Same guard as for the occupied and unoccupied levels: an equal warning level is not
            // assigned again.
            if (this.WarningLevel != targetOccGroup.WarningLevel) {
                targetOccGroup.WarningLevel = this.WarningLevel;
            }
        }

        internal void CopyOccupancyGroupPropertyInternal(OccupancyGroup targetOccGroup) {
            // The programming type is copied first because switching to Vacancy forces
            // OccupiedLevel to OccOff, and the next line then sets the source's occupied level.
            // The occupied setter can also clear PreCondition, which is copied after it.
            targetOccGroup.OccupancyProgrammingType = this.OccupancyProgrammingType;
            targetOccGroup.OccupiedLevel = this.OccupiedLevel;
            targetOccGroup.UnoccupiedLevel = this.UnoccupiedLevel;
            targetOccGroup.WarningLevel = this.WarningLevel;
            targetOccGroup.SensorManualTimeout = this.SensorManualTimeout;
            targetOccGroup.PreCondition = this.PreCondition;
            targetOccGroup.GracePeriod = this.GracePeriod;
            targetOccGroup.SensorTimeout = this.SensorTimeout;
            // The after-hours timeout is written straight into the target's field, so it skips
            // validation and raises no change event. Every other value here goes through a setter.
            targetOccGroup.afterHoursTimeout = this.AfterHoursTimeout;
            targetOccGroup.WarningLevelTimeout = this.WarningLevelTimeout;

        }

        /// <summary>
        /// Clones the OccupancyGroup's associations
        /// </summary>
        internal override void CloneAssociations() {
            // Only groups recorded in the clipboard cache are handled. Their model's associations
            // are cloned, and the chain is then walked as in CopySingleChildProperty, restoring
            // event handlers on each target's model.
            OccupancyGroup sourceOccGrp = this;
            if (ClipboardContext.Instance.Cache.ContainsKey(this)) {
                OccupancyGroup.CloneAssociationsInternal(this);
                while (ClipboardContext.Instance.Cache.ContainsKey(sourceOccGrp)) {
                    sourceOccGrp = (OccupancyGroup)ClipboardContext.Instance.Cache[sourceOccGrp];
                    sourceOccGrp.ProgrammingModel?.RestoreEventHandlersForClonedProgrammingModel();       
                }
                // Removing this group's entry means a second call finds nothing and does nothing.
                ClipboardContext.Instance.Cache.Remove(this);
            }
        }

        /// <summary>
        /// Clones the OccupancyGroup's associations
        /// </summary>
        /// <param name="occupancyGroup">OccupancyGroup</param>
        private static void CloneAssociationsInternal(OccupancyGroup occupancyGroup) {

            // A group without a programming model has no associations to clone.
            if (occupancyGroup.ProgrammingModel != null) {
                occupancyGroup.ProgrammingModel.CloneAssociations();
            }
        }

        /// <summary>
        /// Sets the value for the named Domain Object property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value for the property to be set.</param>
        /// <returns>Previous value set to the property before change.</returns>
        public override object SetPropertyInternal(string propertyName, Object propertyValue) {
            // Every call is checked against the registered rules before any field is touched, even
            // when the value is unchanged or the property belongs to the base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object previousValue = null;
            // Each case returns the old value and changes the field only when the new value
            // differs.
            switch (propertyName) {
                case "OccupiedLevel": {
                        previousValue = this.OccupiedLevel;
                        // Convert.ToInt32 turns the boxed value into an int before it is compared
                        // with the stored level.
                        int num = Convert.ToInt32(propertyValue);
                        if (this.occupiedLevel != num) {
                            this.occupiedLevel = num;
                            // Runs before the change event for OccupiedLevel. An occupied level of
                            // OccOff clears PreCondition through its property, which raises its
                            // own event first.
                            this.SetPropertyOnOccupiedLevelChange();
                            this.RaisePropertyChangeAndMarkDirty("OccupiedLevel");
                        }
                        break;
                    }
                case "UnoccupiedLevel": {
                        previousValue = this.UnoccupiedLevel;
                        int num = Convert.ToInt32(propertyValue);
                        if (this.unoccupiedLevel != num) {
                            this.unoccupiedLevel = num;
                            this.RaisePropertyChangeAndMarkDirty("UnoccupiedLevel");
                        }
                        break;
                    }
                case "WarningLevel": {
                        previousValue = this.WarningLevel;
                        int num = Convert.ToInt32(propertyValue);
                        if (this.warningLevel != num) {
                            this.warningLevel = num;
                            this.RaisePropertyChangeAndMarkDirty("WarningLevel");
                        }
                        break;
                    }
                case "SensorTimeout": {
                        previousValue = this.SensorTimeout;
                        int num = Convert.ToInt32(propertyValue);
                        if (this.sensorTimeout != num) {
                            this.sensorTimeout = num;
                            this.RaisePropertyChangeAndMarkDirty("SensorTimeout");
                            // The in-fixture push runs after the notification and uses the new
                            // sensor timeout.
                            this.UpdateInFixtureSensorTimeouts();
                        }
                        break;
                    }
                case "AfterHoursTimeout": {
                        previousValue = this.AfterHoursTimeout;
                        int num = Convert.ToInt32(propertyValue);
                        if (this.afterHoursTimeout != num) {
                            this.afterHoursTimeout = num;
                            this.RaisePropertyChangeAndMarkDirty("AfterHoursTimeout");
                        }
                        break;
                    }
                case "WarningLevelTimeout": {
                        previousValue = this.WarningLevelTimeout;
                        int num = Convert.ToInt32(propertyValue);
                        if (this.warningLevelTimeoutInMinutes != num) {
                            this.warningLevelTimeoutInMinutes = num;
                            this.RaisePropertyChangeAndMarkDirty("WarningLevelTimeout");
                        }
                        break;
                    }
                case "GracePeriod": {
                        previousValue = this.GracePeriod;
                        // The (bool) unboxing cast needs a boxed bool; any other type throws
                        // InvalidCastException before Convert is reached.
                        if (this.gracePeriod != (bool)propertyValue) {
                            this.gracePeriod = Convert.ToBoolean(propertyValue);
                            this.RaisePropertyChangeAndMarkDirty("GracePeriod");
                        }
                        break;
                    }
                case "PreCondition": {
                        previousValue = this.PreCondition;
                        if (this.preCondition != (bool)propertyValue) {
                            this.preCondition = Convert.ToBoolean(propertyValue);
                            this.RaisePropertyChangeAndMarkDirty("PreCondition");
                        }
                        break;
                    }
                case "OccupancyProgrammingType": {
                        previousValue = this.OccupancyProgrammingType;
                        // The value must be a boxed OccupancyProgrammingType. Switching to Vacancy
                        // also sets OccupiedLevel to OccOff through the property, which re-enters
                        // this method and may clear PreCondition. Any dual-action model is then
                        // adjusted to the new type.
                        if (this.occupancyProgrammingType != (OccupancyProgrammingType)propertyValue) {
                            this.occupancyProgrammingType = (OccupancyProgrammingType)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("OccupancyProgrammingType");
                            if(this.occupancyProgrammingType == OccupancyProgrammingType.Vacancy) {
                                this.OccupiedLevel = (int)(OccupancyScenes.OccOff);
                            }
                            this.AdjustOccupiedPresetForOccupancyProgrammingType();
                        }
                        break;
                    }
                    case "SensorManualTimeout": {
                        previousValue = this.SensorManualTimeout;
                        int? num = propertyValue == null ? (int?)null : Convert.ToInt32(propertyValue);
                        // The nullable field is compared with the nullable value, so null and a
                        // number count as different.
                        if(this.sensorManualTimeout != num) {
                            this.sensorManualTimeout = num;
                            this.RaisePropertyChangeAndMarkDirty("SensorManualTimeout");
                            // Like SensorTimeout, a changed manual timeout is pushed to in-fixture
                            // sensors after the notification.
                            this.UpdateInFixtureSensorTimeouts();
                        }
                        break;
                    }
                default: {
                        // Names not handled here fall through to the base class, which returns
                        // their previous value.
                        previousValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }
            return previousValue;
        }

        /// <summary>
        /// This is for the compiling of the occupancy group itself and the associated areas/sensors to the processors
        /// </summary>
        public override void CompileProcessorsToTransferTo() {
            // Processor ids from member areas, dependent groups and direct sensors are merged into
            // one list without duplicates, keeping the order in which they are first seen.
            List<uint> processorIdsToSendTo = new List<uint>();
            // Get the transferable ProcessorIds from the associated areas
            this.GetProcessorIds<Area>(this.GetMembers(), processorIdsToSendTo);

            // Iterating the association list triggers its lazy fetch. Each link's BelridorParent is
            // taken as the dependent group, and its processors are added only when no cycle is
            // found starting from this group.
            foreach (OccupancyDependentOccupancyGroup dependentGroups in this.OccupancyDependentOccupancyGroupAssociations) {
                var dependentOccGroup = dependentGroups.BelridorParent as OccupancyGroup;
                // Each iteration clears and refills the shared traversal list through
                // CheckCyclicDependency.
                if (!CheckCyclicDependency(this)) {
                    AddProcessorIdsToList(dependentOccGroup.ProcessorsToTransferToIds, processorIdsToSendTo);
                }
            }

            // Only direct sensors are read here. Sensors inside member areas reach the list
            // through the areas' own processor ids.
            if (this.AssociatedOccupacySensors.GetContents().Count > 0) {
                foreach (OccupancySensor occSensor in this.AssociatedOccupacySensors) {
                    this.AddProcessorIdsToList(occSensor.ProcessorsToTransferToIds, processorIdsToSendTo);
                }
            }

            if (processorIdsToSendTo.Count > 0) {
                //In some cases all the associated devices assoc instance was not updated and the parent processor has serial number- verified.
                uint processorIdWithSerialVerifiedState = processorIdsToSendTo.FirstOrDefault(procId => Processor.FetchProcessor(procId)?.SerialNumberState == SerialNumberState.Verified);

                // The first verified processor becomes the main one, or the first id in the list
                // if none is verified. With ids 5 and 9 where only 9 is verified, the group is
                // mapped to both with 9 as main.
                ObjectToProcessorMap.Add(this, processorIdsToSendTo, (processorIdWithSerialVerifiedState == 0 ? processorIdsToSendTo[0] : processorIdWithSerialVerifiedState));
            }
            else {
                // With no processors found, the group is mapped by its id alone.
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// Appends each id not already present, keeping the order of first appearance. It does the
        /// same job as GetProcessorIds for a plain id collection.
        /// </summary>
        private void AddProcessorIdsToList(ReadOnlyCollection<UInt32> transferableProcessorIds, List<uint> processorIdsToSendTo) {
            foreach (UInt32 processorId in transferableProcessorIds) {
                if (!processorIdsToSendTo.Contains(processorId)) {
                    processorIdsToSendTo.Add(processorId);
                }
            }
        }

        /// <summary>
        /// Utility function for gets the associated processor IDs from the BelridorIdObjectBase object collection
        /// </summary>
        /// <typeparam name="T">
        /// The type of the collection
        /// </typeparam>
        /// <param name="objectCollection">
        /// The collcetion.
        /// </param>
        /// <param name="processorIdsToSendTo">
        /// The transferableprocessorIds.
        /// </param>
        private void GetProcessorIds<T>(ReadOnlyCollection<T> objectCollection, List<uint> processorIdsToSendTo) where T : ProjectDomainObjectBase {
            // The generic helper reads ProcessorsToTransferToIds from each object and appends the
            // ids that are not yet in the list.
            foreach (T obj in objectCollection) {
                foreach (UInt32 processorId in obj.ProcessorsToTransferToIds) {
                    if (!processorIdsToSendTo.Contains(processorId)) {
                        processorIdsToSendTo.Add(processorId);
                    }
                }
            }
        }

        /// <summary>
        /// Assigns an item of a particular object type to this OccupancyGroup.
        /// </summary>
        /// <param name="child">The child to be assigned to this OccupancyGroup.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child) {
            // Areas are not listed. They and every other unlisted type go to the base
            // implementation.
            switch (child.ObjectType) {
                case ObjectType.TimeclockAssignableObjectAssociation: {
                        this.TimeclockAssignableObjectAssociations.AddItem((TimeclockAssignableObjectAssociation)child);
                        break;
                    }
                case ObjectType.OccupancyDependentOccupancyGroup: {
                        this.OccupancyDependentOccupancyGroupAssociations.AddItem((OccupancyDependentOccupancyGroup)child);
                        break;
                    }
                case ObjectType.OccupancySensor: {
                        this.AssociatedOccupacySensors.AddItem((OccupancySensor)child);
                        break;
                    }
                case ObjectType.PDGroupPDIndicatorAssociation: {
                        this.AssignedPDGroupPDIndicatorAssociations.AddItem((PDGroupPDIndicatorAssociation)child);
                        break;
                    }
                default: {
                        base.AssignItemInternal(child);
                        break;
                    }
            }
        }

        /// <summary>
        /// UnAssigns an item.
        /// </summary>
        /// <param name="child">The child to be unassigned.</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child) {
            // Mirrors AssignItemInternal. Areas and other unlisted types are handed to the base
            // class.
            switch (child.ObjectType) {
                case ObjectType.TimeclockAssignableObjectAssociation: {
                        this.TimeclockAssignableObjectAssociations.RemoveItem((TimeclockAssignableObjectAssociation)child);
                        break;
                    }
                case ObjectType.OccupancyDependentOccupancyGroup: {
                        this.OccupancyDependentOccupancyGroupAssociations.RemoveItem((OccupancyDependentOccupancyGroup)child);
                        break;
                    }
                case ObjectType.OccupancySensor: {
                        this.AssociatedOccupacySensors.RemoveItem((OccupancySensor)child);
                        break;
                    }
                case ObjectType.PDGroupPDIndicatorAssociation: {
                        this.AssignedPDGroupPDIndicatorAssociations.RemoveItem((PDGroupPDIndicatorAssociation)child);
                        break;
                    }
                default: {
                        base.UnassignItemInternal(child);
                        break;
                    }
            }
        }

        /// <summary>
        /// Fetches/Loads the IDomainObject of a specified ObjectType.
        /// </summary>
        /// <param name="child">The child to be fetched/loaded.</param>
        internal void LoadItemInternal(ProjectDomainObjectBase child) {
            // Used while reading from the database. Unlike the assign path, an unlisted type
            // throws here instead of going to the base, and the exception names Area as the
            // expected type.
            switch (child.ObjectType) {
                case ObjectType.Area: {
                        this.Members.LoadItem((Area)child);
                        break;
                    }
                case ObjectType.OccupancyDependentOccupancyGroup: {
                        this.OccupancyDependentOccupancyGroupAssociations.LoadItem((OccupancyDependentOccupancyGroup)child);
                        break;
                    }
                case ObjectType.TimeclockAssignableObjectAssociation: {
                        this.TimeclockAssignableObjectAssociations.LoadItem((TimeclockAssignableObjectAssociation)child);
                        break;
                    }
                case ObjectType.OccupancySensor: {
                        this.AssociatedOccupacySensors.LoadItem((OccupancySensor)child);
                        break;
                    }
                case ObjectType.PDGroupPDIndicatorAssociation: {
                        this.AssignedPDGroupPDIndicatorAssociations.LoadItem((PDGroupPDIndicatorAssociation)child);
                        break;
                    }
                default: {
                        throw new BelridorInvalidArgumentException(BelridorInvalidArgumentException.BelridorErrorConstants.InvalidObjectType,
                                                                 new object[] { typeof(Area).ToString() });
                    }
            }
        }

        /// <summary>
        /// Initializes the default sensor timeouts of this group based on the given sensor.
        /// </summary>
        /// <param name="sensor">The occupancy sensor.</param>
        internal void InitializeOccupancyGroupDefaultTimeOut(OccupancySensor sensor) {
            // The fields are written directly, so there is no validation, event or dirty mark.
            // Wired and in-fixture sensors take one of three branches below. Wireless sensors get
            // 15 and 0. Any other sensor leaves both timeouts as they were.
            if (sensor.IsWiredSensor() || sensor.SensorInfo.SensorTypes.HasFlag(SensorTypes.InFixtureSensor)) {
                // For sensors that pass the model check, the manual timeout is 15 and the sensor
                // timeout is 0.
                if (sensor.ModelInfo.IsScreamingCowbirdSensor()) {
                    this.sensorManualTimeout = 15;
                    this.sensorTimeout = 0;
                }
                else if (sensor.BelridorParent is EnclosureDevice device && device.DeviceClassType.IsLocalOccupancySupported()) {

                    // Copies both timeouts from the group assigned to GetAssociatedArea(), which
                    // may be this group itself. The ?? operator supplies 15 when that group has no
                    // manual timeout.
                    this.sensorManualTimeout = this.GetAssociatedArea().OccupancyGroupAssignedTo.sensorManualTimeout ?? 15;
                    this.sensorTimeout = this.GetAssociatedArea().OccupancyGroupAssignedTo.sensorTimeout;
                }
                //If devicecalss does not support local occ fn then always fallback to 8/0.
                else {
                    // Devices without local occupancy support fall back to a manual timeout of 8
                    // and a sensor timeout of 0.
                    this.sensorManualTimeout = 8;
                    this.sensorTimeout = 0;
                }
            }//If the sensor is Athena wireless sensor, then Inital timeout should be set 15/0.
            else if (sensor.IsWirelessSensor()) {
                this.sensorManualTimeout = 15;
                this.sensorTimeout = 0;
            }
        }

        internal void UpdateOccupancyProgrammingType(OccupancySensor occupancySensor) {
            // Only ever moves the type to Vacancy, and writes the field directly. Unlike the
            // property setter, this raises no event and does not force the occupied level to
            // OccOff.
            if (occupancySensor.SensorTypes.IsVacancySensor()) {
                this.occupancyProgrammingType = OccupancyProgrammingType.Vacancy;
             }
        }

        /// <summary>
        /// Initializes the validation rules for this class
        /// </summary>
        private static void InitializeValidationRules() {
            // The sensor timeout limits are fixed numbers (0 and 300). The after-hours and warning
            // limits below are passed as methods instead.
            RangeValidationRules<Int32>.Create(typeof(OccupancyGroup), "SensorTimeout", 
                (I18NStringKey)I18NStringId.TimeOutExceeded, MinSensorTimeout, MaxSensorTimeout, true);
            RangeValidationRules<Int32>.Create(typeof(OccupancyGroup), "AfterHoursTimeout",
                (I18NStringKey)I18NStringId.TimeOutExceeded, GetMinAndMaxAfterHoursTimeoutValues, true);
            RangeValidationRules<Int32>.Create(typeof(OccupancyGroup), "WarningLevelTimeout",
                (I18NStringKey)I18NStringId.TimeOutExceeded, GetMinAndMaxWarningLevelTimeout, true);

            // One array serves all three level rules. All of them report the TimeOutExceeded
            // message key.
            var listOfValidValuesForOccupiedUnoccupiedLevel = OccupancyGroup.GetListOfValuesForOccupiedUnoccupiedLevel();
            RangeValidationRules<Int32>.Create(typeof(OccupancyGroup), "OccupiedLevel",
                (I18NStringKey)I18NStringId.TimeOutExceeded,
                OccupancyGroup.MinOccupancyLevel, OccupancyGroup.MaxOccupancyLevel, listOfValidValuesForOccupiedUnoccupiedLevel, true);
            RangeValidationRules<Int32>.Create(typeof(OccupancyGroup), "UnoccupiedLevel",
                (I18NStringKey)I18NStringId.TimeOutExceeded,
                OccupancyGroup.MinOccupancyLevel, OccupancyGroup.MaxOccupancyLevel, listOfValidValuesForOccupiedUnoccupiedLevel, true);
            RangeValidationRules<Int32>.Create(typeof(OccupancyGroup), "WarningLevel",
                (I18NStringKey)I18NStringId.TimeOutExceeded,
                OccupancyGroup.MinOccupancyLevel, OccupancyGroup.MaxOccupancyLevel, listOfValidValuesForOccupiedUnoccupiedLevel, true);

            // Bound to AddNewOccupancyDependentOccupancyGroupChildCommand, which
            // AddNewOccupancyDependentOccupancyGroup with a dependent group runs, so that path is
            // checked for circular references.
            CircularDependencyCheckOfOccupancyGroup.Create(typeof(AddNewOccupancyDependentOccupancyGroupChildCommand),
                typeof(OccupancyGroup), I18NStringId.OrGroupDependsOnCreatedCircularReference);

            // Applies when CreateProgrammingModelCommand runs against a group. The related message
            // concerns the warning-level preset.
            OnlyProgrammedToDualOrSingleAction.Create(typeof(CreateProgrammingModelCommand), typeof(OccupancyGroup), I18NStringId.WarningLevelPresetOnlyPresetToUseForDualAction);

            // These two rules take no command or type argument here.
            OccupancyGroupSpanningMultipleSystems.Create();

            OccupancyGroupCyclicDependancy.Create();
        }

        /// <summary>
        /// Returns the pair (minimum, maximum) in that order; the minimum comes from Domain.
        /// </summary>
        private static Tuple<Int32, Int32> GetMinAndMaxWarningLevelTimeout() {
            return new Tuple<int, int>(MinWarningLevelTimeout, MaxWarningLevelTimeout);
        }

        /// <summary>
        /// The minimum is read from MinAfterHoursTimeout, which depends on the configured product.
        /// </summary>
        private static Tuple<Int32, Int32> GetMinAndMaxAfterHoursTimeoutValues() {
            return new Tuple<int, int>(MinAfterHoursTimeout, MaxAfterHoursTimeout);
        }

        /// <summary>
        /// Adjust Occupied Preset Based On OccupancyProgrammingType
        /// </summary>
        private void AdjustOccupiedPresetForOccupancyProgrammingType() {
            // A dual-action model is adjusted directly. For a simple conditional model, each
            // conditional state's model is passed on, and only dual-action ones change. Any other
            // model, or none, is left alone.
            if(this.ProgrammingModel is DualActionProgrammingModel) {
                this.AdjustOccupiedPresetIfDualActionProgrammingModel(this.ProgrammingModel);
            }
            else if (this.ProgrammingModel is SimpleConditionalProgrammingModel) {
                foreach (ConditionalState conditionalState in (this.ProgrammingModel as SimpleConditionalProgrammingModel).GetChildConditionalStates()) {
                    this.AdjustOccupiedPresetIfDualActionProgrammingModel(conditionalState.ProgrammingModel);
                }
            }
        }

        private void UpdateInFixtureSensorTimeouts() {
            // Does nothing unless the feature flag is on and a manual timeout is set.
            if (FeatureFlagType.NewInFixtureTimeout.IsFeatureFlagEnabled()) {
                if (this.SensorManualTimeout != null) {
                    // When the first member area has any in-fixture sensor, both timeouts go to
                    // the whole area and the method returns. With manual 15 and timeout 0 that is
                    // ApplyInFixtureTimeoutsToArea(15, 0).
                    if (this.FirstAssociatedArea != null) {
                        var areaOccSensors = this.FirstAssociatedArea.GetAllOccVaccSensors();
                        if (areaOccSensors.Any(sensor => sensor.IsInFixtureSensor())) {
                            this.FirstAssociatedArea.ApplyInFixtureTimeoutsToArea((int)this.SensorManualTimeout.Value, this.SensorTimeout);
                            return;
                        }
                    }
                    // Otherwise only the enclosure device that holds the first direct sensor is
                    // updated, and only when it supports local occupancy. It receives just the
                    // manual timeout, cast to UInt16.
                    var enclosureDevice = this.GetAssociatedOccupancySensors().FirstOrDefault()?.BelridorParent as EnclosureDevice;
                    if (enclosureDevice != null && enclosureDevice.DeviceClassType.IsLocalOccupancySupported()) {
                        enclosureDevice.ApplyInFixtureSensorSettingsTimeout((UInt16)this.SensorManualTimeout.Value);
                    }
                }
            }
        }

        private void AdjustOccupiedPresetIfDualActionProgrammingModel(ProgrammingModel programmingModel) {
            // The as-cast lets callers pass any model; non-dual-action models are skipped.
            DualActionProgrammingModel dualActionProgrammingModel = programmingModel as DualActionProgrammingModel;
            if (dualActionProgrammingModel != null) {
                dualActionProgrammingModel.AdjustOccupiedPresetForOccupancygroup(this.OccupancyProgrammingType);
            }
        }

        /// <summary>
        /// Get Programming Type For Conditional Programming
        /// </summary>
        /// <returns>OccupancyProgrammingType</returns>
        private OccupancyProgrammingType? GetProgrammingTypeForConditionalProgramming() {
            // Null when there is no associated area or the area has neither occupancy nor vacancy
            // inputs.
            OccupancyProgrammingType? ot = null;
            var area = this.GetAssociatedArea();
            if (area != null) {
                // Occupancy inputs win: Vacancy is considered only when HasOccupancySensor is
                // false. The vacancy test counts sensors with the Vacancy flag bit set, or
                // control stations whose first device has the switch-input type checked here.
                if (this.HasOccupancySensor(area)) {
                    ot = OccupancyProgrammingType.Occupancy;
                }
                else if ((area.ObservableSensors.Count(j => (((UInt32)j.SensorTypes & (UInt32)SensorTypes.Vacancy) != 0x0)) > 0)
                  || (area.ObservableControlStations.Count(j => (j.ObservableControlStationDevices.Count > 0) && j.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.MiteSwitchInput) > 0)) {
                    ot = OccupancyProgrammingType.Vacancy;
                }
            }
            return ot;
        }

        /// <summary>
        /// Has Occupancy Sensor
        /// </summary>
        /// <param name="area">Area</param>
        /// <returns>Boolean value: true if it has occ sensors else false</returns>
        private bool HasOccupancySensor(Area area) {
            // The result is true if any of three sources has an occupancy input. Those sources are
            // a sensor in the area flagged as occupancy, a control station device whose class type
            // equals the fixed constant or whose type is the occupancy switch input, and an
            // enclosure device in the area holding an occupancy sensor.
            if (!(area.ObservableSensors.Any(sensor => sensor.IsOccupancySensor))
                      && !(area.GetControlStationDevices().Any(csd => ((long)csd.DeviceClassType == 184942849) || csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceType.MiteOccupancySwitchInput))
                      && !area.GetEnclosureDevices().Any(device => device.ObservableSensors.Any((s) => s.IsOccupancySensor))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calculate Current Area's Control Type.
        /// </summary>
        /// <returns>Associated Areas Control Type.</returns>
        private AssociatedAreasControl CalculateCurrentAssociatedAreasControlType() {
            // Every member area's own control type is computed, even when the direct-sensor check
            // below decides the result anyway.
            var members = this.GetMembers();
            bool hasAtleastOneSensorControlledArea = false;
            bool hasAtleastOneAfterHoursControlledArea = false;
            foreach (Area currentArea in members) {
                Area.OccupancyControlType occupancyControlType = currentArea.CalculateOccupancyControlType();
                if (occupancyControlType == Area.OccupancyControlType.Sensor) {
                    hasAtleastOneSensorControlledArea = true;
                }
                else if (occupancyControlType == Area.OccupancyControlType.AfterHours) {
                    hasAtleastOneAfterHoursControlledArea = true;
                }
            }
            // For sensor only projects there can be afterhours control type areas
            // with occ sensors assigned directly to the occ group
            if(this.AssociatedOccupacySensors.GetContents().Count > 0) {
                return AssociatedAreasControl.Sensor;
            }
            // Otherwise the areas decide: both kinds give Both, only Sensor gives Sensor, and
            // neither (including no members) gives None. Areas whose type is neither kind are
            // ignored.
            if (hasAtleastOneSensorControlledArea && hasAtleastOneAfterHoursControlledArea) {
                return AssociatedAreasControl.Both;
            }
            if (hasAtleastOneSensorControlledArea && !hasAtleastOneAfterHoursControlledArea) {
                return AssociatedAreasControl.Sensor;
            }
            if (!hasAtleastOneSensorControlledArea && !hasAtleastOneAfterHoursControlledArea) {
                return AssociatedAreasControl.None;
            }
            // Reached only when AfterHours areas exist and no Sensor area does.
            return AssociatedAreasControl.AfterHours;
        }

        /// <summary>
        /// Assigns an Area to this OccupancyGroup.
        /// </summary>
        /// <param name="area">Area to be assigned</param>
        public void AssignArea(Area area) {
            // The assignment runs as a command rather than calling AssignItemInternal directly.
            AssignItemCommand command = new AssignItemCommand(this, area);
            command.Execute();
        }

        /// <summary>
        /// UnAssigns an Area.
        /// </summary>
        /// <param name="area">Area to be unassigned</param>
        public void UnassignArea(Area area) {
            // Unassignment also goes through the command framework and ends in
            // UnassignItemInternal.
            UnassignItemCommand command = new UnassignItemCommand(this, area);
            command.Execute();
        }

        /// <summary>
        /// UnAssigns an OccupancySensor.
        /// </summary>
        /// <param name="occupancySensor">OccupancySensor to be unassigned</param>
        public void UnassignOccupancySensor(OccupancySensor occupancySensor) {
            // Same command path as for areas. UnassignItemInternal removes the sensor from the
            // direct sensor list.
            UnassignItemCommand command = new UnassignItemCommand(this, occupancySensor);
            command.Execute();
        }

        /// <summary>
        /// Assigns an Occupancy Sensor to this OccupancyGroup.
        /// </summary>
        /// <param name="occupancySensor">OccupancySensor to be assigned</param>
        public void AssignOccupancySensor(OccupancySensor occupancySensor) {
            // Through the command, AssignItemInternal adds the sensor to the direct sensor list.
            // That in turn makes CalculateCurrentAssociatedAreasControlType report Sensor.
            AssignItemCommand command = new AssignItemCommand(this, occupancySensor);
            command.Execute();
        }

        /// <summary>
        /// Assigns an OccupancyDependentOccupancyGroup.
        /// </summary>
        /// <param name="occDependentOccGroup">OccupancyDependentOccupancyGroup to be assigned</param>
        public void AssignOccupancyDependentOccupancyGroup(OccupancyDependentOccupancyGroup occDependentOccGroup) {
            // Through the command, AssignItemInternal adds the link to the dependent-group
            // association list.
            var assignItemCommand = new AssignItemCommand(this, occDependentOccGroup);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// Add UnAssigns an OccupancyDependentOccupancyGroup.
        /// </summary>
        /// <param name="occDependentOccGroup">OccupancyDependentOccupancyGroup to be unassigned</param>
        public void UnAssignOccupancyDependentOccupancyGroup(OccupancyDependentOccupancyGroup occDependentOccGroup) {
            // Through the command, UnassignItemInternal removes the link from the dependent-group
            // association list.
            var unassignItemCommand = new UnassignItemCommand(this, occDependentOccGroup);
            unassignItemCommand.Execute();
        }

        /// <summary>
        /// Fetch and save the TimeclockAssignableObjectAssociation instances based on the AssignedObjectId and AssignedObjectType
        /// </summary>
        private void FetchTimeclockAssignableObjectAssociationsForThisOccupancyGroup() {
            bool wasClean = false;
            // The caller's SuppressEvent state is saved and restored, so a caller that had events
            // suppressed keeps them suppressed. The variable named wasClean again holds the
            // earlier dirty state.
            bool tempSuppress = this.SuppressEvent;
            this.SuppressEvent = true;
            wasClean = this.IsDirty;

            // The list is rebuilt on each call, replacing any earlier one.
            this.timeclockAssignableObjectAssociations = new AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase>(this, "TimeclockAssignableObjectAssociations");
            if (!this.IsNew) {
                using (var provider = DataAccessManager.NewProjectProvider("sel_TmclkAsnbleObjAssnAsndToObj")) {
                    provider.Add("@InpAssignableObjectAssignedToID", this.Id);
                    var reader = provider.ExecuteReader();
                    while (reader.Read()) {
                        TimeclockAssignableObjectAssociation timeclock = TimeclockAssignableObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each link's dirty state is recorded before it is added. It is marked
                        // clean again when it was not dirty, and marked old, so loading does not
                        // leave it looking new or changed.
                        var tmpWasClean = timeclock.IsDirty;
                        // This path adds through AssignItemInternal, whereas the dependent-group
                        // fetch below uses LoadItemInternal.
                        this.AssignItemInternal(timeclock);
                        if (!tmpWasClean) {
                            timeclock.MarkClean();
                        }
                        timeclock.MarkOld();
                    }
                }
            }

            if (!wasClean) {
                this.MarkClean();
            }
            this.SuppressEvent = tempSuppress;
        }

        /// <summary>
        /// Fetch and save the Association List of OccupancyDependentOccupancyGroup instances that depend on this OccupancyGroup
        /// </summary>
        private void FetchOccupancyDependentOccupancyGroupAssociations() {
            // Same save-and-restore of SuppressEvent and the earlier dirty state as the timeclock
            // fetch.
            bool wasClean = false;
            bool tempSuppress = this.SuppressEvent;
            this.SuppressEvent = true;
            wasClean = this.IsDirty;

            this.dependentOccupancyGroupAssociations = new AssociationList<OccupancyDependentOccupancyGroup, OccupancyGroup>(this, "OccupancyDependentOccupancyGroupAssociations");
            if (!this.IsNew) {
                using (var provider = DataAccessManager.NewProjectProvider("sel_OccDependentOccGrpByOccGrp")) {
                    provider.Add("@InpDependentOccupancyGroupID", this.Id);
                    // The calling link id is 0, matching LoadAllOccupancyDependentOccupancyGroup.
                    provider.Add("@CallingOccDependentOccGroupId", (byte)0);
                    var reader = provider.ExecuteReader();
                    while (reader.Read()) {
                        OccupancyDependentOccupancyGroup currentBelridorIdObjectBase = OccupancyDependentOccupancyGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each link is marked clean when it was not dirty before and marked old,
                        // so reading from the database leaves it unchanged in state.
                        var tmpWasClean = currentBelridorIdObjectBase.IsDirty;
                        this.LoadItemInternal(currentBelridorIdObjectBase);
                        if (!tmpWasClean) {
                            currentBelridorIdObjectBase.MarkClean();
                        }
                        currentBelridorIdObjectBase.MarkOld();
                    }
                }
            }
            if (!wasClean) {
                this.MarkClean();
            }
            this.SuppressEvent = tempSuppress;
        }

        /// <summary>
        /// Loads Preset Assignment for the given occGrpOrArea
        /// </summary>
        private void LoadAllPresetAssignments() {

            // The query runs at most once per object and never for new groups. The ids are passed
            // to PresetAssignment.Fetch; this method itself adds nothing to
            // associatedPresetAssignments.
            if (!this.IsNew && !this.isAllPresetAssignmentsLoaded) {
                using (var provider = DataAccessManager.NewProjectProvider("sel_PresetAssignmentsForObject")) {
                    provider.Add("@InpAssignableObjectID", this.Id);
                    provider.Add("@InpAssignableObjectType", (byte)this.ObjectType);

                    var reader = provider.ExecuteReader();
                    while (reader.Read()) {
                        PresetAssignment.Fetch(reader.GetNotNullUInt32("PresetAssignmentID"));
                    }
                }
                this.isAllPresetAssignmentsLoaded = true;
            }
        }

        /// <summary>
        /// Loads Template Preset Assignment for the given occGrpOrArea
        /// </summary>
        private void LoadAllTemplateAssignments() {

            // There is no loaded flag here, so each call queries the database again.
            if (!this.IsNew) {
                using (var provider = DataAccessManager.NewProjectProvider("sel_TmplAssignmentsForObject")) {
                    provider.Add("@InpAssignableObjectId", this.Id);
                    provider.Add("@InpAssignableObjectType", (byte)this.ObjectType);

                    var reader = provider.ExecuteReader();
                    while (reader.Read()) {
                        TemplateAssignment.Fetch(reader.GetNotNullUInt32("TemplateAssignmentID"));
                    }
                }
            }
        }

        /// <summary>
        /// Check for Cyclic dependency of Occupancy group
        /// </summary>
        /// <param name="dependingOccupancyGroup">The occupancy group to start from.</param>
        /// <returns>True if a cyclic dependency exists.</returns>
        internal static bool CheckCyclicDependency(OccupancyGroup dependingOccupancyGroup) {
            // Seeds the shared list with the start group's id, then walks dependent groups depth
            // first. Meeting an id already on the list reports a cycle. Example: A depends on B
            // and B on A; the list becomes B, A, and B's child A is found, so the result is true.
            traversedList.Clear();
            traversedList.Insert(0, dependingOccupancyGroup.Id);
            return CheckCyclicDependencyPrivate(dependingOccupancyGroup);
        }

        private static bool CheckCyclicDependencyPrivate(OccupancyGroup startingOccupancyGroup) {
            // Reading the children triggers each visited group's lazy fetch of its dependent-group
            // links.
            foreach (OccupancyDependentOccupancyGroup childOccupancyDependentOccupancyGroup in startingOccupancyGroup.GetChildOccupancyDependentOccupancyGroups()) {
                if (!traversedList.Contains(childOccupancyDependentOccupancyGroup.DependentOccupancyGroup.Id)) {
                    // Ids are inserted at the front, so the list reads as the current path from
                    // the deepest group back to the start.
                    traversedList.Insert(0, childOccupancyDependentOccupancyGroup.DependentOccupancyGroup.Id);
                    if (!CheckCyclicDependencyPrivate(childOccupancyDependentOccupancyGroup.DependentOccupancyGroup)) {
                        continue;
                    }
                    else {
                        return true;
                    }
                }
                else {
                    return true;
                }
            }
            // When a group's children are exhausted without a cycle, its id is removed. The list
            // then holds only the current path, so a shared descendant is not a cycle: with A to
            // B, A to C, B to D and C to D, D leaves the list after B's branch and is accepted
            // again under C.
            if (traversedList.Contains(startingOccupancyGroup.Id)) {
                traversedList.Remove(startingOccupancyGroup.Id);
            }
            return false;
        }

        /// <summary>
        /// Returns true or falsw whether the current Occupancy goup can be assigned to the given parent Occupancy group
        /// </summary>
        /// <param name="parentOccupancyGroup">The parent occupancy group.</param>
        /// <returns>True if the assignment is possible.</returns>
        internal bool CanBeAssignedTo(OccupancyGroup parentOccupancyGroup) {
            // The result is false when the given parent group can be reached from this group
            // through dependent links, or when a cycle is met on the way.
            return CanBeAssignedToPrivate(this, parentOccupancyGroup.Id);
        }

        /// <summary>
        /// Chechk is the dependant occupancy group can be assigned to the parent occupancy group.
        /// A closed loop formation could happen if a child of parent occupancy group is in the list of children of the dependant occupancy group
        /// This should be caught by the business rule to notify the user that this cannot be done
        /// </summary>
        /// <param name="dependantOccupancyGroup">The dependant occupancy group.</param>
        /// <param name="parentOccupancyGroupId">The id of the parent occupancy group.</param>
        /// <returns>True if the assignment is possible.</returns>
        private static bool CanBeAssignedToPrivate(OccupancyGroup dependantOccupancyGroup, uint parentOccupancyGroupId) {
            // Check if current OccGroup is P1 is located as a child of parent OccGroup P2.
            // This validation is required to eliminate assignment check error message that arises 
            // when user tries to undo node move event.
            traversedList.Clear();
            // Seeds the shared list the same way as CheckCyclicDependency, so any walk left over
            // from that check is discarded.
            traversedList.Insert(0, dependantOccupancyGroup.Id);
            return CanBeAssignedToPrivateRecursive(dependantOccupancyGroup, parentOccupancyGroupId);
        }

        private static bool CanBeAssignedToPrivateRecursive(OccupancyGroup startingOccupancyGroup, uint parentOccupancyGroupId) {
            foreach (OccupancyDependentOccupancyGroup childOccupancyDependentOccupancyGroup in startingOccupancyGroup.GetChildOccupancyDependentOccupancyGroups()) {
                // The walk stops as soon as a link points at the parent. Example: P1 depends on X
                // and X depends on P2; walking from P1 reaches P2 through X, so the result is
                // false.
                if (childOccupancyDependentOccupancyGroup.DependentOccupancyGroup.Id == parentOccupancyGroupId) {
                    // P1 is a child of P2.
                    return false;
                }
                if (!traversedList.Contains(childOccupancyDependentOccupancyGroup.DependentOccupancyGroup.Id)) {
                    traversedList.Insert(0, childOccupancyDependentOccupancyGroup.DependentOccupancyGroup.Id);
                    if (!CanBeAssignedToPrivateRecursive(childOccupancyDependentOccupancyGroup.DependentOccupancyGroup, parentOccupancyGroupId)) {
                        // P1 is a child of P2 somewhere in the occupancy group nesting chain.
                        return false;
                    }
                }
                else {
                    // An id already on the current path ends the walk with false, in the same way
                    // as a match.
                    return false;
                }
            }

            // As in the cycle check, the finished group's id is removed, so only the current path
            // stays on the list.
            if (traversedList.Contains(startingOccupancyGroup.Id)) {
                traversedList.Remove(startingOccupancyGroup.Id);
            }
            return true;
        }

        private void SetPropertyOnOccupiedLevelChange() {
            // The occupied level is compared with OccOff cast to uint. PreCondition is cleared
            // through its property, so it is validated and raises its own change event.
            if (this.occupiedLevel == (uint)OccupancyScenes.OccOff) {
                this.PreCondition = false;
            }
        }

        private void SetOccupancyFlagsToWriteToProcessor() {
            // Recomputed from the two booleans on every call from GetOccupancyFlags, so the
            // written flags always follow the current GracePeriod and PreCondition values.
            this.occupancyFlags = OccupancyFlagsExtension.Set(this.occupancyFlags, OccupancyFlags.GracePeriod, this.gracePeriod);
            this.occupancyFlags = OccupancyFlagsExtension.Set(this.occupancyFlags, OccupancyFlags.PreCondition, this.preCondition);
            
        }

        public static int[] GetListOfValuesForOccupiedUnoccupiedLevel() {
            // The array is filled with every OccupancyScenes value in declaration order, followed
            // by VacancyActive, OccOff and OccOn again. OccupancyLevelsTotalCount must equal the
            // enum's value count plus three: a smaller size throws IndexOutOfRangeException, and a
            // larger one leaves zeros at the end.
            var values = new int[OccupancyLevelsTotalCount];
            int counter = 0;
            foreach (uint presets in Enum.GetValues(typeof(OccupancyScenes))) {
                values[counter] = (int)presets;
                ++counter;
            }
            values[counter] = (int)OccupancyScenes.VacancyActive;
            ++counter;
            values[counter] = (int)OccupancyScenes.OccOff;
            ++counter;
            values[counter] = (int)OccupancyScenes.OccOn;
            return values;
        }

        /// <summary>
        /// Reloads the conditions and notifies that the programming type for conditional programming may have changed.
        /// </summary>
        public void UpdateConditionsBasedOnOccupancyGroup() {
            // Raised by hand because ProgrammingTypeForConditionalProgramming is computed and has
            // no setter to raise it.
            this.LoadAllConditions();
            this.OnPropertyChanged("ProgrammingTypeForConditionalProgramming");
        }

        /// <summary>
        /// Function to delete Occupancy programming
        /// </summary>
        internal void DeleteOccupancyProgramming() {
            List<PresetAssignment> occupancyPresetAssignments = new List<PresetAssignment>();
            // Set first: switching to Vacancy also forces the occupied level to OccOff through the
            // property.
            this.OccupancyProgrammingType = OccupancyProgrammingType.Vacancy;

            if (this.ProgrammingModel != null) {
                // From the main model's presets, Plus assignments are collected, along with
                // RGBTWPreset assignments whose tuning or emitter blend parameter equals OccOff.
                foreach (Preset preset in this.ProgrammingModel.ObservablePresets) {
                    foreach (PresetAssignment presetAssignment in preset.ObservablePresetAssignments) {
                        if (presetAssignment.AssignmentCommandType == AssignmentCommandType.Plus) {
                            occupancyPresetAssignments.Add(presetAssignment);
                        }
                        else if (presetAssignment.AssignmentCommandType == AssignmentCommandType.RGBTWPreset) {
                            if ((presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.TuningBlendPreset)).ParameterValue == (int)OccupancyScenes.OccOff ||
                                (presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.EmitterBlendPreset)).ParameterValue == (int)OccupancyScenes.OccOff) {
                                occupancyPresetAssignments.Add(presetAssignment);
                            }
                        }
                    }
                }
            }
            // All preset assignments returned by GetAllAssociatedPresetAssignments are added too.
            // That call runs the one-time load first.
            occupancyPresetAssignments.AddRange(this.GetAllAssociatedPresetAssignments());

            // The collected assignments are deleted from last to first.
            for (int i = occupancyPresetAssignments.Count(); i > 0; i--) {
                occupancyPresetAssignments.ElementAt(i - 1).Delete();
            }
        }
        
        /// <summary>
        /// Get Rentable Spaces that should have their
        /// GPD disabled
        /// </summary>
        /// <returns>The rentable spaces.</returns>
        public IEnumerable<RentableSpace> GetRentableSpacesToDisableGPD() {
            List<RentableSpace> rentableSpaces = new List<RentableSpace>();
            // Reading the association list triggers its lazy fetch on first use.
            foreach(var association in this.AssignedPDGroupPDIndicatorAssociations) {
                PresenceDetectionGroup pdGroup = association.BelridorParent as PresenceDetectionGroup;
                // A rentable space is added when its PresenceDetectionGroup has exactly one
                // associated group with an occupancy sensor. That space is the BelridorParent of
                // the PresenceDetectionGroup that owns the association.
                if(pdGroup.GetAssociatedOccupancyGroupsWithOccSensor().Count() == 1) {
                    rentableSpaces.Add(pdGroup.BelridorParent as RentableSpace);
                }
            }
            return rentableSpaces;
        }

        /// <summary>
        /// Gets all assigned PDGroupPDIndicatorAssociations
        /// </summary>
        public IEnumerable<PDGroupPDIndicatorAssociation> GetAssignedPDGroupPDIndicatorAssociations() {
            // Returns the read-only contents of the same list that GetRentableSpacesToDisableGPD
            // and DeleteInternal walk.
            return this.AssignedPDGroupPDIndicatorAssociations.GetContents();
        }

        /// <summary>
        /// Used to create a new OccupancyDependentOccupancyGroup child of this OccupancyGroup.
        /// </summary>
        /// <param name="childObjectType">ObjectType.</param>
        /// <returns>DomainObjectBase.</returns>
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType) {
            // Only dependent-group links can be created as children. Every other type throws
            // ObjectTypeNotSupportedForFetch.
            switch(childObjectType) {
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup: {
                        return this.ChildOccupancyDependentOccupancyGroups.AddNew();
                    }
                    default: {
                        throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch, new Object[] { typeof(OccupancyGroup).ToString() });
                    }
            } 
        }

        /// <summary>
        /// Used to create a new OccupancyDependentOccupancyGroup child of this OccupancyGroup with a given name.
        /// </summary>
        /// <param name="childObjectType">ObjectType.</param>
        /// <param name="name">Name of the child.</param>
        /// <returns>DomainObjectBase.</returns>
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType, string name) {
            // Same rule as the unnamed overload; the name is passed to the child list's AddNew.
            switch(childObjectType) {
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup: {
                        return this.ChildOccupancyDependentOccupancyGroups.AddNew(name);
                    }
                    default: {
                        throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch, new Object[] { typeof(OccupancyGroup).ToString() });
                    }
            } 
        }

        /// <summary>
        /// Used to create a new OccupancyDependentOccupancyGroup child of this OccupancyGroup with a given name and dependent group.
        /// </summary>
        /// <param name="childObjectType">ObjectType.</param>
        /// <param name="name">Name of the child.</param>
        /// <param name="dependentOccupancyGroup">Dependent Occupancy Group.</param>
        /// <param name="parentOccupancyGroup">Parent Occupancy Group.</param>
        /// <returns>DomainObjectBase.</returns>
        internal DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType, string name, OccupancyGroup dependentOccupancyGroup, OccupancyGroup parentOccupancyGroup) {
            // Creates a link pointing at dependentOccupancyGroup. Only the name and that group are
            // passed to AddNew.
            switch (childObjectType) {
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup: {
                    return this.ChildOccupancyDependentOccupancyGroups.AddNew(name, dependentOccupancyGroup);
                }
                default: {
                    throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch, new Object[] { typeof(OccupancyGroup).ToString() });
                }
            }
        }

        /// <summary>
        /// Used to create a new OccupancyDependentOccupancyGroup child of this OccupancyGroup at a given index.
        /// </summary>
        /// <param name="childObjectType">ObjectType.</param>
        /// <param name="index">Index in the List.</param>
        /// <returns>DomainObjectBase.</returns>
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType, int index) {
            // Inserts at the given index instead of appending, so
            // AddNewOccupancyDependentOccupancyGroup(int) reads the new link back at that index.
            switch(childObjectType) {
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup:{
                        return this.ChildOccupancyDependentOccupancyGroups.InsertNew(index);
                    }
                    default: {
                        throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch, new Object[] { typeof(OccupancyGroup).ToString() });
                    }
            } 
        }

        /// <summary>
        /// Used to create a new OccupancyDependentOccupancyGroup child of this OccupancyGroup at a given index with a given name.
        /// </summary>
        /// <param name="childObjectType">ObjectType.</param>
        /// <param name="index">Index in the List.</param>
        /// <param name="name">Name of the child.</param>
        /// <returns>DomainObjectBase.</returns>
        internal override DomainObjectBase AddNewChildInternal(Infrastructure.DomainObjectFramework.ObjectType childObjectType, int index, string name) {
            // Same index rule as the previous overload, with a name for the new link.
            switch(childObjectType) {
                    case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup:{
                        return this.ChildOccupancyDependentOccupancyGroups.InsertNew(index, name);
                    }
                    default: {
                        throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch, new Object[] { typeof(OccupancyGroup).ToString() });
                    }
            } 
        }

        /// <summary>
        /// Moves the child to the list of children.
        /// </summary>
        /// <param name="child">DomainObjectBase.</param>
        internal override void MoveChildInternal(DomainObjectBase child) {
            // Only dependent-group links can be moved in; the link is appended to the end of the
            // child list.
            if (child.ObjectType == ObjectType.OccupancyDependentOccupancyGroup) {
                this.ChildOccupancyDependentOccupancyGroups.Add((OccupancyDependentOccupancyGroup)child);
            }
            else {
                throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch,
                        new Object[] { typeof(OccupancyGroup).ToString() });
            }
        }

        /// <summary>
        /// Moves the child to a specific index in the list of children.
        /// </summary>
        /// <param name="child">DomainObjectBase.</param>
        /// <param name="index">Index in the List.</param>
        internal override void MoveChildInternal(DomainObjectBase child, int index) {
            // Inserts the moved link at the given index; any other object type throws.
            if (child.ObjectType == ObjectType.OccupancyDependentOccupancyGroup) {
                this.ChildOccupancyDependentOccupancyGroups.Insert(index, (OccupancyDependentOccupancyGroup)child);
            }
            else {
                throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch,
                        new Object[] { typeof(OccupancyGroup).ToString() });
            }
        }

        /// <summary>
        /// Loads a part of the object model which is not child
        /// </summary>
        /// <param name="child">Load child</param>
        internal override void LoadChildInternal(DomainObjectBase child) {
            // A dependent-group link goes into the child list. A SceneControllerProgrammingModel
            // goes through the ProgrammingModel setter, which marks the group dirty when the model
            // differs.
            switch (child.ObjectType) {
                case ObjectType.OccupancyDependentOccupancyGroup: {
                        this.ChildOccupancyDependentOccupancyGroups.LoadItem((OccupancyDependentOccupancyGroup)child);
                        break;
                    }
                case ObjectType.SceneControllerProgrammingModel: {
                        this.ProgrammingModel = (ProgrammingModel)child;
                        break;
                    }
                default: {
                    throw new BelridorInvalidArgumentException(I18NStringId.ObjectTypeNotSupportedForFetch,
                        new Object[] { typeof(OccupancyGroup).ToString() });
                    }
            }
        }

        /// <summary>
        /// Creates new OccupancyDependentOccupancyGroup.
        /// </summary>
        /// <returns>New OccupancyDependentOccupancyGroup object</returns>
        public OccupancyDependentOccupancyGroup AddNewOccupancyDependentOccupancyGroup() {
            // The command returns the group. The new link is read back as the last child, since
            // AddNew appends it to the end.
            ICommand cmd = new AddNewChildCommand(this, Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup);
            OccupancyGroup returnedOccupancyGroup = (OccupancyGroup)cmd.Execute();
            return returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups[returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups.Count - 1];
        }

        /// <summary>
        /// Creates new OccupancyDependentOccupancyGroup with a given name.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>New OccupancyDependentOccupancyGroup object</returns>
        public OccupancyDependentOccupancyGroup AddNewOccupancyDependentOccupancyGroup(string name) {
            // Named variant of the same command. The new link is again taken from the end of the
            // child list.
            ICommand cmd = new AddNewChildCommand(this, Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup, name);
            OccupancyGroup returnedOccupancyGroup = (OccupancyGroup)cmd.Execute();
            return returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups[returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups.Count - 1];
        }

        /// <summary>
        /// Creates new OccupancyDependentOccupancyGroup at the given index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>New OccupancyDependentOccupancyGroup object</returns>
        public OccupancyDependentOccupancyGroup AddNewOccupancyDependentOccupancyGroup(int index) {
            ICommand cmd = new AddNewChildCommand(this, Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup, index);
            OccupancyGroup returnedOccupancyGroup = (OccupancyGroup)cmd.Execute();
            // The new link is read back at the requested index, where InsertNew placed it.
            return returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups[index];
        }

        /// <summary>
        /// Creates new OccupancyDependentOccupancyGroup at the given index with a given name.
        /// </summary>
        /// <param name="index">Index</param>
        /// <param name="name">Name</param>
        /// <returns>New OccupancyDependentOccupancyGroup object</returns>
        public OccupancyDependentOccupancyGroup AddNewOccupancyDependentOccupancyGroup(int index, string name) {
            // The command receives name before index, the reverse of this method's parameters.
            ICommand cmd = new AddNewChildCommand(this, Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup, name, index);
            OccupancyGroup returnedOccupancyGroup = (OccupancyGroup)cmd.Execute();
            return (OccupancyDependentOccupancyGroup)returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups[index];
        }

        /// <summary>
        /// Creates new OccupancyDependentOccupancyGroup with a given name.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="dependentOccupancyGroup">Dependent Occupancy Group.</param>
        /// <param name="parentOccupancyGroup">Parent Occupancy Group.</param>
        /// <returns>New OccupancyDependentOccupancyGroup object</returns>
        public OccupancyDependentOccupancyGroup AddNewOccupancyDependentOccupancyGroup(string name, OccupancyGroup dependentOccupancyGroup, OccupancyGroup parentOccupancyGroup) {
            // Runs the dedicated command type to which InitializeValidationRules bound the
            // circular-dependency rule, so this path is checked for cycles.
            ICommand cmd = new AddNewOccupancyDependentOccupancyGroupChildCommand(this, Infrastructure.DomainObjectFramework.ObjectType.OccupancyDependentOccupancyGroup, name, dependentOccupancyGroup, parentOccupancyGroup);
            var returnedOccupancyGroup = (OccupancyGroup)cmd.Execute();
            return returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups[returnedOccupancyGroup.ChildOccupancyDependentOccupancyGroups.Count - 1];
        }

        /// <summary>
        /// Moves the given OccupancyDependentOccupancyGroup into the end of the list of children.
        /// </summary>
        /// <param name="child">OccupancyDependentOccupancyGroup object</param>
        public void MoveOccupancyDependentOccupancyGroup(OccupancyDependentOccupancyGroup child) {
            // The move runs as a command, and MoveChildInternal appends the link.
            ICommand cmd = new MoveChildCommand(this, child);
            cmd.Execute();
        }

        /// <summary>
        /// Moves the given OccupancyDependentOccupancyGroup into the given index.
        /// </summary>
        /// <param name="child">OccupancyDependentOccupancyGroup object</param>
        /// <param name="index">Index</param>
        public void MoveOccupancyDependentOccupancyGroup(int index, OccupancyDependentOccupancyGroup child) {
            // MoveChildInternal inserts the link at the given index through this command.
            ICommand cmd = new MoveChildCommand(this, child, index);
            cmd.Execute();
        }

        /// <summary>
        /// Write the properties of this OccupancyGroup
        /// </summary>
        /// <param name="writer">The writer to be used to write the properties.</param>
        internal override void WriteProperties(IWriter writer) {
            // For a deleted group only the id is written; everything else follows only when the
            // group is not deleted.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted) {
                writer.Write("WhereUsedId", this.GetWhereUsedId()); 
                // Runs before the template ids are written, so they reflect the associated area.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)(int)this.ObjectType);
                // A group that is not deleted must have a parent here; its id and type are
                // written.
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)(int)this.BelridorParent.ObjectType);
                UInt16 designRevision = 1;
                // DesignRevision is always written as 1.
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", (int?)this.SortOrder);
                // Writes the cached componentNumber, which stays UInt16.MaxValue until
                // CalculateComponentNumber has run.
                writer.Write("ComponentNumberInCommunicationsMaster", this.componentNumber);
                if (this.communicationsMasterDevice != null) {
                    writer.Write("CommunicationsMasterDeviceID", this.communicationsMasterDeviceId);
                }
                else {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }
                writer.Write("IntegrationID", OccupancyGroup.IntegrationIdDefault);
                writer.Write("Name", this.Name);
                // The same flag is written under two names, one of them for the processor.
                writer.Write("IsDefaultGroup", this.IsDefaultGroup);
                writer.Write("IsDefaultGroup_Processor", this.IsDefaultGroup);
                // MasterProcessorId is handed over as a delegate instead of a value.
                writer.Write("MasterProcessorId", () => { return this.MasterProcessorId; });
                // Each level is written twice: the raw value as UInt16, and the processor value
                // from CalculateOccupancyProcessorLevel.
                writer.Write("OccupiedLevel", (UInt16)this.OccupiedLevel);
                writer.Write("OccupiedLevel_PROCESSOR", CalculateOccupancyProcessorLevel((uint)this.OccupiedLevel));
                writer.Write("SensorTimeout", (UInt16)this.SensorTimeout);
                writer.Write("UnoccupiedLevel", (UInt16)this.UnoccupiedLevel);
                writer.Write("UnoccupiedLevel_PROCESSOR", CalculateOccupancyProcessorLevel((uint)this.UnoccupiedLevel));
                writer.Write("WarningLevel", (UInt16)this.WarningLevel);
                // The after-hours timeout is written as 0 unless the areas resolve to AfterHours
                // or Both.
                writer.Write("AfterHoursTimeout", this.GetAfterHoursTimeout());
                writer.Write("WarningLevelTimeoutInMinutes", (byte)this.WarningLevelTimeout);
                writer.Write("RollbackEnabled", this.RollbackEnabled);

                //MEN - 2563 Occ based Add-ons - Unoccupied - hold after trip & pre-condition
                writer.Write("GracePeriod", this.GracePeriod);
                writer.Write("PreCondition", this.PreCondition);
                // The flags are recomputed from GracePeriod and PreCondition immediately before
                // being written.
                writer.Write("OccFlags", (byte)this.GetOccupancyFlags());   //MEN-3959, Based on grace period, compute the flags (bit 0, max vacancy hold time period)

                // The value is 30 unless the grace period is on and the preference exists.
                writer.Write("RetripVacancyPeriod", this.GetRetripVacancyPeriod());

            // A missing programming model is written as a null id.
            if (this.ProgrammingModel != null) {
                writer.Write("ProgrammingModelID", (int)this.ProgrammingModel.Id);
            }
            else {
                writer.Write("ProgrammingModelID", (int?)null);
            }
            // The warning model is written with both its id and its object type, or with two
            // nulls.
            if (this.WarningLevelProgrammingModel != null) {
                    writer.Write("WarningLevelProgrammingModelID", (int)this.WarningLevelProgrammingModel.Id);
                    writer.Write("WarningLevelProgrammingModelObjectType", (int)this.WarningLevelProgrammingModel.ObjectType);
            }
            else {
                writer.Write("WarningLevelProgrammingModelID", (int?)null);
                writer.Write("WarningLevelProgrammingModelObjectType", (int?)null);
            }

                // The programming type is written twice under two names, one of them for the
                // processor.
                writer.Write("OccupancyProgrammingType_Processor", (UInt16)this.OccupancyProgrammingType);
                writer.Write("OccupancyProgrammingType", (UInt16)this.OccupancyProgrammingType);
                writer.Write("SENSORMANUALTIMEOUT",(short?) this.SensorManualTimeout);
                
                // The count written first equals the number of RefOccGroupDependsOnIDStart entries
                // that follow, one for each child link in list order.
                writer.Write("NumberOfReferences", (UInt16)this.ChildOccupancyDependentOccupancyGroups.Count);

                foreach (OccupancyDependentOccupancyGroup item in this.ChildOccupancyDependentOccupancyGroups) {
                    writer.Write("RefOccGroupDependsOnIDStart", item.DependentOccupancyGroup.Id);
                }
            }
        }

        internal Byte GetAfterHoursTimeout() {
            // The value is 0 unless the areas resolve to AfterHours or Both. Example: a timeout of
            // 12 gives 12 for Both and 0 for Sensor. The validated range 0 to 255 fits in the
            // byte.
            byte writeAfterHoursTimeout = 0x0; //default value must be 0x0
            AssociatedAreasControl associatedAreasControlType = this.CalculateCurrentAssociatedAreasControlType();
            if (associatedAreasControlType == AssociatedAreasControl.AfterHours || associatedAreasControlType == AssociatedAreasControl.Both) {
                writeAfterHoursTimeout = (Byte)this.AfterHoursTimeout;
            }
            return writeAfterHoursTimeout;
        }

        internal OccupancyFlags GetOccupancyFlags() {
            // The flags are rebuilt before being returned, so the result never reflects stale
            // booleans.
            this.SetOccupancyFlagsToWriteToProcessor();
            return occupancyFlags;
        }

        internal UInt16 GetRetripVacancyPeriod() {
            // The default is 30. When GracePeriod is on and the hvac preference exists, its value
            // is cast through GracePeriodValues to UInt16.
            UInt16 retripVacancyPeriod = 30;
            var hvac = PreferenceManager.Instance.GetPreference(PreferenceInfoType.PD, PreferenceTypes.GracePeriodValue);
            if (this.GracePeriod && hvac != null) {
                retripVacancyPeriod = (UInt16)(PreferenceEnumerations.GracePeriodValues)hvac.PreferenceValue;
            }
            return retripVacancyPeriod;
        }
        
        /// <summary>
        /// Marks area and all child as old, when the state of Template is changed
        /// </summary>
        protected override void MarkTemplateObjectDirty() {
            // Template dirty-marking goes through the associated area, the same area that
            // SetTemplateIDBasedOnParent uses for the ids.
            var _Area = this.GetAssociatedArea(); 
            base.MarkTemplateObjectDirty(_Area);
        }

        /// <summary>
        /// Sets the template ids based on the associated area
        /// </summary>
        internal override void SetTemplateIDBasedOnParent() {
            // The template ids are taken from GetAssociatedArea, which prefers the first direct
            // sensor's area over the first member.
            var _Area = this.GetAssociatedArea();
            base.SetTemplateIDBasedOnObject(_Area);
        }

        /// <summary>
        /// Goes thru all the occupancy groups in the data reader, creates an object for each of them along with its child objects i.e runtime ouccupancy group object
        /// </summary>
        /// <param name="reader">Belridor data reader</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader) {
            // A null reader throws ParameterCannotBeNull. Every result set the reader returns is
            // read, not just the first.
            if (reader == null) {
                throw new BelridorInvalidArgumentException(I18NStringId.ParameterCannotBeNull, new object[] { "reader" });
            } 
            do {
                while (reader.Read()) {
                    // Each row becomes a cached group, or reuses the cached one.
                    OccupancyGroup occGrp = OccupancyGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (occGrp != null && Cache.GetCache().LoadRuntimeDomainObjects) {
                        // Reading the property forces the runtime counterpart to be created when
                        // the cache is set to load runtime objects.
                        var runtimeObj = occGrp.RuntimeDomainObject; //create runtime domain object
                    }
                }
            } while (reader.NextResult());
        }
        #region CalculateClass, Constants & Enums

        /// <summary>
        /// Calculates and returns the ProcessorLevel for the given Occupancy level.
        /// </summary>
        /// <param name="level">
        /// The level.
        /// </param>
        /// <returns>
        /// The processor level.
        /// </returns>
        public static UInt16 CalculateOccupancyProcessorLevel(uint level) {
            // Values defined in OccupancyScenes pass through unchanged; anything else is converted
            // as a level. Enum.IsDefined requires the boxed value's type to match the enum's
            // underlying type, and throws ArgumentException otherwise.
            if (Enum.IsDefined(typeof(Belridor.Gulliver.InfoObjects.ReferenceInfo.OccupancyScenes), level)) {
                return (UInt16)level;
            }
            else {
                return Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.CalculateProcessorLevel(level);
            }
        }

        #endregion
        #region Device Interface

        /// <summary>
        /// Gets the communications master device.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice {
            get {
                // The processor is fetched again whenever a master processor id exists and differs
                // from communicationsMasterDeviceId. Without a master id, the cached device is
                // returned as it is.
                if (MasterProcessorId != null && communicationsMasterDeviceId != MasterProcessorId.Value) {
                    communicationsMasterDevice = Processor.FetchProcessor(MasterProcessorId.Value);
                    communicationsMasterDeviceId = MasterProcessorId.Value;
                }
                return this.communicationsMasterDevice;
            }
        }

        /// <summary>
        /// Calculates the component number.
        /// </summary>
        public UInt16 CalculateComponentNumber() {
            // Looks up the number already registered for this group on its master processor. If
            // there is none, the next free number for that processor is taken and registered, with
            // the processor system id when the processor has one.
            ushort? tmpComponentNumber = null;
            Processor tmpCommunicationsMaster = (Processor)this.CommunicationsMasterDevice;
            if (tmpCommunicationsMaster != null) {
                tmpComponentNumber = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceLookup.GetComponentNumber(this.Id, tmpCommunicationsMaster.Id);
                if (tmpComponentNumber == null) {
                    tmpComponentNumber = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceLookup.GetNextComponentNumber(tmpCommunicationsMaster.Id);
                    if (tmpCommunicationsMaster.ProcessorSystemAssignedTo != null) {
                        Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceLookup.Add(this.Id, this.ObjectType, tmpCommunicationsMaster.Id,
                            tmpComponentNumber.Value, tmpCommunicationsMaster.ProcessorSystemAssignedTo.Id);
                    }
                    else {
                        Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.DeviceLookup.Add(this.Id, this.ObjectType, tmpCommunicationsMaster.Id,
                            tmpComponentNumber.Value);
                    }
                }
            }
            // Without a master processor, or when no number is found, 4095 is used.
            if (tmpComponentNumber == null) {
                tmpComponentNumber = 4095;
            }
            // The result is cached in componentNumber, which WriteProperties later writes.
            this.componentNumber = tmpComponentNumber.Value;
            return this.componentNumber;
        }

        /// <summary>
        /// Calculates the component number of communications master.
        /// </summary>
        public UInt16 CalculateComponentNumberInCommunicationsMaster() {
            // Deleted groups report 0 without touching the lookup, so no number is reserved for
            // them.
            if (this.IsDeleted)
                return 0;
            return this.CalculateComponentNumber();
        }

        /// <summary>
        /// Gets the type of the control.
        /// </summary>
        /// <value>The type of the control.</value>
        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType ControlType {
            // Always the OccupancyGroup control type. The parameter lookups in this region use it
            // as their key.
            get { return Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.OccupancyGroup; }
        }

        /// <summary>
        /// Gets the List Of Display Parameter Values.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues() {
            // The command group comes from the defaults stored for the OccupancyGroup control
            // type.
            AssignmentCommandGroup assignmentCommandGroup =
                        DefaultAssignableObjectValues.Instance.GetDefaultControlToCommandGroupType(this.ControlType);

            return this.GetListOfDisplayParameterValues(assignmentCommandGroup);
        }

        private void UpdateDefaultParametersForQMerge(List<ParameterValueDisplayObject> returnList) {
            // The method acts only for products that pass IsQuantumOrMyRoomProduct; for all others
            // the list is left unchanged.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) {
                return;
            }
            String stringToAdd = string.Empty;
            // Sensor removes the entries with display value 3 and uses the occupancy preset label.
            // AfterHours and None remove the entries with value 1 and use the vacancy preset
            // label. Both changes nothing.
            switch (this.AssociatedAreasControlType) {
                case AssociatedAreasControl.Sensor: {
                    returnList.RemoveAll(parameter => parameter.DisplayValue == 3);
                    stringToAdd = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringId.OccupancyPreset);
                    break;
                }
                case AssociatedAreasControl.AfterHours:
                case AssociatedAreasControl.None: {
                    returnList.RemoveAll(parameter => parameter.DisplayValue == 1);
                    stringToAdd = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringId.VacancyPreset);
                    break;
                }
            }
            // The Unassigned entry is replaced by one carrying the chosen label. When no Plus
            // entry exists, the Unassigned entry is removed and nothing is inserted.
            if (!string.IsNullOrEmpty(stringToAdd)) {
                returnList.RemoveAll(parameter => parameter.DisplayValue == (UInt32)OccupancyScenes.Unassigned);
                var plus = returnList.Where(parameter => parameter.DisplayObjectCommand == AssignmentCommandType.Plus).FirstOrDefault();
                var unassignedParam = new ParameterValueDisplayObject(stringToAdd, (int)OccupancyScenes.Unassigned, AssignmentCommandType.OccupancyPreset);
                if (plus != null) {
                    // Plus is moved to the end, and the new entry is inserted one place before
                    // Plus's old index. For a, b, Plus: plusIndex is 2, and the insert at 1 gives
                    // a, U, b, Plus.
                    returnList.Remove(plus);
                    returnList.Add(plus);
                    var plusIndex = returnList.IndexOf(plus);
                    returnList.Insert((plusIndex - 1), unassignedParam);
                }
            }
        }

        /// <summary>
        /// Gets the List Of Display Parameter Values.
        /// </summary>
        /// <param name="assignmentCommandGroup">AssignmentCommandGroup.</param>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup) {
            List<ParameterValueDisplayObject> returnList = new List<ParameterValueDisplayObject>();

            // Presets are first filtered by FilterParameterForOccupancy and then by
            // UpdateDefaultParametersForQMerge. The two command groups listed below get their
            // defaults unfiltered, and any other group yields an empty list.
            switch (assignmentCommandGroup) {
                case AssignmentCommandGroup.OccupancyState: {
                        returnList.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandGroup));
                        this.FilterParameterForOccupancy(returnList);
                        this.UpdateDefaultParametersForQMerge(returnList);
                        break;
                    }
                case AssignmentCommandGroup.OccupiedLevel:
                case AssignmentCommandGroup.UnoccupiedLevel: {
                        returnList.AddRange(ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandGroup));
                        break;
                    }
            }

            return returnList.AsReadOnly();
        }

        /// <summary>
        /// Filter Parameter For Occupancy
        /// </summary>
        /// <param name="returnList">Default List.</param>
        private void FilterParameterForOccupancy(List<ParameterValueDisplayObject> returnList) {
                // Entries with display value 1 are removed only when
                // EnableOccupancyVacancyPresetNotAvailableForOccGroup is true and the list
                // contains the localized OccupancyVacancyPreset string.
                String occupancyVacanyActive = VisualIdManager.GetManager().GetString(I18NStringId.OccupancyVacancyPreset);
                if (this.EnableOccupancyVacancyPresetNotAvailableForOccGroup() && returnList.Any(x=> x.DisplayString == occupancyVacanyActive)) {
                    returnList.RemoveAll(parameter => parameter.DisplayValue == 1);
                }
        }

        /// <summary>
        /// Gets whether the occupancy/vacancy preset is not available for this occupancy group.
        /// </summary>
        public bool EnableOccupancyVacancyPresetNotAvailableForOccGroup() {
            // The && short-circuits, so FirstAssociatedArea is read only when the product check
            // passes. A group without member areas gives false.
            return (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && this.FirstAssociatedArea?.HasOnlyVacanySensor() == true);
        }

        /// <summary>
        /// Gets the List Of Display Parameter Values.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandType assignmentCommandType) {
            // No filtering is applied; the defaults for this control type and command type are
            // returned as they are.
            List<ParameterValueDisplayObject> returnList = ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandType);
            return returnList.AsReadOnly();
        }

        /// <summary>
        /// Gets the List Of Display Parameter Values.
        /// </summary>

        public static ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(Area area) {
            // The list built here is replaced on the next line by the extended defaults.
            List<ParameterValueDisplayObject> returnList = new List<ParameterValueDisplayObject>();

            //We need to get the occupancyscene mapping to pass to the Dispay Object
            returnList = OccupancyScenesExtended.GetDefaultListOfParameters();
            if (area != null) {
                if (area.SceneController != null) {
                    foreach (Scene scene in area.SceneController.GetChildScenes()) {
                        // Entries go two places from the end, so the last two defaults stay last
                        // and scenes keep their order. Defaults x, y, z with scenes s1 and s2 give
                        // x, s1, s2, y, z. An area without a scene controller adds nothing.
                        returnList.Insert((returnList.Count - 2), new ParameterValueDisplayObject(scene.Name, (int)(OccupancyScenesExtended.GetOccupancySceneForAreaScene((int)scene.Number)), AssignmentCommandType.Occ));
                    }
                }
            }
            else {
                // With no area, one entry is added for each OccupancyScenes value, using its
                // display string.
                foreach (uint presets in Enum.GetValues(typeof(OccupancyScenes))) {
                    returnList.Insert((returnList.Count - 2), new ParameterValueDisplayObject(BelridorEnum.GetValueString((OccupancyScenes)presets), (int)presets, AssignmentCommandType.Occ));
                }
            }
            return returnList.AsReadOnly();
        }

        #endregion

        /// <summary>
        /// Associated PresetAssignment to OccupnacyGroupAssociationList 
        /// </summary>
        /// <param name="presetAssignment">The preset assignment.</param>
        public void AddPresetAssignmentToAssociationList(PresetAssignment presetAssignment) {
            // Duplicates are allowed. Remove drops only the first matching entry.
            this.associatedPresetAssignments.Add(presetAssignment);
        }

        /// <summary>
        /// Remove PresetAssignment to OccupnacyGroupAssociationList 
        /// </summary>
        /// <param name="presetAssignment">The preset assignment.</param>
        public void RemovePresetAssignmentToAssociationList(PresetAssignment presetAssignment) {
            this.associatedPresetAssignments.Remove(presetAssignment);
        }

        /// <summary>
        /// Retrieves All AssociatedPresetAssingments
        /// </summary>
        /// <returns>List of PresetAssignments</returns>
        public List<PresetAssignment> GetAllAssociatedPresetAssignments() {
            // The one-time load runs first, and the live list is then returned rather than a copy.
            LoadAllPresetAssignments();
            return associatedPresetAssignments;
        }
        
        /// <summary>
        /// This method creates a new instance of the simple or advanced programming based on whether the objectType being provided is a simple or advanced programming node.
        /// </summary>
        /// <param name="objectType">This can be Advanced -> Simple Programming Node or it can be Simple Programming Node</param>
        /// <returns>It returns the created programming node</returns>
        public ProgrammingModel CreateProgrammingModel(ObjectType objectType) {
            // The command returns the group, and the model is read back from it.
            return ((OccupancyGroup)((ICommand)new CreateProgrammingModelCommand(this, objectType)).Execute()).ProgrammingModel;
        }

        /// <summary>
        /// This method creates a new simple conditional programming model for the given variable.
        /// </summary>
        /// <param name="associatedVariableObject">The variable the conditional programming is based on</param>
        /// <returns>It returns the created programming node</returns>
        public ProgrammingModel CreateSimpleConditionalProgrammingModel(Variable associatedVariableObject) {
            // Same pattern as CreateProgrammingModel; the command calls
            // CreateSimpleConditionalProgrammingModelInternal.
            return ((OccupancyGroup)(((ICommand)new CreateSimpleConditionalProgrammingModelCommand(this, associatedVariableObject)).Execute())).ProgrammingModel;
        }

        internal ProgrammingModel CreateProgrammingModelInternal(ObjectType objectType) {
            ProgrammingModel programmingModel = null;

            // Only WarningLevelProgrammingModel goes to the warning container; every other type is
            // treated as an occupancy model.
            if (objectType == (ObjectType.WarningLevelProgrammingModel)) {
                programmingModel = this.CreateWarningLevelProgrammingModel(objectType);
            }
            else {
                programmingModel = this.CreateOccupancyProgrammingModel(objectType);
            }

            return programmingModel;
        }

        private ProgrammingModel CreateWarningLevelProgrammingModel(ObjectType objectType) {
            // Nothing changes when a warning model of the requested type already exists. Otherwise
            // a new local model is created, the warning level is reset to the default, and a
            // WarningLevelProgrammingModelView change is raised.
            if ((this.WarningLevelProgrammingModel == null) || (this.WarningLevelProgrammingModel.ObjectType != objectType)) {
                this.WarningLevelProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                this.WarningLevel = OccupancyGroup.DefaultWarningLevelForAthena;
                this.WarningLevel = OccupancyGroup.DefaultWarningLevelForAthena;
                this.RaisePropertyChangeAndMarkDirty("WarningLevelProgrammingModelView");
            }
            return WarningLevelProgrammingModel;
        }

        private ProgrammingModel CreateOccupancyProgrammingModel(ObjectType objectType) {
            // A new model replaces one of a different type. An existing model of the same type is
            // returned unchanged.
            if ((this.ProgrammingModel == null) || (this.ProgrammingModel.ObjectType != objectType)) {
                {
                    this.ProgrammingModelContainer.CreateNewLocalProgrammingModel(objectType);
                    // Products failing IsQuantumOrMyRoomProduct get both levels set to OccOn
                    // through the setters, matching what InitializeFromDatabase does on load.
                    if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) {
                        this.OccupiedLevel = (int)(OccupancyScenes.OccOn);
                        this.UnoccupiedLevel = (int)(OccupancyScenes.OccOn);
                    }
                    else {
                        AdvancedConditionalProgrammingModel advancedConditionalProgrammingModel = this.ProgrammingModel as AdvancedConditionalProgrammingModel;
                        // Default occupied and unoccupied preset assignments are added only to an
                        // advanced conditional model, outside a paste, and when the group has a
                        // member area.
                        if (advancedConditionalProgrammingModel != null && !ClipboardContext.Instance.IsPasteInProgress && this.FirstAssociatedArea != null) {
                            advancedConditionalProgrammingModel.AddOccupiedandUnoccupiedPresetAssignments();
                        }
                    }
                    this.RaisePropertyChangeAndMarkDirty("ProgrammingModel");
                }
            }
            return this.ProgrammingModel;
        }

        internal ProgrammingModel CreateSimpleConditionalProgrammingModelInternal(Variable variableObject) {
            // The product check chooses the overload that passes the scene controller model type.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3()) {
                this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject, Infrastructure.DomainObjectFramework.ObjectType.SceneControllerProgrammingModel);
            }
            else {
                this.ProgrammingModelContainer.CreateNewLocalSimpleConditionalProgrammingModel(variableObject);
            }
            // The change is raised after the container has created the new model, so listeners see
            // it.
            this.RaisePropertyChangeAndMarkDirty("ProgrammingModel");
            return this.ProgrammingModel;
        }

        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType) {
            // For the group state, the operands are Occupied and Unoccupied when the first member
            // area has an occupancy input or a direct sensor is an occupancy sensor; otherwise
            // only Unoccupied. Other properties go to the base class.
            if (propertyEnum == RuntimePropertyNumberEnum.OccupancyGroupState) {
                IList<Object> operandValue = new List<Object>();
                if (this.FirstAssociatedArea != null && HasOccupancySensor(this.GetMembers()[0])) {
                    operandValue.Add(OccupancyStatusEnum.Occupied);
                }
                else if (this.GetAssociatedOccupancySensors().Any( (sensor) => sensor.SensorTypes.IsOccupancySensor() ) ) {
                    operandValue.Add(OccupancyStatusEnum.Occupied);
                }
                operandValue.Add(OccupancyStatusEnum.Unoccupied);
                return new EnumBasedConditionOperand(operandValue);
            }
            return base.GetConditionOperandValue(propertyEnum, conditionType);
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID) {
            // The parent is stored as its id together with the fetch function for its type. Two
            // sensor object types share Sensor.Fetch, and any other type throws InvalidParent.
            switch (parentObjectType) {
                case ObjectType.Project: {
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
                        break;
                    }
                case ObjectType.ProcessorSystem: {
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ProcessorSystem.Fetch));
                        break;
                    }
                case ObjectType.PremOcpPh7SensorSlim:
                case ObjectType.OccupancySensor: {
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
                        break;
                    }
                default: {
                        throw new BelridorInvalidArgumentException(BelridorInvalidArgumentException.BelridorErrorConstants.InvalidParent, new object[] { parentObjectType, ObjectType });
                    }
            }
        }

        private AreaBasedAssignableObject AssignableObjectHelper {
            get {
                // Created on first use, by the first event subscription or the first area
                // notification.
                if (assignableObjectHelper == null) {
                    assignableObjectHelper = new AreaBasedAssignableObject(this);
                }
                return assignableObjectHelper;
            }
        }

        /// <summary>
        /// Get Associated Areas
        /// </summary>
        /// <returns>The associated areas.</returns>
        public ReadOnlyCollection<Area> GetAssociatedAreas() {   //MEN-7799 - this is used for Driving Occ group only.
            // The members are copied into a new list, so later changes to the members do not show
            // up in the returned collection.
            List<Area> associatedAreas = new List<Area>();
            associatedAreas.AddRange(this.AssociatedMembers());
            return associatedAreas.AsReadOnly();
        }

        /// <summary>
        /// Event occurs when area is Associated with occupancy group
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent {
            // Subscriptions are stored on the helper, which the property creates on the first
            // subscription.
            add {
                AssignableObjectHelper.AreaAssociatedEvent += value;
            }
            remove {
                AssignableObjectHelper.AreaAssociatedEvent -= value;
            }
        }

        /// <summary>
        /// Event occurs when area is UnAssociated With Occupancy Group.
        /// </summary>
        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent {
            add {
                AssignableObjectHelper.AreaUnAssociatedEvent += value;
            }
            remove {
                AssignableObjectHelper.AreaUnAssociatedEvent -= value;
            }
        }

        /// <summary>
        ///  This method must be called whenever area is associated with an OccupancyGroup 
        /// </summary>
        /// <param name="area">The associated area.</param>
        public void OnAreaAssociated(Area area) {
            // The notification is forwarded to the helper, which raises AreaAssociatedEvent to the
            // subscribers it holds.
            AssignableObjectHelper.OnAreaAssociated(area);
        }

        /// <summary>
        /// This method must be called whenever area is UnAssociated with an OccupancyGroup
        /// </summary>
        /// <param name="area">The unassociated area.</param>
        public void OnAreaUnAssociated(Area area) {
            // The notification is forwarded to the helper, which raises AreaUnAssociatedEvent.
            AssignableObjectHelper.OnAreaUnAssociated(area);
        }


        /// <summary>
        /// The value is computed by CalculateCurrentAssociatedAreasControlType. Both is returned
        /// only when Sensor areas and AfterHours areas coexist and there is no direct sensor.
        /// </summary>
        public enum AssociatedAreasControl {
            None = 0,
            Sensor = 1,   //MEN3.x - Deprecate this value.Because associated areas won't have the Sensor Control type
            AfterHours = 2,
            Both = 3,
            // members named by 007, written here; numbers not in the first commit
            NOT_SET = 4,
            // named by 033 (ModelViews), written here; numbers not in the first commit
            CoverageZone = 5
        }
    }
}
