namespace Belridor.Gulliver.OneLineDrawLibrary
{
    using System;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// The project related report constants (for static texts in reports) used for reports placed at workspace level (i.e independent of Pxe and files).
    /// </summary>
    public class OneLineTextConstants
    {
        /// <summary>
        ///  Page Information text string of CoverPage Label Title.
        /// </summary>
        public const string PageInfo = "{pageinfo}";

        /// <summary>
        /// Hardcoded preferences group.
        /// </summary>
        public const string PrintPageNumbersPreferenceGroup = "PrintPageNumbersUserOptions";

        /// <summary>
        /// Hardcoded preferences name.
        /// </summary>
        public const string PrintPageNumbersPreferenceName = "PrintPageNumbersOptions";

        /// <summary>
        /// Total pages text string of CoverPage Label Title.
        /// </summary>
        public const string TotalPages = "{y}";

        /// <summary>
        ///  Page Number1 text string of CoverPage Label Title.
        /// </summary>
        public const string PageNumber1 = "{#}";

        /// <summary>
        /// Page Number text string of CoverPage Label Title.
        /// </summary>
        public const string PageNumber = "{x}";

        /// <summary>
        /// Project Name text string of CoverPage Label Title.
        /// </summary>
        public const string ProjectName = "{project name}";

        /// <summary>
        /// File Name text string of CoverPage Label Title.
        /// </summary>
        public const string FileName = "{file name}";

        /// <summary>
        /// Report Name text string of See Coverpage Label Title.
        /// </summary>
        public const string ReportName = "One-Line Diagram";

        /// <summary>
        /// Date text string of CoverPage Label Title.
        /// </summary>
        public const string Date = "{date}";

        /// <summary>
        /// City State text string of Project Location.
        /// </summary>
        public const string CityState = "{city, state}";

        /// <summary>
        /// State text string of Project Location.
        /// </summary>
        public const string State = "{state}";

        /// <summary>
        /// Project Number text string of CoverPage Label Title.
        /// </summary>
        public const string ProjectOrNone = "{pnum}";

        /// <summary>
        /// Document Revision text string of CoverPage Label Title.
        /// </summary>
        public const string DocumentRevision = "{docrev}";

        /// <summary>
        /// Model Number text string of CoverPage Label Title.
        /// </summary>
        public const string ModelNumber = "Model Number";

        /// <summary>
        /// Model Number1 text string of CoverPage Label Title.
        /// </summary>
        public const string ModelNumber1 = "{Model Number}";

        /// <summary>
        /// Model Number1 Hash, use in WLControlBlock
        /// </summary>
        public const string ModelNumber1Hash = "{Model #}";

        /// <summary>
        /// Model Number text along with curly braces of EC-IR.
        /// </summary>
        public const string ModelNumberInCurlyBraces = "{ModelNumber}";

        /// <summary>
        /// Model Number Key String1 of Model Key Value .
        /// </summary>
        public const string ModelNumberKey1 = "{ModelNumber1}";

        /// <summary>
        /// Model Number Key String2 of Model Key Value .
        /// </summary>
        public const string ModelNumberKey2 = "{ModelNumber2}";

        /// <summary>
        /// Area text string of Coverpage Label Title.
        /// </summary>
        public const string Area = "Area #";

        /// <summary>
        /// Area text string of AreaLabel Title.
        /// </summary>
        public const string AreaHash = "{Area #}";

        /// <summary>
        /// Area text string of Coverpage Label Title.
        /// </summary>
        public const string Area2 = "Area {####}";

        /// <summary>
        /// Area text string of AreaLabel Title.
        /// </summary>
        public const string Area3 = "{Area ####}";

        /// <summary>
        /// Device  Loc text string of CoverPage Label Title.
        /// </summary>
        public const string DeviceLoc = "Device Loc";

        /// <summary>
        /// SensorDeviceLocation text .
        /// </summary>
        public const string SensorDeviceLoction = "{Device Locatio}";

        /// <summary>
        /// Author text string of CoverPage Label Title.
        /// </summary>
        public const string Author = "{author name}";

        /// <summary>
        /// Switch attribute value.
        /// </summary>
        public const string Switch = "{Switch}";

        /// <summary>
        /// by Others attribute value.
        /// </summary>
        public const string byOthers = "{by Others}";

        /// <summary>
        /// TTap L-related string.
        /// </summary>
        public const string TTapLinkLShapedWithPowerSupply = "TTap Lshaped1";

        /// <summary>
        /// TTap -related string.
        /// </summary>
        public const string TTapLinkILShapedWithPowerSupply = "TTap ILshaped1";

        /// <summary>
        /// TTap L- keypad-related string.
        /// </summary>
        public const string TTapLinkLShapedWithPowerSupplyKeypad = "TTap Lshaped1K";

        /// <summary>
        /// TTap-keypad-related string.
        /// </summary>
        public const string TTapLinkILShapedWithPowerSupplyKeypad = "TTap ILshaped1K";

        /// <summary>
        /// Input Voltage Dummy String for Switch symbol1.
        /// </summary>
        public const string InputVoltageDummyText1 = "{inpv1}";

        /// <summary>
        /// Output Voltage Dummy String for Switch symbol1.
        /// </summary>
        public const string OutputVoltageDummyText1 = "{oupv1}";

        /// <summary>
        /// Input Voltage Dummy String for Switch symbol2.
        /// </summary>
        public const string InputVoltageDummyText2 = "{inpv2}";

        /// <summary>
        /// Voltage_120_277Vstring for Switch symbol2.
        /// </summary>
        public const string Voltage120_277V = "120-277V";

        /// <summary>
        /// Ecosystem Sensor Device Location string for the device label block containing Device location reequired for OccApp Sensor.
        /// </summary>
        public const string DeviceLocWithBraces = "{Device Loc}";

        /// <summary>
        /// Ecosystem Shadevecofier Area Device Location in the device label block.
        /// </summary>
        public const string ShadeAreaLocation = "{Area ##} {Device Location}";

        /// <summary>
        /// Ecosystem Shade Type in the device label block.
        /// </summary>
        public const string ShadeType = "{Type}";

        /// <summary>
        /// Device Location text string of CoverPage Label Title.
        /// </summary>
        public const string EcoWallControlSensorDeviceLoction = "{DeviceLocatio}";

        /// <summary>
        /// DescriptionFunction string of LTP.
        /// </summary>
        public const string DescriptionFunction = "Description/Function";

        /// <summary>
        /// Description string of CoverPage Label Title.
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// TelneriaEliPowerSUpplyDescription string Value.
        /// </summary>
        public const string TelneriaEliPowerSupplyDescription = "120V AC Normal/Emergency";

        /// <summary>
        /// DescriptionWithCurlyBraces string of CoverPageLabelTitle.
        /// </summary>
        public const string DescriptionWithCurlyBraces = "{Description}";

        /// <summary>
        /// Faceplate text string of CoverPage Label Title.
        /// </summary>
        public const string Faceplate = "Faceplate (if not included in model number above)";

        /// <summary>
        /// Faceplate2 text string of Panel Label.
        /// </summary>
        public const string Faceplate2 = "Faceplate";

        /// <summary>
        /// Function text string of CoverPage Label Title.
        /// </summary>
        public const string Function = "Function";

        /// <summary>
        /// BackBoxSize text string of Panel Label.
        /// </summary>
        public const string BackBoxSize = "{Backbox Size}";

        /// <summary>
        /// BackBoxSize2 text string of LTPAttributes.
        /// </summary>
        public const string BackBoxSize2 = "Backbox Size";

        /// <summary>
        /// ZoneNumber text string of WLCU.
        /// </summary>
        public const string ZoneNumber = "Zone # {###}";

        /// <summary>
        /// ZoneName text string of CoverPage Label Title.
        /// </summary>
        public const string ZoneName = "{Zone Name}";

        /// <summary>
        /// AreaName text string of AreaLabel Title.
        /// </summary>
        public const string AreaName = "{Area Name}";

        /// <summary>
        /// AreaName text string of AreaLabel Title.
        /// </summary>
        public const string AreaNameWithoutCurlyBraces = "Area Name";

        /// <summary>
        /// DeviceNameWithOutCurlyBraces text string of CoverPage Label Title.
        /// </summary>
        public const string DeviceNameWithOutCurlyBraces = "Device Name";

        /// <summary>
        /// Device Location text string of CoverPage Label Title.
        /// </summary>
        public const string DeviceLocationWithOutBraces = "Device Location";

        /// <summary>
        ///  Device Location2 text string of UvraCodeMotorBlock.
        /// </summary>
        public const string DeviceLocation = "{Device Location}";

        /// <summary>
        ///  Device Location2 text string of MotorShadeGroupBlock.
        /// </summary>
        public const string DeviceLocationName = "{Device Location Name}";

        /// <summary>
        ///  Model6Hash text string of AreaBlock.
        /// </summary>
        public const string Model6Hash = "{Model ######}";

        /// <summary>
        /// If we are placing the Load Characteristics typedata of GCU.
        /// </summary>
        public const string TotalLoadOrNumberOfFixture = "{Total Load} or {Number of Fixture}";

        /// <summary>
        /// If you are placing NumberOf Fixture string of LED Shade.
        /// </summary>
        public const string NumberOfFixture12Fixture = "{Number of Fixtures} 12 Fixtures";

        /// <summary>
        /// If we are placing the Number of Fixture
        /// </summary>
        public const string NumberOfFixture = "{## of Fixture}";

        /// <summary>
        /// If we are placing the Number of Fixture
        /// </summary>
        public const string OrNumberOfFixture = "or {## of Fixture}";

