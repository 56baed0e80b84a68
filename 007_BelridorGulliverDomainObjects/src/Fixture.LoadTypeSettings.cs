/*
 * Exposes a fixture's lighting, shade and HVAC settings as properties that read from, or write
 * through, the load-type properties object selected for the fixture's load type. It also combines
 * those settings with the associated zone to decide whether the fixture may be programmed for
 * operating mode, fan mode, or cool and heat setpoints. Loading goes through FetchInternal, which
 * skips deleted IDs and reuses cached instances. Otherwise it reads a row, picks the concrete
 * subclass from its ObjectType column and fills it in InitializeFromDatabase. That method sets the
 * load type before the load-type properties read their own columns, and it adds the fixture to the
 * cache before it builds lazy references and child lists. Copying passes the scalar settings,
 * configuration information and load-type properties to a target fixture, and deletion clears
 * configuration information and detaches the fixture from its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.PolarisProductTranslator;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Fixture : ProjectDomainObjectBase, IAssociationObject<Fixture, FixtureGroup>, IConfigurableProduct
    {
        /// <summary>
        /// Yields the value corresponding to Lightbar SmartLamp color for
        /// given OblaniaFixture
        /// </summary>
        [Exportable]
        [PolarisProductTranslatorProperty("LightBarColor")]
        public OblaniaLightBarTrim OblaniaLightBarTrim
        {
            get
            {
                // The as cast yields null for any other load-type properties class, so a fixture
                // with another load type falls through to the enum default instead of throwing.
                OblaniaLightingLoadTypeProperties properties = this.CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                if (properties != null && properties.OblaniaFixtureProperties != null)
                {
                    return properties.OblaniaFixtureProperties.Trim;
                }
                // The default of an enum is the value zero, whether or not a member is declared
                // with that value.
                return default(OblaniaLightBarTrim);
            }
        }
        /// <summary>
        /// Returns the smart lamp form factor of this Fixture when a Robin
        /// fixture is stored in the LoadTypeProperties of the fixture.
        /// </summary>
        public SmartLampFormFactor FormFactor
        {
            get
            {
                OblaniaLightingLoadTypeProperties loadTypeProperty = this.CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                // An as test on a null OblaniaFixtureProperties also yields null, so this one check
                // covers both a missing object and an object of another class.
                if (loadTypeProperty != null && loadTypeProperty.OblaniaFixtureProperties as RobinFixtureProperties !=null)
                {
                    return ( loadTypeProperty.OblaniaFixtureProperties as RobinFixtureProperties).FormFactor;
                }
                return default(SmartLampFormFactor);
            }
        }

        /// <summary>
        /// Yields the value corresponding to Lightbar Lens Color for
        /// given OblaniaFixture
        /// </summary>
        [Exportable]
        [PolarisProductTranslatorProperty("LensStyle")]
        public OblaniaLightBarLensStyle OblaniaLightBarLensStyle
        {
            get
            {
                OblaniaLightingLoadTypeProperties loadtypeProperties = this.CurrentLoadTypeProperties as OblaniaLightingLoadTypeProperties;
                // The lens style comes from OblaniaLightBarFixtureProperties, a different member
                // from the OblaniaFixtureProperties that the trim and form factor read.
                if (loadtypeProperties != null && loadtypeProperties.OblaniaLightBarFixtureProperties != null)
                {
                    return loadtypeProperties.OblaniaLightBarFixtureProperties.LensStyle;
                }

                return default(OblaniaLightBarLensStyle);
            }
        }

        /// <summary>
        /// returns SmartLampInfo of this Fixture based on what is store in LoadTypeProperty of fixture
        /// LoadTypeProperties of fixture stores what Fixure is attached and based on that one of the 
        /// bellow will have non null value.
        /// 1.robin
        /// 2.NixieFixtureSmartLampInfo
        /// 3.RunwayFixtureSmartLampInfo
        /// </summary>
        public SmartLampInfo SmartLampInfo
        {
            get
            {
                // The type is checked through the enum rather than with an as cast, so the hard
                // cast below relies on CurrentLoadTypePropertiesType and the
                // currentLoadTypeProperties field agreeing. If they disagree, the cast throws
                // InvalidCastException.
                if (this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.OblaniaLighting)
                {
                    return ((OblaniaLightingLoadTypeProperties)currentLoadTypeProperties).SmartLampInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// returns OblaniaLinearLampInfo of this Fixture based on what is stored in LoadTypeProperty of fixture
        /// LoadTypeProperties of fixture store what Fixture is attached and based on that only  
        /// bellow will have non null value.
        /// OblaniaLinear
        /// </summary>
        public LinearLampInfo LinearLampInfo
        {
            get
            {
                // Uses the same enum check and hard cast as SmartLampInfo, so both properties are
                // null together for any non-OblaniaLighting fixture.
                if (this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.OblaniaLighting)
                {
                    return ((OblaniaLightingLoadTypeProperties)currentLoadTypeProperties).LinearLampInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// Create mounting type object based on one of
        /// 1.oblaniaLinear
        /// 2.oblaniaNixie
        /// 3.Robin
        /// </summary>
        public FixtureMountingType FixtureMountingType
        {
            get
            {
                // The property name is passed to LightingProperties as a string, and both the
                // getter and the setter act on the object it returns.
                return LightingProperties("MountingType").MountingType;
            }
            set
            {
                // The setter writes straight into the returned object without going through
                // SetProperty, unlike the HVAC setters below.
                LightingProperties("MountingType").MountingType = value;
            }
        }
        /// <summary>
        /// Create default controls object based on one of
        /// 1.oblaniaLinear
        /// 2.oblaniaNixie
        /// 3.Robin
        /// </summary>
        public FixtureDefaultControls FixtureDefaultControls
        {
            get
            {
                return LightingProperties("DefaultControls").DefaultControls;
            }
            set
            {
                LightingProperties("DefaultControls").DefaultControls = value;
            }
        }
        /// <summary>
        /// Create options object based on one of
        /// 1.oblaniaLinear
        /// 2.oblaniaNixie
        /// 3.Robin
        /// </summary>
        public FixtureOptions FixtureOptions
        {
            get
            {
                return LightingProperties("Options").Options;
            }
            set
            {
                LightingProperties("Options").Options = value;
            }
        }

        /// <summary>
        /// Yields the value corresponding to
        /// the current LoadPropertiesType
        /// </summary>
        internal LoadTypePropertiesBase CurrentLoadTypeProperties
        {
            get
            {
                return this.currentLoadTypeProperties;
            }
        }

        /// <summary>
        /// Yields the value corresponding to the
        /// JogTypeDistance of SunBlock Fixture
        /// </summary>
        public byte JogTypeDistance
        {
            get
            {
                // Shade values follow the lighting pattern: the getter and the setter both go
                // through the object returned by QedShadeProperties.
                return QedShadeProperties("JogTypeDistance").JogTypeDistance;
            }
            set
            {
                QedShadeProperties("JogTypeDistance").JogTypeDistance = value;
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// Eco Offset of HVAC Fixture
        /// </summary>
        public byte EcoOffset
        {
            get
            {
                // HVAC getters read from the object returned by
                // HeatingVentilationAirConditioningProperties. The setters hand the value and the
                // same name string to SetProperty instead of writing into that object.
                return HeatingVentilationAirConditioningProperties("EcoOffset").EcoOffset;
            }
            set
            {
                SetProperty(value, "EcoOffset");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// Operating temperature offset of HVAC Fixture
        /// </summary>
        public sbyte OperatingTemperatureOffset
        {
            get
            {
                // sbyte allows offsets from -128 to 127, unlike the byte-typed settings, which run
                // from 0 to 255.
                return HeatingVentilationAirConditioningProperties("OperatingTemperatureOffset").OperatingTemperatureOffset;
            }
            set
            {
                SetProperty(value, "OperatingTemperatureOffset");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// Operating temperature anticipator of HVAC Fixture
        /// </summary>
        public sbyte OperatingTemperatureAnticipator
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("OperatingTemperatureAnticipator").OperatingTemperatureAnticipator;
            }
            set
            {
                SetProperty(value, "OperatingTemperatureAnticipator");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// FilterChangeInterval of HVAC Fixture
        /// </summary>
        public ushort FilterChangeInterval
        {
            get
            {
                // ushort limits the interval to the range 0 to 65535.
                return HeatingVentilationAirConditioningProperties("FilterChangeInterval").FilterChangeInterval;
            }
            set
            {
                SetProperty(value, "FilterChangeInterval");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MaintenanceInterval of HVAC Fixture
        /// </summary>
        public ushort MaintenanceInterval
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("MaintenanceInterval").MaintenanceInterval;
            }
            set
            {
                SetProperty(value, "MaintenanceInterval");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MinimumRunTime of HVAC Fixture
        /// </summary>
        public byte MinimumRunTime
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("MinimumRunTime").MinimumRunTime;
            }
            set
            {
                SetProperty(value, "MinimumRunTime");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MinimumOffTime of HVAC Fixture
        /// </summary>
        public byte MinimumOffTime
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("MinimumOffTime").MinimumOffTime;
            }
            set
            {
                SetProperty(value, "MinimumOffTime");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// NumberHeatStages of HVAC Fixture
        /// </summary>
        public byte NumberHeatStages
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("NumberHeatStages").NumberHeatStages;
            }
            set
            {
                SetProperty(value, "NumberHeatStages");
            }
        }

        ///// <summary>
        ///// Yields the value corresponding to the
        ///// NumberCoolStages of HVAC Fixture
        ///// </summary>
        public byte NumberCoolStages
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("NumberCoolStages").NumberCoolStages;
            }
            set
            {
                SetProperty(value, "NumberCoolStages");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// NumberFanStages of HVAC Fixture
        /// </summary>
        byte NumberFanStages
        {
            get
            {
                // With no access modifier this property is private, so only code inside Fixture
                // and its other partial parts can reach it. The same holds for SystemType,
                // ChangeOverType and the stage Off deltas below.
                return HeatingVentilationAirConditioningProperties("NumberFanStages").NumberFanStages;
            }
            set
            {
                SetProperty(value, "NumberFanStages");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// SystemType of HVAC Fixture
        /// </summary>
        SystemType SystemType
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("SystemType").SystemType;
            }
            set
            {
                SetProperty(value, "SystemType");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// FanType of HVAC Fixture
        /// </summary>
        public FanType FanType
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("FanType").FanType;
            }
            set
            {
                SetProperty(value, "FanType");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// ChangeOverType of HVAC Fixture
        /// </summary>
        ChangeOverType ChangeOverType
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("ChangeOverType").ChangeOverType;
            }
            set
            {
                SetProperty(value, "ChangeOverType");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// SetPointHeatCoolDelta of HVAC Fixture
        /// </summary>
        public byte SetPointHeatCoolDelta
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("SetPointHeatCoolDelta").SetPointHeatCoolDelta;
            }
            set
            {
                SetProperty(value, "SetPointHeatCoolDelta");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// HeatDeltaStage1On of HVAC Fixture
        /// </summary>
        public byte HeatDeltaStage1On
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("HeatDeltaStage1On").HeatDeltaStage1On;
            }
            set
            {
                SetProperty(value, "HeatDeltaStage1On");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// HeatDeltaStage1Off of HVAC Fixture
        /// </summary>
        byte HeatDeltaStage1Off
        {
            get
            {
                // The stage On deltas are public while every Off delta is private, so outside code
                // can read and set only the On thresholds.
                return HeatingVentilationAirConditioningProperties("HeatDeltaStage1Off").HeatDeltaStage1Off;
            }
            set
            {
                SetProperty(value, "HeatDeltaStage1Off");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// HeatDeltaStage2On of HVAC Fixture
        /// </summary>
        public byte HeatDeltaStage2On
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("HeatDeltaStage2On").HeatDeltaStage2On;
            }
            set
            {
                SetProperty(value, "HeatDeltaStage2On");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// HeatDeltaStage2Off of HVAC Fixture
        /// </summary>
        byte HeatDeltaStage2Off
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("HeatDeltaStage2Off").HeatDeltaStage2Off;
            }
            set
            {
                SetProperty(value, "HeatDeltaStage2Off");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// HeatDeltaStage3On of HVAC Fixture
        /// </summary>
        public byte HeatDeltaStage3On
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("HeatDeltaStage3On").HeatDeltaStage3On;
            }
            set
            {
                SetProperty(value, "HeatDeltaStage3On");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// HeatDeltaStage3Off of HVAC Fixture
        /// </summary>
        byte HeatDeltaStage3Off
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("HeatDeltaStage3Off").HeatDeltaStage3Off;
            }
            set
            {
                SetProperty(value, "HeatDeltaStage3Off");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// CoolDeltaStage1On of HVAC Fixture
        /// </summary>
        public byte CoolDeltaStage1On
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("CoolDeltaStage1On").CoolDeltaStage1On;
            }
            set
            {
                SetProperty(value, "CoolDeltaStage1On");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// CoolDeltaStage1Off of HVAC Fixture
        /// </summary>
        byte CoolDeltaStage1Off
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("CoolDeltaStage1Off").CoolDeltaStage1Off;
            }
            set
            {
                SetProperty(value, "CoolDeltaStage1Off");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// CoolDeltaStage2On of HVAC Fixture
        /// </summary>
        public byte CoolDeltaStage2On
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("CoolDeltaStage2On").CoolDeltaStage2On;
            }
            set
            {
                SetProperty(value, "CoolDeltaStage2On");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// CoolDeltaStage2Off of HVAC Fixture
        /// </summary>
        byte CoolDeltaStage2Off
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("CoolDeltaStage2Off").CoolDeltaStage2Off;
            }
            set
            {
                SetProperty(value, "CoolDeltaStage2Off");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MinCoolSetpoint of HVAC Fixture
        /// </summary>
        public double MinCoolSetpoint
        {
            get
            {
                // The four setpoint limits are doubles, unlike the byte-sized deltas, so they can
                // hold fractional temperatures.
                return HeatingVentilationAirConditioningProperties("MinCoolSetpoint").MinCoolSetpoint;
            }
            set
            {
                SetProperty(value, "MinCoolSetpoint");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MaxCoolSetpoint of HVAC Fixture
        /// </summary>
        public double MaxCoolSetpoint
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("MaxCoolSetpoint").MaxCoolSetpoint;
            }
            set
            {
                SetProperty(value, "MaxCoolSetpoint");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MinHeatSetpoint of HVAC Fixture
        /// </summary>
        public double MinHeatSetpoint
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("MinHeatSetpoint").MinHeatSetpoint;
            }
            set
            {
                SetProperty(value, "MinHeatSetpoint");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// MaxHeatSetpoint of HVAC Fixture
        /// </summary>
        public double MaxHeatSetpoint
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("MaxHeatSetpoint").MaxHeatSetpoint;
            }
            set
            {
                SetProperty(value, "MaxHeatSetpoint");
            }
        }
       /// <summary>
        /// Property to denote that the associated HVAC fixture supports Single SetPoint or not.
        /// </summary>
        public bool DoesSupportSingleSetPoint
        {
            get
            {
                // The as cast makes a fixture with no zone, or with a non-HVAC zone, report false
                // instead of throwing.
                return ((this.AssociatedZone as HVACZone) != null) 
                        ? (this.AssociatedZone as HVACZone).DoesSupportSingleSetPoint : false;
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// TemperatureUnits of HVAC Fixture
        /// </summary>
        public TemperatureUnitType TemperatureUnits
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("TemperatureUnits").TemperatureUnits;
            }
            set
            {
                SetProperty(value, "TemperatureUnits");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// AvailableOperatingModes of HVAC Fixture
        /// </summary>
        public OperatingModes AvailableOperatingModes
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("AvailableOperatingModes").AvailableOperatingModes;
            }
            set
            {
                // The setter requires the fixture's grandparent to be a SwitchLeg, because the
                // hard cast throws otherwise. All preset assignments for that SwitchLeg's zone are
                // loaded before the new modes are stored.
                PresetAssignment.LoadAllPresetAssignments(((SwitchLeg)this.BelridorParent.BelridorParent).AssociatedZone);
                SetProperty(value, "AvailableOperatingModes");
            }
        }
        /// <summary>
        /// Yields the value corresponding to the
        /// AvailableFanSpeeds of HVAC Fixture
        /// </summary>
        public FanSpeeds AvailableFanSpeeds
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("AvailableFanSpeeds").AvailableFanSpeeds;
            }
            set
            {
                // Same precondition and order as AvailableOperatingModes: the presets of the
                // grandparent SwitchLeg's zone are loaded before SetProperty runs.
                PresetAssignment.LoadAllPresetAssignments(((SwitchLeg)this.BelridorParent.BelridorParent).AssociatedZone);
                SetProperty(value, "AvailableFanSpeeds");
            }
        }
        /// <summary>
        /// Yields the list of fixture lengths that are available for the fixture
        /// </summary>
        public IEnumerable<int> AvailableFixtureLengths
        {
            get
            {
                // Fixtures without OblaniaLightingLoadTypeProperties get an empty list rather than
                // null, so callers can enumerate the result without a null check.
                if (this.currentLoadTypeProperties as OblaniaLightingLoadTypeProperties != null)
                {
                    return (this.currentLoadTypeProperties as OblaniaLightingLoadTypeProperties).GetAvailableFixtureLengths();
                }
                return new List<int>();
            }
        }

        /// <summary>
        /// Yields the value corresponding to the
        /// AvailableMiscModes for the fixture
        /// </summary>
        public MiscModes AvailableMiscModes
        {
            get
            {
                return HeatingVentilationAirConditioningProperties("AvailableMiscModes").AvailableMiscModes;
            }
            set
            {
                SetProperty(value, "AvailableMiscModes");
            }
        }
        /// <summary>
        /// Contextual count for the how many floors use this fixture
        /// </summary>
        public FixtureContextualCount FixtureAssignmentsCountOnFloors
        {
            get
            {
                // The counter is built once per fixture on first access and reused afterwards.
                if (fixtureAssignmentsCountOnFloors == null)
                {
                    // The static flag on ContextualCount is set each time any fixture creates its
                    // counter, and it is always set before the first counter object is
                    // constructed.
                    ContextualCount.IsInitializedForCurrentProject = true;
                    // GetCountOnSheetMapping is passed as a method group, together with the
                    // property name and this fixture.
                    fixtureAssignmentsCountOnFloors = new FixtureContextualCount(GetCountOnSheetMapping, "FixtureAssignmentsCountOnFloors", this);
                }
                return fixtureAssignmentsCountOnFloors;
            }
        }

        /// <summary>
        /// Current associated zone for which the fixture is linked to
        /// </summary>
        public Zone AssociatedZone
        {
            get
            {
                // The zone is taken from the grandparent, the parent's parent, and only when that
                // object implements IZonable. Any other grandparent gives null.
                return BelridorParent.BelridorParent is IZonable ? (BelridorParent.BelridorParent as IZonable).AssociatedZone : null;
            }
        }

        /// <summary>
        /// Gets if the fixture is associated with HVAC zone which has more than one HVAC operating mode thermostat devices
        /// </summary>
        public bool IsValidForOperatingModeProgramming
        {
            get
            {
                // More than two display values are needed: two gives false and three gives true. A
                // null or non-HVAC zone makes the as cast yield null, so this property expects the
                // fixture to sit in an HVACZone.
                return ((this.AssociatedZone as HVACZone).GetHvacOperatingModeDisplayParameterValues().Count > 2);
            }
        }

        /// <summary>
        /// Gets if the fixture is associated with HVAC zone which has more than one HVAC fan mode thermostat devices
        /// </summary>
        public bool IsValidForFanModeProgramming
        {
            get
            {
                // The zone must be an HVACZone, because the hard cast throws for any other zone
                // type, and a null zone fails on the member access below.
                var associatedZone = (HVACZone)this.AssociatedZone;
                // When the zone supports fan speeds, more than two fan-speed display values are
                // required. Otherwise any FanType other than NoFan is enough.
                return ((associatedZone.DoesSupportFanSpeeds)
                    ? associatedZone.HvacFanSpeedDisplayParameterValues.Count > 2
                    : this.FanType != FanType.NoFan);
            }
        }

        /// <summary>
        /// In a single-setpoint zone, either CoolMode or HeatMode in the available modes enables
        /// the one setpoint. Otherwise CoolMode itself must be present. For example, with modes of
        /// HeatMode only, this gives true in a single-setpoint zone and false in a dual-setpoint
        /// zone.
        /// </summary>
        public bool IsValidForCoolSetPointProgramming
        {
            get
            {
                return (IsAssociatedWithSingleSetpointHVACZone
                    ? (this.AvailableOperatingModes & (OperatingModes.CoolMode | OperatingModes.HeatMode)) != OperatingModes.Unknown
                    : (this.AvailableOperatingModes & OperatingModes.CoolMode) == OperatingModes.CoolMode);
            }
        }

        /// <summary>
        /// Always false in a single-setpoint zone, where the cool check above already accepts
        /// HeatMode. In other zones HeatMode must be among the available modes.
        /// </summary>
        public bool IsValidForHeatSetPointProgramming
        {
            get
            {
                return (!IsAssociatedWithSingleSetpointHVACZone
                    && (this.AvailableOperatingModes & OperatingModes.HeatMode) == OperatingModes.HeatMode);
            }
        }

        /// <summary>
        /// The list is built once and kept in the static propertyNames field until
        /// ClearPropertyData resets it.
        /// </summary>
        internal static List<string> PropertyNames
        {
            get
            {
                if (propertyNames == null)
                {
                    propertyNames = new List<string>();
                    // GetProperties returns inherited public properties too, so Exportable
                    // properties declared on Fixture itself, such as OblaniaLightBarTrim, appear in
                    // each of the five subclass lists.
                    propertyNames.AddRange(typeof(LedFixture).GetProperties().Where(property => property.IsDefined(typeof(Exportable), false)).Select(property => property.Name));
                    propertyNames.AddRange(typeof(EcosystemEmbeddedFixture).GetProperties().Where(property => property.IsDefined(typeof(Exportable), false)).Select(property => property.Name));
                    propertyNames.AddRange(typeof(BelridorFixture).GetProperties().Where(property => property.IsDefined(typeof(Exportable), false)).Select(property => property.Name));
                    propertyNames.AddRange(typeof(LedClassicFixture).GetProperties().Where(property => property.IsDefined(typeof(Exportable), false)).Select(property => property.Name));
                    propertyNames.AddRange(typeof(LSIFixture).GetProperties().Where(property => property.IsDefined(typeof(Exportable), false)).Select(property => property.Name));
                }
                // Distinct removes names repeated across the subclasses. A new list is built on
                // every call, so changes to the returned list never reach the cached one.
                return propertyNames.Distinct().ToList();
            }
        }

        /// <summary>
        /// Runtime domain object of Fixture.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created on first access and then reused, so each fixture has one runtime object
                // wrapping it.
                if (runtimeFixture == null)
                {
                    runtimeFixture = new FixtureRuntimeDomainObject(this);
                }
                return runtimeFixture;
            }
        }

        /// <summary>
        /// Returns the wiring control type based on the load type of this fixture
        /// </summary>
        public WiringControlType WiringControlType
        {
            get
            {
                // Looked up on every read from the LoadTypeReference singleton, so the result
                // follows any change to LoadType.
                return LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(LoadType);
            }
        }

        /// <summary>
        /// Returns a boolean indicating if a manufacturer model exists for the fixture.
        /// </summary>
        public bool HasManufacturerModel
        {
            get
            {
                // A model string that is null, empty or whitespace only counts as absent.
                return !string.IsNullOrWhiteSpace(ManufacturerModel);
            }
        }

        /// <summary>
        /// Yields a boolean indicating whether the fixture 
        /// is part of any Configurable Product or not.
        /// </summary>
        public bool IsConfigurableProduct
        {
            get
            {
                // Only to User Defined Fixture would be configurable
                if (this.IsUserDefined)
                {
                    // The null-conditional operator with == true turns a missing SmartLampInfo or
                    // LinearLampInfo into false, and either one being configurable is enough. Both
                    // are null unless the load-type properties are OblaniaLighting.
                    return SmartLampInfo?.ModelInfo.IsConfigurableProduct == true || LinearLampInfo?.ModelInfo.IsConfigurableProduct == true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the Configuration Information associated.
        /// </summary>
        public IProductConfigurationInformation ConfigurationInformation
        {
            get
            {
                // Yields null while configurationInformationSingleChild is unset.
                // InitializeFromDatabase creates it.
                return configurationInformationSingleChild?.Value;
            }
        }
        
        /// <summary>
        /// Returns the type of fixture i.e.,
        /// One&Two/1-10V/DALI/ECOSYSTEM
        /// </summary>
        public ConfigurableProductFamily ConfigurableProductFamily
        {
            get 
            {
                // SmartLampInfo takes precedence over LinearLampInfo. When neither is present, the
                // enum default is returned.
                if(SmartLampInfo != null)
                {
                    return SmartLampInfo.ModelInfo.ConfigurableProductFamily;
                }
                if(LinearLampInfo != null)
                {
                    return LinearLampInfo.ModelInfo.ConfigurableProductFamily;
                }
                return default(ConfigurableProductFamily);
            }
        }

        /// <summary>
        /// The delete check and the cache lookup come before any database access. The row is read
        /// only on a cache miss, and every result except the deleted-ID null passes through
        /// ValidateAndReturn.
        /// </summary>
        private static Fixture FetchInternal(uint id, IBelridorDataReader reader)
        {
            ObjectType[] fixtureObjectTypesFromProject = GetAllFixtureObjectTypes();
            // An ID held by DeleteManager under any fixture object type returns null at once, even
            // if the object is still cached.
            if (DeleteManager.IsContained(fixtureObjectTypesFromProject, id))
            {
                return null;
            }
            // Searching under all nine object types lets an instance cached under any of them be
            // found by its ID alone.
            Fixture fixture = Cache.GetCache().Get(fixtureObjectTypesFromProject, id) as Fixture;
            if (fixture == null)
            {
                // If the query below finds no row, this plain Fixture is the object that reaches
                // ValidateAndReturn.
                fixture = new Fixture();
                if (reader == null)
                {
                    // With no reader supplied, a sel_Fixture query is run for this ID. The
                    // provider is disposed at the end of the using block, so the reader is used
                    // only inside it.
                    using (var provider = DataAccessManager.NewProjectProvider("sel_Fixture"))
                    {
                        provider.Add("@FixtureID", id);

                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            fixture = FetchFixture(reader);
                        }
                    }
                }
                else
                {
                    // A reader passed in by the caller must already be on the row for this ID,
                    // because Read is not called on it here.
                    fixture = FetchFixture(reader);
                }
            }
            return ValidateAndReturn(fixture);
        }

        /// <summary>
        /// Every ObjectType a fixture can be stored under. The delete check and the cache lookup
        /// both use it, and a new array is built on each call.
        /// </summary>
        static ObjectType[] GetAllFixtureObjectTypes()
        {
            return new ObjectType[]
            {
                ObjectType.Fixture,
                ObjectType.LedFixture,
                ObjectType.ShadeFixture,
                ObjectType.DIRECTIONALLED_FIXTURE,
                ObjectType.BelridorFixture,
                ObjectType.LSIFixture,
                ObjectType.EcosystemEmbeddedFixture,
                ObjectType.LedClassicFixture,
                ObjectType.BELRIDOR_LIMELIGHT_FIXTURE
            };
        }

        private static Fixture FetchFixture(IBelridorDataReader reader)
        {
            Fixture fixture;
            // The ObjectType column decides which concrete class is built. SHADE_FIXTURE, the venetian
            // blind fixture and DIRECTIONALLED_FIXTURE become ShadeFixture, which receives the type read from
            // the row.
            ObjectType fixtureObjectType = (ObjectType)reader.GetUInt32("ObjectType");
            switch (fixtureObjectType)
            {
                case ObjectType.ShadeFixture:
                case ObjectType.VenetianBlindFixture:
                case ObjectType.DIRECTIONALLED_FIXTURE:
                    fixture = new ShadeFixture(fixtureObjectType);
                    break;
                case ObjectType.LedFixture:
                    fixture = new LedFixture(fixtureObjectType);
                    break;
                case ObjectType.BelridorFixture:
                    fixture = new BelridorFixture(fixtureObjectType);
                    break;
                case ObjectType.EcosystemEmbeddedFixture:
                    fixture = new EcosystemEmbeddedFixture(fixtureObjectType);
                    break;
                case ObjectType.LedClassicFixture:
                    fixture = new LedClassicFixture(fixtureObjectType);
                    break;
                case ObjectType.LSIFixture:
                    fixture = new LSIFixture(fixtureObjectType);
                    break;
                case ObjectType.BELRIDOR_LIMELIGHT_FIXTURE:
                    // LimelightFixture is the only subclass built without the object type
                    // argument.
                    fixture = new LimelightFixture();
                    break;
                // Any type not listed, FIXTURE included, yields a plain Fixture.
                default:
                    fixture = new Fixture();
                    break;
            }

            // Because the method is virtual, this call reaches any override in the concrete
            // subclass chosen above.
            fixture.InitializeFromDatabase(reader);
            return fixture;
        }
        
        /// <summary>
        /// Instantiates a Fixture
        /// </summary>
        /// <param name="name">
        /// The name of the fixture to be instantiated
        /// </param>
        /// <param name="parent">
        /// The parent of the fixture that is to be instantiated
        /// </param>
        /// <returns>
        /// The instantiated Fixture object
        /// </returns>
        internal static Fixture Create(string name, ProjectDomainObjectBase parent)
        {
            // Always builds a plain Fixture, never a subclass, and does not consult the cache.
            var fixture = new Fixture(name, parent);
            return fixture;
        }
        internal static Fixture CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads FixtureID from the reader's current row. When a cached instance exists it is
            // returned and the rest of the row is not parsed.
            return Fixture.FetchInternal(GetFixtureIdFromReader(reader), reader);
        }
        public static Fixture Fetch(uint id)
        {
            // With a null reader, FetchInternal runs its own sel_Fixture query on a cache miss.
            return Fixture.FetchInternal(id, null);
        }

        private static uint GetFixtureIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value here, so .Value throws InvalidOperationException
            // when the FixtureID column is null.
            return reader.GetUInt32("FixtureID").Value;
        }

        /// <summary>
        /// Fetches the Fixture data from Database
        /// using the passed Fixture ID
        /// </summary>
        /// <param name="id">
        /// The Fixture ID to uniquely identify the Fixture
        /// to be fetched from the database
        /// </param>
        ///
        protected void DBFetch(uint id)
        {
            // Unlike FetchInternal, this fills the current instance in place, with no cache or
            // delete check and no choice of subclass.
            uint fixtureId = id;

            using (var provider = DataAccessManager.NewProjectProvider("sel_Fixture"))
            {
                provider.Add("@FixtureID", fixtureId);

                var reader = provider.ExecuteReader();
                // When no row matches, the object is left exactly as it was.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays true while fields are assigned. It is released only around the
            // cache add and again at the end, once the lazy group reference and configuration
            // child are set.
            this.SuppressEvent = true;
            this.id = Fixture.GetFixtureIdFromReader(reader);
            // SetWhereUsed receives the where-used ID read from the row.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.name = reader.GetNotNullString("Name");
            // LoadType is stored as a byte and cast to the enum. It must be assigned before
            // SetLoadTypeProperties runs below.
            this.loadType = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadType)reader.GetByte("LoadType");
            // The .Value on ParentType throws if the column is null. ParentID is passed on as a
            // nullable value.
            this.SetParent((ObjectType)reader.GetInt16("ParentType").Value, reader.GetUInt32("ParentID"));
            // The .Value on SortOrder throws if the column is null.
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            this.manufacturerModel = reader.GetNotNullString("ManufacturerModel");
            this.manufacturerName = reader.GetNotNullString("ManufacturerName");
            this.notes = reader.GetNotNullString("Notes");
            this.priceCurrency = reader.GetNotNullString("PriceCurrency");
            // The price is read as a double and converted to decimal, so it carries only the
            // precision the double held.
            this.priceValue = (decimal)reader.GetDouble("PriceValue");
            this.voltage = (VoltageTypes)reader.GetNotNullInt32("Voltage");
            this.fixtureWattage = reader.GetUInt32("FixtureWattage") ?? 0;//Fixtures might have null values for this property.
            string value = reader.GetString("FixtureDescription");
            // A null or empty description leaves fixtureDescription at its existing value instead
            // of overwriting it.
            if (!string.IsNullOrEmpty(value))
            {
                this.fixtureDescription = value;
            }
            uint? tempControllerModelInfoObjectId = reader.GetUInt32("FixtureControllerModelInfo");
            // A null or zero ID means no controller model is set, and fixtureControllerModelInfo
            // is left unchanged.
            if (tempControllerModelInfoObjectId.HasValue && tempControllerModelInfoObjectId > 0)
            {
                fixtureControllerModelInfo = ModelInfoController.GetController().GetModelInfo(tempControllerModelInfoObjectId.Value);
            }
            // Runs with the LoadType just read and before
            // currentLoadTypeProperties.InitializeFromDatabase reads the load-type columns from
            // the same row.
            SetLoadTypeProperties(this.LoadType);
            // PhaseControl is stored as a byte and cast to the enum.
            this.phaseControl = (PhaseControl)reader.GetByte("PhaseControl");
            this.currentLoadTypeProperties.InitializeFromDatabase(reader);
            // MarkOld is called once all columns except Xid have been read.
            MarkOld();
            this.xid = reader.GetString("Xid");
            // A row with no Xid gets one from generateXID(true) during the load.
            if (xid == null)
            {
                this.generateXID(true);
            }

            #region FloorPlan Insertion
            // Events are allowed only while the fixture is added to the cache and are then
            // suppressed again. From this point, FetchInternal for this ID returns this instance
            // instead of reading the row.
            this.SuppressEvent = false;
            Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);
            this.SuppressEvent = true;
            // A null group ID leaves associatedFixtureGroup unset.
            uint? associatedFixtureGroupId = reader.GetUInt32("AssociatedFixtureGroupId");
            if (associatedFixtureGroupId != null)
            {
                // The group is not fetched here. ReferenceLazyLoad holds the ID and
                // FixtureGroup.Fetch as the method that resolves it.
                this.associatedFixtureGroup = new ReferenceLazyLoad<uint, ObjectType, FixtureGroup>(associatedFixtureGroupId, FixtureGroup.Fetch);
            }
            // ConfigurationInformation_PropertyChanged is passed along with the fixture.
            // DeleteInternal clears this child.
            this.configurationInformationSingleChild = new ProductConfigurationInformationSingleChild<Fixture>(this, this.ConfigurationInformation_PropertyChanged);
            this.SuppressEvent = false;
            // The fixture assignment list is built only for user-defined fixtures, while the smart
            // lamp list is built for every fixture. Both are built after SuppressEvent is set back
            // to false.
            if (this.IsUserDefined)
            {
                CreateAssociatedFixtureAssignmentsList();
            }
            CreateAssociatedSmartLampsList();
            #endregion
        }

        protected override void DeleteDescendants()
        {

        }

        protected override void DeleteInternal()
        {
            // The group is saved before deletion because SetAssociatedFixtureGroup(null) below
            // detaches it, and the saved reference is still needed for its switch leg groups.
            var oldAssociatedFixtureGroup = this.AssociatedFixtureGroup;
            
            //clead handles changed if the list has any.
            configurationInformationSingleChild.Clear();
            // Runs after the configuration child is cleared and before the fixture leaves its
            // group.
            base.DeleteInternal();
            
            // Detaches only if the fixture is still linked to a group once the base delete has
            // run.
            if (this.AssociatedFixtureGroup != null)
                this.SetAssociatedFixtureGroup(null);

            // Skipped when the old group has itself been deleted. Otherwise, each switch leg group
            // assigned to it gets AssignFixtureGroup called again with that group, now that this
            // fixture has left it.
            if(oldAssociatedFixtureGroup != null && !oldAssociatedFixtureGroup.IsDeleted)
            {
                foreach(SwitchLegGroup item in oldAssociatedFixtureGroup.GetAssignedSwitchLegGroups())
                {
                    item.AssignFixtureGroup(oldAssociatedFixtureGroup);
                }
            }
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target must be a Fixture, because the hard cast throws for any other
            // DomainObjectBase.
            var _fixture = (Fixture)target;
            _fixture.FixtureWattage = this.FixtureWattage;
            // LoadType is set before the final step, which copies into whatever
            // CurrentLoadTypeProperties the target holds after this assignment.
            _fixture.LoadType = this.LoadType;
            _fixture.ManufacturerModel = this.ManufacturerModel;
            _fixture.ManufacturerName = this.ManufacturerName;
            _fixture.Notes = this.Notes;
            _fixture.FixtureDescription = this.FixtureDescription;
            _fixture.PriceCurrency = this.PriceCurrency;
            _fixture.PriceValue = this.PriceValue;
            _fixture.Voltage = this.Voltage;
            _fixture.FixtureControllerModelInfo = this.FixtureControllerModelInfo;
            #region ConfigurableProduct
            // Configuration information goes through CopyConfigurationInformation rather than a
            // plain property assignment.
            CopyConfigurationInformation(_fixture);
            #endregion
            _fixture.PhaseControl = this.PhaseControl;
            // The load-type properties are copied last, from this fixture's object into the
            // target's object.
            this.CurrentLoadTypeProperties.CopySingleChildProperty(_fixture.CurrentLoadTypeProperties);
        }

        internal static void ClearPropertyData()
        {
            // The next read of PropertyNames rebuilds the list from the five subclasses.
            propertyNames = null;
        }
    }
}
