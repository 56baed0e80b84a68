/*
 * Declares the ceiling thickness dimension of a LED fixture as six static instances with ids 1 to
 * 6 and two-character codes. Values gathers every instance through TypeSafeEnum, and FromCode and
 * FromID search that array. Matches compares a fixture's CeilingThickness property with the
 * instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// The dimension label comes from I18NName on the class, and each thickness label comes from
    /// I18NInformation on its field; none of the values carries a BOMDescription.
    /// </summary>
    [I18NName(I18NTokens.LumaeCeilingThicknessType)]
    public class LedFixtureCeilingThicknessType : LedFixtureDimension
    {
        #region Constructor

        //Constructor should be set to private, so External application can't create instances.
        private LedFixtureCeilingThicknessType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties


        /// <summary>
        /// This property returns the values that Ceiling Thickness Type has.
        /// </summary>
        public static LedFixtureCeilingThicknessType[] Values
        {
            get
            {
                // Uses GetValues, not the per-product call, and builds a new array on each read.
                return TypeSafeEnum.GetValues<LedFixtureCeilingThicknessType>().ToArray();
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
            // A null ledFixture throws NullReferenceException; any other thickness gives false.
            return ledFixture.CeilingThickness == this;
        }

        /// <summary>
        /// This method returns the CeilingThicknessType when we give the code.
        /// </summary>
        /// <param name="code">Code for CeilingThicknessType</param>
        /// <returns>CeilingThicknessType</returns>
        public static LedFixtureCeilingThicknessType FromCode(string code)
        {
            // FromCode("15") returns PlasterRing_1_5Inch and FromCode("PL") returns PlenumRated;
            // unknown, lower-case or null codes return null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the Ceiling Thickness Type when we give the id.
        /// </summary>
        /// <param name="id">Id for CeilingThicknessType</param>
        /// <returns>CeilingThicknessType</returns>
        public static LedFixtureCeilingThicknessType FromID(int id)
        {
            // FromID(6) returns TrimlessWood, and ids outside 1 to 6 return null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports CeilingThickness, the property that Matches reads.
            return LedFixtureDimensionType.CeilingThickness;
        }
        #endregion

        #region Members

        /// <summary>
        /// The code is "XX" rather than a number, but it is still a real code, so FromCode("XX")
        /// returns this value.
        /// </summary>
        [I18NInformation(I18NTokens.PlasterRingUpto_Half_Inch)]
        public static LedFixtureCeilingThicknessType Upto_Half_Inch = new LedFixtureCeilingThicknessType(1, "XX");
        /// <summary>
        /// Codes 10, 15 and 20 run in step with ids 2, 3 and 4.
        /// </summary>
        [I18NInformation(I18NTokens.PlasterRing_1_Inch)]
        public static LedFixtureCeilingThicknessType PlasterRing_1Inch = new LedFixtureCeilingThicknessType(2, "10");
        [I18NInformation(I18NTokens.PlasterRing_1_5_Inch)]
        public static LedFixtureCeilingThicknessType PlasterRing_1_5Inch = new LedFixtureCeilingThicknessType(3, "15");
        [I18NInformation(I18NTokens.PlasterRing_2_Inch)]
        public static LedFixtureCeilingThicknessType PlasterRing_2Inch = new LedFixtureCeilingThicknessType(4, "20");
        /// <summary>
        /// Has the letter code PL, and FromID(5) returns this value.
        /// </summary>
        [I18NInformation(I18NTokens.PlenumRated)]
        public static LedFixtureCeilingThicknessType PlenumRated = new LedFixtureCeilingThicknessType(5, "PL");
        /// <summary>
        /// Has the last id, 6. A new thickness needs an unused id and code, or the SingleOrDefault
        /// lookups throw InvalidOperationException for the shared key.
        /// </summary>
        [I18NInformation(I18NTokens.NoCeilingTrimless)]
        public static LedFixtureCeilingThicknessType TrimlessWood = new LedFixtureCeilingThicknessType(6, "TW");


        #endregion
    }
}
