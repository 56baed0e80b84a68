/*
 * Catalogs the finish colors a fixture can be ordered in, following the trim catalog's pattern.
 * Each color is a static instance with an id, a two-letter code and a label number. Values lists
 * all of them, the code and id lookups search that list, and Matches compares the fixture's Color.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(17901)]
    public class LedFixtureColorType : LedFixtureDimension
    {
        #region I18Nized Member Variables

        /// <summary>
        /// Ids run from 1 to 11 without gaps and every code is distinct, which FromCode and FromID
        /// need because SingleOrDefault throws on a second match.
        /// </summary>
        [I18NInformation(17932)]
        public static LedFixtureColorType MatteWhite = new LedFixtureColorType(1, "MW");

        [I18NInformation(17933)]
        public static LedFixtureColorType MatteBlack = new LedFixtureColorType(2, "BL");

        [I18NInformation(25436)]
        public static LedFixtureColorType SoftGlow = new LedFixtureColorType(3, "SG");


        [I18NInformation(25475)]
        public static LedFixtureColorType ClearBrightAlzak = new LedFixtureColorType(4, "CL");

        [I18NInformation(17936)]
        public static LedFixtureColorType WhiteAlzak = new LedFixtureColorType(5, "WE");

        [I18NInformation(24825)]
        public static LedFixtureColorType Bronze = new LedFixtureColorType(6, "RB");

        [I18NInformation(25196)]
        public static LedFixtureColorType Silver = new LedFixtureColorType(7, "SI");

        [I18NInformation(28646)]
        public static LedFixtureColorType SilverOrWhite = new LedFixtureColorType(8, "SW");

        [I18NInformation(28647)]
        public static LedFixtureColorType ClearAnodizedOrWhite = new LedFixtureColorType(9, "CA");

        [I18NInformation(28648)]
        public static LedFixtureColorType ClearChromeOrWhite = new LedFixtureColorType(10, "CC");

        [I18NInformation(28649)]
        public static LedFixtureColorType BlackChromeOrWhite = new LedFixtureColorType(11, "BC");
       
        #endregion

        private LedFixtureColorType(int id, string code)
            : base(id, code)
        {
        }

        public static LedFixtureColorType[] Values
        {
            // Not filtered by product, so every color is listed for every product, unlike lenses
            // and lamp wattages.
            get { return TypeSafeEnum.GetValues<LedFixtureColorType>().ToArray(); }
        }

        public override bool Matches(ILedFixture ledFixture)
        {
            return ledFixture.Color == this;
        }

        public static LedFixtureColorType FromCode(string code)
        {
            // Exact, case-sensitive match: FromCode("BL") gives MatteBlack, while FromCode("bl")
            // gives null.
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedFixtureColorType FromID(int id)
        {
            // An id outside 1 to 11 returns null.
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            // Pairs with Matches: both concern the fixture's Color property.
            return LedFixtureDimensionType.Color;
        }
    }
}
