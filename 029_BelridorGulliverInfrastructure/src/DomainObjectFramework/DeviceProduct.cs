/*
 * Holds product codes for every device family in one flat byte enum, and ties most of them to a
 * display-text id through I18NInformation. Codes are unique only inside a group: the numbering
 * restarts at 1 for each group of members, so one byte can name a keypad, a control station, a
 * shade, a dimmer and more. A code can only be read correctly together with something that says
 * which group it belongs to. Members declared with the same value cannot be told apart at run
 * time. The last block names individual part numbers and carries no display text.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    //This value, as defined between constants PROD_WIRED_SEETOUCH and PROD_HYBRID_SEETOUCH, is the same as defined in
    //File Z:\LRC\mainline\Common\keypad.h
    //Enum KEYPAD_PRODUCT for _com2kp_packet.product,
    //Bitfield u_com2kp_pld_query_rsp.fields.product_flags1.product

    public enum DeviceProduct : byte
    {
        /// <summary>
        /// Zero is the enum default, so default(DeviceProduct) and any field that has not been set
        /// both read as Unknown.
        /// </summary>
        [I18NInformation(gApp_commonIDs.txt_Unknown)]
        Unknown = 0,
        /// <summary>
        /// The keypad codes start here. Declaration order is not value order: 10 follows 8, 34 is
        /// declared before 33, and 43 to 46 are not sorted. Compare members by value, never by
        /// their position in the list.
        /// </summary>
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wired_SeeTouch)]
        WiredSeeTouch = 1, 
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wired_Euro_SeeTouch)]
        WiredEuroSeeTouch = 2,  
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wireless_SeeTouch)]
        WirelessSeeTouch = 3,
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wireless_LBTT)]
        WirelessLargeButtonTableTop = 4, 
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wireless_Stanza)]
        WirelessStanza=5,
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wirless_Vierti)]
        WirelessVierti = 6,
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wireless_Pico)]
        WirelessPICO = 7,
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wireless_Hybrid)]
        WirelessHybridSeeTouch = 8,  
        [I18NInformation(KeypadCMS_Ids.prod_Dscr_Keyswitch)]
        Keyswitch = 10,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_Keypad)]
        HWQSKeypad = 12,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_International_Keypads)]
        HWQSInternationalKeypad = 13,
        /// <summary>
        /// HWQSWiredSeeTouch uses the same text id as WiredSeeTouch. The two show identical text
        /// but keep their separate codes, 15 and 1.
        /// </summary>
        [I18NInformation(KeypadCMS_Ids.prodDscr_Wired_SeeTouch)]
        HWQSWiredSeeTouch = 15,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_Tabletop)]
        HWQSTabletop =16,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_Hybrid)]
        HWQSHybrid = 17,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_WallBoxClosureInterface)]
        HWQSWallBoxClosureInterface = 19,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_VingCard)]
        HWQSVingCardPico = 20,
        /// <summary>
        /// Enum.GetValues sorts by value, so a list built from it puts PalladiomKeypad (33) before
        /// myRoomPalladiomKeypad (34), whatever the order here.
        /// </summary>
        [I18NInformation(KeypadCMS_Ids.prodDscr_myRoom_PALLADIOM)]
        myRoomPalladiomKeypad = 34,
        [I18NInformation(KeypadCMS_Ids.prodDscr_PALLADIOM)]
        PalladiomKeypad = 33,
        [I18NInformation(KeypadCMS_Ids.prodDscr_Alisse)]
        AlisseKeypad = 38,
        /// <summary>
        /// This text id, like the one on ViertiKeypad below, is a numeric literal and not a named
        /// id constant, so a search for the named constants will not find these two members.
        /// </summary>
        [I18NInformation(37006)]
        ViertiHybridKeypad = 43,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_Hybrid_Keypad)]
        HWQSAviena = 44,
        [I18NInformation(37005)]
        ViertiKeypad = 45,
        [I18NInformation(KeypadCMS_Ids.prodDscr_HWQS_Tradition_Keypad)]
        ViertiHybridSwitch = 46,
        /// <summary>
        /// The numbering restarts at 1 here. WiredGrafikEyeTriac equals WiredSeeTouch as a byte, so
        /// ToString on the value 1 returns only one of the names that share it. A switch on
        /// DeviceProduct also cannot have separate case labels for both, because duplicate case
        /// values do not compile.
        /// </summary>
        [I18NInformation(GEC_CMS_Ids.prodDscr_Wired_TRIAC_GrafikEye)]
        WiredGrafikEyeTriac = 1,
        [I18NInformation(GEC_CMS_Ids.prodDscr_Wired_TRIAC_EcoSystem_GrafikEye)]
        WiredGrafikEyeTriacEcoSystem = 2,
        [I18NInformation(GEC_CMS_Ids.prodDscr_Wired_Dali_GrafikEye)]
        WiredGrafikEyeDali =  3,
        /// <summary>
        /// QSSilder takes the value 1 again. It uses the same txt_Slider text id as
        /// DeviceFamily.Slider.
        /// </summary>
        [I18NInformation(I18NStrings.txt_Slider)]
        QSSilder = 1,
        /// <summary>
        /// Another group restarts at 1 and is not in ascending order: 14 is declared before 13, and
        /// 10 comes after both. WiredRollerShade, WiredSeeTouch, WiredGrafikEyeTriac and QSSilder
        /// all hold the same byte, 1.
        /// </summary>
        [I18NInformation(ShdCMS_Ids.prodDscr_Wired_RollerShade)]
        WiredRollerShade = 1,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wired_Smart10PowerPanel)]
        WiredSmart10PowerPanel = 2,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wired_CCIShade)]
        WiredCciShade = 3,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wireless_RollerShade)]
        WirelessRollerShade = 4,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wireless_VenetianBlind)]
        WirelessVenetianBlind = 5,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wireless_CellularShade)]
        WirelessCellularShade = 7,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wireless_Soft_Sheer_Vertical_Vane_Shade)]
        WirelessSoftSheerShade = 14,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wired_Soft_Sheer_Vertical_Vane_Shade)]
        WiredSoftSheerShade = 13,
        [I18NInformation(ShdCMS_Ids.prodDscr_Wireless_Godwit_Shade)]
        GodwitShade = 10,
        [I18NInformation(ShdCMS_Ids.prodDscr_qsTiltOnly)]
        TiltOnlyShade = 17,
        /// <summary>
        /// Dimmer codes restart at 1 and climb unevenly up to 103. The gaps between them, such as 8
        /// to 11, are filled by codes from other groups, so casting such a byte still produces a
        /// named member from another group.
        /// </summary>
        [I18NInformation(DimCMS_Ids.prodDscr_JamesWallDimmer)]
        JamesWallDimmer = 1,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesELVDimmer)]
        JamesElvDimmer = 2,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesLampDimmer)]
        JamesLampDimmer = 3,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesSliderDimmer)]
        JamesSliderDimmer = 4,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesWallSwitch)]
        JamesWallSwitch = 5,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesFanSpeedControl)]
        JamesFanSpeedControl = 6,
        [I18NInformation(DimCMS_Ids.prodDscr_RadioRA2FanSpeedControl)]
        RadioRA2FanSpeedControl = 7,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesTableTopLampDimmer)]
        JamesTableTopLampDimmer = 12,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesTwoWireWallSwitch)]
        JamesTwoWireWallSwitch = 14,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesTwoWireWallSwitch)]//TC# 123785 - The Description was not defined for the Product type "USD 1PCLFNUL", Hence added the missing Description.
        JamesFluorescentDimmer = 15,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesPlugInCordDimmer)]
        JamesPlugInCordDimmer = 20,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesPlugInCordSwitch)]
        JamesPlugInCordSwitch = 21,
        [I18NInformation(DimCMS_Ids.prodDscr_JamesWallPhaseAdaptiveDimmer)]
        JamesWallPhaseAdaptiveDimmer = 42,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQS2wireDimmer)]
        HWQS2WireDimmer = 32,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQSNeutralDimmer)]
        HWQSNeutralDimmer = 31,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQSFluorescent)]
        HWQSFluorescentDimmer = 35,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQSELVDimmer)]
        HWQSELVDimmer = 38,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQS2WireSwitch)]
        HWQS2WireSwitch = 33,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQSNeutralSwitch)]
        HWQSNeutralSwitch = 32,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQSTabletopDimmer)]
        HWQSTabletopDimmer = 34,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQS_PIDTriac)]
        HWQSPIDTriac = 36,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQS_PIDSwitch)]
        HWQSPIDSwitch = 37,
        [I18NInformation(DimCMS_Ids.prodDscr_PhaseAdaptiveDimmer)]
        HWQSWallPhaseAdaptiveDimmer = 44,
        /// <summary>
        /// HWQSFanSpeedController uses JamesFanSpeedControl's text id, and codes 53 and 54 share
        /// one LED text id. These members differ only in value, not in the text they show.
        /// </summary>
        [I18NInformation(DimCMS_Ids.prodDscr_JamesFanSpeedControl)]
        HWQSFanSpeedController = 49,
        [I18NInformation(DimCMS_Ids.prodDscr_LedDimmer)]
        RadioRA2WallLEDDimmer = 53,
        [I18NInformation(DimCMS_Ids.prodDscr_LedDimmer)]
        HWQSCLDimmer = 54,
        [I18NInformation(DimCMS_Ids.prodDscr_SunnataFanSpeedControl)]
        SunnataFanControl = 103,//0x67
        /// <summary>
        /// Repeater codes restart at 1. WirelessRepeater (4) uses the same text id as
        /// AuxilaryRepeater (2), so the two show the same text.
        /// </summary>
        [I18NInformation(RIF_Ids.prodDscr_MainRepeater)]
        MainRepeater = 1,
        [I18NInformation(RIF_Ids.prodDscr_AuxRepeater )]
        AuxilaryRepeater = 2,
        [I18NInformation(RIF_Ids.prodDscr_HybridRepeater)]        
        HybridRepeater = 3,
        [I18NInformation(RIF_Ids.prodDscr_AuxRepeater)]
        WirelessRepeater = 4,        
        /// <summary>
        /// Interface codes restart at 1 and are not sorted: 12 is declared between 7 and 8. Bytes 8
        /// and 9 here are the same values as members of earlier groups.
        /// </summary>
        [I18NInformation(RIF_Ids.prodDscr_IntegrationIf )]
        IntegrationInterface = 1, 
        [I18NInformation(RIF_Ids.prodDscr_ContactClosureIf)]
        ContactClosureInterface = 2,  
        [I18NInformation(RIF_Ids.prodDscr_JamesContactClosureIf)]
        JamesContactClosureInterface = 3, 
        [I18NInformation(RIF_Ids.prodDscr_SensorInterface)]
        SensorInterface = 3,
        [I18NInformation(RIF_Ids.prodDscr_DMXInterface)]
        Dmx = 5,
        [I18NInformation(RIF_Ids.prodDscr_JamesVCRxIf)]
        JamesVisorControlReceiverInterface = 6,
        [I18NInformation(RIF_Ids.prodDscr_QSMInterface)]
        Qsm = 7,     
        [I18NInformation(RIF_Ids.prodDscr_HWQSVCRxIf)]
        HWQSVisorControlReceiverInterface = 12,          
        [I18NInformation(RIF_Ids.prodDscr_JamesOccSensor)]
        JamesOccupancySensor = 8,          
        [I18NInformation(RIF_Ids.prodDscr_QSIREye)]
        QSIREye = 9,          
        /// <summary>
        /// DfcMotorNonUS (14) and DfcMotorUS (19) share one text id. The bytes 14, 15 and 19 come
        /// back in the fixture group below as DfcHWQSZeroToTenVoltUS, DfcHWQSSwitchNonUS and
        /// DfcHWQSEcoSystemNonUS, so a stored byte alone cannot tell those members apart.
        /// </summary>
        [I18NInformation(FCLight_Ids.prodDscr_NonHWQS_DPM)]
        DfcMotorNonUS = 14,
        [I18NInformation(FCLight_Ids.prodDscr_NonHWQS_DPM)]
        DfcMotorUS = 19,
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_DPM_NonUS_Hospitality)]
        DfcHWQSMotorNonUS = 15,
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Digital)]
        DfcHWQSDigital = 47,
       
        //QSN specific product types //Internally mapped to DeviceProduct.Productcs type, Used to create add device dialogue
        [I18NInformation(DimCMS_Ids.prodDscr_HWQS_UniversalEsnDali_Domestic)]
        HWQS_UniversalEsnDali_Domestic = 48,  

        // Interfaces
        [I18NInformation(FCLight_Ids.prodDscr_0_10_5A)]
        QSNZeroToTenVoltAthena = 49,
        /// <summary>
        /// The three members at 49 to 51 share one text id. Value 49 is also
        /// HWQSFanSpeedController, so a 49 cast back to the enum may show either name.
        /// </summary>
        [I18NInformation(FCLight_Ids.prodDscr_0_10_5A)]
        QSNSwitchingAthena = 50,
        [I18NInformation(FCLight_Ids.prodDscr_0_10_5A)]
        QSNZeroToTenVoltResi = 51,
        /// <summary>
        /// Codes 28 and 29 are declared after 48 to 51. Their position here has no effect on their
        /// values.
        /// </summary>
        [I18NInformation(RIF_Ids.prodDscr_AthenaInterfaceForLegacyPanel)]
        AthenaInterfaceForLegacyPanel = 28,
        [I18NInformation(RIF_Ids.prodDscr_HomeworksInterfaceForLegacyPanel)]
        HomeworksInterfaceForLegacyPanel = 29,

        /// <summary>
        /// The tester and processor codes restart at 1, then jump from 2 to the run 10 to 13.
        /// </summary>
        [I18NInformation(RIF_Ids.prodDscr_TestKeypad)]
        WiredKeypadTester =1,
        [I18NInformation(RIF_Ids.prodDscr_GenericProcessor)]

        GenericProcessor =2,
        [I18NInformation(RIF_Ids.prodDscr_HWQSProcessor)]
        HWQSProcessor=10,
        //WPD Displays are under DeviceFamily Actual uint product id can be anything  
        [I18NInformation(RIF_Ids.prodDscr_QuantumProcessor)]        
        QuantumProcessor = 11,
        [I18NInformation(RIF_Ids.prodDscr_GCU_Processor)]
        GCUProcessor = 12,
        [I18NInformation(RIF_Ids.prodDscr_MDU_Processor)]
        MDUProcessor = 13,

        //Fixture controls product list
        [I18NInformation(FCLight_Ids.prodDscr_NonHWQS_DALI)]
        DfcDali=1,
        /// <summary>
        /// This fixture-control group restarts with DfcDali = 1 just above and reuses text ids
        /// heavily. Codes 3, 5 and 25 all show the 0-10 V text, and codes 6 and 26 both show the 5
        /// A switch text.
        /// </summary>
        [I18NInformation(FCLight_Ids.prodDscr_ECO_NonHWQS)]
        DfcEco = 2,
        [I18NInformation(FCLight_Ids.prodDscr_0_10_5A)]
        DfcZeroToTenVoltNonUS = 3,
        [I18NInformation(FCLight_Ids.prodDscr_Switch_NonHWQS)]
        DfcSwitchNonUS = 4,
        [I18NInformation(FCLight_Ids.prodDscr_0_10_5A)]
        DfcZeroToTenVoltUS = 5,
        [I18NInformation(FCLight_Ids.prodDscr_Switch_5A)]
        DfcSwitchUS = 6,
        [I18NInformation(FCLight_Ids.prodDscr_0_10_5A)]
        DfcZeroToTenVolt20A = 25,
        [I18NInformation(FCLight_Ids.prodDscr_Switch_5A)]
        DfcSwitch20A = 26,
        /// <summary>
        /// Both adaptive members use the same numeric literal as their text id, so they show
        /// identical text while keeping their values 10 and 11.
        /// </summary>
        [I18NInformation(18459)]
        DfcAdaptiveNonUS = 10,
        [I18NInformation(18459)]
        DfcAdaptive5A = 11,
        [I18NInformation(FCLight_Ids.prodDscr_Hybrd_NonHWQS)]
        DfcEcoSystemNonUS = 8,
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_0_10)]
        DfcHWQSZeroToTenVoltUS = 14,
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_ADV_NonHWQS)]
        DfcHWQSAdaptiveNonUS = 21,
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Switch)]
        DfcHWQSSwitchNonUS = 15,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Hybrd_NonHWQS)]
        DfcHWQSEcoSystemNonUS = 19,
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_DALI)]
        DfcDALINonUS = 12,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_DALI_5A)]
        DfcDALIUS = 23,

		/// <summary>
		/// Codes 28, 30, 27 and 29 are declared out of order. The adaptive and switch text ids
		/// repeat across each pair, so only the value tells the pairs apart.
		/// </summary>
		[I18NInformation(FCLight_Ids.prodDscr_HWQS_ADV_NonHWQS)]
        DfcAdaptive1A = 28,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Switch)]
        DfcSwitch1A = 30,

		[I18NInformation(FCLight_Ids.prodDscr_HWQS_ADV_NonHWQS)]
        DfcHospitalityAdaptive = 27,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Switch)]
        DfcHospitalitySwitch = 29,

        /// <summary>
        /// DRPMSwitching5A (17) and DRPMSwitching (36) share the switch text id; they differ only
        /// in value.
        /// </summary>
        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Switch)]
        DRPMSwitching5A = 17,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_ADV_NonHWQS)]
        DRPMAdaptive10A = 33,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_0_10)]
        DRPM_0To10v_5A = 16,

        [I18NInformation(FCLight_Ids.prodDscr_HWQS_Switch)]
        DRPMSwitching = 36,
        [I18NInformation(DimCMS_Ids.prodDscr_HWQS_UniversalEsnDali_Domestic)]
        UniversalDPMDALI = 43,
        /// <summary>
        /// Both universal DALI members take the same numeric literal as their text id, so they read
        /// alike in the interface and differ only in value, 40 and 41.
        /// </summary>
        [I18NInformation(33950)]
        InternationalUniversalDALI = 40,
        [I18NInformation(33950)]
        DomesticUniversalDALI = 41,
        /// <summary>
        /// The members from here on name part numbers and carry no I18NInformation attribute. Many
        /// of them share a value, for example 64, 67, 69 and 70, so the second name is only an
        /// alias of the first. Enum.IsDefined accepts the value, but ToString returns just one of
        /// the names. Some values here also match earlier members, for example 103 matches
        /// SunnataFanControl.
        /// </summary>
        EC5T832G2772LC01 = 64,
        EC5T832G2773LC01 = 64,
        C5BMF2A = 66,            /*Simulator Wireless Touchscreen*/
        EC5T514J1202 = 67,  /*HOMEWORKS QS WIRELESS MOUNTED JC 4 SCENE 2BE BTNS*/
        EC5T514J2772 = 67,  /*HOMEWORKS QS WIRELESS MOUNTED JC 4 SCENE 2BE BTNS*/
        EC5T528J2772 = 68,  /*PICO 4-KEY PICO - 4 BUTTON ABOVE OFF TRIGGER*/
        EC5T832G2772L = 69,
        EC5T832G2773L = 69,
        EC5T514J1201 = 70,  /*HOMEWORKS QS WIRELESS MOUNTED JC 4 SCENE 2BE BTNS*/
        EC5T514J2771 = 70,  /*HOMEWORKS QS WIRELESS MOUNTED JC 4 SCENE 2BE BTNS*/
        EC5T521J1201 = 71,  /*HOMEWORKS QS WIRELESS MOUNTED JC 7 SCENE 2BE BTNS*/
        EC5T521J2771 = 71,  /*HOMEWORKS QS WIRELESS MOUNTED JC 7 SCENE 2BE BTNS*/
        EC5T528J1201 = 72,  /*PICO 4-KEY PICO - 4 BUTTON RAISE LOWER*/
        EC5T528J2771 = 72,  /*PICO 4-KEY PICO - 4 BUTTON RAISE LOWER*/
        EC5T521J1202 = 73,  /*HOMEWORKS QS WIRELESS MOUNTED JC 7 SCENE 2BE BTNS*/
        EC5T521J2772 = 73,  /*HOMEWORKS QS WIRELESS MOUNTED JC 7 SCENE 2BE BTNS*/
        EC5T528J1202 = 74,  /*PICO 4-KEY PICO - 4 BUTTON ABOVE OFF TRIGGER*/
        EC5T832J1201 = 75,  /*HOMEWORKS QS WIRELESS KEYPAD 12 SCENE 2BE BTNS*/
        EC5T832J2771 = 75,  /*HOMEWORKS QS WIRELESS KEYPAD 12 SCENE 2BE BTNS*/
        EC5T832J1202 = 76,  /*HOMEWORKS QS WIRELESS KEYPAD 12 SCENE 2BE BTNS*/
        EC5T832J2772 = 77,  /*HOMEWORKS QS WIRELESS KEYPAD 12 SCENE 2BE BTNS*/
        EC5T554J1201 = 78,  /*LBTT 2 GROUP 3PH FAN RA/DEC*/
        EC5T554J2771 = 78,  /*LBTT 2 GROUP 3PH FAN RA/DEC*/
        EC5T554J2772 = 79,  /*LBTT 2 GROUP 3PH FAN RA/DEC*/
        EC5T539J1202 = 80,  /*HOMEWORKS QS WIRELESS LCD-ON-SWITCH*/
        EC5T539J2772 = 81,  /*HOMEWORKS QS WIRELESS LCD-ON-SWITCH*/
        EC5T825J1202 = 82,  /*HOMEWORKS QS WIRELESS VCRX-1PH 3 SCENE*/
        EC5T825J2772 = 82,
        EC5T825J1201 = 83,  /*HOMEWORKS QS WIRELESS VCRX-1PH 3 SCENE*/
        EC5T825J2771 = 83,
        EC5T817J1202 = 84,  /*HOMEWORKS QS WIRELESS VCRX-2PH 3 SCENE*/
        EC5T817J2772 = 84,
        EC5T817J1201 = 85,  /*HOMEWORKS QS WIRELESS VCRX-2PH 3 SCENE*/
        EC5T817J2771 = 85,
        EC5T554J1202 = 86,  /*LBTT 2 GROUP 3PH FAN RA/DEC*/
        EC5T539J1201 = 87,  /*HOMEWORKS QS WIRELESS LCD-ON-SWITCH*/
        EC5T539J2771 = 87,  /*HOMEWORKS QS WIRELESS LCD-ON-SWITCH*/
        EC5T524J1202 = 88,
        EC5T524J2772 = 88,
        EC5T524J1201 = 89,  /*HOMEWORKS QS WIRELESS MOUNTED 1 SCENE*/
        EC5T524J2771 = 89,  /*HOMEWORKS QS WIRELESS MOUNTED 1 SCENE*/
        /// <summary>
        /// From 90 the codes mostly rise one at a time. Values 123, 132, 134 and 141 are skipped
        /// and are not declared anywhere in the enum, so casting 123 gives an unnamed value whose
        /// ToString is "123".
        /// </summary>
        EC5T832G1203 = 90,           /*VIERTI CCO REPEATER 120V WIRELESS EU*/
        H3DT832CUNV217 = 91,         /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS BELRIDOR CCA, NA, BZ & IN*/
        H3DT832CUNV210 = 92,         /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS BELRIDOR CCA, NA, BZ & IN*/
        H3DT832CUNV117 = 93,         /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS KB CCA, NA, BZ & IN*/
        H3DT832CUNV110 = 94,         /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS KB CCA, NA, BZ & IN*/
        C5XPJ16AC5BMJ16A = 95,       /*1.5" AND 2" SQ RECEPTACLE WITH QSI-REYE BELRIDOR CCA, NA, BZ & EU*/
        EC5T832JUNV2 = 96,           /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS*/
        EC5T528JUNV1C85 = 97,        /*PICO 4-KEY PICO - 4 BUTTON ABOVE OFF TRIGGER - CUSTOM COLOR HWQS IV - BTN38*/
        H3DT832CUNV317 = 98,         /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS KB CCA, NA, BZ & IN*/
        C5BMFCPB1111 = 99,           /*CCO REPEATER W/HOMEWORKS QS - EUROPEAN 230V - WALL BOX MOUNT*/
        H3DT832CUNV310 = 100,        /*HOMEWORKS QS KEYPAD 12 SCENE 2BE BTNS KB CCA, NA, BZ & IN*/
        EC5T550JUNV2 = 101,          /*LBTT 2 GROUP 3PH FAN OFF INCREASE DECREASE ON*/
        EC5T540JUNV1 = 102,          /*HOMEWORKS QS WIRELESS MAIN REPEATR*/
        EC5T536JUNV1 = 103,          /*HOMEWORKS QS WIRELESS CCO REPEATER*/
        EC5T536JUNV2 = 104,          /*HOMEWORKS QS WIRELESS CCO REPEATR*/
        EC5T540JUNV2 = 105,          /*HOMEWORKS QS WIRELESS AX REPEATER*/
        EC5T550JUNV1 = 106,          /*LBTT 2 GROUP 3PH FAN OFF INCREASE DECREASE ON*/
        EC5T555JUNV1 = 107,          /*LBTT 2 GROUP 3PH FAN OFF INCREASE DECREAS ON WITH COVER*/
        EC5T555JUNV2 = 108,          /*LBTT 2 GROUP 3PH FAN OFF INCREASE DECREAS ON WITH COVER*/
        H3DT817CUNV110 = 109,        /*HOMEWORKS QS VCRX-2PH 3 SCENE 99AA7797 BELRIDOR, NA, IN & BZ*/
        H3DT817CUNV117 = 110,        /*HOMEWORKS QS VCRX-2PH 3 SCENE 77999ACB7C BELRIDOR, NA, IN & BZ*/
        H3DT817CUNV210 = 111,        /*HOMEWORKS QS VCRX-2PH 3 SCENE 7FA6BBC1C7 BELRIDOR, NA, IN & BZ*/
        H3DT817CUNV217 = 112,        /*HOMEWORKS QS VCRX-2PH 3 SCENE 99A6C67C26 BELRIDOR, NA, IN & BZ*/
        H3DT825CUNV110 = 113,        /*HOMEWORKS QS VCRX-1PH 3 SCENE 99AA7797 BELRIDOR, NA, IN & BZ*/
        H3DT825CUNV117 = 114,        /*HOMEWORKS QS VCRX-1PH 3 SCENE 77999ACB7C BELRIDOR, NA, IN & BZ*/
        H3DT825CUNV210 = 115,        /*HOMEWORKS QS VCRX-1PH 3 SCENE 7FA6BBC1C7 BELRIDOR, NA, IN & BZ*/
        H3DT825CUNV217 = 116,        /*HOMEWORKS QS VCRX-1PH 3 SCENE 99A6C67C26 BELRIDOR, NA, IN & BZ*/
        EC5T554JUNV2 = 117,          /*LBTT 2 GROUP 3PH FAN RA/DEC*/
        EC5T554JUNV1 = 118,          /*LBTT 2 GROUP 3PH FAN RA/DEC*/
        EC5T539JUNV2 = 119,          /*HOMEWORKS QS WIRELESS LCD-ON-SWITCH*/
        EC5T524JUNV2 = 120,          /*HOMEWORKS QS WIRELESS MOUNTED 1 SCENE*/
        EC5T535JUNV1 = 121,          /*HOMEWORKS QS WIRELESS MOUNTED 1 CABL REPEATR*/
        EC5T535JUNV2 = 122,          /*HOMEWORKS QS WIRELESS MOUNTED 1 CABL REPEATR*/
        EC5T528JUNV2 = 124,          /*PICO 4-KEY PICO - 4 BUTTON ABOVE OFF TRIGGER*/
        EC5T832GUNV2 = 125,          /*VIERTI CCO REPEATER 120V WIRELESS*/
        EC5T832GUNV3 = 126,          /*VIERTI CCO REPEATER 120V WIRELESS EU*/
        EC5T514JUNV1 = 127,          /*HOMEWORKS QS WIRELESS MOUNTED JC 4 SCENE 2BE BTNS (EUROPE)*/
        EC5T514JUNV2 = 128,          /*HOMEWORKS QS WIRELESS MOUNTED JC 4 SCENE 2BE BTNS*/
        EC5T521JUNV1 = 129,          /*HOMEWORKS QS WIRELESS MOUNTED JC 7 SCENE 2BE BTNS*/
        EC5T521JUNV2 = 130,          /*HOMEWORKS QS WIRELESS MOUNTED JC 7 SCENE 2BE BTNS*/
        EC5T524JUNV1 = 131,          /*HOMEWORKS QS WIRELESS MOUNTED 1 SCENE*/
        EC5T528JUNV1 = 133,          /*PICO 4-KEY PICO - 4 BUTTON ABOVE OFF TRIGGER*/
        EC5T539JUNV1 = 135,          /*HOMEWORKS QS WIRELESS LCD-ON-SWITCH*/
        EC5T817JUNV1 = 136,          /*HOMEWORKS QS WIRELESS VCRX-2PH 3 SCENE*/
        EC5T817JUNV2 = 137,          /*HOMEWORKS QS WIRELESS VCRX-2PH 3 SCENE*/
        EC5T825JUNV1 = 138,          /*HOMEWORKS QS WIRELESS VCRX-1PH 3 SCENE*/
        EC5T825JUNV2 = 139,          /*HOMEWORKS QS WIRELESS VCRX-1PH 3 SCENE*/
        EC5T832JUNV1 = 140,          /*HOMEWORKS QS WIRELESS KEYPAD 12 SCENE 2BE BTNS*/
        /// <summary>
        /// At 142 this is the highest value in the enum. Byte allows values up to 255; a member
        /// given 256 or more would not compile.
        /// </summary>
        EC5T832GUNV3L = 142,         /*VIERTI CCO REPEATER WHITE 230V WIRELESS EU LINE POWERED*/

        /// <summary>
        /// This group restarts at 1 and has no I18NInformation attribute. The lowercase seeTemp
        /// names keep that casing wherever ToString or name-based serialization writes them.
        /// </summary>
        HVACController = 1,
        seeTempKeypadFahrenheit = 2,
        TempSensor = 3,
        seeTempKeypadCelsius = 4,
        HoneywellThermostat = 5,
        PalladiomThermostat = 6,
        HWQSPalladiomThermostat = 7,

        /// <summary>
        /// DynamicKeypad is yet another member whose value is 1.
        /// </summary>
        [I18NInformation(KeypadCMS_Ids.prodDscr_Dynamic_Keypad)]
        DynamicKeypad = 1,

        /// <summary>
        /// C# reads a leading zero as ordinary decimal, not octal, so 03 here is 3 and 01 is 1.
        /// </summary>
        RFRelayModuel434 = 03,
        RFRelayModule868 = 01,
        RFCCO = 7,
        RFZeroToTen = 6,
        RFRelayModuel434L = 8,
        RFCCO868 = 5,

        /// <summary>
        /// RadioRA2GrafikTHybridKeypad (36) and HWQSGrafikTHybridKeypad (37) equal HWQSPIDTriac and
        /// HWQSPIDSwitch. HWQSGrafikTQSSlider (3) is one more member whose byte is shared with
        /// earlier groups.
        /// </summary>
        RadioRA2GrafikTDimmer = 57,
        RadioRA2GrafikTSwitch = 60,
        HWQSGrafikTDimmer = 58,
        HWQSGrafikTSwitch = 61,
        HWQSGrafikTQSSlider = 3,
        HWQSGrafikTELVDimmer = 69,
        RadioRA2GrafikTPhaseSelectableDimmer = 68,
        RadioRA2GrafikTHybridKeypad = 36,
        HWQSGrafikTHybridKeypad = 37,

        // Pico2Button product codes.
        [I18NInformation( KeypadCMS_Ids.prodDscr_Wireless_Pico )]
        Pico2B = 1,

        /// <summary>
        /// All three codes from 1 to 3 use the same text id, so only their names and values
        /// distinguish them.
        /// </summary>
        [I18NInformation( KeypadCMS_Ids.prodDscr_Wireless_Pico )]
        Pico2BRL = 2,

        [I18NInformation( KeypadCMS_Ids.prodDscr_Wireless_Pico )]
        Pico3BRL = 3,
        // members named by 007, written here; numbers not in the first commit
        None = 143,
        RFMyRoomProducts_DualTouchBondBridge = 144,
        PowrPakRF_BondHome = 145,
        PowrPakRF_QSWallStation_Ceen = 146,
        PowrPakRF_QSWallStation_secen = 147,
        Kiva = 148,
        FlyLight = 149,
        PicoDaliControl = 150,
        PicoControl = 151,
        HybridWorkstationDesignerKeypad = 152,
        SeeTouchKeypad = 153,
        Goal = 154,
        IsVolume = 155,
        IsAccessory = 156,
        IsSecure = 157,
        Control = 158,
        Virtual = 159,
        RetractorLVRelayVFDLoadLED = 160,
        RetractorMultiTechnologyLoad = 161,
        RetractorLVRelayVFDLoad = 162,
        RetractorMultiTechnologyLoadLED = 163,
        Processor = 164,
        Other = 165,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        RRD_SB = 166,
        RRD_UR = 167,
        RadioRa2Qs = 168,
        RadioRa3Qs = 169,
        // named by 018, written here; numbers not in the first commit
        STAC = 170
    }
}
