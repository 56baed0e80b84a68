/*
 * Defines the fixed set of fixture type options, each built once by the private constructor with
 * an ID, a model-number code and the families it is offered for. GetValues filters the set by
 * family, while FromCode and FromID each look up one option through Values, which enumerates the
 * options afresh on every call. GetDimensionType tags every option as the fixture type dimension,
 * so code holding only a FixtureDimension can tell which kind it has.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture Types
    /// </summary>
    [I18NName(6951)]
    public class FixtureType : FixtureDimension
    {
        #region Constructor

        /// <summary>
        /// The constructor is private, so the static fields below are the only instances; when no
        /// families are given, params passes an empty array to the base constructor.
        /// </summary>
        private FixtureType(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
        }

        #endregion

        #region Public fields

        /// <summary>
        /// Standard lists no families, and neither do Parabolics through Downlight, so GetValues
        /// never returns them; they are reachable only through Values, FromCode or FromID.
        /// </summary>
        [I18NInformation(13488)]
        public static FixtureType Standard = new FixtureType(1, "XX");

        [I18NInformation(21021)]
        public static FixtureType CR14 = new FixtureType(
                        2,
                        "14",
                        FixtureFamily.Cree);

        [I18NInformation(21022)]
        public static FixtureType CR22 = new FixtureType(
                        3,
                        "22",
                        FixtureFamily.Cree);

        [I18NInformation(21023)]
        public static FixtureType CR24 = new FixtureType(
                        4,
                        "24",
                        FixtureFamily.Cree);

        [I18NInformation(21024)]
        public static FixtureType CRLE = new FixtureType(
                       5,
                       "-LE",
                       FixtureFamily.Cree);

        [I18NInformation(21257)]
        public static FixtureType Parabolics = new FixtureType(6, "PG");

        [I18NInformation(21261)]
        public static FixtureType CenterBasket = new FixtureType(7, "CB");

        [I18NInformation(21262)]
        public static FixtureType Volumetric = new FixtureType(8, "VM");

        [I18NInformation(21263)]
        public static FixtureType WallWash = new FixtureType(9, "WW");

        [I18NInformation(21264)]
        public static FixtureType IndirectWash = new FixtureType(10, "IW");

        [I18NInformation(21623)]
        public static FixtureType Downlight = new FixtureType(11, "DL");

        /// <summary>
        /// LED and Fluorescent list the same three families, so GetValues(FixtureFamily.Stairwell)
        /// returns exactly LED, Fluorescent and FluorescentVandalResistant.
        /// </summary>
        [I18NInformation(9539)]
        public static FixtureType LED = new FixtureType(
                       12,
                       "LED",
                       FixtureFamily.Stairwell,
                       FixtureFamily.LinearRecessed,
                       FixtureFamily.VideoTeleconference);

        [I18NInformation(20134)]
        public static FixtureType Fluorescent = new FixtureType(
                        13,
                        "FL",
                        FixtureFamily.Stairwell,
                        FixtureFamily.LinearRecessed,
                        FixtureFamily.VideoTeleconference);

        [I18NInformation(28714)]
        public static FixtureType FluorescentVandalResistant = new FixtureType(
                        14,
                        "FLVR",
                        FixtureFamily.Stairwell);


        #endregion

        #region Public Properties

        /// <summary>
        /// Array of FixtureType enumeration values
        /// </summary>
        public static FixtureType[] Values
        {
            // ToArray builds a new array on every read, so a caller may change it without
            // affecting later reads, but each lookup below repeats the enumeration.
            get { return TypeSafeEnum.GetValues<FixtureType>().ToArray(); }
        }

        #endregion

        #region Operation

        /// <summary>
        /// Get set of values for fixture type by based on family criteria
        /// </summary>
        /// <param name="family"></param>
        /// <returns>Fixture Type</returns>
        public static FixtureType[] GetValues(FixtureFamily family)
        {
            // An option is kept when its family list contains the given family; a family that no
            // option lists yields an empty array rather than null.
            return TypeSafeEnum.GetValues<FixtureType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Gets the FixtureType based on the Code
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static FixtureType FromCode(string code)
        {
            // Codes must stay unique within this class, because SingleOrDefault returns null when
            // nothing matches and throws when two options match. For example, "22" gives CR22 and
            // "ZZ" gives null. A code reused in another class, such as "14" in FixtureSize, does
            // not clash, because each lookup searches only its own class.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets the FixtureType based on the ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FixtureType FromID(int id)
        {
            // IDs run from 1 to 14 here, so FromID(12) gives LED and FromID(0) gives null; a
            // duplicated ID would make SingleOrDefault throw.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <inheritdoc />
        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.FixtureType;
        }

        #endregion
    }
}
