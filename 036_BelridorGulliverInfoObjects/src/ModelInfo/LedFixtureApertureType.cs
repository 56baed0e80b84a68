/*
 * Declares the aperture dimension of a LED fixture, round (code R, id 1) or square (code S, id 2),
 * as fixed static instances. Values gathers them through TypeSafeEnum, and the two lookups search
 * that array by code or by id. Matches compares a fixture's Aperture property with the instance it
 * is called on.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// The I18NName attribute on the class gives the dimension's own label, and each instance's
    /// label comes from the I18NInformation attribute on its field.
    /// </summary>
    [I18NName(I18NTokens.LedFixtureApertureType)]
    public class LedFixtureApertureType : LedFixtureDimension
    {
        #region Constructor

        //Constructor should be set to private, so external applications can't create instances.
        private LedFixtureApertureType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureApertureType has.
        /// </summary>
        public static LedFixtureApertureType[] Values
        {
            get
            {
                // Uses GetValues, not the per-product call found on colour temperature, beam and
                // hanging option, and allocates a new array each time it is read.
                return TypeSafeEnum.GetValues<LedFixtureApertureType>().ToArray();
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
            // Gives false for a fixture with the other aperture; a null ledFixture throws
            // NullReferenceException.
            return ledFixture.Aperture == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureApertureType"/> when we give the code.
        /// </summary>
        /// <param name="code">code for <see cref="LedFixtureApertureType"/>.</param>
        /// <returns><see cref="LedFixtureApertureType"/>.</returns>
        public static LedFixtureApertureType FromCode(string code)
        {
            // Matches the code ordinally: FromCode("S") returns Square, while "s" or null returns
            // null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the ledFixtureApertureType when we give the id.
        /// </summary>
        /// <param name="id">Id for LedFixtureApertureType</param>
        /// <returns>LedFixtureApertureType</returns>
        public static LedFixtureApertureType FromID(int id)
        {
            // Returns null for ids other than 1 and 2.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports Aperture, the same property that Matches reads.
            return LedFixtureDimensionType.Aperture;
        }
        #endregion

        #region Members

        /// <summary>
        /// Gets round.
        /// </summary>
        /// <value>Round.</value>
        [I18NInformation(I18NTokens.ApertureTypeRound)]
        public static LedFixtureApertureType Round = new LedFixtureApertureType(1, "R");
        /// <summary>
        /// Gets square.
        /// </summary>
        /// <value>Square.</value>
        [I18NInformation(I18NTokens.ApertureTypeSquare)]
        public static LedFixtureApertureType Square = new LedFixtureApertureType(2, "S"); 
        #endregion
    }
}