        /// <summary>
        /// If we are placing the Loop #
        /// </summary>
        public const string LoopNumber = "/Loop # {###}";

        /// <summary>
        /// LoadCharacteristics Zone Number string of GCU.
        /// </summary>
        public const string ZoneNumberDefault = "{Zone #}";

        /// <summary>
        /// LoadCharacteristics ZoneLoad Charatersitics.
        /// </summary>
        public const string TotalLoad = "{Total Load}";

        /// <summary>
        /// If we are placing the NumberOfFixture and Totalload in same data.
        /// </summary>
        public const string TotalLoadorFixture = "{Total Load} or {## of Fixture}";

        /// <summary>
        /// Variables for Load Type and Total Load for LoadCharacteristics block of PAckReport.
        /// </summary>
        public const string TotalLoad200W = "{Total Load} 200W";

        /// <summary>
        /// Variables for Load Type and Total Load for LoadCharacteristics block of PAckReport.
        /// </summary>
        public const string TotalLoad800W = "{Total Load} 800W";

        /// <summary>
        /// Variables for Load Type and Total Load for LoadCharacteristics block of PAckReport.
        /// </summary>
        public const string TotalLoad800VA = "{Total Load} 600VA";

        /// <summary>
        /// LoadCharacteristics Load Types string of GCU.
        /// </summary>
        public const string LoadTypes = "{Load Type}";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeIncandescentOrHalogen = "{Load Type} Incandescent/Halogen";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeMagneticLowVoltage = "{Load Type} Magnetic Low Voltage";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeElectronicLowVoltage = "{Load Type} Electronic LowVoltage";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeEcoSystemBus = "{Load Type} EcoSystem Bus";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeNonDimMhnHps = "{Load Type} Non-Dim MHN HPS";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeNonDim = "{Load Type} Non-Dim";

        /// <summary>
        /// Load Types string of GCU. Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeDimmingFlourescent = "{Load Type} Dimming Flourescent";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeFlourescentTuWire = "{Load Type} Flourescent Tu-Wire";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeFlourescent010V = "{Load Type} Flourescent 0-10V";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeFlourescentHiLume = "{Load Type} Flourescent Hi-lume";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeFlourescentEco10 = "{Load Type} Flourescent Eco10";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeNeonColdDCathode = "{Load Type} Neon / Cold Cathode";

        /// <summary>
        /// Load types and total load incase of load balancing for LoadCharacteristics block of PackReport.
        /// </summary>
        public const string LoadTypeNoConnection = "{Load Type} No Connection";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string Receptacle20A = "Receptacle (20A)";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string IncandescentHalogen = "Incandscent/Halogen";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string MagnaticLowVoltage = "Magnetic Low Voltage";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string ElectronicLowVoltage = "Electornic Low Voltage";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string NonDim = "Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimming = "Fluorescent Dimming";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimEcoSystem = "Fluorescent Dim EcoSystem";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimmingTuWire = "Fluorescent Dimming Tu-Wire";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimming010V = "Fluorescent Dimming 0-10V";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimming10To0V = "Fluorescent Dimming 10-0V";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string EcoSystemLoadType = "EcoSystem Load Type";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string DALILoadType = "DALI Load Type";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LEDDALI = "LED DALI";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string NeonColdCathode = "Neon/Cold Cathode";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string IncandescentHalogenNonDim = "Incandescent/Halogen Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimmingEco10 = "Fluorescent Dimming Eco10";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimming1Percent = "Fluorescent Dimming 1%";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimming10Percent = "Fluorescent Dimming 10%";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimming5Percent = "Fluorescent Dimming 5%";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentDimmingDALI = "Fluorescent Dimming DALI";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string FluorescentNonDim = "Fluorescent Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string NeonColdCathodeNonDim = "Neon/Cold Cathode Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string ElectronicLowVoltageNonDim = "Electronic Low-Voltage Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string MagneticLowVoltageNonDim = "Magentic Low-Voltage Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string MHNHPS = "MHN / HPS";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string MHNHPSNonDim = "MH / HPS Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LED010V = "LED 0-10V";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LED3Wire = "LED3-Wire";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LED_3wire = "LED 3-wire";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LEDForwardPhase = "LED Forward Phase";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LEDNonDim = "LED Non-Dim";

        /// <summary>
        /// Load Type text string value.
        /// </summary>
        public const string LEDReversePhase = "LED Reverse Phase";

        /// <summary>
        /// FixtureDetails Qty string of GCU.
        /// </summary>
        public const string Qty = "Qty {##} of Fixture {Fixture Type}";

        /// <summary>
        /// FixtureDetails No of Fixture and Fixture type string of GCU.
        /// </summary>
        public const string QtyOfFixtureFixtureType = "{## of Fixture} {Fixture Type}";

        /// <summary>
        /// FixtureDetails Fixture type string of GCU.
        /// </summary>
        public const string FixtureType = "{Fixture Type}";

        /// <summary>
        /// FixtureDetails Device Location type string of Bisecur.
        /// </summary>
        public const string DeviceLoacation2 = "{DeviceLocation}";

        /// <summary>
        /// 3 Phase 120V_Value.
        /// </summary>
        public const string ACThreePhase120V = "120 V AC Three Phase";

        /// <summary>
        /// Dimensions text string of DCPS_Label Title.
        /// </summary>
        public const string Dimensions = "Dimensions";

        /// <summary>
        /// will be used in VectraDim and VetectorPSU label
        /// </summary>
        public const string ModelHashWithOutBraces = "Model #";

        /// <summary>
        /// Page palce holder.
        /// </summary>
        public const string PageReference = "Page #";

        /// <summary>
        /// Link to Page palce holder used in WLCU.
        /// </summary>
        public const string LinkToPage = "To Page ###";

        /// <summary>
        /// To Page palce holder used in devices which has single page as its reference.
        /// </summary>
        public const string ToPage = "To Page {###}";

        /// <summary>
        /// ToPageN string
        /// </summary>
        public const string ToPageForMultiGang = "To Page {###} for Multigang IR Controls";

        /// <summary>
        /// ToPageN string
        /// </summary>
        public const string ToPageForMultiGangPico = "To Page {###} for PICO Wallcontrol";

        /// <summary>
        /// ToPageN string.
        /// </summary>
        public const string InputToPage = "To Page {###} for input {####}";

        /// <summary>
        /// FromPageN string used in WLCU.
        /// </summary>
        public const string FromPage = "From Page ###";

        /// <summary>
        /// Output 01 string used in WLCU.
        /// </summary>
        public const string OutputToPage = "Output {##}";

        /// <summary>
        /// ForAdditionalOutput string used in WLCU.
        /// </summary>
        public const string ForAdditionalInput = "for additional inputs";

        /// <summary>
        /// Device Feeding
        /// </summary>
        public const string WLTextFeed = "{Feed}";

        /// <summary>
        /// ToSection .
        /// </summary>
        public const string ToSectionSpace = "To Section ";

        /// <summary>
        /// FromSection .
        /// </summary>
        public const string FromSectionSpace = "From Section ";

        /// <summary>
        /// Output 01zone string.
        /// </summary>
        public const string OutputToPageAndZoneNumber = "Output {##} - Zone # {###}";

        /// <summary>
        /// Control Station Model Number LOS-CDT used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberLOSCDT = "LOS-CDT{Model#-color}";

        /// <summary>
        /// Control Station Model Number LOS-CUS used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberLOSCUS = "LOS-CUS{Model#-color}";

        /// <summary>
        /// Control Station Model Number LOSCIR used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberLOSCIR = "LOS-CIR{Model#-color}";

        /// <summary>
        /// Control Station Model Number LOSWDT used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberLOSWDT = "LOS-WDT{Model#-color}";

        /// <summary>
        /// Control Station Model Number LOS-WIR used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberLOSWIR = "LOS-WIR{Model#-color}";

        /// <summary>
        /// Control Station Model Number ECIR used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberECIR = "EC-IR{Model#-color}";

        /// <summary>
        /// Control Station Model Number ECDIR used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberECDIR = "EC-DIR{Model#-color}";

        /// <summary>
        /// Control Station Model Number GRXIRPS used in WLCU.
        /// </summary>
        public const string ControlStationModelNumberGRXIRPS = "GRX-IRPS{Model#-color}";

        /// <summary>
        /// Control Station Model Number LRF2-OCRB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2OCRB = "LRF2-OCRB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-VCRB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2VCRB = "LRF2-VCRB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-OCR2B-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2OCR2B = "LRF2-OCR2B-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-VCR2B-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2VCR2B = "LRF2-VCR2B-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-OWLB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2OWLB = "LRF2-OWLB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-OKLB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2OKLB = "LRF2-OKLB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-OHLB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2OHLB = "LRF2-OHLB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-VWLB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2VWLB = "LRF2-VWLB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-VKLB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2VKLB = "LRF2-VKLB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-VHLB-P-{CL} used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2VHLB = "LRF2-VHLB-P-{CL}";

        /// <summary>
        /// Control Station Model Number LRF2-DCRB-P-WH used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2DCRB = "LRF2-DCRB-P-WH";

        /// <summary>
        /// Control Station Model Number LRF2-SSW used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2SSW = "LRF2-SSW-WH";

        /// <summary>
        /// Control Station Model Number LRF2-SSM used in Local fine tunning block.
        /// </summary>
        public const string ControlStationModelNumberLRF2SSM = "LRF2-SSM-WH";

        /// <summary>
        /// Sensor Model Number CC-1BRL used in Local fine tunning block.
        /// </summary>
        public const string SensorModelNumberCC1BRL = "CC-1BRL-{color}";

