/*
 * Enumerates every kind of enclosure device the model knows, from processors and repeaters to
 * power supplies, PowPak modules and third-party integrations. Each member may be tagged by
 * I18NInformation with a text identifier, given as an IDS constant cast to int, a bare number or,
 * for RFIO, a string key; a few also carry EnclosureDeviceTypeAbbreviation, which names a member
 * and a second identifier. Values are implicit except 19, 60 and 61, so each number depends on
 * position, and 17 and 18 belong to no member. Names shared with EnclosureType sit at other
 * numbers, ViveInlineDimmer being 110 here and 79 there, so a numeric cast between the two does
 * not keep the name.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Immutable;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Defines all types of enclosure devices.
    /// </summary>
    public enum EnclosureDeviceType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,

        /// <summary>
        /// Processor, DCF Processor & SCF Processor
        /// </summary>
        [I18NInformation((int)IDS.PROCESSORS_PROCESSOR)]
        [EnclosureDeviceTypeAbbreviation(Processor,(int)IDS.PROCESSORS_PROCESSOR)]
        Processor,

        /// <summary>
        /// Circuit selector
        /// </summary>
        [I18NInformation((int)IDS.CIRCUIT_SELECTOR)]
        CircuitSelector,

        /// <summary>
        /// Dbi
        /// </summary>
        [I18NInformation((int)IDS.DBI)]
        Dbi,

        /// <summary>
        /// RPM
        /// </summary>
        [I18NInformation((int)IDS.RPM)]
        Rpm,

        /// <summary>
        /// GP Card
        /// </summary>
        [I18NInformation((int)IDS.GP_CARD)]
        GPCard,

        /// <summary>
        /// eco system ballast
        /// </summary>
        [I18NInformation((int)IDS.ECO_SYSTEM_BALLAST)]
        EcoSystemBallast,

        /// <summary>
        /// OMX AV
        /// </summary>
        [I18NInformation((int)IDS.OMX_AV)]
        OmxAV,

        /// <summary>
        /// OMX RS232
        /// </summary>
        [I18NInformation((int)IDS.OMX_RS232)]
        OmxRS232,

        /// <summary>
        /// MXRptr, MXR Processor, Auxiliary Repeater & Main Repeater
        /// </summary>
        [I18NInformation((int)IDS.OMX_RPTR)]
        MXRptr,

        /// <summary>
        /// OMX-96
        /// </summary>
        [I18NInformation((int)IDS.OMX96_PROCESSOR)]
        Omx96,

        /// <summary>
        /// QED
        /// </summary>
        [I18NInformation((int)IDS.ENCLOSURE_DEVICE_TYPES_QED)]
        Qed,

        /// <summary>
        /// Stanza CCO Interface
        /// </summary>
        [I18NInformation((int)IDS.STANZA_CCO_INTERFACE)]
        StanzaCCOCCI,

        /// <summary>
        /// Stanza Serial Interface
        /// </summary>
        [I18NInformation((int)IDS.STANZA_SERIAL_INTERFACE)]
        StanzaSerialInterface,

        /// <summary>
        /// Omx Cco8
        /// </summary>
        [I18NInformation((int)IDS.OMX_CCO8)]
        OmxCco8,

        /// <summary>
        /// Enclosure Device Type - Omx Wci
        /// </summary>
        [I18NInformation((int)IDS.OMX_WCI)]
        OmxWci,

        /// <summary>
        /// QS Shade
        /// </summary>
        [I18NInformation((int)IDS.ENCLOSURE_DEVICE_TYPE_QS_SHADE)]
        QSShade,

        /// <summary>
        /// QS Interface
        /// </summary>
        [I18NInformation((int)IDS.ENCLOSURE_DEVICE_TYPE_QSN_ETHERNET_INTERFACE)]
        QSNetworkInterface = 19,

        /// <summary>
        /// Quantum Nanoport I/O
        /// </summary>
        [I18NInformation((int)IDS.PM_8_DATA_PORTS_INTEGRATION_OUTPUT)]
        [EnclosureDeviceTypeAbbreviation(QSIO, (int)IDS.GUILLIVER_TITLE_QS_IO)]
        QSIO,

        /// <summary>
        /// QS Shade Power Supply
        /// </summary>
        [I18NInformation((int)IDS.QS_SHADE_POWER_SUPPLY)]
        QSShadePowerSupply,

        /// <summary>
        /// RadioRA2 CCOCCI
        /// </summary>
        [I18NInformation((int)IDS.RADIO_RA2_CCOCCI)]
        RadioRA2CCOCCI,

        /// <summary>
        /// Radio RA2 Main Repeater
        /// </summary>
        [I18NInformation((int)IDS.RADIO_RA2_MAIN_REPEATER)]
        RadioRA2MainRepeater,

        /// <summary>
        /// Radio RA2 Auxiliary Repeater
        /// </summary>
        [I18NInformation((int)IDS.RADIO_RA2_AUXILIARY_REPEATER)]
        RadioRA2AuxiliaryRepeater,

        /// <summary>
        /// VCRX
        /// </summary>
        [I18NInformation((int)IDS.INDS_VISOR_CONTROL_RECEIVER_DEVICE_TYPE_VCRX)]
        VCRX,

        /// <summary>
        /// QSDFC
        /// </summary>
        [I18NInformation((int)IDS.QS_DFC)]
        [EnclosureDeviceTypeAbbreviation(QSDfc, (int)IDS.QSDFC)]
        QSDfc,

        /// <summary>
        /// Digital Fluorescent Controller
        /// </summary>
        [I18NInformation((int)IDS.DIGITAL_FLUORRESCENT_CONTROLLER)]
        DaliBallast,

        /// <summary>
        /// RadioRA2RFShade
        /// </summary>
        [I18NInformation((int)IDS.REPEATER_RADIO_RA2_RF_SHADE)]
        RadioRA2RFShade,

        ///<summary>
        ///HomeWorks QS Hybrid Repeater
        ///</summary>
        [I18NInformation((int)IDS.HOMEWORKS_QS_HYBRID_REPEATER)]
        HomeWorksQuantumHyrbidRepeater,


        ///<summary>
        ///QSM
        ///</summary>
        [I18NInformation((int)IDS.QSM)]
        QSM,

        /// <summary>
        /// Counting on from QSNetworkInterface = 19 and QSIO = 20, this member is 31, and the four
        /// ESN members after it take 32 to 35.
        /// </summary>
        [I18NInformation((int)IDS.ESN_ECOSYSTEM_MOTOR)]
        EsnEcoSystem,

        [I18NInformation((int)IDS.DEVICE_PROPERTIES_VIEW_ESN_ZERO_10_V_US)]
        EsnZeroToTenVoltUS,

        /// <summary>
        /// Both text identifiers here are bare numbers rather than IDS constants, and the
        /// abbreviation attribute adds a second identifier alongside the display one.
        /// </summary>
        [I18NInformation(19461)]
        [EnclosureDeviceTypeAbbreviation(EsnZeroToTenVoltNonUS, 36596)]
        EsnZeroToTenVoltNonUS,

        [I18NInformation((int)IDS.DEVICE_PROPERTIES_VIEW_ESN_SWITCH_US)]
        EsnSwitchUS,

        /// <summary>
        /// Like EsnZeroToTenVoltNonUS, this non-US variant carries an abbreviation while its US
        /// counterpart EsnSwitchUS carries only a display text.
        /// </summary>
        [I18NInformation((int)IDS.ESN_SWITCH_NON_US)]
        [EnclosureDeviceTypeAbbreviation(EsnSwitchNonUS, 36595)]
        EsnSwitchNonUS,

        [I18NInformation((int)IDS.QS_BALLAST_PANEL_DMX_OUTPUT)]
        Dmx,

        /// <summary>
        /// TelneriaWlb (37) has no I18NInformation attribute, and neither do HWHifc102 (39) or RFShade
        /// (40) just below.
        /// </summary>
        TelneriaWlb,

        [I18NInformation((int)IDS.HWI_MI_1_20_ENCLOSURE_DEVICE_TYPE)]
        HwiMI120,

        HWHifc102,

        RFShade,

        [I18NInformation((int)IDS.PACE_RELAY_POWER_SUPPLY)]
        QSPlugInPowerSupply,

        [I18NInformation((int)IDS.QS_DINRAIL_POWER_SUPPLY)]
        DINRailPowerSupply,

        /// <summary>
        /// WiredOnlyQsm (43) and WirelessOnlyQsm (44) are separate members from QSM (30), each with
        /// its own text identifier.
        /// </summary>
        [I18NInformation((int)IDS.WIRED_ONLY_QSN_LINK_MODEL)]
        WiredOnlyQsm,

        [I18NInformation((int)IDS.WIRELESS_ONLY_QSN_LINK_MODEL)]
        WirelessOnlyQsm,

        [I18NInformation((int) IDS.HVAC_CONTROLLER_ENCLOSURE_DEVICE_TYPE)]
        HVACController,

        [I18NInformation((int) IDS.QSN_VENETIAN_DROP_ENCLOSURE_DEVICE_TYPE)]
        QSVenetianBlind,

        [I18NInformation((int)IDS.RF_VENETIAN_DROP_ENCLOSURE_DEVICE_TYPE)]
        RFVenetianBlind,

        [I18NInformation((int) IDS.ESN_PROGRAMMINGINTERFACE_ENCLOSURE_DEVICE_TYPE)]
        ESNProgrammingInterface,

        [I18NInformation((int) IDS.PART_NUMBER_KIT_SET_UP_ADAPTOR_KIT)]
        SetUpKit,

        [I18NInformation((int) IDS.ATI_POWERLINK_THIRD_PARTY)]
        ThirdPartyDevice,

        /// <summary>
        /// PowPakCCO (51), PowPakRelay (52) and PowPakEco (53) use the same text identifiers as the
        /// EnclosureType members of the same names, which are 23, 24 and 25 there.
        /// </summary>
        [I18NInformation((int) IDS.POWERPAK_CCO_RELAY)]
        PowPakCCO,

        [I18NInformation((int) IDS.VCRX_STANZA_POWERPAK_RELAY_RELAY)]
        PowPakRelay,

        [I18NInformation((int) IDS.POWERPAK_0_10)]
        PowPakEco,

        /// <summary>
        /// The abbreviation identifier is a bare number here, as it is on the other ESN non-US
        /// members that carry one.
        /// </summary>
        [I18NInformation((int) IDS.ESN_MOTOR_NON_US)]
        [EnclosureDeviceTypeAbbreviation(EsnMotorNonUS, 18475)]
        EsnMotorNonUS,

        [I18NInformation((int) IDS.ESN_ADAPTIVE_MOTOR_NON_US)]
        [EnclosureDeviceTypeAbbreviation(EsnAdaptiveNonUS, 1329)]
        EsnAdaptiveNonUS,

        [I18NInformation((int) IDS.ESN_ECOSYSTEM_MOTOR_NON_US)]
        [EnclosureDeviceTypeAbbreviation(EsnEcoNonUS, 13903)]
        EsnEcoNonUS,

        [I18NInformation((int) IDS.THIRD_PARTY_HVAC)]
        ThirdPartyHVACDevice,

        [I18NInformation((int) IDS.CELLULAR_PACE_PLUG_IN_POWER_SUPPLY)]
        CellularPlugInPowerSupply,

        [I18NInformation((int) IDS.CELLULAR_PACE_POWER_SUPPLY_PANEL)]
        CellularPowerSupplyPanel,

        /// <summary>
        /// The explicit 60 is the value this member would get anyway after CellularPowerSupplyPanel
        /// = 59, and EmergencyLightingInterface = 61 likewise. Inserting a member above them would
        /// make CellularPowerSupplyPanel 60, a duplicate. Removing one would leave 59 with no
        /// member.
        /// </summary>
        [I18NInformation((int) IDS.HWI_MI_1_20_ENCLOSURE_DEVICE_TYPE)]
        HwiMI230 = 60,

        [I18NInformation((int) IDS.ENCLOSURE_DEVICE_TYPES_EMERGENCY_LIGHTING_INTERFACE)]
        EmergencyLightingInterface = 61,

        /// <summary>
        /// Implicit counting resumes after 61, so XPPanel is 62 and GPPanel 63.
        /// </summary>
        [I18NInformation((int) IDS.XP_PANEL_DEVICES)]
        XPPanel,

        [I18NInformation((int) IDS.ENCLOSURE_DEVICE_GP_PANEL)]
        GPPanel,

        [I18NInformation((int) IDS.COMPUTER_DESKTOP)]
        PCDesktop,

        [I18NInformation((int) IDS.SERVER)]
        Server,

        [I18NInformation((int) IDS.H_48_DIMMER_INTERFACE)]
        H48DimmerInterface,

        [I18NInformation((int) IDS.TWENTY_NINE_VOLT_SPI_CARD)]
        SPICard,

        /// <summary>
        /// TVMKit (68) carries no I18NInformation attribute, nor does PowerInterface (72) below.
        /// </summary>
        TVMKit,

        [I18NInformation((int) IDS.Q96_QED_SHADE_INTEGRATOR_DEVICE_TYPE)]
        Q96QedShadeIntegrator,

        [I18NInformation((int)IDS.POWER_PACK_POWER_PACK)]
        PowerPack,

        [I18NInformation((int)IDS.WAVE_ESN_US_DALI)]
        ESN_DALI_US,

        PowerInterface,
        
        /// <summary>
        /// The two 20A ESN members reuse the display texts of EsnZeroToTenVoltUS and EsnSwitchUS,
        /// so they show the same text and differ only by member and value, 73 and 74 against 32 and
        /// 34.
        /// </summary>
        [I18NInformation((int)IDS.DEVICE_PROPERTIES_VIEW_ESN_ZERO_10_V_US)]  //20A
        EsnZeroToTenVolt20A,

        [I18NInformation((int)IDS.DEVICE_PROPERTIES_VIEW_ESN_SWITCH_US)]  //20A
        EsnSwitch20A,

        [I18NInformation((int)IDS.ENCLOSURE_DEVICE_TYPES_HWI_CONTACT_CLOSURE_INPUT)]
        HWIContactClosureInput,

        [I18NInformation((int)IDS.ENCLOSURE_DEVICE_TYPES_HWI_CONTACT_CLOSURE_OUTPUT)]
        HWIContactClosureOutput,

        /// <summary>
        /// PowPakZeroToTen is 77, and its text identifier is reused by EmergencyPowPakZeroToTen
        /// further down.
        /// </summary>
        [I18NInformation((int)IDS.EHE_14_21_DEV_POWPAK_0_10)]
        PowPakZeroToTen,

        ///<summary>
        ///HospitalityDRP:M-Switch
        ///</summary>
        [I18NInformation((int)IDS.HOSPITALITY_FOOTER_HOSPITALITY_DRP_M_SWITCH)]
        HospitalityDRPMSwitch,

        /// <summary>
        /// The pm server
        /// </summary>
        [I18NInformation((int)IDS.PM_SERVER)]
        PMSServer,

        /// <summary>
        /// The PowPak Fluorescent Jack - 0-10V
        /// </summary>
        [I18NInformation((int)IDS.POWERPAK_FLUORESCENT_JACK___0_10V)]
        PowPakFCJZeroToTen,

        /// <summary>
        /// The PowPak Fluorescent Jack - ECOSYSTEM
        /// </summary>
        [I18NInformation((int)IDS.POWERPAK_FLUORESCENT_JACK___ECOSYSTEM)]
        PowPakFCJEco,

        /// <summary>
        /// The PowPak 20A
        /// </summary>
        [I18NInformation((int)IDS.POWERPAK_PLUG_IN__30_AMP)]
        PowPak20A,

        /// <summary>
        /// The EnergiTriPak Hub Advanced
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_TITLE_ENERGI_TRIPAK_HUB_ADVANCED)]
        EnergiTriPakHubAdvanced,

        /// <summary>
        /// The EnergiTriPak Hub Basic
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_TITLE_ENERGI_TRIPAK_HUB_BASIC)]
        EnergiTriPakHubBasic,

        /// <summary>
        /// Netoworking Bridge
        /// </summary>
        [I18NInformation((int)IDS.NETWORKING_BRIDGE)]
        BelridorConnectBridge,

        /// <summary>
        /// Programming Jack - Rectangular
        /// </summary>
        [I18NInformation((int)IDS.PROGRAMMING_JACK)]
        RectangularProgrammingJack,

        /// <summary>
        /// Programming Jack - Square
        /// </summary>
        [I18NInformation((int)IDS.PROGRAMMING_JACK)]
        SquareProgrammingJack,

        /// <summary>
        /// The myRoom DIN-RAIL Power Supply
        /// </summary>
        [I18NInformation((int)IDS.EDID_MODEL_MYROOM_QDI_CE_02_DIN_RAIL_POWER_SUPPLY)]
        myRoomDINRailPowerSupply,

        /// <summary>
        /// Lighting controller used for LEDs
        /// </summary>
        [I18NInformation((int)IDS.KIWI_FIXTURE_CONTROLLER_QK_FXC_1U_SPC_WH)]
        KiwiFixtureController,

        /// <summary>
        /// EmergencyLoadController (90) is one of the members with no I18NInformation attribute.
        /// </summary>
        EmergencyLoadController,

        /// <summary>
        /// The Vive server
        /// </summary>
        [I18NInformation((int)IDS.VIVE_SERVER)]
        ViveServer,

        /// <summary>
        /// DMXOutput (92) gives its text identifier as a bare number and is a member separate from
        /// Dmx (36).
        /// </summary>
        [I18NInformation(24911)]
        DMXOutput,

        /// <summary>
        /// The four Emergency PowPak members reuse the text identifiers of PowPakRelay,
        /// PowPakZeroToTen, PowPakFCJZeroToTen and PowPakFCJEco, in that order. Each shows the same
        /// text as its non-emergency twin while keeping its own value, 93 to 96.
        /// </summary>
        [I18NInformation((int)IDS.VCRX_STANZA_POWERPAK_RELAY_RELAY)]
        EmergencyPowPakRelay,

        [I18NInformation((int)IDS.EHE_14_21_DEV_POWPAK_0_10)]
        EmergencyPowPakZeroToTen,

        [I18NInformation((int)IDS.POWERPAK_FLUORESCENT_JACK___0_10V)]
        EmergencyPowPakFCJZeroToTen,

        [I18NInformation((int)IDS.POWERPAK_FLUORESCENT_JACK___ECOSYSTEM)]
        EmergencyPowPakFCJEco,

        [I18NInformation((int)IDS.WAVE_ESN_T_SERIES)]
        ESN_TSeries,

        [I18NInformation((int)IDS.BELRIDOR_GULLIVER_ASA_ASA_SINGLE_ZONE_DALI_10_POR_UNIVERSAL_SWITCH_INSTALLER_GENERAL)]
        PowPakSingleZoneDali,

        [I18NInformation((int)IDS.BELRIDOR_GULLIVER_ASA_ASA_SINGLE_ZONE_ECO_POR_UNIVERSAL_SWITCH_INSTALLER_GENERAL)]
        PowPakSingleZoneEco,

        [I18NInformation((int)IDS.LIMELIGHT_ETHERNET_GATEWAY)]
        LimelightEthernetGateway,

        [I18NInformation((int)IDS.LIMELIGHT_RADIO_MODULE)]
        LimelightRadioModule,

        [I18NInformation((int)IDS.LIMELIGHT_RADIO_SENSOR_MODULE)]
        LimelightRadioSensorModule,

        [I18NInformation((int)IDS.LIMELIGHT_ETHERNET_GATEWAY)]
        LimelightCellularGateway,

        [I18NInformation((int)IDS.OBLANIA_N4_HUB)]
        OblaniaN4Hub,

        [I18NInformation((int)IDS.OBLANIA_N3)]
        OblaniaN3,

        /// <summary>
        /// OblaniaFixtureController (106) and PhoenixWirelessHub (107) have no I18NInformation
        /// attribute.
        /// </summary>
        OblaniaFixtureController,
        PhoenixWirelessHub,

        /// <summary>
        /// EsnAdaptiveUS is 108, and its abbreviation uses the same bare number as the one on
        /// EsnAdaptiveNonUS.
        /// </summary>
        [I18NInformation((int)IDS.ESN_ADAPTIVE_MOTOR_US)]
        [EnclosureDeviceTypeAbbreviation(EsnAdaptiveUS, 1329)]
        EsnAdaptiveUS,

        [I18NInformation((int)IDS.PEGASUS_N3)]
        PegasusN3,

        [I18NInformation((int)IDS.VIVE_INLINE_DIMMER)]
        ViveInlineDimmer,

        /// <summary>
        /// JanusProcessor, PowPakPhaseControl and EmergencyPowPakPhaseControl (111 to 113) carry no
        /// attributes.
        /// </summary>
        JanusProcessor,
        PowPakPhaseControl,
        EmergencyPowPakPhaseControl,

        [I18NInformation((int)IDS.KIT_KAT_POWER_SUPPLY)]
        KitKatPowerSupply,

        [I18NInformation((int)IDS.HERCULES_INTEGRATED_CONTROLLER)]
        HerculesIntegratedController,
        /// <summary>
        /// DPMZeroToTenVolt20A (116) and DPMSwitching20A (117) take their abbreviation from a
        /// dedicated _ABBR identifier distinct from the display one.
        /// </summary>
        [I18NInformation((int)IDS.DPM_ZEROTOTENVOLT_20A)]
        [EnclosureDeviceTypeAbbreviation(DPMZeroToTenVolt20A, (int)IDS.DPM_ZEROTOTENVOLT_20A_ABBR)]
        DPMZeroToTenVolt20A,

        [I18NInformation((int)IDS.DPM_SWITCHING_20A)]
        [EnclosureDeviceTypeAbbreviation(DPMSwitching20A, (int)IDS.DPM_SWITCHING_20A_ABBR)]
        DPMSwitching20A,

        /// <summary>
        /// QSInterfaceForLegacyPanel (118) and PowerPackEmergencyController (119) carry no
        /// attributes.
        /// </summary>
        QSInterfaceForLegacyPanel,
        PowerPackEmergencyController,
        /// <summary>
        /// DPM_PWM (120) passes the same identifier for both display text and abbreviation.
        /// </summary>
        [I18NInformation((int)IDS.DPM_PWM)]
        [EnclosureDeviceTypeAbbreviation(DPM_PWM, (int)IDS.DPM_PWM)]
        DPM_PWM,

        [I18NInformation((int)IDS.COASTAL_SOURCE_VIA_NODE)]
        CoastalSourceViaNode,

        /// <summary>
        /// OrvisFloorwashController (122) gives a bare numeric identifier, and RFIO after it (123)
        /// is the only member keyed by a string rather than an integer.
        /// </summary>
        [I18NInformation(37824)]
        OrvisFloorwashController,

        /// <summary>
        /// RF IO
        /// </summary>
        [I18NInformation("models.rfIO.deviceName")]
        RFIO,

        // The members that the catalogue (036) names.
        Dhi = 124,
        DhiSerial = 125,
        // members named by 007, written here; numbers not in the first commit
        NetworkInterface = 126,
        KET8X8Controller = 127,
        KET8X8ControllerV2 = 128,
        OblaniaPanel = 129,
        BACnetGateway = 130,
        PhantomQsescsQs = 131,
        PhantomScs = 132,
        Ecosystem2 = 133,
        MAP_DIN_00001_ThirdPartyDevice = 134,
        EthernetShutter = 135,
        FourWireIndependentSwitchedIOConnector = 136,
        TwoWireIndependentSwitchedConnector = 137,
        Collection = 138,
        DMXInterface = 139,
        LegacyPanelInterface = 140,
        PoESwitch = 141,
        CUSTOM_GANGBOX = 142,
        DimmerModuleV09 = 143,
        DSVull = 144,
        PowPakRelay6 = 145,
        VCRXP2HybridConsoleRelay = 146,
        QSIOGen2 = 147,
        Monitor = 148,
        QSE = 149,
        LumaPlusBridge = 150,
        Thermostat_Generic = 151,
        ENLCNETIP = 152,
        HomeownerLinkPowerSupply = 153,
        Beeper = 154,
        DoorUnit = 155,
        ThirdPartyGatewayDevice = 156,
        H48QS96CIDevice = 157,
        Q16SecondaryBox = 158,
        PowPakControllers = 159,
        PowPakSwitches = 160,
        NetworkInterfaces = 161,
        BelridorConnectBridgeDevice = 162,
        DALI = 163,
        POWER_PANEL = 164,
        C4ECO = 165,
        DALI2 = 166,
        RetrofitPowerSupply = 167,
        DinRailQSDModule = 168,
        EnclosureDeviceTypeA = 169,
        EnclosureDeviceTypeD = 170,
        QsWall10VForBelridorService = 171,
        BacnetQsWall10V = 172,
        QsWall10VForDimmer = 173,
        Wall10vForLsDevice = 174,
        Wall10vForClipBCiVlc = 175,
        Wall10v = 176,
        CoolMaster = 177,
        Gqwm = 178,
        Qs2l = 179,
        LFDFVSD8 = 180,
        RF8SD = 181,
        ThirdParty8swKeypad = 182,
        QS_TO_GRAFIK_EYE_INTERFACE = 183,
        QS_TO_SERIAL_INTERFACE = 184,
        EnclosureRailMount = 185,
        PowerPanelTwoPoleECB231505Breaker = 186,
        QsShadingPowerSupply = 187,
        EnclosureDevice_Processor = 188,
        EnclosureDevice_AWN = 189,
        OblaniaLoadController = 190,
        GeneralLoadController = 191,
        Wrap_Terminator = 192,
        T_Connector = 193,
        To_LINK = 194,
        Switch_Port_Labeling_Bundle = 195,
        EnclosureJaws12Button = 196,
        Palladiom6ButtonKeypad = 197,
        TenSeriesQbe = 198,
        LinkingDevice = 199,
        CarrierPlate = 200,
        ShadeEnclosureOneDriveMotor = 201,
        WirelessShade = 202,
        ShadeEnclosureThreeDriveMotor = 203,
        ShadeEnclosureAC = 204,
        WirelessControls = 205,
        TTAPMODULE = 206,
        QSNetworkBridge = 207,
        IQNetworkBridgeRS232 = 208,
        OccupancySensorInterface = 209,
        Ethernet = 210,
        IQEthernetBridge232 = 211,
        IQWirelessBridgeRS232 = 212,
        TelephoneInterface = 213,
        SoundSenseInterface = 214,
        EthernetInterfaceForLumina = 215,
        QSIO6CModule = 216,
        QSIO4FModule = 217,
        QSIOLowVoltageWired = 218,
        QSBACnetInterfaceModule = 219,
        QSWiFiInterface = 220,
        Repeater = 221,
        VCIO6C = 222,
        MagnetForceModule = 223,
        GreenMode = 224,
        QSDMXInterface = 225,
        QSDALIInterface = 226,
        QSContactClosureModule = 227,
        QSRS232Interface = 228,
        QSSensorModule = 229,
        QS2AAOB = 230,
        QuantumSeetouchControlStation = 231,
        SeeTouchSpectrum = 232,
        QSCCTKeypad = 233,
        QSCCTKeypadRGB = 234,
        AgtBallast = 235,
        HWI = 236,
        QsEnclosure = 237,
        CentralizedPanel = 238,
        StandalonePanel = 239,
        DimmerControl700Panel = 240,
        EmergencyPowPak = 241,
        Panel = 242,
        SmartEnergyController = 243,
        TempIntegration = 244,
        ControlProcessor = 245,
        EliteDevPowerSupply = 246,
        PowerPakDevPowerSupply = 247,
        HVACInterface = 248,
        BACnetInterface = 249,
        DimmerModule = 250,
        ShadeModule = 251,
        PowerPanelModule = 252,
        SwitchingModule = 253,
        CCXJunctionBox = 254,
        DALIUniversalRepeater = 255,
        DartEnclosureDevice = 256,
        ThirdPartyDeviceInterface = 257,
        HWILITS = 258,
        HWQSTKIT = 259,
        HWQTAKEONE = 260,
        HWQTAKETWO = 261,
        BallastInterface = 262,
        QSInterfaceForLegacyPanels = 264,
        ThirdPartyHVAC = 265,
        Switching = 266,
        BPHE = 267,
        SwitchLegManager = 268,
        None = 269,
        CircuitSelector2P = 270,
        DOMESTIC_ATHENA_BREAKER_INTERFACE = 271,
        QS_INTERFACE = 272,
        STANDARD_GP_MODULE = 273,
        CircuitDistributorModule = 274,
        QS4_Shade_t10 = 275,
        DigitallyControlledLampingCard = 276,
        eSN_Eco = 277,
        AdaptiveInterfaceCard = 278,
        WAAC = 279,
        T_2_1P_H = 280,
        T_2_1P_D = 281,
        T_2_1P_HD = 282,
        T_4_1P = 283,
        T_8_1PS = 284,
        T_8_3P = 285,
        SP_8_P_C2 = 286,
        RP_8_3 = 287,
        SP_12_1P = 288,
        Q7800LG = 289,
        GP_8 = 290,
        SWL_2A = 291,
        SWL_2AB = 292,
        MRF2_CASET = 293,
        MRFX_CASET = 294,
        T_3B_SIO = 295,
        T_12_SHO = 296,
        T_16_SHO = 297,
        T_15_SHO = 298,
        T_5E_SHO = 299,
        T_10E_SHO = 300,
        SC_2E_1 = 301,
        SC_3E_0 = 302,
        SC_3E_1 = 303,
        XP_PowerPanel = 304,
        XP_PowerPanel_CCI = 305,
        O96 = 306,
        DigitalInputBox = 307,
        AA = 308,
        ETH_llo4_t6 = 309,
        ETH_llo4 = 310,
        Maestro_Repeater = 311,
        DigitalSwitchBox = 312,
        DigitalRelayBox = 313,
        AblDMX512 = 314,
        ContactClosureOutput = 315,
        ABL = 316,
        RGB8_Tri = 317,
        QuantumEcoSystem = 318,
        ShadeController = 320,
        ModularInterfaceSensorInput = 323,
        IndexingSharpStarController = 324,
        IndexingRandomStarController = 325,
        EmergencyInterfaceController = 326,
        Undefined = 327,
        PC_Laptop = 328,
        PC_Workstation = 329,
        DCServer = 330,
        ESN2 = 331,
        ECOSYStemLB = 332,
        EsnEcoLoop = 333,
        DALIQSI = 334,
        LUTELISTACK = 335,
        LuteliLoop = 336,
        LICS = 337,
        PowPakECO_SHADE = 338,
        PowPakTRAD_DRIVER = 339,
        POWPAK_SHADE = 340,
        PowPakSingleZone = 341,
        PPKF_SEFFX_1 = 342,
        US1447MA = 343,
        CoolMasterDevice = 344,
        US3_AdvancedVive111 = 345,
        MyRoomDoorSensorInterface = 346,
        SECLUSION_DS_INTERFACE = 347,
        ECOSYStem = 348,
        NS5 = 349,
        RPM_MOTORDRIVER = 350,
        NS1 = 351,
        NS3 = 352,
        RTSwitchPack = 353,
        Nz_12121_nwg = 354,
        ForeFrontSensor = 355,
        RFTransceiver = 356,
        LVTVMKIT = 357,
        NS2 = 358,
        LIFE_AND_SAFETY_INTERFACE = 359,
        LUTRONMYROOM_TRANSCEIVER = 360,
        QS_RF_Interface = 361,
        EnergiHub = 362,
        SOLAIR_RF_INTERFACE = 363,
        EnergiWandRFInterface = 364,
        AddaHub = 365,
        MVPRF = 366,
        Ballast = 367,
        DinRailHub = 368,
        DeltaPAKSensor = 369,
        LumaCare = 370,
        WritableDeviceWithInternalInputsOutputs = 371,
        DSCRSC = 372,
        ADJ_5AMP_DIV = 373,
        SSGRP_SUN = 374,
        SSGRP_BO = 375,
        SSGRP_SH = 376,
        SSGRP_SHAPE = 377,
        ADJ_0_10V = 378,
        ADJ_DALI = 379,
        QI_MAIN = 380,
        ADJ_RELAY = 381,
        QSEGPS = 382,
        Degrelog = 383,
        LMPPKECO = 384,
        Xx470MaRepeater = 386,
        MyroomDmxInterface = 387,
        MyroomNWKModuleForCCiLink20 = 388,
        Clive = 389,
        QpsCabinetSupply = 390,
        OptionGearNode = 391,
        SeeTouchUIForRa2Panel = 392,
        ModelNeutralDevice = 393,
        PowPakShadeModule = 394,
        RmmDimFc2 = 395,
        QSInterfaceModule = 396,
        PowerPanelELCDModule = 397,
        PowerSupply = 398,
        D8DI = 399,
        QSM3Controller = 400,
        QSM4MhToBallastInterface = 401,
        QSMQ = 402,
        QSMUController = 403,
        QSLitController = 404,
        QSMH3Controller = 405,
        QSMHSQController = 406,
        ResiDinRailKPLVController4L = 407,
        ResiDinRailKPLVController2L = 408,
        ResiLVController = 409,
        M_P120 = 410,
        M_P208 = 411,
        M_VCSWITCH = 412,
        FCI = 413,
        T0X10 = 414,
        T10K = 415,
        T20K = 416,
        T0X20 = 417,
        QSPS_P3UL = 418,
        TrilightExtremeWifi = 419,
        KitKat = 420,
        Portable = 421,
        Archipelago = 422,
        OrlunaFloorWash = 423,
        BTM_LAP_GW = 424,
        ESN_Adaptive_2BP_A = 425,
        BPM_B = 426,
        ESN_Adaptive_D = 427,
        PMM = 428,
        ESN_D = 429,
        ESN_Adaptive_2B = 430,
        SPN_T_1_4P_B = 431,
        BPS_2 = 432,
        ESN_Adaptive_1_E = 433,
        ESN_Adaptive_B = 434,
        ESNECOMLI = 435,
        ESNCCO = 436,
        ESNCOMLPA = 437,
        ECOMLCT = 438,
        ESSAIR2 = 439,
        ESN5S = 440,
        ESNMLI = 441,
        ESNMLMAR = 442,
        ESNMLPAR = 443,
        ECOMLZ0_10 = 444,
        ESNNLS = 445,
        NDLZ0_10 = 446,
        ESNECOZ0_10 = 447,
        ESNNDL = 448,
        ESNNECOLS = 449,
        ESNZ0_10 = 450,
        ESNNLSZ0_10 = 451,
        ESNECOLS = 452,
        Dimmer = 453,
        QSdimmer = 454,
        ESN = 455,
        ESNDaliControlInterface = 456,
        AtlasPowPak = 457,
        AtlasECPowPak = 458,
        AtlasECDaliPowPak = 459,
        IntegratedControlEV = 460,
        WirelessShadeControl = 461,
        AtlasZeroToTenNoNeutralPowPak = 462,
        AtlasECZeroToTenNoNeutralPowPak = 463,
        QSDinRail120VPowerSupply5A = 464,
        QSDinRail120VPowerSupply20A = 465,
        QSDinRail240VPowerSupply20A = 466,
        SmartBridgeProControlStation1ChannelForNWKBridge = 467,
        SmartBridgeProControlStation2ChannelForNWKBridge = 468,
        SmartBridgeProControlStation2IndependentChannelForNWKBridge = 469,
        ESNZeroToTenControlInterface = 470,
        AtlasZeroToTenPowPak = 471,
        AtlasECZeroToTenPowPak = 472,
        IntegratorControlInterface = 473,
        LuxNarrowBandInterface = 474,
        PowerSupplyPanel = 475,
        QSDinRailPowerSupply240V5A = 476,
        QSPowerSupplyPanelDinRail120V5A = 477,
        QsmWithNWKLink = 478,
        VideomediaCommunicationsReceiver = 479,
        DMXUniverseHub = 480,
        ContactClosureInterface = 481,
        Insteon24ButtonKeypad = 482,
        NWKbusInterface = 483,
        DCInternalPowerSupply3A = 484,
        Aea120VPowerPack = 486,
        PowerPack3A = 487,
        Aea3A120V = 488,
        SmartBridgeProBusPowerStealingInterface = 489,
        PowPakRelayOutput = 490,
        AtlasOfstad = 491,
        PowPakZeroToTenOutputSwitchLeg1 = 492,
        Aea3ALv0To10Output = 493,
        PowPakZeroToTenIntegrateControlInterface = 494,
        PowPakEcSwitched = 495,
        Aea6AEc120V = 496,
        PowPakTrueSwitchedAndIc = 497,
        Aea6A120V = 498,
        IntegratedController = 499,
        AtlasDaliPowPak = 500,
        PowPakECSwitchLeg1 = 501,
        AtlasShadePower = 502,
        AtlasShadePowerInwall = 503,
        ESP120VPowerSupplyPanel = 504,
        AtlasLvEc = 505,
        ShadePowerPanel = 506,
        QSPowerSupplyLV120V = 507,
        QSPowerSupply120V = 508,
        N1202BackBox120VPowerSupply = 509,
        ThermostatInterface4Relay = 510,
        DaliLine = 511,
        DaliDriver = 512,
        TdbuLine = 513,
        HybridESN = 514,
        HybridESNModule = 515,
        MirandaCab = 516,
        Hqsr8 = 517,
        Hwqsr8 = 518,
        Hqr3Wpi = 519,
        Hqpthwpi = 520,
        Hqsr8En8Path40WNWsrs = 521,
        Hqr4wrplsr = 522,
        HwSr8 = 523,
        Hqsr8Fccj = 524,
        Hqsr8Bg = 525,
        Hqsr8Lc = 526,
        Hqpbsr8 = 527,
        Hqsr8XlcW = 528,
        Hqsr8Lci = 529,
        Hqerc6Bg = 530,
        Com16 = 531,
        Com11 = 532,
        Com7 = 533,
        Hqfmg = 534,
        Hqsr8Bds = 535,
        Hqscsr4 = 536,
        Hqpbsr8Hl = 537,
        LutelLegacy = 538,
        MPWR = 539,
        FortissimoHv2 = 540,
        FortissimoProcessorPowerSupply = 541,
        PowerSupplyOutput = 542,
        Guardian = 543,
        Vive = 544,
        QS_Processor_EcosystemLoop = 545,
        PowerPak_PI = 546,
        QS_ESN = 547,
        QS_Processor_Unit = 548,
        ZPQSModule = 549,
        AthenaPowerModule = 550,
        RadioRA3TouchScreen = 551,
        License = 552,
        PalladiomHVACReheat = 553,
        PalladiomBehttem23VThermostat = 554,
        OblaniaRWXKit = 555,
        LivingProcessor = 556,
        QSDigitalPowerSupply = 557,
        ArtetaLED = 558,
        PointOfSalePc = 559,
        SystemController = 560,
        OmniController = 561,
        PreconfiguredDimmerBox = 562,
        PreconfiguredSwitchBox = 563,
        Device = 564,
        VueServerDevice = 565,
        VueServerHardware = 566,
        GatewayHardware = 567,
        GatewayDevice = 568,
        EthernetSwitch = 569,
        AthenaWirelessNode1PX = 570,
        ShadeRelayPanel = 571,
        PowModulePw39 = 572,
        PowSupplyModulePw38 = 573,
        PowPakRack = 574,
        PowPakRackPw42 = 575,
        NubusPowerPakIR = 576,
        NubusPowerPakQS = 577,
        GraphicalInterfaceSVGA = 578,
        GrafikEyeThirdPartyIntegration = 579,
        WaterLinkQSUGateway = 580,
        PassThroughEthernet = 581,
        QSLinkRepeatedModule = 582,
        LumbergDIN_8 = 583,
        LumbergDIN_4 = 584,
        LumbergSupport = 585,
        LumbergRMK = 586,
        LumbergVirtualSupport = 587,
        EnclosureSensorNetwork = 588,
        RGBTunableLED = 589,
        ForwardPhaseDimmer = 590,
        ELVDimmer = 591,
        ReversePhaseDimmer = 592,
        InLineFlourescentDimmer = 593,
        ShadingSystemWithoutScene = 594,
        FadeTo0To10VDimmer = 595,
        ELVSwitch = 596,
        WAYF = 597,
        ReversePhaseDimmerV2 = 598,
        SSVDimmer = 599,
        ElectronicElevatorDimmer = 600,
        DaliMaster = 601,
        ShadeControlPowPak4xV2 = 602,
        ArtemisFive = 603,
        ArtemisTen = 604,
        Artemis = 605,
        ArtemisKeypad = 606,
        DaliMasterV2 = 607,
        Elimo = 608,
        ElimoKeypad = 609,
        ArtemisKeypadV2 = 610,
        MotionSensor = 611,
        OccupancySensor = 612,
        VRF_Adapter_1_Channel = 613,
        KAIpoint = 614,
        Antlia4 = 615,
        Antlia4Keypad = 616,
        ArtemisPocketDimmer = 617,
        ArtemisKeypadP = 618,
        WAYF2 = 619,
        ArtemisKeypadPSector = 620,
        DaliMasterInfusion = 621,
        EaBus = 622,
        ELink = 623,
        LegacyAdapterForWorkbench = 624,
        QSDimmingModule = 625,
        QSHighCapacityDimmingModuleLegacy = 626,
        XPSwitch = 627,
        QSPanelLegacyRTCModule = 628,
        QSDimmingModuleWithPlug = 629,
        QSDimmingModuleWithPlugLoadsOfSameVoltage = 630,
        EspaceAdptEcosystem = 631,
        SwitchedLBMLoop = 632,
        SwitchedLBMLoopSessile = 633,
        DIN24XSpaceConditioningModule = 634,
        LoadDecoder = 635,
        DaliCts = 636,
        BallastLoop = 637,
        DimmingRelayLoop = 638,
        DALILoop = 639,
        ModIVDALi4Port = 640,
        ModIVDALi2Port = 641,
        DIN24XDimmerModule = 642,
        DimmingLoop = 643,
        IntellipakHub = 644,
        IntellipakQL = 645,
        BIOSLoop = 646,
        CCOModule = 647,
        QTouchEnclosures = 649,
        MasterPhotoSensorModule = 650,
        LowVoltageLoop = 651,
        EcoSysLoop = 652,
        Eliteserver = 653,
        ExternalPhotoSensor = 654,
        ExternalPhotoSensorSW = 655,
        PAR38PhotoSensorModule = 656,
        QuantumLoadServer = 657,
        ESNModule = 658,
        BIOSModule = 659,
        DIN3XNDividerModule = 660,
        DIN6XNDividerModule = 661,
        EcoSysESN = 662,
        Q4B4 = 663,
        Q4B4TwoProto = 664,
        Q6B6Eclipse = 665,
        Q10B10Eclipse = 666,
        DIN12XNDividerModule = 667,
        DIN12XNQuantumDividerModule = 668,
        QTTouchEnclosures = 669,
        QTSynergies = 670,
        QuantumDynetGateway = 671,
        BIOS = 672,
        QSPanel = 673,
        RA2MotionWall = 674,
        RA2MotionCeiling = 675,
        RA2MotionSwitch = 676,
        RA2PhantomLoadServer = 677,
        GrafikEyeQ = 678,
        QsIType = 679,
        TenEightyQZ6 = 680,
        TenEightyQZ3 = 681,
        SeeTouchQSWallStationMContr = 682,
        ESNSWallStation = 683,
        ESNSignageGateway = 684,
        EclipseESN = 685,
        GuardianESN = 686,
        QpadstationFiveButton = 687,
        QpadstationTenButton = 688,
        Qpadstation47Button = 689,
        Qpadstation815Button = 690,
        SignageQWPadstationType = 691,
        QwSIType = 692,
        QwPadstationType = 693,
        QwPadstationMCont = 694,
        QwPadstationSignageMCont = 695,
        SPGP_KPS01 = 696,
        GRX_3DBV = 697,
        PEDD_PDM = 698,
        IntegrationProcessor = 699,
        FluorescentBallast = 700,
        LightEmittingDiodeBallast = 701,
        NUIMasterStation = 702,
        NUIRemoteExtender = 703,
        RA3SeetouchKeypad = 704,
        PCBOpenAddressableRF = 705,
        PCBOpenAddressableDS = 706,
        PCBOpenAddressableRasta = 707,
        SDDaliAstroEcoSystemBallast = 708,
        QsmDaliSdModule = 709,
        PCBEcoSystemBallastController = 710,
        QsWizardStation = 711,
        Illum8 = 712,
        AreaController = 713,
        Tap = 714,
        NUIPageStationPlate = 715,
        NUIRemoteExtenderCat5 = 716,
        NUIRemoteExtenderPage = 717,
        NUIRemoteExtenderPageCat5 = 718,
        RA3SeetouchKeypadCat5 = 719,
        RPSSeetouchKeypad = 720,
        RPSSeetouchKeypadCat5 = 721,
        RPSSeetouchKeypadGlasbyC = 722,
        NUIPageStationPlateCat5 = 723,
        QSMLightingModule = 724,
        QSMPLightingModule = 725,
        EnergiCableBallast = 726,
        PCBEcoSystemBallastbased = 727,
        PCBOpenAddressableVoltageDetectClassical = 728,
        IntegrityAccess = 729,
        IntegrityFalconKeypad = 730,
        PCBWallSwitch = 731,
        QSMDLightingModule = 732,
        QSMSDLightingModule = 733,
        PCBWallSwitchCat5 = 734,
        RANovakKeypad = 735,
        RANovakKeypadCat5 = 736,
        IntegrityF6 = 737,
        Seeso = 738,
        RAGlassKeypad = 739,
        RpsSeetouchKeypadVerone = 740,
        RAGlassKeypadCat5 = 741,
        IntegrityLicense = 742,
        ESNPanelBallast = 743,
        PanelBallastbased = 744,
        PCBWallSwitchCat5NoFirmware = 745,
        PCBWallSwitchNoFirmware = 746,
        FadeControlModule = 747,
        QsTouchScreenVerone = 748,
        MiniWall = 749,
        RA3HubWithButtonAssembly = 750,
        DaliPointController = 751,
        Amber = 752,
        ThreeAmber = 753,
        FlyingFrog = 754,
        HWQSLightswatch = 755,
        QSIOLightswatch = 756,
        SEI = 757,
        QSN6 = 758,
        ESI = 759,
        QSN2401 = 760,
        SQU = 761,
        SIVOYAPWIRETAP = 762,
        QSWS6 = 763,
        QSWS6FIGHTECDIP = 764,
        LCX1 = 765,
        GUNISON = 766,
        EPQ = 767,
        LCX2 = 768,
        LCX3 = 769,
        GULLIVERAOSO = 770,
        HQU = 771,
        CCI_DEVICE = 772,
        EPJunctionBox1 = 773,
        EPJunctionBox2 = 774,
        EQJBX = 775,
        EQTINTBOX1 = 776,
        QSEIO = 777,
        EL104WH = 778,
        PL102W = 779,
        EL10UVW = 780,
        EL216Ballast = 781,
        T5PlusBallast = 782,
        T8PlusBallast = 783,
        FanController = 784,
        BACnetThermostatController = 785,
        BACnetThermostatController2020 = 786,
        ResidentialHVACController = 787,
        GrafikT = 788,
        RetrofitGrafikT = 789,
        NowPanel = 790,
        NowPanelPlus = 791,
        RadioRA3_RR_TV4_P1 = 792,
        HomeLightingController = 793,
        LQRSPS2BTN = 794,
        GRAFIKEyeQuantumPowerSupply = 795,
        LightingSupplemental = 796,
        RegularEsn = 797,
        ECODIM = 798,
        PALLADIOM = 799,
        Intellijack = 800,
        CeilingDevice = 801,
        // members named by 014, written here; numbers not in the first commit
        W1CA27286E = 802,
        // named by 058, written here; numbers not in the first commit
        Adaptive_S = 803,
        AetherQuantum5AInConstantLoad = 804,
        AetherQuantumEnclosureConstantF = 805,
        AetherQuantumEnclosureSwitched = 806,
        AetherQuantumEnclosureSwitchedF = 807,
        Athena_SwitchedNoZero10V = 808,
        Athena_SwitchedZeroTenV = 809,
        DaliInternalModule = 810,
        DigitalInterfaceDIN16CD = 811,
        ESNPowerAndSwitching_ForMyRoom = 812,
        ESNPowerSwitching = 813,
        EsnPowerDrivenModule = 814,
        EsnQsmVblModule = 815,
        EsnZeroToTenModule = 816,
        EsnZeroToTenSwitch = 817,
        EsndaliModule = 818,
        Esnki = 819,
        ISCRemoteInfraredOutput = 820,
        LCIntGatewayWPwrSup = 821,
        LEIP = 822,
        MAXIMUS = 823,
        MAXIMUSIIEC = 824,
        MC = 825,
        Open = 826,
        PRESETS_AVAC_DESIGN = 827,
        Panel1stbyLIT = 828,
        PartitionPowerSupply = 829,
        ProcessorLink = 830,
        Quantum_Switching_Enclosure = 831,
        RFUSI = 832,
        RPSSerial = 833,
        RPSSerialSupport = 834,
        RelayPanelCellularPowerSupply = 835,
        Sivoia_QS_Constant = 836,
        Sivoia_QS_Enclosure = 837,
        SourceNormalEmergency_HomeworksDINCPDontUse = 838,
        TSeriesPanel = 839,
        ThreeSeriesProcessorLink = 840,
        // named by 021's control-station display; numbers not in the first commit
        VACRF4R = 841,
        // named by 020 (the floor plan)
        DIN_DMX512 = 842,
        HomeworksQSLABridge = 843,
        HomeworksQSPortForwarder = 844,
        LimelightDigitalTransmitter = 845,
        LinkBridge = 846,
        Phoenix6OutputPowerSupply = 847,
        RadioDataInterface = 848,
        // named by 033, written here; numbers not in the first commit
        ADDL8DTPowPakController = 849,
        ANALOG_LV_PLUG_IN_POWER_SUPPLY = 850,
        ASCII_CAM_LVLty_SW_LNK_ECO_ADAPTER_ = 851,
        ATHENAESN = 852,
        ATHENAH6PowerSupply = 853,
        ATHENAH6SPowerSupply = 854,
        ATHENAMixedProtocolInterface = 855,
        AirConditioner120V2A = 856,
        AirConditioner24V2A = 857,
        BCPS = 858,
        BELRIDOR_AVI = 859,
        BallastAlarmAdapter = 860,
        BelridorInput = 861,
        BelridorLEDController = 862,
        BelridorMotorController = 863,
        BelridorZoningSystem = 864,
        CMODControllerLEDModule = 865,
        CMODControllerLEDModuleDD = 866,
        CasetaWirelessDimmerWithEmergencyInterface = 867,
        CasetaWirelessDimmerWithEmergencyInterfaceInclusiveZones = 868,
        CasetaWirelessDimmerWithEmergencyInterfaceNoDimming = 869,
        ClearConnectType7a = 870,
        ColorDMXReceiver = 871,
        ControlCard = 872,
        ControlThirdPartyDevice = 873,
        Coupler = 874,
        CrestronInterface = 875,
        DA4Processor = 876,
        DCPS = 877,
        DCPS_V2 = 878,
        DGRP3 = 879,
        DGRPgPropluspro15Amp = 880,
        DIN = 881,
        DMXPS = 882,
        DRSystemDistributionPanelControllerOutput = 883,
        DRSystemOutput = 884,
        DTPowPakController = 885,
        DaliPowPakController = 886,
        DaliPowPakControllerDimmingSystem = 887,
        DaliPowPakControllerOutput = 888,
        DaliThirdPartyFixture = 889,
        DesignerMLSeries1 = 890,
        DesignerModularLElectronicsAssembly = 891,
        DgpInterface = 892,
        DmxPortableInterface = 893,
        ECOSYSTEM_LOOP = 894,
        EQGRXControllerOutput = 895,
        ESN16S = 896,
        ESN16SEnable = 897,
        ESN4LDALI = 898,
        ESN6LDALI = 899,
        ESNDualEvenEco = 900,
        ESNECOControllerOutput = 901,
        ESN_BALLAST = 902,
        EchoQSM = 903,
        EcoSystemGateway = 904,
        EcolamerESN4LDALI = 905,
        ElectronicRadioWall = 906,
        EmbeddedDGRP3 = 907,
        EmbeddedQSGRPH84B1S7 = 908,
        EmbeddedQSGRPH84B4S4AUDIOAO = 909,
        EmbeddedQSM = 910,
        EnclosureDeviceTypeAthenaAssembly = 911,
        EnclosureDeviceTypeAthenaHWProcessor = 912,
        EnclosureDeviceTypeAthenaHostController = 913,
        EnclosureEmergencyE1ReturnOnly = 914,
        EnclosureEmergencyInterface = 915,
        EnclosureEmergencyInterfaceInclusiveZones = 916,
        EnclosureEmergencyNoDimming = 917,
        EqsGpCard4 = 918,
        Esn20ALowVoltageRelay = 919,
        EthernetPowPakRelayController = 920,
        EthernetPowPakRelayControllerForQSW = 921,
        EthernetPowPakV2ControllerOutput = 922,
        EthernetPowPakV2Wat126Controller = 923,
        EthernetSPEclipseController = 924,
        FCSController = 925,
        FCSFectorFlexSystemPanel = 926,
        FCSMotor = 927,
        FCSQSensorBox = 928,
        FCSRelayBox = 929,
        FCSScanModule = 930,
        FCSSensorBox = 931,
        FCSUnitOrPanelOrZone = 932,
        FabricFacePluginPowerSupplyTransmitter = 933,
        GRAFIK3PKClassOneOptRelay = 934,
        GRAFIK3PKClassOneRelay = 935,
        GRAFIK3PKClassTwoRelay = 936,
        GRAFIK3PKGroupedSwitch = 937,
        GRX3PKClassOneOptRelay = 938,
        GRX3PKClassOneRelay = 939,
        GRX3PKClassTwoOptRelay = 940,
        GRX3PKClassTwoRelay = 941,
        GRX3PKGRP = 942,
        GRX_CL = 943,
        GRX_QSG_Enclosure = 944,
        GenericQSLinkInterface = 945,
        GrafikEyeQsWiredDevice = 946,
        HIC = 947,
        HID_VISIONA_MODULE = 948,
        HID_VISIONA_MODULE_BLACK = 949,
        HID_VISIONA_MODULE_SERIAL = 950,
        HID_VISIONA_MODULE_TL = 951,
        HRACard = 952,
        HVACHybridPowerSupply = 953,
        HVACThermostatAdapter = 954,
        HWQS3ButtonInterface = 955,
        HWQSGTwoMotorController = 956,
        HWQSPanel = 957,
        HWQS_WSBFPE = 958,
        HWgatewayController = 959,
        HYBRID_REPEATER = 960,
        HardwiredPowerSupply3Amp24V = 961,
        HardwiredPowerSupply5Amp = 962,
        HomeWorksxISeeTouchKeypadInterface = 963,
        HostedIPV2 = 964,
        Hwicco = 965,
        HybridElvCco = 966,
        INTEGRATING_OCCUPANCY_SENSOR = 967,
        INTEGRATING_OCCUPANCY_SENSOR_LS = 968,
        INTEGRATING_OCCUPANCY_VACANCY = 969,
        INTEGRATING_VACANCY_SENSOR = 970,
        IPEnabledDevice = 971,
        IecData = 972,
        IecDataModulePlanel = 973,
        IecDataPowerAdder = 974,
        IecDataPowerMirror = 975,
        JanusBelridorProcessor1 = 976,
        KeySocket = 977,
        LayoutController = 978,
        Leg = 979,
        LinkAdapter = 980,
        LinkNode = 981,
        LinkableGrxIpL24Bridge = 982,
        LogicController = 983,
        LowVoltageRelay = 984,
        MULTIPRO_SS = 985,
        MULTI_BUTTON_ENTRY_SENSOR = 986,
        MULTI_BUTTON_REPEATER_C4 = 987,
        MaestroOutput = 988,
        ModularL = 989,
        ModularMerge = 990,
        MomentaryReset = 991,
        MultiplexBlock = 992,
        NAMEPLATE_FASTEN_PROSC = 993,
        OpenLoopPowPakRelayWithDaliController = 994,
        OpenLoopPowPakRelayWithDaliControllerRA3 = 995,
        PD_2ndGen = 996,
        PD_3rdGen = 997,
        PRGRX3AWatController = 998,
        PluInPowerSupply = 999,
        PowPacECOSwitch = 1000,
        PowPacECOSwitchNew = 1001,
        PowPacFCJECO = 1002,
        PowPakECODimmer = 1003,
        PowPakECOSwitch = 1004,
        PowPakECOSwitchDimmer = 1005,
        PowPakModuleDAI = 1006,
        PowPakOutput = 1007,
        PowPakRelayControllerDimmingSystem = 1008,
        PowerSupplyFor24VPowerBoard = 1009,
        Pwx24V6A_PlugIn = 1010,
        Pwx24VShadePlugIn = 1011,
        Pwx24VShadePlugInWithAu = 1012,
        Pwx24VShadePlugInWithAuFn = 1013,
        Pwx24VShade_PlugIn = 1014,
        Pwx24v2AShadePlugIn = 1015,
        Pwx24v2AShadePlugInWithAu = 1016,
        Pwx80V4A_PlugIn = 1017,
        Pwx80V8Shade_PlugIn = 1018,
        Pwx80V8_PlugIn = 1019,
        Pwx80VShade_PlugIn = 1020,
        Q3SensorControlDevice1 = 1021,
        Q3SensorControlDevice2 = 1022,
        Q3WiredVirtualDevice = 1023,
        Q3WiredVirtualDevice100 = 1024,
        Q96 = 1025,
        QEDShade = 1026,
        QEDShadeOutput = 1027,
        QEDWiredInterface = 1028,
        QS = 1029,
        QSE_TESYE = 1030,
        QSE_TESYE_BLACK = 1031,
        QSEig = 1032,
        QSGRPH84B1S7 = 1033,
        QSGRPH84B2S6 = 1034,
        QSGRPH84B3S5 = 1035,
        QSGRPH84B4S4AUDIOAO = 1036,
        QSGRPH84CC = 1037,
        QSGV_Controller = 1038,
        QSM4SCN6NAProcessor = 1039,
        QSMCCOSProcessor = 1040,
        QSMDoubleEco = 1041,
        QSMDualMotorController = 1042,
        QSMProPlus15Amp = 1043,
        QSMProPlus20Amp = 1044,
        QSMSingleEco = 1045,
        QSMStandalone = 1046,
        QSMSystemExtenderProcessor = 1047,
        QSPS = 1048,
        QSPanelInterface = 1049,
        QS_CUSTOMER_INTERFACE = 1050,
        QS_ELV_CUSTOMER_INTERFACE = 1051,
        QUANTUM_INPUT_ACCESSORY = 1052,
        QUIET_TOUCH_MASTER = 1053,
        QUIET_TOUCH_REMOTE = 1054,
        QsmVive = 1056,
        QuantumClimateShade = 1057,
        QuantumDinRail = 1058,
        QuantumInterface = 1059,
        QuantumSensor = 1060,
        QuantumSunshade = 1061,
        QuantumThermostatSeetl = 1062,
        RegressiveShadeLogicInterfaceModule = 1063,
        Reserved = 1064,
        ResetCCOControllerBlink = 1065,
        ResetCCOControllerReset = 1066,
        SPEEClAssembly = 1067,
        STAND_ALONE_KEYPAD = 1068,
        SeetouchSystemInterface = 1069,
        SequentialControlUnitUniversal = 1070,
        SerenaShade = 1071,
        Shade = 1072,
        SingleInputLptSparkWithZonesMode0 = 1073,
        SmartBridgePro2 = 1074,
        SpecificationGradeCard = 1075,
        SwitchLegDistribution = 1076,
        TELNERIA2L_ALLOY = 1077,
        TELNERIA2L_DJB_RST = 1078,
        TELNERIA2L_EPS = 1079,
        TELNERIA2L_PROTECTIVE = 1080,
        TELNERIA2L_QSPRC2SE_ALLOY = 1081,
        TELNERIA2L_QSPRC2SE_DJB_RST = 1082,
        TELNERIA2L_QSPRC2SE_STEEL = 1083,
        TELNERIA2L_STEEL = 1084,
        TELNERIA_EL1_Thermo_SEL_EXT = 1085,
        TELNERIA_EL1_Thermo_SEL_INT = 1086,
        TELNERIA_ESN_Thermo_SEL = 1087,
        THIRDPARTY_ETHERNET = 1088,
        TWO_POLE_SWITCH_LINK_RELAY_ECO_ADPT = 1089,
        TenNetworkShadeDevice = 1090,
        ThirdPartyDIN = 1091,
        ThirdPartyDeviceCodeless = 1092,
        ThirdPartyInterface = 1093,
        TimeClockInterface = 1094,
        TwoPoleRelay = 1095,
        VENETIAN_MOTOR = 1096,
        VENETIAN_MOTOR_NON_US = 1097,
        VectrexProSpace = 1098,
        ViveHubDevice = 1099,
        ViveProActivation = 1100,
        VizioxModularL = 1101,
        VizioxModularLSeries2 = 1102,
        VizioxModularLSeries2UPNStationAssembly = 1103,
        VizioxModularLUPNStationAssembly = 1104,
        WIRED_WIRELESS_SETUP_KIT = 1105,
        WPS_WIRED_WIRELESS_SETUP_KIT = 1106,
        WiredDimmer = 1107,
        WirelessBasedPathwayPower = 1108,
        ZoneAnalyzer = 1109,
        iPL_HVAC_HIGH_VOLTAGE_CONTROLLER = 1110,
        // named by 018, written here; numbers not in the first commit
        AmarPowerMotor = 1111,
        AuxiliaryRepeater = 1112,
        BallastDriver = 1113,
        Blind = 1114,
        ConnectBridge = 1115,
        DPMShade_20A = 1116,
        DPMShade_Fan = 1117,
        DPMShade_PWM = 1118,
        ESN_HWQS_0To10 = 1119,
        ESN_Motor = 1120,
        ESN_Switch = 1121,
        EcoSystemDimmer = 1122,
        EcoSystemExSt = 1123,
        EcoSystemSt = 1124,
        EcosystemDimmerCvNh = 1125,
        EcosystemDimmerEhCve = 1126,
        EcosystemDimmerIgbt = 1127,
        EcosystemDimmerIgbtNh = 1128,
        EcosystemDimmerMVDxx = 1129,
        EcosystemGeckoCV = 1130,
        EcosystemGeckoDA = 1131,
        EcosystemGeckoDV = 1132,
        EcosystemGeckoELV = 1133,
        EcosystemGeckoEX = 1134,
        EcosystemGeckoST = 1135,
        EcosystemGeckoSTALT = 1136,
        EcosystemSmartMotor = 1137,
        EmergencyPowpakRelayX1OutputForEmergency = 1138,
        EthernetControlInterface = 1139,
        EthernetDimmerModule = 1140,
        EthernetSwitchModule = 1141,
        FilterChoke = 1142,
        HWIQSCCI = 1143,
        HWIQSCCO = 1144,
        HWIQSM = 1145,
        HWIShadebox = 1146,
        HWRPM = 1147,
        Headunit = 1148,
        HybridBlind = 1149,
        HybridMod84 = 1150,
        InterfaceForLegacyPanel = 1151,
        Lrc = 1153,
        NDS_AC = 1154,
        NDS_BLE = 1155,
        OEM_HWIHU = 1156,
        PowerModuleCGRELAY = 1157,
        PowerPak = 1158,
        PowerPakCco = 1159,
        PowerPakDimmer = 1160,
        PowerPakRelay = 1161,
        PowerPakZeroToTen = 1162,
        PowerPanelModel_QS = 1163,
        QS_EDMX = 1165,
        QS_NDLA = 1166,
        QS_NEDA = 1167,
        QUTE_1A = 1168,
        QUTE_1ALV = 1169,
        QUTE_1ANS = 1170,
        QUTE_1LV = 1171,
        QUTE_1LVG = 1172,
        QUTE_2A = 1173,
        QUTE_2ALV = 1174,
        QUTE_2ALVG = 1175,
        QUTE_2ANS = 1176,
        QUTE_2LV = 1177,
        QUTE_2LVG = 1178,
        QUTE_DA2 = 1179,
        QUTE_DA3 = 1180,
        Rdt_AuxRepeater = 1181,
        Rdt_CCO12x40 = 1182,
        Rdt_EncConnectBridge = 1183,
        Rdt_EnergiCTHub = 1184,
        Rdt_EnergiSwitch = 1185,
        Rdt_FilterChoke = 1186,
        Rdt_HVACInterface = 1187,
        Rdt_HybridRepeater = 1188,
        Rdt_INT12x40 = 1189,
        Rdt_Processor12 = 1190,
        Rdt_QSEthernetControlInterface = 1191,
        Rdt_QSIndoorUnit = 1192,
        Rdt_QsShadePanel = 1193,
        Rdt_RFIndoorUnit = 1194,
        Rdt_RPM = 1195,
        Rdt_RePowerShadePanel = 1196,
        Rdt_Repeater = 1197,
        Rdt_VCRX12 = 1198,
        RectangleProgrammingJack = 1199,
        RelayPanel = 1200,
        Shadebox = 1201,
        ThirdPartySerialInterfaceModule = 1202,
        VISORReceiver = 1203,
        VisorPowPakEmergencyRelayX1OutputForEmergency = 1204,
        VivePowPakEmergencyRelayX16OutputForEmergency = 1205,
        VivePowPakEmergencyRelayX1OutputForEmergency = 1206,
        VivePowPakRrelayX8Output = 1207,
        WireLandingBoard = 1208,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        LvSensor = 1209,
        QSEcoii = 1210,
        // members named by 047, written here; numbers not in the first commit
        Arthur = 1211,
        Athena_DMX_Panel = 1212,
        BLIND_KEYPAD_GEN_1 = 1213,
        BLIND_KEYPAD_SHIELD = 1214,
        BelridorCcoInput = 1215,
        BelridorSeeTouchESNInterface = 1216,
        BelridorSumpInterface = 1217,
        BelridorVccInterface = 1218,
        Board = 1219,
        CCI = 1220,
        CCOSensorModule = 1221,
        CLMR4R6 = 1222,
        COBBQSE = 1223,
        CellularPowerSupply = 1224,
        ChanSwitchLegCont = 1225,
        CommunicationDevice = 1226,
        CommunicationInterfaceModule = 1227,
        ControlStation = 1228,
        CrestronDevice = 1229,
        Curtain = 1230,
        DALI_PULSE_COUNTER = 1231,
        DIMMEDPOWERSUPPLY = 1232,
        DRP_MAIN = 1233,
        DSE = 1234,
        DaliDGPanel = 1235,
        DaliDGPanelCD = 1236,
        DaliGateway = 1237,
        DaliLightingDevice = 1238,
        DaylightingModule = 1239,
        DaylightingModuleWith3WallConnections = 1240,
        DesignatedSwitch = 1241,
        DevElectrSignalGenerator = 1242,
        DigitalMobilityController = 1243,
        DimmerPack = 1244,
        DinPowerModule = 1245,
        DinSwitchingModule = 1246,
        Door = 1247,
        DoorContactDevice = 1248,
        DoorStation = 1249,
        DynaLinkCard = 1250,
        DynaLinkInterface = 1251,
        ECOSYSController = 1252,
        ESNPhaseAdaptive = 1253,
        EmergencyDriverPanel = 1254,
        EnergyProcessorWireless = 1255,
        EthernetGateway = 1256,
        FAKE_SCREEN = 1257,
        FiveChannelDMX = 1258,
        GRAFIK_EYE_UNIVERSAL_CHANNEL_MODULE = 1259,
        GeneralTypeMain = 1260,
        Generic0_10VDimmingSingleChannel = 1261,
        GlareReductionUltraShadeController = 1262,
        GrafikEye = 1263,
        GrafikeyeCONTROL_4_Button = 1264,
        GrafikeyeCONTROL_7_Button = 1265,
        HAROW = 1266,
        HELLAR0 = 1267,
        HELLAR0MODULE = 1268,
        HOMEWORKSDECORA = 1269,
        HOMEWORKSDECORAMODULE = 1270,
        HOMEWORKSESN = 1271,
        HOMEWORKSESNECO = 1272,
        HOMEWORKSESNECOAUSTRALIANEURO = 1273,
        HOMEWORKSESNECOMODULE = 1274,
        HOMEWORKSLIGHTBMODULE = 1275,
        HOMEWORKS_W_2_BUTTON = 1276,
        HOMEWORKS_W_4_BUTTON = 1277,
        HOMEWORKS_W_7_BUTTON = 1278,
        HQeWP = 1279,
        HWQSFiveButtonLightingDisplay = 1280,
        HWQSFiveButtonShadeDisplay = 1281,
        HWQsIntegratedKeypadAccessController = 1282,
        HomeWorksAdapter = 1283,
        HomeworksAllLoadSubMaster = 1284,
        HomeworksHVACMultizoneController = 1285,
        HomeworksQSSeelctInterface = 1286,
        HomeworksRadioPowr = 1287,
        HomeworksTSliderQS = 1288,
        HomeworksTSliderQSLightingInterface = 1289,
        IPS = 1290,
        IShadeHub = 1291,
        InfraredTransmitter = 1292,
        InterconnectCableBox = 1293,
        InterfaceEnclosure = 1294,
        InteriorQSWallStation = 1295,
        InteropEnclosureType = 1296,
        JaceMini = 1297,
        KeypadGlass = 1298,
        KeypadKeypad_ControlStation = 1299,
        KeypadSeeTouch = 1300,
        KeypadTypeMain = 1301,
        KitchenBus = 1302,
        LEDDriver = 1303,
        LOUVOLITETQR = 1304,
        LPMEPOST = 1305,
        LPMEPOSTBOX = 1306,
        LPMEPOSTPANEL = 1307,
        LUTELI = 1308,
        LegacyGPInterface = 1309,
        LegacyLPInterface = 1310,
        LegacySwitchLegCont = 1311,
        LightingInterfaceSubmaster = 1312,
        LpESpDmx16_____Lumagen_Station_Pro = 1313,
        MRFWSHC = 1314,
        MainBootBlock = 1315,
        MesquiteS_ES = 1316,
        ModuleFiller = 1317,
        NWK_Gateway = 1318,
        OblaniaController = 1319,
        OblaniaLAM = 1320,
        Oblania_Zone_Controller = 1321,
        OnBoardDispatcherWithEventLink = 1322,
        OnBoardDispatcherWithEventLinkCD = 1323,
        OtherDeviceType = 1324,
        PalladiomDoorHingeInput = 1325,
        PalladiomEnclosureHVACController = 1326,
        PalladiomEnclosureHVACZone = 1327,
        PathwayGateway = 1328,
        PhantomTwoBtnSeeTouch = 1329,
        PowPakSingleTypeOne = 1330,
        PowPakZeroToTenV = 1331,
        PowerAdapterGrxm = 1332,
        Q96ShadeInterface = 1333,
        QED_6 = 1334,
        QS4KeypadController = 1335,
        QS8KeypadController = 1336,
        QSBallast = 1337,
        QSController = 1338,
        QSDinRailPanel = 1339,
        QSELVOSwitchController = 1340,
        QSETRA = 1341,
        QSETRA2 = 1342,
        QSInterface_0_10 = 1343,
        QSLegacyPanelInterface = 1344,
        QSManager = 1345,
        QSNET_Connect2 = 1346,
        QSNET_Processor = 1347,
        QSNWC1A = 1348,
        QSNWK = 1349,
        QSNXPR1A = 1350,
        QSNXPR1X = 1351,
        QSPowerInterface = 1352,
        QSWPLuminaireDriverAndLensing = 1353,
        QWIKWIRECOVER = 1354,
        Q_Hub_Pro = 1355,
        QsLink = 1356,
        QsnqcPlate = 1357,
        QsnwkISubmaster = 1358,
        QspModule_____Quantum_DC_Powered_2_PanelQsp = 1359,
        QspSingleFinToggle = 1360,
        QspSingleToggle = 1361,
        QspTriFinToggle = 1362,
        QspTwinPlugToggle = 1363,
        QspTwinToggle = 1364,
        QuantumCCISYSBUSTERMINATOR = 1365,
        QuantumControlBus = 1366,
        QuantumLightingSubmaster = 1367,
        QuantumLoadModule = 1368,
        QuantumMainController = 1369,
        QuantumPowerSupply = 1370,
        QuantumRadioPoint = 1371,
        QuantumResiPowerSupply = 1372,
        QuantumSceneControllerL = 1373,
        QuantumSeeTouchControllerXL = 1374,
        Quantum_Processor_Wall_Station_1_Button = 1375,
        Quantum_Processor_Wall_Station_2_Button = 1376,
        Quantum_Processor_Wall_Station_3_Button = 1377,
        Quantum_Processor_Wall_Station_4_Button = 1378,
        Quantum_Processor_Wall_Station_5_Button = 1379,
        Quantum_Sensor_Module_HybridRepeater = 1380,
        RA2Processor = 1381,
        RRCD4p5 = 1382,
        RadiRA3QSNWKSubmaster = 1383,
        RadioPowrXlGatewaySingle = 1384,
        RadioRa35BtnLighting = 1385,
        RadioRa3FiveButtonLightingDisplay = 1386,
        RadioRa3Processor = 1387,
        RadioRa3WallmountKeypad = 1388,
        RadioRfModule = 1389,
        RepeaterEnclosure = 1390,
        SEETOUCHKEYPADWITHLCD = 1391,
        SEE_TEMP_IN_LCD_KEYPAD = 1392,
        SeeTouch = 1393,
        ShadeCore = 1394,
        ShadeDevice = 1395,
        SingleMWFV = 1396,
        Sivoia_QS = 1397,
        Sivoia_QSM_DIN = 1398,
        Sivoia_QS_SW4CH_1P = 1399,
        Sivoia_QS_Wireless = 1400,
        SmartModuleSubmaster = 1401,
        Sspm = 1402,
        SwitchableLink = 1403,
        TopBox = 1404,
        TopBoxTelneria = 1405,
        TopBoxTelneriaLink = 1406,
        TouchPanelDevice = 1407,
        TriggerInputs = 1408,
        VantageInterfaceForLegacyLightingControlUnit = 1409,
        Virtual = 1410,
        VisorGateway = 1411,
        VivePoint_Controller = 1412,
        VivePro = 1413,
        Wallstation = 1414,
        WindowTreatment = 1415,
        WirelessTransmitter = 1416,
        Worksurface3Port0To10VIOP = 1417,
        hwqs5buttoncomplexlightingdisplay = 1418,
        hwqs5buttoncomplexshadedisplay = 1419,
        hwqs8buttoncomplexlightingdisplay = 1420,
        // named by 047's design and programming screens, written here; numbers not in the first commit
        PowerPanel = 1421,
        QSInterface = 1422,
        THIRD_PARTY_INTERFACE = 1423,
        // named by 047's design screens, written here; numbers not in the first commit
        WirelessBridgeThermostatAssembly = 1424
    }
}
