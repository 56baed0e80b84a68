/*
 * Defines the two light orientation options as a type-safe enum, each pairing an ID with a
 * one-letter code and a localized label. FromID and FromCode search the members from TypeSafeEnum.
 * GetDimensionType marks the members as the LightOrientation dimension.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the different LED Classic fixture light orientations.
    /// </summary>
    [I18NName(StringId.LedClassicFixtureLightOrientations)]
    public class LedClassicFixtureLightOrientations : LedClassicFixtureDimension
    {
        #region Constructors

        /// <summary>
        /// Private, so Indirect and DirectOrIndirect are the only instances of this type.
        /// </summary>
        private LedClassicFixtureLightOrientations(int id, string code)
            : base(id, code)
        { }

        #endregion Constructors

        #region Public Static Properties

        /// <summary>
        /// Returns an array of all of the members of this type safe enum.
        /// </summary>
        public static LedClassicFixtureLightOrientations[] Values { get { return TypeSafeEnum.GetValues<LedClassicFixtureLightOrientations>().ToArray(); } }

        /// <summary>
        /// Retrieves a specific fixture light orientation by its corresponding code.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static LedClassicFixtureLightOrientations FromCode(string code)
        {
            // Codes are case-sensitive single letters: "D" gives DirectOrIndirect, while "d" gives
            // null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Retrieves a specific fixture light orientation by its corresponding id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureLightOrientations FromID(int id)
        {
            // Any ID other than 1 or 2, including 0, returns null, and LedClassicFixtureInfo
            // stores that null unchanged.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        #region Values

        [I18NInformation(StringId.LedClassicOrientation_Indirect)]
        public static LedClassicFixtureLightOrientations Indirect = new LedClassicFixtureLightOrientations(1, "N");

        [I18NInformation(StringId.LedClassicOrientation_Direct_Indirect)]
        public static LedClassicFixtureLightOrientations DirectOrIndirect = new LedClassicFixtureLightOrientations(2, "D");

        #endregion Values

        #endregion Public Static Properties

        #region Dimension Type Overrides

        /// <summary>
        /// Returns a member of the Led Classic Fixture Dimension Type enumeration.
        /// </summary>
        /// <returns></returns>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            // Lets code holding a LedClassicFixtureDimension reference tell this option list apart
            // from the other dimensions.
            return LedClassicFixtureDimensionType.LightOrientation;
        }

        #endregion Dimension Type Overrides
    }
}
