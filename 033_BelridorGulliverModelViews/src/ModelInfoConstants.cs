/*
 * Holds numeric hardware model identifiers as compile-time constants, so code can compare a
 * device's model id against a name instead of a bare number. The class has no state or behaviour,
 * and callers reach the constants through the type name. Most values are uint and a few are int.
 * Entries are not ordered by name or by value, and some numbers appear under more than one name.
 */
#nullable disable
namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// These were moved from SwitchLegModelView when I tried to create a project just
/// for this subset of constants for the purposes of validating Product Master Data.
/// However, because at least one of these constants (SeetouchWiredKeypad) is used in ModelViews,
/// we cannot move this away from ModelViews and must use a reference instead.
/// </summary>
public class ModelInfoConstants
{
    /// <summary>  The target is PETG-D MeckoLP "Palladiom "Keypad_2Btn" </summary>
    public const int Palladiom_Keypad_2Btn = 3944;
    /// <summary> The target is LC21-120 </summary>
    public const uint HQ_LV21_120 = 1391;
    /// <summary> The target is Phoenix Processor 1L </summary>
    public const uint PhoenixProcessor_1L = 4880;
    /// <summary> The target is QSGR-6E </summary>
    public const uint QSGR_6E = 701;
    /// <summary> The target is QSGR-8E </summary>
    public const uint QSGR_8E = 702;
    /// <summary> The target is QSGR-16E </summary>
    public const uint QSGR_16E = 703;
    /// <summary> The target is HQ distribution panel </summary>
    public const uint Spec_Grade_Panel = 3027;  //QSGR-PDP18-120
    /// <summary> The target is ECS PD8-65A-120-L3-15 </summary>
    public const uint PD8_65A_120L3_15 = 4807;
    /// <summary> The target is legacy xp panel </summary>
    public const uint LegacyXPPanel = 147;
    /// <summary> The target is 6 Circuits, indoor </summary>
    public const uint QSGRJ_6P = 712;
    /// <summary> The target is 6 Circuits </summary>
    public const uint QSGRJ_6E = 713;
    /// <summary> The target is 8 Circuit </summary>
    public const uint QSGRJ_8E = 714;
    /// <summary> The target is 16 Circuits </summary>
    public const uint QSGRJ_16E = 715;
    /// <summary> The target is CSTW-IR-1000WH </summary>
    public const uint EC_IR_WH = 696;
    /// <summary> The target is LIR-1000PDT-WH </summary>
    public const uint IREyeSensor = 1239;
    /// <summary> The target is 6000-DIR </summary>
    public const uint EC_DIR = 3858;
    /// <summary> The target is LRF2-VCRB(P)-XX </summary>
    public const uint LRF2_VCRB_P = 1249;
    /// <summary> The target is LRF2-VCRB(P)-XX </summary>
    public const uint LRF2_VCR2B_P = 2209;
    /// <summary> The target is iLVE-C(L)-1000-WH </summary>
    public const uint CeilingVacRFSensor = 2208;
    /// <summary> The target is LOS-CDT-1000-WH </summary>
    public const uint LOS_CDT_1000_WH = 1240;
    /// <summary> The target is Hospitality HB remote button </summary>
    public const uint HB_CPN6562 = 5200;
    /// <summary> The target is Hospitality LB remote button </summary>
    public const uint LB_CPN6562 = 5201;
    /// <summary> The target is Seetouch XP Keypad for Hospitality </summary>
    public const uint QSM2_XW_C = 2011;
    /// <summary> The target is WLCU-C1-WH / WLCU-C2-WH </summary>
    public const uint WLCU = 5202;
    /// <summary> The target is LMR-ODT-L(1/2)-DV-WH </summary>
    public const uint RMJS_OccupancyTransmitter = 5460;
    /// <summary> The target is LMR-ODT-U(1/2)-DV-WH </summary>
    public const uint URMJS_OccupancyTransmitter = 5461;
    /// <summary> The target is LMR-ODT-D2-DV-WH </summary>
    public const uint RMJS_DaylightTransmitter = 5812;
    /// <summary> The target is LMR-ODT-D2D8200-WH </summary>
    public const uint RMJS_DT_DV_PKG = 5816;
    /// <summary> The target is RRD-6D </summary>
    public const uint RRD_6D = 460;
    /// <summary> The target is RRD-6CL </summary>
    public const uint RRD_6CL = 3467;
    /// <summary> The target is RRD-10D </summary>
    public const uint RRD_10D = 466;
    /// <summary> The target is RRD-10ND </summary>
    public const uint RRD_10ND = 467;
    /// <summary> The target is RRD-6ND </summary>
    public const uint RRD_6ND = 464;

