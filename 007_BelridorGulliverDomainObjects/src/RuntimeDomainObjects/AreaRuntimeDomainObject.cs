/*
 * Runtime state for one area, whether a leaf room or a group of areas, is held as a set of runtime
 * property objects, each registered with a property number. Server values arrive through Update,
 * which switches on that number and stores the value in the matching property; getters read those
 * stored values and setters write through the property objects, some also changing the Area domain
 * object. For totals over the area tree, PrepareCompositeMonitorIdentifier builds a tree of
 * monitor identifiers by recursing into child areas and adding switch legs, zones, enclosures or
 * variables at the bottom, using id lists read from the database and cached per instance. Identify
 * flashing, variable state changes and go-to-load-state are sent as device commands. Many members
 * branch on IsLeaf, so the same call can store a value, fan out to leaf descendants, return null
 * or throw depending on where the area sits.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Occupancy;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using System.Linq;
using System.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Threading;
using System.Text.RegularExpressions;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Runtime wrapper around one Area. It keeps a runtime property object for each monitored or
    /// controlled value and routes incoming values, outgoing changes and composite monitor requests
    /// through them. Leaf areas hold values that come straight from their own devices. Non-leaf
    /// areas mostly report values combined from their children through the composite identifiers
    /// built further down.
    /// </summary>
    public class AreaRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty, IGotoLoadRuntimeDomainObject
    {
        /// <summary>
        /// Occupancy and trim settings. Each one also sets PropertyNameInDO to the same constant,
        /// so the runtime name and the domain object property name stay in step, and the occupancy
        /// ones set SendToAllSystems.
        /// </summary>
        private ControllableRuntimeProperty<ushort> highEnd;
        private ControllableRuntimeProperty<ushort> lowEnd;
        private ControllableRuntimeProperty<ushort?> occupiedLevel;
        private ControllableRuntimeProperty<ushort?> unoccupiedLevel;
        private ControllableRuntimeProperty<ushort?> sensorTimeout;
        private ControllableRuntimeProperty<byte?> afterHoursTimeout;
        private ControllableRuntimeProperty<byte?> warningLevelTimeout;
        /// <summary>
        /// Map from variable id to active state id. It is filled only by Update and is turned into
        /// Variable and VariableState objects by the ActiveVariablesState getter.
        /// </summary>
        private MonitorableRuntimeProperty<Dictionary<uint, uint>> activeVariablesState;

        /// <summary>
        /// These names are passed as the property name and as PropertyNameInDO. Renaming one
        /// changes both the runtime name and the domain object property it binds to.
        /// </summary>
        private const string HIGHENDPROPERTYNAME = "HighEnd";
        private const string LOWENDPROPERTYNAME = "LowEnd";
        private const string OCCUPIEDLEVELPROPERTYNAME = "OccupiedLevel";
        private const string UNOCCUPIEDLEVELPROPERTYNAME = "UnoccupiedLevel";
        private const string SENSORTIMEOUTPROPERTYNAME = "SensorTimeout";
        private const string AFTERHOURSTIMEOUTPROPERTYNAME = "AfterHoursTimeout";
        private const string WARNINGLEVELTIMEOUTPROPERTYNAME = "WarningLevelTimeout";
        private const string OCCUPANCYACTIVESTATEPROPERTYNAME = "OccupancyActiveState";
        /// <summary>
        /// The runtime property is named OccupancyActiveState, but its PropertyNameInDO uses this
        /// constant, so on the domain object it binds to OccupancyProgrammingType.
        /// </summary>
        private const string OCCUPANCYACTIVESTATEATDOMAINOBJECTPROPERTYNAME = "OccupancyProgrammingType";
        //Monitorable Properties
        private ControllableMonitorableRuntimeProperty<LightLevelInfo> lightLevel;
        /// <summary>
        /// Registered under the same LightLevel property number as lightLevel. LoadStateLevel is
        /// built from zone levels, while LightLevel is built from switch leg controller levels.
        /// </summary>
        private MonitorableRuntimeProperty<LightLevelInfo> loadStateLevel;
        private readonly MonitorableRuntimeProperty<byte?> currentVibrancy;
        private readonly MonitorableRuntimeProperty<ushort?> currentCCT;
        private MonitorableRuntimeProperty<uint?> areaPower;
        private MonitorableRuntimeProperty<uint?> areaMaxPower;
        private MonitorableRuntimeProperty<uint?> hvacPower;
        private MonitorableRuntimeProperty<uint?> maxDimmableLoad;
        /// <summary>
        /// Savings split by strategy. For leaf areas it comes from the area's
        /// PowerAndEnergySavingsData; non-leaf areas sum their children's values.
        /// </summary>
        private MonitorableRuntimeProperty<EnergySavingsByStrategyMap> energySavingsByStrategy;        
        private ControllableMonitorableRuntimeProperty<DaylightingStateEnum> daylightingState;
        private ControllableRuntimeProperty<FadeTime> fadeTime;        
        private ControllableMonitorableRuntimeProperty<uint> targetSetPoint;
        private ControllableRuntimeProperty<DelayTimeToOffEnum> delayTimeToOff;        
        private MonitorableRuntimeProperty<bool> isOn;
        private MonitorableRuntimeProperty<bool> areaLightingState;
        private ControllableMonitorableRuntimeProperty<SelectSceneInfo> selectedScene;
        /// <summary>
        /// Failed lamp count. For every area it is built from child areas plus the lamp fail counts
        /// of this area's switch leg controllers.
        /// </summary>
        private MonitorableRuntimeProperty<ushort?> numberOfLampsFailed;
        /// <summary>
        /// Created with a different constructor overload for leaf and non-leaf areas. Leaf areas
        /// report this value directly, and non-leaf areas average it over their children.
        /// </summary>
        private MonitorableRuntimeProperty<sbyte?> currentLoadShedAmount;
        private ControllableMonitorableRuntimeProperty<byte> goalLoadShedAmount;
        private ControllableMonitorableRuntimeProperty<byte> loadSheddingAllowed;
        private MonitorableRuntimeProperty<uint?> nonLoadSheddingPower;
        /// <summary>
        /// The data object is what HyperionEnableState writes. The enum beside it is the monitored
        /// result, computed from that data by its composite identifier.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<HyperionEnableStateData> hyperionEnableStateData;
        private ControllableMonitorableRuntimeProperty<HyperionEnableStateEnum> hyperionEnableState;
        private MonitorableRuntimeProperty<ushort> hyperionReenableTime;
        private MonitorableRuntimeProperty<VerificationStateInfo> timeClockVerificationState;
        private ControllableRuntimeProperty<uint?> verifiedTimeClock;
        private ControllableRuntimeProperty<ushort?> sensorThreshold;
        private ControllableMonitorableRuntimeProperty<ushort?> lampsNearingEndOfLife;
        private ControllableMonitorableRuntimeProperty<uint?> lampHoursUsed;        
        /// <summary>
        /// Localized string reader. SelectedSceneName uses it for the "none" label.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        private ControllableMonitorableRuntimeProperty<ulong?> lampSettings;
        /// <summary>
        /// Periodic timer that repeats the flash identify command. It is created by the Identify
        /// setter and disposed when Identify is set to any value other than Flash.
        /// </summary>
        private Timer timerForFlashing;
        /// <summary>
        /// Time the current flash began. SendIdentifyCommand compares against it to stop flashing
        /// after 30 minutes.
        /// </summary>
        private DateTime flashStartTime = DateTime.Now;
        /// <summary>
        /// Sixteen setpoint slots. Slot n holds the processor value for daylighting setpoint number
        /// n−1, so number 0 maps to targetSetPoint1 and number 15 maps to targetSetPoint16.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint1;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint2;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint3;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint4;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint5;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint6;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint7;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint8;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint9;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint10;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint11;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint12;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint13;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint14;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint15;
        private ControllableMonitorableRuntimeProperty<ushort?> targetSetPoint16;
        private ControllableRuntimeProperty<byte> gain;
        /// <summary>
        /// Device response summaries. They are built per enclosure by
        /// AddProcessorPanelChildCompositeMoniter and refreshed on demand by the Refresh methods.
        /// </summary>
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecievedForAllConnectedDevices;
        private MonitorableRuntimeProperty<uint> numberOfDeviceFailure;
        private ControllableRuntimeProperty<uint?> lampLifeExpectancy;
        private ControllableRuntimeProperty<ushort?> lampPreWarningTime;
        /// <summary>
        /// Decoded halves of the packed LampSettings value. Only UpdateLampSettings writes them, so
        /// they stay null until a LampSettings value arrives.
        /// </summary>
        private uint? lampLifeExpectancyValue;
        private ushort? lampPreWarningTimeValue;
        /// <summary>
        /// alertCount is created in the constructor. systemAlertCount and leafAlertCount are
        /// created lazily by their getters, and only for root and leaf areas respectively.
        /// </summary>
        private MonitorableRuntimeProperty<AlertCountMap> alertCount;
        private MonitorableRuntimeProperty<AlertCountMap> systemAlertCount;
        /// <summary>
        /// Update writes to this field when a LeafAlertCount value arrives. The LeafAlertCount
        /// getter creates the property object on its first call for a leaf area.
        /// </summary>
        private MonitorableRuntimeProperty<AlertCountMap> leafAlertCount;
        private MonitorableRuntimeProperty<uint?> powerUsageBySquareFeet;
        private MonitorableRuntimeProperty<uint?> squareFeet;
        private MonitorableRuntimeProperty<PowerAndEnergySavingsData> powerAndEnergySavingsData;
        private MonitorableRuntimeProperty<uint?> failedBallastsCount;
        private ControllableRuntimeProperty<OccupancyActiveStateEnum> occupancyActiveState;
        private MonitorableRuntimeProperty<ushort?> maxSunlightPenetration;
        private MonitorableRuntimeProperty<ushort?> workSurfaceHeight;
        private MonitorableRuntimeProperty<ushort?> manualOverrideTimeout;
        private MonitorableRuntimeProperty<ushort?> minTimeBetweenShadeMovements;
        private MonitorableRuntimeProperty<float?> spaceUtilization;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedDevicesWithoutBallasts;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedBallasts;

        private MonitorableRuntimeProperty<float?> meterPowerUsagePercentage;
        private MonitorableRuntimeProperty<GPDRoomStatusEnum> gpdRoomStatus;
        private MonitorableRuntimeProperty<RoomAutomationStateEnum> roomAutomationState;
        private MonitorableRuntimeProperty<DoNotDisturbModeEnum> doNotDisturbMode;
        /// <summary>
        /// Lazily filled caches of object ids grouped by object type, read once per instance from
        /// stored procedures. They are never refreshed, so later changes in the database are not
        /// seen by this instance.
        /// </summary>
        private Dictionary<ObjectType, List<uint>> switchLegControllerIds;
        private Dictionary<ObjectType, List<uint>> zoneIdObjectTypeMap;
        private Dictionary<ObjectType, List<uint>> nonNightLightSWLCIds;

        /// <summary>
        /// Builds every runtime property in a fixed order, subscribes to the occupancy group's
        /// change events, then seeds a few values from the domain object. Several properties use a
        /// different constructor overload for leaf and non-leaf areas.
        /// </summary>
        internal AreaRuntimeDomainObject(Area domainObject)
            : base(domainObject)
        {
            // Only checks that the argument is not null; the parameter is already typed as Area.
            Trace.Assert(domainObject != null, "DomainObject should be of Type Area");
            //Monitorable Properties
            daylightingState = new ControllableMonitorableRuntimeProperty<DaylightingStateEnum>(true, "DaylightingState", ConfigurationPropertyNumberEnum.DaylightingState, this, ActivityType.SetPriorityDaylightingEnabled);
            // Hyperion state data and its derived enum are separate property objects. The enum is
            // later computed from the data through the HyperionEnableState composite.
            hyperionEnableStateData = new ControllableMonitorableRuntimeProperty<HyperionEnableStateData>("HyperionEnableStateData", RuntimePropertyNumberEnum.HyperionEnableStateData, this);
            hyperionEnableState = new ControllableMonitorableRuntimeProperty<HyperionEnableStateEnum>(false, "HyperionEnableState", RuntimePropertyNumberEnum.HyperionEnableState, this);
            hyperionReenableTime = new MonitorableRuntimeProperty<ushort>("HyperionReenableTime", RuntimePropertyNumberEnum.HyperionReenableTime, this);
            // The only property here that sends a go-to-level activity. The LightLevel setter
            // writes to it.
            lightLevel = new ControllableMonitorableRuntimeProperty<LightLevelInfo>(true, "CurrentLightLevel", RuntimePropertyNumberEnum.LightLevel, this, ActivityType.GoToLightLevel);
            // Reuses the LightLevel number under the name LightLevel, but LoadStateLevel reads it
            // as the zone-based level.
            loadStateLevel = new MonitorableRuntimeProperty<LightLevelInfo>(true, "LightLevel", RuntimePropertyNumberEnum.LightLevel, this);
            currentVibrancy = new MonitorableRuntimeProperty<byte?>(true, "CurrentVibrancy", RuntimePropertyNumberEnum.CurrentVibrancy, this);
            currentCCT = new MonitorableRuntimeProperty<ushort?>(true, "CurrentCCT", RuntimePropertyNumberEnum.CurrentCCT, this);
            areaPower = new MonitorableRuntimeProperty<uint?>(false, "Power", RuntimePropertyNumberEnum.AreaPower, this);
            areaMaxPower = new MonitorableRuntimeProperty<uint?>(false, "MaxPower", RuntimePropertyNumberEnum.MaxPower, this);
            hvacPower = new MonitorableRuntimeProperty<uint?>(false, "HVACPower", RuntimePropertyNumberEnum.HVACPower, this);
            maxDimmableLoad = new MonitorableRuntimeProperty<uint?>(false, "MaxDimmableLoad", RuntimePropertyNumberEnum.MaxDimmableLoad, this);
            energySavingsByStrategy = new MonitorableRuntimeProperty<EnergySavingsByStrategyMap>(false, "EnergySavings", RuntimePropertyNumberEnum.EnergySavingsByStrategy, this);
            powerUsageBySquareFeet = new MonitorableRuntimeProperty<uint?>(false, "PowerUsageBySquareFeet", RuntimePropertyNumberEnum.PowerUsageBySquareFeet, this);
            squareFeet = new MonitorableRuntimeProperty<uint?>("SquareFeet", RuntimePropertyNumberEnum.SquareFeet, this);
            fadeTime = new ControllableRuntimeProperty<FadeTime>(true, "FadeTime", ConfigurationPropertyNumberEnum.FadeTime, this, ActivityType.DynamicFadeTime);            
            targetSetPoint = new ControllableMonitorableRuntimeProperty<uint>(true, "TargetSetPoint", RuntimePropertyNumberEnum.TargetSetPointLevel, this, ActivityType.SetActiveTargetSetPoint);
            delayTimeToOff = new ControllableRuntimeProperty<DelayTimeToOffEnum>(true, "DelayTimeToOff", ConfigurationPropertyNumberEnum.DelayTimeToOff, this, ActivityType.DynamicDTO);
            selectedScene = new ControllableMonitorableRuntimeProperty<SelectSceneInfo>(true, "SelectedScene", RuntimePropertyNumberEnum.SelectedScene, this, ActivityType.SelectedScene);
			// Leaf areas get the overload without the leading flag; non-leaf areas pass false. The
			// same split is used below for lamps nearing end of life, alert count, and power and
			// energy savings data.
			if(domainObject.IsLeaf)
            {
				currentLoadShedAmount = new MonitorableRuntimeProperty<sbyte?>("CurrentLoadShedAmount", RuntimePropertyNumberEnum.CurrentLoadShedAmount, this);
            }
            else
            {
				currentLoadShedAmount = new MonitorableRuntimeProperty<sbyte?>(false, "CurrentLoadShedAmount", RuntimePropertyNumberEnum.CurrentLoadShedAmount, this);
            }

            // isOn is only written by Update. The IsOn setter never touches it and instead drives
            // LightLevel.
            isOn = new MonitorableRuntimeProperty<bool>(false, "IsOn", RuntimePropertyNumberEnum.IsOn, this);
            areaLightingState = new MonitorableRuntimeProperty<bool>(true, "AreaLightingState", RuntimePropertyNumberEnum.AreaLightingState, this);            
            numberOfLampsFailed = new MonitorableRuntimeProperty<ushort?>(false, "NumberOfLampsFailed", RuntimePropertyNumberEnum.AreaNumberOfLampsFailed, this);
            // The PropertyNameInDO names differ here: goal shed amount binds to GoalLoadShedAmount
            // and allowed binds to LoadShedAllowed, which matches the names passed to
            // area.SetProperty in their setters.
            goalLoadShedAmount = new ControllableMonitorableRuntimeProperty<byte>(true, "GoalLoadShedAmount", ConfigurationPropertyNumberEnum.GoalLoadShedAmount, this, ActivityType.SetLoadSheddingLevel) { PropertyNameInDO = "GoalLoadShedAmount" };
            loadSheddingAllowed = new ControllableMonitorableRuntimeProperty<byte>("LoadSheddingAllowed", ConfigurationPropertyNumberEnum.LoadShedAllowed, this) { PropertyNameInDO = "LoadShedAllowed" };
            nonLoadSheddingPower = new MonitorableRuntimeProperty<uint?>(false, "NonLoadSheddingPower", RuntimePropertyNumberEnum.AreaNonLoadSheddingPower, this);

			// The getter goes through OccupancyGroup, which throws for a leaf area with no
			// assigned occupancy group. Building a runtime object for such an area therefore fails
			// here. Non-leaf areas get null and skip the subscription.
			if(this.OccupancyGroupRuntimeDomainObject != null)
			{
				this.OccupancyGroupRuntimeDomainObject.PropertyChanged += new PropertyChangedEventHandler(OccupancyGroupRuntimeDomainObject_PropertyChanged);
			}
            responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseRecievedForAllConnectedDevices", RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, this);
            responseReceivedForAllConnectedDevicesWithoutBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedDevicesWithoutBallasts", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, this);
            responseReceivedForAllConnectedBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedBallasts", RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, this);
            numberOfDeviceFailure = new MonitorableRuntimeProperty<uint>(false, "NumberOfDeviceFailure", RuntimePropertyNumberEnum.NumberOfDeviceFailure, this);
            timeClockVerificationState = new MonitorableRuntimeProperty<VerificationStateInfo>("TimeClockVerificationState", RuntimePropertyNumberEnum.TimeClockVerificationState, this);
            verifiedTimeClock = new ControllableRuntimeProperty<uint?>("VerifiedTimeClock", ConfigurationPropertyNumberEnum.VerifiedTimeClock, this);
            sensorThreshold = new ControllableRuntimeProperty<ushort?>("SensorThreshold", ConfigurationPropertyNumberEnum.SensorThreshold, this);
            lampLifeExpectancy = new ControllableRuntimeProperty<uint?>("LampLifeExpectancy", ConfigurationPropertyNumberEnum.LampLifeExpectancy, this);
            lampPreWarningTime = new ControllableRuntimeProperty<ushort?>("LampPreWarningTime", ConfigurationPropertyNumberEnum.LampPreWarningTime, this);
            lampHoursUsed = new ControllableMonitorableRuntimeProperty<uint?>("LampHoursUsed", RuntimePropertyNumberEnum.LampHoursUsed, this);
            // Leaf areas report their own count, while non-leaf areas build it by composite from
            // leaf children. PrepareCompositeMonitorIdentifier returns null for leaf areas for the
            // same reason.
            if (domainObject.IsLeaf)
            {
                lampsNearingEndOfLife = new ControllableMonitorableRuntimeProperty<ushort?>("LampsNearingEndOfLife", RuntimePropertyNumberEnum.LampsNearingEndOfLife, this);
            }
            else
            {
                lampsNearingEndOfLife = new ControllableMonitorableRuntimeProperty<ushort?>(false, "LampsNearingEndOfLife", RuntimePropertyNumberEnum.LampsNearingEndOfLife, this);
            }
            // Leaf alert counts are built from the area's own LeafAlertCount, and non-leaf counts
            // from child areas.
            if (domainObject.IsLeaf)
            {
                alertCount = new MonitorableRuntimeProperty<AlertCountMap>("AlertCount", RuntimePropertyNumberEnum.AlertCount, this);
            }
            else
            {
                alertCount = new MonitorableRuntimeProperty<AlertCountMap>(false, "AlertCount", RuntimePropertyNumberEnum.AlertCount, this);
            }
            lampSettings = new ControllableMonitorableRuntimeProperty<ulong?>(false,"LampSettings",ConfigurationPropertyNumberEnum.LampSettings,this);
			// Only leaf areas expose this value; the PowerAndEnergySavingsData getter returns null
			// for non-leaf areas whatever is stored.
			if(domainObject.IsLeaf)
            {
				powerAndEnergySavingsData = new MonitorableRuntimeProperty<PowerAndEnergySavingsData>("PowerAndEnergySavingsData", RuntimePropertyNumberEnum.PowerAndEnergySavingsData, this);
			}
			else
			{
				powerAndEnergySavingsData = new MonitorableRuntimeProperty<PowerAndEnergySavingsData>(false, "PowerAndEnergySavingsData", RuntimePropertyNumberEnum.PowerAndEnergySavingsData, this);
			}

            failedBallastsCount = new MonitorableRuntimeProperty<uint?>(false, "FailedBallastsCount", RuntimePropertyNumberEnum.FailedBallastsCount, this);
            // Only the first setpoint carries an activity type; setpoints 2 to 16 use the plain
            // overload.
            targetSetPoint1 = new ControllableMonitorableRuntimeProperty<ushort?>(true, "Setpoint1", ConfigurationPropertyNumberEnum.TargetSetPoint1, this, ActivityType.ActiveSetPointChanged);
            targetSetPoint2 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint2", ConfigurationPropertyNumberEnum.TargetSetPoint2, this);
            targetSetPoint3 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint3", ConfigurationPropertyNumberEnum.TargetSetPoint3, this);
            targetSetPoint4 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint4", ConfigurationPropertyNumberEnum.TargetSetPoint4, this);
            targetSetPoint5 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint5", ConfigurationPropertyNumberEnum.TargetSetPoint5, this);
            targetSetPoint6 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint6", ConfigurationPropertyNumberEnum.TargetSetPoint6, this);
            targetSetPoint7 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint7", ConfigurationPropertyNumberEnum.TargetSetPoint7, this);
            targetSetPoint8 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint8", ConfigurationPropertyNumberEnum.TargetSetPoint8, this);
            targetSetPoint9 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint9", ConfigurationPropertyNumberEnum.TargetSetPoint9, this);
            targetSetPoint10 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint10", ConfigurationPropertyNumberEnum.TargetSetPoint10, this);
            targetSetPoint11 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint11", ConfigurationPropertyNumberEnum.TargetSetPoint11, this);
            targetSetPoint12 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint12", ConfigurationPropertyNumberEnum.TargetSetPoint12, this);
            targetSetPoint13 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint13", ConfigurationPropertyNumberEnum.TargetSetPoint13, this);
            targetSetPoint14 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint14", ConfigurationPropertyNumberEnum.TargetSetPoint14, this);
            targetSetPoint15 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint15", ConfigurationPropertyNumberEnum.TargetSetPoint15, this);
            targetSetPoint16 = new ControllableMonitorableRuntimeProperty<ushort?>("Setpoint16", ConfigurationPropertyNumberEnum.TargetSetPoint16, this);
            gain = new ControllableRuntimeProperty<byte>("Gain", ConfigurationPropertyNumberEnum.Gain, this);
            // High end and low end trims are write-only from outside; their setters only assign
            // PropertyValue.
            highEnd = new ControllableRuntimeProperty<ushort>(HIGHENDPROPERTYNAME, ConfigurationPropertyNumberEnum.HighEnd, this) { PropertyNameInDO = HIGHENDPROPERTYNAME };
            lowEnd = new ControllableRuntimeProperty<ushort>(LOWENDPROPERTYNAME, ConfigurationPropertyNumberEnum.LowEnd, this) { PropertyNameInDO = LOWENDPROPERTYNAME };
            // Occupied and unoccupied levels are registered under runtime numbers, unlike the
            // other occupancy settings, which use configuration numbers. Update converts their
            // values from processor level before storing them.
            occupiedLevel = new ControllableRuntimeProperty<ushort?>(true, OCCUPIEDLEVELPROPERTYNAME, RuntimePropertyNumberEnum.OccupiedLevel, this, ActivityType.OccupiedLevel) { PropertyNameInDO = OCCUPIEDLEVELPROPERTYNAME, SendToAllSystems = true };
            unoccupiedLevel = new ControllableRuntimeProperty<ushort?>(true, UNOCCUPIEDLEVELPROPERTYNAME, RuntimePropertyNumberEnum.UnoccupiedLevel, this, ActivityType.UnoccupiedLevel) { PropertyNameInDO = UNOCCUPIEDLEVELPROPERTYNAME, SendToAllSystems = true };
            sensorTimeout = new ControllableRuntimeProperty<ushort?>(SENSORTIMEOUTPROPERTYNAME, ConfigurationPropertyNumberEnum.SensorTimeout, this) { PropertyNameInDO = SENSORTIMEOUTPROPERTYNAME, SendToAllSystems = true };
            afterHoursTimeout = new ControllableRuntimeProperty<byte?>(AFTERHOURSTIMEOUTPROPERTYNAME, ConfigurationPropertyNumberEnum.AfterHoursTimeout, this) { PropertyNameInDO = AFTERHOURSTIMEOUTPROPERTYNAME, SendToAllSystems = true };
            warningLevelTimeout = new ControllableRuntimeProperty<byte?>(WARNINGLEVELTIMEOUTPROPERTYNAME, ConfigurationPropertyNumberEnum.WarningLevelTimeout, this) { PropertyNameInDO = WARNINGLEVELTIMEOUTPROPERTYNAME, SendToAllSystems = true };
            // SendToAllSystems is set on every occupancy setting, including this active state.
            occupancyActiveState = new ControllableRuntimeProperty<OccupancyActiveStateEnum>(OCCUPANCYACTIVESTATEPROPERTYNAME, RuntimePropertyNumberEnum.OccupancyActiveState, this) { PropertyNameInDO = OCCUPANCYACTIVESTATEATDOMAINOBJECTPROPERTYNAME, SendToAllSystems = true };
            maxSunlightPenetration = new MonitorableRuntimeProperty<ushort?>("MaxSunlightPenetration", ConfigurationPropertyNumberEnum.MaxSunlightPenetration, this);
            workSurfaceHeight = new MonitorableRuntimeProperty<ushort?>("WorkSurfaceHeight", ConfigurationPropertyNumberEnum.WorkSurfaceHeight, this);
            manualOverrideTimeout = new MonitorableRuntimeProperty<ushort?>("ManualOverrideTimeout", ConfigurationPropertyNumberEnum.ManualOverrideTimeout, this);
            minTimeBetweenShadeMovements = new MonitorableRuntimeProperty<ushort?>("MinTimeBetweenShadeMovements", ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements, this);
            spaceUtilization = new MonitorableRuntimeProperty<float?>(false, "SpaceUtilization", RuntimePropertyNumberEnum.SpaceUtilization, this);
            meterPowerUsagePercentage = new MonitorableRuntimeProperty<float?>(true, "MeterPowerUsagePercentage", ConfigurationPropertyNumberEnum.MeterPowerUsagePercentage, this, SubscriptionStrategy.None);
            activeVariablesState = new MonitorableRuntimeProperty<Dictionary<uint, uint>>(false, "ActiveVariableState", RuntimePropertyNumberEnum.ActiveVariablesState, this);
            gpdRoomStatus = new MonitorableRuntimeProperty<GPDRoomStatusEnum>(false, "GPDRoomStatus", RuntimePropertyNumberEnum.GPDRoomStatus, this);
            roomAutomationState = new MonitorableRuntimeProperty<RoomAutomationStateEnum>(false, "RoomAutomationState", RuntimePropertyNumberEnum.RoomAutomationState, this);
            doNotDisturbMode = new MonitorableRuntimeProperty<DoNotDisturbModeEnum>(false, "DoNotDisturbMode", RuntimePropertyNumberEnum.DoNotDisturbMode, this);

            // Seeds initial values without waiting for the server. Daylighting starts as Enabled,
            // and the load shed values are copied from the Area, with the bool turned into 1 or 0
            // by Convert.ToByte.
            daylightingState.UpdateValueByServer(DaylightingStateEnum.Enabled);
            goalLoadShedAmount.UpdateValueByServer((byte)domainObject.GoalLoadShedAmount);
            loadSheddingAllowed.UpdateValueByServer(Convert.ToByte(domainObject.LoadShedAllowed));
        }

        /// <summary>
        /// Forwards the occupancy group's OccupancyProcessingState and OccupancyStatus changes as
        /// this area's own property changes, so watchers of the area see them. All other names are
        /// ignored.
        /// </summary>
        private void OccupancyGroupRuntimeDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "OccupancyProcessingState")
			{
				OnRuntimePropertyChanged("OccupancyProcessingState");
			}

			if(e.PropertyName == "OccupancyStatus")
			{
				OnRuntimePropertyChanged("OccupancyStatus");
			}
		}
		
		/// <summary>
		/// Write-only. Flash starts a timer that sends the identify command at once and then every
		/// 45 seconds. Any other value sends Off once and disposes the timer.
		/// </summary>
		public DeviceComponentIdentifyEnum Identify
        {
            set
            {
                if (value == DeviceComponentIdentifyEnum.Flash)
                {
                    // The period is 45 × 1000 = 45000 ms and the due time is 0, so the first flash
                    // command runs right away on a thread-pool thread. The timer passes Flash as
                    // the callback state.
                    timerForFlashing = new Timer(new TimerCallback(SendIdentifyCommand), DeviceComponentIdentifyEnum.Flash, 0, Convert.ToInt32(45 * 1000));//45 seconds
                    flashStartTime = DateTime.Now;
                }
                else
                {
                    // Off is sent synchronously, before the timer is disposed.
                    SendIdentifyCommand(DeviceComponentIdentifyEnum.Off);
                    if (timerForFlashing != null)
                    {
                        timerForFlashing.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Write-only. It assigns the gain runtime property; Update stores server values for leaf
        /// areas.
        /// </summary>
        public byte Gain
        {
            set
            {
                gain.PropertyValue = value;
            }
        }

        /// <summary>
        /// Zone and chroma zone light levels feed this value through the LoadStateLevel composite.
        /// The getter only unwraps the level.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("LoadStateLevel", true, RuntimePropertyNumberEnum.LightLevel,
            "Zone.*.LightLevel", "ChromaZone.*.LightLevel")]
        public ushort? LoadStateLevel
        {
            get
            {
                // Returns null when no value has arrived or when the stored LightLevelInfo has no
                // level.
                return loadStateLevel.PropertyValue != null && loadStateLevel.PropertyValue.Level.HasValue ? (ushort?)loadStateLevel.PropertyValue.Level.Value : null;
            }
        }

        [MonitorableRuntimePropertyAttribute("CurrentVibrancy", true, RuntimePropertyNumberEnum.CurrentVibrancy, "ChromaZone.*.CurrentVibrancy")]

        public byte? CurrentVibrancy
        {
            get
            {
                return currentVibrancy.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("CurrentCCT", true, RuntimePropertyNumberEnum.CurrentCCT, "ChromaZone.*.CurrentCCT")]
        public int? CurrentCCT
        {
            get
            {
                // Widens the stored ushort to int; null stays null.
                return currentCCT.PropertyValue == null ? null : (int?)currentCCT.PropertyValue;
            }
        }

        /// <summary>
        /// Read from the combined switch leg controller levels; writing sends a go-to-level through
        /// the lightLevel property.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("LightLevel", true, RuntimePropertyNumberEnum.LightLevel, "SwitchLegController.*.LightLevel")]
        public ushort? LightLevel
        {
            get
            {
                return lightLevel.PropertyValue != null && lightLevel.PropertyValue.Level.HasValue ? (ushort?)lightLevel.PropertyValue.Level.Value : null;
            }
            set
            {
                // Null is rejected with BelridorInvalidArgumentException. A value is wrapped with
                // the GoToLightLevel originator before assignment, so 75 becomes a LightLevelInfo
                // with level 75.
                if (value != null)
                {
                    LightLevelInfo level = new LightLevelInfo((ushort?)value.Value, OriginatorFeature.GoToLightLevel);
                    lightLevel.PropertyValue = level;
                }
                else
                {
                    throw new BelridorInvalidArgumentException(BelridorGulliverInfoObjectsI18NStringKeys.BelridorResource_Light_Level_Cannot_Be_Null);
                }
            }
        }

        /// <summary>
        /// For a leaf area the total is built from its own PowerAndEnergySavingsData; for a
        /// non-leaf area it is the sum over child areas.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("Power", true, RuntimePropertyNumberEnum.AreaPower, "Area.*.PowerAndEnergySavingsData")]
        public uint? Power
        {
            get
            {
                return areaPower.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("MaxPower", true, RuntimePropertyNumberEnum.MaxPower, "Area.*.PowerAndEnergySavingsData")]
        public uint? MaxPower
        {
            get
            {
                return areaMaxPower.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("HVACPower", true, RuntimePropertyNumberEnum.HVACPower, "Area.*.PowerAndEnergySavingsData")]
        public uint? HVACPower
        {
            get
            {
                return hvacPower.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("MaxDimmableLoad", true, RuntimePropertyNumberEnum.MaxDimmableLoad, "Area.*.PowerAndEnergySavingsData")]
        public uint? MaxDimmableLoad
        {
            get
            {
                return maxDimmableLoad.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("EnergySavingsByStrategy", true, RuntimePropertyNumberEnum.EnergySavingsByStrategy, "Area.*.PowerAndEnergySavingsData")]
        public EnergySavingsByStrategyMap EnergySavingsByStrategy
        {
            get
            {
                return energySavingsByStrategy.PropertyValue;
            }
        }
        /// <summary>
        /// Only leaf areas expose this data. Non-leaf areas return null even if a value was stored.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("PowerAndEnergySavingsData", true, true, RuntimePropertyNumberEnum.PowerAndEnergySavingsData)]
        public PowerAndEnergySavingsData PowerAndEnergySavingsData
        {
            get
            {
                // The IsLeaf check runs on every read, so this getter never returns a value for a
                // non-leaf area.
                return ((Area)DomainObject).IsLeaf ? powerAndEnergySavingsData.PropertyValue : null;
            }
        }

        [MonitorableRuntimePropertyAttribute("SpaceUtilization", true, RuntimePropertyNumberEnum.SpaceUtilization, "OccupancyGroup.*.OccupancyStatus", "OccupancyGroup.*.OccupancyProcessingState")]
        public float? SpaceUtilization
        {
            get
            {
                return spaceUtilization.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("MeterPowerUsagePercentage", false, true, ConfigurationPropertyNumberEnum.MeterPowerUsagePercentage)]
        public float? MeterPowerUsagePercentage
        {
            get
            {
                return meterPowerUsagePercentage.PropertyValue;
            }
        }

        /// <summary>
        /// Turns the stored id map into objects. Each variable id is fetched, and the state whose
        /// id equals the stored state id is looked up among its child states.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("ActiveVariableState", true, RuntimePropertyNumberEnum.ActiveVariablesState, "Variable.*.ActiveVariableState")]
        public IReadOnlyDictionary<Variable, VariableState> ActiveVariablesState
        {
            get
            {
                // Non-leaf areas, and leaf areas with no value yet, get null rather than an empty
                // dictionary.
                if (((Area)DomainObject).IsLeaf && activeVariablesState.PropertyValue != null)
                {
                    Dictionary<Variable, VariableState> varStates = new Dictionary<Variable, VariableState>();
                    // A new dictionary is built on every read, so callers may keep or change it
                    // without touching the stored map.
                    foreach (uint variableID in activeVariablesState.PropertyValue.Keys)
                    {
                        Variable var = Variable.Fetch(variableID);
                        // SingleOrDefault gives null when no child state has the stored id, so the
                        // entry is kept with a null state. It throws if two child states share
                        // that id.
                        VariableState state = var.GetChildVariableStates().SingleOrDefault(p => p.Id == activeVariablesState.PropertyValue[variableID]);
                        varStates.Add(var, state);
                    }

                    return varStates;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// GPD Room Status is valid only for Leaf Areas
        /// </summary>
        [MonitorableRuntimePropertyAttribute("GPDRoomStatus", true, RuntimePropertyNumberEnum.GPDRoomStatus, "Variable.*.ActiveVariableState")]
        public GPDRoomStatusEnum GPDRoomStatus
        {
            // Non-leaf areas get Unknown instead of the stored value.
            get
            {
                return ((Area)DomainObject).IsLeaf ? gpdRoomStatus.PropertyValue : GPDRoomStatusEnum.Unknown;
            }
        }

        /// <summary>
        /// Room Automation State is valid only for Leaf Areas
        /// </summary>
        [MonitorableRuntimePropertyAttribute("RoomAutomationState", true, RuntimePropertyNumberEnum.RoomAutomationState, "Variable.*.ActiveVariableState")]
        public RoomAutomationStateEnum RoomAutomationState
        {
            get
            {
                return ((Area)DomainObject).IsLeaf ? roomAutomationState.PropertyValue : RoomAutomationStateEnum.Unknown;
            }

            // Finds the room automation variable by name and sends the state whose name matches
            // value.Name(). Nothing is sent when the variable or state is not found, and the
            // result of SetVaribaleState is ignored.
            set
            {
                Variable foundVar;
                // Instance areas prefix the configured variable name with the suffix taken from
                // their template area name, so each suite finds its own variable.
                if (((Area)DomainObject).IsInstanceArea)
                {
                    string namePrefix = Variable.GetPrefixWithDelimeterForGPDVariable(GetSuffixFromTemplateAreaName());
                    // FirstOrDefault on the id-to-name map gives a default pair with key 0 when no
                    // name matches, and that 0 is what reaches Variable.Fetch. The name comparison
                    // is case-sensitive here.
                    foundVar = Variable.Fetch(DomainObjectNameMap.ObjectIDToNameMap.FirstOrDefault(x => x.Value.Equals(namePrefix + GulliverConfiguration.Instance.RoomAutomationState)).Key);
                }
                else
                {
                    foundVar = Variable.Fetch(DomainObjectNameMap.ObjectIDToNameMap.FirstOrDefault(x => x.Value.Equals(GulliverConfiguration.Instance.RoomAutomationState)).Key);
                }
                // Only a fetched variable is searched for a state with the requested name.
                if (foundVar != null)
                {
                    // Matches on the state's Name against the enum's Name() text; the first match
                    // wins.
                    VariableState result = foundVar.GetChildVariableStates().FirstOrDefault(y => y.Name == value.Name());
                    if (result != null)
                        SetVaribaleState(foundVar, result);
                }
            }
        }

        /// <summary>
        /// Do Not Disturb Mode is valid only for Leaf Areas
        /// </summary>
        [MonitorableRuntimePropertyAttribute("DoNotDisturbMode", true, RuntimePropertyNumberEnum.DoNotDisturbMode, "Variable.*.ActiveVariableState")]
        public DoNotDisturbModeEnum DoNotDisturbMode
        {
            get
            {
                return ((Area)DomainObject).IsLeaf ? doNotDisturbMode.PropertyValue : DoNotDisturbModeEnum.Unknown;
            }
        }
        public ushort HighEnd
        {
            set
            {
                highEnd.PropertyValue = value;
            }
        }

        public ushort LowEnd
        {
            set
            {
                lowEnd.PropertyValue = value;
            }
        }

        /// <summary>
        /// Null is ignored. Other values go through SetOccupiedLevel without waiting for
        /// evaluation.
        /// </summary>
        public ushort? OccupiedLevel
        {
            set
            {
                if (value != null)
                {
                    SetOccupiedLevel(value, false);
                }
            }
        }

        public ushort? UnOccupiedLevel
        {
            set
            {
                if (value != null)
                {
                    SetUnoccupiedLevel(value, false);
                }
            }
        }

        /// <summary>
        /// This timeout setter and the two below ignore null and otherwise assign the runtime
        /// property directly, with no conversion.
        /// </summary>
        public ushort? SensorTimeOut
        {
            set
            {
                if (value != null)
                {
                    sensorTimeout.PropertyValue = value;
                }
            }
        }

        public byte? BlinkWarnTimeOut
        {
            set
            {
                if (value != null)
                {
                    warningLevelTimeout.PropertyValue = value;
                }
            }
        }

        public byte? AfterHoursTimeOut
        {
            set
            {
                if (value != null)
                {
                    afterHoursTimeout.PropertyValue = value;
                }
            }
        }

        /// <summary>
        /// Write-only; it assigns the occupancy active state runtime property, which binds to
        /// OccupancyProgrammingType on the domain object.
        /// </summary>
        public OccupancyActiveStateEnum OccupancyActiveState
        {
            set
            {
                occupancyActiveState.PropertyValue = value;
            }
        }

        /// <summary>
        /// Forces a fresh read of the daylighting state, then asks the occupancy group, if any, to
        /// refresh its processing state. A leaf area with no occupancy group throws from the group
        /// lookup.
        /// </summary>
        public void RefreshDaylightStateProperties()
        {
            daylightingState.ForceGetPropertyValue();
            if (this.OccupancyGroupRuntimeDomainObject != null)
            {
                this.OccupancyGroupRuntimeDomainObject.RefreshOccupancyProcessingState();
            }
        }

        /// <summary>
        /// Delegates to the occupancy group runtime object. Setting is dropped when there is none.
        /// </summary>
        public OccupancyProcessingStateEnum OccupancyProcessingState 
        {
			set
			{
				if (this.OccupancyGroupRuntimeDomainObject != null)
				{
					this.OccupancyGroupRuntimeDomainObject.OccupancyProcessingState = value;
				}
			}
			
			get
			{
				if (this.OccupancyGroupRuntimeDomainObject != null)
				{
					return this.OccupancyGroupRuntimeDomainObject.OccupancyProcessingState;
				}
				// Reached only for non-leaf areas. A leaf area without an occupancy group throws
				// in the lookup before this line.
				return OccupancyProcessingStateEnum.Unknown;
			}
		}
		
		public OccupancyStatusEnum OccupancyStatus 
		{
			get
			{
				if (this.OccupancyGroupRuntimeDomainObject != null)
				{
					return this.OccupancyGroupRuntimeDomainObject.OccupancyStatus;
				}
				return OccupancyStatusEnum.Unknown;
			}
		}
        /// <summary>
        /// Daylighting on or off. The value is seeded as Enabled in the constructor and later
        /// replaced by server updates for leaf areas.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("DaylightingState", false, true, ConfigurationPropertyNumberEnum.DaylightingState)]
        public DaylightingStateEnum DaylightingState
        {
            get
            {
                return daylightingState.PropertyValue;
            }
            set
            {
                // Areas with no daylighting type silently ignore the write.
                if (((Area)DomainObject).DaylightingType != DaylightingType.NoDaylighting)
                {
                    daylightingState.PropertyValue = value;
                }
            }
        }

        /// <summary>
        /// The private setter is used only by HyperionEnableState, so outside code changes Hyperion
        /// state through the enum property.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("HyperionEnableState", true, true, RuntimePropertyNumberEnum.HyperionEnableStateData)]
        public HyperionEnableStateData HyperionEnableStateData
        {
            get
            {
                return hyperionEnableStateData.PropertyValue;
            }
            private set
            {
                hyperionEnableStateData.PropertyValue = value;
            }
		}
		
		/// <summary>
		/// Read and write go through different properties. Reading returns the monitored enum,
		/// while writing wraps the value in a new HyperionEnableStateData and assigns the data
		/// property. A change shows in the getter only after the composite recomputes the enum.
		/// </summary>
		[MonitorableRuntimePropertyAttribute("HyperionEnableState", true, RuntimePropertyNumberEnum.HyperionEnableState, "Area.*.HyperionEnableStateData")]
		public HyperionEnableStateEnum HyperionEnableState
		{
            get { return hyperionEnableState.PropertyValue; }
            set { HyperionEnableStateData = new HyperionEnableStateData(value); }
		}

        [MonitorableRuntimePropertyAttribute("HyperionReenableTime", true, true, RuntimePropertyNumberEnum.HyperionReenableTime)]
        public ushort HyperionReenableTime
        {
            get
            {
                return hyperionReenableTime.PropertyValue;
            }
        }
		
        [MonitorableRuntimePropertyAttribute("LampsNearingEndOfLife", true, true, RuntimePropertyNumberEnum.LampsNearingEndOfLife)]
        public ushort? LampsNearingEndOfLife
        {
            get
            {
                return lampsNearingEndOfLife.PropertyValue; 
            }
        }

        /// <summary>
        /// Private, so reached only through the monitoring attribute. Reading throws for non-leaf
        /// areas. Writing fans out to all leaf descendants through SetRuntimeLampHoursUsed.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("LampHoursUsed", true, true, RuntimePropertyNumberEnum.LampHoursUsed)]
        private uint? LampHoursUsed
        {
            get
            {
                if (!((Area)DomainObject).IsLeaf)
                {
                    throw new BelridorException("Cannot get LampHoursUsed for a non leaf area");
                }
                return lampHoursUsed.PropertyValue;
            }
            set
            {               
                SetRuntimeLampHoursUsed(value);
            }
        }

        /// <summary>
        /// Active daylighting setpoint, stored as a setpoint definition id. Writing updates the
        /// Area's ActiveTargetSetPoint first, then the runtime id.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("TargetSetPoint", true, true, RuntimePropertyNumberEnum.TargetSetPointLevel)]
        public DaylightingSetPointDefinition TargetSetPoint
        {
            get
            {
                uint targetSetPointId = targetSetPoint.PropertyValue;
                // The id is read before the validity check, but it is only used when IsValid is
                // true; otherwise null is returned.
                return targetSetPoint.IsValid ? DaylightingSetPointDefinition.Fetch(targetSetPointId) : null;
            }

            set
            {
                // With no daylighting type the write is ignored, so neither the domain object nor
                // the runtime value changes.
                if (((Area)DomainObject).DaylightingType != DaylightingType.NoDaylighting)
                {
                    ((Area)DomainObject).SetProperty("ActiveTargetSetPoint", value);
                    // Only the definition's Id is kept at runtime; the getter fetches the
                    // definition again by that id.
                    targetSetPoint.PropertyValue = value.Id;
                }
            }
        }
		

        public FadeTime FadeTime
        {
            set
            {
                fadeTime.PropertyValue = value;
            }
        }

        public DelayTimeToOffEnum DelayTimeToOff
        {
            set
            {
                delayTimeToOff.PropertyValue = value;
            }
        }		

        /// <summary>
        /// Reads the combined on or off state of the area. Writing true sets LightLevel to 100 and
        /// false sets it to 0, so the write goes out as a go-to-level.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("IsOn", true, RuntimePropertyNumberEnum.IsOn, "SwitchLegController.*.LightLevel")]
        public bool IsOn
        {
            get
            {
                return isOn.PropertyValue;
            }
            set
            {
                // There is no separate on command; 100 and 0 pass through the LightLevel setter
                // and its null check.
                if (value)
                {
                    LightLevel = 100;
                }
                else
                {
                    LightLevel = 0;
                }
            }
        }

        /// <summary>
        /// Same write path as IsOn, but the read comes from its own monitored property rather than
        /// from the switch leg composite.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("AreaLightingState", true, true, RuntimePropertyNumberEnum.AreaLightingState)]
        public bool AreaLightingState
        {
            get
            {
                return areaLightingState.PropertyValue;
            }
            set
            {
                if (value)
                {
                    LightLevel = 100;
                }
                else
                {
                    LightLevel = 0;
                }
            }
        }

        [MonitorableRuntimePropertyAttribute("NumberOfLampsFailed", true, RuntimePropertyNumberEnum.AreaNumberOfLampsFailed, "SwitchLegController.*.LightLevel")]
        public ushort? NumberOfLampsFailed
        {
            get
            {
                return numberOfLampsFailed.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("FailedBallastsCount", true, RuntimePropertyNumberEnum.FailedBallastsCount, "EnclosureDevice.*.ResponseRecievedForAllConnectedDevices")]
        public uint? FailedBallastsCount
        {
            get
            {
                return failedBallastsCount.PropertyValue;
            }
        }

        /// <summary>
        /// Resolves the stored scene number to a Scene by scanning the area's scene controller.
        /// Writing is honoured only for leaf areas.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("SelectedScene", true, true, RuntimePropertyNumberEnum.SelectedScene)]
        public Scene SelectedScene 
        {
            get
            {
                if (((Area)DomainObject).IsLeaf &&
                    selectedScene.PropertyValue != null &&
                    selectedScene.PropertyValue.SceneNumber != null)
                {
                    // Linear scan by scene number. The first scene with a matching number is
                    // returned, or null if none matches.
                    foreach (Scene scene in ((Area)DomainObject).SceneController.GetChildScenes())
                    {
                        if (scene.Number == selectedScene.PropertyValue.SceneNumber)
                        {
                            return scene;
                        }
                    }

                    // Could not match scene number with existing scene
                    return null;
                }

                return null;
            }
            set
            {
                // Non-leaf areas ignore the write without an exception.
                if (((Area)DomainObject).IsLeaf)
                {
                    // The scene number is cast to ushort and tagged with the GoToLightLevel
                    // originator.
                    SelectSceneInfo sceneInfo = new SelectSceneInfo((ushort)(value.Number), OriginatorFeature.GoToLightLevel);
                    selectedScene.PropertyValue = sceneInfo;
                }
            }
        }

        /// <summary>
        /// Localized "none" label by default. It becomes the selected scene's name when one
        /// resolves, or the update-in-progress label when IsUpdating is true.
        /// </summary>
        public string SelectedSceneName
        {
            get
            {
                string sceneName = stringManager.GetString(BelridorGulliverInfoObjectsI18NStringKeys.BelridorResource_Area_None);

				
				// SelectedScene is evaluated up to twice here and again inside the branch, and
				// each evaluation rescans the scenes.
				if(this.selectedScene.PropertyValue != null && this.selectedScene.PropertyValue.SceneNumber.HasValue && this.SelectedScene != null)
                {				
                    sceneName = SelectedScene.Name;				
                }
				else if(IsUpdating())
				{
					// Uses a fresh reader instance for this string rather than stringManager.
					sceneName = BelridorI18NReader.GetReader().GetInstance().GetString(BelridorGulliverInfoObjectsI18NStringKeys.lblSLandPS_UpdateInProgress);
				}

                return sceneName;
            }
        }

        /// <summary>
        /// True only when the area has observable zones, belongs to a daylighting group and has a
        /// resolvable selected scene.
        /// </summary>
        private bool IsUpdating()
        {
            Area areaDO = this.DomainObject as Area;
            
            // The cast uses as, so a domain object of another type would make the property access
            // throw a NullReferenceException.
            if (areaDO.ObservableZones.Count > 0 && areaDO.DaylightingGroupAssignedTo != null && this.SelectedScene != null)
            {
                return true;
            }          

            return false;
        }

        /// <summary>
        /// Leaf areas report their own shed amount; non-leaf areas report the average built by
        /// their composite.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("CurrentLoadShedAmount", true, RuntimePropertyNumberEnum.CurrentLoadShedAmount)]
        public sbyte? CurrentLoadShedAmount
        {
            get
            {
                return currentLoadShedAmount.PropertyValue;
            }
        }

        /// <summary>
        /// Valid only for Leaf Areas
        /// </summary>
        [MonitorableRuntimePropertyAttribute("GoalLoadShedAmount", false, true, ConfigurationPropertyNumberEnum.GoalLoadShedAmount)]
        public byte GoalLoadShedAmount
        {
            get
            {
                return goalLoadShedAmount.PropertyValue;
            }
            // Leaf areas write the runtime value first and then the domain object. Non-leaf areas
            // throw DomainObjectIsNotLeaf without changing anything.
            set
            {
                Area area = (Area)DomainObject;
                if (area.IsLeaf)
                {
                    goalLoadShedAmount.PropertyValue = value;
                    area.SetProperty("GoalLoadShedAmount", value);
                }
                else
                    throw new BelridorException(BelridorGulliverGufiI18NStringKeys.DomainObjectIsNotLeaf, "GoalLoadShedAmount");
            }
        }


        /// <summary>
        /// Valid only for Leaf Areas
        /// </summary>
        [MonitorableRuntimePropertyAttribute("LoadSheddingAllowed", false, true, ConfigurationPropertyNumberEnum.LoadShedAllowed)]
        public bool LoadSheddingAllowed
        {
            get
            {
                // Any nonzero stored byte reads as true.
                return Convert.ToBoolean(loadSheddingAllowed.PropertyValue);
            }

            // The bool is stored as a byte at runtime (true as 1, false as 0) and as the original
            // bool on the domain object's LoadShedAllowed. Non-leaf areas throw.
            set
            {
                byte loadSheddingAllowedValue;

                if (value)
                    loadSheddingAllowedValue = 1;
                else
                    loadSheddingAllowedValue = 0;

                Area area = (Area)DomainObject;
                if (area.IsLeaf)
                {
                    loadSheddingAllowed.PropertyValue = loadSheddingAllowedValue;
                    area.SetProperty("LoadShedAllowed", value);
                }
                else
                    throw new BelridorException(BelridorGulliverGufiI18NStringKeys.DomainObjectIsNotLeaf, "LoadSheddingAllowed");
            }
        }
        [MonitorableRuntimePropertyAttribute("NonLoadSheddingPower", true, RuntimePropertyNumberEnum.AreaNonLoadSheddingPower, "SwitchLegController.*.LightLevel")]
        public uint? NonLoadSheddingPower
        {
            get
            {
                return nonLoadSheddingPower.PropertyValue;
            }
        }

        /// <summary>
        /// These four properties are read-only summaries. Their values come from enclosure
        /// composites, or from the Refresh methods below.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("ResponseRecievedForAllConnectedDevices", true, false, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices)]
		public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices
		{
			get { return responseRecievedForAllConnectedDevices.PropertyValue; }
		}
        [MonitorableRuntimePropertyAttribute("ResponseReceivedForAllConnectedDevicesWithoutBallasts", true, false, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts)]
		public DeviceResponseStateEnum ResponseReceivedForAllConnectedDevicesWithoutBallasts
		{
			get { return responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyValue; }
		}
        [MonitorableRuntimePropertyAttribute("ResponseReceivedForAllConnectedBallasts", true, false, RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts)]
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedBallasts
        {
            get { return responseReceivedForAllConnectedBallasts.PropertyValue; }
        }
        [MonitorableRuntimePropertyAttribute("NumberOfDeviceFailure", true, RuntimePropertyNumberEnum.NumberOfDeviceFailure)]
		public uint NumberOfDeviceFailure
		{
			get { return numberOfDeviceFailure.PropertyValue; }
		}

        /// <summary>
        /// Forces fresh reads of the no-ballast response state and the failure count. It checks the
        /// token before each step, so a cancellation stops the sequence between reads.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            if(cancellationToken.IsCancellationRequested)
            {
                return;
            }

            responseReceivedForAllConnectedDevicesWithoutBallasts.ForceGetPropertyValue(cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            numberOfDeviceFailure.ForceGetPropertyValue(cancellationToken);
        }

        /// <summary>
        /// Unlike the method above, this one makes no token check of its own and hands the token
        /// straight to the forced read.
        /// </summary>
        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            responseReceivedForAllConnectedBallasts.ForceGetPropertyValue(cancellationToken);
        }

        /// <summary>
        /// Packed lamp life settings are read only through the monitoring attribute and the
        /// LampLifeExpectancy and LampPreWarningTime getters. Any write throws.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("LampSettings", false, false, ConfigurationPropertyNumberEnum.LampSettings)]
        private ulong? LampSettings
        {
            get
            {
                return lampSettings.PropertyValue;
            }
            set
            {
                // Lamp settings change through LampLifeExpectancy and LampPreWarningTime, never
                // through this property.
                throw new Exception("Cannot set Lamp Settings property");
            }
        }

        [MonitorableRuntimePropertyAttribute("TimeClockVerificationState", true, true, RuntimePropertyNumberEnum.TimeClockVerificationState)]
        public VerificationStateInfo TimeClockVerificationState
        {
            get
            {
                return timeClockVerificationState.PropertyValue;
            }
        }

        /// <summary>
        /// Write-only. It copies the area's time clock verification settings onto the chosen time
        /// clock, then records the time clock id.
        /// </summary>
        public uint? VerifiedTimeClock
        {
            set
            {
                Area area = (Area)DomainObject;
                // A null value throws InvalidOperationException from value.Value before anything
                // changes.
                TimeClock tc = TimeClock.Fetch(value.Value);
                // The time clock gets the settings before the runtime id is assigned, so a failed
                // fetch or assignment leaves the runtime value unchanged.
                tc.AssignTimeClockVerificationSettings(area.TimeClockVerificationSettings);
                verifiedTimeClock.PropertyValue = value.Value;
            }
        }

        /// <summary>
        /// Null is ignored. Otherwise the threshold goes to the Area's time clock verification
        /// settings and then to the runtime property.
        /// </summary>
        public ushort? SensorThreshold
        {
            set
            {
                if (value != null)
                {
                    ((Area)DomainObject).TimeClockVerificationSettings.SensorLightLevelThreshold = value.Value;
                    sensorThreshold.PropertyValue = value;
                }
            }
        }

        /// <summary>
        /// The getter reads LampSettings first and then returns the cached upper half decoded by
        /// UpdateLampSettings. The setter writes the domain object's lamp settings container and
        /// then the runtime value of this area or of all its leaf descendants.
        /// </summary>
        public uint? LampLifeExpectancy
        {
            get
            {
                // The read result is discarded on purpose; only the access to the LampSettings
                // property is wanted before the cached field is returned.
                _ = LampSettings;
                return lampLifeExpectancyValue;
            }
            set
            {
                if (value != null)
                {
                    Area area = (Area)DomainObject;
                    // Only the area the setter was called on gets the new container value; leaf
                    // descendants receive only the runtime value.
                    area.LampSettingsContainer.LampLifeExpectancy = value.Value;
                    SetRuntimeLampLifeExpectancy(value, area);
                }
            }
        }

        /// <summary>
        /// Leaf areas store the value. Non-leaf areas call this method on every leaf descendant, so
        /// the recursion goes only one level deep.
        /// </summary>
        private void SetRuntimeLampLifeExpectancy(uint? value, Area area)
        {
            if (area.IsLeaf)
            {
                lampLifeExpectancy.PropertyValue = value;
            }
            else
            {
                // GetAllLeafAreas(false) gives the leaves, and each one is handled through its own
                // runtime object with its own Area.
                foreach (Area childArea in area.GetAllLeafAreas(false))
                {
                    ((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).SetRuntimeLampLifeExpectancy(value, childArea);
                }
            }
        }

        public ushort? LampPreWarningTime
        {
            get
            {
                // Same pattern as LampLifeExpectancy: touch LampSettings, then return the lower 16
                // bits cached by UpdateLampSettings.
                _ = LampSettings;
                return lampPreWarningTimeValue;
            }
            set
            {
                if (value != null)
                {
                    ((Area)DomainObject).LampSettingsContainer.LampPreWarningTime = value.Value;
                    SetRuntimeLampPreWarningTime(value);
                }
            }
        }

        /// <summary>
        /// Same fan-out as SetRuntimeLampLifeExpectancy, but each leaf reads its own DomainObject
        /// instead of taking the area as a parameter.
        /// </summary>
        private void SetRuntimeLampPreWarningTime(ushort? value)
        {
            Area area = (Area)DomainObject;
            if (area.IsLeaf)
            {
                lampPreWarningTime.PropertyValue = value;
            }
            else
            {
                foreach (Area childArea in area.GetAllLeafAreas(false))
                {
                    ((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).SetRuntimeLampPreWarningTime(value);
                }
            }
        }

        /// <summary>
        /// Leaf areas store the hours; non-leaf areas push the same value to each leaf descendant.
        /// </summary>
        private void SetRuntimeLampHoursUsed(uint? value)
        {
            Area area = (Area)DomainObject;
            if (area.IsLeaf)
            {
                lampHoursUsed.PropertyValue = value;
            }
            else
            {
                foreach (Area childArea in area.GetAllLeafAreas(false))
                {
                    ((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).SetRuntimeLampHoursUsed(value);
                }
            }
        }

        /// <summary>
        /// Sends a SetRuntimeProperty command for one variable to the single processor system assigned to
        /// this area. It returns true only if the state belongs to the variable, a system and its
        /// address are found, and the command does not fail.
        /// </summary>
        public bool SetVaribaleState(Variable variable, VariableState variableState)
        {
            // Rejects states that are not child states of the variable, so a mismatched pair
            // returns false without sending anything.
            if (variable.GetChildVariableStates().Contains(variableState))
            {
                if (ProcessorSystemAssignedTo != null)
                {
                    // Turns the processor system into its address within the domain; a null
                    // address means nothing is sent.
                    ushort? address = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(ProcessorSystemAssignedTo);
                    if (address != null)
                    {
                        List<ushort> systemsTargeted = new List<ushort>();
                        systemsTargeted.Add(address.Value);
                        // The command targets the variable's ActiveState runtime property and
                        // carries the state id as its value.
                        IDeviceCommand deviceCommand = new DeviceCommandBase(DeviceCommandType.SetRuntimeProperty,
                                                                  new LeafMonitorIdentifier(variable.Id, variable.ObjectType, (ushort)RuntimePropertyNumberEnum.ActiveState, true),
                                                                  variableState.Id, true);
                        MessageResult commandDispatchResult = deviceCommand.Execute(systemsTargeted);
                        // Returns the inverse of Failed from the dispatch result; no exception is
                        // raised on failure.
                        return !(commandDispatchResult.Failed);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Processor system of the first processor mapped to this leaf area. It is null for
        /// non-leaf areas, when no processor is mapped, when the first id is 0, or when that
        /// processor has no system.
        /// </summary>
        private IDomainObject ProcessorSystemAssignedTo
        {
            get
            {
                Area area = (Area)this.DomainObject;
                if (area.IsLeaf)
                {
                    // Builds the object-to-processor mapping on demand the first time this area is
                    // missing from it.
                    if (!ObjectToProcessorMap.Contains(this.ObjectId))
                    {
                        area.CompileProcessorsToTransferTo();
                    }
                    List<uint> processorIds = ObjectToProcessorMap.GetMappedProcessorIds(this.ObjectId);
                    // Only the first mapped processor is consulted, and an id of 0 counts as no
                    // processor.
                    if (processorIds != null && processorIds.Count > 0 && processorIds[0] != 0)
                    {
                        Processor processor = Processor.FetchProcessor(processorIds[0]);
                        ProcessorSystem system = processor.ProcessorSystemAssignedTo;
                        if (system != null)
                        {
                            return system;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Stores a daylighting setpoint level for a leaf area. It writes the level to the area's
        /// setpoint level assignments, converts it to processor units and assigns the slot chosen
        /// by the definition's setpoint number. Non-leaf areas throw, and leaf areas without
        /// daylighting do nothing.
        /// </summary>
        public void SetTargetSetpointValue(DaylightingSetPointDefinition daylightingSetPointDefinition, uint level, uint dualStageLightLevel)
        {
            if (((Area)DomainObject).IsLeaf)
            {
                Area area = (Area)DomainObject;
                // A leaf area with DaylightingType None returns without an error and without
                // touching any slot.
                if (area.DaylightingType != DaylightingType.NoDaylighting)
                {
                    //Get the relevant DaylightingAssignment and update the value there
                    foreach (DaylightingSetPointLevelAssignment assignment in area.GetChildDaylightingSetPointLevelAssignments())
                    {
                        // Every assignment returned for the area gets the level, whichever
                        // definition was passed in.
                        assignment.SetProperty("Level", level);
                    }

                    // The level is converted with Utilities.CalculateProcessorLevel before it is
                    // stored in the slot.
                    ushort processorLevel = Utilities.CalculateProcessorLevel(level);
                    Utilities.CalculateProcessorLevel(dualStageLightLevel);

                    // Setpoint numbers run from 0 to 15. For example, number 3 writes
                    // targetSetPoint4. Any other number throws after the assignments above have
                    // already been updated.
                    switch (daylightingSetPointDefinition.DaylightingSetPointNumber)
                    {
                        case 0:
                            targetSetPoint1.PropertyValue = processorLevel;
                            break;
                        case 1:
                            targetSetPoint2.PropertyValue = processorLevel;
                            break;
                        case 2:
                            targetSetPoint3.PropertyValue = processorLevel;
                            break;
                        case 3:
                            targetSetPoint4.PropertyValue = processorLevel;
                            break;
                        case 4:
                            targetSetPoint5.PropertyValue = processorLevel;
                            break;
                        case 5:
                            targetSetPoint6.PropertyValue = processorLevel;
                            break;
                        case 6:
                            targetSetPoint7.PropertyValue = processorLevel;
                            break;
                        case 7:
                            targetSetPoint8.PropertyValue = processorLevel;
                            break;
                        case 8:
                            targetSetPoint9.PropertyValue = processorLevel;
                            break;
                        case 9:
                            targetSetPoint10.PropertyValue = processorLevel;
                            break;
                        case 10:
                            targetSetPoint11.PropertyValue = processorLevel;
                            break;
                        case 11:
                            targetSetPoint12.PropertyValue = processorLevel;
                            break;
                        case 12:
                            targetSetPoint13.PropertyValue = processorLevel;
                            break;
                        case 13:
                            targetSetPoint14.PropertyValue = processorLevel;
                            break;
                        case 14:
                            targetSetPoint15.PropertyValue = processorLevel;
                            break;
                        case 15:
                            targetSetPoint16.PropertyValue = processorLevel;
                            break;
                        // An unsupported setpoint number throws here, but the Level writes to the
                        // assignments are not undone.
                        default:
                            throw new BelridorException(BelridorGulliverGufiI18NStringKeys.BelridorResource_Daylight_SetPointNumber_Not_Supported);
                    }
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(BelridorGulliverInfoObjectsI18NStringKeys.BelridorResource_SetTargetSetpoint_From_NonLeafArea);
            }
        }

        /// <summary>
        /// Reads the slot for the definition's setpoint number with the same 0 to 15 mapping as
        /// SetTargetSetpointValue. Non-leaf areas throw the same exception used by the setter.
        /// </summary>
        public ushort? GetTargetSetpointValue(DaylightingSetPointDefinition daylightingSetPointDefinition)
        {
            if (((Area)DomainObject).IsLeaf)
            {
                // For example, number 0 returns targetSetPoint1 and number 15 returns
                // targetSetPoint16; anything else throws.
                switch (daylightingSetPointDefinition.DaylightingSetPointNumber)
                {
                    case 0:
                        return targetSetPoint1.PropertyValue;                        
                    case 1:
                        return targetSetPoint2.PropertyValue;
                    case 2:
                        return targetSetPoint3.PropertyValue;
                    case 3:
                        return targetSetPoint4.PropertyValue;
                    case 4:
                        return targetSetPoint5.PropertyValue;
                    case 5:
                        return targetSetPoint6.PropertyValue;
                    case 6:
                        return targetSetPoint7.PropertyValue;
                    case 7:
                        return targetSetPoint8.PropertyValue;
                    case 8:
                        return targetSetPoint9.PropertyValue;
                    case 9:
                        return targetSetPoint10.PropertyValue;
                    case 10:
                        return targetSetPoint11.PropertyValue;
                    case 11:
                        return targetSetPoint12.PropertyValue;
                    case 12:
                        return targetSetPoint13.PropertyValue;
                    case 13:
                        return targetSetPoint14.PropertyValue;
                    case 14:
                        return targetSetPoint15.PropertyValue;
                    case 15:
                        return targetSetPoint16.PropertyValue;                        
                    default:
                        throw new BelridorException(BelridorGulliverGufiI18NStringKeys.BelridorResource_Daylight_SetPointNumber_Not_Supported);
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(BelridorGulliverInfoObjectsI18NStringKeys.BelridorResource_SetTargetSetpoint_From_NonLeafArea);
            }
        }
        
        /// <summary>
        /// Leaf areas must have an occupancy group, or this throws. Non-leaf areas always return
        /// null. Every occupancy member in this class goes through this property.
        /// </summary>
        private OccupancyGroup OccupancyGroup
		{
			get
			{
    			if(((Area)DomainObject).IsLeaf)
    			{
    				// The exception is raised from a getter, so even reading occupancy state on a
    				// leaf area with no group fails.
    				if(((Area)DomainObject).OccupancyGroupAssignedTo == null)
    				{
    					throw new BelridorException(BelridorGulliverRuntimeDomainObjectsI18NStringKeys.Area_Failed_Get_OccupancyGroupRuntimeDomainObject);
    				}				
    				return ((Area)DomainObject).OccupancyGroupAssignedTo;
    			}				

				return null;
			}
		}
		
		/// <summary>
		/// Casts the group's RuntimeDomainObject to OccupancyGroupRuntimeDomainObject. It is null
		/// only for non-leaf areas.
		/// </summary>
		private OccupancyGroupRuntimeDomainObject OccupancyGroupRuntimeDomainObject
		{
			get
			{
                return this.OccupancyGroup == null ? null : (OccupancyGroupRuntimeDomainObject)(this.OccupancyGroup).RuntimeDomainObject;
			}
		}

        /// <summary>
        /// Total alerts for the area. Leaf areas build it from their own LeafAlertCount and
        /// non-leaf areas from their children.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("AlertCount", true, RuntimePropertyNumberEnum.AlertCount, "Area.*.LeafAlertCount")]
        public AlertCountMap AlertCount
        {
            get
            {
                return alertCount.PropertyValue;
            }
        }

        /// <summary>
        ///This property is applicable only for Leaf area runtime domain object
        /// </summary>
        [MonitorableRuntimePropertyAttribute("LeafAlertCount", true, true, RuntimePropertyNumberEnum.LeafAlertCount)]
        public AlertCountMap LeafAlertCount
        {
            get
            {
                if (((Area)DomainObject).IsLeaf)
                {
                    // Lazy creation means a leaf area gets its LeafAlertCount property on the
                    // first read.
                    if (leafAlertCount == null)
                    {
                        leafAlertCount = new MonitorableRuntimeProperty<AlertCountMap>(true, "LeafAlertCount", RuntimePropertyNumberEnum.LeafAlertCount, this);
                    }
                    return leafAlertCount.PropertyValue;
                }
                return null;
            }
        }

        /// <summary>
        ///This property is applicable only for Root area runtime domain object
        /// </summary>
        [MonitorableRuntimePropertyAttribute("SystemAlertCount", true, true, RuntimePropertyNumberEnum.SystemAlertCount)]
        public AlertCountMap SystemAlertCount
        {
            get
            {
                if (((Area)DomainObject).IsRoot)
                {
                    // Only the root area creates and reads this property; every other area returns
                    // null.
                    if (systemAlertCount == null)
                    {
                        systemAlertCount = new MonitorableRuntimeProperty<AlertCountMap>(true, "SystemAlertCount", RuntimePropertyNumberEnum.SystemAlertCount, this);
                    }
                    return systemAlertCount.PropertyValue;
                }
                return null;
            }
        }

        /// <summary>
        /// For a leaf area the composite combines its square footage with its switch leg controller
        /// levels. For a non-leaf area it combines its own square footage with its children's
        /// results.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("PowerUsageBySquareFeet", true, RuntimePropertyNumberEnum.PowerUsageBySquareFeet, "Area.*.SquareFeet", "SwitchLegController.*.LightLevel")]
        public uint? PowerUsageBySquareFeet
        {
            get
            {
                return powerUsageBySquareFeet.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("SquareFeet", true, true, RuntimePropertyNumberEnum.SquareFeet)]
        public uint? SquareFeet
        {
            get
            {
                return squareFeet.PropertyValue;
            }
        }

        /// <summary>
        /// Leaf areas return the stored value and non-leaf areas return null. The same gating
        /// applies to WorkSurfaceHeight and ManualOverrideTimeout below.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("MaxSunlightPenetration", false, true, ConfigurationPropertyNumberEnum.MaxSunlightPenetration)]
        public ushort? MaxSunlightPenetration
        {
            get
            {
                return ((Area)DomainObject).IsLeaf ? maxSunlightPenetration.PropertyValue : null;
            }
        }

        [MonitorableRuntimePropertyAttribute("WorkSurfaceHeight", false, true, ConfigurationPropertyNumberEnum.WorkSurfaceHeight)]
        public ushort? WorkSurfaceHeight
        {
            get
            {
                return ((Area)DomainObject).IsLeaf ? workSurfaceHeight.PropertyValue : null;
            }
        }

        [MonitorableRuntimePropertyAttribute("ManualOverrideTimeout", false, true, ConfigurationPropertyNumberEnum.ManualOverrideTimeout)]
        public ushort? ManualOverrideTimeout
        {
            get
            {
                return ((Area)DomainObject).IsLeaf ? manualOverrideTimeout.PropertyValue : null;
            }
        }

        /// <summary>
        /// Unlike the three shade settings above, this getter returns the stored value for non-leaf
        /// areas too.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("MinTimeBetweenShadeMovements", false, true, ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements)]
        public ushort? MinTimeBetweenShadeMovements
        {
            get
            {
                return minTimeBetweenShadeMovements.PropertyValue;
            }
        }

        /// <summary>
        /// Entry point for values pushed from the server. It switches on the property number,
        /// converts the raw parameter and stores it. Runtime numbers are accepted for any area,
        /// while configuration numbers use a larger list for leaf areas and a short list for
        /// others. Unknown numbers throw.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            // The identifier's runtime flag chooses which enum the property number is read as, so
            // the same number means different properties in the two branches.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                // The identifier is cast to WildcardMonitorIdentifier without a check, so other
                // identifier types throw InvalidCastException here.
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.LightLevel:
                        lightLevel.UpdateValueByServer((LightLevelInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.TargetSetPointLevel:
                        targetSetPoint.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.IsOn:
                        isOn.UpdateValueByServer(Convert.ToBoolean(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.AreaLightingState:
                        areaLightingState.UpdateValueByServer(Convert.ToBoolean(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.AreaNumberOfLampsFailed:
                        // Null stays null. Other values go through Convert.ToUInt16, which accepts
                        // any numeric type that fits the range.
                        ushort? lampsFailed = null;
                        if (value.ParameterValue != null)
                        {
                            lampsFailed = Convert.ToUInt16(value.ParameterValue);
                        }
                        numberOfLampsFailed.UpdateValueByServer(lampsFailed);
                        break;
                    case RuntimePropertyNumberEnum.AreaPower:
                        uint? powerValue = null;
                        if (value.ParameterValue != null)
                        {
                            powerValue = Convert.ToUInt32(value.ParameterValue);
                        }
                        areaPower.UpdateValueByServer(powerValue);
                        break;
                    case RuntimePropertyNumberEnum.HVACPower:
                        // These three cases cast the boxed value straight to uint?, so a boxed
                        // value of another numeric type throws InvalidCastException instead of
                        // being converted.
                        hvacPower.UpdateValueByServer((uint?)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.PowerUsageBySquareFeet:
                        powerUsageBySquareFeet.UpdateValueByServer((uint?)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.SquareFeet:
                        squareFeet.UpdateValueByServer((uint?)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.MaxPower:
                        uint? maxPowerValue = null;
                        if (value.ParameterValue != null)
                        {
                            maxPowerValue = Convert.ToUInt32(value.ParameterValue);
                        }
                        areaMaxPower.UpdateValueByServer(maxPowerValue);
                        break;
                    case RuntimePropertyNumberEnum.MaxDimmableLoad:
                        uint? maxDimmableLoadValue = null;
                        if (value.ParameterValue != null)
                        {
                            maxDimmableLoadValue = Convert.ToUInt32(value.ParameterValue);
                        }
                        maxDimmableLoad.UpdateValueByServer(maxDimmableLoadValue);
                        break;
                    case RuntimePropertyNumberEnum.EnergySavingsByStrategy:
                        energySavingsByStrategy.UpdateValueByServer((EnergySavingsByStrategyMap)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.AreaNonLoadSheddingPower:
                        uint? nonLoadSheddingPowerValue = null;
                        if (value.ParameterValue != null)
                        {
                            nonLoadSheddingPowerValue = Convert.ToUInt32(value.ParameterValue);
                        }
                        nonLoadSheddingPower.UpdateValueByServer(nonLoadSheddingPowerValue);
                        break;
					case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
						responseRecievedForAllConnectedDevices.UpdateValueByServer((DeviceResponseStateEnum) value.ParameterValue);
						break;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
						responseReceivedForAllConnectedDevicesWithoutBallasts.UpdateValueByServer((DeviceResponseStateEnum) value.ParameterValue);
						break;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
                        responseReceivedForAllConnectedBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
					case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
						numberOfDeviceFailure.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
						break;
                    // TargetSetPoint1 is handled both here as a runtime number and in the
                    // configuration branch, and both paths convert through
                    // ConvertTargetSetPointLevel.
                    case RuntimePropertyNumberEnum.TargetSetPoint1:
                        targetSetPoint1.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.TimeClockVerificationState:
                        timeClockVerificationState.UpdateValueByServer((VerificationStateInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.AlertCount:
                        alertCount.UpdateValueByServer((AlertCountMap)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.SystemAlertCount:
                        systemAlertCount.UpdateValueByServer((AlertCountMap)value.ParameterValue);
                        break;
                    // leafAlertCount is created only by the LeafAlertCount getter, so this line
                    // needs that getter to have run at least once.
                    case RuntimePropertyNumberEnum.LeafAlertCount:
                        leafAlertCount.UpdateValueByServer((AlertCountMap)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.PowerAndEnergySavingsData:
                        powerAndEnergySavingsData.UpdateValueByServer((PowerAndEnergySavingsData)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.SelectedScene:
                        selectedScene.UpdateValueByServer((SelectSceneInfo)value.ParameterValue);
                        break;
					case RuntimePropertyNumberEnum.CurrentLoadShedAmount:
						sbyte? currentLoadShedAmountVal = null;
						if(value.ParameterValue != null)
						{
							currentLoadShedAmountVal = Convert.ToSByte(value.ParameterValue);
						}
						currentLoadShedAmount.UpdateValueByServer(currentLoadShedAmountVal);
						break;  
                    case RuntimePropertyNumberEnum.HyperionEnableStateData:
                        hyperionEnableStateData.UpdateValueByServer((HyperionEnableStateData)value.ParameterValue);
                        break;
					case RuntimePropertyNumberEnum.HyperionEnableState:
						hyperionEnableState.UpdateValueByServer((HyperionEnableStateEnum)value.ParameterValue);
						break;
					case RuntimePropertyNumberEnum.HyperionReenableTime:
						hyperionReenableTime.UpdateValueByServer((ushort)value.ParameterValue);
						break;
                    case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                        ushort? lampsNearingEndOfLifeVal = null;
                        if (value.ParameterValue != null)
                        {
                            lampsNearingEndOfLifeVal = Convert.ToUInt16(value.ParameterValue);
                        }
                        lampsNearingEndOfLife.UpdateValueByServer(lampsNearingEndOfLifeVal);
                        break;
                    case RuntimePropertyNumberEnum.LampHoursUsed:
                        // A null value leaves the stored lamp hours unchanged instead of clearing
                        // them.
                        if (value.ParameterValue != null)
                        {
                            lampHoursUsed.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                        }
                        break;
                    case RuntimePropertyNumberEnum.OccupiedLevel:
                        ushort? occupiedLevelValue = null;
                        if (value.ParameterValue != null)
                        {
                            // The processor value is converted with
                            // Utilities.GetProcessorLevelAs32BitUnsignedInteger, then cast to
                            // ushort before it is stored.
                            uint? level = Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue));
                            occupiedLevelValue = (ushort)level.Value;
                        }
                        occupiedLevel.UpdateValueByServer(occupiedLevelValue);
                        break;
                        case RuntimePropertyNumberEnum.UnoccupiedLevel:
                        ushort? unoccupiedLevelValue = null;
                        if (value.ParameterValue != null)
                        {
                            uint? level = Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue));
                            unoccupiedLevelValue = (ushort)level.Value;
                        }
                        unoccupiedLevel.UpdateValueByServer(unoccupiedLevelValue);
                        break;
                    case RuntimePropertyNumberEnum.FailedBallastsCount:
                        uint? failedBallastValue = null;
                        if (value.ParameterValue != null)
                        {
                            failedBallastValue = Convert.ToUInt32(value.ParameterValue);
                        }
                        failedBallastsCount.UpdateValueByServer(failedBallastValue);
                        break;
                    case RuntimePropertyNumberEnum.OccupancyActiveState:
                        // The value is converted to Int16 first and then cast to the enum, so it
                        // must fit in the Int16 range.
                        occupancyActiveState.UpdateValueByServer((OccupancyActiveStateEnum)Convert.ToInt16(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.SpaceUtilization:
                        // Only UtilizedSpace from the SpaceUtilizaionData is kept.
                        SpaceUtilizaionData utiliztionData = (SpaceUtilizaionData)(value.ParameterValue);
                        spaceUtilization.UpdateValueByServer(utiliztionData.UtilizedSpace);
                        break;
                    case RuntimePropertyNumberEnum.ActiveVariablesState:
                        activeVariablesState.UpdateValueByServer((Dictionary<uint, uint>)(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.GPDRoomStatus:
                        gpdRoomStatus.UpdateValueByServer((GPDRoomStatusEnum)Convert.ToByte(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.RoomAutomationState:
                        roomAutomationState.UpdateValueByServer((RoomAutomationStateEnum)Convert.ToByte(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.DoNotDisturbMode:
                        doNotDisturbMode.UpdateValueByServer((DoNotDisturbModeEnum)Convert.ToByte(value.ParameterValue));
                        break;
					// Any other runtime number throws, with the number in the message, rather than
					// being ignored.
					default:
						throw new BelridorInvalidArgumentException(BelridorGulliverGufiI18NStringKeys.DeviceClassType_MonitorNotApplicableToArea, "PropertyNumber: " + ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber);
                }
            }
            else
            {
                // Leaf areas accept most configuration properties. Non-leaf areas accept only
                // meter power usage percentage and lamp settings.
                if (((Area)DomainObject).IsLeaf)
                {
                    // Configuration numbers are read through the same wildcard cast as in the
                    // runtime branch.
                    switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                    {
                        case ConfigurationPropertyNumberEnum.Gain:
                            gain.UpdateValueByServer(Convert.ToByte(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint1:
                            targetSetPoint1.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint2:
                            targetSetPoint2.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint3:
                            targetSetPoint3.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint4:
                            targetSetPoint4.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint5:
                            targetSetPoint5.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint6:
                            targetSetPoint6.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint7:
                            targetSetPoint7.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint8:
                            targetSetPoint8.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint9:
                            targetSetPoint9.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint10:
                            targetSetPoint10.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint11:
                            targetSetPoint11.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint12:
                            targetSetPoint12.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint13:
                            targetSetPoint13.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint14:
                            targetSetPoint14.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint15:
                            targetSetPoint15.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.TargetSetPoint16:
                            targetSetPoint16.UpdateValueByServer(ConvertTargetSetPointLevel(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.VerifiedTimeClock:
                            verifiedTimeClock.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                            break;
                        case ConfigurationPropertyNumberEnum.SensorThreshold:
                            // A null threshold is skipped, so the previous value is kept.
                            if (value.ParameterValue != null)
                            {
                                sensorThreshold.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                            }
                            break;
                        // The packed lamp settings value is decoded into two cached fields instead
                        // of being stored whole.
                        case ConfigurationPropertyNumberEnum.LampSettings:
                            UpdateLampSettings(value);
                            break;
                        case ConfigurationPropertyNumberEnum.SensorTimeout:
                            ushort? sensorTimeoutValue = null;
                            if (value.ParameterValue != null)
                            {
                                sensorTimeoutValue = Convert.ToUInt16(value.ParameterValue);
                            }
                            sensorTimeout.UpdateValueByServer(sensorTimeoutValue);
                            break;
                        case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                            byte? afterHoursTimeoutValue = null;
                            if (value.ParameterValue != null)
                            {
                                afterHoursTimeoutValue = Convert.ToByte(value.ParameterValue);
                            }
                            afterHoursTimeout.UpdateValueByServer(afterHoursTimeoutValue);
                            break;
                        case ConfigurationPropertyNumberEnum.WarningLevelTimeout:
                            byte? warningLevelTimeoutValue = null;
                            if (value.ParameterValue != null)
                            {
                                warningLevelTimeoutValue = Convert.ToByte(value.ParameterValue);
                            }
                            warningLevelTimeout.UpdateValueByServer(warningLevelTimeoutValue);
                            break;
                        case ConfigurationPropertyNumberEnum.ManualOverrideTimeout:
                            ushort? manualOverrideTimeoutValue = null;
                            if (value.ParameterValue != null)
                            {
                                manualOverrideTimeoutValue = Convert.ToUInt16(value.ParameterValue);
                            }
                            manualOverrideTimeout.UpdateValueByServer(manualOverrideTimeoutValue);
                            break;
                        case ConfigurationPropertyNumberEnum.MaxSunlightPenetration:
                            ushort? maxSunlightPenetrationValue = null;
                            if (value.ParameterValue != null)
                            {
                                maxSunlightPenetrationValue = Convert.ToUInt16(value.ParameterValue);
                            }
                            maxSunlightPenetration.UpdateValueByServer(maxSunlightPenetrationValue);
                            break;
                        case ConfigurationPropertyNumberEnum.WorkSurfaceHeight:
                            ushort? workSurfaceHeightValue = null;
                            if (value.ParameterValue != null)
                            {
                                workSurfaceHeightValue = Convert.ToUInt16(value.ParameterValue);
                            }
                            workSurfaceHeight.UpdateValueByServer(workSurfaceHeightValue);
                            break;
                        case ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements:
                            ushort? minTimeBetweenShadeMovementsValue = null;
                            if (value.ParameterValue != null)
                            {
                                minTimeBetweenShadeMovementsValue = Convert.ToUInt16(value.ParameterValue);
                            }
                            minTimeBetweenShadeMovements.UpdateValueByServer(minTimeBetweenShadeMovementsValue);
                            break;
                        case ConfigurationPropertyNumberEnum.MeterPowerUsagePercentage:
                            meterPowerUsagePercentage.UpdateValueByServer((float?)value.ParameterValue);
                            break;
                        case ConfigurationPropertyNumberEnum.GoalLoadShedAmount:
                            // The extra true argument sets these two load shed values apart from
                            // the other updates here.
                            goalLoadShedAmount.UpdateValueByServer(Convert.ToByte(value.ParameterValue), true);
                            break;
                        case ConfigurationPropertyNumberEnum.LoadShedAllowed:
                            loadSheddingAllowed.UpdateValueByServer(Convert.ToByte(value.ParameterValue), true);
                            break;
                        case ConfigurationPropertyNumberEnum.DaylightingState:
                            daylightingState.UpdateValueByServer((DaylightingStateEnum)value.ParameterValue);
                            break;
                        default:
                            throw new BelridorInvalidArgumentException(BelridorGulliverGufiI18NStringKeys.DeviceClassType_MonitorNotApplicableToLeafArea,((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber.ToString());
                    }
                }
                else
                {
                    // Non-leaf areas report only these two configuration values, and any other
                    // configuration number throws.
                    switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                    {
                        case ConfigurationPropertyNumberEnum.MeterPowerUsagePercentage:
                            meterPowerUsagePercentage.UpdateValueByServer((float?)value.ParameterValue);
                            break;
                        case ConfigurationPropertyNumberEnum.LampSettings:
                            UpdateLampSettings(value);
                            break;
                        default:
                            throw new BelridorInvalidArgumentException(BelridorGulliverGufiI18NStringKeys.BelridorResource_DeviceClassType_MonitorNotApplicableToNonLeafArea);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the packed value: the upper 32 bits hold lamp life expectancy and the low 16
        /// bits hold the pre-warning time. For example, (10000 &lt;&lt; 32) | 168 gives 10000 and
        /// 168. Bits 16 to 31 are ignored. Null is ignored.
        /// </summary>
        private void UpdateLampSettings(MonitorValue value)
        {
            if (value.ParameterValue != null)
            {
                ulong valueUlong = Convert.ToUInt64(value.ParameterValue);
                // Shifting right by 32 leaves only the upper half, so Convert.ToUInt32 cannot
                // overflow.
                uint lifeExpecValue = Convert.ToUInt32(valueUlong >> 32);
                // Change events are raised only when a decoded value differs from the cached one,
                // so repeated identical settings stay quiet.
                if (lampLifeExpectancyValue != lifeExpecValue)
                {
                    lampLifeExpectancyValue = lifeExpecValue;
                    OnRuntimePropertyChanged("LampLifeExpectancy");
                }
                // The mask 0x0000FFFF keeps the low 16 bits, so the value always fits in a ushort.
                ushort preWarnTimeValue = Convert.ToUInt16(valueUlong & 0x0000FFFF);
                if (lampPreWarningTimeValue != preWarnTimeValue)
                {
                    lampPreWarningTimeValue = preWarnTimeValue;
                    OnRuntimePropertyChanged("LampPreWarningTime");
                }
            }
        }

        /// <summary>
        /// Maps a property number back to the name of the runtime property registered for it. The
        /// runtime flag chooses which enum the number is read as, and unlisted numbers throw.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.LightLevel:
                        return lightLevel.PropertyName;
                    case RuntimePropertyNumberEnum.TargetSetPointLevel:
                        return targetSetPoint.PropertyName;
                    case RuntimePropertyNumberEnum.IsOn:
                        return isOn.PropertyName;
                    case RuntimePropertyNumberEnum.AreaLightingState:
                        return areaLightingState.PropertyName;
                    case RuntimePropertyNumberEnum.AreaNumberOfLampsFailed:
                        return numberOfLampsFailed.PropertyName;
                    case RuntimePropertyNumberEnum.SelectedScene:
                        return selectedScene.PropertyName;
					case RuntimePropertyNumberEnum.CurrentLoadShedAmount:
						return currentLoadShedAmount.PropertyName;
                    case RuntimePropertyNumberEnum.AreaNonLoadSheddingPower:
						return nonLoadSheddingPower.PropertyName;
					case RuntimePropertyNumberEnum.AreaPower:
						return areaPower.PropertyName;
                    case RuntimePropertyNumberEnum.MaxPower:
						return areaMaxPower.PropertyName;
                    case RuntimePropertyNumberEnum.HVACPower:
						return hvacPower.PropertyName;
					case RuntimePropertyNumberEnum.MaxDimmableLoad:
						return maxDimmableLoad.PropertyName;
                    case RuntimePropertyNumberEnum.EnergySavingsByStrategy:                        
						return energySavingsByStrategy.PropertyName;
                    case RuntimePropertyNumberEnum.HyperionEnableStateData:                        
						return hyperionEnableStateData.PropertyName;
                    case RuntimePropertyNumberEnum.HyperionEnableState:                        
						return hyperionEnableState.PropertyName;
                    case RuntimePropertyNumberEnum.HyperionReenableTime:
                        return hyperionReenableTime.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
						return responseRecievedForAllConnectedDevices.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts:
						return responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyName;
					case RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts:
						return responseReceivedForAllConnectedBallasts.PropertyName;
					case RuntimePropertyNumberEnum.NumberOfDeviceFailure:
						return numberOfDeviceFailure.PropertyName;
                    case RuntimePropertyNumberEnum.TimeClockVerificationState:
                        return timeClockVerificationState.PropertyName;
                    case RuntimePropertyNumberEnum.LampsNearingEndOfLife:
                        return lampsNearingEndOfLife.PropertyName;
                    case RuntimePropertyNumberEnum.LampHoursUsed:
                        return lampHoursUsed.PropertyName;
                    case RuntimePropertyNumberEnum.AlertCount:
                        return alertCount.PropertyName;
                    case RuntimePropertyNumberEnum.SystemAlertCount:
                        return systemAlertCount.PropertyName;
                    case RuntimePropertyNumberEnum.LeafAlertCount:
                        return leafAlertCount.PropertyName;
                    case RuntimePropertyNumberEnum.PowerUsageBySquareFeet:
                        return powerUsageBySquareFeet.PropertyName;
                    case RuntimePropertyNumberEnum.SquareFeet:
                        return squareFeet.PropertyName;
                    case RuntimePropertyNumberEnum.PowerAndEnergySavingsData:                        
						return powerAndEnergySavingsData.PropertyName;
                    case RuntimePropertyNumberEnum.OccupiedLevel:
                        return occupiedLevel.PropertyName;
                    case RuntimePropertyNumberEnum.UnoccupiedLevel:
                        return unoccupiedLevel.PropertyName;
                    case RuntimePropertyNumberEnum.OccupancyActiveState:
                        return occupancyActiveState.PropertyName;
                    case RuntimePropertyNumberEnum.SpaceUtilization:
                        return spaceUtilization.PropertyName;
                    // Unmapped runtime numbers throw BelridorException, while unmapped
                    // configuration numbers below throw BelridorInvalidArgumentException.
                    default:
                        throw new BelridorException(BelridorGulliverGufiI18NStringKeys.Updating_Runtime_PropertyNumber_NotSupported, propertyNumber.ToString());
                }
            }
            //Configuration Properties
            else
            {
                // This list covers the write-only settings such as high end, low end, fade time
                // and delay to off, which Update never receives.
                switch ((ConfigurationPropertyNumberEnum)propertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.Gain:
                        return gain.PropertyName;
                    case ConfigurationPropertyNumberEnum.FadeTime:
                        return fadeTime.PropertyName;
                    case ConfigurationPropertyNumberEnum.DelayTimeToOff:
                        return delayTimeToOff.PropertyName;
                    case ConfigurationPropertyNumberEnum.LoadShedAllowed:
                        return loadSheddingAllowed.PropertyName;
                    case ConfigurationPropertyNumberEnum.GoalLoadShedAmount:
                        return goalLoadShedAmount.PropertyName;
                    case ConfigurationPropertyNumberEnum.LampLifeExpectancy:
                        return lampLifeExpectancy.PropertyName;
                    case ConfigurationPropertyNumberEnum.LampPreWarningTime:
                        return lampPreWarningTime.PropertyName;
                    case ConfigurationPropertyNumberEnum.LampSettings:
                        return lampSettings.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint1:
                        return targetSetPoint1.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint2:
                        return targetSetPoint2.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint3:
                        return targetSetPoint3.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint4:
                        return targetSetPoint4.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint5:
                        return targetSetPoint5.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint6:
                        return targetSetPoint6.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint7:
                        return targetSetPoint7.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint8:
                        return targetSetPoint8.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint9:
                        return targetSetPoint9.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint10:
                        return targetSetPoint10.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint11:
                        return targetSetPoint11.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint12:
                        return targetSetPoint12.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint13:
                        return targetSetPoint13.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint14:
                        return targetSetPoint14.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint15:
                        return targetSetPoint15.PropertyName;
                    case ConfigurationPropertyNumberEnum.TargetSetPoint16:
                        return targetSetPoint16.PropertyName;
                    case ConfigurationPropertyNumberEnum.VerifiedTimeClock:
                        return verifiedTimeClock.PropertyName;
                    case ConfigurationPropertyNumberEnum.SensorThreshold:
                        return sensorThreshold.PropertyName;
                    case ConfigurationPropertyNumberEnum.SensorTimeout:
                        return sensorTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                        return afterHoursTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.WarningLevelTimeout:
                        return warningLevelTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.HighEnd:
                        return highEnd.PropertyName;
                    case ConfigurationPropertyNumberEnum.LowEnd:
                        return lowEnd.PropertyName;
                    case ConfigurationPropertyNumberEnum.MaxSunlightPenetration:
                        return maxSunlightPenetration.PropertyName;
                    case ConfigurationPropertyNumberEnum.WorkSurfaceHeight:
                        return workSurfaceHeight.PropertyName;
                    case ConfigurationPropertyNumberEnum.ManualOverrideTimeout:
                        return manualOverrideTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.MinTimeBetweenShadeMovements:
                        return minTimeBetweenShadeMovements.PropertyName;
                    case ConfigurationPropertyNumberEnum.DaylightingState:
                        return daylightingState.PropertyName;
                    default:
                        throw new BelridorInvalidArgumentException(BelridorGulliverGufiI18NStringKeys.Updating_Configuration_PropertyNumber_NotSupported, propertyNumber.ToString());
                }
            }
        }        

		/// <summary>
		/// Timer callback and Off path. It builds an identify command for this area aimed at the
		/// processor panel, stops flashing after 30 minutes, and otherwise sends the command.
		/// </summary>
		private void SendIdentifyCommand(object obj)
        {
            DeviceComponentIdentifyEnum deviceComponentIdentifier = (DeviceComponentIdentifyEnum)obj;

            // The command is built before the time check, so it is built even on the tick that
            // then stops flashing.
            DataTransferCommand identifyCommand = DataTransferCommand.CreateIdentifyCommand(this.DomainObject as ProjectDomainObjectBase, (byte)deviceComponentIdentifier, (byte)AreaTargetTypeEnum.ProcessorPanel);

            if (deviceComponentIdentifier == DeviceComponentIdentifyEnum.Flash)
            {
                // With 45-second ticks, the tick at 1800 seconds is the first to reach 30 minutes.
                // The ticks from 0 to 1755 seconds send about 40 flash commands.
                TimeSpan timeDifference = (DateTime.Now - flashStartTime);
                // Setting Identify to Off sends the Off command and disposes the timer; the return
                // then stops this tick from sending Flash again.
                if(timeDifference.TotalMinutes >= 30)
                {
                    //Stop the flashing activity if it has been running for 30 minutes
                    this.Identify = DeviceComponentIdentifyEnum.Off;
                    return;
                }
            }
            identifyCommand.Execute();
        }

        /// <summary>
        /// Converts a processor-format setpoint from the server into the stored ushort. Null stays
        /// null, and so does a null result from the utility conversion.
        /// </summary>
        private ushort? ConvertTargetSetPointLevel(object processorTargetSetPointLevel)
        {
            ushort? retVal = null;
            if (processorTargetSetPointLevel != null)
            {
                // The raw value goes through Convert.ToUInt16 first, and the result through
                // Convert.ToUInt16 again, which throws OverflowException above 65535.
                uint? result = Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(processorTargetSetPointLevel));
                if (result != null)
                {
                    retVal = Convert.ToUInt16(result);
                }
            }

            return retVal;
        }
		        
        /// <summary>
        /// Converts a level to processor units and sends it, keeping the original level as a second
        /// argument. A null level throws InvalidOperationException from level.Value, so the
        /// property setters screen out null first.
        /// </summary>
        public void SetOccupiedLevel(ushort? level, bool withEvaluation)
        {
            ushort? processorLevel = Utilities.CalculateProcessorLevel(level.Value);

            // True waits through SetPropertyValueWithWait; false uses plain SetPropertyValue. The
            // OccupiedLevel setter always passes false.
            if (withEvaluation)
            {
                occupiedLevel.SetPropertyValueWithWait(processorLevel, level);
            }
            else
                occupiedLevel.SetPropertyValue(processorLevel, level);
        }

        /// <summary>
        /// Same flow as SetOccupiedLevel, for the unoccupied level.
        /// </summary>
        public void SetUnoccupiedLevel(ushort? level, bool withEvaluation)
        {
            ushort? processorLevel = Utilities.CalculateProcessorLevel(level.Value);

            if (withEvaluation)
            {
                unoccupiedLevel.SetPropertyValueWithWait(processorLevel, level);
            }
            else
                unoccupiedLevel.SetPropertyValue(processorLevel, level);
        }

        /// <summary>
        /// Applies the configured multi-suite pattern to the template area's name and returns the
        /// first capture group of the first match. It returns an empty string when nothing matches.
        /// </summary>
        public string GetSuffixFromTemplateAreaName()
        {
            Area instanceArea = ((Area)DomainObject);
            string matchedString = string.Empty;
            // Regex.Matches never returns null, so the null check is always satisfied and only the
            // count matters.
            MatchCollection matches = Regex.Matches(instanceArea.GetTemplateAreaName(), GulliverConfiguration.Instance.RegexForMultiSuiteArea);
            // Only group 1 of the first match is used; further matches are ignored.
            if (matches != null && matches.Count > 0)
                matchedString = matches[0].Groups[1].Value;
            return matchedString;
        }
       
       
		/// <summary>
		/// Builds the composite monitor tree for one property name. Each case sets a calculator
		/// type, recurses into child areas so the tree follows the area hierarchy, and adds leaf
		/// identifiers for this area's own devices or variables. Two cases return null for leaf
		/// areas, and unknown names throw.
		/// </summary>
		public CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier(string propertyName)
        {
            CompositeMonitorIdentifier cmi = null;
            Area area = (Area)DomainObject;
            switch (propertyName)
            {
                // IsOn combines child areas with the OnOffState of this area's switch leg
                // controllers, leaving out night-light controllers, using the AreaOnOff
                // calculator.
                case "IsOn":
                    {
                        // The identifier is created first, so AddChild can attach children even
                        // when the area has none and the composite stays empty.
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.IsOn, true, MonitorValueCalculatorType.AreaOnOff);

                        // Child areas are added whole through their own composites, so deeper
                        // levels are not listed here one by one.
                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }
                        // The id list is read from the database once per instance. Later calls
                        // reuse the cached dictionary.
                        Dictionary<ObjectType, List<uint>> nonNightLightSwitchLegcontrollerIds = GetNonNightLightSwitchLegControllerIds(this.ObjectId);
                        foreach (var objectType in nonNightLightSwitchLegcontrollerIds.Keys)
                        {
                            nonNightLightSwitchLegcontrollerIds[objectType].ForEach(swtichLegControllerId =>
                            {
                                LeafMonitorIdentifier switchLegCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(swtichLegControllerId,
                                                                                         objectType,
                                                                                         (ushort)RuntimePropertyNumberEnum.OnOffState,
                                                                                         true);
                                cmi.AddChild(switchLegCompositeMonitorIdentifier);
                            });
                        }
                    }
                    break;
                // LightLevel combines child areas with every switch leg controller's LightLevel
                // under the Aggregation calculator.
                case "LightLevel":
                    {
                        cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.LightLevel, true, MonitorValueCalculatorType.Aggregation);

                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }

                        Dictionary<ObjectType, List<uint>> switchLegcontrollerIds = GetSwitchLegControllerIds(this.ObjectId);
                        foreach (var objectType in switchLegcontrollerIds.Keys)
                        {
                            switchLegcontrollerIds[objectType].ForEach(swtichLegControllerId =>
                            {
                                LeafMonitorIdentifier switchLegCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(swtichLegControllerId,
                                                                                         objectType,
                                                                                         (ushort)RuntimePropertyNumberEnum.LightLevel,
                                                                                         true);
                                cmi.AddChild(switchLegCompositeMonitorIdentifier);
                            });
                        }
                    }
                    break;

                // LoadStateLevel uses zones instead of switch leg controllers, still reading
                // LightLevel under Aggregation.
                case "LoadStateLevel":
                    {
                        cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.LightLevel, true, MonitorValueCalculatorType.Aggregation);

                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }

                        // Zone ids are grouped by object type, so plain zones and chroma zones
                        // both contribute.
                        Dictionary<ObjectType, List<uint>> zoneIds = GetAllZoneIds(this.ObjectId);
                        foreach (var objectType in zoneIds.Keys)
                        {
                            zoneIds[objectType].ForEach(zoneId =>
                            {
                                LeafMonitorIdentifier zoneLevelCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(zoneId,
                                                                                         objectType,
                                                                                         (ushort)RuntimePropertyNumberEnum.LightLevel,
                                                                                         true);
                                cmi.AddChild(zoneLevelCompositeMonitorIdentifier);
                            });
                        }
                    }
                    break;

                // Vibrancy takes only chroma zone children, and the composite's own property
                // number is LightLevel.
                case "CurrentVibrancy":
                    {
                        cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.LightLevel, true, MonitorValueCalculatorType.Aggregation);

                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }

                        Dictionary<ObjectType, List<uint>> zoneIds = GetAllZoneIds(this.ObjectId);
                        // The key filter keeps only ChromaZone entries, so other zone types add
                        // nothing here.
                        foreach (var objectType in zoneIds.Keys.Where(objType => objType == ObjectType.ChromaZone))
                        {
                            zoneIds[objectType].ForEach(zoneId =>
                            {
                                LeafMonitorIdentifier zoneLevelCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(zoneId,
                                                                                         objectType,
                                                                                         (ushort)RuntimePropertyNumberEnum.CurrentVibrancy,
                                                                                         true);
                                cmi.AddChild(zoneLevelCompositeMonitorIdentifier);
                            });
                        }
                    }
                    break;
                // Same structure as CurrentVibrancy, with CurrentCCT read from each chroma zone.
                case "CurrentCCT":
                    {
                        cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.LightLevel, true, MonitorValueCalculatorType.Aggregation);

                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }

                        Dictionary<ObjectType, List<uint>> zoneIds = GetAllZoneIds(this.ObjectId);
                        foreach (var objectType in zoneIds.Keys.Where(objType => objType == ObjectType.ChromaZone))
                        {
                            zoneIds[objectType].ForEach(zoneId =>
                            {
                                LeafMonitorIdentifier zoneLevelCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(zoneId,
                                                                                         objectType,
                                                                                         (ushort)RuntimePropertyNumberEnum.CurrentCCT,
                                                                                         true);
                                cmi.AddChild(zoneLevelCompositeMonitorIdentifier);
                            });
                        }
                    }
                    break;
                // Power sums over the tree. A leaf contributes its own PowerAndEnergySavingsData
                // and a non-leaf adds its children's composites.
                case "Power":
                    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.AreaPower, true, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation);
                    // The leaf uses area.Id with ObjectType.Area, which for this class names the
                    // same area as ObjectId.
                    if (area.IsLeaf)
                    {
                        LeafMonitorIdentifier powerLeaftCmi = new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.PowerAndEnergySavingsData, true);
                        cmi.AddChild(powerLeaftCmi);
                    }
                    else
                    {
                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }
                    }
                    break;
                    // Same leaf and non-leaf split as Power, with the composite tagged
                    // EnergySavingsByStrategy.
                    case "EnergySavingsByStrategy":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.EnergySavingsByStrategy, true, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation);
                        if (area.IsLeaf)
                        {
                            LeafMonitorIdentifier powerLeaftCmi = new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.PowerAndEnergySavingsData, true);
                            cmi.AddChild(powerLeaftCmi);
                        }
                        else
                        {
                            foreach (Area childArea in area.GetAreas())
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
						    }
					    }
					    break;
                    // The PowerUsageBySquareFeetAggregation calculator gets square footage together with
                    // light levels for a leaf, or square footage plus child composites for a
                    // non-leaf.
                    case "PowerUsageBySquareFeet":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.PowerUsageBySquareFeet, true, MonitorValueCalculatorType.PowerUsageBySquareFeetAggregation);
                        if (area.IsLeaf)
                        {
                            // The leaf's own SquareFeet is added before the switch leg levels, so
                            // it is the first child.
                            cmi.AddChild(new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.SquareFeet, true));
                            Dictionary<ObjectType, List<uint>> switchLegcrtlIds = GetSwitchLegControllerIds(this.ObjectId);
                            foreach (var objectType in switchLegcrtlIds.Keys)
                            {
                                switchLegcrtlIds[objectType].ForEach(
                                    swtichLegControllerId =>
                                    {
                                        LeafMonitorIdentifier switchLegCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(swtichLegControllerId,
                                                                                         objectType,
                                                                                         (ushort)RuntimePropertyNumberEnum.LightLevel,
                                                                                         true);
                                        cmi.AddChild(switchLegCompositeMonitorIdentifier);
                                    });
                            }
                        }
                        else
                        {
                            // Non-leaf areas also add their own SquareFeet before their child
                            // composites.
                            cmi.AddChild(new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.SquareFeet, true));
                            foreach (Area childArea in area.GetAreas())
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                            }
                        }
					    break;
				    // Max power follows the Power pattern, with leaves reading their savings data
				    // and parents summing.
				    case "MaxPower":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.MaxPower, true, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation);
                        if (area.IsLeaf)
                        {
                            LeafMonitorIdentifier maxPowerLeaftCmi = new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.PowerAndEnergySavingsData, true);
                            cmi.AddChild(maxPowerLeaftCmi);
                        }
                        else
                        {
                            foreach (Area childArea in area.GetAreas())
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                            }
                        }
					    break;
                // HVAC power on a non-leaf area adds only those leaf descendants that have a
                // thermostat control station, so leaves without one add nothing to the sum.
                case "HVACPower":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.HVACPower, true, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation);
                        if (area.IsLeaf)
                        {
                            LeafMonitorIdentifier leafCmi = new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.PowerAndEnergySavingsData, true);
                            cmi.AddChild(leafCmi);
                        }
                        else
                        {
                            // GetAllLeafAreas(false) gives the leaves directly, so the IsLeaf
                            // check below always holds for each item.
                            foreach (Area childArea in (area.GetAllLeafAreas(false)))
                            {
                                if (childArea.IsLeaf)
                                {
                                    // A control station counts as a thermostat when the first of
                                    // its devices has a thermostat device class type.
                                    if (childArea.GetControlStations().Where(controlStation => controlStation.ObservableControlStationDevices[0].DeviceClassType.IsThermostat()).ToList().Count > 0)
                                    {
                                        cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                                    }
                                }
                            }
                        }
					    break;
                // Max dimmable load follows the Power pattern over direct child areas.
                case "MaxDimmableLoad":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.MaxDimmableLoad, true, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation);
                        if (area.IsLeaf)
                        {
                            LeafMonitorIdentifier leafCmi = new LeafMonitorIdentifier(area.Id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.PowerAndEnergySavingsData, true);
                            cmi.AddChild(leafCmi);
                        }
                        else
                        {
                            foreach (Area childArea in area.GetAreas())
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
						    }
					    }
					    break;
                    // Lamp failures use the LampFailure calculator over child areas and the
                    // LampFailCount of this area's switch leg controllers.
                    case "NumberOfLampsFailed":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.AreaNumberOfLampsFailed, true, MonitorValueCalculatorType.LampFailure);
                        foreach (Area childArea in area.GetAreas())
                        {
                            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                        }

                        Dictionary<ObjectType, List<uint>> swtichLegControllerIds = GetSwitchLegControllerIds(this.ObjectId);
                        foreach (var objectType in swtichLegControllerIds.Keys)
                        {
                            swtichLegControllerIds[objectType].ForEach(swtichLegControllerId =>
                            {
                                LeafMonitorIdentifier switchLegCompositeMonitorIdentifier =
                                                               new LeafMonitorIdentifier(swtichLegControllerId,
                                                                                         objectType,
																						 (ushort)RuntimePropertyNumberEnum.LampFailCount,
                                                                                         true);
                                cmi.AddChild(switchLegCompositeMonitorIdentifier);
                            });
                        }
					    break;
				    // Leaf areas return null because their count is monitored directly. Non-leaf
				    // areas add leaf children as plain identifiers and recurse into the rest.
				    case "LampsNearingEndOfLife":
					    if (area.IsLeaf)
					    {
					        return null;
					    }
					    else
					    {
					        // The calculator leaves out zero and undefined values.
					        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.LampsNearingEndOfLife, true, MonitorValueCalculatorType.LampsNearingEndOfLife);
                            foreach (Area childArea in area.GetAreas())
                            {
                                if (childArea.IsLeaf)
                                {
                                    LeafMonitorIdentifier lampLeftCmi = new LeafMonitorIdentifier(childArea.Id, childArea.ObjectType, (ushort)RuntimePropertyNumberEnum.LampsNearingEndOfLife, true);
                                    cmi.AddChild(lampLeftCmi);
                                }
                                else
                                {
                                    cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                                }
                            }
					    }
					    break;
                    // Alert count sums alert maps. A leaf reads its own LeafAlertCount from the
                    // value cache, and a non-leaf adds each child's composite.
                    case "AlertCount":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.AlertCount, true, MonitorValueCalculatorType.AlertCount);
                        if (area.IsLeaf)
                        {
                            // The alert server (which serves LeafAlertCount) is set only for this child; other leaf
                            // identifiers here use the default provider.
                            LeafMonitorIdentifier alertCountLeafCmi = new LeafMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.LeafAlertCount, true, PropertyValueProviderType.AlertServer);
                            cmi.AddChild(alertCountLeafCmi);
					}
                        else
                        {
                            foreach (Area childArea in area.GetAreas())
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                            }
                        }
					    break;
				    //Handled as configuration property because ReInit is not enough for the new value to be available.
				    case "LampSettings":
					    // Lamp settings are requested as a configuration property, unlike the
					    // other cases, and use the LampSettingsAggregation calculator.
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)ConfigurationPropertyNumberEnum.LampSettings, false, MonitorValueCalculatorType.LampSettingsAggregation);
					    if (area.IsLeaf)
					    {
					        // Each lighting switch leg adds two children, life expectancy and
					        // pre-warning time, so an area with three legs has six children.
					        foreach (SwitchLeg leg in area.GetLightingSwitchLegs())
					        {
					            cmi.AddChild(new LeafMonitorIdentifier(leg.Id, ObjectType.SwitchLeg, (ushort)ConfigurationPropertyNumberEnum.LampLifeExpectancy, false));
					            cmi.AddChild(new LeafMonitorIdentifier(leg.Id, ObjectType.SwitchLeg, (ushort)ConfigurationPropertyNumberEnum.LampPreWarningTime, false));
					        }
					    }
					    else
					    {
					        foreach (Area childArea in area.GetAreas())
					        {
					            cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
					        }
					    }
					    break;
                    // Current load shed amount is averaged. A leaf area returns null because it
                    // reports the amount itself.
                    case "CurrentLoadShedAmount":
					    //Invalid for Leaf Area
					    if (area.IsLeaf)
					    {
					        return null;
					    }
					    // Leaf children are added as plain identifiers and non-leaf children
					    // through recursion, so each leaf appears once at its own depth.
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.CurrentLoadShedAmount, true, MonitorValueCalculatorType.CurrentLoadShedAmount);
                        foreach (Area childArea in area.GetAreas())
                        {
                            if (childArea.IsLeaf)
                            {
                                LeafMonitorIdentifier loadShedLevelLeafCmi = new LeafMonitorIdentifier(childArea.Id, childArea.ObjectType, (ushort)RuntimePropertyNumberEnum.CurrentLoadShedAmount, true);
                                cmi.AddChild(loadShedLevelLeafCmi);
                            }
                            else
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                            }
                        }
					    break;
				    // The NonLoadSheddingPower calculator gets the leaf's own
				    // CurrentLoadShedAmount with its switch leg levels, or the children's
				    // composites for a non-leaf area.
				    case "NonLoadSheddingPower":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.AreaNonLoadSheddingPower, true, MonitorValueCalculatorType.NonLoadSheddingPower);
                        if (area.IsLeaf)
                        {
                            // The shed amount is added first, before any switch leg level.
                            cmi.AddChild(new LeafMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.CurrentLoadShedAmount, true));
                            Dictionary<ObjectType, List<uint>> swtichLegControllerIdss = GetSwitchLegControllerIds(this.ObjectId);
                            foreach (var objectType in swtichLegControllerIdss.Keys)
                            {
                                swtichLegControllerIdss[objectType].ForEach(swtichLegControllerId =>
                                {
                                    LeafMonitorIdentifier switchLegCompositeMonitorIdentifier =
                                                           new LeafMonitorIdentifier(swtichLegControllerId,
                                                                                     objectType,
                                                                                     (ushort)RuntimePropertyNumberEnum.LightLevel,
                                                                                     true);
                                    cmi.AddChild(switchLegCompositeMonitorIdentifier);
                                });
                            }
                        }
                        else
                        {
                            foreach (Area childArea in area.GetAreas())
                            {
                                cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                            }
                        }
					    break;
				    // Failed ballasts are counted from enclosure composites. Only enclosures whose
				    // first device is a processor or an integration processor add anything.
				    case "FailedBallastsCount":
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.FailedBallastsCount, true, MonitorValueCalculatorType.FailedBallastsCount);			
						
					    if (area.IsLeaf)
					    {
						    foreach (Enclosure enclosure in area.GetEnclosures())
						    {
							    // Only the first enclosure device is checked and used; other
							    // devices in the same enclosure are ignored.
							    if(enclosure.GetEnclosureDevices()[0].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor||
							       enclosure.GetEnclosureDevices()[0].ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.IntegrationProcessor)
							    {
								    CompositeMonitorIdentifier encCmi = ((EnclosureDeviceRuntimeDomainObject)(enclosure.GetEnclosureDevices()[0].RuntimeDomainObject)).GetCompositeMonitorIdentifier("ResponseRecievedForAllConnectedDevices");								    
								    cmi.AddChild(encCmi);
							    }
						    }
					    }
					    else
					    {
						    foreach (Area childArea in area.GetAreas())
						    {
							    cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
						    }
					    }
					    break; 
                        // Space utilization uses occupancy data for sensor-controlled leaf areas;
                        // otherwise it gathers the composites of sensor-controlled leaf
                        // descendants.
                        case "SpaceUtilization":
                        cmi = new CompositeMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.SpaceUtilization, true, MonitorValueCalculatorType.SpaceUtilizationAggregation);
                        // A leaf is added only when its occupancy control type is Sensor. Its
                        // occupancy group supplies both occupancy status and processing state.
                        if (area.IsLeaf && area.AreaOccupancyControlType == Area.OccupancyControlType.Sensor)
                        {
                            cmi.AddChild(new LeafMonitorIdentifier(area.OccupancyGroupAssignedTo.Id, ObjectType.OccupancyGroup, (ushort)RuntimePropertyNumberEnum.OccupancyStatus, true));
                            cmi.AddChild(new LeafMonitorIdentifier(area.OccupancyGroupAssignedTo.Id, ObjectType.OccupancyGroup, (ushort)ConfigurationPropertyNumberEnum.OccupancyProcessingState, true));
                        }
                        else
                        {
                            // Leaf descendants without sensor control are skipped, so they do not
                            // affect the result.
                            foreach (Area childArea in area.GetAllLeafAreas(false))
                            {
                                if (childArea.IsLeaf && childArea.AreaOccupancyControlType == Area.OccupancyControlType.Sensor)
                                {
                                    cmi.AddChild(((AreaRuntimeDomainObject)childArea.RuntimeDomainObject).PrepareCompositeMonitorIdentifier(propertyName));
                                }
                            }
                        }
                        break;
                    // Hyperion state has a single child, this area's own HyperionEnableStateData,
                    // from which the enum is computed.
                    case "HyperionEnableState":
                        cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.HyperionEnableState, true, MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType);
                        cmi.AddChild(new LeafMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.HyperionEnableStateData, true));
						break;
					// Active variable state watches the ActiveState of every variable in the
					// project's first domain, tagged with this area's system address. Non-leaf
					// areas and areas with no system get an empty composite.
					case "ActiveVariableState":
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.ActiveVariablesState, true,
					                                            MonitorValueCalculatorType.AreaVariableStatesCalculator);
					    // ProcessorSystemAssignedTo is evaluated again on the next line, and may
					    // rebuild the processor mapping each time.
					    if (((Area)DomainObject).IsLeaf && ProcessorSystemAssignedTo != null)
					    {
					        uint? systemId = new uint?(ProcessorSystemAssignedTo.Id);
					        if (systemId != null)
					        {
					            ushort? address = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId.Value);
					            if (address != null)
					            {
					                // Every variable in the first domain is added, not only the
					                // ones tied to this area.
					                foreach (Variable variable in Project.Fetch().GetDomains()[0].GetAllChildVariables())
                                    {
					                    LeafMonitorIdentifierWithSubsystemData monitorIdentifierWithSubsystemData =
					                    new LeafMonitorIdentifierWithSubsystemData(address.Value, variable.Id, ObjectType.Variable, (ushort)RuntimePropertyNumberEnum.ActiveState, true);
					                    cmi.AddChild(monitorIdentifierWithSubsystemData);
                                    }
                                }
					        }
					    }
						break;
					// GPD room status watches only the GPD detection variables whose name prefix
					// matches this area's suite prefix.
					case "GPDRoomStatus":
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.GPDRoomStatus, true, MonitorValueCalculatorType.GPDRoomStatusCalculator);
					    if (((Area)DomainObject).IsLeaf && ProcessorSystemAssignedTo != null)
					    {
					        uint? systemId = new uint?(ProcessorSystemAssignedTo.Id);
					        if (systemId != null)
					        {
					            ushort? address = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId.Value);
					            if (address != null)
					            {
					                // The prefix comes from the template area name's suffix, so
					                // instance areas of one template tell their own variables
					                // apart.
					                string namePrefixWithDelimeter =
					                    Variable.GetPrefixWithDelimeterForGPDVariable(GetSuffixFromTemplateAreaName());
                                    foreach (Variable gpdVariable in Project.Fetch().GetDomains()[0].GetAllGPDDetectionVariables())
                                    {
					                    // The configured pattern pulls the prefix from each
					                    // variable name, and the comparison ignores case.
					                    if (namePrefixWithDelimeter.Equals(Regex.Match(gpdVariable.Name, GulliverConfiguration.Instance.RegexForGPDVariable).ToString(),StringComparison.InvariantCultureIgnoreCase))
					                    {
					                        cmi.AddChild(new LeafMonitorIdentifierWithSubsystemData(address.Value, gpdVariable.Id, ObjectType.Variable, (ushort)RuntimePropertyNumberEnum.ActiveState, true));
					                    }
                                    }
				                }
				            }
				        }
					    break;
				    // Room automation state watches one variable, found by its configured name and
				    // prefixed for instance areas. It must also appear in the id-to-name map.
				    case "RoomAutomationState":
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.RoomAutomationState, true, MonitorValueCalculatorType.RoomAutomationStateCalculator);
					    if (((Area)DomainObject).IsLeaf && ProcessorSystemAssignedTo != null)
					    {
					        uint? systemId = new uint?(ProcessorSystemAssignedTo.Id);
					        if (systemId != null)
					        {
					            ushort? address = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId.Value);
					            if (address != null)
					            {
					                Variable foundVar;
					                // This case compares names ignoring case, while the
					                // RoomAutomationState setter matches exact names in the name
					                // map.
					                if (((Area)DomainObject).IsInstanceArea)
					                {
					                    string prefixWithDelimeter =
					                        Variable.GetPrefixWithDelimeterForGPDVariable(GetSuffixFromTemplateAreaName());
					                    foundVar = Project.Fetch().GetDomains()[0].GetAllChildVariables().FirstOrDefault(p =>
					                                                                                                     p.Name.Equals(prefixWithDelimeter + GulliverConfiguration.Instance.RoomAutomationState,
					                                                                                                                   StringComparison.InvariantCultureIgnoreCase));
					                }
					                else
					                {
					                    foundVar = Project.Fetch().GetDomains()[0].GetAllChildVariables().FirstOrDefault(p =>
					                                                                                                     p.Name.Equals(GulliverConfiguration.Instance.RoomAutomationState, StringComparison.InvariantCultureIgnoreCase));
					                }
					                // A variable found by name but missing from the name map is
					                // left out, so the composite can stay empty.
					                if (foundVar != null && DomainObjectNameMap.ObjectIDToNameMap.ContainsKey(foundVar.Id))
					                {
					                    cmi.AddChild(new LeafMonitorIdentifierWithSubsystemData(address.Value, foundVar.Id, ObjectType.Variable, (ushort)RuntimePropertyNumberEnum.ActiveState, true));
					                }
					            }
					        }
					    }
					    break;
				    // Do-not-disturb mode follows the room automation case, using the configured
				    // DoNotDisturb variable name.
				    case "DoNotDisturbMode":
					    cmi = new CompositeMonitorIdentifier(this.ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.DoNotDisturbMode, true, MonitorValueCalculatorType.DoNotDisturbModeCalculator);				 
					    if (((Area)DomainObject).IsLeaf && ProcessorSystemAssignedTo != null)
					    {
					        uint? systemId = new uint?(ProcessorSystemAssignedTo.Id);
					        if (systemId != null)
					        {
					            ushort? address = ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId.Value);
					            if (address != null)
					            {
					                Variable foundVar;
					                if (((Area)DomainObject).IsInstanceArea)
					                {
					                    string prefixWithDelimeter = Variable.GetPrefixWithDelimeterForGPDVariable(GetSuffixFromTemplateAreaName());
					                    foundVar = Project.Fetch().GetDomains()[0].GetAllChildVariables().FirstOrDefault(p =>
					                                                                                                     p.Name.Equals(prefixWithDelimeter + GulliverConfiguration.Instance.DoNotDisturb, StringComparison.InvariantCultureIgnoreCase));
					                }
					                else
					                {
					                    foundVar = Project.Fetch().GetDomains()[0].GetAllChildVariables().FirstOrDefault(p =>
					                                                                                                     p.Name.Equals(GulliverConfiguration.Instance.DoNotDisturb, StringComparison.InvariantCultureIgnoreCase));
					                }
					                if (foundVar != null && DomainObjectNameMap.ObjectIDToNameMap.ContainsKey(foundVar.Id))
					                {
					                    cmi.AddChild(new LeafMonitorIdentifierWithSubsystemData(address.Value, foundVar.Id, ObjectType.Variable, (ushort) RuntimePropertyNumberEnum.ActiveState, true));
					                }
					            }
					        }
					    }
					    break;
				    // Names with no case here, such as SelectedScene, throw rather than returning
				    // null.
				    default:
					    throw new BelridorException(BelridorGulliverInfoObjectsI18NStringKeys.Devices_MonitorableProperty_Invalid);
				}
			
			// Can be null only for the cases that return early; every other case reaching here has
			// built an identifier.
			return cmi;
		}
				
		/// <summary>
		/// Lazily loads switch leg controller ids for the area, grouped by object type. The areaId
		/// argument matters only on the first call, because the result is cached on the instance.
		/// </summary>
		private Dictionary<ObjectType,List<uint>> GetSwitchLegControllerIds(UInt32 areaId)
		{ 
			// The cache is assigned before the query runs, so if the read throws, later calls
			// return the partly filled dictionary.
			if(this.switchLegControllerIds == null)
			{
				this.switchLegControllerIds = new Dictionary<ObjectType,List<uint>>();
				
				using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SlcIdsForArea"))
				{
					dbProvider.Add("@AreaID", areaId);
					// FetchAllObjects is true for every application except the server application.
					dbProvider.Add("@FetchAllObjects", !GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication());
					IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();

					// Rows are grouped by their ObjectType column, and a list is created the first
					// time each type appears.
					while (belridorDataReader.Read())
				{
						ObjectType lampType = (ObjectType)belridorDataReader.GetUInt32("ObjectType").Value;
						if(!this.switchLegControllerIds.ContainsKey(lampType))
						{
							this.switchLegControllerIds.Add(lampType, new List<uint>());
						}
						this.switchLegControllerIds[lampType].Add(belridorDataReader.GetUInt32("SwitchLegControllerID").Value);
				}
			}
			}


			return this.switchLegControllerIds;
		}

        /// <summary>
        /// Same caching and grouping as GetSwitchLegControllerIds, but for zones read from
        /// sel_ZonesInArea.
        /// </summary>
        private Dictionary<ObjectType, List<uint>> GetAllZoneIds(UInt32 areaId)
        {
            if (this.zoneIdObjectTypeMap == null)
            {
                this.zoneIdObjectTypeMap = new Dictionary<ObjectType, List<uint>>();

                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ZonesInArea"))
                {
                    dbProvider.Add("@AreaID", areaId);
                    dbProvider.Add("@FetchAllObjects", !GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication());
                    IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
                    
                    while (belridorDataReader.Read())
                    {
                        ObjectType lampType = (ObjectType)belridorDataReader.GetUInt32("ObjectType").Value;
                        if (!this.zoneIdObjectTypeMap.ContainsKey(lampType))
                        {
                            this.zoneIdObjectTypeMap.Add(lampType, new List<uint>());
                        }
                        this.zoneIdObjectTypeMap[lampType].Add(belridorDataReader.GetUInt32("ZoneID").Value);
                    }
                }
            }
            return this.zoneIdObjectTypeMap;
        }

		/// <summary>
		/// Same caching and grouping, limited to switch leg controllers returned by
		/// sel_NonNightLightSlcIdsForArea; IsOn uses it.
		/// </summary>
		private Dictionary<ObjectType, List<uint>> GetNonNightLightSwitchLegControllerIds(UInt32 areaId)
		{
			if(this.nonNightLightSWLCIds == null)
			{
				this.nonNightLightSWLCIds = new Dictionary<ObjectType,List<uint>>();
				
				using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NonNightLightSlcIdsForArea"))
				{
					dbProvider.Add("@AreaID", areaId);
					dbProvider.Add("@FetchAllObjects", !GulliverConfiguration.Instance.CurrentApplicationId.IsServerApplication());
					IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();

					while (belridorDataReader.Read())
				{
						ObjectType lampType = (ObjectType)belridorDataReader.GetUInt32("ObjectType").Value;
						if(!this.nonNightLightSWLCIds.ContainsKey(lampType))
						{
							this.nonNightLightSWLCIds.Add(lampType, new List<uint>());
						}
						this.nonNightLightSWLCIds[lampType].Add(belridorDataReader.GetUInt32("SwitchLegControllerID").Value);
					}
				}
			}


			return this.nonNightLightSWLCIds;
		}

		/// <summary>
		/// Public entry for composite identifiers. Most names go to
		/// PrepareCompositeMonitorIdentifier. The four device response names build an
		/// enclosure-based composite here, and unknown names throw.
		/// </summary>
		public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
		{
			CompositeMonitorIdentifier cmi = null;
			
			switch(propertyName)
			{
				// These names reuse the tree built by PrepareCompositeMonitorIdentifier unchanged.
				case "IsOn":
                case "LightLevel":
				case "LoadStateLevel":
                case "CurrentVibrancy":
                case "CurrentCCT":
				case "Power":
				case "MaxPower":
				case "HVACPower":
                case "MaxDimmableLoad":
				case "EnergySavingsByStrategy":
				case "NumberOfLampsFailed":
				case "CurrentLoadShedAmount":
				case "NonLoadSheddingPower":
                    return PrepareCompositeMonitorIdentifier(propertyName);
				// Each device response composite uses its own calculator, then gets its children
				// from this area's processor enclosures or child areas.
				case "ResponseRecievedForAllConnectedDevices":
					cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType,(ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
					AddProcessorPanelChildCompositeMoniter(cmi, propertyName);
					return cmi;
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
					cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType,(ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedDevicesWithoutBallasts, true, MonitorValueCalculatorType.DeviceStateForConnectedDevices);
					AddProcessorPanelChildCompositeMoniter(cmi, propertyName);
					return cmi;
                case "ResponseReceivedForAllConnectedBallasts":
                    // Ballast responses use the WithBallasts variant of the response calculator.
                    cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseReceivedForAllConnectedBallasts, true, MonitorValueCalculatorType.DeviceStateForConnectedBallasts);
					AddProcessorPanelChildCompositeMoniter(cmi, propertyName);
					return cmi;
				case "NumberOfDeviceFailure":
					cmi = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType,(ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
					AddProcessorPanelChildCompositeMoniter(cmi, propertyName);
					return cmi;
				// This second group also goes to PrepareCompositeMonitorIdentifier. For a leaf
				// area, LampsNearingEndOfLife and CurrentLoadShedAmount therefore come back null.
				case "AlertCount":
				case "FailedBallastsCount":
                case "HyperionEnableState":
				case "ActiveVariableState":
				case "RoomAutomationState":
                case "LampsNearingEndOfLife":
				case "LampSettings":
				case "PowerUsageBySquareFeet":
				case "SpaceUtilization":
				case "DoNotDisturbMode":
				case "GPDRoomStatus":
                    return PrepareCompositeMonitorIdentifier(propertyName);
				// Any name not listed in either group throws, even if
				// PrepareCompositeMonitorIdentifier could handle it.
				default:
					throw new BelridorException(BelridorGulliverInfoObjectsI18NStringKeys.Devices_MonitorableProperty_Invalid);
			}
		}
		
		/// <summary>
		/// Attaches device response children. A leaf area adds the composite of each enclosure that
		/// holds an assignable processor, and a non-leaf area adds each child area's composite, so
		/// enclosures sit at the bottom of the tree.
		/// </summary>
		private void AddProcessorPanelChildCompositeMoniter(CompositeMonitorIdentifier compositeIdentifier, string propertyName)
		{
			Area currArea = (Area)this.DomainObject;
			
			// Leaf areas reach enclosures directly, while non-leaf areas never look at enclosures
			// themselves.
			if(currArea.IsLeaf)
			{
				foreach (Enclosure enclosure in currArea.ObservableEnclosures)
				{
                    // Enclosures without an assignable processor are skipped.
                    if (enclosure.ObservableProcessors.Any(proc => proc.IsAssignableProcessor))
                    {
					compositeIdentifier.AddChild(((EnclosureRuntimeDomainObject)(enclosure.RuntimeDomainObject)).GetCompositeMonitorIdentifier(propertyName)); 
				}
                }
			}
			else
			{
                // The recursion goes through GetCompositeMonitorIdentifier, so child areas build
                // the same response composite for the same property name.
                foreach (Area observableArea in currArea.ObservableAreas)
				{
                    compositeIdentifier.AddChild(((AreaRuntimeDomainObject)(observableArea.RuntimeDomainObject)).GetCompositeMonitorIdentifier(propertyName));
				}
			}
		}
		
        /// <summary>
        /// Sends one go-to-load-state command targeting the whole area. The level is converted to
        /// processor units, and fade time, delay and the color and vibrancy values are passed
        /// unchanged. The command is sent at once and its result is not checked.
        /// </summary>
        public void GoToLoadState(ushort? level, ushort fadeTime, ushort delay, double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct)
        {
            ushort? processorLevel;
            // A null level stays null, so the command can change color or vibrancy without setting
            // a level.
            if (level == null)
            {
                processorLevel = null;
            }
            else
            {
                processorLevel = Utilities.CalculateProcessorLevel((ushort)level);
            }
            // The domain object is cast with as to ProjectDomainObjectBase, and the target type is
            // Processor (the object's master processor).
            IDataTransferCommand command = DataTransferCommand.CreateGoToLoadStateCommand(this.DomainObject as ProjectDomainObjectBase, processorLevel, fadeTime, delay, chromaticityX, chromaticityY, vibrancy, warmDimCurveId, cct, DeviceCommandTargetType.Processor);
            command.Execute();
        }
    }
}
