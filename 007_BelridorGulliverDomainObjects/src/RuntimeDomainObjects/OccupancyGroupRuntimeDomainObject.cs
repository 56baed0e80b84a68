/*
 * Mirrors one occupancy group's runtime state as typed properties that change from two directions.
 * Setters write a new value into the OccupancyGroup domain object and into the property wrapper,
 * while Update applies values the controller reports, keyed by a runtime or a configuration
 * property number. Level values pass through Utilities on both paths, so the wrappers hold
 * processor-scale levels. GetPropertyName maps the same numbers back to names, and both it and
 * Update throw InvalidOperationException for a number they do not list.
 */
using System.Diagnostics;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Occupancy;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public static class OccupancyActiveStateEnumExtension
    {
        /// <summary>
        /// Only Active and VacancyActive map to a programming type; every other active state throws
        /// BelridorInvalidArgumentException, so callers must check the state before converting.
        /// </summary>
        public static OccupancyProgrammingType GetOccupancyProgrammingType(this OccupancyActiveStateEnum value)
        {
            switch (value)
            {
                case OccupancyActiveStateEnum.Active :
                    {
                        return OccupancyProgrammingType.Occupancy;
                    }
                case OccupancyActiveStateEnum.VacancyActive :
                    {
                        return OccupancyProgrammingType.Vacancy;
                    }
                default : 
                    throw new BelridorInvalidArgumentException(I18NStringKey.RTI_WM_UNEXPECTED_PARAMETER_VALUE);
            }
        }
    }

    /// <summary>
    /// Each property is backed by a wrapper built once in the constructor; members read or write
    /// through those wrappers and cast DomainObject to OccupancyGroup, the type the constructor
    /// asserts.
    /// </summary>
    public class OccupancyGroupRuntimeDomainObject : RuntimeDomainObjectBase
    {
        private ControllableMonitorableRuntimeProperty<OccupancyProcessingStateEnum> occupancyProcessingState;
        private MonitorableRuntimeProperty<OccupancyStatusEnum> occupancyStatus;
        /// <summary>
        /// The occupied and unoccupied wrappers hold the processor-scale value from Utilities,
        /// while the domain object keeps the unconverted value given to the setter.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<ushort?> occupiedLevel;
        private ControllableMonitorableRuntimeProperty<ushort?> unoccupiedLevel;
        /// <summary>
        /// The three timeouts are built with the shorter constructor overload, without the leading
        /// boolean and ActivityType that the level and processing-state wrappers receive.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<ushort?> sensorTimeout;
        private ControllableMonitorableRuntimeProperty<byte?> afterHoursTimeout;
        private ControllableMonitorableRuntimeProperty<byte?> blinkWarnTimeout;
        private ControllableMonitorableRuntimeProperty<LightLevelInfo> level;
        private ControllableMonitorableRuntimeProperty<OccupancyActiveStateEnum> occupancyActiveState;
        /// <summary>
        /// The runtime property is named OccupancyActiveState, but PropertyNameInDO points it at
        /// the domain object's OccupancyProgrammingType property, so these two constants must
        /// change as a pair.
        /// </summary>
        private const string OCCUPANCYACTIVESTATEPROPERTYNAME = "OccupancyActiveState";
        private const string OCCUPANCYACTIVESTATEATDOMAINOBJECTPROPERTYNAME = "OccupancyProgrammingType";
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal OccupancyGroupRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // Field initialisers run before the base constructor, so stringManager is ready here
            // to build the assertion message.
            Trace.Assert(domainObject is OccupancyGroup, stringManager.GetString(I18NStringKey.FW_SH_TYPE_MISMATCH_MESSAGE, "OccupancyGroup"));

            // Whether a wrapper gets a RuntimePropertyNumberEnum or a
            // ConfigurationPropertyNumberEnum decides which switch in Update and GetPropertyName
            // handles it.
            this.occupancyProcessingState = new ControllableMonitorableRuntimeProperty<OccupancyProcessingStateEnum>(true, "OccupancyProcessingState", ConfigurationPropertyNumberEnum.OccupancyProcessingState, this, ActivityType.OccupancyProcessingState);
            this.occupancyStatus = new MonitorableRuntimeProperty<OccupancyStatusEnum>("OccupancyStatus", RuntimePropertyNumberEnum.OccupancyStatus, this);
            this.occupiedLevel = new ControllableMonitorableRuntimeProperty<ushort?>(true, "OccupiedLevel", RuntimePropertyNumberEnum.OccupiedLevel, this, ActivityType.OccupiedLevel);
            this.unoccupiedLevel = new ControllableMonitorableRuntimeProperty<ushort?>(true, "UnoccupiedLevel", RuntimePropertyNumberEnum.UnoccupiedLevel, this, ActivityType.UnoccupiedLevel);
            this.sensorTimeout = new ControllableMonitorableRuntimeProperty<ushort?>("SensorTimeout", ConfigurationPropertyNumberEnum.SensorTimeout, this);
            this.afterHoursTimeout = new ControllableMonitorableRuntimeProperty<byte?>("AfterHoursTimeout", ConfigurationPropertyNumberEnum.AfterHoursTimeout, this);
            this.blinkWarnTimeout = new ControllableMonitorableRuntimeProperty<byte?>("BlinkWarnTimeout", ConfigurationPropertyNumberEnum.BlinkWarnTimeout, this);
            this.occupancyActiveState = new ControllableMonitorableRuntimeProperty<OccupancyActiveStateEnum>(OCCUPANCYACTIVESTATEPROPERTYNAME, RuntimePropertyNumberEnum.OccupancyActiveState, this){PropertyNameInDO = OCCUPANCYACTIVESTATEATDOMAINOBJECTPROPERTYNAME};

            // The status starts as Occupied through UpdateValueByServer, the same path a
            // controller report takes, and keeps that value until Update receives an
            // OccupancyStatus report.
            this.occupancyStatus.UpdateValueByServer(OccupancyStatusEnum.Occupied);

            // Level has only a setter on this class, and although GetPropertyName resolves its
            // number, Update has no Level case and throws InvalidOperationException if one is
            // reported.
            this.level = new ControllableMonitorableRuntimeProperty<LightLevelInfo>(true,
                                                                                    "Level",
                                                                                    RuntimePropertyNumberEnum.Level,
                                                                                    this,
                                                                                    ActivityType.Level);
        }

        /// <summary>
        /// Calls ForceGetPropertyValue on the processing-state wrapper and returns nothing, so
        /// callers read OccupancyProcessingState afterwards to see the result.
        /// </summary>
        public void RefreshOccupancyProcessingState()
        {
            occupancyProcessingState.ForceGetPropertyValue();
        }
        /// <summary>
        /// This attribute passes false and a configuration property number, matching the
        /// ConfigurationPropertyNumberEnum the wrapper was built with, while the runtime properties
        /// below pass true and a runtime number.
        /// </summary>
        [MonitorableRuntimeProperty("OccupancyProcessingState", false, true, ConfigurationPropertyNumberEnum.OccupancyProcessingState)]
        public OccupancyProcessingStateEnum OccupancyProcessingState
        {
            get { return this.occupancyProcessingState.PropertyValue; }
            set { this.occupancyProcessingState.PropertyValue = value; }
        }

        /// <summary>
        /// Has no setter: the status changes only through the constructor default and through
        /// Update.
        /// </summary>
        [MonitorableRuntimeProperty("OccupancyStatus", true, true, RuntimePropertyNumberEnum.OccupancyStatus )]
        public OccupancyStatusEnum OccupancyStatus 
        {
            get { return this.occupancyStatus.PropertyValue; }
        }
        [MonitorableRuntimeProperty("OccupiedLevel", true, true, RuntimePropertyNumberEnum.OccupiedLevel)]
        public ushort? OccupiedLevel
        {
            get 
            {
                return this.occupiedLevel.PropertyValue; 
            }

            // Assigning the property always takes the non-waiting path; call SetOccupiedLevel with
            // true to use SetPropertyValueWithWait.
            set 
            {
                SetOccupiedLevel(value, false);
            }
        }
        /// <summary>
        /// Writes the unconverted level to the domain object, then stores the processor-scale value
        /// from CalculateProcessorLevel, either through SetPropertyValueWithWait when
        /// withEvaluation is true or by plain assignment. level must have a value: level.Value
        /// throws InvalidOperationException on null before anything is written, so assigning null
        /// to OccupiedLevel throws.
        /// </summary>
        public void SetOccupiedLevel(ushort? level, bool withEvaluation)
        {
            ((OccupancyGroup)DomainObject).SetProperty("OccupiedLevel", level.Value);
            // The domain object is written before this conversion, so if the conversion or the
            // wrapper update throws, the domain object keeps the new value while the wrapper does
            // not.
            ushort? processorLevel = Utilities.CalculateProcessorLevel(level.Value);
            if (withEvaluation)
            {
                occupiedLevel.SetPropertyValueWithWait(processorLevel);
            }
            else
            {
                this.occupiedLevel.PropertyValue =processorLevel;
            }
        }

        [MonitorableRuntimeProperty("UnoccupiedLevel", true, true, RuntimePropertyNumberEnum.UnoccupiedLevel)]
        public ushort? UnoccupiedLevel
        {
            get 
            {
                return this.unoccupiedLevel.PropertyValue; 
            }

            set 
            {
                SetUnoccupiedLevel(value,false);
            }
        }
        /// <summary>
        /// Follows the same order and null precondition as SetOccupiedLevel, for the unoccupied
        /// level.
        /// </summary>
        public void SetUnoccupiedLevel(ushort? level, bool withEvaluation)
        {
            ((OccupancyGroup)DomainObject).SetProperty("UnoccupiedLevel", level.Value);
            ushort? processorLevel = Utilities.CalculateProcessorLevel(level.Value);
            if (withEvaluation)
            {
                unoccupiedLevel.SetPropertyValueWithWait(processorLevel);
            }
            else
            {
                this.unoccupiedLevel.PropertyValue = processorLevel;
            }
        }
        /// <summary>
        /// Unlike the levels, timeouts are stored unconverted in both the domain object and the
        /// wrapper, and assigning null is ignored instead of clearing the value.
        /// </summary>
        public ushort? SensorTimeOut
        {
            get 
            {
                return this.sensorTimeout.PropertyValue; 
            }

            set 
            {
                if (value.HasValue)
                {
                    OccupancyGroup runtimeDomainObject = (OccupancyGroup)DomainObject;
                    runtimeDomainObject.SetProperty("SensorTimeout", value.Value);                
                    this.sensorTimeout.PropertyValue = value;
                }
            }
        }

        public byte? AfterHoursTimeOut
        {
            get
            {
                return this.afterHoursTimeout.PropertyValue;
            }
            set
            {
                if (value.HasValue)
                {
                    OccupancyGroup runtimeDomainObject = (OccupancyGroup)DomainObject;
                    // The byte is widened to int for SetProperty, whereas the sensor timeout
                    // passes its ushort as is.
                    runtimeDomainObject.SetProperty("AfterHoursTimeout", (int)value.Value);
                    this.afterHoursTimeout.PropertyValue = value;
                }
            }

        }

        public byte? BlinkWarnTimeOut
        {
            get
            {
                return this.blinkWarnTimeout.PropertyValue;
            }
            set
            {
                if (value.HasValue)
                {
                    OccupancyGroup runtimeDomainObject = (OccupancyGroup)DomainObject;
                    // The domain object property written here is WarningLevelTimeout, a name that
                    // differs from BlinkWarnTimeout, so renaming either side must update this
                    // string.
                    runtimeDomainObject.SetProperty("WarningLevelTimeout", (int)value.Value);
                    this.blinkWarnTimeout.PropertyValue = value;
                }
            }
        }

        /// <summary>
        /// Wraps the value in a LightLevelInfo tagged with OriginatorFeature.OccupancyGroup and
        /// writes nothing to the domain object; assigning null throws InvalidOperationException
        /// from value.Value.
        /// </summary>
        public ushort? Level
        {
            set
            {
                LightLevelInfo levelInfo = new LightLevelInfo(value.Value, OriginatorFeature.OccupancyGroup);
                this.level.PropertyValue = levelInfo;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the wrapper; GetOccupancyProgrammingType above converts
        /// Active and VacancyActive to the matching OccupancyProgrammingType.
        /// </summary>
        [MonitorableRuntimeProperty("OccupancyActiveState", true, true, RuntimePropertyNumberEnum.OccupancyActiveState)]
        public OccupancyActiveStateEnum OccupancyActiveState
        {
            get
            {
                return this.occupancyActiveState.PropertyValue;
            }
            set
            {
                this.occupancyActiveState.PropertyValue = value;
            }
        }
        /// <summary>
        /// Uses IsRuntimeProperty to choose which enum interprets the property number and casts the
        /// identifier to WildcardMonitorIdentifier, so any other identifier type throws
        /// InvalidCastException; a number missing from the chosen switch throws
        /// InvalidOperationException.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.OccupancyStatus:
                        // ParameterValue is unboxed by a direct cast, so it must not be null and
                        // must box this enum or its exact underlying integer type; another numeric
                        // type throws InvalidCastException.
                        this.occupancyStatus.UpdateValueByServer((OccupancyStatusEnum)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.OccupiedLevel:
                        // A null report clears the level to null, whereas the setters throw on
                        // null.
                        ushort? occupiedNewLevel = null;
                        if (value.ParameterValue is not null)
                        {
                            // The reported value goes through Convert.ToUInt16, which throws
                            // OverflowException outside 0 to 65535, then through
                            // GetProcessorLevelAs32BitUnsignedInteger, and the !.Value throws
                            // InvalidOperationException if that helper returns null. In the
                            // default unchecked context the (ushort) cast keeps only the low 16
                            // bits, so a result of 70000 would be stored as 4464.
                            occupiedNewLevel = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue))!.Value;
                        }
                        this.occupiedLevel.UpdateValueByServer(occupiedNewLevel);
                        break;
                    case RuntimePropertyNumberEnum.UnoccupiedLevel:
                        ushort? unOccupiedNewLevel = null;
                        if (value.ParameterValue is not null)
                        {
                            // Uses the same conversion and null handling as the occupied level.
                            unOccupiedNewLevel = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue))!.Value;
                        }
                        this.unoccupiedLevel.UpdateValueByServer(unOccupiedNewLevel);
                        break;
                    case RuntimePropertyNumberEnum.OccupancyActiveState:
                        // Convert.ToInt16 accepts any convertible numeric type, unlike the direct
                        // casts for status and processing state, and turns a null report into 0
                        // before the enum cast.
                        this.occupancyActiveState.UpdateValueByServer((OccupancyActiveStateEnum)Convert.ToInt16(value.ParameterValue));
                        break;
                    default:
                        throw new InvalidOperationException();

                }
            }
            else
            {
                // Non-runtime identifiers carry configuration numbers; this switch and the
                // configuration branch of GetPropertyName must list the same numbers.
                switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.OccupancyProcessingState:
                        // Unboxed directly like the status, so a null report throws here instead
                        // of clearing the value.
                        this.occupancyProcessingState.UpdateValueByServer((OccupancyProcessingStateEnum)value.ParameterValue);
                        break;
                    case ConfigurationPropertyNumberEnum.SensorTimeout:
                        // Timeouts are stored as reported, with no processor-level conversion;
                        // null clears the value.
                        ushort? sensorTime = null;
                        if (value.ParameterValue is not null)
                        {
                            //If it not null set the value accordingly.
                            sensorTime = Convert.ToUInt16(value.ParameterValue);
                        }
                        this.sensorTimeout.UpdateValueByServer(sensorTime);
                        break;
                    case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                        // Convert.ToByte throws OverflowException for values outside 0 to 255, the
                        // range of the byte? wrapper.
                        byte? afterHoursTime = null;
                        if (value.ParameterValue is not null)
                        {
                            afterHoursTime = Convert.ToByte(value.ParameterValue);
                        }
                        this.afterHoursTimeout.UpdateValueByServer(afterHoursTime);
                        break;
                    case ConfigurationPropertyNumberEnum.BlinkWarnTimeout:
                        // Converted the same way as the after-hours timeout.
                        byte? blinkWarningTime = null;
                        if (value.ParameterValue is not null)
                        {
                            blinkWarningTime = Convert.ToByte(value.ParameterValue);
                        }
                        this.blinkWarnTimeout.UpdateValueByServer(blinkWarningTime);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Returns the wrapper's name for the chosen numbering. Level is listed here although
        /// Update has no case for it, and OccupancyProcessingState resolves only as a configuration
        /// number.
        /// </summary>
        protected override String GetPropertyName(UInt16 propertyNumber, Boolean isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.OccupancyStatus:
                        return this.occupancyStatus.PropertyName;
                    case RuntimePropertyNumberEnum.Level:
                        return this.level.PropertyName;
                    case RuntimePropertyNumberEnum.OccupiedLevel:
                        return this.occupiedLevel.PropertyName;
                    case RuntimePropertyNumberEnum.UnoccupiedLevel:
                        return this.unoccupiedLevel.PropertyName;
                    case RuntimePropertyNumberEnum.OccupancyActiveState:
                        return this.occupancyActiveState.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch ((ConfigurationPropertyNumberEnum)propertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.OccupancyProcessingState:
                        return this.occupancyProcessingState.PropertyName;
                    case ConfigurationPropertyNumberEnum.SensorTimeout:
                        return this.sensorTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.AfterHoursTimeout:
                        return this.afterHoursTimeout.PropertyName;
                    case ConfigurationPropertyNumberEnum.BlinkWarnTimeout:
                        return this.blinkWarnTimeout.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }
    }
}
