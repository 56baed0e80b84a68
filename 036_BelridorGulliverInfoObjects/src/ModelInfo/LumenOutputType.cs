/*
 * Defines the fixed set of lumen output options as static instances of a FixtureDimension subtype.
 * Each one uses its lumen count as the id, takes as its code the first two digits followed by "L",
 * and applies only to the Cree family. Values copies the instances supplied by
 * TypeSafeEnum.GetValues into a new array, GetValues filters them by family, and FromCode and
 * FromID search the copied array for a single match.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// enum Lumen Output Type
    /// </summary>
    [I18NName(21008)]
    public class LumenOutputType : FixtureDimension
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LumenOutputType" /> class.
        /// </summary>
        /// <param name="id">Id of the Dimension Type.</param>
        /// <param name="code">Code of the Dimension Type.</param>
        /// <param name="fixtureFamilies">Fixture Families of the Dimension Type.</param>
        private LumenOutputType(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public static LumenOutputType[] Values
        {
            // The getter queries TypeSafeEnum each time instead of keeping a cached array.
            get
            {
                // ToArray returns a new array each time, so changes a caller makes to it do not
                // reach the option set or other callers.
                return TypeSafeEnum.GetValues<LumenOutputType>().ToArray();
            }
        }

        /// <summary>
        /// Returns the all the values specific to the family.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns>Returns concerned data set</returns>
        public static LumenOutputType[] GetValues(FixtureFamily family)
        {
            // All six entries list only Cree, so Cree returns all of them, and every other family
            // gets an empty array rather than null.
            return TypeSafeEnum.GetValues<LumenOutputType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Fixture Lumen Output from code.
        /// </summary>
        /// <param name="code"> Code of the Lumen Output </param>
        /// <returns>Fixture Lumen Output</returns>
        public static LumenOutputType FromCode(string code)
        {
            // Codes are short forms, not lumen counts: "20L" gives TwoThousandLumen, while "2000"
            // gives null. SingleOrDefault throws if two entries ever share a code.
            return LumenOutputType.Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets value from Id.
        /// </summary>
        /// <param name="id">Id of Fixture.</param>
        /// <returns>Fixture us based on Id.</returns>
        public static LumenOutputType FromID(int id)
        {
            // The id is the full lumen value, so FromID(3100) gives ThreeThousandOneHundredLumen
            // and FromID(31) gives null.
            return LumenOutputType.Values.SingleOrDefault(p => p.ID.Equals(id));
        }
        #endregion

        #region GetDimensionType
        /// <summary>
        /// GetDimensionType
        /// </summary>
        /// <returns>FixtureDimensionType.LumenOutput</returns>
        public override FixtureDimensionType GetDimensionType()
        {
            // Identifies this option as a lumen output when it is held as a FixtureDimension.
            return FixtureDimensionType.LumenOutput;
        }
        #endregion

        #region Standalone Fixture Type Addition.

        /// <summary>
        /// Two Thousand Lumen.
        /// </summary>
        public static LumenOutputType TwoThousandLumen = new LumenOutputType(2000, "20L", FixtureFamily.Cree);

        /// <summary>
        /// Two Thousand Two Hundred Lumen.
        /// </summary>
        public static LumenOutputType TwoThousandTwoHundredLumen = new LumenOutputType(2200, "22L", FixtureFamily.Cree);

        /// <summary>
        /// Three Thousand One Hundred Lumen.
        /// </summary>
        public static LumenOutputType ThreeThousandOneHundredLumen = new LumenOutputType(3100, "31L", FixtureFamily.Cree);

        /// <summary>
        /// Three Thousand Two Hundred Lumen.
        /// </summary>
        public static LumenOutputType ThreeThousandTwoHundredLumen = new LumenOutputType(3200, "32L", FixtureFamily.Cree);

        /// <summary>
        /// Four Thousand Lumen.
        /// </summary>
        public static LumenOutputType FourThousandLumen = new LumenOutputType(4000, "40L", FixtureFamily.Cree);

        /// <summary>
        /// Five Thousand Lumen.
        /// </summary>
        public static LumenOutputType FiveThousandLumen = new LumenOutputType(5000, "50L", FixtureFamily.Cree);
        #endregion
    }
}
