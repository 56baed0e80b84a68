/*
 * Lists the secondary kinds an RPM or DRP enclosure device can take, each paired by
 * I18NInformation with a text identifier from IDS. Values run implicitly from Unknown = 0 up to
 * DMX512 = 14, and the explicit 15 on MultiFeed0_10DRP continues that run. Inserting a member
 * before DMX512 would push DMX512 to 15, giving two members the same value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// enum to enableness secondary type of RPM, MotorRPM & DRP!
    /// </summary>
    public enum EnclosureDeviceSecondaryType
    {
        [I18NInformation((int)IDS.GUILLIVER_TITLE_UNKNOWN)]
        Unknown,

        [I18NInformation((int)IDS.LIGHTING_CCO_8_OUTLET_CUSTOMIZABLE_RPM)]
        RelayRpm,

        [I18NInformation((int)IDS.UNIVERSAL_RPM)]
        UniversalRpm,

        [I18NInformation((int)IDS.QUIET_FAN_SPEED_CONTROL_RPM)]
        QuietFanSpeedControlRpm,

        [I18NInformation((int)IDS.MOTOR_RPM)]
        MotorRpm,

        [I18NInformation((int)IDS.ELECTRONIC_LOW_VOLTAGE_RPM)]
        ElectronicLowVoltageRpm,

        [I18NInformation((int)IDS.ADAPTABLE_RPM)]
        AdaptiveRpm,

        [I18NInformation((int)IDS.GUILLIVER_DEVICE_SETTINGS_ROOM_PANEL_UNSPECIFIED)]
        UnspecifiedRpm,
        /*Note: Below is the exact replica of RPM where only name is different*/
        [I18NInformation((int)IDS.REPEATER_8_CCO_TL_2XS)]
        LowVoltageDRP,

        [I18NInformation((int)IDS.LIGHTING_CCO_8_OUTLET_CUSTOMIZABLE_RPM)]
        SwitchingDRP,

        [I18NInformation((int)IDS.MOTOR_RPM)]
        MotorDRP,

        [I18NInformation((int)IDS.ADAPTABLE_RPM)]
        AdaptiveDRP,

        [I18NInformation((int)IDS.REPEATER_8_CCO_TL_JOB_TYPE)]
        DaliDRP,

        [I18NInformation((int)IDS.REPEATER_8_CCO_TL_VALUE)]
        EcoDRP,

        /// <summary>
        /// DMX512 (value 14) is the only member here with no I18NInformation attribute.
        /// </summary>
        DMX512,

        [I18NInformation((int)IDS.VERSION_MANAGER_MULTI_FEED_0_TO_10_DRP)]
        MultiFeed0_10DRP = 15,
        // members named by 007, written here; numbers not in the first commit
        DLT_HUELIGHTS = 16,
        Dimming = 17,
        XP = 18,
        NONE = 19,
        ShadePowerSupply = 20,
        ARDIP = 21,
        CircuitBreaker = 22,
        RelayPanel = 23,
        ModularPowerRelayPanel = 24,
        QSRelayPanel = 25,
        QSDinRailRelayPanel = 26,
        SoftSwitchRelayPanel = 27,
        XPModule = 28,
        MotorModule = 29,
        FanModule = 30,
        // named by 033, written here; numbers not in the first commit
        ModularEnclosureV3Padded = 31,
        XplinkOrXpressModule = 32,
        // members named by 047, written here; numbers not in the first commit
        DimmingModule = 33,
        ECOModule = 34,
        ELVModule = 35,
        FanSpeedModule = 36,
        OnOffModule = 37,
        PluginAndBreakerModule = 38,
        QSN_HH_ELV = 39,
        RelayPowerModuleRPMDA10 = 40,
        TenVoltDimmingModule = 41,
        VLedModule = 42
    }
}
