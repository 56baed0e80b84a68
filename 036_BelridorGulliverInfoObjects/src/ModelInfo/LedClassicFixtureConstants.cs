/*
 * Holds the database column names used when reading LED classic fixture data, together with two
 * default fixture setups, one for 120 V and one for 277 V. Each setup maps every dimension type to
 * the ID of its default choice, and both are built once in the static constructor.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class LedClassicFixtureConstants
    {

        #region Column Names
        /// <summary>
        /// Thel column names of required data to be retrieved from the Database for given Stored Procedure.
        /// </summary>
        public const string LedClassicFixtureInfoIdColumnName = "LEDCLASSICFIXTUREINFOID";
        /// <summary>
        /// Each constant must match the column name in the stored procedure's result set exactly.
        /// Renaming one on only one side breaks the reads that use it.
        /// </summary>
        public const string FamilyIdColumnName = "FAMILYID";
        public const string FixtureTypeIdColumnName = "FIXTURETYPEID";
        public const string LightOrientationIdColumnName = "LIGHTORIENTATIONID";
        public const string LengthIdColumnName = "LENGTHID";
        public const string NumberOfLampsIdColumnName = "NUMBEROFLAMPSID";
        public const string LampTypesIdColumnName = "LAMPTYPESID";
        public const string VoltageListIdColumnName = "VOLTAGELISTID";
        public const string SuspensionIdColumnName = "SUSPENSIONID";
        public const string ControlOptionIdColumnName = "CONTROLOPTIONID";
        public const string ColorCombinationListIdColumnName = "COLORCOMBINATIONLISTID";
        public const string SumColumnName = "SumOfColumns";
        public const string ChassisFinishIdColumnName = "CHASSISFINISHID";
        public const string ShellFinishIdColumnName = "SHELLFINISHID";
        public const string ModelInfoIdColumnName = "ModelInfoId";

        #endregion

        #region Constant
        /// <summary>
        /// Only the field reference is readonly; the dictionary itself can still be changed. Any
        /// caller that edits it changes the defaults for everyone.
        /// </summary>
        public static readonly Dictionary<LedClassicFixtureDimensionType, int> Default120LedClassicFixture;
        public static readonly Dictionary<LedClassicFixtureDimensionType, int> Default277LedClassicFixture;
        public const string LedClassicFixtureInfo = "LedClassicFixtureInfo";
        public const string ChassisFinish = "ChassisFinish";
        public const string ShellFinish = "ShellFinish";
        #endregion

        /// <summary>
        /// This runs once, before the first use of this class. Reading the other types' ID values
        /// here also triggers their static initialization.
        /// </summary>
        static LedClassicFixtureConstants()
        {
            Default120LedClassicFixture = GetDefault120LedClassicFixture();
            Default277LedClassicFixture = GetDefault277LedClassicFixture();
        }

        private static Dictionary<LedClassicFixtureDimensionType, int> GetDefault120LedClassicFixture()
        {
            // The dictionary stores IDs, not instances, so a consumer has to turn each value back
            // into an instance with that dimension's FromID. For example, the chassis finish
            // default is GlossTitanium.ID, which is 1. The control option stored is ID 2, which
            // TwoWire shares with TwoWireQuantum, so this value alone does not choose between
            // them.
            Dictionary<LedClassicFixtureDimensionType, int> default120LedClassicFixture = new Dictionary<LedClassicFixtureDimensionType, int>() { 
                {LedClassicFixtureDimensionType.Family, LedClassicFixtureFamilies.Aliante.ID}
                , { LedClassicFixtureDimensionType.FixtureType, LedClassicFixtureTypes.Pendant.ID}
                , { LedClassicFixtureDimensionType.LightOrientation, LedClassicFixtureLightOrientations.Indirect.ID }
                , { LedClassicFixtureDimensionType.Length, LedClassicFixtureLengths.FourtyEightInches.ID }
                , { LedClassicFixtureDimensionType.NumberOfLamps, LedClassicFixtureNumberOfLamps.LEDs.ID }
                , { LedClassicFixtureDimensionType.LampTypes, LedClassicFixtureLampTypes.FFSixteenSeventyTS.ID }
                , { LedClassicFixtureDimensionType.Voltage, LedClassicFixtureVoltages.Volts120.ID }
                , { LedClassicFixtureDimensionType.Suspension, LedClassicFixtureSuspensions.CableTweleveInchCeiling.ID }
                , { LedClassicFixtureDimensionType.ControlOption, LedClassicFixtureControlOptions.TwoWire.ID }
                , { LedClassicFixtureDimensionType.ChassisFinish, LedClassicFixtureChassisFinish.GlossTitanium.ID }
                , { LedClassicFixtureDimensionType.ShellFinish, LedClassicFixtureShellFinish.GlossTitanium.ID }
                             };
            return default120LedClassicFixture;
        }

        private static Dictionary<LedClassicFixtureDimensionType, int> GetDefault277LedClassicFixture()
        {
            // This differs from the 120 V default only in the voltage, Volts277, and the control
            // option, ThreeWire with ID 3. ThreeWireQuantum shares that ID, as with the two-wire
            // pair.
            Dictionary<LedClassicFixtureDimensionType, int> default277LedClassicFixture = new Dictionary<LedClassicFixtureDimensionType, int>() { 
                {LedClassicFixtureDimensionType.Family, LedClassicFixtureFamilies.Aliante.ID}
                , { LedClassicFixtureDimensionType.FixtureType, LedClassicFixtureTypes.Pendant.ID}
                , { LedClassicFixtureDimensionType.LightOrientation, LedClassicFixtureLightOrientations.Indirect.ID }
                , { LedClassicFixtureDimensionType.Length, LedClassicFixtureLengths.FourtyEightInches.ID }
                , { LedClassicFixtureDimensionType.NumberOfLamps, LedClassicFixtureNumberOfLamps.LEDs.ID }
                , { LedClassicFixtureDimensionType.LampTypes, LedClassicFixtureLampTypes.FFSixteenSeventyTS.ID }
                , { LedClassicFixtureDimensionType.Voltage, LedClassicFixtureVoltages.Volts277.ID }
                , { LedClassicFixtureDimensionType.Suspension, LedClassicFixtureSuspensions.CableTweleveInchCeiling.ID }
                , { LedClassicFixtureDimensionType.ControlOption, LedClassicFixtureControlOptions.ThreeWire.ID }
                , { LedClassicFixtureDimensionType.ChassisFinish, LedClassicFixtureChassisFinish.GlossTitanium.ID }
                , { LedClassicFixtureDimensionType.ShellFinish, LedClassicFixtureShellFinish.GlossTitanium.ID }
                             };
            return default277LedClassicFixture;
        }
    }
}