    /// <summary> The target is RRD-H6BRLD </summary>
    public const uint RRD_HybridKeypad = 576;

    /// <summary> The target is PowPak relay and soft switch model with soft switch on </summary>
    public const uint PowPak_Relay_SoftSwitch = 2332;
    /// <summary> The target is Seetouch keypad models </summary>
    public const int SeetouchWiredKeypad = 1324;
    /// <summary> The target is PowPak relay and soft switch model with critical control output </summary>
    public const uint PowPak_Relay_SoftSwitch_CCO = 2333;
    /// <summary> The target is PowPak GDRSA-RD-5S </summary>
    public const uint PowPak_5R = 5126;
    /// <summary> The target is PowPak GDRSA-RD-5S-EM </summary>
    public const uint PowPak_5R_EM = 5127;
    /// <summary> The target is PowPak GDRSA-PNE-DV </summary>
    public const uint PowPak_PNE_DV = 5128;
    /// <summary> The target is SmartConnect SCDA-1PS-PUCK </summary>
    public const uint SC_1PS = 610;
    /// <summary> The target is PowPak GDRSA-PNE-DV-EM </summary>
    public const uint PowPak_PNE_DV_EM = 5129;
    /// <summary> The target is PowPak offline controllers (CCO available) </summary>
    public const uint PowPak_CCO = 2334;
    /// <summary> The target is PowPak offline controller model with eco mode available </summary>
    public const uint PowPak_Eco = 2335;
    /// <summary> The target is RRD-6NE </summary>
    public const uint RRD_6NE = 1255;
    /// <summary> The target is RRD-6NA </summary>
    public const uint RRD_6NA = 465;

    /// <summary> The target is HW(I)S-2B(-F)(-C)(-D) </summary>
    public const uint HWIS_2B_F = 2449;
    /// <summary> The target is ESN-0-10V-1000** </summary>
    public const uint ESN_0_10V = 2473;
    /// <summary> The target is HW(I)S-4B(-F)(-C)(-D) </summary>
    public const uint HWIS_4B_F = 2476;
    /// <summary> The target is HWQS-SEE TEMP KEYPAD-FAHRENHEIT </summary>
    public const uint HWQS_SEE_TEMP_KEYPAD_FAHRENHEIT = 2007;
    /// <summary> The target is HWQS-SEE TEMP KEYPAD-CELSIUS </summary>
    public const uint HWQS_SEE_TEMP_KEYPAD_CELSIUS = 2519;
    /// <summary> The target is CoolMaster </summary>
    public const uint CoolMaster = 2524;
    /// <summary> The target is PowPak0-10 VoltOutFixedDelay </summary>
    public const uint PowPakZeroToTen = 3733;
    /// <summary> The target is HW(I)S-4B(-F)(-C)(-I) </summary>
    public const uint HWIS_4B_I = 2477;
    /// <summary> The target is QSWS2-2BN-1000 </summary>
    public const uint QSWS2_2BN = 231;
    /// <summary> The target is QSWS2-3BN-1000 </summary>
    public const uint QSWS2_3BN = 232;
    /// <summary> The target is QSWS2-2BRLRI-1000 </summary>
    public const uint QSWS2_2BRLRI = 255;

    /// <summary> The target is HW/LQS-SEE TEMP KEYPAD, SS2 and HW/LWS-SEE TEMP KEYPAD, SSW </summary>
    public const uint SignatureSeriesKeypad = 2743;

