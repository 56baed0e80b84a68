/*
 * Defines the lamp-count options, each carrying an ID, a model-number code, the families that
 * offer it and a Quantity. Besides the family filter and the code and ID lookups shared with the
 * other dimensions, a second FromID overload takes the fixture type into account, so that a count
 * of one on an LED fixture resolves to LEDLamp rather than OneLamp.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Fixture lamps
    /// </summary>
    [I18NName(277)]
    public class FixtureLamps : FixtureDimension
    {
        #region Constructor

        /// <summary>
        /// Quantity is set only here and has a private setter, so it never changes after
        /// construction.
        /// </summary>
        private FixtureLamps(int id, string code, uint quantity, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
            Quantity = quantity;
        }

        #endregion

        #region Public fields

        /// <summary>
        /// For IDs 1 to 4 the ID equals the Quantity, which lets the two-argument FromID treat its
        /// argument as a lamp count.
        /// </summary>
        public static FixtureLamps OneLamp = new FixtureLamps(1, "1", 1u, FixtureFamily.Stairwell, FixtureFamily.VideoTeleconference);

        public static FixtureLamps TwoLamps = new FixtureLamps(2, "2", 2u, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        public static FixtureLamps ThreeLamps = new FixtureLamps(3, "3", 3u, FixtureFamily.LinearRecessed);

        public static FixtureLamps FourLamps = new FixtureLamps(4, "4", 4u, FixtureFamily.Stairwell);

        /// <summary>
        /// The code is read from a localized string once, when the static fields are initialized,
        /// so FromCode matches LEDLamp only against that text in the language active at that
        /// moment. Its Quantity of 1 is the same as OneLamp's.
        /// </summary>
        public static FixtureLamps LEDLamp = new FixtureLamps(5, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LED, null), 1u, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        #endregion

        #region Public Properties

        /// <summary>
        /// Array of Fixture Lamps enumeration values
        /// </summary>
        public static FixtureLamps[] Values
        {
            // A new array is returned on every read; FromCode and FromID both scan it.
            get { return TypeSafeEnum.GetValues<FixtureLamps>().ToArray(); }
        }

        /// <summary>
        /// Get Lamps Quantity amount
        /// </summary>
        public uint Quantity { get; private set; }

        #endregion

        #region Operation

        /// <summary>
        /// Get set of values for fixture type by based on family criteria
        /// </summary>
        /// <param name="family"></param>
        /// <returns>Fixture Type</returns>
        public static FixtureLamps[] GetValues(FixtureFamily family)
        {
            return TypeSafeEnum.GetValues<FixtureLamps>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Gets the FixtureLamps based on the Code
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static FixtureLamps FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets the FixtureLamps based on the ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FixtureLamps FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Gets the lamps from Identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="fixtureType">The fixture type.</param>
        /// <returns>Fixture Lamps</returns>
        public static FixtureLamps FromID(uint id, FixtureType fixtureType)
        {
            // Traced: FromID(1, FixtureType.LED) returns LEDLamp, FromID(1,
            // FixtureType.Fluorescent) returns OneLamp, and FromID(2, FixtureType.LED) returns
            // TwoLamps. An id with no matching option returns null from FirstOrDefault, which,
            // unlike SingleOrDefault, does not throw on duplicate IDs.
            return (fixtureType == FixtureType.LED && id == OneLamp.Quantity) ? LEDLamp : Values.FirstOrDefault(p => p.ID.Equals((int)id));
        }

        /// <inheritdoc />
        public override FixtureDimensionType GetDimensionType()
        {
            return FixtureDimensionType.LampQuantity;
        }

        #endregion
    }
}
