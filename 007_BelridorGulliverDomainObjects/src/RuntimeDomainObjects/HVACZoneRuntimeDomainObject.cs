/*
 * Holds an HVAC zone's live readings and settings as a set of controllable monitorable runtime
 * properties, each tied to a runtime property number. Server pushes arrive through Update, which
 * picks the target property by number, converts the raw parameter value to that property's type
 * and stores it with UpdateValueByServer. The public setters only change the local value, except
 * fan mode, operating mode, single set point and both drifts, which also publish the new value
 * through the MonitorClient singleton. The negative drift is sign-flipped on every path that
 * writes it. A composite monitor identifier ties the calculated call status to the zone's own call
 * status, and the set point limits are read from the zone's first assigned fixture.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using static Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.MonitorIdentifier;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class HVACZoneRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {
        /// <summary>
        /// These names are passed both to the property wrappers and to the
        /// MonitorableRuntimeProperty attributes, and CalculatedCallStatusPropertyName is also
        /// matched in the composite identifier methods, so each constant must stay the same in all
        /// of those places.
        /// </summary>
        private const string OperatingTemperaturePropertyName = "OperatingTemperature";
        private const string EcoModePropertyName = "EcoMode";
        private const string FanModePropertyName = "FanMode";
        private const string OperatingModePropertyName = "OperatingMode";
        private const string SystemModePropertyName = "SystemMode";
        private const string ScheduleStatusPropertyName = "ScheduleStatus";
        private const string CallStatusPropertyName = "CallStatus";
        private const string CalculatedCallStatusPropertyName = "CalculatedCallStatus";
        private const string RelativeHumidityPropertyName = "RelativeHumidity";
        private const string TemperatureQFormatPropertyName = "TemperatureQFormat";
        private const string CoolSetPointQFormatPropertyName = "CoolSetPointQFormat";
        private const string HeatSetPointQFormatPropertyName = "HeatSetPointQFormat";
        private const string SingleSetPointQFormatPropertyName = "SingleSetPointQFormat";
        private const string PositiveDriftQFormatPropertyName = "PositiveDriftQFormat";
        private const string NegativeDriftQFormatPropertyName = "NegativeDriftQFormat";
        private const string FanStatusPropertyName = "FanStatus";
        /// <summary>
        /// Multiplier applied to the negative drift on both the user path and the server path, so
        /// the stored value is always the sign-flipped form of what was written, e.g. 4 becomes -4.
        /// </summary>
        private const short NegativeDriftQFormatAdjuster = -1;

        /// <summary>
        /// One wrapper per runtime property; the getters, setters, GetPropertyName and Update all
        /// reach the same value through these fields, so a new property needs a field, an accessor,
        /// a case in both switches and a constructor line.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<byte?> operatingTemperature;
        private ControllableMonitorableRuntimeProperty<HVACEcoModeEnum> ecoMode;
        private ControllableMonitorableRuntimeProperty<HvacFanSpeed> fanMode;
        private ControllableMonitorableRuntimeProperty<HvacOperatingMode> operatingMode;
        private ControllableMonitorableRuntimeProperty<HVACSystemModeEnum> systemMode;
        private ControllableMonitorableRuntimeProperty<HVACScheduleStatusEnum> scheduleStatus;
        private ControllableMonitorableRuntimeProperty<HVACCallStatusEnum> callStatus;
        private ControllableMonitorableRuntimeProperty<HVACCallStatusEnum> calculatedCallStatus;
        private ControllableMonitorableRuntimeProperty<byte?> relativeHumidity;
        /// <summary>
        /// The QFormat values are held as signed 16-bit numbers, so server values must fit the
        /// short range or the conversion in Update fails.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<short?> temperatureQFormat;
        private ControllableMonitorableRuntimeProperty<short?> coolSetPointQFormat;
        private ControllableMonitorableRuntimeProperty<short?> heatSetPointQFormat;
        private ControllableMonitorableRuntimeProperty<short?> singleSetPointQFormat;
        private ControllableMonitorableRuntimeProperty<short?> positiveDriftQFormat;
        private ControllableMonitorableRuntimeProperty<short?> negativeDriftQFormat;
        private ControllableMonitorableRuntimeProperty<HVACFanStatusEnum> fanStatus;

        internal HVACZoneRuntimeDomainObject(HVACZone domainObject) : base(domainObject)
        {
            // Only null is checked here; the parameter type already ensures the object is an
            // HVACZone, which the set point methods rely on when they cast DomainObject back.
            System.Diagnostics.Trace.Assert(domainObject != null, "DomainObject should be of Type HVACZone");

            this.operatingTemperature = new ControllableMonitorableRuntimeProperty<byte?>(OperatingTemperaturePropertyName, RuntimePropertyNumberEnum.OperatingTemperature, this);
            this.ecoMode = new ControllableMonitorableRuntimeProperty<HVACEcoModeEnum>(EcoModePropertyName, RuntimePropertyNumberEnum.EcoMode, this);
            // The five properties built with the extra boolean and ActivityType are the same five
            // whose setters publish to MonitorClient.
            this.fanMode = new ControllableMonitorableRuntimeProperty<HvacFanSpeed>(true, FanModePropertyName, RuntimePropertyNumberEnum.HvacFanSpeed, this, ActivityType.HVAC_IN_TIGER_FAN_SENT);
            this.operatingMode = new ControllableMonitorableRuntimeProperty<HvacOperatingMode>(true, OperatingModePropertyName, RuntimePropertyNumberEnum.OperatingMode, this, ActivityType.HVAC_IN_TIGER_OPERATING_MODE_SENT);
            this.systemMode = new ControllableMonitorableRuntimeProperty<HVACSystemModeEnum>(SystemModePropertyName, RuntimePropertyNumberEnum.SystemMode, this);
            this.scheduleStatus = new ControllableMonitorableRuntimeProperty<HVACScheduleStatusEnum>(ScheduleStatusPropertyName, RuntimePropertyNumberEnum.ScheduleStatus, this);
            this.callStatus = new ControllableMonitorableRuntimeProperty<HVACCallStatusEnum>(CallStatusPropertyName, RuntimePropertyNumberEnum.CallStatus, this);
            this.calculatedCallStatus = new ControllableMonitorableRuntimeProperty<HVACCallStatusEnum>(CalculatedCallStatusPropertyName, RuntimePropertyNumberEnum.ServerCalculatedCallStatus, this);
            this.relativeHumidity = new ControllableMonitorableRuntimeProperty<byte?>(RelativeHumidityPropertyName, RuntimePropertyNumberEnum.RelativeHumidity, this);
            this.temperatureQFormat = new ControllableMonitorableRuntimeProperty<short?>(TemperatureQFormatPropertyName, RuntimePropertyNumberEnum.TemperatureQFormat, this);
            this.coolSetPointQFormat = new ControllableMonitorableRuntimeProperty<short?>(CoolSetPointQFormatPropertyName, RuntimePropertyNumberEnum.CoolSetPointQFormat, this);
            this.heatSetPointQFormat = new ControllableMonitorableRuntimeProperty<short?>(HeatSetPointQFormatPropertyName, RuntimePropertyNumberEnum.HeatSetPointQFormat, this);
            this.singleSetPointQFormat = new ControllableMonitorableRuntimeProperty<short?>(true, SingleSetPointQFormatPropertyName, RuntimePropertyNumberEnum.SingleSetPointQFormat, this, ActivityType.HVAC_IN_TIGER_SINGLE_SETPOINT_SENT);
            this.positiveDriftQFormat = new ControllableMonitorableRuntimeProperty<short?>(true, PositiveDriftQFormatPropertyName, RuntimePropertyNumberEnum.PositiveDriftQFormat, this, ActivityType.HVAC_IN_TIGER_POSITIVE_DRIFT_SENT);
            this.negativeDriftQFormat = new ControllableMonitorableRuntimeProperty<short?>(true, NegativeDriftQFormatPropertyName, RuntimePropertyNumberEnum.NegativeDriftQFormat, this, ActivityType.HVAC_IN_TIGER_NEGATIVE_DRIFT_SENT);
            this.fanStatus = new ControllableMonitorableRuntimeProperty<HVACFanStatusEnum>(FanStatusPropertyName, RuntimePropertyNumberEnum.FanStatus, this);

            // Seeds defined starting values through the server-update path rather than the public
            // setters, which for fan and operating mode would also publish the value to
            // MonitorClient; system mode, eco mode and the rest keep whatever default the wrapper
            // gives.
            this.operatingMode.UpdateValueByServer(HvacOperatingMode.None);
            this.fanMode.UpdateValueByServer(HvacFanSpeed.None);
            this.callStatus.UpdateValueByServer(HVACCallStatusEnum.None);
            this.fanStatus.UpdateValueByServer(HVACFanStatusEnum.Off);
        }

        [MonitorableRuntimeProperty(OperatingTemperaturePropertyName, true, true, RuntimePropertyNumberEnum.OperatingTemperature)]
        public byte? OperatingTemperature
        {
            get
            {
                return this.operatingTemperature.PropertyValue;
            }
            set
            {
                // A null assignment is ignored and the previous reading stays, so this property
                // cannot be cleared through the setter.
                if (value != null)
                {
                    this.operatingTemperature.PropertyValue = value;
                }
            }
        }

        [MonitorableRuntimeProperty(EcoModePropertyName, true, true, RuntimePropertyNumberEnum.EcoMode)]
        public HVACEcoModeEnum EcoMode
        {
            get
            {
                return this.ecoMode.PropertyValue;
            }
            set
            {
                this.ecoMode.PropertyValue = value;
            }
        }

        [MonitorableRuntimeProperty(FanModePropertyName, true, true, RuntimePropertyNumberEnum.HvacFanSpeed)]
        public HvacFanSpeed FanMode
        {
            get
            {
                return this.fanMode.PropertyValue;
            }
            set
            {
                // The local value is written first and then the same value is published, so every
                // assignment sends an update even when the value has not changed.
                this.fanMode.PropertyValue = value;
                MonitorClient.GetInstance.Update(new List<MonitorValue>() {
                    new MonitorValue(this.fanMode.MonitorIdentifier, value)
                });
            }
        }

        [MonitorableRuntimeProperty(OperatingModePropertyName, true, true, RuntimePropertyNumberEnum.OperatingMode)]
        public HvacOperatingMode OperatingMode
        {
            get
            {
                return this.operatingMode.PropertyValue;
            }
            set
            {
                // Same write-then-publish order as FanMode; the published MonitorValue uses this
                // property's own MonitorIdentifier.
                this.operatingMode.PropertyValue = value;
                MonitorClient.GetInstance.Update(new List<MonitorValue>() {
                    new MonitorValue(this.operatingMode.MonitorIdentifier, value) });
            }
        }

        [MonitorableRuntimeProperty(SystemModePropertyName, true, true, RuntimePropertyNumberEnum.SystemMode)]
        public HVACSystemModeEnum SystemMode
        {
            get
            {
                return this.systemMode.PropertyValue;
            }
            set
            {
                // Unlike FanMode and OperatingMode, this setter only changes the local value and
                // sends nothing to MonitorClient.
                this.systemMode.PropertyValue = value;
            }
        }

        [MonitorableRuntimeProperty(ScheduleStatusPropertyName, true, true, RuntimePropertyNumberEnum.ScheduleStatus)]
        public HVACScheduleStatusEnum ScheduleStatus
        {
            get
            {
                return this.scheduleStatus.PropertyValue;
            }
            set
            {
                this.scheduleStatus.PropertyValue = value;
            }
        }

        [MonitorableRuntimeProperty(CallStatusPropertyName, true, true, RuntimePropertyNumberEnum.CallStatus)]
        public HVACCallStatusEnum CallStatus
        {
            get
            {
                return this.callStatus.PropertyValue;
            }
            set
            {
                this.callStatus.PropertyValue = value;
            }
        }

        /// <summary>
        /// Read-only: this value changes only when Update receives a ServerCalculatedCallStatus
        /// push, and it uses a different attribute overload that carries the CallStatus pattern
        /// shown.
        /// </summary>
        [MonitorableRuntimeProperty(CalculatedCallStatusPropertyName, true, RuntimePropertyNumberEnum.ServerCalculatedCallStatus, new string[] { "HVACZone.*.CallStatus" })]
        public HVACCallStatusEnum CalculatedCallStatus
        {
            get
            {
                return this.calculatedCallStatus.PropertyValue;
            }
        }

        [MonitorableRuntimeProperty(RelativeHumidityPropertyName, true, true, RuntimePropertyNumberEnum.RelativeHumidity)]
        public byte? RelativeHumidity
        {
            get
            {
                return this.relativeHumidity.PropertyValue;
            }
            set
            {
                if (value != null)
                {
                    this.relativeHumidity.PropertyValue = value;
                }
            }
        }

        [MonitorableRuntimeProperty(TemperatureQFormatPropertyName, true, true, RuntimePropertyNumberEnum.TemperatureQFormat)]
        public short? TemperatureQFormat
        {
            get
            {
                return this.temperatureQFormat.PropertyValue;
            }
            set
            {
                if (value != null)
                {
                    // Null is ignored here as well; non-null values are stored locally without
                    // being published.
                    this.temperatureQFormat.PropertyValue = value;
                }
            }
        }

        [MonitorableRuntimeProperty(CoolSetPointQFormatPropertyName, true, true, RuntimePropertyNumberEnum.CoolSetPointQFormat)]
        public short? CoolSetPointQFormat
        {
            get
            {
                return this.coolSetPointQFormat.PropertyValue;
            }
            set
            {
                if (value != null)
                {
                    this.coolSetPointQFormat.PropertyValue = value;
                }
            }
        }

        [MonitorableRuntimeProperty(HeatSetPointQFormatPropertyName, true, true, RuntimePropertyNumberEnum.HeatSetPointQFormat)]
        public short? HeatSetPointQFormat
        {
            get
            {
                return this.heatSetPointQFormat.PropertyValue;
            }
            set
            {
                if (value != null)
                {
                    this.heatSetPointQFormat.PropertyValue = value;
                }
            }
        }

        [MonitorableRuntimeProperty(SingleSetPointQFormatPropertyName, true, true, RuntimePropertyNumberEnum.SingleSetPointQFormat)]
        public short? SingleSetPointQFormat
        {
            get
            {
                return this.singleSetPointQFormat.PropertyValue;
            }
            set
            {
                // Only a non-null value is stored and published; assigning null sends nothing and
                // keeps the old set point.
                if (value != null)
                {
                    this.singleSetPointQFormat.PropertyValue = value;
                    MonitorClient.GetInstance.Update(new List<MonitorValue>() {
                        new MonitorValue(this.singleSetPointQFormat.MonitorIdentifier, value)});
                }
            }
        }

        [MonitorableRuntimeProperty(PositiveDriftQFormatPropertyName, true, true, RuntimePropertyNumberEnum.PositiveDriftQFormat)]
        public short? PositiveDriftQFormat
        {
            get
            {
                return this.positiveDriftQFormat.PropertyValue;
            }
            set
            {
                if (value != null)
                {
                    // Same null rule as the single set point: a value such as 10 is stored as 10
                    // and published unchanged.
                    this.positiveDriftQFormat.PropertyValue = value;
                    MonitorClient.GetInstance.Update(new List<MonitorValue>() {
                        new MonitorValue(this.positiveDriftQFormat.MonitorIdentifier, value)});
                }
            }
        }

        [MonitorableRuntimeProperty(NegativeDriftQFormatPropertyName, true, true, RuntimePropertyNumberEnum.NegativeDriftQFormat)]
        public short? NegativeDriftQFormat
        {
            get
            {
                return this.negativeDriftQFormat.PropertyValue;
            }
            set
            {
                // Null is ignored; any other value is negated before it is either stored or
                // published.
                if (value != null)
                {
                    // The product is computed as an int and narrowed back to short; e.g. an input
                    // of 5 gives -5, which is both stored and sent, and -3 gives 3.
                    short negativeValue = (short)(value * NegativeDriftQFormatAdjuster);
                    this.negativeDriftQFormat.PropertyValue = negativeValue;
                    MonitorClient.GetInstance.Update(new List<MonitorValue>() {
                        new MonitorValue(this.negativeDriftQFormat.MonitorIdentifier, negativeValue) });
                }
            }
        }

        [MonitorableRuntimeProperty(FanStatusPropertyName, true, true, RuntimePropertyNumberEnum.FanStatus)]
        public HVACFanStatusEnum FanStatus
        {
            get
            {
                return this.fanStatus.PropertyValue;
            }
            set
            {
                // Local write only, with no publish step.
                this.fanStatus.PropertyValue = value;
            }
        }


        /// <summary>
        /// Maps a runtime property number to the name held by the matching wrapper, so the names
        /// returned are the same constants given to the constructor.
        /// </summary>
        protected override String GetPropertyName(UInt16 propertyNumber, Boolean isRuntimeProperty)
        {
            // Only runtime properties are handled; any other property number is rejected with an
            // invalid argument exception.
            if (isRuntimeProperty == true)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.OperatingTemperature:
                        return this.operatingTemperature.PropertyName;
                    case RuntimePropertyNumberEnum.EcoMode:
                        return this.ecoMode.PropertyName;
                    case RuntimePropertyNumberEnum.HvacFanSpeed:
                        return this.fanMode.PropertyName;
                    case RuntimePropertyNumberEnum.OperatingMode:
                        return this.operatingMode.PropertyName;
                    case RuntimePropertyNumberEnum.SystemMode:
                        return this.systemMode.PropertyName;
                    case RuntimePropertyNumberEnum.ScheduleStatus:
                        return this.scheduleStatus.PropertyName;
                    case RuntimePropertyNumberEnum.CallStatus:
                        return this.callStatus.PropertyName;
                    case RuntimePropertyNumberEnum.ServerCalculatedCallStatus:
                        return this.calculatedCallStatus.PropertyName;
                    case RuntimePropertyNumberEnum.RelativeHumidity:
                        return this.relativeHumidity.PropertyName;
                    case RuntimePropertyNumberEnum.TemperatureQFormat:
                        return this.temperatureQFormat.PropertyName;
                    case RuntimePropertyNumberEnum.CoolSetPointQFormat:
                        return this.coolSetPointQFormat.PropertyName;
                    case RuntimePropertyNumberEnum.HeatSetPointQFormat:
                        return this.heatSetPointQFormat.PropertyName;
                    case RuntimePropertyNumberEnum.SingleSetPointQFormat:
                        return this.singleSetPointQFormat.PropertyName;
                    case RuntimePropertyNumberEnum.PositiveDriftQFormat:
                        return this.positiveDriftQFormat.PropertyName;
                    case RuntimePropertyNumberEnum.NegativeDriftQFormat:
                        return this.negativeDriftQFormat.PropertyName;
                    case RuntimePropertyNumberEnum.FanStatus:
                        return this.fanStatus.PropertyName;
                    default:
                        // A runtime number with no property on this zone raises a BelridorException
                        // carrying that number as text.
                        throw new BelridorException(I18NStringKey.LUTM_UNSUPPORTED_RUNTIME_PROPERTY_NUMBER, propertyNumber.ToString());
                }
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LUTM_INVALID_MONITORABLE_PROPERTY_NUMBER, propertyNumber.ToString());
            }
        }

        /// <summary>
        /// Applies a value pushed by the server to the matching property; the identifier is cast to
        /// WildcardMonitorIdentifier in both branches, so any other identifier type raises an
        /// InvalidCastException before any property changes.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.OperatingTemperature:
                        // Convert.ToByte turns a null parameter into 0, parses numeric strings and
                        // throws OverflowException outside 0 to 255, so a reading of 300 is
                        // rejected while 21 is stored as 21.
                        this.operatingTemperature.UpdateValueByServer(Convert.ToByte(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.EcoMode:
                        // Enum values arrive as integers and are cast without range checks, so a
                        // number with no named member is still stored as that number.
                        this.ecoMode.UpdateValueByServer((HVACEcoModeEnum)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.HvacFanSpeed:
                        this.fanMode.UpdateValueByServer((HvacFanSpeed)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.OperatingMode:
                        this.operatingMode.UpdateValueByServer((HvacOperatingMode)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.SystemMode:
                        this.systemMode.UpdateValueByServer((HVACSystemModeEnum)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.ScheduleStatus:
                        this.scheduleStatus.UpdateValueByServer((HVACScheduleStatusEnum)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.CallStatus:
                        this.callStatus.UpdateValueByServer((HVACCallStatusEnum)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.ServerCalculatedCallStatus:
                        this.calculatedCallStatus.UpdateValueByServer((HVACCallStatusEnum)Convert.ToInt32(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.RelativeHumidity:
                        this.relativeHumidity.UpdateValueByServer(Convert.ToByte(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.TemperatureQFormat:
                        // Convert.ToInt16 throws OverflowException outside -32768 to 32767 and
                        // turns null into 0; the value is stored exactly as received.
                        this.temperatureQFormat.UpdateValueByServer(Convert.ToInt16(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.CoolSetPointQFormat:
                        this.coolSetPointQFormat.UpdateValueByServer(Convert.ToInt16(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.HeatSetPointQFormat:
                        this.heatSetPointQFormat.UpdateValueByServer(Convert.ToInt16(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.SingleSetPointQFormat:
                        this.singleSetPointQFormat.UpdateValueByServer(Convert.ToInt16(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.PositiveDriftQFormat:
                        this.positiveDriftQFormat.UpdateValueByServer(Convert.ToInt16(value.ParameterValue));
                        break;
                    case RuntimePropertyNumberEnum.NegativeDriftQFormat:
                        // The server value is sign-flipped like the user path: a push of 3 is
                        // stored as -3, so the NegativeDriftQFormat getter then returns -3.
                        this.negativeDriftQFormat.UpdateValueByServer((short)(Convert.ToInt16(value.ParameterValue) * NegativeDriftQFormatAdjuster));
                        break;
                    case RuntimePropertyNumberEnum.FanStatus:
                        this.fanStatus.UpdateValueByServer((HVACFanStatusEnum)Convert.ToInt32(value.ParameterValue));
                        break;
                    default:
                        // An unknown runtime property number is rejected rather than ignored, so a
                        // new property must be added to this switch before the server can update
                        // it.
                        throw new BelridorInvalidArgumentException(I18NStringKey.LUTM_INVALID_MONITOR_IDENTIFIER);
                }
            }
            else
            {
                // Non-runtime identifiers are refused; the message carries the property number
                // read from the same wildcard cast.
                throw new BelridorInvalidArgumentException(I18NStringKey.LUTM_INVALID_MONITORABLE_PROPERTY_NUMBER, ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber.ToString());
            }
        }

        /// <summary>
        /// Returns the composite identifier for the calculated call status and throws for any other
        /// name, so unlike PrepareCompositeMonitorIdentifier it never returns null.
        /// </summary>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            if (propertyName == CalculatedCallStatusPropertyName)
            {
                return PrepareCompositeMonitorIdentifier(propertyName);
            }
            else
            {
                throw new BelridorException(I18NStringKey.LUTM_COMPOSITE_MONITOR_IDENTIFIER_NOT_FOUND);
            }
        }

        /// <summary>
        /// Builds a new identifier on every call and returns null for any name other than
        /// CalculatedCallStatusPropertyName.
        /// </summary>
        public CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier(string propertyName)
        {
            CompositeMonitorIdentifier returnVal = null;
            if (propertyName == CalculatedCallStatusPropertyName)
            {
                // The parent is the ServerCalculatedCallStatus runtime property of this zone and
                // names the HVACZoneCalculatedCallStatus calculator that derives its value.
                returnVal = new CompositeMonitorIdentifier(this.ObjectId, ObjectType.HVACZone, (UInt16)RuntimePropertyNumberEnum.ServerCalculatedCallStatus, true, MonitorValueCalculatorType.CalculatedHVACCallStatus);
                // The only child is this same zone's CallStatus, so the calculated value depends
                // on that one leaf.
                returnVal.AddChild(new LeafMonitorIdentifier(this.ObjectId, ObjectType.HVACZone, (UInt16)RuntimePropertyNumberEnum.CallStatus, true));
            }
            return returnVal;
        }

        /// <summary>
        /// Reads MaxCoolSetpoint from the first fixture assigned to the zone; the upper limit comes
        /// from the cool set point, not the heat set point.
        /// </summary>
        public double GetMaximumSetPoint()
        {
            return ((HVACZone)DomainObject).GetFirstAssignedFixture().MaxCoolSetpoint;
        }
        /// <summary>
        /// Reads MinCoolSetpoint from the same first assigned fixture, so both limits are taken
        /// from the cool set point of one fixture.
        /// </summary>
        public double GetMinimumSetPoint()
        {
            return ((HVACZone)DomainObject).GetFirstAssignedFixture().MinCoolSetpoint;
        }
    }
}
