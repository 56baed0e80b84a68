/*
 * Converts a fixture into an export record in three layers. The first layer is plain identity,
 * electrical and manufacturer fields. The second is optional ids for controller model info,
 * ballast info and ballast interface. The third is nested records for the fixture group and for
 * the active load-type properties. LoadTypePropertiesBase picks the concrete properties DTO by
 * LoadTypePropertiesType, copies that type's fields and sets the type tag, so readers can tell
 * which subclass LoadTypePropertiesBaseDTO holds. Each optional source that is null leaves its
 * target at its default.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace AsBuilt.DTO
{
    public class FixtureDTO : AsBuiltDomainObjectsBaseDTO
    {
        /// <summary>
        /// Leaves every property at its default, so FixtureGroup, LoadTypePropertiesBaseDTO and the
        /// nullable ids are null.
        /// </summary>
        public FixtureDTO()
        {
        }

        public FixtureDTO(Fixture fixture) : base(fixture.ObjectType, fixture.Id, fixture.Name)
        {
            IsUserDefined = fixture.IsUserDefined;
            // LoadType is copied as a plain value. The active properties type is read separately
            // from CurrentLoadTypePropertiesType, and that type decides both the ballast branch
            // and the properties case.
            LoadType = fixture.LoadType;
            Voltage = fixture.Voltage;
            FixtureWattage = fixture.FixtureWattage;
            // FamilyCode is set only when ObjectType is BelridorFixture, and the downcast depends
            // on that check. Every other fixture type leaves FamilyCode null.
            if (fixture.ObjectType == ObjectType.BelridorFixture)
            {
                FamilyCode = ((BelridorFixture)fixture).Family.Code;
            }

            FixtureDescription = fixture.FixtureDescription;
            Notes = fixture.Notes;
            ManufacturerName = fixture.ManufacturerName;
            ManufacturerModel = fixture.ManufacturerModel;
            PhaseControl = fixture.PhaseControl;

            // A missing controller model info leaves FixtureControllerModelInfoId null rather than
            // zero, so "no id" stays distinct from an id.
            if (fixture.FixtureControllerModelInfo != null)
            {
                FixtureControllerModelInfoId = fixture.FixtureControllerModelInfo.Id;
            }

            // The group is converted in full here, including its distinct load types, voltages,
            // wattages and ballast ids. Each fixture in a group therefore gets its own new
            // FixtureGroupDTO.
            if (fixture.AssociatedFixtureGroup != null)
            {
                FixtureGroup = new FixtureGroupDTO(fixture.AssociatedFixtureGroup);
            }

            // Without current load-type properties, neither the fixture-level ballast ids nor
            // LoadTypePropertiesBaseDTO are set.
            if (fixture.CurrentLoadTypeProperties != null)
            {
                // Fixture-level ballast ids are read only when the active properties type counts
                // as lighting by IsLighting. For a fan or motor fixture they stay null, whatever
                // BallastInfo holds.
                if (fixture.CurrentLoadTypePropertiesType.IsLighting())
                {
                    if (fixture.BallastInfo != null)
                    {
                        BallastInfoId = fixture.BallastInfo.Id;
                    }

                    if (fixture.BallastInterface != null)
                    {
                        BallastInterfaceId = fixture.BallastInterface.Id;
                    }
                }

                // Runs after the fixture-level fields and fills LoadTypePropertiesBaseDTO from the
                // properties object whose presence was just checked.
                LoadTypePropertiesBase(fixture.CurrentLoadTypeProperties);
            }
        }

        #region region Fixture
        public bool IsUserDefined { get; set; }
        public uint FixtureWattage { get; set; }
        public string ManufacturerModel { get; set; }
        public string ManufacturerName { get; set; }
        public string Notes { get; set; }
        public string FixtureDescription { get; set; }
        public VoltageTypes Voltage { get; set; }
        /// <summary>
        /// Set only for lighting types that have ballast info. The Lighting properties DTO also
        /// carries its own BallastInfoId, read from the properties object.
        /// </summary>
        public uint? BallastInfoId { get; set; }
        public uint? BallastInterfaceId { get; set; }
        public PhaseControl PhaseControl { get; set; }
        public LoadType LoadType { get; set; }

        /// <summary>
        /// Null when the fixture has no controller model info.
        /// </summary>
        public uint? FixtureControllerModelInfoId { get; set; }

        /// <summary>
        /// Null for every fixture that is not a BelridorFixture.
        /// </summary>
        public string FamilyCode { get; set; }
        #endregion region Fixture

        #region region Fixture Group
        /// <summary>
        /// Null when the fixture belongs to no group.
        /// </summary>
        public FixtureGroupDTO FixtureGroup { get; set; }
        #endregion region Fixture Group'

        #region region LoadTypeProperties
        /// <summary>
        /// Holds the concrete DTO built by LoadTypePropertiesBase, typed as the base class, and its
        /// LoadTypePropertiesType tells which subclass it is. It is null when there are no current
        /// properties or when their type has no case below.
        /// </summary>
        public LoadTypePropertiesBaseDTO LoadTypePropertiesBaseDTO { get; set; }

        private void LoadTypePropertiesBase(LoadTypePropertiesBase loadTypePropertiesBase)
        {
            // Each case follows the same steps: create the matching DTO, cast the domain object to
            // the matching properties class, copy that type's fields, assign the DTO to
            // LoadTypePropertiesBaseDTO, then copy the type tag. Each cast relies on
            // LoadTypePropertiesType matching the object's runtime class.
            switch (loadTypePropertiesBase.LoadTypePropertiesType)
            {
                //////////////////////////////////////////////////
                // LoadTypeProperties.ContactClosureOutput
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.ContactClosureOutput:
                    var contactClosureOutputLTP = new ContactClosureOutputLoadTypePropertiesDTO();
                    var clop = (ContactClosureOutputLoadTypeProperties)loadTypePropertiesBase;

                    contactClosureOutputLTP.ContactClosureOutputType = clop.ContactClosureOutputType;
                    contactClosureOutputLTP.DefaultPulseTime = clop.DefaultPulseTime;
                    contactClosureOutputLTP.NormalState = clop.NormalState;

                    LoadTypePropertiesBaseDTO = contactClosureOutputLTP;
                    // The tag is set through the shared property after the assignment, so it lands
                    // on the concrete DTO just created. Without this line the tag would keep
                    // whatever value a new DTO starts with.
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.HeatingVentilationAirConditioning
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.HeatingVentilationAirConditioning:
                    // The HVAC settings come in groups: maintenance and filter intervals,
                    // temperature offsets and anticipator, minimum off and run times, stage
                    // counts, system, fan and changeover types, per-stage heat and cool deltas,
                    // setpoint limits, units, and the available mode and fan-speed sets.
                    var heatingVentilationAirConditioningLTP = new HeatingVentilationAirConditioningLoadTypePropertiesDTO();
                    var hvacLTP = (HeatingVentilationAirConditioningLoadTypeProperties)loadTypePropertiesBase;

                    heatingVentilationAirConditioningLTP.MaintenanceInterval = hvacLTP.MaintenanceInterval;
                    heatingVentilationAirConditioningLTP.FilterChangeInterval = hvacLTP.FilterChangeInterval;
                    heatingVentilationAirConditioningLTP.OperatingTemperatureOffset = hvacLTP.OperatingTemperatureOffset;
                    heatingVentilationAirConditioningLTP.EcoOffset = hvacLTP.EcoOffset;
                    heatingVentilationAirConditioningLTP.OperatingTemperatureOffset = hvacLTP.OperatingTemperatureOffset;
                    heatingVentilationAirConditioningLTP.OperatingTemperatureAnticipator = hvacLTP.OperatingTemperatureAnticipator;
                    heatingVentilationAirConditioningLTP.FilterChangeInterval = hvacLTP.FilterChangeInterval;
                    heatingVentilationAirConditioningLTP.MinimumOffTime = hvacLTP.MinimumOffTime;
                    heatingVentilationAirConditioningLTP.MinimumRunTime = hvacLTP.MinimumRunTime;

                    // The stage counts are copied next to the per-stage deltas below, and nothing
                    // here ties one to the other.
                    heatingVentilationAirConditioningLTP.NumberHeatStages = hvacLTP.NumberHeatStages;
                    heatingVentilationAirConditioningLTP.NumberCoolStages = hvacLTP.NumberCoolStages;
                    heatingVentilationAirConditioningLTP.NumberFanStages = hvacLTP.NumberFanStages;

                    heatingVentilationAirConditioningLTP.SystemType = hvacLTP.SystemType;
                    heatingVentilationAirConditioningLTP.FanType = hvacLTP.FanType;
                    heatingVentilationAirConditioningLTP.ChangeOverType = hvacLTP.ChangeOverType;

                    heatingVentilationAirConditioningLTP.SetPointHeatCoolDelta = hvacLTP.SetPointHeatCoolDelta;

                    // For example, heat deltas exist for stage 1 on/off, stage 2 on/off and stage
                    // 3 on. That is five values, all exported even when NumberHeatStages is 1.
                    heatingVentilationAirConditioningLTP.HeatDeltaStage1On = hvacLTP.HeatDeltaStage1On;
                    heatingVentilationAirConditioningLTP.HeatDeltaStage1Off = hvacLTP.HeatDeltaStage1Off;
                    heatingVentilationAirConditioningLTP.HeatDeltaStage2On = hvacLTP.HeatDeltaStage2On;
                    heatingVentilationAirConditioningLTP.HeatDeltaStage2Off = hvacLTP.HeatDeltaStage2Off;
                    heatingVentilationAirConditioningLTP.HeatDeltaStage3On = hvacLTP.HeatDeltaStage3On;

                    heatingVentilationAirConditioningLTP.CoolDeltaStage1On = hvacLTP.CoolDeltaStage1On;
                    heatingVentilationAirConditioningLTP.CoolDeltaStage1Off = hvacLTP.CoolDeltaStage1Off;
                    heatingVentilationAirConditioningLTP.CoolDeltaStage2On = hvacLTP.CoolDeltaStage2On;
                    heatingVentilationAirConditioningLTP.CoolDeltaStage2Off = hvacLTP.CoolDeltaStage2Off;

                    // Setpoint limits are exported as given, and no order between minimum and
                    // maximum is checked here.
                    heatingVentilationAirConditioningLTP.MinCoolSetpoint = hvacLTP.MinCoolSetpoint;
                    heatingVentilationAirConditioningLTP.MaxCoolSetpoint = hvacLTP.MaxCoolSetpoint;

                    heatingVentilationAirConditioningLTP.MinHeatSetpoint = hvacLTP.MinHeatSetpoint;
                    heatingVentilationAirConditioningLTP.MaxHeatSetpoint = hvacLTP.MaxHeatSetpoint;

                    heatingVentilationAirConditioningLTP.TemperatureUnits = hvacLTP.TemperatureUnits;
                    heatingVentilationAirConditioningLTP.AvailableOperatingModes = hvacLTP.AvailableOperatingModes;
                    heatingVentilationAirConditioningLTP.AvailableFanSpeeds = hvacLTP.AvailableFanSpeeds;
                    heatingVentilationAirConditioningLTP.AvailableMiscModes = hvacLTP.AvailableMiscModes;

                    LoadTypePropertiesBaseDTO = heatingVentilationAirConditioningLTP;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;

                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.Fan
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.Fan:
                    // Fan loads export only the HardStart flag.
                    var fanLTP = new FanLoadTypePropertiesDTO();
                    var fanLoadTypeProperties = (FanLoadTypeProperties)loadTypePropertiesBase;

                    fanLTP.HardStart = fanLoadTypeProperties.HardStart;

                    LoadTypePropertiesBaseDTO = fanLTP;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.HighVoltage3WireMotor
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.HighVoltage3WireMotor:
                    // The four motor timing values are assigned directly, with no unit conversion.
                    var highVoltage3WireMotorLTPDTO = new HighVoltage3WireMotorLoadTypePropertiesDTO();
                    var highVoltage3WireMotorLoadTypeProperties = (HighVoltage3WireMotorLoadTypeProperties)loadTypePropertiesBase;

                    highVoltage3WireMotorLTPDTO.InterlockDelay = highVoltage3WireMotorLoadTypeProperties.InterlockDelay;
                    highVoltage3WireMotorLTPDTO.JogTime = highVoltage3WireMotorLoadTypeProperties.JogTime;
                    highVoltage3WireMotorLTPDTO.JogToLatchTime = highVoltage3WireMotorLoadTypeProperties.JogToLatchTime;
                    highVoltage3WireMotorLTPDTO.TimeToOff = highVoltage3WireMotorLoadTypeProperties.TimeToOff;

                    LoadTypePropertiesBaseDTO = highVoltage3WireMotorLTPDTO;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.OblaniaLighting
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.OblaniaLighting:
                    var oblaniaLightingLTPDTO = new OblaniaLightingLoadTypePropertiesDTO();
                    var oblaniaLightingLoadTypeProperties = (OblaniaLightingLoadTypeProperties)loadTypePropertiesBase;
                    // FixtureType is always set. Trim and LensStyle are set only when light-bar
                    // properties exist; otherwise they keep the DTO's defaults.
                    oblaniaLightingLTPDTO.FixtureType = oblaniaLightingLoadTypeProperties.FixtureType;

                    if (oblaniaLightingLoadTypeProperties.OblaniaLightBarFixtureProperties != null)
                    {
                        oblaniaLightingLTPDTO.Trim = oblaniaLightingLoadTypeProperties.OblaniaLightBarFixtureProperties.Trim;
                        oblaniaLightingLTPDTO.LensStyle = oblaniaLightingLoadTypeProperties.OblaniaLightBarFixtureProperties.LensStyle;
                    }

                    LoadTypePropertiesBaseDTO = oblaniaLightingLTPDTO;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.Lighting
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.Lighting:
                    // The Lighting case copies dimming, lamp, ballast and signal-timing fields.
                    // The three referenced objects (ballast info, ballast interface, load
                    // interface) are exported as ids, each only when present.
                    var lightingLoadTypeProperties = new LightingLoadTypePropertiesDTO();
                    var lightingLoadTypePropertiesDomainObject = (LightingLoadTypeProperties)loadTypePropertiesBase;

                    lightingLoadTypeProperties.AbsoluteMinimumLevel = lightingLoadTypePropertiesDomainObject.AbsoluteMinimumLevel;

                    // These ballast ids come from the properties object, separate from the
                    // fixture-level BallastInfoId and BallastInterfaceId set in the constructor,
                    // so both levels appear in the export.
                    if (lightingLoadTypePropertiesDomainObject.BallastInfo != null)
                    {
                        lightingLoadTypeProperties.BallastInfoId = lightingLoadTypePropertiesDomainObject.BallastInfo.Id;
                    }

                    if (lightingLoadTypePropertiesDomainObject.BallastInterface != null)
                    {
                        lightingLoadTypeProperties.BallastInterfaceId = lightingLoadTypePropertiesDomainObject.BallastInterface.Id;
                    }

                    lightingLoadTypeProperties.Size = lightingLoadTypePropertiesDomainObject.Size;
                    lightingLoadTypeProperties.BallastFactor = lightingLoadTypePropertiesDomainObject.BallastFactor;
                    lightingLoadTypeProperties.BlankingPulse = lightingLoadTypePropertiesDomainObject.BlankingPulse;
                    lightingLoadTypeProperties.BlipTimeOffset = lightingLoadTypePropertiesDomainObject.BlipTimeOffset;
                    lightingLoadTypeProperties.BlipWidth = lightingLoadTypePropertiesDomainObject.BlipWidth;
                    lightingLoadTypeProperties.DimmingRange = lightingLoadTypePropertiesDomainObject.DimmingRange;
                    lightingLoadTypeProperties.ElectronicBypassTime = lightingLoadTypePropertiesDomainObject.ElectronicBypassTime;
                    lightingLoadTypeProperties.FixtureLampType = lightingLoadTypePropertiesDomainObject.FixtureLampType;
                    lightingLoadTypeProperties.FrequencyFiltering = lightingLoadTypePropertiesDomainObject.FrequencyFiltering;
                    // HighEnd and LowEnd are exported alongside PhysicalHighEnd and
                    // PhysicalLowEnd, as separate fields.
                    lightingLoadTypeProperties.HighEnd = lightingLoadTypePropertiesDomainObject.HighEnd;
                    lightingLoadTypeProperties.PhysicalHighEnd = lightingLoadTypePropertiesDomainObject.PhysicalHighEnd;
                    lightingLoadTypeProperties.PhysicalLowEnd = lightingLoadTypePropertiesDomainObject.PhysicalLowEnd;
                    lightingLoadTypeProperties.LampQuantity = lightingLoadTypePropertiesDomainObject.LampQuantity;
                    lightingLoadTypeProperties.LampWattage = lightingLoadTypePropertiesDomainObject.LampWattage;

                    // A missing load interface leaves LoadInterfaceId at its default, but
                    // LoadInterfaceQuantity is still copied.
                    if (lightingLoadTypePropertiesDomainObject.LoadInterface != null)
                    {
                        lightingLoadTypeProperties.LoadInterfaceId = lightingLoadTypePropertiesDomainObject.LoadInterface.Id;
                    }

                    lightingLoadTypeProperties.LoadInterfaceQuantity = lightingLoadTypePropertiesDomainObject.LoadInterfaceQuantity;
                    lightingLoadTypeProperties.LowEnd = lightingLoadTypePropertiesDomainObject.LowEnd;
                    lightingLoadTypeProperties.Slushing = lightingLoadTypePropertiesDomainObject.Slushing;
                    lightingLoadTypeProperties.SoftStart = lightingLoadTypePropertiesDomainObject.SoftStart;
                    lightingLoadTypeProperties.SoftwarePll = lightingLoadTypePropertiesDomainObject.SoftwarePll;
                    lightingLoadTypeProperties.VoltageCompensationAlgorithm = lightingLoadTypePropertiesDomainObject.VoltageCompensationAlgorithm;

                    LoadTypePropertiesBaseDTO = lightingLoadTypeProperties;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.QedShade
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.QedShade:
                    // QedShade exports only JogTime and JogTypeDistance.
                    QedShadeLoadTypePropertiesDTO qedShade = new QedShadeLoadTypePropertiesDTO();
                    QedShadeLoadTypeProperties qedShadeLoadTypeProperties = (QedShadeLoadTypeProperties)loadTypePropertiesBase;

                    qedShade.JogTime = qedShadeLoadTypeProperties.JogTime;
                    qedShade.JogTypeDistance = qedShadeLoadTypeProperties.JogTypeDistance;

                    LoadTypePropertiesBaseDTO = qedShade;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;
                //////////////////////////////////////////////////
                // LoadTypeProperties.QSShade
                //////////////////////////////////////////////////
                case LoadTypePropertiesType.QSShade:
                    // QSShade reads QSShadeLoadTypeProperties. Its window height, width,
                    // count, mount and top treatment are taken from this properties object,
                    // separate from the leg-level values that ShadeSwitchLegDTO copies.
                    var qsShade = new QSShadeLoadTypePropertiesDTO();
                    var qsShadeLoadTypeProperties = (QSShadeLoadTypeProperties)loadTypePropertiesBase;

                    qsShade.CurrentSpeed = qsShadeLoadTypeProperties.CurrentSpeed;
                    qsShade.DefaultSpeed = qsShadeLoadTypeProperties.DefaultSpeed;
                    qsShade.FabricThickness = qsShadeLoadTypeProperties.FabricThickness;
                    qsShade.ShadeCommunicationType = qsShadeLoadTypeProperties.ShadeCommunicationType;
                    qsShade.ShadeJogDistance = qsShadeLoadTypeProperties.ShadeJogDistance;
                    qsShade.ShadeJogTime = qsShadeLoadTypeProperties.ShadeJogTime;
                    qsShade.ShadeSize = qsShadeLoadTypeProperties.ShadeSize;
                    qsShade.TubeRadius = qsShadeLoadTypeProperties.TubeRadius;
                    qsShade.WindowHeight = qsShadeLoadTypeProperties.WindowHeight;
                    qsShade.WindowWidth = qsShadeLoadTypeProperties.WindowWidth;
                    qsShade.WindowCount = qsShadeLoadTypeProperties.WindowCount;
                    qsShade.DriveType = qsShadeLoadTypeProperties.DriveType;
                    qsShade.MountType = qsShadeLoadTypeProperties.MountType;
                    qsShade.OtherShadeDetails = qsShadeLoadTypeProperties.OtherShadeDetails;

                    qsShade.TopTreatment = qsShadeLoadTypeProperties.TopTreatment;
                    qsShade.SideChannels = qsShadeLoadTypeProperties.SideChannels;
                    qsShade.PowerType = qsShadeLoadTypeProperties.PowerType;

                    qsShade.DrawSide = qsShadeLoadTypeProperties.DrawSide;
                   
                    qsShade.ClosureType = qsShadeLoadTypeProperties.ClosureType;
                    LoadTypePropertiesBaseDTO = qsShade;
                    LoadTypePropertiesBaseDTO.LoadTypePropertiesType = loadTypePropertiesBase.LoadTypePropertiesType;
                    break;

                // Any properties type without a case here leaves LoadTypePropertiesBaseDTO null,
                // so that fixture is exported with no load settings.
                default:
                    break;
            }
        }
        #endregion region LoadTypeProperties
    }
}