    /// <summary> The target is QSWS2-2BS-1000 and HW-2BS-DV-WH </summary>
    public const uint SignatureSeriesKeypad_2BS = 2750;
    /// <summary> The target is QSWS2-5BN-1000 </summary>
    public const uint QSWS2_5BN = 233;
    /// <summary> The target is QSN-4W-J </summary>
    public const uint QSM2_4W_J = 2602;
    /// <summary> The target is QSN-4A5-D </summary>
    public const uint QSN_4A5_D = 5099;
    /// <summary> The target is QSN-4A5-100D Sunnata </summary>
    public const uint QSN_4A5_100_D = 5673;
    /// <summary> The target is QSN-4A5-SD </summary>
    public const uint QSN_4A5_S = 4889;
    /// <summary> The target is QSN-2DALUNV-D </summary>
    public const uint QSN_2DALUNV_D = 5050;
    /// <summary> The target is QP Power Panel </summary>
    public const uint XPPowerPanel = 3034;
    /// <summary> The target is QP PD8-65A-J </summary>
    public const uint LPPanel = 2868;
    /// <summary> The target is TelneriaElite Control System </summary>
    public const uint TELNERIA_ELI = 168; //TELNERIA-ELI-120
    /// <summary> The target is QSWS2-KSN3MOC-1000 </summary>
    public const uint QSWS2_KSN3MOC = 1256;
    /// <summary> The target is QSWS2-KSN3MAC-1000 </summary>
    public const uint QSWS2_KSN3MAC = 1257;
    /// <summary> The target is QSWS2-KSN2MAC-1000 </summary>
    public const uint QSWS2_KSN2MAC = 1258;
    /// <summary> The target is QSWS2-KSN2MAA-1000 </summary>
    public const uint QSWS2_KSN2MAA = 1259;
    /// <summary> The target is QSWS2-KSI3MOC-1000 </summary>
    public const uint QSWS2_KSI3MOC = 1260;
    /// <summary> The target is QSWS2-KSI3MAC-1000 </summary>
    public const uint QSWS2_KSI3MAC = 1261;
    /// <summary> The target is QSWS2-KSI2MAC-1000 </summary>
    public const uint QSWS2_KSI2MAC = 1262;
    /// <summary> The target is QSWS2-KSI2MAA-1000 </summary>
    public const uint QSWS2_KSI2MAA = 1263;
    /// <summary> The target is QP 2.0 Stations 0 buttons </summary>
    public const uint QP2_0P0CSE_120 = 672;
    /// <summary> The target is QP 2.0 Stations 1 buttons </summary>
    public const uint QP2_1P0CSE_120 = 673;
    /// <summary> The target is QP 2.0 Stations 1 button 2 LEDs </summary>
    public const uint QP2_1P2CSE_120 = 674;
    /// <summary> The target is QP 2.0 Stations 1 button 4 LEDs </summary>
    public const uint QP2_1P4CSE_120 = 675;
    /// <summary> The target is QP 2.0 Stations 1 button 6 LEDs </summary>
    public const uint QP2_1P6CSE_120 = 676;
    /// <summary> The target is QP 2.0 Stations 1 button 8 LEDs </summary>
    public const uint QP2_1P8CSE_120 = 305;
    /// <summary> The target is QP 2.0 Stations 2 buttons 0 LEDs </summary>
    public const uint QP2_2P0CSE_120 = 677;
    /// <summary> The target is QP 2.0 Stations 2 buttons 2 LEDs </summary>
    public const uint QP2_2P2CSE_120 = 678;
    /// <summary> The target is QP 2.0 Stations 2 buttons 4 LEDs </summary>
    public const uint QP2_2P4CSE_120 = 679;
    /// <summary> The target is QP 2.0 Stations 2 buttons 6 LEDs </summary>
    public const uint QP2_2P6CSE_120 = 680;
    /// <summary> The target is QP 2.0 Stations 2 buttons 8 LEDs </summary>
    public const uint QP2_2P8CSE_120 = 228;

    /// <summary> The target is BelridorConnectBridge </summary>
    public const int BelridorConnectBridge = 4322;

    /// <summary> The target is QP 3.0 Panel </summary>
    public const uint QP3Panel = 2296;
    /// <summary> The target is C5-BMF-2A </summary>
    public const uint C5_BMF_2A = 42;
    /// <summary> The target is C5-BMJ-16A </summary>
    public const uint C5_BMJ_16A = 170;
    /// <summary> The target is  C5-XPJ-16A </summary>
    public const uint C5_XPJ_16A = 171;
    /// <summary> The target is TVI-LMF-2A </summary>
    public const uint TVI_LMF_2A = 2600;
    /// <summary> The target is ESN-DALI-1000 </summary>
    public const uint HWQS_ESN_DALI = 2606;
    /// <summary> The target is PC Desktop </summary>
    public const uint PCDesktop = 2613;
    /// <summary> The target is Server </summary>
    public const uint Server = 2614;
    /// <summary> The target is HWA-2ANF </summary>
    public const uint HWA_2ANF = 2709;
    /// <summary> The target is HWD-6D </summary>
    public const uint HWD_6D = 2679;

    /// <summary> The target is Dart-2B</summary>
    public const uint Dart_2B = 5119;

    /// <summary> The target is Dart Dimmer device</summary>
    public const uint Dart_Dimmer = 5056;