        /// <summary>
        /// Sensor Model Number CC-4BRL used in Local fine tunning block.
        /// </summary>
        public const string SensorModelNumberCC4BRL = "CC-4BRL-{color}";

        /// <summary>
        /// CC-1BRL function description.
        /// </summary>
        public const string SensorCC1BRLFunction = "Toggle Scene 1 & off";

        /// <summary>
        /// CC-4BRL function description.
        /// </summary>
        public const string SensorCC4BRLFunction = "Select Scenes 1-4 & off";

        /// <summary>
        /// CC-BRL designated gangbox description.
        /// </summary>
        public const string SensorCCBRLGangbox = "1-Gang Box";

        /// <summary>
        /// replacement value for GrafikEye voltage.
        /// </summary>
        public const string GrafikEyeVoltageReplacement = "120 VAC";

        /// <summary>
        /// Placeholder for grafik eye ckt number.
        /// </summary>
        public const string GrafikEyeCircuitNumber = "CKT{#####}";

        /// <summary>
        /// Ecosystem Loop placeholders
        /// </summary>
        public const string EcoLoop = "{Eco Loop#}";

        /// <summary>
        /// Input and ckt number text for Local Fine tunning block.
        /// </summary>
        public const string SensorInputNumber = "{###}OS";

        /// <summary>
        /// Input and ckt number text for Local Fine tunning block.
        /// </summary>
        public const string SensorInputText = "Input {###}OS";

        /// <summary>
        /// Input and ckt number text for Local Fine tunning block.
        /// </summary>
        public const string LinkNumber = "Link ##";

        /// <summary>
        /// DALI Load Type. Include space between DALI and LOad Type
        /// </summary>
        public const string DaliLoadType = "DALI Load Type";

        /// <summary>
        /// Wallcontrol Feed of `WLCU`#2568.
        /// </summary>
        public const string OneLineReportNote = "{OLRepNote}";

        /// <summary>
        /// Holds the CCO model attribute.
        /// </summary>
        public const string CCOModel = "{GRXMODEL}";

        #region Power Pack

        /// <summary>
        /// BMJ Model string.。
        /// </summary>
        public const string BMJ = "{BMJ}";

        /// <summary>
        /// BMF Model string.。
        /// </summary>
        public const string BMF = "{BMF}";

        /// <summary>
        /// XPJ Model string.。
        /// </summary>
        public const string XPJ = "{XPJ}";

        /// <summary>
        /// LMF Model string.
        /// </summary>
        public const string LMF = "{LMF}";
        #endregion Power Pack

        /// <summary>
        /// Holds the version message.
        /// </summary>
        public const string VersionMessage = "Generated by: Belridor Designer version x.x.x.alpha (Pre production release)";

        /// <summary>
        /// To DMX by Others string.
        /// </summary>
        public const string DMXString = "To DMX by Others";

        /// <summary>
        /// DMX reference text.
        /// </summary>
        public const string DMXRef = "DMXref";

        /// <summary>
        /// To ContactClosureInterface string.
        /// </summary>
        public const string ContactClosureInterfaceString = "To Contact Closures by Others";

        /// <summary>
        /// NWK text string.
        /// </summary>
        public const string NWKString = "To Ethernet by Others";

        /// <summary>
        /// NWK Control Interface text string.
        /// </summary>
        public const string NWKControlInterfaceString = "{QS Ethernet & RS232 Control Interface}";

        /// <summary>
        /// Load Type for fluorescent dimming ballast. Used in QSPM2 block.
        /// </summary>
        public const string BMJLoadTypeFluorescentDimming = "Fluorescent Dimming Ballast";

        /// <summary>
        /// Load Type for fluorescent dimming ballast. Used in QSPM4 block.
        /// </summary>
        public const string XPJLoadTypeNonDim = "Non-Dimmed Load Type";

        /// <summary>
        /// BMF Model number string used in BMF2 block
        /// </summary>
        public const string BMFModel = "{BMF Model #}";

        /// <summary>
        /// BMF Load Type dimming ballast string used in BMF2 block.
        /// </summary>
        public const string BMFLoadTypeDimmingBallast = "Dimming Ballast";

        /// <summary>
        /// Matrix Text string and value .
        /// </summary>
        public const string Text = "{Text}";

        /// <summary>
        /// Matrix Text string and value .
        /// </summary>
        public const string Text1 = "Text";

        /// <summary>
        /// HVAC Band Type string and value .
        /// </summary>
        public const string HVAC = "{HVAC}";

        /// <summary>
        /// HVAC Text string and value .
        /// </summary>
        public const string ThirdPartyHVACText = "{ThirdPartyHVACText}";

        /// <summary>
        /// HVAC Model string and value .
        /// </summary>
        public const string ThirdPartyHVACModel = "ThirdPartyHVACModel";

        /// <summary>
        /// Relay Text string and value .
        /// </summary>
        public const string xx = "{xx}";

        /// <summary>
        /// Matrix Relay Text string and value .
        /// </summary>
        public const string TextWithHash = "{Text#}";

        /// <summary>
        /// Matrix Header Text string and value .
        /// </summary>
        public const string HeaderText = "{Header}";

        /// <summary>
        /// RF SOLUTION SENSOR Reference .
        /// </summary>
        public const string Reference = "{Ref}";

        /// <summary>
        /// Ethernet Reference .
        /// </summary>
        public const string EthernetReference = "{ref}";

        /// <summary>
        /// SWLref string value.
        /// </summary>
        public const string SWLRef = "SWLref";

        /// <summary>
        /// POE Injector block model number string value.
        /// </summary>
        public const string POEInjectorModelNumber = "{POE Number}";

        /// <summary>
        /// Fan speed Reference .
        /// </summary>
        public const string FanReference = "{Fan}";

        /// <summary>
        /// Link Text.
        /// </summary>
        public const string LinkText = "{link}";

        /// <summary>
        /// Link1 Text.
        /// </summary>
        public const string LinkText1 = "{link1}";

        /// <summary>
        /// Note Text.
        /// </summary>
        public const string Note = "{Note}";

        /// <summary>
        /// Note Text.
        /// </summary>
        public const string NoteText = "{NoteText}";

        /// <summary>
        /// Notes on Wiring in case of refwithletter
        /// </summary>
        public const string CoilText = "{CoilText}";

        /// <summary>
        /// CoilText in case of refwithletter
        /// </summary>
        public const string CoilTextPlain = "CoilText";

        /// <summary>
        /// Notes on Wiring in case of refwithletter
        /// </summary>
        public const string NotesOnWiring = "{Notes on Wiring}";

        /// <summary>
        /// QS Control Links
        /// </summary>
        public const string QSControlLink = "{H1}";

        /// <summary>
        /// QS Controls Link Text
        /// </summary>
        public const string QSControlLinkText = "{T1}";

        /// <summary>
        /// Panel Links Text
        /// </summary>
        public const string PanelLinkText = "{H2}";

        /// <summary>
        /// Panel Links Rule Text
        /// </summary>
        public const string PanleLinkRulesText = "{T2}";

        /// <summary>
        /// EcoSys Links Text
        /// </summary>
        public const string EcoSysLinkHeader = "{H3}";

        /// <summary>
        /// EcoSys Links Rule Text
        /// </summary>
        public const string EcoSysLinkText = "{T3}";

        /// <summary>
        /// TSeries Links Text
        /// </summary>
        public const string TSeriesLinkHeader = "{H4}";

        /// <summary>
        /// TSeries Links Rule Text
        /// </summary>
        public const string TSeriesLinkText = "{T4}";

        /// <summary>
        /// Load Wiring Links Text
        /// </summary>
        public const string LoadWiringLinkHeader = "{H5}";

        /// <summary>
        /// Load Wiring Links Rule Text
        /// </summary>
        public const string LoadWiringLinkText = "{T5}";

        /// <summary>
        /// Luteli Legacy Panel Wiring Header
        /// </summary>
        public const string LuteliLegacyPanelWiringHeader = "{H6}";

        /// <summary>
        /// Luteli Legacy Panel Wire Links Rule Text
        /// </summary>
        public const string LuteliLegacyPanelWiringText = "{T6}";

        /// <summary>
        /// Wire gauge in LoadWiring Links
        /// </summary>
        public const string WG = "{Wire Gauge}";

        /// <summary>
        /// Maximum loop length for NIBs
        /// </summary>
        public const string MLL = "{Max Loop Length}";

        /// <summary>
        /// Wire gauge in LoadWiring Links Line 1
        /// </summary>
        public const string WG1 = "{WG1}";

        /// <summary>
        /// Wire gauge in LoadWiring Links  Line 2
        /// </summary>
        public const string WG2 = "{WG2}";

        /// <summary>
        /// Wire gauge in LoadWiring Links Line 3
        /// </summary>
        public const string WG3 = "{WG3}";

        /// <summary>
        /// Wire gauge in LoadWiring Links Line 4
        /// </summary>
        public const string WG4 = "{WG4}";

        /// <summary>
        /// Maximum loop length for NIBs Line 1
        /// </summary>
        public const string MLL1 = "{MLL1}";

        /// <summary>
        /// Maximum loop length for NIBs Line 2
        /// </summary>
        public const string MLL2 = "{MLL2}";

        /// <summary>
        /// Maximum loop length for NIBs Line 3
        /// </summary>
        public const string MLL3 = "{MLL3}";

        /// <summary>
        /// Maximum loop length for NIBs Line 4
        /// </summary>
        public const string MLL4 = "{MLL4}";

        /// <summary>
        /// Note to Contractor text
        /// </summary>
        public const string NC = "{Note to Contractor}";

        /// <summary>
        /// Note to Contractor Applicable Notes Paragraph txt
        /// </summary>
        public const string NCPara1 = "{NC Para1}";

