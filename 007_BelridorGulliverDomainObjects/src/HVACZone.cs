/*
 * Holds a heating and cooling zone's nine per-stage power values and its fixed pool of daily
 * thermostat schedules, and works out what the zone may do from the controller behind its first
 * assigned switch leg and from any zone control UIs it is assigned to. Allowed operating modes and
 * fan speeds start from the device's own sets and are narrowed by the thermostat masks and by
 * only-heat or only-cool configuration. The Adjust methods push those masks onto the first
 * assigned fixture and raise change notifications. Power values change through SetProperty and
 * SetPropertyInternal, load in InitializeFromDatabase and are written twice each in
 * WriteProperties. Schedules are created lazily and paired by index when pasting or comparing
 * zones.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// This class represents HVAC zone and it's attributes.
    /// </summary>
    public class HVACZone : Zone
    {
        /// <summary>
        /// Define backing field.
        /// </summary>
        private ushort heat1Power;

        /// <summary>
        /// Define backing field
        /// </summary>
        private ushort heat2Power;

        /// <summary>
        /// Define backing field
        /// </summary>
        private ushort heat3Power;

        /// <summary>
        /// Define backing field.
        /// </summary>
        private ushort emergencyHeatPower;

        /// <summary>
        /// Define backing field.
        /// </summary>
        private ushort cool1Power;

        /// <summary>
        /// Define backing field.
        /// </summary>
        private ushort cool2Power;

        /// <summary>
        /// Define backing field.
        /// </summary>
        private ushort fanHighPower;

        /// <summary>
        /// Define backing field
        /// </summary>
        private ushort fanMediumPower;

        /// <summary>
        /// Define backing field
        /// </summary>
        private ushort fanLowPower;

        /// <summary>
        /// Define maximum name length.
        /// </summary>
        private const int MAXNAMELENGTH = 50;

        /// <summary>
        /// Define Power min value.
        /// </summary>
        public const ushort PowerMinValue = 0;

        /// <summary> 
        /// Define Power max value.
        /// </summary>
        public const ushort PowerMaxValue = 0xFDE8;

        /// <summary>
        /// Define Max zone count.
        /// </summary>
        public const uint MaxZoneCount = 64;

        /// <summary>
        /// Hvac daily schedules.
        /// </summary>
        private HvacDailyScheduleList childHvacDailySchedules;

        /// <summary>
        /// Hvac zone runtime domain object that will reflect this zone on engine.
        /// </summary>
        private HVACZoneRuntimeDomainObject hvacZoneRuntimeDomainObject;

        /// <summary>
        /// Operating mode that user can configure for HWQS thermostat.
        /// </summary>
        public const Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes ValidOperatingModesForHWQSThermostat = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Off | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Auto | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Cool | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Heat | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.EmergencyHeat;

        /// <summary>
        /// Fan speed options that user can configure for HWQS thermostat.
        /// </summary>
        public const Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds ValidFanSpeedsForHWQSThermostat = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.Low | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.High | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.On | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.Cycle | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.NoFan;

        /// <summary>
        /// Operating mode that user must configure for HWQS thermostat in order to program setpoints.
        /// </summary>
        public const Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes RequiredOperatingModesToProgramSetpoints = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Auto | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Cool | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Heat;

        /// <summary>
        /// Operating mode that user can configure for only-heat configuration.
        /// </summary>
        public const Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes ValidOperatingModesForOnlyHeatConfiguration = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Off | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Heat | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.EmergencyHeat;

        /// <summary>
        /// Operating mode that user can configure for only-cool configuration.
        /// </summary>
        public const Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes ValidOperatingModesForOnlyCoolConfiguration = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Off | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Cool;

        /// <summary>
        /// Static constructor to define business rules.
        /// </summary>
        static HVACZone()
        {
            // Each call ties a rule class to a target type and either a property key or a command
            // type, plus the error text key it reports; running in the static constructor means
            // the rules are registered once per type, before the first zone is used.
            HVACZoneUniqueName.Create(typeof(HVACZone), Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase.NAME, I18NStringKey.Expectedzonenamealreadyinuse);
            // The rules keyed by AssignItemCommand concern items being assigned to the zone, such
            // as several switch legs or switch legs on an incompatible controller.
            MultipleSwitchlegCannotBeAssignedToZone.Create(typeof(HVACZone), typeof(AssignItemCommand), I18NStringKey.HVACzonecannothavemultipleswitchlegsassigned);
            HVACZoneUniqueZoneNumber.Create(typeof(HVACZone), Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase.ZONENUMBER, I18NStringKey.ExpectedzonenumberisalreadytakenbyanotherHVACzone);
            Belridor.Gulliver.DomainObjects.BusinessRules.ZoneNumberRangeChecking.Create(typeof(PhantomHVACZone), Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase.ZONENUMBER, Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.Zonenumbermustbeintherange1trough64);
            ZoneNameUniqueAtSameLevel.Create(typeof(HVACZone), Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase.NAME, I18NStringKey.Expectedzonenamealreadyinuse);
            MultiSWLCannotBeAssignedtoZoneWithSWLC.Create(typeof(HVACZone), typeof(AssignItemCommand), I18NStringKey.MultipleSwitchLegsWithSwitchLegConnectorsCannotBeAssignedtoHVACZone);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(HVACZone), typeof(AssignItemCommand), I18NStringKey.AssignedSwitchLegsToHVACZoneMustBeCompatibleWithSwitchLegController);
            HVACZoneAssignmentToPalladiomThermostat.Create(typeof(AssignItemCommand), typeof(PhantomHVACZone), I18NStringKey.ParameterPhantomZoneNotAssignableHVACZone, new object[] { string.Empty });
        }

        /// <summary>
        /// Construct hvac zone object.
        /// </summary>
        /// <param name="objectType">Object type.</param>
        /// <param name="name">Zone name.</param>
        /// <param name="parentArea">Parent area.</param>
        /// <param name="zoneNumber">Zone number.</param>
        protected HVACZone(ObjectType objectType, string name, Area parentArea, uint zoneNumber)
            : base(objectType, name, parentArea, zoneNumber)
        {
            // Every zone built through this constructor, and so through Create, starts with its
            // full set of daily schedules; outside IsQuantumProduct products two of them are then
            // enabled as weekend and weekday defaults.
            this.CreateAndEnableDefaultSchedules();
        }

        /// <summary>
        /// Hvac zone constructor.
        /// </summary>
        internal HVACZone()
        {
            // Only the object type is set here and no schedules are created, so a zone built this
            // way gets them from LoadChildInternal during loading or from the lazy fetch in
            // ChildHvacDailySchedules.
            this.ObjectType = ObjectType.HVACZone;
        }

        /// <summary>
        /// Gets assigned 3rd party device.
        /// </summary>
        public ThirdPartyDevice AssignedThirdPartyDevice
        {
            get
            {
                // Null when no switch leg is assigned, when the first switch leg has no
                // controller, or when that controller's parent is some other kind of object.
                return this.AssignedController as ThirdPartyDevice;
            }
        }

        /// <summary>
        /// Gets value indicating whether assigned device is having dual setpoint zone enabled.
        /// </summary>
        public bool IsDualSetPointZone
        {
            get
            {
                // The null test short-circuits, so a zone without a third-party controller reports
                // false instead of reading setpoint settings from a missing device.
                return this.AssignedThirdPartyDevice != null && this.AssignedThirdPartyDevice.ThirdPartyHVACProperties.SetpointType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.SetpointTypes.Dual;
            }
        }

        /// <summary>
        /// Gets a value whether the zone supports single setpoint or not.
        /// </summary>
        public virtual bool DoesSupportSingleSetPoint
        {
            get
            {
                // It is virtual, so a derived zone type can return true; PasteHVACDailySchedules,
                // HvacScheduleEventInfoList and AdjustThermostatProgramming all branch on this
                // value.
                return false;
            }
        }

        /// <summary>
        /// Gets a value whether the zone supports half-degrees celcius or not.
        /// If connected controller is selected in the current project's tempertatue unit then return its value.
        /// If no controller is connected then nominal device is considered to get value.
        /// </summary>
        public bool DoesSupportHalfDegreeCelsius
        {
            get
            {
                // The project's temperature unit is read on every access, so the answer follows
                // the project when its unit setting changes.
                return this.DoesSupportSetPointInHalfDegree(Project.Fetch().TemperatureUnits);
            }
        }

        /// <summary>
        /// Checks whether the hvac zone supports half degree setpoint in the passed temperature unit.
        /// </summary>
        /// <param name="temperatureUnit">temperature unit type</param>
        /// <returns>Indicates whether the hvac zone supports half degree setpoint in the passed temperature unit.</returns>
        internal bool DoesSupportSetPointInHalfDegree(TemperatureUnitType temperatureUnit)
        {
            // Only Celsius can yield true; any other unit returns false without looking at the
            // controller at all.
            bool doesSupportSetPointInHalfDegree = false;
            if (temperatureUnit == TemperatureUnitType.Celsius)
            {
                ThirdPartyDevice deviceToConsiderConfigOf = null;
                // The device is found the same way as AssignedController: the parent of the
                // controller assigned to the first switch leg, kept only when it is a
                // ThirdPartyDevice.
                if (this.GetAssignedSwitchLegs().Any() && this.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
                {
                    deviceToConsiderConfigOf = this.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as ThirdPartyDevice;
                }

                if (deviceToConsiderConfigOf != null && deviceToConsiderConfigOf.ThirdPartyHVACProperties != null)
                {
                    // The answer is taken from the device's model number and the unit passed in,
                    // so the zone itself adds no further condition once a device is found.
                    doesSupportSetPointInHalfDegree = ThirdPartyHVACProperties.DoesDeviceSupportHalfDegreeSetPoints(deviceToConsiderConfigOf.ThirdPartyHVACProperties.ModelNumber, temperatureUnit);
                }
                else if (this.ObjectType == ObjectType.PhantomHVACZone)
                {
                    // A phantom zone with no such device counts as half-degree capable, while an
                    // ordinary unassigned zone stays false. Example: a phantom zone in a Celsius
                    // project returns true; the same zone under another unit returns false.
                    doesSupportSetPointInHalfDegree = true;
                }
            }

            return doesSupportSetPointInHalfDegree;
        }

        /// <summary>
        /// Gets assigned controller.
        /// </summary>
        public DomainObjectBase AssignedController
        {
            get
            {
                DomainObjectBase assignedController = null;
                // Only the first switch leg counts; later switch legs are never consulted, even
                // when they sit on other controllers.
                if (this.GetAssignedSwitchLegs().Any() && this.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo != null)
                {
                    assignedController = this.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent;
                }

                return assignedController;
            }
        }

        /// <summary>
        /// Gets a value whether the zone supports periodic synch drift adjustments on setpoints or not.
        /// </summary>
        public virtual bool DoesSupportDrift
        {
            get 
            {
                // Virtual with a false default, so a derived zone type can opt in to drift
                // adjustments.
                return false;
            }
        }

        /// <summary>
        /// Gets Heat 1 power.
        /// </summary>
        public ushort Heat1Power
        {
            get
            {
                return this.heat1Power;
            }

            set
            {
                // Setters never write the field directly; they pass the property key to
                // SetProperty, and in this class the backing fields change only in
                // SetPropertyInternal, InitializeFromDatabase and CopySingleChildPropertyInternal.
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat1Power, value);
            }
        }

        /// <summary>
        /// Gets Heat 2 power.
        /// </summary>
        public ushort Heat2Power
        {
            get
            {
                return this.heat2Power;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat2Power, value);
            }
        }

        /// <summary>
        /// Gets Heat 3 power.
        /// </summary>
        public ushort Heat3Power
        {
            get
            {
                return this.heat3Power;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat3Power, value);
            }
        }

        /// <summary>
        /// Gets Emergency Heat power.
        /// </summary>
        public ushort EmergencyHeatPower
        {
            get
            {
                return this.emergencyHeatPower;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.EmergencyHeatPower, value);
            }
        }

        /// <summary>
        /// Gets cool 1 power.
        /// </summary>
        public ushort Cool1Power
        {
            get
            {
                return this.cool1Power;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool1Power, value);
            }
        }

        /// <summary>
        /// Gets cool 2 power.
        /// </summary>
        public ushort Cool2Power
        {
            get
            {
                return this.cool2Power;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool2Power, value);
            }
        }

        /// <summary>
        /// Gets fan high power.
        /// </summary>
        public ushort FanHighPower
        {
            get
            {
                return this.fanHighPower;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanHighPower, value);
            }
        }

        /// <summary>
        /// Gets fan medium power.
        /// </summary>
        public ushort FanMediumPower
        {
            get
            {
                return this.fanMediumPower;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanMediumPower, value);
            }
        }

        /// <summary>
        /// Gets fan low power.
        /// </summary>
        public ushort FanLowPower
        {
            get
            {
                return this.fanLowPower;
            }

            set
            {
                this.SetProperty(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanLowPower, value);
            }
        }

        /// <summary>
        /// Gets the runtime domain object (this domain object represents on the engine).
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created on first access and cached, so every later read returns the same runtime
                // object for this zone.
                if (this.hvacZoneRuntimeDomainObject == null)
                {
                    this.hvacZoneRuntimeDomainObject = new HVACZoneRuntimeDomainObject(this);
                }

                return this.hvacZoneRuntimeDomainObject;
            }
        }

        /// <summary>
        /// Gets the valid operating modes that can be configured for this zone.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes ValidHVACOperatingModes
        {
            get
            {
                // Starts from None; each branch below either sets the bit set outright or narrows
                // it.
                Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes validOperatingModes = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes.Unknown;
                ThirdPartyDevice deviceAssignedTo = this.AssignedController as ThirdPartyDevice;
                if (deviceAssignedTo != null)
                {
                    // Begins with everything the device allows and then only removes bits with &=,
                    // so the result is never wider than the device's own set.
                    validOperatingModes = deviceAssignedTo.ValidHVACOperatingModes;
                    if (this.IsAssignedOnHWQSThermostat)
                    {
                        // Example: if the device allows Off, Auto, Cool, Heat and EmergencyHeat
                        // plus modes outside ValidOperatingModesForHWQSThermostat, those extra
                        // modes are dropped here and the five listed ones remain.
                        validOperatingModes &= Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForHWQSThermostat;
                    }

                    // The device's configuration type and the UI-derived GetConfigurationType are
                    // both checked, and OnlyHeat is tested first, so either source reporting
                    // OnlyHeat wins over OnlyCool. Example: continuing from the five modes above,
                    // an only-cool zone ends with Off | Cool.
                    if ((deviceAssignedTo.ThirdPartyHVACProperties.ZoneConfigurationType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyHeat) ||
                        (this.GetConfigurationType() == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyHeat))
                    {
                        validOperatingModes &= Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForOnlyHeatConfiguration;
                    }
                    else if ((deviceAssignedTo.ThirdPartyHVACProperties.ZoneConfigurationType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyCool) ||
                        (this.GetConfigurationType() == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyCool))
                    {
                        validOperatingModes &= Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForOnlyCoolConfiguration;
                    }
                }
                else if (this.ObjectType == ObjectType.PhantomHVACZone)
                {
                    // A phantom zone without a device allows every defined operating mode, built
                    // by OR-ing all enum values together.
                    Enum.GetValues(typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes)).Cast<Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes>().ForEach(mode => validOperatingModes |= mode);
                }
                else
                {
                    // An ordinary zone with no third-party device falls back to the full
                    // thermostat set rather than to an empty set.
                    validOperatingModes = Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForHWQSThermostat;
                }

                return validOperatingModes;
            }
        }

        /// <summary>
        /// Gets a value contains whether the zone supports fan speeds or not.
        /// </summary>
        public bool DoesSupportFanSpeeds
        {
            get
            {
                bool does = false;
                // Fan speeds are offered only for phantom zones and for zones whose third-party
                // controller reports IsResidentialHVAC; the as-cast makes any other controller
                // type give false.
                if (this.ObjectType == ObjectType.PhantomHVACZone ||
                    ((this.AssignedController as ThirdPartyDevice) != null && ((ThirdPartyDevice)this.AssignedController).IsResidentialHVAC))
                {
                    does = true;
                }

                return does;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this hvac zone is assigned on a hwqs thermostat.
        /// </summary>
        public bool IsAssignedOnHWQSThermostat
        {
            get
            {
                // True as soon as any assigned zone control UI has a parent device flagged
                // IsHWQSPalladiomThermostat; with no UIs assigned it is false.
                // ValidHVACOperatingModes, ValidFanSpeeds and AdjustHVACZoneAvailableProperties
                // all branch on this.
                return this.ObservableAssignedZoneControlUIs.Any(ui => ui.ParentControlStationDevice != null && ui.ParentControlStationDevice.IsHWQSPalladiomThermostat);
            }
        }

        /// <summary>
        /// Gets the valid fan speed options to set on the device.
        /// We need to restrict 'Med' fan speed on hvac zone if zone is assigned on HWQS thermostat.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds ValidFanSpeeds
        {
            get
            {
                Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds validFanSpeeds = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.Unknown;
                ThirdPartyDevice deviceAssignedTo = this.AssignedController as ThirdPartyDevice;
                if (deviceAssignedTo != null)
                {
                    // Same narrowing pattern as ValidHVACOperatingModes, device set first and then
                    // the thermostat mask, but with no only-heat or only-cool step, because
                    // configuration type does not affect fan speeds here.
                    validFanSpeeds = deviceAssignedTo.ValidFanSpeeds;
                    if (this.IsAssignedOnHWQSThermostat)
                    {
                        validFanSpeeds &= Belridor.Gulliver.DomainObjects.HVACZone.ValidFanSpeedsForHWQSThermostat;
                    }
                }
                else if (this.ObjectType == ObjectType.PhantomHVACZone)
                {
                    // Phantom zones get every defined speed except Auto; GetFanSpeedParameters
                    // also leaves Auto out of its display list.
                    Enum.GetValues(typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds)).Cast<Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds>().Where(fanSpeed => fanSpeed != Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.Auto).ForEach(speed => validFanSpeeds |= speed);
                }
                else
                {
                    // An unassigned ordinary zone allows only Low and High.
                    validFanSpeeds = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.Low | Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.High;
                }

                return validFanSpeeds;
            }
        }

        /// <summary>
        /// Gets the palladiomthermostat master controlstation device of this hvac zone. 
        /// </summary>
        public ControlStationDevice MasterPalladiomthermostat
        {
            // method will called only after hvac logic will have check of Palladiomthermostat is assigned or not  
            get { return this.GetAssignedZoneControlUIs()[0].ParentControlStationDevice; }
        }

        /// <summary>
        /// Create HVAC zone.
        /// </summary>
        /// <param name="objectType">Object type.</param>
        /// <param name="name">HVAC zone name.</param>
        /// <param name="parent">Parent area.</param>
        /// <param name="zoneNumber">Zone number.</param>
        /// <returns>HVAC zone object.</returns>
        internal static HVACZone Create(ObjectType objectType, string name, Area parent, uint zoneNumber)
        {
            // Goes through the protected constructor, so the new zone already has its default
            // schedules when returned.
            return new HVACZone(objectType, name, parent, zoneNumber);
        }

        /// <summary>
        /// This method will find the intersection of the processor, the zone and the switchlegs are assigned
        /// to. If several processors intersect then pick the first processor.
        /// </summary>
        /// <param name="processorToTransferToIds">Processor Ids that can be transferred to.</param>
        /// <returns>Master for the passed processors that is assigned to the zone</returns>
        protected override uint GetMasterProcessorId(Collection<uint> processorToTransferToIds)
        {
            // The first candidate id is the fallback, returned when the first switch leg has no
            // controller or its parent device has no master processor. The collection needs at
            // least one id and the zone at least one switch leg, since both are read with index 0
            // and First().
            uint transferProcessorId = processorToTransferToIds[0];

            ZonableControllerBase zonableControllerAssignedToFirstSwitchLeg = this.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo;
            if (zonableControllerAssignedToFirstSwitchLeg != null)
            {
                // The controller's parent is cast directly, so it must be a DomainDeviceBase; its
                // MasterProcessorId, when set, replaces the fallback whether or not it appears
                // among the candidate ids.
                DomainDeviceBase parentDevice = (DomainDeviceBase)zonableControllerAssignedToFirstSwitchLeg.BelridorParent;

                if (parentDevice.MasterProcessorId != null)
                {
                    transferProcessorId = parentDevice.MasterProcessorId.Value;
                }
            }

            return transferProcessorId;
        }

        /// <summary>
        /// In case of HWQS thermostat all configuration should be controlled from thermostat.
        /// Not from the technical test programming tool so disable such operations for HWQS thermostat.
        /// </summary>
        public void AdjustHVACZoneAvailableProperties()
        {
            // Does nothing unless IsAssignedOnHWQSThermostat is true; zones elsewhere keep the
            // fixture's current sets and raise no notifications.
            if (this.IsAssignedOnHWQSThermostat)
            {
                Fixture fixtureAssigned = this.GetFirstAssignedFixture();
                if (fixtureAssigned != null)
                {
                    // Only narrows with &=, so running this twice gives the same result and never
                    // re-adds a mode or speed the fixture lacked.
                    fixtureAssigned.AvailableOperatingModes &= Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForHWQSThermostat;
                    fixtureAssigned.AvailableFanSpeeds &= Belridor.Gulliver.DomainObjects.HVACZone.ValidFanSpeedsForHWQSThermostat;
                }

                // The notifications are raised even when no fixture is assigned, so listeners
                // reread the computed ValidHVACOperatingModes and ValidFanSpeeds.
                OnPropertyChanged("ValidHVACOperatingModes");
                OnPropertyChanged("ValidFanSpeeds");
            }
        }

        /// <summary>
        /// This method adjust operating modes for zone based on zone configration type of assigned 3rd party device like NE,NG90, HWQS.
        /// </summary>
        public void AdjustOperatingModesForZoneConfiguration()
        {
            if (this.AssignedController as ThirdPartyDevice != null)
            {
                // The device's own configuration type wins; the UI-derived type from
                // GetConfigurationType is used only when the device reports None.
                Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes zoneConfigurationType = (this.AssignedController as ThirdPartyDevice).ThirdPartyHVACProperties.ZoneConfigurationType;
                if (zoneConfigurationType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.Unknown)
                {
                    zoneConfigurationType = this.GetConfigurationType();
                }

                // The fixture is used without a null check, so this path expects a zone that has
                // an assigned fixture.
                Fixture fixtureAssigned = this.GetFirstAssignedFixture();
                if (zoneConfigurationType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyHeat)
                {
                    // The fixture's modes are replaced, not narrowed: the config mask is
                    // intersected with ValidHVACOperatingModes, so a mode the device forbids stays
                    // off. Example: a device allowing Off, Auto and Heat, not on the thermostat,
                    // gives Off | Heat.
                    fixtureAssigned.AvailableOperatingModes = Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForOnlyHeatConfiguration & this.ValidHVACOperatingModes;
                    return;
                }

                if (zoneConfigurationType == Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyCool)
                {
                    // For any configuration type other than OnlyHeat or OnlyCool the fixture's
                    // available modes are left as they are.
                    fixtureAssigned.AvailableOperatingModes = Belridor.Gulliver.DomainObjects.HVACZone.ValidOperatingModesForOnlyCoolConfiguration & this.ValidHVACOperatingModes;
                }
            }
        }

        /// <summary>
        /// Method will called after unassignment from zone control UI.
        /// </summary>
        public void OnAfterUnAssignedFromZoneControlUI()
        {
            // Both properties depend on IsAssignedOnHWQSThermostat, which can change once a UI is
            // removed, so bindings are told to recompute them.
            this.OnPropertyChanged("ValidHVACOperatingModes");
            this.OnPropertyChanged("ValidFanSpeeds");
        }

        /// <summary>
        /// Delete the descendants of this object.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Schedules are held in this class's own list, so after the base descendants are
            // deleted they are removed here explicitly.
            base.DeleteDescendants();
            this.ChildHvacDailySchedules.DeleteAll();
        }

        /// <summary>
        /// Transfers the child by its object type to its own loadable child collection (after deserialization).
        /// </summary>
        /// <param name="child">The child to be loaded.</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Daily schedules go into this zone's schedule list and stop here; every other child
            // type is handed to the base class.
            if (child.ObjectType == ObjectType.HvacDailySchedule)
            {
                this.ChildHvacDailySchedules.LoadItem((HvacDailySchedule)child);
                return;
            }

            base.LoadChildInternal(child);
        }

        /// <summary>
        /// Copy single child property, overrridden from base class to include the child HVACDailySchedule paste.
        /// </summary>
        /// <param name="target">target object for the paste.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target is cast with as; base properties are copied first, then schedules, then
            // the nine power values are written straight into the target's fields, which skips
            // SetProperty, so this code raises no change event or dirty mark for them.
            HVACZone hvacZone = target as HVACZone;
            base.CopySingleChildPropertyInternal(target);

            // PasteHVACDailySchedules skips the copy without error when the target is this zone or
            // differs in single-setpoint support.
            this.PasteHVACDailySchedules(hvacZone);

            hvacZone.heat1Power = this.heat1Power;
            hvacZone.heat2Power = this.heat2Power;
            hvacZone.heat3Power = this.heat3Power;
            hvacZone.emergencyHeatPower = this.emergencyHeatPower;
            hvacZone.cool1Power = this.cool1Power;
            hvacZone.cool2Power = this.cool2Power;
            hvacZone.fanHighPower = this.fanHighPower;
            hvacZone.fanMediumPower = this.fanMediumPower;
            hvacZone.fanLowPower = this.fanLowPower;
        }

        /// <summary>
        /// Paste hvacdailyschedules onto the target hvac zone if applicable.
        /// </summary>
        /// <param name="targetZone">target hvac zone</param>
        /// <returns>indicating whether the schedules are valid to the target zone</returns>
        public bool ValidateAndPasteHVACDailySchedules(HVACZone targetZone)
        {
            // Every event in every source schedule is checked before anything is copied, so the
            // paste happens whole or not at all; false means the target's schedules were left
            // unchanged.
            bool isValidHVACDailySchedules = true;
            if (this.AreHeatCoolSetpointValid(targetZone))
            {
                this.PasteHVACDailySchedules(targetZone);
                // Rounding comes after the paste because it works on the target's own schedules,
                // which hold the copied values only at that point.
                this.AdjustSetpointAfterPastingDailySchedules(targetZone);
            }
            else
            {
                isValidHVACDailySchedules = false;
            }

            return isValidHVACDailySchedules;
        }

        /// <summary>
        /// Adjust setpoints for whole number setpoints when pasting setpoints between half degree supporting devices to non-supporting devices.
        /// </summary>
        /// <param name="targetZone">target hvac zone</param>
        private void AdjustSetpointAfterPastingDailySchedules(HVACZone targetZone)
        {
            // Only a half-degree source pasted onto a target without half-degree support needs
            // work. Example: a 21.5 Celsius setpoint copied onto such a target is adjusted to an
            // integer value, while a target that accepts halves keeps 21.5.
            if (this.DoesSupportHalfDegreeCelsius && !targetZone.DoesSupportHalfDegreeCelsius)
            {
                foreach (HvacDailySchedule hvacDailySchedule in targetZone.GetChildHvacDailySchedules())
                {
                    hvacDailySchedule.AdjustSetpointsToIntegerValue();
                }
            }
        }

        /// <summary>
        /// Paste HVACDailySchedules onto the given target zone
        /// </summary>
        /// <param name="targetZone">target hvac zone.</param>
        private void PasteHVACDailySchedules(HVACZone targetZone)
        {
            // Business rule validation is suspended for the whole copy and resumes when the block
            // is disposed, so rules are not checked on each schedule while the copy is in
            // progress.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                // Nothing is copied to a null target, to the zone itself, or across zones that
                // differ in DoesSupportSingleSetPoint, since HvacScheduleEventInfoList gives those
                // two kinds different event layouts.
                if ((targetZone != null) && (!targetZone.Equals(this)) && this.DoesSupportSingleSetPoint == targetZone.DoesSupportSingleSetPoint)
                {
                    IList<HvacDailySchedule> childHvacDailyScheduleSource = this.GetChildHvacDailySchedules();
                    IList<HvacDailySchedule> childHvacDailyScheduleTarget = targetZone.GetChildHvacDailySchedules();

                    // Schedules are paired by index, so the target must hold at least as many as
                    // the source; both sides are sized by MaxNumberOfDailySchedules for their
                    // object type in CreateAndEnableDefaultSchedules.
                    for (int i = 0; i < childHvacDailyScheduleSource.Count; i++)
                    {
                        // Each copy runs inside the target schedule's UpdateThroughSync scope,
                        // which ends before the next pair is copied.
                        using (childHvacDailyScheduleTarget[i].UpdateThroughSync())
                        {
                            childHvacDailyScheduleSource[i].CopySingleChildProperty(childHvacDailyScheduleTarget[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether it is valid to paste the Heat and Cool setpoints to the target zone.
        /// </summary>
        /// <param name="targetZone">target zone</param>
        /// <returns>true if the Heat and Cool setpoints values are valid false otherwise.</returns>
        private bool AreHeatCoolSetpointValid(HVACZone targetZone)
        {
            // Every heat and cool pair in every source schedule, enabled or not, is checked
            // against the target's first fixture, which must exist; the first failing pair returns
            // false, and a source with no events returns true.
            Fixture targetFixture = targetZone.GetFirstAssignedFixture();
            foreach (HvacDailySchedule hvacDailySchedule in this.GetChildHvacDailySchedules())
            {
                foreach (HvacScheduleEvent hvacScheduleEvent in hvacDailySchedule.GetChildHvacScheduleEvents())
                {
                    if (!targetFixture.AreValidHeatCoolSetPoints(hvacScheduleEvent.HeatSetPoint, hvacScheduleEvent.CoolSetPoint, false))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Write null HVAC properties.
        /// </summary>
        /// <param name="writer">Writer object.</param>
        internal static void WriteHVACNullProperties(IWriter writer)
        {
            // Writes zero for each of the nine power keys, in the same order WriteProperties uses
            // for real values.
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat1Power, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat2Power, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat3Power, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.EmergencyHeatPower, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool1Power, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool2Power, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanHighPower, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanMediumPower, (ushort)0);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanLowPower, (ushort)0);
        }

        /// <summary>
        /// Define Adjustsetpoints To Integer Value method.
        /// </summary>
        internal void AdjustSetpointsToIntegerValueInternal()
        {
            // Every schedule is rounded first, then conditions and preset assignments are reloaded
            // so they see the rounded setpoints, and the change notification is raised last.
            foreach (HvacDailySchedule hvacDailySchedule in this.GetChildHvacDailySchedules())
            {
                hvacDailySchedule.AdjustSetpointsToIntegerValueInternal();
            }

            this.LoadAllConditions();
            PresetAssignment.LoadAllPresetAssignments(this);
            this.OnPropertyChanged("AdjustSetpointsToIntegerValue");
        }

        /// <summary>
        /// Method which initializes from database.
        /// </summary>
        /// <param name="reader">Database reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            // Events are suppressed while the fields load, and values go straight to the backing
            // fields, so loading never runs SetPropertyInternal or marks the zone dirty; MarkOld
            // then records the freshly read state before events are turned back on.
            this.SuppressEvent = true;
            // Each column is read as a 16-bit unsigned value to match the ushort backing fields.
            this.heat1Power = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat1Power);
            this.heat2Power = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat2Power);
            this.heat3Power = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat3Power);
            this.emergencyHeatPower = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.EmergencyHeatPower);
            this.cool1Power = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool1Power);
            this.cool2Power = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool2Power);
            this.fanHighPower = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanHighPower);
            this.fanMediumPower = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanMediumPower);
            this.fanLowPower = reader.GetNotNullUInt16(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanLowPower);
            this.MarkOld();
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Writes to object interface to write HVAC properties.
        /// </summary>
        /// <param name="writer">Writer object.</param>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // Each power value is written under its key here and again below under the same name
            // with a _PROCESSOR suffix, so every value appears twice in the output.
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat1Power, this.Heat1Power);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat2Power, this.Heat2Power);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat3Power, this.Heat3Power);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.EmergencyHeatPower, this.EmergencyHeatPower);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool1Power, this.Cool1Power);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool2Power, this.Cool2Power);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanHighPower, this.FanHighPower);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanMediumPower, this.FanMediumPower);
            writer.Write(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanLowPower, this.FanLowPower);

            writer.Write("Heat1Power_PROCESSOR", this.Heat1Power);
            writer.Write("Heat2Power_PROCESSOR", this.Heat2Power);
            writer.Write("Heat3Power_PROCESSOR", this.Heat3Power);
            writer.Write("EmergencyHeatPower_PROCESSOR", this.EmergencyHeatPower);
            writer.Write("Cool1Power_PROCESSOR", this.Cool1Power);
            writer.Write("Cool2Power_PROCESSOR", this.Cool2Power);
            writer.Write("FanHighPower_PROCESSOR", this.FanHighPower);
            writer.Write("FanMediumPower_PROCESSOR", this.FanMediumPower);
            writer.Write("FanLowPower_PROCESSOR", this.FanLowPower);

            // A zone whose object type is not PhantomHVACZone also writes PhantomHVACZone's null
            // properties after its own values; a phantom zone skips this call.
            if (this.ObjectType != ObjectType.PhantomHVACZone)
            {
                PhantomHVACZone.WriteNullProperties(writer);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this HVACzone is assigned to a VCRX AC1 Card(thats used for controlling residential HVAC units).
        /// </summary>
        public bool IsHvacZoneAssignedOnResidentialController
        {
            get
            {
                // Same test as the device part of DoesSupportFanSpeeds, without the phantom-zone
                // case.
                return (this.AssignedController as ThirdPartyDevice != null) && ((ThirdPartyDevice)this.AssignedController).IsResidentialHVAC;
            }
        }

        /// <summary>
        /// Sets the given property value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value for the property.</param>
        /// <returns>Value of the property.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // PreValidate runs before any case, with the raw value, for every property name,
            // including those the base class handles.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            // Despite its name, for the nine power keys this holds the value read before the
            // change, so callers receive the previous value.
            object newValue;
            switch (propertyName)
            {
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat1Power:
                    newValue = this.Heat1Power;
                    // The boxed value is unboxed straight to ushort, so a boxed int throws
                    // InvalidCastException. An equal value leaves field, events and dirty state
                    // untouched. Example: Heat1Power at 1200 set to 1200 does nothing; set to 1500
                    // it stores 1500, raises the change, marks dirty and returns 1200.
                    ushort heat1ofHVACZone = (ushort)propertyValue;
                    if (this.heat1Power != heat1ofHVACZone)
                    {
                        this.heat1Power = heat1ofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat1Power);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat2Power:
                    newValue = this.Heat2Power;
                    ushort heat2ofHVACZone = (ushort)propertyValue;
                    if (this.heat2Power != heat2ofHVACZone)
                    {
                        this.heat2Power = heat2ofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat2Power);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat3Power:
                    newValue = this.Heat3Power;
                    ushort heat3ofHVACZone = (ushort)propertyValue;
                    if (this.heat3Power != heat3ofHVACZone)
                    {
                        this.heat3Power = heat3ofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Heat3Power);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.EmergencyHeatPower:
                    newValue = this.EmergencyHeatPower;
                    ushort emergencyHeatofHVACZone = (ushort)propertyValue;
                    if (this.emergencyHeatPower != emergencyHeatofHVACZone)
                    {
                        this.emergencyHeatPower = emergencyHeatofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.EmergencyHeatPower);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool1Power:
                    newValue = this.Cool1Power;
                    ushort cool1ofHVACZone = (ushort)propertyValue;
                    if (this.cool1Power != cool1ofHVACZone)
                    {
                        this.cool1Power = cool1ofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool1Power);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool2Power:
                    newValue = this.Cool2Power;
                    ushort cool2ofHVACZone = (ushort)propertyValue;
                    if (this.cool2Power != cool2ofHVACZone)
                    {
                        this.cool2Power = cool2ofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.Cool2Power);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.FanHighPower:
                    newValue = this.FanHighPower;
                    ushort fanHighofHVACZone = (ushort)propertyValue;
                    if (this.fanHighPower != fanHighofHVACZone)
                    {
                        this.fanHighPower = fanHighofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanHighPower);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.FanMediumPower:
                    newValue = this.FanMediumPower;
                    ushort fanMediumofHVACZone = (ushort)propertyValue;
                    if (this.fanMediumPower != fanMediumofHVACZone)
                    {
                        this.fanMediumPower = fanMediumofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanMediumPower);
                    }

                    break;
                case Belridor.Gulliver.InfoObjects.SoftwareConstants.FanLowPower:
                    newValue = this.FanLowPower;
                    ushort fanLowofHVACZone = (ushort)propertyValue;
                    if (this.fanLowPower != fanLowofHVACZone)
                    {
                        this.fanLowPower = fanLowofHVACZone;
                        this.RaisePropertyChangeAndMarkDirty(Belridor.Gulliver.InfoObjects.SoftwareConstants.FanLowPower);
                    }

                    break;
                default:
                    // Any other key is handed to the base class, whose return value is passed
                    // through unchanged.
                    newValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return newValue;
        }

        /// <summary>
        /// Function which defines whether given domain object is a clone based on its business keys.
        /// </summary>
        /// <param name="cloneDomainObject">The domain object whose identity has to be checked with.</param>
        /// <returns>True if the given domain object is a clone based on business key</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // The argument is cast directly, so it must be an HVACZone; base identity and all nine
            // power values must match before any schedule is compared.
            HVACZone clone = (HVACZone)cloneDomainObject;
            bool isClone = base.IsCloneOfInternal(cloneDomainObject) && this.Heat1Power == clone.Heat1Power && this.Heat2Power == clone.Heat2Power
                && this.Heat3Power == clone.Heat3Power && this.EmergencyHeatPower == clone.EmergencyHeatPower
                && this.Cool1Power == clone.Cool1Power && this.Cool2Power == clone.Cool2Power
                && this.FanHighPower == clone.FanHighPower && this.FanMediumPower == clone.FanMediumPower && this.FanLowPower == clone.FanLowPower;

            if (isClone)
            {
                IList<HvacDailySchedule> childHvacSchedules = this.GetChildHvacDailySchedules();
                IList<HvacDailySchedule> cloneChildHvacSchedules = clone.GetChildHvacDailySchedules();

                // Schedules are compared by index, so the clone must hold at least as many; any
                // one mismatch makes the result false, though the loop still visits the remaining
                // pairs.
                for (int i = 0; i < childHvacSchedules.Count; i++)
                {
                    if (!childHvacSchedules[i].IsCloneOf(cloneChildHvacSchedules[i]))
                    {
                        isClone = false;
                    }
                }
            }

            return isClone;
        }

        /// <summary>
        /// Get the display parameter values for the hvac zone's operating modes.
        /// </summary>
        /// <returns>list of display param values</returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetHvacOperatingModeDisplayParameterValues()
        {
            // Uses the SetHVACOperatingModeWithStepNumberOfSchedule command type for every display
            // object it returns.
            return this.GetOperatingModeParameters(AssignmentCommandType.SetHVACOperatingModeWithStepNumberOfSchedule);
        }

        /// <summary>
        /// Gets a list of parameters that contains the display string for the hvac zone's operating modes.
        /// </summary>
        /// <param name="assignmentCommandType">The command for which the parameter will be used.</param>
        /// <returns>A list of parameter objects containing hvac modes.</returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetOperatingModeParameters(AssignmentCommandType assignmentCommandType)
        {
            List<ParameterValueDisplayObject> parameters = new List<ParameterValueDisplayObject>();

            // Returns an empty list when no switch leg is assigned or the first switch leg has no
            // fixture assignment; only the first assignment's fixture is read.
            if (this.GetAssignedSwitchLegs().Any())
            {
                ReadOnlyCollection<FixtureAssignment> fixtureAssignments = this.GetAssignedSwitchLegs().First().GetFixtureAssignments();

                if (fixtureAssignments.Count > 0)
                {
                    Fixture fixtureHVACZone = fixtureAssignments[0].AssignedFixture;

                    foreach (Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes hvacZoneOperatingMode in Enum.GetValues(typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes)))
                    {
                        // A mode is listed when all of its bits are in the fixture's
                        // AvailableOperatingModes, so the list follows what the Adjust methods
                        // wrote to the fixture, not ValidHVACOperatingModes.
                        if ((fixtureHVACZone.AvailableOperatingModes & hvacZoneOperatingMode) == hvacZoneOperatingMode)
                        {
                            Belridor.Gulliver.InfoObjects.ReferenceInfo.HvacOperatingMode deviceOperatingModeCorrespondingToHVACZoneMode = hvacZoneOperatingMode.GetDeviceOperatingModeCorrespondingToHvacZoneOperatingMode();
                            // Each zone mode is mapped to its device operating mode, whose enum
                            // display string and integer value form the display object.
                            ParameterValueDisplayObject param = new ParameterValueDisplayObject(BelridorEnum.GetValueString(deviceOperatingModeCorrespondingToHVACZoneMode), (int)deviceOperatingModeCorrespondingToHVACZoneMode, assignmentCommandType);
                            parameters.Add(param);
                        }
                    }
                }
            }

            // AsReadOnly wraps the list, so callers cannot add or remove entries.
            return parameters.AsReadOnly();
        }

        /// <summary>
        /// Gets the display parameter values for the hvac zone fan speeds.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> HvacFanSpeedDisplayParameterValues
        {
            get
            {
                // Uses the same command type as the operating-mode list.
                return this.GetFanSpeedParameters(AssignmentCommandType.SetHVACOperatingModeWithStepNumberOfSchedule);
            }
        }

        /// <summary>
        /// Gets a list of parameters that contains the display string for the hvac zone's fan speeds.
        /// </summary>
        /// <param name="assignmentCommandType">The command for which the parameter will be used.</param>
        /// <returns>A list of parameter objects containing hvac fan speeds.</returns>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetFanSpeedParameters(AssignmentCommandType assignmentCommandType)
        {
            List<ParameterValueDisplayObject> parameters = new List<ParameterValueDisplayObject>();
            ParameterValueDisplayObject param;
            if (this.GetAssignedSwitchLegs().Any())
            {
                ReadOnlyCollection<FixtureAssignment> fixtureAssignments = this.GetAssignedSwitchLegs().First().GetFixtureAssignments();

                if (fixtureAssignments.Count > 0)
                {
                    Fixture fixtureHVACZone = fixtureAssignments[0].AssignedFixture;

                    foreach (Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds hvacFanSpeed in Enum.GetValues(typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds)))
                    {
                        // Same containment test as the operating-mode list, except that Auto is
                        // skipped even when the fixture allows it.
                        if (hvacFanSpeed != Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds.Auto && (fixtureHVACZone.AvailableFanSpeeds & hvacFanSpeed) == hvacFanSpeed)
                        {
                            Belridor.Gulliver.InfoObjects.ReferenceInfo.HvacFanSpeed deviceFanSpeedCorrespondingToHVACZoneFanSpeed = hvacFanSpeed.GetDeviceFanSpeedCorrespondingToHvacZoneFanSpeed();
                            param = new ParameterValueDisplayObject(BelridorEnum.GetValueString(deviceFanSpeedCorrespondingToHVACZoneFanSpeed), (int)deviceFanSpeedCorrespondingToHVACZoneFanSpeed, assignmentCommandType);
                            parameters.Add(param);
                        }
                    }
                }
            }

            return parameters.AsReadOnly();
        }

        /// <summary>
        /// Adjust hvac zone properties apllicable on type change of it's
        /// controller's SetpointType.
        /// </summary>
        internal void AdjustPropertiesOnChangeOfSetPointType()
        {
            // Thermostat programming first resets the fixture setpoints and rebuilds the
            // schedules, then presets and conditions are reloaded against them, and only then are
            // the thermostat masks reapplied before SetpointType is announced.
            this.AdjustThermostatProgramming();
            PresetAssignment.LoadAllPresetAssignments(this);
            this.LoadAllConditions();
            this.AdjustHVACZoneAvailableProperties();
            this.OnPropertyChanged("SetpointType");
        }

        /// <summary>
        /// Gets the next unique HVAC Zone name of the form "Area_paranth_NNN" 
        /// where NNN is A unique name for the Hvac zone under that Area.
        /// </summary>
        /// <param name="areaName">The area name for which the hvac zone is to be created.</param>
        /// <returns>A unique name.</returns>
        internal static string GetUniqueNameForHVACZone(string areaName)
        {
            // Outside design-tool products the method returns this empty string unchanged.
            string newDefaultName = string.Empty;

            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                // The localized HVAC string is both the prefix searched for in existing names and
                // the prefix of the result.
                newDefaultName = VisualIdManager.GetManager().GetString(I18NStringKey.HVAC);
                uint number = 0;

                // Get all the HVAC zones' names and retrieve the number suffix
                // from the string. Iterate through the numbers to find an empty number.
                List<Zone> hvacZones = Project.Fetch().GetRootArea().GetAllLeafAreas(false).SelectMany(t => t.GetZones()).Where(p => p.LoadTypes.Contains(LoadType.HVAC) || p.LoadTypes.Contains(LoadType.PhantomHVAC)).ToList();
                List<uint> numbers = new List<uint>();
                if (hvacZones != null)
                {
                    foreach (Zone zone in hvacZones)
                    {
                        // Only names containing the prefix, compared case-insensitively, are
                        // considered, and the text after the prefix must parse as an unsigned
                        // integer; uint.TryParse accepts the leading space, so a suffix of " 004"
                        // yields 4, while other trailing text is ignored.
                        if (zone.Name.ToLower().Contains(newDefaultName.ToLower()))
                        {
                            uint tempNumber;
                            int index = zone.Name.LastIndexOf(newDefaultName) + newDefaultName.Length;
                            if (uint.TryParse(zone.Name.Substring(index), out tempNumber))
                            {
                                numbers.Add(tempNumber);
                                // number tracks the largest suffix found; with no matches it stays
                                // 0, so the first zone gets 001.
                                if (tempNumber > number)
                                {
                                    number = tempNumber;
                                }
                            }
                        }
                    }
                }

                // In the event of uint32 wrap around, we check numbers before using next number + 1
                if (number == uint.MaxValue)
                {
                    // The sorted distinct suffixes are scanned for the first position i holding a
                    // value other than i. Example: suffixes 0, 1, 3 and MaxValue give 2; suffixes
                    // 1, 2 and MaxValue give 0. When no gap is found the number stays MaxValue.
                    numbers = numbers.Distinct().ToList();
                    numbers.Sort();

                    for (int i = 0; i < numbers.Count; i++)
                    {
                        if (numbers[i] != i)
                        {
                            number = (uint)i;
                            break;
                        }
                    }
                }
                else
                {
                    // Normal case: one past the largest suffix. Example: existing suffixes 1, 2
                    // and 4 give 5; the gap at 3 is not reused.
                    number++;
                }

                // The format string is "000", so the number is zero-padded to at least three
                // digits: 5 becomes "005" and 1234 stays "1234".
                newDefaultName += " " + number.ToString(new string('0', 3), I18NManager.CurrentCulture);
                // maxLength is what remains of the 50-character limit after prefix and number.
                // Example: a 4-character prefix plus " 005" is 8 characters, leaving 42; a
                // 60-character area name is cut to 41, giving 41 + 1 + 8 = 50. Shorter area names
                // are used whole.
                int maxLength = HVACZone.MAXNAMELENGTH - newDefaultName.Length;
                if (areaName.Length >= maxLength)
                {
                    // To leave space for 1 space before the <number> prefix.
                    newDefaultName = areaName.Substring(0, maxLength - 1) + " " + newDefaultName;
                }
                else
                {
                    // To remember space, left for number suffix.
                    newDefaultName = areaName + " " + newDefaultName;
                }                
            }

            return newDefaultName;
        }

        /// <summary>
        /// Method retrieves 3rd party zone configuration type in HWQS 
        /// if device assigned to it is of type only heat/cool.
        /// </summary>
        /// <returns>If indicates type for zone like 'OnlyHeat' ,'OnlyCool'.</returns>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes GetConfigurationType()
        {
            // Only UIs whose parent device is a thermostat configured for split zone count.
            // OnlyHeat is tested first, so one heat-only UI and one cool-only UI give OnlyHeat;
            // with no matching UI the result is None.
            if (this.ObservableAssignedZoneControlUIs.Any(ui => ui.ParentControlStationDevice != null && ui.ParentControlStationDevice.IsHWQSPalladiomThermostat && ui.ParentControlStationDevice.IsConfiguredForSplitZone && !ui.IsConfiguredOnlyForCoolZone))
            {
                return Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyHeat;
            }

            if (this.ObservableAssignedZoneControlUIs.Any(ui => ui.ParentControlStationDevice != null && ui.ParentControlStationDevice.IsHWQSPalladiomThermostat && ui.ParentControlStationDevice.IsConfiguredForSplitZone && ui.IsConfiguredOnlyForCoolZone))
            {
                return Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.OnlyCool;
            }

            return Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ZoneConfigurationTypes.Unknown;
        }

        /// <summary>
        /// Gets hvac daily schedules collection.
        /// </summary>
        private HvacDailyScheduleList ChildHvacDailySchedules
        {
            get
            {
                // The list is created and fetched on first access and kept afterwards; every
                // schedule access in this class goes through this property.
                if (this.childHvacDailySchedules == null)
                {
                    this.childHvacDailySchedules = new HvacDailyScheduleList(this, "ChildHvacDailySchedules");
                    this.childHvacDailySchedules.Fetch();
                }

                return this.childHvacDailySchedules;
            }
        }

        /// <summary>
        /// Add a new HVAC daily schedule.
        /// </summary>
        /// <returns>Newley added HVAC daily schedule.</returns>
        private HvacDailySchedule AddNewHvacDailySchedule()
        {
            // Appends a new schedule; within this class only CreateAndEnableDefaultSchedules calls
            // it.
            return this.ChildHvacDailySchedules.AddNew();
        }

        /// <summary>
        /// Enable next disabled schedule using internal command.
        /// Should be used on only to create default schedules.
        /// </summary>
        /// <returns>Enabled HVAC daily schedule.</returns>
        internal HvacDailySchedule EnableNextHvacDailyScheduleInternal()
        {
            // Passes null, so the enabled schedule keeps its current name.
            return this.EnableNextHvacDailyScheduleInternal(null);
        }

        /// <summary>
        /// Enable next disabled schedule using internal command.
        /// Should be used on only to create default schedules.
        /// </summary>
        /// <param name="scheduleName">Name for schedule to be enabled.</param>
        /// <returns>Enabled HVAC daily schedule.</returns>
        internal HvacDailySchedule EnableNextHvacDailyScheduleInternal(string scheduleName)
        {
            // Takes the first disabled schedule in list order and returns null when all are
            // enabled; unlike EnableNextHvacDailySchedule, this sets ScheduleEnabled directly
            // instead of running a command.
            HvacDailySchedule schedule = this.GetNextDisabledSchedule();

            if (schedule != null)
            {
                schedule.ScheduleEnabled = true;
                if (scheduleName != null)
                {
                    schedule.Name = scheduleName;
                }
            }

            return schedule;
        }

        /// <summary>
        /// Enable next disabled schedule using exclusive command.
        /// </summary>
        /// <returns>Enabled HVAC daily schedule.</returns>
        public HvacDailySchedule EnableNextHvacDailySchedule()
        {
            return this.EnableNextHvacDailySchedule(null);
        }

        /// <summary>
        /// Enable next disabled schedule using exclusive command.
        /// </summary>
        /// <param name="name">Name for schedule to be enabled.</param>
        /// <returns>Enabled HVAC daily schedule.</returns>
        public HvacDailySchedule EnableNextHvacDailySchedule(string name)
        {
            // The schedule it enabled is read back from the command after Execute.
            EnableNextHvacDailyScheduleCommand command = new EnableNextHvacDailyScheduleCommand(this, name);
            command.Execute();
            return command.EnabledSchedule;
        }

        /// <summary>
        /// Gets next disabled schedule.
        /// </summary>
        /// <returns>Next disabled schedule.</returns>
        private HvacDailySchedule GetNextDisabledSchedule()
        {
            // Walks the observable view in list order, so the earliest disabled schedule is always
            // the one chosen.
            foreach (HvacDailySchedule hvacDailySchedule in this.ObservableHvacDailySchedules)
            {
                if (!hvacDailySchedule.ScheduleEnabled)
                {
                    return hvacDailySchedule;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks whether another HVAC daily schedule can be enabled.
        /// </summary>
        /// <returns>True if another HVACDailyschedule can be enabled.</returns>
        public bool CanEnableAnotherHvacDailySchedule()
        {
            // True while at least one schedule is disabled; once the whole pool is enabled no
            // further schedule can be turned on.
            return this.GetNextDisabledSchedule() != null;
        }

        /// <summary>
        /// Rearranges ChildHvacDailySchedules, so that all of the disabled schedules move to the bottom.
        /// Starting index is the first disabled schedule and the ending index is the last enabled schedule.
        /// </summary>
        public void RearrangeChildHvacDailySchedules()
        {
            // Scans for the first disabled schedule; with none, the loop ends and nothing moves.
            for (int startingIndex = 0; startingIndex <= this.ChildHvacDailySchedules.Count - 1; startingIndex++)
            {
                if (!this.ChildHvacDailySchedules[startingIndex].ScheduleEnabled) // Search for the first disabled schedule.
                {
                    // Searches from the end down to just after the first disabled schedule for the
                    // last enabled one; when none exists the method returns without changes.
                    for (int endingIndex = startingIndex, index = this.ChildHvacDailySchedules.Count - 1; index > endingIndex; index--)
                    {
                        if (this.ChildHvacDailySchedules[index].ScheduleEnabled) // Search for the last enabled schedule.
                        {
                            int lastEnabledScheduleIndex = index;
                            // Each call performs at most one Insert and returns. Example: for
                            // enabled, disabled, enabled, disabled, the first disabled sits at 1
                            // and the last enabled at 2; index 2 is enabled, so the schedule at 1
                            // is inserted at 2.
                            if (this.ChildHvacDailySchedules[startingIndex + 1].ScheduleEnabled)
                            {
                                // If starting schedule + 1 is enabled then the starting schedule is directly before an enabled schedule.
                                // Swap starting schedule with the last enabled schedule.
                                this.ChildHvacDailySchedules.Insert(lastEnabledScheduleIndex, this.ChildHvacDailySchedules[startingIndex]);
                                return;
                            }
                            else
                            {
                                // Swap last enabled schedule with the previous schedule.
                                this.ChildHvacDailySchedules.Insert(startingIndex, this.ChildHvacDailySchedules[lastEnabledScheduleIndex]);
                                return;
                            }
                        }
                    }

                    return; // there are no more enabled schedules, return
                }
            }
        }

        /// <summary>
        /// Method to retrieve next hvac schedule name.
        /// </summary>
        /// <param name="ignoreDisabledSchedules">Should we ignore the disabled schedules?.</param>
        /// <returns>Next hvac schedule name.</returns>
        public string GetNextHvacScheduleName(bool ignoreDisabledSchedules)
        {
            // Naming is delegated to the schedule list, with the flag passed through unchanged.
            return this.ChildHvacDailySchedules.GetNextObjectName(ignoreDisabledSchedules);
        }

        /// <summary>
        /// Gets hvac schedules.
        /// </summary>
        /// <returns>ReadOnly collection of HvacDailySchedule.</returns>
        public ReadOnlyCollection<HvacDailySchedule> GetChildHvacDailySchedules()
        {
            // The paste, clone and rounding code index into these contents to pair schedules
            // between zones.
            return this.ChildHvacDailySchedules.GetContents();
        }

        /// <summary>
        /// Gets BelridorObservableList which is list of ChildHvacDailySchedules.
        /// </summary>
        public BelridorObservableReadOnlyCollection<HvacDailySchedule> ObservableHvacDailySchedules
        {
            get { return this.ChildHvacDailySchedules.GetObservableContents(); }
        }

        /// <summary>
        /// Gets read only collection of HvacScheduleEventInfo.
        /// </summary>
        public ReadOnlyCollection<HvacScheduleEventInfo> HvacScheduleEventInfoList
        {
            get
            {
                // Zones without single-setpoint support use the HVACZone event layout and
                // single-setpoint zones use the PhantomHVACZone layout, whatever their own object
                // type.
                if (!this.DoesSupportSingleSetPoint)
                {
                    return HVACScheduleEventInfoManager.GetManager().HvacScheduleEventInfoListOfAllZones[ObjectType.HVACZone].AsReadOnly();
                }
                else
                {
                    return HVACScheduleEventInfoManager.GetManager().HvacScheduleEventInfoListOfAllZones[ObjectType.PhantomHVACZone].AsReadOnly();
                }
            }
        }


        /// <summary>
        /// Gets HVACScheduleEventComponentInfo.
        /// </summary>
        public HvacScheduleEventComponentInfo HvacScheduleEventComponentInfo
        {
            get
            {
                // Keyed by the zone's own object type, unlike HvacScheduleEventInfoList, which
                // keys by single-setpoint support.
                return HVACScheduleEventInfoManager.GetManager().HvacScheduleEventComponentInfoListOfAllZones[this.ObjectType];
            }
        }

        /// <summary>
        /// Method to create and Enable Default Schedules
        /// </summary>
        internal void CreateAndEnableDefaultSchedules()
        {
            // Adds exactly MaxNumberOfDailySchedules schedules, the fixed pool the enable methods
            // draw from; the count is reread from the component info on each pass.
            for (int scheduleIndex = 0; scheduleIndex < this.HvacScheduleEventComponentInfo.MaxNumberOfDailySchedules; scheduleIndex++)
            {
                this.AddNewHvacDailySchedule();
            }

            // IsQuantumProduct products skip the default enabling step and keep the pool as
            // created.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
            {
                this.EnableDefaultSchedules();
            }
        }

        /// <summary>
        /// Method to create and Enable Default Schedules.
        /// </summary>
        internal void EnableDefaultSchedules()
        {
            // Create a default schedule for weekend.
            IBelridorI18NReaderInstance i18NInstance = BelridorI18NReader.GetReader().GetInstance();
            // Weekend is enabled first, so it takes the first disabled slot and the weekday
            // schedule the next; both go through the command path and the results are used without
            // a null check, so at least two disabled schedules must exist.
            HvacDailySchedule scheduleForWeekend = this.EnableNextHvacDailySchedule();
            scheduleForWeekend.Name = i18NInstance.GetString(I18NStringKey.Weekend, I18NManager.CurrentCulture);
            // DaysAssignedTo is a flag set, so Saturday and Sunday are combined with |.
            scheduleForWeekend.DaysAssignedTo = DayOfWeekTypes.Sunday | DayOfWeekTypes.Saturday;

            // Create a default schedule for weekdays.
            HvacDailySchedule scheduleForWeekdays = this.EnableNextHvacDailySchedule();
            scheduleForWeekdays.Name = i18NInstance.GetString(I18NStringKey.Weekday, I18NManager.CurrentCulture);
            scheduleForWeekdays.DaysAssignedTo = DayOfWeekTypes.Monday | DayOfWeekTypes.Tuesday | DayOfWeekTypes.Wednesday | DayOfWeekTypes.Thursday | DayOfWeekTypes.Friday;
        }

        /// <summary>
        /// Adjust the thermostat programming by deleting the existing daily programs and its description and creating new one 
        /// and also to update intialize default set hot and cool point.
        /// </summary>
        private void AdjustThermostatProgramming()
        {
            // The fixture is used without a null check, so the zone must have an assigned fixture;
            // its setpoints are reset to the HVAC defaults before the schedules are rebuilt.
            Fixture fixture = this.GetFirstAssignedFixture();
            fixture.SetDefaultSetPoints(LoadType.HVAC);

            // The SingleSetPoint flag is set or cleared to match DoesSupportSingleSetPoint, and
            // the |= and &= ~ forms leave all other misc-mode bits untouched.
            if (this.DoesSupportSingleSetPoint)
            {
                fixture.AvailableMiscModes |= MiscModes.SingleSetPoint;
            }
            else
            {
                fixture.AvailableMiscModes &= ~MiscModes.SingleSetPoint;
            }

            // All schedules are deleted and a fresh pool created, so every existing daily program
            // is lost and replaced by the defaults.
            this.ChildHvacDailySchedules.DeleteAll();
            this.CreateAndEnableDefaultSchedules();
        }

        /// <summary>
        /// Adjust setpoints to integer value.
        /// </summary>
        public void AdjustSetpointsToIntegerValue()
        {
            // Runs through AdjustSetpointsToIntegerValueCommand;
            // AdjustSetpointsToIntegerValueInternal is the variant that rounds directly without a
            // command.
            ICommand command = new AdjustSetpointsToIntegerValueCommand(this);
            command.Execute();
        }
    }
}
