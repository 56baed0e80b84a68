/*
 * Defines the lamp options for LED Classic fixtures as a type-safe enum whose members also carry a
 * wattage. Each static field passes an ID, a code and a LampWattage value to the private
 * constructor, and its attribute names the localized label. FromID and FromCode search the member
 * list built by TypeSafeEnum. GetDimensionType marks every member as the LampTypes dimension,
 * which is what GetLedClassicFixtureDimensionTypeInstance resolves through FromID.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the different LED Classic fixture lamp types.
    /// </summary>
    [I18NName(StringId.LedClaccicFixtureLampTypes)]
    public class LedClassicFixtureLampTypes : LedClassicFixtureDimension
    {
        #region Constructors

        /// <summary>
        /// The wattage is fixed at construction and has only a private setter, so each member keeps
        /// the value written in its field declaration.
        /// </summary>
        private LedClassicFixtureLampTypes(int id, string code, uint lampWattage)
            : base(id, code)
        {
            LampWattage = lampWattage;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the wattage of the lamp type item
        /// </summary>
        public uint LampWattage { get; private set; }

        #endregion Public Properties

        #region Public Static Properties

        /// <summary>
        /// Returns an array of all of the members of this type safe enum.
        /// </summary>
        public static LedClassicFixtureLampTypes[] Values { get { return TypeSafeEnum.GetValues<LedClassicFixtureLampTypes>().ToArray(); } }

        /// <summary>
        /// Retrieves a specific fixture lamp type by its corresponding code.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static LedClassicFixtureLampTypes FromCode(string code)
        {
            // Codes are not unique in this type: NL and WL are each used by many members.
            // SingleOrDefault throws InvalidOperationException when more than one member matches,
            // so FromCode only resolves codes held by a single member, such as "54". ID is the key
            // that identifies every member.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Retrieves a specific fixture lamp type by its corresponding id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureLampTypes FromID(int id)
        {
            // IDs run from 1 to 31 without gaps. An ID outside that range returns null, and a
            // reused ID would make SingleOrDefault throw.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        #region Values

        /// <summary>
        /// FromCode("28") finds this member, since no other member uses that code.
        /// </summary>
        [I18NInformation(StringId.Lamp_4inch_35W_HE_T5)]
        public static LedClassicFixtureLampTypes FourIncheT5HE = new LedClassicFixtureLampTypes(1, "28", 28);

        [I18NInformation(StringId.Lamp_4inch_54W_T5_HO)]
        public static LedClassicFixtureLampTypes FourInchT5HO = new LedClassicFixtureLampTypes(2, "54", 54);

        /// <summary>
        /// Members 3 and 4 form an NL/WL pair with the same 44 W. The same pattern recurs for 7/8,
        /// 9/10, 11/12, 13/14, 19/20, 21/22 and 23/24.
        /// </summary>
        [I18NInformation(StringId.Lamp_FF16_70_FFtwin18wNaturalLight)]
        public static LedClassicFixtureLampTypes FFSixteenSeventyTF = new LedClassicFixtureLampTypes(3, "NL", 44);

        [I18NInformation(StringId.Lamp_FF16_70_FFtwin8wNatural_or_Daylight)]
        public static LedClassicFixtureLampTypes FFSixteenSeventyTS = new LedClassicFixtureLampTypes(4, "WL", 44);

        [I18NInformation(StringId.Lamp_5inch_35W_T5_HE)]
        public static LedClassicFixtureLampTypes FiveIncheT5HE = new LedClassicFixtureLampTypes(5, "35", 35);

        [I18NInformation(StringId.Lamp_5inch_80W_T5_HO)]
        public static LedClassicFixtureLampTypes FiveInchT5HO = new LedClassicFixtureLampTypes(6, "80", 80);

        [I18NInformation(StringId.Lamp_FS22_TFtwin57wNaturalLight)]
        public static LedClassicFixtureLampTypes FSTwentyTwoTF = new LedClassicFixtureLampTypes(7, "NL", 57);

        [I18NInformation(StringId.Lamp_FS22_TStwin57wNatural_or_Daylight)]
        public static LedClassicFixtureLampTypes FSTwentyTwoTS = new LedClassicFixtureLampTypes(8, "WL", 57);

        [I18NInformation(StringId.Lamp_f2x6_0_TF2926NaturalLight)]
        public static LedClassicFixtureLampTypes FTwoSixtyTF = new LedClassicFixtureLampTypes(9, "NL", 14);

        [I18NInformation(StringId.Lamp_f2x6_0_TS2926Natural_or_Daylight)]
        public static LedClassicFixtureLampTypes FTwoSixtyTS = new LedClassicFixtureLampTypes(10, "WL", 14);

        [I18NInformation(StringId.Lamp_FF24tannkoNaturalLight)]
        public static LedClassicFixtureLampTypes FFSevenFourtyTF = new LedClassicFixtureLampTypes(11, "NL", 44);

        [I18NInformation(StringId.Lamp_FF24tannkoNatural_or_Daylight)]
        public static LedClassicFixtureLampTypes FFSevenFourtyTS = new LedClassicFixtureLampTypes(12, "WL", 44);

        [I18NInformation(StringId.Lamp_FS36_TFtwin57wNaturalLight)]
        public static LedClassicFixtureLampTypes FSNineSixtyTF = new LedClassicFixtureLampTypes(13, "NL", 57);

        [I18NInformation(StringId.Lamp_FS36_TStwin57wNatural_or_Daylight)]
        public static LedClassicFixtureLampTypes FSNineSixtyTS = new LedClassicFixtureLampTypes(14, "WL", 57);

        /// <summary>
        /// The incandescent and CFL entries use their own codes (6N, 26, 32 and 42), each held by
        /// one member, so FromCode can resolve them.
        /// </summary>
        [I18NInformation(StringId.Lamp_60W_Incandescent_Edison_Bulb)]
        public static LedClassicFixtureLampTypes SixtyWattIncandescent = new LedClassicFixtureLampTypes(15, "6N", 60);

        [I18NInformation(StringId.Lamp_26W_CFL)]
        public static LedClassicFixtureLampTypes TwentySixWattCFL = new LedClassicFixtureLampTypes(16, "26", 26);

        [I18NInformation(StringId.Lamp_32W_CFL)]
        public static LedClassicFixtureLampTypes ThirtyTwoWattCFL = new LedClassicFixtureLampTypes(17, "32", 32);

        [I18NInformation(StringId.Lamp_42W_CFL)]
        public static LedClassicFixtureLampTypes FourtyTwoWattCFL = new LedClassicFixtureLampTypes(18, "42", 42);

        [I18NInformation(StringId.Lamp_e_270_TFEuroway_HE_NL)]
        public static LedClassicFixtureLampTypes ETwoSeventyTF = new LedClassicFixtureLampTypes(19, "NL", 11);

        [I18NInformation(StringId.Lamp_e_270_TSEuroway_HE_WL)]
        public static LedClassicFixtureLampTypes ETwoSeventyTS = new LedClassicFixtureLampTypes(20, "WL", 11);

        [I18NInformation(StringId.Lamp_300_TFHegsaByaNatural_Light)]
        public static LedClassicFixtureLampTypes FThreeHundredTF = new LedClassicFixtureLampTypes(21, "NL", 14);

        [I18NInformation(StringId.Lamp_300_TSHegsaByaNatural_or_Daylight)]
        public static LedClassicFixtureLampTypes FThreeHundredTS = new LedClassicFixtureLampTypes(22, "WL", 14);

        [I18NInformation(StringId.Lamp_TFoneLamp1pin26wNaturalLight)]
        public static LedClassicFixtureLampTypes TwentySixTF = new LedClassicFixtureLampTypes(23, "NL", 30);

        [I18NInformation(StringId.Lamp_TSoneLamp1pin26wNatural_or_Daylight)]
        public static LedClassicFixtureLampTypes TwentySixTS = new LedClassicFixtureLampTypes(24, "WL", 30);

        /// <summary>
        /// This member shares the WL code with the NL/WL pairs above, so it is reached by ID 25
        /// rather than by code.
        /// </summary>
        [I18NInformation(StringId.Lamp_TenWattTwentySevenHundred)]
        public static LedClassicFixtureLampTypes TenWattTwentySevenHundred = new LedClassicFixtureLampTypes(25, "WL", 10);

        /// <summary>
        /// IDs 26 to 29 are single-colour options at 20 W, each with its own two-letter code; ID 30
        /// is the RGB option at 12 W.
        /// </summary>
        [I18NInformation(StringId.Lamp_TwentyAmber)]
        public static LedClassicFixtureLampTypes TwentyAmber = new LedClassicFixtureLampTypes(26, "AL", 20);

        [I18NInformation(StringId.Lamp_TwentyBlue)]
        public static LedClassicFixtureLampTypes TwentyBlue = new LedClassicFixtureLampTypes(27, "BL", 20);

        [I18NInformation(StringId.Lamp_TwentyGreen)]
        public static LedClassicFixtureLampTypes TwentyGreen = new LedClassicFixtureLampTypes(28, "GL", 20);

        [I18NInformation(StringId.Lamp_TwentyRed)]
        public static LedClassicFixtureLampTypes TwentyRed = new LedClassicFixtureLampTypes(29, "RL", 20);

        [I18NInformation(StringId.Lamp_TwelveWattRGB)]
        public static LedClassicFixtureLampTypes TwelveWattRGB = new LedClassicFixtureLampTypes(30, "RG", 12);

        /// <summary>
        /// This is the highest ID. A new lamp type needs the next free ID, 32, because FromID
        /// requires IDs to be unique.
        /// </summary>
        [I18NInformation(StringId.Lamp_FF67tannkoNaturalLight)]
        public static LedClassicFixtureLampTypes FFSixSeventyTT = new LedClassicFixtureLampTypes(31, "30", 44);

        #endregion Values

        #endregion Public Static Properties

        #region Dimension Type Overrides

        /// <summary>
        /// Returns a member of the Led Classic Fixture Dimension Type enumeration.
        /// </summary>
        /// <returns></returns>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            // Lets generic code that holds only the base LedClassicFixtureDimension find out that
            // the value is a lamp type. It is the counterpart of the LampTypes case in
            // GetLedClassicFixtureDimensionTypeInstance.
            return LedClassicFixtureDimensionType.LampTypes;
        }

        #endregion Dimension Type Overrides
    }
}
