/*
 * Names each device family as a byte; most members carry an I18NInformation attribute pointing at
 * their display text. A family gives meaning to a DeviceProduct code, because product codes repeat
 * from one group of products to the next. Values run upward in steps, but not all of them without
 * gaps.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum DeviceFamily : byte
    {
        /// <summary>
        /// Zero is the enum default, so a new field or default(DeviceFamily) reads as Unknown until
        /// it is assigned.
        /// </summary>
        [I18NInformation(I18NStrings.txt_Unknown)]
        Unknown = 0,

        [I18NInformation(I18NStrings.txt_Keypad)]
        Keypad = 1,

        [I18NInformation(I18NStrings.txt_GrafikEyeControlStation)]
        GrafikEye = 2,

        [I18NInformation(I18NStrings.txt_Shade)]
        Shade = 3,

        [I18NInformation(I18NStrings.txt_Dimmer)]
        Dimmer = 4,

        [I18NInformation(I18NStrings.txt_Repeater)]
        Repeater = 5,

        [I18NInformation(I18NStrings.txt_ControlInterface)]
        ControlInterface = 6,

        [I18NInformation(I18NStrings.txt_Tester)]
        Tester = 7,
        [I18NInformation(I18NStrings.txt_Processor)]
        Processor = 8,

        [I18NInformation(I18NStrings.txt_Dfc)]
        Dfc = 9,

        [I18NInformation (I18NStrings.DeviceFamily_PowerPanel)]
        PowerPanel = 10,
        [I18NInformation(I18NStrings.DeviceFamily_HVAC)]
        HVAC = 11,
        [I18NInformation(I18NStrings.DeviceFamily_OMX_KeyPad)]
        OMX_KeyPad = 12,
        [I18NInformation(I18NStrings.DeviceFamily_OMX_QSG)]
        OMX_QSG = 13,
        [I18NInformation(I18NStrings.DeviceFamily_OMX_IC)]
        OMX_IC =14,
        [I18NInformation(I18NStrings.DeviceFamily_DBI)]
        DBI =15,
        [I18NInformation(I18NStrings.DeviceFamily_PowerPanel_CS2)]
        PowerPanel_CS2 = 16,
        [I18NInformation(I18NStrings.DeviceFamily_OMX_AV)]
        OMX_AV =17,
        [I18NInformation(I18NStrings.DeviceFamily_OMX_096)] //WPD display
        OMX_096 =18,
        [I18NInformation(I18NStrings.DeviceFamily_EcoBallast)] //WPD display
        EcoBallast = 19,
        [I18NInformation(I18NStrings.DeviceFamily_Touchscreen)] //WPD display
        Touchscreen=20,
        /// <summary>
        /// The numbering skips from 20 to 22 and from 24 to 26. Casting the byte 21 or 25 to
        /// DeviceFamily gives a value with no member, and its ToString is just the number.
        /// </summary>
        [I18NInformation(I18NStrings.DeviceFamily_RF_RELAY_MODULE)]
        RFRelayModule = 22,
        [I18NInformation(I18NStrings.txt_Slider)]
        Slider = 23,
        [I18NInformation(I18NStrings.DeviceFamily_WIRELESS_TRANSMITTER)]
        WirelessTransmitter = 24,

        /// <summary>
        /// Legacy_GrafikEye and LightingDevice have no I18NInformation attribute, unlike the
        /// members around them.
        /// </summary>
        Legacy_GrafikEye = 26,
		LightingDevice = 27,
        
        /// <summary>
        /// LinePoweredPico uses the same text id as Keypad, so both show the same text even though
        /// their values, 28 and 1, differ.
        /// </summary>
        [I18NInformation(I18NStrings.txt_Keypad)]
        LinePoweredPico = 28,

        // The members that the catalogue (036) names.
        GrafikTLightingController = 29,
        ModuleControlled = 30,
        Multicontrol = 31,
        SeeTouch = 32,
        Wallstation = 33,
        Interface = 34,
        // members named by 007, written here; numbers not in the first commit
        GrafikT = 35,
        KeypadControlStationDevice = 37,
        HomeControl = 38,
        PanelInterfaceDevice = 39,
        Communications = 40,
        Undefined = 41,
        QSSliders = 42,
        RFMyRoomProducts = 43,
        PowrPakRF = 44,
        MRF = 45,
        Dvrf = 46,
        VISOR = 47,
        None = 48,
        Seeport = 49,
        AntennaControlStation = 50,
        PowPakZeroToTen = 51,
        Sunnata = 52,
        Nema = 53,
        Lighting = 54,
        OPT_1_Pro = 55,
        QS_Wireless = 56,
        DVNL_Repeater = 57,
        DaliWallstation = 58,
        QsRfControlStation = 59,
        Hybrid = 60,
        BelridorCca = 61,
        Sivoia = 62,
        RadioRa = 63,
        HomeWorks = 64,
        Energi = 65,
        Radio360 = 66,
        Dimming = 67,
        Derivator = 68,
        Any = 69,
        QSG = 70,
        Keypad_RF = 71,
        KeypadKitKeypad = 72,
        PowPakInverter = 73,
        PowPakInverterStackable = 74,
        VivePower = 75,
        System = 76,
        PCB = 77,
        QuantumSensor = 78,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        ControlStationDevice = 79,
        EchoLinkDevice = 80,
        Grafik = 81,
        HomeAutomationWirelessDevices = 82,
        KeypadSensor = 83,
        MqttRemote = 84,
        PresentationKey = 85,
        QSShadeDevice = 86,
        QuantumSystem = 87,
        RemoteControlKeypad = 88,
        Serena = 89,
        ShadeAccessory = 90,
        SivoiaQS = 92,
        WireControl = 93,
        WirelessDevice = 94,
        // members named by 047, written here; numbers not in the first commit
        BackboxMountedOccupancySensor = 95,
        BridgingDeviceGeneric = 96,
        BridgingDeviceSpecificPlugin = 97,
        DesignatedDeviceTypes = 98,
        Device = 99,
        Dimmer_local_neutral_selectable = 100,
        DimmersAndSwitches = 101,
        EclipseControlStation = 102,
        FanControl = 103,
        Handheld = 104,
        HybridRepeater = 105,
        InterfaceWired = 106,
        InterfaceWireless = 107,
        LampModule = 108,
        LedDriver = 109,
        Maestro = 110,
        OccSensorWireless = 111,
        Other_wired = 112,
        Pegasus = 113,
        PhantomModule = 114,
        PlugInModule = 115,
        PlugInTable = 116,
        PowPak = 117,
        PowerBooster = 118,
        PowerSupply = 119,
        QsWirelinkKeypad = 120,
        RF = 121,
        RadioRa3Obsf = 122,
        Radio_powr_savr = 123,
        Receptacle = 124,
        RegularBallast = 125,
        ShadeWireless = 126,
        SwitchingWired = 127,
        SwitchingWireless = 128,
        THERMOSTAT = 129,
        VCRX = 130,
        VariableComponent = 131,
        WirelessControl = 132,
        WirelessKeypad = 133,
        WirelessTimeClock = 134,
        Wireless_contact_closure = 135
    }
}
