/*
 * Holds three unrelated option lists: shade fabric kinds, faceplate product families and fade
 * modes. Every member has an explicit value, so its number stays fixed when lines are moved or
 * added. None of the enums is marked Flags, so each value names one choice rather than a bit set.
 * Translation keys come from I18NInformation attributes: FabricType tags every member,
 * FaceplateSystem tags only three, and FadeType tags none.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fabric kinds for shades; Unspecified is 0, the value an unset field holds.
    /// </summary>
    public enum FabricType
    {
        [I18NInformation(15844)] Unspecified = 0,
        [I18NInformation(16591)] Blackout_Standard = 1,
        [I18NInformation(16592)] Wood_Slats = 2,
        [I18NInformation(16593)] Aluminium_Slats = 3,
        [I18NInformation(16594)] DimOut_Privacy = 4,
        [I18NInformation(16595)] Sheer_Designer = 5,
        [I18NInformation(16596)] Sheer_SheerShade = 6,
        [I18NInformation(16597)] Sheer_DualSided = 7,
        [I18NInformation(16598)] Sheer_Metallic = 8,
        [I18NInformation(16599)] Sheer_Sculpted = 9,
        [I18NInformation(16600)] Sheer_Texture = 10,
        [I18NInformation(16601)] Blackout_DualSided = 11,
        [I18NInformation(16602)] DimOut_Translucent = 12,
        [I18NInformation(16603)] Soft_Sheer = 13,
        [I18NInformation(16604)] Soft_NonSheer = 14,
        [I18NInformation(16605)] Woven_Woods = 15,
        /// <summary>
        /// Keys leave the sequential 16591–16605 run here, and 16 and 17 use 22116 and 22115 in
        /// reverse order, so keys do not follow member order.
        /// </summary>
        [I18NInformation(22116)] Light_Filtering = 16,
        [I18NInformation(22115)] Room_Darkening = 17,
        [I18NInformation(17275)] Crush = 18,
        [I18NInformation(22117)] Light_Filtering_DoubleCell = 19,
        [I18NInformation(22118)] Room_Darkening_DoubleCell = 20,
        [I18NInformation(23812)] Translucent_Single_Cell = 21,
        [I18NInformation(23813)] Sheer_Single_Cell = 22,
        [I18NInformation(23814)] Inch2_Light_Filtering = 23,
        [I18NInformation(23815)] Inch3_Light_Filtering = 24,
        [I18NInformation(23816)] Inch2_Room_Darkening = 25,
        [I18NInformation(23817)] Inch3_Room_Darkening = 26,
        /// <summary>
        /// The general Blackout and Sheer sit last at 27 and 28, after their specific variants such
        /// as Blackout_Standard and Sheer_Designer.
        /// </summary>
        [I18NInformation(15897)] Blackout = 27,
        [I18NInformation(15850)] Sheer = 28
    }

    /// <summary>
    /// Faceplate product families; values skip 30, 32, 43, 61 and 64, so the numbers cannot be
    /// assumed contiguous.
    /// </summary>
    public enum FaceplateSystem
    {
        Unknown = 0,
        /// <summary>
        /// Only this member, PICOINTL and PalladiomInternational carry a translation key; the
        /// others have none.
        /// </summary>
        [I18NInformation(20307)] NovaTStar = 1,
        Designer = 2,
        Nova = 3,
        TableTopKeypad = 4,
        TableTopDimmers = 5,
        PlugInDimmers = 6,
        PlugInSwitch = 7,
        VCTX = 8,
        PICO = 9,
        Euro = 10,
        QSG = 11,
        Vierti = 12,
        Centurion = 13,
        Athena = 14,
        ReplacementPlug = 15,
        Traditional = 16,
        CredenzaAttache = 17,
        Solina = 18,
        SpacerSystem = 19,
        CeilingMountMotionSensor = 20,
        Shades = 21,
        VCRX = 22,
        Repeater = 23,
        HvacController = 24,
        DimmableLampPlug = 25,
        Connectors = 26,
        WallMountMotionSensor = 27,
        TemperatureSensor = 28,
        NonFaceplate = 29,
        /// <summary>
        /// The attribute sits on its own line but still applies to PICOINTL below.
        /// </summary>
        [I18NInformation(13135)]
        PICOINTL = 31,
        PICO868VA = 33,
        PICOPEDESTAL868 = 34,
        SignatureSeries = 35,
        Architrave = 36,
        LargeButtonArchitrave = 37,
        InternationalVAPICO = 38,
        Slim = 39,
        European = 40,
        ArchitecturalWired = 41,
        SeeTouchBangOlufsen = 42,
        ArchitecturalGlass = 44,
        ArchitecturalGlassInternational = 45,
        ArchitecturalGlassNonInsert = 46,
        SignatureSeriesHWI = 47,
        ArchitraveHWI = 48,
        EuropeanBangOlufsen = 49,
        Shade4Button = 50,
        Homeowner = 51,
        Tektonic = 52,
        Palladiom = 53,
        [I18NInformation(26092)]
        PalladiomInternational = 54,
        GuestRoomPico = 55,
        ThirdPartyAccessory = 56,
        MomentarySwitch = 57,
        LSIDesigner = 58,
        LSIPico = 59,
        AlisseKeypad = 60,
        Vierti1CSquare = 62,
        Aviena = 63,
        Vierti2CSquare = 65,
        Vierti1CRound = 66,
        Vierti2CRound = 67,
        Enclosure = 68,
        CordMountPico = 69
    }

    /// <summary>
    /// Says whether a fade is given as a rate or as a time; Unknown is the 0 default.
    /// </summary>
    public enum FadeType
    {
        Unknown = 0,
        Rate = 1,
        Time = 2
    }
}
