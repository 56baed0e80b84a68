/*
 * Represents a daylight sensor's connection to a device, adding four settings to the base sensor
 * connection: fixture light feedback, reporting rate in seconds, scaling factor and a calibrated
 * flag. New instances take their feedback and scaling values from the commissioning defaults,
 * while loaded instances read all four settings from a database reader. Edits from outside arrive
 * through SetPropertyInternal, which runs the registered business rules first and then calls
 * setters that raise change notifications and mark the object dirty. The settings are also copied
 * to clones, compared in clone checks, and written to the processor transfer stream as single
 * bytes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.ComponentModel;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// This is the DaylightingSensorConnection class
    /// </summary>
    public class DaylightingSensorConnection : SensorConnection, IRuntimeDomainObject, INotifyPropertyChanged
    {
        /// <summary>
        /// The fixtureLightFeedbackSetting
        /// </summary>
        private uint fixtureLightFeedbackSetting;
        /// <summary>
        /// The reportingRateInSeconds
        /// </summary>
        private uint reportingRateInSeconds;
        /// <summary>
        /// The scalingFactorValue
        /// </summary>
        private uint scalingFactorValue;
        /// <summary>
        /// Holds whether the connection has been calibrated. It starts false and is set from the
        /// database, from SetPropertyInternal, or by code in the same assembly through the internal
        /// setter.
        /// </summary>
        private bool isCalibrated;
        /// <summary>
        /// Initializes static members of the DaylightingSensorConnection class.
        /// </summary>
        static DaylightingSensorConnection()
        {
            // Runs once for the type and registers its business rules. The range rule holds
            // FixtureLightFeedbackSetting to 0 through 255, the values that fit the single byte it
            // is written as.
            RangeValidationRules<uint>.Create(typeof(DaylightingSensorConnection), "FixtureLightFeedbackSetting", 0, 255);
            // The remaining rules are registered against ReconnectSensorCommand together with this
            // type, so they apply when a sensor is reconnected on a daylighting connection.
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Sensor);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Sensor);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Device);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Message048);
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Sensor);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Message058);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(DaylightingSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.Sensor);
            MaxPicoIRWallControlsOnLink.Create(typeof(DaylightingSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.Message0139);
            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Message322);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.SensorConnectionInSingleRoomLink);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(DaylightingSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.Message032);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Sensor);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(DaylightingSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.Message066);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand), typeof(DaylightingSensorConnection), I18NStringKey.Sensor);
        }

        /// <summary>
        /// Intializes a new instance of the DaylightingSensorConnection class
        /// </summary>
        internal DaylightingSensorConnection()
        {
            // Only the object type is set here; all four settings stay at zero or false until they
            // are assigned.
            this.ObjectType = ObjectType.DaylightingSensorConnection;
        }

        /// <summary>
        /// Initializes a new instance of the DaylightingSensorConnection class
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="sensorConnectionDetailInfo">sensorConnectionDetailInfo</param>
        /// <param name="belridorParent">belridorParent</param>
        private DaylightingSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : this(ObjectType.DaylightingSensorConnection, name, sensorConnectionDetailInfo, belridorParent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DaylightingSensorConnection class
        /// </summary>
        /// <param name="objType">objType</param>
        /// <param name="name">name</param>
        /// <param name="sensorConnectionDetailInfo">sensorConnectionDetailInfo</param>
        /// <param name="belridorParent">belridorParent</param>
        protected DaylightingSensorConnection(ObjectType objType, string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(objType, name, sensorConnectionDetailInfo, belridorParent)
        {
            // The fields are written directly rather than through the setters, so building a new
            // connection raises no change notification and does not mark it dirty. The scaling
            // factor depends on the connection detail info, while the feedback setting is one
            // fixed default. The reporting rate and the calibrated flag keep zero and false.
            this.scalingFactorValue = DefaultDayLightingCommissioningValues.Instance.GetSensorConnectionScalingFactor(sensorConnectionDetailInfo);
            this.fixtureLightFeedbackSetting = DefaultDayLightingCommissioningValues.Instance.DefaultFixtureFeedback;
        }

        /// <summary>
        /// Gets the FixtureLightFeedbackSetting
        /// </summary>
        public uint FixtureLightFeedbackSetting
        {
            get
            {
                return this.fixtureLightFeedbackSetting;
            }

            // The setter is private, so code outside the class changes this value through
            // SetPropertyInternal, which validates first.
            private set
            {
                // Because of this comparison, assigning the value a property already holds does
                // nothing. For example, setting 10 over 10 raises nothing, while setting 10 over
                // 20 stores it, raises FixtureLightFeedbackSetting and marks the object dirty.
                if (this.fixtureLightFeedbackSetting != value)
                {
                    this.fixtureLightFeedbackSetting = value;
                    this.RaisePropertyChangeAndMarkDirty("FixtureLightFeedbackSetting");
                }
            }
        }

        /// <summary>
        /// Gets the ReportingRateInSeconds
        /// </summary>
        public uint ReportingRateInSeconds
        {
            get
            {
                return this.reportingRateInSeconds;
            }

            // This follows the same only-on-change pattern; no range rule is registered for this
            // value in the static constructor.
            private set
            {
                if (this.reportingRateInSeconds != value)
                {
                    this.reportingRateInSeconds = value;
                    this.RaisePropertyChangeAndMarkDirty("ReportingRateInSeconds");
                }
            }
        }

        /// <summary>
        /// Gets the ScalingFactorValue
        /// </summary>
        public uint ScalingFactorValue
        {
            get
            {
                return this.scalingFactorValue;
            }

            // This follows the same only-on-change pattern, and, like the reporting rate, has no
            // range rule registered here.
            private set
            {
                if (this.scalingFactorValue != value)
                {
                    this.scalingFactorValue = value;
                    this.RaisePropertyChangeAndMarkDirty("ScalingFactorValue");
                }
            }
        }

        /// <summary>
        /// Gets the IsCalibrated
        /// </summary>
        public bool IsCalibrated
        {
            get => this.isCalibrated;
            // Unlike the other three settings, this setter is internal, so code in the same
            // assembly can set the flag without going through SetPropertyInternal's
            // pre-validation.
            internal set
            {
                if (this.isCalibrated != value)
                {
                    this.isCalibrated = value;
                    this.RaisePropertyChangeAndMarkDirty("IsCalibrated");
                }
            }
        }

        /// <summary>
        /// Create call
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="sensorConnectionDetailInfo">sensorConnectionDetailInfo</param>
        /// <param name="belridorParent">belridorParent</param>
        /// <returns>DaylightingSensorConnection</returns>
        internal static DaylightingSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            // The private constructor called here sets the object type to
            // DaylightingSensorConnection and fills in the commissioning defaults.
            return new DaylightingSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }

        /// <summary>
        /// SetSensorConnectionSpecificProperties
        /// </summary>
        /// <param name="reader">reader</param>
        protected override void SetSensorConnectionSpecificProperties(IBelridorDataReader reader)
        {
            // Values are assigned through the property setters, so each one that differs from the
            // current value raises its change notification and marks the object dirty.
            this.FixtureLightFeedbackSetting = reader.GetNotNullUInt32("FixtureLightFeedbackSetting");
            this.ReportingRateInSeconds = reader.GetNotNullUInt32("ReportingRateInSeconds");
            this.ScalingFactorValue = reader.GetNotNullUInt32("ScalingFactorValue");
            this.IsCalibrated = reader.GetBool("IsCalibrated");
        }

        /// <summary>
        /// CompileProcessorsToTransferTo
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // For RadioRa products the connection is mapped by its Id alone; other products use
            // the base class's processor mapping.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        /// <summary>
        /// SetPropertyInternal
        /// </summary>
        /// <param name="propertyName">propertyName</param>
        /// <param name="propertyValue">propertyValue</param>
        /// <returns>object</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // The business rules registered for this type are run against the proposed value
            // before anything changes, so every outside edit of these settings passes through
            // them.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                // Each case captures the old value before assigning, so the caller gets back what
                // was replaced. For example, with ReportingRateInSeconds at 30, passing the string
                // "60" parses it with the invariant culture, stores 60 and returns 30.
                case "FixtureLightFeedbackSetting":
                    oldValue = this.FixtureLightFeedbackSetting;
                    this.FixtureLightFeedbackSetting = Convert.ToUInt32(propertyValue, I18NManager.InvariantCulture);
                    break;

                case "ReportingRateInSeconds":
                    oldValue = this.ReportingRateInSeconds;
                    this.ReportingRateInSeconds = Convert.ToUInt32(propertyValue, I18NManager.InvariantCulture);
                    break;

                case "ScalingFactorValue":
                    oldValue = this.ScalingFactorValue;
                    this.ScalingFactorValue = Convert.ToUInt32(propertyValue, I18NManager.InvariantCulture);
                    break;

                case nameof(IsCalibrated):
                    oldValue = this.IsCalibrated;
                    // This is a direct cast, so the value must be a boxed bool; a string such as
                    // "true", or an integer, throws InvalidCastException instead of being
                    // converted.
                    this.IsCalibrated = (bool)propertyValue;
                    break;

                default:
                    // Any other property name is handled by the base class, and its return value
                    // is passed back as the old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Copies the current instance without its associated collection properties
        /// </summary>
        /// <param name="target">target</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target must be a DaylightingSensorConnection or the cast throws
            // InvalidCastException. Values go through the target's setters, so the target raises a
            // notification and is marked dirty for each setting that differs.
            DaylightingSensorConnection targetDaylightingSensorConnection = (DaylightingSensorConnection)target;
            targetDaylightingSensorConnection.FixtureLightFeedbackSetting = this.FixtureLightFeedbackSetting;
            targetDaylightingSensorConnection.IsCalibrated = IsCalibrated;
            targetDaylightingSensorConnection.ReportingRateInSeconds = this.ReportingRateInSeconds;
            targetDaylightingSensorConnection.ScalingFactorValue = this.ScalingFactorValue;
        }

        /// <summary>
        /// This returns true if the specified cloneDomainObject is a clone
        /// </summary>
        /// <param name="cloneDomainObject">cloneDomainObject</param>
        /// <returns>bool</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            if (!base.IsCloneOfInternal(cloneDomainObject))
            {
                return false;
            }

            DaylightingSensorConnection cloneItem = (DaylightingSensorConnection)cloneDomainObject;
            // The clone is judged on the four daylighting settings; if any one of them differs,
            // the result is false.
            if ((cloneItem.FixtureLightFeedbackSetting != this.FixtureLightFeedbackSetting)
                || (cloneItem.IsCalibrated != this.IsCalibrated)
                || (cloneItem.ReportingRateInSeconds != this.ReportingRateInSeconds)
                || (cloneItem.ScalingFactorValue != this.ScalingFactorValue))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// WriteSensorConnectionSpecificProperties
        /// </summary>
        /// <param name="writer">writer</param>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            // The null properties of the contact-closure and infrared connection classes are
            // written first, and this connection's four values follow.
            ContactClosureInputSensorConnection.WriteNullProperties(writer);
            InfraredSensorConnection.WriteNullProperties(writer);
            // Each number is narrowed to one byte, which keeps only the low eight bits. So 255 is
            // written unchanged, while 300 would be written as 44; only the feedback setting has a
            // range rule holding it to 0 through 255.
            writer.Write("FixtureLightFeedbackSetting", (byte)this.FixtureLightFeedbackSetting);
            writer.Write("ReportingRateInSeconds", (byte)this.ReportingRateInSeconds);
            writer.Write("ScalingFactorValue", (byte)this.ScalingFactorValue);
            // Here the flag is written as a bool, whereas WriteNullProperties writes it as the
            // byte 0.
            writer.Write("IsCalibrated", this.IsCalibrated);
        }

        /// <summary>
        /// WriteNullProperties
        /// </summary>
        /// <param name="writer">writer</param>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes the same four names as the daylighting-specific writer, all as zero bytes,
            // and needs no instance to do so.
            writer.Write("FixtureLightFeedbackSetting", (byte)0);
            writer.Write("ReportingRateInSeconds", (byte)0);
            writer.Write("ScalingFactorValue", (byte)0);
            writer.Write("IsCalibrated", (byte)0);
        }

        /// <summary>
        /// OnRuntimePropertyChanged
        /// </summary>
        /// <param name="propertyName">propertyName</param>
        public void OnRuntimePropertyChanged(string propertyName)
        {
            // Forwards the change only to the runtime object of the first assigned sensor, so at
            // least one sensor must be assigned for the index 0 lookup to succeed.
            this.GetAssignedSensors()[0].SensorConnectionRuntimeDomainObject.OnRuntimePropertyChanged(propertyName);
        }
    }
}
