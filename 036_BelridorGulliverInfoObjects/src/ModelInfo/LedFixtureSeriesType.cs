/*
 * Declares the series dimension of a LED fixture: downlight, wall washer and adjustable, with
 * codes D, W and A and ids 1 to 3. Values collects the static instances through TypeSafeEnum, and
 * FromCode and FromID search that collection. Matches checks a fixture's Series property against
 * the instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureSeriesType)]
    public class LedFixtureSeriesType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Private, so the three static fields are the only series instances that can exist.
        /// </summary>
        private LedFixtureSeriesType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureSeriesType has.
        /// </summary>
        public static LedFixtureSeriesType[] Values
        {
            get
            {
                // Returns a new array on every read; both lookups call it each time, so nothing is
                // cached between calls.
                return TypeSafeEnum.GetValues<LedFixtureSeriesType>().ToArray();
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
            // A null ledFixture throws NullReferenceException; a fixture whose Series is another
            // value gives false.
            return ledFixture.Series == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureSeriesType"/> when we give the code.
        /// </summary>
        /// <param name="code">Code for <see cref="LedFixtureSeriesType"/>.</param>
        /// <returns><see cref="LedFixtureSeriesType"/>.</returns>
        public static LedFixtureSeriesType FromCode(string code)
        {
            // The codes here are distinct, so SingleOrDefault finds at most one: FromCode("W")
            // returns WallWash, while "w" or null returns null because the comparison is
            // case-sensitive. A second value sharing a code would make this call throw
            // InvalidOperationException for that code.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }


        /// <summary>
        /// This method returns the ledFixtureSeriesType when we give the id.
        /// </summary>
        /// <param name="id">Id for ledFixtureSeriesType</param>
        /// <returns>ledFixtureSeriesType</returns>
        public static LedFixtureSeriesType FromID(int id)
        {
            // FromID(3) returns Adjustable, and ids outside 1 to 3 return null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Lets code holding a LedFixtureDimension tell which fixture property this value is
            // compared with.
            return LedFixtureDimensionType.Series;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets down light.
        /// </summary>
        /// <value>Down light.</value>
        [I18NInformation(I18NTokens.SeriesTypeDownlight)]
        public static LedFixtureSeriesType Downlight = new LedFixtureSeriesType(1, "D");
        /// <summary>
        /// Gets washer.
        /// </summary>
        /// <value>Wall washer.</value>
        [I18NInformation(I18NTokens.SeriesTypeWallWash)]
        public static LedFixtureSeriesType WallWash = new LedFixtureSeriesType(2, "W");
        /// <summary>
        /// Gets adjustable.
        /// </summary>
        /// <value>Adjustable.</value>
        [I18NInformation(I18NTokens.SeriesTypeAdjustable)]
        public static LedFixtureSeriesType Adjustable = new LedFixtureSeriesType(3, "A"); 
        #endregion
    }
}
