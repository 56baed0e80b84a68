/*
 * Defines the fixed set of color temperature options as static instances. Each one uses its Kelvin
 * value as the id and the first two digits of that value as its code, and lists the fixture
 * families that offer it. Values copies the instances supplied by TypeSafeEnum.GetValues into a
 * new array; GetValues narrows them to one family; FromCode and FromID search the copied array and
 * return null when nothing matches.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// enum Color Temperature Type
    /// </summary>
    [I18NName(21089)]
    public class ColorTemperatureType : FixtureDimension
    {

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTemperatureType" /> class.
        /// </summary>
        /// <param name="id">Internal Id which won't be visible to User.</param>
        /// <param name="code">Code which shows how it is known in FS.</param>
        /// <param name="fixtureFamilies">Fixture Families.</param>
        private ColorTemperatureType(int id, string code, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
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
        public static ColorTemperatureType[] Values
        {
            // The getter reads TypeSafeEnum each time instead of keeping a stored array.
            get
            {
                // A new array is produced on each get, so callers may modify it freely, and every
                // FromCode or FromID call rebuilds it.
                return TypeSafeEnum.GetValues<ColorTemperatureType>().ToArray();
            }
        }

        /// <summary>
        /// Returns the all the values specific to the family.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns>Returns concerned data set</returns>
        public static ColorTemperatureType[] GetValues(FixtureFamily family)
        {
            // For example, TRI returns all four temperatures, Cree returns 3000, 3500 and 4000 but
            // not 5000, and SLI, LPEC, ASC and LPASC return 3500, 4000 and 5000. A family listed
            // on no entry gets an empty array.
            return TypeSafeEnum.GetValues<ColorTemperatureType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Fixture Color Temperature from code.
        /// </summary>
        /// <param name="code"> Code of the Color Temperature </param>
        /// <returns>Returns Fixture Color Temperature</returns>
        public static ColorTemperatureType FromCode(string code)
        {
            // Codes are two-digit: "35" gives ThreeThousandFiveHundredKelvin, while "3500" gives
            // null. SingleOrDefault throws if two entries share a code.
            return ColorTemperatureType.Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets value from Id.
        /// </summary>
        /// <param name="id">Id of Fixture.</param>
        /// <returns>Fixture us based on Id.</returns>
        public static ColorTemperatureType FromID(int id)
        {
            // The id is the full Kelvin value, so FromID(5000) gives FiveThousandKelvin and
            // FromID(50) gives null.
            return ColorTemperatureType.Values.SingleOrDefault(p => p.ID.Equals(id));
        }
        #endregion

        #region GetDimensionType
        /// <summary>
        /// GetDimensionType
        /// </summary>
        public override FixtureDimensionType GetDimensionType()
        {
            // Marks this option as a color temperature for code that holds a FixtureDimension.
            return FixtureDimensionType.ColorTemperature;
        }
        #endregion

        #region Standalone Fixture Type Addition.

        /// <summary>
        /// Three Thousand Kelvin.
        /// </summary>
        public static ColorTemperatureType ThreeThousandKelvin = new ColorTemperatureType(3000, "30", FixtureFamily.Cree, FixtureFamily.TRI);

        /// <summary>
        /// Three Thousand Five Hundred Kelvin.
        /// </summary>
        public static ColorTemperatureType ThreeThousandFiveHundredKelvin = new ColorTemperatureType(3500, "35", FixtureFamily.Cree, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);

        /// <summary>
        /// Four Thousand Kelvin.
        /// </summary>
        public static ColorTemperatureType FourThousandKelvin = new ColorTemperatureType(4000, "40", FixtureFamily.Cree, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);

        /// <summary>
        /// Five Thousand Kelvin.
        /// </summary>
        public static ColorTemperatureType FiveThousandKelvin = new ColorTemperatureType(5000, "50", FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.ASC, FixtureFamily.LPASC);
        #endregion
    }
}