    /// <summary> The target is Sunnata Fan Control</summary>
    public const uint SunnataFanControl = 5248;

    /// <summary> The target is NH Dart Dimmer device</summary>
    public const uint NH_Dart_Dimmer = 5115;

    /// <summary> The target is Remote Dart Dimmer device</summary>
    public const uint Remote_Dart_Dimmer = 5057;

    /// <summary> The target is HW Dart-2B</summary>
    public const uint HW_Dart_2B = 5060;


    /// <summary> The model info ID </summary>
    public const uint HWA_8ANS = 2688;

    /// <summary> QP Subpanel or Comm Panel 42,30,18CCT </summary>
    public const uint LV17Panel = 2677;

    /// <summary> The target is HW-Switch/Dimmer-6DR-2.0 </summary>
    public const uint HWA_6D = 2691;

    /// <summary> The target is LRF2-SSW-WH </summary>
    public const uint LRF2_SSW_WH = 2710;

    /// <summary> The target is LQSE-1HD-120|LQSE-1HD-T5-120|LQSE-1HD-T8-120 </summary>
    public const uint LQSE_2HDC_D = 5156;

    /// <summary> The target is LRF2-DCRB-XX </summary>
    public const uint LRF2_DCRB = 1154;

    /// <summary> The target is LRF2-OCR2B(P)-XX </summary>
    public const uint LRF2_OCR2B_P = 2212;

    /// <summary> The target is HW-LRF2-SSW-WH </summary>
    public const uint HWQS_LRF2_SSW_WH = 2853;

    /// <summary> The target is LQSE-0E-B-120 </summary>
    public const uint QSWAS_2B_B = 2922;

    /// <summary> The target is LQSE-0E-G-120 </summary>
    public const uint QSWAS_2B_G = 2923;

    /// <summary> The target is QSN-2ECO-S </summary>
    public const uint QSN_2ECO_S = 1158;

    /// <summary> The target is QSNE-2ECO-D </summary>
    public const uint QSNE_2ECO_D = 2475;

    /// <summary> The target is QSN-4S16_S </summary>
    public const uint QSN_4S16_S = 1161;

    /// <summary> The target is HWQS-2ECO-D </summary>
    public const uint HWQS_2ECO_D = 2492;

    /// <summary> The target is HW-RPM-4A-120 </summary>
    public const uint HW_RPM_4A_120 = 1372;
    /// <summary> The target is PicoWiredTwoButton </summary>
    public const uint PicoWiredTwoButton = 2387;

    /// <summary> The target is PicoWireless3BRL </summary>
    public const uint PicoWireless3BRL = 3523;

    /// <summary> The target is PJ2-2B-XXX-L01 </summary>
    public const uint PJ2_2B_XXX_L01 = 3513;
    /// <summary> The target is Q-96-XX </summary>
    public const uint Q96 = 3192;
    /// <summary> The target is GenericPanel </summary>
    public const uint GenericPanel = 3389;  //POWERPACK-GENERIC
    /// <summary> The target is QSSL-T8 </summary>
    public const uint QSSL_T8 = 3256;
    /// <summary> The target is QSSL-T10 </summary>
    public const uint QSSL_T10 = 3280;

    /// <summary> The target is HW(I)S-5BRL(-F)(-C)(-D) </summary>
    public const uint HWIS_5BRL_F = 2478;

    /// <summary> The target is LMJ-16R-DV-B </summary>
    public const uint LMJ_16R_DV_B = 3477;

    /// <summary> The target is HQRD-6BRL-D </summary>
    public const uint HQRD_6BRL = 731;
    /// <summary> The target is HQWD-W6BRL-D </summary>
    public const uint HQWD_W6BRL = 1328;

    /// <summary> The target is HQWA-W6BRLI </summary>
    public const uint HQWA_W6BRLI = 1343; //new model ID

    /// <summary> The target is GRX-IRPS-WH </summary>
    public const uint GRX_IRPS_WH = 28;

    /// <summary> The target is MRF2-3BRL-L-WH-XX-001 </summary>
    public const uint MRF2_3BRL_L = 1770;

    /// <summary> The target is QSGR-3P </summary>
    public const uint QSGR_3P = 698;

