using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices
{
    #region [ Enums ]

    /// <summary>
    /// Metadata about FanSpeeds.
    /// </summary>
    [Flags]
    public enum FanSpeeds
    {
        /// <summary>
        /// Default type.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.FanSpeedText)]
        Unknown = 0,

        /// <summary>
        /// Text of the FanSpeed - Auto
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AutoFanSpeedTest)]
        Auto = 1,

        /// <summary>
        /// Text of the FanSpeed - On
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.OnFanSpeedText)]
        On = 1 << 1,

        /// <summary>
        /// Text of the FanSpeed - Cycle
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.NoFanFanSpeed)]//Cycle is same as nofan
        Cycle = 1 << 2,

        /// <summary>
        /// Text of the FanSpeed - No Fan
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.NoFanFanSpeed)]
        NoFan = 1 << 3,

        /// <summary>
        /// Text of the FanSpeed - High
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HighFanSpeedText)]
        High = 1 << 4,

        /// <summary>
        /// Text of the FanSpeed - Med
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.MediumFanSpeedText)]
        Medium = 1 << 5,

        /// <summary>
        /// Text of the FanSpeed - Low
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.LowFanSpeedText)]
        Low = 1 << 6,

        /// <summary>
        /// Text of the FanSpeed - Top
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.TopFanSpeedText)]
        Top = 1 << 7,
        // members named by 007, written here; numbers not in the first commit
        Full = 256,
        Intelligent = 512,
        Off = 1024,
        Circulate = 2048,
        // named by 033, written here; numbers not in the first commit
        Always = 4096,
        ECO = 8192
    }

    /// <summary>
    /// Operating Modes.
    /// </summary>
    [Flags]
    public enum OperatingModes
    {
        /// <summary>
        /// Default type.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.OperatingModeText)]
        Unknown = 0,

        /// <summary>
        /// OperatingMode off.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.OffOperatingModeText)]
        Off = 1,

        /// <summary>
        /// OperatingMode heat.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.HeatOperatingModeText)]
        Heat = 1 << 1,

        /// <summary>
        /// OperatingMode cool.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.CoolOperatingModeText)]
        Cool = 1 << 2,

        /// <summary>
        /// OperatingMode auto.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.AutoOperatingModeText)]
        Auto = 1 << 3,

        /// <summary>
        /// OperatingMode emergency heat.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.EmergencyHeat)]
        EmergencyHeat = 1 << 4,

        /// <summary>
        /// OperatingMode fan only.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.FanOperatingModeText)]
        Fan = 1 << 6,

        /// <summary>
        /// OperatingMode dry.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.DryOperatingModeText)]
        Dry = 1 << 7,
        // members named by 007, written here; numbers not in the first commit
        CoolMode = 256,
        HeatMode = 512,
        Humidify = 1024,
        Dehumidify = 2048,
        HeatCool = 8192,
        FanOnly = 16384,
        DryAir = 32768,
        Occupied = 4096,
        // named by 033, written here; numbers not in the first commit
        EcoOff = 1 << 5,
        Variable = 524288
    }

    /// <summary>
    /// Thermostat supports Seta-Point.
    /// </summary>
    [Flags]
    public enum SetpointTypes
    {
        /// <summary>
        /// Default type.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.OperatingModeText)]
        Unknown = 0,

        /// <summary>
        /// Single type of Zone Config.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.Single)]
        Single = 1,

        /// <summary>
        /// Dual type of Zone Config.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.DualHvacConnectionWizardText)]
        Dual = 1 << 1,
        // members named by 007, written here; numbers not in the first commit
        ApparentAndSchedule = 16,
        Requested = 32,
    }

    /// <summary>
    /// Metadata about HVAC controller manufacturer.
    /// </summary>
    public enum ThirdPartyHVACControllerManufacturerType : byte
    {
        /// <summary>
        /// Default type.
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// Text of App - CoolAutomation.
        /// </summary>
        CoolAutomation = 1,

        /// <summary>
        /// Text of App - HeatMiserWifi.
        /// </summary>
        HeatMiserWifi = 2,

        /// <summary>
        /// Text of App - HeatMiserRS485.
        /// </summary>
        HeatMiserRS485 = 3,

        /// <summary>
        /// Text of App - BelridorThermostat.
        /// </summary>
        BelridorThermostat = 4,

        /// <summary>
        /// Text of App - Schneider.
        /// </summary>
        Schneider = 5,

        /// <summary>
        /// Text of App - ResidentialSchneider.
        /// </summary>
        ResidentialSchneider = 6,

        /// <summary>
        /// Text of App - Mitsubishi.
        /// </summary>
        Mitsubishi = 7,

        /// <summary>
        /// Text of Manufacturer - LG_PGDRY.
        /// </summary>
        LG_PGDRY = 8,

        /// <summary>
        /// Text of Manufacturer - Generic.
        /// </summary>
        GenericViaIntegration = 9,

        /// <summary>
        /// Text of Manufacturer - Airzone
        /// </summary>
        Airzone = 10,

        /// <summary>
        /// Text of Manufacturer - Belridor Airzone
        /// </summary>
        BelridorAirzone = 11,

        // The members that the catalogue (036) names.
        Daikin = 12,
        Rheem = 13,
        // members named by 007, written here; numbers not in the first commit
        HeatMiser = 14,
        Gree = 15,
        Mitshubi = 16,
        PalladiomAlpha = 17,
        Custom = 18,
        LowVoltageSavrHVAC = 19,
        BACnetIP = 20,
        BACnetMSTP = 21,
        Palladiom = 22,
        BACnet = 23,
        ModBus = 24,
        Generic = 25,
        ProliphixLP = 26,
        Kaden = 27,
        Resideo = 28,
        Siemens = 29,
        MitsubishiOtherThanMLC = 30,
        // named by 033, written here; numbers not in the first commit
        SchneiderElectric = 31,
        TridiumXRT = 32,
        TridiumXRTV2 = 33,
        s_Controls = 34
    }

    /// <summary>
    /// Thermostat  Zone Config.
    /// </summary>
    [Flags]
    public enum ZoneConfigurationTypes
    {
        /// <summary>
        /// Devault type.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.OperatingModeText)]
        Unknown = 0,

        /// <summary>
        /// OnlyHeat type of Zone Config.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.OnlyHeat)]
        OnlyHeat = 1,

        /// <summary>
        /// OnlyCool type of Zone Config.
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdAdvanced.OnlyCool)]
        OnlyCool = 1 << 1,
        // members named by 007, written here; numbers not in the first commit
        CoolHeatSplit = 64,
        ZoneWithSensor = 512,
        ZoneWithBuiltInSensor = 1024,
        // named by 033, written here; numbers not in the first commit
        InlineOnly = 2048,
        SeparateCoolingZoneGroupPerIEM = 8192,
        SingleZone = 16,
        SplitZoneOnly = 32768,
        ThreeHVACOneFan = 65536,
        VirtualZonePerStagePerIEM = 131072,
        Zone1 = 4,
        Zone2 = 8,
        // members named by 047, written here; numbers not in the first commit
        SplitZoneCool = 0x200000
    }

    /// <summary>
    /// Metadata about Communication mode
    /// </summary>
    [Flags]
    public enum CommunicationMode
    {
        /// <summary>
        /// Unknown type
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.CommunicationSettings_InvalidType_ErrorMessage)]
        Unknown = 0,

        /// <summary>
        /// Ethernet type
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.IntegrationDetailsEthernetText)]
        Ethernet = 1 << 0,

        /// <summary>
        /// MODBUS type
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdApps.IntegrationDetailsMODBUSText)]
        MODBUS = 1 << 1,
        // members named by 007, written here; numbers not in the first commit
        Serial = 4,
        RS485 = 8,
        // named by 033, written here; numbers not in the first commit
        IP = 16,
        Undefined = 32,
        // members named by 047, written here; numbers not in the first commit
        Extended = 0x40,
        SerialRtu = 0x80
    }

    #endregion
}
