/*
 * Lists the finish colors a catalog item can carry, giving each a fixed integer value and one text
 * key for its display name. Values run without gaps from White = 1 to ClearGlassWhite = 55, in the
 * same order as the lines.
 */
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// No member has the value 0, so default(BelridorColors), an unassigned field or a cast from 0
    /// gives a value that names no color, and Enum.IsDefined returns false for it. Every value is
    /// written out, so moving lines changes nothing. Renumbering would change what existing
    /// integers mean, and a new color would take 56.
    /// </summary>
    public enum BelridorColors
    {
        [I18NInformation(6042)]
        White=1,
        [I18NInformation(6043)]
        Ivory=2,
        [I18NInformation(6044)]
        Almond=3,
        [I18NInformation(6045)]
        LightAlmond=4,
        [I18NInformation(6046)]
        Gray=5,
        [I18NInformation(6047)]
        Brown=6,
        [I18NInformation(6048)]
        Black=7,
        [I18NInformation(6049)]
        StainlessSteel=8,
        [I18NInformation(6050)]
        Hot=9,
        [I18NInformation(6051)]
        Terracotta=10,
        [I18NInformation(6052)]
        DesertStone=11,
        [I18NInformation(6053)]
        Stone=12,
        [I18NInformation(6054)]
        Limestone=13,
        [I18NInformation(6055)]
        Taupe=14,
        [I18NInformation(6056)]
        Midnight=15,        
        [I18NInformation(6057)]
        Eggshell=16,
        [I18NInformation(6058)]
        Biscuit=17,
        [I18NInformation(6059)]
        Snow=18,        
        [I18NInformation(6060)]
        Bluestone=19,
        [I18NInformation(6061)]
        Goldstone=20,
        [I18NInformation(6062)]
        Greenbriar=21,
        [I18NInformation(6063)]
        Merlot=22,
        [I18NInformation(6064)]
        MochaStone=23,        
        [I18NInformation(6065)]
        Palladium=24,
        [I18NInformation(6066)]
        Plum=25,
        [I18NInformation(6067)]
        Sienna=26,
        [I18NInformation(6068)]
        Turquoise=27,
        /// <summary>
        /// From SatinBrass onward the keys begin a separate run at 7943. Each key is set per member
        /// and is never computed from the member's value.
        /// </summary>
        [I18NInformation(7943)]
        SatinBrass=28,
        [I18NInformation(7944)]
        BrightBrass=29,
        [I18NInformation(7945)]
        BrightChrome=30,
        [I18NInformation(7946)]
        ClearAnodizedAluminium=31,
        [I18NInformation(7947)]
        BlackAnodizedAluminium=32,
        [I18NInformation(7948)]
        BrassAnodizedAluminium=33,
        [I18NInformation(7949)]
        AntiqueBrass=34,
        [I18NInformation(7950)]
        AntiqueBronze=35,
        [I18NInformation(7951)]
        SatinChrome=36,
        [I18NInformation(7952)]
        SatinNickel=37,
        [I18NInformation(7953)]
        BrightNickel=38,
        [I18NInformation(7954)]
        WhiteMatteFinish=39,
        [I18NInformation(7955)]
        BeigeMatteFinish=40,
        [I18NInformation(7956)]
        IvoryMatteFinish=41,
        [I18NInformation(7957)]
        GrayMatteFinish=42,
        [I18NInformation(7958)]
        BrownMatteFinish=43,
        [I18NInformation(7959)]
        BlackMatteFinish=44,
        [I18NInformation(7960)]
        AlmondMatteFinish=45,
        [I18NInformation(7961)]
        LightAlmondMatteFinish=46,
        [I18NInformation(11662)]
        WhiteGray=47,
        [I18NInformation(13908)]
        SeaGlass=48,
        /// <summary>
        /// GoldPlated_AU (49) and GoldPlated_AV (50) share key 14291, so their looked-up text is
        /// the same. Telling them apart takes the enum value, not the display name.
        /// </summary>
        [I18NInformation(14291)]
        GoldPlated_AU=49,
        [I18NInformation(14291)]
        GoldPlated_AV=50,
        [I18NInformation(14545)]
        Argentum=51,
        [I18NInformation(14546)]
        ArcticWhite=52,
        [I18NInformation(14547)]
        Mica=53,
        [I18NInformation(22580)]
        GreenGlassWhite = 54,
        [I18NInformation(22579)]
        ClearGlassWhite = 55,
        // members named by 007, written here; numbers not in the first commit
        Mother_Of_Pearl = 56,
        Graphite = 57,
        // members named by 007, written here; numbers not in the first commit
        Black_SleekPro = 58,
        Gray_SleekPro = 59,
        White_SleekPro = 60,
        Almond_SleekPro = 61,
        Ivory_SleekPro = 62,
        MetallicBlack_SleekPro = 63,
        // members named by 007 (as ColorValue), written here; numbers not in the first commit
        Ceramic = 64,
        Gloss = 65,
        // members named by 007 (as ColorInfo's ids), written here; numbers not in the first commit
        WhiteGloss = 66,
        TrueWhite = 67
    }
}
