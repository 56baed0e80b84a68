/*
 * Maps each setting a project can save to a fixed unsigned number through the single enum
 * PreferenceInfoType. The type holds no logic: every member states its number explicitly, so only
 * the pairing of name and number matters and declaration order carries no meaning. Members are
 * grouped loosely by name prefix, such as Programming_, Location_, CustomizeColumns_ and one block
 * per load type. Numbers inside a group are often out of sequence or scattered across the file. A
 * few members carry the ExportNotSupported attribute, which sets them apart from the rest for any
 * code that reads that attribute.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
	/// <summary>
    /// Value of these Preference Keys are stored in Database as part of Project.
    /// Any changes to the Enum PreferenceInfoType keys should accomodated Database specific changes.
    /// As per the above changes, It is safer to not to reuse the enum PreferenceInfoType values to avoid confusion between two references.
    /// If it is requied to reuse the values in future we need to clean up the database preference keys using corresponding upgrader
    /// </summary>
    public enum PreferenceInfoType : uint
    {
        /// <summary>
        /// Zero is default(PreferenceInfoType), so an unset field or a new array element of this
        /// type reads as Unknown. Casting any uint to this enum always succeeds, even for a number
        /// no member names. Such a value fails Enum.IsDefined and its ToString gives the bare
        /// digits, so a stored key with no member here shows up that way rather than as an
        /// exception.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Declaration order is not numeric order. Enum.GetValues returns members sorted by value,
        /// so this member (144) comes after Device_LockedPresetForDimmer (130) and
        /// Device_FadeOffRate (132), which are declared far below. Anything that lists these keys
        /// in value order will not match the order in this file.
        /// </summary>
        Programming_DefaultProgrammingModel = 144,
        
        /// <summary>
        /// The LED defaults come as two sets of three: 579–581 here and the _RA3 keys 916–918
        /// below. They are distinct numbers, so a value saved under Programming_DefaultLEDForSingle
        /// is never read back through Programming_DefaultLEDForSingle_RA3, or the other way round.
        /// </summary>
        Programming_DefaultLEDForSingle = 579,

        Programming_DefaultLEDForToggle = 580,

        Programming_DefaultLEDForDual = 581,

        Programming_DefaultLEDForSingle_RA3 = 916,

        Programming_DefaultLEDForToggle_RA3 = 917,

        Programming_DefaultLEDForDual_RA3 = 918,

        Programming_StopShadeIfMoving = 148,
        
        Programming_CycleDim = 577,

        Programming_PercentSelectByDefault = 635,

        Programming_PercentDefaults = 151,
        
        Programming_HoldTime = 152,        
        
        Programming_FadeTime = 153,
        
        Programming_DelayTime = 154,

        Programming_DKPZone = 155,
        
        Programming_DKPShade = 156,

        /// <summary>
        /// Vacation mode uses 157 and 158 for the start and end times, then 161–166 for the type,
        /// offset and time of day of each end. No member in this list holds 159 or 160. The three
        /// start keys (161–163) and the three end keys (164–166) line up one to one by suffix.
        /// </summary>
        VacationMode_StartTime = 157,
        
        VacationMode_EndTime = 158,

        VacationMode_StartTimeType = 161,

        VacationMode_StartTimeOffset = 162,

        VacationMode_StartTimeTimeOfDay = 163,

        VacationMode_EndTimeType = 164,

        VacationMode_EndTimeOffset = 165,

        VacationMode_EndTimeTimeOfDay = 166,

        Device_BackLightIntensity = 167,

        Device_BackBoxType = 168,

        Device_FontJustification = 169,

        Report_AccountType = 170,

        Report_AccountNumber = 171,

        Load_AutoLoadOn = 172,

        Load_DefaultShadeType = 572,

        Load_DefaultShadeCommunicationType = 573,

        Load_DefaultShadeGroupType = 825,

        Load_DefaultShadeCommunicationType_RA3 = 914,

        Load_DefaultShadeGroupType_RA3 = 915,

        /// <summary>
        /// From here most load types get a block of five keys with the same suffixes:
        /// ManualOverride, ElectronicBypass, VoltageCompensation, HighEnd and LowEnd. In many
        /// blocks the four non-bypass keys keep a run of numbers, while the bypass key takes a
        /// number from 667–698. Traced for AutoDetect this gives 175, 667, 177, 178, 179, and no
        /// member holds 176. Fluorescent010 repeats the shape with 181, 668, 183, 184, 185. Blocks
        /// such as FanEx (221–225) keep the bypass inside the run, so read each block's numbers
        /// rather than computing them from a pattern.
        /// </summary>
        AutoDetect_ManualOverride = 175,
        AutoDetect_ElectronicBypass = 667,
        AutoDetect_VoltageCompensation = 177,
        AutoDetect_HighEnd = 178,

        AutoDetect_LowEnd = 179,

        FluorescentSwitched_RaiseLowerConfiguration = 180,

        FluorescentSwitched_ManualOverride = 518,

        FluorescentSwitched_ElectronicBypass = 692,

        Fluorescent010_ManualOverride = 181,
        Fluorescent010_ElectronicBypass = 668,
        Fluorescent010_VoltageCompensation= 183,
        Fluorescent010_HighEnd = 184,
        Fluorescent010_LowEnd = 185,

        CCOMaintained_ManualOverride = 186,
        CCOMaintained_ElectronicBypass = 669,
        CCOMaintained_VoltageCompensation= 188,
        CCOMaintained_HighEnd = 189,
        CCOMaintained_LowEnd = 190,

        /// <summary>
        /// CCOMaintainedLighting differs from its neighbours. RaiseLowerConfiguration takes the
        /// head of the 191–195 run and ManualOverride is added at 533. Relay below has the same
        /// layout: 286 and 288–290, with bypass at 690 and ManualOverride at 520. So a block can
        /// hold six keys, not five.
        /// </summary>
        CCOMaintainedLighting_RaiseLowerConfiguration = 191,
        CCOMaintainedLighting_ElectronicBypass = 192,
        CCOMaintainedLighting_VoltageCompensation = 193,
        CCOMaintainedLighting_HighEnd = 194,
        CCOMaintainedLighting_LowEnd = 195,
        CCOMaintainedLighting_ManualOverride = 533,

        CCOPulsed_ManualOverride = 196,
        CCOPulsed_ElectronicBypass = 670,
        CCOPulsed_VoltageCompensation = 198,
        CCOPulsed_HighEnd = 199,
        CCOPulsed_LowEnd = 200,

        DMX1ChannelIntigration_ManualOverride = 201,
        DMX1ChannelIntigration_ElectronicBypass = 202,
        DMX1ChannelIntigration_VoltageCompensation = 203,
        DMX1ChannelIntigration_HighEnd = 204,
        DMX1ChannelIntigration_LowEnd = 205,

        DMX1ChannelLight_ManualOverride = 206,
        DMX1ChannelLight_ElectronicBypass = 207,
        DMX1ChanneLight_VoltageCompensation = 208,
        DMX1ChannelLight_HighEnd = 209,
        DMX1ChannelLight_LowEnd = 210,

        DMX3ChannelLight_ManualOverride = 211,
        DMX3ChannelLight_ElectronicBypass = 212,
        DMX3ChannelLight_VoltageCompensation = 213,
        DMX3ChannelLight_HighEnd = 214,
        DMX3ChannelLight_LowEnd = 215,

        ELV_ManualOverride = 216,
        ELV_ElectronicBypass = 671,
        ELV_VoltageCompensation = 218,
        ELV_HighEnd = 219,
        ELV_LowEnd = 220,

        FanEx_ManualOverride = 221,
        FanEx_ElectronicBypass = 222,
        FanEx_VoltageCompensation = 223,
        FanEx_HighEnd = 224,
        FanEx_LowEnd = 225,

        FanCeiling_ManualOverride = 226,
        FanCeiling_ElectronicBypass = 672,
        FanCeiling_VoltageCompensation = 228,
        FanCeiling_HighEnd = 229,
        FanCeiling_LowEnd = 230,

        Fluorescent100_ManualOverride = 231,
        Fluorescent100_ElectronicBypass = 673,
        Fluorescent100_VoltageCompensation = 233,
        Fluorescent100_HighEnd = 234,
        Fluorescent100_LowEnd = 235,

        Fluorescent3Wire_ManualOverride = 236,
        Fluorescent3Wire_ElectronicBypass = 674,
        Fluorescent3Wire_VoltageCompensation = 238,
        Fluorescent3Wire_HighEnd = 239,
        Fluorescent3Wire_LowEnd = 240,

        PulseWidthModulated_ManualOverride = 241,
        PulseWidthModulated_ElectronicBypass = 675,
        PulseWidthModulated_VoltageCompensation = 243,
        PulseWidthModulated_HighEnd = 244,
        PulseWidthModulated_LowEnd = 245,

        FluorescentTuWire_ManualOverride = 246,
        FluorescentTuWire_ElectronicBypass = 676,
        FluorescentTuWire_VoltageCompensation = 248,
        FluorescentTuWire_HighEnd = 249,
        FluorescentTuWire_LowEnd = 250,

        Incandescent_ManualOverride = 251,
        Incandescent_ElectronicBypass = 677,
        Incandescent_VoltageCompensation = 253,
        Incandescent_HighEnd = 254,
        Incandescent_LowEnd = 255,

        LED3Wire_ManualOverride = 256,
        LED3Wire_ElectronicBypass = 678,
        LED3Wire_VoltageCompensation = 258,
        LED3Wire_HighEnd = 259,
        LED3Wire_LowEnd = 260,

        LED010_ManualOverride = 261,
        LED010_ElectronicBypass = 679,
        LED010_VoltageCompensation = 263,
        LED010_HighEnd = 264,
        LED010_LowEnd = 265,

        LEDForward_ManualOverride = 266,
        LEDForward_ElectronicBypass = 680,
        LEDForward_VoltageCompensation = 268,
        LEDForward_HighEnd = 269,
        LEDForward_LowEnd = 270,

        LEDReversed_ManualOverride = 271,
        LEDReversed_ElectronicBypass = 681,
        LEDReversed_VoltageCompensation = 273,
        LEDReversed_HighEnd = 274,
        LEDReversed_LowEnd = 275,

        MLV_ManualOverride = 276,
        MLV_ElectronicBypass = 682,
        MLV_VoltageCompensation = 278,
        MLV_HighEnd = 279,
        MLV_LowEnd = 280,

        Neon_ManualOverride = 281,
        Neon_ElectronicBypass = 683,
        Neon_VoltageCompensation = 283,
        Neon_HighEnd = 284,
        Neon_LowEnd = 285,

        Relay_RaiseLowerConfiguration = 286,
        Relay_ElectronicBypass = 690,
        Relay_VoltageCompensation = 288,
        Relay_HighEnd = 289,
        Relay_LowEnd = 290,
        Relay_ManualOverride = 520,

        /// <summary>
        /// The switched load types carry only three keys each: RaiseLowerConfiguration,
        /// ManualOverride and ElectronicBypass. For several of them the raise/lower key is named
        /// without the Switched part while the other two include it, for example
        /// Incandescent_RaiseLowerConfiguration (292) beside IncandescentSwitched_ManualOverride
        /// (516). A name assembled from one prefix therefore will not find all three keys. The
        /// Neon_ and MLV_ prefixes each name keys from both a five-key block above and a switched
        /// block here.
        /// </summary>
        ELVSwitched_RaiseLowerConfiguration = 291,
        ELVSwitched_ManualOverride = 531,
        ELVSwitched_ElectronicBypass = 698,

        Incandescent_RaiseLowerConfiguration = 292,
        IncandescentSwitched_ManualOverride = 516,
        IncandescentSwitched_ElectronicBypass = 691,

        LED_RaiseLowerConfiguration = 293,
        LEDSwitched_ManualOverride = 521,
        LEDSwitched_ElectronicBypass = 693,

        MLV_RaiseLowerConfiguration = 294,
        MLVSwitched_ManualOverride = 523,
        MLVSwitched_ElectronicBypass = 694,

        HPS_RaiseLowerConfiguration = 295,
        HPSSwitched_ManualOverride = 527,
        HPSSwitched_ElectronicBypass = 696,

        Motor_RaiseLowerConfiguration = 296,
        MotorSwitched_ManualOverride = 525,
        MotorSwitched_ElectronicBypass = 695,

        Neon_RaiseLowerConfiguration = 297,
        NeonSwitched_ManualOverride = 529,
        NeonSwitched_ElectronicBypass = 697,

        /// <summary>
        /// The Moto3 keys take the run 298–301. The column keys CustomizeColumns_JogTime through
        /// CustomizeColumns_JogToLatchTime (377–380) are separate numbers, so a value saved under
        /// one group is never seen under the other.
        /// </summary>
        Moto3_JogTime = 298,
        Moto3_TimeToOff = 299,
        Moto3_Interlock = 300,
        Moto3_JogToLatch = 301,

        VingCardFeatureEnabled = 320,

        MostCommonVoltage = 304,

        AlternateVoltage = 305,

        MostCommonAmperage = 306,

        AlternateAmperage = 307,

        RFPropductFrequency = 308,

        IsDemoModeEnabled = 309,

        ProjectOption_TransformerPlugType = 310,

        ProjectOption_TemperatureUnits = 354,

        ProjectOption_CurrencyType = 355,

        /// <summary>
        /// Default colours for five keypad families take the run 311–315.
        /// Color_DefaultColorForGrafikT is declared much further down, with the number 616.
        /// </summary>
        Color_DefaultColorForNovaTStar = 311,

        Color_DefaultColorForDesigner = 312,

        Color_DefaultColorForQSG = 313,

        Color_DefaultColorForTableTopKeypad = 314,

        Color_DefaultColorForEuro = 315,
                
        /// <summary>
        /// These device keys hold 130–143, the lowest numbers after Unknown and the 62–70 installer
        /// keys, yet they are declared after 315. FadeOffRate (132) is numerically below FadeOnRate
        /// (134) even though it is declared second.
        /// </summary>
        Device_FadeOnRate = 134,

        Device_FadeOffRate = 132,

        Device_LockedPresetForDimmer = 130,

        Device_LockedPresetForFanSpeed = 143,

        Device_ProtectedPresetEnabled = 131,

        Device_ProtectedPresetForFansEnabled = 356,

        /// <summary>
        /// The DALI and EcoSystem blocks keep the five-key shape. Their non-bypass keys sit in
        /// 334–338, 339–343, 344–348 and 349–353, with the second number of each run unused. Their
        /// bypass keys are 684–687. The EcoSystemBallastModule keys just below are only a
        /// LowEnd/HighEnd pair (476, 477), with no override, bypass or compensation keys.
        /// </summary>
        FluorescentDALI_ManualOverride = 334,
        FluorescentDALI_ElectronicBypass = 684,
        FluorescentDALI_VoltageCompensation = 336,
        FluorescentDALI_HighEnd = 337,
        FluorescentDALI_LowEnd = 338,
        
        LEDDALI_ManualOverride = 339,
        LEDDALI_ElectronicBypass = 685,
        LEDDALI_VoltageCompensation = 341,
        LEDDALI_HighEnd = 342,
        LEDDALI_LowEnd = 343,

        FluorescentEcoSystem_ManualOverride = 344,
        FluorescentEcoSystem_ElectronicBypass = 686,
        FluorescentEcoSystem_VoltageCompensation = 346,
        FluorescentEcoSystem_HighEnd = 347,
        FluorescentEcoSystem_LowEnd = 348,

        LEDEcoSystem_ManualOverride = 349,
        LEDEcoSystem_ElectronicBypass = 687,
        LEDEcoSystem_VoltageCompensation = 351,
        LEDEcoSystem_HighEnd = 352,
        LEDEcoSystem_LowEnd = 353,

        EcoSystemBallastModule_LowEnd = 476,

        EcoSystemBallastModule_HighEnd = 477,

        /// <summary>
        /// HomeWorksDigital uses 924–928, but ElectronicBypass is 928 even though it is declared
        /// second. In file order the block therefore reads 924, 928, 925, 926, 927.
        /// </summary>
        HomeWorksDigital_ManualOverride = 924,

        HomeWorksDigital_ElectronicBypass = 928,

        HomeWorksDigital_VoltageCompensation = 925,

        HomeWorksDigital_HighEnd = 926,

        HomeWorksDigital_LowEnd = 927,

        /// <summary>
        /// The location keys hold a state ID and a city name (302, 303) and, for a custom city,
        /// latitude, longitude and time zone (322–324). LocationCustomCityIANATimeZone (885),
        /// declared much further down, is a different key from Location_CustomCityTimeZone, so the
        /// two values are saved independently.
        /// </summary>
        Location_SelectedStateID = 302,

        Location_SelectedCityName = 303,

        Location_AdjustForDaylightSavingsTime = 321,

        /// <summary>
        /// Each member states its number because C# would otherwise give it the previous member's
        /// value plus one. A member inserted with no number between this line (322) and
        /// Location_CustomCityLongitude (323) would get 323, the same value as Longitude. The
        /// compiler accepts duplicate enum values, so the two names would then share one stored
        /// key.
        /// </summary>
        Location_CustomCityLatitude = 322,

        Location_CustomCityLongitude = 323,

        Location_CustomCityTimeZone = 324,

        /// <summary>
        /// Daylight saving start and end are each split into month of year, week of month, day of
        /// week and time of day. The start uses 325–328 and the end 329–332, so matching suffixes
        /// differ by four. The change amount is at 333.
        /// </summary>
        Location_DaylightSavingsTimeStartMonthOfYear = 325,

        Location_DaylightSavingsTimeStartWeekOfMonth = 326,

        Location_DaylightSavingsTimeStartDayOfWeek = 327,

        Location_DaylightSavingsTimeStartTimeOfDay = 328,

        Location_DaylightSavingsTimeEndMonthOfYear = 329,

        Location_DaylightSavingsTimeEndWeekOfMonth = 330,

        Location_DaylightSavingsTimeEndDayOfWeek = 331,

        Location_DaylightSavingsTimeEndTimeOfDay = 332,

        Location_DaylightSavingsTimeChangeAmount = 333,

        Programming_GracePeriod = 357,

        Device_AddBackboxForArchitraveKeypads = 358,

        ProgrammingLowerSetting = 359,
        
        ProgrammingRaiseSetting = 454,

        CycleDimRaiseLowerDirection = 474,
        
        /// <summary>
        /// The CustomizeColumns_ keys each name one column choice and are scattered across the
        /// file: 360–380 here, then 451–453, 537, 538, 608–610 and numbers up to 985 further down.
        /// The RA3-marked groups below use 381–433, 450, 455–469, 514, 515, 760, 761, 765–777 and
        /// 793.
        /// </summary>
        CustomizeColumns_ZoneNumber = 360,

        CustomizeColumns_LoadNumber = 361,

        CustomizeColumns_AssignedTo = 362,

        CustomizeColumns_FeedCircuit = 363,

        CustomizeColumns_AFCI = 364,

        CustomizeColumns_Fixture = 365,

        CustomizeColumns_LoadType = 366,

        CustomizeColumns_FixtureWattage = 367,
        
        CustomizeColumns_FixtureQty = 368,
        
        CustomizeColumns_TotalWatts = 369,
        
        CustomizeColumns_RaiseLowerConfiguration = 370,

        CustomizeColumns_HighEnd = 371,

        CustomizeColumns_LowEnd = 372,

        CustomizeColumns_ManualOverride = 373,

        CustomizeColumns_ElectronicBypass = 374,

        CustomizeColumns_PhaseControl = 375,

        CustomizeColumns_VoltageComp = 376,

        CustomizeColumns_JogTime = 377,

        CustomizeColumns_TimeToOff = 378,

        CustomizeColumns_Interlock = 379,

        CustomizeColumns_JogToLatchTime = 380,

        /// <summary>
        /// These three drop the underscore after CustomizeColumns, as do later keys such as
        /// CustomizeColumnsShadesOperatorSide (788). Matching on the CustomizeColumns_ prefix will
        /// not find them.
        /// </summary>
        CustomizeColumnsLoadsEmergency = 451,

        CustomizeColumnsLoadsVoltage = 452,

        CustomizeColumnsLoadsInterfaceQty = 453,
        
        CustomizeColumns_ZoneDescription = 608,
        
        CustomizeColumns_Nightlight = 609,
        
        CustomizeColumns_MinimumLevel = 610,

        /// <summary>
        /// This key (538), CustomizeColumns_ZoneDescription (608) and
        /// CustomizeColumns_DefineZone_ZoneDescription (537) are three distinct numbers, so each
        /// holds its own column choice.
        /// </summary>
        CustomizeColumns_DefineLoadsZoneDescription = 538,

        CustomizeColumns_Address = 837,

        CustomizeColumns_DefineLoadsProductType = 887,

        CustomizeColumns_LowEndCCT = 889,

        CustomizeColumns_HighEndCCT = 890,

        CustomizeColumns_PowerOnLevel = 891,

        CustomizeColumns_ZoneLayer = 961,

        /// RA3
        CustomizeColumns_DefineZone_ZoneNumber = 455,

        /// RA3
        CustomizeColumns_DefineZone_Emergency = 456,

        /// RA3
        CustomizeColumns_DefineZone_Fixture = 457,

        /// RA3
        CustomizeColumns_DefineZone_Voltage = 458,

        /// RA3
        CustomizeColumns_DefineZone_LoadType = 459,

        /// RA3
        CustomizeColumns_DefineZone_FixtureWattage = 460,

        /// RA3
        CustomizeColumns_DefineZone_FixtureQty = 461,

        /// RA3
        CustomizeColumns_DefineZone_TotalWattge = 462,

        /// RA3
        CustomizeColumns_DefineZone_InterfaceQty = 463,

        /// RA3
        CustomizeColumns_DefineZone_RaiseLowerConfig = 464,

        /// RA3
        CustomizeColumns_DefineZone_HighEnd = 465,

        /// RA3
        CustomizeColumns_DefineZone_LowEnd = 466,

        /// RA3
        CustomizeColumns_DefineZone_ManualOverride = 467,

        /// RA3
        CustomizeColumns_DefineZone_ElectronicBypass = 468,

        /// RA3
        CustomizeColumns_DefineZone_ChicagoSetting = 469,

        /// RA3
        CustomizeColumns_DefineZone_ZoneDescription = 537,

        /// RA3
        CustomizeColumns_ShadeGroup_ShadeGroupNumber = 381,

        /// RA3
        CustomizeColumns_ShadeGroup_FabricSelection = 382,

        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth = 383,

        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth1 = 777,

        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth2 = 770,

        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth3 = 771,
        
        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth4 = 772,
        
        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth5 = 773,
        
        /// RA3
        CustomizeColumns_ShadeGroup_WindowWidth6 = 774,

        /// RA3
        CustomizeColumns_ShadeGroup_WindowHeight = 384,

        /// RA3
        CustomizeColumns_ShadeGroup_TopTreatment = 385,

        /// RA3
        CustomizeColumns_ShadeGroup_SideChannel = 386,

        /// RA3
        CustomizeColumns_ShadeGroup_MountType = 387,

        /// RA3
        CustomizeColumns_ShadeGroup_OtherShadeDetails = 388,

        /// RA3
        CustomizeColumns_ShadeGroup_PowerType = 515,

        /// RA3
        CustomizeColumns_ShadeGroup_ShadeTemplate = 760,

        /// RA3
        CustomizeColumns_Shades_FabricSelection = 389,

        /// RA3
        CustomizeColumns_Shades_WindowWidth = 390,

        /// RA3
        CustomizeColumns_Shades_WindowHeight = 391,

        /// RA3
        CustomizeColumns_Shades_TopTreatment = 392,

        /// RA3
        CustomizeColumns_Shades_SideChannel = 393,

        /// RA3
        CustomizeColumns_Shades_MountType = 394,

        /// RA3
        CustomizeColumns_Shades_WindowCount = 395,

        /// RA3
        CustomizeColumns_Shades_OtherShadeDetails = 396,

        /// RA3
        CustomizeColumnsShadesPowerSupplyDevice = 450,

        /// RA3
        CustomizeColumns_Shades_PowerType = 514,

        /// RA3
        CustomizeColumns_Shade_ShadeTemplate = 761,

        /// RA3
        CustomizeColumns_Shades_WindowWidth1 = 776,

        /// RA3
        CustomizeColumns_Shades_WindowWidth2 = 765,

        /// RA3
        CustomizeColumns_Shades_WindowWidth3 = 766,

        /// RA3
        CustomizeColumns_Shades_WindowWidth4 = 767,

        /// RA3
        CustomizeColumns_Shades_WindowWidth5 = 768,

        /// RA3
        CustomizeColumns_Shades_WindowWidth6 = 769,

        /// <summary>
        /// ClosureType, Fullness and DrawSide for shades take the run 870–872. Unlike the shade
        /// keys above them, they carry no RA3 line. CustomizeColumns_ClosureType (588), declared
        /// further down, is a separate key from CustomizeColumns_Shades_ClosureType.
        /// </summary>
        CustomizeColumns_Shades_ClosureType = 870,

        CustomizeColumns_Shades_Fullness = 871,

        CustomizeColumns_Shades_DrawSide = 872,

        /// RA3
        CustomizeColumns_Fixture_Description = 397,

        /// RA3
        CustomizeColumns_Fixture_Voltage = 398,

        /// RA3
        CustomizeColumns_Fixture_LoadType = 399,

        /// RA3
        CustomizeColumns_Fixture_LampWattage = 400,

        /// RA3
        CustomizeColumns_Fixture_LampQuantity = 401,

        /// RA3
        CustomizeColumns_Fixture_HighEnd = 402,

        /// RA3
        CustomizeColumns_Fixture_LowEnd = 403,

        /// RA3
        CustomizeColumns_Fixture_DimmingRange = 404,

        /// RA3
        CustomizeColumns_Fixture_LampType = 405,

        /// RA3
        CustomizeColumns_Fixture_Ballast = 406,

        /// RA3
        CustomizeColumns_Fixture_BallastFactor = 407,

        /// RA3
        CustomizeColumns_Fixture_ManufacturerName = 408,

        /// RA3
        CustomizeColumns_Fixture_MfgModelNumber = 409,

        /// RA3
        CustomizeColumns_Fixture_Notes = 410,

        /// RA3
        CustomizeColumns_Fixture_JogTime = 411,

        /// RA3
        CustomizeColumns_Fixture_TimeToOff = 412,

        /// RA3
        CustomizeColumns_Fixture_Interlock = 413,

        /// RA3
        CustomizeColumns_Fixture_JogToLatchTime = 414,

        /// RA3
        CustomizeColumns_Fixture_PhaseControl = 415,

        /// RA3
        CustomizeColumns_Fixture_VoltageComp = 416,

        /// RA3
        CustomizeColumns_Fixture_CaseSize = 432,

        /// RA3
        CustomizeColumns_Fixture_Interface = 433,

        /// RA3
        CustomizeColumns_Fixture_IntegratedControl = 793,

        /// RA3
        CustomizeColumns_LEDFixture_Description = 417,

        /// RA3
        CustomizeColumns_LEDFixture_Family = 418,

        /// RA3
        CustomizeColumns_LEDFixture_Voltage = 419,

        /// RA3
        CustomizeColumns_LEDFixture_Size = 420,

        /// RA3
        CustomizeColumns_LEDFixture_InsulationContact = 421,

        /// RA3
        CustomizeColumns_LEDFixture_LampWattage = 422,

        /// RA3
        CustomizeColumns_LEDFixture_ColorTemp = 423,

        /// RA3
        CustomizeColumns_LEDFixture_Controls = 424,

        /// RA3
        CustomizeColumns_LEDFixture_HangingOption = 425,

        /// RA3
        CustomizeColumns_LEDFixture_CeilingThickness = 426,

        /// RA3
        CustomizeColumns_LEDFixture_Finish = 427,

        /// RA3
        CustomizeColumns_LEDFixture_Options = 428,

        /// RA3
        CustomizeColumns_LEDFixture_Lens = 429,

        /// RA3
        CustomizeColumns_LEDFixture_ModelNumber = 430,

        /// RA3
        CustomizeColumns_LEDFixture_Notes = 431,

        /// <summary>
        /// Several FeatureEnabled keys follow here (473, 475, 637, 479, 481) and more appear
        /// further down (539, 582, 583, 717, 808, 843). Only some carry ExportNotSupported, so the
        /// attribute is a choice made per member, not something implied by the FeatureEnabled name.
        /// </summary>
        QSGEcoDaliFeatureEnabled = 473,
        
        DMXWith512LoadsFeatureEnabled = 475,

        /// <summary>
        /// ExportNotSupported is attached to the enum field, not to the number. It is found by
        /// reflecting on the member's FieldInfo, for example through
        /// typeof(PreferenceInfoType).GetField(name). Inside this namespace the short
        /// Gulliver.Infrastructure prefix is resolved by C#'s outward namespace search, which
        /// reaches Belridor.Gulliver unless a nearer namespace also declares a Gulliver member.
        /// </summary>
        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        QEDShadesQ96FeatureEnabled = 637,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        HWQSIlluminationKeypadsFeatureEnabled = 479,
        
        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        HWIGRXandWPMFeatureEnabled = 481,

        ReportCultureInfo = 482,

        /// <summary>
        /// Colour, faceplate and opening keys for each keypad family occupy 483–496 here, and a
        /// parallel HWI-prefixed set occupies 590–604. This group is declared starting at 494–496
        /// before 483, so the values, not the file order, identify each key.
        /// </summary>
        SeeTouchMaestroColor = 494,

        SeeTouchColor = 495,

        MeastroColor = 496,

        PicoColor = 483,

        InternationalSeeTouchColor = 484,

        TableTopColor = 485,

        ArchitraveColor = 486,

        GrafikEyeColor = 487,

        SeeTouchMaestroFaceplate = 488,

        SeeTouchMaestroOpening = 489,

        SeeTouchFaceplate = 490,

        SeeTouchOpening = 491,

        IntSeeTouchFaceplate = 492,

        IntSeeTouchOpening = 493,

        HWISeeTouchColor = 590,

        HWIInternationalSeeTouchColor = 591,

        HWISignatureColor = 592,

        HWIArchitraveColor = 593,

        HWISlim_LargeColor = 594,

        HWIEuropeanColor = 595,

        HWIBandOColor = 596,

        HWIWiredContactClosureColor = 597,

        /// <summary>
        /// HWIEuropeanBandO (604) is declared before the faceplate and opening keys 598–603 that it
        /// follows numerically.
        /// </summary>
        HWIEuropeanBandO = 604,
                
        HWISeeTouchFaceplateSystem = 598,

        HWISeeTouchoOpeningType = 599,

        HWIInternationalSeeTouchFaceplateSystem = 600,

        HWIInternationalSeeTouchOpeningType = 601,

        HWIBAndOFaceplateSystem = 602,

        HWIBAndOOpeningTypeSystem = 603 ,

        /// <summary>
        /// MaestroOpening (756) is a separate key from SeeTouchMaestroOpening (489).
        /// </summary>
        MaestroOpening = 756,

        BOMReportControlCategoryInclusionPreferenceName = 497,

        SpecSheetCoverReportCtrlCatInclusionPrefName = 797,

        /// <summary>
        /// LEDHiLumen and LEDASeries keep the five-key shape over 499–503 and 504–508, with bypass
        /// keys at 688 and 689. No member holds 500 or 505.
        /// </summary>
        LEDHiLumen_ManualOverride = 499,
        LEDHiLumen_ElectronicBypass = 688,
        LEDHiLumen_VoltageCompensation = 501,
        LEDHiLumen_HighEnd = 502,
        LEDHiLumen_LowEnd = 503,

        LEDASeries_ManualOverride = 504,
        LEDASeries_ElectronicBypass = 689,
        LEDASeries_VoltageCompensation = 506,
        LEDASeries_HighEnd = 507,
        LEDASeries_LowEnd = 508,

        CircuitSelectorPanel = 509,

        Load_DefaultShadePowerType = 511,

        DynamicKeypadColor = 512,

        EcoSystemKeypadColor = 513,

        PartitionZoneChainingType = 534,

        ApplicationView = 535,

        IsListViewSelected = 536,

        DPMEcoDaliFeatureEnabled = 539,

        CustomizeColumns_Load_Ballast = 540,

        CustomizeColumns_Load_LampQuantity = 541,

        CustomizeColumns_Load_LampWattage = 542,

        CustomizeColumns_Device_AssignedZone = 543,

        CustomizeColumns_Device_EmergencyValue = 544,

        CustomizeColumns_Device_AssignedFixture = 545,

        CustomizeColumns_Device_AssignedLoadType = 546,

        CustomizeColumns_Device_AssignedVoltage = 547,

        CustomizeColumns_Device_AssignedWattage = 548,

        CustomizeColumns_Device_AssignedLampWattage = 585,

        CustomizeColumns_Device_AssignedLampQty = 586,

        CustomizeColumns_Device_AssignedFixtureQty = 549,

        CustomizeColumns_Device_AssignedTotalWattage = 550,

        CustomizeColumns_Device_AssignedInterfaceQty = 551,

        CustomizeColumns_Keypad = 552,

        CustomizeColumns_Input = 553,

        CustomizeColumns_Name = 554,

        CustomizeColumns_Model = 555,

        CustomizeColumns_ModelDescription = 556,

        CustomizeColumns_AreaName = 557,

        CustomizeColumns_Type = 558,

        CustomizeColumns_OperatingMode = 559,

        CustomizeColumns_Fan = 560,

        CustomizeColumns_ClosureType = 588,

        OnelineReport_QSDeviceFiltering = 561,

        ActivateProcessorColumns = 562,

        DefaultScaleFeetValue = 574,

        DefaultScaleInchValue = 575,

        IsLDViewSelected = 576, 
        
        FourButtonPicoFeatureEnabled = 582,
        
        MODBUSLinkFeatureEnabled = 583,

        HVACZoneColumnVisibility = 584,

        FloorPlanFadedValue = 605,

        IsQuantumVueLicenseSelected = 606,

        BundleLicensesIntoPackage = 607,

        LedClassicFixtureColumnVisibility = 611,

        OnelineReport_ShowDigitalDetails = 612,

        OnelineReport_ShowWirelessInputs = 613,
        
        /// <summary>
        /// This GrafikT backlight key is 740 even though it sits among 612–617. No member in this
        /// list holds 614.
        /// </summary>
        Device_BackLightIntensityForGrafikTDevice = 740,

        Device_SoundGrafikTDevice = 615,

        Color_DefaultColorForGrafikT = 616,

        /// <summary>
        /// Layer-state keys are spread through the rest of the list (617–623, 626, 627, 632, 633,
        /// 636, 647, 660, 661, 744, 745, 764, 782 and on into the 800s). The shared LayerState
        /// suffix is their only grouping. Keys ending in ConnectionState, such as 653 and 664, sit
        /// alongside them under a different suffix.
        /// </summary>
        DeviceNameLayerState = 617,

        WiredConnectionLayerState = 618,

        QSMLayerState = 619,

        BallastNumberLayerState = 620, 

        WirelessConnectionLayerState = 621,

        EcoDaliDevicesLayerState = 622,

        AreaLayerState = 623,

        BACnetReportEnabled = 624,

        CircuitSelectorPanelVisiblity = 625,

        OutputConnectionLayerState = 626,

        CrossFloorConnectionLayerState = 627,

        IsDefaultDirectoryPathRequired = 628,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        HospitalityDevicesFeature = 629,

        Programming_Enable_DoubleTap = 630,
        
        LoopNameLayerState = 632,

        ZoneNameLayerState = 633,
        
        DaylightRowLayerState = 636,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        MyRoomPrimeTransfer = 638,

        OnelineReport_ShowBelridorServices = 648,

        /// <summary>
        /// The UserPreference_ keys take 639–644, and the CustomiseTiles pair follows later at 662
        /// and 663. They are members of this same enum and carry numbers like every other key here.
        /// </summary>
        UserPreference_CultureName = 639,

        UserPreference_MetricSystem = 640,

        UserPreference_Is24HourTimeFormat = 641,

        UserPreference_ShowUserManagementHelp = 642,

        UserPreference_ShowNavigationHelp = 643,

        UserPreference_ShowSpaceTypeHelp = 644,

        Palladiom_BacklightIntensity = 645,

        OccupancyCoverageLayerState = 647,

        QuantumLinkConnectionState = 653,

        /// <summary>
        /// The Palladiom thermostat keys are 657–659, 665 and 666. The HWQSPalladiomThermostat
        /// sensor keys are separate numbers (795, 796) declared much further down.
        /// </summary>
        PalladiomThermostat_Active_BacklightTimeout = 657,

        PalladiomThermostat_SetPoint_DisplayTimeout = 658,

        PalladiomThermostat_DefaultDisplay = 659,

        TTapShapeLayerState = 660,

        PowerInformationLayerState = 661,

        UserPreference_CustomiseTiles_RootArea = 662,

        UserPreference_CustomiseTiles_LeafArea = 663,

        RFLinkConnectionState = 664,

        PalladiomThermostat_ShowAdvancedProperties = 665,

        PalladiomThermostat_ALD = 666,

        Palladiom_ALD = 699,

        Palladiom_Non_Standard_Engraving_Option = 700,

        /// <summary>
        /// Palladiom_Default_Font_Size is 974 even though it is declared among 699–701.
        /// </summary>
        Palladiom_Default_Font_Size = 974,

        MyRoomLinkConnectionState = 701,

        StandaloneQSLinkConnectionState = 702,

        /// <summary>
        /// The GrafikT hybrid keypad settings take the run 704–711. Their show-advanced key comes
        /// later at 722 and uses an underscore after the prefix, unlike the eight here.
        /// </summary>
        GrafikTHybridKeypadButtonIntensity = 704,

        GrafikTHybridKeypadEnableDBM = 705,

        GrafikTHybridKeypadAmbientLightLevel = 706,

        GrafikTHybridKeypadProtectedPresetLevel = 707,

        GrafikTHybridKeypadProtectedPresetEnabled = 708,

        GrafikTHybridKeypadFadeOffRate = 709,

        GrafikTHybridKeypadFadeOnRate = 710,

        GrafikTHybridKeypadSound = 711,

        /// <summary>
        /// The LEDCV block is split. ManualOverride, ElectronicBypass and VoltageCompensation are
        /// here (712, 811, 714), and HighEnd and LowEnd are declared much further down at 754 and
        /// 755. No member holds 713.
        /// </summary>
        LEDCV_ManualOverride = 712,
        LEDCV_ElectronicBypass = 811,
        LEDCV_VoltageCompensation = 714,

        PalladiumThermostatFeatureEnabled = 717,

        ShowProgrammedTimecloksColumnOptions = 719 ,

        ShowProgrammedDevicesColumnOptions = 720,

        GrafikTHybridKeypad_ShowAdvancedProperties = 722,

        FloorSizeRecalculationRequired = 723,

        ApplicationLanguage = 725,

        TSPWarranty = 735,

        TSPAnnualMaintenanceVisit = 736,

        TSPPartsAndLabor = 737,

        AdvancedBallastAddressingColumns = 739,

        ShowAdvancedDaliOptions = 742,

        DefaultFanCoilUnitController = 743,

        AreaNameLayerState = 744,

        AreaTemplateLayerState = 745,

        BACNetSettingMode = 746,

        ShowVendorOverwriteConfirmation = 747,

        WhiteTuningFixtureCustomizeColumns = 748,

        GraphicalAreaTemplatesReportFadedValue = 750,

        IsAreaLableVisibleInAreaTemplatesReport = 751,

        IsGraphicalFloorPlanViewLicenseSelected = 752,

        ShowDefaultGraphicsNotice = 753,

        /// <summary>
        /// These two complete the LEDCV block started with LEDCV_ManualOverride. Together the five
        /// LEDCV keys are 712, 714, 754, 755 and 811.
        /// </summary>
        LEDCV_HighEnd = 754,

        LEDCV_LowEnd = 755,

        QsSliderColor = 762,

        MomentarySwitchColor = 763,

        ShadesLayerState = 764,

        IsShadeDrawingModeActive = 778,

        Enable_Limited_Restrike = 779,

        MDUProcessorVisible = 780,

        GCU1LinkProcessorVisible = 781,

        EDUCalloutLayerState = 782,

        ShadeConnectionState = 783,

        IsEDUVisibleInShadeDriveLayoutReport = 784,

        IsConnectionVisibleInShadeDriveLayoutReport = 785,

        ShadeDriveLayoutReportFadedValue = 786,

        ShadePanelWidthPreference = 787,

        CustomizeColumnsShadesOperatorSide = 788,

        CustomizeColumnsFabricModelNumber = 789,

        CustomizeColumnsValidationStatus = 790,

        IsAreaVisibleInShadeDriveLayoutReport = 791,

        /// <summary>
        /// Every installer and project contact key carries ExportNotSupported. They hold the lowest
        /// numbers in the list after Unknown (62–67, 69, 70), with 68 held by no member. Their
        /// later additions are 794, 800–803 and UserContactInformation at 957.
        /// </summary>
        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerCompanyName = 62,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerPostalAddress = 63,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerTelephoneNumber = 64,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerCellphoneNumber = 65,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerEmailAddress = 66,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerURL = 67,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerName = 69,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        ProjectName = 70,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerNotes = 794,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerCompanyContactName = 800,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerCompanyContactJobTitle = 801,
        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerEmergencyPhoneNumber = 802,
        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        InstallerEmergencyEmailAddress = 803,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        UserContactInformation = 957,

        HWQSPalladiomThermostat_ShowSensorProperties = 795,

        HWQSPalladiomThermostat_ShowAdvancedSensorProperties = 796,

        IsGrayscaleEnabledInAreaTemplatesReport = 798,

        RFILayerState = 805,

        CustomizeColumnsShadeOperator = 806,

        DefaultShadeOperator = 807,

        DRPPanelsAndModulesFeatureEnabled = 808,

        MigratedCloudProjectRefId = 809,

        MigratedCurrentCloudSnapshotRefId = 810,

        IncludeRFIReportReplySheet = 812,

        MeasurementUnit = 813,

        IntegrationIdOffsetValue = 814,

        UseTelneriaEliAsFireAlarmInterface = 815,

        /// <summary>
        /// Error, warning and deviation visibility is kept per report as three keys each. Shade
        /// drive layout uses 816–818, shade schedule 819–821 and loop layout 822–824, always in
        /// that error, warning, deviation order.
        /// </summary>
        IsErrorVisibleInShadeDriveLayoutReport = 816,

        IsWarningVisibleInShadeDriveLayoutReport = 817,

        IsDeviationVisibleInShadeDriveLayoutReport = 818,

        IsErrorVisibleInShadeScheduleReport = 819,

        IsWarningVisibleInShadeScheduleReport = 820,

        IsDeviationVisibleInShadeScheduleReport = 821,

        IsErrorVisibleInLoopLayoutReport = 822,

        IsWarningVisibleInLoopLayoutReport = 823,

        IsDeviationVisibleInLoopLayoutReport = 824,

        ShowDeviceNameInDevicePalette = 826,

        CustomizingFixtureConfirmationMessageVisibility = 827,

        TemperatureSensorColor = 828,

        MigratedPDSRecordHistory = 829,

        CrossAreaAssignmentWarningLayerState = 830,

        PowerDirectionLayerState = 831,

        HideAssignmentWarning = 838,

        AreELCDsAllowedInProject = 839,

        SLRDeviceNameShapeVisibilitySetting = 840,

        SequenceOfOperationsReportPageType = 841,

        HideThermostatMasterCompanionSwitchWarning = 842,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        GRXAndGXIFeatureEnabled = 843,

        BallastLinkScheduleReportPageType = 844,

        PanelScheduleReportPageType = 845,

        HiddenFromVueLayerState = 851,

        PromptForWhiteListedUsers = 852,

        RiserReportPageType = 853,

        DefaultBasedOnDocumentName = 856,

        DefaultBasedOnDocumentDate = 857,

        ProjectLocationSettings = 859,

        EmergencyPowPakAgreement = 861,

        RiserLayerState = 862,

        RiserReportIODetail = 863,

        RiserReportConnectionState = 864,

        ShowLimelightNodeToGatewayWarning = 865,

        LimelightFixtureCustomizeColumns = 866,
             
        ShowFloorDetail = 867,

        ImportFloorPlanDefaultZoomLevel = 868,

        ShadeFixtureCustomizeColumns = 869,

        OblaniaFixtureCustomizeColumns = 873,

        OblaniaSystemLayerState = 874,

        NonOblaniaSystemLayerState = 875,

        OblaniaConnectionLayerState = 876,

        LimelightConnectionLayerState = 877,

        OblaniaHubRangeLayerState = 878,

        OblaniaDeviceRangeLayerState = 879,

        LimelightGatewayRangeLayerState = 882,

        LimelightDeviceRangeLayerState = 883,

        CIRDeviceNameVisibilitySetting = 884,

        LocationCustomCityIANATimeZone = 885,

        OblaniaCableLayerState = 886,

        DontShowPrivacyMessageOnFloorplanExportDate = 892,

        CCXLinkResponsivenessWarning = 893,

        CCXConnectionLayerState = 895,

        NtpPollInterval = 896,

        NtpServerAddress = 897,
      
        CCXHubRangeLayerState = 898,

        CCXLampRangeLayerState = 899,

        PoEConnectionState = 900,

        PoEConnectionReportPageType = 901,

        IsAutoBackupEnabled = 902,

        LegacyKNETCustomizeColumns = 903,

        AlisseKeypadActiveRingIntensity = 904,

        AlisseKeypadInactiveRingIntensity = 905,

        IsBCIAllowed = 906,

        /// <summary>
        /// These three, with EnableWarningForLTEModem (912) and IsOnPremProject (994) below, carry
        /// ExportNotSupported. IsAutoBackupEnabled (902) just above does not.
        /// </summary>
        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        IsUsageTrackingEnabled = 907,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        IsAutoBackupToCloudEnabled = 908,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        IsCloudSyncEnabled = 909,

        /// <summary>
        /// Active-intensity keys are kept per product line: Darter keypad 910, dimmer 919, switch
        /// 920, Sunnata fan control 978 and Vierti keypad 990. The Alisse ring has separate active
        /// and inactive keys (904, 905).
        /// </summary>
        DarterKeypadActiveIntensity = 910,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        EnableWarningForLTEModem = 912,

        ShowDeviceInstallationReportColumnsOptionsForRA3 = 913,

        DarterDimmerActiveIntensity = 919,

        DarterSwitchActiveIntensity = 920,

        SunnataFanControlActiveIntensity = 978,

        IsSupportProject =  923,

        /// <summary>
        /// The DaliIntensityCCT keys are 929–931 plus Emergency at 934. LowEnd is 929 even though
        /// it is declared after HighEnd (931). The block has Emergency in place of the usual
        /// ManualOverride and ElectronicBypass keys.
        /// </summary>
        DaliIntensityCCT_VoltageCompensation  = 930,

        DaliIntensityCCT_HighEnd  = 931,

        DaliIntensityCCT_LowEnd  = 929,

        DaliIntensityCCT_Emergency = 934,

        /// <summary>
        /// Sunnata (935–937), Accessories (938–940) and later Vierti (987–989) each use three
        /// consecutive numbers, in the order Color, Faceplate, Opening.
        /// </summary>
        SunnataColor = 935,

        SunnataFaceplate = 936,

        SunnataOpening = 937,

        AccessoriesColor = 938,

        AccessoriesFaceplate = 939,

        AccessoriesOpening = 940,

        IsGroupProgrammingEnabled  = 941,

        /// <summary>
        /// The dart dimmer pair puts Level before Enabled (942, 943), while the Sunnata fan control
        /// pair below puts Enabled before Level (976, 977). Pairing by number order alone would
        /// match the wrong members.
        /// </summary>
        ProtectedPresetLevelForDartDimmer = 942,

        ProtectedPresetEnabledForDartDimmer = 943,
       
        ProtectedPresetEnabledForSunnataFanControl = 976,

        ProtectedPresetLevelForSunnataFanControl = 977,

        DesignOnlyBuildAcknowledged = 952,

        IsTrainingPackageSelected = 953,

        IsRemotePrewireSelected = 954,

        IsOnsitePrewireSelected = 955,

        ShowWarningForRedPowPakLoadConnection = 956,

        OccupancyDisableLevel = 958,

        /// <summary>
        /// This key joins the ShadeGroup column keys declared with the RA3 group above. In that
        /// group WindowWidth1 is 777 while WindowWidth2–6 are 770–774, and for shades WindowWidth1
        /// is 776 with 765–769 for the rest. Sorting either set by value therefore puts
        /// WindowWidth1 after WindowWidth6.
        /// </summary>
        CustomizeColumns_ShadeGroup_ShadeFacingDirection = 959,

        CustomizeColumns_Device_Name  = 960,

        AthenaDashBoardServicePeriodInYears = 961,

        IsAthenaDashboardServiceSelected = 962,

        CustomizeColumns_IntegratedControl = 963,

        RFIRepliesOption = 964,

        ConsolidatedReport = 965,

        LoadScheduleReportSortOptions = 966,

        NLOSettings = 967,

        EnableDashboard = 968,

        /// <summary>
        /// This block keeps the five load suffixes but spells them with extra underscores
        /// (Manual_Override, High_End and so on). Names built from the usual suffixes will not
        /// match it. Its numbers run 969–973, with the bypass last.
        /// </summary>
        LEDZeroToTenVoltElecOff_Manual_Override = 969,

        LEDZeroToTenVoltElecOff_Voltage_Compensation = 970,

        LEDZeroToTenVoltElecOff_High_End = 971,

        LEDZeroToTenVoltElecOff_Low_End = 972,

        LEDZeroToTenVoltElecOff_Electronic_Bypass = 973,

        IsCCXCh15Enabled = 975,

        /// <summary>
        /// These fixture CCT column keys (979, 980) are distinct from CustomizeColumns_LowEndCCT
        /// and CustomizeColumns_HighEndCCT (889, 890). Here HighEnd takes the lower number, the
        /// reverse of that earlier pair.
        /// </summary>
        CustomizeColumns_Fixture_HighEndCCT = 979,

        CustomizeColumns_Fixture_LowEndCCT = 980,

        IsAreaNameSuggestionsEnabled = 981,

        Reports_BOM_MultiChannelTapeControllerOrderingPreference = 982,

        CustomizeColumns_SoftStart = 983,

        CustomizeColumns_Slushing = 984,

        CustomizeColumns_SoftwarePll = 985,

        AWN_NaturalShow_Minimum_Firmware_Version_Alert = 986,

        ViertiColor = 987,

        ViertiFaceplate = 988,

        ViertiOpening = 989,

        ViertiKeypadActiveIntensity = 990,

        /// <summary>
        /// This key (991) is separate from IsGroupProgrammingEnabled (941), so the two flags are
        /// saved and read independently.
        /// </summary>
        IsGroupProgrammingEnabledForAviena = 991,

        IsLocationOverrideEnabled = 992,

        IsSSoServiceSelected = 993,

        [Gulliver.Infrastructure.DomainObjectFramework.ExportNotSupported]
        IsOnPremProject = 994,

        RFChannelizationScheme = 995,

        /// <summary>
        /// 996 is the largest number in the list. This last member has no trailing comma, so a
        /// member added after it needs one, plus an explicit number not already used anywhere
        /// above.
        /// </summary>
        NetworkDeployment = 996,

        // The members that the catalogue (036) names.
        NovaFaceplates = 997,
        QSGFaceplates = 998,
        QuantumTStarFaceplates = 999,
        RadioRAFaceplates = 1000,
        TableTopKeypadFaceplates = 1001,
        // members named by 007, written here; numbers not in the first commit
        GrafikThighrangeBelowOrAbove20ftAmbientLightLevel = 1004,
        OtherPreference = 1005,
        Keypads_DefaultHeldButtonAction = 1006,
        Blind_Hold_Time = 1007,
        GulliverApplicationDefaultCountryId = 1013,
        GulliverApplicationDefaultStateId = 1014,
        ProjectTabPreferenceIsGrayscaleRequired = 1015,
        TransitionalPreferenceType = 1018,
        HideFeaturesPreference = 1019,
        UserPreference_TSPPlanType = 1020,
        HELD_BUTTON_ACTION = 1021,
        CompanyContactName = 1035,
        CompanyContactJobTitle = 1036,
        EmergencyPhoneNumber = 1037,
        EmergencyEmailAddress = 1038,
        ES_BACnet_ID = 1041,
        PartitionWallOptionWhenBPGMSubTypeChanged = 1042,
        BelridorCoreInfoObject = 1043,
        PresetLevel = 1044,
        DefaultFadeShadeOperationPresetTime = 1045,
        DefaultFadePresetTime = 1046,
        ControlStationFeatureOption = 1049,
        BackLightLevel = 1050,
        PalladiomBrightnessLevel = 1051,
        DefaultButtonBacklightLevel = 1052,
        DefaultButtonRingInactiveLevel = 1053,
        ViertiDefaultButtonRingInactiveLevel = 1054,
        InternationalBackBox = 1055,
        GrafikTBrightnessLevel = 1056,
        GrafikT_TT_CrystalBrightnessLevel = 1057,
        FloorScaleUnitMillimeters = 1058,
        FloorScaleUnitMillimeter = 1059,
        PreferenceEntityCurrencyType = 1061,
        RaiseLowerSettings = 1063,
        LowerToLowEndSetting = 1064,
        UseGlobalLocationCountryFile = 1066,
        EngravingSettings = 1067,
        Undefined = 1068,
        AutoScaleCanvasDimension = 1069,
        AutoScalePhysicalDimension = 1070,
        PD = 1079,
        SHOW_DEVICE_NUMBER_ON_ONE_LINE = 1080,
        VisibleBallastLoadsInReport = 1081,
        VisibleWirelessSensorsInReport = 1082,
        MaintenanceSupportAndWarranty = 1083,
        OnsitePreventativeMaintVisitHourlyTechCost = 1084,
        OnsitePreventativeMaintenanceAndService = 1085,
        PowerOnIntensityPreference = 1086,
        ProjectLocation = 1087,
        CadUploadCompanyName = 1088,
        DefaultProjectPath = 1089,
        CompanyPath = 1090,
        EmailAddress = 1091,
        WebSiteAddress = 1092,
        MyAreaControlFilePath = 1093,
        MyProjectTemplatePath = 1094,
        UserNameCadUploadLoginEmailAddress = 1095,
        PasswordCadUploadLoginPassword = 1096,
        SiteNameCadUploadConfigToken = 1097,
        SubjectEmailGlassLibraryOwner = 1098,
        DevicesOrdering = 1099,
        AddGPDGroupByDefault = 1100,
        AutoPressForHeldKeypadButtonsDesignPreference = 1105,
        None = 1112,
        ControlStationDevice = 1113,
        BelridorProductsToolbox = 1114,
        UniversalInterface = 1115,
        MatchColorsTemperatureUnit = 1120,
        Rgb = 1121,
        DefaultIlluminanceDegradation = 1127,
        IsFireAlarmInterface = 1129,
        IsDemoProject = 1132,
        PreferredAmperages = 1138,
        PreferredVoltages = 1139,
        DemoProject = 1140,
        CountryCodePhoneLocale = 1144,
        KeypadBacklightScale = 1153,
        QSELoadCreation = 1154,
        Led1dGlobalNonLogarithmicHighEnd = 1155,
        Led1dGlobalNonLogarithmicLowEnd = 1156,
        Led1dGlobalNonLogarithmicVoltageCompensation = 1157,
        LEDTapeControl_HighEnd = 1158,
        LEDTapeControl_LowEnd = 1159,
        LEDTapeControl_VoltageCompensation = 1160,
        CVSimple_HighEnd = 1161,
        CVSimple_LowEnd = 1162,
        CVSimple_VoltageCompensation = 1163,
        DALIDimming_HighEnd = 1164,
        DALIDimming_LowEnd = 1165,
        DALIDimming_VoltageCompensation = 1166,
        DALICmdAppControllerDimming_HighEnd = 1167,
        DALICmdAppControllerDimming_LowEnd = 1168,
        DALICmdAppControllerDimming_VoltageCompensation = 1169,
        TruEcoElvHighEnd = 1170,
        TruEcoElvLowEnd = 1171,
        TruEcoElvVoltageCompensation = 1172,
        ELVWorkAroundHighEnd = 1173,
        ELVWorkAroundLowEnd = 1174,
        ELVWorkAroundVoltageCompensation = 1175,
        NCMac16HighEndTrimming = 1176,
        NCMac16LowEndTrimming = 1177,
        NCMac16VoltageCompensation = 1178,
        NCMac18HighEndTrimming = 1179,
        NCMac18LowEndTrimming = 1180,
        NCMac18VoltageCompensation = 1181,
        AdvancedDALIControl_HighEnd = 1182,
        AdvancedDALIControl_LowEnd = 1183,
        AdvancedDALIControl_VoltageCompensation = 1184,
        NCFusedI1_HighEnd = 1185,
        NCFusedI1_LowEnd = 1186,
        NCFusedI1_VoltageCompensation = 1187,
        GardCASCustomHighEnd = 1188,
        GardCASCustomLowEnd = 1189,
        DaliPushButtonSwitchHighEnd = 1190,
        DaliPushButtonSwitchLowEnd = 1191,
        NCMac12HighEndTrimming = 1192,
        NCMac12LowEndTrimming = 1193,
        NCMac14HighEndTrimming = 1194,
        NCMac14LowEndTrimming = 1195,
        ZhaDriversHighEnd = 1196,
        ZhaDriversLowEnd = 1197,
        ZhaDriversVoltageCompensation = 1198,
        Fluorat_JogTime = 1199,
        Fluorat_TimeToOff = 1200,
        Fluorat_InterlockDelay = 1201,
        Fluorat_JogToLatchTime = 1202,
        Flourelite_HighEnd = 1203,
        Flourelite_LowEnd = 1204,
        Flourelite_VoltageCompensation = 1205,
        AutomaticFluorElliptipotSwitchFTVoltageCompensation = 1206,
        AutomaticFluorElliptipotSwitchMSVoltageCompensation = 1207,
        AutomaticFluorElliptipotSwitchRSVoltageCompensation = 1208,
        Incpot_HighEndTrimming = 1209,
        Incpot_LowEndTrimming = 1210,
        Incpot_VoltageCompensation = 1211,
        NCFD_HighEnd = 1212,
        NCFD_LowEnd = 1213,
        NCFD_VoltageCompensation = 1214,
        NCLN_HighEnd = 1215,
        NCLN_LowEnd = 1216,
        NCLN_VoltageCompensation = 1217,
        PLL_HighEnd = 1218,
        PLL_LowEnd = 1219,
        PLL_VoltageCompensation = 1220,
        Led1dPwmGlobalConstantCurrentHighEnd = 1221,
        Led1dPwmGlobalConstantCurrentLowEnd = 1222,
        Led1dPwmGlobalConstantCurrentVoltageCompensation = 1223,
        TwoThreeWireElv_HighEnd = 1224,
        TwoThreeWireElv_LowEnd = 1225,
        TwoThreeWireElv_VoltageCompensation = 1226,
        AutoSyncMyRoomToCloud = 1227,
        RaiseLowerLowerLevel = 1236,
        RaiseLowerRaiseLevel = 1237,
        RaiseLowerDirection = 1238,
        ReportBOMVisibility = 1239,
        RobotEngravingConsolidation = 1246,
        AssociatedShadeOperatorType = 1249,
        AssociatedShadeCommunicationType = 1250,
        SpeakerPreference_MQTKeypad = 1251,
        SpeakerPreference = 1252,
        LoadShedUnitJogTimePreference = 1253,
        LoadShedUnitTimeToOffPreference = 1254,
        LoadShedUnitInterlockDelayPreference = 1255,
        LoadShedUnitJogToLatchPreference = 1256,
        SWL_EMRG_SP2_INCAND = 1257,
        SWL_EMRG_SP2_ELV = 1258,
        SWL_EMRG_SP2_MAG_LV = 1259,
        SWL_EMRG_SP2_ELECTRONIC_LED = 1260,
        SWL_EMRG_SP2_FLUOR = 1261,
        SWL_EMRG_SP2_MAGNETIC_LED = 1262,
        SWL_EMRG_SP2_MAG_LV_NONDIMMING = 1263,
        SWL_EMRG_SP2_FLUOR_NONDIMMING = 1264,
        SWL_EMRG_SP2_NEMA_RECEPTACLE = 1265,
        SWL_EMRG_SP2_MAG_LV_TRANSFORMER = 1266,
        SWL_EMRG_SP2_MAG_LV_TRANSFORMER_NON_DIMMING = 1267,
        SWL_EMRG_SP2_EMRG_POWER_TRANSPORT = 1268,
        SWL_EMRG_SP2_MOTOR = 1269,
        SWL_EMRG_SP2_DRIVER_MODULE = 1270,
        SWL_EMRG_SP2_EMIGRATION_EXIT = 1271,
        SWL_EMRG_SP2_ZERO_TO_TEN_VOLT = 1272,
        SWL_EMRG_SP2_LIMELIGHT_LED = 1273,
        SWL_EMRG_SP2_NONSWITCHED_TOUCHSCREEN = 1274,
        SWL_EMRG_SP2_NEON_COLD_CATHODE = 1275,
        SWL_EMRG_SP2_FAN = 1276,
        SWL_EMRG_SP2_HID = 1277,
        SWL_EMRG_SP2_SWITCHED_LED = 1278,
        SWL_EMRG_SP2_ELV_NONDIMMING = 1279,
        AllowAllDevices = 1280,
        TouchScreenAreaGroupIncludeZonesOrShades = 1282,
        TouchScreenGlobalGroupIncludeZonesOrShades = 1283,
        RaiseLowerZoneButtonConfigDimmed = 1284,
        RaiseLowerZoneButtonConfigStandardLEDSXT = 1285,
        RaiseLowerZoneButtonConfigLumenBriteSL = 1286,
        RaiseLowerZoneButtonConfigStandardLED = 1287,
        RaiseLowerZoneButtonConfigLumenWare = 1288,
        RaiseLowerZoneButtonConfigFourtyWattQBLed = 1289,
        RaiseLowerZoneButtonConfigTextronicsCCCLedHarmonize = 1290,
        RaiseLowerZoneButtonConfigStandardLEDPlus = 1291,
        RaiseLowerZoneButtonConfigRadialQSotInspire = 1292,
        RaiseLowerZoneButtonConfigDigitalPhase = 1293,
        // members named by 007, written here; numbers not in the first commit
        // named by 066's PlaceFirstUtilities; number not in the first commit
        AthenaInstallerMigrationDisabled = 1302,
        // named by 058, written here; numbers not in the first commit
        IncludeClass2DisconnectExternalWiring = 1303,
        OneLineDrawingDeviceNumberVisible = 1304,
        // named by 060's NonSupportedFixturesMigrationStep; number not in the first commit
        UsePreferencesForIncandescentWhenConverting = 1305,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BelridorCloudAccountType = 1307,
        BelridorCloudLockedEnergySavingsDefaultDisplay = 1308,
        BelridorCloudLockedPresetDimmerValue = 1309,
        BelridorCloudLockedPresetDimmerValue_Radio = 1310,
        BelridorCloudLockedPresetFanSpeed = 1311,
        BelridorCloudLockedPresetFanSpeed_Radio = 1312,
        BelridorCloudLockedPresetHybridDimmerValue = 1313,
        ButtonProgrammingButtonActionType = 1314,
        ButtonProgrammingLedLogicIndicator = 1315,
        ButtonProgrammingLedLogicNotIndicator = 1316,
        ButtonProgrammingLedLogicToggleButton = 1317,
        DefaultValue_DefaultFanSpeed_details = 1319,
        DefaultValue_DefaultPreset = 1320,
        DefaultValue_HoldTime_Lights_withcommand = 1321,
        DesignPreferenceRingActiveIntensityLevel = 1323,
        DesignPreferenceRingActiveIntensityLevelDimmer = 1324,
        DesignPreferenceRingActiveIntensityLevelFanControl = 1325,
        DesignPreferenceRingActiveIntensityLevelKeypad = 1326,
        DesignPreferenceRingActiveIntensityLevelSwitch = 1327,
        Design_AutoCreateLoad = 1328,
        DeviceOrderingPreference = 1330,
        EngraverBackBoxType = 1331,
        EngraverJustification = 1332,
        EngraverPalladiomFontSize = 1333,
        FanEmergencyLevel = 1334,
        GarageDoorRaiseLowerDirection = 1335,
        GarageDoubleOpenLevel = 1336,
        GarageEmergencyLevel = 1337,
        HardwareBackLightIntensity = 1338,
        HardwareDGRBacklightRingActiveState = 1339,
        HardwareDGRBacklightRingInactiveState = 1340,
        HardwareGrafikTBackLightIntensity = 1341,
        HardwareGrafikTHybridBackLightIntensity = 1342,
        HardwareGrafikTHybridSound = 1343,
        HardwareGrafikTSound = 1344,
        HardwarePalladiomBackLightIntensity = 1345,
        Idle = 1346,
        IndividualShadeAreSeparatelyMovable = 1347,
        InterlockDelay = 1348,
        JogTime = 1349,
        JogToLatchTime = 1350,
        LiftmasterEmergencyLevel = 1351,
        LiftmasterMaximumLevel = 1352,
        LiftmasterMinimumLevel = 1353,
        LiftmasterRaiseLowerDirection = 1354,
        LoadsMaximumLevel = 1355,
        LoadsMinimumLevel = 1356,
        LoadsTimeToOff = 1357,
        OccupancySensorDisableLevel = 1358,
        PalladiomThermostatAmbientLightDetection = 1359,
        PowYbtnPrimaryRaiseLowerDirection = 1362,
        PowYbtnSecondaryRaiseLowerDirection = 1363,
        PreferenceInfo_DelayTime = 1364,
        PreferenceInfo_DimmingFadeTime = 1365,
        PreferenceInfo_FanSpeedOption = 1366,
        PreferenceInfo_HybridKeypadRaiseLowerConfiguration = 1367,
        PreferenceInfo_LimitedWhenOccupied = 1368,
        PreferenceInfo_LimitedWhenUnoccupied = 1369,
        PreferenceInfo_NightLightIntensity = 1370,
        PreferenceInfo_PRD_FanSpeedOption = 1371,
        PreferenceInfo_QMinDuration = 1376,
        PreferenceInfo_QResiRaiseLowerConfiguration = 1378,
        PreferenceInfo_QThresholdForDelayFeature = 1379,
        PreferenceInfo_RRFDimmingFadetTime = 1381,
        PreferenceInfo_RaiseLowerConfiguration = 1382,
        PreferenceInfo_RaiseLowerConfigurationButton1 = 1383,
        PreferenceInfo_RaiseLowerConfigurationButton2 = 1384,
        PreferenceInfo_RaiseLowerConfigurationButton3 = 1385,
        PreferenceInfo_RaiseLowerConfigurationButton4 = 1386,
        PreferenceInfo_RaiseLowerConfigurationButton5 = 1387,
        PreferenceInfo_RaiseLowerConfigurationButton6 = 1388,
        PreferenceInfo_RaiseLowerConfigurationButton7 = 1389,
        PreferenceInfo_Threshold = 1390,
        PreferenceInfo_VentilationFan = 1391,
        ReceptacleEmergencyLevel = 1409,
        ShadesPrimaryShadeLowerSetting = 1415,
        ShadesPrimaryShadeRaiseLowerDirection = 1416,
        ShadesPrimaryShadeRaiseSetting = 1417,
        ShadesQuaternaryShadeRaiseLowerDirection = 1418,
        ShadesReleaseTime = 1419,
        ShadesSecondaryShadeRaiseLowerDirection = 1420,
        ShadesTertiaryShadeRaiseLowerDirection = 1421,
        SwitchedLevelEmergency = 1423,
        SwitchedLevelEmergencyPrimary = 1424,
        SwitchedLevelEmergencyQuartenary = 1425,
        SwitchedLevelEmergencySecondary = 1426,
        SwitchedLevelEmergencyTertiary = 1427,
        SwitchedLevelPrimary = 1428,
        SwitchedLevelQuartenary = 1429,
        SwitchedLevelSecondary = 1430,
        SwitchedLevelTertiary = 1431,
        SwitchedMaximumLevel = 1432,
        SwitchedMinimumLevel = 1433,
        ViveH2HPrimaryRaiseLowerDirection = 1434,
        ViveH2HSecondaryRaiseLowerDirection = 1435,
        // named by 033 (Project.HideDeviceLocationsWithoutEngraving), written here; number not in the first commit
        HideDeviceLocationsWithoutEngraving = 1436,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        AdminFromWarning = 1437,
        AdminSequenceOrdering = 1438,
        CanvasBackgroundTransparency = 1439,
        ControlDevices = 1440,
        DaylightSensorSupported = 1441,
        ETPConnection = 1443,
        EnhancedOccupancy = 1444,
        FixtureDisplay = 1445,
        GrayscaleMode = 1446,
        LabelBlox = 1447,
        LabelsAndCalloutskey = 1448,
        LevelNameAndFooter = 1450,
        LimelightDeviceCoverage = 1451,
        LimelightLinkArea = 1452,
        LoadAndTemplateInformation = 1454,
        NameAndCalloutOnlyView = 1455,
        OblaniaDownlinkRelay = 1457,
        OblaniaLinearFixture = 1458,
        OblaniaLinkArea = 1459,
        OtherFixtures = 1462,
        PRFT_DXF_DRAW_UNIT = 1464,
        PowerAssignmentWarning = 1465,
        ReportBackgroundTransparency = 1468,
        SceneCoverage = 1470,
        SmartFixture = 1471,
        StampNote = 1472,
        TechnicalNotes = 1473,
        TypeXArea = 1474,
        TypeXLinkArea = 1475,
        TypeXlink = 1476,
        WireBoxes = 1477,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        BelridorCloudTechnologySupportPlan = 1478,
        OnSitePrewireVisit = 1480,
        RemotePrewireVisit = 1481,
        // members named by 047, written here; numbers not in the first commit
        ALDEnabledFlag = 1482,
        Address = 1485,
        AdvKeypadSettingsEntry12 = 1486,
        AdvKeypadSettingsEntry17 = 1487,
        AllHandledShadeGroupAddresses = 1488,
        AllowLegacyProductColors = 1489,
        AllowRFIInlineResponse = 1490,
        ApplicationScaleBestValue = 1491,
        ApplicationScalePhysicalValue = 1492,
        AthenaMigrationMessages = 1493,
        AutoCheckSoftwareforUpdate = 1494,
        AutoCreateLoadOnCCI = 1495,
        ButtonBacklightIntensity = 1499,
        CellNumber = 1500,
        CircadianKeyStroke = 1502,
        CloudConnectProject = 1503,
        ColorPalettes = 1505,
        ColorPalettesId = 1506,
        ColorTuningLedDriver = 1507,
        ColorTuningLedDriverMaxLevel = 1508,
        CompanyName = 1509,
        ConsolidatedEngravingUI = 1510,
        ContactName = 1511,
        DefaultBackgroundColor = 1515,
        DefaultButtonBacklightIntensity = 1516,
        DefaultDaliWattage = 1517,
        DefaultDimmerFanSpeed = 1521,
        DefaultEmergencyLevel_BP10x_US = 1522,
        DefaultEmergencyLevel_ChroLuma = 1523,
        DefaultEmergencyLevel_ChromaOmni = 1524,
        DefaultEmergencyLevel_ChromaZone = 1525,
        DefaultEmergencyLevel_CommercialDM16 = 1526,
        DefaultEmergencyLevel_CommercialDM16D = 1527,
        DefaultEmergencyLevel_CommercialDM4R = 1528,
        DefaultEmergencyLevel_CommercialDM8D = 1529,
        DefaultEmergencyLevel_CommercialDM8Dr = 1530,
        DefaultEmergencyLevel_CommercialRA3DG10 = 1531,
        DefaultEmergencyLevel_CommercialRA3SBE10 = 1532,
        DefaultEmergencyLevel_CommercialRA3SBE4 = 1533,
        DefaultEmergencyLevel_CommercialRA3SBE6 = 1534,
        DefaultEmergencyLevel_CommercialRA3SBE8 = 1535,
        DefaultEmergencyLevel_CommercialRF2ECO8O = 1536,
        DefaultEmergencyLevel_DLM_US = 1537,
        DefaultEmergencyLevel_Keypad_US = 1538,
        DefaultEmergencyLevel_LEM_US = 1539,
        DefaultEmergencyLevel_MLCT_US = 1540,
        DefaultEmergencyLevel_RP2 = 1541,
        DefaultEmergencyLevel_ResiHT8B = 1542,
        DefaultEmergencyLevel_ResiHT9B = 1543,
        DefaultEmergencyLevel_ResiHTIP8B = 1544,
        DefaultEmergencyLevel_ResiHTIP9B = 1545,
        DefaultEmergencyLevel_ResiLPM08V2 = 1546,
        DefaultEmergencyLevel_ResiSHIP8B = 1547,
        DefaultEmergencyLevel_ResiSHIP9B = 1548,
        DefaultEmergencyLevel_ResiTT8B = 1549,
        DefaultEmergencyLevel_ResiTT9B = 1550,
        DefaultEmergencyLevel_ResiTTIP8B = 1551,
        DefaultEmergencyLevel_ResiTTIP9B = 1552,
        DefaultEmergencyLevel_VCRX2 = 1553,
        DefaultEmergencyLevel_VCRX_US = 1554,
        DefaultFanSpeed = 1557,
        DefaultGroupProgrammingType = 1558,
        DefaultKeypadBacklightBrightness = 1559,
        DefaultLocationId = 1560,
        DefaultLockedPresetValue = 1561,
        DefaultPalladiomAutoSetIntensityValues = 1562,
        DefaultProgrammingColorModel = 1565,
        DefaultProgrammingModelPreference = 1567,
        DefaultRA3ProcessorCheckBox = 1568,
        DefaultRingIntensityApplyToAllDarter = 1571,
        DefaultRingIntensityApplyToAllVierti = 1572,
        DefaultUseLockedPresets = 1574,
        DefaultZoneIntensityApplyToAllDarter = 1576,
        DefaultZoneIntensityApplyToAllDarterSwitches = 1577,
        DefaultZoneIntensityApplyToAllSunnataFanControl = 1578,
        DeviceLabel = 1580,
        DimMaximumOutput = 1582,
        DisplayLoadTypeWarning = 1584,
        DisplaySHDEhandleLift = 1585,
        DoNotDisplayCircuitSelectorDevicesPreference = 1586,
        DoNotDisplayLegacyDevicesPreference = 1588,
        EQGRKFaceplateGroupColorId = 1590,
        EQISTArcFaceplateGroupColorId = 1591,
        EQISTMaestroFaceplateGroupColorId = 1592,
        EQMaestroFaceplateGroupColorId = 1593,
        EQPicoFaceplateGroupColorId = 1594,
        EQSTIntlTTFaceplateGroupColourId = 1595,
        EQSTMaestroFaceplateGroupColorId = 1596,
        EQTabletopFaceplateGroupColorId = 1597,
        EmergencyLevelPreference = 1598,
        EnableCloudEndpointApi = 1599,
        EnableEmergencyLightingInterfaceConnections = 1600,
        EnergySavingLow = 1601,
        EngravingOption = 1602,
        ErrorSummaryReportErrorsSection = 1603,
        ErrorSummaryReportNoticesSection = 1604,
        ErrorSummaryReportWarningsSection = 1605,
        Error_BelowMinValue = 1606,
        Error_DelayTimeOutOfRange = 1607,
        Error_EndTimeInvalid = 1608,
        Error_ExceedsMaxValue = 1609,
        Error_FadeTimeOutOfRange = 1610,
        Error_HoldTimeOutOfRange = 1611,
        Error_InvalidDuration = 1612,
        Error_InvalidTimeFormat = 1613,
        Error_MustBePositive = 1614,
        Error_NotNumeric = 1615,
        Error_OffsetTimeInvalid = 1616,
        Error_OffsetTimeOutOfRange = 1617,
        Error_StartTimeInvalid = 1618,
        Error_TimeOutOfRange = 1619,
        ExcludeDevicesPreference = 1620,
        FP_ExportProcessorTxPdfReportBackgroundOpacity = 1621,
        FaceplateGroupColorId = 1622,
        FavoritesDevices = 1623,
        FixtureSchedulePressureClassColumnDisplay = 1624,
        FixtureScheduleTemperatureColumnDisplay = 1625,
        FloorPlanEmergencyChannelsInConnectionBullsEye = 1626,
        FloorPlanNonScaledInchesPerInch = 1627,
        FloorPlanReportPageType = 1628,
        FloorplanImportDisclaimerDismissDate = 1630,
        GrafikEyeFaceplateGroupColorId = 1636,
        GrafikTProjectBacklightBrightness = 1640,
        GrafikTProjectSpeakerSettings = 1641,
        Greenmode = 1644,
        HideDisabledDevices = 1645,
        HoldRaiseLowerRate = 1646,
        IconPackOrLightingPatternPreference = 1647,
        ImportedProjectDefaultCountry = 1648,
        ImportedProjectDefaultCountryId = 1649,
        InitialDefaultProgramingColor = 1650,
        IntGuidelinePhaseInfo = 1651,
        IntGuidelineSecondVoltageInfo = 1652,
        IntGuidelineVoltageInfo = 1653,
        IntegratorName = 1654,
        Intensity_HighA19OrBRGU5PercentCurves = 1655,
        Intensity_HighA19OrBRGU5PercentCurves1 = 1656,
        Intensity_HighCube = 1657,
        Intensity_HighCube1 = 1658,
        Intensity_HighEcoSystem = 1659,
        Intensity_HighElectronicLowVoltage = 1660,
        Intensity_HighFluorescent = 1661,
        Intensity_HighFluorescent10 = 1662,
        Intensity_HighFluorescent2P5 = 1663,
        Intensity_HighFluorescent4 = 1664,
        Intensity_HighIncandescent = 1665,
        Intensity_HighIncandescent10 = 1666,
        Intensity_HighIncandescent2P5 = 1667,
        Intensity_HighIncandescent5 = 1668,
        Intensity_HighLedDmx = 1669,
        Intensity_HighLedPwm = 1670,
        Intensity_HighLedSlashQty1 = 1671,
        Intensity_HighLedSlashQty12 = 1672,
        Intensity_HighLedSlashQty16 = 1673,
        Intensity_HighLedSlashQty20 = 1674,
        Intensity_HighLedSlashQty4 = 1675,
        Intensity_HighLedSlashQty8 = 1676,
        Intensity_HighMagneticLowVoltage = 1677,
        Intensity_HighMotor = 1678,
        Intensity_HighMotor10 = 1679,
        Intensity_HighMotor2 = 1680,
        Intensity_HighNeon = 1681,
        Intensity_HighNeon10 = 1682,
        Intensity_HighRLC04LampLoad = 1683,
        Intensity_HighRLC04LampLoad1 = 1684,
        Intensity_HighScene = 1685,
        Intensity_HighScene1 = 1686,
        Intensity_HighTransformerMagOrElec = 1687,
        Intensity_HighTransformerMagOrElec10 = 1688,
        Intensity_HighTransformerMagOrElec5 = 1689,
        Intensity_HighZeroToTenVolt = 1690,
        Intensity_High_LedSlash10 = 1691,
        Intensity_High_LedSlash1P5 = 1692,
        Intensity_High_LedSlash2P5 = 1693,
        Intensity_High_LedSlash5 = 1694,
        Intensity_LowEcoSystem = 1695,
        Intensity_LowElectronicLowVoltage = 1696,
        Intensity_LowFluorescent = 1697,
        Intensity_LowFluorescent10 = 1698,
        Intensity_LowFluorescent2P5 = 1699,
        Intensity_LowFluorescent4 = 1700,
        Intensity_LowIncandescent = 1701,
        Intensity_LowIncandescent10 = 1702,
        Intensity_LowIncandescent2P5 = 1703,
        Intensity_LowIncandescent5 = 1704,
        Intensity_LowLedDmx = 1705,
        Intensity_LowLedSlash10 = 1706,
        Intensity_LowLedSlash1P5 = 1707,
        Intensity_LowLedSlash2P5 = 1708,
        Intensity_LowLedSlash5 = 1709,
        Intensity_LowLedSlashQty1 = 1710,
        Intensity_LowLedSlashQty12 = 1711,
        Intensity_LowLedSlashQty16 = 1712,
        Intensity_LowLedSlashQty20 = 1713,
        Intensity_LowLedSlashQty4 = 1714,
        Intensity_LowLedSlashQty8 = 1715,
        Intensity_LowMagneticLowVoltage = 1716,
        Intensity_LowMotor = 1717,
        Intensity_LowMotor10 = 1718,
        Intensity_LowMotor2 = 1719,
        Intensity_LowNeon = 1720,
        Intensity_LowNeon10 = 1721,
        Intensity_LowTransformerMagOrElec = 1722,
        Intensity_LowTransformerMagOrElec10 = 1723,
        Intensity_LowTransformerMagOrElec5 = 1724,
        Intensity_LowZeroToTenVolt = 1725,
        InternationalSeeTouchFaceplateGroupColorId = 1726,
        IntlGuidelineFrequencyInfo = 1727,
        IsConsolidatedFlowEnabled = 1729,
        IsHospitalityDevicesEnabled = 1734,
        IsPCDMyRoomDeviceSupportEnabled = 1735,
        IsPalladiumThermostatSupportEnabled = 1736,
        IsPlaceFirstEnabled = 1737,
        IsShowFloor = 1739,
        IsolatedSceneTakeoverToggle = 1741,
        KeypadBacklightBrightness = 1743,
        LoadConservativeFadeRateLed = 1746,
        LoadNominalFadeRateLed = 1747,
        LoadPreviousView = 1748,
        LoopLayoutReportDeviceNameCategoryVisibilityKeys = 1750,
        LoopLayoutReportShowDeviceName = 1751,
        MaestroFaceplateGroupColorId = 1752,
        MaxDimPercent = 1753,
        MergeDuplicateEngravingLocations = 1755,
        Notes = 1758,
        OptInUsageAnalytics = 1759,
        PCDIsMyRoomDeviceSupportEnabled = 1761,
        PID_APPVIEW = 1762,
        PalladiomProjectBacklightAutomaticAdjustment = 1764,
        PalladiumClockBacklightVal = 1767,
        PhCDefaultSettingTouchAction = 1769,
        PhoneNumber = 1770,
        PowerCapacityLedDriver = 1771,
        PreferencePanelSystemSpecIncludeIODetails = 1772,
        PreferredRfMeshChannels = 1773,
        PrimaryOperatingVoltageHigh = 1774,
        PrimaryOperatingVoltageLow = 1775,
        PrintDeviceNumbering = 1776,
        PrintEcoDaliBallasts = 1777,
        ProgramArehardwired = 1778,
        ProjectELCDPreferenceAnswerToBelridorMessage = 1779,
        ProtectedPresetForFansEnabled = 1780,
        QS_SHADETEMPLATECOLUMN_FIELD = 1788,
        REPORTS_RESIEDITION_SHOWZONELINES = 1793,
        RFIAllowInlineResponse = 1795,
        RF_CommunicationThreshold = 1798,
        RF_SignalStrengthThreshold = 1799,
        RPSDeviceEntryPrefEnabled = 1800,
        RPS_ShowDemoModeCustomerPrivacyWarning = 1807,
        RadioRA3ProjectBacklightBrightness = 1809,
        RaiseLoweringWhilePressing = 1810,
        ReportHeaderFooterSettings = 1811,
        ReportPageSize = 1812,
        ReportPageSizeForFloorsConnectionDiagram = 1813,
        RiserReportUsePlaceholderMoves = 1817,
        ScrReportPageSetup = 1819,
        SearchDevices = 1820,
        SeeTouchInternationalFaceplateGroupColourId = 1823,
        SelectedFloorPlanReportPageType = 1825,
        SelectedReportControlCategoryOption = 1826,
        SelectedReportControlCategoryOptions = 1827,
        SetAllGrafikTAudioController = 1829,
        SetAllGrafikTSelectorBacklightLevels = 1831,
        ShadeCountErrorsCheck = 1835,
        ShadeCountNoticesCheck = 1836,
        ShadeCountWarningsCheck = 1837,
        ShadeDriveLayoutReportAnnotationsVisibility = 1839,
        ShadeDriveLayoutReportFloorplanOpacity = 1840,
        ShadeDriveLayoutReportHVACUnitsVisibility = 1841,
        ShadeDriveLayoutReportTagsVisibility = 1842,
        ShadeExtendedHighEndRange = 1843,
        ShadeExtendedHighEndRangeWc = 1844,
        ShadeExtendedLowEndRange = 1845,
        ShadeHighEndRange = 1848,
        ShadeHighEndRangeWc = 1849,
        ShadeLowEndRange = 1850,
        ShadeScheduleReportShowNoteColumn_Notice = 1852,
        ShowAllDeviceSettings = 1855,
        ShowCanvasDeviceName = 1857,
        ShowObsoleteBallastFlag = 1860,
        ShowPrivacyNoticeDialog = 1861,
        TSPNoOfYearsKey = 1868,
        TapRaiseLowerRate = 1869,
        TimeZone = 1870,
        TimeZoneBehavior = 1871,
        ToolboxDisplayAttribute = 1873,
        TreeViewDeviceColumnsNamevisibility = 1875,
        URL = 1876,
        WallTouchAction = 1877,
        dealer_team_deployment = 1880,
        enableTechnicianMyRoom = 1881,
        // members named by 047's reports, written here; numbers not in the first commit
        DeviceType = 1882,
        // named by 047 (the dynamic keypad button selector), written here; numbers not in the first commit
    }
}
