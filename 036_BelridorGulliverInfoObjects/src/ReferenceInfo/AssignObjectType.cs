using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Assignable object type
    /// </summary>
    public enum AssignObjectType
    {
        /// <summary>
        /// Quantum Area
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AreaText),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.RadioRA3LEP, ProductType.RadioRA3BasicConfig })]
        Area = 1,

        /// <summary>
        /// Zone
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ZoneText)]
        Zone = 2,

        /// <summary>
        /// Keypad
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.WallText)]
        Wall = 3,

        /// <summary>
        /// Shade Group
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MotorGroupText)]
        ShadeGroup = 4,

        /// <summary>
        /// 3 Wire Motor
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ZoneType3WireMotorText)]
        Motor3Wire = 5,

        /// <summary>
        /// Pulsed output
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.PulsedOutputZoneText)]
        PulsedOutputZone = 6,

        /// <summary>
        /// Maintained output
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MaintainedOutputZoneText)]
        MaintainedOutputZone = 7,

        /// <summary>
        /// QuickShift GrafikEye
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.QSGrafikEyeReferenceText)]
        QSGrafikEye = 8,

        /// <summary>
        /// Occupancy Group
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.OccupancyGroupFunctionText),
        ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA3LEP, ProductType.RadioRA3BasicConfig, ProductType.QuatumAdvanced, ProductType.CasetaBasicConfig })]
        OccupancyGroups = 9,

        /// <summary>
        /// Time Clock
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.TimeClockText)]
        TimeClocks = 10,

        /// <summary>
        /// Hyperion
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HyperionText)]
        Hyperion = 11,

        /// <summary>
        /// Automatic sequence
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AssignmentAutomaticSequence)]
        AutomaticSequence = 12,

        /// <summary>
        /// Manual sequence
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AssignmentManualSequence)]
        ManualSequence = 13,

        /// <summary>
        /// Locked State
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LockedState)]
        LockedState = 14,

        /// <summary>
        /// Direct Variable
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdServices.AssignVariableToEntityUnknownText)]
        Unknown = 15,

        /// <summary>
        /// Daylighting TSP
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LabelDaylightingTSPObjects)]
        DaylightingTSP = 16,

        /// <summary>
        /// Occupied Level         
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.OccupiedLevel)]
        OccupiedLevel = 17,

        /// <summary>
        /// Unoccupied Level
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.UnoccupiedLevel)]
        UnoccupiedLevel = 18,

        /// <summary>
        /// Hyperion Mode
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HyperionMode)]
        HyperionMode = 19,

        /// <summary>
        /// Variable
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SourceProcessorVariableSeetouch)]
        Variable = 20,

        /// <summary>
        /// A sequence of a processor
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ReferenceSequencesLabel)]
        Sequences = 21,

        /// <summary>
        /// Contact Closures Zones
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LabelContactClosuresZones)]
        ContactClosuresZones = 22,

        /// <summary>
        /// DMX3 channel Lighting
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.DMX3ChannelLighting)]
        DMX3ChannelLighting = 23,

        /// <summary>
        /// DMX1 channel Integration
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.DMX1ChannelIntegration)]
        DMX1ChannelIntegration = 24,

        /// <summary>
        /// Fan Speed
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.FanSpeed)]
        FanSpeed = 25,

        /// <summary>
        /// HVAC
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HVACObjectCaption)]
        HVAC = 26,

        /// <summary>
        /// Load Shed
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LoadShedDisplayName),
        ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA3LEP })]
        LoadShed = 27,

        /// <summary>
        /// Vacation State
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.CondConfigurationVacationState)]
        VacationMode = 28,

        /// <summary>
        /// Control ThirdParty Devices
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ControlThirdPartyDevices)]
        ControlThirdPartyDevices,

        /// <summary>
        /// Devices
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.DevicesText),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.RadioRA3LEP, ProductType.RadioRA3BasicConfig })]
        Devices,

        /// <summary>
        /// Security Mode
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SecurityModeText),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced })]
        SecurityMode,

        /// <summary>
        /// Shared Scene
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.SharedScene),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.CasetaBasicConfig })]
        SharedScene,

        /// <summary>
        /// Hyperion Settings
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HyperionSettingsText)]
        HyperionSettings,

        /// <summary>
        /// Receptacle
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.ReceptacleZoneShortDescription)]
        Receptacle,

        /// <summary>
        /// Temperature Sensors
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.TemperatureSensors)]
        TemperatureSensors = 35, // Followed the LSI Order from InfoObject Assignment Command Group Assignment Types

        /// <summary>
        /// Natural Light Optimizer
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.NaturalLightOptimizer),
        ValidProductTypes(ProductTypes = new[] { ProductType.QuatumAdvanced, ProductType.RadioRA3LEP, ProductType.CasetaBasicConfig })]
        NaturalLightOptimizer,

        /// <summary>
        /// Rentable Space Room Properties
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.RentableSpaceProperties),
        FeatureFlagType(FeatureFlagType.IsRentableSpaceRequired),
        ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA3BasicConfig })]
        RentableSpaceRoomProperties,
        // members named by 007, written here; numbers not in the first commit
        SwitchLegGroup = 38,
        PresetAssignableObject = 39,
        Sequence = 40,
        SceneController = 41,
        Scene = 42,
        ChromaZoneControl = 43,
        VacationControl = 44,
        CombinedSequence = 45,
        // named by 033, written here; numbers not in the first commit
        AlertControlZone = 46,
        AlternateZone = 47,
        ApplyPreset = 48,
        AreaContactClosure = 49,
        AreaFootprint = 50,
        AreaObject = 51,
        AssignablesForOccupancyGroup = 52,
        CCOZone = 53,
        Cco = 54,
        CentralizedDaliLine = 55,
        Choreograph = 56,
        ColorTuningZone = 57,
        CommercialShadeZone = 58,
        ComponentPanelGroup = 59,
        ContactClosureInput = 60,
        ContactClosureZone = 61,
        ControlDeviceObject = 62,
        ControlMode = 63,
        DMXControlZone = 64,
        DetailedHVAC = 65,
        DeviceLocation = 66,
        DeviceSensorAssociationObject = 67,
        DeviceSet = 68,
        Dimmer = 69,
        DimmingDaylightingArea = 70,
        DimmingDaylightingAreaObject = 71,
        DmxIntegrationZone = 72,
        DmxZoneObject = 73,
        EcoSystemDevice = 74,
        EwebThirdPartyDevice = 75,
        FadePreset = 76,
        FanControlZone = 77,
        FanLoad = 78,
        FanLoadZone = 79,
        FanLoadZoneObject = 80,
        FlyerControlZone = 81,
        GenericAssignableObject = 82,
        GenericPowerTypeZone = 83,
        GotoLevel = 84,
        GreenMode = 85,
        HVACGroup = 86,
        HVACZone = 87,
        HvacBacNetZone = 88,
        HvacZone = 89,
        HvacZoneObject = 90,
        HyperionState = 91,
        InstanceArea = 92,
        IsolatedGroup = 93,
        KeySwitchZoneObject = 94,
        LeafArea = 95,
        Load = 96,
        LoadControllerSmartZone = 97,
        LoadisolationgroupundertheLoadDay_NightProfile = 98,
        MediaWall = 99,
        Motor = 100,
        MotorLoad = 101,
        MotorLoadZone = 102,
        MotorLoadZoneObject = 103,
        NLOAreaObject = 104,
        NLOAreas = 105,
        None = 106,
        Occupancy = 107,
        OccupancyGroupObject = 108,
        OccupancySchedule = 109,
        OutputAndZoneGroup = 110,
        OutputSwitchedShadeBasedQuantumLightingLoad = 111,
        PartitionWall = 112,
        PartitionWallObject = 113,
        Preset = 114,
        ReceptacleZone = 115,
        ReceptacleZoneObject = 116,
        RelayControlZone = 117,
        RelayZoneObject = 118,
        RoomTheater = 119,
        SensorAssociation = 120,
        Shade = 121,
        ShadeGroupObject = 122,
        ShadeGroupWithADV = 123,
        SingleZone = 124,
        SourceUnitGroup = 125,
        SubPhases = 126,
        SwitchLeg = 127,
        SwitchZoneObject = 128,
        TargetSetPoint = 129,
        ThirdPartyControl = 130,
        ThirdPartyIPControlDeviceObject = 131,
        ThirdPartySensorDevice = 132,
        VolumeGroup = 133,
        WPS = 134,
        ZoneModeOverride = 135,
        ZoneNumber = 136,
        ZoneObject = 137,
        Zonemap = 138
    }
}
