/*
 * Holds the live state of one switch-leg controller as six monitorable values: two runtime values
 * (overall fault status and device response) and four fault conditions keyed by configuration
 * property numbers. Server pushes arrive through Update, which routes each one on the identifier's
 * runtime flag and property number into the matching holder, and the getters read back the last
 * stored value. The four fault conditions are described to monitoring as composites.
 * GetCompositeMonitorIdentifier checks the name, and PrepareCompositeMonitorIdentifier builds a
 * parent whose single child watches this object's runtime FaultStatus, tagged with a fault type.
 * GetPropertyName maps numbers back to names.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class HVACSwitchLegControllerRuntimeDomainObject : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {

        /// <summary>
        /// These are constants because they are also used as attribute arguments and as case labels
        /// in PrepareCompositeMonitorIdentifier, and both of those places need compile-time values.
        /// A name changed here changes all three uses at once.
        /// </summary>
        private const string FaultStatusPropertyName = "FaultStatus";
        private const string ResponseReceivedPropertyName = "ResponseReceived";
        private const string ChangeOverSensorMissingPropertyName = "ChangeOverSensorMissing";
        private const string CannotReachSetPointPropertyName = "CannotReachSetPoint";
        private const string FreezeProtectionActivePropertyName = "FreezeProtectionActive";
        private const string InvalidWaterTemperaturePropertyName = "InvalidWaterTemperature";

        /// <summary>
        /// The two runtime holders are identified by RuntimePropertyNumberEnum values.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum> faultStatus;
        private ControllableMonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceived;

        /// <summary>
        /// The four fault holders are identified by ConfigurationPropertyNumberEnum values instead.
        /// For that reason every lookup below checks the runtime flag before it decides which enum
        /// to cast a number to.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum> changeOverSensorMissing;
        private ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum> cannotReachSetPoint;
        private ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum> freezeProtectionActive;
        private ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum> invalidWaterTemperature;

        #region Constructors

        internal HVACSwitchLegControllerRuntimeDomainObject(HVACSwitchLegController domainObject) : base(domainObject)
        {
            // Only null is checked here, not the type, and the base constructor has already
            // received the object. Trace.Assert also runs outside debug builds.
            System.Diagnostics.Trace.Assert(domainObject != null, "DomainObject should be of Type HVACSwitchLegController");

            // Each holder takes its name, its number and this object as owner. The number given
            // here must match the case that Update and GetPropertyName use for the same holder, or
            // values would be routed to the wrong field.
            faultStatus = new ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum>(FaultStatusPropertyName, RuntimePropertyNumberEnum.FaultStatus, this);
            responseReceived = new ControllableMonitorableRuntimeProperty<DeviceResponseStateEnum>(ResponseReceivedPropertyName, RuntimePropertyNumberEnum.ResponseReceived, this);
            changeOverSensorMissing = new ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum>(ChangeOverSensorMissingPropertyName, ConfigurationPropertyNumberEnum.ChangeOverSensorMissing, this);
            cannotReachSetPoint = new ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum>(CannotReachSetPointPropertyName, ConfigurationPropertyNumberEnum.CannotReachSetPoint, this);
            freezeProtectionActive = new ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum>(FreezeProtectionActivePropertyName, ConfigurationPropertyNumberEnum.FreezeProtectionActive, this);
            invalidWaterTemperature = new ControllableMonitorableRuntimeProperty<HVACFaultStatusEnum>(InvalidWaterTemperaturePropertyName, ConfigurationPropertyNumberEnum.InvalidWaterTemperature, this);

        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// The runtime properties are declared with their runtime number.
        /// </summary>
        [MonitorableRuntimeProperty(FaultStatusPropertyName, true, true, RuntimePropertyNumberEnum.FaultStatus)]
        public HVACFaultStatusEnum FaultStatus
        {
            // Returns whatever UpdateValueByServer last stored in the holder.
            get { return faultStatus.PropertyValue; }
        }

        [MonitorableRuntimeProperty(ResponseReceivedPropertyName, true, true, RuntimePropertyNumberEnum.ResponseReceived)]
        public DeviceResponseStateEnum ResponseReceived
        {
            get { return responseReceived.PropertyValue; }
        }

        /// <summary>
        /// The fault properties pass false and a configuration number, plus a wildcard pattern
        /// naming FaultStatus on any HVACSwitchLegController. This matches the composite built for
        /// each of them, whose only child is the runtime FaultStatus.
        /// </summary>
        [MonitorableRuntimeProperty(ChangeOverSensorMissingPropertyName, false, ConfigurationPropertyNumberEnum.ChangeOverSensorMissing, new string[] { "HVACSwitchLegController.*.FaultStatus" })]
        public HVACFaultStatusEnum ChangeOverSensorMissing
        {
            get { return changeOverSensorMissing.PropertyValue; }
        }

        [MonitorableRuntimeProperty(CannotReachSetPointPropertyName, false, ConfigurationPropertyNumberEnum.CannotReachSetPoint, new string[] { "HVACSwitchLegController.*.FaultStatus" })]
        public HVACFaultStatusEnum CannotReachSetPoint
        {
            get { return cannotReachSetPoint.PropertyValue; }
        }

        [MonitorableRuntimeProperty(FreezeProtectionActivePropertyName, false, ConfigurationPropertyNumberEnum.FreezeProtectionActive, new string[] { "HVACSwitchLegController.*.FaultStatus" })]
        public HVACFaultStatusEnum FreezeProtectionActive
        {
            get { return freezeProtectionActive.PropertyValue; }
        }

        [MonitorableRuntimeProperty(InvalidWaterTemperaturePropertyName, false, ConfigurationPropertyNumberEnum.InvalidWaterTemperature, new string[] { "HVACSwitchLegController.*.FaultStatus" })]
        public HVACFaultStatusEnum InvalidWaterTemperature
        {
            get { return invalidWaterTemperature.PropertyValue; }
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// The flag decides which enum the number is read as. For example, the FaultStatus runtime
        /// number with true returns "FaultStatus". An unknown number in either set throws
        /// BelridorException carrying the number as text, rather than returning null.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseReceived:
                        return responseReceived.PropertyName;
                    case RuntimePropertyNumberEnum.FaultStatus:
                        return faultStatus.PropertyName;
                    default:
                        throw new BelridorException(I18NStringKey.PropertyValueIsNotValid, propertyNumber.ToString());
                }
            }
            else
            {
                switch ((ConfigurationPropertyNumberEnum)propertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.ChangeOverSensorMissing:
                        return changeOverSensorMissing.PropertyName;
                    case ConfigurationPropertyNumberEnum.CannotReachSetPoint:
                        return cannotReachSetPoint.PropertyName;
                    case ConfigurationPropertyNumberEnum.FreezeProtectionActive:
                        return freezeProtectionActive.PropertyName;
                    case ConfigurationPropertyNumberEnum.InvalidWaterTemperature:
                        return invalidWaterTemperature.PropertyName;
                    default:
                        throw new BelridorException(I18NStringKey.PropertyValueIsNotValid, propertyNumber.ToString());
                }
            }
        }

        /// <summary>
        /// The identifier is always cast to WildcardMonitorIdentifier to reach the property number.
        /// If the payload is not the type a case expects, the cast throws and no holder changes.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            #region Input Validations            

            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.FaultStatus:
                        // The FaultStatus payload arrives as HVACFaultStatusInfo. Only its
                        // FaultStatus member is stored, so any other data in it is dropped.
                        faultStatus.UpdateValueByServer(((HVACFaultStatusInfo)value.ParameterValue).FaultStatus);
                        break;
                    case RuntimePropertyNumberEnum.ResponseReceived:
                        // ResponseReceived is the one value delivered as the bare enum and not
                        // wrapped in HVACFaultStatusInfo.
                        responseReceived.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    default:
                        // An unknown runtime number throws and leaves all holders unchanged.
                        throw new BelridorInvalidArgumentException(I18NStringKey.PropertyValueIsNotValid);
                }
            }
            else if(!value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.ChangeOverSensorMissing:
                        // Each fault condition uses the same unwrapping as the runtime
                        // FaultStatus: it stores the FaultStatus member of an HVACFaultStatusInfo.
                        changeOverSensorMissing.UpdateValueByServer(((HVACFaultStatusInfo)value.ParameterValue).FaultStatus);
                        break;
                    case ConfigurationPropertyNumberEnum.CannotReachSetPoint:
                        cannotReachSetPoint.UpdateValueByServer(((HVACFaultStatusInfo)value.ParameterValue).FaultStatus);
                        break;
                    case ConfigurationPropertyNumberEnum.FreezeProtectionActive:
                        freezeProtectionActive.UpdateValueByServer(((HVACFaultStatusInfo)value.ParameterValue).FaultStatus);
                        break;
                    case ConfigurationPropertyNumberEnum.InvalidWaterTemperature:
                        invalidWaterTemperature.UpdateValueByServer(((HVACFaultStatusInfo)value.ParameterValue).FaultStatus);
                        break;
                    default:
                        // An unknown configuration number throws, just as an unknown runtime
                        // number does.
                        throw new BelridorInvalidArgumentException(I18NStringKey.PropertyValueIsNotValid);
                }
            }

            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NotAGeneratedEvent, ((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber.ToString());
            }

            #endregion Input Validations

        }

        /// <summary>
        /// Only the four fault-condition names are accepted. FaultStatus, ResponseReceived and any
        /// other string throw, so this method never returns null.
        /// </summary>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            if (propertyName == ChangeOverSensorMissingPropertyName
                 || propertyName == CannotReachSetPointPropertyName
                 || propertyName == FreezeProtectionActivePropertyName
                 || propertyName == InvalidWaterTemperaturePropertyName)
            {
                // The name has already been checked, so this call always reaches one of the four
                // cases.
                return PrepareCompositeMonitorIdentifier(propertyName);
            }
            else
            {
                throw new BelridorException(I18NStringKey.PropertyDoesNotSupportCompositeMonitorIdentifers);
            }
        }

        /// <summary>
        /// There is no check of the name here. An unknown name falls to the default case and
        /// returns null, so callers that bypass GetCompositeMonitorIdentifier must handle null.
        /// Each case builds a parent from the configuration number with runtime flag false and the
        /// HVACFaultStatusCalculator type. That number and false flag are the same pair that
        /// Update's configuration branch switches on.
        /// </summary>
        public CompositeMonitorIdentifier PrepareCompositeMonitorIdentifier(string propertyName)
        {
            CompositeMonitorIdentifier compositeMonitorIdentifier = null;

            switch (propertyName)
            {
                case ChangeOverSensorMissingPropertyName:
                    compositeMonitorIdentifier = new CompositeMonitorIdentifier
                        (
                    ObjectId, ObjectType.HVACSwitchLegController, (ushort)ConfigurationPropertyNumberEnum.ChangeOverSensorMissing, false, MonitorValueCalculatorType.HVACFaultStatusCalculator);
                    // The child is a leaf on this object's runtime FaultStatus number with flag
                    // true. Its HVACFaultTypeEnum tag is the only thing that sets the four
                    // composites' children apart. For example, "CannotReachSetPoint" gives the
                    // parent (ObjectId, HVACSwitchLegController, CannotReachSetPoint, false,
                    // HVACFaultStatusCalculator) with one child (CannotReachSetPoint, ObjectId,
                    // HVACSwitchLegController, FaultStatus, true).
                    compositeMonitorIdentifier.AddChild( new LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum.ChangeOverSensorMissing, 
                    ObjectId, ObjectType.HVACSwitchLegController, (ushort)RuntimePropertyNumberEnum.FaultStatus, true));
                    break;
                case CannotReachSetPointPropertyName:
                    compositeMonitorIdentifier = new CompositeMonitorIdentifier
                        (
                    ObjectId, ObjectType.HVACSwitchLegController,  (ushort)ConfigurationPropertyNumberEnum.CannotReachSetPoint, false, MonitorValueCalculatorType.HVACFaultStatusCalculator);
                    compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum.CannotReachSetPoint, 
                    ObjectId, ObjectType.HVACSwitchLegController,  (ushort)RuntimePropertyNumberEnum.FaultStatus, true));
                    break;
                case FreezeProtectionActivePropertyName:
                    compositeMonitorIdentifier = new CompositeMonitorIdentifier
                        (
                    ObjectId, ObjectType.HVACSwitchLegController,  (ushort)ConfigurationPropertyNumberEnum.FreezeProtectionActive, false, MonitorValueCalculatorType.HVACFaultStatusCalculator);
                    compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum.FreezeProtectionActive, 
                    ObjectId, ObjectType.HVACSwitchLegController,  (ushort)RuntimePropertyNumberEnum.FaultStatus, true));
                    break;
                case InvalidWaterTemperaturePropertyName:
                    compositeMonitorIdentifier = new CompositeMonitorIdentifier
                        (
                    ObjectId, ObjectType.HVACSwitchLegController,  (ushort)ConfigurationPropertyNumberEnum.InvalidWaterTemperature, false, MonitorValueCalculatorType.HVACFaultStatusCalculator);
                    compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifierWithHVACFaultTypeData(HVACFaultTypeEnum.InvalidWaterTemperature, 
                    ObjectId, ObjectType.HVACSwitchLegController,  (ushort)RuntimePropertyNumberEnum.FaultStatus, true));
                    break;
                // The default case leaves the identifier null.
                default:
                    break;
            }

            // Each call returns a newly built composite, so two calls with the same name give two
            // separate instances.
            return compositeMonitorIdentifier;
        }

        #endregion Protected methods
    }
}
