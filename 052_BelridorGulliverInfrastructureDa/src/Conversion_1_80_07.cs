/*
 * Upgrades a project database from schema 1.80.06 to 1.80.07 in three ordered steps. It runs
 * FixtureCount.sql, Synchronization.sql and GraphicalLinkColorAssociation.sql from this class's
 * resource prefix and reports each one to DatabaseVersionManager, which matches projectStepCount
 * of 3.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_80_07
    {
        /// <summary>
        /// Compile-time constant ending in UpgradeTo_1_80_07.ProjectUpdateScripts. with a trailing
        /// dot, so script names can be appended directly.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_80_07 = $"{nameof(Belridor)}.{nameof(Gulliver)}.{nameof(Infrastructure)}.{nameof(DatabaseFramework)}.{nameof(SQLServer)}.{nameof(Conversion)}.UpgradeTo_1_80_07.ProjectUpdateScripts.";

        // Step count of all steps listed in this project's "PerformProjectConversion..." method.
        internal const int projectStepCount = 3;

        /// <summary>
        /// Implements all steps needed for conversion of a SQL Server project from schema 1.80.06 to 1.80.07.
        /// </summary>
        /// <param name="sqlConversionInformation">The connection information for the database being converted</param>
        internal static void PerformProjectConversion1_80_06To1_80_07(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_07}FixtureCount.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Unlike most of these upgrades, Synchronization.sql is not the last step here,
            // because GraphicalLinkColorAssociation.sql still runs after it.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_07}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_07}GraphicalLinkColorAssociation.sql");
            // This is the third report. If any earlier script throws, the later scripts and their
            // reports do not run.
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
