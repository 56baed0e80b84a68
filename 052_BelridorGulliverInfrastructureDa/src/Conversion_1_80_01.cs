/*
 * Upgrades a project database from schema 1.80.00 to 1.80.01 in four ordered steps. Each step runs
 * one embedded script under this class's prefix, then reports its completion to
 * DatabaseVersionManager. projectStepCount of 4 must stay equal to the number of those reports.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_80_01
    {
        /// <summary>
        /// Compile-time constant ending in UpgradeTo_1_80_01.ProjectUpdateScripts. with a trailing
        /// dot, so each script name below is appended to it directly.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_80_01 = $"{nameof(Belridor)}.{nameof(Gulliver)}.{nameof(Infrastructure)}.{nameof(DatabaseFramework)}.{nameof(SQLServer)}.{nameof(Conversion)}.UpgradeTo_1_80_01.ProjectUpdateScripts.";

        // Step count of all steps listed in this project's "PerformProjectConversion..." method.
        internal const int projectStepCount = 4;

        /// <summary>
        /// Implements all steps needed for conversion of a SQL Server project from schema 1.80.00 to 1.80.01.
        /// </summary>
        /// <param name="sqlConversionInformation">The connection information for the database being converted</param>
        internal static void PerformProjectConversion1_80_00To1_80_01(IDBConversionInformation sqlConversionInformation)
        {
            // The steps run strictly in this order, and each script starts only after the previous
            // one has returned and been reported.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_01}Update_Domain.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_01}Add_BACNetProperties.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_01}Update_del_ObjectByObject.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // Here Synchronization.sql runs last, after the three scripts above.
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{projectResourcePathPrefix_ConvertTo1_80_01}Synchronization.sql");
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
