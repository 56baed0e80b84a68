/*
 * Lists every kind of control station device the design tool can place, and the attribute on each
 * member ties it to a localized text id. Most members take their number implicitly as one more
 * than the member before, so the values run up from 0 with a few explicit resets. Inserting a
 * member partway down renumbers every member after it, up to the next explicit value. Several
 * members share one text id and so show the same localized text, while members with no attribute
 * have no text id at all.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum ControlStationDeviceType
    {
        /// <summary>
        /// Unknown is first and has no assigned value, so it is 0, and a default value of this type
        /// reads as Unknown.
        /// </summary>
        Unknown,
        [I18NInformation(9372)]
        Maestro,

        [I18NInformation(9373)]
        MaestroTableTop,

        [I18NInformation(9374)]
        MaestroRemote,

        [I18NInformation(9375)]
        SeeTouch,

        [I18NInformation(9376)]
        SeeTouchTableTop,

        [I18NInformation(9377)]
        HybridSeeTouch,

        [I18NInformation(9378)]
        LightsPICO,

        [I18NInformation(9579)]
        VisorControlTransmitter,

        [I18NInformation(9380)]
        StandaloneSwitch,

        [I18NInformation(9381)]
        GrafikEyeQS,

        [I18NInformation(9382)]
        SivoiaQSShade,

        [I18NInformation(9383)]
        VacancySensor,

        [I18NInformation(9384)]
        Receptacle,

        [I18NInformation(9385)]
        DimmableReceptacle,

        [I18NInformation(9386)]
        DimmableLampPlug,

        [I18NInformation(9387)]
        PortFrame,

        [I18NInformation(9388)]
        Connector,

        [I18NInformation(9389)]
        Repeater,

        [I18NInformation(9578)]
        VisorControlReceiver,

        /// <summary>
        /// Uses the same text id as the member numbered 7, so both show the same localized text;
        /// the member numbered 85 further down reuses it too.
        /// </summary>
        [I18NInformation(9378)]
        ShadesPICO,

        [I18NInformation(9383)]
        OccupancySensor,

        [I18NInformation(9374)]
        MaestroRemoteDimmer,

        [I18NInformation(9374)]
        MaestroRemoteSwitch,

        [I18NInformation(11372)]
        BlankDevice,

        [I18NInformation(12594)]
        PlugInDimmer,

        [I18NInformation(12595)]
        PlugInSwitch,

        [I18NInformation(3059)]
        EcoSystemKeypad,

        [I18NInformation(12155)]
        QSIREye,
        
        [I18NInformation(12683)]
        PowerPack,

        [I18NInformation(13285)]
        TemperatureSensor,

        [I18NInformation(13138)]
        HeatingVentilationAirConditioningController,
        [I18NInformation(13338)]
        PhantomKeypad,

        [I18NInformation(13268)]
        SeeTempFahrenheit,

        [I18NInformation(13496)]
        DynamicKeypad,

        [I18NInformation(15548)]
        VenetianBlind,

        [I18NInformation(16399)]
        StandaloneDimmer,

        [I18NInformation(16511)]
        StandaloneDualControl,

        [I18NInformation(16512)]
        StandaloneRemoteDimmer,

        [I18NInformation(16513)]
        StandaloneRemoteSwitch,

        [I18NInformation(16514)]
        StandaloneDualRemoteControl,

        [I18NInformation(16711)]
        HoneywellThermostat,

        [I18NInformation(16919)]
        SeeTempCelsius,

        [I18NInformation(17780)]
        CellularShade,

        [I18NInformation(18527)]
        QSTimeclock,

        [I18NInformation(19854)]
        MaestroOccupancyDimmer,

        [I18NInformation(19855)]
        MaestroVacancyDimmer,

        [I18NInformation(19856)]
        MaestroOccupancySwitch,

        [I18NInformation(19857)]
        MaestroVacancySwitch,

        [I18NInformation(20600)]
        WallboxClosureInterface,

        [I18NInformation(12377)]
        QSKeyswitch,

        [I18NInformation(13375)]
        SignatureSeries,

        [I18NInformation(20872)]
        Architrave,

        [I18NInformation(20873)]
        LargeButtonArchitrave,

        [I18NInformation(20919)]
        StairwellFixture,

        [I18NInformation(21060)]
        StandAloneTimer,

        [I18NInformation(21061)]
        DualDimmerTimerControl,

        [I18NInformation(20160)]
        RFShadowSensor,

        [I18NInformation(21931)]
        StandAloneWirelessDimmer,

        [I18NInformation(21941)]
        StandAloneWirelessSwitch,

        [I18NInformation(22298)]
        HWIKeyPad,

        [I18NInformation(22569)]
        QSSlider,

        [I18NInformation(22573)]
        HWIGrafikEye,

        /// <summary>
        /// Set explicitly to 65 but declared ahead of the 63 below, so declaration order here does
        /// not follow numeric order, and code that walks the members in order sees 65 before 63.
        /// </summary>
        [I18NInformation(14637)]
        GrafikEyeEco = 65,

        /// <summary>
        /// Set explicitly to 63, so the member after it takes 64. If this value were changed to 64,
        /// the next member would become 65 and duplicate the value above, and C# accepts that
        /// without error.
        /// </summary>
        [I18NInformation(14652)]
        GrafikEyeDali = 63,

        [I18NInformation(15614)]
        WallboxPowerModule,

        /// <summary>
        /// Set explicitly to 66, so the numbering resumes after the 65 above; the members after it
        /// run from 67 to 78.
        /// </summary>
        [I18NInformation(23039)]
        WPMDALI = 66,

        [I18NInformation(23519)]
        RFRelayModule,

        [I18NInformation(23072)]
        WPMEco,

        [I18NInformation(15548)]
        KilldeerShade,

        [I18NInformation(15548)]
        SoftSheerBlind,

        [I18NInformation(23697)]
        GodwitShade,

        [I18NInformation(24050)]
        RFCCOModule,
        [I18NInformation(24081)]
        RFZeroToTenVoltModule,


        [I18NInformation(15548)]
        TriathlonSoftSheer,

        [I18NInformation(25046)]
        HWIPhantomKeypad,

        [I18NInformation(24911)]
        DMXInputDevice,

        [I18NInformation(24960)]
        TwoBSwitch,

        [I18NInformation(15567)]
        Shade4Button,

        /// <summary>
        /// Its value is 80, set by the "= 80" on a later line; the member before it is 78, so 79
        /// has no member.
        /// </summary>
        [I18NInformation(24836)]
        HomeownerKeypad

        = 80,
        /// <summary>
        /// Takes 81 implicitly, and the numbering then goes up by one per member to 139 with no
        /// further resets.
        /// </summary>
        [I18NInformation(25328)]
        GrafikTDimmer,
        [I18NInformation(25328)]
        GrafikTSwitch,
        [I18NInformation(27559)]
        GrafikTRemoteDimmerSwitch,

        [I18NInformation(25433)]
        GrafikTSlider,
        /// <summary>
        /// Reuses the text id of the members numbered 7 and 20.
        /// </summary>
        [I18NInformation(9378)]
        LightShadePico,

        [I18NInformation(26676)]
        PalladiomThermostat,
        [I18NInformation(19856)]
        MaestroOccupancyDualCircuitSwitch,

        [I18NInformation(26970)]
        PalladiomKeypad,
        [I18NInformation(19856)]
        MaestroOccupancyDualCircuitPartialSwitch,
        [I18NInformation(18169)]
        ThirdPartyThermostat,


        [I18NInformation(9384)]
        ArchitecturalReceptacle,

        [I18NInformation(27836)]
        GrafikTHybridKeypad,

        [I18NInformation(9377)]
        CLHybridSeeTouch,
        /// <summary>
        /// Has no attribute, so this member (value 94) has no text id, unlike its neighbours; most
        /// members from 96 to 108 have none either.
        /// </summary>
        ThirdPartyReceptacle,
        [I18NInformation(28794)]
        CustomDevice,

        WallboxMaestroSensor,
        VoiceCommandKeypad,
        MomentarySwitch,
        PowerPackWithManualSwitch,
        ViveReceptacle,

        ThirdPartyDownStreamReceptacleGroup,
        ThirdPartyDownStreamReceptacle,

        [I18NInformation(29311)]
        HWQSPalladiomThermostat,

        NovaWallBoxDimmer,
        NovaWallBoxSwitch,

        DivaWallBoxDimmer,
        DivaWallBoxZeroToTenVoltDimmer,
        DivaWallBoxZeroToTenVoltDimmerWithPowerPack,

        [I18NInformation(9389)]
        AuxWirelessRepeater,
        [I18NInformation(30437)]
        GRXGrafikEye,
        [I18NInformation(30489)]
        GXIGrafikEye,

        [I18NInformation(30515)]
        InLineDimmer,
        [I18NInformation(30522)]
        InLineSwitch,


        /// <summary>
        /// This member and the next three reuse, in turn, the text ids of the members numbered 58
        /// and 59, so each shows the same text as one of those two.
        /// </summary>
        [I18NInformation(21931)]
        StandAloneWirelessDimmerSensor,

        [I18NInformation(21941)]
        StandAloneWirelessSwitchSensor,

        [I18NInformation(21931)]
        StandAloneWirelessVacancyDimmer,

        [I18NInformation(21941)]
        StandAloneWirelessVacancySwitch,
        [I18NInformation(31520)]
        OblaniaX2Keypad,

        [I18NInformation(32647)]
        MaestroCLProDimmer,
        AlisseKeypad,
        EuropeanPlugInDimmer,
        DartDimmer,
        DartSwitch,
        DartKeypad,
        ScarletMacawTouchScreenKeypad,
        DartAccessoryDimmer,
        DartAccessorySwitch,
        FanPico,
        DartHybridkeypad,
        RFDaylightingSensor,
        WLCU,
        SunnataFanControl,

        [I18NInformation(36833)]
        InLineFanControl,
        ViertiKeypad,
        ViertiHybridKeypad,
        Aviena,
        OccupancyTransmitter,
        ViertiHybridSwitch,
        DaylightTransmitter,
        /// <summary>
        /// Set explicitly to 145 after 139, which leaves 140 to 144 unused; the two members after
        /// it are 146 and 147.
        /// </summary>
        ViertiKeypad2C=145,
        ViertiHybridKeypad2C,
        ViertiHybridSwitch2C,
        // members named by 007, written here; numbers not in the first commit
        InternetProtocolGrafikT = 148,
        WAND = 149,
        MaestroWirelessWallModuleWithOccThermostatSensor = 150,
        WallStation = 151,
        DIscoveryQSGWDevice = 152,
        BallastSurfaceDimmer = 153,
        AlarmPanel_AIO_KeypadScreen = 154,
        GRAFIKEye_6000dualhubtoucheditor = 155,
        KeypadControlDesignStation = 156,
        SeeTouchKeypadPalladiomFull = 157,
        S08NGKVGwithFSwitchPalladiomFull = 158,
        S04KVGThermostatPalladiomFull = 159,
        MS04NGKVThermostatPalladiomFull = 160,
        MS08NGVG_2BTFSTPalladiomFull = 161,
        WallboxGrafikTminiDimmer = 162,
        GRAFIK_t_miniTwentyButton2 = 163,
        GrafikEye_miniDimmer = 164,
        TouchScreenHomePageLC15 = 165,
        GRAFIKEyeminiDimmerTEST = 166,
        ShortGrafikEyeCustomizableLowerStation = 167,
        P5_6Button_Vert = 168,
        P5_4Button_Vert = 169,
        P5_6Button_KEYPAD = 170,
        P5_6Button_ANT_CTRL_KEYPAD = 171,
        P5_Only = 172,
        P5_ANT_ONLY = 173,
        MS_115D = 174,
        MS_115S = 175,
        InterRoom = 176,
        GrafikTKeypadColumn = 177,
        GrafikTKeypadWallbox = 178,
        TouchscreenInVisor = 179,
        HuaShoNo40IRTardisControlStationDevice = 180,
        CASETA_WIRELESS_MOUNT = 181,
        RA3_WIRELESS_MOUNT = 182,
        Undefined = 183,
        Oblania = 184,
        SeeTouchKeypad = 185,
        UltraFlatAIM = 186,
        AsyncController = 187,
        DualLoadCoupler = 188,
        GraphicEyeGrafikT = 189,
        DesignerCollectionsSeeTouchMasterKeypadsB = 190,
        Ra3_Occwbdst = 191,
        GrafikT = 192,
        Darter = 193,
        RemoteDimmer = 194,
        RemoteSwitch = 195,
        Hybrid_RA3_Keypad_4 = 196,
        SeeTouch_QS_4_Button_Tabletop_Screen_Room_Controller = 197,
        EclipseControlStationDevice = 198,
        GrafikTouchscreenDeviceType = 199,
        GrafikPushbuttonKeypadDeviceType = 200,
        GrafikKeypadDeviceType = 201,
        StairwellControl = 202,
        DimPilot = 203,
        StairwellEntryDoorControl = 204,
        Terminal = 205,
        AssociatedComponent = 206,
        VirtualWorkspaceAreaControlStation = 207,
        LCD_Backlit_Keypad = 208,
        kl1WayLED = 209,
        AdvancedVisualControl = 210,
        ThermostatBacnet = 211,
        SeeTouch5B = 212,
        CcoLargeButtonKeypad = 213,
        FanCoilUnitController = 214,
        QSWS2_2Gang = 215,
        QSWS3_3Gang = 216,
        M1PoECI17ZIGBEEwCTRL = 217,
        M1PoECI17LUTRONCLEAR = 218,
        M1PoECI17ZIGBEEwCTRLMB = 219,
        M1PoECI17LUTRONCLEARMB = 220,
        M1_POE_HYBRIDKP = 221,
        M2_POE_HYBRIDKP = 222,
        M8_POE_HYBRIDKP = 223,
        M1_POE_EXEC_HYBRIDKP = 224,
        M2_POE_EXEC_HYBRIDKP = 225,
        M8_POE_EXEC_HYBRIDKP = 226,
        TURNABLE_DIMMER_PROXY = 227,
        CUSTOM = 228,
        PhantomKeypadWithClock = 229,
        RadioPLink = 230,
        DMXController = 231,
        LoadController = 232,
        GENERIC = 233,
        WALLBOX_DIMMER = 234,
        ClearConnectType = 235,
        Herschel = 236,
        FlipOverSlipOverMechanism = 237,
        HomeworksQsRfDart = 238,
        Fixture = 239,
        GRAFIK_T_G3_SeriesKeypad = 240,
        GarnetDWSMotionSensor = 241,
        CW3ButtonAlbioHvac = 242,
        WW3ButtonAlbioHvac = 243,
        VentById = 244,
        Ventait = 245,
        CW5ButtonAlbioHvac = 246,
        RetrofitADE = 247,
        RetrofitFRONTstage = 248,
        RetrofitPrograSeries = 249,
        RetrofitHomeWorks = 250,
        PowPakRetrofit = 251,
        PowPakAuxiliaryInputDeviceSidecar = 252,
        RetrofitSignatureSeriesShade = 253,
        RetrofitSignatureSeriesBlind = 254,
        RetrofitHomworks_FanSpeed = 255,
        RetrofitHomworks_LiftShade = 256,
        RetrofitHomworks_TiltShade = 257,
        WRL_HomeworksQSVeritas_SH = 258,
        RetrofitHomeWorks_GlobalDimmer = 259,
        RetrofitHomeWorks_SystemDevices = 260,
        EPP_EmergencyPowerPack = 261,
        SwitchedLighting = 262,
        ControlInterface = 263,
        DynamicMain = 264,
        SatelliteRepeater = 265,
        DartRfSeeTouchKeypad = 267,
        MSCNS002 = 268,
        Viertii5RARCS = 269,
        OccVac = 270,
        ArchitraveKeypadMount = 271,
        EnGrafikT = 272,
        QSWiredAccessPoint = 273,
        QSWiredKeypadInterface = 274,
        QSWiredRFGateway = 275,
        VirtualCentralUnit = 276,
        GRX_3 = 277,
        WallDimmer = 278,
        PalladiomThreeKeypadDoppio = 279,
        IRSensorConnectivityPicoControl = 280,
        KeypadAndTabletop = 281,
        QsPendant = 282,
        DMXInterface = 283,
        IntegratedReceptacleController = 284,
        WirelessOutOfBoxExperience = 285,
        QSWMhQSEController = 286,
        HydrawiseSW = 287,
        MaximaController = 288,
        MiteSwitchInput = 289,
        MiteOccupancySwitchInput = 290,
        WPS = 291,
        Unidentified = 292,
        WallStationHVAC = 293,
        MaestroDimmerAndSwitch = 294,
        MaestroEcoDimmerAndSwitch = 295,
        KeySwitch = 296,
        Palladiom = 297,
        MaestroWirelessCompanionDimmer = 298,
        MaestroWirelessCompanionSwitch = 299,
        DartAccessoryDimmerSensor = 300,
        DartAccessorySwitchSensor = 301,
        MaestroWirelessDimmerSensor = 302,
        MaestroWirelessSwitchSensor = 303,
        ClearConnectRFDimmerSensor = 304,
        NonUltrasonicSingleTechOccupancySensing = 305,
        Ecosensor = 306,
        ECOSYSTEMSensingUnit = 307,
        ECOSYSTEMSensingUnitAmbientLightSensor = 308,
        MiniEcoSystem = 309,
        VCRX = 310,
        VRX = 311,
        RadiorA2Sensor = 312,
        Rf2WayISeeSensor = 313,
        WirelessWallMountedOccupancySensor = 314,
        RadioPowrFlexWallBoxRA2Sensor = 315,
        DarDualTechnologyDaylightingSensor = 316,
        RRSSensor = 317,
        TIMECLOCK = 318,
        DmxInput = 319,
        StandalonePowerPackDuplex = 320,
        StandalonePowerPackSimplex = 321,
        OccupancySensorSingleChannel = 322,
        OccupancySensorDualChannel = 323,
        PowerPackSwitchedEntertainment = 324,
        PowPakFluorescentDimmingController = 325,
        PowPakFluorescentDimmingControllerEV = 326,
        FcbiEcoofluorSwitchedTripBulbXWay = 327,
        FcbiSfld6FluorescentSwitchedTripBulbXWay = 328,
        FcbiSfld6FluorescentSwitchedTripBulbXDaliWay = 329,
        FcbiSfld6FluorescentSwitchedTripBulbXZeroTen = 330,
        DivaNova1ButtonDimmerSwitch = 331,
        DivaNova2ButtonDimmerSwitch = 332,
        DivaNovaTtapDimmerSwitch = 333,
        SmartBridgeProControlStation2SceneDualPushbuttonInlineDimmer = 334,
        ViveCCI3WSwitch = 335,
        ViveCCI4WSwitch = 336,
        ViveCCI10VOccuPhotoSensor = 337,
        LcdNoDisplayBezel = 338,
        AtlasStairwell = 339,
        RemoteStation = 340,
        WeWire = 341,
        WirelessLed = 342,
        UniversalNorthAmericaLedDriver = 343,
        UniversalNorthAmericaLedDriverLowEnd = 344,
        WhiterockVirtualDisplay = 345,
        WhiterockTouchlink = 346,
        ScenographLcd = 347,
        WhiterockLedDriver = 348,
        LutronicEyePro = 349,
        WallBoxYPosError = 350,
        WallBoxXPos = 351,
        WallBoxXPosPalladiam = 352,
        WallBoxYPos = 353,
        WallBoxYTransverse = 354,
        WallBoxThreePos = 355,
        WallBoxThreeLowVoltageLed = 356,
        SanyoProjectorInterface = 357,
        WhiteRockReceiver = 358,
        WallBoxFourPos = 359,
        WallBoxFourPosTransverse = 360,
        WallBoxFourLowVoltageLed = 361,
        PowPakHighPowerFluorescentDimmingPanel = 362,
        PowPakMcNaughton347Or480VAcInput = 363,
        ZoomBox = 364,
        SeeTouchSmart1Button = 365,
        WallControlIRSensor = 366,
        SingleZoneDockingTablet = 367,
        ShadeRepeaterControl = 368,
        SRJ = 369,
        SRPS = 370,
        RQStationaryPicoRemote = 371,
        KQWirelessScene = 372,
        ViveWirelessReceptacle = 373,
        PROWWLKeywaySwitch = 374,
        RQMaestroWirelessWallMount = 375,
        RQMaestroWirelessTabletopBaseSmall = 376,
        RQMaestroWirelessTabletopBaseLarge = 377,
        SivoiaDimmerOccupancySensor = 378,
        HomeworksQSRAdvancedRemote = 379,
        ViveWirelessNode = 380,
        PhantomKeypadForHWI = 381,
        DivaButtonDimmerZero = 382,
        PowPakPluginSeetloRelayReceptacle = 383,
        HomeworksKeypad = 384,
        RadioRa3KeySwitchWired = 385,
        ControlStationDevice = 386,
        PanelDevice = 387,
        UnivesalInterface = 388,
        BallastInterfaceRetractableButtonStation = 389,
        SwitchLegController = 390,
        AwkTAP_Control_Interface = 391,
        RadioRAthena_6_Button_Controller = 392,
        QsSonosPaddles = 393,
        Pico = 394,
        Nitoo = 395,
        SolivaTslider = 396,
        QsExteriorWeatherproofSwitch = 397,
        ThermostatV4 = 398,
        GrafikTControlModule = 399,
        KSW_ZV_241 = 400,
        K_AF4R = 401,
        K_AF4 = 402,
        GrafikEyeUnit = 403,
        HwqsIrRepeater = 404,
        Fan = 405,
        GrafikTController = 406,
        Doorbell = 407,
        NotApplicable = 408,
        TwoButtonDimmingOrSwitchThst = 409,
        FanDimmerControl = 410,
        NYOrSetwGrafikTHybridKeypad = 411,
        NYOrSetwGrafikTPro = 412,
        // members named by 009, written here; numbers not in the first commit
        DivaDimmerAndVent = 413,
        // named by 058, written here; numbers not in the first commit
        Antelope = 414,
        Athena = 415,
        BlankDesigner = 416,
        CCBRL = 417,
        CCTTouchScreen = 418,
        CKIT_L = 419,
        ColorVue = 420,
        D2KeypadStationType1 = 421,
        DIVA1V10DIMMER = 422,
        DIVADIMMER1 = 423,
        DIVADIMMER2 = 424,
        DIVASWITCH = 425,
        EasyConnect = 426,
        EcoGiveAndGoNooK = 427,
        EcoMaestroWirelessDimmerSwitchSensor = 428,
        EcoMaestroWirelessSwitchSensor = 429,
        EcoWallControlMaestroWirelessDimmerSwitchSensor = 430,
        GiveAndGoNooK = 431,
        HybridEcoSystemQSCI = 432,
        HybridRotaryMicroCI = 433,
        IREye = 434,
        IconPC_SSD_1ch_1ch = 435,
        InvertedAntelope = 436,
        LatchedECO = 437,
        MaintainedECO = 438,
        MeterTaggingMicroCI = 439,
        MirraInsertKeypad = 440,
        MirraKeypad = 441,
        NOVATSTARDIMMER = 442,
        NOVATSTARSWITCH = 443,
        NonInsertMomentarySwitch = 444,
        OrbitBluePicoHybrid = 445,
        PalladiomArchitrave5 = 446,
        PalladiomArchitrave9 = 447,
        PalladiomMaestro = 448,
        PalladiomMaestroSwitch = 449,
        PalladiomSquareFourButton = 450,
        PicoInterface = 451,
        PowerModuleNHKYS = 452,
        QSIA = 453,
        RealTouchRadioPowr = 454,
        SWIRG = 455,
        SafeLight = 456,
        SeeTouchKeyswitch = 457,
        Seetouch_Euro2 = 458,
        ShadeGrafikTranslatedGlassSlider = 459,
        SignalLinkSlider = 460,
        SignatureShowcase = 461,
        SliderGroupMicroCI = 462,
        SphereRCP = 463,
        StandAloneMaestroDimmer = 464,
        StandAloneMaestroSwitch = 465,
        Switch = 466,
        SwitchGroupMicroCI = 467,
        SwitchMicroCI = 468,
        TouchscreenKeypad = 469,
        TwoButtonMaestroSwitch = 470,
        Vive = 471,
        VivePlus = 472,
        Vivi = 473,
        WCI = 474,
        WallStationProx = 475,
        WandAntennaInterface = 476,
        WirelessKey4Button = 477,
        WirelessThermostat = 478,
        // named by 058, written here; numbers not in the first commit
        PdmIntSgσ = 479,
        PdmThermostatσ = 480,
        // named by 018's realistic controls; numbers not in the first commit
        GRAFIKEYE_CONTROL = 481,
        Grafik_Eye_Color_Touch = 482,
        // named by 058, written here; numbers not in the first commit
        ArchitraveKeypad = 481,
        AvienaCosi = 482,
        ControlClosureOutput = 483,
        HIREfseKeypad = 484,
        HIREsiaSeTouch = 485,
        HomeWorksQSPalladiomThermostat = 486,
        KeypadWithInvertedGraphicBackgrounds = 487,
        KeypadWithInvertedTextFigureBackgrounds = 488,
        LowVoltageAreaController = 489,
        LowVoltageAreaControllerRetractive = 490,
        LowVoltageAreaControllerSlider = 491,
        MacawBPMS2 = 492,
        MacawBPS2 = 493,
        MultiPurposeTrigger = 494,
        OnQControl = 495,
        PalladiomSliderKeypad = 496,
        RelayOutput = 497,
        RetractiveSlider = 498,
        ScarletMacawBPMS2 = 499,
        ScarletMacawPalladiom = 500,
        SeeTouchPalladiomKeypads = 501,
        SeeTouchPalladiomKeypadsCCO = 502,
        SeeTouchTabletopCCO = 503,
        SeeTouchXBevelClear = 504,
        SeeTouchYoke = 505,
        Shade4ButtonControl = 506,
        SliderControl = 507,
        ZeroTenOutput = 508,
        // named by 033, written here; numbers not in the first commit
        AdhesivePersonalityCardFrame = 509,
        Alien = 510,
        AuxRepeater = 511,
        AvienaPico = 512,
        BridgeForAccessoryKeypadPalladiom = 513,
        CommandPoint = 514,
        ContactClosureInputDevice = 515,
        CustomLightControl = 516,
        DMXInterface_Slider = 517,
        DMXSceneController = 518,
        DaliDimmerInterface_Switch = 519,
        DivaDimmer = 520,
        DivaDimmerWithMaestroPowerPack = 521,
        DoubleDuplexCasetaWireless = 522,
        DynamicKeypadLH = 523,
        EcosystemSensorReceptacle = 524,
        EncorePicoKeypad = 525,
        EnerShadeAnywhereTwoWayInterface = 526,
        GrafikEye3Channel = 527,
        GrafikEyeControl = 528,
        GrafikEyeKeySwitch = 529,
        GrafikEyeShadeTouchScroller = 530,
        GrafikTControlStationDevice = 531,
        GrafikTPicoKeypad = 532,
        Grafik_Eye_Q_Filter = 533,
        HWIDryContactKeypad = 534,
        HWIKeySwitchInterface = 535,
        HWIPalladiomCompanionKeypad = 536,
        HomeWorksHomeownerKeypad = 537,
        HomeWorksMDimmer = 538,
        HomeworksHomeworksDKit = 539,
        HoneywellHVACZoneInterface = 540,
        HybridWallstationKeypad = 541,
        HybridWallstationPro = 542,
        ICI = 543,
        IndependentControlStation = 544,
        KeypadSingleGang = 545,
        KeypadSingleGangTabletop = 546,
        KeypadSmartBridge_Belrolix = 547,
        KeypadWallMountedHarbor = 548,
        LEFB3_LightPico = 549,
        MaestroWaveDimmer = 550,
        MaestroWirelessDimmer = 551,
        MaestroWirelessSwitch = 552,
        Nobody = 553,
        PICOLightButton = 554,
        PaladiomFiveButtonGroupingColorTune = 555,
        PaladiomFiveButtonOffsetColorTune = 556,
        PaladiomTenButtonGroupingColorTune = 557,
        PaladiomThreeButton = 558,
        PaladiomTwoButton = 559,
        PalladiomAirbornePresenceSensor = 560,
        PalladiomArchitraveBeadedEdgeKeypad = 561,
        PalladiomArchitraveOutlineKeypad = 562,
        PicoLowVoltageRemote = 563,
        PowerEntryInterfaceKeypad = 564,
        QsmRemoteTempSensor = 565,
        QsmTempSensor = 566,
        QuantumProcessor = 567,
        QuantumVisor = 568,
        RadioMasterRepeater = 569,
        RadioPoweredDimmer = 570,
        RadioRa2Select = 571,
        RadioRa3Processor = 572,
        RemoteKeypadCommissioned = 573,
        RemoteKeypadSelectorCommissioned = 574,
        RnRRepeater = 575,
        SO4PJ = 576,
        SRSE_ShadePico = 577,
        SeeLoopk8 = 578,
        SeeSnapTempDigital = 579,
        SeeTouchGrafikEye = 580,
        SeeTouchWallPanel = 581,
        SerenaColorShadePICO = 582,
        SerenaMotorizedShadeInterface = 583,
        SingleDoubleGangTapeTabletop = 584,
        SingleDoubleGangTapeTabletoprHarbor = 585,
        SingleWeatherproof = 586,
        SmartLampDimmer = 587,
        SwivlMini = 588,
        T8OGK = 589,
        T8OGKD = 590,
        T8OGKD2 = 591,
        T8OGKDFGQ = 592,
        T8VRMKDFQXX = 593,
        TaskTunableCommercialWallDimmer = 594,
        TernaryTouchScreenInstalledWithNCB = 595,
        VaseHWI = 596,
        WirelessThermistorSensor = 597,
        ZeroTo10VoltControl = 598,
        // named by 018, written here; numbers not in the first commit
        AAM30 = 599,
        ActiveRelayAccessory = 600,
        AlessiSpxSimulator = 601,
        Anaheim_0_10V_MotorBallastControl = 602,
        Anaheim_Dimmer0To10V = 603,
        Anaheim_DimmerSwitch = 604,
        ArvadaRFInterface = 605,
        BlackDimmer = 606,
        BlackDimmer2Pole = 607,
        BlackDimmer6Pole = 608,
        BlackSwitch2Pole = 609,
        BlackSwitch6Pole = 610,
        CA3InLineDimmer = 611,
        CA3RetrofitModule = 612,
        CCOMomentarySwitch = 613,
        CcoModule0To10V = 614,
        CcoRelayDry = 615,
        CeilingMountedOccupancySensor = 616,
        CustomControlStation = 617,
        Da2HybridKeypad = 618,
        Da2Keypad = 619,
        DimmerModule = 620,
        DimmerModuleSt = 621,
        EcosystemOnDemandKeypad = 622,
        Edco = 623,
        FourShadeKeypad = 624,
        Gen3SpaceSensorT = 625,
        GenericControlStation = 626,
        GrafikTModule1 = 627,
        GrafikTModule2 = 628,
        GrafikTModule3 = 629,
        GrafikTModule4 = 630,
        GraftikHybrid = 631,
        HWISeeTouchModel = 632,
        HWQSPalladiomTemperatureControlStation = 633,
        Hc2Keypad = 634,
        HwiGraphicEyeAc = 635,
        InfraredRemoteClosureRepeater = 636,
        LaunchpadDaylightHybridKeypad = 637,
        LaunchpadDaylightKeypad = 638,
        LaunchpadHybridKeypad = 639,
        LaunchpadKeypad = 640,
        LaunchpadL2HybridKeypad = 641,
        LaunchpadL2HybridOccSwitch = 642,
        LightLevelPico = 643,
        LocalSwitch = 644,
        MaestroDimmer = 645,
        MaestroElvDimmer = 646,
        MaestroFanControl = 647,
        MaestroSwitch = 648,
        MaevonWireFreeShade = 649,
        MaevonWirelessShade = 650,
        Maien = 651,
        MasterVisorCCAH = 652,
        MotorBallastControl = 653,
        NONE = 654,
        NovaT1 = 655,
        OpenspaceOneSensor = 656,
        PalladiomAccessories = 657,
        PalladiomTemperatureControlStation = 658,
        PalladiomThermostatControlStation = 659,
        Phantom = 660,
        PhotoCell = 661,
        PowerModule = 662,
        PowerPakDimmer = 663,
        PowerPakRelay = 664,
        PowerPakSwitch = 665,
        PseudoControlStation = 666,
        PseudoThermostat1 = 667,
        PseudoThermostat3 = 668,
        QSGraphicEyeControlStationAc = 669,
        QSSetBackController = 670,
        QSShadingGroup = 671,
        QSSoftSwitchSS = 672,
        QSSwitch = 673,
        QsGraphicEfiLuvHwi = 674,
        RA3InLineDimmer = 675,
        RA3RetrofitModule = 676,
        RA_Blind_IG = 677,
        RA_Blind_RR = 678,
        RA_Blind_RR_LP = 679,
        Ra3DT = 680,
        Ra3LW = 681,
        SEETOUCH_ARCH_RECEPTACLE_SPECIAL_CASE = 682,
        SSta_PLC_HEAT = 683,
        Sc_01 = 684,
        Sc_81 = 685,
        SeeTemp = 686,
        SeeTempEuropean = 687,
        SeeTempInwall = 688,
        Ss_4c = 689,
        Ss_7a = 690,
        Ss_7b = 691,
        Ss_7c = 692,
        Sta_4Btn_Shade = 693,
        Sta_CeilingOccupancyReceptacle = 694,
        Sta_CeilingOccupancyWallSwitch = 695,
        Sta_ClosureInterface = 696,
        Sta_Darter3ButtonHybridKeypad = 697,
        Sta_Darter3ButtonKeypad = 698,
        Sta_DarterBacklightSwitch = 699,
        Sta_DarterInterrupt = 700,
        Sta_DarterInterruptAndLed = 701,
        Sta_DarterSwitch = 702,
        Sta_DarterTeleDimmer = 703,
        Sta_Dimmer = 704,
        Sta_DivaWallboxSevenButton = 705,
        Sta_DivaWallboxSixButton = 706,
        Sta_DivaWallboxThreeButton = 707,
        Sta_EcoSystem = 708,
        Sta_FC_Repeater_Switch_Plus_Relay = 709,
        Sta_Fan = 710,
        Sta_GenericDevice = 711,
        Sta_GenericSerialInterface = 712,
        Sta_GrafikEye = 713,
        Sta_GrafikTHybridKeypad = 714,
        Sta_HWIPowerPack = 715,
        Sta_HwqsPalladiomThermostat = 716,
        Sta_LS_Dimmer_Fluorescent_Linestate = 717,
        Sta_LS_Switch_Fluorescent = 718,
        Sta_LS_Switch_Incandescent = 719,
        Sta_LightingDevice = 720,
        Sta_MaestroELV = 721,
        Sta_MaestroELVDimmer = 722,
        Sta_MaestroFV = 723,
        Sta_MaestroFVDimmer = 724,
        Sta_MaestroFan = 725,
        Sta_MaestroPsdDimmer = 726,
        Sta_MaestroPsdMotor = 727,
        Sta_MaestroPsdSwitch = 728,
        Sta_MaestroRFWallMountTwoPos = 729,
        Sta_MaestroRelay = 730,
        Sta_MaestroSingleChannelDimmer = 731,
        Sta_MaestroTabletop = 732,
        Sta_MaestroWireless = 733,
        Sta_NovaWallboxLdBacklit = 734,
        Sta_NovaWallboxOled = 735,
        Sta_NullStationDevice = 736,
        Sta_OK2TalkUnknown = 737,
        Sta_PLCBallast = 738,
        Sta_PLC_DIM_Ballast = 739,
        Sta_PPS_Connedted = 740,
        Sta_PPS_Hardwired = 741,
        Sta_PSDGenericInterface = 742,
        Sta_PalladiomTempSensor = 743,
        Sta_PalladiomThermostat = 744,
        Sta_Palladiom_Accessory = 745,
        Sta_PicoHomeLightingControl = 746,
        Sta_PicoRemote = 747,
        Sta_PicoSmartRemote = 748,
        Sta_PicoWireless = 749,
        Sta_QSHFScreen = 750,
        Sta_QSHVAC_Interface = 751,
        Sta_QSKeyswitch = 752,
        Sta_QSLocalGatewayServer = 753,
        Sta_RFAccessory = 754,
        Sta_Relay = 755,
        Sta_RssTouchscreen = 756,
        Sta_SeeConnectLowVoltageKeypad = 757,
        Sta_SeeConnectOpenLoopKeypad = 758,
        Sta_SeeTouchGRXKeypad = 759,
        Sta_ServiceMonitor = 760,
        Sta_Shade = 761,
        Sta_StairwellFixture = 762,
        Sta_TTK = 763,
        Sta_Undefined = 764,
        Sta_ViertHybridSwitch = 765,
        Sta_ViertiSevenButtonHybridKeypad = 766,
        Sta_ViertiSevenButtonKeypad = 767,
        Sta_ViertiThreeButtonHybridKeypad = 768,
        Sta_ViertiThreeButtonKeypad = 769,
        Sta_VisorControlDarterMobile = 770,
        Sta_VisorControlReceiver = 771,
        Sta_VisorControlTransmitterKeychain = 772,
        Sta_Wallbox_CCO_Switched_Module = 773,
        Sta_Wallbox_Zero_To_Ten_Module = 774,
        Sta_msMaestro = 775,
        Sta_seeTemp = 776,
        SvcPhantom = 777,
        SvisorPico = 778,
        SvisorRxModule = 779,
        SwitchModule = 780,
        SwitchModuleSt = 781,
        SwitchModuleWallBox = 782,
        TenVoltsMatrixDimmer = 783,
        TenVoltsMatrixInAddress = 784,
        TenVoltsMatrixSwitch = 785,
        ThePlugIn = 786,
        ThermostatInterface = 787,
        ThermostatKeypad = 788,
        ThirdPartyDownstreamOrReceptacle = 789,
        TouchScreenModel = 790,
        TwoWayControl = 791,
        UniversalSwitch = 792,
        UniversalSwitchRf1Dsw = 793,
        UniversalSwitchRf3Dsw = 794,
        UniversalSwitchSS = 795,
        VenetianBlindInterface = 796,
        VisorControl56ButtonRemote = 797,
        ViveSimpleRemote = 798,
        WorkflowStationArchitrave = 799,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        OrCanvas = 800,
        WirelessControlHoldingDevice = 801,
        // members named by 047, written here; numbers not in the first commit
        ACPartNumber = 802,
        ApolloInBallast = 803,
        BarixKeypad = 804,
        BridgeDevice = 805,
        C2PicoXSeriesTabletop = 806,
        ColeCoexSwitchUsingDali2 = 807,
        ContactClosure = 808,
        ControlLinkMainRepeater = 809,
        ControlStation360030 = 810,
        DarterHybrid = 811,
        DeltaO2 = 812,
        Deprecated_ExtenderBase_2 = 813,
        DesignerHWProcessor = 814,
        DomesticButton = 815,
        DynaLinkLinkController = 816,
        Dynamic = 817,
        ECAMKP8 = 818,
        EdisonClassic = 819,
        EurostyleBSAMF = 820,
        ExtenderBase = 821,
        FanControl = 822,
        FanSpeedControl = 823,
        GRAFIKEYE_INTERFACE = 824,
        GRAFIKT_eye_QS = 825,
        GrafikTSlab = 826,
        GreenPanelRouter = 827,
        HOMEOWRKS_ILLUMINATION_WALL_STATION = 828,
        HVAC = 829,
        HWI = 830,
        HWQS = 831,
        HWQSWS = 832,
        HWQS_XWMRT1 = 833,
        HomeknnectRemoteGateway = 834,
        HwPhantomDimSwitch = 835,
        HybridPico = 836,
        Ivo = 837,
        Keypad = 838,
        KeypadInMRCoveRDistributedMGSE = 839,
        LHWKRP2_12B = 840,
        LVAbrusShadeInterface = 841,
        MasterRemote = 842,
        MasterVive = 843,
        MasterWirelessDimmerSwitchSensorGwattARUP = 844,
        MaxScene = 845,
        MaxScene10Button = 846,
        MaxScene5Button = 847,
        Maxim = 848,
        ModbusSoftbutton = 849,
        MyRoomLoads = 850,
        OblaniaKeypad = 851,
        OutdoorKeypad = 852,
        P7K924HV = 853,
        PaddlePanelDimmer2BandWS = 854,
        PalladiumEnergyTouch = 855,
        PalladiumEnergyTouchWithNightLight = 856,
        PalladiumSeries = 857,
        PhantomKeypadEcosystem = 858,
        PhaseControlBridgeDevice = 859,
        Pico4ButtonWithRemoveButton = 860,
        PicoCarVisor = 861,
        PicoLoadController = 862,
        PicoPedestal = 863,
        PicoRBLED1 = 864,
        PicoTabletop = 865,
        PicoWallMount = 866,
        Picoduo10kbd = 867,
        PorterStation = 868,
        PowConLowVoltageInput = 869,
        PowPak495 = 870,
        PowPakWirelessRemote = 871,
        PowerPak = 872,
        PowerUpModule = 873,
        QS = 874,
        QSNWK = 875,
        QSPSD = 876,
        QSWCCI = 877,
        QSWSU = 878,
        QsMainRepeaterDinMounted = 879,
        QsgLobbyPanel10B = 880,
        QsgLobbyPanel2B = 881,
        QsgLobbyPanel5B = 882,
        QsrSeetouch2Button4Style = 883,
        QuantumControlStation = 884,
        RF8SERPowerModule = 885,
        RMWallStation = 886,
        Ra3ParalleledSwitchInterface = 887,
        Ra3RFProcessor = 888,
        Ra3Transmitter = 889,
        RadioRa3Repeater = 890,
        RadioSeeTouch = 891,
        ReceptacleWithUsb = 892,
        RhythmSeeTouch = 893,
        RiseHybridKeypad = 894,
        RiseKeypad = 895,
        RoomView = 896,
        ScissorKeypad = 897,
        SeeTouchTabletopGrafikEye = 898,
        ShowroomSeetouch = 899,
        SimpleBaseSlider = 900,
        StandAloneIOModuleLVDI4H = 901,
        StandardWindowShade = 902,
        SunnataContactClosureInterface = 903,
        SunnataHybridKeypadKit1000_x7BRL = 904,
        SwitchPro_4BPICO = 905,
        SwitchableReceptacle = 906,
        TemplateTemporaryPlaceholderDevice = 907,
        VCRX_LGI = 908,
        VCRX_WRT = 909,
        WiredMaestroGwattFieldAssignable = 910,
        WiredMaestroGwattNodo = 911,
        WiredMasterGwattFieldAssignable = 912,
        WiredMasterGwattNodo = 913,
        WirelessContactClosureTransmitter = 914,
        WirelessKeypad = 915,
        WirelessModule = 916,
        WirelessRemoteTransmitter = 917,
        kCeLink = 918,
        kHyperIon = 919,
        kNetworkedAuxiliaryControl = 920,
        kSunnataDaliInWallControlStation = 921,
        kTuneableWhite1 = 922,
        Sivoia_QS_Scene_Master_2_Button = 923,
        // named by 047's floor plan (power packs ganged for multiphase circuiting); number not in the first commit
        PowerPackMultiPhase = 924
    }
}
