/*
 * Catalogs the extra options a fixture can carry, some of them restricted to the Aura product by
 * ValidProductTypes. Values goes through the current-product call for the list offered. FromCode
 * and FromID search AllValues, which skips that call, so a lookup is not limited to what Values
 * returns. Matches compares the fixture's single Options value.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(17902)]
    public class LedFixtureOptionType : LedFixtureDimension
    {
        #region I18Nized Member Variables

        /// <summary>
        /// None takes id 0, so FromID(0) resolves to it rather than returning null.
        /// </summary>
        [I18NInformation(192)]
        public static LedFixtureOptionType None = new LedFixtureOptionType(0, "XX");

        [I18NInformation(17942)]
        public static LedFixtureOptionType WetLocation = new LedFixtureOptionType(1, "WL");

        [I18NInformation(17943)]
        public static LedFixtureOptionType RoundTierCenterFrostedGlass = new LedFixtureOptionType(2, "TF");

        /// <summary>
        /// Restricted to Aura by this attribute; None, WetLocation, RoundTierCenterFrostedGlass,
        /// SquareFrostedGlass and ThickCeiling carry no such attribute.
        /// </summary>
        [I18NInformation(17944)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureOptionType RoundStainlessSteelBezel = new LedFixtureOptionType(3, "SS");

        [I18NInformation(17945)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureOptionType RoundFrostedGlassRing = new LedFixtureOptionType(4, "FR");

        [I18NInformation(17946)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureOptionType RoundClearGlass = new LedFixtureOptionType(5, "CR");

        [I18NInformation(17947)]
        public static LedFixtureOptionType SquareFrostedGlass = new LedFixtureOptionType(6, "FQ");

        [I18NInformation(17948)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureOptionType SquareClearGlass = new LedFixtureOptionType(7, "CQ");

        [I18NInformation(28653)]
        public static LedFixtureOptionType ThickCeiling = new LedFixtureOptionType(8, "TC");

        #endregion

        private LedFixtureOptionType(int id, string code)
            : base(id, code)
        {
        }

        public static LedFixtureOptionType[] Values
        {
            get {  return TypeSafeEnum.GetValuesForCurrentProduct<LedFixtureOptionType>().ToArray(); }
        }

        private static LedFixtureOptionType[] AllValues
        {
            get { return TypeSafeEnum.GetValues<LedFixtureOptionType>().ToArray(); }
        }

        public override bool Matches(ILedFixture ledFixture)
        {
            // The fixture's Options property holds one entry, compared here with ==, so an entry
            // matches only a fixture set to that single option.
            return ledFixture.Options == this;
        }

        public static LedFixtureOptionType FromCode(string code)
        {
            return AllValues.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedFixtureOptionType FromID(int id)
        {
            // FromID(0) returns None, and an id above 8 returns null.
            return AllValues.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            return LedFixtureDimensionType.Options;
        }
    }
}
