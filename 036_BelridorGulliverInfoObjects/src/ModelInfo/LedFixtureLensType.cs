/*
 * Catalogs the lens choices for a fixture. The list offered goes through the current-product call.
 * The code and id lookups search AllValues, which skips that call, so they are not limited to what
 * Values returns.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(17903)]
    public class LedFixtureLensType : LedFixtureDimension
    {
        #region I18Nized Member Variables

        /// <summary>
        /// Declaration order does not follow id: None is 3 and MicroPrismSolite is 1, and lookups
        /// go by value, not position. The code XX also names the None extra and a lamp wattage, but
        /// each catalog searches only its own type.
        /// </summary>
        [I18NInformation(192)]
        public static LedFixtureLensType None = new LedFixtureLensType(3, "XX");

        [I18NInformation(23877)]
        public static LedFixtureLensType ClearGlass = new LedFixtureLensType(4, "CG");

        [I18NInformation(17938)]
        public static LedFixtureLensType MicroPrismSolite = new LedFixtureLensType(1, "SO");

        [I18NInformation(17939)]
        public static LedFixtureLensType FrostedGlass = new LedFixtureLensType(2, "FG");

        [I18NInformation(28651)]
        public static LedFixtureLensType WallWash = new LedFixtureLensType(5, "WW");

        #endregion

        private LedFixtureLensType(int id, string code)
            : base(id, code)
        {
        }

        public static LedFixtureLensType[] Values
        {
            get { return TypeSafeEnum.GetValuesForCurrentProduct<LedFixtureLensType>().ToArray(); }
        }

        private static LedFixtureLensType[] AllValues
        {
            get { return TypeSafeEnum.GetValues<LedFixtureLensType>().ToArray(); }
        }

        public override bool Matches(ILedFixture ledFixture)
        {
            // Compares the fixture's Lens with this entry using ==.
            return ledFixture.Lens == this;
        }

        public static LedFixtureLensType FromCode(string code)
        {
            return AllValues.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedFixtureLensType FromID(int id)
        {
            return AllValues.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            return LedFixtureDimensionType.Lens;
        }
    }
}
