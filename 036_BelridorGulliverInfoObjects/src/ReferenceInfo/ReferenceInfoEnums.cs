/*
 * Declares the fixed value sets the reference data uses for scene codes, plug types, time clock
 * settings, security states, keypad light levels, template and report kinds, preference kinds and
 * fan speed steps. Most members carry an I18NInformation text id so a value can be shown as
 * translated text, and many enums reuse the same id for labels such as Low, Medium and High. Some
 * members also carry attributes holding a colour string per product type, or a second number for
 * ring levels. Members without explicit numbers take them from their position, so inserting or
 * reordering members changes their values.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Scene codes sit in a 0xFF high byte with the scene number in the low part: OFF_SCENE is
    /// 0xFF10 and SCENE_FIVE is 0xFF10 + 5 = 0xFF15, running through SCENE_SIXTEEN at 0xFF20. The
    /// first seventeen text ids follow the same step, 12018 plus the scene number.
    /// </summary>
    public enum OccupancyScenes : uint
    {
        [I18NInformation(12018)]
        OFF_SCENE = 0XFF10,
        [I18NInformation(12019)]
        SCENE_ONE = 0xFF11,
        [I18NInformation(12020)]
        SCENE_TWO = 0xFF12,
        [I18NInformation(12021)]
        SCENE_THREE = 0xFF13,
        [I18NInformation(12022)]
        SCENE_FOUR = 0xFF14,
        [I18NInformation(12023)]
        SCENE_FIVE = 0xFF15,
        [I18NInformation(12024)]
        SCENE_SIX = 0xFF16,
        [I18NInformation(12025)]
        SCENE_SEVEN = 0xFF17,
        [I18NInformation(12026)]
        SCENE_EIGHT = 0xFF18,
        [I18NInformation(12027)]
        SCENE_NINE = 0xFF19,
        [I18NInformation(12028)]
        SCENE_TEN = 0xFF1A,
        [I18NInformation(12029)]
        SCENE_ELEVEN = 0xFF1B,
        [I18NInformation(12030)]
        SCENE_TWELVE = 0xFF1C,
        [I18NInformation(12031)]
        SCENE_THIRTEEN = 0xFF1D,
        [I18NInformation(12032)]
        SCENE_FOURTEEN = 0xFF1E,
        [I18NInformation(12033)]
        SCENE_FIFTEEN = 0xFF1F,
        [I18NInformation(12034)]
        SCENE_SIXTEEN = 0xFF20,
        /// <summary>
        /// The codes jump from 0xFF20 to 0xFF24, so 0xFF21 to 0xFF23 belong to no member. From here
        /// on each scene is one above the last, ending at 0xFF34, and the text ids run 22935 to
        /// 22950 after this first one.
        /// </summary>
        [I18NInformation(22900)]
        SCENE_SEVENTEEN_SLIDER_DEACTIVATE = 0xFF24,
        [I18NInformation(22935)]
        SCENE_EIGHTEEN_SLIDER_SCENE = 0xFF25,
        [I18NInformation(22936)]
        SCENE_NINETEEN_SLIDER_SCENE = 0xFF26,
        [I18NInformation(22937)]
        SCENE_TWENTY_SLIDER_SCENE = 0xFF27,
        [I18NInformation(22938)]
        SCENE_TWENTY_ONE_SLIDER_SCENE = 0xFF28,
        [I18NInformation(22939)]
        SCENE_TWENTY_TWO_SLIDER_SCENE = 0xFF29,
        [I18NInformation(22940)]
        SCENE_TWENTY_THREE_SLIDER_SCENE = 0xFF2A,
        [I18NInformation(22941)]
        SCENE_TWENTY_FOUR_SLIDER_SCENE = 0xFF2B,
        [I18NInformation(22942)]
        SCENE_TWENTY_FIVE_SLIDER_SCENE = 0xFF2C,
        [I18NInformation(22943)]
        SCENE_TWENTY_SIX_SLIDER_SCENE = 0xFF2D,
        [I18NInformation(22944)]
        SCENE_TWENTY_SEVEN_SLIDER_SCENE = 0xFF2E,
        [I18NInformation(22945)]
        SCENE_TWENTY_EIGHT_SLIDER_SCENE = 0xFF2F,
        [I18NInformation(22946)]
        SCENE_TWENTY_NINE_SLIDER_SCENE = 0xFF30,
        [I18NInformation(22947)]
        SCENE_THIRTY_SLIDER_SCENE = 0xFF31,
        [I18NInformation(22948)]
        SCENE_THIRTY_ONE_SLIDER_SCENE = 0xFF32,
        [I18NInformation(22949)]
        SCENE_THIRTY_TWO_SLIDER_SCENE = 0xFF33,
        [I18NInformation(22950)]
        SCENE_THIRTY_THREE_SLIDER_SCENE = 0xFF34,

        // The members that the catalogue (036) names.
        Unaffected = 65333,
        // members named by 007, written here; numbers not in the first commit
        OccOn = 0xFF36,
        OccOff = 0xFF37,
        VacancyActive = 0xFF38,
        Unassigned = 0xFF39
    }

    /// <summary>
    /// Transformer plug type enum
    /// </summary>
    public enum TransformerPlugType
    {

        [I18NInformation(12691)]
        Unknown = 0,
        [I18NInformation(12855)]
        UnitedKingdom = 1,
        [I18NInformation(12856)]
        EuropeanUnion = 2,
        [I18NInformation(12857)]
        NorthAmerica = 3,
        /// <summary>
        /// This member and the next carry the same text id as EuropeanUnion, so all three show one
        /// label while remaining separate stored values.
        /// </summary>
        [I18NInformation(12856)]
        UnitedKingdom_EuropeanUnion = 4,
        [I18NInformation(12856)]
        EuropeanUnion_UnitedKingdom = 5,
        [I18NInformation(4286)]
        Australia = 6
    }

    /// <summary>
    /// TimeClockOffSetType enum used by time clock info objects
    /// </summary>
    public enum TimeClockOffSetType
    {
        /// <summary>
        /// The text ids are not in value order: Before uses 1056 and After uses 1055.
        /// </summary>
        [I18NInformation(1054)]
        At = 0,
        [I18NInformation(1056)]
        Before = 1,
        [I18NInformation(1055)]
        After = 2
    }

    /// <summary>
    /// Time standard enum
    /// </summary>
    public enum TimeStandard
    {
        /// <summary>
        /// There is no member for 0, so default(TimeStandard) is an undefined value and an unset
        /// field will match neither member.
        /// </summary>
        [I18NInformation(1059)]
        FixedTime = 1,
        [I18NInformation(1060)]
        Astronomic = 2,
        // members named by 007, written here; numbers not in the first commit
        LocalTime = 6,
        UniversalTime = 7,
        SolarTime = 8,
        ExciterTime = 9,
        SecondaryClock = 10,
        Default = 11,
        // members named by 007, written here; numbers not in the first commit
        Relative = 17,
        // named by 033, written here; numbers not in the first commit
        Clock24Hr = 19,
        Offset = 20,
        // members named by 047, written here; numbers not in the first commit
        AmPm = 24,
        European = 27,
        Standard = 30
    }

    /// <summary>
    /// TimeClockModeType enum used to determine the mode a time clock is to use
    /// </summary>
    public enum TimeClockModeType
    {
        /// <summary>
        /// All is 0, the default for an unset field, and the real modes follow at 1 to 4.
        /// </summary>
        [I18NInformation(12341)]
        All = 0,
        [I18NInformation(12338)]
        Normal = 1,
        [I18NInformation(12339)]
        Away = 2,
        [I18NInformation(12340)]
        Alternate = 3,
        [I18NInformation(12759)]
        Suspend = 4,
        // members named by 007, written here; numbers not in the first commit
        Day = 5,
        Night = 6,
        Holiday = 7,
        Standby = 8,
        Closed = 9,
        TimeClockOpen = 10,
        Active = 11,
        None = 12,
        CATCHUP_MODE = 13,
        RANDOM_MODE = 14,
        PRIVATE_MODE = 15,
        DEDICATED_MODE_PRIVATE_MODE_COMBINATION = 16,
        NONE_MODE = 17
    }

    /// <summary>
    /// TimeClockGridColor enum used to store grid color of each mode for print PDFs
    /// </summary>
    public enum TimeClockGridColor : byte
    {
        /// <summary>
        /// Each colour member repeats ProductTypeToColorValue once per product type, which C#
        /// permits only if the attribute allows multiple uses. In most members the transmitter-only
        /// and master-car types share one colour string, while the other product types share a
        /// different one.
        /// </summary>
        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFF9F2B2")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFFFFF00")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFF9F2B2")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFF9F2B2")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFF9F2B2")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFF9F2B2")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFFFFF00")]
        Yellow = 0x01,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFC2F2E1")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FF98FB98")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFC2F2E1")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFC2F2E1")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFC2F2E1")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFC2F2E1")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FF98FB98")]
        PaleGreen = 0x02,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFC6C3C1")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFFFE4E1")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFC6C3C1")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFC6C3C1")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFC6C3C1")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFC6C3C1")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFFFE4E1")]
        MistyRose = 0x03,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFE2EABE")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFFFDEAD")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFE2EABE")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFE2EABE")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFE2EABE")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFE2EABE")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFFFDEAD")]
        NavajoWhite = 0x04,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFCEA7BF")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFAFEEEE")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFCEA7BF")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFCEA7BF")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFCEA7BF")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFCEA7BF")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFAFEEEE")]
        PaleTurquoise = 0x05,

        /// <summary>
        /// Khaki lists the same colour string for every product type.
        /// </summary>
        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFF0E68C")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFF0E68C")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFF0E68C")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFF0E68C")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFF0E68C")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFF0E68C")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFF0E68C")]
        Khaki = 0x06,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFCDCDE8")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFF08080")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFCDCDE8")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFCDCDE8")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFCDCDE8")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFCDCDE8")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFF08080")]
        LightCoral = 0x07,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFC3F7FC")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FF8FBC8B")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFC3F7FC")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFC3F7FC")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFC3F7FC")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFC3F7FC")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FF8FBC8B")]
        DarkSeaGreen = 0x08,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFAFDDD6")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFFFA500")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFAFDDD6")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFAFDDD6")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFAFDDD6")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFAFDDD6")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFFFA500")]
        Orange = 0x09,

        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFE3C5FC")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FF9370DB")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFE3C5FC")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFE3C5FC")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FF9370DB")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFE3C5FC")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FF9370DB")]
        MediumPurple = 0x0A,

        /// <summary>
        /// White is the last member at 0x0B, and it too lists one string for every product type.
        /// </summary>
        [ProductTypeToColorValue(ProductType.VisorControlWindowTreatment, "#FFFFFFFF")]
        [ProductTypeToColorValue(ProductType.VisorControlTransmitterOnly, "#FFFFFFFF")]
        [ProductTypeToColorValue(ProductType.VisorControl27v, "#FFFFFFFF")]
        [ProductTypeToColorValue(ProductType.VisorControl120v, "#FFFFFFFF")]
        [ProductTypeToColorValue(ProductType.VisorControl230v1FC, "#FFFFFFFF")]
        [ProductTypeToColorValue(ProductType.VisorControl230v, "#FFFFFFFF")]
        [ProductTypeToColorValue(ProductType.VisorControlMasterCar, "#FFFFFFFF")]
        White = 0x0B,
        // members named by 007, written here; numbers not in the first commit
        Blue = 0xC,
        Gray = 0xD


    }

    /// <summary>
    /// Holds a lock state in a small bit field alongside a BitCount entry that is not itself a
    /// state.
    /// </summary>
    public enum SecurityLockState
    {
        /// <summary>
        /// Two bits hold values 0 to 3, enough for the three states below. BitCount has the same
        /// value as Locked, so comparing or converting by number cannot tell the two apart.
        /// </summary>
        BitCount = 2,

        [I18NInformation(9767)]
        Unknown = 0x00,

        [I18NInformation(9768)]
        Unlocked = 0x01,

        [I18NInformation(9769)]
        Locked = 0x02,
        // members named by 007, written here; numbers not in the first commit
        LockUnaffectedLevel = 0x3,
        LockGoToLevel = 0x4
    }

    /// <summary>
    /// The restore options other than Default are the powers of two 1, 2 and 4, each in its own
    /// bit.
    /// </summary>
    public enum SecurityRestore
    {
        /// <summary>
        /// Three bits hold values 0 to 7, which covers the highest option, Restore at 4. BitCount's
        /// value is the same as DeactivateActionRestore and Save combined, 1 | 2.
        /// </summary>
        BitCount = 3,

        [I18NInformation(9763)]
        Default = 0x00,

        [I18NInformation(9764)]
        DeactivateActionRestore = 0x01,

        [I18NInformation(9765)]
        Save = 0x02,

        [I18NInformation(9766)]
        Restore = 0x04,
        // members named by 007, written here; numbers not in the first commit
        WithoutOptions = 0x5
    }

    public enum PalladiomIntensityContrastLevel
    {
        /// <summary>
        /// Unknown is the only member here without a text id.
        /// </summary>
        Unknown = 0x0,

        [I18NInformation(6336)]
        Low = 0x01,

        [I18NInformation(6337)]
        Medium = 0x02,

        [I18NInformation(6339)]
        High = 0x03,
        // members named by 047, written here; numbers not in the first commit
        Lowest = 4
    }

    /// <summary>
    /// Fixed levels rise from Off at 0 through High at 100. CustomLevel is 255, outside that span,
    /// so a custom choice never matches a fixed level.
    /// </summary>
    public enum PalladiomBacklightIntensity
    {
        [I18NInformation(1004)]
        Off = 0,

        /// <summary>
        /// Sleep and MediumLow share their text ids 27283 and 27284 with the other level enums, so
        /// their labels read the same.
        /// </summary>
        [I18NInformation(27283)]
        Sleep = 1,

        [I18NInformation(6336)]
        Low = 49,

        [I18NInformation(27284)]
        MediumLow = 69,

        [I18NInformation(6337)]
        Medium = 83,

        [I18NInformation(6338)]
        MediumHigh = 94,

        [I18NInformation(6339)]
        High = 100,

        [I18NInformation(20065)]
        CustomLevel = 255,
        // named by 033, written here; numbers not in the first commit
        Default = 256,
        DimHigh = 257,
        DimLow = 258,
        HighAlt = 259,
        HighMid = 260,
        LowAlt = 261,
        LowMid = 262,
        Max = 263
    }

    /// <summary>
    /// Starts at 256, so 0 is not a member and default(PalladiomIntlAmbientLightLevel) is
    /// undefined.
    /// </summary>
    public enum PalladiomIntlAmbientLightLevel
    {
        [I18NInformation(6336)]
        Low = 256,

        [I18NInformation(27284)]
        MediumLow = 555,

        [I18NInformation(6337)]
        Medium = 1205,

        [I18NInformation(6338)]
        MediumHigh = 4443,

        [I18NInformation(6339)]
        High = 16383,

        /// <summary>
        /// CustomLevel is 65536, one past the largest 16-bit unsigned value. High, at 16383, and
        /// every fixed level fit below that.
        /// </summary>
        [I18NInformation(20065)]
        CustomLevel = 65536
    }

    /// <summary>
    /// The members, values and text ids match PalladiomBacklightIntensity exactly, so a number
    /// means the same named level in either enum.
    /// </summary>
    public enum PalladiomStatusIntensity
    {
        [I18NInformation(1004)]
        Off = 0,

        [I18NInformation(27283)]
        Sleep = 1,

        [I18NInformation(6336)]
        Low = 49,

        [I18NInformation(27284)]
        MediumLow = 69,

        [I18NInformation(6337)]
        Medium = 83,

        [I18NInformation(6338)]
        MediumHigh = 94,

        [I18NInformation(6339)]
        High = 100,

        [I18NInformation(20065)]
        CustomLevel = 255,
        // named by 033, written here; numbers not in the first commit
        Default = 256,
        DimHigh = 257,
        DimLow = 258,
        HighAlt = 259,
        HighMid = 260,
        LowAlt = 261,
        LowMid = 262,
        Max = 263
    }

    /// <summary>
    /// The members, values and text ids match PalladiomIntlAmbientLightLevel, and 0 is likewise not
    /// a member.
    /// </summary>
    public enum PalladiomAmbientLightLevel
    {
        [I18NInformation(6336)]
        Low = 256,

        [I18NInformation(27284)]
        MediumLow = 555,

        [I18NInformation(6337)]
        Medium = 1205,

        [I18NInformation(6338)]
        MediumHigh = 4443,

        [I18NInformation(6339)]
        High = 16383,

        [I18NInformation(20065)]
        CustomLevel = 65536
    }


    /// <summary>
    /// Only NotApplicable has an explicit value, so the rest count up from it.
    /// </summary>
    public enum OldEngravingCodeType
    {
        NotApplicable = -1,
        /// <summary>
        /// NONE takes -1 + 1 = 0, then NST is 1, E01 is 2 and EGN is 3.
        /// </summary>
        NONE,
        NST,
        E01,
        EGN
    }

    /// <summary>
    /// TemplateProgramingModelInfoType Enum values
    /// </summary>
    public enum TemplateProgramingModelInfoType
    {
        /// <summary>
        /// Numbered explicitly from 0 to 7, so moving a member does not change any stored value.
        /// </summary>
        Unknown = 0,
        SingleAction = 1,
        MasterLower = 2,
        MasterRaise = 3,
        DefaultToggle = 4,
        SingleSceneRaise = 5,
        SingleSceneLower = 6,
        DefaultAdvanceToggle = 7,
        // members named by 007, written here; numbers not in the first commit
        TemplateButton = 8
    }

    /// <summary>
    /// Set of reference info objects
    /// </summary>
    public enum ReferenceInfoObjectType
    {
        /// <summary>
        /// Every value here comes from its position, from Unknown at 0 to
        /// RentableSpaceProgrammingType at 42. New kinds go at the end, because inserting one in
        /// the middle renumbers every kind after it.
        /// </summary>
        Unknown,
        LocationCountryInfo,
        LocationStateInfo,
        LocationCityInfo,
        LocationTimeZoneInfo,
        PreferenceInfo,
        TemplateButtonGroupInfo,
        TemplateButtonInfo,
        TemplateEngravingPositionInfo,
        TemplateSingleActionProgrammingModelInfo,
        TemplatePresetInfo,
        TemplatePresetAssignmentInfo,
        TemplatePresetAssignmentCommandParameterInfo,
        TemplateMasterLowerProgrammingModelInfo,
        TemplateMasterRaiseProgrammingModelInfo,
        ReportFunctionInfo,
        ReportFunctionParameterInfo,
        SeasonInfo,
        FaceplateSystemGroupDisplayInfo,
        ProductInfoModelInfoList,
        ProductInfoModelInfoListCategory,
        ButtonGroupInfoTemplateInfo,
        TemplateDefaultToggleProgrammingModelInfo,
        TemplateSingleSceneLowerProgrammingModelInfo,
        TemplateSingleSceneRaiseProgrammingModelInfo,
        ColorInfo,
        TemplateDefaultAdvanceToggleProgrammingModelInfo,
        CurrencyInfo,
        SupportedCultureInfo,
        DeviceToolboxInfo,
        StandAloneQSTemplateButtonGroupInfo,
        EngravingDescriptionInfo,
        ButtonGroupEngravingSuggestionInfo,
        ButtonEngravingSuggestionInfo,
        TimeClockModeInfo,
        OverridefilterInfo,
        PreferenceCategory,
        PreferenceGroup,
        FloorPlanReportPageInfo,
        DeviceBucketInfo,
        FamilyCategoryPlaceholderInfo,
        ChannelInfo,
        /// <summary>
        /// The last member, with value 42.
        /// </summary>
        RentableSpaceProgrammingType
    }

    /// <summary>
    /// Only Unknown is numbered, so LightingEnergy is 1 and each following category is one more, up
    /// to SpaceUtilization at 7.
    /// </summary>
    public enum ReportCategory
    {
        Unknown = 0,
        /// <summary>
        /// I18NInformationAttribute is the full name of the I18NInformation attribute used
        /// elsewhere, since C# lets the Attribute suffix be left off.
        /// </summary>
        [I18NInformationAttribute(2397)]
        LightingEnergy,
        [I18NInformationAttribute(2398)]
        LampMaintenance,
        [I18NInformationAttribute(2399)]
        SystemActivity,
        [I18NInformationAttribute(2972)]
        SystemTroubleshooting,
        [I18NInformationAttribute(18379)]
        EnergyMetering,
        [I18NInformationAttribute(21607)]
        AlertHistory,
        [I18NInformationAttribute(27530)]
        SpaceUtilization
    }

    /// <summary>
    /// With no explicit values these run 0 to 3, so an unset field reads as QuantumServerReport and
    /// there is no Unknown value.
    /// </summary>
    public enum ReportSourceType
    {
        QuantumServerReport,
        RuntimeReport,
        WebServiceReport,
        AlertReport
    }

    /// <summary>
    /// Values to represent type of Integer Preferences
    /// </summary>
	[Flags]
    public enum PreferenceTypes
    {
        /// <summary>
        /// Non Existent Integer Preferences
        /// </summary>
        None = 0,

        /// <summary>
        /// Global integer preference
        /// </summary>
        Global = 2,

        /// <summary>
        /// Project integer preference
        /// </summary>
        Project = 4,

        /// <summary>
        /// Product integer preference
        /// </summary>
        Product = 8,
        /// <summary>
        /// User level integer preference
        /// </summary>
        User = 16,
        // members named by 007, written here; numbers not in the first commit
        UnitPreference = 32,
        HoldTime = 1073741824,
        ApplicationDefaults = 64,
        Model = 128,
        ShadeOpTypePrefAtomic = 1073741825,
        Boolean = 512,
        DOBASE = 1024,
        PalladiomSOSKeypadEmulator = 1073741826,
        InstalledFanCoilUnitControllerPreferenceType = 1073741827,
        UserPreference = 2048,
        Belridor = 1073741828,
        DefaultFadeTime = 1073741829,
        Programming = 1073741830,
        Default = 1073741831,
        Users = 4096,
        EngravingJustificaiton = 1073741832,
        IntegerPreferenceType = 8192,
        IntegrationIdOffset = 16384,
        BuildingPreferences = 32768,
        GracePeriodValue = 1073741833,
        BelridorPreference = 65536,
        All = Global | Project | Product | User,
        GoToJobProject = 131072,
        ManualPresetPreference = 262144,
        IntegerType = 524288,
        EnumType = 1048576,
        Common = 2097152,
        Local = 4194304,
        Application = 16777216,
        RA3 = 33554432,
        System = 1073741837,
        Operational = 67108864,
        General = 1073741838,
        StopQedShadesIfMoving = 1073741839,
        Session = 134217728,
        DefaultVolume = 268435456,
        DefaultPreference = 1073741840,
        Device = 1073741841,
        Int = 536870912,
        NONINTERACTIVE = 1073741842,
        // named by 033, written here; numbers not in the first commit
        Country = 1073741843,
        Faceplate = 1073741844,
        VisibilityPreferences = 1073741847,
        // named by 018, written here; numbers not in the first commit
        ConnectedUser = 1073741848,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Administrator = 1073741849,
        DesignPreferences = 1073741850,
        Enum = 1073741851,
        // members named by 047, written here; numbers not in the first commit (past the bits, as the members before)
        CommandLevelControl = 1073741852,
        Database = 1073741853,
        LoadControllerShadeResponse = 1073741855,
        QuantumPrefs = 1073741856,
        // members named by 047's design, programming and settings screens, written here; numbers not in the first commit (past the bits, as the members before)
        Current = 1073741857,
        DatabaseValue = 1073741859,
        DesignerPreference = 1073741860,
        Display = 1073741861,
        EnumValue = 1073741862,
        Initialization = 1073741865,
        Integer = 1073741866,
        Library = 1073741867,
        PartitionZone = 1073741871,
        QsxmlValue = 1073741873,
        Quantum = 1073741874,
        QuantumResi = 1073741875,
        Workstation = 1073741877,
        // members named by 047's reports, written here; numbers not in the first commit (past the bits, as the members before)
        AlwaysShowPlaceHolders = 1073741878,
        AppDataPreference = 1073741879,
        ApplicationPreference = 1073741880,
        CommonPrintPreferenceType = 1073741881,
        Computed = 1073741882,
        Design = 1073741883,
        DomainPreferences = 1073741884,
        FloorPlanPDFExportSettings = 1073741885,
        GeneralPrinting = 1073741886,
        Hidden = 1073741887,
        InstallerPreference = 1073741888,
        IntType = 1073741889,
        LetterSizeFloorPlan = 1073741890,
        Option4 = 1073741891,
        PREFERENCE_CURRENT_USER = 1073741892,
        PersonaVersionSpecificPreference = 1073741893,
        PersonalPreference = 1073741894,
        ProjectLevelUserPreference = 1073741895,
        Quote = 1073741896,
        RealValue = 1073741897,
        ReportPageSizeForFloorsConnectionDiagram = 1073741898,
        Reports = 1073741899,
        StringValue = 1073741900,
        UI = 1073741901,
        UserLevel = 1073741902,
        UserLocalPreference = 1073741903,
        UserPref = 1073741904,
        UserScope = 1073741905,
        UserSpecific = 1073741906,
        Web = 1073741907,
        // members named by 047, written here; numbers not in the first commit
        FloorPlanScaleCanvasValue = 1073741908,
        FloorPlanScalePhysicalValue = 1073741909,
        PC = 1073741911,
        PleiadesProject = 1073741912,
        SoftwarePreferences = 1073741913,
        SystemDefault = 1073741914,
        ServerPreferences = 1073741915,
    }

    /// <summary>
    /// Value types of integer preferences
    /// </summary>
    public enum PreferenceValueTypes
    {
        /// <summary>
        /// Analog Integer Preferences
        /// </summary>
        Analog = 1,

        /// <summary>
        /// Combination Integer Preferences
        /// </summary>
        Combined = 2,

        /// <summary>
        /// Discrete Integer Preferences
        /// </summary>
        Discrete = 3,

        /// <summary>
        /// String Integer Preferences
        /// </summary>
        String = 4,
        /// <summary>
        /// integer Integer Preferences
        /// </summary>
        Integer = 5,

        /// <summary>
        /// Boolean Integer Preferences
        /// </summary>
        Boolean = 6,

        /// <summary>
        /// Nullable Boolean Integer Preferences
        /// </summary>
        NullableBoolean = 7,

        /// <summary>
        /// Nullable DateTime Integer Preferences
        /// </summary>
        NullableDateTime = 8,

        /// <summary>
        /// Unsigned Long Integer Preferences
        /// </summary>
        UnsignedLong = 9,

        // The members that the catalogue (036) names.
        NullableBool = 10,
        NullableEnum = 11,
        // members named by 007, written here; numbers not in the first commit
        Decimal = 12,
        Flag = 13,
        Enumeration = 14,
        Int32 = 15,
        UInt64 = 16,
        Bool = 17,
        BoolNullable = 18,
        DateTimeNullable = 19,
        DateTimeValue = 20,
        Float = 21,
        Enum = 22,
        MultiSelectEnum = 23,
        Int = 24,
        // members named by 047, written here; numbers not in the first commit
        DaliWattage = 25,
        IntegerWithoutMinMax = 26,
        ProgrammingColor = 27
    }
    /// <summary>Processor level values for fan speed control</summary>
    public enum ProcessorLevelValuesForFanSpeedControlType
    {
        /// <summary>
        /// The five steps run from 0 to 255. Low, Medium and MediumHigh are one quarter, one half
        /// and three quarters of 255 with the fraction dropped, for example 255 × 3 / 4 = 191.25,
        /// which gives 191.
        /// </summary>
        Off = 0,
        Low = 63,
        Medium = 127,
        MediumHigh = 191,
        High = 255
    }

    /// <summary>
    /// The member names match ProcessorLevelValuesForFanSpeedControlType, but the numbers differ,
    /// so converting a step between the two enums must go by name rather than by value.
    /// </summary>
    public enum ProcessorPresetLevelValuesForFanSpeedControlType
    {
        Off = 0,
        Low = 16322,
        Medium = 32640,
        MediumHigh = 48960,
        High = 65279
    }
    /// <summary>
    /// Enum to hold values for preset security assignment type
    /// </summary>
    public enum SecurityAssignmentType
    {
        /// <summary>
        /// One bit holds 0 and 1, the two modes below. BitCount has the same value as OverrideMode.
        /// </summary>
        BitCount = 1,

        /// <summary>
        /// Normal mode
        /// </summary>
        [I18NInformation(9761)]
        Normal = 0x00,

        /// <summary>
        /// Override mode
        /// </summary>
        [I18NInformation(9762)]
        OverrideMode = 0x01,
        // members named by 007, written here; numbers not in the first commit
        Unaffected = 0x2
    }

    /// <summary>
    /// Enum to hold the values for Override Flag Type
    /// </summary>
    public enum OverrideFlagType
    {
        /// <summary>
        /// Numbered 0 to 3 with no text ids, so these values are not shown through the
        /// I18NInformation lookup.
        /// </summary>
        Unknown = 0x00,
        NoOverride = 0x01,
        AlwaysShow = 0x02,
        AlwaysHide = 0x03,
        // members named by 007, written here; numbers not in the first commit
        Obsolete = 0x4,
        Add = 0x5,
        None = 0x6,
        Override = 0x7,
        Remove = 0x8,
        AlwaysExcluded = 0x9,
        ExcludedWhenOverridden = 0xA,
        AlwaysIncluded = 0xB
    }
    /// <summary>
    /// Stored as a byte. Max has no text id and marks the end of the range rather than a state.
    /// </summary>
    public enum SensorEmphasisState : byte
    {
        [I18NInformation(7884)]
        Unknown = 0x00,

        [I18NInformation(1883)]
        NotEmphasized = 0x01,

        [I18NInformation(3766)]
        Emphasized = 0x02,

        /// <summary>
        /// Max takes Emphasized + 1 = 3, which is also the number of states declared before it.
        /// </summary>
        Max,
        // members named by 007, written here; numbers not in the first commit
        UnEmphasized = 0x4
    }

    /// <summary>
    /// The CCXDeviceRingIntensityLevel attribute appears only on Off, Low, Medium, High and
    /// CustomLevel, never on Sleep, MediumLow or MediumHigh.
    /// </summary>
    public enum RingActiveIntensityLevel
    {
        /// <summary>
        /// The first attribute argument repeats the member's text id. The second is a separate
        /// number that can differ from the member's own value: Low is 25 but lists 20, and High is
        /// 100 but lists 90.
        /// </summary>
        [I18NInformation(1004)]
        [CCXDeviceRingIntensityLevel(1004, 0)]
        Off = 0,

        [I18NInformation(27283)]
        Sleep = 6,

        [I18NInformation(6336)]
        [CCXDeviceRingIntensityLevel(6336, 20)]
        Low = 25,

        [I18NInformation(27284)]
        MediumLow = 35,

        [I18NInformation(6337)]
        [CCXDeviceRingIntensityLevel(6337, 60)]
        Medium = 58,

        [I18NInformation(6338)]
        MediumHigh = 77,

        [I18NInformation(6339)]
        [CCXDeviceRingIntensityLevel(6339, 90)]
        High = 100,

        /// <summary>
        /// CustomLevel at 255 lies outside the fixed range, and its CCX attribute's second number
        /// is 0, the same as Off's.
        /// </summary>
        [I18NInformation(20065)]
        [CCXDeviceRingIntensityLevel(20065, 0)]
        CustomLevel = 255
    }

    /// <summary>
    /// Has the same member names and text ids as RingActiveIntensityLevel, but every level except
    /// Off and CustomLevel has a lower number, for example Medium is 27 here against 58 for the
    /// active ring.
    /// </summary>
    public enum RingInactiveIntensityLevel
    {
        [I18NInformation(1004)]
        [CCXDeviceRingIntensityLevel(1004, 0)]
        Off = 0,

        [I18NInformation(27283)]
        Sleep = 3,

        /// <summary>
        /// As on the active ring, the CCX number differs from the member value: Low is 12 but lists
        /// 5, Medium is 27 but lists 8, and High is 48 but lists 10.
        /// </summary>
        [I18NInformation(6336)]
        [CCXDeviceRingIntensityLevel(6336, 5)]
        Low = 12,

        [I18NInformation(27284)]
        MediumLow = 17,

        [I18NInformation(6337)]
        [CCXDeviceRingIntensityLevel(6337, 8)]
        Medium = 27,

        [I18NInformation(6338)]
        MediumHigh = 37,

        [I18NInformation(6339)]
        [CCXDeviceRingIntensityLevel(6339, 10)]
        High = 48,

        [I18NInformation(20065)]
        [CCXDeviceRingIntensityLevel(20065, 0)]
        CustomLevel = 255
    }
}
