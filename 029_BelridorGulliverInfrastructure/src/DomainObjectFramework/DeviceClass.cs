using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    #region DeviceClassEnumeration
    /****************************************************************************************/
    /*                                DeviceClass Enumeration                               */
    /****************************************************************************************/
    /// <summary>
    /// This enumeration is the list of LEAP devices in ChorusDB.
    /// </summary>
    /// <remarks>
    /// This is the DeviceClassIDType table - it holds all of the DeviceClassIDs.
    /// </remarks>
    public
    //==========================================================================================
    enum DeviceClass
    //==========================================================================================
    {
        /// <summary>
        /// Invalid
        /// </summary>
        [I18NInformation("ModelGeneric.Invalid", 16252, TextFlavor.Residential, 3510),]
        Unknown = 0,

        /// <summary>
        /// HomeWorks QS Wired Keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeworksQSWiredKeypad", 15491)]
        HWQSKeypad = 17563905,

        /// <summary>
        /// HomeWorks QS Wired Wall Keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredWKeypadKeypad", 12875)]
        HWQSWallKeypad = 17760513,

        /// <summary>
        /// HomeWorks QS Wired Tabletop Keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredTTPKeypad", 13995)]
        HWQSTabletopKeypad = 17826049,

        /// <summary>
        /// HomeWorks QS Wired Hybrid Keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredHyTTPKeypad", 13996)]
        HWQSHybridKeypad = 17891585,

        /// <summary>
        /// HomeWorks QS Wired Keypad International
        /// </summary>
        [I18NInformation("HomeworksQS.HomeworksWiredIntlKeypad", 14489)]
        HWQSInternationalEuroKeypad = 17629441,

        /// <summary>
        /// HomeWorks QS Wired Tabletop Keypad International
        /// </summary>
        [I18NInformation("HomeworksQS.HomeworksWiredIntlTTPKeypad", 13995)]
        HWQSInternationalTabletopKeypad = 17826049,

        /// <summary>
        /// SOLI QS Keypads
        /// </summary>
        [I18NInformation("ModelSOLI.SOLIKeypad", 33794)]
        AlisseKeypad = 19267841,

        /// <summary>
        /// AVIENA QS Keypads
        /// </summary>
        [I18NInformation("ModelAVIENA.AVIENAKeypad", 37019)]
        AvienaKeypad = 19661057,

        /// <summary>
        /// QS Wired Keypad
        /// </summary>
        [I18NInformation("QS.QSWKeypad", 12870, TextFlavor.Residential, 3608)]
        QSKeypad = 16843009,

        /// <summary>
        /// HomeWorks QS Wired Keypad International
        /// </summary>
        [I18NInformation("QS.QSInternationalWiredKeypad", 12874, TextFlavor.Residential, 6925)]
        QSEuroKeypad = 16908545,

        /// <summary>
        /// RadioRA2 Wall Keypad
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2WallPicoKeypad", 21442, TextFlavor.Residential, 32021)]
        RadioRA2WallKeypad = 16974081,

        /// <summary>
        /// RadioRA2 Tabletop Keypad
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2TTPKeypad", 12876, TextFlavor.Residential, 6095)]
        RadioRA2TableTopKeypad = 17039617,

        /// <summary>
        /// QS Stanza Keypad
        /// </summary>
        [I18NInformation("QS.QSStanzaKeypad", 12877, TextFlavor.Residential, 3507)]
        StanzaKeypad = 17105153,

        /// <summary>
        /// QSViertiKeypad
        /// </summary>
        [I18NInformation("QS.QSViertiKeypad", 12878, TextFlavor.Residential, 9076)]
        QSViertiKeypad = 17170689,

        /// <summary>
        /// PICOseeTouch Keypad
        /// </summary>
        [I18NInformation("RadioRA2.PICOseeTouchKeypad", 12879, TextFlavor.Residential, 9207)]
        PICOseeTouchKeypad = 17236225,

        /// <summary>
        /// QS Firecrest Keypad
        /// </summary>
        [I18NInformation("ModelQSHomeowner.QSFirecrestKeypad", 36212)]
        PICOFirecrestKeypad = 19529985,

        /// <summary>
        /// Shade 4 Button Keypad
        /// </summary>
        [I18NInformation("Shades.Shade4ButtonKeypad", 25089)]
        Shade4ButtonKeypad = 18153729,

        /// <summary>
        /// RadioRA2 Hybrid Keypad
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2HybridKeypad", 12880)]
        RadioRA2HybridKeypad = 17301761,

        /// <summary>
        /// QS Key Switch Keypad
        /// </summary>
        [I18NInformation("QS.QSKeySwitchKeypad", 12881, TextFlavor.Residential, 12377)]
        QSKeySwitch = 17432833,

        /// <summary>
        /// HomeWorksHomeowner Wireless Keypad
        /// </summary>
        [I18NInformation("Homeowner.HomeownerKeypad", 24836)]
        HomeownerKeypad = 18809089,

        /// <summary>
        /// Palladiom Keypad
        /// </summary>
        [I18NInformation("Palladiom.PalladiomKeypad", 26091)]
        PalladiomKeypad = 18940161,

        /// <summary>
        /// Palladiom Keypad
        /// </summary>
        [I18NInformation("Palladiom.PalladiomKeypad", 26091)]
        QuantumPalladiomKeypad = 18874625,

        /// <summary>
        /// myRoom Palladiom Keypad
        /// </summary>
        [I18NInformation("Palladiom.myRoomPalladiomKeypad", 27443)]
        myRoomPalladiomKeypad = 19005697,

        /// <summary>
        /// HomeWorks QS wired SeeTouch keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredSeeTouchKeypad", 22672)]
        HWISeeTouchKeypad = 18219265,

        /// <summary>
        /// HomeWorks QS wired SeeTouch keypad with IR learning capabilities
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeworksWiredSeeTouchIRKeypadkeypad", 22672)]
        HWISeeTouchKeypadWithIR = 18284801,

        /// <summary>
        /// HomeWorks QS wired SeeTouch slim keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredSeeTouchSlimKeypad", 22672)]
        HWISlim = 18350337,

        /// <summary>
        /// HomeWorks QS wired SeeTouch international keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredIntSeeTouchKeypad", 22672)]
        HWISeeTouchInternational = 18415873,

        /// <summary>
        /// HomeWorks QS wired SeeTouch Architrave keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeworksWiredSeeTouchArchitraveKeypad", 22672)]
        HWIArchitrave = 18481409,

        /// <summary>
        /// HomeWorks QS Wired SeeTouch Bang Olufsen Keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredSeeTouchBangOlufsenKeypad", 22679)]
        HWISeeTouchBangOlufsen = 18612481,

        /// <summary>
        /// HomeWorks QS wired ContactClosure
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredContactClosure", 24765)]
        HWIContactClosure = 18678017,

        /// <summary>
        /// HomeWorks QS wired ContactClosureOutput
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredContactClosureOutput", 24765)]
        HWIContactClosureOutput = 18743553,

        /// <summary>
        /// QS Wired GrafikEye control unit
        /// </summary>
        [I18NInformation("QS.QSWGrafikEye", 12882, TextFlavor.Residential, 3609)]
        QSGrafikEye = 33620225,

        /// <summary>
        /// QS Wired GrafikEye ECO control unit
        /// </summary>
        [I18NInformation("QS.QSWGrafikEyeEco", 12883, TextFlavor.Residential, 4087)]
        QSGrafikEyeEco = 33685761,

        /// <summary>
        /// RA2 Ecosystem GrafikEye
        /// </summary>
        [I18NInformation("QS.RECSGrafikEye", 12884, TextFlavor.Residential, 9156)]
        QSGrafikEyeDali = 33751297,

        /// <summary>
        /// LEGACY GRAFIKEYE CONTROL (125v Series)
        /// </summary>
        LegacyGrafikEye = 436207873,

        /// <summary>
        /// QS Wired Shade
        /// </summary>
        [I18NInformation("Shades.WiredShadeMotor", 12885, TextFlavor.Residential, 3723)]
        QSWiredShade = 50397441,

        /// <summary>
        /// QS Wired Shade/Drape Power supply
        /// </summary>
        [I18NInformation("Shades.WiredShadePowerSupply", 12886, TextFlavor.Residential, 3660)]
        QSPowerSupply = 50462977,

        /// <summary>
        /// Venetian Blind Shade
        /// </summary>
        [I18NInformation("Shades.WiredShadeVenetianMotor", 26797)]
        QSVenetianBlind = 50528513,

        /// <summary>
        /// QS Wireless Shade
        /// </summary>
        [I18NInformation("Shades.WirelessShadeMotor", 12887, TextFlavor.Residential, 198)]
        QSWirelessShade = 50594049,

        /// <summary>
        /// Wireless Venetian Blind Shade
        /// </summary>
        [I18NInformation("Shades.WirelessVenetianShade", 26485)]
        QSWirelessVenetianBlind = 50659585,

        /// <summary>
        /// QS Wireless Cellular Shade
        /// </summary>
        [I18NInformation("Shades.WirelessCellularShade", 17291)]
        QSWirelessCellularShade = 50790657,

        /// <summary>
        /// QedShade
        /// </summary>
        [I18NInformation("Shades.QedShade", 22269)]
        QedShade = 51314945,

        /// <summary>
        /// QS Wireless Godwit Shade
        /// </summary>
        [I18NInformation("Shades.WirelessGodwitMotorShade", 23246)]
        QSWirelessGodwitShade = 50987265,

        /// <summary>
        /// QS Wireless Soft Sheer Shade
        /// </summary>
        [I18NInformation("Shades.WirelessSoftSheerShade", 23018)]
        QSWirelessSoftSheerShade = 51249409,

        /// <summary>
        /// Soft Sheer Shade
        /// </summary>
        [I18NInformation("Shades.SoftSheerShade", 22574)]
        QSSoftSheerShade = 51183873,

        /// <summary>
        /// Wireless Tilt Only Shade
        /// </summary>
        [I18NInformation("Shades.WirelessTiltOnlyShade", 33849)]
        WireLessTiltOnlyShade = 51446017,

        /// <summary>
        /// Palladiom WireFree Shade
        /// </summary>
        [I18NInformation("Shades.PalladiomWireFreeShade", 34710)]
        PalladiomWireFreeShade = 51511553,

        /// <summary>
        /// Avis Shade
        /// </summary>
        [I18NInformation("Shades.AvisShade", 36462)]
        AvisShade = 51642625,

        /// <summary>
        /// QS Wired Wall Dimmmer
        /// </summary>
        [I18NInformation("RadioRA2.WallDimmerModel", 12888, TextFlavor.Residential, 31934)]
        RadioRA2WallDimmer = 67174657,

        /// <summary>
        /// Extra Low Voltage Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.ExtraLowVoltageDimmer", 12889, TextFlavor.Residential, 8810)]
        RadioRA2WallELVDimmer = 67240193,

        /// <summary>
        /// RadioRa2 LED Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.LEDDimmer", 23245)]
        RadioRA2WallLEDDimmer = 70582529,

        /// <summary>
        /// Stanza Lamp Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.StanzaLampModuleModel", 12890, TextFlavor.Residential, 3509)]
        StanzaLampModule = 67305729,

        /// <summary>
        /// Stanza Wall Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.StanzaWallDimmerModel", 12891, TextFlavor.Residential, 3508)]
        StanzaWallDimmer = 67371265,

        /// <summary>
        /// RadioRA2 Wall Switch
        /// </summary>
        [I18NInformation("RadioRA2.RA2WallSwitchModel", 12892, TextFlavor.Residential, 8807)]
        RadioRA2WallSwitch = 67436801,

        /// <summary>
        /// QS Stanza Wall Swith
        /// </summary>
        [I18NInformation("RadioRA2.StanzaWallSwitchModel", 12892, TextFlavor.Residential, 3889)]
        StanzaWallSwitch = 67502337,

        /// <summary>
        /// RadioRA2 Fan Speed Control
        /// </summary>
        [I18NInformation("RadioRA2.RA2FanSpeedControlModel", 12895, TextFlavor.Residential, 8809)]
        RadioRA2FanSpeedControl = 67567873,

        /// <summary>
        /// QS Stanza Extra Low Voltage Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.StanzaExtraLowVoltageDimmerModel", 12894, TextFlavor.Residential, 4150)]
        StanzaWallELVDimmer = 67633409,

        /// <summary>
        /// QS VIERTI RF Dimmer
        /// </summary>
        [I18NInformation("Vierti.ViertiRFWallDimmer", 12896, TextFlavor.Residential, 8806)]
        ViertiRFWallDimmer = 67698945,

        /// <summary>
        /// QS RF Wall FluorescentDimmer
        /// </summary>
        [I18NInformation("Vierti.ViertiRFWallFLDimmer", 12897, TextFlavor.Residential, 8808)]
        ViertiRFWallFLDimmer = 67764481,

        /// <summary>
        /// RF Rania Wall Dimmer 
        /// </summary>
        [I18NInformation("Rania.RaniaWallDimmer", 8811)]
        RaniaWallDimmer = 67830017,

        /// <summary>
        /// RadioRA2 Table Top Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.TableTopDimmerModel", 12868, TextFlavor.Residential, 8462)]
        RadioRA2TableTopDimmer = 67895553,

        /// <summary>
        /// RadioRA2 Two Wire Wall Switch
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2TwoWireDSModel", 12898, TextFlavor.Residential, 11133)]
        RadioRA2TwoWireWallSwitch = 68026625,

        /// <summary>
        /// RadioRA2 Fluorescent Wall Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.FluorescentWallDimmerModel", 12899, TextFlavor.Residential, 11136)]
        RadioRA2FluorescentWallDimmer = 68092161,

        /// <summary>
        /// RadioRA2 Plug-In Cord Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.PlugInCordDimmerModel", 12900, TextFlavor.Residential, 11134)]
        RadioRA2PlugInCordDimmer = 68419841,

        /// <summary>
        /// RadioRA2 Switched Plug-In Cord
        /// </summary>
        [I18NInformation("RadioRA2.SwitchedOutletModel", 12901, TextFlavor.Residential, 11135)]
        RadioRA2PlugInCordSwitch = 68485377,         

        /// <summary>
        /// RadioRA2 Wireless Phase Adaptive Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.Wireless2WirePhaseAdaptiveWallDimmer", 13989, TextFlavor.Residential, 8810)]
        RadioRA2WallPhaseAdaptiveDimmer = 69861633,

        /// <summary>
        /// RadioRA2 Viking Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.VikingDimmer", 32126)]
        RadioRA2VikingDimmer = 72483073,

        /// <summary>
        /// HomeWorks QS Wired Neutral or Two-Wire Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredNDimmerModel", 20280)]
        HWQSWiredNeutralOrTwoWireDimmer = 70058241,

        /// <summary>
        /// HomeWorksQS Wired ELV Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredELVDimmerModel", 20281)]
        HWQSWiredELVDimmer = 70123777,

        /// <summary>
        /// HomeWorks QS Two-Wire WallSwitch
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredDSModel", 20282)]
        HWQSWiredTwoWireWallSwitch = 70189313,

        /// <summary>
        /// HomeWorksQS Wired Fan Speed Control
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredTriacFSCModel", 20283)]
        HWQSWiredFanSpeedControl = 70254849,

        /// <summary>
        /// HW Fan Speed Control
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksHWFSCModel", 20987)]
        HWQSFanSpeedControl = 70320385,

        /// <summary>
        /// HomeWorks QS wireless Hybrid Wall Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFHybridWallDimmerModel", 13997)]
        HWQSNeutralOrTwoWireDimmer = 69140737,

        /// <summary>
        /// HomeWorks QS wireless Fluorescent Wall Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFFluorescentDimmerModel", 13998)]
        HWQSFluorescentWallDimmer = 69402881,

        /// <summary>
        /// HomeWorks QS wireless and wired ELV Dimmers
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFELVDimmerModel", 13999)]
        HWQSELVDimmer = 69599489,

        /// <summary>
        /// HomeWorks QS wireless and wired 2W Dimmers
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFDSModel", 14000)]
        HWQSTwoWireWallSwitch = 69271809,

        /// <summary>
        /// HomeWorks QS wireless Wall Switch
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFWallSwitchModel", 10562)]
        HWQSNeutralSwitch = 69206273,

        /// <summary>
        /// HomeWorks QS wireless Wall Phase Adaptive Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFWall2WirePhaseAdaptiveDimmerModel", 16724)]
        HWQSWallPhaseAdaptiveDimmer = 69992705,

        /// <summary>
        /// HomeWorks QS tabletop dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFTableTopDimmerModel", 14001)]
        HWQSTabletopDimmer = 69337345,

        /// <summary>
        /// HomeWorksQS Wired Completely Lumiere AKA CL Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredCDimmerModel", 28411)]
        HWQSCLDimmer = 70648065,

        /// <summary>
        /// HomeWorks QS PID - switch, forward phase and reverse phase
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksPIDDimmerModel", 14002)]
        HWQSPIDTriac = 69468417,

        /// <summary>
        /// HomeWorks QS Viking Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksVikingDimmerModel", 32890)]
        HWQSVikingDimmer = 72548609,

        /// <summary>
        /// HomeWorks QS PID Switch
        /// </summary>
        [I18NInformation(14003)]
        HWQSPIDSwitch = 69533953,

        /// <summary>
        /// RA3 Euro PID
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksEuroPIDDimmerModel", 14002)]
        HWQSEuropeanPID = 72876289,

        /// <summary>
        /// RA3 Europe PID
        /// </summary>
        [I18NInformation("RA3.RA3EuroPID", 37067)]
        RA3EuropeanPID = 72810753,

        /// <summary>
        /// RA3 Europe Plug In Lamp
        /// </summary>
        [I18NInformation("RA3.RA3EuroPlugInLamp", 37067)]
        RA3EuropeanPlugInLamp = 74252545,

        /// <summary>
        /// HomeWorks QS Outdoor Plug-in Switch
        /// </summary>
        [I18NInformation("HomeWorksQS.OutdoorPlugInSwitchModel", 34366)]
        HWQSOutdoorPlugInSwitch = 73531649,

        /// <summary>
        /// RadioRA2 Outdoor Plug-in Switch
        /// </summary>
        [I18NInformation("RadioRA2.OutdoorPlugInSwitchModel", 34366)]
        Ra3OutdoorPlugInSwitch = 73466113,

        /// <summary>
        /// QS Wired Main Repeater Module
        /// </summary>
        [I18NInformation("QS.QSMainRepeaterModel", 12902, TextFlavor.Residential, 6198)]
        RadioRA2MainRepeater = 83951873,

        /// <summary>
        /// QS Wired Auxiliary Repeater Module
        /// </summary>
        [I18NInformation("QS.QSAuxiliaryRepeaterModel", 12903, TextFlavor.Residential, 6199)]
        RadioRA2AuxiliaryRepeater = 84017409,

        /// <summary>
        /// QS RadioRA2 Auxiliary Wireless Repeater
        /// </summary>
        [I18NInformation("RadioRA2.RA2WirelessAuxilaryRepeaterModel", 29985)]
        RadioRA2AuxWirelessRepeater = 84148481,

        /// <summary>
        /// HomeWorks QS Hybrid Repeater
        /// </summary>
        [I18NInformation("HomeWorksQS.HWQSHybridRepeaterModel", 14004)]
        HWQSHybridRepeater = 84082945,

        /// <summary>
        /// QS Network Interface
        /// </summary>
        [I18NInformation("QS.QSNetworkInterface", 18126, TextFlavor.Residential, 3610)]
        QSNetworkInterface = 100729089,

        /// <summary>
        /// QS I/O Interface, for home automation applications
        /// </summary>
        [I18NInformation("QS.QSIntfc", 12905, TextFlavor.Residential, 3611)]
        QSIO = 100794625,

        /// <summary>
        /// QS Stanza IO/Ethernet Interface 
        /// </summary>
        [I18NInformation("", 12905, TextFlavor.Residential, 3865)]
        StanzaIO = 100860161,

        /// <summary>
        /// RadioRA Chorus Voice Control
        /// </summary>
        [I18NInformation("RadioRA2.RadioRAChorusVoiceControl", 6319)]
        RadioRA2VCRX = 101056769,

        /// <summary>
        /// HomeWorks QS Voice Control Receiver
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFVCRModel", 14005)]
        HWQSVCRX = 101449985,

        /// <summary>
        /// QS DMX Interface
        /// </summary>
        [I18NInformation("QSIOModel.QSDMXReceiver", 11891)]
        Dmx = 100991233,

        /// <summary>
        /// QS Motion Receiver interface
        /// </summary>
        [I18NInformation("RadioRA2.vMotionInterface", 11033)]
        QSM = 101122305,

        /// <summary>
        /// RadioRA2 Occupancy Sensor
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2OccupancyDetector", 12906, TextFlavor.Residential, 9520)]
        RadioRA2OccupancySensor = 101187841,

        /// <summary>
        /// QS IR Eye interface
        /// </summary>
        [I18NInformation("RadioRA2.vIREyeInterface", 12907, TextFlavor.Residential, 12156)]
        QSIREye = 101253377,

        /// <summary>
        /// Dali Fixture Controller
        /// </summary>
        [I18NInformation("DFC.DFCDALI", 6479)]
        DfcDali = 151060737,

        /// <summary>
        /// DFC EcoSystem
        /// </summary>
        [I18NInformation("HospitalityModel.DFCEcosystemModel", 16783)]
        DfcEcoSystem = 151126273,

        /// <summary>
        /// DFC Zero-To-Ten Volt NonUS
        /// </summary>
        [I18NInformation("DFC.DFCZeroToTenVoltNonUS", 11237)]
        DfcZeroToTenVoltNonUS = 151191809,

        /// <summary>
        /// DFC Switch NonUS
        /// </summary>
        [I18NInformation("DFC.DFCSwitchNonUS", 11335)]
        DfcSwitchNonUS = 151257345,

        /// <summary>
        /// DFC Zero-To-Ten Volt US
        /// </summary>
        [I18NInformation("DFC.DFCZeroToTenVoltUS", 11237)]
        DfcZeroToTenVoltUS = 151322881,

        /// <summary>
        /// DFC Switch US
        /// </summary>
        [I18NInformation("DFC.DFCSwitchUS", 11238)]
        DfcSwitchUS = 151388417,

        /// <summary>
        /// DFC Motor NonUS
        /// </summary>
        [I18NInformation("DFC.DFCMotorNonUS", 18435)]
        DfcMotorNonUS = 101581057,

        /// <summary>
        /// DFC Adaptive NonUS
        /// </summary>
        [I18NInformation("DFC.DFCAdaptiveNonUS", 18434)]
        DfcAdaptiveNonUS = 151650561,

        /// <summary>
        /// DFC Eco System NonUS
        /// </summary>
        [I18NInformation("DFC.DFCEcoSystemNonUS", 16783)]
        DfcEcoSystemNonUS = 151519489,

        /// <summary>
        /// HomeWorks DFC Zero-To-Ten Volt NonUS
        /// </summary>
        [I18NInformation("HomeWorksDFC.HomeWorksDFCZeroToTenVoltNonUS", 19406)]
        DfcHWQSZeroToTenVoltNonUS = 151912705,

        /// <summary>
        /// HomeWorks DFC Motor NonUS
        /// </summary>
        [I18NInformation("HomeWorksDFC.HomeWorksDFCMotorUS", 19362)]
        DfcHWQSMotorNonUS = 101646593,

        /// <summary>
        /// HomeWorks DFC Adaptive NonUS
        /// </summary>
        [I18NInformation("HomeWorksDFC.HomeWorksDFCAdaptiveNonUS", 19360)]
        DfcHWQSAdaptiveNonUS = 152371457,

        /// <summary>
        /// HomeWorks DFC Switch NonUS
        /// </summary>
        [I18NInformation("HomeWorksDFC.HomeWorksDFCSwitchNonUS", 31434)]
        DfcHWQSSwitchNonUS = 151978241,

        /// <summary>
        /// HomeWorks DFC Eco System NonUS
        /// </summary>
        [I18NInformation("HomeWorksDFC.HomeWorksDFCEcoSystemNonUS", 19361)]
        DfcHWQSEcoSystemNonUS = 152240385,

        /// <summary>
        /// HomeWorks DFC Digital
        /// </summary>
        [I18NInformation(34523)]
        DfcHWQSDigital = 154075393,

        /// <summary>
        /// HomeWorks Dali Fixture Controller
        /// </summary>
        [I18NInformation("HomeWorksDFC.HomeWorksDFCDALI", 6479)]
        HWQSDfcDali = 151781633,

        /// <summary>
        /// Dali Fixture Controller
        /// </summary>
        [I18NInformation("DFC.DFCDALI", 6479)]
        DfcDaliUS = 152502529,

        /// <summary>
        /// DFC Zero-To-Ten Volt 20A
        /// </summary>
        [I18NInformation("DFC.DFCZeroToTenVolt20A", 11237)]
        DfcZeroToTenVolt20A = 152633601,

        /// <summary>
        /// DFC Switch 20A
        /// </summary>
        [I18NInformation("DFC.DFCSwitch20A", 11238)]
        DfcSwitch20A = 152699137,

        /// <summary>
        /// DFC Adaptive 1A
        /// </summary>
        [I18NInformation("DFC.DFCAdaptive1A", 27262)]
        DfcAdaptive1A = 152830209,

        /// <summary>
        /// DFC Switch 1A
        /// </summary>
        [I18NInformation("DFC.DFCSwitch1A", 27263)]
        DfcSwitch1A = 152961281,

        /// <summary>
        /// DFC Adaptive Hospitality
        /// </summary>
        [I18NInformation("DFC.DFCAdaptiveHospitality", 27272)]
        DfcHospitalityAdaptive = 152764673,

        /// <summary>
        /// DFC Switch Hospitality
        /// </summary>
        [I18NInformation("DFC.DFCSwitchHospitality", 27273)]
        DfcHospitalitySwitch = 152895745,

        /// <summary>
        /// DRPM Switching 5A
        /// </summary>
        [I18NInformation("DFC.DRPMSwitching5A", 19363)]
        DRPMSwitching5A = 152109313,

        /// <summary>
        /// DRPM Adaptive 10A
        /// </summary>
        [I18NInformation("DFC.DRPMAdaptive10A", 19360)]
        DRPMAdaptive10A = 153157889,

        /// <summary>
        /// DRPM 0 To 10V 5A
        /// </summary>
        [I18NInformation("DFC.DRPM_0To10v_5A", 19406)]
        DRPM_0To10v_5A = 152043777,

        /// <summary>
        /// DRPMSwitching
        /// </summary>
        [I18NInformation("DFC.DRPMSwitching", 19363)]
        DRPMSwitching = 153354497,

        /// <summary>
        /// ESN T-series
        /// </summary>
        [I18NInformation("ModelESN.ESNTSeries", 30879)]
        ESN_T_Series = 153551105,

        /// <summary>
        /// DFC US Adaptive 5A
        /// </summary>
        [I18NInformation("DFC.DFCAdaptive5A", 18459)]
        DfcAdaptive5A = 151716097,

        /// <summary>
        /// Universal ESN DALI Resi
        /// </summary>
        [I18NInformation("RecsUniversalEsnDali.UniversalEsnDaliResi", 33882)]
        UniversalEsnDali_Resi = 153813249,

        /// <summary>
        /// Universal ESN DALI International Comm
        /// </summary>
        [I18NInformation("RecsUniversalEsnDali.UniversalEsnDaliIntlComm", 33882)]
        InternationalUniversalEsnDali_Comm = 153616641,

        /// <summary>
        /// Universal ESN DALI Domestic Comm
        /// </summary>
        [I18NInformation("RecsUniversalEsnDali.UniversalEsnDaliDomesticComm", 33882)]
        DomesticUniversalEsnDali_Comm = 153682177,

        /// <summary>
        /// Universal ESN DALI Hosp
        /// </summary>
        [I18NInformation("RecsUniversalEsnDali.UniversalEsnDaliHosp", 33882)]
        UniversalEsnDali_Hosp = 153747713,

        /// <summary>
        /// HW QS Universal ESN DALI Domestic
        /// </summary>
        [I18NInformation("RecsUniversalEsnDali.UniversalEsnDaliDomestic", 33882)]
        HWQS_UniversalEsnDali_Domestic = 154140929,

        /// <summary>
        /// QSN Din ESN 5A
        /// </summary>
        [I18NInformation("QSN.QSNDINESN5A", 19406)]
        QsnDinEsn5A = 153878785,

        /// <summary>
        /// QSN Din ESN 8A
        /// </summary>
        [I18NInformation("QSN.QSNDINESN8A", 19363)]
        QsnDinEsn8A = 153944321,

        /// <summary>
        /// QSN Din ECO System ESN
        /// </summary>
        [I18NInformation("QSN.QSNDINECOSysESN", 19361)]
        QsnDinEcoSystemEsn = 154009857,

        /// <summary>
        /// Honeywell VisionPRO HVAC Controller - note "Controller" is referred to as "Thermostat" in the UI
        /// </summary>
        [I18NInformation("Thermostat.HVAC_Controller", 13138)]
        HVACController = 184615169,

        /// <summary>
        /// Fahrenheit seeTemp Temperature Sensor
        /// </summary>
        [I18NInformation("Thermostat.seeTempFahrenheitKeypad", 13268)]
        seeTempKeypadFahrenheit = 184680705,

        /// <summary>
        /// RF Temperature Sensor
        /// </summary>
        [I18NInformation("Thermostat.RFTemperaturSensor", 13144)]
        RFTemperatureSensor = 184746241,

        /// <summary>
        /// Celcius seeTemp Temperature Sensor
        /// </summary>
        [I18NInformation("Thermostat.seeTempCelciusKeypad", 16919)]
        seeTempKeypadCelsius = 184811777,

        /// <summary>
        ///  Honeywell Archetype HVAC Controller.
        /// </summary>
        [I18NInformation("Thermostat.HoneywellHVAC_Controller", 16712)]
        HoneywellThermostat = 184877313,

        /// <summary>
        /// Dynamic Keypad
        /// </summary>
        [I18NInformation("Keypads.Dynamic Keypad", 13509)]
        DynamicKeypad = 335610113,

        /// <summary>
        /// Wallbox Power Module
        /// </summary>
        [I18NInformation("Wallbox.WallboxPowerModuleMaister", 15596)]
        WallboxPowerModule = 33816833,

        /// <summary>
        /// HWI Wallbox Power Module
        /// </summary>
        [I18NInformation("Wallbox.WallboxPowerModuleHW", 22791)]
        HWIWallboxPowerModule = 33882369,

        /// <summary>
        /// Wallbox Power Module ECO
        /// </summary>
        [I18NInformation("Wallbox.WallboxPowerModuleMaister", 15596)]
        WallboxPowerModuleEco = 34013441,

        /// <summary>
        /// Wallbox Dali Module
        /// </summary>
        [I18NInformation("Wallbox.WallboxDaliModuleMaister", 23039)]
        WallboxPowerModuleDali = 33947905,

        /// <summary>
        /// Wallbox Closure Interface
        /// </summary>
        [I18NInformation("Wallbox.WallboxClosureInterface", 20600)]
        WallboxClosureInterface = 18022657,

        /// <summary>
        /// VingCard keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.VingCardKey", 27163)]
        VingCardPico = 18088193,

        /// <summary>
        /// QS Wireless Slider - Commercial version is green & residential version is white
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2WirelessSlider", 22569)]
        QSSlider = 385941761,

        /// <summary>
        /// Doorbell device connected to QSM
        /// </summary>
        [I18NInformation("Devices.vSensorQSMDoorbell", 11033)]
        DoorbellQSM434MHz = 101126659,

        /// <summary>
        /// Doorbell device connected to QSM
        /// </summary>
        [I18NInformation("Devices.vSensorQSMDoorbell2", 11033)]
        DoorbellQSM868MHz = 101126915,

        /// <summary>
        /// Doorbell device connected to QSM
        /// </summary>
        [I18NInformation("Devices.vSensorQSMDoorbell2", 11033)]
        DoorbellQSM868MHzLimited = 101127171,

        /// <summary>
        /// Doorbell device connected to QSM
        /// </summary>
        [I18NInformation("Devices.vSensorQSMDoorbell3", 11033)]
        DoorbellQSM865MHz = 101127427,


        /// <summary>
        /// Doorbell device Ids (this should deprecate all prior doorbell Ids above)
        /// </summary>
        [I18NInformation("Devices.vSensorDBI", 13502)]
        Dbi = 101127428,

        /// <summary>
        /// PowerPack Relay Module 434
        /// </summary>
        [I18NInformation("PowerPack.RFRelayModuleModel", 23064)]
        PowerPackRelayModule434 = 369295617,

        /// <summary>
        /// PowerPack Relay Module 868
        /// </summary>
        [I18NInformation("PowerPack.RFRelayModuleModel", 23064)]
        PowerPackRelayModule868 = 369164545,

        /// <summary>
        /// PowerPack CCO Module
        /// </summary>
        [I18NInformation("PowerPack.RFCCOModuleModel", 24099)]
        RFCCOModule = 369557761,

        /// <summary>
        /// PowerPack CCO Module 868
        /// </summary>
        [I18NInformation("PowerPack.RFCCOModuleModel868MHz", 24099)]
        RFCCOModule868 = 369426689,

        /// <summary>
        /// PowerPack Zero To Ten Module
        /// </summary>
        [I18NInformation("PowerPack.RFZeroToTenModuleModel", 24100)]
        RFZeroToTenModule = 369492225,

        /// <summary>
        /// PowerPack Relay Module 434L
        /// </summary>
        [I18NInformation("PowerPack.RFRelayModuleModel868MHz", 23064)]
        PowerPackRelayModule434L = 369623297,

        /// <summary>
        /// PowerPack Relay Module 865
        /// </summary>
        [I18NInformation("PowerPack.RFRelayModuleModel868MHz", 23064)]
        PowerPackRelayModule865 = 371065089,

        /// <summary>
        /// PowerPack Relay Module 868L
        /// </summary>
        [I18NInformation("PowerPack.RFRelayModuleModel868MHz", 23064)]
        PowerPackRelayModule868L = 370999553,

        /// <summary>
        /// Triathlon Soft Sheer Shade
        /// </summary>
        [I18NInformation("Shades.WirelessTriathlonSoftSheerShade", 24398)]
        QSWirelessTriathlonSoftSheer = 50331650,

        /// <summary>
        /// RadioRA2 Grafik-T Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.GrafikTDimmer", 25301)]
        RadioRA2GrafikTDimmer = 70844673,

        /// <summary>
        /// RadioRA2 Grafik-T Switch
        /// </summary>
        [I18NInformation("RadioRA2.GrafikTSwitch", 25302)]
        RadioRA2GrafikTSwitch = 71041281,

        /// <summary>
        /// RadioRA2 Grafik-T Phase Selectable Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.GrafikTWall2WirePhaseAdaptiveDimmerModel", 27406)]
        RadioRA2GrafikTPhaseSelectableDimmer = 71565569,

        /// <summary>
        /// HomeWorks QS wireless GrafikT Wall Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFWallGrafikTDimmer", 25303)]
        HWQSGrafikTDimmer = 70910209,

        /// <summary>
        /// HomeWorks QS wireless GrafikT Wall Switch
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFWallGrafikTSwitch", 25304)]
        HWQSGrafikTSwitch = 71106817,

        /// <summary>
        /// Grafik T Slider 
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2GrafikTSlider", 25433)]
        GrafikTSlider = 386007297,

        /// <summary>
        /// Palladiom Thermostat 
        /// </summary>
        [I18NInformation("Thermostat.Palladiom_HVAC_Controller", 28733)]
        PalladiomThermostat = 184942849,

        /// <summary>
        /// HomeWorks QS Palladiom Thermostat
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksTempDisplay_HP_Controller", 29311)]
        HWQSPalladiomThermostat = 185008385,

        /// <summary>
        /// HomeWorks GrafikT Slider 
        /// </summary>
        [I18NInformation("RadioRA2.RadioRA2GrafikTSlider", 25433)]
        HWQSGrafikTSlider = 386072833,

        /// <summary>
        /// HomeWorks QS Grafik T ELV Dimmer
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksRFWallGrafikTELVDimmer", 27396)]
        HWQSGrafikTELVDimmer = 71631105,

        /// <summary>
        /// RadioRA2 Grafik-T Hybrid Keypad
        /// </summary>
        [I18NInformation("RadioRA2.GrafikTHybridKeypad", 27876)]
        RadioRA2GrafikTHybridKeypad = 19136769,

        /// <summary>
        /// HWQS Grafik-T Hybrid Keypad
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksGrafikTTTP", 27876)]
        HWQSGrafikTHybridKeypad = 19202305,

        /// <summary>
        /// Generic Processor
        /// </summary>
        GenericProcessor = 134349057,

        /// <summary>
        /// HWQS 2-Link Processor
        /// </summary>
        HWQS2_LinkProcessor = 134873345,

        /// <summary>
        /// HWQS 1-Link Processor
        /// </summary>
        HWQS1_LinkProcessor = 134873601,

        /// <summary>
        /// Quantum 2-Link Processor
        /// </summary>
        Quantum2_LinkProcessor = 134938881,

        /// <summary>
        /// Quantum 1-Link Processor
        /// </summary>
        Quantum1_LinkProcessor = 134939137,

        /// <summary>
        /// GCU 2-Link Processor
        /// </summary>
        GCU2_LinkProcessor = 135004417,

        /// <summary>
        /// GCU 1-Link Processor
        /// </summary>
        GCU1_LinkProcessor = 135004673,

        /// <summary>
        /// MDU 2-Link Processor
        /// </summary>
        MDU2_LinkProcessor = 135069953,

        /// <summary>
        /// MDU 1-Link Processor
        /// </summary>
        MDU1_LinkProcessor = 135070209,

        /// <summary>
        /// HWQS PegasusLink Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSPhoenixProcessor_Link_PL", 33772)]
        HWQS_PegasusLink_PhoenixProcessor = 135266561,

        /// <summary>
        /// HWQS 2-Link Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSPhoenixProcessor_Link_2L", 33762)]
        HWQS_2Link_PhoenixProcessor = 135332097,

        /// <summary>
        /// HWQS 1-Link Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSPhoenixProcessor_Link_1L", 33761)]
        HWQS_1Link_PhoenixProcessor = 135332353,

        /// <summary>
        /// MDU PegasusLink Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQPoProcessor_Link_PL", 33771)]
        MDU_PegasusLink_PhoenixProcessor = 135659777,

        /// <summary>
        /// MDU 2-Link Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQPhoenixProcessor_Link_2L", 33764)]
        MDU_2Link_PhoenixProcessor = 135725313,

        /// <summary>
        /// MDU 1-Link Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQPhoenixProcessor_Link_1L", 33763)]
        MDU_1Link_PhoenixProcessor = 135725569,

        /// <summary>
        /// Quantum PegasusLink Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSUPhoenixProcessor_Link_PL", 33773)]
        Quantum_PegasusLink_PhoenixProcessor = 135397633,

        /// <summary>
        /// Quantum PegasusLink Phoenix Processor-ETSI
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSUPhoenixProcessor_Link_PL", 33773)]
        Quantum_PegasusLink_PhoenixProcessor_ETSI = 135397889,

        /// <summary>
        /// Quantum 2L2E Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSUPhoenixProcessor_2L2E", 33768)]
        Quantum_2L2E_PhoenixProcessor = 135463169,

        /// <summary>
        /// Quantum 2L1E Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSUPhoenixProcessor_2L1E", 33767)]
        Quantum_2L1E_PhoenixProcessor = 135463681,

        /// <summary>
        /// Quantum 1L2E Phoenix Processor/EU
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSUPhoenixProcessor_1L2E", 33766)]
        Quantum_1L2E_PhoenixProcessor = 135463425,

        /// <summary>
        /// Quantum 1L1E Phoenix Processor/EU
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSUPhoenixProcessor_1L1E", 33765)]
        Quantum_1L1E_PhoenixProcessor = 135463937,

        /// <summary>
        /// myRoom 2-Link Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSHospitalityProcessor_Link_2L", 33770)]
        MyRoom_2Link_PhoenixProcessor = 135594241,

        /// <summary>
        /// myRoom 1-Link Phoenix Processor
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksQSHospitalityProcessor_Link_1L", 33769)]
        MyRoom_1Link_PhoenixProcessor = 135594497,

        /// <summary>
        /// myRoom Hotel Integration Appliance
        /// </summary>
        [I18NInformation("HomeWorksQS.MyRoomHotel_Integration_Appliance", 36726)]
        MyRoom_Hotel_Integration_Appliance = 135528705,

        /// <summary>
        /// Janus Processor MyRoom XC
        /// </summary>
        [I18NInformation("Janus.JanusProcessor_MyRoomXC_US", 37268)]
        JanusProcessorMyRoomXC_US = 135921921,

        /// <summary>
        /// Janus Processor MyRoom XC UK/EU
        /// </summary>
        [I18NInformation("Janus.JanusProcessor_MyRoomXC_UKEU", 37269)]
        JanusProcessorMyRoomXC_UK_EU = 135922177,

        /// <summary>
        /// Janus Processor MyRoom XC IN
        /// </summary>
        [I18NInformation("Janus.JanusProcessor_MyRoomXC_IN", 37671)]
        JanusProcessorMyRoomXC_IN = 135922433,

        /// <summary>
        /// Janus Processor MyRoom XC SG
        /// </summary>
        [I18NInformation("Janus.JanusProcessor_MyRoomXC_SG", 37696)]
        JanusProcessorMyRoomXC_SG = 135922689,

        /// <summary>
        /// Janus Processor MyRoom XC Asia
        /// </summary>
        [I18NInformation("Janus.JanusProcessor_MyRoomXC_Asia", 37695)]
        JanusProcessorMyRoomXC_Asia = 135922945,

        /// <summary>
        /// Inline Dimmer
        /// </summary>
        [I18NInformation("RadioRA2.InLineDimmer", 30515)]
        InLineDimmer = 72155393,

        /// <summary>
        /// InlineSwitch (Unused)
        /// </summary>
        [I18NInformation("RadioRA2.InlineSwitch", 30522)]
        InlineSwitch = 72286465,

        /// <summary>
        /// InlineRA2Switch
        /// </summary>
        [I18NInformation("RadioRA2.InlineRA2Switch", 30522)]
        InlineRA2Switch = 72220929,

        /// <summary>
        /// Inline Dimmer RA3 UK
        /// </summary>
        [I18NInformation("RA3.InLineDimmerUK", 30515)]
        InLineRA3DimmerUK = 74055937,

        /// <summary>
        /// InlineSwitch RA3 UK
        /// </summary>
        [I18NInformation("RA3.InLineSwitchUK", 30522)]
        InlineRA3SwitchUK = 74121473,

        /// <summary>
        /// InlineFanControl
        /// </summary>
        [I18NInformation("RadioRA2.InlineFanControl", 36833)]
        InlineFanControlRA3Models = 74187009,

        /// <summary>
        /// Device Id for InlineFanControl
        /// </summary>
        [I18NInformation("RadioRA2.InlineFanControl", 36833)]
        InlineFanControl = 73990401,

        /// <summary>
        /// HomeWorksQS Wired Motor US
        /// </summary>
        [I18NInformation("HomeWorksQS.HomeWorksWiredMotorUS", 19362)]
        DfcHWQSMotorUS = 101908737,

        /// <summary>
        /// Pegasus Chroma Bulb
        /// </summary>
        [I18NInformation("Pegasus.PegasusChromaBulb", 33067)]
        PegasusChromaBulb = 453050625,

        /// <summary>
        /// Pegasus Chroma Linear
        /// </summary>
        [I18NInformation("Pegasus.PegasusChromaBulb", 19362)]
        PegasusChromaLinear = 453116161,

        /// <summary>
        /// Pegasus Chroma Downlight
        /// </summary>
        [I18NInformation("Pegasus.PegasusChromaDownlight", 33066)]
        PegasusChromaDownlight = 453181697,

        /// <summary>
        /// Pegasus Chroma Bulb
        /// </summary>
        [I18NInformation("ModelESN.PegasusChromaBulb", 37151)]
        RobinBulb = 453247233,

        /// <summary>
        /// Tupperware
        /// </summary>
        [I18NInformation("ModelESN.PegasusChromaBulb", 36615)]
        Tupperware = 453378305,

        /// <summary>
        /// Lumaris
        /// </summary>
        [I18NInformation("ModelESN.LumarisIntegration", 37260)]
        Lumaris = 102367489,

        /// <summary>
        /// MultiChannelTapeController
        /// </summary>
        [I18NInformation("ModelESN.MultiChannelTapeController", 36724)]
        MultiChannelTapeController = 102629633,

        /// <summary>
        /// Lumaris Panel
        /// </summary>
        [I18NInformation("ModelESN.LumarisIntegration", 37260)]
        Orvis = 102695169,

        /// <summary>
        /// RF IO
        /// </summary>
        [I18NInformation("models.rfIO.toolboxName")]
        RFIO = 102760705,

        /// <summary>
        /// Robin Trimkit
        /// </summary>
        [I18NInformation("ModelESN.PegasusChromaBulb", 37151)]
        RobinTrimkit = 453443841,

        /// <summary>
        /// RaniaLamp
        /// </summary>
        [I18NInformation("ModelESN.RaniaLampIntegration", 36705)]
        RaniaLamp = 453574913,

        /// <summary>
        /// Lumaris230VA20
        /// </summary>
        [I18NInformation("ModelESN.PegasusChromaBulb", 37151)]
        Lumaris230VA20 = 453640449,

        /// <summary>
        /// Pegasus Green PHY Linear Interface
        /// </summary>
        [I18NInformation("Pegasus.GreenPHYLinearInterface", 33191)]
        PegasusGreenPHYLinearInterface = 101974273,

        /// <summary>
        /// Janus Residential Processor
        /// </summary>
        [I18NInformation("Janus.JanusResidential", 33699)]
        JanusProcessorResidential = 135790849,

        /// <summary>
        /// Janus Commercial Processor
        /// </summary>
        [I18NInformation("Janus.JanusCommercial", 33867)]
        JanusProcessorCommercial = 135856385,

        /// <summary>
        /// Kit Kat Broadcast
        /// </summary>
        [I18NInformation("Janus.KitKatBroadcast", 33668)]
        KitKatBroadcast = 102301953,

        /// <summary>
        /// Janus RA3
        /// </summary>
        [I18NInformation("Janus.JanusRadioRA3", 34150)]
        JanusProcessorRA3 = 135987457,

        /// <summary>
        /// Janus RA3 UK
        /// </summary>
        [I18NInformation("Janus.JanusRadioRA3UK", 34150)]
        JanusProcessorRA3_UK = 135987713,

        /// <summary>
        /// Janus Commercial UK/EU
        /// </summary>
        [I18NInformation("Janus.JanusCommercial", 33867)]
        JanusProcessorCommercial_UK_EU = 135856641,

        /// <summary>
        /// Janus Commercial India
        /// </summary>
        [I18NInformation("Janus.JanusCommercial", 33867)]
        JanusProcessorCommercialIndia = 135856897,

        /// <summary>
        /// Janus Commercial SG
        /// </summary>
        [I18NInformation("Janus.JanusCommercial_SG", 37704)]
        JanusProcessorCommercial_SG = 135857153,

        /// <summary>
        /// Janus Commercial Asia
        /// </summary>
        [I18NInformation("Janus.JanusCommercial_Asia", 37705)]
        JanusProcessorCommercial_Asia = 135857409,

        /// <summary>
        /// Janus Residential UK/EU
        /// </summary>
        [I18NInformation("Janus.JanusResidential", 33699)]
        JanusProcessorResidential_UK_EU = 135791105,

        /// <summary>
        /// Janus Residential India
        /// </summary>
        [I18NInformation("Janus.JanusResidential_IN", 37693)]
        JanusProcessorResidential_IN = 135791361,

        /// <summary>
        /// Janus Residential SG
        /// </summary>
        [I18NInformation("Janus.JanusResidential_SG", 37698)]
        JanusProcessorResidential_SG = 135791617,

        /// <summary>
        /// Janus Residential Asia
        /// </summary>
        [I18NInformation("Janus.JanusResidential_Asia", 37697)]
        JanusProcessorResidential_Asia = 135791873,

        /// <summary>
        /// HWQS PegasusLink Phoenix Processor UK/EU
        /// </summary>
        [I18NInformation(33772)]
        HWQS_PegasusLink_PhoenixProcessor_UK_EU = 135266817,

        /// <summary>
        /// DarterDimmer
        /// </summary>
        [I18NInformation("ModelDarter.DarterWallDimmer", 34600)]
        DarterDimmer = 73269505,

        /// <summary>
        /// DarterSwitch
        /// </summary>
        [I18NInformation("ModelDarter.DarterWallSwitch", 34601)]
        DarterSwitch = 73335041,

        /// <summary>
        /// DarterWirelessKeypad
        /// </summary>
        [I18NInformation("ModelDarter.DarterWirelessKeypad", 34050)]
        DarterKeypad = 19333377,

        /// <summary>
        /// DarterWirelessHybridKeypad
        /// </summary>
        [I18NInformation("ModelDarter.DarterWirelessHybridKeypad", 35293)]
        DarterHybridKeypad = 19464449,

        /// <summary>
        /// Sunnata Fan Control
        /// </summary>
        [I18NInformation("ModelSunnata.SunnataFanControl", 36610)]
        SunnataFanControl = 73859329,

        /// <summary>
        /// Hercules Integrated Controller
        /// </summary>
        [I18NInformation("ModelHercules.HerculesIntegratedController", 34683)]
        [I18NInformation("ModelHercules.HerculesIntegratedController", 34944, TextFlavor.International)]
        HerculesIntegratedController = 371589377,

        /// <summary>
        /// Hercules Integrated Controller with sensor
        /// </summary>
        [I18NInformation("ModelHercules.HerculesIntegratedControllerWithSensor", 34685)]
        [I18NInformation("ModelHercules.HerculesIntegratedControllerWithSensor", 35585, TextFlavor.International)]
        HerculesIntegratedControllerWithSensor = 371654913,

        /// <summary>
        /// Wireless daylight sensor
        /// </summary>
        [I18NInformation("ModelLed.WirelessDaylightSensor", 11027)]
        Wireless_Daylight_Sensor = 101777665,

        /// <summary>
        /// Wireless Occupancy sensor
        /// </summary>
        [I18NInformation("ModelLed.OccupancyTransmitter", 37707), CompatibleDeviceClassTypes(CompatibleDeviceClassType = new[] { DeviceClass .RadioRA2OccupancySensor })]
        OccupancyTransmitter = 402718977,

        /// <summary>
        /// InlineDimmerRA3
        /// </summary>
        [I18NInformation("RadioRA2.InLineDimmer", 30515)]
        InLineDimmerRA3 = 72089857,

        /// <summary>
        /// QSN 0-to-10V Athena Model
        /// </summary>
        [I18NInformation("QSN.QSN010VAthena", 36500)]
        QSNZeroToTenVoltAthena = 154206465,

        /// <summary>
        /// QSN Switching Athena Model
        /// </summary>
        [I18NInformation("QSN.QSNSwitchingAthena", 36501)]
        QSNSwitchingAthena = 154272001,

        /// <summary>
        /// QSN 0-to-10V Residential Model
        /// </summary>
        [I18NInformation("QSN.QSN010VResidential", 36503)]
        QSNZeroToTenVoltResi = 154337537,

        /// <summary>
        /// Basenji Shade Wired Protocol
        /// </summary>
        [I18NInformation("OtherModels.projBasenjiNTADisplayName", 36873)]
        BasenjiShade = 51708161,

        /// <summary>
        /// Athena Interface for LEGACY panel
        /// </summary>
        [I18NInformation("OtherModels.AthenaInterfaceForLegacyPanel", 36960)]
        AthenaInterfaceForLegacyPanel = 102498561,

        /// <summary>
        /// HomeWorks Interface for LEGACY panel
        /// </summary>
        [I18NInformation("OtherModels.HomeworksInterfaceForLegacyPanel", 36961)]
        HomeworksInterfaceForLegacyPanel = 102564097,

        /// <summary>
        /// Dynamic keypad
        /// </summary>
        [I18NInformation("Lighting.BelridorDynamic", 12512)]
        BelridorDynamic = 453509377,

        /// <summary>
        /// Viertie keypad
        /// </summary>
        [I18NInformation("QS.QSViertiKeypad", 11559)]
        ViertiKeypad = 19726593,

        /// <summary>
        /// Viertie hybrid keypad
        /// </summary>
        [I18NInformation("QS.QSViertieHybridKeypad", 37283)]
        ViertiHybridKeypad = 19595521,

        /// <summary>
        /// Viertie hybrid switch
        /// </summary>
        [I18NInformation("QS.QSViertieHybridSwitch", 37312)]
        ViertiHybridSwitch = 19792129,

        /// <summary>
        /// QSN Switching Athena PWM Model
        /// </summary>
        [I18NInformation("QSN.QSNZeroToTenVoltSwitchingAthenaPWM", 37538)]
        QSNAthenaSwitchingPWM = 154403073,

        /// <summary>
        /// QSN Switching Resi Pwm Model
        /// </summary>
        [I18NInformation("QSN.QSNZeroToTenVoltSwitchingResidentialPWM", 37538)]
        QSNResiSwitchingPWM = 154468609,

        /// <summary>
        /// Hardwire Controller via AmbuLON
        /// </summary>
        [I18NInformation("Hardware.CoastalSourceControllerViaAmbuLON", 37667)]
        CoastalSourceViaNode = 84345089,

        /// <summary>
        /// QS US Adaptive 5A / 100A
        /// </summary>
        [I18NInformation("DFC.DFCAdaptive5A", 18459)]
        DfcAdaptive5A100 = 154536961,

        /// <summary>
        /// Daylight Transmitter
        /// </summary>
        [I18NInformation("ModelLed.DaylightTransmitter", 37733)]
        DaylightTransmitter = 402784513,

        /// <summary>
        /// Line Powered Pico 2B
        /// </summary>
        [I18NInformation("RadioRA2.PICOseeTouchKeypad", 12879, TextFlavor.Residential, 9207)]
        LinePoweredPico2B = 469827841,

        /// <summary>
        /// Line Powered Pico 2B for Russian hotels
        /// </summary>
        [I18NInformation("RadioRA2.PICOseeTouchKeypad", 12879, TextFlavor.Residential, 9207)]
        LinePoweredPico2BRL = 469893377,

        /// <summary>
        /// Line Powered Pico 3B for Russian hotels
        /// </summary>
        [I18NInformation("RadioRA2.PICOseeTouchKeypad", 12879, TextFlavor.Residential, 9207)]
        LinePoweredPico3BRL = 469958913,

        // The members that the catalogue (036) names.
        DaliPanelControl = 469958914,
        DaliPanelEmergency = 469958915,
        DeviceClass_5aTQ = 469958916,
        DualRoomProcessor = 469958917,
        Panel0to10VoltPowerSupply = 469958918,
        QSGrafik_3_in_1_Plus_1_Slot_DCL = 469958919,
        SingleRoomProcessor = 469958920,
        TwoChannelZigBeeLightEngine = 469958921,
        OneChannelZigBeeLightEngine = 469958922,
        OneChannel0To10VoltZigBeeLightEngine = 469958923,
        MaestroColorChangeSwitch = 469958924,
        // members named by 007, written here; numbers not in the first commit
        Undefined = 469958925,
        IPSwitch = 469958926,
        None = 469958927,
        HVAC_CONTROLLER_PALLADIOM_THERMOSTAT = 469958928,
        PalladiomSetbackThermostat = 469958929,
        PicoNiova = 469958930,
        PicoSkySense = 469958931,
        RadioRaPico = 469958932,
        OccupancySkySenseEyeSensor = 469958933,
        Radio001PBusKeypad = 469958934,
        ConnectedBridgeKeypad = 469958935,
        QSCentrallyPoweredPico = 469958936,
        RadioPowrSavrSevenButtonKeypad = 469958937,
        ConnexionCentrallyPoweredPico = 469958938,
        BlueTooth = 469958939,
        PDPalladiomFcuBacIl = 469958940,
        ThermostatPalladiom = 469958941,
        VirtualKeypad = 469958942,
        InstaTouch = 469958943,
        QsKeypadSquare = 469958944,
        QsKeypadSquareStaggered = 469958945,
        ColdInkButtonPhantomKeypad = 469958946,
        Mastervolt3CtrlSource = 469958947,
        IPSwitchingModule = 469958948,
        IPSwitchingModule2_0 = 469958949,
        IPSwitchingModule4Ch2_0 = 469958950,
        IPSwitchingModule4Ch_2_0Low_Latency = 469958951,
        QsIPModule = 469958952,
        ControlCenterCSDimmer = 469958953,
        ControlCenterHWQsRelay = 469958954,
        ControlCenterMasterVolt = 469958955,
        ControlCenterHDPlusDimmer = 469958956,
        ControlCenterHWQsDimmer = 469958957,
        CA_16_Ch_Dimming_Control_Station_Unit = 469958958,
        ControlCenterHWQsAddOn = 469958959,
        Monitoring_Controller_For_16_Ch_Dimming_Unit = 469958960,
        CA_16_Ch_Dimming_AddOn_Unit = 469958961,
        ControlCenterHWQsNlvDimmer = 469958962,
        Unspecified = 469958963,
        GrafikKeypadWireless = 469958964,
        QuantumRemote = 469958965,
        QuantumDimmerRemote = 469958966,
        QuantumSwitchRemote = 469958967,
        SwitchPRORemote = 469958968,
        DimmerPRORemote = 469958969,
        MyRoomPalladiomThermostat = 469958970,
        MAJ_BackstagePlus = 469958971,
        Contractor_BackstagePlus = 469958972,
        PowerEntry = 469958973,
        BatteryBackup = 469958974,
        MaestroWirelessBridge = 469958975,
        MaestroWirelessHybridHub = 469958976,
        LEDDimmer = 469958977,
        LED3DimmerMFD = 469958978,
        ZeroToTenVoltDimmer = 469958979,
        JunctionBox = 469958980,
        TemperatureControlUnit = 469958981,
        WiredPhaseAdaptiveDimmer = 469958982,
        WiredNeutralDimmer = 469958983,
        WiredElvDimmer = 469958984,
        QsDinQuantumDevice = 469958985,
        QSSwitchLegController = 469958986,
        DinRailPowerModule = 469958987,
        DinRailPowerModuleDual = 469958988,
        QSInterfaceModule = 469958989,
        QSLoadController = 469958990,
        QSGalleryEco = 469958991,
        BELRIDOR_LIGHTING_SWITCH = 469958992,
        BELRIDOR_AREA_LIGHTING_LV_CONTROLLER_DEVICE = 469958993,
        OmniOrUniversalDXThermostat = 469958994,
        Sensor = 469958995,
        ShadeRepeaterControlCCOPlugin = 469958996,
        ShadeRepeaterControlCCORTG = 469958997,
        ShadeRepeaterControlWLHWRTG = 469958998,
        ViveHybrid86Node = 469958999,
        ViveMRP = 469959000,
        DeviceClass_KA = 469959001,
        DeviceClass_G5_GRAFIKEYE = 469959002,
        THERMOSTAT = 469959003,
        GenericVirtualButton = 469959004,
        BELRIDOR_ESN_ECO_BWU_108 = 469959005,
        BELRIDOR_ESN_ECO_BWU_112 = 469959006,
        // members named by 007, written here; numbers not in the first commit
        DimmingSwitch = 469959007,
        Palladiom = 469959008,
        ControlStation_CCD_ENTRY = 469959009,
        ControlStation_DD_SENSOR = 469959010,
        Vive_Device_Light_Sensor = 469959011,
        WallboxInterface = 469959012,
        GrafikEye = 469959013,
        ControlStationPicoModularSingleGang = 469959014,
        Slider = 469959015,
        QSWS4Channels = 469959016,
        SerialBus = 469959017,
        WDW = 469959018,
        EcosystemDriver = 469959019,
        MA_CaseAssembly = 469959020,
        GraffikTELVDimmableDevice = 469959021,
        D8RSVikingDevice = 469959022,
        D8PSVikingDevice = 469959023,
        DeviceClassTypeHybridLocalLoadKeypad = 469959024,
        DeviceClassTypeRA2MainRepeater = 469959025,
        QSIOShade = 469959026,
        QSGECO = 469959027,
        PowerSupplyDevice = 469959028,
        ShadePowerSupply = 469959029,
        GreenMotionSensor = 469959030,
        EchoPlusHybrid = 469959031,
        HybridKeypad = 469959032,
        ControlSeetouchWallControlDesignPro = 469959033,
        SwitchedLegProcessor = 469959034,
        DEVICE_CLASS_DMX_INTERFACE = 469959035,
        StandardGrafikE4Keypad = 469959036,
        R8 = 469959037,
        DRP = 469959038,
        QuantumStandard = 469959039,
        HwqsFrontPanelLca3HwqsLcWallstationPanel = 469959040,
        HwqsIoDevice = 469959041,
        ControlStationDevice_Type_WiredWall = 469959042,
        LomasPlus = 469959043,
        LomasPlusFat = 469959044,
        DrpController = 469959045,
        ShadeEnclosureDevice = 469959046,
        SmartbridgePro = 469959047,
        SmartbridgeProWithPowerSupplyPlugIn = 469959048,
        Smart_DIN_Enclosure = 469959049,
        // members named by 007, written here; numbers not in the first commit
        QSHub = 469959050,
        POLHubProc = 469959051,
        QSNEcosystemProcessor = 469959052,
        LightingProcessor_l_Series = 469959053,
        OmnistatControlConsole = 469959054,
        QS4TNhekM03 = 469959055,
        QS4TNoSwStl_a_Series = 469959056,
        QS4TNoSwStlM03 = 469959057,
        QS4TNhek_l_Series = 469959058,
        IPGateway = 469959059,
        CWGateway = 469959060,
        WGW = 469959061,
        QS4TNoSw = 469959062,
        // members named by 007, written here; numbers not in the first commit
        TenGangWhVarAlztPhantom = 469959063,
        // members named by 007, written here; numbers not in the first commit
        HybridRA3 = 469959064,
        AnalogHighVoltageControlStation = 469959065,
        // named by 007 (ButtonGroup, as DeviceClassInfo.Identifiers.CCAD), written here; number not in the first commit
        CCAD = 469959066,
        // named by 058, written here; numbers not in the first commit
        ControlyteBluetoothGen1 = 469959067,
        ControlyteBluetoothGen2 = 469959068,
        ControlyteGen1 = 469959069,
        ControlyteGen2 = 469959070,
        WirelessWallStationDimmingDevice = 469959071,
        WirelessWallStationNonDimmingDevice = 469959072,
        // named by 021's control-station display; numbers not in the first commit
        MS_START22 = 469959073,
        NON_SIGNIA_CCI_8_BUT = 469959074,
        NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WBLUE_KD = 469959075,
        NON_SIGNIA_MODULAR_4_OR_6_BUTTON_DECORA_WO_BLUE_KD = 469959076,
        NON_SIGNIA_MODULAR_4_OR_6_BUTTON_OPENING_EURO_WBLUE_KD = 469959077,
        NON_SIGNIA_WALLSTATION_8_BUTTON_2_3 = 469959078,
        NON_SIGNIA_WALLSTATION_8_BUTTON_OPENING_STANDARD = 469959079,
        PICOCA_2_1_B = 469959080,
        PICOCA_2_4_BUT = 469959081,
        PICOCA_4_2_B = 469959082,
        PICOCA_4_2_B_X2 = 469959083,
        PICOCA_KPPRO = 469959084,
        QSWS_BUTTON = 469959085,
        RADIO_POWR_SAVR_7 = 469959086,
        SEETOUCH_4 = 469959087,
        STNZA_5_BUTTON_DENION = 469959088,
        STNZA_8BTN_BELRIDOR = 469959089,
        STNZA_8_BUTTON_DENION = 469959090,
        TABLET_GRAFIKEYE = 469959091,
        UC_GRAFIKEYE_10SW = 469959092,
        UC_GRAFIKEYE_2SW = 469959093,
        WS_STANZA_6_BUTTON_EURO = 469959094,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        A0V0To10VDimmer = 469959095,
        ASDaliKeypad = 469959096,
        ArchitecturalLoadAdapter = 469959097,
        Audio = 469959098,
        AudioTabletop = 469959099,
        AuxiliaryRepeater_0502_0101 = 469959100,
        Box = 469959101,
        CLASS_C_PICO_ENABLED = 469959102,
        CLASS_C_PLUG_IN_PICO_ENABLED = 469959103,
        CabinetPanelOutput = 469959104,
        ClearConnect12ChannelClass = 469959105,
        ClearConnect6ChannelClass = 469959106,
        ControlStationAssignableAsThermostat = 469959107,
        ControlStationNoSensor = 469959108,
        ControlStationWithSensor = 469959109,
        Countertop = 469959110,
        DEVICE_CLASS_PALLADIOM_ADV_WIRELESS_OCCUPANCY_SENSORS = 469959111,
        DEVICE_CLASS_PALLADIOM_STD_WIRELESS_OCCUPANCY_SENSORS = 469959112,
        DEVICE_CLASS_QP2_DIN_RAIL_DIMMING_MODULE = 469959113,
        DEVICE_CLASS_QP2_DIN_RAIL_NON_DIMMING_MODULE = 469959114,
        DEVICE_CLASS_QP2_DIN_RAIL_SOLA_DRIVER = 469959115,
        DEVICE_CLASS_QUANTUM_DIN_RAIL_DIMMING_MODULE = 469959116,
        DEVICE_CLASS_QUANTUM_DIN_RAIL_NON_DIMMING_MODULE = 469959117,
        DEVICE_CLASS_QUANTUM_DIN_RAIL_SOLA_DRIVER = 469959118,
        DEVICE_CLASS_QUANTUM_DIN_RAIL_TEMPERATURE_SENSOR = 469959119,
        DINRailPanelDimmingOutput = 469959120,
        DINRailPanelRelayOutput = 469959121,
        DaliControlMount = 469959122,
        DeviceClassPowerMeterQSMain = 469959123,
        DigitalSystemGraphicContactClosureInput = 469959124,
        DigitalSystemKeypad = 469959125,
        DistributionPanel = 469959126,
        ESNBallastDecoderDimmerOutput = 469959127,
        ESNCabinetPanelOutput = 469959128,
        ESNDINRailPanelRelayOutput = 469959129,
        ESNDaliDecoderOutput = 469959130,
        ESNDinRailPanelOutput = 469959131,
        ESNECOPanelOutput = 469959132,
        ESNGateway = 469959133,
        ESNLivingDesignPanelOutput = 469959134,
        ESNMyRoomPanelOutput = 469959135,
        ESNPanelOutput = 469959136,
        ESNProjectModePanelOutput = 469959137,
        ESNQSWAccessoryPanelOutput = 469959138,
        ESNQuantumPanelOutput = 469959139,
        ESNSWCabinetPanelOutput = 469959140,
        EZLoadAdapter = 469959141,
        EcosystemStationUnidirectionalSerialKeypad = 469959142,
        EflLoadAdapter = 469959143,
        GRX3PKClassOneNamedRelay = 469959144,
        GRX3PKClassOneOptRelay = 469959145,
        GRX3PKClassOneRelay = 469959146,
        GRX3PKClassTwoNamedRelay = 469959147,
        GRX3PKClassTwoOptRelay = 469959148,
        GRX3PKClassTwoRelay = 469959149,
        GRX3PKGRP = 469959150,
        Grafik3PKClassOneOptRelay = 469959151,
        Grafik3PKClassOneOptRelaySupportPC = 469959152,
        Grafik3PKClassOneRelay = 469959153,
        Grafik3PKClassOneRelaySupportPC = 469959154,
        Grafik3PKClassTwoOptRelay = 469959155,
        Grafik3PKClassTwoOptRelaySupportPC = 469959156,
        Grafik3PKClassTwoRelay = 469959157,
        Grafik3PKClassTwoRelaySupportPC = 469959158,
        Grafik3PKGroupedSwitch = 469959159,
        GrafikT = 469959160,
        GrafikTDimmer = 469959161,
        GrafikTFanController = 469959162,
        GrafikTHybridKeypad = 469959163,
        GrafikTSwitch = 469959164,
        GrafikT_OneZone = 469959165,
        GrafikT_TwoZone = 469959166,
        Grafik_T = 469959167,
        GreenMode = 469959168,
        HQPXEGUIProcessor = 469959169,
        HVACOutput = 469959170,
        HVAC_CONTROLLER_1 = 469959171,
        HWQSRP2DaylightSupplementalRelayPicoDeviceClass = 469959172,
        HiDBIBallast = 469959173,
        HomeownerControlStationDevice = 469959174,
        HomeworksIllumination = 469959175,
        HybridLoadAdapter = 469959176,
        HybridSeeTouchKeypad = 469959177,
        IndustrialGrafikTDimmerInterface = 469959178,
        InlineSensor = 469959179,
        IntegratorWallStation = 469959180,
        InterfaceSeetlDeviceClass = 469959181,
        InternetServer = 469959182,
        Invalid = 469959183,
        Keyboard = 469959184,
        Keypad = 469959185,
        LLESN = 469959186,
        LUTEIPWX24H_PAD = 469959187,
        LUTEIPWX24H_PAD_STEP = 469959188,
        LUTEIPWX24H_PAD_TRIAC = 469959189,
        LUTEIPWX24H_SHD_TRIAC = 469959190,
        LUTEIPWX24L_PAD = 469959191,
        LUTEIPWX24L_PAD_TRIAC = 469959192,
        LUTEIPWX24L_SHD_TRIAC = 469959193,
        LUTEIPetal = 469959194,
        LUTEIRFC_53 = 469959195,
        LUTELI = 469959196,
        LUTESN = 469959197,
        LUTIECO = 469959198,
        LUTIGSM = 469959199,
        LegacyLoadAdapter = 469959200,
        LegacyWiredDimmer = 469959201,
        LinkPowerDistributionPanel = 469959202,
        LivingDesighnPanelOutput = 469959203,
        Load = 469959204,
        MECH_MTRZD_SHADE_CTRL = 469959205,
        MPSWDuplex = 469959206,
        MPSWStandard = 469959207,
        MyRoomPanelOutput = 469959208,
        OblaniaWordWallAdapterController = 469959209,
        OffGridSystemControllerClass = 469959210,
        OnsiteWandLNK = 469959211,
        OokIPBridgeClass = 469959212,
        PRISM_VRCC_DEVICE = 469959213,
        PROPRIETARY_PICO_ENABLED = 469959214,
        PanelInput = 469959215,
        PanelPowerAndHWgateway = 469959216,
        PlaceAssistBase = 469959217,
        Plugin = 469959218,
        Plugin_SwitchControlled = 469959219,
        PowerPackLoadAdcapter = 469959220,
        Powpak = 469959221,
        Powpak_COM_AllHouse = 469959222,
        Powpak_COM_Hospitality = 469959223,
        Powpak_ELV_AllHouse = 469959224,
        Powpak_ELV_Hospitality = 469959225,
        Powpak_NonDimmable = 469959226,
        Powpak_SwitchControlled = 469959227,
        Powpak_SwitchControlled_TenVolts = 469959228,
        ProcessorAccessoryDali104Default = 469959229,
        ProcessorAccessoryDali208Default = 469959230,
        ProcessorAccessoryDali208Emergency = 469959231,
        QSCustomKeypad = 469959232,
        QSDigitalElvBallast = 469959233,
        QSDigitalElvBallastTriPak = 469959234,
        QuantumCabinetPanelOutput = 469959235,
        QuantumDINRailPanelOutput = 469959236,
        QuantumOutput = 469959237,
        QuantumPanelOutput = 469959238,
        RA3OblaniaSystemsInterfacedDevice = 469959239,
        RADIORA3_WALLBOX_PROCESSOR = 469959240,
        RX1VisorControlInterfaceClass = 469959241,
        Ra3ExpHrSeeTemp = 469959242,
        RadioRA3CustomKeypad = 469959243,
        RadioRA3DeviceClassForSeeTempGT = 469959244,
        RadioRa2GrafikT = 469959245,
        RadioRa3ExpSeeTemp = 469959246,
        Ray6Interface = 469959247,
        RelayPackOutput = 469959248,
        RingerBox = 469959249,
        RkvPaddle = 469959250,
        RxWWC = 469959251,
        RxWWCExternalKeypad = 469959252,
        SCBMA_TOB = 469959253,
        SEE_TOUCH = 469959254,
        SEE_TOUCH_THERMOSTAT = 469959255,
        SerenaEyeHorizontalShadeControl = 469959256,
        Shade4ButtonAnd2ButtonPico = 469959257,
        Shade4ButtonPico = 469959258,
        ShuntGroupDistributionPanel = 469959259,
        Standard16ChannelClass = 469959260,
        SunnataScene = 469959261,
        SurfaceMountPanelOutput = 469959262,
        SwitchKeypad = 469959263,
        SystemPico = 469959264,
        Temperature = 469959265,
        TemperatureSeeTouchKeypad = 469959266,
        TemperatureSeeTouchTabletop = 469959267,
        TemperatureSensor = 469959268,
        ThermostatHvac = 469959269,
        TouchScreenCCL = 469959270,
        TouchScreenDaliHWq = 469959271,
        UniversalDaliWithDcpsi = 469959272,
        UniversalEsnDali = 469959273,
        UniversalEsnDaliWithDcpsi = 469959274,
        UnknownDummySensor = 469959275,
        V01101Adapter = 469959276,
        VariableFrequencyDriveInterface = 469959277,
        WordWallAdapterControllerDevice = 469959278,
        WordWallAdapterControllerExternalWallStationDevice = 469959279,
        // named by 016's KeypadButtonMockObject; numbers not in the first commit
        Stanley = 469959280,
        PJ2_2BRLDWH = 469959281,
        Pico_BTRT_2Button = 469959282,
        PJ2_2BRLWH = 469959283,
        Pico_BTRT_2Button_WLD = 469959284,
        Pico_BTRT_3Button_RRWithRemote = 469959285,
        // named by 058's DualUpRightConnectionLineCreator; number not in the first commit
        GQSTB = 469959286,
        // named by 018, written here; numbers not in the first commit
        Apc = 469959287,
        Apcr = 469959288,
        Avena = 469959289,
        Cgrev = 469959290,
        DC0IF3_DTSAPCL = 469959291,
        DC0IF3_DTSCL = 469959292,
        DC0IF3_MLV1 = 469959293,
        DCS_2520 = 469959294,
        DCS_MLV = 469959295,
        DCSv = 469959296,
        DCT = 469959297,
        DCcc = 469959298,
        DCccr = 469959299,
        DCsw = 469959300,
        DCswop = 469959301,
        DFCEleven0to10 = 469959302,
        DFC_1_10V_ESN = 469959303,
        DFC_2_0_10V_ESN = 469959304,
        DFC_2_0_10_RS485_ESNHT = 469959305,
        DFC_2_1_10_ESN = 469959306,
        DFC_4_0_10V_ESN = 469959307,
        DFC_4_1_10V_RS485 = 469959308,
        DFC_EIGHT_ADAPTIVE_1A = 469959309,
        DFC_EIGHT_ADAPTIVE_5A = 469959310,
        DFC_ESN_QSWitching8A = 469959311,
        DFC_ESN_QS_5A = 469959312,
        DFC_ESN_Switching = 469959313,
        DFC_ESN_Switching_2CH = 469959314,
        DFC_HOSPITALITY_TRI = 469959315,
        DFC_LIGHTING = 469959316,
        DFC_TWELVE_INPUT_FIVE_SWITCH = 469959317,
        DFC_TWELVE_INPUT_LIGHTING = 469959318,
        DFC_TWELVE_INPUT_ONE_SWITCH = 469959319,
        Dc0IF3_AuxRepeater = 469959320,
        Dc0IF3_AuxWirelessRepeater = 469959321,
        Dc0IF3_HybridAuxRepeater = 469959322,
        Dc0IF3_Repeater = 469959323,
        Dc0_Avena = 469959324,
        DcDaylight = 469959325,
        DcDimmer = 469959326,
        DcEsnEcoSystemModule = 469959327,
        DcEsnEcoSystemSwitchModule = 469959328,
        DcHvacController = 469959329,
        DcHvacControllerRf = 469959330,
        DcKeypad = 469959331,
        DcKeypad10 = 469959332,
        DcKeypad11 = 469959333,
        DcKeypad12 = 469959334,
        DcKeypad13 = 469959335,
        DcKeypad14 = 469959336,
        DcKeypad15 = 469959337,
        DcKeypad16 = 469959338,
        DcKeypad17 = 469959339,
        DcKeypad2 = 469959340,
        DcKeypad3 = 469959341,
        DcKeypad4 = 469959342,
        DcKeypad5 = 469959343,
        DcKeypad6 = 469959344,
        DcKeypad7 = 469959345,
        DcKeypad8 = 469959346,
        DcKeypad9 = 469959347,
        DcOptoLink = 469959348,
        DcTcp = 469959349,
        ESNT = 469959350,
        HalfCgrev = 469959351,
        HalfPowerModuleCGREL = 469959352,
        Hercules = 469959353,
        HerculesIntegratedRfOnly = 469959354,
        IF3_BladeEye = 469959355,
        IF3_Eye = 469959356,
        IF3_ShadeEye = 469959357,
        LQSE4S20_ECOSYSTEM = 469959358,
        PowerModuleCGREV = 469959359,
        Pwd_01010101 = 469959360,
        Pwd_01020101 = 469959361,
        Pwd_01030101 = 469959362,
        Pwd_01080101 = 469959363,
        Pwd_010C0101 = 469959364,
        Pwd_01160101 = 469959365,
        Pwd_01170101 = 469959366,
        Pwd_01180101 = 469959367,
        Pwd_011A0101 = 469959368,
        Pwd_011C0101 = 469959369,
        Pwd_02010101 = 469959370,
        Pwd_02020101 = 469959371,
        Pwd_02030101 = 469959372,
        Pwd_02040101 = 469959373,
        Pwd_02060101 = 469959374,
        Pwd_02070101 = 469959375,
        Pwd_05010101 = 469959376,
        Pwd_05020101 = 469959377,
        Pwd_05040101 = 469959378,
        Pwd_0B010101 = 469959379,
        Pwd_0B050101 = 469959380,
        QSN4S20 = 469959381,
        QSN4S20BEST = 469959382,
        QSN4S20_ECOSYSTEM = 469959383,
        QSN4S20_UV = 469959384,
        Set_18020101 = 469959385,
        SingleECO_DFC = 469959386,
        UniversalESNDaliLarge = 469959387,
        UniversalESNDaliSmall = 469959388,
        // members named by 047, written here; numbers not in the first commit
        ControlStationDevice_CCO = 469959389,
        DFC_EcosystemMaintainedDriver = 469959390,
        DFC_EcosystemMaintainedDriver_ForCoDali = 469959391,
        DFC_EcosystemMaintainedDriver_RGB = 469959392,
        DMXUnivereseBealite = 469959393,
        DaliDimmingModule = 469959394,
        DaliHandHeldRemote = 469959395,
        DaliQsSwitch = 469959396,
        DfcEco20 = 469959397,
        DfcEco24 = 469959398,
        DfcEco32 = 469959399,
        DfcEco45 = 469959400,
        DfcEco8 = 469959401,
        DimmerType36 = 469959402,
        DimmerType37 = 469959403,
        DimmerType97 = 469959404,
        DimmerType98 = 469959405,
        Ecosystem_QS4DCL = 469959406,
        Ecosystem_QS4U = 469959407,
        Ecosystem_QS8DCL = 469959408,
        Ecosystem_QS8U = 469959409,
        EnclosureClearAluminum2Inch = 469959410,
        EnclosureClearAluminum3Inch = 469959411,
        EnclosureClearAluminum4Inch = 469959412,
        EnclosureDigitalMobilityController = 469959413,
        EnclosureIShadeHub = 469959414,
        EnclosureQsnqcPlate = 469959415,
        EnclosureQspKeypad = 469959416,
        EnclosureQspSingleFinToggle = 469959417,
        EnclosureQspSingleToggle = 469959418,
        EnclosureQspTriFinToggle = 469959419,
        EnclosureQspTwinPlugToggle = 469959420,
        EnclosureQspTwinToggle = 469959421,
        EnclosureSingleFinToggle = 469959422,
        EnclosureSingleMWFV = 469959423,
        EnclosureSingleToggle = 469959424,
        EnclosureTriFinToggle = 469959425,
        EnclosureTwinFinToggle = 469959426,
        EnclosureTwinPlugToggle = 469959427,
        EnclosureTwinToggle = 469959428,
        EnclosureWhite2Inch = 469959429,
        EnclosureWhite3Inch = 469959430,
        EnclosureWhite4Inch = 469959431,
        GRAFIKEye3BtnPidEnabled = 469959432,
        GRAFIKEyeInlineAccessoryELVofXQ2Btn = 469959433,
        GRAFIKEyeInlineAccessoryELVofXQ8Btn = 469959434,
        GRAFIKEyeInlineAccessoryEveningLVQ2Btn = 469959435,
        GRAFIKEyeInlineAccessoryEveningLVQ8Btn = 469959436,
        GRAFIKEyeInlineAccessoryEveningMLMXQ2Btn = 469959437,
        GRAFIKEyeInlineAccessoryEveningMLMXQ8Btn = 469959438,
        GRAFIKEyeInlineAccessoryFluorescentMLVofXQ2Btn = 469959439,
        GRAFIKEyeInlineAccessoryTokuden26202605ProQ2Btn = 469959440,
        GRAFIKEyeInlineAccessoryTokuden26202605ProQ8Btn = 469959441,
        GRAFIKEyeInlineAccessoryTokuden26202605Q2Btn = 469959442,
        GRAFIKEyeInlineAccessoryTokuden26202605Q8Btn = 469959443,
        GRAFIKEyeInlineAccessoryTokuden26202605VPQ2Btn = 469959444,
        GRAFIKEyeInlineAccessoryTokuden26202605VPQ8Btn = 469959445,
        GRAFIKEyeInlineAccessoryURTQ8Btn = 469959446,
        GRAFIKEyeInlineAccessoryURTofXQ2Btn = 469959447,
        GRAFIKEyeQS2Btn = 469959448,
        GRAFIK_EYE_4CHANNEL_MODULE = 469959449,
        GREEN_MODE_SELECT = 469959450,
        GRX = 469959451,
        General2WDali = 469959452,
        GrafikEyeSwitchStationWired = 469959453,
        GrafikEyeSwitchStationWireless = 469959454,
        HandheldRemotePowerPack = 469959455,
        Haptiq = 469959456,
        HerculesCausticFlexProcessSer = 469959457,
        HomeWorksQSBallast = 469959458,
        HomeWorksQSPowPak = 469959459,
        HomeworksContactClosureSwitchStation = 469959460,
        HomeworksEmergencyLightingBrightnessInterface = 469959461,
        HomeworksEmergencyLightingContactClosureBrightnessInterface = 469959462,
        HomeworksQSPMSwitchStation = 469959463,
        HomeworksQSWallMountedSwitchStation = 469959464,
        HvacType01 = 469959465,
        HvacType02 = 469959466,
        HvacType04 = 469959467,
        HvacType05 = 469959468,
        HybridLoadControl = 469959469,
        IECDaliLogic = 469959470,
        Integration = 469959471,
        KeypadType02 = 469959472,
        KeypadType03 = 469959473,
        KeypadType04 = 469959474,
        KeypadType08 = 469959475,
        KeypadType10 = 469959476,
        KeypadType11 = 469959477,
        KeypadType12 = 469959478,
        KeypadType14 = 469959479,
        KeypadType15 = 469959480,
        KeypadType16 = 469959481,
        KeypadType17 = 469959482,
        KeypadType19 = 469959483,
        KeypadType21 = 469959484,
        KeypadType23 = 469959485,
        KeypadType27 = 469959486,
        KeypadType28 = 469959487,
        KeypadType29 = 469959488,
        KeypadType30 = 469959489,
        KeypadType33 = 469959490,
        KeypadType39 = 469959491,
        KeypadType40 = 469959492,
        KeypadType41 = 469959493,
        KeypadType42 = 469959494,
        KeypadType43 = 469959495,
        KeypadType44 = 469959496,
        KeypadType45 = 469959497,
        KeypadType46 = 469959498,
        KeypadType47 = 469959499,
        KeypadType48 = 469959500,
        KeypadType49 = 469959501,
        KeypadType50 = 469959502,
        KeypadType51 = 469959503,
        KeypadType52 = 469959504,
        KeypadType53 = 469959505,
        KeypadType54 = 469959506,
        LPDAEngravableDevice = 469959507,
        M1AC1 = 469959508,
        M1ACS3full1 = 469959509,
        MRF484 = 469959510,
        MaiNetPower = 469959511,
        MainetTemplateProject = 469959512,
        MotorizationInteriorShadeClass = 469959513,
        MotorizationInteriorWithTiltShadeClass = 469959514,
        NoValidClassType = 469959515,
        NoneOrAnyRoomControl = 469959516,
        OccupancyVacancySensor = 469959517,
        PHANTOM_DPM_5_BUTTON_LIGHTING_TABLETOP_GRAPHITE = 469959518,
        PHANTOM_DPM_5_BUTTON_LIGHTING_TABLETOP_WHITE = 469959519,
        PHANTOM_DPM_5_BUTTON_LIGHTING_WALLMOUNT_ALMOND = 469959520,
        PHANTOM_DPM_5_BUTTON_LIGHTING_WALLMOUNT_GRAPHITE = 469959521,
        PHANTOM_DPM_5_BUTTON_LIGHTING_WALLMOUNT_WHITE = 469959522,
        PHANTOM_DPM_5_BUTTON_SHADE_TABLETOP_GRAPHITE = 469959523,
        PHANTOM_DPM_5_BUTTON_SHADE_TABLETOP_WHITE = 469959524,
        PHANTOM_DPM_5_BUTTON_SHADE_WALLMOUNT_ALMOND = 469959525,
        PHANTOM_DPM_5_BUTTON_SHADE_WALLMOUNT_GRAPHITE = 469959526,
        PHANTOM_DPM_5_BUTTON_SHADE_WALLMOUNT_WHITE = 469959527,
        PHANTOM_DPM_8_BUTTON_COMPLEX_LIGHTING_TABLETOP_GRAPHITE = 469959528,
        PHANTOM_DPM_8_BUTTON_COMPLEX_LIGHTING_TABLETOP_WHITE = 469959529,
        PHANTOM_DPM_8_BUTTON_COMPLEX_SHADE_TABLETOP_GRAPHITE = 469959530,
        PHANTOM_DPM_8_BUTTON_COMPLEX_SHADE_TABLETOP_WHITE = 469959531,
        PHANTOM_DPM_8_BUTTON_LIGHTING_TABLETOP_GRAPHITE = 469959532,
        PHANTOM_DPM_8_BUTTON_LIGHTING_TABLETOP_WHITE = 469959533,
        PHANTOM_DPM_8_BUTTON_SHADE_TABLETOP_GRAPHITE = 469959534,
        PHANTOM_DPM_8_BUTTON_SHADE_TABLETOP_WHITE = 469959535,
        PlugInModuleType04 = 469959536,
        PlugInModuleType06 = 469959537,
        QEDStu = 469959538,
        QSDPM_5_BUTTON_TABLETOP_REMOTE_BLACK = 469959539,
        QSDPM_5_BUTTON_TABLETOP_REMOTE_WHITE = 469959540,
        QSDPM_Gen_3_TASK_REMOTE = 469959541,
        QSWhisperInterface = 469959542,
        QS_DPM_5_BUTTON_LIGHTING_WALL_MOUNT_REMOTE = 469959543,
        QS_IntegratedWorkstationDevice_ForDali = 469959544,
        QsWirelessHybridKeypadSeeTouch = 469959545,
        QsWirelessHybridLargeKeypadSeeTouch = 469959546,
        QsWirelessHybridSmallKeypadSeeTouch = 469959547,
        RA3SignalNetworkSwitch = 469959548,
        RC_ECO_6_WIRE = 469959549,
        RemoteSensor = 469959550,
        RemoteZoneAssignedBallast = 469959551,
        RemoteZoneAssignedBallastWithEnergySavings = 469959552,
        RemoteZoneButton = 469959553,
        RemoteZoneCircadianKeypad = 469959554,
        RemoteZoneDimmer = 469959555,
        RemoteZoneFadeDimmer = 469959556,
        RemoteZoneRelay = 469959557,
        RoomController = 469959558,
        SHADE_8_BUTTON_TABLETOP_TASK_WHITE = 469959559,
        SHADE_8_BUTTON_TASK_REMOTE = 469959560,
        SHADE_LINEAR_BUTTON_TABLETOP_TASK_WHITE = 469959561,
        SSRBShadeClass = 469959562,
        SSRBWithTiltShadeClass = 469959563,
        SerenaQSQED = 469959564,
        ShadeType02 = 469959565,
        ShadeType07 = 469959566,
        ShadeType10 = 469959567,
        ShadeType17 = 469959568,
        ShadeType18 = 469959569,
        ShadeType20 = 469959570,
        ShadeType21 = 469959571,
        SivoiaQED = 469959572,
        System_DaliPsu = 469959573,
        TRFEmergencyLightingContactClosureInterface = 469959574,
        TRFEmergencyLightingInterface = 469959575,
        UnassignedKeypad = 469959576,
        VCRX = 469959577,
        VivePODevice = 469959578,
        Wall = 469959579,
        WarmDimSpecificLogic = 469959580,
        WirelessControlType16 = 469959581,
        WirelessKeypad = 469959582,
        // members named by 047's reports, written here; numbers not in the first commit
        Thermostat = 469959583,
        CatalogThermostat = 469959584,
        // named by 047's design and programming screens, written here; numbers not in the first commit
        AbInteg = 469959585,
        AuxPortDevice = 469959586,
        BarcodeDaylightReceiver_24_7 = 469959587,
        BarcodeDaylightReceiver_9085 = 469959588,
        BarcodeDaylightReceiver_Aurora = 469959589,
        BarcodeDaylightReceiver_NLLSelector = 469959590,
        Class2Routing = 469959591,
        ControlPointInterface = 469959592,
        EnclosedLEDSwitch = 469959593,
        FixtureSensor = 469959594,
        HardwiredVPHD4t = 469959595,
        HardwiredVPHDQth = 469959596,
        InRoomShade = 469959597,
        InRoomShade2 = 469959598,
        MotorisedCurtain = 469959599,
        MotorisedRollerShadeESE = 469959600,
        MultidirectionalHybridSensor = 469959601,
        OmnidirectionalHybridSensor = 469959602,
        PRIVACY_SCREEN = 469959603,
        PendantSeeTouchControl = 469959604,
        PicoGeneric_GRX = 469959605,
        PicoGeneric_GRX2 = 469959606,
        PowPak = 469959607,
        QSM_III_Palladiom = 469959608,
        QsdinRailPanel = 469959609,
        QuantumHighDensityDali = 469959610,
        QuantumHighDensityDim = 469959611,
        QuantumHighDensityTenV = 469959612,
        RPS = 469959613,
        SelfPowered = 469959614,
        SiteWorxA10Architrave = 469959615,
        SiteworxA10Tagline = 469959616,
        SiteworxS12inchCommercial = 469959617,
        SpecificPowerSupply = 469959618,
        SwitchLegController = 469959619,
        SwitchPack = 469959620,
        WallDimmer = 469959621,
        myRoomPlus404PowerModule = 469959622,
        // named by 047's floor plan, written here; numbers not in the first commit
        PFR = 469959623,
        Wallpod = 469959624,
        // named by 047's activation screens (DeviceHeardInfo), written here; numbers not in the first commit
        LegacyMotor = 469959625,
        AcquiredChannelMotor = 469959626,
        SilentChannelMotor = 469959627,
        QuiteChannelMotorWithIntegratedEncoder = 469959628,
        BiDirectionalContactClosureOutputInterface = 469959629,
        UnidirectionalContactClosureOutputInterface = 469959630,
        NarrowModelMotor = 469959631,
        FortyMmDiameterThirtySixVdcMotor = 469959632,
        FortySevenMmDiameterTwentyFourVdcMotor = 469959633,
        FortySevenMmDiameterThirtySixVdcMotor = 469959634,
        SeventyEightMmThirtySixVdcMotor = 469959635,
        QuietThirtySixVdcMotor = 469959636,
        IntelliknobPanel = 469959637,
        IntelliknobPanelVariant = 469959638,
        VivePanel = 469959639,
        AustralianQspFrontPanel = 469959640,
        SwissQspFrameV2 = 469959641,
        AustralianKeypadDimmer = 469959642,
        // named by 047's equipment screen (AthenaDeviceClassType), written here; numbers not in the first commit
        OccupancyCategoryElementGroup = 469959643,
        CeilingDevice = 469959644,
        Relay = 469959645,
        // named by 047's wireless activation (as WPDeviceClass.OblaniaSlidingShadeDevice), written here; number not in the first commit
        OblaniaSlidingShadeDevice = 469959646,
        // named by 047's LEAP identify (as DeviceClassificationType.X), written here; numbers not in the first commit
        CCA_Repeater = 469959647,
        RA3_BTPD = 469959648,
        // named by 047's RemoteIHADialogViewModel (as DeviceClassType.X), written here; numbers not in the first commit
        Quantum_Venetian_Blind = 469959649,
        TwoOutputInterface_Venetian_Blind = 469959650,
        Quantum_CellularShade = 469959651,
        Quantum_QED_Shade = 469959652,
        // named by 047's LinkAssignedPowerGroupDropTarget (as BgController.DeviceClass.DIN_MODULE, the DIN module power
        // supplies), written here; numbers not in the first commit: no device has it yet, so its branches stay dormant
        DIN_MODULE = 469959653
    }
    #endregion
}
