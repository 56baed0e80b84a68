/*
 * Declares the size dimension of a LED fixture, four or three in series, as static instances whose
 * codes are the digits "4" and "3" and whose ids are 1 and 2. Values collects them via
 * TypeSafeEnum, and FromCode and FromID search that collection. Matches compares a fixture's Size
 * property with the instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureSizeType)]
    public class LedFixtureSizeType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Private, so the two static fields are the only sizes.
        /// </summary>
        private LedFixtureSizeType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureSizeType has.
        /// </summary>
        public static LedFixtureSizeType[] Values
        {
            get
            {
                // Builds a new array on each read, and both lookup methods use it.
                return TypeSafeEnum.GetValues<LedFixtureSizeType>().ToArray();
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
            // A null ledFixture throws NullReferenceException; any other size gives false.
            return ledFixture.Size == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureSizeType"/> when we give the code.
        /// </summary>
        /// <param name="code">code for the  <see cref="LedFixtureSizeType"/>.</param>
        /// <returns><see cref="LedFixtureSizeType"/>.</returns>
        public static LedFixtureSizeType FromCode(string code)
        {
            // The code is a digit string, not the id: FromCode("4") returns FourInSeries, whose id
            // is 1, and FromCode("3") returns ThreeInSeries, id 2. Unknown or null codes return
            // null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the ledFixtureSizeType when we give the id.
        /// </summary>
        /// <param name="id">Id for LedFixtureSizeType</param>
        /// <returns>LedFixtureSizeType</returns>
        public static LedFixtureSizeType FromID(int id)
        {
            // Do not pass the code digit here: FromID(4) finds nothing and returns null, while
            // FromID(1) gives FourInSeries.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports Size, the fixture property that Matches compares.
            return LedFixtureDimensionType.Size;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets four in series.
        /// </summary>
        /// <value>Four in series.</value>
        [I18NInformation(I18NTokens.FixtureSizeFourInSeries)]
        [BOMDescription(I18NTokens.FourInSeries)]
        public static LedFixtureSizeType FourInSeries = new LedFixtureSizeType(1, "4");
        /// <summary>
        /// Gets three in series.
        /// </summary>
        /// <value>Three in series.</value>
        [I18NInformation(I18NTokens.FixtureSizeThreeInSeries)]
        [BOMDescription(I18NTokens.ThreeInSeries)]
        public static LedFixtureSizeType ThreeInSeries = new LedFixtureSizeType(2, "3"); 
        #endregion
    }
}
