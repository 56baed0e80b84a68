/*
 * Upgrades a project database in three fixed steps, running the embedded PreSync.sql,
 * Synchronization.sql and PostSync.sql scripts in that order. A progress notification follows each
 * script, so the caller sees three completions; any script that throws stops the sequence before
 * its notification and before the later scripts run.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.19 to 1.54.20
    /// </summary>
    internal static class Conversion_1_54_20
    {

        #region Constants

        /// <summary>
        /// Each of the three script names is appended to this prefix to form its resource name.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_20 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_20.ProjectUpdateScripts.";

        /// <summary>
        /// Equals the three completion notifications the method raises when every script succeeds.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion

        #region Upgrade Project from Version 1.54.19 to Version 1.54.20

        internal static void PerformProjectConversion1_54_19To1_54_20(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_20}PreSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Runs only after PreSync.sql has finished and been reported.
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_20}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_20}PostSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