        /// <summary>
        /// Note to Contractor Applicable Notes Heading
        /// </summary>
        public const string NCH1 = "{NC H1}";

        /// <summary>
        /// Note to Contractor Applicable Notes Paragraph txt Line 1
        /// </summary>
        public const string NCP1 = "{NC P1}";

        /// <summary>
        /// Note to Contractor Applicable Notes Paragraph txt Line 2
        /// </summary>
        public const string NCP2 = "{NC P2}";

        /// <summary>
        /// Note to Contractor Applicable Notes Paragraph txt Line 3
        /// </summary>
        public const string NCP3 = "{NC P3}";

        /// <summary>
        /// Note to Contractor Applicable Notes Paragraph txt Line 4
        /// </summary>
        public const string NCP4 = "{NC P4}";

        /// <summary>
        /// Note to Contractor LPS parameter text.
        /// </summary>
        public const string NCSL2 = "{SL2}";

        /// <summary>
        /// Note to Contractor heading text.
        /// </summary>
        public const string NCSLH = "{System}";

        /// <summary>
        /// Note to Contractor NC Para2 text.
        /// </summary>
        public const string NCPara2 = "{NC Para2}";

        /// <summary>
        /// Note to Contractor NC Para3 text.
        /// </summary>
        public const string NCPara3 = "{NC Para3}";

        /// <summary>
        /// Note to Contractor NC Para4 text.
        /// </summary>
        public const string NCPara4 = "{NC Para4}";

        /// <summary>
        /// Address text.
        /// </summary>
        public const string Address = "{address}";

        /// <summary>
        /// Note to Contractor LPS parameter2 text.
        /// </summary>
        public const string NCSL1 = "{SL1}";

        /// <summary>
        /// QuantumNoteToContrcator Applicable Notes Heading
        /// </summary>
        public const string QNCH1 = "{QNC H1}";

        /// <summary>
        /// QuantumNoteToContractor  Applicable Notes Paragraph txt Line 1
        /// </summary>
        public const string QNCP1 = "{QNC P1}";

        /// <summary>
        /// QuantumNoteToContractor  Applicable Notes Paragraph txt Line 2
        /// </summary>
        public const string QNCP2 = "{QNC P2}";

        /// <summary>
        /// QuantumNoteToContractor  Applicable Notes Paragraph txt Line 3
        /// </summary>
        public const string QNCP3 = "{QNC P3}";

        /// <summary>
        /// QuantumNoteToContractor  Applicable Notes Paragraph txt Line 4
        /// </summary>
        public const string QNCP4 = "{QNC P4}";

        /// <summary>
        /// AthenaNoteToContrcator Applicable Notes Heading
        /// </summary>
        public const string ANCH1 = "{ANC H1}";

        /// <summary>
        /// AthenaNoteToContractor  Applicable Notes Paragraph txt Line 1
        /// </summary>
        public const string ANCP1 = "{ANC P1}";

        /// <summary>
        /// AthenaNoteToContractor  Applicable Notes Paragraph txt Line 2
        /// </summary>
        public const string ANCP2 = "{ANC P2}";

        /// <summary>
        /// AthenaNoteToContractor  Applicable Notes Paragraph txt Line 3
        /// </summary>
        public const string ANCP3 = "{ANC P3}";

        /// <summary>
        /// AthenaNoteToContractor  Applicable Notes Paragraph txt Line 4
        /// </summary>
        public const string ANCP4 = "{ANC P4}";

        /// <summary>
        /// Quantum Note to Contractor LPS parameter text.
        /// </summary>
        public const string QNCSL2 = "{QSL2}";

        /// <summary>
        /// Athena Note to Contractor LPS parameter text.
        /// </summary>
        public const string ANCSL2 = "{ASL2}";

        /// <summary>
        /// Quantum Note to Contractor heading text.
        /// </summary>
        public const string QNCSLH = "{QSystem}";

        /// <summary>
        /// Athena Note to Contractor heading text.
        /// </summary>
        public const string ANCSLH = "{ASystem}";

        /// <summary>
        /// QuantumNoteToContrcatorApplicableNotesHeading.
        /// </summary>
        public const string QNCPara1 = "{QNC Para1}";

        /// <summary>
        /// AthenaNoteToContrcatorApplicableNotesHeading.
        /// </summary>
        public const string ANCPara1 = "{ANC Para1}";

        /// <summary>
        /// QS Processor Power Requirements Notes String
        /// </summary>
        public const string PRText1 = "{PR Notes}";

        /// <summary>
        /// QS Processor Power Requirements Device  String
        /// </summary>
        public const string PRText2 = "{Devices PS}";

        /// <summary>
        /// QS Processor Legacy Power Requirements Device  String
        /// </summary>
        public const string LPRText2 = "{Devices}";

        /// <summary>
        /// QS Processor Power Requirements Device Power String
        /// </summary>
        public const string PRText3 = "{PS}";

        /// <summary>
        /// QS Processor Legacy Power Requirements Device Power String
        /// </summary>
        public const string LPRText3 = "{LPS}";

        /// <summary>
        /// QS Processor Power Requirements Plug String
        /// </summary>
        public const string PRText4 = "{Plug}";

        /// <summary>
        /// QS Processor Power Requirements JBox String
        /// </summary>
        public const string PRText5 = "{JBox}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 1
        /// </summary>
        public const string PRText6 = "{ESN1}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 2
        /// </summary>
        public const string PRText7 = "{ESN2}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 3
        /// </summary>
        public const string PRText8 = "{ESN3}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 4
        /// </summary>
        public const string PRText9 = "{ESN4}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 5
        /// </summary>
        public const string PRText10 = "{ESN5}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 6
        /// </summary>
        public const string PRText11 = "{ESN6}";

        /// <summary>
        /// QS Processor Power Requirements ESN String 7
        /// </summary>
        public const string PRText12 = "{ESN7}";

        /// <summary>
        /// QS Processor Power Requirements ESN_ESND1 String
        /// </summary>
        public const string PRText13 = "{MQSEA}";

        /// <summary>
        /// QS Processor Power Requirements ESND2 String
        /// </summary>
        public const string PRText14 = "{MQSES}";

        /// <summary>
        /// QS Processor Power Requirements ESND String
        /// </summary>
        public const string PRText15 = "{ESND}";

        /// <summary>
        /// QS Processor Power Requirements ESN_ESNE String
        /// </summary>
        public const string PRText16 = "{ESNE}";

        /// <summary>
        /// QS Processor Power Requirements QSMG String
        /// </summary>
        public const string PRText17 = "{QSMG}";

        /// <summary>
        /// QS Processor Power Requirements LQSE String
        /// </summary>
        public const string PRText18 = "{LQSE}";

        /// <summary>
        /// QS Processor Power Requirements QSG String
        /// </summary>
        public const string PRText19 = "{QSG}";

        /// <summary>
        /// QS Processor Power Requirements QST String
        /// </summary>
        public const string PRText20 = "{QST}";

        /// <summary>
        /// QS Processor Power Requirements QP2 String
        /// </summary>
        public const string PRText21 = "{QP2}";

        /// <summary>
        /// QS Processor Power Requirements QP3 String
        /// </summary>
        public const string PRText22 = "{QP3}";

        /// <summary>
        /// QS Processor Power Requirements Keypad String
        /// </summary>
        public const string PRText23 = "{Keypad}";

        /// <summary>
        /// QS Processor Power Requirements QSW String
        /// </summary>
        public const string PRText24 = "{QSW}";

        /// <summary>
        /// QS Processor Power Requirements QSS String
        /// </summary>
        public const string PRText25 = "{QSS}";

        /// <summary>
        /// QS Processor Power Requirements GTS String
        /// </summary>
        public const string PRText26 = "{GTS}";

        /// <summary>
        /// QS Processor Power Requirements QSIR String
        /// </summary>
        public const string PRText27 = "{QSIR}";

        /// <summary>
        /// QS Processor Power Requirements WICI String
        /// </summary>
        public const string PRText28 = "{WICI}";

        /// <summary>
        /// QS Processor Power Requirements NWK String
        /// </summary>
        public const string PRText29 = "{NWK}";

        /// <summary>
        /// QS Processor Power Requirements DMX String
        /// </summary>
        public const string PRText30 = "{DMX}";

        /// <summary>
        /// QS Processor Power Requirements ESNI String
        /// </summary>
        public const string PRText31 = "{ESNI}";

        /// <summary>
        /// QS Processor Power Requirements QSCCI String
        /// </summary>
        public const string PRText32 = "{QSCCI}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM String
        /// </summary>
        public const string PRText33 = "{QSM}";

        /// <summary>
        /// QS Processor Legacy Power Requirements PRT String
        /// </summary>
        public const string PRText34 = "{PRT}";

        /// <summary>
        /// QS Processor Legacy Power Requirements GCU String
        /// </summary>
        public const string PRText35 = "{GCU}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LDS String
        /// </summary>
        public const string PRText36 = "{LDS}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LIR String
        /// </summary>
        public const string PRText37 = "{LIR}";

        /// <summary>
        /// QS Processor Legacy Power Requirements PICO String
        /// </summary>
        public const string PRText38 = "{Pico}";

        /// <summary>
        /// QS Processor Legacy Power Requirements CCBRL String
        /// </summary>
        public const string PRText39 = "{CCBRL}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LOS String
        /// </summary>
        public const string PRText40 = "{LOS}";

        /// <summary>
        /// QS Processor Legacy Power Requirements HIGHBAY String
        /// </summary>
        public const string PRText41 = "{HighBay}";

        /// <summary>
        /// QS Processor 2 Power Requirements Device  String
        /// </summary>
        public const string PRText42 = "{Devices PD}";

