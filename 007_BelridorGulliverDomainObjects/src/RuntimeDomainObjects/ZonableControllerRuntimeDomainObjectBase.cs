/*
 * Keeps a lighting zone controller's runtime state in five server-fed properties: commanded light
 * level, current level, error level, and lamp and driver status. Derived classes supply the
 * composite monitor identifier. Update routes each incoming MonitorValue by property number into
 * the matching field, and GetPropertyName maps numbers back to names, so both switches must list
 * the same properties. Setting LightLevel writes a new level through its controllable property,
 * and RefreshBallastAndLampStatus forces fresh driver and lamp readings on demand, stopping early
 * on cancellation.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public abstract class ZonableControllerRuntimeDomainObjectBase : RuntimeDomainObjectBase, IHasCompositeMonitorableRuntimeProperty
    {
        protected static IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// The only writable property: it stores a LightLevelInfo, so each level carries its
        /// originator alongside the number.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<LightLevelInfo> lightLevel;
        /// <summary>
        /// Lamp and ballast statuses are non-nullable enums; Update substitutes NEW when the server
        /// sends null.
        /// </summary>
        private MonitorableRuntimeProperty<BallastStatusEnum> ballastStatus;
        private MonitorableRuntimeProperty<LampStatusEnum> lampStatus;
        private MonitorableRuntimeProperty<UInt16?> zonableControllerErrorLevel;
        private MonitorableRuntimeProperty<UInt16?> currentLevel;

        /// <summary>
        /// Implementing classes decide which composite properties exist and how their identifiers
        /// are built.
        /// </summary>
        public abstract CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName);

        internal ZonableControllerRuntimeDomainObjectBase(ProjectDomainObjectBase domainObject) : base(domainObject)
        {
            // Only LightLevel is created controllable; the other four change only through Update.
            lightLevel = new ControllableMonitorableRuntimeProperty<LightLevelInfo>(true, "LightLevel", RuntimePropertyNumberEnum.LightLevel, this, ActivityType.TargetLightLevel);
            currentLevel = new MonitorableRuntimeProperty<UInt16?>(true, "CurrentLevel", RuntimePropertyNumberEnum.CurrentLevel, this);
            lampStatus = new MonitorableRuntimeProperty<LampStatusEnum>(false, "LampStatus", RuntimePropertyNumberEnum.LampStatus, this);
            ballastStatus = new MonitorableRuntimeProperty<BallastStatusEnum>(false, "BallastStatus", RuntimePropertyNumberEnum.BallastStatus, this);
            zonableControllerErrorLevel = new MonitorableRuntimeProperty<UInt16?>(true, "ErrorLevel", RuntimePropertyNumberEnum.ERROR_LEVEL, this);
        }

        #region Public Properties
        #region MonitorableRuntimeProperties

        [MonitorableRuntimeProperty("LightLevel", true, true, RuntimePropertyNumberEnum.LightLevel)]
        public UInt16? LightLevel
        {
            get
            {
                UInt16? level = null;
                // Returns null until the server or the setter has supplied a LightLevelInfo.
                if (lightLevel.PropertyValue != null)
                {
                    level = lightLevel.PropertyValue.Level;
                }
                return level;
            }
            set
            {
                // Every level written from here is tagged as coming from a zonable controller;
                // null is rejected with an exception instead of clearing the level.
                if (value.HasValue == true)
                {
                    LightLevelInfo levelInfo = new LightLevelInfo(value.Value, OriginatorFeature.Zonable_Controller);
                    lightLevel.PropertyValue = levelInfo;
                }
                else
                {
                    throw new BelridorInvalidArgumentException(BelridorI18NStrings.GENERAL_ERROR);
                }
            }
        }

        [MonitorableRuntimeProperty("CurrentLevel", true, true, RuntimePropertyNumberEnum.CurrentLevel)]
        public UInt16? CurrentLevel
        {
            get
            {
                return currentLevel.PropertyValue;
            }
        }

        [MonitorableRuntimeProperty("ErrorLevel", true, true, RuntimePropertyNumberEnum.ERROR_LEVEL)]
        public UInt16? ErrorLevel
        {
            get
            {
                return zonableControllerErrorLevel.PropertyValue;
            }
        }

        /// <summary>
        /// LampStatus Property depends on ErrorLevel property, so that a change of the
        /// ErrorLevel of any zonable controller leads to a refresh of this property.
        /// </summary>
        [MonitorableRuntimeProperty("LampStatus", true, RuntimePropertyNumberEnum.LampStatus, new string[] { "ZonableController.*.ErrorLevel" })]
        public LampStatusEnum LampStatus
        {
            get
            {
                return lampStatus.PropertyValue;
            }
        }

        /// <summary>
        /// Customers may change the LEDDriver level irrespective of the overrides.
        /// To handle this, the CurrentLevel property is being added to the DependsOnPropertyNames list of this property so that
        /// the CurrentLevel property will get updated actively even the overrides are set. 
        /// </summary>
        [MonitorableRuntimeProperty("BallastStatus", true, RuntimePropertyNumberEnum.BallastStatus, new string[] { "ZonableController.*.CurrentLevel", 
                                                                                                                    "EnclosureDevice.*.ResponseRecieved"})]
        public BallastStatusEnum BallastStatus
        {
            get
            {
                return ballastStatus.PropertyValue;
            }
        }


        #endregion MonitorableRuntimeProperties
        #endregion Public Properties

        #region Public Methods

        #region Update MonitorValue
        public override void Update(MonitorValue value)
        {
            // Values that are not runtime properties are ignored without error.
            if(value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch((RuntimePropertyNumberEnum)value.MonitorIdentifier.PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.LightLevel:
                        // The payload must be a LightLevelInfo or null; a bare number throws
                        // InvalidCastException.
                        lightLevel.UpdateValueByServer((LightLevelInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.LampStatus:
                        // These locals shadow the fields of the same name, which is why the update
                        // uses this.; a null payload becomes NEW rather than failing the enum
                        // cast.
                        LampStatusEnum lampStatus = LampStatusEnum.NEW;
                        if(value.ParameterValue != null)
                        {
                            lampStatus = (LampStatusEnum)value.ParameterValue;
                        }
                        this.lampStatus.UpdateValueByServer(lampStatus);
                        break;
                    case RuntimePropertyNumberEnum.BallastStatus:
                        BallastStatusEnum ballastStatus = BallastStatusEnum.NEW;
                        if(value.ParameterValue != null)
                        {
                            ballastStatus = (BallastStatusEnum)value.ParameterValue;
                        }
                        this.ballastStatus.UpdateValueByServer(ballastStatus);
                        break;
                    case RuntimePropertyNumberEnum.ERROR_LEVEL:
                        // Direct unboxing needs a boxed UInt16 or null; a boxed int, for example,
                        // throws InvalidCastException. Null clears the error level.
                        zonableControllerErrorLevel.UpdateValueByServer((UInt16?)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.CurrentLevel:
                        // Unlike ErrorLevel, a null payload leaves the previous current level in
                        // place; Convert.ToUInt16 accepts other numeric types but throws
                        // OverflowException outside 0 to 65535, for example for 70000.
                        if (value.ParameterValue != null)
                        {
                            currentLevel.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                        }
                        break;
                    default:
                        // Property numbers the switch does not list throw, so a new property needs
                        // a case here and in GetPropertyName.
                        throw new System.InvalidOperationException();
                }
            }
        }
        #endregion Update MonitorValue

        protected override string GetPropertyName(UInt16 propertyNumber, bool isRuntimeProperty)
        {
            string runPropName = string.Empty;

            // A non-runtime property number gets an empty string rather than an exception.
            if(isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.LightLevel:
                        runPropName = lightLevel.PropertyName;
                        break;
                    case RuntimePropertyNumberEnum.LampStatus:
                        runPropName = lampStatus.PropertyName;
                        break;
                    case RuntimePropertyNumberEnum.BallastStatus:
                        runPropName = ballastStatus.PropertyName;
                        break;
                    case RuntimePropertyNumberEnum.ERROR_LEVEL:
                        runPropName = zonableControllerErrorLevel.PropertyName;
                        break;
                    case RuntimePropertyNumberEnum.CurrentLevel:
                        runPropName = currentLevel.PropertyName;
                        break;
                    default:
                        throw new System.InvalidOperationException();
                }
            }
            return runPropName;
        }

        public void RefreshBallastAndLampStatus(CancellationToken cancellationToken)
        {
            // Ballast status is refreshed first; if cancellation is requested during that call,
            // lamp status is left as it was.
            ballastStatus.ForceGetPropertyValue(cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            lampStatus.ForceGetPropertyValue(cancellationToken);
        }
        #endregion Public Methods
    }
}
