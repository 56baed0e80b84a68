/*
 * Defines the fixed set of fixture families as a type-safe enum. Each member is a static instance
 * holding a numeric ID and a one-letter code, and its attribute names a localized label. Lookups
 * by code or ID scan the member list that TypeSafeEnum produces. GetDimensionType tags every
 * member as the Family dimension, so generic code can tell which option list a base-typed value
 * came from.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represents the different LED Classic fixture families.
    /// </summary>
    [I18NName(StringId.LedClassicFixtureFamilies)]
    public class LedClassicFixtureFamilies : LedClassicFixtureDimension
    {
        #region Constructors

        /// <summary>
        /// Private, so the only instances are the ones this class creates itself, which are the
        /// static fields below. A new family is added by declaring another field.
        /// </summary>
        private LedClassicFixtureFamilies(int id, string code)
            : base(id, code)
        { }

        #endregion Constructors

        #region Public Static Properties

        /// <summary>
        /// Returns an array of all of the members of this type safe enum.
        /// </summary>
        public static LedClassicFixtureFamilies[] Values { get { return TypeSafeEnum.GetValues<LedClassicFixtureFamilies>().ToArray(); } }

        /// <summary>
        /// Retrieves a specific fixture family type by its corresponding code.
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static LedClassicFixtureFamilies FromCode(string code)
        {
            // String.Equals compares exactly, so "A" finds Aliante but "a" finds nothing and
            // returns null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Retrieves a specific fixture family type by its corresponding id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static LedClassicFixtureFamilies FromID(int id)
        {
            // Returns null for an unknown id such as 4. SingleOrDefault would throw if two members
            // shared an ID, so IDs must stay unique.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        #region Values

        [I18NInformation(StringId.LedClassicFamilies_Aliante)]
        public static LedClassicFixtureFamilies Aliante = new LedClassicFixtureFamilies(1, "A");

        [I18NInformation(StringId.LedClassicFamilies_Lale)]
        public static LedClassicFixtureFamilies Lale = new LedClassicFixtureFamilies(2, "L");

        [I18NInformation(StringId.LedClassicFixtureFamilies_Silvus)]
        public static LedClassicFixtureFamilies Silvus = new LedClassicFixtureFamilies(3, "S");

        #endregion Values

        #endregion Public Static Properties

        #region Dimension Type Overrides

        /// <summary>
        /// Returns a member of the Led Classic Fixture Dimension Type enumeration.
        /// </summary>
        /// <returns></returns>
        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.Family;
        }

        #endregion Dimension Type Overrides
    }
}