        /// <summary>
        /// QS Processor 2 Power Requirements PowerFactoryTemp  String
        /// </summary>
        public const string PRText43 = "{Sensor}";

        /// <summary>
        /// QS Processor 2 Power Requirements PowerFactoryTemp1String
        /// </summary>
        public const string PRText44 = "{each}";

        /// <summary>
        /// QS Processor 2 Power Requirements PowerFactoryTemp1String
        /// </summary>
        public const string PRText45 = "{link}";

        /// <summary>
        /// QS Processor 2 Power Requirements PowerFactoryTemp1String
        /// </summary>
        public const string PRText46 = "{links}";

        /// <summary>
        /// QS Legacy Power Requirements Head text31
        /// </summary>
        public const string Head31 = "{D1}";

        /// <summary>
        /// QS Legacy Power Requirements Head text32
        /// </summary>
        public const string Head32 = "{D2}";

        /// <summary>
        /// QS Legacy Power Requirements Head text33
        /// </summary>
        public const string Head33 = "{D3}";

        /// <summary>
        /// QS Legacy Power Requirements Head text34
        /// </summary>
        public const string Head34 = "{D4}";

        /// <summary>
        /// QS Legacy Power Requirements Head text35
        /// </summary>
        public const string Head35 = "{D5}";

        /// <summary>
        /// QS Legacy Power Requirements Head text36
        /// </summary>
        public const string Head36 = "{D6}";

        /// <summary>
        /// QS Legacy Power Requirements Head text37
        /// </summary>
        public const string Head37 = "{D7}";

        /// <summary>
        /// QS Legacy Power Requirements Head text38
        /// </summary>
        public const string Head38 = "{D8}";

        /// <summary>
        /// QS Legacy Power Requirements PDU String
        /// </summary>
        public const string LPRText4 = "{(PDU)}";

        /// <summary>
        /// QS Legacy Power Requirements QSG String
        /// </summary>
        public const string LPRText5 = "{QSG}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LESN1 String
        /// </summary>
        public const string LPRText6 = "{LESN1}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LESN1 String
        /// </summary>
        public const string LPRText7 = "{LESN2}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LESN1 String
        /// </summary>
        public const string LPRText8 = "{LESN3}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LESN1 String
        /// </summary>
        public const string LPRText9 = "{LESN4}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LESN1 String
        /// </summary>
        public const string LPRText10 = "{LESN5}";

        /// <summary>
        /// QS Processor Legacy Power Requirements LESN1 String
        /// </summary>
        public const string LPRText11 = "{LESN6}";

        /// <summary>
        /// QS Processor Legacy Power Requirements PS1 String
        /// </summary>
        public const string LPRText12 = "{PS1}";

        /// <summary>
        /// QS Processor Legacy Power Requirements PS2 String
        /// </summary>
        public const string LPRText13 = "{PS2}";

        /// <summary>
        /// QS Processor Legacy Power Requirements PS3 String
        /// </summary>
        public const string LPRText14 = "{PS3}";

        /// <summary>
        /// QS Processor Legacy Power Requirements Hub1 String
        /// </summary>
        public const string LPRText15 = "{Hub1}";

        /// <summary>
        /// QS Processor Legacy Power Requirements Hub String
        /// </summary>
        public const string LPRText16 = "{Hub Text}";

        /// <summary>
        /// QS Processor Legacy Power Requirements PD String
        /// </summary>
        public const string LPRText17 = "{PD}";

        /// <summary>
        /// QS Processor Legacy Power Requirements ST String
        /// </summary>
        public const string LPRText18 = "{ST}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM1 String
        /// </summary>
        public const string LPRText19 = "{QSM1}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM2 String
        /// </summary>
        public const string LPRText20 = "{QSM2}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM3 String
        /// </summary>
        public const string LPRText21 = "{QSM3}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM4 String
        /// </summary>
        public const string LPRText22 = "{QSM4}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM5 String
        /// </summary>
        public const string LPRText23 = "{QSM5}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM6 String
        /// </summary>
        public const string LPRText24 = "{QSM6}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM7 String
        /// </summary>
        public const string LPRText25 = "{QSM7}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM8 String
        /// </summary>
        public const string LPRText26 = "{QSM8}";

        /// <summary>
        /// QS Processor Legacy Power Requirements IO1 String
        /// </summary>
        public const string LPRText27 = "{IO1}";

        /// <summary>
        /// QS Processor Legacy Power Requirements IO2 String
        /// </summary>
        public const string LPRText28 = "{IO2}";

        /// <summary>
        /// QS Processor Legacy Power Requirements IO3 String
        /// </summary>
        public const string LPRText29 = "{IO3}";

        /// <summary>
        /// QS Processor Legacy Power Requirements ESNIO String
        /// </summary>
        public const string LPRText30 = "{ESNIO}";

        /// <summary>
        /// QS Processor Legacy Power Requirements QSM2 Text String
        /// </summary>
        public const string LPRText39 = "{QSM2 Text}";

        /// <summary>
        /// WL Control Block text1
        /// </summary>
        public const string WLText1 = "{WL1}";

        /// <summary>
        /// WL Control Block text2
        /// </summary>
        public const string WLText2 = "{WL2}";

        /// <summary>
        /// WL Control Block text3
        /// </summary>
        public const string WLText3 = "{WL3}";

        /// <summary>
        /// WL Control Block text4
        /// </summary>
        public const string WLText4 = "{WL4}";

        /// <summary>
        /// WL Control Block text5
        /// </summary>
        public const string WLText5 = "{WL5}";

        /// <summary>
        /// WL Control Block text6
        /// </summary>
        public const string WLText6 = "{WL6}";

        /// <summary>
        /// WL Control Block text7
        /// </summary>
        public const string WLText7 = "{WL7}";

        /// <summary>
        /// WL Control Block text8
        /// </summary>
        public const string WLText8 = "{WL8}";

        /// <summary>
        /// WL Control Block text9
        /// </summary>
        public const string WLText9 = "{WL9}";

        /// <summary>
        /// WL Control Block text10
        /// </summary>
        public const string WLText10 = "{WL10}";

        /// <summary>
        /// WL Control Block text11
        /// </summary>
        public const string WLText11 = "{WL11}";

        /// <summary>
        /// WL Control Block text12
        /// </summary>
        public const string WLText12 = "{WL12}";

        /// <summary>
        /// WL Control Block text13
        /// </summary>
        public const string WLText13 = "{WL13}";

        /// <summary>
        /// WL Control Block text14
        /// </summary>
        public const string WLText14 = "{WL14}";

        /// <summary>
        /// WL Control Block text15
        /// </summary>
        public const string WLText15 = "{WL15}";

        /// <summary>
        /// WL Control Block text16
        /// </summary>
        public const string WLText16 = "{WL16}";

        /// <summary>
        /// WL Control Block text17
        /// </summary>
        public const string WLText17 = "{WL17}";

        /// <summary>
        /// WL Control Block text18
        /// </summary>
        public const string WLText18 = "{WL18}";

        /// <summary>
        /// WL Control Block text19
        /// </summary>
        public const string WLText19 = "{WL19}";

        /// <summary>
        /// WL Control Block text20
        /// </summary>
        public const string WLText20 = "{WL20}";

        /// <summary>
        /// WL Control Block text21
        /// </summary>
        public const string WLText21 = "{WL21}";

        /// <summary>
        /// WL Control Block text22
        /// </summary>
        public const string WLText22 = "{WL22}";

        /// <summary>
        /// WL Control Block text23
        /// </summary>
        public const string WLText23 = "{WL23}";

        /// <summary>
        /// WL Control Block text24
        /// </summary>
        public const string WLText24 = "{WL24}";

        /// <summary>
        /// WL Control Block text25
        /// </summary>
        public const string WLText25 = "{WL25}";

        /// <summary>
        /// WL Control Block text26
        /// </summary>
        public const string WLText26 = "{WL26}";

        /// <summary>
        /// WL Control Block text27
        /// </summary>
        public const string WLText27 = "{WL27}";

        /// <summary>
        /// WL Control Block text28
        /// </summary>
        public const string WLText28 = "{WL28}";

        /// <summary>
        /// WL Control Block text30
        /// </summary>
        public const string WLText30 = "{WL30}";

        /// <summary>
        /// WL Control Block text31
        /// </summary>
        public const string WLText31 = "{WL31}";

        /// <summary>
        /// WL Control Block text32
        /// </summary>
        public const string WLText32 = "{WL32}";

        /// <summary>
        /// Load Circuit Notes
        /// </summary>
        public const string LSHeader = "{LS Notes}";

        /// <summary>
        /// LSP
        /// </summary>
        public const string LSPText = "LSP";

        /// <summary>
        /// LSPG
        /// </summary>
        public const string LSPGText = "LSPG";

        /// <summary>
        /// LSD
        /// </summary>
        public const string LSDText = "LSD";

        /// <summary>
        /// LSDG
        /// </summary>
        public const string LSDGText = "LSDG";

        /// <summary>
        /// Left Brace.
        /// </summary>
        public const string bracesStart = "{";

        /// <summary>
        /// Right Brace.
        /// </summary>
        public const string bracesEnd = "}";

        /// <summary>
        /// LSHText1
        /// </summary>
        public const string LSHText1 = "{LSH1}";

        /// <summary>
        /// LSHText2
        /// </summary>
        public const string LSHText2 = "{LSH2}";

        /// <summary>
        /// LSHText3
        /// </summary>
        public const string LSHText3 = "{LSH3}";

        /// <summary>
        /// LSHText4
        /// </summary>
        public const string LSHText4 = "{LSH4}";

