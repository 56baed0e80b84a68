/*
 * Names the kinds of device that can sit at a control station location, and most members are tied
 * to a localized text id by their attribute. Most values are implicit, one more than the member
 * before, but explicit assignments jump ahead or drop back. The gaps this leaves (51, 56, 58 to
 * 63, 72, 74 to 79, 90 to 95 and 112) have no member. Inserting a new member before an explicit
 * value renumbers every member between it and that value.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Device type enumeration indicates the type of the control station
    /// device installed at a given location.
    /// </summary>
    public enum DeviceType
    {
        [I18NInformation(871)]
        Unknown,

        [I18NInformation(872)]
        OmxKeypad,

        [I18NInformation(873)]
        OmxGRAFIKEye,

        [I18NInformation(874)]
        OmxRS232,

        [I18NInformation(875)]
        OmxDbi,

        [I18NInformation(1551)]
        PowerPanel,

        [I18NInformation(1552)]
        QS,

        [I18NInformation(1807)]
        OmxAV,

        [I18NInformation(1870)]
        Omx96,

        /// <summary>
        /// Has no attribute, so this member (value 9) has no text id.
        /// </summary>
        BallastDevice,

        [I18NInformation(3059)]
        EcoSystemKeypad,

        [I18NInformation(3283)]
        OmxCco8,

        [I18NInformation(3284)]
        OmxWci,

        //Radio RA2
        [I18NInformation(6197)]
        RadioRA2,

        [I18NInformation(12178)]
        QSKeypad,
        
        [I18NInformation(12179)]
        QSGrafikEye,

        [I18NInformation(12180)]
        QSShade,

        [I18NInformation(12181)]
        QSEsn,

        [I18NInformation(12182)]
        QSIO,

        [I18NInformation(12183)]
        QSNwk,

        [I18NInformation(12184)]
        QSDmx,

        [I18NInformation(12185)]
        QSShadePowerSupply,
        
        [I18NInformation(12186)]
        QSIREye,

        [I18NInformation(12187)]
        Qsm,
        
        [I18NInformation(12378)]
        QSKeyswitch,

        /// <summary>
        /// These two take 25 and 26 implicitly and have no text ids.
        /// </summary>
        MI,
        DynamicKeypad,

        PhantomKeypad = 29,

        /// <summary>
        /// Set explicitly to 0xFE, which is 254, far above every other member; a member declared
        /// after it with no value of its own would get 255.
        /// </summary>
        [I18NInformation(12188)]
        Processor = 0xFE,

        /// <summary>
        /// The explicit 27 drops the numbering back below 29, so the next member takes 28 and fills
        /// the slot between the 26 above and the 29 already used; the member after that is set to
        /// 30 explicitly.
        /// </summary>
        RFShade = 27,
        [I18NInformation(13847)]
        QSPlugInPowerSupply,

        [I18NInformation(15597)]
        WallboxPowerModule = 30,

        [I18NInformation(16239)]
        HVACController,

        [I18NInformation(17272)]
        ESNProgrammingInterface,

        [I18NInformation(17609)]
        PowPakPlugin,

        [I18NInformation(17433)]
        PowPakCCO,

        [I18NInformation(17608)]
        PowPakRelay,
        
        [I18NInformation(17615)]
        PowPakEco,

        H48DimmerDevice,

        [I18NInformation(20368)]
        WiredDimmer,
        JMRF_PowPak_0_10V,

        [I18NInformation(20600)]
        HWQ_WCI,

        [I18NInformation(21463)]
        SPICard,

        [I18NInformation(21931)]
        StandaloneWirelessDimmer,

        [I18NInformation(21941)]
        StandaloneWirelessSwitch,

        [I18NInformation(22268)]
        Q96QedShadeIntegrator,

        [I18NInformation(22269)]
        Qed,

        [I18NInformation(22569)]
        QSSlider,

        [I18NInformation(23519)]
        RFRelayModule,

        [I18NInformation(24050)]
        RFCCOModule,
        [I18NInformation(24081)]
        RFZeroToTenVoltsModule,

        [I18NInformation(24792)]
        HWIKeypad,
        /// <summary>
        /// Set explicitly to 52 after 50, so 51 has no member; the next three members are 53 to 55.
        /// </summary>
        [I18NInformation(24777)]
        PowPakZeroToTen = 52,

        DMXInputDevice,

        [I18NInformation(24836)]
        HomeownerKeypad,

        [I18NInformation(25286)]
        GrafikTDevice,
        [I18NInformation(30206)]
        QSDmxOutput = 57,

        /// <summary>
        /// Set explicitly to 64; the seven members after it run from 65 to 71.
        /// </summary>
        [I18NInformation(26091)]
        PalladiomKeypads = 64,
        HVACCoolMaster,
        HVACCoolMasterNet,
        HVACHeatMiserWifi,
        HVACHeatMiserRS485,
        HVACBelridorThermostat,
        HVACSchneider,
        GrafikTKeypad,

        [I18NInformation(2938)]
        Stanza = 73,

        /// <summary>
        /// Set explicitly to 80; the members after it run from 81 to 89 before the jump to 96.
        /// </summary>
        [I18NInformation(18527)]
        QSTimeclock = 80,

        [I18NInformation(20284)]
        H48DimmerInterface,
        VoiceCommandKeypad,
        ViveReceptacle,

        HVAC_MITSUBISHI,
        HVAC_LG_PG_DRY,
        HVAC_GENERIC,
        HVAC_COOLPLUG,
        HVAC_COOLMASTER_1_DEG,
        ResidentialSchneider,
        GXI3500Series = 96,
        GXI3100Series,
        HWIWPM,
        GRXMR,
        GRXIA,
        PowPakDali =101,
        LimelightRadioModule = 102,
        LegacyOblaniaX2Keypad = 103,
        LegacyOblaniaN3 = 104,
        OblaniaDevice = 105,
        [I18NInformation(33375)]
        ViveInlineDimmer = 106,
        AlisseKeypad = 107,
        PowPakPhaseControl = 108,
        InlineFanControl = 109,
        ViertiKeypad =110,
        ViertiHybridKeypad,
        /// <summary>
        /// Set explicitly to 113 after 111, so 112 has no member; the last member is 114.
        /// </summary>
        ViertiHybridSwitch=113,
        RFIO=114,
        // members named by 007, written here; numbers not in the first commit
        ECOHUSAENCLOSEDNONDIMMING = 0xFF,
        TableTopSeetouch = 0x100,
        None = 0x101,
        OmxGrafikEyeControl = 0x102,
        QuantumLCPControlStationType = 0x103,
        TimeClockRetractive = 0x104,
        MultiLoadRemote = 0x105,
        TimeClockSLC = 0x106,
        GrafikT = 0x107,
        Keyed_Input = 0x108,
        GRX_Passive = 0x109,
        ApartmentSwitch_NonFourPack = 0x10A,
        Keypad = 0x10B,
        Translator = 0x10C,
        PowerSupplyPanel = 0x10D,
        SQShadeAdapter = 0x10E,
        Dc_Module = 0x10F,
        Fortissimo = 0x110,
        PowPak = 0x111,
        PowPakFC = 0x112,
        TouchDimmer = 0x113,
        EnclosureInterface = 0x114,
        aseTouchScreen = 0x115,
        TouchScreenDevice = 0x116,
        TouchScreenSeeTouchDevice = 0x117,
        SceneSelectModuleDevice = 0x118,
        BALLAST_LFCL = 0x119,
        GLOBALPRISMBALLAST_LFCL = 0x11A,
        MasterKeypad = 0x11B,
        GrafikEye = 0x11C,
        // members named by 007, written here; numbers not in the first commit
        Oblania = 0x11D,
        // members named by 014, written here; numbers not in the first commit
        WhiteTune_ = 0x11E,
        // named by 021's control-station display; numbers not in the first commit
        GrafikEyeFour = 287,
        GrafikEyeQuantum1 = 288,
        GrafikEyeQuantum2 = 289,
        GrafikEyeThree = 290,
        IR_PILED = 291,
        IR_SEETOUCH_LED_KEYPAD = 292,
        KEYPAD_AND_KEYPADGROUPCONTROLLER = 293,
        KEYPAD_GRAFIKEYE = 294,
        MOMENTARY_CONTACT = 295,
        PRO_SERIES_FAST_KEYPAD_7_OR_5_BUTTON_W_LCD = 296,
        RF_HYBRID_SEETOUCH_KEYPAD = 297,
        RF_SEETOUCH_KEYPAD = 298,
        RF_SIDE_REPEATED = 299,
        RF_STANZA_1_INTERNAL = 300,
        SeeTouch = 301,
        Sensor = 302,
        TouchTuneModule = 303,
        WallStation = 304,
        // named by 033, written here; numbers not in the first commit
        Dimmer = 0x131,
        EnergyModule4 = 0x132,
        H48QEDWiredCrestronInterface = 0x133,
        H48WiredDimmer = 0x134,
        ModularInterface = 0x135,
        PowPakModuleDMX = 0x136,
        RPDIN = 0x137,
        RPDOUT = 0x138,
        // members named by 047, written here; numbers not in the first commit
        Button = 313,
        DRY_CONTACT = 314,
        DaliDevice = 315,
        DoorContactDevice = 316,
        DualCircuitOn_OffLoad = 317,
        GraficEyeQsEthernet = 318,
        GrafikEyeQS = 319,
        InFloor_Seetouch_Gesture = 320,
        Link = 321,
        NonAutomaticHoldingFixture = 322,
        RD2 = 323,
        Virtual = 324,
        WallDimmer38 = 325,
        WiredDimmerH48 = 326,
        Wiser8ConnectionShadeGW21 = 327
    }
}
