/*
 * Defines the fixed set of trim styles a recessed fixture can have. Each style is a static
 * instance built with an integer id and an order code, and tagged with a label resource number.
 * Values lists every instance, and FromCode and FromID search that list. Matches and
 * GetDimensionType let code that handles any dimension test a fixture's TrimOption against one
 * instance. Unlike the lens, option and wattage catalogs, Values here is not filtered by product,
 * so lookups and listings see the same set.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LedFixtureTrimOptionType : LedFixtureDimension
    {
        #region I18Nized Member Variables

        /// <summary>
        /// Label resource numbers repeat: each three-inch entry below reuses the number of its
        /// full-size counterpart (17949 here and on ThreeInchTrimmedRoundDownlight), so those
        /// entries share label text and differ only by id and code.
        /// </summary>
        [I18NInformation(17949)]
        public static LedFixtureTrimOptionType TrimmedRoundDownlight = new LedFixtureTrimOptionType(1, "R4466");

        [I18NInformation(17950)]
        public static LedFixtureTrimOptionType TrimmedSquareWallWash = new LedFixtureTrimOptionType(2, "R0104");

        [I18NInformation(17951)]
        public static LedFixtureTrimOptionType TrimmedSquareAdjustable = new LedFixtureTrimOptionType(3, "R0204");

        [I18NInformation(17952)]
        public static LedFixtureTrimOptionType TrimmedSquareDownlight = new LedFixtureTrimOptionType(4, "R04A4");

        [I18NInformation(17953)]
        public static LedFixtureTrimOptionType TrimmedSquarePinHoleDownlight = new LedFixtureTrimOptionType(5, "R4004");

        [I18NInformation(17954)]
        public static LedFixtureTrimOptionType TrimmedRoundPinHoleDownlight = new LedFixtureTrimOptionType(6, "R4105");

        [I18NInformation(25435)]
        public static LedFixtureTrimOptionType TrimmedRoundSlottedAdjustable = new LedFixtureTrimOptionType(7, "R4106");

        [I18NInformation(17956)]
        public static LedFixtureTrimOptionType TrimmedRoundAdjustable = new LedFixtureTrimOptionType(8, "R4500");

        [I18NInformation(17957)]
        public static LedFixtureTrimOptionType TrimmedRoundWallWash = new LedFixtureTrimOptionType(9, "R4966");

        [I18NInformation(17958)]
        public static LedFixtureTrimOptionType TrimlessSquareWallWash = new LedFixtureTrimOptionType(10, "Z0104");

        [I18NInformation(17959)]
        public static LedFixtureTrimOptionType TrimlessSquareAdjustable = new LedFixtureTrimOptionType(11, "Z0204");

        [I18NInformation(17960)]
        public static LedFixtureTrimOptionType TrimlessSquareDownlight = new LedFixtureTrimOptionType(12, "Z04A4");

        [I18NInformation(17961)]
        public static LedFixtureTrimOptionType TrimlessRoundAdjustable = new LedFixtureTrimOptionType(13, "Z4500");

        [I18NInformation(17962)]
        public static LedFixtureTrimOptionType TrimlessRoundDownlight = new LedFixtureTrimOptionType(14, "Z4466");

        [I18NInformation(17963)]
        public static LedFixtureTrimOptionType TrimlessRoundWallWash = new LedFixtureTrimOptionType(15, "Z4966"); 

        /// <summary>
        /// Ids jump from 15 to 28, so FromID(16) through FromID(27) find no entry and return null.
        /// </summary>
        [I18NInformation(17949)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedRoundDownlight = new LedFixtureTrimOptionType(28, "RTD00");

        [I18NInformation(17956)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedRoundAdjustable = new LedFixtureTrimOptionType(29, "RTA00");

        [I18NInformation(17954)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedRoundPinHoleDownlight = new LedFixtureTrimOptionType(30, "RTP00"); 

        [I18NInformation(17962)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessRoundDownlight = new LedFixtureTrimOptionType(31, "RZD00");

        [I18NInformation(17961)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessRoundAdjustable = new LedFixtureTrimOptionType(32, "RZA00");

        [I18NInformation(28672)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessRoundPinHoleDownlight = new LedFixtureTrimOptionType(33, "RZP00");

        [I18NInformation(17952)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedSquareDownlight = new LedFixtureTrimOptionType(34, "STD00");

        [I18NInformation(17951)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedSquareAdjustable = new LedFixtureTrimOptionType(35, "STA00");

        [I18NInformation(17953)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedSquarePinHoleDownlight = new LedFixtureTrimOptionType(36, "STP00"); 

        [I18NInformation(17960)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessSquareDownlight = new LedFixtureTrimOptionType(37, "SZD00");

        [I18NInformation(17959)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessSquareAdjustable = new LedFixtureTrimOptionType(38, "SZA00");

        [I18NInformation(28673)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessSquarePinHoleDownlight = new LedFixtureTrimOptionType(39, "SZP00");

        [I18NInformation(25435)]
        public static LedFixtureTrimOptionType ThreeInchTrimmedRoundSlottedPinHoleAdjustable = new LedFixtureTrimOptionType(40, "RTS00");

        [I18NInformation(28674)]
        public static LedFixtureTrimOptionType ThreeInchTrimlessRoundSlottedPinHoleAdjustable = new LedFixtureTrimOptionType(41, "RZS00");

        #endregion

        /// <summary>
        /// Private, so the static fields above are the only instances this class creates; a new
        /// trim is added as a field with an id and code that no other entry uses.
        /// </summary>
        private LedFixtureTrimOptionType(int id, string code)
            : base(id, code)
        {
        }

        public static LedFixtureTrimOptionType[] Values
        {
            // ToArray builds a new array on each read, so callers can reorder or change it without
            // touching the catalog, at the cost of rebuilding it for every lookup.
            get { return TypeSafeEnum.GetValues<LedFixtureTrimOptionType>().ToArray(); }
        }

        public static LedFixtureTrimOptionType FromCode(string code)
        {
            // The code comparison is ordinal and case-sensitive, so "r4466" finds nothing.
            // SingleOrDefault returns null when no code matches, including for a null argument,
            // and throws InvalidOperationException if two entries share a code.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedFixtureTrimOptionType FromID(int id)
        {
            // Same search by id: FromID(8) returns TrimmedRoundAdjustable, and an unused id yields
            // null rather than an exception.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }
        
        public override bool Matches(ILedFixture ledFixture)
        {
            // Tests the fixture's TrimOption against this entry with ==; each sibling catalog
            // applies the same check to its own fixture property.
            return ledFixture.TrimOption == this;
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            // Tells the caller which fixture property Matches reads, so this trim can be told
            // apart from colors, lenses and the other dimensions that share the
            // LedFixtureDimension base.
            return LedFixtureDimensionType.TrimOptions;
        }
    }
}
