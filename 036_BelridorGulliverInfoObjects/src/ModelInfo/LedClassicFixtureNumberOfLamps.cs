/*
 * Defines how many lamps a fixture holds as a type-safe enum whose members also carry
 * LampQuantity, a count kept separate from the code. Static fields create the members through the
 * private constructor. FromCode and FromID search the list from TypeSafeEnum, and GetDimensionType
 * reports the NumberOfLamps dimension.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the different LED Classic fixture number of lamps.
    /// </summary>
    [I18NName(StringId.LedClassicFixtureNumOfLamps)]
    public class LedClassicFixtureNumberOfLamps : LedClassicFixtureDimension
    {
        #region Constructors

        private LedClassicFixtureNumberOfLamps(int id, string code, uint lampQuantity)
            : base(id, code)
        {
            LampQuantity = lampQuantity;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the lamp quantity
        /// </summary>
        public uint LampQuantity { get; private set; }

        #endregion Public Properties

        #region Public Static Properties

        /// <summary>
        /// Returns an array of all of the members of this type safe enum.
        /// </summary>
        public static LedClassicFixtureNumberOfLamps[] Values { get { return TypeSafeEnum.GetValues<LedClassicFixtureNumberOfLamps>().ToArray(); } }

        /// <summary>
        /// Retrieves a specific fixture number of lamps by its corresponding code.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static LedClassicFixtureNumberOfLamps FromCode(string code)
        {
            // The code is text, so FromCode("2") finds TwoLamps and FromCode("L") finds LEDs,
            // while a quantity such as "3" matches nothing.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Retrieves a specific fixture number of lamps by its corresponding id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureNumberOfLamps FromID(int id)
        {
            // Returns null for any ID other than 1, 2 or 3.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        #region Values

        [I18NInformation(StringId.LedClassicNumOflamps_OneLamp)]
        public static LedClassicFixtureNumberOfLamps OneLamp = new LedClassicFixtureNumberOfLamps(1, "1", 1);

        [I18NInformation(StringId.LedClassicNumOflamps_TwoLamps)]
        public static LedClassicFixtureNumberOfLamps TwoLamps = new LedClassicFixtureNumberOfLamps(2, "2", 2);

        /// <summary>
        /// This member has code L and LampQuantity 1, so its count cannot be read from its code.
        /// Code that needs a count should read LampQuantity; for example, OneLamp and LEDs both
        /// report 1.
        /// </summary>
        [I18NInformation(StringId.LedClassicNumOflamps_LEDs)]
        public static LedClassicFixtureNumberOfLamps LEDs = new LedClassicFixtureNumberOfLamps(3, "L", 1);

        #endregion Values

        #endregion Public Static Properties

        #region Dimension Type Overrides

        /// <summary>
        /// Returns a member of the Led Classic Fixture Dimension Type enumeration.
        /// </summary>
        /// <returns></returns>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            // Matches the NumberOfLamps case in GetLedClassicFixtureDimensionTypeInstance.
            return LedClassicFixtureDimensionType.NumberOfLamps;
        }

        #endregion Dimension Type Overrides
    }
}