    /// <summary> The target is PHPM-PA-120 </summary>
    public const uint PHPM_PA_120 = 948;
    /// <summary>
    /// Like most entries, this is uint, so it compares and assigns directly with uint model ids.
    /// The few constants declared int, such as SeetouchWiredKeypad, still convert implicitly to
    /// uint because they are positive constants. Comparing an int constant with a uint variable
    /// widens both to long, so the comparison still works.
    /// </summary>
    public const uint QSWS2_2BRLIRN = 235;
    /// <summary>
    /// A const value is copied into calling code when that code is compiled. A changed value here
    /// therefore reaches other assemblies only after they are rebuilt.
    /// </summary>
    public const uint QSWS2_5BRLN = 237;
    /// <summary> The target is QSNE-2DAL-D </summary>
    public const uint QSNE_2DAL_D = 530;
    /// <summary> The target is QSN-4W </summary>
    public const uint QSM2_4W = 1152;
    /// <summary> The target is QSPS-P1-10-6-0-WH </summary>
    public const uint QSPS_P1_10_60 = 272;
    /// <summary> The target is QSPS-P1-1-35V-120 </summary>
    public const uint QSPS_P1_1_35V = 4301;
    /// <summary> The target is CSPS-P1-10-6-0-WH </summary>
    public const uint CSPS_P1_10_6 = 2588;
    /// <summary> The target is QSWS2-2BI </summary>
    public const uint QSWS2_2BI = 245;

    /// <summary> The target is GCU-HOSP-120 </summary>
    public const uint GCU_HOSP = 4029;

    /// <summary> The target is HQWT-HW </summary>
    public const uint HQWT_HW = 4430;

    /// <summary> The target is ThirdPartySchneiderHVACDevice </summary>
    public const uint ThirdPartyScheniderHVACDevice = 4708;

    /// <summary> The target is SMC5-RESI</summary>
    public const uint SMC5_RESI = 4775;

    /// <summary> The target is PalladiomThermostat</summary>
    public const uint Palladiom_Thermostat = 3869;

    /// <summary> The target is FakeHVAC</summary>
    public const uint Fake_HVAC = 5604;

    /// <summary> The target is LocalMomentarySwitch</summary>
    public const uint MomentarySwitch = 4400;
    /// <summary> The target is PalladiomOneColumnKeypad</summary>
    public const uint PalladiomOneColumnKeypad = 3926;
    /// <summary> The target is PalladiomTwoColumnKeypad</summary>
    public const uint PalladiomTwoColumnKeypad = 3930;

    /// <summary> The target is QS Ethernet Device</summary>
    public const uint EthernetDevice = 2329;

    /// <summary> The target is QP5 POE Panel </summary>
    public const uint QP5Panel = 4855;
    /// <summary> The target is QP 5.0 1L Procurement Panel </summary>
    public const uint QP5OneLinkProcPanel = 4857;
    /// <summary> The target is QS_POE_2L </summary>
    public const uint QP5_2L_POE = 4856;
    /// <summary> The target is CCXHub </summary>
    public const uint CCXHub = 4877;
    /// <summary> The target is QTOUCH5-WH </summary>
    public const int Q_TOUCH5_WH = 5064;

    /// <summary> The target is PhoenixProcessor</summary>
    public const uint PhoenixProcessor = 4879;
    /// <summary> The target is PhoenixWirelessHub</summary>
    public const uint PhoenixWirelessHub = 4878;
    /// <summary> The target is HWQS Repeater</summary>
    public const uint HWQSRepeater = 725;

    /// <summary> The target is RFMullionSensor </summary>
    public const uint RFMullionSensor = 3367; //Defect DE34265 See Converted as QSM
    /// <summary> The target is LOS-CDT-1000R-WH </summary>
    public const uint LOS_CDT_1000R_WH = 1244;  //LOS-CDT-1000R-WH
    /// <summary> The target is LOS-CDT-2000R-WH </summary>
    public const uint LOS_CDT_2000R_WH = 1245;
    /// <summary> The target is LOS-CDT-500-WH </summary>
    public const uint LOS_CDT_500_WH = 116;
    /// <summary> The target is LOS-CIR-1500-WH </summary>
    public const uint LOS_CIR_1500_WH = 1245;
    /// <summary> The target is LOS2-CDT-R-10pt-WH, LOS2-CDT-R-20pt-WH </summary>
    public const uint LOS2_CDT = 5207;
    /// <summary> The target is LOS2-CIR-R-10pt-WH </summary>
    public const uint LOS2_CIR = 5209;
    /// <summary> The target is ULOS2-CDT-40pt </summary>
    public const uint ULOS2_CDT = 5211;
    /// <summary> The target is ULOS2-CIR-10pt </summary>
    public const uint ULOS2_CIR = 5213;

