/*
 * Defines the available fixture lengths as a type-safe enum whose codes are the length in inches
 * as text, such as "48" for FourtyEightInches. Members are static fields built through the private
 * constructor. Lookups by code or ID search the list from TypeSafeEnum. GetDimensionType reports
 * the Length dimension, so generic dimension code can identify the option list.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the different LED Classic fixture lengths.
    /// </summary>
    [I18NName(StringId.LedClassicFixtureLengths)]
    public class LedClassicFixtureLengths : LedClassicFixtureDimension
    {
        #region Constructors

        /// <summary>
        /// Only the nine fields below create instances. No numeric length is stored, so the inches
        /// exist only as the Code string.
        /// </summary>
        private LedClassicFixtureLengths(int id, string code)
            : base(id, code)
        { }

        #endregion Constructors

        #region Public Static Properties

        /// <summary>
        /// Returns an array of all of the members of this type safe enum.
        /// </summary>
        public static LedClassicFixtureLengths[] Values { get { return TypeSafeEnum.GetValues<LedClassicFixtureLengths>().ToArray(); } }

        /// <summary>
        /// Retrieves a specific fixture length by its corresponding code.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static LedClassicFixtureLengths FromCode(string code)
        {
            // Each code is distinct, so FromCode("72") returns SeventyTwoInches. A code with extra
            // characters, such as "72in", returns null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Retrieves a specific fixture length by its corresponding id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureLengths FromID(int id)
        {
            // IDs 1 to 9 are unique, but ID order is not length order: ID 3 is 27 inches and ID 4
            // is 21 inches.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        #region Values

        [I18NInformation(StringId.LedClassicLength_48InchesLong)]
        public static LedClassicFixtureLengths FourtyEightInches = new LedClassicFixtureLengths(1, "48");

        [I18NInformation(StringId.LedClassicLength_60InchesLongWithFiveLampsFourFoot)]
        public static LedClassicFixtureLengths SixtyInches = new LedClassicFixtureLengths(2, "60");

        [I18NInformation(StringId.LedClassicLength_27InchesLongTwoLampsTwoFoot)]
        public static LedClassicFixtureLengths TwentySevenInches = new LedClassicFixtureLengths(3, "27");

        [I18NInformation(StringId.LedClassicLength_21InchesLongTwoLampsTwoFoot)]
        public static LedClassicFixtureLengths TwentyOneInches = new LedClassicFixtureLengths(4, "21");

        [I18NInformation(StringId.LedClassicLength_56InchesLongWithFourLampsFourFoot)]
        public static LedClassicFixtureLengths FiftySixInches = new LedClassicFixtureLengths(5, "56");

        [I18NInformation(StringId.LedClassicLength_24InchesLongWithOneLampTwoFoot)]
        public static LedClassicFixtureLengths TwentyFourInches = new LedClassicFixtureLengths(6, "24");

        [I18NInformation(StringId.LedClassicLength_30InchesLongWithTwoLampsTwoFoot)]
        public static LedClassicFixtureLengths ThirtyInches = new LedClassicFixtureLengths(7, "30");

        [I18NInformation(StringId.LedClassicLength_72InchesLongWithSixLampsSixFoot)]
        public static LedClassicFixtureLengths SeventyTwoInches = new LedClassicFixtureLengths(8, "72");

        /// <summary>
        /// This is the last member. A new length takes ID 10 and a code no other length uses;
        /// otherwise FromCode would throw on that code.
        /// </summary>
        [I18NInformation(StringId.LedClassicLength_90InchesLongWithEightLampsEightFoot)]
        public static LedClassicFixtureLengths NintyInches = new LedClassicFixtureLengths(9, "90");

        #endregion Values

        #endregion Public Static Properties

        #region Dimension Type Overrides

        /// <summary>
        /// Returns a member of the Led Classic Fixture Dimension Type enumeration.
        /// </summary>
        /// <returns></returns>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            // Pairs with the Length case of GetLedClassicFixtureDimensionTypeInstance, which
            // resolves IDs through FromID here.
            return LedClassicFixtureDimensionType.Length;
        }

        #endregion Dimension Type Overrides
    }
}
