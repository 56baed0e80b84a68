/*
 * Defines the four lens options, each with an ID, a model-number code and the families that offer
 * it. GetValues narrows them to one family, FromCode and FromID resolve a single lens through the
 * freshly built Values array, and GetDimensionType marks each lens as the lens dimension.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture Lens
    /// </summary>
    [I18NName(17903)]
    public class FixtureLens : FixtureDimension
    {
        #region Constructor

        private FixtureLens(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
        }

        #endregion

        #region Public fields

        /// <summary>
        /// ClearPrismatic and OpalAcrylic list only Stairwell, while Standard and
        /// FourtyFiveDegreeDiagonal both list VideoTeleconference, so
        /// GetValues(FixtureFamily.VideoTeleconference) returns exactly those last two.
        /// </summary>
        [I18NInformation(21066)]
        public static FixtureLens ClearPrismatic = new FixtureLens(1, "CP", FixtureFamily.Stairwell);

        [I18NInformation(21067)]
        public static FixtureLens OpalAcrylic = new FixtureLens(2, "OA", FixtureFamily.Stairwell);

        [I18NInformation(13488)]
        public static FixtureLens Standard = new FixtureLens(3, "SL", FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        [I18NInformation(21396)]
        public static FixtureLens FourtyFiveDegreeDiagonal = new FixtureLens(4, "DB", FixtureFamily.VideoTeleconference);

        #endregion

        #region Public Properties

        /// <summary>
        /// Array of Fixture Lens enumeration values
        /// </summary>
        public static FixtureLens[] Values
        {
            // ToArray returns a new array on each read, so changing it does not affect the
            // options.
            get { return TypeSafeEnum.GetValues<FixtureLens>().ToArray(); }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Get set of values for fixture type by based on family criteria
        /// </summary>
        /// <param name="family"></param>
        /// <returns>Fixture Type</returns>
        public static FixtureLens[] GetValues(FixtureFamily family)
        {
            // A family that no lens lists, such as Cree, yields an empty array.
            return TypeSafeEnum.GetValues<FixtureLens>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Gets the FixtureLens based on the Code
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static FixtureLens FromCode(string code)
        {
            // "SL" finds Standard; "XX", the code of FixtureType.Standard, finds nothing here and
            // returns null. Duplicate codes would make SingleOrDefault throw.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets the FixtureLens based on the ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FixtureLens FromID(int id)
        {
            // Only IDs 1 to 4 exist, so any other value returns null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <inheritdoc />
        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.Lens;
        }

        #endregion
    }
}
