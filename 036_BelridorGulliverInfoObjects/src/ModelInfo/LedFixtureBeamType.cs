/*
 * Declares the beam dimension of a LED fixture as ten static instances, each with an id from 1 to
 * 10 and a two-character code. Values asks TypeSafeEnum for the current product's values, while
 * the private AllVaues asks for every declared value. FromCode and FromID both search AllVaues, so
 * resolving a stored code or id does not depend on the current product. Matches compares a
 * fixture's Beam property with the instance it is called on.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureBeamType)]
    public class LedFixtureBeamType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Private, so the ten static fields are the complete set of beams.
        /// </summary>
        private LedFixtureBeamType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property returns the values that LedFixtureBeamType has.
        /// </summary>
        public static LedFixtureBeamType[] Values
        {
            get
            {
                // FortyDegreeBeamSpread, PinHole and SlottedPinHole carry ValidProductTypes naming
                // Lumaris, and the beams declared after them do not.
                return TypeSafeEnum.GetValuesForCurrentProduct<LedFixtureBeamType>().ToArray();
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
            // A null ledFixture throws NullReferenceException; any other beam gives false.
            return ledFixture.Beam == this;
        }
        
        private static LedFixtureBeamType[] AllVaues
        {
            get
            {
                // Holds the full set behind both lookups, built as a new array on every read.
                return TypeSafeEnum.GetValues<LedFixtureBeamType>().ToArray();
            }
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureBeamType"/> when we give the code.
        /// </summary>
        /// <param name="code">Code for <see cref="LedFixtureBeamType"/></param>
        /// <returns><see cref="LedFixtureBeamType"/></returns>
        public static LedFixtureBeamType FromCode(string code)
        {
            // Codes mix letters and digits and are all distinct: FromCode("28") returns
            // TwentyEightDegreeBeam and FromCode("SL") returns SlottedPinHole.
            // FortyDegreeBeamSpread uses "WD" while FourtyDegreeBeam uses "40", so the two
            // forty-degree values never collide. Unknown, lower-case or null codes return null.
            return AllVaues.SingleOrDefault(p => p.Code.Equals(code));
        }


        /// <summary>
        /// This method returns the LedFixtureBeamType when we give the id.
        /// </summary>
        /// <param name="id">Id for LedFixtureBeamType</param>
        /// <returns>LedFixtureBeamType</returns>
        public static LedFixtureBeamType FromID(int id)
        {
            // Ids do not follow the degree order: FromID(8) returns FifteenDegreeBeam, FromID(4)
            // TwentyDegreeBeam, FromID(9) TwentyEightDegreeBeam and FromID(10) SixtyDegreeBeam.
            // Any id outside 1 to 10 returns null.
            return AllVaues.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type
        /// </summary>
        /// <returns>Returns LedFixtureDimensionType</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports Beam, the property that Matches compares.
            return LedFixtureDimensionType.Beam;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets forty degree beam spread.
        /// </summary>
        /// <value>Forty degree beam spread.</value>
        [I18NInformation(I18NTokens.LedFixtureBeam40Degreebeamspread)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureBeamType FortyDegreeBeamSpread = new LedFixtureBeamType(1, "WD");

        /// <summary>
        /// Gets pin hole.
        /// </summary>
        /// <value>Pin hole.</value>
        [I18NInformation(I18NTokens.LedFixtureBeamPinhole)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureBeamType PinHole = new LedFixtureBeamType(2, "PH");
        /// <summary>
        /// Gets slotted pin hole.
        /// </summary>
        /// <value>Slotted pin hole.</value>
        [I18NInformation(I18NTokens.LedFixtureBeamSlottedpinhole)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureBeamType SlottedPinHole = new LedFixtureBeamType(3, "SL");

        /// <summary>
        /// Carries id 8 although it is declared between ids 3 and 4; FromID matches the id, not the
        /// field order.
        /// </summary>
        [I18NInformation(I18NTokens.LedFixtureBeam15Beam)]
        [BOMDescription(I18NTokens.FifteenDegreeBeam)]
        public static LedFixtureBeamType FifteenDegreeBeam = new LedFixtureBeamType(8, "15");

        /// <summary>
        /// Gets twenty degree beam.
        /// </summary>
        /// <value>Twenty degree beam.</value>
        [I18NInformation(I18NTokens.LedFixtureBeam20Degreebeam)]
        [BOMDescription(I18NTokens.TwentyDegreeBeam)]
        public static LedFixtureBeamType TwentyDegreeBeam = new LedFixtureBeamType(4, "20");

        /// <summary>
        /// Has id 9 and code "28"; like the fifteen and sixty degree beams, it has a BOMDescription
        /// and no ValidProductTypes attribute.
        /// </summary>
        [I18NInformation(I18NTokens.LedFixtureBeam28DegreebeamColor)]
        [BOMDescription(I18NTokens.TwentyEightDegreeBeam)]
        public static LedFixtureBeamType TwentyEightDegreeBeam = new LedFixtureBeamType(9, "28");
        /// <summary>
        /// Gets thirty degree beam.
        /// </summary>
        /// <value>Thirty degree beam.</value>
        [I18NInformation(I18NTokens.LedFixtureBeam30Degreebeam)]
        [BOMDescription(I18NTokens.ThirtyDegreeBeam)]
        public static LedFixtureBeamType ThirtyDegreeBeam = new LedFixtureBeamType(5, "30");
        /// <summary>
        /// Gets forty degree beam.
        /// </summary>
        /// <value>Forty degree beam.</value>
        [I18NInformation(I18NTokens.LedFixtureBeam40Degreebeam)]
        [BOMDescription(I18NTokens.FourtyDegreeBeam)]
        public static LedFixtureBeamType FourtyDegreeBeam = new LedFixtureBeamType(6, "40");
        /// <summary>
        /// Gets fifty degree beam.
        /// </summary>
        /// <value>Fifty degree beam.</value>
        [I18NInformation(I18NTokens.LedFixtureBeam50Degreebeam)]
        [BOMDescription(I18NTokens.FiftyDegreeBeam)]
        public static LedFixtureBeamType FiftyDegreeBeam = new LedFixtureBeamType(7, "50");

        /// <summary>
        /// Has the highest id, 10. A new beam must take an id and a code not used above, or the
        /// SingleOrDefault lookups throw InvalidOperationException for the shared key.
        /// </summary>
        [I18NInformation(I18NTokens.LedFixtureBeam60Beam)]
        [BOMDescription(I18NTokens.SixtyDegreeBeam)]
        public static LedFixtureBeamType SixtyDegreeBeam = new LedFixtureBeamType(10, "60");
        #endregion
    }
}
