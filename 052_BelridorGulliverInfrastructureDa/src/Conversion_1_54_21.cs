/*
 * Moves a project database through three ordered steps by running the embedded PreSync.sql,
 * Synchronization.sql and PostSync.sql scripts one after another. Each script is followed by one
 * progress notification, and an exception from any script ends the method, so neither its
 * notification nor the later scripts run.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using static Belridor.Gulliver.Infrastructure.DatabaseFramework.ConversionUtilities;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    /// <summary>
    /// This class consists of all the upgarde or downgrade logic from version 1.54.20 to 1.54.21
    /// </summary>
    internal static class Conversion_1_54_21
    {

        #region Constants

        /// <summary>
        /// The three script file names are each appended to this prefix to build their resource
        /// names.
        /// </summary>
        internal const string projectResourcePathPrefix_ConvertTo1_54_21 = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.UpgradeTo_1_54_21.ProjectUpdateScripts.";

        /// <summary>
        /// Matches the three completion notifications raised on a full run.
        /// </summary>
        internal const int projectStepCount = 3;

        #endregion

        #region Upgrade Project from Version 1.54.20 to Version 1.54.21

        internal static void PerformProjectConversion1_54_20To1_54_21(IDBConversionInformation sqlConversionInformation)
        {
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_21}PreSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            // Starts only once PreSync.sql has completed and its step has been reported.
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_21}Synchronization.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
            ExecuteResourceAsScript(
                                        sqlConversionInformation,
                                        $"{projectResourcePathPrefix_ConvertTo1_54_21}PostSync.sql"
                                   );
            DatabaseVersionManager.OnConversionStepCompletedInternal();
        }

        #endregion
    }
}
