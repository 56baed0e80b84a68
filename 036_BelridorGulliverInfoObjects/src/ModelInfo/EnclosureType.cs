/*
 * Lists the enclosure kinds the model distinguishes: interfaces, repeaters, processors, power
 * supplies, panels, hubs and PowPak modules. Each may be tagged by I18NInformation with a text
 * identifier that is either an IDS constant cast to int or a bare number. Every value is implicit,
 * running from Unknown = 0 to QSShadePowerSupply30Panel = 94, so inserting a member shifts every
 * later number. Many names repeat those in EnclosureDeviceType but sit at other positions, so a
 * numeric cast between the two enums does not keep the name.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Enclosure Types
    /// </summary>
    public enum EnclosureType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_ENCLOSURE_TYPE_UNKNOWN)]
        Unknown,

        /// <summary>
        /// Contact Closure Input/Output
        /// </summary>
        [I18NInformation((int)IDS.CCO_INTERFACE)]
        ContactClosureInputOutput,

        /// <summary>
        /// Emergency Lighting Interface
        /// </summary>
        [I18NInformation((int)IDS.ENCLOSURE_DEVICE_TYPES_EMERGENCY_LIGHTING_INTERFACE)]
        EmergencyLightingInterface,

        /// <summary>
        /// QS Shade Power Supply
        /// </summary>
        [I18NInformation((int)IDS.QS_SHADE_POWER_SUPPLY)]
        QSShadePowerSupply10Panel,

        /// <summary>
        /// Highvoltage Control
        /// </summary>
        [I18NInformation((int)IDS.REPEATER_8_CCO_TL_HIGH_VOLTAGE_CONTROL)]
        HighVoltageControl,

        /// <summary>
        /// Processor
        /// </summary>
        [I18NInformation(6208)]
        Processor,

        /// <summary>
        /// Ballast
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_BALLAST_DEFAULT_MODEL)]
        Ballast,

        /// <summary>
        /// Digital Integration Interface
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_DIGITAL_INTERFACE)]
        DigitalIntegrationInterface,

        /// <summary>
        /// Muxrepeater
        /// </summary>
        [I18NInformation((int)IDS.PART_NUBMER_KIT_MUX_REPEATER)]
        MuxRepeater,

        /// <summary>
        /// RF Main Repeater
        /// </summary>
        [I18NInformation((int)IDS.PART_NUBMER_KIT_MAIN_RF_REPEATER)]
        MainRFRepeater,

        /// <summary>
        /// RF Repeater
        /// </summary>
        [I18NInformation((int)IDS.PART_NUBMER_KIT_RF_REPEATER)]
        AuxiliaryRepeater,

        /// <summary>
        /// Visor Control Reciever
        /// </summary>
        [I18NInformation((int)IDS.INDS_VISOR_CONTROL_RECEIVER_DEVICE_TYPE)]
        VisorControlReceiver,

        /// <summary>
        /// Digital Flourescent Controller
        /// </summary>
        [I18NInformation(10167)]
        DigitalFlourescentController,

        /// <summary>
        /// QSShadeGroup
        /// </summary>
        [I18NInformation((int)IDS.ROOM_PROPERTIES_QSN_SHADE_GROUP)]
        QSShadeGroup,

        /// <summary>
        /// QSM
        /// </summary>
        [I18NInformation((int)IDS.QSM)]
        QSM,

        /// <summary>
        /// DMX512
        /// </summary>
        [I18NInformation(11888)]
        Dmx,

        /// <summary>
        /// QS Power Supply
        /// </summary>

        [I18NInformation(14292)]
        PlugInPowerSupply,

        /// <summary>
        /// HVACController is 17 and uses HVAC_CONTROLLER, a different identifier from the one on
        /// EnclosureDeviceType.HVACController, which is 45 there.
        /// </summary>
        [I18NInformation((int)IDS.HVAC_CONTROLLER)]
        HVACController,

        /// <summary>
        /// Enclosure Type - ESNProgrammingInterface
        /// </summary>
        [I18NInformation((int) IDS.ESN_PROGRAMMINGINTERFACE_ENCLOSURE_DEVICE_TYPE)]
        ESNProgrammingInterface,

        /// <summary>
        /// Gets the part number kit set up.
        /// </summary>
        [I18NInformation((int) IDS.PART_NUMBER_KIT_SET_UP_ADAPTOR_KIT)]
        SetUpKit,

        /// <summary>
        /// Gets the ati powerlink third party.
        /// </summary>
        [I18NInformation((int) IDS.ATI_POWERLINK_THIRD_PARTY)]
        ThirdPartyDevice,

        /// <summary>
        /// Gets the QSDinRailPowerSupply.
        /// </summary>
        [I18NInformation((int) IDS.QS_DINRAIL_POWER_SUPPLY)]
        DinRailPowerSupply,

        /// <summary>
        /// Gets the JBoxPowerSupply.
        /// </summary>
        [I18NInformation((int) IDS.JBOX_POWER_SUPPLY)]
        JBoxPowerSupply,

        /// <summary>
        /// Gets the PowPakCCORelay.
        /// </summary>
        [I18NInformation((int) IDS.POWERPAK_CCO_RELAY)]
        PowPakCCO,

        /// <summary>
        /// Gets the PowPakRelay.
        /// </summary>
        [I18NInformation((int) IDS.VCRX_STANZA_POWERPAK_RELAY_RELAY)]
        PowPakRelay,

        /// <summary>
        /// Gets the PowPakEco.
        /// </summary>
        [I18NInformation((int) IDS.POWERPAK_0_10)]
        PowPakEco,

        /// <summary>
        /// DeviceSpecificPowerSupply (26) has no member of the same name in EnclosureDeviceType.
        /// </summary>
        [I18NInformation((int) IDS.GUILLIVER_TITLE_DEVICE_SPECIFIC_POWERSUPPLY)]
        DeviceSpecificPowerSupply,

        /// <summary>
        /// Gets the Third Party HVAC.
        /// </summary>
        [I18NInformation(18723)]
        ThirdPartyHVACDevice,

        /// <summary>
        /// Cellular Access Point Plug In Power Supply
        /// </summary>
        [I18NInformation((int) IDS.CELLULAR_PACE_PLUG_IN_POWER_SUPPLY)]
        CellularPlugInPowerSupply,

        /// <summary>
        /// Cellular Access Point Power Supply Panel
        /// </summary>
        [I18NInformation((int) IDS.CELLULAR_PACE_POWER_SUPPLY_PANEL)]
        CellularPowerSupplyPanel,

        /// <summary>
        /// Gets the ATI lighting hub.
        /// </summary>
        [I18NInformation((int) IDS.ATI_LIGHTING_HUB)]
        LightingHub,

        /// <summary>
        /// Gets the XP Panel.
        /// </summary>
        [I18NInformation((int) IDS.XP_PANEL_DEVICES)]
        SoftSwitchPanel,

        /// <summary>
        /// Gets the GP Panel.
        /// </summary>
        [I18NInformation((int) IDS.ENCLOSURE_DEVICE_GP_PANEL)]
        DimmingPanel,

        /// <summary>
        /// Gets the computer desktop.
        /// </summary>
        [I18NInformation((int) IDS.COMPUTER_DESKTOP)]
        PCDesktop,

        /// <summary>
        /// Gets the PM Server.
        /// </summary>
        [I18NInformation((int) IDS.SERVER)]
        Server,

        /// <summary>
        /// Gets the LV17 panel.
        /// </summary>
        [I18NInformation((int) IDS.LV_17_PANEL_ENGRAVING)]
        LV17Panel,

        /// <summary>
        /// Gets the ATI QP2 lighting hub.
        /// </summary>
        [I18NInformation((int) IDS.QP2_LIGHTING_HUB_HOSTNAME)]
        QP2LightingHub,

        /// <summary>
        /// Gets the LP panel.
        /// </summary>
        [I18NInformation((int) IDS.LP_DIMMING_PANEL_DEFAULT_NAME)]
        LPDimmingPanel,

        /// <summary>
        /// Gets the Spec Grade Panel.
        /// </summary>
        [I18NInformation((int) IDS.SPEC_GRADE_PANEL)]
        SpecGradePanel,

        /// <summary>
        /// Q96 Integrator
        /// </summary>
        [I18NInformation((int) IDS.QUANTUM_WIRED_SHADE_INTEGRATOR)]
        Q96Integrator,

        /// <summary>
        /// Enclosure Type - QED Shade Group
        /// </summary>
        [I18NInformation((int) IDS.QED_SHADE_GROUP)]
        QEDShadeGroup,

        /// <summary>
        /// Gets the ATI QP 4 lighting hub.
        /// </summary>
        [I18NInformation((int) IDS.QP4_LIGHTING_HUB_HOSTNAME)]
        QP4LightingHub,

        /// <summary>
        /// PowerPack is 42 here while EnclosureDeviceType.PowerPack is 70, though both use
        /// POWER_PACK_POWER_PACK.
        /// </summary>
        [I18NInformation((int) IDS.POWER_PACK_POWER_PACK)]
        PowerPack,

        /// <summary>
        /// DoorbellQSM (43) carries no I18NInformation attribute, unlike QSM (14).
        /// </summary>
        DoorbellQSM,

        /// <summary>
        /// Gets the ATI DIN rail panel.
        /// </summary>
        [I18NInformation((int) IDS.ATI_DIN_RAIL_PANEL)]
        DinRailPanel,

        /// <summary>
        /// Gets the ATI generic panel.
        /// </summary>
        [I18NInformation((int) IDS.ATI_GENERIC_PANEL)]
        GenericPanel,

        /// <summary>
        /// PowerInterface (46) has a text identifier here, while the EnclosureDeviceType member of
        /// the same name has none.
        /// </summary>
        [I18NInformation((int) IDS.ENCLOSURE_DEVICE_TYPES_POWER_INTERFACE)]
        PowerInterface,

        /// <summary>
        /// ContactClosureInput
        /// </summary>
        [I18NInformation(321)]
        HWIContactClosureInput,

        /// <summary>
        /// ContactClosureOutput
        /// </summary>
        [I18NInformation(24050)]
        HWIContactClosureOutput,

        /// <summary>
        /// PowPakZeroToTen is 49 here and 77 in EnclosureDeviceType, with the same text identifier
        /// in both.
        /// </summary>
        [I18NInformation((int)IDS.EHE_14_21_DEV_POWPAK_0_10)]
        PowPakZeroToTen,

        /// <summary>
        /// myRoomProcessor (50) has no namesake in EnclosureDeviceType, whose only myRoom member is
        /// myRoomDINRailPowerSupply.
        /// </summary>
        [I18NInformation((int)IDS.UI_MYROOM_PROCESSOR)]
        myRoomProcessor,

        /// <summary>
        /// The pm server
        /// </summary>
        [I18NInformation((int)IDS.PM_SERVER)]
        PMSServer,

        /// <summary>
        /// myRoom LumiTouch 16 Panel Device
        /// </summary>
        [I18NInformation((int)IDS.UI_MYROOM_LUMITOUCH_16_PANEL)]
        myRoomLV16,

        /// <summary>
        /// myRoom Dimming Panel Device
        /// </summary>
        [I18NInformation((int)IDS.UI_MYROOM_DIMMING_PANEL)]
        myRoomPanel,

        /// <summary>
        /// The PowPak Fluorescent Jack - 0-10V
        /// </summary>
        [I18NInformation(27244)]
        PowPakFCJZeroToTen,

        /// <summary>
        /// The PowPak Fluorescent Jack - ECOSYSTEM
        /// </summary>
        [I18NInformation(27245)]
        PowPakFCJEco,

        /// <summary>
        /// The PowPak 20A
        /// </summary>
        [I18NInformation(27245)]
        PowPak20A,

        /// <summary>
        /// Gets the EnergiTriPak hub.
        /// </summary>
        [I18NInformation((int)IDS.ENERGIHUB_CONTROLLER)]
        EnergiTriPakHub,

        /// <summary>
        /// The QS Din Rail Panel 
        /// </summary>
        [I18NInformation((int)IDS.QS_DIN_RAIL_PANEL_EDID)]
        QSDinRailPanel,

        /// <summary>
        /// Networking Bridge
        /// </summary>
        [I18NInformation((int)IDS.NETWORKING_BRIDGE)]
        BelridorConnectBridge,

        /// <summary>
        /// Programming Jack
        /// </summary>
        [I18NInformation((int)IDS.PROGRAMMING_JACK)]
        ProgrammingJack,

        /// <summary>
        /// ATI Third Party Panel
        /// </summary>
        [I18NInformation((int)IDS.ATI_THIRD_PARTY_PANEL)]
        ThirdPartyPanel,

        /// <summary>
        /// M.D.U Processor
        /// </summary>
        MDUProcessor,

        /// <summary>
        /// G.C.U Processor
        /// </summary>
        GCUProcessor,
        /// <summary>
        /// From MDUProcessor (62) through LimelightGatway (69) no member carries an I18NInformation
        /// attribute, this one being 64. ViveServer (66) has a text identifier in
        /// EnclosureDeviceType but none here.
        /// </summary>
        KiwiFixtureController,
        EmergencyLoadController,
        ViveServer,
        PowPakDali,
        IrvineViveHub,
        LimelightGatway,

        /// <summary>
        /// LimelightRadioModule (70) and LimelightRadioSensorModule (71) use the same identifiers
        /// as in EnclosureDeviceType, where they are 101 and 102.
        /// </summary>
        [I18NInformation((int)IDS.LIMELIGHT_RADIO_MODULE)]
        LimelightRadioModule,

        [I18NInformation((int)IDS.LIMELIGHT_RADIO_SENSOR_MODULE)]
        LimelightRadioSensorModule,

        /// <summary>
        /// OblaniaN4Hub (72) and OblaniaN3 (73) share text identifiers with their EnclosureDeviceType
        /// namesakes, which are 104 and 105.
        /// </summary>
        [I18NInformation((int)IDS.OBLANIA_N4_HUB)]
        OblaniaN4Hub,

        [I18NInformation((int)IDS.OBLANIA_N3)]
        OblaniaN3,

        /// <summary>
        /// OblaniaFixtureController through PhoenixWirelessHub (74 to 76) carry no attribute. The
        /// Phoenix lighting hub members here, 75, 78 and 80, have no namesake in
        /// EnclosureDeviceType.
        /// </summary>
        OblaniaFixtureController,
        PhoenixLightingHub2Link,
        PhoenixWirelessHub,

        [I18NInformation((int)IDS.PEGASUS_N3)]
        PegasusN3,

        PhoenixLightingHub1Link,

        [I18NInformation((int)IDS.VIVE_INLINE_DIMMER)]
        ViveInlineDimmer,

        /// <summary>
        /// PhoenixLightingHub2Link1Ethernet, Q_POE_Panel, JanusProcessor and LTEModem (80 to 83)
        /// carry no attribute.
        /// </summary>
        PhoenixLightingHub2Link1Ethernet,
        Q_POE_Panel,
        JanusProcessor,
        LTEModem,

        /// <summary>
        /// QSDinRailPanel120V (84) reuses the identifier of QSDinRailPanel (58), so the two show
        /// the same text and differ only by value.
        /// </summary>
        [I18NInformation((int)IDS.QS_DIN_RAIL_PANEL_EDID)]
        QSDinRailPanel120V,

        PowPakPhaseControl,

        [I18NInformation((int)IDS.KIT_KAT_POWER_SUPPLY)]
        KitKatPowerSupply,

        [I18NInformation((int)IDS.ATHENA_DIN_RAIL_PANEL_EDID)]
        AthenaDinRailPanel,

        [I18NInformation((int)IDS.HERCULES_INTEGRATED_CONTROLLER)]
        HerculesIntegratedController,

        /// <summary>
        /// EmergencyPanel (89) and Q_POE_PNL_EM (90) carry no attribute.
        /// </summary>
        EmergencyPanel,
        Q_POE_PNL_EM,

        [I18NInformation((int)IDS.HOTEL_INTEGRATION_APPLIANCE)]
        HotelIntegrationAppliance,

        [I18NInformation((int)IDS.COASTAL_SOURCE_VIA_NODE)]
        CoastalSourceViaNode,

        /// <summary>
        /// OrvisFloorWashController (93) has no attribute here, while its EnclosureDeviceType
        /// counterpart has a numeric one.
        /// </summary>
        OrvisFloorWashController,

        /// <summary>
        /// QSShadePowerSupply30Panel is last at 94 and shares QS_SHADE_POWER_SUPPLY with
        /// QSShadePowerSupply10Panel (3), so both shade power supply panels show the same text.
        /// </summary>
        [I18NInformation((int) IDS.QS_SHADE_POWER_SUPPLY)]
        QSShadePowerSupply30Panel,

        // The members that the catalogue (036) names.
        GRAFIKHCustomRoomControllerPanel = 95,
        // members named by 007, written here; numbers not in the first commit
        OSRAModular = 96,
        WAND = 97,
        Panel16AHwqs = 98,
        Panel4ChannelHwqs = 99,
        GpdGateway = 100,
        ClickHospitalityGateway = 101,
        OmegaProGateway = 102,
        QuantumHubRack = 103,
        CalculatedBallastInterface = 104,
        MonitoringDevice = 105,
        VAV = 106,
        IntegrationSystem = 107,
        AthenaBridge = 108,
        EnerpriseBridge = 109,
        CustomizedLoadModel = 110,
        Model = 111,
        Janus2MyRoomXC = 112,
        Janus100 = 113,
        ApplicationServer = 114,
        AthenaQuantumPanel = 115,
        DominionQuantumPanel = 116,
        PCXP_24RK = 117,
        Desktop = 118,
        PoESwitch = 119,
        ContactClosureController = 120,
        QS_SHADE_PWR_PNL = 121,
        XPPanel = 122,
        PowerPanelAddOnCategory = 123,
        PowerPanelSpecGradeCategory = 124,
        PowerPanelXPCategory = 125,
        PowerPanelModularCategory = 126,
        PowerPanelGenericPanelCategory = 127,
        PowerPanelDinRailCategory = 128,
        QP2HybridConsole = 129,
        Spin = 130,
        Orluna = 131,
        BelridorElectronics = 132,
        HomeowerLink = 133,
        EmergencyBackpack = 134,
        Standalone = 135,
        HWQuantumServer = 136,
        QSXModular = 137,
        QSXStandard = 138,
        DALI_SCENE_CONTROLLER = 139,
        Interface_Module_2 = 140,
        MultiCompartment_18 = 141,
        MultiCompartment_2 = 142,
        Integration = 143,
        QSPnl = 144,
        Tempus = 145,
        ModularInterface = 146,
        WirelessStationKeypad = 147,
        Custom_Panel = 148,
        NoneAssigned = 149,
        Appliance = 150,
        PCDesignerInternalServer = 151,
        AutoGeneratedBallast = 152,
        CommunicationsSlaveEnclosure = 153,
        DriverBox = 154,
        QuantumProcessor = 155,
        BASABT = 156,
        BallastAndEmitterInterface = 157,
        RadioPowerSavrPanel = 158,
        G4000LightingControlPanel = 159,
        PointSourcePowerSupply = 160,
        GenericPowerPanel = 161,
        Thermostat = 162,
        EAF = 163,
        EAFX = 164,
        Q24DBPME = 165,
        QSMainSpecIndModelNumber = 166,
        QSMainModelNumber = 167,
        DMRP = 168,
        GPP = 169,
        GenericEquipment = 170,
        T_16_SHO_Discrete = 171,
        LPDimming8PoleRackMount = 172,
        SpecGradeModularControlPanel = 173,
        XP = 174,
        GlobalProcessor = 175,
        BelridorThirdPartyPanel = 176,
        QS120DinRailCabinet = 177,
        PowerOverEthernetPanel = 178,
        ATHENA6PanelPanel = 179,
        PeripheryNetworkPowerPanel = 180,
        RadioRA2MainRepeater = 181,
        PC = 182,
        GALILEOSYSTEMCONTROLLER = 183,
        DesktopType = 184,
        QWikXPCSRFServerType = 185,
        ServerType = 186,
        RTPanel = 187,
        SpacelogicEatonCap = 188,
        WallboxIO = 189,
        WirelessLRKitPanel = 190,
        MultiFeedDinRailPanel = 191,
        LightFixture = 192,
        DomesticQSPanel = 193,
        QSPanel = 194,
        CCOAthenaDinRailPanel = 195,
        DINInterior = 196,
        CCI = 197,
        HardwareOnly2 = 198,
        Wallbox = 199,
        VectrSC3LPlusInternationalPanel = 200,
        QDSPanel = 201,
        ThirdPartyThermostat = 202,
        ProcessorInFlushPanel = 203,
        MyroomPhoenix = 204,
        HomeProcessorWith2Links = 205,
        HomeProcessor = 206,
        Backbox = 207,
        QSGW = 208,
        GRAFIKT = 209,
        LV16 = 210,
        RadioPowr = 211,
        QD = 212,
        PowerPanel = 213,
        LegacyQSPanel = 214,
        JBoxPanel = 215,
        ForwardPhaseControlFixturePanel = 216,
        LvOn64Dual = 217,
        QsDinRailPanelS = 218,
        QsDinRailPanelM = 219,
        QSDinRailLV = 220,
        QSDinRailLVLCD = 221,
        GeneralPurposePanel = 222,
        ThermostatZoneControllerFourPowSupply = 223,
        LPPanel = 224,
        PCEditSupportedGrafikEye = 225,
        NewQSPanel120V = 226,
        NewQSPanel240V = 227,
        ShadeDistributionPanel0To10V120V = 228,
        ResiPanels = 229,
        POEI4100D = 230,
        Athena = 231,
        HCMX = 232,
        LNDC = 233,
        CC60 = 234,
        EC = 235,
        SecondaryTransformer = 236,
        All = 237,
        HomeRunStyleLTPanel = 238,
        EXHub = 239,
        JboxSystemModule = 240,
        PowerReadyPanelNonMechanicalPanels = 241,
        QSModularPowerReadyPanel = 242,
        PowerReadyPanel = 243,
        PowerReadyPanelMechanicalPanels = 244,
        MechanicalPowerPanel = 245,
        QSMSystemModule = 246,
        QSPowerSupplyAdjustment = 247,
        MechanicalZCPowerPanel = 248,
        SimplePlugInPowerSupply = 249,
        QP2 = 250,
        DINStyleAthenaStyle = 251,
        QsStyle = 252,
        Qs48punchStyle = 253,
        Commercial_Server = 254,
        PMS_Interface_Server = 255,
        HwQsRfidEyeSystemPlug = 256,
        ROKClear = 257,
        RemotePowPakSceneController = 258,
        None = 259,
        MountingPlate = 260,
        TimeClock = 261,
        LightingDeviceInterface = 262,
        BulkLoadedInterface = 263,
        SimpleSea = 264,
        JanusViewStation = 265,
        JanusProcService = 266,
        QuantumSourceUnit = 267,
        UniqueDevice = 268,
        DPM = 269,
        QSDinRailPanel_400_X = 270,
        QSDinRailPanel_800 = 271,
        ThreeSeriesDinRailPanel = 272,
        FloorWasher = 273,
        VueEnclosureType = 274,
        VueRequiredDevicesEnclosureType = 275,
        ClearConnectType4Node = 276,
        OblaniaPowerPanel = 277,
        OblaniaPanel = 278,
        RPSPanel64All = 279,
        EnclosureEqAndPanel = 280,
        DinRailHomeRunPanel = 281,
        ShadeRelayPanel = 282,
        OblaniaDinRailPanel = 283,
        ENCLOSURETYPE_LA_HUB = 284,
        QSPanelLegacy = 285,
        QSPanelDINRailCCO = 286,
        SPGPNL01 = 287,
        DRPPNL01 = 288,
        GRX_A4R = 289,
        MyRoomPlusEnclosure = 290,
        HospitalityProcessor = 291,
        RadioRA32RelayCabinet = 292,
        RadioRa2Dimmer100IncMultiZone = 293,
        Low2FCExtensionDriver = 294,
        LinkNode = 295,
        Window = 296,
        QSXPanel = 297,
        GrafikEye = 298,
        QuiikTenTwelve = 299,
        PowerSupplyEnclosure = 300,
        // named by 007's HardwareDeviceTemplate (system-controller enclosures with a desktop or server solution); numbers not in the first commit
        QSNET_SYSTEM_CONTROLLER = 301,
        TABLETOP_SYSTEM_CONTROLLER = 302,
        TOUCHSCREEN_1 = 303,
        // members named by 027, written here; numbers not in the first commit
        NA = 304,
        FourChannelDaliOrDsi = 305,
        TwoChannelQsWallbox = 306,
        // members named by 009, written here; numbers not in the first commit
        Controller = 307,
        FirstSystemInterface = 308,
        ThirdPartyEnclosure = 309,
        // named by 058, written here; numbers not in the first commit
        ATHENADinRailPanel120V = 310,
        BelridorEmergencyLightingInterface = 311,
        CentralDimmingPanel = 312,
        EiosEnclosureMeshNetworkDevice = 313,
        GRAFIK = 314,
        GRAFIKEye6x = 315,
        GrafikPanel = 316,
        GrafikeCabinet = 317,
        GrafikeEyeDimmingChassis = 318,
        GrafikePanel = 319,
        GreenPowerGenericPanel = 320,
        HWQSDesktop = 321,
        HomeWorksQSNetworkProcessor = 322,
        HomeworksProcessor = 323,
        Keypad = 324,
        LTPS = 325,
        LVFlushEnclosure = 326,
        LightingPanel = 327,
        LightingRadioPOWER = 328,
        LightingVisionTouchscreenKeypad = 329,
        MyRoom = 330,
        MyRoomProcessorWithTouchscreenUI = 331,
        MyRoomProcessorWithoutTouchscreenUI = 332,
        NSC = 333,
        P3D = 334,
        PROC_TWNVIEW = 335,
        Panel_120V_Din_Rail_Keypad = 336,
        Panel_120V_Din_Rail_QS_Lighting = 337,
        Phoenix1P2L2EHub = 338,
        QP4Processor = 339,
        Quantum = 340,
        QuantumAccessPoint = 341,
        RA3ConstantTopology = 342,
        ShadePowerPanel30 = 343,
        // named by 060's AthenaLinearMigrationStep / AthenaLinearMigrationData; numbers not in the first commit
        _0_10V = 344,
        LuminaLed24VDCDriver = 345,
        // named by 020 (the floor plan)
        CeilingMountPower = 346,
        LPS = 347,
        LimelightHub = 348,
        QuantumProcessorWithDBIs = 349,
        RGRDining = 350,
        ThirdPartyProtocolHVAC = 351,
        // named by 033, written here; numbers not in the first commit
        AreaController = 352,
        BallastDecoderDimmerFlexPwrEN = 353,
        BatteryPowerSupply = 354,
        BlueTooth = 355,
        Bodega48AmpBase = 356,
        CCORetrofitModuleforQSR = 357,
        Capeos = 358,
        DFC = 359,
        DIN_RAIL_QUANTUM_SIX_CHANNEL = 360,
        DIN_RAIL_QUANTUM_THREE_CHANNEL = 361,
        DIN_RAIL_QUANTUM_WITH_QSIO_SIX_CHANNEL = 362,
        DIN_RAIL_QUANTUM_WITH_QSIO_THREE_CHANNEL = 363,
        DiRectFitOneChannelPanel = 364,
        DiRectFitThreeChannelPanel = 365,
        DimmingRelayRackCaseController = 366,
        DinRailRpmReceptacleModule = 367,
        DinRailRpmWirelessInterface = 368,
        DlmOne = 369,
        DlmThree = 370,
        DmxInterface = 371,
        DmxPortableInterface = 372,
        ECO_SYSTEM_DEVICE = 373,
        EMERGENCY_CONTROL_DEVICE = 374,
        EWSPro = 375,
        EnclosureTypeDINRailPanelQuantum = 376,
        EnclosureTypeQP2LightingHub = 377,
        EntelechyServerNode = 378,
        GPPanelLP = 379,
        GrafikET = 380,
        HPQubit = 381,
        HWIProcessor = 382,
        HWI_PHM_2UE = 383,
        HWI_PH_4SPE = 384,
        HWLP_PP = 385,
        HWQSW_I2SPE = 386,
        HWQSW_I4SPE = 387,
        HWQsProcessor = 388,
        HollaTag164 = 389,
        HollaTag30 = 390,
        IO8T = 391,
        LFM04 = 392,
        LegacyGP = 393,
        LinkAdapters = 394,
        LivingRoom = 395,
        MFQubit = 396,
        MYR_PPM_4_SLOT = 397,
        MultiprotocolRouterUM = 398,
        P003_EA = 399,
        PanelController = 400,
        PanelExtGateway = 401,
        PanelModule_16_480V_MyRoom_Surface = 402,
        PhotoSensorPanelController = 403,
        PowerPanelAdapter = 404,
        PowerRouter = 405,
        Preset = 406,
        Q003_EA_GD = 407,
        QUANTUM_PANEL_LIGHTING_ONLY_V2 = 408,
        QUANTUM_PROCESSOR_MODULE = 409,
        QuantumRack = 410,
        QuantumSwitchBackbox = 411,
        RPM = 412,
        RP_QUANTUM_SIX_CHANNEL_LIGHTING_CONTROL = 413,
        RP_QUANTUM_THREE_CHANNEL_LIGHTING_CONTROL = 414,
        RP_RMJ_QUANTUM_SIX_CHANNEL_LIGHTING_CONTROL = 415,
        RP_RMJ_QUANTUM_THREE_CHANNEL_LIGHTING_CONTROL = 416,
        RadioPanelCT = 417,
        RadioPowrLdSwitched1Phase = 418,
        RegressiveShadeLogicInterfaceModule = 419,
        StandAloneControlStation = 420,
        Station = 421,
        SwitchInterface = 422,
        SwitchingRelayRackCaseController = 423,
        TELNERIA2L = 424,
        THREE_AMP_PACKAGE_POWPAK_THREE_CHANNEL = 425,
        TabServer = 426,
        Template = 427,
        TestLidEnclosure = 428,
        UniversalSwitchController = 429,
        VCRX = 430,
        VectrexHub = 431,
        VectrexPRC = 432,
        VectrexPro = 433,
        ViveHub = 434,
        Vivepro2 = 435,
        WirelessIrAdapterControllerController = 436,
        WirelessIrAdapterControllerController_NonPOE = 437,
        eQubit = 438,
        // named by 018, written here; numbers not in the first commit
        ArgonotHub = 439,
        BariteHub = 440,
        ClearConnect = 441,
        DryContactSystem = 442,
        ESN_Din_Left = 443,
        EnergiTriPak = 444,
        GPPanel = 445,
        GPTranslator = 446,
        HybridQSM = 447,
        Limelight = 448,
        LimelightGateway = 449,
        LimelightSnapIn = 450,
        MidbayPanel = 451,
        Modem = 452,
        OblaniaLightSource20 = 453,
        OblaniaN3IntelliPack = 454,
        OblaniaN4 = 455,
        PhoenixHub = 456,
        PoewrPanelLARGEUNIT = 457,
        PowerPanelCONC = 458,
        PowerPanelSS = 459,
        QSDinRailRefresh = 460,
        QuantumHubs = 461,
        QuantumInfinity = 462,
        RFPowerPak = 463,
        RFPowerPakDryContact = 464,
        ServerRack = 465,
        Shadebox = 466,
        Side2SidePanel = 467,
        Soft2SoftConnectSystem = 468,
        SoftSwitch = 469,
        Sub48VDinRailPanel = 470,
        UnwiredVideoMuxAssist = 471,
        myRoomCommercialPanel = 472,
        myRoomDPM8 = 473,
        myRoomRemoteProcessor = 474,
        // named by 018, written here; numbers not in the first commit
        Fabric = 475,
        MyRoomHoms = 476,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        LC_Processor_DIN = 477,
        // members named by 047, written here; numbers not in the first commit
        ALEXANDRIACONTROLLERSWITCH = 478,
        ALTERNATELABELEDKEYPAD = 479,
        APDMiniPowerPanel = 480,
        ARCHITECTURALHOMEWORKSSWITCH = 481,
        ARCHITECTURALWALLSTATION = 482,
        Abf18HUwp = 483,
        AccessoryDim = 484,
        BATHROOMDIMMER = 485,
        BP = 486,
        BelridorEliSensor = 487,
        CCOI = 488,
        CCOMM = 489,
        CCP = 490,
        CentralDimmingCabinet = 491,
        CombinedELV = 492,
        ControlStationPark = 493,
        CoolMaster = 494,
        CoupledColorIFixtureEnclosure = 495,
        CoupledIFixtureEnclosure = 496,
        CustomEnclosure = 497,
        DALISWITCHCONTROLLER = 498,
        DALI_XP_Switching = 499,
        DEVICEENCLOSURE = 500,
        DIGITALINTERFACECOMBINERWITHCLOSEDLOOP = 501,
        DIGITALINTERFACECOMBINERWITHOPENLOOP = 502,
        DRYCONTACTSERIES = 503,
        DaliEcoSuite = 504,
        DesignatedSwitchingDevice = 505,
        DinDimmingRack = 506,
        DinRailDimRelayHybrid = 507,
        DinRailMyRoomQP2 = 508,
        DpmA = 509,
        DpmA8U5 = 510,
        EGIO = 511,
        ELECTRICLOADPANEL = 512,
        ELECTRONICLOADPANEL = 513,
        ELVDriver = 514,
        ELVLtbullDriver = 515,
        ELVSDimmer = 516,
        EMIFilter_BALSW = 517,
        ESN = 518,
        ETherNetESN = 519,
        ETherNetESNGateway = 520,
        EcoNetStick = 521,
        ElectricalMeter = 522,
        ElectronicTrimDimmer = 523,
        ElvLedDriver = 524,
        EmbeddedKeypad = 525,
        EmergencyLightInterface = 526,
        EnclosureEntryPoint = 527,
        Energi_Pro = 528,
        EnhancedSeeTouchArchitrave = 529,
        FC16 = 530,
        FC8 = 531,
        FCIPowerDistributionPanel = 532,
        FCU_HEADEND = 533,
        FIREALARMINTERFACE = 534,
        FiveChannel = 535,
        FixtureMultiload = 536,
        GP = 537,
        GRAFIK7_PANEL = 538,
        GreenPowerGateway = 539,
        HARDIN3UP = 540,
        HARDIN4UP = 541,
        HARDINHOTEL = 542,
        HARDINOEM = 543,
        HELVAR_PLAQUE = 544,
        HOMELIGHTING = 545,
        HOMEWORKSILLUMINATIONDIMMER = 546,
        HOMEWORKSINTERFACESERIES = 547,
        HOMEWORKSKEYPADSERIES = 548,
        HOMEWORKSLIGHTSERIES = 549,
        HOMEWORKSQSPOWERSENSING = 550,
        HOMEWORKSQUANTUM = 551,
        HOMEWORKSQUANTUMLOWVOLTAGESHADESYSTEM = 552,
        HOMEWORKSQUANTUMSHADESYSTEM = 553,
        HOMEWORKSWINDOWSYSTEM = 554,
        HQRIA = 555,
        HVAC = 556,
        HWQsqusm = 557,
        HWQsusmWEMB = 558,
        Herkulex8Ch = 559,
        HighVoltageControlPanel = 560,
        HighVoltageConverter = 561,
        HomeWorksDaliTrunk = 562,
        HomeWorksOmnJBox4 = 563,
        HomeWorksOrHomeLinkCommunicationGateway = 564,
        HomeWorksQP = 565,
        HomeWorksQS = 566,
        HomeWorksQSLightingHub = 567,
        HomeWorksQSVista = 568,
        HouzeenStarSevenController = 569,
        Hub5 = 570,
        HwqsQFAP = 571,
        INDUCTIVELOOPDETECTORSERIES = 572,
        INTEGRATIONCTLENCLOSURE = 573,
        INTEGRATORMODULE = 574,
        IOPowPack48ZeroTenV = 575,
        IOPowPack96ZeroTenV = 576,
        IPBridgeCommunication = 577,
        InTouchQSE = 578,
        International = 579,
        Isolator = 580,
        K = 581,
        KeypadEco2dBox = 582,
        KeypadThreeButton = 583,
        LCB_Mounting_Rail = 584,
        LCD_MODEL = 585,
        LEVEE = 586,
        LUMSA = 587,
        LinkEnclosure = 588,
        MODULAR_PANEL = 589,
        MXEJB = 590,
        MetalEnclosure = 591,
        MicroCore = 592,
        MotorizedAssembly = 593,
        N = 594,
        OrbitalMotionBridge = 595,
        Other = 596,
        PHANTOMDMX = 597,
        PHANTOMESN = 598,
        PHANTOMPOWERINTERFACE = 599,
        PNLKitPanel = 600,
        POWPAK = 601,
        POWPAKSYSTEM = 602,
        PalladiomController = 603,
        PanelQuantum480 = 604,
        Phantom4BControlStation = 605,
        PhantomPowerPack = 606,
        Plugin_Power_Station = 607,
        PodiumSwitcherController = 608,
        PowConnect = 609,
        PowPakCenter = 610,
        PowPakPoEEmbeddedInterface = 611,
        Project3AE1SRFQSIODevice = 612,
        ProjectorScreenMCAM = 613,
        ProjectorScreenMCAMGroup = 614,
        Q3Panel = 615,
        QSDinRail = 616,
        QSDinRailWithBatteryBackup = 617,
        QSDinRailWithCellularGateway = 618,
        QSInDinRailPanel = 619,
        QSLoadControl = 620,
        QSNET_RESI_COOLMASTER_CONTROLLER = 621,
        QSNET_RESI_RKEYPAD = 622,
        QSN_ELV_12 = 623,
        QSN_ELV_24 = 624,
        QSPowerSupply1AmpRed = 625,
        QSResiEnclosure = 626,
        QT_SLCI_PPM = 627,
        QUANTUMEQUIPMENTRACK = 628,
        QUANTUMQED = 629,
        QsDinRailPanel10A = 630,
        QsDinRailPanel20A = 631,
        QuantumRLDLEnclosure = 632,
        QuantumResi = 633,
        QuantumRoom = 634,
        RADIORADIMMER = 635,
        RADIOSWITCH = 636,
        RETROFITDIMMERSERIES = 637,
        RETROFITSWITCHSERIES = 638,
        RFIsolator = 639,
        RFSwitchLegGateway = 640,
        RS3LBDDinRailPanel = 641,
        RS485InterfaceUnit = 642,
        RadiRA3JunctionBox = 643,
        RadioPowrSav = 644,
        RadioRfBridge = 645,
        ResidentialHVAC = 646,
        Router = 647,
        RxQPOE = 648,
        SD6T = 649,
        SSRJ = 650,
        SWITCHCONTROLLERSERIES = 651,
        SaberSuite = 652,
        Shade3rdParty = 653,
        SiteWorxA10Architrave = 654,
        SiteworxA10Tagline = 655,
        SiteworxS12inchCommercial = 656,
        SmallQSRSeeTouch = 657,
        THIRD_PARTY_HVAC = 658,
        TelneriaEli = 659,
        ThirdPartyHVAC = 660,
        VERBUS = 661,
        VirtualEsn = 662,
        WALLSTATIONSERIES = 663,
        WATTSTOPPOWERPACKSERIES = 664,
        WCOMM = 665,
        WPH = 666,
        WallStation = 667,
        WallStationKeypad = 668,
        WirelessSeeTouchKeypad = 669,
        Zigbee110V = 670,
        // members named by 047's reports, written here; numbers not in the first commit
        H4NBox = 671,
        EcoSysTIDModule = 672,
        Box = 673,
        // named by 047 (the BACnet network settings), written here; numbers not in the first commit
        IPLink = 674
    }
}
