/*
 * Defines the option catalogs for classic LED fixtures as type-safe enumerations. Each class holds
 * a fixed set of static instances, each pairing a numeric id with a short code. Lookups by code
 * and by id scan the class's Values list, which TypeSafeEnum gathers. Private constructors make
 * the static fields the only instances, so lookups compare against that closed set and return null
 * when nothing matches. Each class reports its dimension through GetDimensionType, and the voltage
 * catalog can also be narrowed to the supply voltages a caller reports as available.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Shell finishes pair a two-letter code with ids 1 through 23; every code and id is distinct,
    /// so FromCode and FromID return at most one finish.
    /// </summary>
    [I18NName(IDC.LedClassicFixtureColors)]
    public class LedClassicFixtureShellFinish : LedClassicFixtureColors
    {
        [I18NInformation(IDC.GlossTitanium)]
        public static LedClassicFixtureShellFinish GlossTitanium = new LedClassicFixtureShellFinish(1, "GT");
        [I18NInformation(IDC.MatteTitanium)]
        public static LedClassicFixtureShellFinish MatteTitanium = new LedClassicFixtureShellFinish(2, "MT");
        [I18NInformation(IDC.GlossGraphite)]
        public static LedClassicFixtureShellFinish GlossGraphite = new LedClassicFixtureShellFinish(3, "GG");
        [I18NInformation(IDC.MatteGraphite)]
        public static LedClassicFixtureShellFinish MatteGraphite = new LedClassicFixtureShellFinish(4, "MG");
        [I18NInformation(IDC.GlossSlate)]
        public static LedClassicFixtureShellFinish GlossSlate = new LedClassicFixtureShellFinish(5, "GS");
        [I18NInformation(IDC.MatteSlate)]
        public static LedClassicFixtureShellFinish MatteSlate = new LedClassicFixtureShellFinish(6, "MS");
        [I18NInformation(IDC.GlossCopper)]
        public static LedClassicFixtureShellFinish GlossCopper = new LedClassicFixtureShellFinish(7, "GC");
        [I18NInformation(IDC.MatteCopper)]
        public static LedClassicFixtureShellFinish MatteCopper = new LedClassicFixtureShellFinish(8, "MC");
        [I18NInformation(IDC.GlossFlame)]
        public static LedClassicFixtureShellFinish GlossFlame = new LedClassicFixtureShellFinish(9, "GF");
        [I18NInformation(IDC.MatteFlame)]
        public static LedClassicFixtureShellFinish MatteFlame = new LedClassicFixtureShellFinish(10, "MF");
        [I18NInformation(IDC.GlossLapis)]
        public static LedClassicFixtureShellFinish GlossLapis = new LedClassicFixtureShellFinish(11, "GL");
        [I18NInformation(IDC.MatteLapis)]
        public static LedClassicFixtureShellFinish MatteLapis = new LedClassicFixtureShellFinish(12, "ML");
        [I18NInformation(IDC.GlossEbony)]
        public static LedClassicFixtureShellFinish GlossEbony = new LedClassicFixtureShellFinish(13, "GE");
        [I18NInformation(IDC.MatteEbony)]
        public static LedClassicFixtureShellFinish MatteEbony = new LedClassicFixtureShellFinish(14, "ME");
        [I18NInformation(IDC.GlossArticWhite)]
        public static LedClassicFixtureShellFinish GlossArticWhite = new LedClassicFixtureShellFinish(15, "GA");
        [I18NInformation(IDC.MatteArticWhite)]
        public static LedClassicFixtureShellFinish MatteArticWhite = new LedClassicFixtureShellFinish(16, "MA");
        [I18NInformation(IDC.GlossPearlWhite)]
        public static LedClassicFixtureShellFinish GlossPearlWhite = new LedClassicFixtureShellFinish(17, "GP");
        [I18NInformation(IDC.PearlWhite)]
        public static LedClassicFixtureShellFinish PearlWhite = new LedClassicFixtureShellFinish(18, "MP");
        [I18NInformation(IDC.AnodizedClear)]
        public static LedClassicFixtureShellFinish AnodizedClear = new LedClassicFixtureShellFinish(19, "AN");
        [I18NInformation(IDC.AnodizedBlack)]
        public static LedClassicFixtureShellFinish AnodizedBlack = new LedClassicFixtureShellFinish(20, "AB");
        [I18NInformation(IDC.Silver)]
        public static LedClassicFixtureShellFinish Silver = new LedClassicFixtureShellFinish(21, "PS");
        [I18NInformation(IDC.MetallicSilver)]
        public static LedClassicFixtureShellFinish MetallicSilver = new LedClassicFixtureShellFinish(22, "PM");
        [I18NInformation(IDC.Bronze)]
        public static LedClassicFixtureShellFinish Bronze = new LedClassicFixtureShellFinish(23, "PB");

        /// <summary>
        /// Private so the static fields above remain the only finishes; the id and code pass
        /// unchanged to the base class, where FromCode and FromID read them.
        /// </summary>
        private LedClassicFixtureShellFinish(int id, string code) : base(id, code)
        {
        }

        /// <summary>
        /// Stays null until the first Values call fills it.
        /// </summary>
        private static LedClassicFixtureShellFinish[] values;
        /// <summary>
        /// Builds the array once from TypeSafeEnum and then reuses it, whereas the sibling classes
        /// below build a fresh array on every access.
        /// </summary>
        public static LedClassicFixtureShellFinish[] Values => values ?? (values = TypeSafeEnum.GetValues<LedClassicFixtureShellFinish>().ToArray());

        /// <summary>
        /// Matches the code exactly with string.Equals, so case counts: "GT" yields GlossTitanium
        /// while "gt" finds nothing; an unknown or null code gives null.
        /// </summary>
        public static LedClassicFixtureShellFinish FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        /// <summary>
        /// Returns null for an id outside 1 to 23, for example 0 or 24.
        /// </summary>
        public static LedClassicFixtureShellFinish FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.ShellFinish;
        }
    }

    /// <summary>
    /// Suspensions have ids 1 to 4 with one-character codes, digits "2" and "6" for the two cable
    /// options and letters for the rest, all distinct within this class.
    /// </summary>
    [I18NName(IDC.LedClassicFixtureSuspensions)]
    public class LedClassicFixtureSuspensions : LedClassicFixtureDimension
    {
        [I18NInformation(IDC.CableTweleveInchCeiling)]
        public static LedClassicFixtureSuspensions CableTweleveInchCeiling = new LedClassicFixtureSuspensions(1, "2");
        [I18NInformation(IDC.CableSixteenInchCeiling)]
        public static LedClassicFixtureSuspensions CableSixteenInchCeiling = new LedClassicFixtureSuspensions(2, "6");
        [I18NInformation(IDC.WallMountDisplay)]
        public static LedClassicFixtureSuspensions WallMount = new LedClassicFixtureSuspensions(3, "W");
        [I18NInformation(IDC.Pole)]
        public static LedClassicFixtureSuspensions Pole = new LedClassicFixtureSuspensions(4, "P");

        private LedClassicFixtureSuspensions(int id, string code) : base(id, code)
        {
        }

        /// <summary>
        /// Enumerates the static instances through TypeSafeEnum and copies them into a new array on
        /// each access, so a caller changing its array does not affect other callers.
        /// </summary>
        public static LedClassicFixtureSuspensions[] Values => TypeSafeEnum.GetValues<LedClassicFixtureSuspensions>().ToArray();

        /// <summary>
        /// Exact, case-sensitive match; "P" here gives Pole even though LedClassicFixtureTypes also
        /// uses "P" for Pendant, because each class searches only its own values.
        /// </summary>
        public static LedClassicFixtureSuspensions FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedClassicFixtureSuspensions FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.Suspension;
        }
    }

    [I18NName(IDC.LedClassicFixtureTypes)]
    public class LedClassicFixtureTypes : LedClassicFixtureDimension
    {
        [I18NInformation(IDC.InteriorSconce)]
        public static LedClassicFixtureTypes InteriorSconce = new LedClassicFixtureTypes(1, "N");
        [I18NInformation(IDC.Pendant)]
        public static LedClassicFixtureTypes Pendant = new LedClassicFixtureTypes(2, "P");
        [I18NInformation(IDC.ExteriorSconce)]
        public static LedClassicFixtureTypes ExteriorSconce = new LedClassicFixtureTypes(3, "E");

        private LedClassicFixtureTypes(int id, string code) : base(id, code)
        {
        }

        /// <summary>
        /// Like the suspension list, this array is rebuilt on each access.
        /// </summary>
        public static LedClassicFixtureTypes[] Values => TypeSafeEnum.GetValues<LedClassicFixtureTypes>().ToArray();

        public static LedClassicFixtureTypes FromCode(string code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedClassicFixtureTypes FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.FixtureType;
        }
    }

    /// <summary>
    /// Voltage ids are distinct powers of two, while codes repeat: the 110, 115, 120 and 127 volt
    /// options all use "2", and the six options from 220 to 240 volts all use "4".
    /// </summary>
    [I18NName(IDC.LedClassicFixtureVoltages)]
    public class LedClassicFixtureVoltages : LedClassicFixtureDimension
    {
        [I18NInformation(IDC.Volts110)]
        public static LedClassicFixtureVoltages Volts110 = new LedClassicFixtureVoltages(1024, "2");
        [I18NInformation(IDC.Volts115)]
        public static LedClassicFixtureVoltages Volts115 = new LedClassicFixtureVoltages(2048, "2");
        [I18NInformation(IDC.Volts120)]
        public static LedClassicFixtureVoltages Volts120 = new LedClassicFixtureVoltages(4, "2");
        [I18NInformation(IDC.Volts127)]
        public static LedClassicFixtureVoltages Volts127 = new LedClassicFixtureVoltages(4096, "2");
        [I18NInformation(IDC.Volts347)]
        public static LedClassicFixtureVoltages Volts347 = new LedClassicFixtureVoltages(256, "3");
        [I18NInformation(IDC.Volts220)]
        public static LedClassicFixtureVoltages Volts220 = new LedClassicFixtureVoltages(16, "4");
        [I18NInformation(IDC.Volts220CE)]
        public static LedClassicFixtureVoltages Volts220CE = new LedClassicFixtureVoltages(8192, "4");
        [I18NInformation(IDC.Volts230)]
        public static LedClassicFixtureVoltages Volts230 = new LedClassicFixtureVoltages(65536, "4");
        [I18NInformation(IDC.Volts230CE)]
        public static LedClassicFixtureVoltages Volts230CE = new LedClassicFixtureVoltages(32, "4");
        [I18NInformation(IDC.Volts240)]
        public static LedClassicFixtureVoltages Volts240 = new LedClassicFixtureVoltages(64, "4");
        [I18NInformation(IDC.Volts240CE)]
        public static LedClassicFixtureVoltages Volts240CE = new LedClassicFixtureVoltages(32768, "4");
        [I18NInformation(IDC.Volts277)]
        public static LedClassicFixtureVoltages Volts277 = new LedClassicFixtureVoltages(128, "7");

        private LedClassicFixtureVoltages(int id, string code) : base(id, code)
        {
        }

        /// <summary>
        /// The full, unfiltered list that backs FromCode, FromID and the filter in Values.
        /// </summary>
        public static LedClassicFixtureVoltages[] AllValues => TypeSafeEnum.GetValues<LedClassicFixtureVoltages>().ToArray();

        /// <summary>
        /// Keeps each voltage whose code equals the decimal text of some available VoltageTypes
        /// value, in the order AllValues returns them. For example, an available value whose
        /// integer is 4 yields the text "4" and selects all six voltages coded "4". An empty list
        /// gives an empty array, and a null list makes Any throw ArgumentNullException.
        /// </summary>
        public static LedClassicFixtureVoltages[] Values(List<Infrastructure.DomainObjectFramework.VoltageTypes> availableVoltages)
        {
            List<LedClassicFixtureVoltages> filteredVoltages = new List<LedClassicFixtureVoltages>();
            LedClassicFixtureVoltages[] voltages = AllValues;
            foreach (LedClassicFixtureVoltages voltage in voltages)
            {
                // Casts the enum to its integer before ToString, so the comparison uses the number
                // and not the member name.
                if (availableVoltages.Any(volt => ((int)volt).ToString() == voltage.Code))
                {
                    filteredVoltages.Add(voltage);
                }
            }

            return filteredVoltages.ToArray();
        }

        public static LedClassicFixtureVoltages FromCode(string code)
        {
            return AllValues.FirstOrDefault(p => p.Code.Equals(code));
        }

        public static LedClassicFixtureVoltages FromID(int id)
        {
            // Ids are unique, so 4 yields Volts120 and 65536 yields Volts230, while an id such as
            // 1 matches nothing and returns null.
            return AllValues.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.Voltage;
        }
    }
}
