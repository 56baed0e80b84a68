/*
 * Checks the currently open project database for corruption and, if any is found, tries a repair
 * and then checks again. The outcome is returned as a MergeProcessResult. The check and repair
 * methods are thin wrappers over shared infrastructure, so they act on whatever database is open
 * at the time and not on a file passed in.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Microsoft.Extensions.Logging;

namespace DatabaseMergeTool.Merge
{
    internal static class MergeCorruptionHelper
    {
        /// <summary>
        /// This method checks for corruption issues in the current open database. If corruption is detected
        /// it additionally tries to repair it.
        /// </summary>
        /// <returns>
        /// MergeProcessResult.NoError => No corruption was detected
        /// MergeProcessResult.CorruptionRepaired => Corruption was detected and repaired
        /// MergeProcessResult.CorruptionNotRepairable => Corruption could not be repaired.
        /// </returns>
        internal static MergeProcessResult InspectDatabaseForCorruption()
        {
            var corruption = MergeProcessResult.NoError;

            if (CheckForCorruptionInDatabase())
            {
                // Whether the repair worked is decided only by the second check. For example,
                // found, repaired and found again gives CorruptionRepairFailed, while found,
                // repaired and then clean gives CorruptionRepaired.
                RepairCorruptionInDatabase(); //Attempt repair
                // Check for corruption again
                corruption = CheckForCorruptionInDatabase() ? MergeProcessResult.CorruptionNotRepairable : MergeProcessResult.CorruptionRepaired;
            }
            return corruption;
        }

        internal static bool CheckForCorruptionInDatabase()
        {
            return ProgrammingCorruptionsHelper.CheckForDatabaseCorruptions(LogLevel.Error);
        }

        internal static void RepairCorruptionInDatabase()
        {
            // The repair runs the project database update routine on the open database, and only
            // the recheck in InspectDatabaseForCorruption judges its effect.
            ProjectDatabaseUpdateManager.UpdateProjectDatabase();
        }
    }
}
