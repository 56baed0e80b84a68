/*
 * Defines the two sales regions as a type-safe enum, each member holding an ID, a one-letter code
 * and a localized label. Lookups by code or ID search the member list from TypeSafeEnum.
 * GetDimensionType reports the Region dimension.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the different LED Classic fixture regions.
    /// </summary>
    [I18NName(StringId.LedClassicFixtureRegions)]
    public class LedClassicFixtureRegions : LedClassicFixtureDimension
    {
        #region Constructors

        private LedClassicFixtureRegions(int id, string code)
            : base(id, code)
        { }

        #endregion Constructors

        #region Public Static Properties

        /// <summary>
        /// Returns an array of all of the members of this type safe enum.
        /// </summary>
        public static LedClassicFixtureRegions[] Values { get { return TypeSafeEnum.GetValues<LedClassicFixtureRegions>().ToArray(); } }

        /// <summary>
        /// Retrieves a specific fixture region by its corresponding code.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static LedClassicFixtureRegions FromCode(string code)
        {
            // FromCode("U") returns NorthAmerica and FromCode("I") returns International; any
            // other text returns null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Retrieves a specific fixture region by its corresponding id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureRegions FromID(int id)
        {
            // IDs do not follow declaration order here: NorthAmerica is declared first with ID 2,
            // and International second with ID 1. Look members up by ID rather than by their
            // position in Values.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        #region Values

        [I18NInformation(StringId.LedClassicRegion_NorthAmerica)]
        public static LedClassicFixtureRegions NorthAmerica = new LedClassicFixtureRegions(2, "U");

        [I18NInformation(StringId.Led_Classic_Region_International)]
        public static LedClassicFixtureRegions International = new LedClassicFixtureRegions(1, "I");

        #endregion Values

        #endregion Public Static Properties

        #region Dimension Type Overrides

        /// <summary>
        /// Returns a member of the Led Classic Fixture Dimension Type enumeration.
        /// </summary>
        /// <returns></returns>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            // Mirrors the Region case that GetLedClassicFixtureDimensionTypeInstance resolves
            // through FromID.
            return LedClassicFixtureDimensionType.Region;
        }

        #endregion Dimension Type Overrides
    }
}
