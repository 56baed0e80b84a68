//////////////////////////////////////////////////////////////////////////////
//
// File name    : Domain.cs
// Contents     : Implementation of the class 'Domain'
//
//////////////////////////////////////////////////////////////////////////////

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is the top-level class for most of the processor information, and thus every processor has its own.
    /// </summary>
    public partial class Domain : ConditionDomainObjectBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IInstanceDataProvider<DomainInstanceData>
    {
        #region Member Variables

        #region Public Constants
        
        /// <summary>
        /// The maximum value for AfterHoursTimeout
        /// </summary>
        public const int MaxAfterHoursTimeout = 255;

        /// <summary>
        /// The maximum value for WarningLevelTimeout.
        /// </summary>
        public const int MaxWarningLevelTimeout = 15;

        /// <summary>
        /// The Max value of SensorTimeout
        /// </summary>
        public const int MaxSensorTimeout = 300;  // 5 minutes

        /// <summary>
        /// The Min value of AfterHoursTimeout
        /// </summary>
        public const int MinAfterHoursTimeout = 0;

        /// <summary>
        /// The min value of AfterHoursTimeout
        /// </summary>
        public const int MinAfterHoursTimeoutQMerge = 1;

        /// <summary>
        /// The minimum allowed Subnet Address.
        /// </summary>
        public const ushort MinSubnetAddress = 1;

        /// <summary>
        /// The Min value of SensorTimeout
        /// </summary>
        public const int MinSensorTimeout = 0;

        /// <summary>
        /// The minimum value for DaliEmergencyTestTimeout.
        /// </summary>
        public const ushort MinDaliEmergencyFunctionTestTimeoutInMinutes = 2;

        /// <summary>
        /// The maximum value for DaliEmergencyTestTimeout.
        /// </summary>
        public const ushort MaxDaliEmergencyFunctionTestTimeoutInMinutes = ushort.MaxValue; // Hex Value: 0xFFFF

        /// <summary>
        /// The default value for DaliEmergencyFunctionTestTimeout attribute.
        /// </summary>
        public const ushort DefaultDaliEmergencyFunctionTestTimeoutInMinutes = 1 * 24 * 60;   // 1 day.

        /// <summary>
        /// The minimum value for DaliEmergencyDurationTestTimeout.
        /// </summary>
        public const ushort MinDaliEmergencyDurationTestTimeoutInMinutes = 1 * 60; // 1 hour

        /// <summary>
        /// The maximum value for DaliEmergencyDurationTestTimeout.
        /// </summary>
        public const ushort MaxDaliEmergencyDurationTestTimeoutInMinutes = ushort.MaxValue - 15; // Hex: 0xFFF0

        /// <summary>
        /// The default value for DaliEmergencyDurationTestTimeout attribute.
        /// </summary>
        public const ushort DefaultDaliEmergencyDurationTestTimeoutInMinutes = 7 * 24 * 60;  // 7days

        /// <summary>
        /// The Min value for OccupancyLevel
        /// </summary>
        public const int  MinOccupancyLevel = 0;

        /// <summary>
        /// The Max value for OccupancyLevel
        /// </summary>
        public const int MaxOccupancyLevel = 100;

        /// <summary>
        /// The default AfterHoursTimeout value.
        /// </summary>
        public const int DefaultAfterHoursTimeoutForQuantum = 55;

        /// <summary>
        /// The default AfterHoursTimeout value.
        /// </summary>
        public const int DefaultAfterHoursTimeout = 0;

        /// <summary>
        /// The Default value of SensorTimeout
        /// </summary>
        public const int DefaultSensorTimeout = 0;

        /// <summary>
        /// The default value for OccupiedLevel
        /// </summary>
        public const int DefaultOccupiedLevel = 65297;

        /// <summary>
        /// The default value for UnoccupiedLevel
        /// </summary>
        public const int DefaultUnoccupiedLevel = 0;

        /// <summary>
        /// The default value for UnoccupiedLevelForQuantum
        /// </summary>
        public const int DefaultUnoccupiedLevelForQuantum = 65296;

        /// <summary>
        /// The default value for occupancy group precondition for domain.
        /// </summary>
        public const bool DefaultOccupancyGroupPreCondition = false;

        /// <summary>
        /// Facility Behavior of Manual TimeOut For WireSensors
        /// </summary>
        public const int DefaultManualTimeOutForWiredSensors = 8;

        /// <summary>
        /// Facility Behavior of Manual TimeOut For WireScreamingCowbirdSensors
        /// </summary>  
        public const int DefaultManualTimeOutForWiredScreamingCowbirdSensors = 15;

        /// <summary>
        /// Facility Behavior of Manual TimeOut For Athena Wireless IOx Dougle Node based Sensors
        /// </summary>  
        public const int DefaultManualTimeOutForAthenaWirelessNodeSensors = 15;

        /// <summary>
        /// Facility Behavior of Manual TimeOut For RFSensors.
        /// </summary>  
        public const int DefaultManualTimeOutForRFSensors = 15;

        /// <summary>
        /// Maximum value of the setting "Override Behavior of a Manual-On Sensor on a Wired Loop"
        /// </summary>
        public const int MaxManualTimeOutForWiredSensors = 30;

        /// <summary>
        /// Value for Total Timeout to enable or disable total timer when all sensors are off
        /// </summary>
        public const int DefaultTotalTimeoutForOccupancy = 15;

        /// <summary>
        /// Value for Total Timeout to enable or disable total timer when all sensors are off
        /// </summary>
        public const int DefaultTotalTimeoutForOccupancyForWiredSensors = 8;

        /// <summary>
        /// Default value for NotificationDelayInMins
        /// </summary>
        public const byte DefaultFailureNotificationDelay = 2;  // 2 mins

        #endregion Public Constants

        #region Private Constants
        /// <summary>
        /// Maximum supported TestGroupNumber for DALI Emergency Testing Groups.
        /// </summary>
        private const uint MaxDaliEmergencyTestGroupCount = 7u;

        #endregion Private Constants

        #region Private Member Variables

        /// <summary>
        /// Starts at DaylightingDefinitionLevel.AT_THIS_NODE. It is the only daylighting field in
        /// this block with a non-default initializer; the daylighting bools and lists below start
        /// at false or null.
        /// </summary>
        private DaylightingDefinitionLevel daylightingPropertiesDefinitionLevel = DaylightingDefinitionLevel.AT_THIS_NODE;
        /// <summary>
        /// Like the other child collections declared here, this list has no initializer. The
        /// reference is null until something assigns it, so a read before that gets null rather
        /// than an empty list.
        /// </summary>
        private TimeClockModeList childTimeClockModes;
        /// <summary>
        /// A single TimeClock held apart from childTimeClocks. It starts null like every other
        /// object reference without an initializer.
        /// </summary>
        private TimeClock vacationModeTimeClock;
        private OccupancyGroupList childOccupancyGroups;
        private LinkList childLinks;
        private DaylightingGroupList childDaylightingGroups;
        private IRControlGroupList childIRControlGroups;
        private DomainModeList childDomainModes;
        /// <summary>
        /// globalPresets and macroPresets share the PresetList type but are separate fields. Their
        /// type does not tell the two kinds of preset apart, so keep them distinct when editing.
        /// </summary>
        private PresetList globalPresets;
        private PresetList macroPresets;
        private ProcessorSystemList childProcessorSystems;
        private DaylightingSetPointDefinitionList childDaylightingSetPointDefinitions;
        private TimeClockList childTimeClocks;
        private FacadeList childFacades;
        private NaturalLightOptimizerList childNaturalLightOptimizer;
        /// <summary>
        /// Starts false, as every bool field here without an initializer does.
        /// </summary>
        private bool setPointsInSync;
        private ProgrammingModelList globalProgrammingModels;
        /// <summary>
        /// Starts at 0, which equals DefaultUnoccupiedLevel. DefaultUnoccupiedLevelForQuantum
        /// (65296) is not used by this initializer.
        /// </summary>
        private int unoccupiedLevel;
        private bool gracePeriod;
        private bool preCondition;
        /// <summary>
        /// Starts at 0, equal to both DefaultSensorTimeout and MinSensorTimeout. With
        /// MaxSensorTimeout, the constants give this value the range 0 to 300.
        /// </summary>
        private int sensorTimeout;
        /// <summary>
        /// Starts at 0, matching DefaultAfterHoursTimeout and MinAfterHoursTimeout, with
        /// MaxAfterHoursTimeout at 255. MinAfterHoursTimeoutQMerge gives a lower bound of 1, and
        /// DefaultAfterHoursTimeoutForQuantum is 55; neither of these is used by this initializer.
        /// </summary>
        private int afterHoursTimeout;
        /// <summary>
        /// Starts at 0. MaxWarningLevelTimeout sets the upper limit at 15, and no separate minimum
        /// or default constant is declared for this value.
        /// </summary>
        private int warningLevelTimeout;
        private bool stopQSShadesIfMoving;
        private bool ecoSystemLimitedRestrike;
        private bool daylightingAlwaysEnabled;
        private bool daylightingToOff;
      
        /// <summary>
        /// A single-child holder rather than a list. Like rootAreaSingleChild,
        /// systemTimeClockSingleChild and deviceFirmwareUpdateScheduleSingleChild, it starts null.
        /// </summary>
        private HyperionInfoSingleChild hyperionInfoSingleChild;
        private SequenceList childSequences;
        /// <summary>
        /// One of the few fields given a non-default starting value: true.
        /// </summary>
        private bool isEmergencyGroupDefinitionAutomatic = true;
        /// <summary>
        /// Function tests and duration tests keep separate recurrence fields, both starting at
        /// Weekly. Changing one leaves the other unchanged.
        /// </summary>
        private EmergencyTestRecurrence functionTestRecurrence = EmergencyTestRecurrence.Weekly;
        private EmergencyTestRecurrence durationTestRecurrence = EmergencyTestRecurrence.Weekly;
        /// <summary>
        /// Initialized from DefaultDaliEmergencyDurationTestTimeoutInMinutes: 7 * 24 * 60 = 10080
        /// minutes. That lies within the duration-test range of 60
        /// (MinDaliEmergencyDurationTestTimeoutInMinutes) to 65535 - 15 = 65520
        /// (MaxDaliEmergencyDurationTestTimeoutInMinutes).
        /// </summary>
        private ushort daliEmergencyDurationTestTimeout = DefaultDaliEmergencyDurationTestTimeoutInMinutes;    // Hex: 0x2760
        /// <summary>
        /// Initialized from DefaultDaliEmergencyFunctionTestTimeoutInMinutes: 1 * 24 * 60 = 1440
        /// minutes. That lies within the function-test range of 2 to 65535, and the upper bound is
        /// ushort.MaxValue, the largest value this field's type can hold.
        /// </summary>
        private ushort daliEmergencyFunctionTestTimeout = DefaultDaliEmergencyFunctionTestTimeoutInMinutes;    // Hex: 0x05A0
        /// <summary>
        /// Starts at EmergencyProlongTimeEnum.TWELVE.
        /// </summary>
        private EmergencyProlongTimeEnum daliEmergencyProlongTime = EmergencyProlongTimeEnum.TWELVE;
        /// <summary>
        /// A TimeClock kept separate from both childTimeClocks and vacationModeTimeClock. It starts
        /// null.
        /// </summary>
        private TimeClock daliEmergencyTestingSystemTimeclock;
        /// <summary>
        /// Starts false. It is a stored flag and is not derived from childDaliEmergencyTestGroups
        /// by this declaration.
        /// </summary>
        private bool doDaliEmergencyTestGroupsHaveAssignedDaliEmergencySWLC;
        /// <summary>
        /// The explicit false is the same value a bool field receives by default, so removing the
        /// initializer would not change behaviour.
        /// </summary>
        private bool isBACNetSettingEnabled = false;
        /// <summary>
        /// The private constant MaxDaliEmergencyTestGroupCount (7) is the largest TestGroupNumber
        /// supported for the groups held in this list.
        /// </summary>
        private DaliEmergencyTestGroupList childDaliEmergencyTestGroups;
        private NaturalLightOptimizerShowList childNaturalLightOptimizerShows;
        /// <summary>
        /// A single-child holder for the root area reference. It starts null until assigned.
        /// </summary>
        private RootAreaSingleChild rootAreaSingleChild;
        private VariableList childVariables;        
        private SystemTimeClockSingleChild systemTimeClockSingleChild;      
        private HyperionOverrideSettingsList childHyperionOverrideSettings;
        /// <summary>
        /// Nullable, so holding no value stays distinct from an id of 0. It starts null.
        /// </summary>
        private uint? nextObjectId = null;
        private DummyFacingDirectionSingleChild dummyFacingDirectionForIndicatingMultiple;
        private SpaceTypeList childSpaceTypes;
        private bool seenzaCompatibilityMode;
        /// <summary>
        /// A nullable count that starts null, so an unset count stays distinct from a count of
        /// zero.
        /// </summary>
        private uint? gcuCount;
        private DeviceFirmwareUpdateScheduleSingleChild deviceFirmwareUpdateScheduleSingleChild;
        /// <summary>
        /// A plain List&lt;TimeClock&gt; rather than a TimeClockList like childTimeClocks. It is
        /// explicitly null at construction.
        /// </summary>
        private List<TimeClock> timeClockAccessList = null;
        /// <summary>
        /// Starts null. Its type, DomainRuntimeDomainObject, comes from the RuntimeDomainObjects
        /// namespace imported at the top of the file.
        /// </summary>
        private DomainRuntimeDomainObject runtimeDomain = null;
        /// <summary>
        /// Written with its full namespace because Belridor.Gulliver.DomainObjects.Alerts is not
        /// among this file's using directives.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.Alerts.UserAreaAlertConfigurationList childUserAreaAlertConfigurations;
        /// <summary>
        /// Like the other child lists, it has no initializer and starts null.
        /// </summary>
        private IntegrationCommandSetList childIntegrationCommandSets;
        #endregion Private Member Variables

        #endregion Member Variables
    }
}