    /// <summary> The target is Athena N3 </summary>
    public const uint AthenaN3 = 4892;
    /// <summary> The target is Athena </summary>
    public const uint KitKatPowerSupply_Athena = 5131;

    /// <summary> The target is QSDinRailPanel_120V </summary>
    public const int QSDinRailPanel120V = 5103;

    /// <summary> The target is QSDinRailPanel </summary>
    public const int QSDinRailPanel = 4216;

    /// <summary> The target is PJ2-RA3 </summary>
    public const uint JanusProcRA3 = 5092;
    /// <summary> The target is HQP6-2 </summary>
    public const uint HQP6_2 = 724;

    /// <summary> The target is QP-1L </summary>
    public const uint QP_1L = 5004;

    /// <summary> The target is QP-2L </summary>
    public const uint QP_2L = 5005;

    /// <summary> The target is QP-2L+1E-CPN8369 </summary>
    public const uint QP_2L1E_CPN8369 = 5006;
    /// <summary> The target is RRKE-PROC3-KIT1 </summary>
    public const uint RRKE_PROC3_KIT1 = 5291;
    /// <summary> The target is HERCULES-FIXTURE-CONTROLLER </summary>
    public const uint HerculesFixtureController = 5161; //HERCULES-FIXTURE-CONTROLLER	CPN 8947
    /// <summary> The target is HERCULES-FIXTUREPLUS-CONTROLLER </summary>
    public const uint HerculesFixtureControllerWithSensor = 5162; //HERCULES-FIXTUREPLUS-CONTROLLER-CPN CPN 8944
    /// <summary> The target is VIVE-FIXTURE-CONTROLLER-KIT1 </summary>
    public const uint ViveFixtureController = 4168; //VIVE-FIXTURE-CONTROLLER-KIT1 - CPN 6684
    /// <summary> The target is JANUSPROCKIT-RA3 for RZZA Kit Product </summary>
    public const uint JanusProcKitRA3 = 5093;
    /// <summary> The target is JANUSPROCELECTRICAL-RA3 for RZZC product </summary>
    public const uint JanusProcCeilingMountRA3 = 5163;
    /// <summary> The target is VIVE Hub</summary>
    public const uint ViveHub = 4735;
    /// <summary> The target is PETG-D keypad with HomeownerAllesSamew minimum firmware version 1.1.30c</summary>
    public const uint Homeowner_Keypad = 3790;
    /// <summary> The target is QP Integration panel </summary>
    public const uint HVAC_Controller = 2006;

    /// <summary> The target is RRD-H6BRLD </summary>
    public const uint RRD_H6BRL = 576;  //RRD-H6BRLD
    /// <summary> The target is LOS2-CDT-R-10pt-WH or LOS2-CDT-R-20pt-WH </summary>
    public const uint LOS2_CDT_R_WH = 5206;
    /// <summary> The target is LOS2-CIR-R-10pt-WH </summary>
    public const uint LOS2_CIR_R_WH = 5208;

    /// <summary>
    /// Several names in this class hold the same number; RRD_HybridKeypad and RRD_H6BRL, for
    /// example, are both 576. A comparison against either name matches the same model. A single
    /// switch statement cannot list both as case labels, because duplicate case values do not
    /// compile.
    /// </summary>
    public const uint Janus_In_Commercial = 5048;
    /// <summary>
    /// The values are kept in no particular order, so finding out whether a number is already
    /// defined means searching the whole class.
    /// </summary>
    public const uint HWQS_Universal_Dali = 5049;
    /// <summary> The target is MP-1L And MP-1L-P</summary>
    public const uint MP_1L = 5216;
    /// <summary> The target is MP-2L And MP-2L-P</summary>
    public const uint MP_2L = 5217;
    /// <summary> The target is LQSE-4AM-120-D </summary>
    public const uint LQSE_4AM_120_D = 4888;
    /// <summary> The target is LTE-Modem device</summary>
    public const uint LTE_MODEM = 5070;
    /// <summary> The target is door sensor device</summary>
    public const uint DoorSensor = 4106;

    /// <summary> The target is QSWP-CP-TXX-2 belridor part# </summary>
    public const uint QSWP_CP_TXX_2 = 4951;

    /// <summary> The target is QSE-IO </summary>
    public const uint QSE_IO = 271; //QSE-IO

    /// <summary> The target is Pico Line Powered device, 2B type</summary>
    public const uint Pico_LinePowered_2B = 5236;

    /// <summary> The target is Pico Line Powered device, 2BRL type</summary>
    public const uint Pico_LinePowered_2BRL = 5237;

