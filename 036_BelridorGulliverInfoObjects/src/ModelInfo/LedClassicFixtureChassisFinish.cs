/*
 * Lists the chassis finishes for LED classic fixtures as a type-safe enum. Each finish is a static
 * instance with a numeric ID, a two-letter code and a localized display name taken from its
 * I18NInformation key. Values gathers the instances once through TypeSafeEnum.GetValues and caches
 * them, and FromCode and FromID search that cached array. GetDimensionType reports ChassisFinish,
 * which tells these colours apart from shell finishes and is the key that
 * LedClassicFixtureConstants uses for the default chassis finish ID.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NStringKey.ChassisFinishTitle)]
    public class LedClassicFixtureChassisFinish : LedClassicFixtureColors
    {
        /// <summary>
        /// This stays null until Values is first read, and after that holds every finish declared
        /// below.
        /// </summary>
        private static LedClassicFixtureChassisFinish[] values;

        private LedClassicFixtureChassisFinish(int id, string code)
            : base(id, code)
        {
        }

        public static LedClassicFixtureChassisFinish[] Values
        {
            get
            {
                // The same array instance is returned on every call, so writing into it changes
                // what every later caller sees.
                if (values == null)
                {
                    values = TypeSafeEnum.GetValues<LedClassicFixtureChassisFinish>().ToArray();
                }
                return values;
            }
        }

        /// <summary>
        /// IDs run from 1 to 25 without gaps. Because FromCode and FromID use SingleOrDefault, a
        /// new entry that repeats an existing ID or code would make those lookups throw
        /// InvalidOperationException. From 1 to 18, odd IDs are gloss finishes with codes starting
        /// with G and even IDs are matte finishes with codes starting with M, as with GT and MT
        /// here.
        /// </summary>
        [I18NInformation(I18NStringKey.GlossTitanium)]
        public static LedClassicFixtureChassisFinish GlossTitanium = new LedClassicFixtureChassisFinish(1, "GT");

        [I18NInformation(I18NStringKey.MatteTitanium)]
        public static LedClassicFixtureChassisFinish MatteTitanium = new LedClassicFixtureChassisFinish(2, "MT");

        [I18NInformation(I18NStringKey.GlossGraphite)]
        public static LedClassicFixtureChassisFinish GlossGraphite = new LedClassicFixtureChassisFinish(3, "GG");

        [I18NInformation(I18NStringKey.MatteGraphite)]
        public static LedClassicFixtureChassisFinish MatteGraphite = new LedClassicFixtureChassisFinish(4, "MG");

        [I18NInformation(I18NStringKey.GlossSlate)]
        public static LedClassicFixtureChassisFinish GlossSlate = new LedClassicFixtureChassisFinish(5, "GS");

        [I18NInformation(I18NStringKey.MatteSlate)]
        public static LedClassicFixtureChassisFinish MatteSlate = new LedClassicFixtureChassisFinish(6, "MS");

        [I18NInformation(I18NStringKey.GlossCopper)]
        public static LedClassicFixtureChassisFinish GlossCopper = new LedClassicFixtureChassisFinish(7, "GC");

        [I18NInformation(I18NStringKey.MatteCopper)]
        public static LedClassicFixtureChassisFinish MatteCopper = new LedClassicFixtureChassisFinish(8, "MC");

        [I18NInformation(I18NStringKey.GlossFlame)]
        public static LedClassicFixtureChassisFinish GlossFlame = new LedClassicFixtureChassisFinish(9, "GF");

        [I18NInformation(I18NStringKey.MatteFlame)]
        public static LedClassicFixtureChassisFinish MatteFlame = new LedClassicFixtureChassisFinish(10, "MF");

        [I18NInformation(I18NStringKey.GlossLapis)]
        public static LedClassicFixtureChassisFinish GlossLapis = new LedClassicFixtureChassisFinish(11, "GL");

        [I18NInformation(I18NStringKey.MatteLapis)]
        public static LedClassicFixtureChassisFinish MatteLapis = new LedClassicFixtureChassisFinish(12, "ML");

        [I18NInformation(I18NStringKey.GlossEbony)]
        public static LedClassicFixtureChassisFinish GlossEbony = new LedClassicFixtureChassisFinish(13, "GE");

        [I18NInformation(I18NStringKey.MatteEbony)]
        public static LedClassicFixtureChassisFinish MatteEbony = new LedClassicFixtureChassisFinish(14, "ME");

        [I18NInformation(I18NStringKey.GlossArticWhite)]
        public static LedClassicFixtureChassisFinish GlossArticWhite = new LedClassicFixtureChassisFinish(15, "GA");

        [I18NInformation(I18NStringKey.MatteArticWhite)]
        public static LedClassicFixtureChassisFinish MatteArticWhite = new LedClassicFixtureChassisFinish(16, "MA");

        [I18NInformation(I18NStringKey.GlossPearlWhite)]
        public static LedClassicFixtureChassisFinish GlossPearlWhite = new LedClassicFixtureChassisFinish(17, "GP");

        /// <summary>
        /// Its code MP follows the M prefix of the matte entries and pairs with GP of
        /// GlossPearlWhite, even though its name has no Matte in it.
        /// </summary>
        [I18NInformation(I18NStringKey.PearlWhite)]
        public static LedClassicFixtureChassisFinish PearlWhite = new LedClassicFixtureChassisFinish(18, "MP");

        /// <summary>
        /// From ID 19 onward, the codes no longer follow the gloss and matte prefix pattern.
        /// </summary>
        [I18NInformation(I18NStringKey.AnodizedClear)]
        public static LedClassicFixtureChassisFinish AnodizedClear = new LedClassicFixtureChassisFinish(19, "AN");

        [I18NInformation(I18NStringKey.AnodizedBlack)]
        public static LedClassicFixtureChassisFinish AnodizedBlack = new LedClassicFixtureChassisFinish(20, "AB");

        [I18NInformation(I18NStringKey.Silver)]
        public static LedClassicFixtureChassisFinish Silver = new LedClassicFixtureChassisFinish(21, "PS");

        [I18NInformation(I18NStringKey.MetallicSilver)]
        public static LedClassicFixtureChassisFinish MetallicSilver = new LedClassicFixtureChassisFinish(22, "PM");

        [I18NInformation(I18NStringKey.Bronze)]
        public static LedClassicFixtureChassisFinish Bronze = new LedClassicFixtureChassisFinish(23, "PB");

        [I18NInformation(I18NStringKey.White)]
        public static LedClassicFixtureChassisFinish White = new LedClassicFixtureChassisFinish(24, "WH");
       
        [I18NInformation(I18NStringKey.Black)]
        public static LedClassicFixtureChassisFinish Black = new LedClassicFixtureChassisFinish(25, "BL");

        /// <summary>
        /// The match is exact and case-sensitive, so "gt" finds nothing. An unknown code or a null
        /// code returns null.
        /// </summary>
        public static LedClassicFixtureChassisFinish FromCode(string code)
        {
            return Values.SingleOrDefault<LedClassicFixtureChassisFinish>(p => p.Code.Equals(code));
        }

        /// <summary>
        /// An ID outside 1 to 25, such as 0 or 26, returns null.
        /// </summary>
        public static LedClassicFixtureChassisFinish FromID(int id)
        {
            return Values.SingleOrDefault<LedClassicFixtureChassisFinish>(p => p.ID.Equals(id));
        }

        /// <summary>
        /// This override is needed because the LedClassicFixtureColors base throws from
        /// GetDimensionType.
        /// </summary>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.ChassisFinish;
        }
    }
}