        /// <summary>
        /// LSHText5
        /// </summary>
        public const string LSHText5 = "{LSH5}";

        /// <summary>
        /// LSHText6
        /// </summary>
        public const string LSHText6 = "{LSH6}";

        /// <summary>
        /// LSHText7
        /// </summary>
        public const string LSHText7 = "{LSH7}";

        /// <summary>
        /// LSHText8
        /// </summary>
        public const string LSHText8 = "{LSH8}";

        /// <summary>
        /// LSHText9
        /// </summary>
        public const string LSHText9 = "{LSH9}";

        /// <summary>
        /// LSHText10
        /// </summary>
        public const string LSHText10 = "{LSH10}";

        /// <summary>
        /// LSHText11
        /// </summary>
        public const string LSHText11 = "{LSH11}";

        /// <summary>
        /// LSHText12
        /// </summary>
        public const string LSHText12 = "{LSH12}";

        /// <summary>
        /// LSPText1
        /// </summary>
        public const string LSPText1 = "{LSP1}";

        /// <summary>
        /// LSPText2
        /// </summary>
        public const string LSPText2 = "{LSP2}";

        /// <summary>
        /// LSPText3
        /// </summary>
        public const string LSPText3 = "{LSP3}";

        /// <summary>
        /// LSPText4
        /// </summary>
        public const string LSPText4 = "{LSP4}";

        /// <summary>
        /// LSPText5
        /// </summary>
        public const string LSPText5 = "{LSP5}";

        /// <summary>
        /// LSPText6
        /// </summary>
        public const string LSPText6 = "{LSP6}";

        /// <summary>
        /// LSPText7
        /// </summary>
        public const string LSPText7 = "{LSP7}";

        /// <summary>
        /// LSPText8
        /// </summary>
        public const string LSPText8 = "{LSP8}";

        /// <summary>
        /// LSPText9
        /// </summary>
        public const string LSPText9 = "{LSP9}";

        /// <summary>
        /// LSPText10
        /// </summary>
        public const string LSPText10 = "{LSP10}";

        /// <summary>
        /// LSPText11
        /// </summary>
        public const string LSPText11 = "{LSP11}";

        /// <summary>
        /// LSPText12
        /// </summary>
        public const string LSPText12 = "{LSP12}";

        /// <summary>
        /// LSPGText1
        /// </summary>
        public const string LSPGText1 = "{LSPG1}";

        /// <summary>
        /// LSPGText2
        /// </summary>
        public const string LSPGText2 = "{LSPG2}";

        /// <summary>
        /// LSPGText3
        /// </summary>
        public const string LSPGText3 = "{LSPG3}";

        /// <summary>
        /// LSPGText4
        /// </summary>
        public const string LSPGText4 = "{LSPG4}";

        /// <summary>
        /// LSPGText5
        /// </summary>
        public const string LSPGText5 = "{LSPG5}";

        /// <summary>
        /// LSPGText6
        /// </summary>
        public const string LSPGText6 = "{LSPG6}";

        /// <summary>
        /// LSPGText7
        /// </summary>
        public const string LSPGText7 = "{LSPG7}";

        /// <summary>
        /// LSPGText8
        /// </summary>
        public const string LSPGText8 = "{LSPG8}";

        /// <summary>
        /// LSPGText9
        /// </summary>
        public const string LSPGText9 = "{LSPG9}";

        /// <summary>
        /// LSPGText10
        /// </summary>
        public const string LSPGText10 = "{LSPG10}";

        /// <summary>
        /// LSPGText11
        /// </summary>
        public const string LSPGText11 = "{LSPG11}";

        /// <summary>
        /// LSPGText12
        /// </summary>
        public const string LSPGText12 = "{LSPG12}";

        /// <summary>
        /// LSDText1
        /// </summary>
        public const string LSDText1 = "{LSD1}";

        /// <summary>
        /// LSDText2
        /// </summary>
        public const string LSDText2 = "{LSD2}";

        /// <summary>
        /// LSDText3
        /// </summary>
        public const string LSDText3 = "{LSD3}";

        /// <summary>
        /// LSDText4
        /// </summary>
        public const string LSDText4 = "{LSD4}";

        /// <summary>
        /// LSDText5
        /// </summary>
        public const string LSDText5 = "{LSD5}";

        /// <summary>
        /// LSDText6
        /// </summary>
        public const string LSDText6 = "{LSD6}";

        /// <summary>
        /// LSDText7
        /// </summary>
        public const string LSDText7 = "{LSD7}";

        /// <summary>
        /// LSDText8
        /// </summary>
        public const string LSDText8 = "{LSD8}";

        /// <summary>
        /// LSDText9
        /// </summary>
        public const string LSDText9 = "{LSD9}";

        /// <summary>
        /// LSDText10
        /// </summary>
        public const string LSDText10 = "{LSD10}";

        /// <summary>
        /// LSDText11
        /// </summary>
        public const string LSDText11 = "{LSD11}";

        /// <summary>
        /// LSDText12
        /// </summary>
        public const string LSDText12 = "{LSD12}";

        /// <summary>
        /// LSDGText1
        /// </summary>
        public const string LSDGText1 = "{LSDG1}";

        /// <summary>
        /// LSDGText2
        /// </summary>
        public const string LSDGText2 = "{LSDG2}";

        /// <summary>
        /// LSDGText3
        /// </summary>
        public const string LSDGText3 = "{LSDG3}";

        /// <summary>
        /// LSDGText4
        /// </summary>
        public const string LSDGText4 = "{LSDG4}";

        /// <summary>
        /// LSDGText5
        /// </summary>
        public const string LSDGText5 = "{LSDG5}";

        /// <summary>
        /// LSDGText6
        /// </summary>
        public const string LSDGText6 = "{LSDG6}";

        /// <summary>
        /// LSDGText7
        /// </summary>
        public const string LSDGText7 = "{LSDG7}";

        /// <summary>
        /// LSDGText8
        /// </summary>
        public const string LSDGText8 = "{LSDG8}";

        /// <summary>
        /// LSDGText9
        /// </summary>
        public const string LSDGText9 = "{LSDG9}";

        /// <summary>
        /// LSDGText10
        /// </summary>
        public const string LSDGText10 = "{LSDG10}";

        /// <summary>
        /// LSDGText11
        /// </summary>
        public const string LSDGText11 = "{LSDG11}";

        /// <summary>
        /// LSDGText12
        /// </summary>
        public const string LSDGText12 = "{LSDG12}";

        /// <summary>
        /// Title text.
        /// </summary>
        public const string TitleOneline = "{One-Line}";

        /// <summary>
        /// Not For Construction text.           
        /// </summary>
        public const string NFC = "{NFC}";

        /// <summary>
        /// Of text.           
        /// </summary>
        public const string Of = "{of}";

        /// <summary>
        /// Warning text.            
        /// </summary>
        public const string Warning = "{Warning}";

        /// <summary>
        /// Release text.            
        /// </summary>
        public const string ReleaseText = "{Release Text}";

        /// <summary>
        /// WLtext.            
        /// </summary>
        public const string WLtext = "{Wire Legend}";

        /// <summary>
        /// MultiDeviceRef.            
        /// </summary>
        public const string MultiDeviceRef = "{REF Text}";

        /// <summary>
        /// CCBRLOffRef.            
        /// </summary>
        public const string CCBRLOffRef = "To EcoSystem device on {Model #} on page {#}";

        /// <summary>
        /// MultiRef.            
        /// </summary>
        public const string MultiRef = "To multiple devices on pages {1, 2, and 3}";

        /// <summary>
        /// PageRef.            
        /// </summary>
        public const string PageRef = "on page {#}";

        /// <summary>
        /// WiredonRef.            
        /// </summary>
        public const string WiredonRef = "To EcoSystem device on";

        /// <summary>
        /// WiredoffRef.            
        /// </summary>
        public const string WiredoffRef = "To";

        /// <summary>
        /// Link text.
        /// </summary>
        public const string Link = "{Link}";

        /// <summary>
        /// From text.
        /// </summary>
        public const string From = "From";

        /// <summary>
        /// Device number of a missing device.
        /// </summary>
        public const string NullDeviceNumber = "#0";

        /// <summary>
        /// TTap initial text.
        /// </summary>
        public const string TTapInitialText = "T";

        /// <summary>
        /// TTap upper text.
        /// </summary>
        public const string TTapUpText = "TEXT UP";

        /// <summary>
        /// TTap bottom text.
        /// </summary>
        public const string TTapBottomText = "TEXT BOTTOM";

        /// <summary>
        /// P51 reference text.
        /// </summary>
        public const string P51RefText = "{Ref}";

        /// <summary>
        /// Reference text.
        /// </summary>
        public const string RefText = "{Ref}";

        /// <summary>
        /// PoE NonRev transformer replacement for PRText47.
        /// </summary>
        public const string TP_Transformer = "TP_Transformer";

        /// <summary>
        /// PoE Reference Text
        /// </summary>
        public const string PoEReference = "PoEReference";

        /// <summary>
        /// PoE Reference Text
        /// </summary>
        public const string PoEReferenceText = "{POE Text}";

        /// <summary>
        /// NWK Ethernet Reference Text
        /// </summary>
        public const string NWK_Ethernet_Reference = "NWK_Ethernet_Reference";

        /// <summary>
        /// NWK Reference Text
        /// </summary>
        public const string NetworkRefText = "{NW Text}";

        /// <summary>
        /// Maximum length of description
        /// </summary>
        public const int MaximumlengthOfPanelDescription = 710;

        /// <summary>
        /// String id of the "From Page" text.
        /// </summary>
        public const int FromPageTextStringId = 16834;

