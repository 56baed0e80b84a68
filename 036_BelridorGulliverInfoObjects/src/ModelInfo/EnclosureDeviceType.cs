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
        [EnclosureDeviceTypeAbbreviation(EsnSwitchNonUS, 1329)]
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
        DhiSerial = 125
    }
}
