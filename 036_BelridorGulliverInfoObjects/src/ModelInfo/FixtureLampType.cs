/*
 * Defines the lamp type options, each with an ID, a model-number code and the families that offer
 * it. GetValues lists the lamp types for one family, FromCode and FromID find a single option by
 * scanning the newly built Values array, and GetDimensionType marks each option as the lamp type
 * dimension.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture Lamps Type
    /// </summary>
    [I18NName(9564)]
    public class FixtureLampType : FixtureDimension
    {
        #region Constructor

        private FixtureLampType(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
        }

        #endregion

        #region Public fields

        /// <summary>
        /// IDs do not follow declaration order and are not continuous: in order they are 8, 5, 6,
        /// 9, 10, 11, 3, 12, 13 and 14. No option has ID 1, 2, 4 or 7, so FromID returns null for
        /// those.
        /// </summary>
        [I18NInformation(21068)]
        public static FixtureLampType T5HE = new FixtureLampType(
                       8,
                       "T5HE",
                       FixtureFamily.Stairwell,
                       FixtureFamily.LinearRecessed);

        [I18NInformation(21069)]
        public static FixtureLampType T5HO = new FixtureLampType(
                        5,
                        "T5HO",
                        FixtureFamily.Stairwell,
                        FixtureFamily.LinearRecessed);

        [I18NInformation(9538)]
        public static FixtureLampType T8 = new FixtureLampType(
                       6,
                       "T8",
                       FixtureFamily.Stairwell,
                       FixtureFamily.LinearRecessed);

        [I18NInformation(21070)]
        public static FixtureLampType T8ReducedWattage = new FixtureLampType(
                       9,
                       "T8R",
                       FixtureFamily.Stairwell,
                       FixtureFamily.LinearRecessed);

        /// <summary>
        /// BiaxCFL, T8UBend and CFL list no families, so GetValues never returns them, although
        /// FromCode and FromID still do.
        /// </summary>
        [I18NInformation(21265)]
        public static FixtureLampType BiaxCFL = new FixtureLampType(
                       10,
                       "BiaxCFL");

        [I18NInformation(21266)]
        public static FixtureLampType T8UBend = new FixtureLampType(
                       11,
                       "T8U");

        [I18NInformation(9535)]
        public static FixtureLampType T5TwinTube = new FixtureLampType(
                        3,
                        "T5TW",
                        FixtureFamily.LinearRecessed,
                        FixtureFamily.VideoTeleconference);

        [I18NInformation((21359))]
        public static FixtureLampType CFL = new FixtureLampType(
                       12,
                       "CFL");

        /// <summary>
        /// A C# identifier cannot begin with a digit, hence the underscore; the code itself is
        /// "3500K", so FromCode("_3500K") returns null.
        /// </summary>
        [I18NInformation(17920)]
        public static FixtureLampType _3500K = new FixtureLampType(
                        13,
                        "3500K",
                        FixtureFamily.LinearRecessed,
                        FixtureFamily.VideoTeleconference);

        /// <summary>
        /// _4000K is the only colour option that lists Stairwell, so
        /// GetValues(FixtureFamily.Stairwell) gives T5HE, T5HO, T8, T8ReducedWattage and _4000K.
        /// </summary>
        [I18NInformation(28854)]
        public static FixtureLampType _4000K = new FixtureLampType(
                      14,
                      "4000K",
                      FixtureFamily.Stairwell,
                      FixtureFamily.LinearRecessed,
                      FixtureFamily.VideoTeleconference);

        #endregion

        #region Public Properties

        /// <summary>
        /// Array of Fixture Lamps Type enumeration values
        /// </summary>
        public static FixtureLampType[] Values
        {
            // Each read gives a new array, so callers cannot change the set of options through it.
            get { return TypeSafeEnum.GetValues<FixtureLampType>().ToArray(); }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Get set of values for fixture type by based on family criteria
        /// </summary>
        /// <param name="family"></param>
        /// <returns>Fixture Lamps Type</returns>
        public static FixtureLampType[] GetValues(FixtureFamily family)
        {
            // For example, GetValues(FixtureFamily.VideoTeleconference) keeps only T5TwinTube,
            // _3500K and _4000K; a family that no option lists gives an empty array.
            return TypeSafeEnum.GetValues<FixtureLampType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Gets the FixtureLampType based on the Code
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static FixtureLampType FromCode(string code)
        {
            // The comparison is exact text, so "T8" finds T8 but not T8ReducedWattage ("T8R") or
            // T8UBend ("T8U"). A code shared by two options would make SingleOrDefault throw.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets the FixtureLampType based on the ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FixtureLampType FromID(int id)
        {
            // FromID(6) gives T8, while an unused ID such as 7 gives null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <inheritdoc />
        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.LampType;
        }

        #endregion
    }
}