    /// <summary> The target is Pico Line Powered device, 3BRL type</summary>
    public const uint Pico_LinePowered_3BRL = 5238;

    /// <summary> C-4BRL-WH </summary>
    public const uint CC_4BRL_WH = 1264;

    /// <summary> MRF2S-8SS-L-XX-XXX </summary>
    public const uint MRF2S_8SS = 4813;

    /// <summary> GRX-CESO-120-XX </summary>
    public const uint GRX_CESO_120 = 3766;

    /// <summary> HQP7-MDU </summary>
    public const uint HQP7_MDU = 4881;

    /// <summary> QSPS-10PNL-120-PS-GYA2FDWH </summary>
    public const uint QSPS_10PNL = 4300;

    /// <summary> QSPS Power Panel NPM </summary>
    public const uint QSPS_30PNL_NPM = 4760;

    /// <summary> The target is QB_POE-2L-PNL-L21_22-120-ST </summary>
    public const uint QP5_2L_POE_EM = 5250;  //QP5_2L_POE_EM

    /// <summary> The target is QS_POE_PNL_EM </summary>
    public const uint Q_POE_PNL_EM = 5264;

    /// <summary> The target is QS_GP_PNL</summary>
    public const uint GPPanel = 2611;

    /// <summary> The target is GP Panel with recommissioning</summary>
    public const uint GPPanelWithInterface = 5260;

    /// <summary> The target is LP Panel with recommissioning</summary>
    public const uint LPPanelWithInterface = 5261;

    /// <summary> The target is XP Panel with recommissioning</summary>
    public const uint XPPanelWithInterface = 5262;

    /// <summary> The target is Inline device For QSX purpose</summary>
    public const uint InlineFanControlDeviceForQSX = 5302;

    /// <summary> The target is GHO keypad, 1 column, 1 T</summary>
    public const uint GHOKeypad_1Col_1T = 5462;

    /// <summary> The target is GHO keypad, 2 columns, 1 T and 1 T</summary>
    public const uint GHOKeypad_2Col_1T_1T = 5463;

    /// <summary> The target is GHO keypad, 2 columns, 1 B and 1 T</summary>
    public const uint GHOKeypad_2Col_1B_1T = 5465;

    /// <summary> The target is VCRX</summary>
    public const uint VCRX = 5232;
    
    /// <summary> The target is LQRJ-26K350D-120-WM belridor part# </summary>
    public const uint LQRJ_WPM_6P = 3391;

    /// <summary> The target is Vierti Hybrid Keypad, 2 button(s)</summary>
    public const uint ViertiHybridKeypad_2B = 5306;

    /// <summary> The target is Vierti 2B Keypad</summary>
    public const uint ViertiKeypad_2B = 5310;

    /// <summary> The target is SNA-DV-2B-XX </summary>
    public const uint Sunnata_Dimmer_Athena = 5529;

    /// <summary> The target is SNA-ST-8A-XX </summary>
    public const uint Sunnata_Switch_Athena = 5573;

    /// <summary> The target is ARST-HN2B-XX Keypad </summary>
    public const uint ARST_HN2B_XX = 5531;

    /// <summary> The target is SNA-ST-8A-XX </summary>
    public const uint Sunnata8ASwitch = 5117;
    /// <summary> The target is ARST-ANF-XX Inline Fan Speed Controller </summary>
    public const uint ARST_ANF_XX = 5576;

    /// <summary> The target is ARST-HN3RL-XX keypad </summary>
    public const uint ARST_HN3RL_XX = 5530;

    /// <summary> The target is ARST_HN4B_XX keypad </summary>
    public const uint ARST_HN4B_XX = 5532;

    /// <summary> The target is Sunnata hybrid 2B residential keypad </summary>
    public const uint SunnataHybrid_2B_Resi = 5193;

    /// <summary> The target is A_RF2 </summary>
    public const uint A_RF2 = 5048;
    /// <summary> The target is ARST-LI2B-XX keypad </summary>
    public const uint Sunnata_2B_Athena = 5550;

    /// <summary> The target is ARST-LI4B-XX keypad </summary>
    public const uint Sunnata_4B_Athena = 5551;

    /// <summary> The target is ARST-LI4B-XX keypad </summary>
    public const uint Sunnata_3BRL_Athena = 5552;

