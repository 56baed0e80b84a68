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
    }
}