        /// <summary>
        /// String id of the "To Page" text.
        /// </summary>
        public const int ToPageTextStringId = 16833;

        /// <summary>
        /// String id of the "To next section" text.
        /// </summary>
        public const int ToNextSectionStringId = 24451;

        /// <summary>
        /// String id of the "From previous section" text.
        /// </summary>
        public const int FromPreviousSectionStringId = 24452;

        /// <summary>
        /// String id of the "To section" text for outputs.
        /// </summary>
        public const int ToSectionForOutputsStringId = 24451;

        /// <summary>
        /// String id of the "To" text.
        /// </summary>
        public const int ToTextStringId = 19391;

        /// <summary>
        /// String id of the section page number text.
        /// </summary>
        public const int ToSectionPageNumberStringId = 19392;

        /// <summary>
        /// String id of the "From" text.
        /// </summary>
        public const int FromTextStringId = 19394;

        /// <summary>
        /// String id of the page number text.
        /// </summary>
        public const int PagePageNumberStringId = 19393;

        /// <summary>
        /// String id of the "To Page for input" text.
        /// </summary>
        public const int ToPageForInputStringId = 16835;

        /// <summary>
        /// String id of the "To Page for additional inputs" text.
        /// </summary>
        public const int ToPageForAdditionalInputsStringId = 16836;

        /// <summary>
        /// String id of the "Output" text.
        /// </summary>
        public const int OutputStringId = 14049;

        /// <summary>
        /// String id of the gang back box text.
        /// </summary>
        public const int GangBackBoxStringId = 16333;

        /// <summary>
        /// String id of the gang back box install guide text.
        /// </summary>
        public const int GangBackBoxInstallGuideStringId = 36133;

        /// <summary>
        /// String id of the "Zone" text.
        /// </summary>
        public const int ZoneStringId = 14044;

        /// <summary>
        /// String id of the wattage unit text.
        /// </summary>
        public const int WattageUnitStringId = 14045;

        /// <summary>
        /// String id of the unspecified wattage text.
        /// </summary>
        public const int UnspecifiedWattageStringId = 20950;

        /// <summary>
        /// String id of the "Fixtures" text.
        /// </summary>
        public const int FixturesStringId = 14046;

        /// <summary>
        /// String id of the "Fixture" text.
        /// </summary>
        public const int FixtureStringId = 14047;

        /// <summary>
        /// Maximum length of the project name data.
        /// </summary>
        public const int ProjectNameDataLength = 29;

        /// <summary>
        /// Maximum length of the file name data.
        /// </summary>
        public const int FileNameDataLength = 32;

        /// <summary>
        /// Maximum length of the project location data.
        /// </summary>
        public const int ProjectLocationDataLength = 35;

        /// <summary>
        /// Maximum length of the document revision data.
        /// </summary>
        public const int DocumentRevisionDataLength = 20;

        /// <summary>
        /// Maximum length of the project number data.
        /// </summary>
        public const int ProjectNumberDataLength = 24;

        /// <summary>
        /// String id of the fixture name and type text.
        /// </summary>
        public const int FixtureNameAndTypeStringId = 15023;

        /// <summary>
        /// String id of the multiple fixture types text.
        /// </summary>
        public const int MultipleFixtureTypesStringId = 27820;

        /// <summary>
        /// String id of the load block text.
        /// </summary>
        public const int LoadBlockStringId = 23304;

        /// <summary>
        /// One-Line report name.
        /// </summary>
        public const string OneLineReportName = "One-Line";

        /// <summary>
        /// Cover page project name placeholder.
        /// </summary>
        public const string CoverPageProjectName = "{Project Name}";

        /// <summary>
        /// Cover page project location placeholder.
        /// </summary>
        public const string CoverPageProjectLocation = "{Location}";

        /// <summary>
        /// Cover page project number placeholder.
        /// </summary>
        public const string CoverPageProjectNumber = "{Project Number}";

        /// <summary>
        /// Cover page project type placeholder.
        /// </summary>
        public const string CoverPageProjectType = "{Project Type}";

        /// <summary>
        /// Cover page project notes placeholder.
        /// </summary>
        public const string CoverPageNotes = "{Project Notes}";

        /// <summary>
        /// Cover page date placeholder.
        /// </summary>
        public const string CoverPageDate = "{Date: month day, year}";

        /// <summary>
        /// Cover page time placeholder.
        /// </summary>
        public const string CoverPageTime = "{Time: 12 hr format}";

        /// <summary>
        /// Page layout block name.
        /// </summary>
        public const string PageBlock = "PageLayout 85x11";

        /// <summary>
        /// D-Size title block name.
        /// </summary>
        public const string PageBlockDSize = "TitleBlock D-Size";

        /// <summary>
        /// D-Size residential title block name.
        /// </summary>
        public const string PageBlockDSizeResidential = "TitleBlock D-Size Residential";

        /// <summary>
        /// D-Size LSI title block name.
        /// </summary>
        public const string PageBlockDSizeForLSI = "TitleBlock_LSI D Size";

        /// <summary>
        /// Unpowered devices warning block name.
        /// </summary>
        public const string WarningUnpoweredDevices = "Warning Unpowered Devices";

        /// <summary>
        /// Third party warning block name.
        /// </summary>
        public const string ThirdPartyWarning = "Third Party Warning";

        /// <summary>
        /// Third party warning placeholder.
        /// </summary>
        public const string ThirdPartyWarningText = "{ThirdPartyWarning}";

        /// <summary>
        /// Not for construction text block name.
        /// </summary>
        public const string NotForConstruction = "TextBlock Not For Construction";

        /// <summary>
        /// Services block name.
        /// </summary>
        public const string BelridorServices = "Belridor Services";

        /// <summary>
        /// Check box block name.
        /// </summary>
        public const string CheckBox = "check box";

        /// <summary>
        /// A-Size note to contractor block name.
        /// </summary>
        public const string NoteToContractorASize = "NoteToContractorASize";

        /// <summary>
        /// D-Size note to contractor block name.
        /// </summary>
        public const string NoteToContractorDSize = "NoteToContractorDSize";

        /// <summary>
        /// Athena note to contractor block name.
        /// </summary>
        public const string NoteToContractorAthena = "Note_To_Contractor_Athena";

        /// <summary>
        /// Note to contractor heading block name.
        /// </summary>
        public const string NoteToContractorHeader = "Note_To_Contractor_Heading";

        /// <summary>
        /// Quantum note to contractor block name.
        /// </summary>
        public const string NoteToContractorQuantum = "Note_To_Contractor_Quantum";

        /// <summary>
        /// Note to contractor footer block name.
        /// </summary>
        public const string NoteToContractorFooter = "Note_To_Contractor_Footer";

        /// <summary>
        /// LED notes block name.
        /// </summary>
        public const string LEDNotes = "LEDNotes";

        /// <summary>
        /// A-Size wiring notes block name.
        /// </summary>
        public const string WiringNotesASize = "WiringNotesASize";

        /// <summary>
        /// D-Size wiring notes block name.
        /// </summary>
        public const string WiringNotesDSize = "WiringNotesDSize";

        /// <summary>
        /// Power requirements block name.
        /// </summary>
        public const string PowerRequirements = "PowerRequirements";

        /// <summary>
        /// Large size power requirements block name.
        /// </summary>
        public const string PowerRequirementsLSize = "PowerRequirementsLSize";

        /// <summary>
        /// Network wiring notes block name.
        /// </summary>
        public const string NetowrkNotes = "NetworkWiringNotes";

        /// <summary>
        /// Large size network wiring notes block name.
        /// </summary>
        public const string NetowrkNotesLSize = "NetworkWiringNotesLSize";

        /// <summary>
        /// Server block name.
        /// </summary>
        public const string Server = "Server";

        /// <summary>
        /// Network block name.
        /// </summary>
        public const string GulliverNetwork = "GulliverNetwork";

        /// <summary>
        /// Athena network block name.
        /// </summary>
        public const string AthenaNetwork = "AthenaNetwork";

        /// <summary>
        /// D-Size suffix.
        /// </summary>
        public const string Dsize = "DSize";

        /// <summary>
        /// Desktop block name.
        /// </summary>
        public const string Desktop = "Desktop";

        /// <summary>
        /// Laptop block name.
        /// </summary>
        public const string Laptop = "Laptop";

        /// <summary>
        /// Server with display block name.
        /// </summary>
        public const string ServerWithDisplay = "ServerWithDisplay";

        /// <summary>
        /// GreenGlance PC and display block name.
        /// </summary>
        public const string GreenGlancePCAndDisplay = "GreenGlancePCAndDisplay";

        /// <summary>
        /// iPad block name.
        /// </summary>
        public const string iPad = "iPad";

        /// <summary>
        /// BACnet reference block name.
        /// </summary>
        public const string ReferenceToBacNET = "ReferenceToBacNET";

        /// <summary>
        /// PMS reference block name.
        /// </summary>
        public const string PMSRef = "PMSRef";

        /// <summary>
        /// Door lock license reference block name.
        /// </summary>
        public const string DoorLockLicenseRef = "DoorLockLicenseRef";

        /// <summary>
        /// HotSOS reference block name.
        /// </summary>
        public const string HotSosRef = "HotSosRef";

        /// <summary>
        /// Wire legend block name.
        /// </summary>
        public const string WireLegend = "WireLegend";

        /// <summary>
        /// Wire gauge block name.
        /// </summary>
        public const string WireGauge = "WireGauge";

        /// <summary>
        /// Source drawing name.
        /// </summary>
        public const string Source = "Source";

