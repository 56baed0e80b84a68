/*
 * Defines the fixed set of fixture size options, each with an ID, a model-number code and the
 * families that may choose it. Callers list the sizes for one family with GetValues, or resolve a
 * stored code or ID back to its option with FromCode or FromID. Both lookups scan the array that
 * Values rebuilds on every read, and GetDimensionType marks each option as the size dimension.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture Sizes
    /// </summary>
    [I18NName(18053)]
    public class FixtureSize : FixtureDimension
    {
        #region Constructor

        /// <summary>
        /// The constructor is private, so the set of sizes is exactly the static fields below;
        /// omitting the families leaves an option that GetValues never returns.
        /// </summary>
        private FixtureSize(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
        }

        #endregion

        #region Public fields

        [I18NInformation(21026)]
        public static FixtureSize OneXTwoFeetSize = new FixtureSize(
                       1,
                       "12",
                       FixtureFamily.Cree,
                       FixtureFamily.VideoTeleconference);

        /// <summary>
        /// OneXThreeFeetSize lists no families, and neither do OneXEightFeetSize and SixInch, so
        /// GetValues never offers them, although FromCode("13") and FromID(2) still find this one.
        /// </summary>
        [I18NInformation(21063)]
        public static FixtureSize OneXThreeFeetSize = new FixtureSize(
                       2,
                       "13");

        [I18NInformation(21025)]
        public static FixtureSize OneXFourFeetSize = new FixtureSize(
                       3,
                       "14",
                       FixtureFamily.Cree,
                       FixtureFamily.LPEC,
                       FixtureFamily.ASC,
                       FixtureFamily.LPASC);

        [I18NInformation(21064)]
        public static FixtureSize OneXEightFeetSize = new FixtureSize(
                       4,
                       "18");

        [I18NInformation(21027)]
        public static FixtureSize TwoXFourFeet = new FixtureSize(
                       5,
                       "24",
                       FixtureFamily.Cree,
                       FixtureFamily.LinearRecessed,
                       FixtureFamily.TRI,
                       FixtureFamily.SLI,
                       FixtureFamily.LPEC,
                       FixtureFamily.ASC,
                       FixtureFamily.LPASC);

        /// <summary>
        /// TwoXTwoFeet and OneXTwoFeetSize are the only sizes that list VideoTeleconference, so
        /// GetValues(FixtureFamily.VideoTeleconference) returns just those two.
        /// </summary>
        [I18NInformation(21028)]
        public static FixtureSize TwoXTwoFeet = new FixtureSize(
                       6,
                       "22",
                       FixtureFamily.Cree,
                       FixtureFamily.LinearRecessed,
                       FixtureFamily.VideoTeleconference,
                       FixtureFamily.TRI,
                       FixtureFamily.SLI,
                       FixtureFamily.LPEC,
                       FixtureFamily.ASC,
                       FixtureFamily.LPASC);

        [I18NInformation(21395)]
        public static FixtureSize SixInch = new FixtureSize(
                       7,
                       "06");

        /// <summary>
        /// The inch sizes are the only ones that list Stairwell, so
        /// GetValues(FixtureFamily.Stairwell) returns exactly TwoInch, FourInch and EightInch.
        /// </summary>
        [I18NInformation(28715)]
        public static FixtureSize TwoInch = new FixtureSize(
                       8,
                       "02", FixtureFamily.Stairwell);

        [I18NInformation(28852)]
        public static FixtureSize FourInch = new FixtureSize(
                       9,
                       "04",
                       FixtureFamily.Stairwell);

        [I18NInformation(28853)]
        public static FixtureSize EightInch = new FixtureSize(
                       10,
                       "08", FixtureFamily.Stairwell);

        #endregion

        #region Public Properties

        /// <summary>
        /// Array of FixtureSize enumeration values
        /// </summary>
        public static FixtureSize[] Values
        {
            // Each read returns a new array, so callers may change it freely, but every FromCode
            // or FromID call enumerates the options again.
            get { return TypeSafeEnum.GetValues<FixtureSize>().ToArray(); }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Get set of values for fixture type by based on family criteria
        /// </summary>
        /// <param name="family"></param>
        /// <returns>Fixture Type</returns>
        public static FixtureSize[] GetValues(FixtureFamily family)
        {
            // Filtering keeps each size whose family list contains the argument; for example,
            // LinearRecessed is listed only by TwoXFourFeet and TwoXTwoFeet, so those two are
            // returned. A family that no size lists gives an empty array.
            return TypeSafeEnum.GetValues<FixtureSize>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Gets the FixtureSize based on the Code
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static FixtureSize FromCode(string code)
        {
            // The codes look numeric but are compared as text, so "06" finds SixInch while "6"
            // finds nothing and returns null. Two sizes sharing a code would make SingleOrDefault
            // throw.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets the FixtureSize based on the ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FixtureSize FromID(int id)
        {
            // IDs 1 to 10 each map to one size, so FromID(6) gives TwoXTwoFeet and any other
            // number gives null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <inheritdoc />
        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.Size;
        }

        #endregion
    }
}
