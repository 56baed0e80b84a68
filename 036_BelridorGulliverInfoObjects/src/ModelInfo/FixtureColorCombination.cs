/*
 * Represents one allowed pair of chassis finish id and shell finish id as an immutable value. It
 * can be built from two ids or from the current row of a data reader, and it compares by value so
 * pairs work as keys in dictionaries and hash sets.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Represent One Allowed Combination of Chassis Finish & Shell Finish
    /// Note : This won't be applicable to non-led classic fixtures.
    /// </summary>
    public class FixtureColorCombination
    {
        private FixtureColorCombination(int chassisFinishId, int shellFinishId)
        {
            this.ChassisFinishId = chassisFinishId;
            this.ShellFinishId = shellFinishId;
        }

        public static FixtureColorCombination CreateNew(int chassisFinishId, int shellFinishId)
        {
            FixtureColorCombination newFixtureColorCombination = new FixtureColorCombination(chassisFinishId, shellFinishId);

            return newFixtureColorCombination;
        }

        /// <summary>
        /// The reader must already be on a row. Both columns are read as non-null integers.
        /// </summary>
        public static FixtureColorCombination Fetch(IBelridorDataReader reader)
        {

            int chassisFinishId = reader.GetNotNullInt32("ChassisFinishId");
            int shellFinishId = reader.GetNotNullInt32("ShellFinishId");

            FixtureColorCombination newFixtureColorCombination = new FixtureColorCombination(chassisFinishId, shellFinishId);

            return newFixtureColorCombination;
        }

        public int ChassisFinishId { get; private set; }

        public int ShellFinishId { get; private set; }
        
        /// <summary>
        /// Two Color Combinations are Same if chassis and shell finish id are same.
        /// </summary>
        /// <param name="obj">Color Combination to compare with</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            bool retValue = false;
            FixtureColorCombination fixtureColorCombination = obj as FixtureColorCombination;

            // The order of the ids matters, so chassis 1 with shell 2 does not equal chassis 2
            // with shell 1. A null argument or an object of another type gives false.
            if (fixtureColorCombination != null && fixtureColorCombination.ChassisFinishId == this.ChassisFinishId
                && fixtureColorCombination.ShellFinishId == this.ShellFinishId)
                retValue = true;

            return retValue;
        }

        public override int GetHashCode()
        {
            // Multiplying the chassis id by 397 keeps swapped pairs apart: (1,2) gives 397^2 =
            // 399, while (2,1) gives 794^1 = 795. The unchecked keyword lets large ids wrap around
            // instead of throwing in a checked context. Equal pairs always produce equal hashes.
            return unchecked((this.ChassisFinishId * 397) ^ this.ShellFinishId);
        }
    }
}