        /// <summary>
        /// Latest one-line source drawing name.
        /// </summary>
        public const string SourceOneLineLatest = "Source_OneLine_Latest";

        /// <summary>
        /// Cover page block name.
        /// </summary>
        public const string CoverPageBlock = "PageBlock Cover Page 85 x 11";

        /// <summary>
        /// Cover page date format.
        /// </summary>
        public const string CoverPageDateFormat = "MMMM dd, yyyy";

        /// <summary>
        /// Cover page time format.
        /// </summary>
        public const string CoverPageTimeFormat = "hh:mm tt";

        /// <summary>
        /// QS ESN base component name.
        /// </summary>
        public const string QSESNBaseComponent = "QSESNBaseComponent";

        /// <summary>
        /// International ESN name.
        /// </summary>
        public const string InternationalESN = "ESNDali";

        /// <summary>
        /// Text line 1 attribute.
        /// </summary>
        public const string TextLine1 = "Text Line 1";

        /// <summary>
        /// Text line 2 attribute.
        /// </summary>
        public const string TextLine2 = "Text Line 2";

        /// <summary>
        /// Text line 3 attribute.
        /// </summary>
        public const string TextLine3 = "Text Line 3";

        /// <summary>
        /// Page reference number placeholder.
        /// </summary>
        public const string PageReferenceNumber = "{P}";

        /// <summary>
        /// Text up attribute.
        /// </summary>
        public const string TextUp = "Text Up";

        /// <summary>
        /// Text right attribute.
        /// </summary>
        public const string TextRight = "Text Right";

        /// <summary>
        /// Text bottom attribute.
        /// </summary>
        public const string TextBottom = "Text Bottom";

        /// <summary>
        /// Wall mount dual technology sensor description.
        /// </summary>
        public const string WallMountDualTechnologyDescription = "Wall Occ Sensor";

        /// <summary>
        /// Ceiling mount dual technology sensor description.
        /// </summary>
        public const string CeilingMountDualTechnologyDescription = "Occ/Vac Sensor";

        /// <summary>
        /// Daylight sensor description.
        /// </summary>
        public const string DaylightSensor = "Daylight Sensor";

        /// <summary>
        /// Contact closure output load type.
        /// </summary>
        public const string ContactClosureOutputLoadType = "Contact Closure Output";

        /// <summary>
        /// CCO wattage text.
        /// </summary>
        public const string CCOWattageByOthers = "by others";

        /// <summary>
        /// Zero wattage text.
        /// </summary>
        public const string ZeroWattage = "0 W";

        /// <summary>
        /// ToPageSpace
        /// </summary>
        public const string ToPageSpace = "To Page ";

        /// <summary>
        /// FromPageSpace
        /// </summary>
        public const string FromPageSpace = "From Page ";

        /// <summary>
        /// Notes on wiring page reference text.
        /// </summary>
        public const string PageSpace = "to Notes on Wiring on page ";

        /// <summary>
        /// Notes on wiring first page reference text.
        /// </summary>
        public const string PageOne = "to Notes on Wiring on page 1";

        /// <summary>
        /// Normal/emergency input power block name.
        /// </summary>
        public const string InputPowerBlocNormalEmergency = "InputPowerBlocNormalEmergency";

        /// <summary>
        /// Normal/emergency input power block name for GrafikEye.
        /// </summary>
        public const string InputPowerBlockNormalEmergencyForGrafikEye = "InputPowerBlockNormalEmergencyForGrafikEye";

        /// <summary>
        /// Input power block name for GrafikEye.
        /// </summary>
        public const string InputPowerBlockForGrafikEye = "InputPowerBlockForGrafikEye";

        /// <summary>
        /// Input power block name.
        /// </summary>
        public const string InputPowerBlock = "InputPowerBlock";

        /// <summary>
        /// Normal/emergency input power block name for zones.
        /// </summary>
        public const string InputPowerBlocNormalEmergencyForZone = "InputPowerBlocNormalEmergencyForZone";

        /// <summary>
        /// Input power block name for zones.
        /// </summary>
        public const string InputPowerBlockForZone = "InputPowerBlockForZone";

        /// <summary>
        /// X string.
        /// </summary>
        public const string XString = "{X}";

        /// <summary>
        /// Y string.
        /// </summary>
        public const string YString = "{Y}";

        /// <summary>
        /// Z String.
        /// </summary>
        public const string ZString = "{Z}";

        /// <summary>
        /// FromSpace
        /// </summary>
        public const string FromSpace = "From ";

        /// <summary>
        /// OnPageSpace
        /// </summary>
        public const string OnPageSpace = "on page ";

        /// <summary>
        /// ToSpace
        /// </summary>
        public const string ToSpace = "To ";

        /// <summary>
        /// SpaceOther
        /// </summary>
        public const string SpaceOther = " other";

        /// <summary>
        /// Comma
        /// </summary>
        public const string Comma = ",";

        /// <summary>
        /// OutputToPageX string used in WLCU.
        /// </summary>
        public const string OutputToPageX = "Output {##} - To Page {###}";

        /// <summary>
        /// PageNo text.
        /// </summary>
        public const string PageNo = "{Page No}";

        /// <summary>
        /// To Ethernet Network on page x
        /// </summary>
        public const string ToEthernetNetworkonpagex = "To Ethernet Network on page x";

        /// <summary>
        /// LMF Model number string used in LMF2 block
        /// </summary>
        public const string LMFModel = "{LMF Model #}";

        /// <summary>
        /// Number of fixtures text.
        /// </summary>
        public const string NumberOfFixtures = "{## of Fixture}";

        /// <summary>
        /// FixtureType text.
        /// </summary>
        public const string FixtureTypeInCurlyBrackets = "{Fixture Type}";

        /// <summary>
        /// AreaName text.
        /// </summary>
        public const string AreaName2 = "{Area}";

        /// <summary>
        /// ZoneName text.
        /// </summary>
        public const string ZoneName2 = "{Zone}";

        /// <summary>
        /// LoadType.
        /// </summary>
        public const string LoadType2 = "{Load}";

        /// <summary>
        /// Fixture.
        /// </summary>
        public const string Fixture2 = "{Fixture}";

        /// <summary>
        /// Output Number text.
        /// </summary>
        public const string OutputNumber = "{X}";

        /// <summary>
        /// Output Number used in WLCU.
        /// </summary>
        public const string OutputNumberBlock = "Output Number";

        /// <summary>
        /// CCO Output Number used in WLCU.
        /// </summary>
        public const string CCOOutputNumberBlock = "CCO Output Number";

        /// <summary>
        /// EcoSysLoop
        /// </summary>
        public const string EcoSysLoopHash = "{Eco Loop #}";

        /// <summary>
        /// EcoSysLoop
        /// </summary>
        public const string EcoSysLoop = "Loop";

        /// <summary>
        /// Zone
        /// </summary>
        public const string RemoteZoneName = "{Zone XX}";

        /// <summary>
        /// Device
        /// </summary>
        public const string RemoteDeviceName = "{on device YY}";

        /// <summary>
        /// page
        /// </summary>
        public const string RemoteDevicePageNo = "{on page ZZ}";

        /// <summary>
        /// Unknown Device
        /// </summary>
        public const string UnknownDevice = "unknown device";

        /// <summary>
        /// To Device
        /// </summary>
        public const string ToDevice = "To {Model #}";

        /// <summary>
        /// From Device
        /// </summary>
        public const string FromDevice = "From Device ";

        /// <summary>
        /// QP4Link1Info
        /// </summary>
        public const string QP4Link1Info = "   Link 1: QS Link";

        /// <summary>
        /// Emergency Power Pack Block.
        /// </summary>
        public const int EmergencyPowerPackBlock = 23291;

        /// <summary>
        /// ReferenceText.
        /// </summary>
        public const string ReferenceText = "Reference";

        /// <summary>
        /// EmergencyText.
        /// </summary>
        public const string EmergencyText = "Emergency";

        /// <summary>
        /// PowerSupplyText.
        /// </summary>
        public const string PowerSupplyText = "PowerSupply";

        /// <summary>
        /// KiwiOccupancy.
        /// </summary>
        public const string KiwiOccupancy = "KiwiOccupancy";

        /// <summary>
        /// KiwiVacancy.
        /// </summary>
        public const string KiwiVacancy = "KiwiVacancy";

        /// <summary>
        /// QuantumMotionSensorLoadType.
        /// </summary>
        public const string WLCUConnectedSensors = "{S_Text}";

        /// <summary>
        /// Load Type string
        /// </summary>
        public const string Load = "Load";

        /// <summary>
        /// Voltage Symbol.
        /// </summary>
        public const string VoltageSymbol = "VoltageSymbol";

        /// <summary>
        /// Localized non-dimmed load type text.
        /// </summary>
        public static readonly string NonDimmedLoadType = VisualIdManager.GetManager().GetString(I18NStringKey.NonDimmedLoadType);

        /// <summary>
        /// Localized fluorescent dimming ballast text.
        /// </summary>
        public static readonly string FluorescentDimmingBallast = VisualIdManager.GetManager().GetString(I18NStringKey.FluorescentDimmingBallast);

        /// <summary>
        /// Localized dimming ballast text.
        /// </summary>
        public static readonly string DimmingBallast = VisualIdManager.GetManager().GetString(I18NStringKey.DimmingBallast);

        /// <summary>
        /// Localized file name prefix.
        /// </summary>
        public static readonly string FileNamePrefix = VisualIdManager.GetManager().GetString(I18NStringKey.FileNamePrefix);

        /// <summary>
        /// Localized "None" text.
        /// </summary>
        public static readonly string None = VisualIdManager.GetManager().GetString(I18NStringKey.None);
    }
}