    /// <summary> The target is MP-INT</summary>
    public const uint MP_INT = 5270;
    /// <summary> Inline Dimmer Device for QSX Purpose</summary>
    public const uint InlineDimmerModelForQSX = 4771;
    /// <summary> Inline Switch Device for QSX Purpose</summary>
    public const uint InlineSwitchModelForQSX = 4772;
    /// <summary> Inline Fan Control Device for RA3 Purpose</summary>
    public const uint InlineFanControlDeviceForRA3 = 5304;
    /// <summary> Inline Dimmer Device for RA3 Purpose</summary>
    public const uint InlineDimmerModelForRA3 = 5227;

    /// <summary> Sunnata Fan Control for RA3 purpose</summary>
    public const uint SunnataFanControlForRA3 = 5249;

    /// <summary> Inline Switch for RA3 purpose</summary>
    public const uint InlineSwitchModelForRA3 = 5453;

    /// <summary> The target is QSN-4T20-D-XX </summary>
    public const uint QSN_4T20_D = 5239;

    /// <summary> The target is QSN-4S20-D-XX </summary>
    public const uint QSN_4S20_D = 5240;

    /// <summary> The target is LQSE-4T20-D-XX </summary>
    public const uint LQSE_4T20_120_D = 5241;

    /// <summary> The target is QSN-4P20-D-XX </summary>
    public const uint QSN_4P20_D = 5657;

    /// <summary> The target is LQSE-4P20-D-XX </summary>
    public const uint LQSE_4P20_D = 5658;

    /// <summary> Coastal Source Via Node - SPLD</summary>
    public const uint CoastalSourceViaNode = 5659;

    /// <summary> Schneider HVAC Controller</summary>
    public const uint Schneider_HVAC_Controller = 4708;

    /// <summary> QSN-4E-D-XX </summary>
    public const uint HQP7E_RF = 5289;

    /// <summary> LRF2-VKLB-(P)-WH-XX </summary>
    public const uint LRF2_VKLB_P = 1287;

    /// <summary> RF-QS-ROLLER-SHADE-WH </summary>
    public const uint RF_QS_Roller_Shade = 1819;

    /// <summary> QS-ROLLER-SHADE-WH </summary>
    public const uint QS_Roller_Shade = 229;

    /// <summary> AKE-RF2-X </summary>
    public const uint AKE_RF2= 5280;

    /// <summary> AME-RF2-X </summary>
    public const uint AME_RF2 = 5795;

    /// <summary> ANE-RF2-X </summary>
    public const uint ANE_RF2 = 5282;

    /// <summary> AQE-RF2-X </summary>
    public const uint AQE_RF2 = 5796;

    /// <summary> RFQS-E_Keypad </summary>
    public const uint QE_RF = 5284;
    /// <summary> HJS-0-FM </summary>
    public const uint HJS_0_FM = 4735;
    /// <summary> HJS-1-FM </summary>
    public const uint HJS_1_FM = 4154;
    /// <summary> HJS-1-SM </summary>
    public const uint HJS_1_SM = 4155;

    /// <summary> HJS-2-FM </summary>
    public const uint HJS_2_FM = 4152;
    /// <summary> HJS-2-SM </summary>
    public const uint HJS_2_SM = 4153;

    /// <summary> QSN-4W-C </summary>
    public const uint QSM2_4W_C = 1152;

    //QSN-XW-J 
    public const uint QSM2_XW_J = 2603;
    /// <summary> The target is QSN-4W-C </summary>
    public const uint QSM3_4W_C = 1153;

    //QSN-XW-C
    public const uint QSM3_XW_C = 1889;
    /// <summary> The target is QSN-4W-C </summary>
    public const uint QSM4_4W_C = 2013;

    //QSN-XW-C
    public const uint QSM4_XW_C = 2014;

    //QSN-XW-C
    public const uint QSM5_XW_C = 2018;

    //QSN-XW-C
    public const uint QSM7_4W_C = 2419;

    //QSN-XW-C
    public const uint QSM7_XW_C = 2420;
    /// <summary> The target is Vierti2C21BRoundModel </summary>
    public const uint Vierti1C2BRoundModel = 5748;

    /// <summary> The target is Vierti2C22BRoundModel </summary>
    public const uint Vierti2C22BRoundModel = 5751;
    /// <summary> The target is Vierti1C2BSquareModel </summary>
    public const uint Vierti1C2BSquareModel = 5406;

    /// <summary> The target is Vierti1C4BSquareModel </summary>
    public const uint Vierti1C4BSquareModel = 5338;

    /// <summary> The target is Vierti2C2BSquareModel </summary>
    public const uint Vierti2C22BSquareModel = 5632;
}
