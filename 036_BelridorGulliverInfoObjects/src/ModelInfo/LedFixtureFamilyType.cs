/*
 * Declares the family dimension of a LED fixture as a closed set of static instances, each built
 * by the private constructor with a numeric id and an order code. Values gathers those instances
 * through TypeSafeEnum, and FromCode and FromID search that gathered set. Matches compares a
 * fixture's Family property with the instance it is called on.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Derives from LedFixtureDimension, which receives the id and code given to the constructor.
    /// The I18NName attribute on the class labels the dimension itself, while each static field
    /// carries its own label and bill-of-materials attributes.
    /// </summary>
    [I18NName(I18NTokens.LedFixtureFamilyType)]
    public class LedFixtureFamilyType : LedFixtureDimension
    {
        #region Constructor

        //Constructor should be set to private, so External application can't create instances.
        private LedFixtureFamilyType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that ledFixtureType has.
        /// </summary>
        public static LedFixtureFamilyType[] Values
        {
            get
            {
                // ToArray builds a fresh array on every read, so callers can change the returned
                // array without affecting the set, and every FromCode or FromID call repeats the
                // gathering.
                return TypeSafeEnum.GetValues<LedFixtureFamilyType>().ToArray();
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
            // True only when the fixture's Family property holds this instance; a null ledFixture
            // throws NullReferenceException.
            return ledFixture.Family == this;
        }

        /// <summary>
        /// This method returns the FamilyType when we give the code.
        /// </summary>
        /// <param name="code">Code for ledFixtureFamilyType</param>
        /// <returns>FamilyType</returns>
        public static LedFixtureFamilyType FromCode(string code)
        {
            // The comparison is ordinal and case-sensitive, and a null or unknown code yields null
            // rather than an exception.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// This method returns the ledFixtureFamilyType when we give the id.
        /// </summary>
        /// <param name="id">Id for ledFixtureFamilyType</param>
        /// <returns>FamilyType</returns>
        public static LedFixtureFamilyType FromID(int id)
        {
            // Ids are separate from codes: FromID(2) returns Finire_Warm_Dim, and an id that no
            // field uses, such as 0, yields null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Names the fixture property this value belongs to, the same one Matches reads.
            return LedFixtureDimensionType.Family;
        }

        #endregion
        #region Members
        /// <summary>
        /// Gets recessed lights.
        /// </summary>
        /// <value>recessed lights.</value>
        [I18NInformation(I18NTokens.FamilyType)]
        [BOMDescription(I18NTokens.FinireRecessedLights)]
        public static LedFixtureFamilyType FinireRecessedLights = new LedFixtureFamilyType(1, "F");
        /// <summary>
        /// Gets Finire Warm Dim.
        /// </summary>
        /// <value>Finire Warm Dim.</value>
        [I18NInformation(I18NTokens.FinireWarmDim)]
        [BOMDescription(I18NTokens.FinireWarmDim)]
        public static LedFixtureFamilyType Finire_Warm_Dim = new LedFixtureFamilyType(2, "F"); 
        #endregion
    }
}
