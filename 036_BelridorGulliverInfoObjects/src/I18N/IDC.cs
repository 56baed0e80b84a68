/*
 * String table IDC: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Each member is a const, so its string is embedded in a caller's compiled code when that
    /// caller is built. A changed value reaches other assemblies only when they are rebuilt, while
    /// a renamed member breaks their build instead.
    /// </summary>
    public static class IDC
    {
        /// <summary>
        /// Names are kept in ordinal order. That groups the Gloss and Matte keys into separate runs
        /// and puts PearlWhite before Pendant, since 'a' precedes 'n' at the third character.
        /// </summary>
        public const string AnodizedBlack = "AnodizedBlack";
        public const string AnodizedClear = "AnodizedClear";
        public const string Bronze = "Bronze";
        public const string CableSixteenInchCeiling = "CableSixteenInchCeiling";
        public const string CableTweleveInchCeiling = "CableTweleveInchCeiling";
        public const string ExteriorSconce = "ExteriorSconce";
        public const string GlossArticWhite = "GlossArticWhite";
        public const string GlossCopper = "GlossCopper";
        public const string GlossEbony = "GlossEbony";
        public const string GlossFlame = "GlossFlame";
        public const string GlossGraphite = "GlossGraphite";
        public const string GlossLapis = "GlossLapis";
        public const string GlossPearlWhite = "GlossPearlWhite";
        public const string GlossSlate = "GlossSlate";
        public const string GlossTitanium = "GlossTitanium";
        public const string InteriorSconce = "InteriorSconce";
        public const string LedClassicFixtureColors = "LedClassicFixtureColors";
        public const string LedClassicFixtureSuspensions = "LedClassicFixtureSuspensions";
        public const string LedClassicFixtureTypes = "LedClassicFixtureTypes";
        public const string LedClassicFixtureVoltages = "LedClassicFixtureVoltages";
        public const string MatteArticWhite = "MatteArticWhite";
        public const string MatteCopper = "MatteCopper";
        public const string MatteEbony = "MatteEbony";
        public const string MatteFlame = "MatteFlame";
        public const string MatteGraphite = "MatteGraphite";
        public const string MatteLapis = "MatteLapis";
        public const string MatteSlate = "MatteSlate";
        public const string MatteTitanium = "MatteTitanium";
        public const string MetallicSilver = "MetallicSilver";
        public const string PearlWhite = "PearlWhite";
        public const string Pendant = "Pendant";
        public const string Pole = "Pole";
        public const string Silver = "Silver";
        /// <summary>
        /// The Volts keys sort character by character. Volts220 precedes Volts220CE because a
        /// prefix sorts first, and Volts347 follows Volts277 because '3' is higher than '2'. The
        /// order matches the numbers only because every number here has three digits.
        /// </summary>
        public const string Volts110 = "Volts110";
        public const string Volts115 = "Volts115";
        public const string Volts120 = "Volts120";
        public const string Volts127 = "Volts127";
        public const string Volts220 = "Volts220";
        public const string Volts220CE = "Volts220CE";
        public const string Volts230 = "Volts230";
        public const string Volts230CE = "Volts230CE";
        public const string Volts240 = "Volts240";
        public const string Volts240CE = "Volts240CE";
        public const string Volts277 = "Volts277";
        public const string Volts347 = "Volts347";
        /// <summary>
        /// WallMountDisplay is last because 'W' is the highest first letter in the class.
        /// </summary>
        public const string WallMountDisplay = "WallMountDisplay";
    }
}
