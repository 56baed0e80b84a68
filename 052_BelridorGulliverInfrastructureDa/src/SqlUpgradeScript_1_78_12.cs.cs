/*
 * Moves a project database from schema 1.78.11 to 1.78.12 by running three embedded scripts in
 * sequence through ConversionUtilities, all against the one conversion context passed in. After
 * each script returns, it reports one completed step to DatabaseVersionManager. Progress therefore
 * advances only once that script's call has finished.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    internal static class Conversion_1_78_12
    {
        /// <summary>
        /// Ends with a dot so a file name can be appended as is: prefix + "AfterHours.sql" gives a
        /// resource name ending in "UpgradeTo_1_78_12.ProjectUpdateScripts.AfterHours.sql".
        /// </summary>
        internal const String projectResourcePathPrefix_ConvertTo1_78_12 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_78_12.ProjectUpdateScripts.";
        /// <summary>
        /// Equals the three OnConversionStepCompletedInternal calls below, so change the two
        /// together.
        /// </summary>
        internal const int projectStepCount = 3;

        /// <summary>
        /// Runs Synchronization, AfterHours, then ProgrammingModelIssues. No exception is caught
        /// here, so if one script call throws, the later scripts and their progress reports are
        /// skipped.
        /// </summary>
        internal static void PerformProjectConversion1_78_11To1_78_12(IDBConversionInformation sqlConversionInformation)
        {
            // The resource file names must be lexicographically increasing in order;
            // this code doesn't sort them; it just executes them in the order given.
            // All project conversions must start from a snapshot file.

            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_12 + "Synchronization.sql");
            // 1 of 3 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // GD 870 - Update AFTER_HOURS_UNREACH_ACTION_CHOICE Column to BOOLEAN  
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_12 + "AfterHours.sql");
            // 2 of 3 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();

            // GD 868 - Programming Model Issues fix
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, projectResourcePathPrefix_ConvertTo1_78_12 + "ProgrammingModelIssues.sql");
            // 3 of 3 completed
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }
    }
}
