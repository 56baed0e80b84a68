/*
 * Catalogs the LED lamp wattage choices. Besides its id and code, each entry carries an
 * ActualWattage and a ColorRenderingIndex, so several entries can share a wattage and differ by
 * index or code. Values is filtered for the current product, and three entries are marked
 * Aura-only. FromCode and FromID search AllValues, which skips that filter. Matches compares the
 * fixture's LedFixtureLampWattage.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(275)]
    public class LedFixtureLampWattageType : LedFixtureDimension
    {
        #region I18Nized Member Variables

        [I18NInformation(18186)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureLampWattageType EighteenWatts = new LedFixtureLampWattageType(18, 18, 83, "18");

        [I18NInformation(25400)]
        public static LedFixtureLampWattageType FifteenWatts = new LedFixtureLampWattageType(15, 15, 83, "15");

        /// <summary>
        /// The id is not the wattage: FifteenWattsOneA has id 16 but ActualWattage 15, so read
        /// ActualWattage, not ID, for the power figure.
        /// </summary>
        [I18NInformation(28625)]
        public static LedFixtureLampWattageType FifteenWattsOneA = new LedFixtureLampWattageType(16, 15, 90, "1A");

        [I18NInformation(28655)]
        public static LedFixtureLampWattageType SeventeenWattsNarrow = new LedFixtureLampWattageType(19, 17, 98, "NS");

        /// <summary>
        /// Standard output uses code XX; the Narrow and HighOutput entries share its 17 W and index
        /// and differ only by id and code.
        /// </summary>
        [I18NInformation(28654)]
        public static LedFixtureLampWattageType SeventeenWattsStandard = new LedFixtureLampWattageType(17, 17, 98, "XX");

        [I18NInformation(28656)]
        public static LedFixtureLampWattageType SeventeenWattsHighOutput = new LedFixtureLampWattageType(20, 17, 98, "HO");

        [I18NInformation(25420)]
        public static LedFixtureLampWattageType EighteenWattsArtist = new LedFixtureLampWattageType(24, 18, 98, "2A");

        [I18NInformation(25403)]
        public static LedFixtureLampWattageType TwentyTwoWatts = new LedFixtureLampWattageType(22, 22, 83, "22");

        [I18NInformation(25402)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureLampWattageType TwentyTwoWattsArtist = new LedFixtureLampWattageType(23, 22, 95, "2A");

        [I18NInformation(25404)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.Aura })]
        public static LedFixtureLampWattageType ThirtyFourWattsArtist = new LedFixtureLampWattageType(34, 34, 95, "3A");

        #endregion

        /// <summary>
        /// Public, writable fields set once by the constructor; each entry is a single shared
        /// static instance, so assigning one changes that option for every user.
        /// </summary>
        public int ActualWattage;
        public int ColorRenderingIndex;

        private LedFixtureLampWattageType(int id, int actualWattage, int colorRenderingIndex, string code)
            : base(id, code)
        {
            ActualWattage = actualWattage;
            ColorRenderingIndex = colorRenderingIndex;
        }

        public static LedFixtureLampWattageType[] Values
        {
            get { return TypeSafeEnum.GetValuesForCurrentProduct<LedFixtureLampWattageType>().ToArray(); }
        }

        private static LedFixtureLampWattageType[] AllValues
        {
            get { return TypeSafeEnum.GetValues<LedFixtureLampWattageType>().ToArray(); }
        }

        public override bool Matches(ILedFixture ledFixture)
        {
            return ledFixture.LedFixtureLampWattage == this;
        }

        public static LedFixtureLampWattageType FromCode(string code)
        {
            // Ordinal, case-sensitive code match over AllValues; SingleOrDefault gives null when
            // nothing matches and throws InvalidOperationException when more than one entry
            // matches.
            return AllValues.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedFixtureLampWattageType FromID(int id)
        {
            // FromID(18) returns EighteenWatts and FromID(21) returns null, since the ids are not
            // contiguous.
            return AllValues.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            return LedFixtureDimensionType.LampWattage;
        }
    }
}
