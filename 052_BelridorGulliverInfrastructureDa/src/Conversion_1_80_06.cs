/*
 * Runs the single upgrade step from schema 1.80.05 to 1.80.06: it executes the Synchronization.sql
 * resource under this class's prefix, then reports one completed step, which matches
 * projectStepCount.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_80_06
    {
        /// <summary>
        /// Expands at compile time to the dotted namespace path plus
        /// UpgradeTo_1_80_06.ProjectUpdateScripts., trailing dot included, so a script file name
        /// can be appended directly.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_80_06 = $"{nameof(Belridor)}.{nameof(Gulliver)}.{nameof(Infrastructure)}.{nameof(DatabaseFramework)}.{nameof(SQLServer)}.{nameof(Conversion)}.UpgradeTo_1_80_06.ProjectUpdateScripts.";

        // Step count of all steps listed in this project's "PerformProjectConversion..." method.
        internal const int projectStepCount = 1;

        /// <summary>
        /// Implements all steps needed for conversion of a SQL Server project from schema 1.80.05 to 1.80.06.
        /// </summary>
        /// <param name="sqlConversionInformation">The connection information for the database being converted</param>
        internal static void PerformProjectConversion1_80_05To1_80_06(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_06}Synchronization.sql");
            // Reached only if the script call returns without throwing, so a failed script is
            // never counted as done.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
