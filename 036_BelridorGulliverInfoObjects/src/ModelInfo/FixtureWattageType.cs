/*
 * Defines the fixed set of wattage options a fixture can take; each option is a static instance
 * created when the type is first used, carrying an id, an order code, a numeric wattage and the
 * fixture families it belongs to. Every lookup starts from TypeSafeEnum.GetValues, which supplies
 * these instances. Values copies them into a new array, GetValues filters them by family, and
 * FromCode and FromID search the copied array. Most numbered entries use the wattage as their id,
 * and their code is the number followed by the localized watt symbol read from the I18N reader
 * during type initialization. The named levels carry ids 3 to 7, with ReducedWattage at 30 watts
 * and the others at 0, and the fluorescent overload of FromID picks out ReducedWattage by its
 * wattage.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// enum Wattage Type. 
    /// </summary>
    [I18NName(275)]
    public class FixtureWattageType : FixtureDimension
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FixtureWattageType" /> class.
        /// </summary>
        /// <param name="id">Internal Id which won't be visible to User.</param>
        /// <param name="code">Code which shows how it is known in FS.</param>
        /// <param name="wattage">Wattage value.</param>
        /// <param name="fixtureFamilies">Fixture Families.</param>
        private FixtureWattageType(int id, string code, uint wattage, params FixtureFamily[] fixtureFamilies) : base(id, code, fixtureFamilies)
        {
            // The wattage is set only here, because the setter is private. It is 0 for SuperSaver,
            // LowWatt, HighOutput and VeryHighOutput, so code that sorts or compares by Wattage
            // sees those entries as equal to each other and lower than every numbered entry.
            this.Wattage = wattage;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public static FixtureWattageType[] Values
        {
            // The getter takes no cached copy, so each read goes back to TypeSafeEnum.
            get
            {
                // ToArray builds a new array on every get, so a caller can reorder or overwrite it
                // without changing the option set. FromCode and FromID read through this property,
                // so each of their calls rebuilds the array.
                return TypeSafeEnum.GetValues<FixtureWattageType>().ToArray();
            }
        }

        /// <summary>
        /// Gets the wattage.
        /// </summary>
        /// <value>
        /// The wattage.
        /// </value>
        public uint Wattage { get; private set; }

        /// <summary>
        /// Returns the all the values specific to the family.
        /// </summary>
        /// <param name="family">The family.</param>
        /// <returns>Returns wattage types for the family</returns>
        public static FixtureWattageType[] GetValues(FixtureFamily family)
        {
            // Entries created with no families, such as TwentyOneWattage, ThirtyWattage or
            // ThirtyNineWattage, never appear in any result here, yet they stay reachable through
            // Values, FromCode and FromID. For example, the Cree family gives 22, 34, 35, 36, 38,
            // 44 and 50 watts. A family with no entries gives an empty array, not null.
            return TypeSafeEnum.GetValues<FixtureWattageType>().Where(p => p.DimensionFamily.Contains(family)).ToArray();
        }

        /// <summary>
        /// Fixture Wattage from code.
        /// </summary>
        /// <param name="code"> Code of the wattage </param>
        /// <returns>Returns Fixture Wattage</returns>
        public static FixtureWattageType FromCode(string code)
        {
            // Returns null when no code matches, and SingleOrDefault throws
            // InvalidOperationException if two entries share the code. Numbered codes are built
            // from the localized watt symbol, so a caller must pass that same form, for example
            // "14" followed by the current symbol; a bare "14" finds nothing.
            return FixtureWattageType.Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Gets value from Id.
        /// </summary>
        /// <param name="id">Id of Fixture.</param>
        /// <returns>Fixture us based on Id.</returns>
        public static FixtureWattageType FromID(int id)
        {
            // The match is on id, not wattage. FromID(14) gives FourteenWattage because its id and
            // wattage are both 14, but FromID(3) gives ReducedWattage, whose wattage is 30. Unlike
            // the overload below, this one throws if two entries share an id.
            return FixtureWattageType.Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        /// <summary>
        /// Gets value from Wattage.
        /// </summary>
        /// <param name="id">Wattage</param>
        /// <param name="fixtureType">Fixture Type</param>
        /// <returns>Fixture based on given parameter</returns>
        public static FixtureWattageType FromID(uint id, FixtureType fixtureType)
        {
            // Here the uint argument is treated as a wattage. Only the two fluorescent fixture
            // types get the reduced-wattage check first.
            if (fixtureType == FixtureType.Fluorescent || fixtureType == FixtureType.FluorescentVandalResistant)
            {
                // ReducedWattage.Wattage is 30. So FromID(30, FixtureType.Fluorescent) returns
                // ReducedWattage, while the same call with any other fixture type falls through
                // and returns ThirtyWattage, whose id is 30.
                if (id == FixtureWattageType.ReducedWattage.Wattage)
                {
                    // This branch returns before the id search, so for fluorescent types
                    // ThirtyWattage can never be the result.
                    return FixtureWattageType.ReducedWattage;
                }
            }
            // The value is cast to int and compared with ids, so it finds the right entry only
            // where the id equals the wattage. A uint above int.MaxValue becomes negative and
            // matches nothing, giving null. FirstOrDefault returns the first match and never
            // throws on duplicates. Passing 4 returns SuperSaver, because its id is 4 even though
            // its wattage is 0.
            return FixtureWattageType.Values.FirstOrDefault(p => p.ID.Equals((int)id));            
        }

        /// <summary>
        /// GetDimensionType
        /// </summary>
        public override FixtureDimensionType GetDimensionType()
        {
            // Lets code that holds only a FixtureDimension tell that this option is a wattage.
            return FixtureDimensionType.Wattage;
        }
        #endregion
        #region Standalone Fixture Type Addition.
        /// <summary>
        /// Fourteen Wattage.
        /// </summary>
        public static FixtureWattageType FourteenWattage = new FixtureWattageType(14, "14" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 14, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Sixteen Wattage.
        /// </summary>
        public static FixtureWattageType SixteenWattage = new FixtureWattageType(16, "16" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 16, FixtureFamily.Stairwell);

        /// <summary>
        /// Seventeen Wattage.
        /// </summary>
        public static FixtureWattageType SeventeenWattage = new FixtureWattageType(17, "17" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 17, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Twenty One Wattage.
        /// </summary>
        public static FixtureWattageType TwentyOneWattage = new FixtureWattageType(21, "21" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 21);

        /// <summary>
        /// Twenty Two Wattage.
        /// </summary>
        public static FixtureWattageType TwentyTwoWattage = new FixtureWattageType(22, "22" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 22, FixtureFamily.Stairwell, FixtureFamily.Cree);

        /// <summary>
        /// Twenty Four Wattage.
        /// </summary>
        public static FixtureWattageType TwentyFourWattage = new FixtureWattageType(24, "24" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 24, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// Twenty Five Wattage.
        /// </summary>
        public static FixtureWattageType TwentyFiveWattage = new FixtureWattageType(25, "25" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 25);

        /// <summary>
        /// Twenty Six Wattage.
        /// </summary>
        public static FixtureWattageType TwentySixWattage = new FixtureWattageType(26, "26" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 26);

        /// <summary>
        /// Twenty Eight Wattage.
        /// </summary>
        public static FixtureWattageType TwentyEightWattage = new FixtureWattageType(28, "28" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 28, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Thirty Wattage.
        /// </summary>
        public static FixtureWattageType ThirtyWattage = new FixtureWattageType(30, "30" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 30);

        /// <summary>
        /// Thirty Two Wattage.
        /// </summary>
        public static FixtureWattageType ThirtyTwoWattage = new FixtureWattageType(32, "32" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 32, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Thirty Four Wattage.
        /// </summary>
        public static FixtureWattageType ThirtyFourWattage = new FixtureWattageType(34, "34" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 34, FixtureFamily.Cree);

        /// <summary>
        /// Thirty Five Wattage.
        /// </summary>
        public static FixtureWattageType ThirtyFiveWattage = new FixtureWattageType(35, "35" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 35, FixtureFamily.Cree);

        /// <summary>
        /// Thirty Six Wattage.
        /// </summary>
        public static FixtureWattageType ThirtySixWattage = new FixtureWattageType(36, "36" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 36, FixtureFamily.Cree);

        /// <summary>
        /// Thirty Eight Wattage.
        /// </summary>
        public static FixtureWattageType ThirtyEightWattage = new FixtureWattageType(38, "HE", 38, FixtureFamily.Cree);

        /// <summary>
        /// Thirty Nine Wattage.
        /// </summary>
        public static FixtureWattageType ThirtyNineWattage = new FixtureWattageType(39, "39" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 39);

        /// <summary>
        /// Fourty Two Wattage.
        /// </summary>
        public static FixtureWattageType FourtyTwoWattage = new FixtureWattageType(42, "42" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 42, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Fourty Four Wattage.
        /// </summary>
        public static FixtureWattageType FourtyFourWattage = new FixtureWattageType(44, "44" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 44, FixtureFamily.Cree);

        /// <summary>
        /// Fourty Five Wattage.
        /// </summary>
        public static FixtureWattageType FourtyFiveWattage = new FixtureWattageType(45, "45" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 45, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// Fifty Wattage
        /// </summary>
        public static FixtureWattageType FiftyWattage = new FixtureWattageType(50, "50" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 50, FixtureFamily.Cree, FixtureFamily.LinearRecessed, FixtureFamily.VideoTeleconference);

        /// <summary>
        /// Fifty Four Wattage.
        /// </summary>
        public static FixtureWattageType FiftyFourWattage = new FixtureWattageType(54, "54" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 54, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Sixty Two Wattage.
        /// </summary>
        public static FixtureWattageType SixtyTwoWattage = new FixtureWattageType(62, "62" + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WattSymbol), 62, FixtureFamily.LinearRecessed);

        /// <summary>
        /// Reduced Wattage
        /// </summary>
        public static FixtureWattageType ReducedWattage = new FixtureWattageType(3, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Dim_Ro_Data_Reduced), 30, FixtureFamily.Stairwell, FixtureFamily.LinearRecessed);

        /// <summary>
        ///  Super Saver Wattage
        /// </summary>
        public static FixtureWattageType SuperSaver = new FixtureWattageType(4, "Super Saver", 0, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.LPASC, FixtureFamily.ASC);

        /// <summary>
        ///  Low Watt Wattage
        /// </summary>
        public static FixtureWattageType LowWatt = new FixtureWattageType(5, "Low Watt", 0, FixtureFamily.TRI);

        /// <summary>
        ///  High Output Wattage
        /// </summary>
        public static FixtureWattageType HighOutput = new FixtureWattageType(6, "High Output", 0, FixtureFamily.TRI, FixtureFamily.SLI, FixtureFamily.LPEC, FixtureFamily.LPASC, FixtureFamily.ASC);

        /// <summary>
        ///  Very High Output Wattage
        /// </summary>
        public static FixtureWattageType VeryHighOutput = new FixtureWattageType(7, "Very High Output", 0, FixtureFamily.TRI, FixtureFamily.LPEC);

        #endregion

    }
}
