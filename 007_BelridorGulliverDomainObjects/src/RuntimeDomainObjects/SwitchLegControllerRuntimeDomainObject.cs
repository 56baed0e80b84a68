/*
 * Holds the live state of one switch-leg controller and connects its domain object to the device
 * command layer. Each setting lives in a runtime property wrapper built in the constructor. Public
 * setters write through that wrapper. Device readings come back through Update, which routes each
 * property number to its wrapper; firmware status is first decoded from a byte record.
 * GetPropertyName and GetCompositeMonitorIdentifier map numbers and names onto the same wrappers
 * and monitor trees, so a new property normally touches the constructor, Update and
 * GetPropertyName together. The shade wrappers use deferred subscription and listen only after
 * SubsribePropertyValue, while the three shade methods send multi-property Monitor or Update
 * commands directly.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

using Microsoft.Extensions.Logging;

#endregion

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Runtime Domain Object corresponding to the Switch Leg Controller Domain Object.
    /// </summary>
    [BelridorLogging]
    public class SwitchLegControllerRuntimeDomainObject : ZonableControllerRuntimeDomainObjectBase
    {
        #region ControllableMonitorable Backing Fields
        //I-Dimming
        private DeviceFirmwareInfo availableDeviceFirmwareInfo;
        /// <summary>
        /// Each wrapper pairs a display name with a property number taken from one of two separate
        /// enums, configuration or runtime. Update and GetPropertyName must read a field's number
        /// from the same enum the constructor used.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<uint> gain;
        /// <summary>
        /// Controllable only: it can be written, but Update has no case for it, so no device
        /// reading changes it here.
        /// </summary>
        private ControllableRuntimeProperty<uint[]> setupTempGroup;
        /// <summary>
        /// Written in processor-level units by the TargetSetPoint setter. Update stores incoming
        /// SetPoint readings into it after its own conversion.
        /// </summary>
        private ControllableRuntimeProperty<ushort> targetSetPoint;
        /// <summary>
        /// Never set from a raw reading; only UpdateFirmwareStatus fills it, after decoding and
        /// comparing a firmware record.
        /// </summary>
        private MonitorableRuntimeProperty<FirmwareRevStatus> firmwareRevStatus;

        //Shading

        private ControllableMonitorableRuntimeProperty<double> shadeTubeRadius;
        private ControllableMonitorableRuntimeProperty<ushort> shadeFabricThickness;
        private ControllableMonitorableRuntimeProperty<ushort> shadeCloseLimit;
        /// <summary>
        /// Exposed as the roller type, yet bound to the ShadeLocation number, which Update and
        /// GetPropertyName also use for it.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<ushort> shadeRollerType;
        private ControllableMonitorableRuntimeProperty<double> shadeDefaultTubeRadius;
        private ControllableMonitorableRuntimeProperty<ushort> shadePosSensorEdgesPerRev;

        /// <summary>
        /// These three use runtime numbers and change only through the runtime branch of Update.
        /// </summary>
        private MonitorableRuntimeProperty<AlertCountMap> sWLCAlertCount;
        private MonitorableRuntimeProperty<ushort> sWLCDaylightingCap;
        private MonitorableRuntimeProperty<MinimumLightLevelInfo> minimumLightLevel;

        //White tuning
        private MonitorableRuntimeProperty<DimmingCurveType> dimmingCurveType;
        /// <summary>
        /// Nullable, so a null device reading is stored as no level rather than zero. The public
        /// WhiteTuningLightLevel converts it through the switch leg's end limits.
        /// </summary>
        private ControllableMonitorableRuntimeProperty<double?> whiteTuningLightLevel;

        /// <summary>
        /// Static accessor, so every instance shares the one logger exposed by the generic logging
        /// holder.
        /// </summary>
        private static ILogger<SwitchLegControllerRuntimeDomainObject> Log => BelridorLogging<SwitchLegControllerRuntimeDomainObject>.Log;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for Switch Leg Controller Runtime Domain Object
        /// </summary>
        /// <param name="domainObject">Switch Leg Controllller Domain Object</param>
        internal SwitchLegControllerRuntimeDomainObject(SwitchLegController domainObject)
            : base(domainObject)
        {
            #region Validate Method Parameters
            // Raises an assertion with a localized message when the domain object is null.
            // Trace.Assert stays active in release builds, unlike Debug.Assert.
            Trace.Assert(domainObject != null, stringManager.GetString(I18NStringKey.NullDomainObject, "SwitchLegController"));
            #endregion

            // Every wrapper gets this object as its owner. None of the fields are null-checked
            // later, so all must be built here before Update or any accessor runs.
            this.gain = new ControllableMonitorableRuntimeProperty<uint>("Gain", ConfigurationPropertyNumberEnum.Gain, this);
            this.setupTempGroup = new ControllableRuntimeProperty<uint[]>("AssignToTemporaryGroup", RuntimePropertyNumberEnum.SetupTempGroup, this);
            this.targetSetPoint = new ControllableRuntimeProperty<ushort>("TargetSetPoint", ConfigurationPropertyNumberEnum.SetPoint, this);
            this.firmwareRevStatus = new MonitorableRuntimeProperty<FirmwareRevStatus>("FirmwareRevStatus", ConfigurationPropertyNumberEnum.FirmwareRevStatus, this);
            // Only the firmware status clears its Tolerance; every other wrapper keeps whatever
            // its constructor gives it.
            this.firmwareRevStatus.Tolerance = null;
            // The shade settings are leaf values and deferred, so they report nothing until
            // SubsribePropertyValue registers them, and stop after UnSubsribePropertyValue.
            this.shadeTubeRadius = new ControllableMonitorableRuntimeProperty<double>(isLeafMonitorIdentifier: true, "ShadeTubeRadius", ConfigurationPropertyNumberEnum.ShadeTubeRadius, this, SubscriptionStrategy.Deferred);
            this.shadeFabricThickness = new ControllableMonitorableRuntimeProperty<ushort>(isLeafMonitorIdentifier: true, "ShadeFabricThickness", ConfigurationPropertyNumberEnum.ShadeFabricThickness, this, SubscriptionStrategy.Deferred);
            this.shadeCloseLimit = new ControllableMonitorableRuntimeProperty<ushort>(isLeafMonitorIdentifier: true, "ShadeCloseLimit", ConfigurationPropertyNumberEnum.ShadeCloseLimit, this, SubscriptionStrategy.Deferred);
            this.shadeRollerType = new ControllableMonitorableRuntimeProperty<ushort>(isLeafMonitorIdentifier: true, "ShadeRollerType", ConfigurationPropertyNumberEnum.ShadeLocation, this, SubscriptionStrategy.Deferred);
            this.shadeDefaultTubeRadius = new ControllableMonitorableRuntimeProperty<double>(isLeafMonitorIdentifier: true, "ShadeDefaultTubeRadius", ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius, this, SubscriptionStrategy.Deferred);
            this.shadePosSensorEdgesPerRev = new ControllableMonitorableRuntimeProperty<ushort>(isLeafMonitorIdentifier: true, "ShadePosSensorEdgesPerRev", ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev, this, SubscriptionStrategy.Deferred);
            this.sWLCAlertCount = new MonitorableRuntimeProperty<AlertCountMap>("SWLCAlertCount", RuntimePropertyNumberEnum.SWLCAlertCount, this);
            // The daylighting cap is a composite identifier (GetCompositeMonitorIdentifier builds
            // it), unlike the leaf minimum light level built next.
            this.sWLCDaylightingCap = new MonitorableRuntimeProperty<ushort>(isLeafMonitorIdentifier: false, "SWLCDaylightingCap", RuntimePropertyNumberEnum.SWLCDaylightingCap, this);
            this.minimumLightLevel = new MonitorableRuntimeProperty<MinimumLightLevelInfo>(isLeafMonitorIdentifier: true, "MinimumLightLevel", RuntimePropertyNumberEnum.MinimumLightLevel, this);
            // Deferred like the shade wrappers but monitor-only; it has no public setter.
            this.dimmingCurveType = new MonitorableRuntimeProperty<DimmingCurveType>(isLeafMonitorIdentifier: true, "DimmingCurveType", ConfigurationPropertyNumberEnum.DimmingCurveType, this, SubscriptionStrategy.Deferred);
            // Composite and subscribed immediately, unlike the deferred shade and dimming-curve
            // wrappers.
            this.whiteTuningLightLevel = new ControllableMonitorableRuntimeProperty<double?>(isLeafMonitorIdentifier: false, "WhiteTuningLightLevel", ConfigurationPropertyNumberEnum.WhiteTuningLightLevel, this);
        }
        #endregion

        #region Public

        /// <summary>
        /// Monitorable property for SwitchLeg.
        /// </summary>
        public SwitchLeg SwitchLeg
        {
            get { return ((SwitchLegController)this.DomainObject).AssignedSwitchLeg; }
        }

        /// <summary>
        /// Monitorable property for SwitchLeg WhiteTuningLightLevel.
        /// </summary>
        public double? WhiteTuningLightLevel
        {
            get
            {
                // A null stored level returns null without touching the switch leg, so the switch
                // leg is only read when a level exists.
                if (this.whiteTuningLightLevel.PropertyValue is not null)
                {
                    // The stored level is rounded to a ushort and mapped with the switch leg's
                    // HighEnd and LowEnd through ConvertPercentToValue. For example, a stored 42.6
                    // is passed on as 43. Convert.ToUInt16 throws OverflowException if any of the
                    // three values is negative or above 65535.
                    return (double)Utilities.ConvertPercentToValue(
                        Convert.ToUInt16(((SwitchLegController)this.DomainObject).AssignedSwitchLeg.HighEnd),
                        Convert.ToUInt16(((SwitchLegController)this.DomainObject).AssignedSwitchLeg.LowEnd),
                        Convert.ToUInt16(this.whiteTuningLightLevel.PropertyValue)
                    );
                }
                else return null;
            }
            set
            {
                // A null value is ignored and changes nothing.
                if (value.HasValue)
                {
                    // The white-tuning wrapper is not written here. The value is rounded to a
                    // ushort, turned into a percentage against the same HighEnd and LowEnd, and
                    // handed to the inherited LightLevel.
                    this.LightLevel = Utilities.ConvertValueToPercent(Convert.ToUInt16(((SwitchLegController)this.DomainObject).AssignedSwitchLeg.HighEnd), Convert.ToUInt16(((SwitchLegController)this.DomainObject).AssignedSwitchLeg.LowEnd), Convert.ToUInt16(value));
                }
            }
        }

        /// <summary>
        /// Setter for the IsOn
        /// </summary>
        public bool IsOn
        {
            set
            {
                if (value)
                {
                    // Write-only: true sends 100 and false sends 0 through LightLevel. With no
                    // getter, on/off state has to be read from the light level.
                    this.LightLevel = 100;
                }
                else
                {
                    this.LightLevel = 0;
                }
            }
        }

        #region ControllableMonitorable
        /// <summary>
        /// Controllable monitorable property for gain.
        /// </summary>
        [MonitorableRuntimeProperty("Gain", false, true, ConfigurationPropertyNumberEnum.Gain)]
        public uint Gain
        {
            get { return this.gain.PropertyValue; }
            // Straight pass-through to the wrapper; no range is checked here.
            set { this.gain.PropertyValue = value; }
        }

        /// <summary>
        /// Monitorable property for Dimming Curve
        /// </summary>
        [MonitorableRuntimeProperty("DimmingCurve", false, true, ConfigurationPropertyNumberEnum.DimmingCurveType)]
        public DimmingCurveType DimmingCurve
        {
            // Read-only here; it changes only when Update receives a DimmingCurveType reading.
            get { return this.dimmingCurveType.PropertyValue; }
        }

        /// <summary>
        /// Controllable monitorable property to set processor targetSetPoint.
        /// </summary>
        public ushort TargetSetPoint
        {
            set
            {
                // The value passes through CalculateProcessorLevel before reaching the wrapper.
                // There is no getter; readings return through Update's SetPoint case, which uses
                // GetProcessorLevelAs32BitUnsignedInteger.
                this.targetSetPoint.PropertyValue = Utilities.CalculateProcessorLevel(value);
            }
        }

        /// <summary>
        /// Monitorable firmware revision status.
        /// </summary>
        internal FirmwareRevStatus FirmwareRevStatus
        {
            get { return this.firmwareRevStatus.PropertyValue; }
        }

        /// <summary>
        /// Decodes a fixed-layout firmware record and looks up the entry DeviceFirmwareInfoMap
        /// holds for the same hardware. It builds a status from both, logs it, stores it and tells
        /// the parent enclosure device that the status changed.
        /// </summary>
        private void UpdateFirmwareStatus(byte[] bytes)
        {
            DeviceInfo deviceInfo;
            DeviceFirmwareInfo deviceFirmwareInfo;
            uint activeFirmwareBuild;

            // The read order fixes the record layout: three ushort values for the active revision,
            // three for the stored revision, four single bytes for family, product and hardware
            // major and minor, then a uint build number. That is 20 bytes in all, and reordering
            // any read shifts every later field.
            using (MemoryStream ms = new(bytes))
            {
                GulliverProtocolReader reader = new(ms);

                ushort activeFirmwareRevMajor = reader.ReadUInt16();
                ushort activeFirmwareRevMinor = reader.ReadUInt16();
                ushort activeFirmwareRevBuild = reader.ReadUInt16();
                var deviceFirmwareRev = new DeviceFirmwareRev(null, activeFirmwareRevMajor, activeFirmwareRevMinor, activeFirmwareRevBuild);


                ushort storedFirmwareRevMajor = reader.ReadUInt16();
                ushort storedFirmwareRevMinor = reader.ReadUInt16();
                ushort storedFirmwareRevBuild = reader.ReadUInt16();

                // The stored revision becomes the record's available revision, which is kept apart
                // from the map lookup below.
                var availableDeviceFirmwareRev = new DeviceFirmwareRev(null, storedFirmwareRevMajor, storedFirmwareRevMinor, storedFirmwareRevBuild);

                // Casting a byte to an enum does not validate it, so an unlisted byte still yields
                // an enum value without error.
                DeviceFamily deviceFamily = (DeviceFamily)reader.ReadByte();
                DeviceProduct deviceProduct = (DeviceProduct)reader.ReadByte();
                byte hardwareVersionMajor = reader.ReadByte();
                byte hardwareVersionMinor = reader.ReadByte();
                // Declared outside the using block because both status constructors below need it.
                activeFirmwareBuild = reader.ReadUInt32();

                //Device Information
                deviceInfo = new DeviceInfo(deviceFamily, deviceProduct, hardwareVersionMajor, hardwareVersionMinor);

                //Device Firmware Information
                deviceFirmwareInfo = new DeviceFirmwareInfo(deviceFirmwareRev, availableDeviceFirmwareRev, deviceInfo, false);
            }

            //Get the available firmware information
            if (deviceInfo != null)
            {
                // The cached field is replaced on every call, so AvailableDeviceFirmwareInfo
                // reflects the most recent record's hardware.
                this.availableDeviceFirmwareInfo = Singleton<DeviceFirmwareInfoMap>.Instance.GetDeviceFirmwareInfo(deviceInfo);
            }
            FirmwareRevStatus firmwareRevisionStatus;
            // With a map entry, the status carries revision strings from both the device and the
            // map, plus the map's minimum, upgradable and timing values. Without one, only the
            // device's display revision, hardware info and build number are known.
            if (this.AvailableDeviceFirmwareInfo != null)
            {
                firmwareRevisionStatus = new FirmwareRevStatus(
                    deviceFirmwareInfo.DeviceOSInformation.RevString,
                    this.AvailableDeviceFirmwareInfo.DeviceOSInformation.RevString,
                    null,
                    null,
                    deviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay,
                    this.AvailableDeviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay,
                    this.AvailableDeviceFirmwareInfo.DeviceOSInformation.MinimumRequiredRevString,
                    this.AvailableDeviceFirmwareInfo.DeviceOSInformation.MinimumUpgradableRevString,
                    this.AvailableDeviceFirmwareInfo.DeviceOSInformation.TimeRequiredToUpdateFirmware,
                    this.AvailableDeviceFirmwareInfo.DeviceOSInformation.DeltaTimeForFirmwareUpdate,
                    activeFirmwareBuild);
            }
            else
            {
                firmwareRevisionStatus = new FirmwareRevStatus(deviceFirmwareInfo.DeviceOSInformation.RevStringForDisplay, deviceInfo, activeFirmwareBuild);
            }

            // The log names the parent's enclosure device type, read through a direct cast of the
            // parent to EnclosureDevice.
            Log.LogInformation("Firmware Status of {EnclosureDeviceType} - IsFirmwareUpgradeAvailable: {IsFirmwareUpgradeAvailable}, DisplayAvailableFirmwareRev: {DisplayAvailableFirmwareRev}, DisplayProcessorFirmwareRev: {DisplayProcessorFirmwareRev}"
                        , ((EnclosureDevice)((SwitchLegController)this.DomainObject).BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType
                        , firmwareRevisionStatus.IsFirmwareUpgradeAvailable
                        , firmwareRevisionStatus.DisplayAvailableFirmwareRev
                        , firmwareRevisionStatus.DisplayProcessorFirmwareRev);

            //update firmware revision status with the received data
            this.firmwareRevStatus.UpdateValueByServer(firmwareRevisionStatus);

            //update firmware revision state of device
            if (((SwitchLegController)this.DomainObject).BelridorParent is EnclosureDevice enclosureDevice)
            {
                // Runs after the wrapper already holds the new status, so listeners on the
                // enclosure device see this controller's change under the same property name.
                enclosureDevice.RuntimeDomainObject.OnRuntimePropertyChanged("FirmwareRevStatus");
            }
        }

        /// <summary>
        /// Monitorable device firmware information retrieved from xml.
        /// </summary>
        internal DeviceFirmwareInfo AvailableDeviceFirmwareInfo
        {
            get
            {
                return this.availableDeviceFirmwareInfo;
            }
        }

        /// <summary>
        /// Monitorable property for Shade tube radius
        /// </summary>
        [MonitorableRuntimeProperty("ShadeTubeRadius", false, true, ConfigurationPropertyNumberEnum.ShadeTubeRadius)]
        public double ShadeTubeRadius
        {
            // Like the other shade accessors, this is a plain pass-through to its deferred
            // wrapper.
            get { return this.shadeTubeRadius.PropertyValue; }
            set { this.shadeTubeRadius.PropertyValue = value; }
        }

        /// <summary>
        /// Monitorable property for Shade Fabric Thickness
        /// </summary>
        [MonitorableRuntimeProperty("ShadeFabricThickness", false, true, ConfigurationPropertyNumberEnum.ShadeFabricThickness)]
        public ushort ShadeFabricThickness
        {
            get { return this.shadeFabricThickness.PropertyValue; }
            set { this.shadeFabricThickness.PropertyValue = value; }
        }

        /// <summary>
        /// Monitorable property for Shade Close Limit
        /// </summary>
        [MonitorableRuntimeProperty("ShadeCloseLimit", false, true, ConfigurationPropertyNumberEnum.ShadeCloseLimit)]
        public ushort ShadeCloseLimit
        {
            get { return this.shadeCloseLimit.PropertyValue; }
            set { this.shadeCloseLimit.PropertyValue = value; }
        }

        /// <summary>
        ///  Monitorable property for Shade Roller Type
        /// </summary>
        [MonitorableRuntimeProperty("ShadeRollerType", false, true, ConfigurationPropertyNumberEnum.ShadeLocation)]
        public ushort ShadeRollerType
        {
            get { return this.shadeRollerType.PropertyValue; }
            set { this.shadeRollerType.PropertyValue = value; }
        }


        /// <summary>
        /// Monitorable property for Shade default tube radius.
        /// </summary>
        [MonitorableRuntimeProperty("ShadeDefaultTubeRadius", false, true, ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius)]
        public double ShadeDefaultTubeRadius
        {
            get { return this.shadeDefaultTubeRadius.PropertyValue; }
            // SendDefaultsToShade reads this value as the radius to send.
            set { this.shadeDefaultTubeRadius.PropertyValue = value; }
        }

        /// <summary>
        /// Monitorable property for Shade Pos. Sensor Edges Per Rev.
        /// </summary>
        [MonitorableRuntimeProperty("ShadePosSensorEdgesPerRev", false, true, ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev)]
        public ushort ShadePosSensorEdgesPerRev
        {
            get { return this.shadePosSensorEdgesPerRev.PropertyValue; }
            set { this.shadePosSensorEdgesPerRev.PropertyValue = value; }
        }


        #endregion
        #region Monitorable runtime properties

        /// <summary>
        /// Monitorable runtime property for the alert count.
        /// </summary>
        [MonitorableRuntimeProperty("SWLCAlertCount", true, true, RuntimePropertyNumberEnum.SWLCAlertCount)]
        public AlertCountMap SWLCAlertCount
        {
            // Read-only; only the runtime branch of Update changes it.
            get { return this.sWLCAlertCount.PropertyValue; }
        }

        /// <summary>
        /// Monitorable runtime property for the sWLC daylighting cap.
        /// </summary>
        [MonitorableRuntimeProperty("SWLCDaylightingCap", true, false, RuntimePropertyNumberEnum.SWLCDaylightingCap)]
        public ushort SWLCDaylightingCap
        {
            // Read-only. GetCompositeMonitorIdentifier builds this name's monitor tree and adds
            // the gain group's cap when one is assigned.
            get { return this.sWLCDaylightingCap.PropertyValue; }
        }

        /// <summary>
        /// Monitorable runtime property for the minimum light level.
        /// </summary>
        [MonitorableRuntimeProperty("MinimumLightLevel", true, true, RuntimePropertyNumberEnum.MinimumLightLevel)]
        public MinimumLightLevelInfo MinimumLightLevel
        {
            get { return this.minimumLightLevel.PropertyValue; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Method to update the respective properties on DataChange
        /// </summary>
        /// <param name="value"></param>
        public override void Update(MonitorValue value)
        {
            // Runtime and configuration numbers live in separate enums, so IsRuntimeProperty
            // decides how PropertyNumber is read. Both branches cast the identifier to
            // WildcardMonitorIdentifier, so any other identifier type throws InvalidCastException.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.SWLCDaylightingCap:
                        // These unboxing casts require the reading to arrive as exactly that type;
                        // a ushort boxed as int would throw InvalidCastException. The
                        // configuration branch uses Convert instead.
                        this.sWLCDaylightingCap.UpdateValueByServer((ushort)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.MinimumLightLevel:
                        this.minimumLightLevel.UpdateValueByServer((MinimumLightLevelInfo)value.ParameterValue);
                        break;
                    case RuntimePropertyNumberEnum.SWLCAlertCount:
                        this.sWLCAlertCount.UpdateValueByServer((AlertCountMap)value.ParameterValue);
                        break;
                    default:
                        // Runtime numbers not handled here fall through to the base class.
                        base.Update(value);
                        break;
                }
            }
            else
            {
                switch ((ConfigurationPropertyNumberEnum)((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case ConfigurationPropertyNumberEnum.Gain:
                        // Convert accepts any convertible numeric type, so gain may arrive as int,
                        // ushort or uint. A negative value throws OverflowException.
                        this.gain.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                        break;

                    case ConfigurationPropertyNumberEnum.SetPoint:
                        // The raw value is narrowed to ushort, passed through
                        // GetProcessorLevelAs32BitUnsignedInteger, then cast back to ushort to
                        // match the wrapper's type.
                        this.targetSetPoint.UpdateValueByServer((ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger(Convert.ToUInt16(value.ParameterValue)));
                        break;
                    case ConfigurationPropertyNumberEnum.FirmwareRevStatus:
                        // Firmware status arrives as a byte record rather than a typed value and
                        // is decoded before storing.
                        this.UpdateFirmwareStatus((byte[])value.ParameterValue);
                        break;
                    case ConfigurationPropertyNumberEnum.ShadeTubeRadius:
                        this.shadeTubeRadius.UpdateValueByServer(Convert.ToDouble(value.ParameterValue));
                        break;
                    case ConfigurationPropertyNumberEnum.ShadeFabricThickness:
                        this.shadeFabricThickness.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                        break;
                    case ConfigurationPropertyNumberEnum.ShadeCloseLimit:
                        this.shadeCloseLimit.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                        break;
                    case ConfigurationPropertyNumberEnum.ShadeLocation:
                        this.shadeRollerType.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                        break;
                    case ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius:
                        this.shadeDefaultTubeRadius.UpdateValueByServer(Convert.ToDouble(value.ParameterValue));
                        break;
                    case ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev:
                        this.shadePosSensorEdgesPerRev.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                        break;
                    case ConfigurationPropertyNumberEnum.DimmingCurveType:
                        // After the wrapper updates, the domain object's DimmingCurveType is
                        // copied from it so the model follows the device. The next line reads the
                        // wrapper back, so the order matters.
                        this.dimmingCurveType.UpdateValueByServer((DimmingCurveType)value.ParameterValue);
                        ((SwitchLegController)this.DomainObject).DimmingCurveType = this.dimmingCurveType.PropertyValue;
                        break;
                    case ConfigurationPropertyNumberEnum.WhiteTuningLightLevel:
                        {
                            double? whiteTuningLightLevelPropertyValue = null;
                            if (value.ParameterValue != null)
                                whiteTuningLightLevelPropertyValue = Convert.ToDouble(value.ParameterValue);

                            this.whiteTuningLightLevel.UpdateValueByServer(whiteTuningLightLevelPropertyValue);
                        }
                        break;

                    default:
                        // Any configuration number without a case throws; unlike the runtime
                        // branch, there is no fallback to base.Update.
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// This method find the property name for korbyte property number.
        /// </summary>
        /// <param name="propertyNumber">Property Number identifiying the property in a runtime domain object.</param>
        /// <param name="isRuntimeProperty">True, if it is a runtime property. False, otherwise.</param>
        /// <returns>string for the corresponding property.</returns>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            #region Runtime Properties

            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    // TargetSetPoint resolves to the same wrapper name under this runtime number
                    // and under the SetPoint configuration number below.
                    case RuntimePropertyNumberEnum.TargetSetPoint:
                        return this.targetSetPoint.PropertyName;
                    case RuntimePropertyNumberEnum.SetupTempGroup:
                        return this.setupTempGroup.PropertyName;
                    case RuntimePropertyNumberEnum.SWLCAlertCount:
                        return this.sWLCAlertCount.PropertyName;
                    case RuntimePropertyNumberEnum.SWLCDaylightingCap:
                        return this.sWLCDaylightingCap.PropertyName;
                    case RuntimePropertyNumberEnum.MinimumLightLevel:
                        return this.minimumLightLevel.PropertyName;
                    default:
                        // Unknown runtime numbers defer to the base class, as in Update.
                        return base.GetPropertyName(propertyNumber, isRuntimeProperty);
                }
            }
            #endregion
            #region Configuration Properties

            switch ((ConfigurationPropertyNumberEnum)propertyNumber)
            {
                case ConfigurationPropertyNumberEnum.Gain:
                    return this.gain.PropertyName;
                case ConfigurationPropertyNumberEnum.SetPoint:
                    return this.targetSetPoint.PropertyName;
                //region Firmware revision status
                case ConfigurationPropertyNumberEnum.FirmwareRevStatus:
                    return this.firmwareRevStatus.PropertyName;

                case ConfigurationPropertyNumberEnum.ShadeTubeRadius:
                    return this.shadeTubeRadius.PropertyName;
                case ConfigurationPropertyNumberEnum.ShadeFabricThickness:
                    return this.shadeFabricThickness.PropertyName;
                case ConfigurationPropertyNumberEnum.ShadeCloseLimit:
                    return this.shadeCloseLimit.PropertyName;
                case ConfigurationPropertyNumberEnum.ShadeLocation:
                    return this.shadeRollerType.PropertyName;
                case ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius:
                    return this.shadeDefaultTubeRadius.PropertyName;
                case ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev:
                    return this.shadePosSensorEdgesPerRev.PropertyName;
                case ConfigurationPropertyNumberEnum.DimmingCurveType:
                    return this.dimmingCurveType.PropertyName;
                case ConfigurationPropertyNumberEnum.WhiteTuningLightLevel:
                    return this.whiteTuningLightLevel.PropertyName;
                
                default:
                    // Unknown configuration numbers throw instead of deferring to the base class.
                    throw new InvalidOperationException();
            }
            #endregion
        }

        /// <summary>
        /// This method gets the properties associated.
        /// </summary>
        public void GetShadeProperties()
        {
            // Names the six shade properties to read. Every value is null, because only the keys
            // identify what is requested.
            Dictionary<ConfigurationPropertyNumberEnum, object> properties = new()
            {
                {
                    ConfigurationPropertyNumberEnum.ShadeTubeRadius, null
                },
                {
                    ConfigurationPropertyNumberEnum.ShadeFabricThickness, null
                },
                {
                    ConfigurationPropertyNumberEnum.ShadeCloseLimit, null
                },
                {
                    ConfigurationPropertyNumberEnum.ShadeLocation, null
                },
                {
                    ConfigurationPropertyNumberEnum.ShadeDefaultTubeRadius, null
                },
                {
                    ConfigurationPropertyNumberEnum.ShadePosSensorEdgesPerRev, null
                },
            };

            MultiPropertyMonitorValue monitorValue = new(ObjectId, ObjectType, properties);

            DeviceCommandBase getProperties = new(DeviceCommandType.GetConfigurationProperty, monitorValue);
            // The get command runs at once; its outcome is not examined, and the method
            // returns nothing.
            getProperties.Execute();
        }

        /// <summary>
        /// This method registers the shade properties.
        /// </summary>
        public void SubsribePropertyValue()
        {
            // Registers the six deferred shade wrappers. No ordering between them is relied on in
            // the shown code.
            this.shadeCloseLimit.Register();

            this.shadeTubeRadius.Register();
            this.shadeFabricThickness.Register();
            this.shadeRollerType.Register();

            this.shadeDefaultTubeRadius.Register();
            this.shadePosSensorEdgesPerRev.Register();
        }

        /// <summary>
        /// This method unregisters the shade properties.
        /// </summary>
        public void UnSubsribePropertyValue()
        {
            // Reverses SubsribePropertyValue for the same six wrappers.
            this.shadeCloseLimit.Unregister();

            this.shadeTubeRadius.Unregister();
            this.shadeFabricThickness.Unregister();
            this.shadeRollerType.Unregister();
            this.shadeDefaultTubeRadius.Unregister();
            this.shadePosSensorEdgesPerRev.Unregister();
        }

        /// <summary>
        /// This method Sends default values for ShadeTubeRadius and ShadeFabricThickness to device.
        /// </summary>
        public void SendDefaultsToShade()
        {
            // Sends the stored default tube radius and a fabric thickness of zero in one command.
            // The radius is rounded to a ushort: 15.5 becomes 16, 14.5 becomes 14, and a negative
            // default throws OverflowException.
            Dictionary<ConfigurationPropertyNumberEnum, object> properties = new()
            {
                {
                    ConfigurationPropertyNumberEnum.ShadeTubeRadius, Convert.ToUInt16(this.ShadeDefaultTubeRadius)
                },
                {
                    ConfigurationPropertyNumberEnum.ShadeFabricThickness, (ushort)0
                },
            };

            MultiPropertyMonitorValue monitorValue = new(ObjectId, ObjectType, properties);

            // DeviceCommandType.SetConfigurationProperty makes this a write to the device, unlike the
            // GetConfigurationProperty command in GetShadeProperties.
            DeviceCommandBase getProperties = new(DeviceCommandType.SetConfigurationProperty, monitorValue);
            getProperties.Execute();
        }

        /// <summary>
        /// This method sets the properties.
        /// </summary>
        /// <param name="shadeFabricThickness">Property thickness of the shade fabric</param>
        /// <param name="shadeTubeRadius">Property radius</param>
        public void SetShadeProperties(int shadeFabricThickness, double shadeTubeRadius)
        {
            // Both inputs are narrowed to ushort, so a radius of 12.7 becomes 13. A thickness
            // below 0 or above 65535 throws OverflowException before any command is built.
            Dictionary<ConfigurationPropertyNumberEnum, object> properties = new()
            {
                {
                    ConfigurationPropertyNumberEnum.ShadeTubeRadius, Convert.ToUInt16(shadeTubeRadius)
                },
                {
                    ConfigurationPropertyNumberEnum.ShadeFabricThickness, Convert.ToUInt16(shadeFabricThickness)
                },
            };

            MultiPropertyMonitorValue monitorValue = new MultiPropertyMonitorValue(ObjectId, ObjectType, properties);

            // Like SendDefaultsToShade, this executes a SetConfigurationProperty command, so both values are
            // written to the device together.
            DeviceCommandBase getProperties = new DeviceCommandBase(DeviceCommandType.SetConfigurationProperty, monitorValue);
            getProperties.Execute();
        }

        /// <summary>
        /// Gets the composite monitor identifier.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns>CompositeMonitorIdentifier instance.</returns>
        public override CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            // Remains null only for WhiteTuningLightLevel when the switch leg's control type is
            // not WhiteTuning, and callers receive that null.
            CompositeMonitorIdentifier compositeMonitorIdentifier = null;
            switch (propertyName)
            {
                case "LampStatus":
                    {
                        // The composite sits on the LampStatus runtime number, with the
                        // controller's CommunicationStatus as its only leaf input.
                        compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)RuntimePropertyNumberEnum.LampStatus, true, MonitorValueCalculatorType.LampStatus, false);
                        compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)ConfigurationPropertyNumberEnum.CommunicationStatus, true));
                    }
                    break;
                case "BallastStatus":
                    {
                        compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)RuntimePropertyNumberEnum.BallastStatus, true, MonitorValueCalculatorType.BallastStatus, false);
                        compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)ConfigurationPropertyNumberEnum.ProjectId, true));
                        // BallastStatus combines this controller's ProjectId with the BLState of
                        // the parent's communications master device, so the parent must be a
                        // DomainDeviceBase.
                        DomainDeviceBase faceplateDevice = ((DomainDeviceBase)((SwitchLegController)this.DomainObject).BelridorParent).CommunicationsMasterDevice;
                        compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(faceplateDevice.Id, faceplateDevice.ObjectType, (ushort)ConfigurationPropertyNumberEnum.BLState, true));
                    }
                    break;
                case "SWLCDaylightingCap":
                    {
                        compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)RuntimePropertyNumberEnum.SWLCDaylightingCap, true, MonitorValueCalculatorType.SWLCDaylightingCap, false);
                        SwitchLeg switchLeg = ((SwitchLegController)this.DomainObject).AssignedSwitchLeg;
                        // The gain group's DaylightingCap leaf is added only when a switch leg
                        // exists and belongs to a gain group; otherwise the composite has no
                        // children.
                        if (switchLeg != null && switchLeg.GainGroupAssignedTo != null)
                        {
                            compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(switchLeg.GainGroupAssignedTo.RuntimeDomainObject.ObjectId, ObjectType.GainGroup, (ushort)RuntimePropertyNumberEnum.DaylightingCap, true));
                        }
                    }
                    break;
                case "WhiteTuningLightLevel":
                {
                    SwitchLeg switchLeg = ((SwitchLegController)this.DomainObject).AssignedSwitchLeg;

                    // Reads the switch leg without a null check. Only a WhiteTuning control type
                    // gets a composite, which feeds the LightLevel leaf through the
                    // WhiteTuningLevelCalculator calculator.
                    if (switchLeg.ControlType == ControlType.WhiteTuning)
                    {
                        compositeMonitorIdentifier = new CompositeMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)ConfigurationPropertyNumberEnum.WhiteTuningLightLevel, false, MonitorValueCalculatorType.WhiteTuningLevelCalculator);
                        compositeMonitorIdentifier.AddChild(new LeafMonitorIdentifier(ObjectId, ObjectType.SwitchLegController, (ushort)RuntimePropertyNumberEnum.LightLevel, true));
                    }

                    break;
                }
                default:
                    {
                        // Any other property name throws the localized UnexpectedMonitorable
                        // exception.
                        throw new BelridorException(I18NStringKey.UnexpectedMonitorable);
                    }
            }
            return compositeMonitorIdentifier;
        }
        #endregion
        #endregion
    }
}
