/*
 * Names each device family with a fixed integer and attaches an I18NInformation attribute that
 * holds its text key. Other code reads that attribute to turn a value into a label. Nothing here
 * holds state or runs logic. Every integer is assigned explicitly, so other code compares or
 * stores the numbers, and moving a member in the list changes nothing. Most keys are integers, but
 * the last two are dotted strings, so the attribute takes both forms. Many members share one key
 * and therefore one label, and some integers in the range have no member.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// The underlying type is the default int. Values rise steadily from 0 to 570, so
    /// Enum.GetValues, which returns values in numeric order, lists them in the order they are
    /// declared. Because each number is written out, inserting a member anywhere leaves every other
    /// value unchanged. Changing an existing number changes the meaning of any integer already
    /// stored or compared elsewhere.
    /// </summary>
    public enum FamilyCategoryType
    {
        /// <summary>
        /// Zero is what default(FamilyCategoryType), an unassigned field and each slot of a new
        /// array hold. A value that was never set therefore reads as Unknown rather than as a real
        /// family. A check for missing data can compare against this member.
        /// </summary>
        [I18NInformation(10516)]
        Unknown = 0, // Default

        /// <summary>
        /// Real families start at 1, so none of them can be mistaken for the zero default.
        /// </summary>
        [I18NInformation(10517)]
        OneZoneDimmer = 1,
        [I18NInformation(10518)]
        OneZoneSwitch = 2,
        [I18NInformation(10519)]
        OneB = 3,
        [I18NInformation(14158)]
        OneRL = 4,
        [I18NInformation(10521)]
        TwoB = 5,
        [I18NInformation(14159)]
        TwoRL = 6,
        [I18NInformation(10523)]
        ThreeB = 7,
        [I18NInformation(10524)]
        FourB = 8,
        [I18NInformation(10525)]
        FiveB = 9,
        [I18NInformation(10526)]
        SixB = 10,
        /// <summary>
        /// The number 11 is skipped here. A cast such as (FamilyCategoryType)11 still compiles and
        /// runs, but it yields an unnamed value. Its ToString() returns "11", and Enum.IsDefined
        /// reports false. Code that turns stored integers back into this enum should check with
        /// IsDefined rather than assume every number in the range has a name.
        /// </summary>
        [I18NInformation(10528)]
        SevenB = 12,
        [I18NInformation(10529)]
        EightB = 13,
        [I18NInformation(10530)]
        TenB = 14,
        [I18NInformation(10531)]
        TableTopFiveRL = 15,
        [I18NInformation(10532)]
        TableTopTenRL = 16,
        [I18NInformation(10533)]
        TableTopFifteenRL = 17,
        [I18NInformation(10534)]
        Pico = 18,
        /// <summary>
        /// The numbers 19 and 20 are skipped between the member at 18 and ThreeZone at 21. A cast
        /// from either yields an unnamed value, as with 11.
        /// </summary>
        [I18NInformation(10537)]
        ThreeZone = 21,
        [I18NInformation(10538)]
        FourZone = 22,
        [I18NInformation(10539)]
        SixZone = 23,
        [I18NInformation(10540)]
        EightZone = 24,
        [I18NInformation(10541)]
        SixteenZone = 25,
        /// <summary>
        /// This key is far above the keys of its neighbours, so keys do not follow value order. The
        /// key and the enum value are independent numbers. Finding one from the other only works by
        /// reading the attribute on the member.
        /// </summary>
        [I18NInformation(37343)]
        OneZoneDimmerWithLocatorLight = 26,
        [I18NInformation(10543)]
        OneZoneDimmerWithPreset = 27,
        [I18NInformation(10544)]
        OneZoneDimmerWithPresetAndLocatorLight = 28,
        [I18NInformation(10545)]
        OneZoneDimmerWithPushOnOff = 29,
        [I18NInformation(10546)]
        OneZoneDimmerWithPushOnOffAndLocatorLight = 30,
        [I18NInformation(10547)]
        OneZoneDimmerWithRotateOnOff = 31,
        [I18NInformation(10548)]
        OneZoneDimmerWithSlideToOff = 32,
        [I18NInformation(10549)]
        OneZoneDimmerOneZoneFan = 33,
        [I18NInformation(10550)]
        OneZoneDimmerOneZoneSwitch = 34,
        [I18NInformation(10551)]
        OneZoneDimmerOneZoneTimer = 35,
        [I18NInformation(10552)]
        OneZoneFan = 36,
        [I18NInformation(10553)]
        OneZoneFanWithPreset = 37,
        [I18NInformation(10554)]
        OneZoneFanOneZoneDimmer = 38,
        [I18NInformation(11520)]
        OneZoneMotor = 39,
        [I18NInformation(11521)]
        OneZoneSwitchWithLocatorLight = 40,
        [I18NInformation(11522)]
        OneZoneTimer = 41,
        [I18NInformation(11523)]
        TwoZoneDimmer = 42,
        [I18NInformation(11524)]
        TwoZoneSwitch = 43,
        [I18NInformation(11525)]
        IntermediateSwitch = 44,
        [I18NInformation(16799)]
        OneBRL = 45,
        [I18NInformation(16800)]
        FourBRL = 46,
        [I18NInformation(11528)]
        WallControl = 47,
        [I18NInformation(11529)]
        RemoteWallControl = 48,
        [I18NInformation(11530)]
        Duplex15A = 49,
        [I18NInformation(11531)]
        Duplex15ATamperResistant = 50,
        [I18NInformation(11532)]
        DualDimming15A = 51,
        [I18NInformation(11533)]
        SplitDimming15A = 52,
        [I18NInformation(11534)]
        Gfci15ATamperResistant = 53,
        [I18NInformation(11535)]
        IsolatedGround15A = 54,
        [I18NInformation(11536)]
        Duplex20A = 55,
        [I18NInformation(11537)]
        Duplex20ATamperResistant = 56,
        [I18NInformation(11538)]
        DualDimming20A = 57,
        [I18NInformation(11539)]
        SplitDimming20A = 58,
        [I18NInformation(11540)]
        Gfci20ATamperResistant = 59,
        [I18NInformation(11541)]
        IsolatedGround20A = 60,
        [I18NInformation(11542)]
        SingleCable = 61,
        [I18NInformation(11543)]
        SingleTelephone = 62,
        [I18NInformation(11544)]
        DoubleTelephone = 63,
        [I18NInformation(11545)]
        TripleTelephone = 64,
        [I18NInformation(11546)]
        CableTelephone = 65,
        [I18NInformation(11547)]
        SixPortFrame = 66,
        [I18NInformation(11548)]
        French = 67,
        [I18NInformation(11549)]
        SchukoTypeF = 68,
        [I18NInformation(11550)]
        OneSocketUKSwitched = 69,
        [I18NInformation(11551)]
        TwoSocketUKSwitched = 70,
        [I18NInformation(11552)]
        RJElevenPhone = 71,
        [I18NInformation(11553)]
        UKPhone = 72,
        [I18NInformation(11554)]
        FrenchPhone = 73,
        [I18NInformation(11555)]
        RJFortyFiveNetwork = 74,
        [I18NInformation(11556)]
        Satellite = 75,
        [I18NInformation(11557)]
        TriplexerIntermediate = 76,
        [I18NInformation(11558)]
        TriplexerTermintated = 77,
        /// <summary>
        /// The numbers 78 and 80 have no member, either side of DimmablePlug at 79.
        /// </summary>
        [I18NInformation(11560)]
        DimmablePlug = 79,
        [I18NInformation(11562)]
        GP34MiniPanel = 81,
        [I18NInformation(11563)]
        GP824 = 82,
        [I18NInformation(11564)]
        GP36 = 83,
        [I18NInformation(11565)]
        GP48144FloorMountOnly = 84,
        [I18NInformation(11566)]
        LPMiniPanel = 85,
        [I18NInformation(11567)]
        LPFullPanel = 86,
        [I18NInformation(11568)]
        XP = 87,
        [I18NInformation(11569)]
        NetworkRS232 = 88,
        [I18NInformation(11570)]
        DigitalIO = 89,
        /// <summary>
        /// Key 6443 also labels LQSEDali at 428 and UniversalDali at 509. These three families show
        /// identical text. A lookup from display text back to a member cannot tell them apart, so
        /// the integer must be kept wherever the exact family matters.
        /// </summary>
        [I18NInformation(6443)]
        Dali = 90,
        [I18NInformation(11572)]
        DMX = 91,
        [I18NInformation(11573)]
        HybridRepeater = 92,
        [I18NInformation(11574)]
        NoDbi = 93,
        [I18NInformation(11575)]
        TwoDbi = 94,
        [I18NInformation(11576)]
        FourDbi = 95,
        [I18NInformation(11577)]
        SixDbi = 96,
        [I18NInformation(11578)]
        EightDbi = 97,
        [I18NInformation(11579)]
        PowerSupply = 98,
        [I18NInformation(11580)]
        CeilingMount = 99,
        [I18NInformation(11581)]
        WallMount = 100,
        [I18NInformation(12248)]
        PlugIn = 101,
        [I18NInformation(12247)]
        VisorControlReceiver = 102,
        [I18NInformation(12392)]
        VisorControlTransmitter = 103,
        [I18NInformation(12393)]
        RJFortyFiveJack = 104,
        [I18NInformation(12394)]
        FiberJack = 105,
        [I18NInformation(12395)]
        CableJack = 106,
        [I18NInformation(12396)]
        BncJack = 107,
        /// <summary>
        /// RFZeroToTenVoltsModule at 338 reuses this key, so 108 and 338 carry the same label.
        /// </summary>
        [I18NInformation(24081)]
        ZeroToTenVolt = 108,
        [I18NInformation(12551)]
        OneHundredTwentyVolt = 109,
        [I18NInformation(12552)]
        FifteenAReceptacle = 110,
        [I18NInformation(12553)]
        TwoSwitchedRpmSinglePhase = 111,
        [I18NInformation(12554)]
        TwoSwitchedRpmThreePhase = 112,
        [I18NInformation(12555)]
        TwentyAReceptacle = 113,
        [I18NInformation(12556)]
        TwentyOneInch = 114,
        [I18NInformation(12557)]
        TwoHundredThirtyVolt = 115,
        [I18NInformation(12558)]
        TwoHundredSeventySevenVolt = 116,
        [I18NInformation(12559)]
        TwoBWithSpaces = 117,
        [I18NInformation(12560)]
        ThreeButtonRaiseLowerFourHundredThirtyFourMhz = 118,
        [I18NInformation(12561)]
        ThreeButtonRaiseLowereightHundredSixtyEightMhz = 119,
        [I18NInformation(12562)]
        ThreeHundredFortySevenVolt = 120,
        [I18NInformation(12563)]
        ThreeBWithSpaces = 121,
        [I18NInformation(12564)]
        ThreeWireFluorescent = 122,
        [I18NInformation(12565)]
        FourBWithSpaces = 123,
        [I18NInformation(12566)]
        FiveRpm = 124,
        [I18NInformation(12567)]
        EightRpm = 125,
        [I18NInformation(12568)]
        EightRpmSinglePhase = 126,
        [I18NInformation(12569)]
        EightRpmThreePhase = 127,
        [I18NInformation(12570)]
        AccessoryDimmer = 128,
        [I18NInformation(12571)]
        AccessorySwitch = 129,
        [I18NInformation(12572)]
        Adaptive = 130,
        [I18NInformation(12573)]
        AdaptiveDimming = 131,
        [I18NInformation(12574)]
        AFCISinglePhase = 132,
        [I18NInformation(12575)]
        CanopyModule = 133,
        [I18NInformation(12576)]
        DesignerOpening = 134,
        [I18NInformation(12577)]
        Dimming = 135,
        [I18NInformation(12578)]
        EcoSystem = 136,
        [I18NInformation(12579)]
        EmergencyLighting = 137,
        [I18NInformation(12580)]
        FilterChoke = 138,
        [I18NInformation(12581)]
        FiveGang = 139,
        [I18NInformation(12582)]
        FourGang = 140,
        [I18NInformation(12583)]
        HP = 141,
        [I18NInformation(12584)]
        HS34 = 142,
        [I18NInformation(12585)]
        HS872 = 143,
        [I18NInformation(12586)]
        LoadBox = 144,
        [I18NInformation(12587)]
        ModuleInterface = 145,
        [I18NInformation(12588)]
        Motor = 146,
        [I18NInformation(12589)]
        OneGang = 147,
        [I18NInformation(12590)]
        OneLink = 148,
        [I18NInformation(12591)]
        OneZoneFanWithSlideToOff = 149,
        [I18NInformation(12592)]
        Panel = 150,
        [I18NInformation(12593)]
        Pedastal = 151,
        [I18NInformation(12594)]
        PlugInDimmer = 152,
        [I18NInformation(12595)]
        PlugInSwitch = 153,
        [I18NInformation(12596)]
        PlugInModule = 154,
        [I18NInformation(12597)]
        PowerRelay = 155,
        [I18NInformation(12598)]
        Processor = 156,
        [I18NInformation(12599)]
        Qsm = 157,
        [I18NInformation(12600)]
        QuietFanSpeed = 158,
        [I18NInformation(12601)]
        Repeater = 159,
        [I18NInformation(12602)]
        ReplacementPlug = 160,
        [I18NInformation(12603)]
        SH = 161,
        [I18NInformation(12604)]
        SixGang = 162,
        [I18NInformation(12605)]
        Softswitch = 163,
        [I18NInformation(12606)]
        Switching = 164,
        [I18NInformation(12607)]
        TableTopFive = 165,
        [I18NInformation(12608)]
        TableTopTen = 166,
        [I18NInformation(12609)]
        TableTopFifteen = 167,
        [I18NInformation(12610)]
        ThirdParty = 168,
        [I18NInformation(12611)]
        ThreeGang = 169,
        [I18NInformation(12612)]
        TwoGang = 170,
        [I18NInformation(12613)]
        TwoLink = 171,
        [I18NInformation(12614)]
        WireLandingBoard = 172,
        [I18NInformation(12615)]
        FiveBWithSpaces = 173,
        [I18NInformation(12616)]
        FourS = 174,
        [I18NInformation(13268)]
        SeeTempKeypad = 175,
        [I18NInformation(13427)]
        PhantomKeypad = 176,
        [I18NInformation(13512)]
        DynamicKeypad = 177,
        [I18NInformation(13620)]
        CustomOneRL = 178,
        /// <summary>
        /// Triac at 179 and JTriac at 181 share key 16796. Eco at 180 and JEco at 182 share 13903,
        /// and LQSEEco at 424 uses 13903 as well. Each pair looks the same wherever only the label
        /// is shown.
        /// </summary>
        [I18NInformation(16796)]
        Triac = 179,
        [I18NInformation(13903)]
        Eco = 180,
        [I18NInformation(16796)]
        JTriac = 181,
        [I18NInformation(13903)]
        JEco = 182,
        /// <summary>
        /// KTriac has its own key, unlike the Triac and JTriac pair above.
        /// </summary>
        [I18NInformation(16798)]
        KTriac = 183,
        [I18NInformation(11571)]
        KDALI = 184,
        [I18NInformation(14245)]
        ThreeButtonRaiseLowerWithSpaces = 185,
        [I18NInformation(14246)]
        FiveBRL = 186,
        [I18NInformation(14247)]
        FiveBIR = 187,
        [I18NInformation(14248)]
        SixBRL = 188,
        [I18NInformation(14253)]
        TwoBRL = 189,
        [I18NInformation(14254)]
        TwoBRLIR = 190,
        [I18NInformation(14255)]
        ThreeBRLIR = 191,
        [I18NInformation(14256)]
        FiveBRLIR = 192,
        [I18NInformation(14257)]
        ThreeBD = 193,
        [I18NInformation(14532)]
        CornerMount = 194,
        [I18NInformation(14533)]
        Hallway = 195,
        [I18NInformation(15016)]
        CeilingMountDualTechnology = 196,
        [I18NInformation(15017)]
        CeilingMountPassiveInfrared = 197,
        [I18NInformation(15018)]
        CeilingMountUltrasonic = 198,
        [I18NInformation(15019)]
        WallMountDualTechnology = 199,
        [I18NInformation(15015)]
        WallMountPassiveInfrared = 200,
        [I18NInformation(15014)]
        AFCIThreePhase = 201,
        [I18NInformation(15090)]
        OnOffwithPreset434 = 202,
        [I18NInformation(15091)]
        OnOff434 = 203,
        [I18NInformation(15092)]
        TwoButtonRaiseLower434 = 204,
        [I18NInformation(15706)]
        ThreeButtonRaiseLower868EuropeEAU = 205,

        [I18NInformation(15094)]
        ThreeButtonRaiseLower868ChinaSingapore = 206,
        [I18NInformation(15136)]
        ArchitecturalDesignerOpening = 207,
        /// <summary>
        /// The four members from 208 to 211 reuse the keys of the non-prefixed receptacle members.
        /// 208 takes 11531 from 50, 209 takes 11537 from 56, 210 takes 11534 from 53, and 211 takes
        /// 11540 from 59. Each new value must be added with its matching key if the labels are to
        /// stay the same.
        /// </summary>
        [I18NInformation(11531)]
        ArchitecturalDuplex15ATamperResistant = 208,
        [I18NInformation(11537)]
        ArchitecturalDuplex20ATamperResistant = 209,
        [I18NInformation(11534)]
        ArchitecturalGFCI15ATamperResistant = 210,
        [I18NInformation(11540)]
        ArchitecturalGFCI20ATamperResistant = 211,
        [I18NInformation(15499)]
        ThreeBRL = 212,
        [I18NInformation(15548)]
        VenetianBlind = 213,
        [I18NInformation(15593)]
        WallboxPowerModule = 214,
        [I18NInformation(15689)]
        PlugInPowerSupply = 215,
        /// <summary>
        /// Values 216 and 217 share key 16791, so the table-top and wall-mount variants carry one
        /// label. They differ only by their numbers.
        /// </summary>
        [I18NInformation(16791)]
        PICOTableTop = 216,
        [I18NInformation(16791)]
        PICOWallMount = 217,
        [I18NInformation(15705)]
        ThreeButtonRaiseLowerWallMount868EuropeEAU = 218,
        [I18NInformation(16271)]
        DualDimmabletamperresistant15Areceptacle = 219,
        [I18NInformation(16272)]
        HalfDimmabletamperresistant15Areceptacle = 220,
        [I18NInformation(16273)]
        DualDimmabletamperresistant20Areceptacle = 221,
        [I18NInformation(16274)]
        HalfDimmabletamperresistant20Areceptacle = 222,
        [I18NInformation(16231)]
        HVACController = 223,
        /// <summary>
        /// WiredQSM at 224 and WirelessQSM at 225 both reuse key 12599 from Qsm at 157, so three
        /// values share one label.
        /// </summary>
        [I18NInformation(12599)]
        WiredQSM = 224,
        [I18NInformation(12599)]
        WirelessQSM = 225,

        /// <summary>
        /// The eight members from 226 to 233 form a wall-mount group and a table-top group with
        /// matching keys. 226 and 230 use 16795, 227 and 231 use 16794, 228 and 232 use 16792, and
        /// 229 and 233 use 16793. Inside each group the keys do not rise with the values. For
        /// example, 228 (2B) takes 16792 while 226 (3BRL) takes 16795.
        /// </summary>
        [I18NInformation(16795)]
        WallMount_3BRL = 226,

        [I18NInformation(16794)]
        WallMount_3B = 227,

        [I18NInformation(16792)]
        WallMount_2B = 228,

        [I18NInformation(16793)]
        WallMount_2BRL = 229,

        [I18NInformation(16795)]
        TableTop_3BRL = 230,

        [I18NInformation(16794)]
        TableTop_3B = 231,

        [I18NInformation(16792)]
        TableTop_2B = 232,

        [I18NInformation(16793)]
        TableTop_2BRL = 233,

        /// <summary>
        /// CeilingMountV2 at 234 reuses key 11580 from CeilingMount at 99. The two show the same
        /// label and differ only by their numbers.
        /// </summary>
        [I18NInformation(11580)]
        CeilingMountV2 = 234,
        [I18NInformation(16919)]
        SeeTempCelsius = 235,
        [I18NInformation(17272)]
        ESNProgrammingInterface = 236,
        [I18NInformation(17285)]
        SetUpKit = 237,
        [I18NInformation(27076)]
        ThirdPartyDevice = 238,
        [I18NInformation(17416)]
        DinRailPowerSupply = 239,
        [I18NInformation(17471)]
        JBoxPowerSupply = 240,
        [I18NInformation(17433)]
        PowPakCCO = 241,
        [I18NInformation(17608)]
        PowPakRelay = 242,
        [I18NInformation(17615)]
        PowPakEco = 243,
        [I18NInformation(17609)]
        PowPakPlugInAppliance = 244,
        [I18NInformation(17610)]
        PowPakPlugInDimmer = 245,
        [I18NInformation(17805)]
        ESNSwitching = 246,
        [I18NInformation(18171)]
        HoneywellThermostat = 247,
        [I18NInformation(18328)]
        PicoWired2B = 248,
        [I18NInformation(18329)]
        PicoWired3B = 249,
        [I18NInformation(18330)]
        PicoWired2BRL = 250,
        [I18NInformation(18331)]
        PicoWired3BRL = 251,
        [I18NInformation(18475)]
        ESNMotor = 252,
        /// <summary>
        /// Key 12572 is shared by Adaptive at 130, this member at 253, AdaptiveHospitality at 372
        /// and LQSE4A at 427. That makes four families with one label.
        /// </summary>
        [I18NInformation(12572)]
        ESNAdaptive = 253,
        [I18NInformation(18449)]
        PPPowerPanel = 254,
        /// <summary>
        /// Values here reach 255 and then 256. From this point the enum can no longer fit a byte,
        /// and declaring it with ": byte" would fail to compile. Any serializer or column that
        /// stores these values must also allow numbers above 255.
        /// </summary>
        [I18NInformation(18450)]
        G7000 = 255,
        [I18NInformation(18451)]
        IO = 256,
        [I18NInformation(18452)]
        RS232 = 257,
        [I18NInformation(18453)]
        CeilingDaylight = 258,
        [I18NInformation(18443)]
        SevenBRL = 259,
        [I18NInformation(18444)]
        EightBIR = 260,
        [I18NInformation(18527)]
        QSTimeclock = 261,
        [I18NInformation(18722)]
        CoolMaster = 262,
        [I18NInformation(18759)]
        FourteenInch = 263,
        [I18NInformation(18926)]
        PowPakSoftswitch = 264,
        [I18NInformation(19173)]
        IndividualCellularPowerSupply = 265,
        [I18NInformation(19174)]
        CellularPowerSupplyPanel = 266,
        [I18NInformation(22626)]
        QP3LightingHub = 267,
        [I18NInformation(19408)]
        EmergencyLightingInterface = 268,
        [I18NInformation(19495)]
        SoftSwitchPanel = 269,
        [I18NInformation(19777)]
        DimmingPanel = 270,
        [I18NInformation(19837)]
        PCDesktop = 271,
        [I18NInformation(19836)]
        Server = 272,
        [I18NInformation(12652)]
        MaestroOccupancyVaccancyDimmer = 273,
        [I18NInformation(19855)]
        MaestroVacancyDimmer = 274,
        [I18NInformation(12642)]
        MaestroOccupancyVaccancySwitch = 275,
        [I18NInformation(19857)]
        MaestroVacancySwitch = 276,
        [I18NInformation(20240)]
        SevenTeenInch = 277,
        [I18NInformation(20284)]
        H48DimmerInterface = 278,
        [I18NInformation(20329)]
        MaestroDesignerDimmer = 279,
        [I18NInformation(20257)]
        DesignerRemoteDimmer = 280,
        [I18NInformation(20258)]
        DesignerRemoteSwitch = 281,
        [I18NInformation(20253)]
        MaestroDesignerFanControl = 282,
        [I18NInformation(20330)]
        MaestroDesignerSwitch = 283,
        [I18NInformation(20332)]
        MaestroArchitecturalSwitch = 284,
        [I18NInformation(20264)]
        ArchitecturalRemoteSwitch = 285,
        [I18NInformation(20263)]
        ArchitecturalRemoteDimmer = 286,

        [I18NInformation(20331)]
        MaestroArchitecturalDimmer = 287,
        [I18NInformation(20276)]
        MaestroArchitecturalFanControl = 288,
        [I18NInformation(20600)]
        WallboxClosureInterface = 289,
        [I18NInformation(22059)]
        VingCardRoomControl = 290,

        [I18NInformation(20743)]
        QSKeyswitchNonInsert = 291,
        [I18NInformation(20742)]
        QSKeyswitchInsert = 292,
        [I18NInformation(20915)]
        FiveBRLDoorNarrow = 293,
        [I18NInformation(20916)]
        FiveBRLDoorWide = 294,
        [I18NInformation(20917)]
        SevenBDoorNarrow = 295,
        [I18NInformation(20918)]
        SevenBRLDoorWide = 296,
        [I18NInformation(20919)]
        StairwellFixture = 297,
        [I18NInformation(22629)]
        QP2LightingHub = 298,
        [I18NInformation(24432)]
        ShadowRF = 299,
        [I18NInformation(21133)]
        LPDimmingPanel = 300,
        [I18NInformation(21435)]
        SpecGradePanel = 301,
        [I18NInformation(21563)]
        ThirdPartyHVAC = 302,
        [I18NInformation(21925)]
        MaestroWirelessDimmer = 303,
        [I18NInformation(21942)]
        MaestroWirelessSwitch = 304,
        [I18NInformation(21976)]
        CompanionDimmer = 305,
        [I18NInformation(21987)]
        CompanionSwitch = 306,
        [I18NInformation(12155)]
        QSIREye = 307,
        [I18NInformation(22266)]
        Q96 = 308,
        [I18NInformation(22426)]
        FourBWithFavoriteScene = 309,
        [I18NInformation(22427)]
        FiveBWithFavoriteScene = 310,
        [I18NInformation(22435)]
        FourBRLIR = 311,
        [I18NInformation(22554)]
        FiveBNarrow = 312,
        [I18NInformation(22555)]
        FiveBWide = 313,
        [I18NInformation(22556)]
        FiveBLarge = 314,
        [I18NInformation(22613)]
        SlimTenB = 315,
        [I18NInformation(22423)]
        FifteenB = 316,
        [I18NInformation(22614)]
        NineB = 317,
        [I18NInformation(12817)]
        FourButtonRL = 318,
        [I18NInformation(14630)]
        EightBRLIR = 319,
        [I18NInformation(22450)]
        QP4LightingHub = 320,
        [I18NInformation(22569)]
        QSSlider = 321,
        [I18NInformation(22549)]
        PowerPack = 322,
        [I18NInformation(22572)]
        GRX = 323,
        [I18NInformation(22791)]
        HWIWallboxPowerModule = 324,
        [I18NInformation(22831)]
        DoorbellQSM = 325,
        [I18NInformation(25410)]
        DRP4 = 326,
        [I18NInformation(24652)]
        DRP9 = 327,
        [I18NInformation(22917)]
        GenericPanel = 328,
        [I18NInformation(23027)]
        CustomQSKeypad = 329,
        /// <summary>
        /// The numbers 330 and 331 are skipped between CustomQSKeypad at 329 and HighBaySurface at
        /// 332. A cast from either gives an unnamed value.
        /// </summary>
        [I18NInformation(23273)]
        HighBaySurface = 332,
        [I18NInformation(23272)]
        HighBayEnd = 333,
        [I18NInformation(23510)]
        RelaySoftSwitch = 334,
        [I18NInformation(23905)]
        ThreeS = 335,
        [I18NInformation(22777)]
        MullionMountRadioWindowSensor = 336,
        [I18NInformation(24050)]
        CCOModule = 337,
        [I18NInformation(24081)]
        RFZeroToTenVoltsModule = 338,
        /// <summary>
        /// The DRP members come in plain, WithRCBO and WithoutRCBO forms. The plain and WithoutRCBO
        /// forms share a key: 326 and 339 use 25410, 327 and 340 use 24652, 348 and 350 use 24650,
        /// 351 and 353 use 25411, and 354 and 356 use 24654. Only the WithRCBO forms have keys of
        /// their own. The plain and without-RCBO variants therefore show the same text.
        /// </summary>
        [I18NInformation(25410)]
        DRP4WithoutRCBO = 339,
        [I18NInformation(24652)]
        DRP9WithoutRCBO = 340,
        [I18NInformation(25412)]
        DRP4WithRCBO = 341,
        [I18NInformation(24653)]
        DRP9WithRCBO = 342,
        [I18NInformation(24470)]
        PHPMInterface = 343,
        [I18NInformation(24471)]
        GRXInterface = 344,
        [I18NInformation(24472)]
        NGRXInterface = 345,
        [I18NInformation(24473)]
        LUTLBXInterface = 346,
        [I18NInformation(24474)]
        EcoSystemInterface = 347,
        [I18NInformation(24650)]
        DRP5 = 348,
        [I18NInformation(24651)]
        DRP5WithRCBO = 349,
        [I18NInformation(24650)]
        DRP5WithoutRCBO = 350,
        [I18NInformation(25411)]
        DRP8 = 351,
        [I18NInformation(25413)]
        DRP8WithRCBO = 352,
        [I18NInformation(25411)]
        DRP8WithoutRCBO = 353,
        [I18NInformation(24654)]
        DRP10 = 354,
        [I18NInformation(24655)]
        DRP10WithRCBO = 355,
        [I18NInformation(24654)]
        DRP10WithoutRCBO = 356,
        [I18NInformation(25046)]
        PhantomHWIKeypad = 357,
        [I18NInformation(321)]
        HWIContactClosureInput = 358,
        /// <summary>
        /// HWIContactClosureOutput at 359 reuses key 24050 from CCOModule at 337, so the two share
        /// a label.
        /// </summary>
        [I18NInformation(24050)]
        HWIContactClosureOutput = 359,
        [I18NInformation(24777)]
        PowPakZeroToTen = 360,
        [I18NInformation(24950)]
        CCODaylightPackage = 361,
        [I18NInformation(24960)]
        TwoBSwitch = 362,
        [I18NInformation(24750)]
        CustomHWIKeypad = 363,
        [I18NInformation(24836)]
        HomeownerKeypad = 364,
        [I18NInformation(25089)]
        ShadeControls = 365,
        /// <summary>
        /// Values 366 and 367 share key 25290. The wall-mount and free-standing variants are told
        /// apart only by their numbers.
        /// </summary>
        [I18NInformation(25290)]
        Pico4ButtonWallmount = 366,
        [I18NInformation(25290)]
        Pico4ButtonFreeStanding = 367,
        [I18NInformation(25330)]
        RemoteDimmerSwitch = 368,
        [I18NInformation(25337)]
        GrafikTDimmer = 369,
        [I18NInformation(25338)]
        GrafikTSwitch = 370,
        [I18NInformation(25433)]
        GrafikTSlider = 371,
        /// <summary>
        /// AdaptiveHospitality at 372 reuses key 12572, and SwitchingHospitality at 373 reuses
        /// 12606 from Switching at 164. Each hospitality member shows the same label as its base
        /// member.
        /// </summary>
        [I18NInformation(12572)]
        AdaptiveHospitality = 372,
        [I18NInformation(12606)]
        SwitchingHospitality = 373,
        [I18NInformation(29343)]
        PalladiomThermostat = 374,
        [I18NInformation(25951)]
        MaestroOccupancyDualCircuitSwitch = 375,
        [I18NInformation(26067)]
        TwoBTwoB = 376,
        [I18NInformation(26068)]
        TwoBFourB = 377,
        [I18NInformation(26069)]
        TwoBThreeBRL = 378,
        [I18NInformation(26070)]
        ThreeBRLThreeBRL = 379,
        [I18NInformation(26072)]
        FourBTwoB = 380,
        [I18NInformation(26071)]
        FourBFourB = 381,
        [I18NInformation(26073)]
        FourBThreeBRL = 382,
        [I18NInformation(26114)]
        MyRoomDRP4 = 383,
        [I18NInformation(26144)]
        MyRoomLV16 = 384,
        [I18NInformation(26437)]
        GuestRoomControlUnit = 385,
        [I18NInformation(26571)]
        ThirdPartyDoorSensor = 386,
        [I18NInformation(28205)]
        PMSServer = 387,
        [I18NInformation(26608)]
        PanelOneProc = 388,
        [I18NInformation(26609)]
        PanelTwoProc = 389,
        [I18NInformation(26602)]
        DPMPanel = 390,
        [I18NInformation(26739)]
        ThirdPartyThermostat = 391,
        [I18NInformation(22060)]
        CorridorPico = 392,
        [I18NInformation(27242)]
        PowPakFCJZeroToTen = 393,
        [I18NInformation(27243)]
        PowPakFCJEco = 394,
        [I18NInformation(27352)]
        PowPak20ARelay = 395,
        [I18NInformation(14849)]
        Duplex15AReceptacle = 396,
        [I18NInformation(14851)]
        Duplex20AReceptacle = 397,
        [I18NInformation(27345)]
        USB15AReceptacle = 398,
        [I18NInformation(27331)]
        EnergiTriPakHubAdvanced = 399,
        [I18NInformation(27330)]
        EnergiTriPakHubBasic = 400,
        [I18NInformation(27648)]
        GFST15ATamperResistant = 401,
        [I18NInformation(27649)]
        GFST20ATamperResistant = 402,
        /// <summary>
        /// QSPanel at 403 reuses key 26602 from DPMPanel at 390.
        /// </summary>
        [I18NInformation(26602)]
        QSPanel = 403,
        [I18NInformation(27765)]
        HI_Lume = 404,
        [I18NInformation(27837)]
        GrafikTHybrid2B = 405,
        [I18NInformation(27838)]
        GrafikTHybrid4B = 406,
        [I18NInformation(27839)]
        GrafikTHybrid5B = 407,
        [I18NInformation(27840)]
        GrafikTHybrid6B = 408,
        [I18NInformation(28100)]
        Belridor_Connect_Bridge = 409,
        [I18NInformation(28219)]
        USB15ATamperResistant = 410,
        [I18NInformation(27329)]
        ThirdPartyPanel = 411,
        [I18NInformation(28455)]
        BCIInterface = 412,
        [I18NInformation(28206)]
        SchukoReceptacle = 413,
        [I18NInformation(28048)]
        UKReceptacle = 414,
        [I18NInformation(27742)]
        FrenchReceptacle = 415,
        [I18NInformation(27729)]
        ChineseReceptacle = 416,
        [I18NInformation(27696)]
        SingleUSBReceptacle = 417,
        [I18NInformation(27676)]
        DualUSBReceptacle = 418,
        [I18NInformation(27538)]
        DataSocket = 419,
        [I18NInformation(28794)]
        CustomDevice = 420,
        [I18NInformation(28814)]
        myRoomDINRailPowerSupply = 421,
        [I18NInformation(28879)]
        MomentarySwitch = 422,
        [I18NInformation(27894)]
        QSSmartPanel = 423,
        /// <summary>
        /// The five members from 424 to 428 each borrow an existing key. 424 takes 13903 from Eco,
        /// 425 takes 12606 from Switching, 426 takes 12588 from Motor, 427 takes 12572 from
        /// Adaptive, and 428 takes 6443 from Dali. A change to any of those keys changes the labels
        /// of both members in the pair.
        /// </summary>
        [I18NInformation(13903)]
        LQSEEco = 424,
        [I18NInformation(12606)]
        LQSE4S = 425,
        [I18NInformation(12588)]
        LQSE4M = 426,
        [I18NInformation(12572)]
        LQSE4A = 427,
        [I18NInformation(6443)]
        LQSEDali = 428,
        [I18NInformation(28963)]
        ViveSplitReceptacle = 429,
        [I18NInformation(28964)]
        ViveDuplexReceptacle = 430,
        [I18NInformation(29156)]
        ThirdPartyDownStreamReceptacleGroup = 431,
        [I18NInformation(29170)]
        ThirdPartyDownStreamReceptacle = 432,
        [I18NInformation(29311)]
        ResidentialThermostat = 433,
        [I18NInformation(26743)]
        FanCoilUnitController = 434,
        [I18NInformation(29463)]
        ResidentialHVACController = 435,
        /// <summary>
        /// The members from 436 to 439 alternate between dimmer and switch. The dimmers at 436 and
        /// 438 reuse key 12652 from 273, and the switches at 437 and 439 reuse 12642 from 275.
        /// </summary>
        [I18NInformation(12652)]
        NovaWallBoxDimmer = 436,

        [I18NInformation(12642)]
        NovaWallBoxSwitch = 437,

        [I18NInformation(12652)]
        DivaWallBoxDimmer = 438,

        [I18NInformation(12642)]
        DivaWallBoxSwitch = 439,
        [I18NInformation(29599)]
        ThreeBRLTwoB = 440,
        [I18NInformation(29600)]
        ThreeBRLFourB = 441,
        [I18NInformation(29928)]
        OneLinkProcessor = 442,
        [I18NInformation(29979)]
        DRP2 = 443,
        [I18NInformation(30171)]
        ViveServer = 444,
        [I18NInformation(30242)]
        EnergiTriPakHubStarter = 445,
        [I18NInformation(30408)]
        GRX3500Series = 446,
        [I18NInformation(30409)]
        GRX3100Series = 447,
        [I18NInformation(30410)]
        GXI3500Series = 448,
        [I18NInformation(30411)]
        GXI3100Series = 449,
        [I18NInformation(30412)]
        LegacyWPM = 450,
        [I18NInformation(3666)]
        InLineDimmer = 451,
        /// <summary>
        /// Value 452 also uses key 12642, so it carries the same label as the switches at 275, 437
        /// and 439.
        /// </summary>
        [I18NInformation(12642)]
        InLIneSwitch = 452,
        [I18NInformation(30880)]
        T_Series = 453,
        [I18NInformation(28318)]
        PowPakSingleZoneDali = 454,
        [I18NInformation(31001)]
        PowPakSingleZoneEco = 455,
        [I18NInformation(30986)]
        IrvineHub = 456,
        [I18NInformation(31034)]
        LimelightGateWay = 457,
        [I18NInformation(31233)]
        SinglePhaseAFCIDRP8 = 458,
        [I18NInformation(31234)]
        ThreePhaseAFCIDRP8 = 459,
        [I18NInformation(33796)]
        OblaniaN4Hub = 460,
        [I18NInformation(33795)]
        OblaniaN3 = 461,
        [I18NInformation(31505)]
        MaestroRFDimmerWithSensor = 462,
        [I18NInformation(33022)]
        MaestroRFSwitchWithSensor = 463,
        [I18NInformation(33821)]
        OblaniaX2_B00 = 464,
        [I18NInformation(33822)]
        OblaniaX2_B01 = 465,
        [I18NInformation(33823)]
        OblaniaX2_B03 = 466,
        [I18NInformation(33824)]
        OblaniaX2_B04 = 467,
        [I18NInformation(33825)]
        OblaniaX2_B05 = 468,
        [I18NInformation(33826)]
        OblaniaX2_B06 = 469,
        [I18NInformation(33827)]
        OblaniaX2_B07 = 470,
        [I18NInformation(32144)]
        Phoenix2LinkProc = 471,
        [I18NInformation(32971)]
        Phoenix1LinkQP6Proc = 472,
        [I18NInformation(32647)]
        MaestroCLProDimmer = 473,
        [I18NInformation(33289)]
        WirelessPhoenixCommercialProc = 474,
        [I18NInformation(32970)]
        Phoenix2Proc4LinkProc = 475,
        [I18NInformation(33290)]
        Phoenix1LinkQP5Proc = 476,
        [I18NInformation(33280)]
        WirelessPhoenixResidentialProc = 477,
        [I18NInformation(33375)]
        ViveInlineDimmer = 478,
        [I18NInformation(33465)]
        PhoenixQP1LProc = 479,
        [I18NInformation(33466)]
        PhoenixQP2LProc = 480,
        [I18NInformation(33467)]
        PhoenixQP2L1EProc = 481,
        [I18NInformation(33469)]
        Q_POE_Panel = 482,
        /// <summary>
        /// The keypad members from 483 to 495 differ only in the underscore-separated tokens that
        /// end their names. Their keys run from 33777 to 33789, but not in value order. For
        /// example, 492 uses 33783 and 493 uses 33788, so a key cannot be worked out from its
        /// position.
        /// </summary>
        [I18NInformation(33777)]
        AlisseKeypad_1C_1B = 483,
        [I18NInformation(33778)]
        AlisseKeypad_1C_2B = 484,
        [I18NInformation(33779)]
        AlisseKeypad_1C_3B = 485,
        [I18NInformation(33780)]
        AlisseKeypad_2C_1B_1B = 486,
        [I18NInformation(33781)]
        AlisseKeypad_2C_2B_2B = 487,
        [I18NInformation(33782)]
        AlisseKeypad_2C_3B_3B = 488,
        [I18NInformation(33785)]
        AlisseKeypad_3C_1B_1B_1B = 489,
        [I18NInformation(33786)]
        AlisseKeypad_3C_2B_2B_2B = 490,
        [I18NInformation(33787)]
        AlisseKeypad_3C_3B_3B_3B = 491,
        [I18NInformation(33783)]
        AlisseKeypad_2C_1B_3B = 492,
        [I18NInformation(33788)]
        AlisseKeypad_3C_1B_3B_3B = 493,
        [I18NInformation(33789)]
        AlisseKeypad_3C_3B_3B_1B = 494,
        [I18NInformation(33784)]
        AlisseKeypad_2C_3B_1B = 495,
        [I18NInformation(31487)]
        PegasusN3 = 496,
        [I18NInformation(33699)]
        JanusProcessorResidential = 497,
        [I18NInformation(33867)]
        JanusProcessorCommercial = 498,
        [I18NInformation(13507)]
        ScarletMacawTouchScreenKeypad = 499,
        [I18NInformation(33969)]
        TwoLinkProcessor = 500,
        [I18NInformation(34046)]
        LTEModem = 501,
        [I18NInformation(34674)]
        JanusProcessorRA3 = 502,
        [I18NInformation(6165)]
        MaestroRemoteDimmer = 503,
        [I18NInformation(6166)]
        MaestroRemoteSwitch = 504,
        [I18NInformation(34179)]
        MaestroDualDimmer = 505,
        [I18NInformation(34180)]
        MaestroDualDimmerSwitch = 506,
        [I18NInformation(34181)]
        MaestroDualLightFanDimmer = 507,
        [I18NInformation(34182)]
        MaestroDualLightFanRemoteDimmer = 508,
        [I18NInformation(6443)]
        UniversalDali = 509,
        [I18NInformation(3689)]
        AuxiliaryRepeater = 510,
        [I18NInformation(34367)]
        ThreeRL = 511,
        [I18NInformation(33337)]
        PowPakPhaseControl = 512,
        [I18NInformation(34505)]
        KitKatPowerSupply = 513,
        [I18NInformation(34523)]
        HomeWorksDigital = 514,
        [I18NInformation(34526)]
        AthenaDinRailPanel = 515,
        [I18NInformation(34680)]
        SubPlatePanel = 516,
        [I18NInformation(35459)]
        OutdoorRated_PassiveInfrared = 517,
        [I18NInformation(34771)]
        DRPResi2 = 518,
        [I18NInformation(34772)]
        DRPResi6 = 519,
        [I18NInformation(34774)]
        DRPResi10 = 520,
        [I18NInformation(34770)]
        DRPResi4 = 521,
        [I18NInformation(34773)]
        DRPResi8 = 522,
        [I18NInformation(37707)]
        OccupancyTransmitter = 523,
        [I18NInformation(36450)]
        MyRoomProcessor = 524,

        [I18NInformation(36136)]
        LiteTouchDPMSubplate = 525,

        /// <summary>
        /// Values 526 and 527 share key 36197. The wall-mount and table-top variants are told apart
        /// only by their numbers.
        /// </summary>
        [I18NInformation(36197)]
        WallMount_2B_Firecrest = 526,

        [I18NInformation(36197)]
        TableTop_2B_Firecrest = 527,

        [I18NInformation(36519)]
        CeilingMountWithRelayPassiveInfrared = 528,

        /// <summary>
        /// The numbers 529 and 530 are skipped before this member at 531. A cast from either yields
        /// an unnamed value.
        /// </summary>
        [I18NInformation(36657)]
        OneZoneFanControl = 531,
        [I18NInformation(36667)]
        QP5EmergencyPanel = 532,
        [I18NInformation(36712)]
        QPOEEmergencyPanel = 533,
        [I18NInformation(36726)]
        HotelIntegrationAppliance = 534,
        [I18NInformation(20993)]
        InLineFanControl = 535,
        /// <summary>
        /// The members from 536 to 555 again encode a layout in name tokens. Most of their keys
        /// rise from 37020 to 37038 alongside the values. The exception is 540, whose key is 37060,
        /// outside that run.
        /// </summary>
        [I18NInformation(37020)]
        Aviena_1C_1T = 536,
        [I18NInformation(37021)]
        Aviena_2C_1T_1T = 537,
        [I18NInformation(37022)]
        Aviena_2C_2T_2T = 538,
        [I18NInformation(37023)]
        Aviena_2C_1B_1T = 539,
        [I18NInformation(37060)]
        Aviena_1C_1T1B = 540,
        [I18NInformation(37024)]
        Aviena_1C_1B1T = 541,
        [I18NInformation(37025)]
        Aviena_2C_2B_2T = 542,
        [I18NInformation(37026)]
        Aviena_2C_1T1B_1T1B = 543,
        [I18NInformation(37027)]
        Aviena_2C_1B1T_1B1T = 544,
        [I18NInformation(37028)]
        Aviena_2C_1B_2T = 545,
        [I18NInformation(37029)]
        Aviena_2C_2B_1T = 546,
        [I18NInformation(37030)]
        Aviena_3C_1T_1T_1T = 547,
        [I18NInformation(37031)]
        Aviena_4C_1T_1T_1T_1T = 548,
        [I18NInformation(37032)]
        Aviena_3C_1B_1T_1T = 549,
        [I18NInformation(37033)]
        Aviena_3C_1T_1T_1B = 550,
        [I18NInformation(37034)]
        Aviena_3C_1B_1B_1T = 551,
        [I18NInformation(37035)]
        Aviena_3C_1T_1B_1B = 552,
        [I18NInformation(37036)]
        Aviena_1C_3T = 553,
        [I18NInformation(37037)]
        Aviena_1C_2B1T = 554,
        [I18NInformation(37038)]
        Aviena_1C_1T2B = 555,
        [I18NInformation(37284)]
        JanusProcessorMyRoomXC = 556,
        [I18NInformation(37565)]
        BelridorLightControls = 557,
        [I18NInformation(37566)]
        BelridorLightAccessories = 558,
        [I18NInformation(24525)]
        QSN_PWM = 559,
        [I18NInformation(37667)]
        CoastalSourceViaNode = 560,
        [I18NInformation(37630)]
        BACnetControlUnit = 561,
        /// <summary>
        /// Value 562 reuses key 26743 from FanCoilUnitController at 434, so the two share a label.
        /// </summary>
        [I18NInformation(26743)]
        PalladiomFanCoilUnitController = 562,
        [I18NInformation(37685)]
        AirzoneWhiteLabelController = 563,
        [I18NInformation(37389)]
        USBAC15ATamperResistant = 564,
        [I18NInformation(37390)]
        USBCC15ATamperResistant = 565,
        [I18NInformation(37733)]
        DaylightTransmitter = 566,
        [I18NInformation(37979)]
        TJViertiAccessory = 567,
        [I18NInformation(37824)]
        OrvisFloorWashController = 568,

        /// <summary>
        /// From here the attribute takes a dotted string key in place of an integer. Any code that
        /// reads the attribute must therefore handle both kinds of key for this enum. A reader that
        /// only expects numbers will find no usable key on these two members.
        /// </summary>
        [I18NInformation("models.rfIO.toolboxName")]
        RFIO = 569,

        /// <summary>
        /// Value 570 is the highest in use. C# does not reject two members with the same number. If
        /// a new member reused a number, both names would map to one value, and ToString or
        /// Enum.GetName could return either of them. A new family therefore needs a number that no
        /// member already uses.
        /// </summary>
        [I18NInformation("models.rfeIO.toolboxName")]
        RFEIO = 570,

        // The members that the catalogue (036) names.
        DoubleRoomProcessor = 571,
        SingleRoomProcessor = 572,
        // members named by 007, written here; numbers not in the first commit
        DinRailEPP = 573,
        ColorChangingLEDPackage = 574,
        HardwiredSensors = 575,
        DESIGNER_DAYLIGHT_SENSOR = 576,
        BelridorAdvancedProgrammableController = 577,
        CasePitchMonitoringAcquisitionControl = 578,
        RedBox = 579,
        BlueBox = 580,
        PalladiomFCU = 581,
        OccupancyPirSensor = 582,
        PhotocellSensor = 583,
        UsMotionSensor = 584,
        DualTechSensor = 585,
        Lrf2DualTechSensor = 586,
        CeilingMicrophone = 587,
        WirelessOccupancyPirSensor = 588,
        CcoModuleFamilyCategoryType = 589,
        WirelessLightSensor = 590,
        DeadFrontSensor = 591,
        DaylightingPirSensorGroup = 592,
        DaylightingPhotoSensor = 593,
        OccupancyBasic = 594,
        OccupancyBasicCeiling = 595,
        Ballast = 596,
        LoadAdapter = 597,
        FlexConnectors = 598,
        GraphicalInterface = 599,
        ThirdPartyInterface3 = 600,
        SunnataKeypad2Button = 601,
        SunnataKeypad4Button = 602,
        SunnataKeypad3RockLock = 603,
        // members named by 007, written here; numbers not in the first commit
        RailMounting = 604,
        QuantumTrimBoosterSeries = 605,
        CommercialControlStation = 606,
        // named by 033, written here; numbers not in the first commit
        CCIAndLocalEcosystemSensor = 607,
        GrafikEye3Light = 608,
        GrafikEye3System = 609,
        Landscape = 610,
        LandscapeKeypad = 611,
        NonDimmableLoadControllers = 612,
        NonSelectableLoadControllers = 613,
        SceneControllers = 614,
        SwitchedAndDimmedReceptacles = 615,
        WirelessSensor = 616,
        // named by 058, written here; numbers not in the first commit
        GRXSensors = 617,
        SensorBlockClipProductFamily = 618,
        // members named by 047, written here; numbers not in the first commit
        GenericLoadController = 619,
        GenericLoadControllerNonDimmed = 620,
        MyRoomDevice = 621,
        MyRoomGlxAll = 622,
        MyRoomPalladiomThermostat = 623,
        MyRoomQsThermostatVantage = 624,
        NonWireLandingBoard = 625,
        PowerBooster = 626,
        PowerPackModule = 627,
        QsNumpad = 628,
        QuarteverDoorSensor = 629,
        SivoiaCircuitSelectors = 630,
        SivoiaControlPanels = 631,
        kGrafikEyeControlInterfaceFamilyCategoryType = 632,
        kGrafikEyeHUBFamilyCategoryTYpe = 633,
        // named by 047 (the programmable button selector), written here; numbers not in the first commit
        SensorUnknown = 634
    }
}
