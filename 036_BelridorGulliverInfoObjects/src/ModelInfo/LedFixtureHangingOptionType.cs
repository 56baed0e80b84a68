/*
 * Declares the hanging option dimension of a LED fixture as five static instances with
 * two-character codes and ids 1 to 5. Values asks TypeSafeEnum for the current product's options,
 * while the private AllVaues asks for every declared option. FromCode and FromID search AllVaues,
 * so a stored code or id resolves regardless of the current product. Matches compares a fixture's
 * HangingOption property with the instance.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NTokens.LedFixtureHangingOptionType)]
    public class LedFixtureHangingOptionType : LedFixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Private, so the five static fields are the only hanging options.
        /// </summary>
        private LedFixtureHangingOptionType(int id, string code)
            : base(id, code)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        ///  This property returns the values that ledFixtureHangingOptionType has.
        /// </summary>
        public static LedFixtureHangingOptionType[] Values
        {
            get
            {
                // ExpandableHangers6To12Inch and CChannel carry ValidProductTypes naming Lumaris,
                // and the other three options carry none.
                return TypeSafeEnum.GetValuesForCurrentProduct<LedFixtureHangingOptionType>().ToArray();
            }
        }

        private static LedFixtureHangingOptionType[] AllVaues
        {
            get
            {
                // Holds the full set behind both lookups, built as a new array on every read.
                return TypeSafeEnum.GetValues<LedFixtureHangingOptionType>().ToArray();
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
            // A null ledFixture throws NullReferenceException; any other option gives false.
            return ledFixture.HangingOption == this;
        }

        /// <summary>
        /// This method returns the <see cref="LedFixtureHangingOptionType"/> when we give the code.
        /// </summary>
        /// <param name="code">Code for <see cref="LedFixtureHangingOptionType"/></param>
        /// <returns><see cref="LedFixtureHangingOptionType"/></returns>
        public static LedFixtureHangingOptionType FromCode(string code)
        {
            // Codes are distinct within this type: FromCode("B6") returns
            // ExpandableHangers6To12Inch and FromCode("XX") returns StandardHangers14To24Inch.
            // Unknown, lower-case or null codes return null.
            return AllVaues.SingleOrDefault(p => p.Code.Equals(code));
        }



        /// <summary>
        /// This method returns the ledFixtureHangingOptionType when we give the id.
        /// </summary>
        /// <param name="id">Id of ledFixture Hanging Option Type.</param>
        /// <returns>LedFixtureHangingOptionType.</returns>
        public static LedFixtureHangingOptionType FromID(int id)
        {
            // FromID(3) returns CChannel and FromID(5) returns NarrowHangers9To15Inch; ids outside
            // 1 to 5 return null.
            return AllVaues.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Implements the Base Method to return the LedFixture Dimension Type.
        /// </summary>
        /// <returns>Returns <see cref="LedFixtureDimensionType"/>.</returns>
        public override LedFixtureDimensionType GetDimensionType()
        {
            // Reports HangingOptions, the dimension whose value Matches reads from the
            // HangingOption property.
            return LedFixtureDimensionType.HangingOptions;
        }
        #endregion
        #region Members

        /// <summary>
        /// Gets expandable hangers 12 to 24 inch.
        /// </summary>
        /// <value>Expandable hangers 12 to 24 inch.</value>
        [I18NInformation(I18NTokens.HangingoptionExpandablehangers12to24inch)]
        public static LedFixtureHangingOptionType ExpandableHangers12To24Inch = new LedFixtureHangingOptionType(1, "B2");
        /// <summary>
        /// Gets expandable hangers 6 to 12 inch.
        /// </summary>
        /// <value>Expandable hangers 6 to 12 inch.</value>
        [I18NInformation(I18NTokens.HangingoptionExpandablehangers6to12inch)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureHangingOptionType ExpandableHangers6To12Inch = new LedFixtureHangingOptionType(2, "B6");
        /// <summary>
        /// Gets C channel.
        /// </summary>
        /// <value>C channel.</value>
        [I18NInformation(I18NTokens.HangingoptionCChannel)]
        [ValidProductTypes(ProductTypes = new[] { Infrastructure.Configuration.ProductType.Lumaris })]
        public static LedFixtureHangingOptionType CChannel = new LedFixtureHangingOptionType(3, "C4");

        /// <summary>
        /// The code "XX" is also used by a ceiling thickness value, but codes are looked up only
        /// within their own type, so the two do not clash.
        /// </summary>
        [I18NInformation(I18NTokens.LumaeStandardHangersInch)]
        public static LedFixtureHangingOptionType StandardHangers14To24Inch = new LedFixtureHangingOptionType(4, "XX");
        /// <summary>
        /// Has id 5 and code "NJ"; like the other hanging options, it has an I18NInformation label
        /// and no BOMDescription.
        /// </summary>
        [I18NInformation(I18NTokens.LumaeNarrowHangersInch)]
        public static LedFixtureHangingOptionType NarrowHangers9To15Inch = new LedFixtureHangingOptionType(5, "NJ");
        #endregion
    }
}
