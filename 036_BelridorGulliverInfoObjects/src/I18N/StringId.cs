/*
 * String table StringId: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// The class holds only string constants, one distinct key per member. All values are fixed at
    /// compile time and copied into callers, so neither the class nor its keys can change while the
    /// program runs.
    /// </summary>
    public static class StringId
    {
        /// <summary>
        /// The two ID_ keys come first because 'I' sorts before 'L'. Between them, the FIRST key
        /// precedes the HANDLED key because 'F' precedes 'H'.
        /// </summary>
        public const string ID_FIRST_OPERAND_DOMAIN_OBJECT_TYPE_NOT_IMPLEMENTED = "ID_FIRST_OPERAND_DOMAIN_OBJECT_TYPE_NOT_IMPLEMENTED";
        public const string ID_HANDLED_EXCEPTION_TEXT = "ID_HANDLED_EXCEPTION_TEXT";
        /// <summary>
        /// Lamp_ keys are ordered by character, not by the numbers in them. Lamp_26W_CFL precedes
        /// Lamp_300_TFHegsaByaNatural_Light, which precedes Lamp_32W_CFL: after "Lamp_" the
        /// comparison sees '2' before '3', and then '0' before '2'.
        /// </summary>
        public const string Lamp_26W_CFL = "Lamp_26W_CFL";
        public const string Lamp_300_TFHegsaByaNatural_Light = "Lamp_300_TFHegsaByaNatural_Light";
        public const string Lamp_300_TSHegsaByaNatural_or_Daylight = "Lamp_300_TSHegsaByaNatural_or_Daylight";
        public const string Lamp_32W_CFL = "Lamp_32W_CFL";
        public const string Lamp_42W_CFL = "Lamp_42W_CFL";
        /// <summary>
        /// Lamp_42W_CFL comes before Lamp_4inch_35W_HE_T5 because at the seventh character the
        /// digit '2' (50) is lower than 'i' (105).
        /// </summary>
        public const string Lamp_4inch_35W_HE_T5 = "Lamp_4inch_35W_HE_T5";
        public const string Lamp_4inch_54W_T5_HO = "Lamp_4inch_54W_T5_HO";
        public const string Lamp_5inch_35W_T5_HE = "Lamp_5inch_35W_T5_HE";
        public const string Lamp_5inch_80W_T5_HO = "Lamp_5inch_80W_T5_HO";
        public const string Lamp_60W_Incandescent_Edison_Bulb = "Lamp_60W_Incandescent_Edison_Bulb";
        /// <summary>
        /// Lamp_FF16_70_FFtwin18wNaturalLight precedes Lamp_FF16_70_FFtwin8wNatural_or_Daylight
        /// because '1' sorts before '8', whatever numbers those digits begin.
        /// </summary>
        public const string Lamp_FF16_70_FFtwin18wNaturalLight = "Lamp_FF16_70_FFtwin18wNaturalLight";
        public const string Lamp_FF16_70_FFtwin8wNatural_or_Daylight = "Lamp_FF16_70_FFtwin8wNatural_or_Daylight";
        public const string Lamp_FF24tannkoNaturalLight = "Lamp_FF24tannkoNaturalLight";
        /// <summary>
        /// The NaturalLight key sorts above the Natural_or_Daylight key because 'L' (76) is lower
        /// than '_' (95).
        /// </summary>
        public const string Lamp_FF24tannkoNatural_or_Daylight = "Lamp_FF24tannkoNatural_or_Daylight";
        public const string Lamp_FF67tannkoNaturalLight = "Lamp_FF67tannkoNaturalLight";
        public const string Lamp_FS22_TFtwin57wNaturalLight = "Lamp_FS22_TFtwin57wNaturalLight";
        public const string Lamp_FS22_TStwin57wNatural_or_Daylight = "Lamp_FS22_TStwin57wNatural_or_Daylight";
        public const string Lamp_FS36_TFtwin57wNaturalLight = "Lamp_FS36_TFtwin57wNaturalLight";
        public const string Lamp_FS36_TStwin57wNatural_or_Daylight = "Lamp_FS36_TStwin57wNatural_or_Daylight";
        public const string Lamp_TFoneLamp1pin26wNaturalLight = "Lamp_TFoneLamp1pin26wNaturalLight";
        public const string Lamp_TSoneLamp1pin26wNatural_or_Daylight = "Lamp_TSoneLamp1pin26wNatural_or_Daylight";
        /// <summary>
        /// Lamp_TenWattTwentySevenHundred follows the Lamp_TS key because 'S' (83) is lower than
        /// 'e' (101). For the same reason, Lamp_e_270 and Lamp_f2x6 come after every Lamp_ key
        /// whose sixth character is uppercase.
        /// </summary>
        public const string Lamp_TenWattTwentySevenHundred = "Lamp_TenWattTwentySevenHundred";
        public const string Lamp_TwelveWattRGB = "Lamp_TwelveWattRGB";
        public const string Lamp_TwentyAmber = "Lamp_TwentyAmber";
        public const string Lamp_TwentyBlue = "Lamp_TwentyBlue";
        public const string Lamp_TwentyGreen = "Lamp_TwentyGreen";
        public const string Lamp_TwentyRed = "Lamp_TwentyRed";
        public const string Lamp_e_270_TFEuroway_HE_NL = "Lamp_e_270_TFEuroway_HE_NL";
        public const string Lamp_e_270_TSEuroway_HE_WL = "Lamp_e_270_TSEuroway_HE_WL";
        public const string Lamp_f2x6_0_TF2926NaturalLight = "Lamp_f2x6_0_TF2926NaturalLight";
        public const string Lamp_f2x6_0_TS2926Natural_or_Daylight = "Lamp_f2x6_0_TS2926Natural_or_Daylight";
        /// <summary>
        /// LedClaccicFixtureLampTypes precedes every LedClassic key because at the seventh
        /// character 'c' (99) sorts before 's' (115).
        /// </summary>
        public const string LedClaccicFixtureLampTypes = "LedClaccicFixtureLampTypes";
        public const string LedClassicFamilies_Aliante = "LedClassicFamilies_Aliante";
        public const string LedClassicFamilies_Lale = "LedClassicFamilies_Lale";
        public const string LedClassicFixtureFamilies = "LedClassicFixtureFamilies";
        public const string LedClassicFixtureFamilies_Silvus = "LedClassicFixtureFamilies_Silvus";
        public const string LedClassicFixtureLengths = "LedClassicFixtureLengths";
        public const string LedClassicFixtureLightOrientations = "LedClassicFixtureLightOrientations";
        public const string LedClassicFixtureNumOfLamps = "LedClassicFixtureNumOfLamps";
        public const string LedClassicFixtureRegions = "LedClassicFixtureRegions";
        /// <summary>
        /// The LedClassicLength_ keys follow the LedClassicFixture keys because 'F' comes before
        /// 'L'. The number after the underscore has two digits in each of them, so their order
        /// matches those numbers.
        /// </summary>
        public const string LedClassicLength_21InchesLongTwoLampsTwoFoot = "LedClassicLength_21InchesLongTwoLampsTwoFoot";
        public const string LedClassicLength_24InchesLongWithOneLampTwoFoot = "LedClassicLength_24InchesLongWithOneLampTwoFoot";
        public const string LedClassicLength_27InchesLongTwoLampsTwoFoot = "LedClassicLength_27InchesLongTwoLampsTwoFoot";
        public const string LedClassicLength_30InchesLongWithTwoLampsTwoFoot = "LedClassicLength_30InchesLongWithTwoLampsTwoFoot";
        public const string LedClassicLength_48InchesLong = "LedClassicLength_48InchesLong";
        public const string LedClassicLength_56InchesLongWithFourLampsFourFoot = "LedClassicLength_56InchesLongWithFourLampsFourFoot";
        public const string LedClassicLength_60InchesLongWithFiveLampsFourFoot = "LedClassicLength_60InchesLongWithFiveLampsFourFoot";
        public const string LedClassicLength_72InchesLongWithSixLampsSixFoot = "LedClassicLength_72InchesLongWithSixLampsSixFoot";
        public const string LedClassicLength_90InchesLongWithEightLampsEightFoot = "LedClassicLength_90InchesLongWithEightLampsEightFoot";
        public const string LedClassicNumOflamps_LEDs = "LedClassicNumOflamps_LEDs";
        public const string LedClassicNumOflamps_OneLamp = "LedClassicNumOflamps_OneLamp";
        public const string LedClassicNumOflamps_TwoLamps = "LedClassicNumOflamps_TwoLamps";
        public const string LedClassicOrientation_Direct_Indirect = "LedClassicOrientation_Direct_Indirect";
        public const string LedClassicOrientation_Indirect = "LedClassicOrientation_Indirect";
        public const string LedClassicRegion_NorthAmerica = "LedClassicRegion_NorthAmerica";
        /// <summary>
        /// Led_Classic_Region_International ends the list because its fourth character, '_' (95),
        /// sorts after the 'C' (67) of every LedClassic key.
        /// </summary>
        public const string Led_Classic_Region_International = "Led_Classic_Region_International";
    }
}
