/*
 * Declares the colour temperature dimension of a LED fixture as five static instances with
 * two-digit codes. Values asks TypeSafeEnum for the values of the current product, while the
 * private AllValues asks for every declared value. FromCode and FromID search AllValues, so a
 * stored code or id is resolved even when Values does not list it. Matches compares a fixture's
 * ColorTemp property with the instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureColorTempType)]
    public class LedFixtureColorTempType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Private, so the static fields are the only colour temperatures.
        /// </summary>
        private LedFixtureColorTempType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureColorTempType has.
        /// </summary>
        public static LedFixtureColorTempType[] Values
        {
            get
            {
                // K3100 and K4100 carry ValidProductTypes naming Lumaris, and the other three
                // values carry no such attribute.
                return TypeSafeEnum.GetValuesForCurrentProduct<LedFixtureColorTempType>().ToArray();
            }
        }

        private static LedFixtureColorTempType[] AllValues
        {
            get
            {
                // Holds the complete set behind both lookups, rebuilt as a new array on every
                // read.
                return TypeSafeEnum.GetValues<LedFixtureColorTempType>().ToArray();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Matches the property based on value passed in the input parameter
        /// </summary>
        /// <param name="ledFixture">ILedFixture</param>
        /// <returns>Return boolean value as true if it is matching otherwise false.</returns>
        public override bool Matches(ILedFixture ledFixture)
        {
            // A null ledFixture throws NullReferenceException; any other colour temperature gives
            // false.
            return ledFixture.ColorTemp == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureColorTempType"/> when we give the code.
        /// </summary>
        /// <param name="code">Code for <see cref="LedFixtureColorTempType"/></param>
        /// <returns><see cref="LedFixtureColorTempType"/></returns>
        public static LedFixtureColorTempType FromCode(string code)
        {
            // Searches AllValues, not Values, so lookups do not depend on the current product.
            // Codes are two digits: FromCode("30") returns K3000, and unknown, differently
            // formatted or null codes return null.
            return AllValues.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the ledFixtureColorTempType when we give the id.
        /// </summary>
        /// <param name="id">Id for ledFixtureColorTempType</param>
        /// <returns>ledFixtureColorTempType</returns>
        public static LedFixtureColorTempType FromID(int id)
        {
            // Ids do not follow the declaration order: K3000 has id 5 and K3500 has id 3, so
            // FromID(3) returns K3500 and FromID(5) returns K3000.
            return AllValues.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports ColorTemp, the property that Matches compares.
            return LedFixtureDimensionType.ColorTemp;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets K3100 color.
        /// </summary>
        /// <value>K3100 color.</value>
        [I18NInformation(I18NTokens.ColortempK3100)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureColorTempType K3100 = new LedFixtureColorTempType(1, "31");
        /// <summary>
        /// Gets K2700 color.
        /// </summary>
        /// <value>K2700 color.</value>
        [I18NInformation(I18NTokens.ColortempK2700)]
        public static LedFixtureColorTempType K2700 = new LedFixtureColorTempType(2, "27");
        /// <summary>
        /// Gets K3000 color.
        /// </summary>
        /// <value>K3000 color</value>
        [I18NInformation(I18NTokens.ColortempK3000)]
        public static LedFixtureColorTempType K3000 = new LedFixtureColorTempType(5, "30");
        /// <summary>
        /// Gets K3500 color.
        /// </summary>
        /// <value>K3500 color</value>
        [I18NInformation(I18NTokens.ColortempK3500)]
        public static LedFixtureColorTempType K3500 = new LedFixtureColorTempType(3, "35");
        /// <summary>
        /// Gets K4100 color.
        /// </summary>
        /// <value>K4100 color</value>
        [I18NInformation(I18NTokens.ColortempK4100)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureColorTempType K4100 = new LedFixtureColorTempType(4, "41"); 
        #endregion
    }
}
