/*
 * Declares the flange dimension of a LED fixture, trimmed (code T, id 1) or trimless (code Z, id
 * 2), as static instances of a class that cannot be constructed from outside. Values gathers them
 * through TypeSafeEnum for FromCode and FromID. Matches compares a fixture's Flange property with
 * the instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureFlangeType)]
    public class LedFixtureFlangeType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Only the two static fields call this constructor, so the set of flanges is fixed at
        /// those two.
        /// </summary>
        private LedFixtureFlangeType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureFlangeType has.
        /// </summary>
        public static LedFixtureFlangeType[] Values
        {
            get
            {
                // Uses GetValues rather than the per-product call that some other dimensions use,
                // and builds a new array on every read.
                return TypeSafeEnum.GetValues<LedFixtureFlangeType>().ToArray();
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
            // False for a fixture with any other flange; a null ledFixture throws
            // NullReferenceException.
            return ledFixture.Flange == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureFlangeType"/> when we give the code.
        /// </summary>
        /// <param name="code">Code for <see cref="LedFixtureFlangeType"/></param>
        /// <returns><see cref="LedFixtureFlangeType"/></returns>
        public static LedFixtureFlangeType FromCode(string code)
        {
            // FromCode("T") gives Trimmed and FromCode("Z") gives Trimless. Other strings,
            // lower-case letters and null give null, since the comparison is ordinal.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the ledFixtureFlangeType when we give the id.
        /// </summary>
        /// <param name="id">Id for ledFixtureFlangeType</param>
        /// <returns>ledFixtureFlangeType</returns>
        public static LedFixtureFlangeType FromID(int id)
        {
            // Ids and codes are independent keys: FromID(2) gives Trimless, and unknown ids give
            // null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports Flange, the same fixture property that Matches reads.
            return LedFixtureDimensionType.Flange;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets trimmed.
        /// </summary>
        /// <value>Trimmed.</value>
        [I18NInformation(I18NTokens.FlangeTypeTrimmed)]
        public static LedFixtureFlangeType Trimmed = new LedFixtureFlangeType(1, "T");
        /// <summary>
        /// Gets trim less.
        /// </summary>
        /// <value>Trimless.</value>
        [I18NInformation(I18NTokens.FlangeTypeTrimless)]
        public static LedFixtureFlangeType Trimless = new LedFixtureFlangeType(2, "Z"); 
        #endregion
    }
}
