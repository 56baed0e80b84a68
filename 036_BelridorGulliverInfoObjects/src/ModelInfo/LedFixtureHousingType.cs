/*
 * Declares whether a LED fixture has a housing, as two static instances: No with id 0 and code N,
 * and Yes with id 1 and code I. Values gathers them through TypeSafeEnum for FromCode and FromID.
 * Matches checks a fixture's Housing property against the instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureHousingType)]
    public class LedFixtureHousingType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Private, so No and Yes are the only housing values.
        /// </summary>
        private LedFixtureHousingType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureHousingType has.
        /// </summary>
        public static LedFixtureHousingType[] Values
        {
            get
            {
                // Builds a fresh array on every read, and both lookups go through it.
                return TypeSafeEnum.GetValues<LedFixtureHousingType>().ToArray();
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
            // A null ledFixture throws NullReferenceException; a fixture with the other housing
            // value gives false.
            return ledFixture.Housing == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureHousingType"/> when we give the code.
        /// </summary>
        /// <param name="code">Code for <see cref="LedFixtureHousingType"/></param>
        /// <returns><see cref="LedFixtureHousingType"/></returns>
        public static LedFixtureHousingType FromCode(string code)
        {
            // The code for Yes is I, not Y: FromCode("I") returns Yes and FromCode("N") returns
            // No, while FromCode("Y") or null returns null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the ledFixtureHousingType when we give the id.
        /// </summary>
        /// <param name="id">Id for ledFixtureHousingType</param>
        /// <returns>ledFixtureHousingType</returns>
        public static LedFixtureHousingType FromID(int id)
        {
            // Id 0 is a real value here, since FromID(0) returns No, so callers cannot treat 0 as
            // meaning no housing was chosen. Ids other than 0 and 1 return null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports Housing, the property that Matches compares.
            return LedFixtureDimensionType.Housing;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets housing as No.
        /// </summary>
        /// <value>No.</value>
        [I18NInformation(I18NTokens.FixtrueHousingNo)]
        [BOMDescription(I18NTokens.HousingTypeNo)]
        public static LedFixtureHousingType No = new LedFixtureHousingType(0, "N");
        /// <summary>
        /// Gets housing as Yes.
        /// </summary>
        /// <value>Yes</value>
        [I18NInformation(I18NTokens.FixtrueHousingYes)]
        [BOMDescription(I18NTokens.LedFixtureHousingType)]
        public static LedFixtureHousingType Yes = new LedFixtureHousingType(1, "I"); 
        #endregion
    }
}
